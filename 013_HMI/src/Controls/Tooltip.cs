/*
 * Subclasses the WinForms ToolTip so that GetToolTip and its delay, style and activity settings
 * carry HMIBrowsable. Each member only forwards to the base. Active is also marked as a
 * synchronised HMI output port.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using HMI;
using Common;

namespace HMI.Controls
{
	[ToolboxBitmapAttribute(typeof(System.Windows.Forms.ToolTip))]
	internal class ToolTip : System.Windows.Forms.ToolTip
	{
		public ToolTip()
		{
			
		}

		public ToolTip(IContainer container)
			: base(container)
		{
		}
		
		[HMIBrowsable(true)]
		public new string GetToolTip(Control control)
		{
			return base.GetToolTip(control);
		}


		#region Properties

		[HMIBrowsable(true)]
		[HMIPortProperty(HMIPortDirection.OUT | HMIPortDirection.SYNC)]
		public new bool Active
		{
			get { return base.Active; }
			set { base.Active = value; }
		}

		[HMIBrowsable(true)]
		public new int AutomaticDelay
		{
			get { return base.AutomaticDelay; }
			set { base.AutomaticDelay = value; }
		}

		[HMIBrowsable(true)]
		public new int AutoPopDelay
		{
			get { return base.AutoPopDelay; }
			set { base.AutoPopDelay = value; }
		}

		[HMIBrowsable(true)]
		public new int InitialDelay
		{
			get { return base.InitialDelay; }
			set { base.InitialDelay = value; }
		}

		[HMIBrowsable(true)]
		public new bool IsBalloon
		{
			get { return base.IsBalloon; }
			set { base.IsBalloon = value; }
		}

		[HMIBrowsable(true)]
		public new int ReshowDelay
		{
			get { return base.ReshowDelay; }
			set { base.ReshowDelay = value; }
		}

		[HMIBrowsable(true)]
		public new string ToolTipTitle
		{
			get { return base.ToolTipTitle; }
			set { base.ToolTipTitle = value; }
		}

		[HMIBrowsable(true)]
		public new bool UseAnimation
		{
			get { return base.UseAnimation; }
			set { base.UseAnimation = value; }
		}

		[HMIBrowsable(true)]
		public new bool UseFading
		{
			get { return base.UseFading; }
			set { base.UseFading = value; }
		}

		#endregion
	}
}
