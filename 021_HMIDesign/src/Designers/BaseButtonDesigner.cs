using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;
namespace HMI.Design.Designers
{
	/// <summary>
	/// Class defining design-time behavior of Button controls.
	/// </summary>
	class BaseButtonDesigner : ControlDesigner
	{
		public BaseButtonDesigner()
		{
			// Resize handles follow the control's AutoSize state.
			AutoResizeHandles = true;
		}

		public override void InitializeNewComponent(IDictionary defaultValues)
		{
			base.InitializeNewComponent(defaultValues);

			// Only a writable, browsable bool property of this name is set. Buttons without it are
			// left unchanged.
			PropertyDescriptor pd = TypeDescriptor.GetProperties(Component)["UseVisualStyleBackColor"]; // workaround for default backcolor of some installed buttons
			if ((pd != null) && (pd.PropertyType == typeof(bool)) && (!pd.IsReadOnly) && (pd.IsBrowsable))
				pd.SetValue(Component, true);
		}
	}
}
