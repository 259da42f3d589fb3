/*
 * Represents one search result as a row that a results list can paint and expose to accessibility
 * tools. The constructor copies the text, the icon and a greyed or normal text colour from a
 * ModelElementHost. Assigning RowRect then derives every sub-rectangle and text position from that
 * row, scaled through HighDPIHelper. The nested accessible object reads Content, Details and
 * RowRect back and converts the row to screen coordinates through the parent ResultsList.
 */
namespace WelreVio.SearchEngine
{
    using System.Diagnostics.CodeAnalysis;
    using System.Drawing;
    using TallaRo.Controls;
    using WelreVio.Program;

    internal class DrawableItem : System.IDisposable
    {
        private static readonly int ContentWidth = 0;
        /// <summary>
        /// Fixed header width, rescaled once when the class is first used rather than on every
        /// layout.
        /// </summary>
        private static readonly int HeaderWidth = HighDPIHelper.Rescale(150);
        /// <summary>
        /// Backing field for RowRect; the layout properties below are recalculated only when
        /// RowRect is assigned.
        /// </summary>
        private Rectangle rowRect;

        public bool Selected { get; set; }

        public int Indentation { get; private set; }

        public string Content { get; private set; }

        public string Details { get; private set; }

        public Image Icon { get; private set; }

        public Color ForeColor { get; private set; }

        public Rectangle HeaderRect { get; private set; }

        public Rectangle Separator { get; private set; }

        public Rectangle ContentRectangle { get; private set; }

        public Point ContentPosition { get; private set; }

        public Point DetailsPosition { get; private set; }

        public Rectangle IconRectangle { get; private set; }

        public Rectangle RowRect
        {
            get => rowRect;
            // Recomputes every layout value from the new row, so Indentation must already be set:
            // the header, content and details X offsets all scale with it.
            set
            {
                rowRect = value;
                HeaderRect = new Rectangle(
                     rowRect.X + Indentation * HighDPIHelper.Rescale(4),
                     rowRect.Y + HighDPIHelper.Rescale(3),
                     HeaderWidth,
                     HighDPIHelper.Rescale(17));

                // A strip two rescaled units high, spanning the full row width along its bottom
                // edge.
                Separator = new Rectangle(
                    rowRect.X,
                    rowRect.Y + rowRect.Height - HighDPIHelper.Rescale(2),
                    rowRect.Width,
                    HighDPIHelper.Rescale(2));

                // With the constructor's Indentation of 4, content starts 4 × Rescale(6) right of
                // the row edge, further in than the header's 4 × Rescale(4).
                ContentPosition = new Point(rowRect.X + Indentation * HighDPIHelper.Rescale(6),
                    rowRect.Y + HighDPIHelper.Rescale(4));

                DetailsPosition = new Point(
                    rowRect.X + Indentation * HighDPIHelper.Rescale(6) + ContentWidth,
                    rowRect.Y + HighDPIHelper.Rescale(4));

                // The icon ignores Indentation and sits a fixed rescaled 6 from the left; its
                // 16-unit square is scaled by RelativeDPI and truncated to int.
                IconRectangle = new Rectangle(
                        rowRect.X + HighDPIHelper.Rescale(6),
                        rowRect.Y + HighDPIHelper.Rescale(2),
                        (int)(16 * HighDPIHelper.RelativeDPI),
                        (int)(16 * HighDPIHelper.RelativeDPI)
                    );

                ContentRectangle = new Rectangle(ContentPosition, new Size(ContentWidth, rowRect.Height));
            }
        }

        public DrawableItem(ModelElementHost item)
        {
            this.Indentation = 4;

            // Only filter instances can render greyed out, when they are disabled either manually
            // or effectively; every other element type gets the normal control text colour.
            bool disabled = (item.Type) switch
            {
                ProgramElementType.FilterInstance => (item.FilterInstance.IsManuallyDisabled || item.FilterInstance.IsEffectivelyDisabled),
                _ => false
            };
            this.ForeColor = disabled ? SystemColors.GrayText : SystemColors.ControlText;
            this.Content = item.GetFriendlyName();
            this.Details = item.GetDetailsInfo();
            this.Icon = item.GetIcon();
        }


        public void Dispose()
        {
            // Releases the image obtained from item.GetIcon() in the constructor.
            Icon.Dispose();
        }


    [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope")]
        internal virtual System.Windows.Forms.AccessibleObject CreateAccessibleObject(ResultsList parent)
        {
            // Each call returns a new wrapper holding references to this item and the list, so its
            // values follow later changes to RowRect.
            return new DrawableItemAccessibleObject(this, parent);
        }

        public class DrawableItemAccessibleObject : System.Windows.Forms.AccessibleObject
        {
            private readonly DrawableItem control;
            private readonly ResultsList parent;

            public DrawableItemAccessibleObject(DrawableItem control, ResultsList parent)
            {
                this.control = control;
                this.parent = parent;
            }

            public override string Name => control.Content;

            public override string Value => control.Details;

            public override Rectangle Bounds => RealBoundsToScreen();

            public override System.Windows.Forms.AccessibleStates State => System.Windows.Forms.AccessibleStates.Default;

            public override System.Windows.Forms.AccessibleRole Role => System.Windows.Forms.AccessibleRole.Cell;

            private Rectangle RealBoundsToScreen()
            {
                // The row's top-left goes through the parent's WorldToScreen, then is offset by
                // the screen position of the parent's origin; width and height are copied from
                // RowRect unchanged.
                var startPoint = parent.PointToScreen(new Point(0, 0));
                var itemRect = parent.WorldToScreen(new Point(control.RowRect.X, control.RowRect.Y));
                return new Rectangle(itemRect.X + startPoint.X, itemRect.Y + startPoint.Y, control.RowRect.Width, control.RowRect.Height);
            }
        }
    }
}
