/*
 * Exposes the port connectors drawn on a program canvas to accessibility clients.
 * PortAccessibleObject wraps one PortConnector together with the control that draws it. It reads
 * name, selection, tooltip text and highlight straight from the connector, and maps the
 * connector's rectangle to screen coordinates through the canvas. The block-port subclasses report
 * the owning block container as their accessible parent. The input variant adds a value preview
 * and its connection line; the output variant adds data-source label details and its connection
 * lines. HiddenPortAccessibleObject has no connector and describes a bare Program.Port as an
 * invisible child of its block.
 */
namespace WelreVio.Controls.ProgramEditor.Accessibility
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;

    using WelreVio.Controls.ProgramEditor.ConnectionLines;

    /// <summary>
    /// Leaf accessible node for a single connector; its state is either Selected or Default,
    /// following the connector's Selected flag.
    /// </summary>
    internal class PortAccessibleObject : AccessibleObject
    {
        private PortConnector connector;
        private Control control;

        public Control Control { get { return control; } }

        public PortConnector Connector
        {
            get { return connector; }
        }

        /// <summary>
        /// The setter discards assignments, so the reported name always comes from the connector.
        /// </summary>
        public override string Name
        {
            get
            {
                return connector.Name;
            }
            set
            {
            }
        }

        public override Rectangle Bounds
        {
            get
            {
                // A FicheConnector supplies its own Rect; any other connector uses a rectangle
                // built from its Location and Size. The result is converted to screen space
                // through the canvas, so Control is expected to be a ProgramCanvas.
                Rectangle r = connector is FicheConnector ? (connector as FicheConnector).Rect : new Rectangle(connector.Location, connector.Size);
                return (Control as ProgramCanvas).RectangleToScreen(r, true);
            }
        }

        public override AccessibleRole Role { get { return AccessibleRole.None; } }

        public override AccessibleStates State
        {
            get
            {
                if (connector.Selected)
                {
                    return AccessibleStates.Selected;
                }
                else
                {
                    return AccessibleStates.Default;
                }
            }
        }

        public virtual string Text
        {
            get
            {
                string description;
                Point location;
                // Asks the connector for its tooltip at the connector's centre, using integer
                // division: Location (10,20) with Size (8,6) gives the point (14,23). The tip
                // location returned through the out parameter is ignored.
                connector.GetTip(new Point(connector.Location.X + connector.Size.Width / 2, connector.Location.Y + connector.Size.Height / 2), out description, out location);
                return description;
            }
        }

        public bool Highlighted { get { return HighlightType != HighlightType.None; } }

        public HighlightType HighlightType
        {
            get
            {
                IHighlightable highlightable = connector as IHighlightable;
                // Connectors that do not implement IHighlightable count as not highlighted, which
                // makes Highlighted false for them.
                return highlightable != null ? highlightable.Highlight.HighlightType : HighlightType.None;
            }
        }

        public string PortType
        {
            get
            {
                // Null when the connector has no Port attached.
                return connector.Port?.DataType.ToString();
            }
        }

        public PortAccessibleObject(PortConnector connector, Control control)
        {
            this.connector = connector;
            this.control = control;
        }

        /// <summary>
        /// Ports are leaves, so there are no children to enumerate.
        /// </summary>
        public override int GetChildCount()
        {
            return 0;
        }

        public override AccessibleObject GetChild(int index)
        {
            return null;
        }

        public override string ToString()
        {
            return string.Format("BlockPortConnectorAccessibleObject. Bounds={0}; Name={1}; ParentName={2}", Bounds, Name, (Parent != null ? Parent.Name : ""));
        }
    }

    internal abstract class BlockPortAccessibleObject : PortAccessibleObject
    {
        public BlockPortAccessibleObject(BlockPortConnector connector, Control control) : base(connector, control)
        {
        }

        public BlockPortConnector BlockPortConnector { get { return Connector as BlockPortConnector; } }

        /// <summary>
        /// Resolves the parent through the connector's ParentContainer, so each call reflects the
        /// connector's current container.
        /// </summary>
        public override AccessibleObject Parent { get { return BlockPortConnector.ParentContainer.AccessibleObject; } }
    }

    internal class HiddenPortAccessibleObject : BlockPortAccessibleObject
    {
        public Program.Port Port { get; }

        private readonly IBlock parentBlock;

        /// <summary>
        /// Passes a null connector and control to the base. Parent, Name, Bounds and State are
        /// overridden here so they read the port and block instead of the connector.
        /// </summary>
        public HiddenPortAccessibleObject(Program.Port port, IBlock parentBlock) : base(null, null)
        {
            Port = port;
            this.parentBlock = parentBlock;
        }

        public override AccessibleObject Parent => parentBlock.AccessibleObject;

        public override string Name { get => Port.Name; set { } }

        public override Rectangle Bounds => Rectangle.Empty;

        public override AccessibleStates State => AccessibleStates.Invisible;
    }

    internal class BlockInputAccessibleObject : BlockPortAccessibleObject
    {
        public BlockInputAccessibleObject(BlockInputConnector connector, Control control) : base(connector, control)
        {
        }

        private BlockInputConnector InputConnector
        {
            get { return Connector as BlockInputConnector; }
        }

        public string ValuePreview
        {
            get {
                var portConnector = Connector as BlockPortConnector;
                // Returns an empty string when the connector's container is not shown in a
                // FullProgramView. It returns null when the view has no
                // DefaultsWatchAccessibleObject or no preview item matches this connector.
                if(portConnector != null && portConnector.ParentContainer.View is FullProgramView programView)
                {
                    var watch = programView.DefaultsWatch.AccessibleObject as DefaultsWatchAccessibleObject;

                    if (watch == null)
                        return null;

                    // Preview items are matched by Connector.Equals against this object's
                    // connector.
                    return watch.PreviewObjects.OfType<DefaultsWatchItemAccessibleObject>().FirstOrDefault(po => po.Connector.Equals(Connector))?.Text;
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        public System.Windows.Forms.AccessibleObject ConnectionLine
        {
            get
            {
                // Null when no connection line is attached to the input.
                return InputConnector.ConnectionLine?.AccessibleObject;
            }
        }
    }

    internal class BlockOutputAccessibleObject : BlockPortAccessibleObject
    {
        public BlockOutputAccessibleObject(BlockOutputConnector connector, Control control) : base(connector, control)
        {
        }

        private BlockOutputConnector OutputConnector
        {
            get { return Connector as BlockOutputConnector; }
        }

        public bool IsLabeled
        {
            get
            {
                // False when the port has no label source, as well as when the source reports no
                // label.
                return DataSourceHelper.GetLabelSource(OutputConnector.Port)?.HasLabel ?? false;
            }
        }

        public string Label
        {
            get
            {
                var labelSource = DataSourceHelper.GetLabelSource(OutputConnector.Port);

                if(labelSource != null && labelSource.HasLabel)
                {
                    return labelSource.DataSourceLabel;
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        public Color? LabelColor
        {
            get
            {
                var labelSource = DataSourceHelper.GetLabelSource(OutputConnector.Port);

                if (labelSource != null && labelSource.HasLabel)
                {
                    // The colour comes from the view's DataSourceColorProvider; an unlabeled port
                    // yields null rather than a default colour.
                    return OutputConnector.ParentContainer.View.DataSourceColorProvider.GetLabelColor(labelSource);
                }
                else
                {
                    return null;
                }
            }
        }

        public System.Collections.ObjectModel.ReadOnlyCollection<System.Windows.Forms.AccessibleObject> ConnectionLines
        {
            get
            {
                // Returns an empty read-only list when there is no lines bunch, so callers can
                // enumerate the result without checking for null.
                return OutputConnector.ConnectionLinesBunch == null ?
                    new List<System.Windows.Forms.AccessibleObject>().AsReadOnly() :
                    OutputConnector.ConnectionLinesBunch?.ConnectionLines.
                        Select(line => line.AccessibleObject).ToList().AsReadOnly();
            }
        }
    }
}
