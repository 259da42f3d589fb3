using System;

namespace BravaRexKit
{
	/// <summary>
	/// A block of bytes the kit passes to and from its functions.
	/// </summary>
	public class Blob : IDisposable
	{
		private byte[] data;

		/// <summary>
		/// Holds a copy of the given bytes; null makes the blob empty.
		/// </summary>
		public void Reset(byte[] newData)
		{
			data = newData == null ? null : (byte[])newData.Clone();
		}

		public void Dispose()
		{
			data = null;
		}
	}
}
