// Stand-in for the GenTL part of GenicamLib. GenTL producers are native libraries (*.cti) found
// through the GENICAM_GENTL64_PATH / GENICAM_GENTL32_PATH variables; they are listed for real, but
// none can be loaded here, so no system, interface or device module is ever opened.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GenicamLib.GenApi;

namespace GenicamLib.GenTL
{
    /// <summary>
    /// Module information commands (GenTL INFO_ID, INFO_VENDOR, ...).
    /// </summary>
    public enum TLInfo { ID, Vendor, Model, Version, TLType, Name, PathName, DisplayName }

    public struct TLDeviceEntry
    {
        public string Id;
        public string Model;
        public string DisplayName;
    }

    internal static unsafe class TLError
    {
        /// <summary>GenTL GC_ERR_NOT_AVAILABLE.</summary>
        public const int NotAvailable = -1014;

        public static GenError* NotLoaded()
        {
            return GenError.Create(NotAvailable, "GenTL producer modules cannot be loaded in this environment.");
        }
    }

    public unsafe struct IGenService
    {
        IntPtr m_Handle;

        List<string> Producers { get { return (List<string>)Handle.Target(m_Handle); } }

        /// <summary>
        /// Lists the producer files of every directory named by the GenTL path variable.
        /// </summary>
        public static IGenService* Create()
        {
            string variable = Environment.Is64BitProcess ? "GENICAM_GENTL64_PATH" : "GENICAM_GENTL32_PATH";
            var producers = new List<string>();
            foreach (string dir in (Environment.GetEnvironmentVariable(variable) ?? string.Empty).Split(new[] { Path.PathSeparator }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (Directory.Exists(dir))
                    producers.AddRange(Directory.GetFiles(dir, "*.cti").OrderBy(f => f, StringComparer.OrdinalIgnoreCase));
            }
            return Handle.New<IGenService>(producers);
        }

        public int GetLibrariesCount() { return Producers.Count; }

        public string GetLibraryPath(int index) { return Producers[index]; }

        public GenError* OpenLibrary(int index, out IGenSystemModule* system)
        {
            system = null;
            return TLError.NotLoaded();
        }

        /// <summary>
        /// Unloads producers no module of which is open; none is ever loaded here.
        /// </summary>
        public void FreeUnusedModules() { }

        /// <summary>
        /// Writes the consumer settings; there are none without a producer.
        /// </summary>
        public void SaveGlobalSettings() { }

        public GenError* CreateAppSettingsSet(out IGenNodeSet* nodeSet)
        {
            nodeSet = null;
            return TLError.NotLoaded();
        }

        public GenError* SaveDeviceDiagnostic(string exportPath, string producerPath, string interfaceId, string deviceId)
        {
            return TLError.NotLoaded();
        }

        public void Release()
        {
            fixed (IGenService* self = &this)
                Handle.Free(self);
        }
    }

    public unsafe struct IGenSystemModule
    {
        IntPtr m_Handle;

        public GenError* GetInfo(TLInfo info, out string value) { value = null; return TLError.NotLoaded(); }
        public GenError* GetNodeSet(out IGenNodeSet* nodeSet) { nodeSet = null; return TLError.NotLoaded(); }
        public GenError* UpdateInterfaceList(int timeout, out string[] ids) { ids = null; return TLError.NotLoaded(); }
        public GenError* OpenInterface(string id, out IGenInterfaceModule* module) { module = null; return TLError.NotLoaded(); }
        public void CloseUnusedInterfaces() { }
        public void Release() { fixed (IGenSystemModule* self = &this) Handle.Free(self); }
    }

    public unsafe struct IGenInterfaceModule
    {
        IntPtr m_Handle;

        public GenError* GetInfo(TLInfo info, out string value) { value = null; return TLError.NotLoaded(); }
        public GenError* GetNodeSet(out IGenNodeSet* nodeSet) { nodeSet = null; return TLError.NotLoaded(); }
        public GenError* UpdateDeviceList(int timeout, out TLDeviceEntry[] devices) { devices = null; return TLError.NotLoaded(); }
        public GenError* OpenDevice(string id, out IGenDeviceModule* module) { module = null; return TLError.NotLoaded(); }
        public void Release() { fixed (IGenInterfaceModule* self = &this) Handle.Free(self); }
    }

    /// <summary>
    /// Node sets of a device: 0 the device module, 1 the remote device, 2 its first stream.
    /// </summary>
    public unsafe struct IGenDeviceModule
    {
        IntPtr m_Handle;

        public GenError* GetInfo(TLInfo info, out string value) { value = null; return TLError.NotLoaded(); }
        public GenError* GetNodeSet(int which, out IGenNodeSet* nodeSet) { nodeSet = null; return TLError.NotLoaded(); }
        public GenError* GetXmlDescription(int index, out string xml, out string fileName) { xml = fileName = null; return TLError.NotLoaded(); }
        public void Release() { fixed (IGenDeviceModule* self = &this) Handle.Free(self); }
    }
}
