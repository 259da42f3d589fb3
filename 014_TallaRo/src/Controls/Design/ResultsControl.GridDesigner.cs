/*
 * Adds an "Edit Columns..." designer verb to the grid at design time. Choosing it opens the column
 * editor dialog and, on OK, assigns a new column collection to the grid between component-change
 * notifications.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms.Design;

namespace TallaRo.Controls.Design
{
	class GridDesigner : ControlDesigner
	{
		DesignerVerbCollection verbs;

		Grid Grid
		{
			get { return Control as Grid; }
		}
		
		public override DesignerVerbCollection Verbs
		{
			get
			{
				if (verbs == null)
				{
					verbs = new DesignerVerbCollection();
					verbs.Add(new DesignerVerb("Edit Columns...", OnEditColumns));
				}
				return verbs;
			}
		}

		private void OnEditColumns(object sender, EventArgs e)
		{
			var grid = Control as Grid;
			var test = new GridColumnCollectionEditorDialog(grid.Columns);

			if (test.ShowDialog() == System.Windows.Forms.DialogResult.OK)
			{
				GridColumnCollection columns = grid.Columns;
				GridColumnCollection columns2 = new GridColumnCollection();
				PropertyDescriptor desc = TypeDescriptor.CreateProperty(
					typeof(Grid), "Columns", typeof(GridColumnCollection));
				columns2.AddRange(test.Columns.ToArray());
				// Changing is raised before the assignment, and Changed after it with the old and
				// new collections, so the designer host learns which property changed and both of
				// its values.
				RaiseComponentChanging(desc);
				grid.Columns = columns2;
				RaiseComponentChanged(desc, columns, columns2);
			}
		}
	}
}
