/*
 * Designs controls that start hidden and cannot be resized. The toolbox bitmap captured in
 * Initialize is drawn centred over a bumped 3D border, so the otherwise invisible control can
 * still be seen and selected on the design surface.
 */
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms.Design;
namespace HMI.Design.Designers
{
	class InvisibleControlDesigner : ControlDesigner
	{
		private Image icon = null;

		public override void Initialize(IComponent component)
		{
			base.Initialize(component);
			ToolboxBitmapAttribute toolboxBitmapAttr = null;
			// Only the first ToolboxBitmapAttribute found, inherited ones included, supplies the
			// icon. Without one, icon stays null and only the border is painted.
			object[] attrs = component.GetType().GetCustomAttributes(typeof(ToolboxBitmapAttribute), true);
			if (attrs.Length > 0)
				toolboxBitmapAttr = attrs[0] as ToolboxBitmapAttribute;
			if (toolboxBitmapAttr != null)
				icon = toolboxBitmapAttr.GetImage(component, false);
		}

		public override void InitializeNewComponent(IDictionary defaultValues)
		{
			// Writes into defaultValues, so a null dictionary is replaced with an empty one first. Setting Visible
			// before the base call means the new control starts hidden.
			if (defaultValues == null)
				defaultValues = new Hashtable();
			defaultValues["Visible"] = false;
			base.InitializeNewComponent(defaultValues);
		}

		public override SelectionRules SelectionRules
		{
			get { return base.SelectionRules & ~SelectionRules.AllSizeable; }
		}

		protected override void OnPaintAdornments(System.Windows.Forms.PaintEventArgs pe)
		{
			System.Windows.Forms.Control control = Component as System.Windows.Forms.Control;
			if (control != null)
			{
				if (icon != null)
					pe.Graphics.DrawImage(icon, (control.Width - icon.Width) / 2, (control.Height - icon.Height) / 2, icon.Width, icon.Height);
				System.Windows.Forms.ControlPaint.DrawBorder3D(pe.Graphics, control.ClientRectangle, System.Windows.Forms.Border3DStyle.Bump);
			}
			base.OnPaintAdornments(pe);
		}
	}

}
