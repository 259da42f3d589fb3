using TallaRo.Controls;
using TallaRo.Data;
using TallaRo.Data.Dialogs;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace TallaRo.Shapes
{
    public abstract class ShapeModifier : IShapeModifier
    {

        #region IShapeModifier Members

        /// <summary>
        /// Retrieves an array of controllers available in a given state.
        /// </summary>
        public abstract PointF[] Controllers { get; }

        /// <summary>
        /// Sets a new location of the current controller.
        /// </summary>
        public abstract void SetCurrentController(PointF value);

        /// <summary>
        /// Moves the entire shape by a given offset in shape space.
        /// </summary>
        public abstract PointF Move(PointF offset);

        /// <summary>
        /// Moves an arbitrary shape of a supported type by a given offset in shape space.
        /// </summary>
        public abstract PointF Move(IShape shape, PointF offset);

        private IShape shape;
        private IDisplay display;

        /// <summary>
        /// Returns the display.
        /// </summary>
        public IDisplay Display
        {
            get { return display; }
        }

        /// <summary>
        /// Retrieves the shapes manager which manages the currently verified shape.
        /// </summary>
        public ShapesManager ShapesManager { get; private set; }

        /// <summary>
        /// Retrieves or sets the modified shapes.
        /// </summary>
        public IShape Shape
        {
            get { return shape; }
            set
            {
                // Re-assigning the same shape does nothing, so the controller index is not reset
                // and Changed is not subscribed twice.
                if (!ReferenceEquals(value, shape))
                {
                    // Unsubscribes from the previous shape so its changes no longer reach this
                    // modifier.
                    if (shape != null) shape.Changed -= new EventHandler(shape_Changed);

                    shape = value;

                    if (shape != null) shape.Changed += new EventHandler(shape_Changed);

                    // Raised after the new shape is subscribed; it resets the current controller
                    // to -1.
                    OnShapeChanged();
                }
            }
        }

        private Int32 currentControllerIndex;

        /// <summary>
        /// Retrieves or sets an index of the current controller.
        /// </summary>
        public Int32 CurrentControllerIndex
        {
            get { return currentControllerIndex; }
            set
            {
                // The change event fires only on an actual change.
                if (currentControllerIndex != value)
                {
                    currentControllerIndex = value;
                    OnCurrentControllerIndexChanged();
                }
            }
        }

        public event EventHandler ShapeChanged;
        public event EventHandler CurrentControllerIndexChanged;
        public event EventHandler ShapeDestroyed;
        public event EventHandler PropertyContextMenuValueChanged;

        /// <summary>
        /// Returns TRUE, if a shape modifier supports the given shape, FALSE otherwise
        /// </summary>
        /// <param name="shape"></param>
        /// <returns></returns>
        public abstract Boolean SupportsShape(IShape shape);

        #endregion

        public ShapeModifier(IDisplay display, ShapesManager shapesManager)
        {
            this.display = display;
            graphicsStates = new Stack<GraphicsState>();
            ShapesManager = shapesManager;
        }
        #region Operation

        /// <summary>
        /// Setup the Graphics of PaintEventArgs for paintying. The EndPaint method must be called to undo the changes performed by this method.
        /// </summary>
        /// <param name="e"></param>
        protected void BeginPaint(PaintEventArgs e)
        {
            // The saved state is pushed so that nested BeginPaint/EndPaint pairs restore in
            // reverse order.
            graphicsStates.Push(e.Graphics.Save());
            // Controllers are drawn in view coordinates, so any transform from the caller is
            // cleared.
            e.Graphics.ResetTransform();
            e.Graphics.PixelOffsetMode = PixelOffsetMode.Half;
        }

        /// <summary>
        /// Restores settings of the Graphics previous to a matching call to BeginPaint method.
        /// </summary>
        /// <param name="e"></param>
        protected void EndPaint(PaintEventArgs e)
        {
            // An EndPaint without a matching BeginPaint is ignored instead of throwing on an empty
            // stack.
            if (graphicsStates.Count > 0)
                e.Graphics.Restore(graphicsStates.Pop());
        }

        /// <summary>
        /// Paints a shape and controllers using the display coordinate space.
        /// Any paint implementation overriden by an inheriting class should call a base class method befor painting its own elements.
        /// Any change in the Graphics object done without a corresponding BeginPaint and EndPaint (graphics state managing) call will lead to corruption of all subsequent paintings.
        /// </summary>
        public virtual void Paint(PaintEventArgs e)
        {
            if (Shape != null)
                PaintControllers(e);
        }

        /// <summary>
        /// An overridable method used to paint a controller
        /// </summary>
        /// <param name="e">event arguments</param>
        /// <param name="rect">rectangle defining the controller (in display space)</param>
        /// <param name="facePen">pen preconfigured for drawing controller's foreground</param>
        /// <param name="backgroundPen">pen preconfigures for drawing controller's background</param>
        /// <param name="index">Index of a controller being painted</param>
        protected virtual void PaintController(PaintEventArgs e, System.Drawing.Rectangle rect, Pen facePen, Pen backgroundPen, Int32 index)
        {
            e.Graphics.DrawRectangle(backgroundPen, rect);
            e.Graphics.DrawRectangle(facePen, rect);
        }

        /// <summary>
        /// Paint control points.
        /// </summary>
        protected virtual void PaintControllers(PaintEventArgs e)
        {
            BeginPaint(e);

            // Controller positions are converted once to view space; the loop indexes this array
            // by the same index as Controllers.
            PointF[] controllers = Display.ShapeSpaceToView(Controllers);

            // Half-size of a handle in pixels, scaled for DPI: 5 at 100%, 10 at 200%.
            int pointSize = (int)(5 * HighDPIHelper.RelativeDPI);

            using (Pen background = new Pen(Color.FromArgb(128, Color.Black), 4 * HighDPIHelper.RelativeDPI))
            using (Pen facePen = new Pen(Color.FromArgb(128, Color.AliceBlue), 2 * HighDPIHelper.RelativeDPI))
            {
                for (int index = 0; index < Controllers.Length; index++)
                {
                    // Unavailable controllers are skipped, so the Unavailable colour case below is
                    // never reached from this loop.
                    if (GetControllerState(index) != ControllerState.Unavailable)
                    {
                        System.Drawing.Rectangle r = System.Drawing.Rectangle.Round(RectangleF.FromLTRB
                         (
                         controllers[index].X - pointSize, controllers[index].Y - pointSize,
                         controllers[index].X + pointSize, controllers[index].Y + pointSize
                         ));
                        switch (GetControllerState(index))
                        {
                            case ControllerState.Unavailable:
                                facePen.Color = Color.FromArgb(10, Color.Gray); break;
                            case ControllerState.Selected:
                                facePen.Color = Color.Red; break;
                            case ControllerState.Default:
                            default:
                                facePen.Color = Color.AliceBlue; break;
                        }

                        // The background pen is drawn wider than the face pen first, giving each
                        // handle a dark outline.
                        PaintController(e, r, facePen, background, index);
                        // Clears any transform an overriding PaintController left, so the next
                        // handle is placed correctly.
                        e.Graphics.ResetTransform();
                    }
                }
            }
            EndPaint(e);
        }

        #endregion

        #region Mouse events

        /// <summary>
        /// Performs custom actions when a mouse clicks. Returns TRUE if the 
        /// shape should be unslected, FALSE otherwise.
        /// </summary>
        public virtual Boolean Click(System.Drawing.Point viewPoint)
        {
            return false;
        }

        /// <summary>
        /// Handles mouse move.
        /// </summary>
        public virtual void MouseMove(MouseEventArgs e)
        {
        }

        /// <summary>
        /// Handles mouse down event.
        /// </summary>
        public virtual void MouseDown(MouseEventArgs e)
        {
        }

        /// <summary>
        /// Handles mouse up event.
        /// </summary>
        public virtual void MouseUp(MouseEventArgs e)
        {
        }

        /// <summary>
        /// Handles mouse double click event.
        /// </summary>
        public virtual void MouseDoubleClick(MouseEventArgs e)
        {
        }

        #endregion

        /// <summary>
        /// Determines whether a given region contains all controllers of a modified shape.
        /// </summary>
        public virtual Boolean Select(RectangleF selectionRect)
        {
            return false;
        }

        /// <summary>
        /// Determines whether a given location touches a shape or its controller.
        /// </summary>
        public virtual Boolean ContainsPoint(PointF location)
        {
            // Check to see whether point is near any of the controllers.
            for (Int32 i = 0; i < Controllers.Length; i++)
                if (GetControllerState(i) != ControllerState.Unavailable && Geometry.PointToPointDistance(location, Controllers[i]) <= Display.PointNeighbourhood)
                    return true;

            return false;
        }

        /// <summary>
        /// Retrieves the cursor shape suitable for a given location in shape space.
        /// </summary>
        public virtual Cursor GetCursorAt(PointF location)
        {
            return Cursors.Arrow;
        }

        /// <summary>
        /// Retrieves the index of a controller present at a specified point.
        /// Returns -1 if no controller was not found.
        /// </summary>
        public virtual Int32 GetControllerIndexAtLocation(PointF location)
        {
            // -1 means no controller lies within the display's point neighbourhood.
            Int32 foundIndex = -1;
            Single minimumDistance = Single.PositiveInfinity;
            for (Int32 i = 0; i < Controllers.Length; i++)
            {
                Single dist = Geometry.PointToPointDistance(location, Controllers[i]);
                // When several controllers are in range, the nearest wins; on equal distance the
                // lower index is kept.
                if (GetControllerState(i) != ControllerState.Unavailable && dist <= Display.PointNeighbourhood && dist < minimumDistance)
                {
                    foundIndex = i;
                    minimumDistance = dist;
                }
            }
            return foundIndex;
        }

        /// <summary>
        /// Retrieves the state of a controller of a given index.
        /// </summary>
        public virtual ControllerState GetControllerState(Int32 index)
        {
            // Only the current controller is shown as selected; every other one is in the default
            // state.
            if (CurrentControllerIndex == index)
                return ControllerState.Selected;
            else
                return ControllerState.Default;
        }

        protected virtual void OnCurrentControllerIndexChanged()
        {
            if (CurrentControllerIndexChanged != null)
                CurrentControllerIndexChanged(this, EventArgs.Empty);
        }

        Stack<GraphicsState> graphicsStates;

        void shape_Changed(object sender, EventArgs e)
        {
            OnCurrentShapeModified();
        }

        protected virtual void OnCurrentShapeModified()
        {
        }

        protected virtual void OnShapeChanged()
        {
            // A new or destroyed shape makes the previous controller index meaningless, so it is
            // cleared first.
            CurrentControllerIndex = -1;
            if (ShapeChanged != null)
                ShapeChanged(this, EventArgs.Empty);
        }

        protected virtual void OnShapeDestroyed()
        {
            CurrentControllerIndex = -1;
            if (ShapeDestroyed != null)
                ShapeDestroyed(this, EventArgs.Empty);
        }

        /// <summary>
        /// Determines whether the specified shape can be visible in the ShapePropertiesContextMenu. 
        /// </summary>
        protected Boolean IsShapeBrowsable(IShape shape)
        {
            // A shape is browsable when its class is not marked Browsable(false) and at least one
            // public instance property is explicitly marked Browsable(true); unmarked properties
            // do not count.
            return
                shape != null &&

                //First we check whether the Shape class is marked browsable = true
                ((IEnumerable<BrowsableAttribute>)(shape.GetType().GetCustomAttributes(typeof(BrowsableAttribute), false)))
                .OfType<BrowsableAttribute>().Any(ba => !ba.Browsable) == false &&

                //then check all the properties marked with the Browsable attribute
                shape.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public)
                .SelectMany((pi => ((IEnumerable<BrowsableAttribute>)pi.GetCustomAttributes(typeof(BrowsableAttribute), false)).OfType<BrowsableAttribute>()))
                .Any(ba => ba.Browsable);
        }

        /// <summary>
        /// Appends items representing the shape's properties to the context menu.
        /// </summary>
        protected void AppendPropertiesContextItems(List<ToolStripItem> items)
        {
            if (IsShapeBrowsable(Shape))
            {
                PropertiesToolStripItem panelItem = new PropertiesToolStripItem(Shape);
                // Grid edits are forwarded through PropertyContextMenuValueChanged so listeners
                // can react to changes made from the menu.
                panelItem.PropertyGrid.PropertyValueChanged += OnPropertyContextMenuValueChanged;
                items.Add(panelItem);
            }
        }

        /// <summary>
        /// Retrieves the collection of menu items suitable for the shape in question.
        /// </summary>
        /// <param name="allowMerge">A value indicating whether the context menu should be merged with another one presented by the parenting context menu strip.</param>
        public virtual IList<ToolStripItem> GetContextMenuItems(PointF location, out Boolean allowMerge)
        {
            List<ToolStripItem> lstItems = new List<ToolStripItem>();
            // Merging is allowed unless an override sets this to false.
            allowMerge = true; //by default

            // No items are returned when the location is outside the shape, so menus for other
            // shapes are not polluted.
            if (Shape == null || !Shape.ContainsPoint(location))
                return lstItems;

            lstItems.Add(new ToolStripMenuItem(
                Translator.Tr("Bring to Front"),
                TallaRo.Data.Dialogs.Properties.Resources.bringToFront,
                (object s, EventArgs e) =>
                {
                    ShapesManager.BringToFront(Shape);
                })
            { Tag = "ShapesOrder" }
                );

            lstItems.Add(new ToolStripMenuItem(
                Translator.Tr("Send to Back"),
                TallaRo.Data.Dialogs.Properties.Resources.sendToBack,
                (object s, EventArgs e) =>
                {
                    ShapesManager.SendToBack(Shape);
                })
            { Tag = "ShapesOrder" }
                );

            if (Shape is ICompoundShape compoundShape)
            {
                // Each browsable inner shape of a compound shape gets its own property grid item,
                // placed before the grid for the outer shape.
                foreach(var innerShape in compoundShape.InnerShapes.Where(s => IsShapeBrowsable(s)))
                {
                    PropertiesToolStripItem itm = new PropertiesToolStripItem(innerShape);
                    itm.PropertyGrid.PropertyValueChanged += OnPropertyContextMenuValueChanged;
                    lstItems.Add(itm);
                }
            }
            
            AppendPropertiesContextItems(lstItems);

            return lstItems;
        }

        private void OnPropertyContextMenuValueChanged(object s, PropertyValueChangedEventArgs e)
        {
            PropertyContextMenuValueChanged?.Invoke(s, e);
        }

        /// <summary>
        /// Retrieves the collection of strip items
        /// </summary>
        /// <returns></returns>
        public virtual IEnumerable<ToolStripItem> GetToolStripItems()
        {
            yield break;
        }
    }

    internal class PropertiesToolStripItem : ToolStripControlHost
    {
        public ExtendedPropertyGrid PropertyGrid { get { return Control as ExtendedPropertyGrid; } }
        public PropertiesToolStripItem(object obj) : base(new ExtendedPropertyGrid())
        {
            PropertyGrid.ToolbarVisible = false;
            PropertyGrid.SelectedObject = obj;
            PropertyGrid.HelpVisible = false;
            // Matches the hosting toolstrip's font so the text measurement below fits the grid.
            PropertyGrid.Font = Font; //use the same font as the parent toolstrip's

            //calculate the minimum size of the properties editor
            //it would be better if we knew more about the required size of the type converters
            //but we cannot assume this, so we add a fudge factor
            int propertyCount = 0;
            int maxNameWidth = 0;
            foreach (PropertyInfo pi in obj.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public))
            {
                // Properties explicitly marked non-browsable are not shown in the grid, so they
                // must not add rows or width.
                if (((IEnumerable<BrowsableAttribute>)pi.GetCustomAttributes(typeof(BrowsableAttribute), false)).OfType<BrowsableAttribute>().Any(a => !a.Browsable))
                    continue;

                propertyCount++;

                // Find the largest string so that we can fit the property grid nicely.
                maxNameWidth = Math.Max(
                    maxNameWidth,
                    TextRenderer.MeasureText(pi.Name, PropertyGrid.Font).Width);
                //we expect shape's property options to be of type PointF and add a little bit of pixels for them
                //we also try to discover the converter to compute the number of property fields we may need
                //the options can't be bigger and don't require scrolling
                foreach (TypeConverterAttribute tc in pi.GetCustomAttributes(typeof(TypeConverterAttribute), false).OfType<TypeConverterAttribute>())
                {
                    // The converter is named only by its assembly-qualified name; the text before
                    // the first comma is the type name. A name without a comma makes IndexOf
                    // return -1 and Substring throw, and a type not found without assembly lookup
                    // is skipped.
                    Type t = Type.GetType(tc.ConverterTypeName.Substring(0, tc.ConverterTypeName.IndexOf(",")), false, false);
                    if (t != null)
                    {
                        // Assumes a public parameterless constructor; a converter without one
                        // makes GetConstructor return null and this call throw.
                        TypeConverter converter = t.GetConstructor(Type.EmptyTypes).Invoke(null) as TypeConverter;
                        // Each sub-property the converter exposes gets its own grid row, so it
                        // adds to the row count used for the height.
                        if (converter.GetPropertiesSupported())
                            propertyCount += converter.GetProperties(pi.GetValue(obj, null)).Count;
                    }
                }
            }

            PropertyGrid.PropertySort = PropertySort.Alphabetical;
            PropertyGrid.ExpandAllGridItems();
            PropertyGrid.Margin = new Padding(0);
            // Height is one row per counted property, each row 80% of the caption height rounded
            // up, plus 4 pixels; width is at least 200 at 96 DPI or twice the widest name.
            // Example: 3 rows with a caption of 23 gives 3 * 19 + 4 = 61.
            PropertyGrid.MinimumSize = PropertyGrid.ClientSize = new Size(
                Math.Max((int)(200 * HighDPIHelper.RelativeDPI), maxNameWidth * 2),
                propertyCount * (int)Math.Ceiling(SystemInformation.CaptionHeight * 0.8f) + 4
                );

            // The grid is sized to show every row, so the scrollbar is hidden.
            PropertyGrid.VerticalScroll.Visible = false;
        }
    }

    public class ExtendedPropertyGrid: PropertyGrid
    {
        protected override bool ProcessTabKey(bool forward)
        {
            // Relies on the grid view being the third child control of the PropertyGrid.
            Control propertyGridView = Controls[2];
            // The flat list of visible grid entries is read through a non-public field, so
            // expanded sub-items such as X and Y are included in tab order.
            var entries = (propertyGridView.GetType().GetField("allGridEntries", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(propertyGridView) as IEnumerable).Cast<GridItem>().ToList();

            // If the selected item is not in the list, index is -1 and Tab moves to the first
            // entry.
            var index = entries.IndexOf(SelectedGridItem);
            // Only forward Tab is handled here; Shift+Tab and Tab past the last entry fall back to
            // the default handling, which leaves the grid.
            if( forward && (index < entries.Count - 1))
            {
                entries[index + 1].Select();
                return true;
            }
            return base.ProcessTabKey(forward);
        }
    }

    internal class FloatConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(string))
                return true;

            return base.CanConvertFrom(context, sourceType);
        }

        static bool StringContainsOrdinalIgnoreCase(string source, string toCheck)
        {
            return source?.IndexOf(toCheck, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            if (value is string)
            {
                var valueStr = (string)value;
                // Infinity and NaN texts are refused before parsing, since TryParse would
                // otherwise accept them as valid floats.
                if (StringContainsOrdinalIgnoreCase(valueStr, "inf")
                    || StringContainsOrdinalIgnoreCase(valueStr, "nan"))
                    throw new NotSupportedException("Invalid value: " + valueStr);

                // Invariant culture is tried first so a dot decimal separator always works; the
                // editing culture is the fallback.
                if (float.TryParse(valueStr, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float result))
                    return result;

                if (float.TryParse(valueStr, System.Globalization.NumberStyles.Float, culture, out result))
                    return result;
            }
            
            return base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
                return ((float)value).ToString("0.###");

            return base.ConvertTo(context, culture, value, destinationType);
        }
    }

    internal class RoundedPointFPropertyDescriptor : PropertyDescriptor
    {
        private FloatConverter converter;

        public RoundedPointFPropertyDescriptor(string name, Attribute[] attrs)
            : base(name, attrs)
        {
            converter = new FloatConverter();
        }

        public override TypeConverter Converter
        {
            get
            {
                return converter;
            }
        }

        public override bool CanResetValue(object component)
        {
            return true;
        }

        public override Type ComponentType
        {
            get
            {
                return typeof(PointF);
            }
        }

        public override object GetValue(object component)
        {
            // Reads the named member from the PointF component by reflection.
            return ComponentType.GetProperty(Name).GetValue(component, null);
        }

        public override bool IsReadOnly
        {
            get { return false; }
        }

        public override Type PropertyType
        {
            get
            {
                return typeof(float);
            }
        }

        public override void ResetValue(object component)
        {
            // Reset puts the coordinate to zero.
            ComponentType.GetProperty(Name).SetValue(component, 0.0f, null);
        }

        /// <summary>
        /// PointF is a value type, so this sets the member on the boxed component passed in.
        /// </summary>
        public override void SetValue(object component, object value)
        {
            ComponentType.GetProperty(Name).SetValue(component, value, null);
        }

        public override bool ShouldSerializeValue(object component)
        {
            return false;
        }
    }

    internal class PointFConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(string))
                return true;

            return base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            if (value is string)
            {
                // Input is "X; Y"; empty pieces are dropped, so fewer than two numbers throws on
                // indexing. Parsing uses the current culture, unlike FloatConverter.
                String[] values = ((String)value).Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                return new PointF(Single.Parse(values[0].Trim()), Single.Parse(values[1].Trim()));
            }
            return base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
                return ((PointF)value).X.ToString("0.###") + "; " + ((PointF)value).Y.ToString("0.###");

            return base.ConvertTo(context, culture, value, destinationType);
        }

        //this causes that each point coordinate is presented in separate row in the property grid
        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            var fields = new[]{
                new RoundedPointFPropertyDescriptor("X", null),
                new RoundedPointFPropertyDescriptor("Y", null)
            };

            return new PropertyDescriptorCollection(fields);
        }

        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            return true;
        }
    }
}
