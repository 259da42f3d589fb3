/*
 * Click-by-click polygon tool that collects vertices in native view coordinates, previews them as
 * a translucent red polygon, and on double click or Enter rasterizes the closed polygon into the
 * region. The last list entry is a rubber-band point that mouse moves overwrite, and each left
 * release appends a new one, so the preview follows the cursor.
 */
#region Usings

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using BravaRex;
using BravaRexKit;
#endregion

using TallaRo.Controls;

namespace TallaRo.Data.Dialogs.Tools
{
	internal class RegionPolygonTool : RegionDrawToolBase
	{
		protected readonly List<PointF> points;

		public override string Description
		{
			get { return Translator.Tr("Polygonal Region: Draws region with polygon edges."); }
		}

		protected RegionPolygonTool(ViewPanel viewPanel, RegionShape region) : base(viewPanel, region)
		{
			points = new List<PointF>();
			cursor = Cursors.Cross;
		}

		protected override void SetStatus(ToolStatus tipType)
		{
			switch (tipType)
			{
				case ToolStatus.Creating:
					status = Translator.Tr("Click to add an edge. Double click or Enter to accept. Esc to cancel.");
					break;
				case ToolStatus.Default:
					break;
				default:
					status = Translator.Tr("Click to start drawing a polygon.");
					break;
			}
			base.SetStatus(ToolStatus.Default);
		}

		#region Public Methods

		public override void Reset()
		{
			points.Clear();
			base.Reset();
			SetStatus(ToolStatus.Init);
		}

		protected override void OnActivate()
		{
			base.OnActivate();
			Reset();
			SetStatus(ToolStatus.Init);
		}

		public override bool OnMouseDown(MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				SetStatus(ToolStatus.Creating);
				if (points.Count == 0)
				{
					// The start point is added twice: one copy is the first vertex, and the other
					// becomes the moving end point.
					points.Add(viewPanel.GetNativePoint(e.Location, true, true));
					points.Add(points[0]);
				}
				base.OnMouseDown(e);
				return true;
			}
			Reset();
			base.OnMouseDown(e);
			return true;
		}

		public override bool OnMouseMove(MouseEventArgs e)
		{
			if (points.Count > 0)
			{
				if (e.Button == MouseButtons.Left || e.Button == MouseButtons.None)
				{
					points[points.Count - 1] = viewPanel.GetNativePoint(e.Location, true, true);
					return true;
				}
			}
			// Middle-button drags are handed to the base for panning; other buttons do nothing
			// here.
			return e.Button == MouseButtons.Middle && base.OnMouseMove(e);
		}

		public override bool OnMouseUp(MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				if (points.Count > 0)
					points.Add(viewPanel.GetNativePoint(e.Location, true, true));
				canUndo = false;
				return true;
			}
			return base.OnMouseUp(e);
		}

		public override bool OnMouseDoubleClick(MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				// The trailing point is dropped before filling, and lists of four entries or fewer
				// are discarded without drawing.
				if (points.Count > 3)
				{
					points.RemoveAt(points.Count - 1);
					FinalDraw();
				}
				Reset();
				return true;
			}
			return base.OnMouseDoubleClick(e);
		}

		public override void OnKeyDown(KeyEventArgs e)
		{
			switch (e.KeyData)
			{
				case Keys.Return:
					// The key counts as handled only when a polygon was in progress; FinalDraw
					// itself ignores lists of one point or none.
					e.Handled = points.Count > 0;
					FinalDraw();
					Reset();
					break;
				case Keys.Escape:
					e.Handled = points.Count > 0;
					Reset();
					break;
				default:
					base.OnKeyDown(e);
					break;
			}
		}

		#endregion

		#region Protected Methods
		public override void Draw(Graphics graphics)
		{
			if (points.Count <= 1) return;
			PointF[] ps = points.ToArray();
			graphics.FillPolygon(toolBrush, ps);
			graphics.DrawPolygon(edgePen, ps);
		}

		#endregion

		#region Private Methods

		protected void FinalDraw()
		{
			if (points.Count <= 1) return;
			// Any alpha below 255 erases: the polygon is subtracted from the region instead of
			// added, so a fully transparent color such as Color.Transparent acts as an eraser.
			bool invers = Color.A < 255;
			var pointsPath = new BravaRex.Path(points.Select(p => new Point2D(p.X, p.Y)).ToArray(), true);
			using (BravaRex.Region newRegion = new BravaRex.Region())
			{
				// The closed polygon is rasterized within the region's width and height before
				// being merged.
				BravaRexKit.AVL.CreatePolygonRegion(pointsPath, region.Width, region.Height, newRegion);
				if (invers) region.Difference(newRegion);
				else region.Union(newRegion);
			}
			canUndo = true;
			OnDataChanged();
		}
		#endregion
	}
}
