/*
 * Draws a labelled tab that stands for a connection from a source output connector to a
 * destination input connector, and acts as a selectable output connector. It is built on the
 * source port, binds to the destination connector and carries at most one connection line. Its
 * primary or secondary type comes from that line or, when none is set, from the destination.
 * ResetSize measures the title to size the tab, and Paint fills the tab with the background
 * colour.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using TallaRo.Controls;
using TallaRo.Controls.Drawing;
using WelreVio.Program.Linq;

namespace WelreVio.Controls.ProgramEditor
{
    internal class LabeledConnectionPortal : FicheConnector, ISelectableProgramElement, IOutputConnector
    {
        private readonly string ficheTitle;

        public event EventHandler SelectionChanged;

        public override PortConnectorType ConnectorType
        {
            get
            {
                if (Connection == null)
                {
                    return DestinationConnector.ConnectorType;
                }

                // Only the Primary flag of the line's edge type matters: any type carrying it
                // gives Primary, and every other combination gives Secondary.
                var connectionType = Connection.Type & WelreVio.Controls.ProgramEditor.ConnectionLines.ConnectionEdgeType.Primary;
                return connectionType != 0 ? PortConnectorType.Primary : PortConnectorType.Secondary;
            }
        }

        public ConnectionLines.ConnectionLinesBunch ConnectionLinesBunch { get; set; }
        public ConnectionLines.ConnectionLine Connection { get; set; }

        public override IEnumerable<ConnectionLines.ConnectionLine> ConnectionLines
        {
            get
            {
                if (Connection != null)
                {
                    yield return Connection;
                }
            }
        }

        public BlockOutputConnector SourceConnector { get; }
        public BlockInputConnector DestinationConnector { get; }
        public Color BackgroundColor { get; }

        public override string Name
        {
            get { return ficheTitle; }
        }

        bool selected;

        public override bool Selected
        {
            get { return selected; }
            set
            {
                // The event fires only on a real change, so setting the same value twice raises it
                // once.
                if (selected != value)
                {
                    selected = value;
                    OnSelectionChanged();
                }
            }
        }

        private void OnSelectionChanged()
        {
            SelectionChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// sourceConnector must not be null, because its Port is read for the base constructor
        /// before the body runs.
        /// </summary>
        public LabeledConnectionPortal(CompactProgramView view, BlockInputConnector destination, string title, Color backgroundColor, BlockOutputConnector sourceConnector)
            : base(sourceConnector.Port, view)
        {
            ficheTitle = title;
            BackgroundColor = backgroundColor;
            DestinationConnector = destination;
            ConnectionLinesBunch = new ConnectionLines.ConnectionLinesBunch(view);
            SourceConnector = sourceConnector;
        }

        public override PortConnector GetPortBindedTo()
        {
            return DestinationConnector;
        }

        public override void Paint(PaintEventArgs e)
        {
            if (Rect.Width == 0 || Rect.Height == 0)
            {
                return;
            }

            DrawFicheShape(e.Graphics, Rect, Color.Black, (graphics, points) =>
            {
                if (Selected)
                {
                    // The 5-pixel selection outline is drawn before the fill, so the fill covers
                    // its inner half and only the outer band stays visible around the tab.
                    using (var pen = new Pen (EditorBrushes.BlockSelection, 5.0f))
                    {
                        graphics.DrawPolygon(pen, points);
                    }
                }

                using (var bkgBrush = new SolidBrush (BackgroundColor))
                {
                    graphics.FillPolygon(bkgBrush, points);
                }

                using (var pen = new Pen (BackgroundColor))
                {
                    graphics.DrawPolygon(pen, points);
                }
            });
        }

        public override void ResetSize()
        {
            // Measuring is skipped while the rectangle has a size, the title is unchanged and the
            // block-port font size is within 0.1 of the cached one.
            if (_rect.Width != 0 && _rect.Height != 0 && Name == cachedText &&
                Math.Abs(cachedFontSize - EditorFonts.BlockPort.Size) < 0.1)
            {
                return; // cached size is ok
            }

            cachedFontSize = EditorFonts.BlockPort.Size;
            cachedText = Name;
            var size = TextRenderer.MeasureText(Name, EditorFonts.BlockPort, Size.Empty, TextFormatFlags.NoPrefix);
            // Width is capped at MaximalFicheWidth and height is fixed two pixels below a block
            // port's minimum height; X and Y are kept and 6 DPI-rescaled pixels are added, so a
            // 40-pixel title gives a tab 40 plus that padding wide.
            size = new Size(Math.Min(MaximalFicheWidth, size.Width), BlockPortConnector.MinimumHeight - 2);
            _rect = new Rectangle(_rect.X, _rect.Y, size.Width + HighDPIHelper.Rescale(6), size.Height);
            Size = _rect.Size;
        }
    }
}
