using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using TallaRo.Controls;
using TallaRo.Data.Dialogs.Tools;
using TallaRo.Shapes;
using WelreVio.Data;
using ZENLEVIO.Common;

namespace TallaRo.Data.Dialogs
{
    /// <summary>
    /// Editor of one geometric value (a point, segment, rectangle, circle, arc, line, path, box,
    /// ring, ellipse or location, or an optional one) drawn over a background image. The shape is
    /// dragged with the modifier tool; the value comes back through GetData. The model and
    /// shape-region editors embed it; it is not a dialog of its own.
    /// </summary>
    internal class ShapeDesigner : UserControl
    {
        private static readonly Dictionary<string, Func<IDisplay, IShape>> shapeFactories = new Dictionary<string, Func<IDisplay, IShape>>
        {
            { "Point2D", d => new Shapes.Point(d) },
            { "Segment2D", d => new Segment(d) },
            { "Rectangle2D", d => new Shapes.Rectangle(d) },
            { "Circle2D", d => new Circle(d) },
            { "Arc2D", d => new Arc(d) },
            { "Line2D", d => new Line(d) },
            { "Path", d => new Shapes.Path(d, false) },
            { "Box", d => new Box(d) },
            { "Ring2D", d => new Shapes.Ring2D(d) },
            { "Ellipse2D", d => new Shapes.Ellipse(d) },
            { "Location", d => new Location(d) },
        };

        protected readonly ViewPanel canvas = new ViewPanel();
        protected readonly BackgroundSelector backgroundSelector = new BackgroundSelector();
        private readonly ToolStrip toolStrip = new ToolStrip();
        private readonly ToolStripComboBox coordinateSystemComboBox = new ToolStripComboBox();
        private readonly Label messageLabel = new Label();
        private readonly ShapesManager shapesManager;
        private readonly ShapeModifierTool modifierTool;
        private readonly List<ToolStripItem> userTools = new List<ToolStripItem>();
        private string typeName;
        private bool optional;

        public ShapeDesigner()
        {
            canvas.Dock = DockStyle.Fill;
            canvas.CoordinateSystemVisible = true;
            canvas.DrawRegionFrame = false;
            backgroundSelector.Dock = DockStyle.Left;
            backgroundSelector.Width = HighDPIHelper.Rescale(150);
            messageLabel.Dock = DockStyle.Top;
            messageLabel.AutoSize = false;
            messageLabel.Height = HighDPIHelper.Rescale(36);
            messageLabel.Visible = false;
            coordinateSystemComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            coordinateSystemComboBox.SelectedIndexChanged += (sender, args) =>
                canvas.CoordinateSystem = coordinateSystemComboBox.SelectedItem as CoordinateSystemResource;
            toolStrip.Items.Add(coordinateSystemComboBox);
            Controls.Add(canvas);
            Controls.Add(backgroundSelector);
            Controls.Add(messageLabel);
            Controls.Add(toolStrip);

            shapesManager = new ShapesManager(canvas);
            modifierTool = new ShapeModifierTool(canvas, shapesManager, new IShapeModifier[]
            {
                new BoundingBoxModifier(canvas, shapesManager),
                new JointsModifier(canvas, shapesManager),
                new ArcModifier(canvas, shapesManager),
                new LineModifier(canvas, shapesManager),
            });
            modifierTool.CursorChanged += (sender, args) => canvas.Cursor = modifierTool.Cursor;
            canvas.CurrentTool = modifierTool;
            canvas.Paint += (sender, e) =>
            {
                foreach (var shape in shapesManager.Shapes)
                    shape.Paint(e, canvas.CoordinateSystem);
            };
            backgroundSelector.SelectedBackgroundChanged += (sender, args) =>
            {
                canvas.Image = backgroundSelector.SelectedBravaRexImage;
                canvas.AdjustToImage();
            };
            CanChooseCoordinateSystem = true;
        }

        public static bool IsTypeSupported(string typeName)
        {
            return typeName != null && shapeFactories.ContainsKey(typeName.TrimEnd('*', '?'));
        }

        /// <summary>
        /// A note shown above the canvas; empty hides it.
        /// </summary>
        public string Message
        {
            get { return messageLabel.Text; }
            set
            {
                messageLabel.Text = value;
                messageLabel.Visible = !string.IsNullOrEmpty(value);
            }
        }

        public bool HideSelectors
        {
            get { return !backgroundSelector.Visible; }
            set
            {
                backgroundSelector.Visible = !value;
                toolStrip.Visible = !value;
            }
        }

        public bool CanChooseCoordinateSystem
        {
            get { return coordinateSystemComboBox.Visible; }
            set { coordinateSystemComboBox.Visible = value; }
        }

        public PostProcessingMethod PostProcessingMethod
        {
            get { return canvas.PostProcessingMethod; }
            set { canvas.PostProcessingMethod = value; }
        }

        /// <summary>
        /// Shows the value as the one shape; a nil optional shows none.
        /// </summary>
        public void SetData(object data, string displayName)
        {
            var value = data as Garmetra.Data;
            string name = value?.TypeName;
            if (value != null && value.TypeKind == Garmetra.TypeKind.OPTIONAL)
                name = ((Garmetra.OptionalType)value.Type).ItemType.Name + "*";
            UpdateShapes(value, name);
        }

        /// <summary>
        /// Replaces the shape by one of the given type holding the given value.
        /// </summary>
        public void UpdateShapes(Garmetra.Data data, string typeName)
        {
            if (typeName == null || !IsTypeSupported(typeName))
                throw new ArgumentException("Unsupported shape type: " + typeName);
            this.typeName = typeName.TrimEnd('*', '?');
            optional = typeName.Length != this.typeName.Length;
            if (data != null && data.TypeKind == Garmetra.TypeKind.OPTIONAL)
                data = data.IsNil ? null : data.asOptional().Value;

            shapesManager.Clear();
            var shape = shapeFactories[this.typeName](canvas);
            if (data != null && !data.IsNil)
                shape.Import(data);
            if (data != null || !optional)
                shapesManager.AddShape(shape);
            shapesManager.ResetUndo();
            canvas.Invalidate();
        }

        /// <summary>
        /// The shape's value; an optional one with no shape gives nil.
        /// </summary>
        public object GetData()
        {
            var shape = shapesManager.Shapes.FirstOrDefault();
            Garmetra.Data value = shape?.Export();
            if (!optional)
                return value;
            var result = new Garmetra.Optional(typeName);
            if (value != null)
                result.Value = value;
            return result;
        }

        /// <summary>
        /// Background images go to the selector; coordinate systems to the system list, the
        /// default one selected.
        /// </summary>
        public void SetResources(List<IDataResource> resources)
        {
            backgroundSelector.SetImages(resources.OfType<BackgroundImageResource>());
            coordinateSystemComboBox.Items.Clear();
            foreach (var system in resources.OfType<CoordinateSystemResource>())
            {
                coordinateSystemComboBox.Items.Add(system);
                if (system.IsDefault)
                    coordinateSystemComboBox.SelectedItem = system;
            }
            var snap = resources.OfType<LargerEditorPointSnapSizeResource>().FirstOrDefault();
            if (snap != null)
                ((IDisplay)canvas).LargerEditorPointSnapSize = snap.LargerEditorPointSnapSize;
        }

        public List<IDataResource> GetResources()
        {
            var resources = new List<IDataResource>();
            if (backgroundSelector.SelectedBackgroundImage != null)
                resources.Add(backgroundSelector.SelectedBackgroundImage);
            if (coordinateSystemComboBox.SelectedItem is CoordinateSystemResource system)
                resources.Add(system);
            return resources;
        }

        public void AddUserTool(ToolStripItem item)
        {
            userTools.Add(item);
            toolStrip.Items.Add(item);
        }

        public void ClearUserTools()
        {
            foreach (var item in userTools)
                toolStrip.Items.Remove(item);
            userTools.Clear();
        }

        public void SetAttribute(string name, string value, byte[] data)
        {
            switch (name)
            {
                case "HIDE_ALIGNMENT_AND_IMAGES":
                    if (value == "true")
                        HideSelectors = true;
                    break;
                case "SET_MESSAGE":
                    Message = value;
                    break;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                modifierTool.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
