/*
 * Lays out ordinary blocks in compact form. A label runs across the top, an optional inline
 * comment sits below it, and then comes a body holding the centered type icon. Port connectors run
 * down the left and right edges, and quick-command hot links stack under the icon. AlignComponents
 * works top down, tracking the current top edge and sizing the body from ports, icon and hot links
 * before placing them. Where an input has a short, non-external connection line, the label column
 * is narrowed to leave room for arrowheads. GetBlockWidth derives a width from connector widths,
 * icon size, warning decorators and the label, depending on compression.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using TallaRo.Controls;
using TallaRo.Controls.Drawing;
using WelreVio.Controls.ProgramEditor.ConnectionLines;
using WelreVio.Program;
using WelreVio.Program.Linq;

namespace WelreVio.Controls.ProgramEditor.Layout
{
    internal class CompactBlockLayoutManager : IBlockLayoutManager
    {
        /// <summary>
        /// Padding above and below the icon inside the body, rescaled for DPI.
        /// </summary>
        public static readonly int BlockPadding = HighDPIHelper.Rescale(4, origin: 0);

        public IProgramCanvas Canvas { get; }

        public CompactBlockLayoutManager(IProgramCanvas canvas)
        {
            Canvas = canvas;
        }

        private void ReduceConnectionArea(ref Point location, ref int width, IEnumerable<BlockInputConnector> inputs)
        {
            int horizontalOffset = 0;
            int rightSideWidth = 0;

            // Room for one left-pointing arrow at the current editor scale, with 30% slack.
            int arrowsSpace =
                (int)(ArrowRenderer.MeasureArrow(ArrowElement.Normal, ArrowDirection.Left, Canvas.Settings.ProgramEditorScale).Width * 1.3f);

            var primaryConnectorContainer = inputs.FirstOrDefault(input => input.ConnectorType == PortConnectorType.Primary);
            var isInputConnectedShortly = IsInputConnectedShortly(primaryConnectorContainer);
            // A short primary input shifts the label right by the arrow space and shrinks it by
            // the same amount, keeping its right edge.
            if (isInputConnectedShortly)
            {
                horizontalOffset = arrowsSpace;
                rightSideWidth = -horizontalOffset;
            }

            var secondaryConnectorContainer = inputs.FirstOrDefault(input => input.ConnectorType == PortConnectorType.Secondary);
            var isOutputConnectedShortly = IsInputConnectedShortly(secondaryConnectorContainer);
            // A short secondary input only trims the right side; e.g. with an arrow space of 13
            // and both inputs short, the label starts 13 pixels in and is 26 pixels narrower.
            if (isOutputConnectedShortly)
                rightSideWidth -= arrowsSpace;

            location.X += horizontalOffset;
            width += rightSideWidth;
        }

        public virtual void AlignComponents(Point location, BlockCollectionContext context, IEnumerable<IBlockComponent> blockComponents)
        {
            IBlockComponent icon = blockComponents.OfType<BlockTypeIcon>().FirstOrDefault();
            var label = blockComponents.OfType<IBlockLabel>().FirstOrDefault();
            var commentEditor = blockComponents.OfType<InlineCommentEditor>().FirstOrDefault();
            var body = blockComponents.OfType<BlockBody>().FirstOrDefault();
            var hotLinks = blockComponents.OfType<HotLink>().ToArray();

            var labelConfig = location;
            var blockWidth = context.BlockWidth;

            // Only the label and comment use the reduced position and width; the body, ports and
            // icon keep the full block rectangle.
            ReduceConnectionArea(ref labelConfig, ref blockWidth, blockComponents.OfType<BlockInputConnector>());

            var currentItemTop = location.Y;

            label.Align(new Rectangle(labelConfig.X, currentItemTop, blockWidth, label.GetHeight(blockWidth)));
            currentItemTop += label.Bounds.Height;

            if (commentEditor != null)
            {
                // The comment takes the label's possibly narrowed column and is measured at that
                // width.
                int commentEditorWidth = label.Bounds.Width;
                var commentHeight = ((IBlockComponent)commentEditor).GetHeight(commentEditorWidth);
                ((IBlockComponent)commentEditor).Align(new Rectangle(label.Bounds.X, currentItemTop, label.Bounds.Width, commentHeight));
                currentItemTop = commentEditor.Bounds.Bottom;
            }
            int hotLinksHeight = 0;
            // Hot links take vertical space only when quick commands are always shown, one
            // port-font line each.
            if (Canvas.Settings.QuickCommandAccess == QuickCommandAccess.ShowAlways)
                hotLinksHeight = hotLinks.Length * EditorFonts.BlockPort.Height;

            int bodyHeight = 0;
            if (body != null)
            {
                // A body with neither an icon nor any port connector stays zero pixels high.
                if (icon != null || blockComponents.Any(c => c is IPortConnector))
                    bodyHeight = body.GetHeight(context.BlockWidth);
            }

            if (icon != null)
            {
                var iconHeight = icon.GetHeight(context.BlockWidth);
                // The body must hold the icon, the hot links and the padding above and below.
                bodyHeight = Math.Max(bodyHeight, iconHeight + hotLinksHeight + BlockPadding + BlockPadding);

                // Makes the space left around the icon odd; e.g. a 48-pixel body and a 32-pixel
                // icon leave 16, so the body grows to 49.
                if ((bodyHeight - iconHeight) % 2 == 0)
                    bodyHeight++;
            }

            // Ports are laid out across the full block width before the icon and body are aligned.
            AlignPorts(new Rectangle(location.X, currentItemTop, context.BlockWidth, bodyHeight), context, blockComponents.OfType<BlockPortConnector>());

            if (icon != null)
            {
                var iconSize = icon.GetSize(BlockCompression.None);
                // + 1 added since line below is 1 pixel wider than line above and therefore more noticable for block icon (with higher zoom lvl)
                var iconTop = currentItemTop + (bodyHeight - iconSize.Height) / 2 + 1;
                // When twice the hot link height plus the icon would overflow the body, the icon
                // moves up by half the hot link height.
                if (Canvas.Settings.QuickCommandAccess == QuickCommandAccess.ShowAlways && 2 * hotLinksHeight + iconSize.Height > bodyHeight)
                    iconTop -= hotLinksHeight / 2;// this center icon if stays center even if exceeds bodyHeigh

                // Centered horizontally in the full block width, not the narrowed label column.
                icon.Align(new Rectangle(location.X + (context.BlockWidth - iconSize.Width) / 2, iconTop, iconSize.Width, iconSize.Height));
            }

            if (body != null)
            {
                body.Align(new Rectangle(location.X, currentItemTop, context.BlockWidth, bodyHeight));
            }

            if (hotLinks != null && icon != null && hotLinks.Length > 0)
            {
                // Stacks from two pixels above the body's bottom edge upward, last hot link
                // lowest, each centered under the icon.
                int currentHeight = body.Bounds.Bottom - 2;
                for (int i = hotLinks.Length - 1; i >= 0; i--)
                {
                    var minSize = hotLinks[i].GetPreferredSize();
                    currentHeight -= minSize.Height;
                    hotLinks[i].Align(new Rectangle(icon.Bounds.Left + (icon.Bounds.Width - minSize.Width) / 2, currentHeight, minSize.Width, minSize.Height));
                }
            }
        }

        protected bool IsInputConnectedShortly(BlockInputConnector connector)
        {
            if (connector == null)
                return false;
            // A null connector counts as not connected; otherwise the line must exist, be short
            // and not be external.
            return connector.IsConnected &&
                connector.ConnectionLine != null &&
                connector.ConnectionLine.IsShort &&
                !connector.ConnectionLine.IsExternal;
        }

        protected virtual void AlignPorts(Rectangle containerRect, BlockCollectionContext context, IEnumerable<BlockPortConnector> connectors)
        {
            if (!connectors.Any())
                return;

            // Primary ports form the left column and secondary ports the right; each column splits
            // the body height evenly among its ports.
            int connectorCountLeft = connectors.Count(c => c.ConnectorType == PortConnectorType.Primary);
            int connectorCountRight = connectors.Count(c => c.ConnectorType == PortConnectorType.Secondary);

            int heightLeft = 0, heightRight = 0;

            if (connectorCountLeft > 0)
                heightLeft = (int)Math.Round((float)containerRect.Height / connectorCountLeft);

            if (connectorCountRight > 0)
                heightRight = (int)Math.Round((float)containerRect.Height / connectorCountRight);

            int currentTop = containerRect.Top;
            int currentTopRight = containerRect.Top;

            int currentConnectorIndex = 0;
            int currentConnectorIndexRight = 0;

            if (connectorCountLeft > 0 || connectorCountRight > 0)
            {
                foreach (IPortConnector connector in connectors)
                    if (connector.ConnectorType == PortConnectorType.Primary)
                    {
                        // The last port in a column takes the remaining height, so rounding leaves
                        // no gap or overrun; with 49 and 3 ports the heights are 16, 16 and 17.
                        if (currentConnectorIndex == connectorCountLeft - 1)
                            heightLeft = containerRect.Bottom - currentTop;

                        connector.Size = new Size(context.PortWidth, heightLeft);
                        connector.Location = new Point(containerRect.Left, currentTop);
                        currentTop += heightLeft;

                        currentConnectorIndex++;
                    }
                    else if (connector.ConnectorType == PortConnectorType.Secondary)
                    {
                        if (currentConnectorIndexRight == connectorCountRight - 1)
                            heightRight = containerRect.Bottom - currentTopRight;

                        connector.Size = new Size(context.PortWidth, heightRight);
                        // Right-column ports sit flush with the container's right edge, PortWidth
                        // wide.
                        connector.Location = new Point(containerRect.Right - context.PortWidth, currentTopRight);
                        currentTopRight += heightRight;

                        currentConnectorIndexRight++;
                    }
            }
        }

        public virtual int GetBlockWidth(IBlock block, BlockCompression compression)
        {
            // Same rules as the block body's width: an icon-based gap plus two connector widths,
            // with a floor. Here the connector width defaults to the minimum when there are no
            // connectors, and the label is looked up among the block's components.
            var portsSpace = (int)(block.Canvas.IconProvider.BlockIconSize.Width * 1.25f);
            var connectorWidth = block.Components.OfType<BlockPortConnector>()
                .Select(c => c.PortVisualizer.GetSize(c).Width).DefaultIfEmpty(BlockPortConnector.MinimumWidth).Max();

            if (block.Components.OfType<BlockPortConnector>().SelectMany(connector => connector.Decorators).OfType<BlockPortWarningDecorator>().Any())
                portsSpace += 2 * EditorFonts.BlockPort.Height;

            var minimumBlockWidth = Math.Max(Block.MinimumWidth, BlockPortConnector.MinimumWidth * 2 + portsSpace);
            switch (compression)
            {
                case BlockCompression.Name:
                    var labelSize = block.Components.OfType<BlockLabel>().FirstOrDefault()?.GetMinimumWidth() ?? 0;
                    return Math.Max(labelSize, minimumBlockWidth);
                case BlockCompression.Full:
                    return minimumBlockWidth;
                case BlockCompression.None:
                    return Math.Max(block.Components.OfType<BlockLabel>().FirstOrDefault()?.GetMinimumWidth() ?? 0, Math.Max(connectorWidth * 2 + portsSpace, minimumBlockWidth));
                // Compression values not handled above give width 0.
                default:
                    return 0;
            }
        }
    }
}
