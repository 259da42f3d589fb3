/*
 * Gives a newly created DetailedListView a DPI-rescaled starting size and two left-aligned starter
 * columns, then lets the base designer apply the remaining defaults.
 */
using System.Collections;
using System.ComponentModel.Design;
using System.Windows.Forms.Design;
using HMI.Controls;
using HighDPIHelper = TallaRo.Controls.HighDPIHelper;
namespace HMI.Design.Designers
{
	internal class DetailedListViewDesigner : ControlDesigner
	{
		public override void InitializeNewComponent(IDictionary defaultValues)
		{
			DetailedListView control = Control as DetailedListView;
			if (control != null)
			{
				// The 240x160 size is set only when the caller supplied no Size default, so an
				// explicit Size entry is not overridden here.
				if ((defaultValues == null) || ((defaultValues["Size"] == null)))
					control.Size = HighDPIHelper.Rescale(new System.Drawing.Size(240, 160));
				control.Columns.Add(new DetailedListViewColumn("Column 1", HighDPIHelper.Rescale(100), System.Windows.Forms.HorizontalAlignment.Left));
				control.Columns.Add(new DetailedListViewColumn("Column 2", HighDPIHelper.Rescale(100), System.Windows.Forms.HorizontalAlignment.Left));
			}
			base.InitializeNewComponent(defaultValues);
		}
	}
}
