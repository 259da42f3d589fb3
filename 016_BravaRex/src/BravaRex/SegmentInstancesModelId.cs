/*
 * Holds a mutable pair of model directory and optional device, compared by value: Equals, the
 * static Equals and GetHashCode all read both fields, and op_Assign copies both from another
 * instance.
 */
using System;
using System.Diagnostics;

namespace BravaRex
{
	[DebuggerDisplay("ModelDirectory={ModelDirectory}, TargetDevice={TargetDevice}")]
	public partial class SegmentInstancesModelId
	{
		private string m_modelDirectory;
		private DeviceType? m_targetDevice;

		public static bool Equals(SegmentInstancesModelId lhs, SegmentInstancesModelId rhs)
		{
			// Two nulls are equal; a null and an instance are not.
			return lhs is null ? rhs is null : lhs.Equals(rhs);
		}

		public bool Equals(SegmentInstancesModelId other)
		{
			if (other is null)
				return false;
			// Null model directories compare equal here; the nullable device compares equal when both
			// sides lack a value.
			return (string.Equals(m_modelDirectory, other.m_modelDirectory) && m_targetDevice.Equals(other.m_targetDevice));
		}

		public override bool Equals(object obj)
		{
			if (obj is null)
				return false;
			// Requires the exact runtime type, so a subclass instance never equals a base one.
			if (GetType() != obj.GetType())
				return false;
			return Equals((SegmentInstancesModelId)obj);
		}

		public override int GetHashCode()
		{
			// A null directory adds 0 and a device without a value hashes to 0, so ModelDirectory
			// null with TargetDevice null hashes to 0.
			return (m_modelDirectory == null ? 0 : m_modelDirectory.GetHashCode()) ^ m_targetDevice.GetHashCode();
		}

		public SegmentInstancesModelId(string modelDirectory, DeviceType? targetDevice)
		{
			m_modelDirectory = modelDirectory;
			m_targetDevice = targetDevice;
		}

		public void op_Assign(SegmentInstancesModelId rhs)
		{
			m_modelDirectory = rhs.m_modelDirectory;
			m_targetDevice = rhs.m_targetDevice;
		}

		public string ModelDirectory
		{
			get { return m_modelDirectory; }
			set { m_modelDirectory = value; }
		}

		public DeviceType? TargetDevice
		{
			get { return m_targetDevice; }
			set { m_targetDevice = value; }
		}
	}
}
