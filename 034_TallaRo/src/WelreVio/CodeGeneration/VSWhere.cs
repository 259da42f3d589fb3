/*
 * Finds the vswhere tool, runs it once to list installed Visual Studio and Build Tools instances,
 * and exposes them filtered by product. The static constructor calls PrepareVSWhereExecutable
 * before PopulateVSInstances, because the second reads the path the first sets. If the tool cannot
 * be found or run, the instance list stays empty instead of an exception escaping.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml.Serialization;
using Microsoft.VisualStudio;

namespace WelreVio.CodeGeneration
{
    internal class VSWhere
    {
        private static string VSWherePath;
        private static List<VSInstance> instances;

        private static void PrepareVSWhereExecutable()
        {
            // The copy next to this assembly is preferred; the PATH lookup below runs only when it
            // is absent, and only on Windows (elsewhere there is no `where` and no Visual Studio).
            VSWherePath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "vswhere.exe");

            if (!string.IsNullOrEmpty(VSWherePath) && !File.Exists(VSWherePath) && Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                var whereProcess = new Process
                {
                    StartInfo = new ProcessStartInfo("where", "vswhere")
                    {
                        CreateNoWindow = true,
                        WindowStyle = ProcessWindowStyle.Hidden,
                        UseShellExecute = false,
                        RedirectStandardError = true,
                        RedirectStandardOutput = true
                    }
                };
                string path = string.Empty;
                // Each output line naming an existing file overwrites path, so the last such line
                // printed by where wins.
                whereProcess.OutputDataReceived += (s, e) =>
                {
                    try
                    {
                        if (e.Data != null && File.Exists(e.Data))
                            path = e.Data;
                    }
                    catch
                    {
                    }
                };
                whereProcess.Start();
                whereProcess.BeginOutputReadLine();
                whereProcess.WaitForExit();

                if (!string.IsNullOrEmpty(path))
                    VSWherePath = path;
            }
            // A null path makes the later File.Exists check false, so no process is started.
            if (!File.Exists(VSWherePath))
                VSWherePath = null;
        }

        private static void PopulateVSInstances()
        {
            instances = new List<VSInstance>();

            if (File.Exists(VSWherePath))
            {
                var psInfoBuilder = new StringBuilder(@"-all -prerelease -format xml");
                // Adds one -products argument for each Product value except Unknown, written as
                // the enum's full type name, a dot and the member name.
                foreach (var product in Enum.GetValues(typeof(Product)).Cast<Product>()
                    .Where(product => product != Product.Unknown)
                    .Select(name => $"{typeof(Product).FullName}.{name}"))
                {
                    psInfoBuilder.Append($" -products {product}");
                }

                var psInfo = new ProcessStartInfo(VSWherePath)
                {
                    Arguments = psInfoBuilder.ToString(),
                    CreateNoWindow = true,
                    WindowStyle = ProcessWindowStyle.Hidden,
                    UseShellExecute = false,
                    RedirectStandardError = true,
                    RedirectStandardOutput = true
                };

                Process process = null;
                var outputBuilder = new StringBuilder();
                try
                {
                    var sem = new System.Threading.SemaphoreSlim(0);
                    process = new Process { StartInfo = psInfo };
                    // A null Data marks the end of output and releases the semaphore. Lines are
                    // appended without separators, which the XML parser accepts.
                    process.OutputDataReceived += (s, e) =>
                    {
                        if (e.Data != null)
                            outputBuilder.Append(e.Data);
                        else
                            sem.Release();
                    };
                    process.Start();
                    process.BeginOutputReadLine();

                    // Waits up to 10 seconds for the end of output. On a timeout with the process
                    // still running, the process is killed and nothing is parsed; if it timed out
                    // but the process had already exited, the collected output is still parsed.
                    if (!sem.Wait(TimeSpan.FromSeconds(10)) && !process.HasExited)
                        process.Kill();
                    else
                    {
                        var serializer = new XmlSerializer(typeof(VSInstances), new XmlAttributeOverrides());
                        using (var reader = new StringReader(outputBuilder.ToString()))
                            instances.AddRange((serializer.Deserialize(reader) as VSInstances)?.Instances);
                    }
                }
                catch
                {
                    // Suppress exceptions -- VS shouldn't be available, so simply ignore it.
                }
            }
        }

        static VSWhere()
        {
            PrepareVSWhereExecutable();
            PopulateVSInstances();
        }

        /// <summary>
        /// Each property filters the static list again on every enumeration. Unknown products are
        /// never returned, and Build Tools appear only in BuildToolsInstallations and
        /// Installations.
        /// </summary>
        public static IEnumerable<VSInstance> VisualStudioInstallations => from instance in instances
                                                                           where instance.Product != Product.Unknown && instance.Product != Product.BuildTools
                                                                           select instance;
        public static IEnumerable<VSInstance> BuildToolsInstallations => from instance in instances
                                                                         where instance.Product == Product.BuildTools
                                                                         select instance;
        public static IEnumerable<VSInstance> Installations => from instance in instances where instance.Product != Product.Unknown select instance;
    }
}
