using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TallaRo.Data.Dialogs;
using TallaRo.Data.InlineEditors;
using VideoBoxBase;
using WelreVio;
using WelreVio.Data;
using WelreVio.Program;
using Xunit;

namespace Program.Tests
{
    public class DataViewsTests
    {
        class Box : VideoBoxBase.VideoBoxBase { }

        // Video box layout: Normal puts the image at its own size at the top-left corner, Zoom
        // fits it with its proportions and centres it; points map between the two spaces.
        [Theory]
        [InlineData(VideoBoxSizeMode.Normal, 0, 1)]
        [InlineData(VideoBoxSizeMode.Zoom, 50, 2)]
        public void VideoBoxPlacesImageBySizeMode(VideoBoxSizeMode mode, int left, int scale)
        {
            using (var box = new Box { ClientSize = new Size(200, 100), SizeMode = mode })
            {
                box.SetImage(50, 50, 1, ImagePixelType.IMAGE_PIXEL_U8, 50, IntPtr.Zero);

                Assert.Equal(new Point(0, 0), box.PointToImageSpace(new Point(left, 0)));
                Assert.Equal(new Point(49, 49), box.PointToImageSpace(new Point(left + 50 * scale - 1, 50 * scale - 1)));
                Assert.Equal(new Point(-1, 0), box.PointToImageSpace(new Point(left - 1, 0)));
                Assert.Equal(new Point(left + 10 * scale + scale / 2, scale / 2), box.PointToControlSpace(new Point(10, 0)));
            }
        }

        // A view's scroll bar thumb takes the page's share of the bar, so a large page still leaves
        // it room to be dragged: 9 of the 18 free pixels move the value half its range.
        [Fact]
        public void ScrollBarThumbIsDraggedAlongTheFreeTrack()
        {
            using (var bar = new WelreVio.Controls.ScrollBar { Size = new Size(200, 17), Maximum = 1100, LargeChange = 1000 })
            using (var image = new Bitmap(200, 17))
            {
                bar.DrawToBitmap(image, bar.ClientRectangle);
                Action<string, int> mouse = (name, x) => typeof(Control).GetMethod(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .Invoke(bar, new object[] { new MouseEventArgs(MouseButtons.Left, 1, x, 5, 0) });
                mouse("OnMouseDown", 1);
                mouse("OnMouseMove", 10);
                Assert.Equal(50, bar.Value);
            }
        }

        // Array navigation: the shown item stays within 0..Count-1, and shrinking the array pulls
        // it back, telling the view each time the item changes.
        [Fact]
        public void ArrayNavigationKeepsItemInsideArray()
        {
            using (var menu = new WelreVio.Controls.ArrayHandlingMenu())
            {
                int changes = 0;
                menu.IndexChanged += (sender, e) => changes++;
                menu.Count = 5;
                menu.CurrentPage = 10;
                Assert.Equal(4, menu.CurrentPage);
                menu.CurrentPage = -3;
                Assert.Equal(0, menu.CurrentPage);
                menu.CurrentPage = 3;
                menu.Count = 2;
                Assert.Equal(1, menu.CurrentPage);
                Assert.Equal(4, changes);
                // An empty array has no item to show: first page (Home) leaves it at -1.
                menu.Count = 0;
                menu.CurrentPage = 0;
                Assert.Equal(-1, menu.CurrentPage);
                Assert.Equal(5, changes);
            }
        }

        // A string editor that reports each change: a new value leaves the old one as it was and
        // reports no change.
        [Fact]
        public void TextEditorGivenANewValueLeavesTheOldOneAlone()
        {
            using (var editor = new PluginEditText())
            {
                editor.SetAttribute("UpdateEachChange", "true", null);
                var first = new Garmetra.String("a");
                editor.SetData(first);
                int changes = 0;
                editor.EditChange += (sender, e) => changes++;
                editor.SetData(new Garmetra.String("b"));
                Assert.Equal("a", first.Value);
                Assert.Equal(0, changes);
            }
        }

        // The handler registry is process-wide: the studio's assembly (as the main window loads
        // it) and this one, with the handlers below, are registered once for all tests.
        static readonly DataHandlerManager Handlers = LoadHandlers();

        static DataHandlerManager LoadHandlers()
        {
            DataHandlerManager.Instance.TryLoadFromAssembly(typeof(DataHandlerManager).Assembly);
            DataHandlerManager.Instance.TryLoadFromAssembly(typeof(DataViewsTests).Assembly);
            return DataHandlerManager.Instance;
        }

        [Fact]
        public void StudioRegistersItsOwnEditorsFromItsAssembly()
        {
            Assert.True(Handlers.GetTypeEditUsage("String").HasFlag(DataHandlerUsage.Inline));
            Assert.IsType<PluginEditText>(Handlers.GetInlineEditor("String"));
            Assert.True(Handlers.GetTypeEditUsage("Integer").HasFlag(DataHandlerUsage.Inline));
            Assert.Contains(Handlers.LoadedHandlers, handler => handler.HandlerType == typeof(PluginSliderEditValue));

            // Byte buffers come from the filter library's types; the studio shows them in hex.
            if (!Garmetra.Type.Env.HasType("ByteBuffer"))
            {
                var byteBuffer = new Garmetra.StructType();
                byteBuffer.AddField("Data", new Garmetra.TypeRef(Garmetra.Type.Env, "Blob"));
                Garmetra.Type.Env.AddTypeDef("ByteBuffer", byteBuffer);
            }
            Assert.Equal(typeof(HexDataView), Handlers.FindDataViewType(new TypedPort("ByteBuffer")));
        }

        // Handler lookup for a type: dialogs and inline editors add up, a handler that is both is
        // registered as a dialog only, and a blank type name has no handler.
        [Theory]
        [InlineData("Point2D", DataHandlerUsage.Inline | DataHandlerUsage.Dialog)]
        [InlineData("Segment2D", DataHandlerUsage.Inline)]
        [InlineData("Both2D", DataHandlerUsage.Dialog)]
        [InlineData("  ", DataHandlerUsage.None)]
        [InlineData("Unhandled2D", DataHandlerUsage.None)]
        public void EditUsageOfAType(string typeName, DataHandlerUsage usage)
        {
            Assert.Equal(usage, Handlers.GetTypeEditUsage(typeName));
        }

        // View choice for a port: the view with the strongest support wins, the studio's own views
        // first on a tie (NumberView also takes Integer as its main type); ports of unknown types
        // get no view.
        [Theory]
        [InlineData("Integer", typeof(TextView))]
        [InlineData("Real", typeof(TextView))]
        [InlineData("Image", typeof(ImageView))]
        [InlineData("Histogram", typeof(HistogramView))]
        [InlineData("Profile", typeof(ProfileView))]
        [InlineData("NoSuchType", null)]
        public void ViewChosenForAPort(string typeName, Type view)
        {
            if (typeName != "NoSuchType")
                VisionType(typeName);
            var port = new TypedPort(typeName);
            Assert.Equal(view, Handlers.FindDataViewType(port));
            Assert.Equal(view != null, Handlers.IsPortViewable(port));
            using (Handlers.CreateDataView(port) as IDisposable)
            {
            }
        }

        // Vision types the standard environment lacks come from the filter library; a test gives
        // the ones it needs a name (their layout is read by the primitives themselves).
        static Garmetra.Type VisionType(string name)
        {
            if (!Garmetra.Type.Env.HasType(name))
                Garmetra.Type.Env.AddTypeDef(name, new Garmetra.StructType());
            return Garmetra.Type.Env.GetType(name);
        }

        // A primitive loaded, as the image view loads it, from a port's data stream.
        static T Primitive<T>(string typeName, params float[] values) where T : WelreVio.Data.ImagePrimitives.BasePrimitive, new()
        {
            var primitive = new T();
            var pinned = System.Runtime.InteropServices.GCHandle.Alloc(values, System.Runtime.InteropServices.GCHandleType.Pinned);
            try
            {
                var type = typeName.EndsWith("?") ? Garmetra.Type.Env.GetType(typeName) : VisionType(typeName);
                Assert.True(primitive.SetData(ZENLEVIO.Common.PortStreamRef.FromStream(type, pinned.AddrOfPinnedObject())));
            }
            finally
            {
                pinned.Free();
            }
            return primitive;
        }

        // Segment hit test: within the tolerance of the segment or of its ends; a zero-length
        // segment is never hit.
        [Theory]
        [InlineData(0, 0, 10, 0, 5, 0.9, true)]
        [InlineData(0, 0, 10, 0, 5, 1.1, false)]
        [InlineData(0, 0, 10, 0, 10.6, 0.6, true)]
        [InlineData(0, 0, 10, 0, 10.8, 0.8, false)]
        [InlineData(0, 10, 10, 0, 5, 5, true)]
        [InlineData(3, 3, 3, 3, 3, 3, false)]
        public void SegmentIsHitNearItsLine(float x1, float y1, float x2, float y2, double x, double y, bool hit)
        {
            var segment = Primitive<WelreVio.Data.ImagePrimitives.Segment2DPrimitive>("Segment2D", x1, y1, x2, y2);
            Assert.Equal(hit, segment.HitTest(x, y, 1));
        }

        // Bounding boxes: an axis-aligned segment still gets a (thin) box; a point gets a pixel
        // around it, and a point off the plane (NaN) none and no hit; a nil value has no data.
        [Fact]
        public void PrimitivesHaveTheirBoundingBoxes()
        {
            var segment = Primitive<WelreVio.Data.ImagePrimitives.Segment2DPrimitive>("Segment2D", 2, 5, 8, 5);
            Assert.Equal(new RectangleF(2, 5, 6, 0.001f), segment.GetBoundingBox());

            var point = Primitive<WelreVio.Data.ImagePrimitives.Point2DPrimitive>("Point2D", 4, 6);
            Assert.Equal(new RectangleF(3.5f, 5.5f, 1, 1), point.GetBoundingBox());
            Assert.True(point.HitTest(5.9, 4.1, 1));
            Assert.False(point.HitTest(6.1, 6, 1));

            var offPlane = Primitive<WelreVio.Data.ImagePrimitives.Point2DPrimitive>("Point2D", float.NaN, 6);
            Assert.True(offPlane.GetBoundingBox().IsEmpty);
            Assert.False(offPlane.HitTest(0, 6, 100));

            var nil = Primitive<WelreVio.Data.ImagePrimitives.Point2DPrimitive>("Point2D?", 0);
            Assert.True(nil.HasNilData);
            Assert.True(nil.GetBoundingBox().IsEmpty);
            Assert.False(nil.HitTest(0, 0, 100));
        }

        // Labelled points: a point off the plane (NaN) is skipped, and the labels after it are
        // drawn as if it were not there.
        [Fact]
        public void LabelsAfterAPointOffThePlaneAreDrawn()
        {
            if (!Garmetra.Type.Env.HasType("LabeledPoint2DArray"))
                Garmetra.Type.Env.AddTypeDef("LabeledPoint2DArray", new Garmetra.ListType(VisionType("LabeledPoint2D")));
            Func<int, float> bits = i => BitConverter.ToSingle(BitConverter.GetBytes(i), 0);
            Func<float[], Bitmap> draw = values =>
            {
                var bitmap = new Bitmap(60, 40);
                using (var g = Graphics.FromImage(bitmap))
                using (var colors = new TallaRo.Data.Visualization.ColorSource())
                    Primitive<WelreVio.Data.ImagePrimitives.LabeledPoint2DArrayPrimitive>("LabeledPoint2DArray", values).DrawPrimitive(g, colors, new PreviewTransform());
                return bitmap;
            };
            using (var alone = draw(new[] { bits(1), 20, 20, bits(7) }))
            using (var afterNaN = draw(new[] { bits(2), float.NaN, 5, bits(3), 20, 20, bits(7) }))
                for (int x = 0; x < alone.Width; x++)
                    for (int y = 0; y < alone.Height; y++)
                        Assert.Equal(alone.GetPixel(x, y), afterNaN.GetPixel(x, y));
        }

        // Text views draw a value with a tab in a font without a fixed character width, and
        // Ctrl+A in a view with no ports selects nothing.
        [Fact]
        public void TextViewDrawsTabsAndSelectsAllWhenEmpty()
        {
            using (var bitmap = new Bitmap(200, 40))
            using (var g = Graphics.FromImage(bitmap))
            {
                var drawing = System.Threading.Tasks.Task.Run(() => StringRenderer.DrawText(g, "a\tb\nc", SystemFonts.DefaultFont, new Rectangle(0, 0, 200, 40), Color.Black, Color.White, null));
                Assert.True(drawing.Wait(10000));
            }
            using (var view = new TextView())
            {
                var key = typeof(TextView).GetMethod("ProcessCmdKey", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                key.Invoke(view, new object[] { new Message(), Keys.Control | Keys.A });
            }
        }

        // Drawing colours: in synchronized mode a colour pinned to a port is taken last in the
        // sequence; optimized mode ignores pins.
        [Theory]
        [InlineData(true, 1)]
        [InlineData(false, 0)]
        public void PinnedColourComesLastInTheSequence(bool synchronized, int first)
        {
            using (var colors = new TallaRo.Data.Visualization.ColorSource { SynchronizedMode = synchronized })
            {
                colors.PinColorIndex(new TypedPort("Integer"), 0);
                colors.Reset();
                Assert.Equal(first, colors.CurrentColorIndex);
                for (int i = 1; i < colors.ColorsCount; i++)
                    colors.MoveToNextColor();
                Assert.Equal(synchronized ? 0 : colors.ColorsCount - 1, colors.CurrentColorIndex);
            }
        }

        [Fact]
        public void PortCanBeShownInEveryViewThatSupportsIt()
        {
            var port = new TypedPort("Real");
            var views = Handlers.GetPossiblePortViews(port).Select(d => d.HandlerType).ToList();
            Assert.Contains(typeof(NumberView), views);
            Assert.Contains(typeof(ScalarView), views);
            Assert.True(Handlers.IsPortViewableByViewType(port, typeof(ScalarView)));
            Assert.False(Handlers.IsPortViewableByViewType(new TypedPort("String"), typeof(NumberView)));
        }

        public abstract class TestView : DataViewBase
        {
            public override PortSupportType GetViewPortSupportLevel(InstancedPort port) => PortSupportType.None;
            public override bool UpdateData(Func<InstancedPort, bool> predicate) => false;
            public override void UpdatePortType(InstancedPort port) { }
            public override void Reset() { }
            public override IEnumerable<InstancedPort> Ports => Enumerable.Empty<InstancedPort>();
            public override int PortCount => 0;
            public override Rectangle ContentRectangle => Rectangle.Empty;
        }

        public class NumberView : TestView
        {
            public static PortSupportType GetPortSupportLevel(Port port)
            {
                switch (port.DataType.GetCoreTypeName())
                {
                    case "Integer": return PortSupportType.Main;
                    case "Real": return PortSupportType.Secondary;
                    default: return PortSupportType.None;
                }
            }
        }

        public class ScalarView : TestView
        {
            public static PortSupportType GetPortSupportLevel(Port port)
            {
                switch (port.DataType.GetCoreTypeName())
                {
                    case "Integer":
                    case "Real": return PortSupportType.Tertiary;
                    case "String": return PortSupportType.ExplicitOnly;
                    default: return PortSupportType.None;
                }
            }
        }

        public class PointDialog : DialogBase
        {
            public static bool IsTypeSupported(string typeName) => typeName == "Point2D";
        }

        public class PointEditor : EditorBase
        {
            public static bool IsTypeSupported(string typeName) => typeName == "Point2D" || typeName == "Segment2D";
        }

        public class BothHandler : DialogBase, IEditPlugin
        {
            public static bool IsTypeSupported(string typeName) => typeName == "Both2D";
            public void SetData(Garmetra.Data data) { }
            Garmetra.Data IEditPlugin.GetData() => null;
            public void OnShow() { }
            public event EditPluginChangeEvent EditChange { add { } remove { } }
        }

        public abstract class DialogBase : IDataDialog
        {
            public void SetData(object data, string displayName) { }
            public DialogResult ShowDialog(Control owner) => DialogResult.Cancel;
            public object GetData() => null;
            public string[] DataTypes => new string[0];
            public void SetResources(List<IDataResource> resources) { }
            public List<IDataResource> GetResources() => null;
            public IEditorState State { get; set; }
            public void Dispose() { }
        }

        public abstract class EditorBase : IEditPlugin
        {
            public void SetData(Garmetra.Data data) { }
            public Garmetra.Data GetData() => null;
            public void OnShow() { }
            public string[] DataTypes => new string[0];
            public event EditPluginChangeEvent EditChange { add { } remove { } }
        }

        // Thumbnail cache file: a cache of thumbs loads; one that carries any other type (here the
        // dictionary's comparer), or is no cache at all, loads as an empty cache.
        [Theory]
        [InlineData("thumbs", 1)]
        [InlineData("other type", 0)]
        [InlineData("garbage", 0)]
        public void ThumbnailCacheLoadsOnlyThumbs(string content, int count)
        {
            var directory = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid().ToString());
            System.IO.Directory.CreateDirectory(directory);
            try
            {
                using (var file = System.IO.File.Create(System.IO.Path.Combine(directory, "thumbs.data")))
                {
                    var thumbs = content == "other type"
                        ? new Dictionary<string, ThumbnailManager.BravaRexThumb>(StringComparer.OrdinalIgnoreCase)
                        : new Dictionary<string, ThumbnailManager.BravaRexThumb>();
                    thumbs["a.png"] = (ThumbnailManager.BravaRexThumb)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(ThumbnailManager.BravaRexThumb));
                    if (content == "garbage")
                        file.Write(new byte[] { 1, 2, 3 }, 0, 3);
                    else
                        new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter().Serialize(file, thumbs);
                }
                using (var repository = new ThumbnailManager.Repository.ThumbnailRepository(directory))
                    Assert.Equal(count, repository.Count);
            }
            finally
            {
                System.IO.Directory.Delete(directory, true);
            }
        }

        // A port of a given type, outside any program.
        class TypedPort : Port
        {
            readonly PinDataType type;
            public TypedPort(string typeName) { type = new PinDataType(typeName); }
            public override PinDataType DataType => type;
            public override string Name => "port";
            public override PortPropertyName Property => default(PortPropertyName);
            public override string ShortLocationDescription => Name;
            public override string FullLocationDescription => Name;
            public override IDescribedItem ParentDescription => null;
            public override string ItemType => "Port";
            public override bool IsConnected => false;
            public override ZENLEVIO.Common.PortStreamRef LockDataStream(int instanceId, int timeout) => null;
            public override string Tip => null;
            public override MacrofilterVariant ParentMacroVariant => null;
            public override MacrofilterVariantSection ParentMacroSection => null;
            public override Macrofilter ParentMacro => null;
            public override ProgramModule ParentModule => null;
            public override ProgramModel ParentProgram => null;
            public override Port FindSibling(ProgramModel clonedModel) => null;
            public override bool IsDiagnostic => false;
            public override IUndoPortLocator CreatePortLocator() => null;
        }

        // Base types: an enumeration (a named definition of one) is its own base, also inside a
        // list or a conditional; a named list of lists still has two dimensions.
        [Fact]
        public void EnumerationIsItsOwnBaseType()
        {
            Assert.Equal(Garmetra.TypeKind.ENUM, WelreVio.Data.GarmetraLinq.GarmetraDataViewsExtensions.GetBaseKind(Garmetra.Type.Env.GetType("ErrorType")));
            Assert.Equal(Garmetra.TypeKind.ENUM, WelreVio.Data.GarmetraLinq.GarmetraDataViewsExtensions.GetBaseKind(Garmetra.Type.Env.GetType("ErrorTypeArray?")));
            var matrix = new Garmetra.TypeDef("ErrorTypeMatrix", Garmetra.Type.Env.GetType("ErrorTypeArrayArray"));
            Assert.Equal(2, WelreVio.Data.GarmetraLinq.GarmetraDataViewsExtensions.GetTypeDimension(matrix));
        }

        // The index of a classified rectangle array is marked at the top-left corner of its box
        // in view coordinates, so it follows zoom and pan.
        [Fact]
        public void ClassifiedRectanglesIndexFollowsTheView()
        {
            var flags = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
            var primitive = new WelreVio.Data.ImagePrimitives.ClassifiedRectangleArrayPrimitive();
            var rectangle = new BravaRex.ClassifiedRectangle(new BravaRex.Rectangle2D(10, 20, 0, 30, 40), "part", 0.5f);
            foreach (var (field, item) in new[] { ("rectangles", "ClassifiedRectanglePrimitive"), ("labels", "ClassifiedRectanglePrimitiveLabel") })
                ((System.Collections.IList)primitive.GetType().GetField(field, flags).GetValue(primitive))
                    .Add(Activator.CreateInstance(primitive.GetType().GetNestedType(item, System.Reflection.BindingFlags.NonPublic), rectangle));
            var box = (RectangleF)primitive.GetType().GetMethod("ComputeBoundingBox", flags).Invoke(primitive, null);
            var t = new PreviewTransform();
            t.SetScale(2);
            t.Move(5, 7);
            Assert.Equal(t.Transform(box.Location), primitive.GetIndexLocation(t, RectangleF.Empty));
        }

        // Copying a length too large to show copies nothing, as the view shows "Too large
        // coordinates" for it, instead of failing the copy.
        [Fact]
        public void TooLargeLengthIsNotCopied()
        {
            var flags = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
            using (var view = new ImageView())
            using (var sender = new Control { Parent = view })
            {
                var tool = new WelreVio.Data.ImageViewTools.PreviewLengthMeasurement();
                var state = typeof(WelreVio.Data.ImageViewTools.PreviewMeasurementBase).GetMethod("GetViewState", flags).Invoke(tool, new object[] { view });
                ((PointF[])state.GetType().GetProperty("Points").GetValue(state))[1] = new PointF(1e29f, 0);
                var data = new DataObject();
                tool.GetType().GetMethod("Length_Copied", flags).Invoke(tool, new object[] { sender, new ToolCopyEventArgs(data) });
                Assert.Empty(data.GetFormats());
            }
        }

        // Markers of labelled ports with no pinned colour take the palette in turn, as their
        // legend entries do, so each marker is painted in its legend colour.
        [Fact]
        public void LabelledMarkersTakeTheirLegendColours()
        {
            var flags = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
            using (var view = new ProfileView { Size = new Size(300, 200) })
            using (var bitmap = new Bitmap(300, 200))
            {
                var ports = new[] { 1f, 2f, 3f, 4f }.Select(value => InstancedPort.MakeNonInstanced(new LabeledPort(value))).ToList();
                ports.ForEach(view.AddPort);
                view.DrawToBitmap(bitmap, view.ClientRectangle);
                var painted = Enumerable.Range(0, bitmap.Width).Select(x => bitmap.GetPixel(x, bitmap.Height / 2).ToArgb()).ToList();
                var details = typeof(Chart).GetField("portDetails", flags).GetValue(view);
                // The first marker lies on the left axis.
                foreach (var port in ports.Skip(1))
                {
                    var row = details.GetType().GetMethod("FindRow", flags).Invoke(details, new object[] { port });
                    var legend = row.GetType().GetField("legendItem", flags).GetValue(row);
                    Assert.Contains(((Color)legend.GetType().GetProperty("Color").GetValue(legend)).ToArgb(), painted);
                }
            }
        }

        class LabeledPort : TypedPort, ILabelablePort
        {
            readonly float value;
            public LabeledPort(float value) : base("Real") { this.value = value; }
            public string DataSourceLabel { get; set; } = "label";
            public bool HasLabel => true;
            public override ZENLEVIO.Common.PortStreamRef LockDataStream(int instanceId, int timeout) => ZENLEVIO.Common.PortStreamRef.FromGarmetraData(new Garmetra.Float(value));
        }

        // A disposed chart no longer follows the colour synchronization setting.
        [Fact]
        public void DisposedChartStopsFollowingTheColourSetting()
        {
            var settings = DRAMEVANSettings.Instance.Options.PreviewsSettings;
            var view = new ProfileView();
            view.Dispose();
            var synchronized = view.ColorSource.SynchronizedMode;
            settings.SynchronizeWithEditorColors = !settings.SynchronizeWithEditorColors;
            try { Assert.Equal(synchronized, view.ColorSource.SynchronizedMode); }
            finally { settings.SynchronizeWithEditorColors = !settings.SynchronizeWithEditorColors; }
        }
    }
}
