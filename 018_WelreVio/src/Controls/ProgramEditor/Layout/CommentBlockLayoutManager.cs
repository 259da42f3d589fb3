/*
 * Lays out comment blocks. The inline comment editor and the block body are both placed at the
 * block's location, with the context's block width and the editor's height for that width, so the
 * body sits exactly behind the text. The editor's preferred width is used only in the full editor
 * view. Other views, and blocks that are not comment blocks, get width 0.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using TallaRo.Controls;
using WelreVio.Controls.ProgramEditor.ConnectionLines;
using WelreVio.Program;
using WelreVio.Program.Linq;

namespace WelreVio.Controls.ProgramEditor.Layout
{
    internal class CommentBlockLayoutManager : IBlockLayoutManager
    {
        /// <summary>
        /// Inset between the comment text and the block edge, rescaled for the display DPI.
        /// </summary>
        public static Padding TextPadding { get; } = HighDPIHelper.Rescale(new Padding(3));

        public IProgramCanvas Canvas { get; }

        public CommentBlockLayoutManager(IProgramCanvas canvas)
        {
            Canvas = canvas;
        }

        public void AlignComponents(System.Drawing.Point location, BlockCollectionContext context, IEnumerable<IBlockComponent> blockComponents)
        {
            var commentEditor = blockComponents.OfType<InlineCommentEditor>().FirstOrDefault();
            var body = blockComponents.OfType<BlockBody>().FirstOrDefault();
            // The editor and the body are both taken from the components; the editor's height at
            // the full block width decides the height of both.
            var commentHeight = ((IBlockComponent)commentEditor).GetHeight(context.BlockWidth);

            commentEditor.Padding = TextPadding;
            ((IBlockComponent)commentEditor).Align(new Rectangle(location.X, location.Y, context.BlockWidth, commentHeight));
            body.Align(new Rectangle(location.X, location.Y, context.BlockWidth, commentHeight));
        }

        public int GetBlockWidth(IBlock block, BlockCompression compression)
        {
            if (block is CommentBlock cb)
            {
                switch (Canvas.Settings.EditorViewType)
                {
                    case EditorViewType.Full:
                        return ((IBlockComponent)cb.CommentEditor).GetSize(System.Drawing.Size.Empty).Width;
                }
            }
            return 0;
        }
    }
}
