/*
 * Abstract base for a port drawn beside its block in the program editor. The constructor sorts the
 * port into a BlockPortType, takes decorators from the parent's port visualizer and builds a
 * static label. After that, one rectangle field holds the layout: Bounds, Location, Size and Width
 * all read and write it, and HotPoint, snapping and hit tests are all worked out from it. Painting
 * and most sizing go through the parent container's PortVisualizer. Subclasses supply the
 * diagnostic, disabled and default-value members. FormatGarmetraData turns default data into
 * display text, putting quotes around string values.
 */
using TallaRo.Controls;
using TallaRo.Controls.Drawing;
using WelreVio.Controls.ProgramEditor.ConnectionLines;
using WelreVio.ProgramAnalysis;
using WelreVio.Resources;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace WelreVio.Controls.ProgramEditor
{
    /// <summary>
    /// BlockPort is a visual representations of a single <see cref="Port"/> in a <see cref="Block"/> 
    /// (either <see cref="FilterBox"/> or <see cref="MacroBox"/>). Paints the port as a mere 
    /// block with a name written across (a frame with a description) 'standing aside'
    /// the containing block. Draws a connection line from the port upon request.
    /// </summary>
    public abstract class BlockPortConnector : PortConnector,
        IConnectable, IConnectableOrigin, ISelectableProgramElement, IToolTipProviderHost, IBlockComponent,
        IHotElementContainer, IBlockConnector,
        IHighlightable
    {
        #region Fields

        /// <summary>
        /// Filled once in the constructor; when the parent or its visualizer is null the list is
        /// empty. Its entries widen GetPreferredWidth and supply the tooltip providers.
        /// </summary>
        private readonly List<IDecorator<BlockPortConnector>> decorators;
        private Rectangle rect;

        private bool selected;

        // cached rendering parameters
        private float cachedFontSize;
        /// <summary>
        /// Cache for GetPreferredWidth: the text is measured again only when DecoratedName or the
        /// font size in points changes.
        /// </summary>
        private string cachedName;
        private SizeF cachedSize;
        /// <summary>
        /// Static, so one measured height is shared by every port connector. It is measured again
        /// only when the font size moves by more than 0.01 from the cached value.
        /// </summary>
        private static int cachedPortHeight;
        private static float cachedFontHeight;

        /// <summary>
        /// Created in the constructor from the port. GetHeight and the hot-element members use it.
        /// </summary>
        private readonly IPortLabel label;

        #endregion

        #region Events

        /// <summary>
        /// Raised by the Selected setter only when the value actually changes, so setting the same
        /// value again raises nothing.
        /// </summary>
        public event Action SelectedChanged;

        #endregion

        #region ISelectableProgramElement members
        /// <summary>
        /// A port is selected by its whole bounding rectangle, given as a single entry.
        /// </summary>
        IEnumerable<Rectangle> ISelectableProgramElement.SelectionBounds {
            get {
                yield return Bounds;
            }
        }
        #endregion

        #region Properties

        internal abstract bool IsExecutedInDiagnosticMode { get; }
        internal abstract bool IsDisabled { get; }
        /// <summary>
        /// Subclasses build this text with FormatGarmetraData.
        /// </summary>
        internal abstract string FormattedDefaultValue { get; }
        internal abstract bool ShowsDefaultValue { get; }

        public IPortVisualizer PortVisualizer {
            get {
                return ParentContainer.PortVisualizer;
            }
        }
        /// <summary>
        /// Gets array synchronization visualization.
        /// It must be set in the constructor.
        /// </summary>
        /// <value>Array synchronization visualization.</value>
        public ArraySyncGroupVisualization ArraySyncVisualization { get; }

        /// <summary>
        /// Gets or sets a bounding rectangle of the <see cref="BlockPortConnector"/>
        /// </summary>
        public Rectangle Bounds {
            get {
                return rect;
            }
            set {
                rect = value;
            }
        }

        public IEnumerable<IDecorator<BlockPortConnector>> Decorators {
            get {
                return decorators;
            }
        }

        public static int MinimumWidth {
            get {
                // Five times the font's line height, so the minimum width follows the editor font
                // size.
                return EditorFonts.BlockPort.Height * 5;
            }
        }
        internal static int MinimumHeight {
            get {
                // On first use the cached size is still zero, so any font size above 0.01 triggers
                // a measurement. Example: a measured "0" height of 15 plus a rescaled 3 of 3 gives
                // a cached height of 18.
                if (Math.Abs(cachedFontHeight - EditorFonts.BlockPort.Size) > 0.01f)
                {
                    cachedFontHeight = EditorFonts.BlockPort.Size;
                    cachedPortHeight = TextRenderer.MeasureText("0", EditorFonts.BlockPort, Size.Empty, TextFormatFlags.NoPrefix).Height
                        + HighDPIHelper.Rescale(3);
                }
                return cachedPortHeight;
            }
        }

        internal BlockPortType BlockPortType { get; private set; }

        /// <summary>
        /// Location, Size and Width change parts of the same rect field that Bounds returns, so a
        /// change made through any of them shows in the others.
        /// </summary>
        public override Point Location {
            get {
                return rect.Location;
            }
            set {
                rect.Location = value;
            }
        }

        public override Size Size {
            get {
                return rect.Size;
            }
            set {
                rect.Size = value;
            }
        }

        public int Width {
            get {
                return rect.Width;
            }
            set {
                rect.Width = value;
            }
        }

        public IBlock ParentContainer { get; }

        public override Point HotPoint {
            get {
                switch (ConnectorType) {
                    case Program.Linq.PortConnectorType.Primary:
                        // Example: rect (10, 20, 50, 16) gives (10, 29) for Primary, on the left
                        // edge. For Secondary it gives (61, 29), one pixel past the right edge,
                        // with 29 = 20 + 8 + 1.
                        return new Point(rect.Left, rect.Top + rect.Height / 2 + 1);
                    case Program.Linq.PortConnectorType.Secondary:
                        return new Point(rect.Right + 1, rect.Top + rect.Height / 2 + 1);
                    // Any other connector type has no hot point and returns Point.Empty.
                    default:
                        return Point.Empty;
                }
            }
        }

        /// <summary>
        /// True if this is a start property port whose base port is a fork.
        /// </summary>
        internal bool IsParentFork {
            get {
                if (BlockPortType == BlockPortType.MacrofilterStartProperty &&
                    this.Port is Program.MacrofilterVariantStartPortProperty port) {
                    return port.Parent.BasePort.IsFork;
                }
                return false;
            }
        }

        public virtual bool CanInitConnection
        {
            get
            {
                // The explicit IConnectableOrigin.CanInitConnection(Point) below returns true on
                // its own and does not read this property.
                return true;
            }
        }
        #endregion

        #region Construction
        /// <summary>
        /// Tworzy <see cref="BlockPortConnector"/> dla przekazanego portu,
        /// w odniesieniu do obszaru wyznaczonego przez <paramref name="parentContainer"/>.
        /// </summary>
        /// <param name="port">Port w obrębie makroinstancji, dla którego tworzony ma być libek-portowy.</param>
        /// <param name="parentContainer">Makro/macro lub instancja filtra, właściciel dla tego libka-portowego.</param>
        /// <param name="view">Widok, któremu podlega tworzony libek-portowy</param>
        /// <param name="arraySyncVisualization">Wizualizacja synchronizacji tablic inputów.</param>
        public BlockPortConnector(Program.Port port, IBlock parentContainer, IProgramView view, ArraySyncGroupVisualization arraySyncVisualization) : base(port, view)
        {
            // Set before the decorators are requested, because GetDecorators receives this
            // connector.
            ParentContainer = parentContainer;

            //overriding type of port was nessesary, to be extensible and support editor-macro type
            if (port is Program.FilterInstanceInput) {
                BlockPortType = BlockPortType.InstanceInput;
            } else if (port is Program.MacrofilterVariantInput) {
                BlockPortType = BlockPortType.MacrofilterInput;
            } else if (port is Program.RegisterVariantStartPort) {
                BlockPortType = BlockPortType.MacrofilterRegisterStart;
            } else if (port is Program.FilterInstanceOutput) {
                BlockPortType = BlockPortType.InstanceOutput;
            } else if (port is Program.MacrofilterVariantOutput) {
                BlockPortType = BlockPortType.MacrofilterOutput;
            } else if (port is Program.RegisterVariantEndPort) {
                BlockPortType = BlockPortType.MacrofilterRegisterEnd;
            } else if (port is Program.MacrofilterVariantStartPortProperty) {
                BlockPortType = BlockPortType.MacrofilterStartProperty;
            } else if (port is Program.MacrofilterVariantEndPortProperty){
                // A port that matches none of these checks keeps the default value of the
                // BlockPortType enum.
                BlockPortType = BlockPortType.MacrofilterEndProperty;
            }
            ArraySyncVisualization = arraySyncVisualization;
            // Materialized with ToList, so the decorators are fetched once and kept for the
            // connector's lifetime.
            decorators = parentContainer?.PortVisualizer?.GetDecorators(this).ToList() ?? new List<IDecorator<BlockPortConnector>>();
            label = new StaticPortLabel(port);
        }
        
        internal virtual int GetPreferredWidth()
        {
            if (DecoratedName != cachedName ||
                Math.Abs(EditorFonts.BlockPort.SizeInPoints - cachedFontSize) > 0.01)
            {
                // Measured with NoPrefix so that an '&' in the name is drawn as it is and is not
                // taken as a mnemonic.
                cachedSize = TextRenderer.MeasureText(DecoratedName, EditorFonts.BlockPort, Size.Empty, TextFormatFlags.NoPrefix);
                cachedName = DecoratedName;
                cachedFontSize = EditorFonts.BlockPort.SizeInPoints;
            }
            // Example: text 40 wide and two decorators each 8 wide, with a rescaled gap of 4, give
            // 40 + (8+4) + (8+4) = 64.
            return (int)cachedSize.Width + decorators.Sum(d => d.MinimumSize.Width + HighDPIHelper.Rescale(4));
        }
        #endregion

        #region Methods
        /// <summary>
        /// An iterator, so the extra issues are gathered only when the result is enumerated. A
        /// start port whose parent stands for a register start, a macro input or a start property
        /// also reports that owner's issues, at all levels for macros.
        /// </summary>
        public override IEnumerable<Program.IProgramProblem> GetIssues()
        {
            IEnumerable<Program.IProgramProblem> issues = base.GetIssues();
            //make sure that start and end register start port contains issues by following register issues
            //so that register that is connected has to be hitted by register
            if (Port is Program.VariantStartPort v && v.Parent.Port is Program.RegisterVariantStartPort r)
                issues = issues.Concat(r.Register.GetIssues());
            if (Port is Program.VariantStartPort vsts && vsts.Parent.Port is Program.MacrofilterVariantInput mvip)
                issues = issues.Concat(mvip.Parent.GetIssues(Program.ProgramProblemLevelCollection.All));
            if (Port is Program.VariantStartPort vstsp && vstsp.Parent.Port is Program.MacrofilterVariantStartPortProperty mvpip)
                issues = issues.Concat(mvpip.Parent.GetIssues(Program.ProgramProblemLevelCollection.All));

            foreach (Program.IProgramProblem issue in issues)
            {
                yield return issue;
            }

            // The array-synchronization problem, when there is one, is always yielded last, after
            // the port's own issues.
            if (ArraySyncVisualization?.Problem != null)
            {
                yield return ArraySyncVisualization.Problem;
            }
        }

        protected string FormatGarmetraData(Garmetra.Data data)
        {
            // Null data and data of kind NULL both give an empty string, so the default-value
            // label stays blank.
            if (data != null)
            {
                if (data.TypeKind == Garmetra.TypeKind.NULL)
                    return string.Empty;

                // Types that hold strings anywhere inside them go through FormatStringData, which
                // puts quotes around each string. All other data uses its own ToString.
                if (ContainsStringData(data.Type))
                {
                    StringBuilder sb = new StringBuilder();
                    FormatStringData(data, sb);
                    return sb.ToString();
                }
                return data.ToString();
            }
            return string.Empty;
        }

        /// <summary>
        /// Looks through conditional, optional and list wrappers to their item types. Enums and
        /// structs are checked through their root type. A null type gives false.
        /// </summary>
        private bool ContainsStringData(Garmetra.Type type)
        {
            if(type == null)
            {
                return false;
            }
            switch (type.Kind)
            {
                case Garmetra.TypeKind.STRING:
                    return true;
                case Garmetra.TypeKind.CONDITIONAL:
                    return ContainsStringData(type.asConditionalType().ItemType);
                case Garmetra.TypeKind.OPTIONAL:
                    return ContainsStringData(type.asOptionalType().ItemType);
                case Garmetra.TypeKind.LIST:
                    return ContainsStringData(type.asListType().ItemsType);
                case Garmetra.TypeKind.ENUM:
                case Garmetra.TypeKind.STRUCT:
                    return ContainsStringData(type.GetRootType());
            }
            return false;
        }

        private void FormatStringData(Garmetra.Data data, StringBuilder builder)
        {
            // Optional and conditional values are unwrapped by recursion, and a nil value is
            // written as Nil.
            if (data.TypeKind == Garmetra.TypeKind.OPTIONAL)
            {
                if (!data.IsNil)
                {
                    FormatStringData(data.asOptional().Value, builder);
                }
                else
                {
                    builder.Append("Nil");
                }
            }
            else if (data.TypeKind == Garmetra.TypeKind.CONDITIONAL)
            {
                if (!data.IsNil)
                {
                    FormatStringData(data.asConditional().Value, builder);
                }
                else
                {
                    builder.Append("Nil");
                }
            }
            else if (data.TypeKind == Garmetra.TypeKind.STRING)
            {
                // Example: a string hello is written as "hello", with the quotes.
                builder.Append($"\"{data.ToString()}\"");
            }
            else if (data.TypeKind == Garmetra.TypeKind.LIST)
            {
                // Items are separated by ';' with none after the last. Example: a list of a and b
                // gives {"a";"b"}, and an empty list gives {}.
                builder.Append('{');
                for (int i = 0; i < data.asList().Count; i++)
                {
                    FormatStringData(data.asList()[i], builder);
                    if (i < data.asList().Count - 1)
                    {
                        builder.Append(';');
                    }
                }
                builder.Append('}');
            }
        }

        protected virtual Color GetForeColor()
        {
            // The base color used when a subclass override doesn't pick a grey shade.
            return Color.Black;
        }

        public override void Paint(PaintEventArgs e)
        {
            // Skips the visualizer call when the port lies fully outside the clip area being
            // repainted.
            if (e.Graphics.ClipBounds.IntersectsWith(rect))
            {
                ParentContainer.PortVisualizer.Paint(this, Bounds, e);
            }
        }
        #endregion

        #region ISnapable members

        /// <summary>
        /// Extends the rectangle by SnapSize on the hot-point side: to the right for Secondary, to
        /// the left for Primary. It returns true only inside that added band. Example: rect X=100,
        /// width 50, snap 10, Primary gives 90..150, so x=95 snaps and x=120 does not, because 120
        /// is inside rect.
        /// </summary>
        bool ISnapable.SnapsPoint(Point point)
        {
            Rectangle bounds = rect;
            switch (ConnectorType)
            {
                case Program.Linq.PortConnectorType.Secondary:
                    bounds.Width += (int)ParentContainer.Canvas.Settings.SnapSize;
                    break;
                case Program.Linq.PortConnectorType.Primary:
                    bounds.X -= (int)ParentContainer.Canvas.Settings.SnapSize;
                    bounds.Width += (int)ParentContainer.Canvas.Settings.SnapSize;
                    break;
            }

            return bounds.Contains(point) && !rect.Contains(point);
        }

        #endregion

        #region IToolTipProvider members

        public override bool ContainsPoint(Point point)
        {
            return rect.Contains(point);
        }
        public override bool HasTip(Point location)
        {
            // Taken together, the rectangle and the snap band react over the rectangle widened by
            // SnapSize on the hot-point side.
            return ContainsPoint(location) || ((ISnapable)this).SnapsPoint(location);
        }

        public override bool IsToolTipStatic
        {
            get
            {
                // True when at least one decorator is a tooltip provider with a static tooltip.
                return decorators.OfType<IToolTipProvider>().Where((t) => t.IsToolTipStatic).Any();
            }
        }
        #endregion

        #region IConnectable members

        public virtual bool CanReceive(Point location)
        {
            // Uses the same area as HasTip, so a drop is accepted just outside the port on its
            // connecting side.
            return ContainsPoint(location) || ((ISnapable)this).SnapsPoint(location);
        }
        #endregion


        #region IConnectableOrigin members

        Program.Port IConnectableOrigin.Port
        {
            get { return Port; }
        }

        Program.Linq.PortConnectorType IConnectableOrigin.ConnectorType
        {
            get { return ConnectorType; }
        }

        bool IConnectableOrigin.IsInput
        {
            get { return IsInput; }
        }

        bool IConnectableOrigin.CanInitConnection(Point location)
        {
            return true;
        }


        Point IConnectableOrigin.GetNearestHotPoint(Point location)
        {
            // A port has a single hot point, so the location is ignored.
            return HotPoint;
        }
        #endregion

        #region ISelectableProgramElement members

        public override bool Selected
        {
            get
            {
                return selected;
            }
            set
            {
                if (selected != value)
                {
                    selected = value;

                    SelectedChanged?.Invoke();
                }
            }
        }
        #endregion
        #region IToolTipProviderHost members

        IEnumerable<IToolTipProvider> IToolTipProviderHost.ToolTipProviders
        {
            get
            {
                return Decorators.OfType<IToolTipProvider>();
            }
        }
        #endregion
        #region IBlockComponent members

        /// <summary>
        /// Returns <see cref="BlockPortConnector"/>'s size in specified compression.
        /// </summary>
        /// <param name="compression">Desired compression.</param>
        /// <returns>Size in specified compression.</returns>
        public virtual Size GetSize(BlockCompression compression)
        {
            // Full compression always gives the fixed minimum size. Every other compression asks
            // the visualizer.
            if (compression == BlockCompression.Full)
            {
                return new Size(MinimumWidth, MinimumHeight);
            }
            return ParentContainer.PortVisualizer.GetSize(this);
        }
        public virtual Size GetSize(Size preferredSize)
        {
            //if preferred width is greater than 0 and if preferred width is equal to 
            //this connectors width return current size
            if (preferredSize.Width > 0 && preferredSize.Width == Size.Width)
                return Size;
            //othwersie return port visualizer size
            return ParentContainer.PortVisualizer.GetSize(this);
        }

        /// <summary>
        /// Location is applied before Size, and both write into the shared rect.
        /// </summary>
        void IBlockComponent.Align(Rectangle rectangle)
        {
            Location = rectangle.Location;
            Size = rectangle.Size;
        }

        public virtual int GetHeight(int width)
        {
            // The width argument is not used. The height is the label's uncompressed height.
            return label.GetSize(BlockCompression.None).Height;
        }
        void IBlockComponent.Paint(PaintEventArgs e)
        {
            Paint(e);
        }

        protected virtual IPortLabel CreateLabel()
        {
            return null;
        }
        #endregion

        #region IHotElementContainer members

        IEnumerable<IHotElement> IHotElementContainer.HotElements
        {
            get
            {
                // Yields the label only when it also works as a hot element, so the sequence can
                // be empty.
                if (label is IHotElement hotLabel)
                    yield return hotLabel;
            }
        }

        IHotElement IHotElementContainer.GetHotElement(Point location)
        {
            // Returns null when no hot element contains the point.
            return ((IHotElementContainer)this).HotElements.FirstOrDefault((e) => e.ContainsPoint(location));
        }

        #endregion

        #region IHighlightable members

        public HighlightDescription Highlight { get; set; }

        #endregion
    }
}
