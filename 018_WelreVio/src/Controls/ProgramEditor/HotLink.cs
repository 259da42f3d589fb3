using System;
using System.Drawing;
using System.Windows.Forms;
using TallaRo.Controls;
using TallaRo.Controls.Drawing;

namespace WelreVio.Controls.ProgramEditor
{
    /// <summary>
    /// A clickable text element inside a program block. Visible, Enabled, CanHide, Ellipsable and
    /// ZIndex are set to true, true, true, true and 1 by the constructor; only Text is fixed after
    /// construction.
    /// </summary>
    internal class HotLink : IHotActionElement, IHotElement, IBlockComponent
    {
        private bool visible;
        private readonly Action<Point?, IViewController> activator;
        private LinkAppearance appearance;

        /// <summary>
        /// A callback that is invoked when the font is requested.
        /// </summary>
        public event Func<Font> FontRequested;

        public bool Ellipsable { get; set; }

        public bool CanActivate(Point? location, HotElementActivationMethod method)
        {
            // Both clicks count as activation here, but Activate runs the action only for a single
            // Click, so a double click is accepted and then does nothing.
            return method == HotElementActivationMethod.Click ||
                   method == HotElementActivationMethod.DoubleClick;
        }

        /// <summary>
        /// True if this link is currently at the cursor position.
        /// This property is used for controlling visibility.
        /// </summary>
        public bool IsHot { get; set; }

        public int ZIndex { get; set; }

        /// <summary>
        /// The background color of the text. Background is used to get rid of artifacts that are visible
        /// in some scenarios.
        /// </summary>
        public Color BackgroundColor { get; set; }

        /// <summary>
        /// Returns the cursor, depending on the state of the hot element. If the element is enabled, then a
        /// Hand cursor is presented.
        /// <para>
        /// The implementation returns either Cursors.Default (regular arrow) or
        /// a Hand-like cursor when the element is enabled.
        /// </para>
        /// </summary>
        public Cursor Cursor => Enabled ? TallaRo.Studio.Cursors.Hand : Cursors.Default;

        /// <summary>
        /// The size and position rectangle of this element.
        /// </summary>
        public Rectangle Bounds { get; set; }

        /// <summary>
        /// The appearance of the Link.
        /// </summary>
        public LinkAppearance Appearance
        {
            get { return appearance; }
            set
            {
                if (appearance != value)
                {
                    appearance = value;
                    // The colour is reset only when the appearance actually changes, so a
                    // ForeColor set by hand survives a repeated assignment of the same appearance.
                    ForeColor = appearance == LinkAppearance.Link ? Color.DodgerBlue : SystemColors.ControlText;
                }
            }
        }

        /// <summary>
        /// The font in which the element should be drawn.
        /// </summary>
        public Font Font => FontRequested?.Invoke() ?? EditorFonts.BlockLink;

        /// <summary>
        /// The size needed to display the text of this <see cref="IBlockComponent" />.
        /// </summary>
        public Size GetPreferredSize()
        {
            // NoPrefix keeps '&' from being read as a mnemonic marker, so the measured width
            // matches the text that Paint draws with the same flag.
            return TextRenderer.MeasureText(Text, Font, Size.Empty, TextFormatFlags.NoPrefix);
        }

        /// <summary>
        /// Gets or sets a flag that shows if the element is unavailable (e.g. is disabled or grayed).
        /// </summary>
        public bool Enabled { get; set; }

        /// <summary>
        /// Gets or sets a flag that indicates, whether the element may be hidden.
        /// </summary>
        public bool CanHide { get; set; }

        /// <summary>
        /// The name of the element.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets a flag that tells, whether this element is visible.
        /// <para>
        /// This should not be confused with <see cref="IsHot" />, which tells, whether this element is currently at
        /// the cursor position, which may affect its visibility.
        /// </para>
        /// </summary>
        public bool Visible
        {
            // A link that is hidden but under the cursor still reports itself visible, so hovering
            // always reveals it.
            get { return visible || IsHot; }
            set { visible = value; }
        }

        public HotLink(string text, Action<Point?, IViewController> activator)
        {
            Text = text;
            this.activator = activator;
            // Visible is set through the property, which writes the backing field; at this point
            // IsHot is false.
            Visible = true;
            Enabled = true;
            BackgroundColor = Color.Transparent;
            ZIndex = 1;
            CanHide = true;
            Ellipsable = true;
        }

        /// <summary>
        /// Activates this item.
        /// </summary>
        /// <param name="location">The location, at which activation should be processed.</param>
        /// <param name="controller">Reference to the controller.</param>
        /// <param name="method">The method of activation used.</param>
        public virtual void Activate(Point? location, IViewController controller, HotElementActivationMethod method)
        {
            if (Enabled && method == HotElementActivationMethod.Click)
            {
                // The activator may be null, as with ToolStripActivatorLink, so the call is
                // skipped rather than throwing.
                activator?.Invoke(location, controller);
            }
        }

        /// <summary>
        /// Paints the text item, if it is visible.
        /// </summary>
        public void Paint(PaintEventArgs args)
        {
            if (!Visible) return;
            // The clip check skips all drawing for links that lie outside the area being
            // repainted.
            if (!args.Graphics.ClipBounds.IntersectsWith(Bounds)) return;

            if (BackgroundColor != Color.Transparent)
            {
                // Alpha 180 of 255 makes the background about 70% opaque, so the block beneath
                // still shows through faintly.
                using (var bkgBrush = new SolidBrush(Color.FromArgb(180, BackgroundColor)))
                {
                    Rectangle rect = Bounds;
                    // The button frame is drawn 2 pixels narrower, so the fill is narrowed by the
                    // same amount to stay inside it.
                    if (Appearance == LinkAppearance.Button)
                        rect.Width -= 2;
                    args.Graphics.FillRectangle(bkgBrush, rect);
                }
            }
            if (Appearance == LinkAppearance.Button)
            {
                Rectangle rect = Bounds;
                // DrawRectangle paints one pixel beyond Width; trimming 2 keeps the right edge
                // inside Bounds.
                rect.Width -= 2;
                args.Graphics.DrawRectangle(EditorPens.BlockLines, rect);
            }
            // use TextRenderer.DrawText instead of Graphics.DrawString - there are less weird artifacts when
            // drawing the text
            TextRenderer.DrawText(args.Graphics,
                                  Text,
                                  Font,
                                  Bounds,
                                  Enabled ? ForeColor : Color.Gray,
                                  Color.Transparent,
                                  TextFormatFlags.EndEllipsis | TextFormatFlags.HorizontalCenter |
                                  TextFormatFlags.NoPrefix | TextFormatFlags.WordEllipsis |
                                  TextFormatFlags.PreserveGraphicsClipping |
                                  TextFormatFlags.PreserveGraphicsTranslateTransform | TextFormatFlags.NoPadding);
        }

        /// <summary>
        /// Gets or sets the foreground color of the text.
        /// </summary>
        public Color ForeColor { get; set; } = Color.DodgerBlue;

        /// <summary>
        /// Determines whether the element is at <paramref name="location" />.
        /// </summary>
        public bool ContainsPoint(Point location)
        {
            return Bounds.Contains(location);
        }

        /// <summary>
        /// The text that is displayed in this link.
        /// </summary>
        public string Text { get; private set; }

        /// <summary>
        /// Gets the size of this <see cref="IBlockComponent" /> for the given <paramref name="compression" />.
        /// A link always returns its preferred size.
        /// </summary>
        public Size GetSize(BlockCompression compression)
        {
            return GetPreferredSize();
        }

        /// <summary>
        /// Gets the size of the block component, limiting its width to the width of <paramref name="preferredSize" />
        /// when the text may be shortened with an ellipsis.
        /// </summary>
        Size IBlockComponent.GetSize(Size preferredSize)
        {
            Size size = GetPreferredSize();
            // The width is capped only when the limit is positive, smaller than the text and
            // ellipsis is allowed. For example, text 120 wide with a limit of 80 yields 80, and
            // the end ellipsis in Paint then shortens the text.
            if (preferredSize.Width > 0 && preferredSize.Width < size.Width && Ellipsable)
            {
                size.Width = preferredSize.Width;
            }
            return new Size(size.Width, GetHeight(size.Width));
        }

        /// <summary>
        /// Returns the necessary height of the <see cref="IBlockComponent" /> given the <paramref name="width" />.
        /// </summary>
        public int GetHeight(int width)
        {
            // A link is a single line, so its height does not depend on the width passed in.
            return GetPreferredSize().Height;
        }

        /// <summary>
        /// Aligns the <see cref="IBlockComponent" /> to the given <paramref name="rectangle" />.
        /// </summary>
        public void Align(Rectangle rectangle)
        {
            Bounds = rectangle;
        }
    }
}
