/*
 * Exposes the text box's Text as a read-only state port and Enabled as an input port, and reports
 * changes to the HMI through IValueSourceControl.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

namespace HMI.Controls
{
	[ToolboxBitmap(typeof(System.Windows.Forms.TextBox))]
	public class TextBox : System.Windows.Forms.TextBox, IValueSourceControl
	{
		[Category("Data")]
		[HMIBrowsable(true)]
		[HMIStatePort]
		[HMIPortProperty(HMIPortDirection.ReadOnly)]
		public new string Text {
			get { return base.Text; }
			set { base.Text = value; }
		}

		[HMIBrowsable(true)]
		[HMIPortProperty(HMIPortDirection.Input)]
		public new bool Enabled {
			get { return base.Enabled; }
			set { base.Enabled = value; }
		}

		/// <summary>
		/// Subscriptions go straight to TextChanged, so every edit or assignment counts as a value
		/// change.
		/// </summary>
		event EventHandler IValueSourceControl.ValueChanged {
			add { TextChanged += value; }
			remove { TextChanged -= value; }
		}

		string IValueSourceControl.GetValue()
		{
			// A null Text is reported as an empty string.
			return Text ?? string.Empty;
		}
	}
}
