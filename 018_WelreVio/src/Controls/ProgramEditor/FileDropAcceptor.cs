/*
 * Turns a single file or folder dropped onto the program editor into filter instances.
 * WantToHandle accepts a drop only when exactly one existing path matches a recognized kind.
 * Handle repeats the same checks and adds a loader filter from NativeFiltersRepository at the
 * section index under the drop point. It stores the path, made relative to the current directory
 * when relative paths apply, as the filter's default input. A folder is tried first as a
 * deep-learning model folder, then as a folder of mostly .avdata files, and otherwise as an image
 * folder.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Garmetra;
using TallaRo.Controls;
using WelreVio.Program;
using WelreVio.Repository;
using ZENLEVIO.Common;
using ZENLEVIO.Forms;
using String = Garmetra.String;
using Environment = System.Environment;

namespace WelreVio.Controls.ProgramEditor
{
    internal static class FileDropAcceptor
    {
        /// <summary>
        /// Extensions are compared as case-insensitive suffixes of the whole path with no leading
        /// dot, so "photo.PNG" matches "png".
        /// </summary>
        private static readonly string[] images = new[] { "jpg", "jpeg", "jpe", "jfif", "png", "bmp", "dib", "tiff", "tif" };
        private static readonly string[] videos = new[] { "avi" };

        /// <summary>
        /// Every has* predicate requires exactly one dropped path, so drops of several files are
        /// refused.
        /// </summary>
        public static bool WantToHandle(DragEventArgs dragEvent)
        {
            if (!dragEvent.Data.GetDataPresent(DataFormats.FileDrop))
                return false;
            return hasImages(dragEvent) || hasVideos(dragEvent) || hasDirectories(dragEvent) ||
                   hasXmls(dragEvent) || hasInis(dragEvent)  || hasAvdata(dragEvent) || hasTxt(dragEvent);
        }

        private static bool checkExtensions(string filename, string[] extensions)
        {
            // The File.Exists check keeps a directory whose name ends in a listed extension from
            // being treated as a file.
            return File.Exists(filename) &&
                   Array.Exists(extensions, x => filename.EndsWith(x, StringComparison.OrdinalIgnoreCase));
        }

        private static bool hasImages(DragEventArgs dragEvent)
        {
            // Each predicate reads the FileDrop data again and casts it to string[], which relies
            // on the FileDrop format having been checked first.
            var filenames = ((string[])dragEvent.Data.GetData(DataFormats.FileDrop));
            return filenames.Length == 1 && checkExtensions(filenames[0], images);
        }

        private static bool hasVideos(DragEventArgs dragEvent)
        {
            var filenames = ((string[])dragEvent.Data.GetData(DataFormats.FileDrop));
            return filenames.Length == 1 && checkExtensions(filenames[0], videos);
        }

        private static bool hasDirectories(DragEventArgs dragEvent)
        {
            var filenames = ((string[])dragEvent.Data.GetData(DataFormats.FileDrop));
            // This is the only predicate that accepts a folder; all the others require an existing
            // file.
            return filenames.Length == 1 && Directory.Exists(filenames[0]);
        }

        private static bool hasXmls(DragEventArgs dragEvent)
        {
            var filenames = ((string[])dragEvent.Data.GetData(DataFormats.FileDrop));
            return filenames.Length == 1 && checkExtensions(filenames[0], new[] { "xml" });
        }

        private static bool hasInis(DragEventArgs dragEvent)
        {
            var filenames = ((string[])dragEvent.Data.GetData(DataFormats.FileDrop));
            return filenames.Length == 1 && checkExtensions(filenames[0], new[] { "ini" });
        }
        
        private static bool hasTxt(DragEventArgs dragEvent)
        {
            var filenames = ((string[])dragEvent.Data.GetData(DataFormats.FileDrop));
            return filenames.Length == 1 && checkExtensions(filenames[0], new[] { "txt" });
        }


        private static bool hasAvdata(DragEventArgs dragEvent)
        {
            var filenames = ((string[])dragEvent.Data.GetData(DataFormats.FileDrop));
            return filenames.Length == 1 && checkExtensions(filenames[0], new[] { "avdata" });
        }

        public static void Handle(DragEventArgs dragEvent, ProgramModifier controller, 
            IProgramView view, Point dragDropPosition, ICurrentProgramFilePathProvider programFilePathProvider)
        {
            // When the drop point is in no section region, nothing is added.
            var sectionRegion = view.FindSectionRegion(dragDropPosition, true);
            if (sectionRegion == null)
                return;
            var sectionIndex = sectionRegion.GetIndexAtLocation(dragDropPosition);
            // Only the first path is used; the predicates guarantee it is the only one once
            // WantToHandle has accepted the drop.
            var filename = ((string[])dragEvent.Data.GetData(DataFormats.FileDrop))[0];
            // The relative form is computed against Environment.CurrentDirectory, so the later
            // File.Exists and Directory.Exists checks on it still resolve. The predicates below
            // re-read the original absolute path from dragEvent.
            if (CanUseRelativePath(programFilePathProvider))
            {
                filename = GetRelativePath(filename);
            }
            FilterInstance filter;
            if (hasImages(dragEvent))
            {
                var loadImageFilter = NativeFiltersRepository.Instance.FindItem("LoadImage");
                filter = controller.AddFilterInstance(loadImageFilter, sectionRegion.Section,
                                                                sectionIndex);
                // AddFilterInstance can return null, and in that case no default input is set.
                if (filter == null) return;
                filter.FindInput("inFile").DefaultData = new String(filename);
            }
            else if (hasVideos(dragEvent))
            {
                var readVideoFilter = NativeFiltersRepository.Instance.FindItem("ReadVideo");
                filter = controller.AddFilterInstance(readVideoFilter, sectionRegion.Section,
                                                                sectionIndex);
                if (filter == null) return;
                filter.FindInput("inFile").DefaultData = new String(filename);
            }
            else if (hasDirectories(dragEvent))
            {
                // The bool result is ignored because nothing follows this branch.
                HandleDirectoryDrop(controller, sectionRegion, sectionIndex, filename);
            }
            else if (hasXmls(dragEvent))
            {
                var loadFileFilter = NativeFiltersRepository.Instance.FindItem("Xml_LoadFile");
                filter = controller.AddFilterInstance(loadFileFilter, sectionRegion.Section,
                                                                sectionIndex);
                if (filter == null) return;
                filter.FindInput("inFile").DefaultData = new String(filename);
            }
            else if (hasInis(dragEvent))
            {
                var loadFileFilter = NativeFiltersRepository.Instance.FindItem("INI_LoadFile");
                filter = controller.AddFilterInstance(loadFileFilter, sectionRegion.Section,
                    sectionIndex);
                if (filter == null) return;
                filter.FindInput("inFile").DefaultData = new String(filename);
            }
            else if (hasTxt(dragEvent))
            {
                var loadFileFilter = NativeFiltersRepository.Instance.FindItem("LoadText");
                filter = controller.AddFilterInstance(loadFileFilter, sectionRegion.Section,
                    sectionIndex);
                if (filter == null) return;
                filter.FindInput("inFile").DefaultData = new String(filename);
            }
            else if (hasAvdata(dragEvent))
            {
                try
                {
                    // The avdata branch reads the whole file to find its stored type. A null or
                    // empty type raises an exception, which is caught below and shown in an error
                    // message box.
                    if (!File.Exists(filename))
                        return;
                    var loadAvdataFilter = NativeFiltersRepository.Instance.FindItem("LoadObject");
                    var avdataType = ZENLEVIO.Common.Executor.ReadAvdataFileType(File.ReadAllBytes(filename), filename);
                    if (string.IsNullOrEmpty(avdataType))
                        throw new Exception("Unable to determine AVDATA type.");
                    var outputType = new PinDataType(avdataType);
                    // This overload takes the type read from the file, so the LoadObject filter is
                    // created with that data type.
                    filter = controller.AddFilterInstance(loadAvdataFilter, outputType, sectionRegion.Section,
                                                                    sectionIndex);
                    if (filter == null) return;
                    filter.FindInput("inFile").DefaultData = new String(filename);
                }
                catch(Exception ex)
                {
                    ZENLEVIO.Forms.MessageBox.Show(Translator.Tr("Unable to add AVDATA file."),
                                    ex.Message,
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// Returns true as soon as one handler adds filters. The image-enumeration fallback runs
        /// only when the deep-learning and avdata handlers both return false.
        /// </summary>
        private static bool HandleDirectoryDrop(ProgramModifier controller, SectionRegion sectionRegion,
            int sectionIndex, string filename)
        {
            if (!Directory.Exists(filename))
                return false;

            if (HandleDeepLearningDirectory(controller, sectionRegion, sectionIndex, filename))
                return true;

            if (HandleAvdataDirectoryDrop(controller, sectionRegion, sectionIndex, filename))
                return true;

            //enumerate images filter
            var enumerateImagesFilter = NativeFiltersRepository.Instance.FindItem("EnumerateImages");
            var filter = controller.AddFilterInstance(enumerateImagesFilter, sectionRegion.Section, sectionIndex);
            if (filter == null) return false;
            filter.FindInput("inDirectory").DefaultData = new String(filename);
            return true;
        }

        /// <summary>
        /// Recognizes a model folder by a pluginconfig.xml file whose /Configuration/Mode text
        /// selects a pair of filters: one that applies the model and one that deploys it.
        /// </summary>
        private static bool HandleDeepLearningDirectory(ProgramModifier controller, SectionRegion sectionRegion,
            int sectionIndex, string filename)
        {
            var pluginConfig = Path.Combine(filename, "pluginconfig.xml");
            if (!File.Exists(pluginConfig))
                return false;
            try
            {

                var doc = new System.Xml.XmlDocument();
                // With XmlResolver set to null, external resources referenced by the config file
                // are not resolved while it loads.
                doc.XmlResolver = null;
                doc.Load(pluginConfig);
                var modeNode = doc.SelectSingleNode("/Configuration/Mode");
                if (modeNode == null)
                    return false;

                var mode = modeNode.InnerText;

                string pluginName="";
                string pluginNameDeploy = "";
                switch (mode)
                {
                    case "Unsupervised":
                    {
                        pluginName = "DL_DetectAnomalies1";
                        pluginNameDeploy = "DL_DetectAnomalies1_Deploy";
                        break;
                    }
                    case "Unsupervised2":
                    {
                        pluginName = "DL_DetectAnomalies2";
                        pluginNameDeploy = "DL_DetectAnomalies2_Deploy";
                        break;
                    }
                    case "InstanceSegmentation":
                    {
                        pluginName = "DL_SegmentInstances";
                        pluginNameDeploy = "DL_SegmentInstances_Deploy";
                        break;
                    }
                    case "Supervised":
                    {
                        pluginName = "DL_DetectFeatures";
                        pluginNameDeploy = "DL_DetectFeatures_Deploy";
                        break;
                    }
                    case "Classification":
                    {
                        pluginName = "DL_ClassifyObject";
                            pluginNameDeploy = "DL_ClassifyObject_Deploy";
                        break;
                    }
                    case "PointLocalization":
                    {
                        pluginName = "DL_LocatePoints";
                        pluginNameDeploy = "DL_LocatePoints_Deploy";
                        break;
                    }
                }

                // An unrecognized mode leaves both names empty, and the method returns false only
                // if either lookup returns null.
                var filterInit = NativeFiltersRepository.Instance.FindItem(pluginNameDeploy);
                var filterApply = NativeFiltersRepository.Instance.FindItem(pluginName);

                if (filterInit == null || filterApply == null)
                    return false;
                // Both filters go to the same section index. The deploy filter's outModelId is
                // wired to the apply filter's inModelId, and the folder path becomes the deploy
                // filter's inModelDirectory.
                var filter = controller.AddFilterInstance(filterApply, sectionRegion.Section,
                    sectionIndex);
                var filter2 = controller.AddFilterInstance(filterInit, sectionRegion.Section,
                    sectionIndex);

                filter2.ParentProgram.ConnectPorts(filter2.FindOutput("outModelId"), filter.FindInput("inModelId"));
                filter2.FindInput("inModelDirectory").DefaultData = new String(filename);

            }
            catch
            {
                // Any exception, including a missing port or a null filter, counts as not handled,
                // so the caller tries the next directory handler.
                return false;
            }
            return true;
        }

        private static bool HandleAvdataDirectoryDrop(ProgramModifier controller, SectionRegion sectionRegion,
            int sectionIndex, string directory)
        {
            // Only files directly in the folder are counted, not those in subfolders.
            var files = Directory.GetFiles(directory);
            if (!files.Any())
                return false;
            var avdataFiles = files.Where(f => f.EndsWith(".avdata", StringComparison.InvariantCultureIgnoreCase)).ToArray();
            // Requires avdata files to be at least half of the files. For example, 3 avdata and 3
            // other files go on (3 > 3 is false), while 2 avdata and 3 others return false. A
            // folder with no avdata files always fails here, so avdataFiles[0] exists below.
            if (files.Length - avdataFiles.Length > avdataFiles.Length)
                return false;
            // The type read from the first avdata file sets the output type of EnumerateObjects
            // for the whole folder.
            var filename = avdataFiles[0];
            try
            {
                var enumerateObjectsFilter = NativeFiltersRepository.Instance.FindItem("EnumerateObjects");
                var avdataType = ZENLEVIO.Common.Executor.ReadAvdataFileType(File.ReadAllBytes(filename), filename);
                if (string.IsNullOrEmpty(avdataType))
                    throw new Exception("Unable to determine AVDATA type.");
                var outputType = new PinDataType(avdataType);
                var filter = controller.AddFilterInstance(enumerateObjectsFilter, outputType, sectionRegion.Section,
                                                          sectionIndex);
                if (filter == null) return false;
                filter.FindInput("inDirectory").DefaultData = new String(directory);
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Without a provider, relative paths are used when the current directory differs from the
        /// application's startup folder. With a provider, they are used only when a program file
        /// path is set.
        /// </summary>
        public static bool CanUseRelativePath(ICurrentProgramFilePathProvider pathProvider = null)
        {
            if (pathProvider == null)
                return Environment.CurrentDirectory != Application.StartupPath;
            return pathProvider.CurrentProgramFilePath != null;
        }

        /// <summary>
        /// Creates a relative path from the current directory to a file or folder.
        /// </summary>
        /// <param name="path">Contains the path that defines the destination. The path can involve a directory 
        /// or a file in a directory.</param>
        /// <returns>The relative path, or path if the paths don't share the same root.</returns>
        private static string GetRelativePath(string path)
        {
            // Paths on a different root than the current directory are returned unchanged and stay
            // absolute.
            if (Path.GetPathRoot(path) != Path.GetPathRoot(Environment.CurrentDirectory))
                return path;
            // Both paths are split on the separator and compared segment by segment with
            // case-sensitive string equality.
            string[] parts = Regex.Split(path, Regex.Escape(Path.DirectorySeparatorChar + ""));
            string[] toParts = Regex.Split(Environment.CurrentDirectory, Regex.Escape(Path.DirectorySeparatorChar + ""));

            var finalParts = new System.Collections.Generic.List<string>();
            int differentAt = 0;

            // This loop has an empty body and only advances differentAt past the shared leading
            // segments.
            for (; differentAt < toParts.Length && differentAt < parts.Length && toParts[differentAt] == parts[differentAt]; differentAt++)
            {
            }

            // For example, with current directory C:\Proj\A and path C:\Proj\img\x.png, two
            // segments are shared, one ".." is added for "A", and then "img" and "x.png" are
            // appended, giving ..\img\x.png.
            for (int i = differentAt; i < toParts.Length; i++)
            {
                finalParts.Add("..");
            }
            for (int i = differentAt; i < parts.Length; i++)
            {
                finalParts.Add(parts[i]);
            }

            return string.Join("" + Path.DirectorySeparatorChar, finalParts.ToArray());

        }

    }

}
