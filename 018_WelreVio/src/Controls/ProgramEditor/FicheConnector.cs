using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TallaRo.Controls;
using TallaRo.Controls.Drawing;
using TallaRo.Drawing;
using WelreVio.Controls.ProgramEditor.Accessibility;
using WelreVio.Program;
using WelreVio.Program.Linq;
using ZENLEVIO.Common;
using Rectangle = System.Drawing.Rectangle;
using ToolTipDocumentFactory = TallaRo.Drawing.ToolTipDocumentFactory;

namespace WelreVio.Controls.ProgramEditor
{
    /// <summary>
    /// Base class for global input and output ports.
    /// </summary>
    public abstract class FicheConnector : PortConnector, IConnectableOrigin, ISelectableProgramElement, IAccessibleHost
    {
        /// <summary>
        /// Maximal width of a fiche.
        /// </summary>
        public static readonly int MaximalFicheWidth = 200.Rescale();

        /// <summary>
        /// Rectangle that is being wrapped (HotPoint property is relative to this rectangle).
        /// </summary>
        protected Rectangle _rect;

        ///<summary> 
        /// text of connector
        /// </summary>
        protected string cachedText;

        ///<summary> 
        /// font size of connector text
        /// </summary>
        protected float cachedFontSize;
        private Point _location;

        /// <summary>
        /// Gets the port to which global port is binded.
        /// Note that LinkPort can have binding to PathParts outputs or PathParts inputs.
        /// </summary>
        public abstract PortConnector GetPortBindedTo();

        /// <summary>
        /// Gets or sets the highlight.
        /// </summary>
        /// <value>The highlight.</value>
        public HighlightDescription Highlight { get; set; }

        /// <summary>
        /// Gets the mouse sensitive rectangle.
        /// </summary>
        /// <value>The mouse sensitive rectangle.</value>
        public virtual Rectangle Rect
        {
            get
            {
                // The size is recomputed lazily whenever the port name or the editor font size has
                // changed since the last measurement; the 0.01 tolerance avoids remeasuring on
                // float rounding.
                if (Name != cachedText || Math.Abs(cachedFontSize - EditorFonts.BlockPort.Size) > 0.01f)
                    ResetSize();
                return _rect;
            }

            set => _rect = value;
        }

        /// <summary>
        /// Only connections whose destination belongs to no macro variant, or to the variant
        /// currently shown in the view, are considered, so wires of hidden variants are ignored.
        /// </summary>
        protected override System.Collections.Generic.IEnumerable<Connection> Connections =>
            base.Connections.Where(c => c.DestinationPort.ParentMacroVariant == null || c.DestinationPort.ParentMacroVariant == View.MacrofilterVariant);

        public Point HotPointOffset { get; set; }

        /// <summary>
        /// Gets the left.
        /// </summary>
        /// <value>The left.</value>
        public int Left => Rect.Left;

        /// <summary>
        /// Gets the right.
        /// </summary>
        /// <value>The right.</value>
        public int Right => Rect.Right;

        /// <summary>
        /// Gets or sets the port position.
        /// </summary>
        /// <value>Port position.</value>
        public override Point Location
        {
            get
            {
                var point = new Point();
                // Outputs anchor on the left edge of the rectangle; inputs anchor one pixel past
                // the right edge. Vertically the anchor is always the middle of the rectangle.
                if (ConnectorType == PortConnectorType.Secondary)
                {
                    point.X = Rect.X;
                }
                else
                {
                    point.X = Rect.X + Rect.Width + 1;
                }
                point.Y = Rect.Y + Rect.Height / 2;
                return point;
            }

            set
            {
                // Inverse of the getter: the rectangle is moved so that the getter returns the
                // assigned point again, keeping width and height.
                int x; 
                if (ConnectorType == PortConnectorType.Secondary)
                {
                    x = value.X;
                }
                else
                {
                    // Subtracting Width + 1 mirrors the getter's Rect.X + Rect.Width + 1, e.g. a
                    // value.X of 150 with a width of 40 gives x = 109.
                    x = value.X - Rect.Width - 1;
                }
                int y = value.Y - Rect.Height / 2;
                _location = value;
                Rect = new Rectangle(x, y, Rect.Width, Rect.Height);
            }
        }

        /// <summary>
        /// Initializes a new instance of FicheConnector.
        /// </summary>
        /// <param name="port"><see cref="Port">Port</see> represented by this instance.</param>
        /// <param name="view">A reference to view that will contain this element.</param>
        public FicheConnector(Port port, IProgramView view) : base(port, view)
        {
        }

        protected override void GetTipLocation(out Point point, out ToolTipDirection direction)
        {
            // The tooltip is placed at the canvas frame edge on the connector's side: the left
            // frame edge for outputs, the right frame edge for inputs.
            point = new Point(ConnectorType == PortConnectorType.Secondary
                                  ? View.Canvas.Frame.Left
                                  : (View.Canvas.Frame.Width + View.Canvas.Frame.Left),
                              Location.Y - Size.Height/2);
            direction = ConnectorType == PortConnectorType.Secondary ? ToolTipDirection.Left : ToolTipDirection.Right;
        }

        /// <summary>
        /// Gets or sets the size of the connector "fiche".
        /// </summary>
        /// <value>Connector size.</value>
        public override Size Size
        {
            get => Rect.Size;
            // Two pixels are added to the requested width, so reading Size back after a set
            // returns a width larger by 2.
            set => Rect = new Rectangle(Rect.X, Rect.Y, value.Width + 2, value.Height);
        }

        /// <summary>
        /// Resets the size to one that is calculated using the EditorFont.BlockPort font.
        /// The client should call this method e.g. when a <see cref="PortDescription"/> of <see cref="Port">Port</see> has been changed.
        /// </summary>
        public virtual void ResetSize()
        {
            // The font size and text are cached before measuring so that the Rect getter stops
            // calling ResetSize until either changes again.
            cachedFontSize = EditorFonts.BlockPort.Size;
            cachedText = Name;
            var textSize = TextRenderer.MeasureText(Name,
                                          EditorFonts.BlockPort, Size.Empty,
                                          TextFormatFlags.NoPrefix);
            // Text width is capped at MaximalFicheWidth and then padded by 4 pixels; the Size
            // setter adds 2 more. For example, text 250 pixels wide gives a final width of
            // 200.Rescale() + 6.
            Size = new Size(Math.Min(MaximalFicheWidth, textSize.Width) + 4, 
                BlockPortConnector.MinimumHeight-2);
        }

        /// <summary>
        /// Gets the "hot point" of this output "fiche".
        /// </summary>	
        public override Point HotPoint
        {
            get
            {
                // The hot point is one pixel outside the rectangle on the opposite side from
                // Location: left of the rectangle for inputs, right of it for outputs, shifted by
                // HotPointOffset.
                if (ConnectorType != PortConnectorType.Secondary)
                    return new Point(HotPointOffset.X + Rect.Left - 1, HotPointOffset.Y + Rect.Top + Rect.Height / 2);
                return new Point(HotPointOffset.X + Rect.Right + 1, HotPointOffset.Y + Rect.Top + Rect.Height / 2);
            }
        }

        /// <summary>
        /// Gets the name of this connector.
        /// </summary>
        public override string Name => Port.Name;

        /// <summary>
        /// Determines if specified point is inside the connector.
        /// </summary>
        /// <param name="point">Point to check.</param>
        /// <returns>True, if <c>point</c> is inside the <see cref="Rect"/> rectangle, otherwise FALSE.</returns>
        public override bool ContainsPoint(Point point)
        {
            return Rect.Contains(point);
        }

        /// <summary>
        /// Draws the fiche with the use of delegate in parameter.
        /// </summary>
        protected void DrawFicheShape(Graphics g, Rectangle rect, Color textColor,
                                      System.Action<Graphics, Point[]> shapeDrawAction)
        {
            // The fiche shape is a rectangle with one beveled side. The bevel is on the right for
            // outputs and on the left for inputs; the negative adjustment pulls the corner points
            // inward.
            var leftAdjustment = (-4).Rescale();

            var leftIntrusion = 0;
            var rightIntrusion = 0;
            // The slanted edges span two fifths of the height each, which leaves a straight middle
            // fifth at the tip.
            var height = rect.Height/5;
            Point[] pathPoints;
            if (ConnectorType == PortConnectorType.Secondary)
            {
                pathPoints = new[]
                    {
                        new Point(rect.Left + leftIntrusion, rect.Top),
                        new Point(rect.Right + leftAdjustment, rect.Top),
                        new Point(rect.Right, rect.Top + 2*height),
                        new Point(rect.Right, rect.Bottom - 2*height),
                        new Point(rect.Right + leftAdjustment, rect.Bottom),
                        new Point(rect.Left + leftIntrusion, rect.Bottom)
                    };
            }
            else
            {
                pathPoints = new[]
                    {
                        new Point(rect.Right - rightIntrusion, rect.Top),
                        new Point(rect.Left - leftAdjustment, rect.Top),
                        new Point(rect.Left, rect.Top + 2*height),
                        new Point(rect.Left, rect.Bottom - 2*height),
                        new Point(rect.Left - leftAdjustment, rect.Bottom),
                        new Point(rect.Right - rightIntrusion, rect.Bottom)
                    };
            }
            shapeDrawAction(g, pathPoints);
            // The text area is narrowed by the bevel depth so that the ellipsis appears before the
            // slanted tip.
            var textRect = new Rectangle(rect.Left + 2,
                                         rect.Top,
			                             rect.Width - 1 + leftAdjustment, rect.Height);
            TextRenderer.DrawText(g, Name, EditorFonts.BlockPort,
                                  textRect, textColor,
                                  Color.Transparent, TextFormatFlags.EndEllipsis |
                                                     TextFormatFlags.HorizontalCenter | TextFormatFlags.NoClipping | 
                                                     TextFormatFlags.NoPrefix | TextFormatFlags.VerticalCenter |
                                                     TextFormatFlags.PreserveGraphicsClipping | 
                                                     TextFormatFlags.PreserveGraphicsTranslateTransform |
                                                     TextFormatFlags.NoPadding
                                                     );
        }

        protected void Paint(PaintEventArgs e, Rectangle rect, bool selected, bool fichePortIsValid)
        {
            // Degenerate rectangles are skipped, so nothing, including the error mark, is drawn
            // for them.
            if (rect.Height <= 0 || rect.Width <= 0)
                return;
            if (selected)
            {
                // The selection highlight extends 2 pixels beyond the rectangle on the top and
                // left sides and 3 beyond it on the right and bottom sides.
                var selRect = rect;
                selRect.X -= 2;
                selRect.Y -= 2;
                selRect.Width += 5;
                selRect.Height += 5;
                e.Graphics.FillRectangle(EditorBrushes.BlockSelection, selRect);
            }
            if (!fichePortIsValid)
                e.Graphics.FillRectangle(Brushes.Red, rect);
            else
                e.Graphics.FillRectangle(Brushes.LightBlue, rect);
            e.Graphics.DrawRectangle(EditorPens.BlockLines, rect);
            var textRect = new Rectangle(rect.Left + 1,
                                         rect.Top,
                                            rect.Width, rect.Height);
            TextRenderer.DrawText(e.Graphics, Name, EditorFonts.BlockPort,
                                  textRect, Color.Black, Color.Transparent,
                                  TextFormatFlags.EndEllipsis | TextFormatFlags.HorizontalCenter | TextFormatFlags.NoPrefix | 
                                  TextFormatFlags.VerticalCenter |
                                  TextFormatFlags.PreserveGraphicsClipping | 
                                  TextFormatFlags.PreserveGraphicsTranslateTransform);
            if (!fichePortIsValid)
            {
                // The resource image is disposed after drawing, so a fresh instance is obtained
                // from the resources on each paint.
                using (var image = Resources.ProgramEditor.error_16px)
                {
                    var imgSize = image.Size.Rescale();
                    // The error icon sits over the outer edge on the connector's side and is
                    // raised 12 scaled pixels above centre.
                    e.Graphics.DrawImage(image, ConnectorType == PortConnectorType.Secondary
                                                              ? rect.Right -
                                                                6.Rescale()
                                                              : rect.Left - imgSize.Width + 6.Rescale(),
                                                   rect.Y + rect.Height/2 - imgSize.Height/2 - 12.Rescale(),
                                                   imgSize.Width, imgSize.Height);
                }
            }
        }

        #region IConnectableOrigin Members

        /// <summary>
        /// Gets the nearest "hot point".
        /// </summary>
        /// <param name="location">The current pointer location in a canvas.</param>
        /// <returns>Connector's "hot point" (with left/right place added).</returns>
        Point IConnectableOrigin.GetNearestHotPoint(Point location)
        {
            // A fiche has a single hot point, so the pointer location is ignored.
            return HotPoint;
        }

        /// <summary>
        /// Gets the downcasted Port.
        /// </summary>
        Port IConnectableOrigin.Port => Port;

        /// <summary>
        /// Gets the connector's type (Input or Output).
        /// </summary>
        PortConnectorType IConnectableOrigin.ConnectorType => ConnectorType;
        bool IConnectableOrigin.IsInput => IsInput;

        /// <summary>
        /// Determines if it is possible to init connection from this connector.
        /// </summary>
        /// <param name="location">Location in a current canvas.</param>
        /// <returns>Always returns TRUE.</returns>
        bool IConnectableOrigin.CanInitConnection(Point location)
        {
            return true;
        }
        #endregion

        #region ISelectableProgramElement Members

        /// <summary>
        /// Bounds of the selection. 
        /// </summary>
        System.Collections.Generic.IEnumerable<Rectangle> ISelectableProgramElement.SelectionBounds
        {
            get { yield return Rect; }
        }

        #endregion

        #region IAccessibleHost implementation

        /// <summary>
        /// Creates and returns the accessibility wrapper for this object.
        /// </summary>
        /// <returns>Accessibility wrapper for this object.</returns>
        System.Windows.Forms.AccessibleObject IAccessibleHost.CreateAccessibleObject()
        {
            // The accessible object is parented to the program canvas control.
            return new FicheAccessibleObject(this, View.ViewController.ProgramCanvas.GetControl());
        }

        /// <summary>
        /// Gets all accessible children of this object.
        /// </summary>
        /// <returns>List of all accessible children of this object.</returns>
        System.Collections.Generic.List<System.Windows.Forms.AccessibleObject> IAccessibleHost.GetChildren()
        {
            // A fiche has no accessible children.
            return null;
        }

        /// <summary>
        /// Gets or sets the accessibility wrapper for this object.
        /// </summary>
        System.Windows.Forms.AccessibleObject IAccessibleHost.AccessibleObject { get; set; }
        #endregion
    }
}
