#region using

using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using HMI;

#endregion

namespace HMI.Controls
{
	/// <summary>
	/// Класс для HMI на базе стандартного Check box.
	/// Реализует интерфейс IBooleanSourceControl, предоставляющие информацию о текущем состоянии CheckBox.
	/// Важно, что после установки нового значения в значения свойств
	/// CheckState и Checked метод GetValue возвращает именно то значение, что уже было установлено.
	/// </summary>
	[ToolboxBitmap(typeof(System.Windows.Forms.CheckBox))]
	public class CheckBox : System.Windows.Forms.CheckBox, IBooleanSourceControl
	{
		/// <summary>
		/// Получает или задает значение, указывающее, имеет ли данный флажок видимый элемент пометки.
		/// </summary>
		[HMIBrowsable(true)]
		[HMIPortProperty(HMIPortDirection.Input)]
		[HMIStatePort]
		[Category("Appearance")]
		public new bool Checked
		{
			get
			{
				return base.Checked;
			}
			set
			{
				// The property is redeclared only to carry the HMI port attributes. Code holding a
				// base CheckBox reference reaches the same base property.
				base.Checked = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the control can respond to user interaction.
		/// </summary>
		[HMIBrowsable(true)]
		[HMIPortProperty(HMIPortDirection.Output)]
		public new bool Enabled
		{
			get
			{
				return base.Enabled;
			}
			set
			{
				base.Enabled = value;
			}
		}

		#region IBooleanSourceControl Members

		event EventHandler IBooleanSourceControl.ValueChanged
		{
			add
			{
				// Subscribers to the interface event are attached directly to CheckedChanged, so
				// they are raised on every change of Checked.
				CheckedChanged += value;
			}
			remove
			{
				CheckedChanged -= value;
			}
		}

		bool IBooleanSourceControl.GetValue()
		{
			// This reads base.Checked, so it returns a value that has just been set through
			// Checked or CheckState.
			return base.Checked;
		}

		#endregion
	}
}
