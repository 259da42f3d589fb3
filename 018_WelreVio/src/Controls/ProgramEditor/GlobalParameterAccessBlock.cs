/*
 * Draws a program-editor block for a global parameter access filter instance. The constructor
 * reads the filter type's read and write flags to decide whether to offer an Add Input link, an
 * Add Output link or both. It also creates a prompt component when the instance has no ports yet.
 * Components drops the base class hotlinks and appends the prompt and these links in their place.
 * The prompt has no size of its own and hands painting back to the block, which draws the message
 * over the body.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using TallaRo.Controls.Drawing;
using WelreVio.Program;
using FilterInstance = WelreVio.Program.FilterInstance;
using static ZENLEVIO.Common.Translator;

namespace WelreVio.Controls.ProgramEditor
{
	internal class GlobalParameterAccessBlockPrompt : IBlockComponent
	{
		private GlobalParameterAccessBlock parent;
		private string text;

		public GlobalParameterAccessBlockPrompt(GlobalParameterAccessBlock block)
		{
			this.parent = block;
			this.text = Tr("Add global parameter ports here");
		}

		public Rectangle Bounds
		{
			// Zero bounds and sizes keep the prompt from taking layout space; its text is drawn
			// over the block body by PaintPrompt.
			get => Rectangle.Empty;
			set { }
		}

		public void Align(Rectangle rectangle) { }

		public int GetHeight(int width) => 0;

		public Size GetSize(BlockCompression compression) => Size.Empty;

		public Size GetSize(Size preferredSize) => Size.Empty;

		public void Paint(PaintEventArgs args)
		{
			this.parent.PaintPrompt(args, text);
		}
	}

	internal class GlobalParameterAccessBlock : InstanceBlock
	{
		private HotLink addInputLink;
		private HotLink addOutputLink;
		private GlobalParameterAccessBlockPrompt prompt;

		public GlobalParameterAccessBlock(IProgramView view, IBlockLayoutManager layoutManager, ArraySyncVisualizationManager arraySyncVisualizationManager, FilterInstance filterInstance) : base(view, layoutManager, arraySyncVisualizationManager, filterInstance)
		{
			var desc = (GlobalParameterAccessRepoItem)filterInstance.FilterType;

			if (desc.IsWriteBlock)
			{
				// The lambda passes the link itself to AddGlobalParameterAccessPort together with
				// the filter type.
				this.addInputLink = new HotLink(Tr("Add Input"), (p, controller) => controller.ProgramModifier.AddGlobalParameterAccessPort(this.addInputLink, desc)) { Visible = DefaultQuickCommandElementVisibility };
			}

			if (desc.IsReadBlock)
			{
				this.addOutputLink = new HotLink(Tr("Add Output"), (p, controller) => controller.ProgramModifier.AddGlobalParameterAccessPort(this.addOutputLink, desc)) { Visible = DefaultQuickCommandElementVisibility };
			}
			if (this.FilterInstance.Inputs.Count == 0 && this.FilterInstance.Outputs.Count == 0)
			{
				this.prompt = new GlobalParameterAccessBlockPrompt(this);
			}
		}

		public override IEnumerable<IBlockComponent> Components
		{
			get
			{
				foreach (var component in base.Components)
				{
					if (component is HotLink)
					{
						continue;
					}

					yield return component;
				}

				if (this.prompt != null)
				{
					yield return this.prompt;
				}
				// The block's own links are left out when quick command access is set to Hide; the
				// prompt is not affected.
				if (Canvas.Settings.QuickCommandAccess != QuickCommandAccess.Hide)
				{
					if (this.addInputLink != null)
					{
						yield return this.addInputLink;
					}
					if (this.addOutputLink != null)
					{
						yield return this.addOutputLink;
					}
				}
			}
		}

		internal void PaintPrompt(PaintEventArgs e, string text)
		{
			// The prompt is created only when the block starts without ports, so this check stops
			// drawing it once a port has been added.
			if (FilterInstance.Inputs.Count > 0 || FilterInstance.Outputs.Count > 0)
			{
				return;
			}

			var bounds = this.Body.Bounds;
			// Alpha 180 lets the body show faintly through the fill, and the fill extends one
			// pixel past the body bounds on the right and bottom.
			using (var backgroundBrush = new SolidBrush(Color.FromArgb(180, BackgroundColor)))
			{
				e.Graphics.FillRectangle(backgroundBrush, bounds.X, bounds.Y, bounds.Width + 1, bounds.Height + 1);
			}
			TextRenderer.DrawText(e.Graphics, text, EditorFonts.ConnectionInfo, bounds, Color.FromArgb(85, 85, 85), Color.Transparent, TextFormatFlags.HorizontalCenter | TextFormatFlags.NoPrefix | TextFormatFlags.VerticalCenter | TextFormatFlags.WordBreak | TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.PreserveGraphicsTranslateTransform);
		}
	}
}
