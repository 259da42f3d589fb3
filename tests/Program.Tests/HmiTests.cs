using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Garmetra;
using HMI;
using HMI.Data;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// The HMI's converters, users and keyboard rules are internal classes of the studio; they
    /// are reached by name here, the way the HMI factory and loaders create them.
    /// </summary>
    static class Hmi
    {
        static readonly Assembly Studio = typeof(IGarmetraConverter).Assembly;

        public static object New(string typeName, params object[] args)
        {
            try
            {
                return Activator.CreateInstance(Studio.GetType(typeName, true),
                    BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, args, null);
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }

        public static object Call(object target, string name, params object[] args)
        {
            var flags = BindingFlags.Public | BindingFlags.NonPublic | (target is System.Type ? BindingFlags.Static : BindingFlags.Instance);
            var type = target as System.Type ?? target.GetType();
            try
            {
                return type.GetMethod(name, flags).Invoke(target is System.Type ? null : target, args);
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }

        public static object Get(object target, string name)
        {
            return target.GetType().GetProperty(name).GetValue(target);
        }

        public static System.Type Type(string typeName)
        {
            return Studio.GetType(typeName, true);
        }

        public static IGarmetraConverter Converter(string name, params object[] args)
        {
            return (IGarmetraConverter)New("HMI.Data.Converters." + name, args);
        }
    }

    public class HmiConverterTests
    {
        static Garmetra.Data Data(string kind, string text)
        {
            switch (kind)
            {
                case "Integer": return new Int(int.Parse(text));
                case "Real": return new Float(float.Parse(text, System.Globalization.CultureInfo.InvariantCulture));
                case "Double": return new Garmetra.Double(double.Parse(text, System.Globalization.CultureInfo.InvariantCulture));
                default: return new Garmetra.String(text);
            }
        }

        [Theory]
        [InlineData("Integer", "5", 5)]
        [InlineData("Real", "2.7", 2)]
        [InlineData("Double", "-3.9", -3)]
        [InlineData("String", "12", 12)]
        public void ProgramValuesBecomeIntegerPropertyValues(string kind, string text, int expected)
        {
            var converter = Hmi.Converter("IntGarmetraConverter");
            object value = null;
            Assert.True(converter.ConvertFromGarmetra(Data(kind, text), ref value));
            Assert.Equal(expected, value);
        }

        [Fact]
        public void IntegerPropertyValueIsWrittenOnlyWhenChangedAndBadTextIsRefused()
        {
            var converter = Hmi.Converter("IntGarmetraConverter");
            object value = 7;
            Assert.False(converter.ConvertFromGarmetra(new Int(7), ref value));
            Assert.Throws<FormatException>(() => converter.ConvertFromGarmetra(new Garmetra.String("x"), ref value));
            Assert.Throws<BadGarmetraConversionException>(() => converter.ConvertFromGarmetra(new Bool(true), ref value));

            Garmetra.Data text = new Garmetra.String("");
            converter.ConvertToGarmetra(42, ref text);
            Assert.Equal("42", text.asString().Value);
        }

        [Theory]
        [InlineData("IntGarmetraConverter", "Integer", true, false)]
        [InlineData("IntGarmetraConverter", "Real", true, true)]
        [InlineData("IntGarmetraConverter", "Bool", false, false)]
        [InlineData("StringGarmetraConverter", "String?", true, false)]
        [InlineData("StringGarmetraConverter", "Integer", true, true)]
        [InlineData("StringGarmetraConverter", "Bool", false, false)]
        public void PortTypesConvertDirectlyConditionallyOrNotAtAll(string converterName, string portType, bool converts, bool conditional)
        {
            var mode = Hmi.Converter(converterName).CheckConversionFrom(Garmetra.Type.Env.GetType(portType));
            Assert.Equal(converts, mode != GarmetraConversionMode.None);
            Assert.Equal(conditional, (mode & GarmetraConversionMode.Conditional) != 0);
        }

        [Fact]
        public void ListPropertyFollowsProgramArrayAndScalar()
        {
            var converter = Hmi.Converter("IntegerCollectionConverter", typeof(List<int>));
            var property = new List<int> { 9, 8, 7, 6 };
            object target = property;

            var array = new Garmetra.List("Integer");
            array.Add(new Int(9));
            array.Add(new Int(5));
            Assert.True(converter.ConvertFromGarmetra(array, ref target));
            Assert.Equal(new[] { 9, 5 }, property);
            Assert.False(converter.ConvertFromGarmetra(array, ref target));

            Assert.True(converter.ConvertFromGarmetra(new Int(4), ref target));
            Assert.Equal(new[] { 4 }, property);

            var back = converter.ConvertToDefaultGarmetra(new List<int> { 1, 2, 3 }).asList();
            Assert.Equal(3, back.Count);
            Assert.Equal(3, back[2].asInt().Value);
        }

        [Fact]
        public void ColourIsWrittenIntoAPixelWithoutFourthChannel()
        {
            var type = new StructType();
            foreach (var field in new[] { "X", "Y", "Z" })
                type.AddField(field, new FloatType());
            Garmetra.Data pixel = new TypeDef("Pixel", type).NewData();
            Hmi.Converter("ColorGarmetraConverter").ConvertToGarmetra(System.Drawing.Color.FromArgb(10, 20, 30), ref pixel);
            Assert.Equal(20f, pixel.asStruct()["Y"].asFloat().Value);
        }

        // Text shows numbers with a dot whatever the locale, and reads them back the same way.
        [Fact]
        public void TextWrittenBackReadsTheNumberItShowsOnAGermanMachine()
        {
            var converter = Hmi.Converter("StringGarmetraConverter");
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                object text = null;
                Assert.True(converter.ConvertFromGarmetra(new Garmetra.Double(1.5), ref text));
                Assert.Equal("1.5", text);
                Garmetra.Data real = new Float(0f);
                Garmetra.Data number = new Garmetra.Double(0);
                converter.ConvertToGarmetra(text, ref real);
                converter.ConvertToGarmetra(text, ref number);
                Assert.Equal(1.5f, real.asFloat().Value);
                Assert.Equal(1.5, number.asDouble().Value);
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
            }
        }
    }

    public class HmiNullableConverterTests
    {
        [Fact]
        public void NullablePropertyTakesNilAndUnderlyingValues()
        {
            var converter = Hmi.Converter("NullableGarmetraConverter", Hmi.Converter("IntGarmetraConverter"));
            Assert.Equal(typeof(int?), converter.GetConverterType());

            object value = 3;
            Assert.True(converter.ConvertFromGarmetra(new Int(5), ref value));
            Assert.Equal(5, value);
            var nil = Garmetra.Type.Env.GetType("Integer?").NewData();
            Assert.True(converter.ConvertFromGarmetra(nil, ref value));
            Assert.Null(value);
            Assert.False(converter.ConvertFromGarmetra(nil, ref value));
        }
    }

    public class HmiStateTests
    {
        [Fact]
        public void StatePortsAreSavedAndLoadedPerContainer()
        {
            using (var root = new Panel())
            using (var page = new Panel())
            {
                var text = new HMI.Controls.TextBox { Text = "first" };
                var onOff = new HMI.Controls.OnOffButton { Value = true };
                page.Controls.Add(text);
                root.Controls.Add(page);
                root.Controls.Add(onOff);
                var manager = new HMIStateManager(null, root);
                manager.AddComponent("text", text);
                manager.AddComponent("onOff", onOff);
                Assert.Throws<InvalidOperationException>(() => manager.AddComponent("text", onOff));

                string loaded = null;
                manager.StateLoaded += (file, container) => loaded = file;
                var all = Path.GetTempFileName();
                var pageOnly = Path.GetTempFileName();
                try
                {
                    manager.SaveState(all, root);
                    text.Text = "second";
                    manager.SaveState(pageOnly, page);
                    text.Text = "third";
                    onOff.Value = false;

                    manager.LoadState(pageOnly, page);
                    Assert.Equal("second", text.Text);
                    Assert.False(onOff.Value);

                    manager.LoadState(all, root);
                    Assert.Equal("first", text.Text);
                    Assert.True(onOff.Value);
                    Assert.Equal(all, loaded);
                }
                finally
                {
                    File.Delete(all);
                    File.Delete(pageOnly);
                }
            }
        }
    }

    public class HmiFormLoadTests
    {
        [Fact]
        public void SavedFormLoadsBackWithItsSettingsAndEveryControl()
        {
            using (var components = new System.ComponentModel.Container())
            using (var form = new Panel())
            using (var runtime = new RuntimePanel())
            {
                var tab = new HMI.Controls.TabControl { Name = "tab1", HeaderVisible = false };
                components.Add(tab, "tab1");
                form.Controls.Add(tab);
                var document = new System.Xml.XmlDocument();
                var controls = document.AppendChild(document.CreateElement("HMI")).AppendChild(document.CreateElement("Controls"));
                new HMI.Design.HMISerialization(components, null).SerializeChildControls(form, (System.Xml.XmlElement)controls);
                // One property of the label names an extender provider the form does not have.
                controls.InnerXml += "<Label Name=\"label1\"><Text>ready</Text><ToolTip Provider=\"toolTip1\">hint</ToolTip></Label>";

                Loader.LoadHMI(document, runtime, new HMIRuntimeDeserialization(runtime, new HMIServiceContainer(), null), out _);
                Assert.False(((HMI.Controls.TabControl)runtime.Controls["tab1"]).HeaderVisible);
                Assert.Equal("ready", runtime.Controls["label1"]?.Text);
            }
        }
    }

    public class HmiUserTests
    {
        [Fact]
        public void PasswordIsCheckedAgainstItsHashOnly()
        {
            var user = Hmi.New("HMI.Security.User", "  operator ", "secret", 10);
            Assert.Equal("operator", Hmi.Get(user, "Name"));
            Assert.True((bool)Hmi.Call(user, "VerifyPassword", "secret"));
            Assert.False((bool)Hmi.Call(user, "VerifyPassword", "Secret"));
            Assert.False((bool)Hmi.Call(user, "VerifyPassword", " "));

            Hmi.Call(user, "SetPassword", "other");
            Assert.False((bool)Hmi.Call(user, "VerifyPassword", "secret"));
            Assert.True((bool)Hmi.Call(user, "VerifyPassword", "other"));
        }

        [Theory]
        [InlineData("name", "", 1, typeof(ArgumentException))]
        [InlineData(" ", "pass", 1, typeof(ArgumentException))]
        [InlineData("name", "pass", -1, typeof(ArgumentOutOfRangeException))]
        [InlineData("name", "pass", 256, typeof(ArgumentOutOfRangeException))]
        public void UserNeedsNamePasswordAndAccessLevelInRange(string name, string password, int level, System.Type error)
        {
            Assert.Throws(error, () => Hmi.New("HMI.Security.User", name, password, level));
        }

        [Fact]
        public void UsersSurviveSavingAndNamesAreUniqueIgnoringCase()
        {
            var users = Hmi.New("HMI.Security.UsersContainer");
            Hmi.Call(users, "AddUser", Hmi.New("HMI.Security.User", "Admin", "a1", 255));
            Hmi.Call(users, "AddUser", Hmi.New("HMI.Security.User", "Operator", "o1", 5));
            Assert.Throws<InvalidOperationException>(() => Hmi.Call(users, "AddUser", Hmi.New("HMI.Security.User", "ADMIN", "x", 1)));

            var file = Path.GetTempFileName();
            try
            {
                Hmi.Call(users, "SaveToFile", file);
                var loaded = Hmi.Call(Hmi.Type("HMI.Security.UsersContainer"), "LoadFromFile", file);
                var op = Hmi.Call(loaded, "FindUser", "operator");
                Assert.Equal(5, Hmi.Get(op, "AccessLevel"));
                Assert.True((bool)Hmi.Call(op, "VerifyPassword", "o1"));
                Assert.False((bool)Hmi.Call(op, "VerifyPassword", "a1"));

                var bytes = File.ReadAllBytes(file);
                Array.Resize(ref bytes, bytes.Length / 2);
                File.WriteAllBytes(file, bytes);
                Assert.ThrowsAny<IOException>(() => Hmi.Call(Hmi.Type("HMI.Security.UsersContainer"), "LoadFromFile", file));
            }
            finally
            {
                File.Delete(file);
            }
        }
    }

    public class HmiVirtualKeyboardTests
    {
        [Theory]
        [InlineData(typeof(System.Windows.Forms.TextBox), ComboBoxStyle.DropDown, VirtualKeyboardControlVisibility.Show)]
        [InlineData(typeof(System.Windows.Forms.ComboBox), ComboBoxStyle.DropDown, VirtualKeyboardControlVisibility.Show)]
        [InlineData(typeof(System.Windows.Forms.ComboBox), ComboBoxStyle.DropDownList, VirtualKeyboardControlVisibility.DoNotShow)]
        [InlineData(typeof(NumericUpDown), ComboBoxStyle.DropDown, VirtualKeyboardControlVisibility.ShowForNumPadOnly)]
        [InlineData(typeof(DomainUpDown), ComboBoxStyle.DropDown, VirtualKeyboardControlVisibility.Show)]
        [InlineData(typeof(HMI.Controls.FilePicker), ComboBoxStyle.DropDown, VirtualKeyboardControlVisibility.DoNotShow)]
        [InlineData(typeof(Panel), ComboBoxStyle.DropDown, VirtualKeyboardControlVisibility.Automatic)]
        public void KeyboardOpensForEditFieldsUnlessTheControlSaysOtherwise(System.Type controlType, ComboBoxStyle style, VirtualKeyboardControlVisibility expected)
        {
            var manager = FormatterServices.GetUninitializedObject(Hmi.Type("HMI.VirtualKeyboard.VirtualKeyboardManager"));
            using (var control = (Control)Activator.CreateInstance(controlType))
            {
                if (control is System.Windows.Forms.ComboBox combo)
                    combo.DropDownStyle = style;
                Assert.Equal(expected, Hmi.Call(manager, "GetControlVisibilityType", control));
            }
        }
    }

    public class HmiDesignerTests
    {
        [Theory]
        [InlineData("button1", true)]
        [InlineData("_x2", true)]
        [InlineData("2button", false)]
        [InlineData("my button", false)]
        [InlineData(" ", false)]
        public void ControlNamesAreIdentifiers(string name, bool valid)
        {
            var naming = (System.ComponentModel.Design.Serialization.INameCreationService)Hmi.New("HMI.Design.ControlNaming");
            Assert.Equal(valid, naming.IsValidName(name));
            if (valid)
                naming.ValidateName(name);
            else
                Assert.Throws<ArgumentException>(() => naming.ValidateName(name));
        }

        class PortSamples
        {
            [GarmetraType("Integer", IsNillable = true)] public int NillableInt { get; set; }
            [GarmetraType("Integer", IsNillable = true)] public int? NillableNullableInt { get; set; }
            [GarmetraType("String", IsNillable = true)] public string NillableString { get; set; }
            [GarmetraType("String")] public string PlainString { get; set; }
            public int? NullableInt { get; set; }
            public string String { get; set; }
            public List<List<int>> Matrix { get; set; }
            public int[] Array { get; set; }
            public System.Collections.ArrayList Untyped { get; set; }
            public int[,] Grid { get; set; }
        }

        [Theory]
        [InlineData("NillableInt", false, 0)]
        [InlineData("NillableNullableInt", true, 0)]
        [InlineData("NillableString", true, 0)]
        [InlineData("PlainString", false, 0)]
        [InlineData("NullableInt", true, 0)]
        [InlineData("String", false, 0)]
        [InlineData("Matrix", false, 2)]
        [InlineData("Untyped", false, 1)]
        [InlineData("Grid", false, 2)]
        public void PortNillabilityAndArrayRankFollowThePropertyType(string property, bool nillable, int rank)
        {
            var descriptor = System.ComponentModel.TypeDescriptor.GetProperties(typeof(PortSamples))[property];
            var info = Hmi.Type("HMI.Design.Data.PortTypeInfo");
            Assert.Equal(nillable, Hmi.Call(info, "IsPortNillable", descriptor));
            Assert.Equal(rank, Hmi.Call(info, "GetPortArrayRank", descriptor));
        }

        [Theory]
        [InlineData("out2", "out10", -1)]
        [InlineData("out01", "out1", 0)]
        [InlineData("outa", "outA", 0)]
        [InlineData("out", "out0", -1)]
        [InlineData("b", "A", 1)]
        [InlineData(null, "", 0)]
        public void PortNamesSortByTextAndNumberValue(string x, string y, int expected)
        {
            var comparison = Hmi.Type("HMI.Design.Data.PortDisplayNameComparison");
            Assert.Equal(expected, Math.Sign((int)Hmi.Call(comparison, "CompareNames", x, y)));
            Assert.Equal(-expected, Math.Sign((int)Hmi.Call(comparison, "CompareNames", y, x)));
        }

        [Fact]
        public void NewControlGetsFirstFreeNumberedName()
        {
            var naming = (System.ComponentModel.Design.Serialization.INameCreationService)Hmi.New("HMI.Design.ControlNaming");
            using (var container = new System.ComponentModel.Container())
            {
                container.Add(new System.ComponentModel.Component(), "impulseButton1");
                container.Add(new System.ComponentModel.Component(), "impulseButton3");
                Assert.Equal("impulseButton2", naming.CreateName(container, typeof(HMI.Controls.ImpulseButton)));
            }
        }
    }

    public class HmiCatalogTests
    {
        [Fact]
        public void TypingInTheCatalogSearchBoxListsMatchesAndCancelRestoresTheCategories()
        {
            using (var container = new HMI.Design.ControlsCatalogContainer())
            {
                var catalog = container.ControlsCatalog;
                catalog.AddToolboxItem(new System.Drawing.Design.ToolboxItem(typeof(Button)) { DisplayName = "Button" }, "Inputs");
                catalog.AddToolboxItem(new System.Drawing.Design.ToolboxItem(typeof(Label)) { DisplayName = "Label" }, "Indicators");
                var searchBox = (ZENLEVIO.Controls.SearchBox)container.Controls[1];
                int categories = catalog.Items.Count;

                searchBox.SearchText = "butt";
                Assert.True(searchBox.IsSearchActive);
                Assert.Single(catalog.Items);

                searchBox.CancelSearch();
                Assert.False(searchBox.IsSearchActive);
                Assert.Equal(categories, catalog.Items.Count);
            }
        }
    }

    public class HmiViewBoxTests
    {
        // A vision-library value as the program hands it to an HMI port: a struct of reals.
        static Garmetra.Data Shape(string typeName, params float[] values)
        {
            var type = new StructType();
            for (int i = 0; i < values.Length; i++)
                type.AddField("F" + i, new FloatType());
            var shape = new TypeDef(typeName, type).NewData().asStruct();
            for (int i = 0; i < values.Length; i++)
                shape.SetField(i, new Float(values[i]));
            return shape;
        }

        [Fact]
        public void View2DBoxPrimitiveHoldsTheShapeItIsGivenUntilNil()
        {
            using (var box = new HMI.Controls.View2DBox())
            {
                object primitive = box.Primitive1;
                var converter = (IGarmetraConverter)Hmi.New("HMI.Data.View2DPrimitiveConverter");
                converter.ConvertFromGarmetra(Shape("Point2D", 3.5f, 4f), ref primitive);
                Assert.Equal(new object[] { VideoBoxBase.Native.PrimitiveType2D.Point, 3.5, 4.0 }, box.Primitive1.Shape);
                converter.ConvertFromGarmetra(null, ref primitive);
                Assert.Null(box.Primitive1.Shape);
            }
        }

        [Fact]
        public void View3DBoxItemHoldsThePointItIsGiven()
        {
            using (var box = new HMI.Controls.View3DBox())
            {
                object item = box.Data1;
                ((IGarmetraConverter)Hmi.New("HMI.Data.View3DDataConverter")).ConvertFromGarmetra(Shape("Point3D", 1f, 2f, 3f), ref item);
                Assert.Equal(new object[] { 1.0, 2.0, 3.0 }, box.Data1.Shape);
                Assert.Equal(View3D.Primitive3DType.PointProbeStreamSingle, box.Data1.PrimitiveType);

                var type = new StructType();
                type.AddField("Points", new BlobType());
                type.AddField("Closed", new BoolType());
                var path = new TypeDef("Path", type).NewData().asStruct();
                path["Points"].asBlob().Data = new byte[0];
                ((IGarmetraConverter)Hmi.New("HMI.Data.View3DDataConverter")).ConvertFromGarmetra(path, ref item);
                Assert.Equal(View3D.Primitive3DType.PathSingle, box.Data1.PrimitiveType);
                Assert.Empty((byte[])box.Data1.Shape[0]);
            }
        }
    }

    public class HmiControlsLoaderTests
    {
        [Fact]
        public void ShapeDesignersOfTheStudioAssemblyAreRegisteredAsHmiControls()
        {
            UserControlsLoader.AddPredefinedLibrary(typeof(HMI.ShapeDesigners.HmiControlsProvider).Assembly.Location);
            UserControlsLoader.Load();
            Assert.Equal(typeof(WelreVio.Imaging.ShapeEditors.Circle2DEditor), ControlsManager.GetControl("Circle2DEditor"));
        }
    }
}
