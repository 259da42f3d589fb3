using System.IO;

namespace Garmetra
{
	/// <summary>
	/// Thrown when the serialized data (possibly under pointer) do not match the expected
	/// data.
	/// </summary>
	public class StreamDataException : IOException
	{
		/// <summary>
		/// BlobType.ReadDataFromBinary throws this when a stored blob length is negative.
		/// </summary>
		public StreamDataException() : base("Error in serialized data stream.")
		{
		}
	}
	
	/// <summary>
	/// Thrown when there is an attempt to read past the end of provided data.
	/// </summary>
	public class StreamOverrunException : IOException
	{
		public StreamOverrunException() : base("Unexpected end of serialized data stream.")
		{
		}
	}
}
