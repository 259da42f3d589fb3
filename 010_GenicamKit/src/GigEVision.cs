/*
 * Declares GigE Vision device types: subnet and class states, combinable IP mode bits, per-stream
 * frame and packet counters, and keys for querying device info.
 */
using System;


namespace GenicamKit
{
	public enum GevDeviceSubnetState
	{
		Unknown = 0,
		Valid = 1,
		Invalid = 2,
		Reconfiguring = 3,
		DHCP = 4
	}

	public enum GevDeviceClass
	{
		Transmitter = 0,
		Receiver = 1,
		Transceiver = 2,
		Peripheral = 3
	}

	public enum GevIpModes
	{
		None = 0,
		Static = 1,
		DHCP = 2,
		LLA = 4,
		PauseGeneration = 0x40000000,
		/// <summary>
		/// 0x80000000 exceeds the int range, so unchecked wraps it to int.MinValue; the other
		/// values are single bits that can be OR-combined.
		/// </summary>
		PauseReception = unchecked((int)0x80000000),
	}

	public struct GevDeviceStreamStatistics
	{
		public UInt32	ReceivedFrames;
		public UInt32	LostFrames;
		public UInt32	BadFrames;
		public UInt32	DroppedFrames;
		public UInt32	CurrentInputQueueSize;
		public UInt32	PacketResends;
		public UInt32	LostPackets;
		public UInt32	DroppedPackets;
		public UInt32	ErrorPackets;
		public UInt32	ResendPackets;
		public UInt32	Reconnections;
		public String	LastPacketError;
		public String	LastFrameError;
	}

	/// <summary>
	/// Members after IsBigEndian number implicitly upward, so StatisticsControl is 17; inserting a
	/// member shifts every later value.
	/// </summary>
	public enum GevDeviceInfoType
	{
		IsBigEndian = 1,
		SupportsUserDifinedName,
		SupportsLinkSpeedInfo,
		SupportsActionCommand,
		SupportsMessageChannel,
		SupportsEventDelivery,
		SupportsPacketResend,
		SupportsStreamFirewallTraversal,
		CurrentLinkSpeed,
		TimestampFrequencyLo,
		TimestampFrequencyHi,
		GenApiSchemaVersionMinor,
		GenApiSchemaVersionMajor,
		DiscoveryDelay,
		HeartbeatTimeout,
		IsStreamActive,
		StatisticsControl,
	}
}
