/*
 * Provides a status panel that shows the preview zoom and the cursor position, a two-dimensional
 * double vector type, and a hex view that shows the bytes of at most one connected port.
 * ViewStateDetails subscribes to the transform's ScaleChanged event and rewrites its zoom line
 * whenever the scale changes, while callers set Position directly. HexDataView keeps a single
 * dataPort. AddPort replaces any previous port, raising PortRemoved and then PortAdded, and
 * UpdateData locks the port's stream and passes its Garmetra data to SetViewData. SetViewData
 * unwraps the value, takes out a blob, and hands SetData a private byte copy, or clears the view
 * and sets EmptyText instead. Most other IDataView members do nothing or return fixed values.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using System.Runtime.InteropServices;
using WelreVio.Program;
using ZENLEVIO.Common;
using static ZENLEVIO.Common.Translator;
using Garmetra;

namespace WelreVio.Data
{
    #region ViewStateDetails
    /// <summary>
    /// Panel of two text elements stacked vertically, zoom first and cursor position second, each
    /// with a fixed measured size instead of autosizing.
    /// </summary>
    internal class ViewStateDetails : ViewDetails
    {
        private TextElement scaleDetails;
        private TextElement cursorPositionDetails;
        private PreviewTransform transform;

        /// <summary>
        /// Initializes a new instance of the ViewStateDetails class.
        /// </summary>
        /// <param name="parentView">Associated data view.</param>
        public ViewStateDetails(PreviewTransform transform, DataViewBase parentView)
            : base(parentView)
        {
            this.transform = transform;
            // The zoom line is refreshed only by this handler or by an explicit UpdateScaleText
            // call; the constructor does not fill it in, so it stays blank until one of these
            // happens.
            this.transform.ScaleChanged += new EventHandler(transform_ScaleChanged);
            scaleDetails = new TextElement(this);
            scaleDetails.AutoSize = false;

            cursorPositionDetails = new TextElement(this);
            cursorPositionDetails.AutoSize = false;

            using (CreateGraphics())
            {
                // Both elements get the size of a sample string of two signed eight-digit numbers
                // in the control's font, so the panel keeps one size as the text changes.
                Size size = TextRenderer.MeasureText("-00000000, -00000000", Font, Size.Empty);
                scaleDetails.PreferredSize = cursorPositionDetails.PreferredSize = size;
            }
        }

        public void UpdateScaleText()
        {
            // The format string is translated before use; P0 multiplies by 100 and rounds to a
            // whole percent, so a Scale of 1.25 shows as 125 with the culture's percent sign.
            scaleDetails.Text = string.Format(Tr("Zoom: {0:P0}"), transform.Scale);
        }

        private void transform_ScaleChanged(object sender, EventArgs e)
        {
            UpdateScaleText();
        }

        /// <summary>
        /// Raw text of the cursor line; the caller does all formatting.
        /// </summary>
        public string Position
        {
            get { return cursorPositionDetails.Text; }
            set { cursorPositionDetails.Text = value; }
        }

        /// <summary>
        /// Implementation of abstract method.
        /// </summary>
        public override Size GetPreferredSize()
        {
            // A disposed or disposing panel reports no size, so layout does not query elements
            // that may already be gone.
            if (IsDisposed || Disposing)
            {
                return Size.Empty;
            }

            // Height starts at the vertical padding and adds each element's height; width is the
            // widest element plus the horizontal padding. With 2 pixels of padding on every side
            // and two 150x20 elements, the result is 154x44.
            Size result = Padding.Size;
            int y = Padding.Top;

            foreach (DetailsElement element in Elements)
            {
                Size sz = element.GetPreferredSize();
                result.Width = Math.Max(result.Width, sz.Width + Padding.Horizontal);
                result.Height += sz.Height;
                y += sz.Height;
            }

            return result;
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);

            if (IsDisposed || Disposing)
            {
                return;
            }

            // Elements are placed top to bottom in the order Elements yields them, starting below
            // the top padding and indented by the left padding, each with the control's full
            // width.
            int y = Padding.Top;

            foreach (DetailsElement element in Elements)
            {
                Size sz = element.GetPreferredSize();
                element.Bounds = new Rectangle(Padding.Left,
                    y, Bounds.Width, sz.Height);
                y += sz.Height;
            }
        }

        public string Text
        {
            get
            {
                // Returns only the zoom line; the cursor position is not included.
                return string.Format("{0}", scaleDetails.Text);
            }
        }

        /// <summary>
        /// List of details elements.
        /// </summary>
        protected override IEnumerable<DetailsElement> Elements
        {
            get
            {
                // The yield order sets the vertical order used by both GetPreferredSize and
                // OnLayout.
                yield return scaleDetails;
                yield return cursorPositionDetails;
            }
        }
    }
    #endregion

    /// <summary>
    /// Mutable value type with public fields; the nil vector is marked by NaN in X.
    /// </summary>
    public struct Vector2D
    {
        public static Vector2D CreateNilVector()
        {
            return new Vector2D { X = double.NaN, Y = double.NaN };
        }

        public Vector2D(double x, double y)
        {
            X = x;
            Y = y;
        }

        /// <summary>
        /// Component-wise difference end minus start, i.e. the vector pointing from start to end.
        /// </summary>
        public Vector2D(PointF start, PointF end)
        {
            X = end.X - start.X;
            Y = end.Y - start.Y;
        }

        public Vector2D(Point start, Point end)
        {
            X = end.X - start.X;
            Y = end.Y - start.Y;
        }

        public double Length()
        {
            return Math.Sqrt(X * X + Y * Y);
        }

        /// <summary>
        /// Squared length, which avoids the square root when only comparing magnitudes.
        /// </summary>
        public double Length2()
        {
            return X * X + Y * Y;
        }

        public void Mul(double v)
        {
            X *= v;
            Y *= v;
        }

        public void Div(double v)
        {
            X /= v;
            Y /= v;
        }

        public void Normalize()
        {
            // A zero-length vector divides 0 by 0 here, so both components become NaN and IsNil
            // turns true.
            Div(Length());
        }

        /// <summary>
        /// Returns the angle from +X toward +Y in radians, within [0, 2π), picking an arctangent
        /// form for each quadrant. For (-1, 1) the X&lt;0, Y&gt;0 branch gives π/2 + atan(1) =
        /// 3π/4; the zero vector returns 0.
        /// </summary>
        public double Angle()
        {
            if (X == 0) return (Y > 0) ? (Math.PI / 2) : ((Y < 0) ? (3 * Math.PI / 2) : 0);
            if (X > 0)
            {
                if (Y < 0)
                {
                    return 2 * Math.PI - Math.Atan(-Y / X);
                }
                else
                {
                    return Math.Atan(Y / X);
                }
            }
            else // X < 0
            {
                if (Y > 0)
                {
                    return Math.PI / 2 + Math.Atan(-X / Y);
                }
                else // Y <= 0
                {
                    return Math.PI + Math.Atan(Y / X);
                }
            }
        }

        /// <summary>
        /// Only X is tested; this matches CreateNilVector, which sets both components to NaN.
        /// </summary>
        public bool IsNil { get { return double.IsNaN(X); } }

        public double X;
        public double Y;

        public static Vector2D operator +(Vector2D v1, Vector2D v2)
        {
            return new Vector2D(v1.X + v2.X, v1.Y + v2.Y);
        }

        public static Vector2D operator -(Vector2D v1, Vector2D v2)
        {
            return new Vector2D(v1.X - v2.X, v1.Y - v2.Y);
        }

        public static Vector2D operator *(Vector2D v, double scale)
        {
            return new Vector2D(v.X * scale, v.Y * scale);
        }

        public static Vector2D operator /(Vector2D v, double scale)
        {
            return new Vector2D(v.X / scale, v.Y / scale);
        }

        /// <summary>
        /// Offsets a point by the vector, narrowing the double sums back to float.
        /// </summary>
        public static PointF operator +(PointF p, Vector2D v)
        {
            return new PointF((float) (p.X + v.X), (float) (p.Y + v.Y));
        }

        public static PointF operator -(PointF p, Vector2D v)
        {
            return new PointF((float) (p.X - v.X), (float) (p.Y - v.Y));
        }
    }

    /// <summary>
    /// Hex viewer bound to at most one port at a time.
    /// </summary>
    public class HexDataView : HexDataViewBase, IDataView
    {
        /// <summary>
        /// The single bound port; null means the view has no port.
        /// </summary>
        private InstancedPort dataPort;

        #region Events
        public event EventHandler<PortModifiedEventArgs> PortAdded;
        public event EventHandler<PortRemovedEventArgs> PortRemoved;
        public event EventHandler<PortEventArgs> PortNavigationRequested;
        #endregion

        #region Private methods
        private void SetViewData(Garmetra.Data data)
        {
            // No data object, or a NULL-kind one, shows a translated "No data" message.
            if (data == null || data.TypeKind == Garmetra.TypeKind.NULL)
            {
                EmptyText = Tr("No data");
                SetData(null);
                return;
            }

            if (data.IsNil)
            {
                // A nil optional reads as "Auto"; any other nil value shows the untranslated text
                // "Nil".
                if (data.TypeKind == Garmetra.TypeKind.OPTIONAL) EmptyText = Tr("Auto");
                else EmptyText = "Nil";

                SetData(null);
                return;
            }

            // Only one level of conditional or optional wrapping is removed before the blob
            // lookup.
            if (data.TypeKind == Garmetra.TypeKind.CONDITIONAL)
            {
                data = data.asConditional().Value;
            } else if (data.TypeKind == Garmetra.TypeKind.OPTIONAL)
            {
                data = data.asOptional().Value;
            }

            Garmetra.Blob dataBlob = null;

            if (data.TypeKind == Garmetra.TypeKind.STRUCT)
            {
                Garmetra.Struct dataStruct = data.asStruct();
                // For a struct, only a blob in its first field is shown; every other field is
                // ignored.
                if ((dataStruct.FieldCount > 0) && (dataStruct[0].TypeKind == Garmetra.TypeKind.BLOB))
                {
                    dataBlob = dataStruct[0].asBlob();
                }
            }
            else if (data.TypeKind == Garmetra.TypeKind.BLOB)
            {
                dataBlob = data.asBlob();
            }

            if (dataBlob == null)
            {
                EmptyText = Tr("Invalid data kind");
                SetData(null);
                return;
            }

            // Clears the placeholder text so the byte display, even an empty one, is shown
            // instead.
            EmptyText = null;

            if (dataBlob.Size == 0)
            {
                SetData(new byte[0]);
                return;
            }

            if (dataBlob.Data != null)
            {
                // A managed buffer is cloned so the view does not share its array with the blob.
                SetData((byte[])dataBlob.Data.Clone());
                return;
            }

            // Otherwise Size bytes are copied from native memory. SetViewData is reached from
            // UpdateData while the port stream is still locked.
            byte[] copy = new byte[dataBlob.Size];
            Marshal.Copy(dataBlob.Pointer, copy, 0, copy.Length);
            SetData(copy);
        }
        #endregion

        #region Overriden methods
        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            if (e.Button == MouseButtons.Right)
            {
                // The menu opens only for right-clicks on the hex or text area.
                if (IsPointOnDataArea(e.Location) || IsPointOnTextArea(e.Location))
                {
                    ContextMenu menu = new ContextMenu();
                    MenuItem copyDataItem = new MenuItem(Tr("Copy"));
                    // Copy is enabled only when the selection length is between 1 and 204,799 (200
                    // * 1024 - 1).
                    copyDataItem.Enabled = ((SelectionLength > 0) && (SelectionLength < 200 * 1024));
                    // A click on the text area copies with CopySelection(true); a click on the hex
                    // area copies with CopySelection(false).
                    if (IsPointOnTextArea(e.Location))
                        copyDataItem.Click += new EventHandler(copyTextItem_Click);
                    else
                        copyDataItem.Click += new EventHandler(copyDataItem_Click);
                    menu.MenuItems.Add(copyDataItem);
                    menu.Show(this, e.Location);
                }
            }
        }
        #endregion

        #region Context menu handlers
        private void copyDataItem_Click(object sender, EventArgs e)
        {
            this.CopySelection(false);
        }

        private void copyTextItem_Click(object sender, EventArgs e)
        {
            this.CopySelection(true);
        }
        #endregion

        #region Protected methods
        protected void OnPortAdded(InstancedPort port, bool isDataUpdated)
        {
            // isDataUpdated tells listeners whether the port's stream could be locked when the
            // port was attached.
            if (PortAdded != null)
                PortAdded(this, new PortModifiedEventArgs(port, isDataUpdated));
        }

        protected void OnPortRemoved(InstancedPort port)
        {
            if (PortRemoved != null)
                PortRemoved(this, new PortRemovedEventArgs(port, true));
        }
        #endregion

        #region interface IDataView
        public void AddPort(InstancedPort port)
        {
            // Re-adding the bound port does nothing, so no events are raised.
            if (port == dataPort) return;

            if (dataPort != null)
            {
                // The old port's removal is announced before dataPort is replaced.
                OnPortRemoved(dataPort);
            }

            dataPort = port;
            bool isDataUpdated = UpdateData();
            // If the stream could not be locked, the view is cleared so bytes from the previous
            // port are not left on screen.
            if (!isDataUpdated)
            {
                SetViewData(null);
            }

            OnPortAdded(dataPort, isDataUpdated);
        }

        public bool RemovePort(InstancedPort port)
        {
            // Only the bound port can be removed; the view is cleared before listeners hear of the
            // removal.
            if ((dataPort != null) && (dataPort == port))
            {
                dataPort = null;
                SetViewData(null);
                OnPortRemoved(port);
                return true;
            }
            else return false;
        }

        public bool UpdateData(Func<InstancedPort, bool> predicate)
        {
            // The predicate runs only when a port is bound, and data is reloaded only when it
            // returns true.
            return ((dataPort != null) && (predicate(dataPort) && UpdateData()));
        }

        public bool UpdateData()
        {
            if (dataPort == null) return false;

            // Locks the port's data stream with LockDataStream(50); the result may be null.
            using (PortStreamRef portStream = dataPort.LockDataStream(50))
            {
                // A null or empty stream clears the view.
                if (portStream == null || portStream.IsEmpty) SetViewData(null);
                else SetViewData(portStream.GarmetraData);
                // Returns true whenever a stream was obtained, even an empty one; it returns false
                // only when the lock call returned null.
                return portStream != null;
            }
        }
        
        public void UpdatePortType(InstancedPort port)
        {
            //Nothing to do
        }

        public void UpdatePortName(InstancedPort port)
        {
            //Nothing to do
        }

        public bool ContainsPort(InstancedPort port)
        {
            // When no port is bound, a null argument does not count as a match.
            return ((dataPort == port) && dataPort != null);
        }

        public void SaveViewState(System.Xml.XmlElement node)
        {
        }

        public void LoadViewState(System.Xml.XmlElement node)
        {
        }

        public PortViewFlags GetPortFlags(InstancedPort port)
        {
            return PortViewFlags.None;
        }

        public void SetPortFlags(InstancedPort port, PortViewFlags value)
        {
        }

        public void ResetViewState()
        {
        }

        public void Clear()
        {
            // Clear detaches the port and raises PortRemoved, while Reset below only blanks the
            // display and keeps the port.
            if (dataPort != null) RemovePort(dataPort);
        }

        public void Reset()
        {
            SetViewData(null);
        }

        public IEnumerable<InstancedPort> Ports
        {
            get { if (dataPort != null) yield return dataPort; }
        }

        public int PortCount
        {
            get
            {
                return (dataPort == null ? 0 : 1);
            }
        }

        public static PortSupportType GetPortSupportLevel(Port port)
        {
            // Invalid ports and ports with an invalid or generic data type are not shown.
            if (!port.IsValid || !port.DataType.IsValid || port.DataType.IsGeneric)
            {
                return PortSupportType.None;
            }
            PinDataType type = port.DataType.GetBasicType();
            if (type.IsArray)
            {
                return PortSupportType.None;
            }
            // Only non-array ports whose core type is named ByteBuffer are supported, at the Main
            // level.
            if (type.GetCoreTypeName() == "ByteBuffer")
            {
                return PortSupportType.Main;
            }
            return PortSupportType.None;
        }

        public PortSupportType GetViewPortSupportLevel(InstancedPort port)
        {
            // Support is judged on the port the instance was made from.
            return GetPortSupportLevel(port.OriginalPort);
        }

        public bool IsPortSupported(InstancedPort port)
        {
            return GetViewPortSupportLevel(port) != PortSupportType.None;
        }

        public bool ExecutionMode
        {
            // Fixed value; the setter ignores assignments.
            get
            {
                return false;
            }
            set
            {
            }
        }

        public PreviewQualityLevel Quality
        {
            get
            {
                return PreviewQualityLevel.Original;
            }
            set
            {
            }
        }

        public bool IsEmpty
        {
            // Reflects only whether a port is bound, not whether any bytes are shown.
            get
            {
                return dataPort == null;
            }
        }

        public bool ShowViewInfo
        {
            get
            {
                return false;
            }
            set
            {
                //Nothing to do
            }
        }

        public void SuspendPainting()
        {
            //Nothing to do
        }

        public void ResumePainting(bool invalidate)
        {
            //Nothing to do
        }

        public void SuspendPortEvents()
        {
            //Nothing to do
        }

        public void ResumePortEvents(bool completeResume)
        {
            //Nothing to do
        }

        public bool HasPendingPortEvents
        {
            // Port events are never queued, so none are ever pending.
            get { return false; }
        }

        public void SuspendUpdate()
        {
            //Nothing to do
        }

        public void ResumeUpdate()
        {
            //Nothing to do
        }

        public string Comment { get; set; }
        #endregion
    }
}
