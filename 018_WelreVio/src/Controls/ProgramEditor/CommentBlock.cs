/*
 * Draws a program comment as a block made of the base body and an inline comment editor, whose
 * area is filled with the comment background and outlined. Painting skips blocks outside the clip
 * area, draws any selection first, and keeps only breakpoint decorators to draw on top.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using WelreVio.Program;
using WelreVio.Controls.ProgramEditor.Layout;
using TallaRo.Controls;
using TallaRo.Controls.Drawing;

namespace WelreVio.Controls.ProgramEditor
{
    /// <summary>
    /// A subclass of <see cref="InstanceBlock" /> that handles drawing of comment.
    /// </summary>
    internal class CommentBlock : InstanceBlock
    {
        private const int MaxLineCount = 35;

        public CommentBlock(IProgramView view, IBlockLayoutManager layoutManager,
                            ArraySyncVisualizationManager arraySyncVisualizationManager,
                            FilterInstance filterInstance)
            : base(view, layoutManager, arraySyncVisualizationManager, filterInstance, new InlineCommentEditor(view))
        {
            CommentEditor.ParentBlock = this;
            // Minimal views switch the editor to minimal mode and drop the block margin, while
            // other views get a rescaled two-pixel top margin.
            if (view is MinimalProgramView)
            {
                CommentEditor.MinimalMode = true;
                Margin = Padding.Empty;
            }
            else
            {
                Margin = new Padding(0, 2, 0, 0).Rescale();
            }
            CommentEditor.Padding = CommentBlockLayoutManager.TextPadding;
            CommentEditor.BackColor = EditorColors.CommentBackground;
            CommentEditor.ForeColor = SystemColors.ControlText;
        }

        /// <summary>
        /// Layout sees the body first, then the comment editor.
        /// </summary>
        public override IEnumerable<IBlockComponent> Components
        {
            get
            {
                yield return Body;
                yield return CommentEditor;
            }
        }

        /// <summary>
        /// Selection covers the whole bounding rectangle as one area.
        /// </summary>
        protected override IEnumerable<Rectangle> GetSelectionBounds()
        {
            yield return BoundingRect;
        }

        public override void Paint(PaintEventArgs e)
        {
            // Nothing is drawn when the block lies outside the region being repainted.
            if (!e.Graphics.ClipBounds.IntersectsWith(BoundingRect))
                return;

            if (Selected)
            {
                // The brush depends on whether the program canvas holds focus.
                View.PaintSelection(e, this,
                                    View.ViewController.ProgramCanvas.GetControl().ContainsFocus
                                        ? EditorBrushes.BlockSelection
                                        : EditorBrushes.BlockSelectionUnfocused);
            }
            // Order matters: background, then editor text, then the border so the fill cannot hide
            // it, then decorators on top.
            e.Graphics.FillRectangle(EditorBrushes.CommentBackground, ActiveRect);
            CommentEditor.Paint(e);
            e.Graphics.DrawRectangle(EditorPens.BlockLines, ActiveRect);
            foreach (var decorator in Decorators)
            {
                decorator.Draw(e);
            }
        }

        protected override IEnumerable<IDecorator<IBlock>> GetDecorators()
        {
            // Only breakpoint decorators pass through; every other base decorator is dropped.
            foreach (var decorator in base.GetDecorators().OfType<ProgramBreakPointDecorator>())
            {
                yield return decorator;
            }
        }
    }
}
