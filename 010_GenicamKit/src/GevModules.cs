namespace GenicamKit
{
    using System;
    using System.Globalization;
    using System.Net;
    using GenicamLib.GenApi;
    using GenicamLib.Gev;

    public partial class GevService
    {
        unsafe GevService(IGevService* service)
        {
            m_Service = new GevServiceHandle(service);
        }

        public static unsafe GevService CreateService()
        {
            return new GevService(IGevService.Create());
        }

        public unsafe GevEnumerator CreateEnumerator()
        {
            return new GevEnumerator(m_Service.Get()->CreateEnumerator());
        }

        public unsafe GevDevice OpenDevice(String address)
        {
            IGevDevice* device;
            NativeHelper.CheckGev(m_Service.Get()->OpenDevice(address, out device));
            return new GevDevice(device);
        }

        public unsafe String GetGenApiXmlDir()
        {
            return m_Service.Get()->GetGenApiXmlDir();
        }

        public unsafe GenNodeSet CreateAppSettingsSet()
        {
            IGenNodeSet* nodeSet;
            NativeHelper.CheckGev(m_Service.Get()->CreateAppSettingsSet(out nodeSet));
            return new GenNodeSet(nodeSet);
        }

        public unsafe void SaveGlobalSettings()
        {
            m_Service.Get()->SaveGlobalSettings();
        }

        public unsafe void SaveDeviceDiagnostic(String fileName, String macAddress)
        {
            NativeHelper.CheckGev(m_Service.Get()->SaveDeviceDiagnostic(fileName, macAddress));
        }

        /// <summary>
        /// Dotted IPv4 text to its number, most significant octet first.
        /// </summary>
        internal static uint ParseIp(String text)
        {
            IPAddress address;
            if (!IPAddress.TryParse(text, out address) || address.AddressFamily != System.Net.Sockets.AddressFamily.InterNetwork)
                throw new ArgumentException(String.Format("\"{0}\" is not a valid IPv4 address.", text));
            byte[] b = address.GetAddressBytes();
            return ((uint)b[0] << 24) | ((uint)b[1] << 16) | ((uint)b[2] << 8) | b[3];
        }
    }

    public sealed partial class GevEnumerator
    {
        internal unsafe GevEnumerator(IGevEnumerator* enumerator)
        {
            m_Enumerator = new GevEnumeratorHandle(enumerator);
        }

        public unsafe void SendDiscoveryCmd()
        {
            m_Enumerator.Get()->SendDiscoveryCmd();
        }

        /// <summary>
        /// Returns the next device that answered discovery within the timeout, or null.
        /// </summary>
        public unsafe GevDeviceDescriptor ReceiveDiscoveryAck(int timeoutMs)
        {
            GevDiscoveryAck ack;
            if (!m_Enumerator.Get()->ReceiveDiscoveryAck(timeoutMs, out ack))
                return null;

            GevDeviceDescriptor desc = new GevDeviceDescriptor();
            desc.m_IpAddress = IpToString(ack.IpAddress);
            desc.m_SubnetMask = IpToString(ack.SubnetMask);
            desc.m_DefaultGateway = IpToString(ack.DefaultGateway);
            desc.m_LocalIpAddress = IpToString(ack.LocalIpAddress);
            desc.m_LocalSubnetMask = IpToString(ack.LocalSubnetMask);
            desc.m_MacAddress = MacToString(ack.MacAddress);
            desc.m_CurrentIpConfig = (GevIpModes)ack.CurrentIpConfig;
            desc.m_SupportedIpConfig = (GevIpModes)ack.SupportedIpConfig;
            desc.m_ManufacturerName = ack.ManufacturerName;
            desc.m_DeviceName = ack.DeviceName;
            desc.m_DeviceVersion = ack.DeviceVersion;
            desc.m_SerialNumber = ack.SerialNumber;
            desc.m_UserId = ack.UserId;
            // A device is reachable when it sits in the subnet of the adapter that heard it.
            desc.m_SubnetState = (ack.IpAddress & ack.LocalSubnetMask) == (ack.LocalIpAddress & ack.LocalSubnetMask)
                ? GevDeviceSubnetState.Valid : GevDeviceSubnetState.Invalid;
            return desc;
        }

        static String MacToString(ulong mac)
        {
            byte[] b = BitConverter.GetBytes(mac);
            return String.Format("{0:X2}:{1:X2}:{2:X2}:{3:X2}:{4:X2}:{5:X2}", b[5], b[4], b[3], b[2], b[1], b[0]);
        }

        static ulong ParseMac(String text)
        {
            String digits = text.Replace(":", "").Replace("-", "");
            ulong mac;
            if (digits.Length != 12 || !ulong.TryParse(digits, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out mac))
                throw new ArgumentException(String.Format("\"{0}\" is not a valid MAC address.", text));
            return mac;
        }

        /// <summary>
        /// Assigns a temporary address to the device with the MAC; with waitAck the result says
        /// whether the device confirmed it.
        /// </summary>
        public unsafe Boolean SendForceIP(String macAddress, uint ip, uint mask, uint gateway, Boolean waitAck)
        {
            return m_Enumerator.Get()->SendForceIP(ParseMac(macAddress), ip, mask, gateway, waitAck);
        }

        public Boolean SendForceIP(String macAddress, String ip, String mask, String gateway, Boolean waitAck)
        {
            return SendForceIP(macAddress, GevService.ParseIp(ip), GevService.ParseIp(mask), GevService.ParseIp(gateway), waitAck);
        }
    }

    public sealed partial class GevDevice
    {
        internal unsafe GevDevice(IGevDevice* device)
        {
            m_Device = new GevDeviceHandle(device);
        }

        public unsafe Boolean IsOpened
        {
            get { return !m_Device.IsReleased && m_Device.Get()->IsOpened(); }
        }

        public unsafe GenNodeSet NodeSet
        {
            get
            {
                if (m_GenNodes == null)
                {
                    IGenNodeSet* nodeSet;
                    NativeHelper.CheckGev(m_Device.Get()->GetNodeSet(out nodeSet));
                    m_GenNodes = new GenNodeSet(nodeSet);
                }
                return m_GenNodes;
            }
        }

        public unsafe int GetDeviceInfo(GevDeviceInfoType type)
        {
            int value;
            NativeHelper.CheckGev(m_Device.Get()->GetDeviceInfo((int)type, out value));
            return value;
        }

        public unsafe void GetDeviceStatistics(out GevDeviceStreamStatistics statistics)
        {
            uint[] c;
            String packetError, frameError;
            NativeHelper.CheckGev(m_Device.Get()->GetStreamStatistics(out c, out packetError, out frameError));
            statistics = new GevDeviceStreamStatistics
            {
                ReceivedFrames = c[0], LostFrames = c[1], BadFrames = c[2], DroppedFrames = c[3],
                CurrentInputQueueSize = c[4], PacketResends = c[5], LostPackets = c[6], DroppedPackets = c[7],
                ErrorPackets = c[8], ResendPackets = c[9], Reconnections = c[10],
                LastPacketError = packetError, LastFrameError = frameError
            };
        }

        static String IpToString(uint ip)
        {
            return String.Format("{0}.{1}.{2}.{3}", ip >> 24, (ip >> 16) & 0xff, (ip >> 8) & 0xff, ip & 0xff);
        }

        public unsafe void ReadIpConfiguration(ref GevIpModes supported, ref GevIpModes active, ref String staticIp, ref String staticMask, ref String staticGateway)
        {
            uint s, a, ip, mask, gateway;
            NativeHelper.CheckGev(m_Device.Get()->ReadIpConfiguration(out s, out a, out ip, out mask, out gateway));
            supported = (GevIpModes)s;
            active = (GevIpModes)a;
            staticIp = IpToString(ip);
            staticMask = IpToString(mask);
            staticGateway = IpToString(gateway);
        }

        public unsafe void ReadCurrentIp(out String ip, out String mask, out String gateway)
        {
            uint i, m, g;
            NativeHelper.CheckGev(m_Device.Get()->ReadCurrentIp(out i, out m, out g));
            ip = IpToString(i);
            mask = IpToString(m);
            gateway = IpToString(g);
        }

        /// <summary>
        /// Writes the IP modes; the static address is written only when given.
        /// </summary>
        public unsafe void WriteIpConfiguration(GevIpModes modes, String staticIp, String staticMask, String staticGateway)
        {
            bool hasStatic = staticIp != null;
            uint ip = hasStatic ? GevService.ParseIp(staticIp) : 0;
            uint mask = hasStatic ? GevService.ParseIp(staticMask) : 0;
            uint gateway = hasStatic ? GevService.ParseIp(staticGateway) : 0;
            NativeHelper.CheckGev(m_Device.Get()->WriteIpConfiguration((uint)modes, ip, mask, gateway));
        }

        public unsafe void LoadXmlDescription(int index, out String xmlContent, out String fileName)
        {
            NativeHelper.CheckGev(m_Device.Get()->GetXmlDescription(index, out xmlContent, out fileName));
        }
    }
}
