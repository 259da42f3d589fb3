/*
 * Creates a C++ user filter library on disk from templates embedded as resources, for a chosen
 * Visual Studio year. CreateNewUserFiltersLibrary fills a private instance, then
 * DoCreateUserFiltersLibrary checks the SDK environment variable and calls
 * PrepareSolutionFilesOnDisk. That method resolves the target folder, maps template resources to
 * target paths, stops if any target file exists, and writes the rewritten templates and icons. The
 * result describes the solution and output paths, or is UserFiltersLibraryDescription.Empty when
 * the user cancels or a step fails. When the user gave a relative directory, the paths in the
 * result are made relative to the current program file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using ZENLEVIO.Forms;
using ZENLEVIO.Common;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using WelreVio.CodeGeneration;
using MessageBox = ZENLEVIO.Forms.MessageBox;
namespace WelreVio
{
    internal class UserFilterCreator
    {
        /// <summary>
        /// User choices: LibraryName replaces "UserFilterTemplate" in file names and contents, and
        /// GlobalUserFiltersLibrary selects both the base for a relative DirectoryName and the
        /// build output directory written into the project file.
        /// </summary>
        public class UserFilterLibraryInfo
        {
            public bool GlobalUserFiltersLibrary = false;
            public string LibraryName = null;
            public string DirectoryName = null;
        }

        /// <summary>
        /// These fields and VisualStudioYear are set only by CreateNewUserFiltersLibrary, before
        /// any of the creation steps run.
        /// </summary>
        private ICurrentProgramFilePathProvider currentProgramPathProvider;
        private UserFilterLibraryInfo libraryInfo;
        private bool addExampleFiltersToSolution;

        public static string SdkVariableName
        {
            get 
            {
                // Name of the environment variable that IsSdkInstalled reads to find the SDK
                // directory.
                return @"DRAMEVAN_PROFESSIONAL_SDK5_1";
            }
        }

        /// <summary>
        /// Entry point; exceptions raised while reading template resources are not caught here and
        /// reach the caller.
        /// </summary>
        public static UserFiltersLibraryDescription CreateNewUserFiltersLibrary(UserFilterLibraryInfo libraryInfo, int visualStudioYear, ICurrentProgramFilePathProvider currentProgramPathProvider, bool addExampleFiltersToSolution)
        {
            UserFilterCreator creator = new UserFilterCreator();

            creator.currentProgramPathProvider = currentProgramPathProvider;

            creator.libraryInfo = libraryInfo;

            creator.VisualStudioYear = visualStudioYear;
            creator.addExampleFiltersToSolution = addExampleFiltersToSolution;

            var creationResult = creator.DoCreateUserFiltersLibrary();  // May return empty

            if (
                !creationResult.IsEmpty &&                  // If the creation is succesful
                !Path.IsPathRooted(libraryInfo.DirectoryName)       // And the user entered the relative path for library subdirectory
            )
            {
                // Then replace the absolute path to solution with relative path
                if (!string.IsNullOrEmpty(creationResult.Path32) && Path.IsPathRooted(creationResult.Path32))
                {
                    // Paths are made relative to CurrentProgramFilePath; null or already relative
                    // paths are left as they are.
                    creationResult.Path32 = SystemTools.GetRelativePath(currentProgramPathProvider.CurrentProgramFilePath, creationResult.Path32);
                }

                if (!string.IsNullOrEmpty(creationResult.Path64) && Path.IsPathRooted(creationResult.Path64))
                {
                    creationResult.Path64 =  SystemTools.GetRelativePath(currentProgramPathProvider.CurrentProgramFilePath, creationResult.Path64);
                }

                if (!string.IsNullOrEmpty(creationResult.Solution) && Path.IsPathRooted(creationResult.Solution))
                {
                    creationResult.Solution = SystemTools.GetRelativePath(currentProgramPathProvider.CurrentProgramFilePath, creationResult.Solution);
                }
            }

            return creationResult;
        }

        /// <summary>
        /// True only when the variable is set and names an existing directory; the variable name is
        /// returned even on success so the caller can show it.
        /// </summary>
        private bool IsSdkInstalled(out string envVarName)
        {
            // SDK detection
            envVarName = SdkVariableName;
            string sdkDir = Environment.GetEnvironmentVariable(envVarName);
            if (sdkDir == null)
            {
                return false;
            }

            if (!Directory.Exists(sdkDir))
            {
                return false;
            }

            return true;
        }

        private UserFiltersLibraryDescription DoCreateUserFiltersLibrary()
        {
            if (!IsSdkInstalled(out string envVarName))
            {
                // A missing SDK does not stop creation: only a Yes answer continues, and any other
                // answer returns Empty.
                if (MessageBox.Show(
                    Translator.Tr("Do you want to continue without SDK?"),
                    Translator.Tr("SDK of WelreVio is not installed properly. '{0}' environment variable could not be found or is invalid. Please restart WelreVio. If the problem reappears, try to reinstall WelreVio.", envVarName),
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Error
                ) != DialogResult.Yes)
                {
                    return UserFiltersLibraryDescription.Empty;
                }
            }

            return PrepareSolutionFilesOnDisk();
        }

        /// <summary>
        /// Selects the year-specific .sln and .vcxproj templates and the Visual Studio version
        /// recorded in the result.
        /// </summary>
        public int VisualStudioYear { get; private set; }
        private UserFiltersLibraryDescription PrepareSolutionFilesOnDisk()
        {
            string sourcesFolder = PrepareDirectoryForSolutionFiles();
            if (sourcesFolder == null)
            {
                // Prepare failed
                return UserFiltersLibraryDescription.Empty;
            }

            // Keys are resource name suffixes and values are full target paths.
            Dictionary<string, string> projectFileNames = GatherTemplateFiles(sourcesFolder);
            if (projectFileNames == null)
            {
                // Located files failed
                return UserFiltersLibraryDescription.Empty;
            }

            string solutionPath = null;
            // The solution path is the target ending in .sln, which is LibraryName.sln in the
            // source folder.
            foreach (string filePath in projectFileNames.Values)
            {
                if (filePath.EndsWith(".sln", StringComparison.OrdinalIgnoreCase))
                {
                    solutionPath = filePath;
                    break;
                }
            }

            // Preliminarily check if the files do not exist
            foreach (string fileName in projectFileNames.Values)
            {
                // The check runs over all targets before any template is written, so a name clash
                // stops creation without writing a template file.
                if (File.Exists(fileName))
                {
                    MessageBox.Show(
                        Translator.Tr("File already exists"),
                        string.Format(Translator.Tr("File '{0}' already exists. Please use a different name."), fileName),
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Warning
                    );
                    // File already exists
                    return UserFiltersLibraryDescription.Empty;
                }
            }

            // Path64 starts as null and is filled by CopyFilesContent only for a library that is
            // not global; the version comes from the installed Visual Studio whose Year matches
            // VisualStudioYear.
            var creationResult = new UserFiltersLibraryDescription(null, null, solutionPath, VisualStudioDetails.InstalledVisualStudios.FirstOrDefault(vs => vs.Year == VisualStudioYear).Version);

            // Passed by ref so CopyFilesContent can store the preliminary 64-bit output path in
            // the result.
            CopyFilesContent(projectFileNames, sourcesFolder, ref creationResult);

            // Create 'bin' subdirectory for outputting user filters
            Directory.CreateDirectory(Path.Combine(sourcesFolder, @"bin"));

            // Example libraries get the example icons, and others get generic template icons under
            // the names Icon_16.png and Icon_48.png, all placed in bin.
            if (addExampleFiltersToSolution)
            {
                Properties.Resources.CustomThreshold_16_png.Save(Path.Combine(sourcesFolder, @"bin", "CustomThreshold_16.png"));
                Properties.Resources.CustomThreshold_48_png.Save(Path.Combine(sourcesFolder, @"bin", "CustomThreshold_48.png"));
            }
            else
            {
                Properties.Resources.UserFilterTemplate_16_png.Save(Path.Combine(sourcesFolder, @"bin", "Icon_16.png"));
                Properties.Resources.UserFilterTemplate_48_png.Save(Path.Combine(sourcesFolder, @"bin", "Icon_48.png"));
            }

            return creationResult;
        }

        public static string GlobalUserFiltersRootDirectory
        {
            get
            {
                // Base for relative DirectoryName values of global libraries: a "Sources" folder
                // under DRAMEVANSettings.LocalDirectory.
                return Path.Combine(DRAMEVANSettings.LocalDirectory, "Sources");
            }
        }

        /// <summary>
        /// A rooted DirectoryName is used as it stands in both modes; a relative one is joined to
        /// GlobalUserFiltersRootDirectory for global libraries, or to the folder holding the
        /// current program file otherwise. Returns null after a warning when the program has not
        /// been saved and a relative path was given.
        /// </summary>
        private string PrepareDirectoryForSolutionFiles()
        {
            string sourcesFolder;

            if (libraryInfo.GlobalUserFiltersLibrary)
            {
                if (Path.IsPathRooted(libraryInfo.DirectoryName))
                {
                    // Absolute path is chosen
                    sourcesFolder = libraryInfo.DirectoryName;
                }
                else
                {
                    // Library folder inside the 'Sources' folder is chosen
                    sourcesFolder = Path.Combine(GlobalUserFiltersRootDirectory, libraryInfo.DirectoryName);
                }
            }
            else
            {
                if (Path.IsPathRooted(libraryInfo.DirectoryName))
                {
                    // Absolute path is chosen
                    sourcesFolder = libraryInfo.DirectoryName;
                }
                else
                {
                    // A subdirectory of the project is chosen
                    sourcesFolder = currentProgramPathProvider.CurrentProgramFilePath;
                    if (string.IsNullOrEmpty(sourcesFolder))
                    {
                        sourcesFolder = "";
                        MessageBox.Show(
                            Translator.Tr("Cannot use relative path"),
                            Translator.Tr("Relative path is not allowed for project that has not been saved."),
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Warning
                        );
                        return null;
                    }
                    sourcesFolder = Path.GetDirectoryName(sourcesFolder);
                    sourcesFolder = Path.Combine(sourcesFolder, libraryInfo.DirectoryName);
                }
            }
            
            if (!Directory.Exists(sourcesFolder))
            {
                // Creates any missing parent directories as well.
                Directory.CreateDirectory(sourcesFolder);
            }
            return sourcesFolder;
        }

        /// <summary>
        /// Picks the template resources for VisualStudioYear and the source variant:
        /// UserFilterTemplate.cpp with examples, UserFilterTemplate2.cpp without, both written as
        /// one .cpp file. For LibraryName "MyLib" and year 2019, the key
        /// "UserFilterTemplate_vs2019.sln" maps to the path of MyLib.sln in sourcesFolder.
        /// </summary>
        private Dictionary<string, string> GatherTemplateFiles(string sourcesFolder)
        {
            bool addExamples = this.addExampleFiltersToSolution;

            Dictionary<string, string> projectFileNames = new Dictionary<string, string>
            {
                { $"UserFilterTemplate_vs{VisualStudioYear}.sln", "UserFilterTemplate.sln" },
                { $"UserFilterTemplate_vs{VisualStudioYear}.vcxproj", "UserFilterTemplate.vcxproj" },
                { addExamples ? "UserFilterTemplate.cpp" : "UserFilterTemplate2.cpp", "UserFilterTemplate.cpp" },
                { "UserFilterTemplate.h", "UserFilterTemplate.h" },
            };
            var projectFileNames2 = new Dictionary<string, string>();
            foreach (var p in projectFileNames)
            {
                string fileName = Path.Combine(sourcesFolder, p.Value.Replace("UserFilterTemplate", libraryInfo.LibraryName));
                // Replace 'TEMPLATE_X64' with the name from chosen project
                fileName = Regex.Replace(fileName, libraryInfo.LibraryName + @"_x..", libraryInfo.LibraryName);
                projectFileNames2.Add(p.Key, fileName);
            }
            return projectFileNames2;
        }

        

        /**
         * This method:
         * 1. Reads the template files from resources.
         * 2. Read their content changes their content to change all the "TEMPLATE" and "TEMPLATE_X64" keywords into values derived from the new solution name.
         * 3. Saves their content into separate files on disk and checks the solution and project file names.
         */
        private bool CopyFilesContent(Dictionary<string, string> projectFileNames, string sourcesFolder, ref UserFiltersLibraryDescription creationResult)
        {
            // Generate random identifiers for files synchronization
            string projId = Guid.NewGuid().ToString("B").ToUpperInvariant();
            string fltId = Guid.NewGuid().ToString("B").ToUpperInvariant();

            foreach (KeyValuePair<string, string> pair in projectFileNames)
            {
                // The resource name is "WelreVio.Resources.UserFilterTemplate." followed by the
                // key; missing or empty content throws instead of writing an empty file.
                string contents = MainWindow.ReadTextFromStream("WelreVio.Resources.UserFilterTemplate." + pair.Key);
                if (string.IsNullOrEmpty(contents))
                {
                    throw new Exception("Resource file not found");
                }
                // Every template name is replaced first, so the per-type patterns below search for
                // LibraryName.
                contents = contents.Replace("UserFilterTemplate", libraryInfo.LibraryName);
                string extension = Path.GetExtension(pair.Value).ToLower();

                // Encoding
                Encoding encoding = Encoding.UTF8;

                if (extension == ".sln")
                {
                    // Replace '_x64'/'x32' with *
                    contents = Regex.Replace(contents, libraryInfo.LibraryName + @"_x..", libraryInfo.LibraryName);
                    contents = Regex.Replace(contents, libraryInfo.LibraryName + @"_vs20..", libraryInfo.LibraryName);
                    // The template's fixed GUIDs are swapped for the fresh ones generated above.
                    contents = Regex.Replace(contents, "{25DCDCAB-88EC-4041-8E46-0386E7233BD3}", projId);
                    contents = Regex.Replace(contents, "{A16AE395-F328-403B-9897-8CCD0522F3A6}", fltId);
                }
                else if (extension == ".vcproj" || extension == ".vcxproj")
                {
                    string directory, outDirElementContent;

                    // A library that is not global builds into a "bin\" folder next to the
                    // solution, which is created here, and the result gets the preliminary path
                    // bin\LibraryName_x64.dll. A global library builds into
                    // GlobalUserFiltersBaseDirectory\$(PlatformName)\, where MSBuild expands the
                    // platform name at build time.
                    if (!libraryInfo.GlobalUserFiltersLibrary)
                    {
                         // Change path to the 'bin' subdirectory
                        directory = $@"bin{Path.DirectorySeparatorChar}";

                        // Create the 'bin' directory
                        string subInstallationDir = Path.Combine(Path.GetDirectoryName(creationResult.Solution), directory);
                        DirectoryInfo info = new DirectoryInfo(subInstallationDir);
                        if (!info.Exists) 
                        { 
                            info.Create(); 
                        }

                        // Set the preliminary output file path
                        creationResult.Path64 = Path.Combine(subInstallationDir, libraryInfo.LibraryName + "_x64.dll");
                    }
                    else
                    {
                        // Change the output directory to point to the global user filters directory
                        directory = $@"{Path.Combine(DRAMEVANSettings.GlobalUserFiltersBaseDirectory, "$(PlatformName)")}{Path.DirectorySeparatorChar}";
                    }
                    
                   
                    outDirElementContent = "<OutDir>" + directory + "</OutDir>";

                    // Change OutDir setting
                    contents = Regex.Replace(contents, "<OutDir>[A-Za-z_0-9.\\\\]*</OutDir>", outDirElementContent);
                    contents = Regex.Replace(contents, "{A16AE395-F328-403B-9897-8CCD0522F3A6}", fltId);

                    // Set the Windows SDK to the newest one installed
                    if (WindowsSdk.AvailableSdks.Any())
                    {
                        string sdkElement = $@"<WindowsTargetPlatformVersion>{WindowsSdk.Newest.WindowsVersion}</WindowsTargetPlatformVersion>";
                        var sdkVersionRegex = new Regex(@"<WindowsTargetPlatformVersion>[\d.]*</WindowsTargetPlatformVersion>", RegexOptions.Compiled);
                        if (sdkVersionRegex.IsMatch(contents))
                        {
                            contents = sdkVersionRegex.Replace(contents, sdkElement);
                        }
                        else
                        {
                            var globalsRegex = new Regex(@"<PropertyGroup Label=""Globals"">", RegexOptions.Compiled);
                            contents = globalsRegex.Replace(contents, m => m.Value + "\r\n    " + sdkElement);
                        }
                    }
                }
                else if (extension == ".h")
                {
                    // Make unique include guards
                    string includeGuardName = Path.GetFileName(pair.Value);
                    // The include guard comes from the target file name, so "MyLib.h" gives
                    // "MYLIB_H".
                    contents = contents.Replace("_USERFILTER_TEMPLATE_H", includeGuardName.ToUpperInvariant().Replace('.', '_'));
                    
                }

                // Save the file on disk
                try
                {
                    File.WriteAllText(pair.Value, contents, encoding);
                }
                catch (Exception ex)
                {
                    // A write failure shows the path and the exception message, then returns
                    // false; files written earlier stay on disk.
                    MessageBox.Show(Translator.Tr("Cannot create file"), string.Format(Translator.Tr("File '{0}' cannot be created."), pair.Value) + Environment.NewLine + ex.Message, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
            }
            return true;
        }
    }
}
