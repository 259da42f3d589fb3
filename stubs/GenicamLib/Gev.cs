// Stand-in for the GigE Vision part of GenicamLib. Talking to cameras needs the GVCP transport of
// the native library, which is not here: discovery waits its time and hears no device, and opening
// a device by address fails, so no device object is ever created.
using System;
using System.IO;
using System.Threading;

namespace GenicamLib.Gev
{
    internal static unsafe class GevError
    {
        /// <summary>GEV_STATUS_NOT_CONNECTED (no answer from the address).</summary>
        public const int NoDevice = -32761;

        public static GenError* NoAnswer(string what)
        {
            return GenError.Create(NoDevice, string.Format("No GigE Vision device answers {0}.", what));
        }
    }

    /// <summary>
    /// One discovery answer as the network gives it.
    /// </summary>
    public struct GevDiscoveryAck
    {
        public uint IpAddress, SubnetMask, DefaultGateway, CurrentIpConfig, SupportedIpConfig;
        public ulong MacAddress;
        public string ManufacturerName, DeviceName, DeviceVersion, SerialNumber, UserId;
        public uint LocalIpAddress, LocalSubnetMask;
    }

    public unsafe struct IGevService
    {
        IntPtr m_Handle;

        public static IGevService* Create()
        {
            return Handle.New<IGevService>(new object());
        }

        public IGevEnumerator* CreateEnumerator()
        {
            return Handle.New<IGevEnumerator>(new object());
        }

        public GenError* OpenDevice(string address, out IGevDevice* device)
        {
            device = null;
            return GevError.NoAnswer("at " + address);
        }

        /// <summary>
        /// Directory for GenICam XML files that replace those the devices hold.
        /// </summary>
        public string GetGenApiXmlDir()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "GenicamLib", "Xml");
        }

        /// <summary>
        /// Application transport settings (packet size, resend, heartbeat) live in the native
        /// transport, which is not here.
        /// </summary>
        public GenError* CreateAppSettingsSet(out GenApi.IGenNodeSet* nodeSet)
        {
            nodeSet = null;
            return GenError.Create(GevError.NoDevice, "GigE Vision transport settings are not available in this environment.");
        }

        public void SaveGlobalSettings() { }

        public GenError* SaveDeviceDiagnostic(string fileName, string macAddress)
        {
            return GevError.NoAnswer("with MAC " + macAddress);
        }

        public void Release() { fixed (IGevService* self = &this) Handle.Free(self); }
    }

    public unsafe struct IGevEnumerator
    {
        IntPtr m_Handle;

        public void SendDiscoveryCmd() { }

        /// <summary>
        /// Waits up to the timeout for a discovery answer; false when none came.
        /// </summary>
        public bool ReceiveDiscoveryAck(int timeoutMs, out GevDiscoveryAck ack)
        {
            ack = default(GevDiscoveryAck);
            Thread.Sleep(timeoutMs);
            return false;
        }

        /// <summary>
        /// Sends FORCEIP to the MAC; with waitAck true it succeeds only when the device acknowledges.
        /// </summary>
        public bool SendForceIP(ulong macAddress, uint ip, uint mask, uint gateway, bool waitAck)
        {
            return !waitAck;
        }

        public void Release() { fixed (IGevEnumerator* self = &this) Handle.Free(self); }
    }

    public unsafe struct IGevDevice
    {
        IntPtr m_Handle;

        public GenError* GetNodeSet(out GenApi.IGenNodeSet* nodeSet) { nodeSet = null; return GevError.NoAnswer("to the request"); }
        public GenError* GetDeviceInfo(int type, out int value) { value = 0; return GevError.NoAnswer("to the request"); }
        public GenError* ReadIpConfiguration(out uint supported, out uint active, out uint ip, out uint mask, out uint gateway) { supported = active = ip = mask = gateway = 0; return GevError.NoAnswer("to the request"); }
        public GenError* ReadCurrentIp(out uint ip, out uint mask, out uint gateway) { ip = mask = gateway = 0; return GevError.NoAnswer("to the request"); }
        public GenError* WriteIpConfiguration(uint modes, uint ip, uint mask, uint gateway) { return GevError.NoAnswer("to the request"); }
        public GenError* GetXmlDescription(int index, out string xml, out string fileName) { xml = fileName = null; return GevError.NoAnswer("to the request"); }
        public GenError* GetStreamStatistics(out uint[] counters, out string lastPacketError, out string lastFrameError) { counters = null; lastPacketError = lastFrameError = null; return GevError.NoAnswer("to the request"); }
        public bool IsOpened() { return false; }
        public void Release() { fixed (IGevDevice* self = &this) Handle.Free(self); }
    }
}
