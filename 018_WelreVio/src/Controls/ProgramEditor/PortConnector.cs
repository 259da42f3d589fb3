/*
 * Connects a program Port to its on-canvas element, leaving geometry and painting to derived
 * classes and supplying names, connections, issues and tooltips in the base. Building the tooltip
 * starts in GetTip, which takes the text from GetTipDocument and the anchor from GetTipLocation.
 * When the anchor points left, GetTip also measures the tooltip through GetSize so it can shift
 * the anchor. Each instance caches its connector type, and a static dictionary keyed by type name
 * is shared by all instances.
 */
using AVSSettings = WelreVio.DRAMEVANSettings;
using TallaRo.Drawing;
using WelreVio.Controls.ProgramEditor.ConnectionLines;
using WelreVio.Program;
using WelreVio.Program.Linq;
using WelreVio.Program.Problems;
using WelreVio.Properties;
using Garmetra;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using TallaRo.Controls.Drawing;
using TallaRo.Controls;

namespace WelreVio.Controls.ProgramEditor
{
    [DebuggerDisplay("{Name,nq}")]
    public abstract class PortConnector : IPortConnector, IProgramViewElement, IImageToolTipProvider, IToolTipProvider
    {
        /// <summary>
        /// Which way the tooltip extends from its anchor; Left makes GetTip move the anchor left by
        /// the measured tooltip width.
        /// </summary>
        protected enum ToolTipDirection
        {
            Left,
            Right
        }

        /// <summary>
        /// Unscaled width limit in pixels, rescaled for DPI before GetSize measures the tooltip.
        /// </summary>
        public static int MaxToolTipWidth { get; } = 500;

        public IProgramView View { get; }

        public virtual string Name => GetDisplayablePortName(false);

        public string DecoratedName => GetDisplayablePortName(true);

        public Port Port { get; }

        public virtual bool Contains(Port port)
        {
            return port == Port;
        }

        public virtual bool IsConnected => Port.IsConnected;

        public virtual bool IsInput => Port is InputPort;

        /// <summary>
        /// Yields nothing when unconnected, the single Connection of an input port, or each
        /// connection of an output port. Any other port kind yields nothing. The tooltip uses these
        /// to pick its arrow images.
        /// </summary>
        protected virtual IEnumerable<Connection> Connections
        {
            get
            {
                if (!IsConnected)
                    yield break;

                var input = Port as InputPort;
                if (input != null)
                    yield return input.Connection;
                else
                {
                    var output = Port as OutputPort;
                    if (output != null)
                        foreach (var connection in output.Connections)
                            yield return connection;
                }
            }
        }

        /// <summary>
        /// Computed on first read when Port is set, then kept in the field; a result of Unknown is
        /// computed again on the next read.
        /// </summary>
        public virtual PortConnectorType ConnectorType
        {
            get
            {
                if (type == PortConnectorType.Unknown && Port != null)
                    type = Port.GetPortType();

                return type;
            }
        }

        public virtual bool Selected { get; set; }

        public abstract Point Location { get;  set;  }
        public abstract Size Size  { get;  set;  }
        public abstract IEnumerable<ConnectionLine> ConnectionLines { get; }
        public abstract Point HotPoint { get; }
        public abstract bool ContainsPoint(Point point);
        public abstract void Paint(PaintEventArgs e);

        /// <summary>
        /// Cut-off length used by EllipsisString.
        /// </summary>
        private readonly int characterLimit = 100;
        private PortConnectorType type;
        /// <summary>
        /// Static and shared by all connectors, so each type name's struct fields are scanned only
        /// once.
        /// </summary>
        private static Dictionary<string, bool> typesWithBlobOrArrayCache = new Dictionary<string, bool>();

        public PortConnector(Port port, IProgramView view)
        {
            Port = port;
            View = view;
        }

        /// <summary>
        /// Recurses into the wrapped type before appending, so the innermost wrapper's marker comes
        /// first: a LIST of OPTIONAL T gives "*" then "[ ]", i.e. "*[ ]". TYPEDEF and TYPEREF add
        /// nothing, and any other kind ends the recursion.
        /// </summary>
        internal static void BuildPortMarkers(Garmetra.Type type, StringBuilder builder)
        {
            switch (type.Kind)
            {
                case TypeKind.OPTIONAL:
                    BuildPortMarkers(type.asOptionalType().ItemType, builder);
                    builder.Append("*");
                    break;
                case TypeKind.CONDITIONAL:
                    BuildPortMarkers(type.asConditionalType().ItemType, builder);
                    builder.Append("?");
                    break;
                case TypeKind.TYPEDEF:
                    BuildPortMarkers(type.asTypeDef().GetBaseType(), builder);
                    break;
                case TypeKind.TYPEREF:
                    BuildPortMarkers(type.asTypeRef().DirectType(), builder);
                    break;
                case TypeKind.LIST:
                    BuildPortMarkers(type.asListType().ItemsType, builder);
                    builder.Append("[ ]");
                    break;
            }
        }

        /// <summary>
        /// Without a port it returns an empty string, and an invalid or macro-less port gives its
        /// raw Name. Decorators appear only when the caller asks for them and the editor setting is
        /// on.
        /// </summary>
        public string GetDisplayablePortName(bool useDecorators)
        {
            if (Port == null)
                return string.Empty;
            else if (Port.ParentMacro == null || !Port.IsValid)
                return Port.Name;
            
            return Port.GetDisplayableName(useDecorators && AVSSettings.Instance.Options.ProgramEditorSettings.ShowPortExecutionModeModifier);
        }

        /// <summary>
        /// Resolves the name to its root struct and reports whether any direct field's root type is
        /// BLOB or LIST; nested struct fields are not searched.
        /// </summary>
        private static bool IsTypeWithBlobOrArray(string typeName)
        {
            if (!typesWithBlobOrArrayCache.TryGetValue(typeName, out bool result))
            {
                var structType = Garmetra.Type.Env.GetType(typeName).GetRootType().asStructType();
                
                result = false;
                for (int i = 0; i < structType.FieldCount; i++)
                {
                    var fieldType = structType.GetFieldType(i).GetRootType();
                    if (fieldType.Kind == TypeKind.BLOB || fieldType.Kind == TypeKind.LIST)
                    {
                        result = true;
                        break;
                    }
                }

                typesWithBlobOrArrayCache.Add(typeName, result);
            }

            return result;
        }

        public virtual bool HasTip(Point location)
        {
            return ContainsPoint(location);
        }

        public virtual bool IsToolTipStatic => true;

        public virtual Cursor GetCursor(Point location, MouseButtons buttons) => Cursors.Default;

        /// <summary>
        /// Only text longer than 103 characters is cut to 100 plus "...", so results never exceed
        /// 103: a 103-character string is returned as is, and a 104-character one becomes 100 +
        /// "...".
        /// </summary>
        protected string EllipsisString(string text)
            => text.Length > characterLimit + 3 ? text.Substring(0, characterLimit) + "..." : text;

        /// <summary>
        /// Drops ignored issues. It also hides the three not-used port problems while the view
        /// previews the problem's port, because a previewed output counts as consumed. The filter
        /// runs lazily, per enumeration.
        /// </summary>
        public virtual IEnumerable<IProgramProblem> GetIssues()
        {
            if (Port != null)
            {
                var issues = Port.GetIssues().Where(i => !i.IsIgnored).Where(i => 
                {   if (i is PortProblem portProblem)
                    return !((i is DataSourceLabelNotUsed || i is ExpressionOutputNotUsed || i is PropertyOutputNotUsed) && View.RequestIsPortPreviewed(portProblem.Port));
                    return true; });

                foreach (var issue in issues)
                    yield return issue;
            }
        }
        
        protected virtual bool ShowIssuesInTooltip => false;

        /// <summary>
        /// The Issues part is OR'd into the base format only when a subclass enables
        /// ShowIssuesInTooltip.
        /// </summary>
        public virtual ToolTipDocument GetTipDocument()
            => ToolTipDocumentFactory.CreatePortDocument(
                Port, 
                ToolTipDocumentFactory.ProgramEditorPortDocumentFormat | 
                 (ShowIssuesInTooltip ? ToolTipDocumentFactory.PortDocumentParts.Issues : 0),
                View.RequestIsPortPreviewed);

        /// <summary>
        /// Measures against a screen graphics context that is disposed afterwards. It passes the
        /// same arrow and tag images as Draw, so the measured size matches what is drawn.
        /// </summary>
        Size IImageToolTipProvider.GetSize(Point location)
        {
            using (var context = Graphics.FromHwnd(IntPtr.Zero))
                return ToolTipRenderer.Measure(context, GetTipDocument(), EditorFonts.ToolTip, HighDPIHelper.Rescale(MaxToolTipWidth), images: ToolTipRenderer.GetArrowResources(Connections.ToArray()).Concat(ToolTipRenderer.GetTagResources(Port, View.DataSourceColorProvider, View.RequestIsPortPreviewed(Port))).ToArray());
        }

        void IImageToolTipProvider.Draw(Point location, DrawToolTipEventArgs args)
            => ToolTipRenderer.DrawDocument(args, GetTipDocument(), ToolTipRenderer.GetArrowResources(Connections.ToArray()).Concat(ToolTipRenderer.GetTagResources(Port, View.DataSourceColorProvider, View.RequestIsPortPreviewed(Port))));

        /// <summary>
        /// Secondary ports in views other than Full anchor at the connector's left edge and open
        /// leftwards; all others anchor at the right edge and open rightwards.
        /// </summary>
        protected virtual void GetTipLocation(out Point point, out ToolTipDirection direction)
        {
            if (Port.GetPortType() == PortConnectorType.Secondary && View.Canvas.Settings.EditorViewType != EditorViewType.Full)
            {
                point = new Point(Location.X, Location.Y);
                direction = ToolTipDirection.Left;
            }
            else
            {
                point = new Point(Location.X + Size.Width, Location.Y);
                direction = ToolTipDirection.Right;
            }
        }

        /// <summary>
        /// For a leftward tip, the anchor moves left by the tooltip width. With Location.X 50,
        /// width 20 and a 300-wide tooltip, the anchor goes from 50 to -250. If that lands off the
        /// left of the screen, X falls back to 70, the right edge.
        /// </summary>
        public void GetTip(Point location, out string imageAlternative, out Point tipLocation)
        {
            imageAlternative = GetTipDocument().ToString();

            GetTipLocation(out tipLocation, out var direction);

            if(direction == ToolTipDirection.Left)
            {
                Size size = (this as IImageToolTipProvider).GetSize(location);
                tipLocation.X -= size.Width;

                var p = View.Canvas.GetControl().PointToScreen(tipLocation);
                if (p.X < 0)
                    tipLocation.X = Location.X + Size.Width;
            }
        }
    }
}
