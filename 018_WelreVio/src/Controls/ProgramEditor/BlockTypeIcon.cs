/*
 * Shows a block's type icon with an execution-result frame and an editable marker. The image is
 * looked up on every read from the parent block's kind: a filter instance, a macrofilter
 * input/output, or the preview item of an insert block that can insert. Paint layers a green or
 * red frame for a known pass result, a translucent white backing, an outline, the icon and, for
 * editable filters, a dotted frame. The icon is drawn dimmed unless results are ignored or the
 * block has executed. All sizes equal the icon provider's block icon size.
 */
using System.Drawing;
using System.Windows.Forms;
using TallaRo.Controls.Drawing;
using WelreVio.Program;

namespace WelreVio.Controls.ProgramEditor
{
    public class BlockTypeIcon : IBlockComponent
    {
        public IExecutionResultsPresenter ResultsPresenter { get; }

        public BlockTypeIcon(IBlock parentBlock, IExecutionResultsPresenter resultsPresenter)
        {
            this.parentBlock = parentBlock;
            ResultsPresenter = resultsPresenter;
            // A null value means editability is not yet known; Paint computes it on first use and
            // caches it.
            isParentBlockEditable = null;
        }

        private Rectangle imageRect;
        private IBlock parentBlock;
        private bool? isParentBlockEditable;

        public Image Image
        {
            get
            {
                if (parentBlock is IFilterInstanceBlock)
                    return parentBlock.Canvas.IconProvider.GetFilterInstanceIcon((parentBlock as IFilterInstanceBlock).FilterInstance);
                if (parentBlock is IMacrofilterIOBlock)
                    return parentBlock.Canvas.IconProvider.GetMacrofilterIOBlockIcon((parentBlock as IMacrofilterIOBlock).BlockType);
                if (parentBlock is InsertBlock insert && insert.CanInsert)
                    return parentBlock.Canvas.IconProvider.GetFilterInstanceIcon(insert.Insertion.PreviewRepoItem);
                return null;
            }
        }

        #region IBlockComponent Members

        public Rectangle Bounds
        {
            get { return imageRect; }
            set { imageRect = value; }
        }

        Size IBlockComponent.GetSize(Size preferredSize)
        {
            return parentBlock.Canvas.IconProvider.BlockIconSize;
        }

        Size IBlockComponent.GetSize(BlockCompression compression)
        {
            return parentBlock.Canvas.IconProvider.BlockIconSize;
        }

        void IBlockComponent.Align(Rectangle rectangle)
        {
            // Only the location of the given rectangle is used; the size always comes from the
            // icon provider.
            Bounds = new Rectangle(rectangle.Location, parentBlock.Canvas.IconProvider.BlockIconSize);
        }

        int IBlockComponent.GetHeight(int width)
        {
            return parentBlock.Canvas.IconProvider.BlockIconSize.Height;
        }

        void IBlockComponent.Paint(PaintEventArgs args)
        {
            if (ResultsPresenter?.LastExecutionResults.Executed ?? false)
            {
                var passed = ResultsPresenter.LastExecutionResults.Passed;
                // Passed is nullable, so an executed block without a pass result gets no colored
                // frame.
                if (passed != null)
                {
                    using (var brush = new SolidBrush(passed.Value ? Color.Green : Color.Red))
                    {
                        var rect = Bounds;
                        // The frame is the icon bounds grown by 2 pixels on each side; refilling
                        // the inner bounds with the block background leaves only a 2-pixel border.
                        rect.Inflate(2, 2);
                        args.Graphics.FillRectangle(brush, rect);
                    }
                    args.Graphics.FillRectangle(EditorBrushes.BlockBackground, Bounds);
                }
            }
            using (var backBrush = new SolidBrush(Color.FromArgb(100, Color.White)))
            {
                args.Graphics.FillRectangle(backBrush, Bounds);
            }
            // Width and height are reduced by one because DrawRectangle covers one pixel past the
            // rectangle's right and bottom edges.
            args.Graphics.DrawRectangle(EditorPens.BlockLines, new Rectangle(Bounds.X, Bounds.Y, Bounds.Width - 1, Bounds.Height - 1));
            if (Image != null)
            {
                // Normal drawing applies when results are ignored, when the parent does not
                // present results, or when it has executed; otherwise the blended attributes dim
                // the icon.
                var isExecutionResultValid = parentBlock.Canvas.Settings.IgnoreBlockExecutionResults || !(parentBlock is IExecutionResultsPresenter iresult) || iresult.LastExecutionResults.Executed;
                if (isExecutionResultValid)
                    args.Graphics.DrawImage(Image, imageRect);
                else
                    args.Graphics.DrawImage(Image, imageRect, 0, 0, Image.Width, Image.Height, GraphicsUnit.Pixel, parentBlock.Canvas.IconProvider.BlendedImageAttributes);
            }

            if (!isParentBlockEditable.HasValue)
            {
                // Cached after the first paint, so the canvas is asked only once per icon; parents
                // that are not filter instance blocks are never treated as editable.
                isParentBlockEditable = parentBlock is IFilterInstanceBlock ifib && ifib.View.Canvas.CanEditFilter(ifib.FilterInstance);
            }
            if (isParentBlockEditable.Value)
            {
                // The dotted frame sits one pixel outside the icon on every side.
                var bounds = Bounds;
                bounds.X--;
                bounds.Y--;
                bounds.Width += 2;
                bounds.Height += 2;
                using (var pen = new Pen(EditorColors.BlockLines, 2f) { DashStyle = System.Drawing.Drawing2D.DashStyle.Dot })
                {
                    args.Graphics.DrawRectangle(pen, bounds);
                }
            }
        }

        #endregion
    }
}
