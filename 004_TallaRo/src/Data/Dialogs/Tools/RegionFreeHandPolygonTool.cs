/*
 * Polygon tool variant that builds the outline from the mouse path. While the left button is held,
 * moves append points once the cursor has moved far enough, and the left release at once fills the
 * polygon into the region, resets, and commits the change to the view panel.
 */
using System.Drawing;
using System.Windows.Forms;
using System;

using TallaRo.Controls;

namespace TallaRo.Data.Dialogs.Tools
{
	internal class RegionFreeHandPolygonTool : RegionPolygonTool
	{
		public Action BeforeEditionStart;

		public override string Description => Translator.Tr("Free-hand Region: Draws regions with irregular edge.");

		public RegionFreeHandPolygonTool(ViewPanel viewPanel, RegionShape region)
			: base(viewPanel, region) {}

		protected override void SetStatus(ToolStatus tipType)
		{
			switch (tipType)
			{
				case ToolStatus.Creating:
					status = Translator.Tr("Keep LMB pressed to do a freehand draw. Release LMB or press Enter to accept. Esc to cancel.");
					break;
				case ToolStatus.Default:
					break;
				default:
					status = Translator.Tr("Click and draw to create a free-hand polygon.");
					break;
			}
			// Passing Default up keeps the text set here, because the parent classes leave status
			// unchanged for Default.
			base.SetStatus(ToolStatus.Default);
		}

		public override bool OnMouseMove(MouseEventArgs e)
		{
			if (points.Count > 0 && e.Button == MouseButtons.Left)
			{
				PointF p = viewPanel.GetNativePoint(e.Location, true, true);
				// Points 3 units or less from the previous one are skipped, so a slow drag does
				// not pile up near-duplicate vertices.
				if (GetDistanceToLastPoint(p) > 3)
					points.Add(p);
				return true;
			}
			return base.OnMouseMove(e);
		}

		private float GetDistanceToLastPoint(PointF p)
		{
			PointF lastPoint = points[points.Count - 1];
			return Geometry.PointToPointDistance(p, lastPoint);
		}

		public override bool OnMouseUp(MouseEventArgs e)
		{
			if (e.Button != MouseButtons.Left)
				return base.OnMouseUp(e);
			FinalDraw();
			Reset();
			canUndo = true;
			viewPanel.OnChangesCommitted(CommitSource.Tool);
			return true;
		}

		public override bool OnMouseDown(MouseEventArgs e)
		{
			if (e.Button != MouseButtons.Left)
				return false;
			BeforeEditionStart?.Invoke();
			return base.OnMouseDown(e);
		}
	}
}
