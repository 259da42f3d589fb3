/*
 * Base pan tool for region editing that can also resize the current layer. When a sizing direction
 * is set, left drags update a preview rectangle and the status text, and the release applies the
 * clamped size to the layer. Otherwise left and middle drags fall through to panning in
 * PanToolBase.
 */
using System.Drawing;
using System.Windows.Forms;

using TallaRo.Controls;

namespace TallaRo.Data.Dialogs.Tools
{
	public class RegionPanTool : PanToolBase
	{
		public RectangleF SizePreview { get { return regionSizePreview; } set { regionSizePreview = value; } }
		private SizingDirection sizingDirection;
		private RectangleF regionSizePreview = RectangleF.Empty;

		public RegionPanTool(ViewPanel viewPanel) : base(viewPanel)
		{
			sizingDirection = SizingDirection.None;
		}

		protected override void SetStatus(ToolStatus tipType)
		{
			switch (tipType)
			{
				case ToolStatus.Error:
					status = Translator.Tr("Region frame to big. Operation canceled.");
					break;
				case ToolStatus.Modifying:
					if (viewPanel.Image?.Valid ?? false)
						status = (int)regionSizePreview.Width + " x " + (int)regionSizePreview.Height + " (" + Translator.Tr("Background") + ": " + viewPanel.Image.Width + "x" + viewPanel.Image.Height + ")";
					else
						status = (int)regionSizePreview.Width + " x " + (int)regionSizePreview.Height;
					break;
				case ToolStatus.Clear:
					status = "";
					break;
			}
			base.SetStatus(tipType);
		}

		public override bool OnMouseMove(MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left || e.Button == MouseButtons.Middle)
			{
				// Screen deltas are divided by the view scale to get layer units; a 50-pixel drag
				// at scale 2 changes the preview by 25.
				float moveX = (e.X - dragStart.X) / viewPanel.Scale;
				float moveY = (e.Y - dragStart.Y) / viewPanel.Scale;
				if (sizingDirection != SizingDirection.None && e.Button == MouseButtons.Left)
				{
					if (sizingDirection.HasFlag(SizingDirection.Vertical))
						regionSizePreview.Height = viewPanel.CurrentLayer.Size.Height + moveY;
					if (sizingDirection.HasFlag(SizingDirection.Horizontal))
						regionSizePreview.Width = viewPanel.CurrentLayer.Size.Width + moveX;
					SetStatus(ToolStatus.Modifying);
					return true;
				}
				return base.OnMouseMove(e);
			}
			return false;
		}

		public override bool OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			if (sizingDirection == SizingDirection.None)
				return true;
			if (e.Button != MouseButtons.Left)
				return true;

			Size oldSize = viewPanel.CurrentLayer.Size;
			try
			{
				// Each dimension is clamped to 1..65535, so a preview width of -10 gives 1 and
				// 70000 gives 65535.
				var size = new Size(
					System.Math.Min(System.Math.Max(1, (int)regionSizePreview.Size.Width), ushort.MaxValue),
					System.Math.Min(System.Math.Max(1, (int)regionSizePreview.Size.Height), ushort.MaxValue)
					);
				viewPanel.CurrentLayer.Size = size;
			}
			catch (System.Exception)
			{
				// If the layer rejects the size, the old size is put back and the error text is
				// shown.
				viewPanel.CurrentLayer.Size = oldSize;
				SetStatus(ToolStatus.Error);
			}
			// The preview and direction are cleared on every left release that was sizing, so the
			// next drag pans unless sizing is started again.
			regionSizePreview = RectangleF.Empty;
			sizingDirection = SizingDirection.None;
			return true;
		}
	}
}
