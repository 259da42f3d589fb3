/*
 * Supplies the rectangular body area of a block on the program canvas. It sizes itself from the
 * parent block's port connectors, the icon size and the label width. It keeps whatever rectangle a
 * layout manager hands to Align and paints a filled, outlined box there. GetSize first picks a
 * width from the compression mode and then asks GetHeight for the height at that width. The
 * explicit Size-based GetSize overload returns an empty size.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TallaRo.Controls.Drawing;
using WelreVio.Program.Linq;

namespace WelreVio.Controls.ProgramEditor
{
    internal class BlockBody : IBlockComponent
    {
        #region IBlockComponent

        private Rectangle rect;
        public Rectangle Bounds
        {
            get { return rect; }
            set { rect = value; }
        }

        public IBlock ParentBlock { get; }

        #endregion

        public BlockBody(IBlock parentBlock)
        {
            ParentBlock = parentBlock;
        }

        public void Align(Rectangle rectangle)
        {
            rect = rectangle;
        }

        #region IBlockComponent Members

        public virtual int GetHeight(int width)
        {
            var block = ParentBlock;
            if (block == null) return 0;

            // Primary connectors stack vertically, so their heights are summed; DefaultIfEmpty
            // makes the sum 0 when there are none.
            var inputsHeight = block.Components.OfType<PortConnector>()
                .Where(c => c.ConnectorType == PortConnectorType.Primary)
                .OfType<BlockPortConnector>()
                .Select(c => c.ParentContainer.PortVisualizer.GetSize(c).Height)
                .DefaultIfEmpty().Sum();
            var outputHeight = block.Components.OfType<PortConnector>()
                .Where(c => c.ConnectorType == PortConnectorType.Secondary)
                .OfType<BlockPortConnector>()
                .Select(c => c.ParentContainer.PortVisualizer.GetSize(c).Height)
                .DefaultIfEmpty().Sum();
            // The body is as tall as the taller port column but never shorter than the block icon
            // plus 5 pixels; e.g. inputs 40, outputs 60 and a 32-pixel icon give 60.
            return new[] { inputsHeight, outputHeight, block.Canvas.IconProvider.BlockIconSize.Height + 5 }.Max();
        }

        protected virtual int GetPreferredConnectorWidth()
        {
            // Only a concrete Block exposes Connectors; any other parent falls back to the minimum
            // connector width.
            var block = ParentBlock as Block;
            if (block == null) return BlockPortConnector.MinimumWidth;
            // With no connectors DefaultIfEmpty yields a single null, which the null-conditional
            // turns into width 0.
            return block.Connectors.OfType<BlockPortConnector>().DefaultIfEmpty().Max(c => c?.PortVisualizer.GetSize(c).Width ?? 0);
        }

        Size IBlockComponent.GetSize(Size preferredSize)
        {
            return Size.Empty;
        }

        #endregion

        public virtual Size GetSize(BlockCompression compression)
        {
            var block = ParentBlock as Block;
            if (block == null) return Size.Empty;

            var width = 0;
            // Reserves a quarter more than the icon width for the gap between the left and right
            // port columns; e.g. a 32-pixel icon gives 40.
            var iconsPadding = (int)(ParentBlock.Canvas.IconProvider.BlockIconSize.Width * 1.25f);
            var connectorWidth = GetPreferredConnectorWidth();

            // A warning decorator on any port widens the gap by two port-font line heights.
            if (block.Connectors.OfType<BlockPortConnector>().SelectMany(connector => connector.Decorators).OfType<BlockPortWarningDecorator>().Any())
                iconsPadding += 2 * EditorFonts.BlockPort.Height;

            // Width floor: the larger of the block minimum and two minimum-width connectors plus
            // the gap.
            var minimumBlockWidth = Math.Max(Block.MinimumWidth, BlockPortConnector.MinimumWidth * 2 + iconsPadding);
            switch (compression)
            {
                case BlockCompression.Name:
                    width = Math.Max(block.Label?.GetMinimumWidth() ?? 0, minimumBlockWidth);
                    break;
                case BlockCompression.Full:
                    width = minimumBlockWidth;
                    break;
                case BlockCompression.None:
                    // None keeps full connector widths on both sides, Name only guarantees that
                    // the label fits, and Full ignores both; any other compression value leaves
                    // the width at 0.
                    width = Math.Max(block.Label?.GetMinimumWidth() ?? 0, Math.Max(connectorWidth * 2 + iconsPadding, minimumBlockWidth));
                    break;
            }
            return new Size(width, GetHeight(width));
        }

        public virtual void Paint(PaintEventArgs args)
        {
            using (var brush = new SolidBrush(ParentBlock.BackgroundColor))
            {
                args.Graphics.FillRectangle(brush, rect);
            }
            args.Graphics.DrawRectangle(EditorPens.BlockLines, rect);
        }
    }
}
