/*
 * Holds one tracked library: the DLL path it was registered under and its description from the
 * project file. Relative paths in the description are resolved against the current program file's
 * directory each time they are read. InfoChanged is raised when the description is replaced with a
 * value that is not equal to the old one.
 */
using System;
using System.IO;
using ZENLEVIO.Common;

namespace WelreVio
{
    public class UserFiltersLibraryInfo
    {
        readonly ICurrentProgramFilePathProvider _currentProgramFilePathProvider;

        public UserFiltersLibraryInfo(UserFiltersLibraryDescription infoFromAvproj, string loadedDllFullPath, ICurrentProgramFilePathProvider currentProgramFilePathProvider)
        {
            _infoFromAvproj = infoFromAvproj;
            _currentProgramFilePathProvider = currentProgramFilePathProvider;
            LoadedDllFullPath = loadedDllFullPath;
        }
        /// <summary>
        /// File name only; IsLibraryAllowedToBeLoaded compares entries by this value.
        /// </summary>
        public string LibraryName
        {
            get { return Path.GetFileName(LoadedDllFullPath); }
        }

        public bool LibraryLoadedAtTheMoment { get; set; }
        public String LoadedDllFullPath { get; private set; }

        /// <summary>
        /// Always the 64-bit path; the 32-bit path is available only through LibraryFullPath32.
        /// </summary>
        public String LibraryFullPath
        {
            get { return LibraryFullPath64; }

        }

        public String LibraryFullPath32
        {
            get { return LibraryFulPathCommon(_infoFromAvproj.Path32); }
        }

        public String LibraryFullPath64
        {
            get { return LibraryFulPathCommon(_infoFromAvproj.Path64); }
        }

        public String SolutionFullPath
        {
            get { return LibraryFulPathCommon(_infoFromAvproj.Solution); }
        }
       
        /// <summary>
        /// Writes to the stored description directly, bypassing the InfoFromAvproj setter, so
        /// InfoChanged is not raised.
        /// </summary>
        public bool PreventDeploy
        {
            get { return _infoFromAvproj.PreventDeploy; }
            set { _infoFromAvproj.PreventDeploy = value; }
        }
        /// <summary>
        /// Returns null for an empty path. A rooted path is used as given; a relative one is
        /// combined with the program file's directory at each call, and both are normalized. For
        /// example, program C:\P\a.avproj and "lib\F.dll" give C:\P\lib\F.dll.
        /// </summary>
        private String LibraryFulPathCommon(String path)
        {
            if (String.IsNullOrEmpty(path))
            {
                return null;
            }

            string result = path;
            if (!Path.IsPathRooted(path))
            {
                string programDirectory = Path.GetDirectoryName(_currentProgramFilePathProvider.CurrentProgramFilePath);
                if (programDirectory != null)
                {
                    result = Path.Combine(programDirectory, result);
                }
            }

            result = Path.GetFullPath(result);

            return result;
        }

        private UserFiltersLibraryDescription _infoFromAvproj;

        public UserFiltersLibraryDescription InfoFromAvproj
        {
            get { return _infoFromAvproj; }
            set
            {
                // Assigning a value that is equal to the current one, as judged by Equals, changes
                // nothing and raises no event.
                if (!_infoFromAvproj.Equals(value))
                {
                    _infoFromAvproj = value;
                    if (InfoChanged != null) { InfoChanged(this, EventArgs.Empty); }
                }
            }
        }
        public event EventHandler InfoChanged;
    }
}
