namespace GenicamKit
{
    using System;
    using GenicamLib.GenApi;
    using GenicamLib.GenTL;

    public partial class GenService
    {
        unsafe GenService(IGenService* service)
        {
            m_Service = new ServiceHandle(service);
        }

        public static unsafe GenService CreateService()
        {
            return new GenService(IGenService.Create());
        }

        /// <summary>
        /// Reads a GenICam description from a "File:///path" URL into a node set that belongs to no
        /// device.
        /// </summary>
        public unsafe GenNodeSet CreateFloatingNodeSet(String xmlUrl, String deviceName)
        {
            m_Service.Get();
            IGenNodeSet* nodeSet;
            NativeHelper.Check(IGenNodeSet.CreateFromUrl(xmlUrl, deviceName, out nodeSet));
            return new GenNodeSet(nodeSet);
        }

        public unsafe int GetLibrariesCount()
        {
            return m_Service.Get()->GetLibrariesCount();
        }

        public unsafe String GetLibraryPath(int index)
        {
            return m_Service.Get()->GetLibraryPath(index);
        }

        public unsafe GenTLSystem OpenLibrary(int index)
        {
            IGenSystemModule* system;
            NativeHelper.CheckTL(m_Service.Get()->OpenLibrary(index, out system));
            return new GenTLSystem(system, GetLibraryPath(index));
        }

        public unsafe void FreeUnusedModules()
        {
            m_Service.Get()->FreeUnusedModules();
        }

        public unsafe GenNodeSet CreateAppSettingsSet()
        {
            IGenNodeSet* nodeSet;
            NativeHelper.CheckTL(m_Service.Get()->CreateAppSettingsSet(out nodeSet));
            return new GenNodeSet(nodeSet);
        }

        public unsafe void SaveGlobalSettings()
        {
            m_Service.Get()->SaveGlobalSettings();
        }

        public unsafe void SaveDeviceDiagnostic(String exportFilePath, String providerFilePath, String interfaceId, String deviceId)
        {
            NativeHelper.CheckTL(m_Service.Get()->SaveDeviceDiagnostic(exportFilePath, providerFilePath, interfaceId, deviceId));
        }
    }

    public sealed partial class GenTLSystem
    {
        private readonly String m_LibraryPath;

        internal unsafe GenTLSystem(IGenSystemModule* system, String libraryPath)
        {
            m_System = new SystemModuleHandle(system);
            m_LibraryPath = libraryPath;
        }

        unsafe String Info(TLInfo info)
        {
            String value;
            NativeHelper.CheckTL(m_System.Get()->GetInfo(info, out value));
            return value;
        }

        public bool IsOpened() { return !m_System.IsReleased; }
        public String GetID() { return Info(TLInfo.ID); }
        public String GetDisplayName() { return Info(TLInfo.DisplayName); }
        public String GetVendor() { return Info(TLInfo.Vendor); }
        public String GetVersion() { return Info(TLInfo.Version); }
        public String GetPathName() { return Info(TLInfo.PathName); }
        public String GetLibraryPath() { return m_LibraryPath; }

        public unsafe GenNodeSet ModuleNodeSet
        {
            get
            {
                if (m_ModuleNodeSet == null)
                {
                    IGenNodeSet* nodeSet;
                    NativeHelper.CheckTL(m_System.Get()->GetNodeSet(out nodeSet));
                    m_ModuleNodeSet = new GenNodeSet(nodeSet);
                }
                return m_ModuleNodeSet;
            }
        }

        public unsafe String[] EnumInterfaces(bool updateList, int timeout)
        {
            String[] ids;
            NativeHelper.CheckTL(m_System.Get()->UpdateInterfaceList(updateList ? timeout : 0, out ids));
            return ids;
        }

        public unsafe GenTLInterface OpenInterface(String id)
        {
            IGenInterfaceModule* module;
            NativeHelper.CheckTL(m_System.Get()->OpenInterface(id, out module));
            return new GenTLInterface(module);
        }

        public unsafe void CloseUnusedInterfaces()
        {
            m_System.Get()->CloseUnusedInterfaces();
        }
    }

    public sealed partial class GenTLInterface
    {
        internal unsafe GenTLInterface(IGenInterfaceModule* module)
        {
            m_Interface = new InterfaceModuleHandle(module);
        }

        unsafe String Info(TLInfo info)
        {
            String value;
            NativeHelper.CheckTL(m_Interface.Get()->GetInfo(info, out value));
            return value;
        }

        public bool IsOpened() { return !m_Interface.IsReleased; }
        public String GetID() { return Info(TLInfo.ID); }
        public String GetDisplayName() { return Info(TLInfo.DisplayName); }
        public String GetTLType() { return Info(TLInfo.TLType); }

        public unsafe GenNodeSet ModuleNodeSet
        {
            get
            {
                if (m_ModuleNodeSet == null)
                {
                    IGenNodeSet* nodeSet;
                    NativeHelper.CheckTL(m_Interface.Get()->GetNodeSet(out nodeSet));
                    m_ModuleNodeSet = new GenNodeSet(nodeSet);
                }
                return m_ModuleNodeSet;
            }
        }

        public unsafe GenTLDeviceInfo[] EnumDevices(bool updateList, int timeout)
        {
            TLDeviceEntry[] entries;
            NativeHelper.CheckTL(m_Interface.Get()->UpdateDeviceList(updateList ? timeout : 0, out entries));
            GenTLDeviceInfo[] devices = new GenTLDeviceInfo[entries.Length];
            for (int i = 0; i < entries.Length; i++)
            {
                devices[i].Id = entries[i].Id;
                devices[i].Model = entries[i].Model;
                devices[i].DisplayName = entries[i].DisplayName;
                devices[i].ParentInterface = this;
            }
            return devices;
        }

        public unsafe GenTLDevice OpenDevice(String id)
        {
            IGenDeviceModule* module;
            NativeHelper.CheckTL(m_Interface.Get()->OpenDevice(id, out module));
            return new GenTLDevice(module);
        }
    }

    public sealed partial class GenTLDevice
    {
        internal unsafe GenTLDevice(IGenDeviceModule* module)
        {
            m_Device = new DeviceModuleHandle(module);
        }

        unsafe String Info(TLInfo info)
        {
            String value;
            NativeHelper.CheckTL(m_Device.Get()->GetInfo(info, out value));
            return value;
        }

        unsafe GenNodeSet OpenNodeSet(int which)
        {
            IGenNodeSet* nodeSet;
            NativeHelper.CheckTL(m_Device.Get()->GetNodeSet(which, out nodeSet));
            return new GenNodeSet(nodeSet);
        }

        public bool IsOpened() { return !m_Device.IsReleased; }
        public String GetID() { return Info(TLInfo.ID); }
        public String GetDisplayName() { return Info(TLInfo.DisplayName); }

        public GenNodeSet ModuleNodeSet
        {
            get { return m_ModuleNodeSet ?? (m_ModuleNodeSet = OpenNodeSet(0)); }
        }

        public GenNodeSet DeviceNodeSet
        {
            get { return m_DeviceNodeSet ?? (m_DeviceNodeSet = OpenNodeSet(1)); }
        }

        public GenNodeSet GetStreamNodeSet()
        {
            return m_StreamNodeSet ?? (m_StreamNodeSet = OpenNodeSet(2));
        }

        /// <summary>
        /// Reads the device's description file number index (0 to 3) with its file name.
        /// </summary>
        public unsafe void LoadXmlDescription(int index, out String xmlContent, out String fileName)
        {
            NativeHelper.CheckTL(m_Device.Get()->GetXmlDescription(index, out xmlContent, out fileName));
        }
    }
}
