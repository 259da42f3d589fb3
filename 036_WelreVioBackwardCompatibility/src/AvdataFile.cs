/*
 * Reads avdata files through native helpers in Executor.dll and judges whether their content
 * version needs conversion. GetBinaryState reads a whole file, lets the native header check
 * classify it and, only for a valid header, reads the content version. LoadFileRawData returns
 * just the bytes after the header, and DeserializeData parses such bytes with whatever Garmetra
 * type is registered under the requested name. AVData records one file's path, type and version,
 * and IsUpToDate compares that version with the thresholds kept as static fields of AVSItem.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Reflection;
using System.ComponentModel;

namespace WelreVio.BackwardCompatibility
{
    /// <summary>
    /// Holds one file's state; of its fields, its own members read only Version, DataType and Path.
    /// </summary>
    internal class AVData
    {
        public AVDataHeaderState HeaderState;
        public string Path;
        public string CodePath;
        public string DataType;
        public string HolderDataType;
        public UpdateResult UpdateResult;
        public Version Version;
        public Garmetra.Struct Holder;
        public Garmetra.Blob Blob;
        public bool Linked = false;
        public bool IsLoadOjectInput = false;

        /// <summary>
        /// A file counts as current only if it passes every threshold for its type and is at least
        /// HeadersVersion; a null Version is out of date. Types are matched by substring, so any
        /// DataType containing EdgeModel gets the model checks. Trace: EdgeModel at 4.2.500 is
        /// above 3.2.1002 and 3.2.1011 and below 4.2.1007, but it lies inside 4.2.5 to 4.2.999, so
        /// it is up to date; at 4.2.1 it is outside that range and is not.
        /// </summary>
        public bool IsUpToDate
        {
            get
            {
                if (Version == null)
                    return false;

                // Profile is matched exactly, not by substring.
                if (DataType.Equals("Profile") && Version < AVSItem.TransformedProfileVersion)
                    return false;

                if (DataType.Contains("EdgeModel") || DataType.Contains("GrayModel") || DataType.Contains("CoordinateSystem2D"))
                {
                    if (Version < AVSItem.SingleScaledTransformVersion)
                        return false;
                }

                if (DataType.Contains("EdgeModel") || DataType.Contains("GrayModel"))
                {
                    if (Version < AVSItem.MaxModelSizeVersion)
                        return false;
                }

                // Versions in the merged range pass although they are below MaxModelEdgesVersion,
                // matching the merge range GarmetraInjector gives its EdgeModel layout without
                // ModelEdges.
                if (DataType.Contains("EdgeModel"))
                    if (Version < AVSItem.MaxModelEdgesVersion && (Version < AVSItem.MinMergedModelEdgesVersion || Version > AVSItem.MaxMergedModelEdgesVersion))
                        return false;

                // HeadersVersion has no build part, so every 3.0.x version and anything later
                // passes this last check.
                return Version >= AVSItem.HeadersVersion;
            }
        }

        public override string ToString()
        {
            // Gives for example "Profile; part.avdata; Incompatible", with the directory stripped
            // from Path.
            return DataType + "; " + System.IO.Path.GetFileName(this.Path) + "; " + (IsUpToDate ? "UpToDate" : "Incompatible");
        }
    }

    internal abstract class AVSItem
    {
        /// <summary>
        /// Result codes of CheckAvdataHeader; GetBinaryState maps them to AVDataHeaderState, and
        /// AVDATA_INVALID_TYPE has no case there, so it ends as Unknown.
        /// </summary>
        protected const short AVDATA_OK = 0;
        protected const short AVDATA_STREAM_TO_SHORT = 1;
        protected const short AVDATA_MISSING_INTRODUCTION = 2;
        protected const short AVDATA_INVALID_VERSION = 3;
        protected const short AVDATA_INVALID_TYPE = 4;


        [DllImport("Executor.dll", CallingConvention = CallingConvention.Cdecl)]
        protected static extern unsafe short CheckAvdataHeader(void* data, uint size);

        [DllImport("Executor.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern bool GetAvdataVersion(IntPtr data, out ushort version);

        [DllImport("Executor.dll", CallingConvention = CallingConvention.Cdecl)]
        private unsafe static extern bool GetAvdataContentVersion(void* data, out int major, out int minor, out int build);

        [DllImport("Executor.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        internal unsafe static extern bool SaveAvdataToFile(void* data, int size, string fileName, string typeName);

        [DllImport("Executor.dll", CallingConvention = CallingConvention.Cdecl)]
        internal unsafe static extern short GetAvdataHeaderLength(void* data, uint size, ref uint length);

        /// <summary>
        /// When the native call reports failure the version is null, which IsUpToDate treats as out
        /// of date.
        /// </summary>
        protected unsafe static void GetAvdataContentVersion(void* data, out Version version)
        {
            int major;
            int minor;
            int build;

            if (GetAvdataContentVersion(data, out major, out minor, out build))
            {
                version = new Version(major, minor, build);
            }
            else
            {
                version = null;
            }
        }

        //Update progress
        internal event ProgressChangedEventHandler UpdateProgressChanged;
        protected virtual void OnUpdateProgressChanged(ProgressChangedEventArgs e)
        {
            if (UpdateProgressChanged != null)
                UpdateProgressChanged(this, e);
        }
        protected int UpdateStage { get; set; }
        protected int UpdateStageCount { get; set; }
        /// <summary>
        /// Percent done, truncated: stage 1 of 3 gives 33.33, cast to 33.
        /// </summary>
        protected int UpdateProgress { get { return (int)(UpdateStage / (float)UpdateStageCount * 100.0); } }


        internal static readonly Version TransformedProfileVersion = new Version(4, 9, 1003);
        internal static readonly Version RegionFrameWidthFrameHeightProperties = new Version(4, 3, 1009);
        internal static readonly Version SingleScaledTransformVersion = new Version(3, 2, 1002);
        internal static readonly Version MaxModelSizeVersion = new Version(3, 2, 1011);
        internal static readonly Version MaxModelEdgesVersion = new Version(4, 2, 1007);
        internal static readonly Version MinMergedModelEdgesVersion = new Version(4, 2, 5);
        internal static readonly Version MaxMergedModelEdgesVersion = new Version(4, 2, 999);
        internal static readonly Version MinSupportedModelVersion = new Version(3, 0, 1);
        /// <summary>
        /// Version of the running assembly; GarmetraInjector stamps its current layouts with it.
        /// </summary>
        internal static readonly Version UpToDateVersion = Assembly.GetExecutingAssembly().GetName().Version;
        internal static readonly Version HeadersVersion = new Version(3, 0);
        internal static readonly Version GroupedGARMETRAStructsVersion = new Version(3, 2, 1024);
        internal static readonly Version NullableLocationsInDrawFiltersVersion = new Version(3, 3, 1002);
        internal static readonly Version EllipticRegionVersion = new Version(3, 2, 1049);
        internal static readonly Version SplitRegionIntoComponentsMaxDistanceVersion = new Version(4, 5, 1016);
        /// <summary>
        /// Loads whole file with avdata. Files are small so we can afford to read it entirely.
        /// </summary>
        /// <param name="dataFile"> File containing avdata</param>

        protected unsafe byte[] LoadFileRawData(AVData dataFile)
        {
            // The file is read twice: once whole, only so the native code can report the header
            // length, then again from that offset for the returned bytes. A 500-byte file with a
            // 64-byte header yields its last 436 bytes.
            uint length = 0;
            byte[] data = null;

            using (var file = new FileStream(dataFile.Path, FileMode.Open, FileAccess.Read))
            {
                //Copy whole file content to memory, then get offset of the blob from header
                byte[] readData = new byte[file.Length];
                using (MemoryStream memStream = new MemoryStream(readData))
                {
                    file.CopyTo(memStream);
                }

                // The array is pinned so its address stays valid during the native call.
                fixed (byte* ptr = readData)
                {
                    if (AVSItem.GetAvdataHeaderLength(ptr, (uint)file.Length, ref length) == -1)
                    {
                        throw new InvalidDataException("Cannot determine blob offset.");
                    }
                }

                //Set file pointer to blob offset, read data of blob
                file.Seek(length, System.IO.SeekOrigin.Begin);

                // CopyTo left the stream at its end, so only the seek above makes this read start
                // at the blob.
                data = new byte[file.Length - length];
                if (file.Read(data, 0, (int)(file.Length - length)) != (int)(file.Length - length))
                {
                    throw new InvalidDataException("Couldn't read avdata");
                }
            }

            return data;
        }

        /// <summary>
        /// The type is looked up again by name, so the layout used is whatever is registered now,
        /// including one put there by GarmetraInjector.InjectGarmetraType.
        /// </summary>
        protected unsafe Garmetra.Data DeserializeData(byte* data, int dataLength, Garmetra.Type type)
        {
            var reader = new Garmetra.Reader(data, dataLength);
            Garmetra.Type registeredType = Garmetra.Type.Env.GetType(type.Name);
            var deserialized = registeredType.ReadDataFromBinary(reader);

            // Leftover bytes mean the layout did not match the data, so nothing partially read is
            // returned.
            if (!reader.EndOfStream)
                throw new InvalidDataException("Invalid data format.");

            return deserialized;
        }

        /// <summary>
        /// A missing file gives FileMissing, an access error gives AccessDenied and any other
        /// exception gives Unknown. version stays null unless the header is valid and the native
        /// content-version read succeeds.
        /// </summary>
        protected unsafe AVDataHeaderState GetBinaryState(string dataPath, out Version version)
        {

            AVDataHeaderState state = AVDataHeaderState.Unknown;
            version = null;
            try
            {
                if (!File.Exists(dataPath)) return AVDataHeaderState.FileMissing;
                using (var file = new FileStream(dataPath, FileMode.Open, FileAccess.Read))
                {
                    byte[] readData = new byte[file.Length];
                    using (MemoryStream memStream = new MemoryStream(readData))
                    {
                        file.CopyTo(memStream);
                    }

                    fixed (byte* ptr = readData)
                    {                       
                        switch (AVSItem.CheckAvdataHeader(ptr, (uint)file.Length))
                        {
                            case AVDATA_OK:
                                state = AVDataHeaderState.Valid;
                                break;
                            case AVDATA_STREAM_TO_SHORT:
                                state = AVDataHeaderState.NotAvData;
                                break;
                            case AVDATA_MISSING_INTRODUCTION:
                                state = AVDataHeaderState.HeaderMissing;
                                break;
                            case AVDATA_INVALID_VERSION:
                                state = AVDataHeaderState.InvalidVersion;
                                break;
                            default:
                                state = AVDataHeaderState.Unknown;
                                break;
                        }

                        // The content version is read only from a header the native check
                        // accepted.
                        if(state == AVDataHeaderState.Valid)
                        {
                            GetAvdataContentVersion(ptr, out version);
                        }
                    }
                }
            }
            catch (UnauthorizedAccessException)
            {
                state = AVDataHeaderState.AccessDenied;
            }
            catch
            {
                state = AVDataHeaderState.Unknown;
            }

            return state;
        }
    }
}
