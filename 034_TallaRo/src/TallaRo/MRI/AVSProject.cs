/*
 * Loads a project description from XML into a list of typed file paths plus optional runner
 * settings, then finds which data files in the project folder its sources mention. FromXml reads
 * the root element's attributes and scans the rest of the document. It deserializes the settings
 * element and collects file entries from the Files element. After parsing, FindDataFiles reads
 * each program and module source line by line to decide which .avdata files are referenced.
 * Instances are built only through FromXml, which fills every list before returning.
 */
using TallaRo.MRI.Generator;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;

namespace TallaRo.MRI
{
    class AVSProject
    {
        public enum ProjectFileType
        {
            None,
            Program,
            Module,
            UserFilter
        }

        List<ProjectFile> files;
        List<string> dataFiles;

        public string Name { get; private set; }
        public string Version { get; private set; }
        public string StartupProgramName { get; private set; }
        public string Edition { get; private set; }
        public LibraryGenerationSettings MacrofilterRunnerSettings { get; set; }

        private struct ProjectFile
        {
            private ProjectFileType type;
            private string path;

            public ProjectFileType Type { get => type; }
            public string Path { get => path; }

            public ProjectFile(string path, ProjectFileType type)
            {
                this.path = path;
                this.type = type;
            }
        }

        /// <summary>
        /// FirstOrDefault on the struct list gives a default ProjectFile when no program entry
        /// exists, so this returns null.
        /// </summary>
        public string Program => files.FirstOrDefault(file => file.Type == ProjectFileType.Program).Path;

        private AVSProject()
        {
            files = new List<ProjectFile>();
        }

        private static ProjectFileType GetFileType(string nodeName)
        {
            // Names are matched case-insensitively; any other element maps to None and is ignored.
            switch (nodeName.ToLowerInvariant())
            {
                case "program":
                    return ProjectFileType.Program;
                case "lib":
                    return ProjectFileType.Module;
                case "userfilters":
                    return ProjectFileType.UserFilter;
                default:
                    return ProjectFileType.None;
            }
        }

        public static AVSProject FromXml(string projectPath)
        {
            AVSProject avsProject = new AVSProject();
            using (XmlReader reader = XmlReader.Create(projectPath))
            {
                if (reader.ReadToFollowing("TallaRoProject"))
                {
                    avsProject.Name = reader.GetAttribute("Name");
                    avsProject.Version = reader.GetAttribute("Version");
                    // A missing StartUpProgramName defaults to Main, and a missing Product to an
                    // empty edition.
                    avsProject.StartupProgramName = reader.GetAttribute("StartUpProgramName") ?? "Main";
                    avsProject.Edition = reader.GetAttribute("Product") ?? string.Empty;

                    reader.MoveToElement();
                }
                while (reader.Read())
                {
                    if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("MacroRunnerLibSettings"))
                    {
                        XmlSerializer serializer = new XmlSerializer(typeof(LibraryGenerationSettings));
                        LibraryGenerationSettings settings;
                        // ReadOuterXml returns the whole element and moves the reader past it, so
                        // the outer loop resumes after the settings block.
                        using (StringReader sr = new StringReader(reader.ReadOuterXml()))
                            settings = (LibraryGenerationSettings)serializer.Deserialize(sr);

                        // Settings that deserialize as empty are replaced by the defaults before
                        // the project path is attached.
                        if (settings.IsEmpty)
                            settings = LibraryGenerationSettings.DefaultSettings;
                        settings.AVProjPath = projectPath;
                        avsProject.MacrofilterRunnerSettings = settings;
                    }
                    else if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("Files"))
                    {
                        // This loop reads to the end of the document, not just to the end of
                        // Files. Any later program, lib or userfilters element therefore counts,
                        // and a settings element placed after Files is never reached.
                        while (reader.Read())
                        {
                            if (reader.NodeType == XmlNodeType.Element)
                            {
                                ProjectFileType fileType = GetFileType(reader.Name);
                                switch (fileType)
                                {
                                    case ProjectFileType.Program:
                                    case ProjectFileType.Module:
                                    case ProjectFileType.UserFilter:
                                        // Entries without the expected path attribute are skipped.
                                        if (reader.MoveToAttribute(GetPathAttributeName(fileType)))
                                        {
                                            avsProject.files.Add(new ProjectFile(reader.Value, fileType));
                                            reader.MoveToElement();
                                        }
                                        break;
                                }
                            }
                        }
                    }
                }
            }
            // Data files are searched in the project file's own folder. ToList runs the iterator
            // at once, so the sources are read during FromXml.
            avsProject.dataFiles = FindDataFiles(Path.GetDirectoryName(Path.GetFullPath(projectPath)), avsProject.files).ToList();

            return avsProject;
        }

        private static string GetPathAttributeName(ProjectFileType type)
        {
            switch (type)
            {
                case ProjectFileType.Program:
                case ProjectFileType.Module:
                    return "Path";
                case ProjectFileType.UserFilter:
                    // User filters carry a separate path per bitness; Path64 is chosen when the
                    // running process has 8-byte pointers.
                    return IntPtr.Size == 8 ? "Path64" : "Path32";
                default:
                    return string.Empty;
            }
        }

        public IEnumerable<string> GetFiles(ProjectFileType type)
        {
            return files.Where(f => f.Type == type).Select(f => f.Path);
        }

        public IEnumerable<string> GetFiles()
        {
            return files.Select(f => f.Path);
        }

        public IEnumerable<string> GetDataFiles()
        {
            return dataFiles;
        }

        private static IEnumerable<string> FindDataFiles(string projectDirectory, List<ProjectFile> files)
        {
            // Only the top level of the project folder is searched, and files are compared by name
            // without their directory.
            List<string> dataFiles = Directory.EnumerateFiles(projectDirectory, "*.avdata").Select(f => Path.GetFileName(f)).ToList();

            foreach (var file in files.Where(f =>
                                        f.Type == ProjectFileType.Module ||
                                        f.Type == ProjectFileType.Program))
            {
                // Stops opening sources once every data file has been matched.
                if (dataFiles.Count == 0) break;

                // Relative source paths are resolved against the project folder.
                using (var reader = new StreamReader(Path.Combine(projectDirectory, file.Path)))
                {
                    while (!reader.EndOfStream && dataFiles.Count > 0)
                    {
                        string line = reader.ReadLine();
                        if (!string.IsNullOrEmpty(line))
                        {
                            for (int i = 0; i < dataFiles.Count;)
                            {
                                // A plain substring test, so a line containing xb.avdata also
                                // matches a data file named b.avdata. Each match is yielded once
                                // and removed, and i is not advanced after a removal because the
                                // next name has moved into slot i.
                                if (line.Contains(dataFiles[i]))
                                {
                                    yield return dataFiles[i];
                                    dataFiles.RemoveAt(i);
                                }
                                else
                                    ++i;
                            }
                        }
                    }
                }
            }
        }
    }
}
