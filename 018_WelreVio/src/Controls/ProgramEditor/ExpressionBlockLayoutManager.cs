/*
 * Lays out an expression block from the top down. A label comes first, then an optional inline
 * comment editor, then a body split into an inputs area, a scripts area and an outputs area.
 * AlignComponents measures the three areas with the height helpers and sizes the body to their
 * sum. It then cuts the body into three rectangles and passes them to the port and script
 * aligners. The first hot link sits at the top of the inputs area, and any further hot links stack
 * upward from the bottom of the outputs area.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using WelreVio.Controls.ProgramEditor.ConnectionLines;
using WelreVio.Program.Linq;
using WelreVio.Controls.ProgramEditor.Layout;


namespace WelreVio.Controls.ProgramEditor
{
	internal class ExpressionBlockLayoutManager : CompactBlockLayoutManager
	{
		public ExpressionBlockLayoutManager(IProgramCanvas canvas) : base(canvas)
		{
		}

		public override void AlignComponents(Point location, BlockCollectionContext context, IEnumerable<IBlockComponent> blockComponents)
		{
			var icon = blockComponents.OfType<BlockTypeIcon>().FirstOrDefault();
			var label = blockComponents.OfType<BlockLabel>().FirstOrDefault();
			var commentEditor = blockComponents.OfType<InlineCommentEditor>().FirstOrDefault();
			var body = blockComponents.OfType<BlockBody>().FirstOrDefault();
			var addInputsLink = blockComponents.OfType<HotLink>().FirstOrDefault();
			// The first HotLink is taken as the add-inputs link; every other hot link is placed at
			// the bottom instead.
			var hotLinks = blockComponents.OfType<HotLink>().Where(element => element != addInputsLink).ToArray();

			int top = location.Y;

			int defaultInputXOffset = 0;
			int widthOffset = 0;
			var arrowWidth = (int)ArrowRenderer.MeasureArrow(ArrowElement.Normal, ArrowDirection.Left, context.Scale).Width;
			// A short primary input connection shifts the label and comment editor right by one
			// arrow width and narrows them by it; a short secondary connection narrows them by one
			// more. With arrow width 8 and block width 120, both short give x offset 8 and width
			// 104.
			if (IsInputConnectedShortly(blockComponents.OfType<BlockInputConnector>().FirstOrDefault(input => input.ConnectorType == PortConnectorType.Primary)))
			{
				defaultInputXOffset = arrowWidth;
				widthOffset -= arrowWidth;
			}

			if (IsInputConnectedShortly(blockComponents.OfType<BlockInputConnector>().FirstOrDefault(input => input.ConnectorType == PortConnectorType.Secondary)))
			{
				widthOffset -= arrowWidth;
			}

			if (label != null)
			{
				label.Bounds = new Rectangle(location.X + defaultInputXOffset, top, context.BlockWidth + widthOffset, label.Height);
				top = label.Bounds.Bottom;
			}

			if (commentEditor != null)
			{
				var editorLocation = label != null ? label.Location.X : (location.X + defaultInputXOffset);
				var editorWidth = label != null ? label.Bounds.Width : (context.BlockWidth + widthOffset);
				var editorHeight = ((IBlockComponent)commentEditor).GetHeight(editorWidth);
				((IBlockComponent)commentEditor).Align(new Rectangle(editorLocation, top, editorWidth, editorHeight));
				top = commentEditor.Bounds.Bottom;
			}

			int inputsAreaHeight = GetInputsAreaHeight(blockComponents.OfType<BlockInputConnector>());
			int outputsAreaHeight = GetOutputsAreaHeight(blockComponents);
			int scriptsAreaHeight = GetScriptsAreaHeight(context.BlockWidth, blockComponents.OfType<ExpressionPresenter>());

			// The inputs area sits at the top of the body, the outputs area at its bottom, and the
			// scripts area fills what lies between.
			body?.Align(new Rectangle(location.X, top, context.BlockWidth, inputsAreaHeight + scriptsAreaHeight + outputsAreaHeight));
			var inputsRect = new Rectangle(location.X, top, context.BlockWidth, inputsAreaHeight);
			var outputsRect = new Rectangle(location.X, body.Bounds.Bottom - outputsAreaHeight, context.BlockWidth, outputsAreaHeight);
			var scriptsRect = new Rectangle(location.X, inputsRect.Bottom, context.BlockWidth, body.Bounds.Height - inputsRect.Height - outputsRect.Height);

			AlignPorts(inputsRect, context, blockComponents.OfType<BlockInputConnector>());
			AlignScripts(scriptsRect, blockComponents.OfType<ExpressionPresenter>());
			AlignPorts(outputsRect, context, blockComponents.OfType<BlockOutputConnector>());

			if (addInputsLink != null)
			{
				var preferredSize = addInputsLink.GetPreferredSize();
				addInputsLink.Align(new Rectangle(inputsRect.Left + (inputsRect.Width - preferredSize.Width) / 2, inputsRect.Top, preferredSize.Width, preferredSize.Height));
			}

			if (hotLinks != null && hotLinks.Length > 0)
			{
				// Every remaining link uses the first one's height. Walking them in reverse and
				// moving up one height each time keeps list order top to bottom, with the last
				// link flush with the outputs area's bottom plus one pixel.
				int height = hotLinks.First().GetPreferredSize().Height;
				int bottom = outputsRect.Bottom - height + 1;
				foreach (HotLink hotLink in hotLinks.Reverse())
				{
					int width = hotLink.GetPreferredSize().Width;
					hotLink.Align(new Rectangle(scriptsRect.X + (scriptsRect.Width - width) / 2, bottom, width, height));
					bottom -= height;
				}
			}
		}

		protected virtual void AlignScripts(Rectangle scriptsRect, IEnumerable<ExpressionPresenter> scriptComponents)
		{
			// Each step advances by the height the presenter actually took after Align, not the
			// height requested.
			int top = scriptsRect.Top;

			foreach (var scriptComponent in scriptComponents)
			{
				scriptComponent.Align(new Rectangle(scriptsRect.X, top, scriptsRect.Width, ((IBlockComponent)scriptComponent).GetHeight(scriptsRect.Width)));
				top += scriptComponent.Bounds.Height;
			}
		}

		protected virtual int GetDefaultConnectorHeight(BlockPortConnector connector)
		{
			return BlockPortConnector.MinimumHeight;
		}

		/// <summary>
		/// Primary and secondary inputs form two columns, so the area is as tall as the taller one,
		/// and an empty column counts as one MinimumHeight. With minimum height h, three primary
		/// inputs and no secondary ones give max(3h, h) = 3h.
		/// </summary>
		protected int GetInputsAreaHeight(IEnumerable<BlockInputConnector> inputComponents)
		{
			return Math.Max(inputComponents.Where(connector => connector.ConnectorType == PortConnectorType.Primary).Select(GetDefaultConnectorHeight).DefaultIfEmpty(BlockPortConnector.MinimumHeight).Sum(),
			                inputComponents.Where(connector => connector.ConnectorType == PortConnectorType.Secondary).Select(GetDefaultConnectorHeight).DefaultIfEmpty(BlockPortConnector.MinimumHeight).Sum());
		}

		protected virtual int GetScriptsAreaHeight(int width, IEnumerable<ExpressionPresenter> expressionComponents)
		{
			// With no presenters the scripts area still keeps one MinimumHeight.
			return expressionComponents.Select(presenter => ((IBlockComponent)presenter).GetHeight(width)).DefaultIfEmpty(BlockPortConnector.MinimumHeight).Sum();
		}

		protected virtual int GetOutputsAreaHeight(IEnumerable<IBlockComponent> blockComponents)
		{
			// Takes the tallest of the primary output column, the secondary output column and the
			// stacked hot links other than the first. Those links are drawn inside this area; with
			// none, that term is 0.
			return Math.Max(Math.Max(blockComponents.OfType<BlockOutputConnector>().Where(connector => connector.ConnectorType == PortConnectorType.Primary).Select(GetDefaultConnectorHeight).DefaultIfEmpty(BlockPortConnector.MinimumHeight).Sum(),
			   blockComponents.OfType<BlockOutputConnector>().Where(connector => connector.ConnectorType == PortConnectorType.Secondary).Select(GetDefaultConnectorHeight).DefaultIfEmpty(BlockPortConnector.MinimumHeight).Sum()),
			   blockComponents.OfType<HotLink>().Skip(1).Select(link => link.GetPreferredSize().Height).DefaultIfEmpty().Sum());
		}
	}
}
