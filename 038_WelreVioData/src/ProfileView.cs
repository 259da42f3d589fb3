/*
 * Plots one-dimensional profiles and 2D geometry (circles, arcs, segments, points, infinite lines)
 * in a chart, with a dashed cursor guide that snaps to nearby data. CreateItem picks a series
 * class from each port's basic type name, and every series implements IProfileSeries.
 * OnPaintSeries derives one transform from the axes (xScale, xOffset, yScale, yOffset) and passes
 * it to each series. A data point (x, y) is drawn at chartRect.Left + x*xScale + xOffset and
 * chartRect.Bottom - (y*yScale + yOffset). OnMouseMove applies the same transform in
 * chart-relative pixels with y pointing up to snap to range edges and series samples. It then sets
 * GuideLocation, whose setter invalidates the old and new guide, and OnPaint draws the guide lines
 * and value labels.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Linq;
using System.Collections.Generic;
using TallaRo.Controls;
using TallaRo.Data.Visualization;
using static TallaRo.Geometry;
using WelreVio.Data.GarmetraLinq;
using WelreVio.Data.Charting;
using WelreVio.Program;

namespace WelreVio.Data
{
    using Garmetra;

    public class ProfileView : Chart
    {
        /// <summary>
        /// Snapping distance in pixels. OnMouseMove snaps only when the best candidate is closer
        /// than this. SnapProfilePoint also uses it as the half-width of the sample window it
        /// searches.
        /// </summary>
        private const int SnapRange = 10;

        /// <summary>
        /// Set by OnMouseMove only when the cursor is inside ChartRect and the chart has data.
        /// OnPaint draws the guides only while it is true.
        /// </summary>
        private bool isMouseOverChart = false;

        /// <summary>
        /// Guide position in control client coordinates. Point.Empty means no guide. OnMouseLeave
        /// and OnMouseMove reset it to that value when the cursor leaves the chart area.
        /// </summary>
        private Point guideLocation = Point.Empty;
        /// <summary>
        /// The setter acts only on a real change and hands the previous value to
        /// OnGuideLocationChanged, so both the old and the new guide lines get repainted. Assign
        /// this property, never the field, or the screen keeps stale guides.
        /// </summary>
        private Point GuideLocation
        {
            get { return guideLocation; }
            set
            {
                if (guideLocation != value)
                {
                    Point prevGuideLocation = guideLocation;
                    guideLocation = value;
                    OnGuideLocationChanged(prevGuideLocation);
                }
            }
        }

        /// <summary>
        /// Data coordinates of the sample or range edge the cursor snapped to. PointF.Empty means
        /// no snap, and GetGuideInfo then converts the raw guide position through the axes instead.
        /// </summary>
        private PointF snappedPoint = PointF.Empty;
        /// <summary>
        /// Dashed gray pen created in the constructor and disposed in Dispose.
        /// OnGuideLocationChanged also reads its Width to size the strips it invalidates.
        /// </summary>
        private Pen guidesPen;

        #region Item classes

        /// <summary>
        /// IProfileSeries (Profile[])
        /// </summary>
        class GarmetraProfileSeries : ChartPortItem, IProfileSeries
        {
            #region ProfileSeries Members
            /// <summary>
            /// Series for a port carrying one Profile or a list of them. OnDataChanged fills the
            /// profiles list. ValidateMetadata derives the bounds the axes read. Draw and SnapPoint
            /// choose the same profile or profiles as ValidateMetadata, according to arrayData and
            /// arrayMode.
            /// </summary>
            public GarmetraProfileSeries(Chart chart, InstancedPort port)
                : base(chart, port)
            {
            }

            /// <summary>
            /// Recomputed by ValidateMetadata. It is true when the selected profile has no samples,
            /// when every profile is empty in overlay mode, or when the current index is out of
            /// range in array mode.
            /// </summary>
            public override bool IsEmpty
            {
                get { return isEmpty; }
            }

            public int Size
            {
                get { return profileCount; }
            }

            /// <summary>
            /// Only list-typed data can switch between showing one element and overlaying all of
            /// them.
            /// </summary>
            public bool CanSwitchArrayMode
            {
                get { return arrayData; }
            }

            public float CurrentYMaximum
            {
                get { return yMaximum; }
            }

            public float CurrentYMinimum
            {
                get { return yMinimum; }
            }

            public float CurrentXMinimum
            {
                get { return xMinimum; }
            }

            public float CurrentXMaximum
            {
                get { return xMaximum; }
            }

            public float ChannelSize
            {
                get { return 1; }
            }

            /// <summary>
            /// There is no range check here. An out-of-range index makes ValidateMetadata report
            /// empty bounds, and Draw and SnapPoint then skip the series. Bounds are recomputed
            /// only in array mode, because overlay bounds do not depend on the index.
            /// </summary>
            public int CurrentIndex
            {
                get { return currentIndex; }
                set
                {
                    if (currentIndex != value)
                    {
                        currentIndex = value;

                        if (arrayData && arrayMode)
                            ValidateMetadata();
                    }
                }
            }

            /// <summary>
            /// Reading returns false for non-list data even when arrayMode is set. Writing stores
            /// the flag regardless, so it takes effect if a later OnDataChanged switches the data
            /// to a list.
            /// </summary>
            public bool InArrayMode
            {
                get { return arrayData && arrayMode; }
                set
                {
                    if (arrayMode != value)
                    {
                        arrayMode = value;
                        if (arrayData)
                            ValidateMetadata();
                    }
                }
            }

            /// <summary>
            /// Copies the profile's domain extremes to the x bounds and its value extremes to the y
            /// bounds. A profile with Length 0 or less zeroes all four and marks the series empty.
            /// </summary>
            private void ValidateMetadata(Profile profile)
            {
                isEmpty = profile.Length <= 0;
                if (isEmpty)
                {
                    xMinimum = 0;
                    yMinimum = 0;
                    xMaximum = 0;
                    yMaximum = 0;
                }
                else
                {
                    xMinimum = profile.DomainMinimum;
                    yMinimum = profile.Minimum;
                    xMaximum = profile.DomainMaximum;
                    yMaximum = profile.Maximum;
                }
            }

            /// <summary>
            /// Chooses which profiles define the bounds. Array mode uses the current profile,
            /// single data uses profiles[0], and list data in overlay mode uses the union of all
            /// non-empty profiles. For example, domains [0,100] and [50,200] with values [-1,3] and
            /// [0,5] give x 0..200 and y -1..5. Any other case, such as no profiles or an
            /// out-of-range index in array mode, falls to the final empty branch.
            /// </summary>
            private void ValidateMetadata()
            {
                if (arrayData && arrayMode && currentIndex >= 0 && currentIndex < profileCount)
                {
                    ValidateMetadata(profiles[CurrentIndex]);
                }
                else if (!arrayData && profileCount > 0)
                {
                    ValidateMetadata(profiles[0]);
                }
                else if (arrayData && !arrayMode && profileCount > 0)
                {
                    // The series starts empty so that the first non-empty profile seeds the
                    // extremes. Otherwise the zeros would be folded into Min and Max and stretch
                    // the range toward 0.
                    isEmpty = true;
                    xMinimum = 0;
                    yMinimum = 0;
                    xMaximum = 0;
                    yMaximum = 0;

                    for (int i = 0; i < profileCount; ++i)
                    {
                        Profile profile = profiles[i];
                        if (profile.Length >= 1)
                        {
                            if (isEmpty)
                            {
                                isEmpty = false;
                                xMinimum = profile.DomainMinimum;
                                yMinimum = profile.Minimum;
                                xMaximum = profile.DomainMaximum;
                                yMaximum = profile.Maximum;
                            }
                            else
                            {
                                xMinimum = Math.Min(xMinimum, profile.DomainMinimum);
                                xMaximum = Math.Max(xMaximum, profile.DomainMaximum);
                                yMinimum = Math.Min(yMinimum, profile.Minimum);
                                yMaximum = Math.Max(yMaximum, profile.Maximum);
                            }
                        }
                    }
                }
                else
                {
                    isEmpty = true;
                    xMinimum = 0;
                    yMinimum = 0;
                    xMaximum = 0;
                    yMaximum = 0;
                }
            }

            /// <summary>
            /// Reuses Profile objects from earlier data through LoadData and appends new ones only
            /// when the list is longer than before. The list never shrinks, so profileCount, not
            /// profiles.Count, marks how many leading entries are valid. Nil or non-Struct elements
            /// reach Profile as null.
            /// </summary>
            protected override void OnDataChanged()
            {
                int i = 0;
                foreach (Data d in Data.Elements(e => e.TypeName == "Profile"))
                {
                    Struct profileGarmetra = d == null || d.IsNil ? null : d as Struct;

                    if (i >= profiles.Count)
                        profiles.Add(new Profile(profileGarmetra));
                    else
                        profiles[i].LoadData(profileGarmetra);
                    i++;
                }

                // Must be set before ValidateMetadata runs, because that method and Draw and
                // SnapPoint all index only below this count.
                profileCount = i;

                // Data of root kind LIST enables array switching. Any other kind is treated as a
                // single profile at index 0.
                arrayData = Data != null && Data.Type.GetNotNillableRootKind() == TypeKind.LIST;

                ValidateMetadata();
            }

            /// <summary>
            /// Follows the same three-way choice as ValidateMetadata. In overlay mode, when
            /// coloring is enabled, the color source advances before each profile, so overlaid
            /// profiles differ in color. The other modes draw with the color set up by
            /// OnPaintSeries.
            /// </summary>
            public void Draw(Graphics g, ColorSource color, Rectangle chartRect, double xOffset, double xScale, double yOffset, double yScale)
            {
                if (!arrayData)
                {
                    if (profileCount > 0)
                    {
                        ProfileRenderer.DrawProfile(g, profiles[0], color.Pen, color.Brush,
                            chartRect, xOffset, xScale, yOffset, yScale);
                    }
                }
                else if (arrayMode)
                {
                    if (CurrentIndex >= 0 && CurrentIndex < profileCount)
                    {
                        ProfileRenderer.DrawProfile(g, profiles[CurrentIndex], color.Pen, color.Brush,
                            chartRect, xOffset, xScale, yOffset, yScale);
                    }
                }
                else if (profileCount > 0)
                {
                    for (int i = 0; i < profileCount; ++i)
                    {
                        if (color.IsColoringEnabled)
                            color.MoveToNextColor();

                        ProfileRenderer.DrawProfile(g, profiles[i], color.Pen, color.Brush,
                            chartRect, xOffset, xScale, yOffset, yScale);
                    }
                }
            }

            /// <summary>
            /// pt is in chart-relative pixels with y pointing up. In overlay mode the closest
            /// successful snap among all profiles wins. Ties keep the earlier profile because the
            /// comparison is strict.
            /// </summary>
            public SnapResult SnapPoint(Point pt, double xOffset, double xScale, double yOffset, double yScale)
            {
                if (!arrayData)
                {
                    if (profileCount > 0)
                        return ProfileRenderer.SnapProfilePoint(profiles[0], pt, xOffset, xScale, yOffset, yScale);
                    else
                        return SnapResult.Empty;
                }
                else if (arrayMode)
                {
                    if (CurrentIndex >= 0 && CurrentIndex < profileCount)
                        return ProfileRenderer.SnapProfilePoint(profiles[CurrentIndex], pt, xOffset, xScale, yOffset, yScale);
                    else
                        return SnapResult.Empty;
                }
                else
                {
                    SnapResult result = SnapResult.Empty;
                    for (int i = 0; i < profileCount; ++i)
                    {
                        SnapResult snapped = ProfileRenderer.SnapProfilePoint(profiles[i], pt, xOffset, xScale, yOffset, yScale);
                        if (snapped.Success)
                        {
                            if (!result.Success || snapped.Distance < result.Distance)
                                result = snapped;
                        }
                    }
                    return result;
                }
            }
            #endregion

            private int profileCount = 0;
            /// <summary>
            /// Used only when the data is a list in array mode. It starts at 0, so the first
            /// element is shown first.
            /// </summary>
            private int currentIndex = 0;

            private float xMinimum = 0;
            private float yMinimum = 0;
            private float xMaximum = 0;
            private float yMaximum = 0;
            private bool arrayData = false;
            private List<Profile> profiles = new List<Profile>();
            /// <summary>
            /// Defaults to true, so list data first shows a single profile. Geometry2DProfileSeries
            /// defaults to overlay instead.
            /// </summary>
            private bool arrayMode = true;
            private bool isEmpty = true;

            public override ChartItemAccessibleObject CreateAccessibleObject()
            {
                return new ProfileItemAccessibleObject(Chart, this);
            }
        }

        /// <summary>
        /// Port-less series built by AddProfile from a raw float buffer and drawn in a fixed color.
        /// It has no Data and is never nil, and its bounds come straight from the Profile loaded in
        /// the constructor.
        /// </summary>
        class ArrayProfileSeries : IProfileSeries
        {
            private readonly Chart chart;
            private readonly Profile profile = new Profile();

            /// <summary>
            /// Visible is set here, and OnPaintSeries skips invisible items.
            /// </summary>
            public ArrayProfileSeries(Chart chart, float[] buffer, Color color)
            {
                this.chart = chart;
                profile.LoadData(buffer, 0, 1);
                this.color = color;
                Visible = true;
            }

            public float CurrentYMinimum
            {
                get { return profile.Minimum; }
            }

            public float CurrentYMaximum
            {
                get { return profile.Maximum; }
            }

            public float CurrentXMaximum
            {
                get { return profile.DomainMaximum; }
            }

            public float CurrentXMinimum
            {
                get { return profile.DomainMinimum; }
            }

            public float ChannelSize
            {
                get { return 1; }
            }

            public Data Data
            {
                get { return null; }
                set { }
            }

            public bool IsEmpty
            {
                get { return profile.Length == 0; }
            }

            public bool IsNil
            {
                get { return false; }
            }

            public bool Visible { get; set; }

            private Color color;
            /// <summary>
            /// Ignores the ColorSource it is given and draws with its own color. It creates a
            /// 2-pixel pen and disposes it on every call, so no pen state is shared with port
            /// series.
            /// </summary>
            public void Draw(Graphics g, ColorSource c, Rectangle chartRect, double xOffset, double xScale, double yOffset, double yScale)
            {
                using (Pen pen = new Pen(color, 2))
                    ProfileRenderer.DrawProfile(g, profile, pen, pen.Brush, chartRect, xOffset, xScale, yOffset, yScale);
            }

            public SnapResult SnapPoint(Point pt, double xOffset, double xScale, double yOffset, double yScale)
            {
                return ProfileRenderer.SnapProfilePoint(profile, pt, xOffset, xScale, yOffset, yScale);
            }

            public ChartItemAccessibleObject CreateAccessibleObject()
            {
                return new ProfileItemAccessibleObject(chart, this);
            }

            /// <summary>
            /// Nothing to release, because the pen lives only for one Draw call.
            /// </summary>
            public void Dispose()
            {
            }
        }

        /// <summary>
        /// Lets Geometry2DProfileSeries create items of one concrete shape without knowing the
        /// shape type.
        /// </summary>
        interface IGeometry2DItemFactory
        {
            Geometry2DItem Create();
        }

        /// <summary>
        /// One cached instance per item type, reached through Instance because the constructor is
        /// private. CreateItem passes these instances to each geometry series.
        /// </summary>
        class Geometry2DItemFactory<T> : IGeometry2DItemFactory where T : Geometry2DItem, new()
        {
            private Geometry2DItemFactory() { }
            public static readonly Geometry2DItemFactory<T> Instance = new Geometry2DItemFactory<T>();
            
            public Geometry2DItem Create()
            {
                return new T();
            }
        }

        /// <summary>
        /// Contains Geometry2D[] in switchable array mode
        /// </summary>
        class Geometry2DProfileSeries : ChartPortItem, IProfileSeries
        {
            /// <summary>
            /// Required, and checked in the constructor. OnDataChanged calls it whenever the item
            /// list must grow or be rebuilt.
            /// </summary>
            private IGeometry2DItemFactory itemFactory;

            public Geometry2DProfileSeries(IGeometry2DItemFactory itemFactory, Chart chart, InstancedPort port)
                : base(chart, port)
            {
                if (itemFactory == null) throw new ArgumentNullException("itemFactory");
                this.itemFactory = itemFactory;
            }

            private bool arrayData = false;
            /// <summary>
            /// Defaults to false, so a list of shapes first appears all at once.
            /// </summary>
            private bool arrayMode = false;
            private int currentIndex = 0;
            private readonly List<Geometry2DItem> items = new List<Geometry2DItem>();
            /// <summary>
            /// Data coordinates with y pointing up, so Top is the minimum y and Bottom the maximum
            /// y, which is how the CurrentY properties read it.
            /// </summary>
            private RectangleF dataBounds = RectangleF.Empty;
            private bool isEmpty = true;

            public override bool IsEmpty
            {
                get { return isEmpty; }
            }

            public float ChannelSize
            {
                get { return 1; }
            }

            public float CurrentXMaximum
            {
                get { return dataBounds.Right; }
            }

            public float CurrentXMinimum
            {
                get { return dataBounds.Left; }
            }

            public float CurrentYMaximum
            {
                get { return dataBounds.Bottom; }
            }

            public float CurrentYMinimum
            {
                get { return dataBounds.Top; }
            }

            public bool CanSwitchArrayMode
            {
                get { return arrayData; }
            }

            /// <summary>
            /// Like the profile series, it stores the flag even for non-list data but reports array
            /// mode only for lists. Bounds are refreshed only when the data is a list.
            /// </summary>
            public bool InArrayMode
            {
                get { return arrayData && arrayMode; }
                set
                {
                    if (arrayMode != value)
                    {
                        arrayMode = value;
                        if (arrayData)
                            UpdateBounds();
                    }
                }
            }

            public int Size
            {
                get { return items.Count; }
            }

            /// <summary>
            /// A change affects the bounds only when one item is shown at a time. Out-of-range
            /// values leave the series empty.
            /// </summary>
            public int CurrentIndex
            {
                get { return currentIndex; }
                set
                {
                    if (currentIndex != value)
                    {
                        currentIndex = value;
                        if (arrayData && arrayMode)
                            UpdateBounds();
                    }
                }
            }

            /// <summary>
            /// Resets the bounds, then takes either the current item's bounds or the union of every
            /// non-empty item's bounds. A running bound that is still RectangleF.Empty is replaced,
            /// not unioned. A Line2DItem keeps Empty bounds, and a Union with that zero rectangle
            /// would drag the box out to the origin.
            /// </summary>
            private void UpdateBounds()
            {
                isEmpty = true;
                dataBounds = RectangleF.Empty;

                if (arrayData && arrayMode)
                {
                    if (currentIndex >= 0 && currentIndex < items.Count)
                    {
                        isEmpty = items[currentIndex].IsEmpty;
                        if (!isEmpty)
                        {
                            dataBounds = items[currentIndex].Bounds;
                        }
                    }
                }
                else
                {
                    foreach (var item in items)
                    {
                        if (!item.IsEmpty)
                        {
                            if (isEmpty || dataBounds.IsEmpty)
                            {
                                isEmpty = false;
                                dataBounds = item.Bounds;
                            }
                            else
                            {
                                dataBounds = RectangleF.Union(dataBounds, item.Bounds);
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// A list resizes items to the list length, reusing existing objects and creating new
            /// ones through the factory, then loads each element. A single struct keeps exactly one
            /// item. Null, nil or any other kind clears everything and leaves the series empty.
            /// Setting arrayData before UpdateBounds matters, because UpdateBounds branches on it.
            /// </summary>
            protected override void OnDataChanged()
            {
                if (Data != null && !Data.IsNil)
                {
                    if (Data.TypeKind == TypeKind.LIST)
                    {
                        List list = Data.asList();
                        if (items.Count > list.Count)
                            items.RemoveRange(list.Count, items.Count - list.Count);
                        for (int i = 0; i < list.Count; ++i)
                        {
                            if (items.Count <= i)
                                items.Add(itemFactory.Create());
                            items[i].SetData(list[i].DropNil<Struct>());
                        }

                        arrayData = true;
                        UpdateBounds();

                        return;
                    }
                    else if (Data.TypeKind == TypeKind.STRUCT)
                    {
                        // A single struct reuses the one existing item. Any other count, including
                        // a leftover list, is replaced by one fresh item.
                        if (items.Count != 1)
                        {
                            items.Clear();
                            items.Add(itemFactory.Create());
                        }

                        items[0].SetData(Data);

                        arrayData = false;
                        UpdateBounds();

                        return;
                    }
                }

                items.Clear();
                arrayData = false;

                isEmpty = true;
                dataBounds = RectangleF.Empty;
            }

            /// <summary>
            /// Items with empty bounds always count as visible. This covers Line2DItem, which has
            /// no finite extent and does its own clipping in Draw.
            /// </summary>
            private static bool BoundsVisible(RectangleF clip, RectangleF bounds)
            {
                return clip.IntersectsWith(bounds) || bounds.IsEmpty;
            }

            /// <summary>
            /// Converts the dirty area into data coordinates so items outside it are skipped. The
            /// clip is made relative to the chart's bottom-left corner with y pointing up, grown by
            /// 2.5 pixels for strokes, and mapped through the inverse transform. For example, with
            /// Left=50, Bottom=400 and clip (100,300,50,50), it becomes (50,50,50,50), then
            /// (47.5,47.5,55,55). With xScale 2 and xOffset 10, the x span becomes 18.75 wide by
            /// 27.5.
            /// </summary>
            public void Draw(Graphics g, ColorSource color, Rectangle chartRect, double xOffset, double xScale, double yOffset, double yScale)
            {
                if (isEmpty) return;

                RectangleF clip = RectangleF.Intersect(chartRect, g.ClipBounds);
                if (clip.IsEmpty) return;
                clip.X -= chartRect.Left;
                clip.Y = chartRect.Bottom - clip.Bottom;
                clip.Inflate(2.5f, 2.5f);

                clip.X = (float)((clip.X - xOffset) / xScale);
                clip.Y = (float)((clip.Y - yOffset) / yScale);
                clip.Width = (float)(clip.Width / xScale);
                clip.Height = (float)(clip.Height / yScale);

                if (arrayData && arrayMode)
                {
                    if (currentIndex >= 0 && currentIndex < items.Count &&
                        !items[currentIndex].IsEmpty && BoundsVisible(clip, items[currentIndex].Bounds))
                    {
                        items[currentIndex].Draw(g, color, chartRect, xOffset, xScale, yOffset, yScale);
                    }
                }
                else
                {
                    foreach (var item in items)
                    {
                        if (!item.IsEmpty && BoundsVisible(clip, item.Bounds))
                        {
                            item.Draw(g, color, chartRect, xOffset, xScale, yOffset, yScale);
                        }
                    }
                }
            }

            /// <summary>
            /// Geometry never attracts the cursor guide. Only profiles and range edges snap.
            /// </summary>
            public SnapResult SnapPoint(Point pt, double xOffset, double xScale, double yOffset, double yScale)
            {
                return SnapResult.Empty;
            }

            public override ChartItemAccessibleObject CreateAccessibleObject()
            {
                return new ProfileItemAccessibleObject(Chart, this);
            }
        }

        /// <summary>
        /// Base for one drawable shape in data coordinates. SetData rejects anything but a non-nil
        /// struct, and OnDataSet returns false to mark the item empty, so Draw is only called on
        /// items that parsed into finite values.
        /// </summary>
        abstract class Geometry2DItem
        {
            protected abstract bool OnDataSet(Garmetra.Struct data);
            public bool IsEmpty { get { return isEmpty; } }
            public void SetData(Garmetra.Data data)
            {
                if (data == null || data.IsNil || data.TypeKind != TypeKind.STRUCT)
                {
                    isEmpty = true;
                    return;
                }

                isEmpty = !OnDataSet(data.asStruct());
                return;
            }

            bool isEmpty = true;
            public abstract RectangleF Bounds { get; }

            /// <summary>
            /// Rejects NaN and both infinities. Every shape's OnDataSet uses it before storing its
            /// values.
            /// </summary>
            protected static bool IsFinite(float value)
            {
                return !float.IsNaN(value) && !float.IsInfinity(value);
            }

            /// <summary>
            /// Built on first use and shared by every arc and segment. The triangle has its tip at
            /// the origin and a base 3.6 units back and 3.6 units wide, and GDI+ scales it with the
            /// pen width. Arc2DItem and Segment2DItem set it as the end cap and reset the pen
            /// afterward.
            /// </summary>
            public static CustomLineCap VectorEndCap
            {
                get
                {
                    if (vectorEndCap == null)
                    {
                        GraphicsPath path = new GraphicsPath();
                        path.AddPolygon(new PointF[]
                        {
                            new PointF(0f, 0f),
                            new PointF(-1.8f, -3.6f),
                            new PointF(+1.8f, -3.6f)
                        });

                        vectorEndCap = new CustomLineCap(path, null);
                    }
                    return vectorEndCap;
                }
            }
            private static CustomLineCap vectorEndCap;

            public abstract void Draw(Graphics g, ColorSource color, Rectangle chartRect, double xOffset, double xScale, double yOffset, double yScale);
        }

        class Circle2DItem : Geometry2DItem
        {
            RectangleF rect;

            /// <summary>
            /// Reads the center from fields 0 and 1 of "Center" and then "Radius". A radius below
            /// SinglePrecision, which includes any negative radius, is rejected. Center (2,3) with
            /// radius 1 stores the square (1,2,2,2).
            /// </summary>
            protected override bool OnDataSet(Struct data)
            {
                Struct centerStruct = data["Center"].asStruct();
                float centerX = centerStruct[0].asReal().Value;
                float centerY = centerStruct[1].asReal().Value;
                float radius = data["Radius"].asReal().Value;

                if (!IsFinite(centerX) || !IsFinite(centerY) || !IsFinite(radius) || radius < GarmetraTraits.SinglePrecision)
                {
                    rect = RectangleF.Empty;
                    return false;
                }

                rect = new RectangleF(centerX - radius, centerY - radius, radius * 2f, radius * 2f);
                return true;
            }
            public override RectangleF Bounds { get { return rect; } }

            /// <summary>
            /// rect.Y is the lowest y of the circle, which maps to its bottom on screen. The height
            /// is therefore passed negated so the ellipse extends upward from that point.
            /// </summary>
            public override void Draw(Graphics g, ColorSource color, Rectangle chartRect, double xOffset, double xScale, double yOffset, double yScale)
            {
                g.DrawEllipse(color.Pen,
                        (float)(rect.X * xScale + xOffset + chartRect.Left),
                        (float)(chartRect.Bottom - (rect.Y * yScale + yOffset)),
                        (float)(rect.Width * xScale), (float)(-rect.Height * yScale));
            }
        }

        class Arc2DItem : Geometry2DItem
        {
            PointF center;
            float radius;
            float startAngle;
            float sweepAngle;
            RectangleF bounds;

            /// <summary>
            /// Reads the center, radius and angles in degrees. It rejects non-finite values, a tiny
            /// radius and a near-zero sweep. The start angle loses whole turns toward zero, so 725
            /// becomes 5 and -400 becomes -40. The sweep is clamped to ±360. The box from
            /// GetArcBoundingBox is grown by 0.5% of the radius, or 0.05 for radius 10, so strokes
            /// on its edge are not clipped away.
            /// </summary>
            protected override bool OnDataSet(Struct data)
            {
                Struct centerStruct = data["Center"].asStruct();
                float centerX = centerStruct[0].asReal().Value;
                float centerY = centerStruct[1].asReal().Value;
                radius = data["Radius"].asReal().Value;
                startAngle = data["StartAngle"].asReal().Value;
                sweepAngle = data["SweepAngle"].asReal().Value;

                if (!IsFinite(centerX) || !IsFinite(centerY) || !IsFinite(radius) || radius < GarmetraTraits.SinglePrecision ||
                    !IsFinite(startAngle) || !IsFinite(sweepAngle) || Math.Abs(sweepAngle) < GarmetraTraits.SinglePrecision)
                {
                    center = PointF.Empty;
                    radius = 0;
                    bounds = RectangleF.Empty;
                    return false;
                }

                center = new PointF(centerX, centerY);

                startAngle -= ((int)(startAngle / 360.0f) * 360);
                if (sweepAngle > 360.0f) sweepAngle = 360.0f;
                else if (sweepAngle < -360.0f) sweepAngle = -360.0f;

                bounds = GetArcBoundingBox(center, radius, startAngle, sweepAngle);
                bounds.Inflate(radius * 0.005f, radius * 0.005f);
                return true;
            }
            public override RectangleF Bounds { get { return bounds; } }
            /// <summary>
            /// Computes the screen rectangle of the full circle. y is its top on screen, because h
            /// is subtracted from the screen position of the lowest point.
            /// </summary>
            public override void Draw(Graphics g, ColorSource color, Rectangle chartRect, double xOffset, double xScale, double yOffset, double yScale)
            {
                float w = (float)(radius * 2 * xScale);
                float h = (float)(radius * 2 * yScale);
                float x = (float)((center.X - radius) * xScale + xOffset + chartRect.Left);
                float y = (float)(chartRect.Bottom - ((center.Y - radius) * yScale + yOffset) - h);

                double svA = startAngle * Math.PI / 180;
                double svB = sweepAngle * Math.PI / 180;
                double cA2 = svA + svB;

                // With unequal axis scales, the circle point at data angle t lands on screen at
                // polar angle atan2(yScale*sin t, xScale*cos t). Both the start and end angles are
                // remapped, and they are negated at the DrawArc call because screen y points down.
                svA = Math.Atan2(yScale * Math.Sin(svA), xScale * Math.Cos(svA)) * 180 / Math.PI;
                cA2 = Math.Atan2(yScale * Math.Sin(cA2), xScale * Math.Cos(cA2)) * 180 / Math.PI;

                // Atan2 wraps at ±180 degrees, so the raw difference can have the wrong sign. With
                // equal scales, start 170 and sweep 20 give end -170 and a difference of -340,
                // which becomes 20. Sweeps within 0.005 of a full turn are forced to exactly ±360
                // so they draw as whole circles.
                svB = cA2 - svA;
                if (sweepAngle > 359.995f) svB = 360.0;
                else if (sweepAngle < -359.995f) svB = -360.0;
                else if (sweepAngle > 0 && svB < 0) svB = 360.0 + svB;
                else if (sweepAngle < 0 && svB > 0) svB = svB - 360.0;

                // The pen belongs to the shared ColorSource. The finally block restores a flat end
                // cap so later series are not drawn with arrowheads, even if DrawArc throws.
                try
                {
                    color.Pen.CustomEndCap = VectorEndCap;
                    g.DrawArc(color.Pen, x, y, w, h, (float)-svA, (float)-svB);
                }
                finally
                {
                    color.Pen.EndCap = LineCap.Flat;
                }
            }
        }

        class Segment2DItem : Geometry2DItem
        {
            PointF p1, p2;

            /// <summary>
            /// Builds a point from fields 0 and 1 of a struct.
            /// </summary>
            private static PointF PointFromGarmetra(Struct str)
            {
                return new PointF(str[0].asReal().Value, str[1].asReal().Value);
            }

            /// <summary>
            /// Start and end come from fields 0 and 1 of the data, and any non-finite coordinate
            /// empties the item. The arrowhead is drawn at p2.
            /// </summary>
            protected override bool OnDataSet(Struct data)
            {
                p1 = PointFromGarmetra(data[0].asStruct());
                p2 = PointFromGarmetra(data[1].asStruct());

                if (!IsFinite(p1.X) || !IsFinite(p1.Y) || !IsFinite(p2.X) || !IsFinite(p2.Y))
                {
                    p1 = PointF.Empty;
                    p2 = PointF.Empty;
                    return false;
                }
                return true;
            }
            /// <summary>
            /// Each side is at least 0.025 data units, so horizontal or vertical segments still
            /// have area for the IntersectsWith test in BoundsVisible. For example, (0,1) to (4,1)
            /// gives (0,1,4,0.025).
            /// </summary>
            public override RectangleF Bounds
            {
                get
                {
                    return new RectangleF(
                        Math.Min(p1.X, p2.X), Math.Min(p1.Y, p2.Y),
                        Math.Max(0.025f, Math.Abs(p1.X - p2.X)), Math.Max(0.025f, Math.Abs(p1.Y - p2.Y)));
                }
            }

            public override void Draw(Graphics g, ColorSource color, Rectangle chartRect, double xOffset, double xScale, double yOffset, double yScale)
            {
                float x1 = (float)(p1.X * xScale + xOffset + chartRect.Left);
                float y1 = (float)(chartRect.Bottom - (p1.Y * yScale + yOffset));
                float x2 = (float)(p2.X * xScale + xOffset + chartRect.Left);
                float y2 = (float)(chartRect.Bottom - (p2.Y * yScale + yOffset));

                // Same cap handling as Arc2DItem. The shared pen is reset to a flat end cap
                // afterward.
                try
                {
                    color.Pen.CustomEndCap = VectorEndCap;
                    g.DrawLine(color.Pen, x1, y1, x2, y2);
                }
                finally
                {
                    color.Pen.EndCap = LineCap.Flat;
                }
            }
        }

        class Point2DItem : Geometry2DItem
        {
            PointF pt;

            /// <summary>
            /// Reads x and y from fields 0 and 1, and any non-finite value empties the item.
            /// </summary>
            protected override bool OnDataSet(Struct data)
            {
                float x = data[0].asReal().Value;
                float y = data[1].asReal().Value;
                if (!IsFinite(x) || !IsFinite(y))
                {
                    pt = PointF.Empty;
                    return false;
                }

                pt = new PointF(x, y);
                return true;
            }
            /// <summary>
            /// A 0.5-unit square around the point, so the cross is drawn when the point lies just
            /// outside the dirty area.
            /// </summary>
            public override RectangleF Bounds
            {
                get { return new RectangleF(pt.X - BoundsMargin, pt.Y - BoundsMargin, 2 * BoundsMargin, 2 * BoundsMargin); }
            }

            private const float BoundsMargin = 0.25f;
            private const float CrossSize = 8.0f;
            /// <summary>
            /// Draws a plus sign whose arms reach CrossSize pixels each way, scaled by RelativeDPI.
            /// At a factor of 1.5 that is 12 pixels.
            /// </summary>
            public override void Draw(Graphics g, ColorSource color, Rectangle chartRect, double xOffset, double xScale, double yOffset, double yScale)
            {
                float x = (float)(chartRect.Left + pt.X * xScale + xOffset);
                float y = (float)(chartRect.Bottom - (pt.Y * yScale + yOffset));
                float size = CrossSize * HighDPIHelper.RelativeDPI;

                g.DrawLine(color.Pen, x - size, y, x + size, y);
                g.DrawLine(color.Pen, x, y - size, x, y + size);
            }
        }

        class Line2DItem : Geometry2DItem
        {
            float A, B, C;

            /// <summary>
            /// Reads three coefficients, and the drawing code solves A*x + B*y + C = 0 for them.
            /// Non-finite coefficients, or A and B both within SinglePrecision of zero, leave no
            /// line to draw and mark the item empty.
            /// </summary>
            protected override bool OnDataSet(Struct data)
            {
                A = data[0].asFloat().Value;
                B = data[1].asFloat().Value;
                C = data[2].asFloat().Value;

                if (!IsFinite(A) || !IsFinite(B) || !IsFinite(C))
                    return false;

                if (A < GarmetraTraits.SinglePrecision && A > -GarmetraTraits.SinglePrecision && B < GarmetraTraits.SinglePrecision && B > -GarmetraTraits.SinglePrecision)
                    return false;

                return true;
            }
            /// <summary>
            /// Always Empty. UpdateBounds leaves it out of unions, and BoundsVisible always lets
            /// the item draw.
            /// </summary>
            public override RectangleF Bounds
            {
                get { return RectangleF.Empty; }
            }

            /// <summary>
            /// minX and maxX hold the visible data-y range and minY and maxY the visible data-x
            /// range, each widened by 2 pixels. The line is clipped to these extremes before being
            /// mapped to the screen.
            /// </summary>
            public override void Draw(Graphics g, ColorSource color, Rectangle chartRect, double xOffset, double xScale, double yOffset, double yScale)
            {
                PointF p1, p2;
                double minX = (-yOffset - 2) / yScale;
                double maxX = (chartRect.Height + 2 - yOffset) / yScale;
                double minY = (-xOffset - 2) / xScale;
                double maxY = (chartRect.Width + 2 - xOffset) / xScale;

                // When B is near zero the line is vertical at x = -C/A and spans the full y range.
                if (B < GarmetraTraits.SinglePrecision && B > -GarmetraTraits.SinglePrecision)
                {
                    p1 = new PointF((float)(-C / A), (float)maxX);
                    p2 = new PointF(p1.X, (float)minX);
                }
                else
                {
                    if (A > GarmetraTraits.SinglePrecision || A < -GarmetraTraits.SinglePrecision)
                    {
                        // The equation is solved for the coordinate with the larger coefficient,
                        // which avoids dividing by a small one. For y = x (A=1, B=-1, C=0), |A/B|
                        // is 1, so y is solved at the x extremes.
                        if (Math.Abs(A / B) > 1)
                        {
                            p1 = new PointF((float)(-(B * maxX + C) / A), (float)maxX);
                            p2 = new PointF((float)(-(B * minX + C) / A), (float)minX);
                        }
                        else
                        {
                            p1 = new PointF((float)minY, (float)(-(A * minY + C) / B));
                            p2 = new PointF((float)maxY, (float)(-(A * maxY + C) / B));
                        }
                    }
                    else
                    {
                        p1 = new PointF((float)minY, (float)(-(A * minY + C) / B));
                        p2 = new PointF((float)maxY, (float)(-(A * maxY + C) / B));
                    }
                }
                
                p1.X = (float)(chartRect.Left + p1.X * xScale + xOffset);
                p1.Y = (float)(chartRect.Bottom - (p1.Y * yScale + yOffset));
                p2.X = (float)(chartRect.Left + p2.X * xScale + xOffset);
                p2.Y = (float)(chartRect.Bottom - (p2.Y * yScale + yOffset));

                // A 4-pixel margin around the segment's box. Lines that miss the chart area
                // entirely are not drawn.
                RectangleF bounds = new RectangleF(
                    Math.Min(p1.X, p2.X) - 4.0f, Math.Min(p1.Y, p2.Y) - 4.0f,
                    Math.Abs(p2.X - p1.X) + 8.0f, Math.Abs(p2.Y - p1.Y) + 8.0f);

                if (!bounds.IntersectsWith(chartRect)) return;

                g.DrawLine(color.Pen, p1, p2);
            }
        }

        #endregion

        #region Initialization & Construction

        protected override AccessibleObject CreateAccessibilityInstance()
        {
            return new ProfileViewAccessibleObject(this);
        }
        
        /// <summary>
        /// Rejects invalid or generic types and anything of array rank above 1. Profile is the main
        /// type, and the listed scalar, range, profile-feature and 2D names are tertiary.
        /// CreateItem builds series only for Profile and the five 2D kinds and returns null for the
        /// other accepted names.
        /// </summary>
        public static PortSupportType GetPortSupportLevel(Port port)
        {
            if ((!port.DataType.IsValid || port.DataType.IsGeneric))
                return PortSupportType.None;

            if (port.DataType.ArrayRank <= 1)
            {
                switch (port.DataType.GetCoreTypeName())
                {
                    case "Profile":
                        return PortSupportType.Main;
                    case "Integer":
                    case "Real":
                    case "Range":
                    case "Interval":
                    case "ProfileSection":
                    case "ProfileStripe":
                    case "ProfileEdge":
                    case "ProfileRidge":
                    case "Extremum1D":
                    case "Circle2D":
                    case "Arc2D":
                    case "Point2D":
                    case "Segment2D":
                    case "Line2D":
                        return PortSupportType.Tertiary;
                }
            }
            return PortSupportType.None;
        }

        internal override IDataViewToolset Toolset
        {
            get { return DataViewToolset<ProfileView>.Instance; }
        }

        /// <summary>
        /// The guide pen is 1 pixel wide. OnGuideLocationChanged relies on that width to size its
        /// invalidated strips.
        /// </summary>
        public ProfileView()
            : base()
        {
            guidesPen = new Pen(Color.Gray, 1.0f)
            {
                DashStyle = DashStyle.Dash
            };
        }

        /// <summary>
        /// Runs once per type and registers the tools in this order. The first entry of Tools
        /// becomes the current tool.
        /// </summary>
        static ProfileView()
        {
            DataViewToolset<ProfileView>.Instance.RegisterTool(new PanTool());
            DataViewToolset<ProfileView>.Instance.RegisterTool(new ZoomTool());
            DataViewToolset<ProfileView>.Instance.RegisterTool(new WindowFitter());
            DataViewToolset<ProfileView>.Instance.RegisterTool(new OriginalViewFitter());
            DataViewToolset<ProfileView>.Instance.RegisterTool(new ViewInfoOptionTool());
            DataViewToolset<ProfileView>.Instance.RegisterTool(new ViewColorSynchronizationOptionTool());

            DataViewToolset<ProfileView>.Instance.CurrentTool =
                DataViewToolset<ProfileView>.Instance.Tools.First();
        }
        
        protected override void InitializeAxes()
        {
            LeftAxis.Font = this.Font;
            LeftAxis.Options = ChartAxisOptions.AdjustUnit;
            LeftAxis.Visible = true;
            BottomAxis.Font = this.Font;
            BottomAxis.MinimalUnitWidth = 4;
            BottomAxis.Unit = 1;
            BottomAxis.Options = ChartAxisOptions.DisableTinyScales;
            BottomAxis.Visible = true;
        }

        #endregion

        #region Managing items

        /// <summary>
        /// Array ports are unwrapped to their item type, so single and list ports get the same
        /// series class. Each series tells lists from single values itself in OnDataChanged.
        /// Unlisted names return null.
        /// </summary>
        protected override ISeriesItem CreateItem(InstancedPort port)
        {
            PinDataType dt = port.DataType;
            if (dt.IsArray)
                dt = dt.GetArrayItemType();

            switch (dt.GetBasicTypeName())
            {
                case "Profile":
                    return new GarmetraProfileSeries(this, port);
                case "Circle2D":
                    return new Geometry2DProfileSeries(Geometry2DItemFactory<Circle2DItem>.Instance, this, port);
                case "Arc2D":
                    return new Geometry2DProfileSeries(Geometry2DItemFactory<Arc2DItem>.Instance, this, port);
                case "Point2D":
                    return new Geometry2DProfileSeries(Geometry2DItemFactory<Point2DItem>.Instance, this, port);
                case "Segment2D":
                    return new Geometry2DProfileSeries(Geometry2DItemFactory<Segment2DItem>.Instance, this, port);
                case "Line2D":
                    return new Geometry2DProfileSeries(Geometry2DItemFactory<Line2DItem>.Instance, this, port);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Adds a fixed-color series with no port. Domains and array mode are refreshed before the
        /// controls are updated, then the whole view is repainted.
        /// </summary>
        public void AddProfile(float[] profile, Color color)
        {
            items.Add(new ArrayProfileSeries(this, profile, color));
            UpdateDomains();
            UpdateArrayMode();
            UpdateControls();

            Invalidate();
        }

        #endregion

        #region Rendering

        static class ProfileRenderer
        {
            /// <summary>
            /// pt is in chart-relative pixels with y pointing up. The profile's own XOffset and
            /// XScale are folded into the transform, so sample i sits at i*xScale + xOffset.
            /// Densities below 0.5 pixels per sample are not snapped. Only samples within SnapRange
            /// pixels horizontally are tested. With xScale 5, xOffset 0 and pt.X 100, indices 18 to
            /// 22 are checked.
            /// </summary>
            public static SnapResult SnapProfilePoint(Profile profile, Point pt, double xOffset, double xScale, double yOffset, double yScale)
            {
                if (profile == null || profile.Length < 2) return SnapResult.Empty;

                xOffset += profile.XOffset * xScale;
                xScale *= profile.XScale;

                if (double.IsNaN(xScale) || xScale < 0.5 || double.IsInfinity(xScale) ||
                    double.IsNaN(xOffset) || double.IsInfinity(xOffset))
                {
                    return SnapResult.Empty;
                }

                int m0 = Math.Max(0, (int)Math.Floor((pt.X - SnapRange - xOffset) / xScale));
                int m1 = Math.Min(profile.Length - 1, (int)Math.Ceiling((pt.X + SnapRange - xOffset) / xScale));

                // Starting at 10 means only samples strictly closer than 10 pixels, measured as
                // Euclidean distance, can win. Non-finite samples are skipped.
                float mDst = 10;
                int mSnappedIndex = -1;
                PointF mp = PointF.Empty;
                for (int i = m0; i <= m1; ++i)
                {
                    float value = profile[i];
                    if (float.IsInfinity(value) || float.IsNaN(value))
                        continue;

                    float x = (float)(i * xScale + xOffset);
                    float y = (float)(value * yScale + yOffset);
                    float dx = pt.X - x;
                    float dy = pt.Y - y;
                    float dd = (float)Math.Sqrt(dx * dx + dy * dy);
                    if (dd < mDst)
                    {
                        mDst = dd;
                        mSnappedIndex = i;
                        mp = new PointF(x, y);
                    }
                }

                if (mSnappedIndex < 0)
                    return SnapResult.Empty;

                // ChartPoint goes back to data units through the profile's own scale and offset.
                // ScreenLocation stays in chart-relative pixels for OnMouseMove.
                return new SnapResult()
                {
                    Success = true,
                    ChartPoint = new PointF(mSnappedIndex * profile.XScale + profile.XOffset, profile[mSnappedIndex]),
                    ScreenLocation = mp,
                    Distance = mDst
                };
            }

            /// <summary>
            /// Draws samples as a polyline with markers when there is more than half a pixel per
            /// sample, and as min/max bars per half-pixel column otherwise. Scales outside 1e-6 to
            /// 1.08e9 pixels per sample, or non-finite ones, draw nothing.
            /// </summary>
            public static void DrawProfile(Graphics g, Profile profile, Pen pen, Brush brush, Rectangle chartRect,
                                double xOffset, double xScale, double yOffset, double yScale)
            {
                if (profile == null || profile.Length < 1) return;
                
                xOffset += profile.XOffset * xScale;
                xScale *= profile.XScale;

                if (double.IsNaN(xScale) || xScale < 1e-6 || double.IsInfinity(xScale) ||
                    double.IsNaN(xOffset) || double.IsInfinity(xOffset) || xScale > 1.08e9)
                {
                    return;
                }


                pen.Width = 2;

                {
                    Rectangle clipRectangle = Rectangle.Intersect(chartRect, Rectangle.Ceiling(g.ClipBounds));
                    // Starts about one sample left of the dirty area so the segment entering it is
                    // drawn. With clip left 60, chart left 50, xOffset 0 and xScale 4, (9/4 - 0.5)
                    // truncates to 1, and sample 1 lies at x=54.
                    int startIndex = Math.Max(0, (int)((clipRectangle.Left - 1 - chartRect.Left - xOffset) / xScale - 0.5));

                    if (xScale > 0.5)
                    {

                        PointF prev = PointF.Empty;
                        for (int i = startIndex; i < profile.Length; ++i)
                        {
                            float value = profile[i];
                            // A non-finite sample breaks the polyline by clearing prev, so no line
                            // bridges the gap.
                            if (float.IsInfinity(value) || float.IsNaN(value))
                            {
                                prev = Point.Empty;
                                continue;
                            }

                            float x = (float)(chartRect.Left + i * xScale + xOffset);
                            float y = (float)(chartRect.Bottom - (value * yScale + yOffset));

                            PointF current = new PointF(x, y);

                            if (!prev.IsEmpty)
                                g.DrawLine(pen, prev, current);
                            g.FillRectangle(brush, x - 1.5f, y - 1.5f, 3, 3);

                            // Stops after the first sample past the right edge, once the segment
                            // leading to it has been drawn.
                            if (x > clipRectangle.Right)
                                break;

                            prev = current;
                        }
                    }
                    else
                    {
                        // Each half-pixel column gathers the lowest and highest screen y of its
                        // samples. When x moves to a new column, the finished column is drawn as a
                        // 2-pixel-wide bar from yMin to yMax. At xScale 0.25 that is about two
                        // samples per column.
                        float xCurrent = clipRectangle.Left - 1;
                        float yMax = 0, yMin = 0;
                        bool yPresent = false;
                        for (int i = startIndex; i < profile.Length; ++i)
                        {
                            float profileValue = profile[i];
                            float x = (float)(chartRect.Left + i * xScale + xOffset);
                            // Non-finite samples get y = -1. A sample whose screen y is negative,
                            // above the control's top edge, is treated the same way and left out
                            // of its column.
                            float y = (!float.IsInfinity(profileValue) && !float.IsNaN(profileValue)) ? (float)(chartRect.Bottom - (profileValue * yScale + yOffset)) : -1;

                            x = (float)(Math.Floor(x * 2.0) / 2); // avoid recalculating yMax/yMin when x and xCurrent values are nearly identical
                            if (y >= 0)
                            {
                                if (!yPresent)
                                {
                                    yMax = yMin = y;
                                    yPresent = true;
                                }

                                if (y > yMax) yMax = y;
                                else if (y < yMin) yMin = y;
                            }

                            if (x > xCurrent + 0.001)
                            {
                                //Draw
                                if (yPresent)//sprawdzasz, czy cos sie zmiescilo
                                {
                                    g.FillRectangle(brush, (float)xCurrent - 0.5f, (float)yMin, 2f, (float)(yMax - yMin + 1));
                                }

                                // The sample that opens a column was already merged into the
                                // closing one, so consecutive bars share that endpoint and the
                                // trace has no vertical gaps.
                                yMin = yMax = y;             //zainicjuj nowy proces rysowania
                                yPresent = y >= 0;
                                xCurrent = x;
                            }

                            if (x > clipRectangle.Right)
                                break;
                        }

                        // Draws the last open column, which the loop leaves pending.
                        if (yPresent)
                        {
                            g.FillRectangle(brush, (float)xCurrent, (float)yMin, 1, (float)(yMax - yMin + 1));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Guides are drawn after the base paint so they appear over the series, and only while the
        /// cursor is over a chart with data.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            if (isMouseOverChart && !IsEmpty && !IsDataEmpty)
            {
                DrawCursorGuide(e);
            }
        }

        /// <summary>
        /// The graphics smoothing mode is switched to anti-aliasing for the series and restored
        /// afterward. xOffset includes the scroll position, and both offsets shift the axis
        /// DataMinimum to pixel 0. For example, with DataMinimum 10 and scale 3, data x 10 maps to
        /// the chart's left edge before scrolling.
        /// </summary>
        protected override void OnPaintSeries(PaintEventArgs e)
        {
            var smoothingMode = e.Graphics.SmoothingMode;
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;

            double xScale = BottomAxis.ResultingScale;
            double xOffset = -AutoScrollPosition.X - BottomAxis.DataMinimum * xScale;
            double yScale = LeftAxis.ResultingScale;
            double yOffset = - LeftAxis.DataMinimum * yScale;

            foreach (IProfileSeries item in Series)
            {
                // Each item begins from the color source's current color. Pinned editor colors,
                // when the sync option is on and the port is labeled and pinned, replace it
                // without advancing. Otherwise the source advances after every item, even hidden
                // or empty ones, so each series keeps a color tied to its position.
                ColorSource.ResetToCurrent();

                bool matchingColor = false;
                if (DRAMEVANSettings.Instance.Options.PreviewsSettings.SynchronizeWithEditorColors)//synchronize colors option switch
                {
                    if (item is ChartPortItem ci && ci.Port.OriginalPort.HasLabel(out var _))
                    {
                        int? colorIndex = ColorSource.GetPinnedColorIndex(ci.Port.OriginalPort);
                        if (colorIndex != null)
                        {
                            ColorSource.SetCurrentColor(ColorSource.GetColorByIndex(colorIndex.Value, false));
                            matchingColor = true;
                        }
                    }
                }

                if (item.Visible && !item.IsEmpty)
                {
                    ColorSource.Pen.Width = 2.0f * HighDPIHelper.RelativeDPI;
                    item.Draw(e.Graphics, ColorSource, ChartRect, xOffset, xScale, yOffset, yScale);
                }

                if (!matchingColor)
                    ColorSource.MoveToNextColor();
            }
            e.Graphics.SmoothingMode = smoothingMode;
        }

        /// <summary>
        /// Returns the snapped data value for the axis or, with no snap, the guide position
        /// converted by the axis. The bottom axis adds the scroll offset and measures from
        /// ChartRect.Left, and the left axis measures from ChartRect.Top. The number is formatted
        /// for the axis's drawn unit.
        /// </summary>
        private string GetGuideInfo(ChartAxisType axisType)
        {
            string format;
            double value;
            if (axisType == ChartAxisType.Left)
            {
                value = !snappedPoint.IsEmpty ? snappedPoint.Y : LeftAxis.ScreenToAxis(GuideLocation.Y - ChartRect.Top);
                format = ChartAxis.GetFormatForYAxis(LeftAxis.DrawnUnit);
            }
            else
            {
                value = !snappedPoint.IsEmpty ? snappedPoint.X : BottomAxis.ScreenToAxis(GuideLocation.X + AutoScrollPosition.X - ChartRect.Left);
                format = ChartAxis.GetFormatForXAxis(BottomAxis.DrawnUnit);
            }

            return value.ToString(format);
        }

        /// <summary>
        /// Draws full-width and full-height dashed lines through the guide, then a black label box
        /// with white text and border on each axis. The bottom label is centered on the guide X and
        /// kept inside the chart horizontally. With guide X 200 and a 45-pixel box, the box starts
        /// at 178. The left label sits against the chart's left edge, no wider than the left axis,
        /// and is centered on the guide Y within the chart's height.
        /// </summary>
        private void DrawCursorGuide(PaintEventArgs e)
        {
            e.Graphics.DrawLine(guidesPen, ChartRect.Left, GuideLocation.Y, ChartRect.Right, GuideLocation.Y);
            e.Graphics.DrawLine(guidesPen, GuideLocation.X, ChartRect.Top, GuideLocation.X, ChartRect.Bottom);

            string leftGuide = GetGuideInfo(ChartAxisType.Left);
            string bottomGuide = GetGuideInfo(ChartAxisType.Bottom);

            var bottomGuideLocationRect = new Rectangle(GuideLocation.X, ChartRect.Bottom,
                TextRenderer.MeasureText(bottomGuide, Font, Size.Empty, TextFormatFlags.NoPrefix).Width + 5, BottomAxis.BoundingRect.Height);
            bottomGuideLocationRect.X -= (bottomGuideLocationRect.Width / 2);
            if (bottomGuideLocationRect.Right > ChartRect.Right)
                bottomGuideLocationRect.X = ChartRect.Right - bottomGuideLocationRect.Width;
            else if (bottomGuideLocationRect.Left < ChartRect.Left)
                bottomGuideLocationRect.X = ChartRect.Left;

            e.Graphics.FillRectangle(Brushes.Black, bottomGuideLocationRect);
            TextRenderer.DrawText(e.Graphics,
                bottomGuide, this.Font, bottomGuideLocationRect, Color.White, Color.Transparent,
                TextFormatFlags.HorizontalCenter | TextFormatFlags.NoPrefix | TextFormatFlags.VerticalCenter |
                TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.PreserveGraphicsTranslateTransform);
            e.Graphics.DrawRectangle(Pens.White, bottomGuideLocationRect);

            var leftGuideLocationRect = new Rectangle(ChartRect.Left, GuideLocation.Y,
                Math.Min(LeftAxis.BoundingRect.Width, TextRenderer.MeasureText(leftGuide, Font, Size.Empty, TextFormatFlags.NoPrefix).Width + 5),
                BottomAxis.BoundingRect.Height);
            leftGuideLocationRect.X = Math.Max(0, ChartRect.Left - leftGuideLocationRect.Width);
            leftGuideLocationRect.Y -= (leftGuideLocationRect.Height / 2);
            if (leftGuideLocationRect.Top < ChartRect.Top)
                leftGuideLocationRect.Y = ChartRect.Top;
            else if (leftGuideLocationRect.Bottom > ChartRect.Bottom)
                leftGuideLocationRect.Y = ChartRect.Bottom - leftGuideLocationRect.Height;

            e.Graphics.FillRectangle(Brushes.Black, leftGuideLocationRect);
            TextRenderer.DrawText(e.Graphics,
                leftGuide, this.Font, leftGuideLocationRect, Color.White, Color.Transparent,
                TextFormatFlags.HorizontalCenter | TextFormatFlags.NoPrefix | TextFormatFlags.VerticalCenter |
                TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.PreserveGraphicsTranslateTransform);
            e.Graphics.DrawRectangle(Pens.White, leftGuideLocationRect);
        }

        #endregion
        
        #region Events

        /// <summary>
        /// Invalidates thin strips for the previous and new guide lines when they lie inside
        /// ChartRect. With the 1-pixel pen the strips are 1 pixel thick and not shifted. If either
        /// guide was inside, the left and bottom axis label areas are also invalidated so old value
        /// labels are erased.
        /// </summary>
        private void OnGuideLocationChanged(Point prevGuideLocation)
        {
            bool paint = false;
            if (ChartRect.Left <= prevGuideLocation.X && ChartRect.Top <= prevGuideLocation.Y && ChartRect.Right >= prevGuideLocation.X && ChartRect.Bottom >= prevGuideLocation.Y)
            {
                Invalidate(new Rectangle(ChartRect.X, prevGuideLocation.Y - (int)(guidesPen.Width / 2.0f), ChartRect.Width, (int)guidesPen.Width));
                Invalidate(new Rectangle(prevGuideLocation.X - (int)(guidesPen.Width / 2.0f), ChartRect.Top, (int)guidesPen.Width, ChartRect.Height));
                paint = true;
            }

            if (ChartRect.Left <= GuideLocation.X && ChartRect.Top <= GuideLocation.Y && ChartRect.Right >= GuideLocation.X && ChartRect.Bottom >= GuideLocation.Y)
            {
                Invalidate(new Rectangle(ChartRect.X, GuideLocation.Y - (int)(guidesPen.Width / 2.0f), ChartRect.Width, (int)guidesPen.Width));
                Invalidate(new Rectangle(GuideLocation.X - (int)(guidesPen.Width / 2.0f), ChartRect.Top, (int)guidesPen.Width, ChartRect.Height));
                paint = true;
            }

            if (paint)
            {
                Invalidate(Rectangle.FromLTRB(0, ChartRect.Top, ChartRect.Left, ChartRect.Bottom + BottomAxis.BoundingRect.Height / 2));
                Invalidate(Rectangle.FromLTRB(0, ChartRect.Bottom + 1, ChartRect.Right, BottomAxis.BoundingRect.Bottom + 1));
            }
        }

        #endregion

        #region Overrides

        public override PortSupportType GetViewPortSupportLevel(InstancedPort port)
        {
            return GetPortSupportLevel(port.OriginalPort);
        }

        /// <summary>
        /// Assigning Point.Empty through the property triggers invalidation of the last guide
        /// drawn.
        /// </summary>
        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            isMouseOverChart = false;
            snappedPoint = Point.Empty;
            GuideLocation = Point.Empty;
        }

        /// <summary>
        /// The cursor is converted to chart-relative pixels with y pointing up, the frame SnapPoint
        /// expects. Range boundaries are measured by horizontal distance only and keep the cursor's
        /// y. Series snaps then replace them only when strictly closer. The guide moves to the
        /// winner only when it is under SnapRange and otherwise follows the raw cursor. A winner at
        /// (120.4, 30.6) with Left 50 and Bottom 400 puts the guide at (170, 369).
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            // Outside the chart area, or with no data, the guide is cleared and snapping is
            // skipped.
            if (IsDataEmpty || !ChartRect.Contains(e.Location))
            {
                isMouseOverChart = false;
                snappedPoint = PointF.Empty;
                GuideLocation = Point.Empty;
                return;
            }
            Point clip = new Point(e.X - ChartRect.Left, ChartRect.Bottom - e.Y);


            PointF closestLocation = PointF.Empty;
            PointF closestPoint = PointF.Empty;
            float closestDistance = float.PositiveInfinity;
            double xScale = BottomAxis.ResultingScale;
            double xOffset = -AutoScrollPosition.X - BottomAxis.DataMinimum * xScale;
            double yScale = LeftAxis.ResultingScale;
            double yOffset = -LeftAxis.DataMinimum * yScale;

            foreach (RangeCollectionItem ritem in Ranges)
            {
                if (ritem.IsEmpty)
                    continue;

                if (ritem.Value == null) continue;
                foreach (System.Tuple<float, float> t in ritem.Value)
                {
                    foreach (float rx in new float[] { t.Item1, t.Item2 })
                    {
                        if (float.IsNaN(rx) || float.IsInfinity(rx))
                        {
                            continue;
                        }

                        float x = (float)(rx * xScale + xOffset);
                        float xrdis = Math.Abs(clip.X - x);

                        if (xrdis < closestDistance)
                        {
                            closestDistance = xrdis;
                            closestPoint = new PointF(rx, (float)((clip.Y - yOffset) / yScale));
                            closestLocation = new PointF(x, clip.Y);
                        }
                    }
                }
            }

            foreach (ISeriesItem item in Series)
            {
                SnapResult itemSnap = ((IProfileSeries)item).SnapPoint(clip, xOffset, xScale, yOffset, yScale);
                if (itemSnap.Success && itemSnap.Distance < closestDistance)
                {
                    closestDistance = itemSnap.Distance;
                    closestLocation = itemSnap.ScreenLocation;
                    closestPoint = itemSnap.ChartPoint;
                }
            }

            isMouseOverChart = true;

            if (closestDistance < SnapRange)
            {
                snappedPoint = closestPoint;
                GuideLocation = new Point((int)Math.Round(closestLocation.X) + ChartRect.Left, ChartRect.Bottom - (int)Math.Round(closestLocation.Y));
            }
            else
            {
                snappedPoint = PointF.Empty;
                GuideLocation = e.Location;
            }
        }

        /// <summary>
        /// The guide pen is released only on explicit disposal, not on the finalizer path.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            if (disposing)
            {
                guidesPen.Dispose();
            }
        }

        #endregion

        #region Accessibility

        /// <summary>
        /// Exposes the series' current data bounds through accessibility, read live from the
        /// IProfileSeries members.
        /// </summary>
        class ProfileItemAccessibleObject : ChartItemAccessibleObject
        {
            IProfileSeries ProfileSeries { get { return (IProfileSeries)this.Item; } }

            public float MaximumX { get { return ProfileSeries.CurrentXMaximum; } }
            public float MaximumY { get { return ProfileSeries.CurrentYMaximum; } }

            public float MinimumX { get { return ProfileSeries.CurrentXMinimum; } }
            public float MinimumY { get { return ProfileSeries.CurrentYMinimum; } }

            public ProfileItemAccessibleObject(Chart chart, IProfileSeries item) : base(chart, item)
            {
            }
        }

        /// <summary>
        /// Exposes the same formatted guide values that DrawCursorGuide paints.
        /// </summary>
        class ProfileViewAccessibleObject : ChartAccessibleObject
        {
            ProfileView ProfileView { get { return this.Owner as ProfileView; } }

            public string LeftGuideInfo { get { return ProfileView.GetGuideInfo(ChartAxisType.Left); } }
            public string BottomGuideInfo { get { return ProfileView.GetGuideInfo(ChartAxisType.Bottom); } }

            public ProfileViewAccessibleObject(Chart chart) : base(chart) { }
        }

        #endregion

        /// <summary>
        /// Every implementation receives the transform computed once by ProfileView. SnapPoint
        /// takes chart-relative pixels with y pointing up.
        /// </summary>
        interface IProfileSeries : ISeriesItem
        {
            void Draw(Graphics g, ColorSource color, Rectangle chartRect, double xOffset, double xScale, double yOffset, double yScale);
            SnapResult SnapPoint(Point pt, double xOffset, double xScale, double yOffset, double yScale);
        }

        /// <summary>
        /// ChartPoint is in data units. ScreenLocation is in chart-relative pixels with y pointing
        /// up, and Distance is in pixels. Empty is returned whenever nothing qualifies.
        /// </summary>
        struct SnapResult
        {
            public static readonly SnapResult Empty = new SnapResult() { Success = false };

            public bool Success;
            public PointF ChartPoint;
            public PointF ScreenLocation;
            public float Distance;
        }
    }
}
