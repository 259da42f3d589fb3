/*
 * Draws a block's instance index as a centered number on a light gray box. Its size comes from
 * measuring the largest index the variant can hold, which is the instance count minus one. Because
 * of this, every index box in a view is equally wide whatever its own number. When painting, the
 * text lines up with the parent label if the label has a size; otherwise it sits near the top of a
 * tall box.
 */
using System.Drawing;
using System.Windows.Forms;
using TallaRo.Controls.Drawing;
using WelreVio.Controls.ProgramEditor.Layout;
using WelreVio.Program;

namespace WelreVio.Controls.ProgramEditor
{
    internal class BlockIndex : IBlockComponent
    {
        private string WidestText { get; }
        private IBlockLabel ParentBlockLabel { get; }

        public Rectangle Bounds { get; set; }

        public int Index { get; }

        public string Text => Index.ToString();

        public BlockIndex(FilterInstance filterInstance, IProgramView view, Block parentBlock)
        {
            Index = filterInstance.FindInstanceIndex();
            // Used for measuring instead of Text, so with 12 instances every box is sized to fit
            // "11".
            WidestText = (view.ViewSource.MacrofilterVariant.InstancesWithInitializationCount - 1).ToString();
            ParentBlockLabel = parentBlock.Label;
        }

        public void Align(Rectangle rectangle)
        {
            Bounds = rectangle;
        }

        public int GetHeight(int width)
        {
            return EditorFonts.BlockType.Height;
        }

        public Size GetSize(BlockCompression compression)
        {
            return TextRenderer.MeasureText(WidestText, EditorFonts.BlockType);
        }

        public Size GetSize(Size preferredSize)
        {
            return GetSize(BlockCompression.None);
        }

        public void Paint(PaintEventArgs args)
        {
            args.Graphics.FillRectangle(Brushes.LightGray, Bounds);
            var adjustedBoundsXPixed = Bounds;
            // Shifts the text one pixel to the right inside the box.
            adjustedBoundsXPixed.X++;
            // When the label has been laid out, the number is centered on the label's row rather
            // than on the whole box.
            if (!ParentBlockLabel.Bounds.Size.IsEmpty)
            {
                adjustedBoundsXPixed.Y = ParentBlockLabel.Bounds.Y;
                adjustedBoundsXPixed.Height = ParentBlockLabel.Bounds.Height;
            }
            else if (Bounds.Height > EditorFonts.BlockType.Height * 2)
            {
                // Without a laid-out label, a box taller than two font lines places a
                // one-line-high text area just below the layout padding instead of centering in
                // the full height.
                adjustedBoundsXPixed.Y += MinimalLayoutTemplate.BasePadding + 3;
                adjustedBoundsXPixed.Height = EditorFonts.BlockType.Height;
            }
            TextRenderer.DrawText(args.Graphics, Text, EditorFonts.BlockType, adjustedBoundsXPixed, EditorColors.BlockTypeNameDark,
                TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.PreserveGraphicsTranslateTransform | TextFormatFlags.NoPadding);
            args.Graphics.DrawRectangle(EditorPens.BlockLines, Bounds);
        }

    }
}
