/*
 * Gives the property grid a modal editor for grid column collections. EditValue opens the column
 * editor dialog on the current collection and, if the user confirms, returns a new collection
 * holding the dialog's columns.
 */
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace TallaRo.Controls.Design
{
	class GridColumnCollectionEditor : UITypeEditor
	{
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.Modal;
		}

		public override object EditValue(ITypeDescriptorContext context, System.IServiceProvider provider, object value)
		{
			// The check is on the exact runtime type, so a subclass of GridColumnCollection, or
			// any other value, is handed back unedited.
			if (value.GetType() != typeof(GridColumnCollection))
				return value;

			GridColumnCollection columns = value as GridColumnCollection;
			GridColumnCollectionEditorDialog dialog = new GridColumnCollectionEditorDialog(columns);
			if (dialog.ShowDialog() == DialogResult.OK)
			{
				columns = new GridColumnCollection();
				foreach (var column in dialog.Columns)
					columns.Add(column);

				return columns;
			}

			return value;
		}
	}
}
