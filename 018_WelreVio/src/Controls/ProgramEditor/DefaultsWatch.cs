/*
 * Draws a margin beside the blocks of a compact program view showing the default value of each
 * connector that displays one. Each value appears as text, with a bracket and a leader line
 * joining it to its connector. Only the margin's X position and width are stored; row positions
 * come from the connectors themselves on each paint, and GetInputPreviewPosition uses the same
 * positions to place a preview for one input.
 */
using AVSSettings = WelreVio.DRAMEVANSettings;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TallaRo.Controls;
using WelreVio.Program;

namespace WelreVio.Controls.ProgramEditor
{
    internal class DefaultsWatch
    {
        /// <summary>
        /// Fixed minimum of 50 units, scaled by HighDPIHelper for the current display.
        /// </summary>
        internal static readonly int MinimumWidth = HighDPIHelper.Rescale(50);

        /// <summary>
        /// Not cached: each access reads the current program editor setting.
        /// </summary>
        internal static int OptimalWidth
        {
            get { return AVSSettings.Instance.Options.ProgramEditorSettings.MaxWatchMarginWidth; }
        }

        private readonly CompactProgramView view;
        private Point location;
        private int width = 0;
        public AccessibleObject AccessibleObject { get; internal set; }

        public Point Location
        {
            get { return location; }
            set { location = value; }
        }

        /// <summary>
        /// Height is always reported as zero, and setting a size keeps only its width; the vertical
        /// extent comes from the connectors at paint time.
        /// </summary>
        public Size Size
        {
            get { return new Size(width, 0); }
            set { width = value.Width; }
        }

        public int Width
        {
            get { return width; }
            set { width = value; }
        }

        public string Name { get { return "Defaults watch"; } }

        public IProgramView View { get { return view; } }

        /// <summary>
        /// NoPrefix shows '&amp;' literally, WordEllipsis trims text that does not fit the row, and
        /// the two Preserve flags make TextRenderer honour the Graphics clip and translation.
        /// </summary>
        private readonly TextFormatFlags textFormatFlags = TextFormatFlags.NoPrefix | TextFormatFlags.VerticalCenter
                | TextFormatFlags.WordEllipsis | TextFormatFlags.PreserveGraphicsClipping
                | TextFormatFlags.PreserveGraphicsTranslateTransform;

        internal DefaultsWatch(CompactProgramView view)
        {
            this.view = view;
        }

        /// <summary>
        /// Finds the first input connector bound to input, across all filter instance blocks. On
        /// success it returns the margin's X with that connector's Y and height; otherwise it
        /// returns Point.Empty, zero and false.
        /// </summary>
        public bool GetInputPreviewPosition(FilterInstanceInput input, out Point location, out int portHeight)
        {
            var bic = view.Blocks.OfType<IFilterInstanceBlock>().SelectMany(block => { return block.Connectors; })
                .OfType<BlockInputConnector>().FirstOrDefault(_bic => _bic.Port == input);
            if (bic != null)
            {
                location = new Point(Location.X, bic.Location.Y);
                portHeight = bic.Size.Height;
                return true;
            }
            location = Point.Empty;
            portHeight = 0;
            return false;
        }

        public void Paint(PaintEventArgs e)
        {
            // A width of zero hides the margin entirely, including its separator line.
            if (width > 0)
            {
                using (var pen = new Pen(Color.Silver, HighDPIHelper.Rescale(1)))
                {
                    // The separator is drawn only when the margin's X lies within the clip and the
                    // view settings enable it, and it spans just the clip's height.
                    if (e.Graphics.ClipBounds.Left <= location.X && e.Graphics.ClipBounds.Right >= location.X
                           && View.Canvas.Settings.ShowWatchesMarginLine)
                    {
                        e.Graphics.DrawLine(pen, location.X, e.Graphics.ClipBounds.Top, location.X,
                            e.Graphics.ClipBounds.Bottom);
                    }
                    foreach (IFilterInstanceBlock i in view.Blocks.OfType<IFilterInstanceBlock>())
                    {


                        // The cast requires every IFilterInstanceBlock in the view to also be a
                        // Block.
                        foreach (var connector in ((Block)i).Connectors)

                        {
                            // Text starts 5 scaled units right of the margin and is as tall as the
                            // connector's row.
                            Rectangle rect = new Rectangle(location.X + HighDPIHelper.Rescale(5), connector.Location.Y, Width, connector.Size.Height);
                            // Only connectors whose row overlaps the clip area are drawn,
                            // so rows entirely outside it are skipped.
                            if (connector.ShowsDefaultValue && e.Graphics.ClipBounds.Top <= rect.Bottom && e.Graphics.ClipBounds.Bottom >= rect.Top)
                            {
                                string value = connector.FormattedDefaultValue;
                                if (!string.IsNullOrEmpty(value))
                                {
                                    // The text is drawn only when its rectangle meets the clip,
                                    // while the bracket and leader line below are drawn for every
                                    // row in the vertical range.
                                    if (e.Graphics.ClipBounds.IntersectsWith(rect))
                                        TextRenderer.DrawText(e.Graphics, value, TallaRo.Controls.Drawing.EditorFonts.Comment, rect, TallaRo.Controls.Drawing.EditorColors.WatchText, Color.Transparent, this.textFormatFlags);
                                    // The bracket is a vertical stroke 2 units right of the
                                    // margin, inset 2 units from the row's top and bottom, with
                                    // ticks reaching out to 5 units. The last line runs
                                    // horizontally from the connector's hot point to the bracket.
                                    int brace = HighDPIHelper.Rescale(2);
                                    int tip = HighDPIHelper.Rescale(5);
                                    e.Graphics.DrawLine(pen, new Point(location.X + brace, connector.Location.Y + brace), new Point(location.X + brace, connector.Location.Y + connector.Size.Height - brace));
                                    e.Graphics.DrawLine(pen, new Point(location.X + brace, connector.Location.Y + brace), new Point(location.X + tip, connector.Location.Y + brace));
                                    e.Graphics.DrawLine(pen, new Point(location.X + brace, connector.Location.Y + connector.Size.Height - brace), new Point(location.X + tip, connector.Location.Y + connector.Size.Height - brace));
                                    e.Graphics.DrawLine(pen, connector.HotPoint, new Point(location.X + brace, connector.HotPoint.Y));
                                }
                            }

                        }

                    }
                }
            }
        }
    }
}
