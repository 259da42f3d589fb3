// Stand-in for TD.SandDock: renderers that paint the title bars, document strips, tabs and
// buttons of the dock containers with GDI+.
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace TD.SandDock.Rendering
{
    public enum BorderStyle { None, Flat, RaisedThick, RaisedThin, SunkenThick, SunkenThin }
    public enum Office2007ColorScheme { Blue, Black, Silver }

    public abstract class RendererBase
    {
        public Size ImageSize { get; set; } = new Size(16, 16);
        protected internal virtual Color TextColor { get { return SystemColors.ControlText; } }
        protected virtual Color BackgroundColor { get { return SystemColors.Control; } }
        protected virtual Color TitleBarColor { get { return SystemColors.ControlDark; } }
        protected virtual Color ActiveTitleBarColor { get { return SystemColors.ActiveCaption; } }
        protected virtual Color SelectedTabColor { get { return SystemColors.Window; } }

        protected internal virtual void DrawTitleBarBackground(Graphics graphics, Rectangle bounds, bool focused)
        {
            using (Brush b = new SolidBrush(focused ? ActiveTitleBarColor : TitleBarColor))
                graphics.FillRectangle(b, bounds);
        }

        protected internal virtual void DrawTitleBarButton(Graphics graphics, Rectangle bounds, SandDockButtonType buttonType, DrawItemState state, bool focused, bool toggled)
        {
            DrawButtonGlyph(graphics, bounds, buttonType, state);
        }

        protected internal virtual void DrawDocumentStripBackground(Graphics graphics, Rectangle bounds)
        {
            using (Brush b = new SolidBrush(BackgroundColor))
                graphics.FillRectangle(b, bounds);
        }

        protected internal virtual void DrawDocumentStripButton(Graphics graphics, Rectangle bounds, SandDockButtonType buttonType, DrawItemState state)
        {
            DrawButtonGlyph(graphics, bounds, buttonType, state);
        }

        internal void DrawTab(Graphics graphics, Rectangle bounds, string text, Image image, bool selected, Font font)
        {
            if (selected)
                using (Brush b = new SolidBrush(SelectedTabColor))
                    graphics.FillRectangle(b, bounds);
            graphics.DrawRectangle(SystemPens.ControlDark, bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
            int x = bounds.X + 4;
            if (image != null)
            {
                graphics.DrawImage(image, new Rectangle(x, bounds.Y + (bounds.Height - ImageSize.Height) / 2, ImageSize.Width, ImageSize.Height));
                x += ImageSize.Width + 2;
            }
            TextRenderer.DrawText(graphics, text ?? "", font, new Rectangle(x, bounds.Y, bounds.Right - x, bounds.Height), TextColor,
                TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix);
        }

        static void DrawButtonGlyph(Graphics graphics, Rectangle bounds, SandDockButtonType buttonType, DrawItemState state)
        {
            Color color = (state & DrawItemState.Disabled) != 0 ? SystemColors.GrayText : SystemColors.ControlText;
            using (Pen pen = new Pen(color, 1.5f))
            {
                Rectangle r = Rectangle.Inflate(bounds, -4, -4);
                switch (buttonType)
                {
                    case SandDockButtonType.Close:
                        graphics.DrawLine(pen, r.Left, r.Top, r.Right, r.Bottom);
                        graphics.DrawLine(pen, r.Right, r.Top, r.Left, r.Bottom);
                        break;
                    case SandDockButtonType.ScrollLeft:
                        graphics.DrawLines(pen, new[] { new Point(r.Right, r.Top), new Point(r.Left, r.Top + r.Height / 2), new Point(r.Right, r.Bottom) });
                        break;
                    case SandDockButtonType.ScrollRight:
                        graphics.DrawLines(pen, new[] { new Point(r.Left, r.Top), new Point(r.Right, r.Top + r.Height / 2), new Point(r.Left, r.Bottom) });
                        break;
                    default:
                        graphics.DrawRectangle(pen, r);
                        break;
                }
            }
        }
    }

    public class WhidbeyRenderer : RendererBase
    {
        public Color ActiveButtonBackgroundColor { get; set; } = Color.FromArgb(193, 210, 238);
        public Color ActiveButtonBorderColor { get; set; } = Color.FromArgb(49, 106, 197);
        public Color ActiveHotButtonBackgroundColor { get; set; } = Color.FromArgb(152, 181, 226);
        public Color ActiveHotButtonBorderColor { get; set; } = Color.FromArgb(49, 106, 197);
    }

    public class Office2007Renderer : RendererBase
    {
        readonly Color light, dark;

        public Office2007Renderer(Office2007ColorScheme colorScheme)
        {
            ColorScheme = colorScheme;
            switch (colorScheme)
            {
                case Office2007ColorScheme.Black: light = Color.FromArgb(120, 120, 120); dark = Color.FromArgb(50, 50, 50); break;
                case Office2007ColorScheme.Silver: light = Color.FromArgb(235, 238, 242); dark = Color.FromArgb(170, 176, 186); break;
                default: light = Color.FromArgb(227, 239, 255); dark = Color.FromArgb(101, 147, 207); break;
            }
            ButtonHotOuterBorder = Blend(Color.FromArgb(221, 207, 155), Color.FromArgb(221, 207, 155));
            ButtonHotInnerBorder = Blend(Color.White, Color.FromArgb(255, 247, 211));
            ButtonHotBackground = Blend(Color.FromArgb(255, 252, 217), Color.FromArgb(255, 215, 76));
            ButtonPressedOuterBorder = Blend(Color.FromArgb(142, 129, 101), Color.FromArgb(142, 129, 101));
            ButtonPressedInnerBorder = Blend(Color.FromArgb(255, 234, 180), Color.FromArgb(255, 200, 117));
            ButtonPressedBackground = Blend(Color.FromArgb(248, 181, 106), Color.FromArgb(253, 173, 17));
        }

        public Office2007ColorScheme ColorScheme { get; }
        public ColorBlend ButtonHotOuterBorder { get; set; }
        public ColorBlend ButtonHotInnerBorder { get; set; }
        public ColorBlend ButtonHotBackground { get; set; }
        public ColorBlend ButtonPressedOuterBorder { get; set; }
        public ColorBlend ButtonPressedInnerBorder { get; set; }
        public ColorBlend ButtonPressedBackground { get; set; }

        protected override Color BackgroundColor { get { return light; } }
        protected override Color TitleBarColor { get { return dark; } }
        protected internal override Color TextColor { get { return ColorScheme == Office2007ColorScheme.Black ? Color.White : Color.Black; } }

        static ColorBlend Blend(Color top, Color bottom)
        {
            return new ColorBlend { Colors = new[] { top, bottom }, Positions = new[] { 0f, 1f } };
        }
    }
}
