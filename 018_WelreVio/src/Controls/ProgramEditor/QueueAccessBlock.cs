/*
 * Renders a queue-access filter block that shows a "Drag queue here" overlay on its body while its
 * filter type has no queue. The overlay is a zero-sized component appended after the base
 * components. Its only job is painting, and it hands that back to the block, which fills the body
 * with translucent background and centers the prompt text on it.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using TallaRo.Controls;
using TallaRo.Controls.Drawing;
using WelreVio.Program;
using ZENLEVIO.Common;

namespace WelreVio.Controls.ProgramEditor
{
    /// <summary>
    /// Takes no space in layout: its bounds are empty, assigned bounds are ignored, and every size
    /// query returns zero. It only paints through its parent.
    /// </summary>
    internal class QueueAccessBlockPrompt : IBlockComponent
    {
        private QueueAccessBlock parent;
        private string text;

        public QueueAccessBlockPrompt(QueueAccessBlock block)
        {
            parent = block;
            text = Translator.Tr("Drag queue here");
        }

        public Rectangle Bounds
        {
            get
            {
                return Rectangle.Empty;
            }
            set
            {
            }
        }

        public void Align(Rectangle rectangle)
        {
        }

        public int GetHeight(int width)
        {
            return 0;
        }

        public Size GetSize(BlockCompression compression)
        {
            return Size.Empty;
        }

        Size IBlockComponent.GetSize(Size preferredSize)
        {
            return Size.Empty;
        }

        public void Paint(PaintEventArgs args)
        {
            parent.PaintPrompt(args, text);
        }
    }

    internal class QueueAccessBlock : InstanceBlock
    {
        private QueueAccessBlockPrompt prompt;
        public QueueAccessBlock(IProgramView view, IBlockLayoutManager layoutManager, ArraySyncVisualizationManager arraySyncVisualizationManager, FilterInstance filterInstance) : base(view, layoutManager, arraySyncVisualizationManager, filterInstance)
        {
            // Whether the prompt exists is decided once here, from the filter type's queue at
            // construction.
            if (((QueueAccessRepoItem)filterInstance.FilterType).Queue == null)
            {
                this.prompt = new QueueAccessBlockPrompt(this);
            }
            this.TryAddPortHider();
        }

        public override IEnumerable<IBlockComponent> Components
        {
            get
            {
                foreach (var component in base.Components)
                {
                    yield return component;
                }
                // The prompt is yielded after every base component.
                if (this.prompt != null)
                {
                    yield return this.prompt;
                }
            }
        }

        internal void PaintPrompt(PaintEventArgs e, string text)
        {
            var bounds = this.Body.Bounds;
            // Alpha 180 keeps the body partly visible under the prompt; the extra pixel in width
            // and height covers the body's right and bottom edges.
            using (var brush = new SolidBrush(Color.FromArgb(180, this.BackgroundColor)))
            {
                e.Graphics.FillRectangle(brush, bounds.X, bounds.Y, bounds.Width + 1, bounds.Height + 1);
            }
            // The text is centered both ways and word-wrapped inside the body bounds, and
            // ampersands are drawn literally.
            TextRenderer.DrawText(e.Graphics, text, EditorFonts.ConnectionInfo, bounds, Color.FromArgb(85, 85, 85), Color.Transparent, TextFormatFlags.HorizontalCenter | TextFormatFlags.NoPrefix | TextFormatFlags.VerticalCenter | TextFormatFlags.WordBreak | TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.PreserveGraphicsTranslateTransform);
        }
    }
}
