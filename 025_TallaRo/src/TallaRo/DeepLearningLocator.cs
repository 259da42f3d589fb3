/*
 * Builds file system paths for the deep learning components. A product name derived from the
 * executing assembly's version is used in two places: the HKLM registry subkey that holds the
 * install path, and the examples folder under common application data. The editor is expected to
 * sit next to the executing assembly.
 */
#region Using directives

using System;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using Microsoft.Win32;
using System.Collections.Generic;

#endregion

namespace TallaRo
{
    public static class DeepLearningLocator
    {
        #region Static data for information about package that is accessed in hard to refactor code

        /// <summary>
        /// For example, assembly version 5.3.x gives "TallaRo Deep Learning 5.3", and any build
        /// number of 1000 or more gives "TallaRo Deep Learning Trunk".
        /// </summary>
        private static string ProductName()
        {
            Version productVersion = Assembly.GetExecutingAssembly().GetName().Version;

            string majorMinor = string.Format("{0}.{1}", productVersion.Major, productVersion.Minor);
            if (productVersion.Build >= 1000)
            { // build numbers >= 1000 are considered master branch builds
                majorMinor = "Trunk";
            }

            return string.Format("TallaRo Deep Learning {0}", majorMinor);
        }
        #endregion

        #region Registry key accessors

        private const string RegistryKeyTemplate = @"SOFTWARE\TallaRo\{0}";

        /// <summary>
        /// The 32-bit registry view is checked before the 64-bit one. The first view where the
        /// subkey exists wins, even if its Path value is missing, which gives an empty string. If
        /// neither view has the subkey, the result is also an empty string.
        /// </summary>
        public static string GetPathFromRegistry()
        {
            List<RegistryView> registryViews = new List<RegistryView>();
            registryViews.Add(RegistryView.Registry32);
            registryViews.Add(RegistryView.Registry64);

            string value = string.Empty;
            foreach(var view in registryViews)
            {
                using (RegistryKey localKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, view))
                using (RegistryKey tallaRoKey = localKey.OpenSubKey(string.Format(RegistryKeyTemplate, ProductName())))
                {
                    if (tallaRoKey == null)
                        continue;

                    value = (string)tallaRoKey.GetValue("Path") ?? "";
                    break;
                }
            }

            return value;
        }
        #endregion

        #region Finding item locations

        public static string GetDeepLearningEditorPath()
        {
            string asssemblyPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            return Path.Combine(asssemblyPath, "DeepLearningEditor.exe");
        }

        /// <summary>
        /// When the registry gives an empty path, Path.Combine returns the relative path
        /// "Filters\AvlDlFilters.dll".
        /// </summary>
        public static string GetDeepLearningFiltersPath()
        {
            string path = GetPathFromRegistry();
            return Path.Combine(path, "Filters", "AvlDlFilters.dll");
        }

        public static string GetDeepLearningStudioExamplesPath()
        {
            string dataPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            return Path.Combine(dataPath, "TallaRo", ProductName(), "Examples");
        }
        #endregion
    }
}
