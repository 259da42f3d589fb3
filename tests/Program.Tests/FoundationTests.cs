using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Xml;
using Garmetra;
using TallaRo;
using Xunit;
using ZENLEVIO.Common;
using ZENLEVIO.Common.Languages;
using ZENLEVIO.Common.Source;
using GString = Garmetra.String;
using Type = Garmetra.Type;

namespace Program.Tests
{
    public class GarmetraTests
    {
        [Theory]
        [InlineData("Integer<0, 10, 2>", "int<0, 10, 2>")]
        [InlineData("Real<-inf, 1.5>", "float<-Infinity, 1.5>")]
        [InlineData("Long<-5,inf>", "long<-5, +Infinity>")]
        [InlineData("IntegerArray?", "conditional<list<int>>")]
        [InlineData("String*", "optional<string>")]
        public void TypeNamesResolveToTheirTextForms(string typeName, string text)
        {
            Assert.Equal(text, Type.Env.GetType(typeName).ToString());
        }

        [Fact]
        public void ValuesHaveTheirTextForms()
        {
            var list = new List("Integer");
            foreach (var i in new[] { 1, 2, 3 })
                list.Add(new Int(i));
            Assert.Equal("{1;2;3}", list.ToString());
            Assert.Equal("1.500", new Float(1.5f).ToString());
            Assert.Equal("True", new Bool(true).ToString());
            Assert.Equal("Auto", Type.Env.NewData("Integer*").ToString());
            Assert.Equal("Nil", Type.Env.NewData("Integer?").ToString());
        }

        [Fact]
        public void StructSurvivesRValueAndBinaryRoundTrips()
        {
            var files = Type.Env.NewData("FileList").asStruct();
            files["Files"].asList().Add(new GString("a.avcode"));
            files["Files"].asList().Add(new GString("b.avlib"));

            var rValue = Type.WriteDataToRValue(files);
            Assert.Equal("FileList", rValue["Type"].asString().Value);
            Assert.True(files.Equals(Type.CreateDataFromRValue("FileList", rValue)));
            Assert.Throws<ApplicationException>(() => Type.CreateDataFromRValue("StructField", rValue));

            var writer = new Writer();
            files.Type.WriteDataToBinary(writer, files);
            byte[] bytes = writer.ExportData();
            Data read;
            unsafe
            {
                fixed (byte* p = bytes)
                    read = Type.Env.GetType("FileList").ReadDataFromBinary(new Reader(p, bytes.Length));
            }
            Assert.True(files.Equals(read));
        }

        [Fact]
        public void TypeDescriptionRoundTripKeepsFieldsAndRanges()
        {
            var type = new StructType();
            type.AddField("Count", Type.Env.GetType("Integer<0, 10>"), "how many", new Int(3));
            type.AddField("Names", Type.Env.GetType("StringArray"));
            type.AddField("Scale", Type.Env.GetType("Double*"));

            var read = Type.ReadTypeFromData(Type.WriteTypeToData(type)).asStructType();

            Assert.Equal(3, read.FieldCount);
            Assert.Equal("int<0, 10>", read.GetFieldType(0).ToString());
            Assert.Equal("how many", read.GetFieldTip(0));
            Assert.Equal(3, Type.CreateDataFromRValue(read.GetFieldType(0), read.GetFieldDefault(0)).asInt().Value);
            Assert.Equal("list<string>", read.GetFieldType(1).GetRootType().ToString());
            Assert.Equal(TypeKind.OPTIONAL, read.GetFieldType(2).GetRootType().Kind);
        }

        // A union's members are written by the names they were given, defined yet or not.
        [Fact]
        public void UnionTypeDescriptionKeepsMemberNames()
        {
            var union = new UnionType();
            union.AddType("Integer<0, 10>");
            union.AddType("NotDefinedYet");

            var read = Type.ReadTypeFromData(Type.WriteTypeToData(union)).asUnionType();

            Assert.Equal("Integer<0, 10>", read.GetType(0).RefName);
            Assert.Equal("NotDefinedYet", read.GetType(1).RefName);
        }

        [Fact]
        public void EnumIdentifiersResolveOrFail()
        {
            var colour = new EnumType();
            colour.AddItem("Red");
            colour.AddItem("Green");
            Struct literal(string ident)
            {
                var rValue = Type.Env.GetType("RValue").NewData().asStruct();
                rValue["Literal"].asUnion().Set("Identifier", new GString(ident));
                return rValue;
            }

            Assert.Equal("Green", Type.CreateDataFromRValue(colour, literal("Green")).asEnum().SelectedIdent);
            Assert.Equal(TypeKind.NULL, Type.CreateDataFromRValue(colour, literal("Default")).TypeKind);
            var ex = Assert.Throws<UnrecognizedIdentifierException>(() => Type.CreateDataFromRValue(colour, literal("Blue")));
            Assert.Equal("Blue", ex.Identifier);

            // An item chosen by name is selected, also where item values are not positions.
            var level = new EnumType();
            level.AddItem("Low", 10);
            level.AddItem("High", 20);
            Assert.Equal("High", new Garmetra.Enum(level, "High").SelectedIdent);
        }

        // A value taken from a wider or copied value keeps its own range and type.
        [Fact]
        public void AssignedAndCopiedValuesKeepTheirRangesAndTypes()
        {
            var count = new Int(7);
            Assert.False(count.TryAssignFrom(new Long(4294967301L)));
            Assert.Equal(7, count.Value);
            Assert.True(count.TryAssignFrom(new Long(-5)));
            Assert.Equal(-5, count.Value);

            var point = new Struct();
            point.AddField("X", new Int(1));
            var copy = point.CloneDepth().asStruct();
            copy.AddField("Y", new Int(2));
            Assert.Equal("{1;2}", copy.ToString());
            Assert.Equal("{1}", point.ToString());
        }
    }

    public class LoggerTests
    {
        [Fact]
        public void LoggedMessagesReachTheLogOnUpdateAndTheFile()
        {
            var dir = Path.Combine(Path.GetTempPath(), "foundation-log-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            var added = new List<LogItem>();
            EventHandler<LogItemEventArgs> handler = (s, e) => { if (e.LogItem.Message.StartsWith("foundation: ")) added.Add(e.LogItem); };
            Log.Instance.Update();
            Log.Instance.ItemAdded += handler;
            // The console links each new item without an object through its delegate while it is open.
            var linked = new List<string>();
            var console = new ZENLEVIO.Controls.Console { GetLogObjectDelegate = i => { if (i.Message.StartsWith("foundation: ")) linked.Add(i.Message); return null; } };
            try
            {
                Log.Instance.SetDirectory(dir);
                Log.Instance.SetWritingToFile(true);
                Log.Instance.SetLevel(LogLevel.Info);
                var start = DateTime.Now.AddSeconds(-1);

                Log.Instance.WriteMessage(LogLevel.Debug, "foundation: below the level");
                Log.Warning("foundation: disk {0} is slow", "C");
                Log.Instance.WriteMessage(LogLevel.Error, "foundation: camera lost", new ConsoleSelectionObject("camera"));
                Assert.Empty(added);
                Assert.True(Log.HasThreadLoggedWarnings());

                Log.Instance.Update();

                Assert.False(Log.HasThreadLoggedWarnings());
                Assert.Equal(new[] { "foundation: disk C is slow", "foundation: camera lost" }, added.Select(i => i.Message));
                Assert.Equal(LogLevel.Warning, added[0].Level);
                Assert.Equal("camera", added[1].LogObject.SelectionObject);
                Assert.Equal("foundation: camera lost", Log.Instance.GetLastError(start, added[1].ThreadId));
                var text = File.ReadAllText(Directory.GetFiles(dir).Single());
                Assert.Contains("[WARNING]", text);
                Assert.Contains("camera lost", text);
                Assert.DoesNotContain("foundation: below the level", text);

                Assert.Equal(new[] { "foundation: disk C is slow" }, linked);
                console.Dispose();
                Log.Warning("foundation: console closed");
                Log.Instance.Update();
                Assert.Single(linked);
            }
            finally
            {
                Log.Instance.ItemAdded -= handler;
                Log.Instance.SetWritingToFile(false);
                Directory.Delete(dir, true);
            }
        }
    }

    public class TranslatorTests
    {
        [Fact]
        public void LoadedLanguageTranslatesWithContextAndFallsBack()
        {
            Stream language(string name, params LangItem[] items)
            {
                var stream = new MemoryStream();
                new BinaryFormatter().Serialize(stream, new Lang { LanguageName = name, TranslationItems = items.ToList() });
                stream.Position = 0;
                return stream;
            }
            Assert.True(Translator.LoadLanguageFromStream(language("de",
                new LangItem { Source = "Foundation {0} open", Translation = "Foundation {0} offen" },
                new LangItem { Source = "Foundation open", Addon = "menu", Translation = "Foundation Öffnen" }), "foundation-de"));
            Translator.LoadLanguageFromStream(language("en"), "foundation-en");
            Assert.False(Translator.LoadLanguageFromStream(language("de"), "foundation-de"));
            try
            {
                Translator.SetLanguageBySymbol("de");
                Assert.Equal("Foundation 2 offen", Translator.Tr("Foundation {0} open", 2));
                Assert.Equal("Foundation Öffnen", Translator.TrContext("Foundation open", "menu"));
                Assert.Equal("Foundation open", Translator.Tr("Foundation open"));
                Assert.Equal("Foundation {0} open", Translator.InvTr("Foundation {0} offen"));
            }
            finally
            {
                Translator.SetLanguageBySymbol("en");
            }
            Assert.Equal("Foundation {0} open", Translator.Tr("Foundation {0} open"));
        }

        [Fact]
        public void LanguageFormatOfAnUnloadedSymbolIsEmpty()
        {
            Assert.Equal(string.Empty, Translator.GetLanguageFormat("fi"));
        }
    }

    public class FiltersLibraryLoaderTests
    {
        [Theory]
        [InlineData("")]
        [InlineData("relative/cache")]
        public void CacheDirectoryMustBeRooted(string path)
        {
            Assert.Throws<ArgumentException>(() => FiltersLibraryLoader.SetLoadedLibraryCacheDirectory(path));
        }

        [Fact]
        public void UnloadedLibrariesAreOnlyBookkept()
        {
            Assert.Equal("Filters.dll", FiltersLibraryLoader.GetLibraryDisplayName("Filters.dll"));
            Assert.True(FiltersLibraryLoader.IsLibraryAllowedToBeLoaded("Filters.DLL"));
            Assert.False(FiltersLibraryLoader.LoadLibrariesFromDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString()), true, false));
            var missing = new UserFiltersLibraryDescription("x86/Missing.dll", "x64/Missing.dll", null);
            Assert.Throws<FileNotFoundException>(() => FiltersLibraryLoader.LoadLocalUserFilterLibraries(
                Path.GetTempPath(), false, new List<UserFiltersLibraryDescription> { missing }, out var results));
        }
    }

    public class ProjectFilesTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "foundation-" + Guid.NewGuid().ToString("N"));

        public ProjectFilesTests() => Directory.CreateDirectory(dir);

        public void Dispose() => Directory.Delete(dir, true);

        private string WriteProject(string attributes, string files)
        {
            var path = Path.Combine(dir, "p.avproj");
            File.WriteAllText(path, "<TallaRoProject Version=\"5.3\" " + attributes + "><Files>" + files + "</Files></TallaRoProject>");
            return path;
        }

        [Fact]
        public void ProjectPathsAreExtracted()
        {
            File.WriteAllText(Path.Combine(dir, "main.avcode"), "");
            File.WriteAllText(Path.Combine(dir, "view.avhmi"), "<Hmi/>");
            var project = WriteProject("StartUpProgramName=\"Main\"",
                "<Program Path=\" main.avcode \"/><Lib Path=\"lib.avlib\"/><Lib Path=\" \"/>" +
                "<UserFilters Path32=\"x86/uf.dll\" Path64=\"x64/uf.dll\" Solution=\"uf.sln\" VisualStudioVersion=\"16.0\"/>" +
                "<HMI Path=\"view.avhmi\"/>");
            string startUp = "Other";

            CommonUtils.ExtractProjectPaths(project, out var hmi, out var version, out var dlls, out var libraries, ref startUp);

            Assert.Equal("5.3", version);
            Assert.Equal("Main", startUp);
            Assert.Equal("Hmi", hmi.DocumentElement.Name);
            var files = libraries["Files"].asList();
            Assert.Equal(new[] { "lib.avlib", Path.Combine(dir, "main.avcode") }, Enumerable.Range(0, files.Count).Select(i => files[i].asString().Value));
            var dll = dlls.Single();
            Assert.Equal("x64/uf.dll", dll.Path64);
            Assert.Equal(new Version(16, 0), dll.VisualStudioVersion);
            var element = dll.ToXmlElement(new XmlDocument(), false);
            Assert.Equal("x86/uf.dll", element.GetAttribute("Path32"));
            Assert.False(element.HasAttribute("Solution"));
        }

        // Program and HMI entries may hold absolute paths; they are used as written.
        [Fact]
        public void RootedProgramAndHmiPathsAreUsedAsWritten()
        {
            var code = Path.Combine(dir, "main.avcode");
            var view = Path.Combine(dir, "view.avhmi");
            File.WriteAllText(code, "");
            File.WriteAllText(view, "<Hmi/>");
            string startUp = null;
            CommonUtils.ExtractProjectPaths(WriteProject("", "<Program Path=\"" + code + "\"/><HMI Path=\"" + view + "\"/>"), out var hmi, out _, out _, out var libraries, ref startUp);
            Assert.Equal("Hmi", hmi.DocumentElement.Name);
            Assert.Equal(code, libraries["Files"].asList()[0].asString().Value);
        }

        [Theory]
        [InlineData("Product=\"LITE\"", "<Program Path=\"main.avcode\"/>", typeof(InvalidEditionException))]
        [InlineData("", "<Program Path=\"missing.avcode\"/>", typeof(ApplicationException))]
        [InlineData("", "<Program Path=\"/abs/main.avcode\"/>", typeof(ApplicationException))]
        public void RefusedProjectsThrow(string attributes, string files, System.Type exception)
        {
            File.WriteAllText(Path.Combine(dir, "main.avcode"), "");
            string startUp = null;
            Assert.Throws(exception, () => CommonUtils.ExtractProjectPaths(WriteProject(attributes, files), out _, out _, out _, out _, ref startUp));
        }

        [Fact]
        public void ExecutableIsExtractedAndCheckedAgainstTheExecutorVersion()
        {
            string avexe(string version)
            {
                var payload = new MemoryStream();
                var writer = new BinaryWriter(payload);
                foreach (var part in new[] {
                    "<TallaRoProject Version=\"" + version + "\"><RuntimeExecutableSettings><ProjectId>42</ProjectId></RuntimeExecutableSettings>" +
                    "<Files><Lib Path=\"a.avlib\" ExcludeFromExecutable=\"True\"/><Lib Path=\"b.avlib\"/></Files></TallaRoProject>",
                    "PROGRAM", "<Hmi/>" })
                {
                    var bytes = Encoding.UTF8.GetBytes(part);
                    writer.Write(bytes.Length);
                    writer.Write(bytes);
                }
                var path = Path.Combine(dir, version + ".avexe");
                var file = new MemoryStream();
                file.Write(Encoding.ASCII.GetBytes("AVEXE"), 0, 5);
                file.Write(BitConverter.GetBytes(2), 0, 4);
                var encrypted = AVExeEncryptor.Encrypt(payload.ToArray());
                file.Write(encrypted, 0, encrypted.Length);
                File.WriteAllBytes(path, file.ToArray());
                return path;
            }
            string executorVersion = typeof(AVExeExtractor).Assembly.GetName().Version.ToString(3);
            string startUp = null;
            uint? projectId = null;

            AVExeExtractor.ExtractExeFile(avexe(executorVersion), out var program, out var hmi, out var dlls, out var excluded, out var version, ref startUp, ref projectId);

            Assert.Equal("PROGRAM", Encoding.UTF8.GetString(program));
            Assert.Equal("Hmi", hmi.DocumentElement.Name);
            Assert.Equal(new[] { "a.avlib" }, excluded);
            Assert.Equal(42u, projectId);
            Assert.Throws<InvalidVersionException>(() => AVExeExtractor.ExtractExeFile(avexe("0.0.1"), out _, out _, out _, out _, out _, ref startUp, ref projectId));
            File.WriteAllText(Path.Combine(dir, "plain.avexe"), "NOTANEXE");
            Assert.Throws<FormatException>(() => AVExeExtractor.ExtractExeFile(Path.Combine(dir, "plain.avexe"), out _, out _, out _, out _, out _, ref startUp, ref projectId));
        }

        [Fact]
        public void DirectoryListingTravelsThroughTheDeployProtocol()
        {
            Directory.CreateDirectory(Path.Combine(dir, "sub"));
            File.WriteAllBytes(Path.Combine(dir, "a.avcode"), new byte[3000]);
            File.WriteAllText(Path.Combine(dir, "b.txt"), "");

            var listing = LocalComputerDataProvider.ListItems(dir, new[] { "*.avcode" });
            var read = new Deserializer(Serializer.Serialize(new object[] { listing })).ReaDirectoryFileList();

            Assert.Equal(dir, read.Directory);
            Assert.Equal(new[] { "..", "sub", "a.avcode" }, read.Files.Select(f => f.FileName));
            Assert.Equal(new[] { FileType.Parent, FileType.Directory, FileType.File }, read.Files.Select(f => f.FileType).ToArray());
            Assert.Equal(3, read.Files[2].Size);
        }

        [Fact]
        public void UploadStaysInsideTheTargetDirectory()
        {
            var outside = new MyFileInfo { FileName = "../escaped.txt", FileType = FileType.File };
            Assert.NotEmpty(LocalComputerDataProvider.UploadSingleFile(dir, outside, new ArraySegment<byte>(new byte[1])));
            Assert.False(File.Exists(Path.Combine(dir, "..", "escaped.txt")));

            var inside = new MyFileInfo { FileName = "in.txt", FileType = FileType.File };
            Assert.Equal("", LocalComputerDataProvider.UploadSingleFile(dir, inside, new ArraySegment<byte>(new byte[] { 7, 8, 9 }, 1, 2)));
            Assert.Equal(new byte[] { 8, 9 }, File.ReadAllBytes(Path.Combine(dir, "in.txt")));
        }
    }

    public class LicensingTests
    {
        [Theory]
        [InlineData(false, null, false, 0)]
        [InlineData(true, 3u, false, 3)]
        [InlineData(true, 4u, true, 4)]
        [InlineData(true, null, true, null)]
        public void ParallelAddonFollowsTheThreadLimit(bool applied, uint? threadLimit, bool parallel, int? limit)
        {
            try
            {
                CLILicenser.ApplyLicense(applied ? new CLILicenser.LicenseDescription { threadLimit = threadLimit } : null);
                Assert.Equal(parallel, CLILicenser.IsParallelAddon);
                Assert.Equal(limit, CLILicenser.ThreadLimit);
            }
            finally
            {
                CLILicenser.ApplyLicense(null);
            }
        }

        [Fact]
        public void LicenceWithoutUseTypesIsNotRegistered()
        {
            try
            {
                CLILicenser.ApplyLicense(new CLILicenser.LicenseDescription());
                Assert.Equal("Not registered", CLILicenser.UsedLicenseString);
            }
            finally
            {
                CLILicenser.ApplyLicense(null);
            }
        }
    }
}
