/*
 * Loads a project description and the program it references, decides whether the program and its
 * data files match the current format, and writes an updated copy into an output directory.
 * GetAVSProject reads the version, edition and file list from the project XML. When a code file is
 * listed, the constructor then has a native library parse the code files into a Garmetra tree,
 * held in the program field, and collects the data files that the tree refers to. Update runs
 * three steps in order and stops at the first one that returns false. UpdateAVProj rewrites the
 * version attribute, UpdateGarmetra rewrites outdated port values in the tree in place, and
 * UpdateProgram binds each data file to the port holding it, stores its contents and ends by
 * calling SaveProgram. The state properties all walk the same port enumeration over that tree, and
 * UpdateStage advances once per step so progress reports can follow it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Xml;
using ZENLEVIO.Common;


namespace WelreVio.BackwardCompatibility
{
    internal class AVSProject : AVSItem
    {
        /// <summary>
        /// Captures the opening of the TallaRoProject element up to its Name attribute as "intro",
        /// followed by a dotted numeric Version. Name and Version must sit next to each other,
        /// separated by one space, and Name must be non-empty. For example, `&lt;TallaRoProject
        /// Name="Demo" Version="4.2.1"` matches and only the version digits get replaced. The
        /// pattern has no anchors, so Multiline has no effect on it.
        /// </summary>
        private static Regex avprojUpdateRegex = new Regex(@"(?<intro><TallaRoProject Name=""[^""]+"") Version=""([\d\.]+)""", RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.Compiled);

        /// <summary>
        /// Folder of the project file. It is the base for resolving code file paths, data file
        /// paths and the non-code files copied when saving.
        /// </summary>
        private string projectDirectory;

        /// <summary>
        /// Filled by ExtractProjectInfo, then extended with PLUGINCONFIG entries while data files
        /// are collected. The same relative path can therefore appear more than once, and
        /// SaveProgram groups entries by path before copying.
        /// </summary>
        private List<ProjectFile> projectFiles;

        /// <summary>
        /// Data files referenced by the program, with one entry per resolved path. The list is
        /// empty when no code file path is known.
        /// </summary>
        private List<AVData> dataFiles;

        /// <summary>
        /// Used only by FindTypeName, as a fallback when no macrofilter of the program declares the
        /// wanted input.
        /// </summary>
        private Repository.IRepository repository;


        /// <summary>
        /// Program tree produced by GetReferencedDataFiles. It stays null when no code file is
        /// listed, and then EnumerateGarmetraPorts yields nothing. UpdateGarmetra and UpdateProgram
        /// edit it in place, and SaveProgram serializes it.
        /// </summary>
        private Garmetra.Struct program;


        /// <summary>
        /// Every rewritten file lands here, and the originals next to ProjectFilePath are left as
        /// they are.
        /// </summary>
        internal string OutputDirectory
        {
            get;
            private set;
        }

        #region info

        /// <summary>
        /// Taken from the Version attribute of the project XML. Every format decision in this class
        /// compares against it.
        /// </summary>
        public Version Version
        {
            get;
            private set;
        }


        /// <summary>
        /// Value of the Product attribute, or an empty string when the attribute is absent.
        /// </summary>
        public string Edition
        {
            get;
            private set;
        }

        public string ProjectFilePath
        {
            get;
            private set;
        }

        /// <summary>
        /// Built from the entry captioned "Program", which ExtractProjectInfo requires to exist. It
        /// returns an empty string when that entry has an empty relative path, and the constructor
        /// then skips loading the program.
        /// </summary>
        public string CodeFilePath
        {
            get
            {
                var codeFile = projectFiles.FirstOrDefault(f => f.Caption == "Program");
                if (string.IsNullOrEmpty(codeFile.RelativePath))
                    return string.Empty;
                else return Path.Combine(projectDirectory, codeFile.RelativePath);
            }
        }

        public string Name
        {
            get;
            private set;
        }

        #endregion

        public List<AVData> DataFiles
        {
            get { return dataFiles; }
        }

        /// <summary>
        /// Only major and minor are compared against UpToDateVersion, so a project at 4.2.7 counts
        /// as current when UpToDateVersion is 4.2.0. A corrupted project is never reported as
        /// updated. After the version check, every data file and every port must also be current.
        /// </summary>
        public bool IsUpdated
        {
            get
            {
                if (IsCorrupted ||
                    new Version(Version.Major, Version.Minor) < new Version(UpToDateVersion.Major, UpToDateVersion.Minor))
                    return false;

                if (dataFiles.Count > 0 && ! dataFiles.All(df => df.IsUpToDate))
                    return false;

                return IsGarmetraUpToDate();
            }
        }

        /// <summary>
        /// Unlike IsUpdated, this compares the full Version, build included, so a project one build
        /// ahead of UpToDateVersion counts as newer.
        /// </summary>
        public bool IsFromFuture
        {
            get { return Version > UpToDateVersion; }
        }

        /// <summary>
        /// An update is needed when the project predates HeadersVersion, when an existing data file
        /// is not current, or when any port reports itself outdated. Missing data files are left
        /// out here, while IsCorrupted counts them.
        /// </summary>
        public bool RequiresUpdate
        {
            get
            {
                if (Version < HeadersVersion)
                    return true;

                if (dataFiles.Count > 0)
                    if (dataFiles.Any(df => (!df.IsUpToDate) && (df.HeaderState != AVDataHeaderState.FileMissing)))
                        return true;

                return !IsGarmetraUpToDate();
            } 
        }

        /// <summary>
        /// Unlike RequiresUpdate, this also counts missing data files, because their IsUpToDate is
        /// tested directly.
        /// </summary>
        public bool HasAnyOutdatedDataFiles
        {
            get { return dataFiles.Where(df => !df.IsUpToDate).Any(); }
        }

        /// <summary>
        /// Outdated data files block the update, since UpdateProgram throws for any of them. Every
        /// port must also accept the current Version; All stops at the first port that refuses.
        /// </summary>
        public bool CanBeUpdated
        {
            get
            {
                return RequiresUpdate &&
                       !HasAnyOutdatedDataFiles &&
                       EnumerateGarmetraPorts().All(p => p.CanBeUpdated(Version));
            }
        }

        /*
         * Program has one of states:
         * - up to date
         * - out of date, but program updatable
         * - out of date and cannot be saved
         * - corrupted
         */
        public bool IsCorrupted
        {
            // File.Exists returns false for an empty path, so a project without a code file path
            // always counts as corrupted. A data file whose header state is Unknown or FileMissing
            // does too.
            get
            {
                return (! File.Exists(CodeFilePath)) ||
                    dataFiles.Any(df => df.HeaderState == AVDataHeaderState.Unknown || (df.HeaderState == AVDataHeaderState.FileMissing));
            }
        }

        public bool MissingCodeFile
        {
            get;
            private set;
        }

        #region constructors

        private AVSProject(string projectFilePath, List<ProjectFile> projectFiles, Version version, string edition,
            Repository.IRepository repository, string outputDirectory = null)
        {
            // Without an explicit output directory, each project gets a fresh folder named by a
            // new GUID under the temporary directory, so separate conversions never share output.
            OutputDirectory = outputDirectory ??
                              Path.Combine(DRAMEVANSettings.TemporaryDirectory, Guid.NewGuid().ToString());

            if (! Directory.Exists(OutputDirectory))
                Directory.CreateDirectory(OutputDirectory);

            // These fields must be set before CodeFilePath is read below, because that getter
            // combines projectDirectory with an entry from projectFiles.
            this.projectFiles = projectFiles;
            ProjectFilePath = projectFilePath;
            Name = Path.GetFileNameWithoutExtension(projectFilePath);
            projectDirectory = Path.GetDirectoryName(projectFilePath);
            Version = version;
            Edition = edition;
            this.repository = repository;

            // GetReferencedDataFiles also assigns the program field. With no code file path,
            // program stays null and no native parsing takes place.
            if (string.IsNullOrEmpty(CodeFilePath))
                dataFiles = new List<AVData>();
            else dataFiles = GetReferencedDataFiles();

            // Stage count: one for the project file, one per data file and one for saving. With
            // three data files it is 5, matching the increments made in UpdateAVProj and
            // UpdateProgram.
            UpdateStageCount = 1 /* Project file */ + dataFiles.Count + 1 /* Saving file */;
            UpdateStage = 0;
        }

        /// <summary>
        /// Factory used in place of the private constructor. ExtractProjectInfo can throw
        /// XmlException or UpgradeException before anything is created, and the constructor can
        /// throw UpgradeException when native parsing fails.
        /// </summary>
        internal static AVSProject GetAVSProject(string projectPath, Repository.IRepository repository, string outputDirectory)
        {
            List<ProjectFile> projectFiles;
            Version version;
            string edition;

            ExtractProjectInfo(projectPath, out version, out edition, out projectFiles);

            return new AVSProject(projectPath, projectFiles, version, edition, repository, outputDirectory);
        }

        #endregion

        #region program converting

        /// <summary>
        /// Returns false without touching any file when the project is already updated. Any
        /// exception, including the one raised when CanBeUpdated is false, is turned into a
        /// progress message carrying the stack trace, and the method then returns false instead of
        /// throwing.
        /// </summary>
        internal bool Update(out Dictionary<AVData, string> dataTransfers)
        {
            dataTransfers = null;

            if (IsUpdated)
                return false;

            bool result = false;

            try
            {
                if (!CanBeUpdated)
                    throw new InvalidOperationException("Cannot update incompatible project.");

                // The && operators stop at the first step returning false. The project file copy
                // is written first, so it stays in OutputDirectory even if a later step throws.
                result = UpdateAVProj() &&
                       UpdateGarmetra() &&
                       UpdateProgram(out dataTransfers);
            }
            catch (Exception e)
            {
                OnUpdateProgressChanged(new ProgressChangedEventArgs(
                    UpdateProgress, e.Message + e.StackTrace));
            }

            return result;
        }


        /// <summary>
        /// Reads the whole project file, stamps a new version into it and writes the result under
        /// the same file name in OutputDirectory. The progress message is raised before UpdateStage
        /// is incremented, so it reports the progress from before this step.
        /// </summary>
        private bool UpdateAVProj()
        {
            OnUpdateProgressChanged(new ProgressChangedEventArgs(
                UpdateProgress, Translator.Tr("Updating project file...")));

            ++UpdateStage;


            string fileContents;
            using (var reader = new StreamReader(ProjectFilePath))
                fileContents = reader.ReadToEnd();

            // The new value is the executing assembly's version cut to three parts,
            // major.minor.build. If the pattern finds no match, the contents are written back
            // unchanged.
            fileContents = avprojUpdateRegex.Replace(fileContents,
                (m) =>
                    string.Format(@"{0} Version=""{1}""",
                        m.Groups["intro"].Value,
                        Assembly.GetExecutingAssembly().GetName().Version.ToString(3)
                    )
                );


            // StreamWriter with a path overwrites any file of that name and writes UTF-8.
            using (var writer = new StreamWriter(Path.Combine(OutputDirectory, Path.GetFileName(ProjectFilePath))))
            {
                writer.Write(fileContents);
            }

            return true;
        }

        /// <summary>
        /// Records one embedded-data holder port together with its declared type name and the
        /// generated external file name. Several data files that point at the same holder then
        /// share a single name.
        /// </summary>
        private class ExternalContentPort
        {
            public Garmetra.Struct Port;
            public string TypeName;
            public string External;
        }

        /// <summary>
        /// For each data file, this finds the port holding it, loads the raw bytes and places them.
        /// Linked and LoadObject data are kept in dictionaries to be written as separate files
        /// later. Other non-BLOB values go straight into the port, and BLOB contents go into the
        /// located Blob. Embedded holders also get a hashed external name, which is recorded in
        /// transfers. After the loop, the external ports are rewritten with those names, link files
        /// are saved, and SaveProgram writes the tree.
        /// </summary>
        private unsafe bool UpdateProgram(out Dictionary<AVData, string> transfers)
        {
            OnUpdateProgressChanged(new ProgressChangedEventArgs(
                UpdateProgress, Translator.Tr("Updating data files...")));


            bool result = false;

            var externalPorts = new List<ExternalContentPort>();

            var dataLinks = new Dictionary<AVData, Garmetra.Data>();

            var dataInputs = new Dictionary<AVData, Garmetra.Data>();

            // Shared by every DataHelper.GenerateHash call in this method, for external ports and
            // for rooted links alike.
            var fileNames = new List<string>();

            transfers = new Dictionary<AVData, string>();


            int updated = 0;

            for (int i=0; i<dataFiles.Count; ++i)
            {
                var dataFile = dataFiles[i];

                // This check sits outside the per-file try, so one stale data file aborts the
                // whole update through Update's catch instead of marking only that file.
                if (!dataFile.IsUpToDate)
                    throw new NotSupportedException(Translator.Tr("Cannot update data in the file {0}. Data upgrade is no longer supported. Try opening the project in earlier WelreVio version.", dataFile.Path));

                {
                    // Fills Holder, Blob, Linked, IsLoadOjectInput and the type names on dataFile.
                    // It also runs outside the try, so an UpgradeException about an undetermined
                    // type aborts the whole update.
                    AssignProgramGarmetraElement(dataFile, program);

                    OnUpdateProgressChanged(new ProgressChangedEventArgs(
                        UpdateProgress, string.Format(Translator.Tr("Updating {0}..."), Path.GetFileName(dataFile.Path))));

                    if (string.IsNullOrEmpty(dataFile.DataType))
                        throw new InvalidOperationException("Cannot update the data without knowing the data type.");

                    // Failures from this point on are limited to the current file: it is marked as
                    // Error and the loop continues with the next file.
                    try
                    {
                        var rawdata = LoadFileRawData(dataFile);
                        // The array is pinned so its address stays fixed while DeserializeData
                        // reads from the pointer.
                        fixed (byte* data = rawdata)
                        {
                            var dataType = Garmetra.Type.Env.GetType(dataFile.DataType);
                            if (dataType.Kind != Garmetra.TypeKind.BLOB)
                            {
                                if (dataFile.Linked)
                                {
                                    // Deduplicated by file path, so the first AVData seen for a
                                    // path supplies the value that is written out later.
                                    if (!dataLinks.Any(link => link.Key.Path == dataFile.Path))
                                        dataLinks.Add(dataFile, DeserializeData(data, rawdata.Length, dataType));
                                }
                                else if (dataFile.IsLoadOjectInput)
                                {
                                    if (!dataInputs.Any(input => input.Key.Path == dataFile.Path))
                                        dataInputs.Add(dataFile, DeserializeData(data, rawdata.Length, dataType));
                                }
                                else
                                {
                                    // Holders whose struct type is "Port" keep their value under
                                    // Default. Filter inputs keep theirs under RValue, which is
                                    // the same split used by the external-port loop below.
                                    if (dataFile.Holder.TypeName == "Port")
                                        dataFile.Holder["Default"] = Garmetra.Type.WriteDataToRValue(
                                            DeserializeData(data, rawdata.Length, dataType));
                                    else
                                        dataFile.Holder["RValue"] = Garmetra.Type.WriteDataToRValue(
                                            DeserializeData(data, rawdata.Length, dataType));
                                }
                            }
                            else
                            {
                                // BLOB-typed data is not deserialized; the raw bytes replace the
                                // Blob found while locating the holder.
                                dataFile.Blob.Data = rawdata;
                            }

                            // Only embedded holders get an external name. Linked and LoadObject
                            // data are written through links.lst further down instead.
                            if (! dataFile.Linked && ! dataFile.IsLoadOjectInput)
                            {
                                // Holders are compared with ==, so a second data file bound to the
                                // same port struct reuses the name created for the first one.
                                if (!externalPorts.Any(ecp => ecp.Port == dataFile.Holder))
                                {
                                    var hashFileName = DataHelper.GenerateHash(fileNames, Name, new PinDataType(dataFile.HolderDataType));

                                    var ecp = new ExternalContentPort
                                    {
                                        Port = dataFile.Holder,
                                        TypeName = dataFile.HolderDataType,
                                        External = hashFileName
                                    };

                                    transfers.Add(dataFile, hashFileName);
                                    externalPorts.Add(ecp);


                                }
                                else
                                {
                                    transfers.Add(dataFile, externalPorts.First(ecp => ecp.Port == dataFile.Holder).External);
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        OnUpdateProgressChanged(new ProgressChangedEventArgs(UpdateProgress,
                            e.Message + e.StackTrace));

                        dataFile.UpdateResult = UpdateResult.Error;
                    }
                }
                // The catch above swallows per-file errors, so the stage advances for failed files
                // too and the stage count stays consistent.
                ++UpdateStage;
            }


            // Result is true when there are no data files or every file reports IsUpToDate. It is
            // later combined with SaveProgram's return value.
            if (updated > 0 || dataFiles.Count == 0 || dataFiles.All(df => df.IsUpToDate))
                result = true;

            ++UpdateStage;

            OnUpdateProgressChanged(new ProgressChangedEventArgs(
                UpdateProgress, Translator.Tr("Saving updated project...")));

            // For each embedded holder, the stored Type string is first aligned with the recorded
            // type name. The value is then rebuilt from the current RValue via
            // GarmetraInjector.MoveRValue and CreateDataFromRValue, and written back together with
            // the generated external name.
            foreach (var ecp in externalPorts)
            {
                var defaultPortPath = ecp.Port.TypeName == "Port" ? "Default" : "RValue";
                if (ecp.Port[defaultPortPath].asStruct()["Type"].asString().Value != ecp.TypeName)
                    ecp.Port[defaultPortPath].asStruct()["Type"].asString().Value = ecp.TypeName;
                
                var value = Garmetra.Type.CreateDataFromRValue(ecp.TypeName, GarmetraInjector.MoveRValue(ecp.Port[defaultPortPath].asStruct()));
                ecp.Port[defaultPortPath] = Garmetra.Type.WriteDataToRValue(value, ecp.External);
            }


            // links.lst is only created when at least one linked or LoadObject value was
            // collected.
            if (dataLinks.Count > 0 || dataInputs.Count > 0)
            {
                using (var linkLstWriter = new StreamWriter(Path.Combine(OutputDirectory, "links.lst")))
                {
                    // Linked entries come first, then LoadObject inputs. The Contains checks below
                    // tell which dictionary an entry came from, and that decides where its file
                    // name is stored.
                    foreach (var link in dataLinks.Concat(dataInputs))
                    {
                        string avdataPath;
                        Garmetra.String fileNamePort = null; 
                        // For a linked value the file name sits in Default.Literal, inside the
                        // FileName field of the union's struct. For a LoadObject input it is the
                        // union's string under RValue.Literal.
                        if (dataLinks.Contains(link))
                            fileNamePort = link.Key.Holder["Default"].asStruct()["Literal"].asUnion().Value.asStruct()["FileName"].asString();
                        else if (dataInputs.Contains(link))
                            fileNamePort = link.Key.Holder["RValue"].asStruct()["Literal"].asUnion().Value.asString();
                        
                        // A rooted CodePath gets a new hashed file name in the original file's
                        // folder, and the port receives the full path. A relative one is copied
                        // into OutputDirectory under its bare file name and listed in links.lst.
                        // For example, CodePath "data\a.avdata" is written to
                        // OutputDirectory\a.avdata, and the port is set to "a.avdata".
                        if (Path.IsPathRooted(link.Key.CodePath))
                        {
                            var holderType = new PinDataType(link.Key.HolderDataType);
                            var hash = DataHelper.GenerateHash(fileNames, Name, holderType);
                            avdataPath = Path.Combine(
                                    Path.GetDirectoryName(link.Key.Path),
                                    DataHelper.GetHashedDataFileName(Name, holderType, hash)
                                );
                            if (fileNamePort != null)
                                fileNamePort.Value = avdataPath;
                        }
                        else
                        {
                            avdataPath = Path.Combine(OutputDirectory, Path.GetFileName(link.Key.Path));
                            if (fileNamePort != null)
                                fileNamePort.Value = Path.GetFileName(avdataPath);
                        }
                        // The value is serialized with the type named by DataType, and the
                        // exported bytes are pinned and handed to SaveAvdataToFile.
                        var writer = new Garmetra.Writer();
                        Garmetra.Type.Env.GetType(link.Key.DataType).WriteDataToBinary(writer, link.Value);

                        var data = writer.ExportData();
                        fixed (byte *raw = data)
                            AVSItem.SaveAvdataToFile(raw, data.Length, avdataPath, link.Key.DataType);

                        // Only relative links are listed, and only by file name, which matches
                        // where they were just written.
                        if (! Path.IsPathRooted(link.Key.CodePath))
                            linkLstWriter.WriteLine(Path.GetFileName(link.Key.CodePath));
                    }
                }
            }

            // SaveProgram runs even when result is already false, and the method succeeds only if
            // both are true.
            return SaveProgram() && result;
        }

        public IList<ProjectFile> GetProjectFiles()
        {
            // Returns a new list, so callers cannot change projectFiles through it. Existing data
            // files are appended under their bare file name with caption "Data"; missing ones are
            // left out.
            var files = new List<ProjectFile>();
            foreach (var projectFile in projectFiles)
                files.Add(projectFile);

            foreach (var dataFile in dataFiles.Where(df => !(df.HeaderState == AVDataHeaderState.FileMissing)))
                files.Add(new ProjectFile { RelativePath = Path.GetFileName(dataFile.Path), Caption = "Data", Type = FileType.Data });

            return files;
        }

        //recursively replaces remaining field RValues with RValues grouped in structures and unions
        private void UpdateRValues(Garmetra.Data data)
        {
            // Walks a value tree. Each struct is passed to UpdateFieldRValue, and an RValue struct
            // is also followed into its Literal. Union, optional and conditional values are
            // followed into their contents, and lists item by item. Other kinds are ignored. For
            // projects at or above GroupedGARMETRAStructsVersion the walk changes nothing, because
            // UpdateFieldRValue returns at once.
            switch(data.TypeKind)
            {
                case Garmetra.TypeKind.STRUCT:
                    UpdateFieldRValue(data);
                    if(data.TypeName == "RValue")
                        UpdateRValues(data.asStruct()["Literal"]);
                    return;
                case Garmetra.TypeKind.UNION:
                    UpdateRValues(data.asUnion().Value);
                    return;
                case Garmetra.TypeKind.OPTIONAL:
                    UpdateRValues(data.asOptional().Value);
                    return;
                case Garmetra.TypeKind.CONDITIONAL:
                    UpdateRValues(data.asConditional().Value);
                    return;
                case Garmetra.TypeKind.LIST:
                    for(int i=0; i<data.asList().Count; i++)
                        UpdateRValues(data.asList()[i]);
                    return;
            }
        }

        private Garmetra.Struct ExtractPointField(Garmetra.List deprecatedStructFields, int xPosition, string newFieldName, Garmetra.TypeKind coordinateKind = Garmetra.TypeKind.FLOAT)
        {
            // Reads the StructField entries at xPosition and xPosition + 1 and packs their literal
            // values into a new Point2D, wrapped in a StructField named newFieldName. For [X=3,
            // Y=4, Angle] with xPosition 0 and name "Origin", it returns Origin = (3,4). The
            // source entries are left in the list; callers remove them. Any coordinate kind other
            // than INT or FLOAT throws ArgumentException.
            var newField = Garmetra.Type.Env.GetType("Point2D").NewData().asStruct();
            
            // Point2D index 0 receives the first source entry and index 1 the second; integer
            // sources are widened to real.
            for(int i=0; i<2; i++) //x and y
            {
                var dataContainer = deprecatedStructFields[xPosition + i].asStruct()["Value"].asStruct()["Literal"].asUnion().Value;
                if(coordinateKind == Garmetra.TypeKind.INT)
                    newField[i].asReal().Value = dataContainer.asInt().Value;
                else if(coordinateKind == Garmetra.TypeKind.FLOAT)
                    newField[i].asReal().Value = dataContainer.asReal().Value;
                else
                    throw new ArgumentException("Invalid coordinate kind.");
            }
            
            var field = Garmetra.Type.Env.GetType("StructField").NewData().asStruct();
            field["Name"].asString().Value = newFieldName;
            field.SetField("Value", Garmetra.Type.WriteDataToRValue(newField));
            return field;
        }
        
        private IEnumerable<Garmetra.Struct> EnumerateStructFieldRValues(Garmetra.Data data)
        {
            switch(data.TypeKind)
            {
                case Garmetra.TypeKind.STRUCT:
                    var structure = data.asStruct();
                    if(structure.TypeName == "RValue" &&
                        structure["Literal"].asUnion().Value.TypeKind == Garmetra.TypeKind.LIST &&
                        structure["Literal"].asUnion().Value.asList().ItemTypeName == "StructField" &&
                        structure["Literal"].asUnion().Value.asList().Count > 0)
                    {
                        yield return structure;
                    }
                    break;
                case Garmetra.TypeKind.LIST:
                    for(int i=0; i<data.asList().Count; i++)
                        foreach(var item in EnumerateStructFieldRValues(data.asList()[i]))
                            yield return item;
                    break;
                case Garmetra.TypeKind.OPTIONAL:
                    foreach(var item in EnumerateStructFieldRValues(data.asOptional().Value))
                        yield return item;
                    break;
                case Garmetra.TypeKind.CONDITIONAL:
                    foreach(var item in EnumerateStructFieldRValues(data.asConditional().Value))
                        yield return item;
                    break;
            }
        }
        
        private void UpdateFieldRValue(Garmetra.Data data)
        {
            // Projects at or above GroupedGARMETRAStructsVersion already use grouped structs.
            if(Version >= GroupedGARMETRAStructsVersion)
                return;

            var allFieldRValues = EnumerateStructFieldRValues(data);
            foreach(var fieldRValue in allFieldRValues)
            {
                // The type name is read before the list is changed, so it selects the layout of
                // the old fields.
                var type = fieldRValue["Type"].asString().Value;
                var field = fieldRValue["Literal"].asUnion().Value.asList();
                if(fieldRValue.FieldCount == 0) continue;
                    
                if(type == "Segment2D")
                {
                    // Both points are built before Clear, because ExtractPointField reads its
                    // values from the list being replaced.
                    var point1Field = ExtractPointField(field, 0, "Point1", Garmetra.TypeKind.FLOAT);
                    var point2Field = ExtractPointField(field, 2, "Point2", Garmetra.TypeKind.FLOAT);
                    field.Clear();
                    field.Add(point1Field);
                    field.Add(point2Field);
                    continue;
                }
                if(type == "CoordinateSystem2D" || type == "Rectangle2D")
                {
                    //Replace (x,y) and (angle) with point
                    var originField = ExtractPointField(field, 0, "Origin", Garmetra.TypeKind.FLOAT);
                    // The second Remove(0) removes what was index 1, because the list shifts after
                    // the first removal.
                    field.Remove(0); //remove x
                    field.Remove(0); //remove y
                    field.Insert(0, originField); //insert point
                    continue;
                }
                if(type == "Circle2D" || type == "Arc2D")
                {
                    //Replace (cx,cy) and (r) with point
                    var centerField = ExtractPointField(field, 0, "Center", Garmetra.TypeKind.FLOAT);
                    field.Remove(0); //remove x
                    field.Remove(0); //remove y
                    field.Insert(0, centerField); //insert point
                    continue;
                }
            }
        }
        
        private bool UpdateGarmetra()
        {
            // Goes over every port that reports itself outdated. Struct literals are regrouped
            // first, and then at most one filter-input rule applies, as the else-if chain picks
            // the first that fits. Draw filters move array types to the "?Array" form. An old
            // CreateEllipseRegion inRectangle literal becomes a Rectangle2D. An old float
            // inMaxDistance becomes an int. The method always returns true.
            foreach (var prt in EnumerateGarmetraPorts())
            {
                if (prt.IsUpToDate(Version))
                    continue;
                UpdateRValues(prt.RValue);

                if(prt is FilterInput)
                {
                    var input = prt as FilterInput;
                    // This branch has no version check of its own and runs for any outdated Draw
                    // input whose type fits the pattern.
                    if (input.FilterName.StartsWith("Draw") &&
                               input.PortDataTypeName.EndsWith("Array") &&
                               ! input.PortDataTypeName.EndsWith("?Array") &&
                               ! input.PortDataTypeName.Contains("Pixel"))
                    {
                        // String.Replace changes every "Array" in the name, so "Point2DArray"
                        // becomes "Point2D?Array".
                        input.Port["RValue"].asStruct()["Type"].asString().Value =
                            input.Port["RValue"].asStruct()["Type"].asString().Value.Replace("Array", "?Array");
                    }
                    else if (Version < EllipticRegionVersion &&
                             input.FilterName == "CreateEllipseRegion" && 
                             input.PortName == "inRectangle" &&
                             input.RValue["Literal"].asUnion().Value.TypeKind == Garmetra.TypeKind.LIST)
                    {
                        // The type is changed even when the list is empty, in which case nothing
                        // else is rewritten.
                        input.RValue["Type"].asString().Value = "Rectangle2D";
                        var list = input.RValue["Literal"].asUnion().Value.asList();
                        if(list.Count > 0)
                        {
                            // INT is used because this old literal stores its coordinates as
                            // integers.
                            var newOrigin = ExtractPointField(list, 0, "Origin", Garmetra.TypeKind.INT);
                            list.Remove(0); //remove x
                            list.Remove(0); //remove y
                            list.Insert(0, newOrigin); //insert point
                            
                            // Inserting Angle at index 1 shifts the old width and height to
                            // indices 2 and 3, where they are read below. For example,
                            // [X=10,Y=20,W=30,H=40] ends as [Origin(10,20), Angle=0, Width=30.0,
                            // Height=40.0].
                            var angleField = Garmetra.Type.Env.GetType("StructField").NewData().asStruct();
                            angleField["Name"].asString().Value = "Angle";
                            angleField.SetField("Value", Garmetra.Type.WriteDataToRValue(new Garmetra.Float(0.0f)));
                            list.Insert(1, angleField); //insert angle
                            
                            var widthField = Garmetra.Type.Env.GetType("StructField").NewData().asStruct();
                            widthField["Name"].asString().Value = "Width";
                            widthField.SetField("Value",
                                Garmetra.Type.WriteDataToRValue(new Garmetra.Float(
                                    list[2].asStruct()["Value"].asStruct()["Literal"].asUnion().Value.asInt().Value)));
                            
                            var heightField = Garmetra.Type.Env.GetType("StructField").NewData().asStruct();
                            heightField["Name"].asString().Value = "Height";
                            heightField.SetField("Value",
                                Garmetra.Type.WriteDataToRValue(new Garmetra.Float(
                                    list[3].asStruct()["Value"].asStruct()["Literal"].asUnion().Value.asInt().Value)));
                            
                            // Both Remove(2) calls hit index 2, removing the old integer width and
                            // then the old height, before the float replacements are appended.
                            list.Remove(2);
                            list.Remove(2);
                            list.Add(widthField);
                            list.Add(heightField);
                        }
                    }
                    else if (Version < SplitRegionIntoComponentsMaxDistanceVersion)
                    {
                        if(input.FilterName == "SplitRegionIntoComponents" || input.FilterName == "SplitRegionIntoExactlyNComponents")
                        {
                            if((input.PortName == "inMaxDistance") && (input.RValue["Literal"].asUnion().Value.TypeKind == Garmetra.TypeKind.FLOAT))
                            {
                                var maxDistance = input.RValue["Literal"].asUnion().Value;
                                // The cast truncates toward zero, so 2.9 becomes 2 and -1.5
                                // becomes -1. Set switches the union's active member to the new
                                // Int.
                                var newMaxDistance = new Garmetra.Int((int)maxDistance.asFloat().Value);
                                input.RValue["Literal"].asUnion().Set(newMaxDistance.TypeName, newMaxDistance);
                            }
                        }
                    }
                }
            }


            return true;
        }

        /// <summary>
        /// Gives a uniform view over the different structs that hold a value, so the update checks
        /// and UpdateGarmetra can treat them alike.
        /// </summary>
        private interface IGarmetraPort
        {
            Garmetra.Struct Port { get; }
            Garmetra.Data DefaultValue { get; }
            Garmetra.Struct RValue { get; }
            string PortName { get; }
            string PortDataTypeName { get; }
            bool IsUpToDate(Version version);
            bool CanBeUpdated(Version version);
        }

        /// <summary>
        /// Wraps a struct that keeps its name, type and value in Name, Type and Default. It is used
        /// for global parameter ports and for macrofilter inputs, registers and outputs.
        /// </summary>
        private class GarmetraPort : IGarmetraPort
        {
            #region info

            public Garmetra.Struct Port
            {
                get;
                private set;
            }

            public virtual string PortName
            {
                get { return Port["Name"].asString().Value; }
            }

            public virtual Garmetra.Data DefaultValue
            {
                get { return Port["Default"].asStruct()["Literal"].asUnion().Value; }
            }

            public virtual Garmetra.Struct RValue
            {
                get { return Port["Default"].asStruct(); }
            }

            public virtual string PortDataTypeName
            {
                get { return Port["Type"].asString().Value; }
            }

            #endregion

            #region constructors

            public GarmetraPort(Garmetra.Struct port)
            {
                // Every accessor indexes into Port, so a null struct is rejected here instead of
                // failing later.
                if (port == null)
                    throw new ArgumentNullException("port");

                Port = port;
            }

            #endregion

            public virtual bool CanBeUpdated(Version version)
            {
                // Plain ports place no conditions on the update.
                return true;
            }

            public virtual bool IsUpToDate(Version version)
            {
                // A port is outdated only when all of these hold: Version is below
                // GroupedGARMETRAStructsVersion, the type name is non-empty and contains one of
                // the five geometry names, and the default exists and is not of type Identifier.
                // For example, an old project with type "Segment2DArray" is outdated, because the
                // name contains "Segment2D".
                return string.IsNullOrEmpty(PortDataTypeName) ||
                       DefaultValue == null ||
                       DefaultValue.TypeName == "Identifier" ||
                       version >= GroupedGARMETRAStructsVersion ||
                       !(  PortDataTypeName.Contains("Segment2D") ||
                           PortDataTypeName.Contains("CoordinateSystem2D") ||
                           PortDataTypeName.Contains("Rectangle2D") ||
                           PortDataTypeName.Contains("Circle2D") ||
                           PortDataTypeName.Contains("Arc2D"));
            }

            public override string ToString()
            {
                return string.Format("{0}", PortName);
            }
        }

        /// <summary>
        /// Wraps a Mapping entry of a macrofilter variant, which keeps its name in LValue and its
        /// value in RValue.
        /// </summary>
        private class MacroOutputAssignment : GarmetraPort
        {
            #region info

            public override string PortName
            {
                get { return Port["LValue"].asString().Value; }
            }

            public override Garmetra.Data DefaultValue
            {
                get { return Port["RValue"].asStruct()["Literal"].asUnion().Value; }
            }

            public override Garmetra.Struct RValue
            {
                get { return Port["RValue"].asStruct(); }
            }

            public override string PortDataTypeName
            {
                get { return Port["RValue"].asStruct()["Type"].asString().Value; }
            }

            #endregion

            #region constructors

            public MacroOutputAssignment(Garmetra.Struct port)
                : base(port)
            {}

            #endregion
        }

         /// <summary>
         /// Wraps one input of a filter instance. Its value sits under RValue, and the owning
         /// instance is kept so the filter name can be read.
         /// </summary>
         private class FilterInput : GarmetraPort
        {
            #region info

            public Garmetra.Struct Instance
            {
                get;
                private set;
            }

            public string FilterName
            {
                get 
                { 
                    // Instances of the BasicFilter kind report their own name; every other kind is
                    // reported as "Formula".
                    return Instance["Kind"].asUnion().TypeName == "BasicFilter" ? 
                        Instance["Kind"].asUnion().Value.asStruct()["Name"].asString().Value :
                        "Formula"; }
            }

            public override string PortName
            {
                get { return Port["Name"].asString().Value; }
            }

            public override Garmetra.Data DefaultValue
            {
                get { return Port["RValue"].asStruct()["Literal"].asUnion().Value; }
            }

            public override string PortDataTypeName
            {
                get { return Port["RValue"].asStruct()["Type"].asString().Value; }
            }

            public override Garmetra.Struct RValue
            {
                get { return Port["RValue"].asStruct(); }
            }

            #endregion

            #region constructors

            public FilterInput(Garmetra.Struct port, Garmetra.Struct instance)
                : base(port)
            {
                if (instance == null)
                    throw new ArgumentNullException("instance");

                Instance = instance;
            }

            #endregion

            /// <summary>
            /// Refuses the update when one of the three filter-specific rewrites would apply to a
            /// value bound to external data. With the empty search name used here, IsExternalBound
            /// treats any LinkedData as bound, and an ExternalData only when its Path is empty.
            /// </summary>
            public override bool CanBeUpdated(Version version)
            {
                if( (version < NullableLocationsInDrawFiltersVersion) &&
                    FilterName.StartsWith("Draw") &&
                    PortDataTypeName.EndsWith("Array") &&
                    !PortDataTypeName.EndsWith("?Array") &&
                    !PortDataTypeName.Contains("Pixel"))
                {
                    var baseDir = string.Empty;
                    bool linked;
                    Garmetra.Blob blob;
                    return !IsExternalBound(DefaultValue, ref baseDir, out blob, out linked);
                }
                
                if( (version < EllipticRegionVersion) &&
                    FilterName.StartsWith("CreateEllipseRegion") &&
                    PortDataTypeName.EndsWith("inRectangle"))
                {
                    var baseDir = string.Empty;
                    bool linked;
                    Garmetra.Blob blob;
                    return !IsExternalBound(DefaultValue, ref baseDir, out blob, out linked);
                }
                
                if(version < SplitRegionIntoComponentsMaxDistanceVersion)
                {
                    if(FilterName == "SplitRegionIntoComponents" || FilterName == "SplitRegionIntoExactlyNComponents")
                    {
                        if((PortName == "inMaxDistance"))
                        {
                            var baseDir = string.Empty;
                            bool linked;
                            Garmetra.Blob blob;
                            return !IsExternalBound(DefaultValue, ref baseDir, out blob, out linked);
                        }
                    }
                }
                
                return true;
            }

            public override bool IsUpToDate(Version version)
            {
                // Mirrors the three branches in UpdateGarmetra. Version-gated Draw array inputs
                // and the CreateEllipseRegion inRectangle input count as outdated outright, and
                // the split filters' inMaxDistance does too unless its default is an Identifier.
                // All other ports fall back to the geometry rule in the base class.
                if ((version < NullableLocationsInDrawFiltersVersion) &&
                    FilterName.StartsWith("Draw") &&
                    PortDataTypeName.EndsWith("Array") &&
                    !PortDataTypeName.EndsWith("?Array") &&
                    !PortDataTypeName.Contains("Pixel"))
                        return false;
                        
                if ((version < EllipticRegionVersion) &&
                    (FilterName == "CreateEllipseRegion") &&
                    (PortName == "inRectangle"))
                        return false;
                        
                if (version < SplitRegionIntoComponentsMaxDistanceVersion)
                    if(FilterName == "SplitRegionIntoComponents" || FilterName == "SplitRegionIntoExactlyNComponents")
                        if(PortName == "inMaxDistance" && DefaultValue.TypeName != "Identifier")
                            return false;

                return base.IsUpToDate(version);
            }

            public override string ToString()
            {
                return string.Format("{0}.{1}", FilterName, PortName); 
            }
        }

        private IEnumerable<IGarmetraPort> EnumerateSectionPorts(Garmetra.Struct section)
        {
            // Lazily yields every input of every filter instance in the section's Body, each
            // paired with its instance.
            var instances = section["Body"].asList();

            for (int instance = 0; instance < instances.Count; ++ instance)
                for (int inputId = 0; inputId < instances[instance].asStruct()["Inputs"].asList().Count; ++inputId)
                    yield return new FilterInput(instances[instance].asStruct()["Inputs"].asList()[inputId].asStruct(),
                                                    instances[instance].asStruct());
        }

        private IEnumerable<IGarmetraPort> EnumerateGarmetraPorts()
        {
            // Yields nothing while program is null, so IsGarmetraUpToDate is true and
            // CanBeUpdated's port check passes. The walk is lazy and rebuilt on each call, so it
            // sees in-place edits. The order per module is: global parameters; then, for each
            // macrofilter, its inputs, registers, outputs and InitializeSection; then, for each
            // variant, the Acquire, Process and Finalize sections followed by the Mapping entries.
            if (program == null)
                yield break;

            for (int module = 0; module < program["Modules"].asList().Count; ++module)
            {
                {
                    var globalParameters = program["Modules"].asList()[module].asStruct()["GlobalParameters"].asList();

                    for (int globalParam = 0; globalParam < globalParameters.Count; ++globalParam)
                    {
                        yield return new GarmetraPort(globalParameters[globalParam].asStruct()["Port"].asStruct());
                    }
                }

                var macrofilters = program["Modules"].asList()[module].asStruct()["Macrofilters"].asList();
                for (int globalParam = 0; globalParam < macrofilters.Count; ++globalParam)
                {
                    var macroInputs = macrofilters[globalParam].asStruct()["Inputs"].asList();

                    for (int macroInputId = 0; macroInputId < macroInputs.Count; ++ macroInputId)
                    {
                        yield return new GarmetraPort(macroInputs[macroInputId].asStruct());
                    }

                    macroInputs = macrofilters[globalParam].asStruct()["Registers"].asList();
                    for (int macroInputId = 0; macroInputId < macroInputs.Count; ++macroInputId)
                    {
                        yield return new GarmetraPort(macroInputs[macroInputId].asStruct());
                    }

                    macroInputs = macrofilters[globalParam].asStruct()["Outputs"].asList();
                    for (int macroInputId = 0; macroInputId < macroInputs.Count; ++macroInputId)
                    {
                        yield return new GarmetraPort(macroInputs[macroInputId].asStruct());
                    }

                    foreach (var port in 
                        EnumerateSectionPorts(macrofilters[globalParam].asStruct()["InitializeSection"].asStruct()))
                    {
                        yield return port;
                    }

                    var globalParameters = macrofilters[globalParam].asStruct()["Variants"].asList();
                    for (int macroInputId = 0; macroInputId < globalParameters.Count; ++macroInputId)
                    {
                        foreach(var port in EnumerateSectionPorts(globalParameters[macroInputId].asStruct()["AcquireSection"].asStruct()))
                        {
                            yield return port;
                        }
                        foreach (var port in EnumerateSectionPorts(globalParameters[macroInputId].asStruct()["ProcessSection"].asStruct()))
                        {
                            yield return port;
                        }
                        foreach (var port in EnumerateSectionPorts(globalParameters[macroInputId].asStruct()["FinalizeSection"].asStruct()))
                        {
                            yield return port;
                        }

                        macroInputs = macrofilters[globalParam].asStruct()["Variants"].asList()[macroInputId].asStruct()["Mapping"].asList();
                        for(int mappingId = 0; mappingId < macroInputs.Count; ++mappingId)
                        {
                            yield return new MacroOutputAssignment(macroInputs[mappingId].asStruct());
                        }
                    }
                }
            }
        }



        private bool IsGarmetraUpToDate()
        {
            // Checks every port against the project Version; one outdated port makes the program
            // outdated.
            return EnumerateGarmetraPorts().All(p => p.IsUpToDate(Version));
        }

        #endregion




        private static bool IsExternalBound(Garmetra.Data data, ref string external, out Garmetra.Blob blob, out bool linked)
        {
            // Searches a value tree for a reference to external. A string matches if it contains a
            // non-empty name. An ExternalData matches on an exact Path and returns its Content
            // blob. A LinkedData matches when its FileName ends with the name, and sets linked.
            // Containers are searched recursively. For example, with name "a.avdata", the FileName
            // "sub\a.avdata" matches with linked set to true. An ExternalData whose Path only
            // contains the name still matches through the field walk, as a plain string, so blob
            // stays null.
            blob = null;
            linked = false;

            if (data.TypeKind == Garmetra.TypeKind.UNION)
                return IsExternalBound(data.asUnion().Value, ref external, out blob, out linked);

            if (data.TypeKind == Garmetra.TypeKind.STRING)
                return !string.IsNullOrEmpty(external) && data.asString().Value.Contains(external);

            if (data.TypeKind == Garmetra.TypeKind.STRUCT)
            {
                if (data.asStruct().TypeName == "ExternalData" && 
                    data.asStruct()["Path"].asString().Value == external)
                {
                    blob = data.asStruct()["Content"].asBlob();
                    return true;
                }

                if (data.asStruct().TypeName == "LinkedData" &&
                    data.asStruct()["FileName"].asString().Value.EndsWith(external))
                {
                    linked = true;
                    return true;
                }

                for (int field = 0; field < data.asStruct().FieldCount; ++field)
                    if (IsExternalBound(data.asStruct()[field], ref external, out blob, out linked))
                        return true;
            }
            else if (data.TypeKind == Garmetra.TypeKind.LIST)
            {
                for (int item = 0; item < data.asList().Count; ++item)
                    if (IsExternalBound(data.asList()[item], ref external, out blob, out linked))
                        return true;
            }
            else if (data.TypeKind == Garmetra.TypeKind.OPTIONAL)
                return IsExternalBound(data.asOptional().Value, ref external, out blob, out linked);
            else if (data.TypeKind == Garmetra.TypeKind.CONDITIONAL)
                return IsExternalBound(data.asConditional().Value, ref external, out blob, out linked);

            return false;
        }

        string FindTypeName(string filterName, string inputName)
        {
            // Looks for a macrofilter named filterName and an input named inputName in the
            // program, whose declared type is held in the input's Port struct. If none is found,
            // the repository is asked. An empty string means neither source knows the input.
            for (int module = 0; module < program["Modules"].asList().Count; ++module)
            {
                var macrofilters = program["Modules"].asList()[module].asStruct()["Macrofilters"].asList();
                for (int macroId = 0; macroId < macrofilters.Count; ++macroId)
                {
                    if (macrofilters[macroId].asStruct()["Name"].asString().Value == filterName)
                    {
                        for (int inputId = 0; inputId < macrofilters[macroId].asStruct()["Inputs"].asList().Count;
                             ++inputId)
                        {
                            var inputPort = macrofilters[macroId].asStruct()["Inputs"].asList()[inputId].asStruct()["Port"].asStruct();

                            if (inputPort["Name"].asString().Value == inputName)
                                return inputPort["Type"].asString().Value;
                        }
                    }
                }
            }

            var filter = repository.FindItem(filterName);
            if (filter != null)
            {
                var input = filter.Inputs.FirstOrDefault(i => i.Name == inputName);
                if (input != null)
                    return input.Type.GetTypeName();
            }

            return string.Empty;
        }

        private void AssignProgramGarmetraElement(AVData dataFile, Garmetra.Struct program)
        {
            // Finds the first port whose value refers to this data file, by file name, searching
            // in order: global parameters, macrofilter inputs, registers, outputs, then section
            // filter inputs. Matches in the first four kinds return at once, with DataType and
            // HolderDataType both taken from the port's declared type. Section matches go through
            // AnalyzeSection.
            string filterName = null, inputName = null;
            bool foundHolder = false;

            var avdataFileName = Path.GetFileName(dataFile.Path);
            Garmetra.Blob data = null;
            bool linked = false;

            // Reset before searching, because AnalyzeSection only sets this flag when it matches a
            // string input.
            dataFile.IsLoadOjectInput = false;

            for (int module = 0; !foundHolder && module < program["Modules"].asList().Count; ++module)
            {
                var globalParameters = program["Modules"].asList()[module].asStruct()["GlobalParameters"].asList();
                for (int globalParam = 0; globalParam < globalParameters.Count; ++globalParam)
                {
                    var outputPort = globalParameters[globalParam].asStruct()["Port"].asStruct();
                    if (IsExternalBound(outputPort["Default"], ref avdataFileName, out data, out linked))
                    {
                        dataFile.DataType = outputPort["Type"].asString().Value;
                        dataFile.HolderDataType = outputPort["Type"].asString().Value;
                        dataFile.Blob = data;
                        dataFile.Holder = outputPort;
                        dataFile.Linked = linked; 
                        return;
                    }
                }

                var macrofilters = program["Modules"].asList()[module].asStruct()["Macrofilters"].asList();
                for (int macroId = 0; !foundHolder && macroId < macrofilters.Count; ++macroId)
                {
                    var macroInputPorts = macrofilters[macroId].asStruct()["Inputs"].asList();

                    for (int inputId = 0; inputId < macroInputPorts.Count; ++inputId)
                    {
                        var input = macroInputPorts[inputId].asStruct();
                        if (IsExternalBound(input["Default"], ref avdataFileName, out data, out linked))
                        {
                            dataFile.DataType = input["Type"].asString().Value;
                            dataFile.HolderDataType = input["Type"].asString().Value;
                            dataFile.Blob = data;
                            dataFile.Holder = input;
                            dataFile.Linked = linked;
                            return;
                        }
                    }

                    var registerPorts = macrofilters[macroId].asStruct()["Registers"].asList();
                    for (int registerId = 0; registerId < registerPorts.Count; ++registerId)
                    {
                        var register = registerPorts[registerId].asStruct();
                        if (IsExternalBound(register["Default"], ref avdataFileName, out data, out linked))
                        {
                            dataFile.DataType = register["Type"].asString().Value;
                            dataFile.HolderDataType = register["Type"].asString().Value;
                            dataFile.Blob = data;
                            dataFile.Holder = register;
                            dataFile.Linked = linked;
                            return;
                        }
                    }

                    var macroOutputPorts = macrofilters[macroId].asStruct()["Outputs"].asList();
                    for (int outputId = 0; outputId < macroOutputPorts.Count; ++outputId)
                    {
                        var output = macroOutputPorts[outputId].asStruct();
                        if (IsExternalBound(output["Default"], ref avdataFileName, out data, out linked))
                        {
                            dataFile.DataType = output["Type"].asString().Value;
                            dataFile.HolderDataType = output["Type"].asString().Value;
                            dataFile.Blob = data;
                            dataFile.Holder = output;
                            dataFile.Linked = linked;
                            return;
                        }
                    }



                    // InitializeSection is analyzed inside the variant loop, so it is searched
                    // again for each variant, and never for a macrofilter that has no variants.
                    for (int variantId = 0; !foundHolder && variantId < macrofilters[macroId].asStruct()["Variants"].asList().Count;
                         ++variantId)
                    {
                        var variant = macrofilters[macroId].asStruct()["Variants"].asList()[variantId].asStruct();
                        if (AnalyzeSection(
                            macrofilters[macroId].asStruct()["InitializeSection"].asStruct()["Body"].asList(),
                            dataFile, ref foundHolder, ref avdataFileName, ref filterName, ref inputName, ref linked, ref data))
                            return;
                        if (AnalyzeSection(variant["AcquireSection"].asStruct()["Body"].asList(),
                            dataFile, ref foundHolder, ref avdataFileName, ref filterName, ref inputName, ref linked, ref data))
                            return;
                        if (AnalyzeSection(variant["ProcessSection"].asStruct()["Body"].asList(),
                            dataFile, ref foundHolder, ref avdataFileName, ref filterName, ref inputName, ref linked, ref data))
                            return;
                        if (AnalyzeSection(variant["FinalizeSection"].asStruct()["Body"].asList(),
                            dataFile, ref foundHolder, ref avdataFileName, ref filterName, ref inputName, ref linked, ref data))
                            return;
                    }
                }
            }

            // Reached when AnalyzeSection recorded a holder without returning true, or when
            // nothing matched. An empty holder type is then looked up from the recorded filter and
            // input names. Otherwise a missing type name raises UpgradeException.
            if (foundHolder && !string.IsNullOrEmpty(filterName) && !string.IsNullOrEmpty(inputName) && string.IsNullOrEmpty(dataFile.HolderDataType))
            {
                dataFile.HolderDataType = FindTypeName(filterName, inputName);

                if (string.IsNullOrEmpty(dataFile.DataType))
                    dataFile.DataType = dataFile.HolderDataType;
            }
            else if (string.IsNullOrEmpty(dataFile.HolderDataType) || string.IsNullOrEmpty(dataFile.DataType))
                throw new UpgradeException("Couldn't determine port type");
        }

        // RValue (Default)
        private static bool AnalyzeSection(Garmetra.List instances,
            AVData dataFile, ref bool foundHolder, ref string avdataFileName, ref string filterName, ref string inputName,
            ref bool linked, ref Garmetra.Blob blob)
        {
            // Scans filter inputs until a holder is found. Only an Array literal returns true. The
            // ExternalData, string and other list cases set foundHolder and return false, and the
            // caller's loops then stop on foundHolder. A match nested below some other literal
            // kind takes none of the branches, so the search goes on.
            for (int instance = 0; !foundHolder && instance < instances.Count; ++instance)
            {
                for (int input = 0; !foundHolder && input < instances[instance].asStruct()["Inputs"].asList().Count; ++input)
                {
                    var inputPort = instances[instance].asStruct()["Inputs"].asList()[input].asStruct();
                    var inputData = inputPort["RValue"].asStruct()["Literal"].asUnion().Value;

                    if (IsExternalBound(inputData, ref avdataFileName, out blob, out linked))
                    {
                        dataFile.Linked = linked;

                        // The literal itself is checked here, while IsExternalBound may have
                        // matched deeper inside it.
                        if (inputData.TypeName == "ExternalData")
                        {
                            // A blank declared type is kept as is here; the caller later resolves
                            // it through FindTypeName.
                            dataFile.HolderDataType = inputPort["RValue"].asStruct()["Type"].asString().Value;
                            if (string.IsNullOrEmpty(dataFile.DataType))
                                dataFile.DataType = dataFile.HolderDataType;

                            filterName = instances[instance].asStruct()["Kind"].asUnion().Value.asStruct()["Name"].asString().Value;
                            inputName = inputPort["Name"].asString().Value;
                            foundHolder = true;
                            dataFile.Blob = inputData.asStruct()["Content"].asBlob();
                            dataFile.Holder = inputPort;
                        }
                        else if (inputData.TypeKind == Garmetra.TypeKind.STRING)
                        {
                            filterName = instances[instance].asStruct()["Kind"].asUnion().Value.asStruct()["Name"].asString().Value;
                            // Only a filter name containing "LoadObject" marks the file as a
                            // LoadObject input, which UpdateProgram writes through links.lst.
                            dataFile.IsLoadOjectInput = filterName.Contains("LoadObject");


                            // When the input declares no type, the filter's TypeParam is used. A
                            // LoadObject with an empty Type and TypeParam "Region" gets "Region"
                            // for both type names.
                            if (string.IsNullOrEmpty(inputPort["RValue"].asStruct()["Type"].asString().Value))
                                dataFile.HolderDataType = dataFile.DataType = instances[instance].asStruct()["Kind"].asUnion().Value.asStruct()["TypeParam"].asString().Value;
                            else
                                dataFile.HolderDataType = dataFile.DataType = inputPort["RValue"].asStruct()["Type"].asString().Value;

                            dataFile.Holder = inputPort;

                            inputName = inputPort["Name"].asString().Value; 
                            foundHolder = true;
                        }
                        else if (inputData.TypeKind == Garmetra.TypeKind.LIST)
                        {
                            // HolderDataType keeps the port's type, while DataType is overwritten
                            // with "Blob" on the next line.
                            dataFile.HolderDataType = dataFile.DataType = inputPort["RValue"].asStruct()["Type"].asString().Value; 
                            dataFile.Blob = blob;
                            dataFile.DataType = "Blob";
                            foundHolder = true;

                            // For an Array literal the search ends here. Other lists record filter
                            // and input names, so the caller can resolve a missing holder type.
                            if (inputData.TypeName == "Array")
                            {
                                //Blobs inside arrays - hoisted pins
                                dataFile.Holder = inputPort;
                                dataFile.HolderDataType = dataFile.Holder.asStruct()["RValue"].asStruct()["Type"].asString().Value;
                                return true;
                            }
                            else
                            {
                                dataFile.Holder = inputPort;

                                filterName = instances[instance].asStruct()["Kind"].asUnion().Value.asStruct()["Name"].asString().Value;
                                inputName = inputPort["Name"].asString().Value;
                            }
                        }
                    }
                }
            }
            return false;
        }

        internal static string ExtractProjectEdition(XmlReader xmlReader)
        {
           // Must run after ExtractProjectVersion, which leaves the reader on the TallaRoProject
           // element whose Product attribute this reads.
           string edition = xmlReader.GetAttribute("Product");
            if (edition != null)
                return edition;

            return string.Empty;
        }

        internal static Version ExtractProjectVersion(XmlReader xmlReader)
        {
            // Advances to the first TallaRoProject element. A missing element or missing Version
            // throws XmlException, and a malformed version string makes the Version constructor
            // throw.
            if (xmlReader.ReadToFollowing("TallaRoProject"))
            {
                var ver = xmlReader.GetAttribute("Version");
                if (ver != null)
                    return new Version(ver);
            }
            throw new XmlException("Couldn't determine project Version");
        }

        private static void ExtractProjectInfo(string projectPath, out Version version, out string edition, out List<ProjectFile> referencedFiles)
        {
            // Reads the version, the edition, then every child of the Files element. The element
            // name becomes the caption and the Path attribute the relative path. Program and Lib
            // map to Code, View and HMI keep their own types, and anything else is Config.
            referencedFiles = new List<ProjectFile>();

            using (var projectReader = XmlReader.Create(projectPath))
            {
                version = ExtractProjectVersion(projectReader);
                edition = ExtractProjectEdition(projectReader);

                if (projectReader.ReadToFollowing("Files") && !projectReader.IsEmptyElement)
                {
                    // Stops at the first end tag, which is the Files end tag only when the file
                    // entries are self-closing elements.
                    while (projectReader.Read() && projectReader.NodeType != XmlNodeType.EndElement)
                    {
                        if (projectReader.NodeType == XmlNodeType.Element)
                        {
                            var fileType = projectReader.Name;
                            if (projectReader.MoveToFirstAttribute())
                            {
                                // The empty loop steps through the attributes until it sits on
                                // Path or runs out. A child without Path is skipped.
                                do
                                {
                                } while (projectReader.Name != "Path" && projectReader.MoveToNextAttribute());

                                if (projectReader.Name == "Path")
                                    referencedFiles.Add(new ProjectFile
                                    {
                                        Caption = fileType,
                                        RelativePath = projectReader.Value,
                                        Type = fileType == "Program" || fileType == "Lib" ? FileType.Code :
                                                     fileType == "View" ? FileType.View :
                                                     fileType == "HMI" ? FileType.HMI : FileType.Config
                                    });
                            }
                            // Returns from the attributes to the element, so the next Read moves
                            // on to the following node.
                            projectReader.MoveToElement();
                        }
                    }
                }
            }

            // Any 1.0.x version is rejected, so 1.0.5 throws while 1.1 passes.
            if (version.Major == 1 && version.Minor == 0)
                throw new UpgradeException("Project version could not be determined or project is to old to convert.");

            // CodeFilePath relies on this entry existing.
            if (! referencedFiles.Any(rf => rf.Caption == "Program"))
                throw new UpgradeException("Could not determine project code file.");
        }

        private byte[] SerializeFileList(Garmetra.List files)
        {
            // Serializes the list with its own Garmetra type, giving the byte format that
            // LoadProgramDescr receives.
            var writer = new Garmetra.Writer();
            files.Type.WriteDataToBinary(writer, files);
            return writer.ExportData();
        }

        private unsafe Garmetra.Struct DeserializeProgramDescription(IntPtr ptr)
        {
            // The reader is given int.MaxValue as its length, so the size of the native buffer is
            // bounded only by the serialized data. It must be called before ReleaseProgramDescr
            // frees that memory.
            var reader = new Garmetra.Reader((byte*)ptr.ToPointer(), int.MaxValue);
            return Garmetra.Type.Env.GetType("AvsProgram").ReadDataFromBinary(reader).asStruct();
        }

        private unsafe Garmetra.List DeserializeAvdataFileList(IntPtr ptr)
        {
            // Same rules as DeserializeProgramDescription, reading the data file list buffer
            // instead.
            var reader = new Garmetra.Reader((byte*)ptr.ToPointer(), int.MaxValue);
           return Garmetra.Type.Env.GetType("AvdataFileList").ReadDataFromBinary(reader).asList();
        }

        private void GetReferencedGlobalParameterDataFiles(List<AVData> files, Garmetra.Struct outputPort, string directory)
        {
            // Expects a struct with Port and Attributes fields, which holds for global parameters
            // and for queue values. Each PLUGINCONFIG attribute adds a Config project file entry,
            // with no duplicate check. A LinkedData default adds an AVData resolved against
            // directory, unless that path is already listed.
            var port = outputPort["Port"].asStruct();
            
            var attributes = outputPort["Attributes"].asList();
            for (int attribute = 0; attribute < attributes.Count; ++attribute)
            {
                if (attributes[attribute].asStruct()["Name"].asString().Value == "PLUGINCONFIG")
                {
                    var fileName = attributes[attribute].asStruct()["Value"].asString().Value;
                    projectFiles.Add(new ProjectFile
                    {
                        Caption = Path.GetFileName(fileName),
                        RelativePath = fileName,
                        Type = FileType.Config
                    });
                }
            }

            var defaultPort = port["Default"].asStruct()["Literal"].asUnion();
            if (defaultPort.TypeName == "LinkedData")
            {
                var path = Path.Combine(directory, defaultPort.Value.asStruct()["FileName"].asString().Value);
                    
                if (files.Any(avd => avd.Path == path))
                    return;
                    
                var litchr = new AVData
                {
                    Path = path,
                    CodePath = defaultPort.Value.asStruct()["FileName"].asString().Value,
                    DataType = port["Default"].asStruct()["Type"].asString().Value
                };

                litchr.HeaderState = GetBinaryState(path, out litchr.Version); 
                        
                files.Add(litchr);
            }
        }

        private void GetReferencedDataFilesFromSection(Garmetra.Struct section, string directory, List<AVData> files)
        {
            // Adds PLUGINCONFIG entries from every instance. For LoadObject basic filters, it
            // picks up inFile inputs whose string literal names an existing file not already
            // listed, with DataType taken from the filter's TypeParam.
            var instances = section["Body"].asList();
            for (int instance = 0; instance < instances.Count; ++instance)
            {
                var instanceStruct = instances.asList()[instance].asStruct();

                for (int attribute = 0; attribute < instanceStruct["Attributes"].asList().Count; ++attribute)
                {
                    if (instanceStruct["Attributes"].asList()[attribute].asStruct()["Name"].asString().Value == "PLUGINCONFIG")
                    {
                        var fileName = instanceStruct["Attributes"].asList()[attribute].asStruct()["Value"].asString().Value;
                        projectFiles.Add(new ProjectFile
                            {
                                Caption = Path.GetFileName(fileName),
                                RelativePath = fileName,
                                Type = FileType.Config
                            });
                    }
                }

                if(instanceStruct["Kind"].asUnion().TypeName == "BasicFilter" &&
                    instanceStruct["Kind"].asUnion().Value.asStruct()["Name"].asString().Value == "LoadObject")
                {
                    for(int i=0; i<instanceStruct["Inputs"].asList().Count; i++)
                    {
                        if(instanceStruct["Inputs"].asList()[i].asStruct()["Name"].asString().Value == "inFile")
                        {
                            string mode = string.Empty;
                            try
                            {
                                // Only the input right after inFile is examined for the mode. Any
                                // exception while reading it leaves mode empty, and the file is
                                // then skipped.
                                if(instanceStruct["Inputs"].asList().Count > i+1)
                                    if(instanceStruct["Inputs"].asList()[i+1].asStruct()["Name"].asString().Value == "inStreamMode")
                                        mode = instanceStruct["Inputs"].asList()[i+1].asStruct()["RValue"].asStruct()["Literal"].asUnion().Value.asString().Value;
                            } catch {}

                            // Together with the empty-mode check below, only inputs with a
                            // non-empty mode other than "Text" are collected.
                            if(mode == "Text") //skip text files
                                continue;
                            if(string.IsNullOrEmpty(mode))
                                continue;

                            var blobSource = instanceStruct["Inputs"].asList()[i].asStruct()["RValue"].asStruct()["Literal"].asUnion();
                            if(blobSource.TypeName != "String")
                                continue;
                    
                            var path = Path.Combine(directory, blobSource.Value.asString().Value);
                            if( File.Exists(path) == false ||
                                files.Any(avd => avd.Path == path))
                                continue;

                            var dataFile = new AVData
                                {
                                    Path = path,
                                    CodePath = blobSource.Value.asString().Value,
                                    DataType = instanceStruct["Kind"].asUnion().Value.asStruct()["TypeParam"].asString().Value
                                };

                            dataFile.HeaderState = GetBinaryState(path, out dataFile.Version); 
                            
                            files.Add(dataFile);
                        }
                    }
                }
            }
        }

        private unsafe List<AVData> GetReferencedDataFiles()
        {
            // Hands the absolute paths of all code files to the native loader along with the
            // project version, and turns its output into the program tree and a data file list.
            // Data files are then gathered from three sources: the loader's list, linked defaults
            // of global parameters and queue values, and LoadObject inputs in every section.
            // Duplicate paths are dropped, so the first source to name a path wins.
            var files = Garmetra.Type.Env.NewData("FileList").asStruct()["Files"].asList();
            foreach (var projectFile in projectFiles.Where(pf => pf.Type == FileType.Code))
                files.Add(new Garmetra.String(
                        Path.Combine(projectDirectory, projectFile.RelativePath)
                    ));

            IntPtr programPtr, avdataPtr;
            {
                var serialized = SerializeFileList(files);
                
                // Captured before the native call, so the log query below returns only messages
                // raised during this load.
                DateTime timeStart = DateTime.Now;
                string fileLoadingError = null;
                fixed (byte *ptr = serialized)
                {
                    if (! LoadProgramDescr((IntPtr) ptr, Version.ToString(), out programPtr, out avdataPtr))
                        fileLoadingError = "Could not parse code files.";
                    else if(programPtr == IntPtr.Zero || avdataPtr == IntPtr.Zero)
                        fileLoadingError = "Could not get program description.";

                    if(fileLoadingError != null)
                    {
                        string problemText = "";
                        problemText += Log.Instance.GetRecentErrors(timeStart);
                        problemText += Log.Instance.GetRecentWarnings(timeStart);

                        // Called on failure too, even though one or both pointers may be zero, so
                        // no native buffers are left behind before throwing.
                        ReleaseProgramDescr(programPtr, avdataPtr);
                        throw new UpgradeException(fileLoadingError + (string.IsNullOrEmpty(problemText) ? "" : "\n\nProblems:\n\n" + problemText));
                    }
                }
            }

            // Both buffers are read before ReleaseProgramDescr frees them; reversing this order
            // would read freed memory.
            program = DeserializeProgramDescription(programPtr);
            var avdataFileList = DeserializeAvdataFileList(avdataPtr);

            ReleaseProgramDescr(programPtr, avdataPtr);


            var avdataFiles = new List<AVData>();
            string baseDir = projectDirectory;

            for (int i = 0; i < avdataFileList.Count; ++i)
            {
                // Resolved against the project folder by joining the list entry's Path and Name.
                // CodePath keeps only the Name.
                var path = Path.Combine(baseDir, avdataFileList[i].asStruct()["Path"].asString().Value,
                                   avdataFileList[i].asStruct()["Name"].asString().Value);

                if (avdataFiles.Any(avd => avd.Path == path))
                    continue;

                var avData = new AVData
                {
                    Path = path,
                    CodePath = avdataFileList[i].asStruct()["Name"].asString().Value,
                    DataType = avdataFileList[i].asStruct()["TypeName"].asString().Value
                };

                avData.HeaderState = GetBinaryState(path, out avData.Version); 
                avdataFiles.Add(avData);
            }

            var modules = program["Modules"].asList();
            for (int module = 0; module < modules.Count; ++module)
            {
                var globalParameters = modules[module].asStruct()["GlobalParameters"].asList();
                for (int globalParam = 0; globalParam < globalParameters.Count; ++globalParam)
                {
                    var outputPort = globalParameters[globalParam].asStruct();
                    GetReferencedGlobalParameterDataFiles(avdataFiles, outputPort, baseDir);
                }

                var queues = modules[module].asStruct()["Queues"].asList();
                for (int qItem = 0; qItem < queues.Count; ++qItem)
                {
                    // The queue's Value struct is handed over as if it were a global parameter, so
                    // it must carry Port and Attributes.
                    var queue = queues[qItem].asStruct()["Value"].asStruct();
                    GetReferencedGlobalParameterDataFiles(avdataFiles, queue, baseDir);
                }
            }

            for (int module = 0; module < program["Modules"].asList().Count; ++module)
            {
                var macrofilters = program["Modules"].asList()[module].asStruct()["Macrofilters"].asList();
                for (int macroId = 0; macroId < macrofilters.Count; ++macroId)
                {
                    var macro = macrofilters[macroId].asStruct();

                    GetReferencedDataFilesFromSection(macro["InitializeSection"].asStruct(), baseDir, avdataFiles);

                    for (int variantId = 0; variantId < macro["Variants"].asList().Count;
                         ++variantId)
                    {
                        var variant = macro["Variants"].asList()[variantId].asStruct();
                        GetReferencedDataFilesFromSection(variant["AcquireSection"].asStruct(), baseDir, avdataFiles);
                        GetReferencedDataFilesFromSection(variant["ProcessSection"].asStruct(), baseDir, avdataFiles);
                        GetReferencedDataFilesFromSection(variant["FinalizeSection"].asStruct(), baseDir, avdataFiles);
                    }
                }
            }

            return avdataFiles;
        }

        public unsafe bool SaveProgram()
        {
            #region modules rebase

            // First points every module path into OutputDirectory, which edits the tree in place.
            // The program is then serialized, compressed at the configured level and saved
            // natively next to the rebased modules. Finally, non-code, non-data project files are
            // copied flat by file name, one per relative path. File.Copy is called without
            // overwrite and throws if a file of that name already exists there. Only the native
            // save result is returned.
            for (int module = 0; module < program["Modules"].asList().Count; ++module)
            {
                var modulePath = program["Modules"].asList()[module].asStruct()["Path"].asString();
                var newPath = SystemTools.GetRelativePath(projectDirectory + Path.DirectorySeparatorChar, modulePath.Value);
                
                // A path leaving the project folder is placed flat in OutputDirectory under its
                // file name. Any other path keeps its relative folder below OutputDirectory, and
                // missing folders are created.
                if (newPath.Contains("..")) //  convention: starting '..' or '../..' is replaced with output directory
                    newPath = Path.Combine(OutputDirectory, Path.GetFileName(modulePath.Value)); // remove any '..'
                else
                {
                    newPath = Path.Combine(OutputDirectory, newPath, Path.GetFileName(modulePath.Value));
                    if (!Directory.Exists(Path.GetDirectoryName(newPath)))
                        Directory.CreateDirectory(Path.GetDirectoryName(newPath));
                }

                modulePath.Value = newPath;
            }
            #endregion

            bool result;
            // The serialized bytes stay pinned for as long as the native SaveProgram reads them.
            fixed (byte* data = DataHelper.SerializeGarmetra(program))
            {
                var compressionLevel = (int)DRAMEVANSettings.Instance.Options.ProjectBinaryFilesSettings.BinaryFilesCompressionLevel;
                // The code file is saved under its original file name inside OutputDirectory.
                result = SaveProgram(Path.Combine(OutputDirectory, Path.GetFileName(CodeFilePath)), (IntPtr)data, compressionLevel);
            }

            // copy views and other non-code files
            foreach (var projectFile in projectFiles.Where(_pf => _pf.Type != FileType.Code && _pf.Type != FileType.Data).GroupBy(_pf => _pf.RelativePath).Select(_g => _g.First()))
                File.Copy(Path.Combine(projectDirectory, projectFile.RelativePath), Path.Combine(OutputDirectory, Path.GetFileName(projectFile.RelativePath)));

            return result;
        }

        #region DllImports

        /// <summary>
        /// Parses the serialized file list for the given version and returns two native buffers,
        /// the program description and the data file list. Both must be passed back to
        /// ReleaseProgramDescr.
        /// </summary>
        [DllImport("Executor.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        private static extern bool LoadProgramDescr(IntPtr files, string programVersion, out IntPtr programDescription, out IntPtr avdataFileList);

        /// <summary>
        /// Frees the buffers returned by LoadProgramDescr. Nothing may read them after this call.
        /// </summary>
        [DllImport("Executor.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        private static extern bool ReleaseProgramDescr(IntPtr programDescription, IntPtr avdataFileList);

        /// <summary>
        /// Writes the serialized program at stream to fileName with the given compression level.
        /// The return value is marshaled as the default 4-byte BOOL.
        /// </summary>
        [DllImport("Executor.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool SaveProgram(string fileName, IntPtr stream, int compressionLevel);

        #endregion
    }
}
