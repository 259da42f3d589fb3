/*
 * Builds the right-click menu of a 3D view and the menu items it holds. Most items keep the view
 * passed at construction. Clicking one writes a setting on that view (grid plane, world
 * orientation, projection, coloring, point size or a toggled flag) and then hands the view to
 * PreviewToolStripManager.UpdateToolStrip. Tool items work differently: they select the matching
 * View3DToolboxTool in the shared DataViewToolset. Check marks are not kept live; each time the
 * menu opens, View3DContextMenu reads the view again and sets every item's Checked state and each
 * submenu's image before the menu is shown.
 */
using System;
using System.Windows.Forms;
using View3D;
using ZENLEVIO.Common;
using WelreVio.Data;

namespace WelreVio.Data.View3D
{
	/// <summary>
	/// Base for items that act on one view. The view is fixed at construction and subclasses reach
	/// it through ParentView.
	/// </summary>
	internal class View3DMenuItem : ToolStripMenuItem
	{
		private View3D parent;

		public View3DMenuItem(View3D parent, string text, System.Drawing.Image image) : base(text, image)
		{
			this.parent = parent;
		}

		protected View3D ParentView
		{
			get
			{
				return this.parent; 
			}
		}
	}
	
	/// <summary>
	/// Selects a tool in the shared DataViewToolset&lt;View3D&gt; rather than on a particular view,
	/// so it holds no view reference.
	/// </summary>
	internal class View3DToolMenuItem : ToolStripMenuItem
	{
		View3D.ToolType toolType;
		public View3DToolMenuItem(string text, System.Drawing.Image image, View3D.ToolType toolType) : base(text, image)
		{
			this.toolType = toolType;
		}

		/// <summary>
		/// Takes the first registered tool that is a View3DToolboxTool with this item's ToolType;
		/// the as cast skips tools of other types. If none matches, CurrentTool stays as it was.
		/// Because base.OnClick comes last, Click handlers run after the selection has changed.
		/// </summary>
		protected override void OnClick(EventArgs e)
		{
			foreach (IDataViewTool tool in DataViewToolset<View3D>.Instance.Tools)
			{
				View3DToolboxTool viewTool = tool as View3DToolboxTool;
				if (viewTool != null && viewTool.ToolType == toolType)
				{
					DataViewToolset<View3D>.Instance.CurrentTool = tool;
					break;
				}
			}
			base.OnClick(e);
		}
	}

	/// <summary>
	/// Calls ResetView on the view. It carries no checked state, so UpdateItems never touches it.
	/// </summary>
	internal class View3DResetMenuItem : View3DMenuItem
	{
		public View3DResetMenuItem(View3D parent, string text, System.Drawing.Image image) : base(parent, text, image)
		{
		}

		protected override void OnClick(EventArgs e)
		{
			this.ParentView.ResetView();
			base.OnClick(e);
		}
	}

	/// <summary>
	/// One entry of a radio-style group. Each instance holds one grid mode, and the group's check
	/// marks come from comparing the view's current mode with each item's own.
	/// </summary>
	internal class View3DGridModeMenuItem : View3DMenuItem
	{
		private View3DGridDisplayMode mode;
		public View3DGridModeMenuItem(View3D parent, string text, System.Drawing.Image image, View3DGridDisplayMode mode) : base(parent, text, image)
		{
			this.mode = mode;
		}

		/// <summary>
		/// The view's property is written before UpdateToolStrip so that anything it reads from the
		/// view already sees the new mode. Clicking the mode that is already selected just writes
		/// the same value again.
		/// </summary>
		protected override void OnClick(EventArgs e)
		{
			this.ParentView.GridMode = this.mode;
			PreviewToolStripManager.UpdateToolStrip(ParentView);
			base.OnClick(e);
		}

		/// <summary>
		/// WinForms does not call this; View3DContextMenu.UpdateItems calls it when the menu opens.
		/// Checked is true only when the view's GridMode equals this item's mode.
		/// </summary>
		public void Update()
		{
			this.Checked = this.ParentView.GridMode == this.mode;
		}
	}

	/// <summary>
	/// Same radio pattern as the grid item, applied to the view's OrientationMode.
	/// </summary>
	internal class View3DOrientationModeMenuItem : View3DMenuItem
	{
		private View3DWorldOrientation mode;
		public View3DOrientationModeMenuItem(View3D parent, string text, System.Drawing.Image image, View3DWorldOrientation mode) : base(parent, text, image)
		{
			this.mode = mode;
		}

		protected override void OnClick(EventArgs e)
		{
			this.ParentView.OrientationMode = this.mode;
			PreviewToolStripManager.UpdateToolStrip(ParentView);
			base.OnClick(e);
		}

		public void Update()
		{
			this.Checked = this.ParentView.OrientationMode == this.mode;
		}
	}

	/// <summary>
	/// Same radio pattern, applied to ViewProjectionMode.
	/// </summary>
	internal class View3DProjectionModeMenuItem : View3DMenuItem
	{
		private View3DProjectionMode mode;
		public View3DProjectionModeMenuItem(View3D parent, string text, System.Drawing.Image image, View3DProjectionMode mode) : base(parent, text, image)
		{
			this.mode = mode;
		}

		protected override void OnClick(EventArgs e)
		{
			this.ParentView.ViewProjectionMode = this.mode;
			PreviewToolStripManager.UpdateToolStrip(ParentView);
			base.OnClick(e);
		}

		public void Update()
		{
			this.Checked = this.ParentView.ViewProjectionMode == this.mode;
		}
	}

	/// <summary>
	/// Same radio pattern, applied to ColoringMode.
	/// </summary>
	internal class View3DColoringModeMenuItem : View3DMenuItem
	{
		private View3DColoringMode mode;
		public View3DColoringModeMenuItem(View3D parent, string text, System.Drawing.Image image, View3DColoringMode mode) : base(parent, text, image)
		{
			this.mode = mode;
		}

		protected override void OnClick(EventArgs e)
		{
			this.ParentView.ColoringMode = this.mode;
			PreviewToolStripManager.UpdateToolStrip(ParentView);
			base.OnClick(e);
		}

		public void Update()
		{
			this.Checked = this.ParentView.ColoringMode == this.mode;
		}
	}

	/// <summary>
	/// Toggle items store no value of their own. Each click reads the view's flag and writes its
	/// negation, so ShowViewInfo false becomes true, and a second click brings it back to false.
	/// </summary>
	internal class View3DToggleInfoMenuItem : View3DMenuItem
	{
		public View3DToggleInfoMenuItem(View3D parent, string text, System.Drawing.Image image) : base(parent, text, image)
		{
		}

		protected override void OnClick(EventArgs e)
		{
			this.ParentView.ShowViewInfo = !this.ParentView.ShowViewInfo;
			PreviewToolStripManager.UpdateToolStrip(ParentView);
			base.OnClick(e);
		}

		/// <summary>
		/// Mirrors the flag at open time, so a change made elsewhere while the menu is closed shows
		/// up on the next opening.
		/// </summary>
		public void Update()
		{
			this.Checked = this.ParentView.ShowViewInfo;
		}
	}

	/// <summary>
	/// Same toggle pattern, applied to ShowArrayIndices.
	/// </summary>
	internal class View3DToggleArrayIndicesItem : View3DMenuItem
	{
		public View3DToggleArrayIndicesItem(View3D parent, string text, System.Drawing.Image image)
			: base(parent, text, image)
		{
		}

		protected override void OnClick(EventArgs e)
		{
			this.ParentView.ShowArrayIndices = !this.ParentView.ShowArrayIndices;
			PreviewToolStripManager.UpdateToolStrip(ParentView);
			base.OnClick(e);
		}

		public void Update()
		{
			this.Checked = this.ParentView.ShowArrayIndices;
		}
	}

	/// <summary>
	/// Same toggle pattern, applied to ProbeActive.
	/// </summary>
	internal class View3DToggleProbeMenuItem : View3DMenuItem
	{
		public View3DToggleProbeMenuItem(View3D parent, string text, System.Drawing.Image image) : base(parent, text, image)
		{
		}

		protected override void OnClick(EventArgs e)
		{
			this.ParentView.ProbeActive = !this.ParentView.ProbeActive;
			PreviewToolStripManager.UpdateToolStrip(ParentView);
			base.OnClick(e);
		}

		public void Update()
		{
			this.Checked = this.ParentView.ProbeActive;
		}
	}

	/// <summary>
	/// Same toggle pattern, applied to ShowBoundingBoxes.
	/// </summary>
	internal class View3DToggleBoundingBoxMenuItem : View3DMenuItem
	{
		public View3DToggleBoundingBoxMenuItem(View3D parent, string text, System.Drawing.Image image) : base(parent, text, image)
		{
		}

		protected override void OnClick(EventArgs e)
		{
			this.ParentView.ShowBoundingBoxes = !this.ParentView.ShowBoundingBoxes;
			PreviewToolStripManager.UpdateToolStrip(ParentView);
			base.OnClick(e);
		}

		public void Update()
		{
			this.Checked = this.ParentView.ShowBoundingBoxes;
		}
	}

	/// <summary>
	/// Sets PointSize to a fixed integer; the menu creates items for 0 to 4. It has no Update
	/// method, so UpdateItems sets its Checked state directly.
	/// </summary>
	internal class View3DPointSizeMenuItem : View3DMenuItem
	{
		private int size;
		public View3DPointSizeMenuItem(View3D parent, string text, System.Drawing.Image image, int size) : base(parent, text, image)
		{
			this.size = size;
		}

		protected override void OnClick(EventArgs e)
		{
			this.ParentView.PointSize = this.size;
			PreviewToolStripManager.UpdateToolStrip(ParentView);
			base.OnClick(e);
		}
	}

	/// <summary>
	/// Context menu for the 3D view. Fields keep each item that UpdateItems must re-check, while
	/// separators and the reset item are added without fields.
	/// </summary>
	internal class View3DContextMenu : WelreVio.Controls.ContextMenuStrip
	{
		private View3D parent;
		/// <summary>
		/// Typed as ToolStripMenuItem although they hold View3DToolMenuItem instances; after
		/// construction only Checked is used on them.
		/// </summary>
		private ToolStripMenuItem rotateToolMenuItem;
		private ToolStripMenuItem panToolMenuItem;

		private View3DToggleInfoMenuItem showInfoMenuItem;
		private View3DToggleArrayIndicesItem showArrayIndices;
		private View3DToggleBoundingBoxMenuItem showBoundingBoxMenuItem;
		private View3DToggleProbeMenuItem probeActiveMenuItem;

		private ToolStripMenuItem gridModeMenuItem;
		private View3DGridModeMenuItem gridNoneMenuItem;
		private View3DGridModeMenuItem gridXZMenuItem;
		private View3DGridModeMenuItem gridXYMenuItem;
		private View3DGridModeMenuItem gridYZMenuItem;

		private ToolStripMenuItem orientationModeMenuItem;
		private View3DOrientationModeMenuItem orientationRHYUpMenuItem;
		private View3DOrientationModeMenuItem orientationRHZUpMenuItem;
		private View3DOrientationModeMenuItem orientationLHYUpMenuItem;
		private View3DOrientationModeMenuItem orientationLHZUpMenuItem;

		private ToolStripMenuItem projectionModeMenuItem;
		private View3DProjectionModeMenuItem projectionPerspectiveMenuItem;
		private View3DProjectionModeMenuItem projectionUpMenuItem;
		private View3DProjectionModeMenuItem projectionBackMenuItem;
		private View3DProjectionModeMenuItem projectionLeftMenuItem;

		private ToolStripMenuItem colorModeMenuItem;
		private View3DColoringModeMenuItem colorSolidMenuItem;
		private View3DColoringModeMenuItem colorXMenuItem;
		private View3DColoringModeMenuItem colorYMenuItem;
		private View3DColoringModeMenuItem colorZMenuItem;

		private ToolStripMenuItem pointSizeModeMenuItem;
		private View3DPointSizeMenuItem pointSize1MenuItem;
		private View3DPointSizeMenuItem pointSize2MenuItem;
		private View3DPointSizeMenuItem pointSize3MenuItem;
		private View3DPointSizeMenuItem pointSize4MenuItem;
		private View3DPointSizeMenuItem pointSize5MenuItem;

		/// <summary>
		/// Builds the menu in display order: tool items, reset, the four toggles, then submenus for
		/// grid, projection, orientation, coloring and point size. Submenu parents are created
		/// without an image; UpdateItems later gives each the image of its checked child.
		/// </summary>
		public View3DContextMenu(View3D parent)
		{
			this.parent = parent;
			this.rotateToolMenuItem = new View3DToolMenuItem(Translator.Tr("Rotate"), Properties.Resources.Tool3DRotate, View3D.ToolType.Rotate);
			this.panToolMenuItem = new View3DToolMenuItem(Translator.Tr("Pan"), Properties.Resources.Tool3DPan, View3D.ToolType.Pan);
			this.Items.Add(this.rotateToolMenuItem);
			this.Items.Add(this.panToolMenuItem);
			this.Items.Add(new ToolStripSeparator());
			this.Items.Add(new View3DResetMenuItem(parent, Translator.Tr("Reset View"), Properties.Resources.view_adjust_to_window_16px));
			this.Items.Add(new ToolStripSeparator());
			this.showInfoMenuItem = new View3DToggleInfoMenuItem(parent, Translator.Tr("Show Information"), Properties.Resources.view_info_16px);
			this.Items.Add(this.showInfoMenuItem);
			this.showArrayIndices = new View3DToggleArrayIndicesItem(parent, Translator.Tr("Show Array Indexes"), Properties.Resources.view_indexes_16px);
			this.Items.Add(this.showArrayIndices);
			this.probeActiveMenuItem = new View3DToggleProbeMenuItem(parent, Translator.Tr("Probe Point Coordinates"), Properties.Resources.PickerIcon);
			this.Items.Add(this.probeActiveMenuItem);
			this.showBoundingBoxMenuItem = new View3DToggleBoundingBoxMenuItem(parent, Translator.Tr("Show Bounding Boxes"), Properties.Resources.BBox);
			this.Items.Add(this.showBoundingBoxMenuItem);
			this.Items.Add(new ToolStripSeparator());
			// The grid plane labels XY, XZ and YZ are passed literally, while all other texts go
			// through Translator.Tr.
			this.gridNoneMenuItem = new View3DGridModeMenuItem(parent, Translator.Tr("None"), Properties.Resources.PlaneNone, View3DGridDisplayMode.None);
			this.gridXYMenuItem = new View3DGridModeMenuItem(parent, "XY", Properties.Resources.PlaneXY, View3DGridDisplayMode.XY);
			this.gridXZMenuItem = new View3DGridModeMenuItem(parent, "XZ", Properties.Resources.PlaneXZ, View3DGridDisplayMode.XZ);
			this.gridYZMenuItem = new View3DGridModeMenuItem(parent, "YZ", Properties.Resources.PlaneYZ, View3DGridDisplayMode.YZ);
			this.gridModeMenuItem = new ToolStripMenuItem(Translator.Tr("Grid Mode"));
			this.gridModeMenuItem.DropDownItems.Add(this.gridNoneMenuItem);
			this.gridModeMenuItem.DropDownItems.Add(this.gridXYMenuItem);
			this.gridModeMenuItem.DropDownItems.Add(this.gridXZMenuItem);
			this.gridModeMenuItem.DropDownItems.Add(this.gridYZMenuItem);
			this.Items.Add(this.gridModeMenuItem);
			this.projectionPerspectiveMenuItem = new View3DProjectionModeMenuItem(parent, Translator.Tr("Perspective"), Properties.Resources.ViewPerspective, View3DProjectionMode.Perspective);
			this.projectionUpMenuItem = new View3DProjectionModeMenuItem(parent, Translator.Tr("Up"), Properties.Resources.ViewUp, View3DProjectionMode.Up);
			this.projectionBackMenuItem = new View3DProjectionModeMenuItem(parent, Translator.Tr("Back"), Properties.Resources.ViewBack, View3DProjectionMode.Back);
			this.projectionLeftMenuItem = new View3DProjectionModeMenuItem(parent, Translator.Tr("Left"), Properties.Resources.ViewLeft, View3DProjectionMode.Left);
			this.projectionModeMenuItem = new ToolStripMenuItem(Translator.Tr("View Projection Mode"));
			this.projectionModeMenuItem.DropDownItems.Add(this.projectionPerspectiveMenuItem);
			this.projectionModeMenuItem.DropDownItems.Add(this.projectionUpMenuItem);
			this.projectionModeMenuItem.DropDownItems.Add(this.projectionBackMenuItem);
			this.projectionModeMenuItem.DropDownItems.Add(this.projectionLeftMenuItem);
			this.Items.Add(this.projectionModeMenuItem);
			// The right-handed Z up item is created and listed first, so the dropdown order
			// differs from the order in which the fields are declared.
			this.orientationRHZUpMenuItem = new View3DOrientationModeMenuItem(parent, Translator.Tr("Right Handed Z Up"), Properties.Resources.OrientationRZUp, View3DWorldOrientation.RH_ZUp);
			this.orientationRHYUpMenuItem = new View3DOrientationModeMenuItem(parent, Translator.Tr("Right Handed Y Up"), Properties.Resources.OrientationRYUp, View3DWorldOrientation.RH_YUp);
			this.orientationLHZUpMenuItem = new View3DOrientationModeMenuItem(parent, Translator.Tr("Left Handed Z Up"), Properties.Resources.OrientationLZUp, View3DWorldOrientation.LH_ZUp);
			this.orientationLHYUpMenuItem = new View3DOrientationModeMenuItem(parent, Translator.Tr("Left Handed Y Up"), Properties.Resources.OrientationLYUp, View3DWorldOrientation.LH_YUp);
			this.orientationModeMenuItem = new ToolStripMenuItem(Translator.Tr("World Orientation"));
			this.orientationModeMenuItem.DropDownItems.Add(this.orientationRHZUpMenuItem);
			this.orientationModeMenuItem.DropDownItems.Add(this.orientationRHYUpMenuItem);
			this.orientationModeMenuItem.DropDownItems.Add(this.orientationLHZUpMenuItem);
			this.orientationModeMenuItem.DropDownItems.Add(this.orientationLHYUpMenuItem);
			this.Items.Add(this.orientationModeMenuItem);
			this.colorSolidMenuItem = new View3DColoringModeMenuItem(parent, Translator.Tr("Solid"), Properties.Resources.ColoringNone, View3DColoringMode.Solid);
			this.colorXMenuItem = new View3DColoringModeMenuItem(parent, Translator.Tr("Along X Axis"), Properties.Resources.ColoringX, View3DColoringMode.ColoringX);
			this.colorYMenuItem = new View3DColoringModeMenuItem(parent, Translator.Tr("Along Y Axis"), Properties.Resources.ColoringY, View3DColoringMode.ColoringY);
			this.colorZMenuItem = new View3DColoringModeMenuItem(parent, Translator.Tr("Along Z Axis"), Properties.Resources.ColoringZ, View3DColoringMode.ColoringZ);
			this.colorModeMenuItem = new ToolStripMenuItem(Translator.Tr("Coloring Mode"));
			this.colorModeMenuItem.DropDownItems.Add(this.colorSolidMenuItem);
			this.colorModeMenuItem.DropDownItems.Add(this.colorXMenuItem);
			this.colorModeMenuItem.DropDownItems.Add(this.colorYMenuItem);
			this.colorModeMenuItem.DropDownItems.Add(this.colorZMenuItem);
			this.Items.Add(this.colorModeMenuItem);
			// Size values run from 0 to 4. Pairs share an image (0 and 1 the small icon, 3 and 4
			// the large one), so the submenu image alone does not tell those sizes apart.
			this.pointSize1MenuItem = new View3DPointSizeMenuItem(parent, Translator.Tr("Very Small"), Properties.Resources.PointSizeSmall, 0);
			this.pointSize2MenuItem = new View3DPointSizeMenuItem(parent, Translator.Tr("Small"), Properties.Resources.PointSizeSmall, 1);
			this.pointSize3MenuItem = new View3DPointSizeMenuItem(parent, Translator.Tr("Medium"), Properties.Resources.PointSizeMedium, 2);
			this.pointSize4MenuItem = new View3DPointSizeMenuItem(parent, Translator.Tr("Large"), Properties.Resources.PointSizeLarge, 3);
			this.pointSize5MenuItem = new View3DPointSizeMenuItem(parent, Translator.Tr("Very Large"), Properties.Resources.PointSizeLarge, 4);
			this.pointSizeModeMenuItem = new ToolStripMenuItem(Translator.Tr("Point Size"));
			this.pointSizeModeMenuItem.DropDownItems.Add(this.pointSize1MenuItem);
			this.pointSizeModeMenuItem.DropDownItems.Add(this.pointSize2MenuItem);
			this.pointSizeModeMenuItem.DropDownItems.Add(this.pointSize3MenuItem);
			this.pointSizeModeMenuItem.DropDownItems.Add(this.pointSize4MenuItem);
			this.pointSizeModeMenuItem.DropDownItems.Add(this.pointSize5MenuItem);
			this.Items.Add(this.pointSizeModeMenuItem);
		}

		/// <summary>
		/// Brings every check mark and submenu image in line with the view's current state. It only
		/// reads the view and changes nothing on it.
		/// </summary>
		private void UpdateItems()
		{
			// The tool checks come from the view's own CurrentTool, not from
			// DataViewToolset.CurrentTool, which is what clicking these items changes.
			this.rotateToolMenuItem.Checked = this.parent.CurrentTool == View3D.ToolType.Rotate;
			this.panToolMenuItem.Checked = this.parent.CurrentTool == View3D.ToolType.Pan;

			this.showInfoMenuItem.Update();
			this.showArrayIndices.Update();
			this.showBoundingBoxMenuItem.Update();
			this.probeActiveMenuItem.Update();

			this.gridNoneMenuItem.Update();
			this.gridXZMenuItem.Update();
			this.gridXYMenuItem.Update();
			this.gridYZMenuItem.Update();

			// The first checked item in this chain supplies the submenu image. If none is checked,
			// the image is left as it was, which is no image before the first match.
			if (this.gridNoneMenuItem.Checked)
			{
				this.gridModeMenuItem.Image = this.gridNoneMenuItem.Image;
			}
			else if (this.gridXZMenuItem.Checked)
			{
				this.gridModeMenuItem.Image = this.gridXZMenuItem.Image;
			}
			else if (this.gridXYMenuItem.Checked)
			{
				this.gridModeMenuItem.Image = this.gridXYMenuItem.Image;
			}
			else if (this.gridYZMenuItem.Checked)
			{
				this.gridModeMenuItem.Image = this.gridYZMenuItem.Image;
			}

			// The projection, orientation and coloring groups below repeat the same steps: call
			// Update on each item, then pick the image from the first checked one.
			this.projectionPerspectiveMenuItem.Update();
			this.projectionUpMenuItem.Update();
			this.projectionBackMenuItem.Update();
			this.projectionLeftMenuItem.Update();

			if (this.projectionPerspectiveMenuItem.Checked)
			{
				this.projectionModeMenuItem.Image = this.projectionPerspectiveMenuItem.Image;
			}
			else if (this.projectionUpMenuItem.Checked)
			{
				this.projectionModeMenuItem.Image = this.projectionUpMenuItem.Image;
			}
			else if (this.projectionBackMenuItem.Checked)
			{
				this.projectionModeMenuItem.Image = this.projectionBackMenuItem.Image;
			}
			else if (this.projectionLeftMenuItem.Checked)
			{
				this.projectionModeMenuItem.Image = this.projectionLeftMenuItem.Image;
			}

			this.orientationRHYUpMenuItem.Update();
			this.orientationRHZUpMenuItem.Update();
			this.orientationLHYUpMenuItem.Update();
			this.orientationLHZUpMenuItem.Update();

			if (this.orientationRHYUpMenuItem.Checked)
			{
				this.orientationModeMenuItem.Image = this.orientationRHYUpMenuItem.Image;
			}
			else if (this.orientationRHZUpMenuItem.Checked)
			{
				this.orientationModeMenuItem.Image = this.orientationRHZUpMenuItem.Image;
			}
			else if (this.orientationLHYUpMenuItem.Checked)
			{
				this.orientationModeMenuItem.Image = this.orientationLHYUpMenuItem.Image;
			}
			else if (this.orientationLHZUpMenuItem.Checked)
			{
				this.orientationModeMenuItem.Image = this.orientationLHZUpMenuItem.Image;
			}

			this.colorSolidMenuItem.Update();
			this.colorXMenuItem.Update();
			this.colorYMenuItem.Update();
			this.colorZMenuItem.Update();

			if (this.colorSolidMenuItem.Checked)
			{
				this.colorModeMenuItem.Image = this.colorSolidMenuItem.Image;
			}
			else if (this.colorXMenuItem.Checked)
			{
				this.colorModeMenuItem.Image = this.colorXMenuItem.Image;
			}
			else if (this.colorYMenuItem.Checked)
			{
				this.colorModeMenuItem.Image = this.colorYMenuItem.Image;
			}
			else if (this.colorZMenuItem.Checked)
			{
				this.colorModeMenuItem.Image = this.colorZMenuItem.Image;
			}

			// Point sizes are compared by value, so PointSize 2 checks only the Medium item. A
			// value outside 0 to 4 checks none and leaves the submenu image unchanged.
			int ptsize = this.parent.PointSize;
			this.pointSize1MenuItem.Checked = (ptsize == 0);
			this.pointSize2MenuItem.Checked = (ptsize == 1);
			this.pointSize3MenuItem.Checked = (ptsize == 2);
			this.pointSize4MenuItem.Checked = (ptsize == 3);
			this.pointSize5MenuItem.Checked = (ptsize == 4);

			if (this.pointSize1MenuItem.Checked)
			{
				this.pointSizeModeMenuItem.Image = this.pointSize1MenuItem.Image;
			}
			else if (this.pointSize2MenuItem.Checked)
			{
				this.pointSizeModeMenuItem.Image = this.pointSize2MenuItem.Image;
			}
			else if (this.pointSize3MenuItem.Checked)
			{
				this.pointSizeModeMenuItem.Image = this.pointSize3MenuItem.Image;
			}
			else if (this.pointSize4MenuItem.Checked)
			{
				this.pointSizeModeMenuItem.Image = this.pointSize4MenuItem.Image;
			}
			else if (this.pointSize5MenuItem.Checked)
			{
				this.pointSizeModeMenuItem.Image = this.pointSize5MenuItem.Image;
			}
		}

		/// <summary>
		/// UpdateItems runs before base.OnOpening, so the Opening event's handlers and the shown
		/// menu both see current checks. Nothing else refreshes them, since the menu does not
		/// listen for view changes.
		/// </summary>
		protected override void OnOpening(System.ComponentModel.CancelEventArgs e)
		{
			UpdateItems();
			base.OnOpening(e);
		}
	}
}
