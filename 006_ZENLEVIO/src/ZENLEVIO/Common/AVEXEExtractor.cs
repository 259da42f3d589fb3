/*
 * Reads a packed executable file, checks its plain header, decrypts the rest, and splits the
 * result into a project XML description, a program code buffer and an optional HMI XML document.
 * ExtractExeFile runs the whole path. It checks the five-byte marker and a four-byte version
 * number, then hands the remaining bytes to AVExeEncryptor.Decrypt. It then reads the decrypted
 * buffer as length-prefixed blocks through one BinaryReader. The blocks must be read in the order
 * description, program, HMI, because each helper consumes its block and leaves the reader at the
 * next prefix. The description document supplies the version check, the optional start-up name,
 * the project id and the library lists.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml;
using TallaRo;
using TallaRo.IO;

namespace ZENLEVIO.Common
{
    /// <summary>
    /// Class represents executor/executable incompatibility.
    /// </summary>
    public class InvalidVersionException : ApplicationException
    {
        /// <summary>
        /// Thrown by ExtractExeFile when the executable's Version attribute differs from the
        /// running assembly's three-part version string.
        /// </summary>
        public InvalidVersionException()
        {
        }

        public InvalidVersionException(string message) : base(message)
        {
        }
    }

 
    /// <summary>
    /// Class extracts .avexe file.
    /// </summary>
    public static class AVExeExtractor
    {
        private static string ExecutorVersionString
        {
            // ToString(3) keeps only Major.Minor.Build, so assembly version 5.3.0.1234 yields
            // "5.3.0". The executable's Version attribute must match this text exactly, so "5.3"
            // would fail.
            get { return Assembly.GetExecutingAssembly().GetName().Version.ToString(3); }
        }

        #region ExtractExeFile
        /// <summary>
        /// Extracts .avexe file.
        /// </summary>
        /// <param name="fileName">File to extract.</param>
        /// <param name="program">Extracted program code.</param>
        /// <param name="hmi">Extracted hmi configuration, may be null.</param>
        /// <param name="localDllLibraries">Extracted list with description of local .dll libraries.</param>
        /// <param name="excludedAvlibFiles">Extraced list with files exclude from executable.</param>
        /// <param name="avexeVersion">Contains extracted .avexe version tag.</param>
        /// <param name="startUpMacroName">Name of macro that should be started on executable run. Lack of property in xml is ignored.</param>
        /// <param name="projectId">Project identifier, set when present in the executable.</param>
        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope")]
        public static void ExtractExeFile(string fileName, out byte[] program, out XmlDocument hmi,  out List<UserFiltersLibraryDescription> localDllLibraries, out List<string> excludedAvlibFiles, out string avexeVersion, ref string startUpMacroName, ref uint? projectId)
        {
            // Declared outside the file scope so the file is closed before parsing starts on the
            // decrypted copy in memory.
            byte[] decrypted = null;
            using (var fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
            {
                // The underscore text only sizes a five-byte buffer. Read overwrites it with the
                // first five bytes of the file, which must spell AVEXE.
                var headerBuffer = Encoding.ASCII.GetBytes("_____");
                fileStream.Read(headerBuffer, 0, headerBuffer.Length);
                if (!Encoding.ASCII.GetString(headerBuffer).Equals("AVEXE"))
                {
                    var message = "File is not a valid WelreVio executable.";
                    Log.Instance.WriteMessage(LogLevel.Error, message);
                    throw new FormatException(message);
                }

                // check version number
                var version_buf = new byte[4];
                fileStream.Read(version_buf, 0, 4);
                // The next four bytes are converted with BitConverter into an Int32 that must
                // equal 2. Any other value stops with FormatException before decryption is
                // attempted.
                if (BitConverter.ToInt32(version_buf, 0) != 2)
                {
                    var message = "File is not a valid WelreVio executable version.";
                    Log.Instance.WriteMessage(LogLevel.Error, message);
                    throw new FormatException(message);
                }

                // extract other bytes
                var data = new byte[fileStream.Length - fileStream.Position];
                // Everything after the nine header bytes (five marker bytes plus four version
                // bytes) is the encrypted payload, so a 1009-byte file gives a 1000-byte buffer.
                fileStream.Read(data, 0, data.Length);

                // decrypt
                decrypted = AVExeEncryptor.Decrypt(data);
            }

            // extract components
            using (var dataStream = new MemoryStream(decrypted))
            {
                using (var reader = new BinaryReader(dataStream))
                {
                    // The first block is the project description, loaded rather than skipped
                    // because false is passed.
                    var wholeDoc = ExtractXmlDocument(reader, false);

                    // Extracting version.
                    var node = wholeDoc.SelectSingleNode("/TallaRoProject");
                    avexeVersion = node.Attributes["Version"].Value;

                    // Extract startUpProgramName ( the only opt )
                    if (node.Attributes["StartUpProgramName"] != null)
                        startUpMacroName = node.Attributes["StartUpProgramName"].Value;

                    // The start-up name is already written to the ref argument before this check,
                    // so a caller sees it updated even when InvalidVersionException is thrown,
                    // while projectId stays unchanged.
                    if (avexeVersion != ExecutorVersionString)
                    {
                        throw new InvalidVersionException(string.Format("Executable is not compatible with current Executor.\nExecutable version: '{0}', Executor version: '{1}'.",
                                                                        avexeVersion, ExecutorVersionString));
                    }

                    // projectId keeps the caller's value when the node is missing or its text is
                    // not a valid unsigned integer, such as "-1" or "abc".
                    var projectIdNode = wholeDoc.SelectSingleNode("/TallaRoProject/RuntimeExecutableSettings/ProjectId");
                    uint value;
                    if (projectIdNode != null && uint.TryParse(projectIdNode.InnerText, out value))
                    {
                        projectId = value;
                    }

                    // The program and HMI blocks follow the description on the same reader.
                    // ExtractProgramCode throws if its block is missing, while hmi becomes null
                    // when no block remains or its length is zero.
                    program = ExtractProgramCode(reader);
                    hmi = ExtractXmlDocument(reader, false);
                    localDllLibraries = new List<UserFiltersLibraryDescription>();
                    // Each UserFilters entry becomes a library description built with the
                    // executable's parent path, so the list stays empty when the project names
                    // none.
                    var libListNodeList = wholeDoc.SelectNodes("TallaRoProject/Files/UserFilters");
                    if (libListNodeList != null)
                    {
                        foreach (XmlNode libNode in libListNodeList)
                            localDllLibraries.Add(UserFiltersLibraryDescription.FromXmlNode(libNode, SystemPath.Parse(fileName).GetParentPath()));
                    }

                    // Retrieving libs that are excluded from executable.
                    excludedAvlibFiles = new List<string>();
                    // A Lib entry is collected only when its trimmed Path is not empty and its
                    // ExcludeFromExecutable attribute equals "true" in any letter case, such as
                    // "True". A value like "1" or a missing attribute leaves the entry out.
                    var libsWithInfoNodeList = wholeDoc.SelectNodes("TallaRoProject/Files/Lib");
                    if (libsWithInfoNodeList != null)
                    {
                        foreach (XmlNode libsWithInfoNode in libsWithInfoNodeList)
                        {
                            if (libsWithInfoNode != null && libsWithInfoNode.Attributes != null)
                            {
                                var path = libsWithInfoNode.Attributes["Path"].Value.Trim();
                                if (!string.IsNullOrEmpty(path))
                                {
                                    var excludeNodeAttirbute = libsWithInfoNode.Attributes["ExcludeFromExecutable"];
                                    if (excludeNodeAttirbute != null && !string.IsNullOrEmpty(excludeNodeAttirbute.Value) && excludeNodeAttirbute.Value.Equals("true", StringComparison.OrdinalIgnoreCase))
                                        excludedAvlibFiles.Add(path);
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion

        #region Private
        /// <summary>
        /// Extracts program code from stream.
        /// </summary>
        /// <param name="reader">Stream to extract from.</param>
        /// <returns>Encoded program buffer.</returns>
        private static byte[] ExtractProgramCode(BinaryReader reader)
        {
            // More than four bytes must remain: the length prefix plus at least one byte. Exactly
            // four remaining counts as a missing block and is reported as an outdated or invalid
            // file.
            if (reader.BaseStream.Position + 4 >= reader.BaseStream.Length)
                throw new InvalidDataException("Executable is outdated or has invalid format!");

            // The Int32 prefix gives the block length in bytes. ReadBytes returns fewer bytes than
            // this if the stream ends early.
            Int32 length = reader.ReadInt32();
            if (length < 0 || length >= Int32.MaxValue)
                throw new InvalidDataException("Executable is outdated or has invalid format!");

            return reader.ReadBytes(length);
        }

        /// <summary>
        /// Extracts an Xml document from the input stream.
        /// </summary>
        /// <param name="reader">Stream to extract from.</param>
        /// <param name="skipDocument">When true, the document is skipped and not loaded.</param>
        /// <returns>Loaded document, or null when nothing was loaded.</returns>
        private static XmlDocument ExtractXmlDocument(BinaryReader reader, bool skipDocument)
        {
            XmlDocument result = null;

            // Unlike the program block, a missing XML block is not an error: with four bytes or
            // fewer left, the method returns null without reading.
            if (reader.BaseStream.Position + 4 >= reader.BaseStream.Length)
                return result;

            Int32 length = reader.ReadInt32();
            if (length < 0 || length > Int32.MaxValue)
                throw new InvalidDataException("Executable is outdated or has invalid format!");

            if (skipDocument)
            {
                // Skipping only moves the position past the block, so the next read starts at the
                // following length prefix.
                reader.BaseStream.Seek(length, SeekOrigin.Current);
            }
            else
            {
                // A zero length yields null, the same result as a missing block.
                if (length != 0)
                {
                    using (var tempStream = new MemoryStream())
                    {
                        // read it
                        var tempBuffer = reader.ReadBytes(length);
                        // The block is copied into a rewound memory stream, so StreamReader
                        // decodes exactly this block and XmlDocument.Load parses only it.
                        tempStream.Write(tempBuffer, 0, length);
                        tempStream.Seek(0, SeekOrigin.Begin);

                        // load it
                        using (TextReader textReader = new StreamReader(tempStream))
                        {
                            result = new XmlDocument();
                            result.Load(textReader);
                        }
                    }
                }
            }

            return result;
        }
        #endregion Private
    }
}
