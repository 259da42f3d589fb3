/*
 * Extends the WinForms TrackBar as an HMI value source. The Value setter clamps into
 * Minimum..Maximum except between BeginInit and EndInit. The interface members forward
 * ValueChanged and report Value as a string.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using Common;

namespace HMI.Controls
{
	[ToolboxBitmapAttribute(typeof(System.Windows.Forms.TrackBar))]
	public class TrackBar : System.Windows.Forms.TrackBar, IValueSourceControl, System.ComponentModel.ISupportInitialize
   {	
  		private bool initializing;

		[HMIBrowsable(true)]
		[HMIPortProperty(HMIPortDirection.OUT | HMIPortDirection.SYNC)]
		public new bool Enabled
		{
			get { return base.Enabled; }
			set
			{
				base.Enabled = value;
			}
		}
		
		[HMIBrowsable(true)]
		[HMIPortProperty(HMIPortDirection.STATE | HMIPortDirection.OUT)]
		[HMIStatePort]
		[Category("Data")]
		public new int Value
		{
			get
			{
				return base.Value;
			}
			set
			{
				// During initialization the raw value goes to the base unclamped; otherwise 150
				// with a range of 0..100 stores 100.
				if (initializing)
				{
					base.Value = value;
				}
				else
				{
					base.Value = Math.Max(Minimum, Math.Min(Maximum, value));
				}
			}
		}	

		#region ISupportInitialize Members
		
		/// <summary>
		/// The class lists ISupportInitialize itself, so calls through that interface reach these
		/// methods and set the flag.
		/// </summary>
		public new void BeginInit()
		{
			initializing = true;
			base.BeginInit();
		}

		public new void EndInit()
		{
			initializing = false;
			base.EndInit();
		}
		
		#endregion

		#region IValueSourceControl Members

		event EventHandler IValueSourceControl.ValueChanged
		{
			add { this.ValueChanged += value; }
			remove { this.ValueChanged -= value; }
		}

		string IValueSourceControl.GetValue()
		{
			return this.Value.ToString();
		}

		#endregion

   }
}
