using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace TallaRo.Data.Dialogs.DeepLearning
{
    public class ServiceHelper : IServiceHelper
    {
        /// <summary>
        /// The install location is read from the registry on every access.
        /// </summary>
        private string ServiceDir => Path.Combine (DeepLearningLocator.GetPathFromRegistry(), "Service");

        /// <summary>
        /// Path to DL service exe
        /// </summary>
        public string ServicePath =>
            new List<string>
                {
                    Path.Combine(ServiceDir, "service.exe"),
                    Path.Combine(ServiceDir, "server.exe")
                }
                .FirstOrDefault(File.Exists);

        /// <summary>
        /// Returns true if service is insalled (by making sure the expected program file exists)
        /// </summary>
        public bool IsServiceInstalled => !String.IsNullOrEmpty(ServicePath);

        /// <summary>
        /// Does not check IsServiceInstalled first; with no executable found, FileName is null and
        /// the start fails.
        /// </summary>
        public void StartService ()
        {
            ProcessStartInfo startInfo = new ProcessStartInfo
            {
                FileName = ServicePath,
                WorkingDirectory = ServiceDir
            };

            Process.Start(startInfo);
        }
    }
}
