/*
 * Holds a one-dimensional series of float samples for charting, with a linear x mapping in which
 * sample i sits at XOffset + i*XScale, and cached extrema of its finite values. Either LoadData
 * overload copies the samples into a reusable buffer, sets the x mapping and then calls
 * UpdateExtrema, so Minimum and Maximum are only current after a load. GetMeanValue, GetMinValue
 * and GetMaxValue summarize a window of consecutive samples starting at an index.
 */
using System;
using System.Linq;
using BravaRex;
using BravaRex.Garmetra;

namespace WelreVio.Data.Charting
{
	internal class Profile
	{
		public Profile()
		{
		}

		public Profile(Garmetra.Struct data)
		{
			LoadData(data);
		}

		/// <summary>
		/// Reused across loads and only ever grown, never shrunk, so entries at or beyond length
		/// can be stale and must be ignored.
		/// </summary>
		float[] buffer;
		int length;
		float xScale = 1.0f;
		float xOffset = 0.0f;
		float minimum = 0.0f;
		float maximum = 0.0f;

		/// <summary>
		/// Count of elements.
		/// </summary>
		public int Length
		{
			get { return length; }
		}

		public float XScale
		{
			get { return xScale; }
		}
		
		public float XOffset
		{
			get { return xOffset; }
		}
		
		public float DomainMinimum
		{
			get { return XOffset; }
		}

		public float DomainMaximum
		{
			// Position of the last sample: for 5 samples with offset 10 and scale 0.5 this is 10 +
			// 4*0.5 = 12. Empty or single-sample data yields the offset itself.
			get { return xOffset + Math.Max(0, (length - 1) * xScale); }
		}
		
		public float this[int index]
		{
			get
			{
				// Indices at or past length, including stale buffer slots, read as 0.
				if (buffer == null || index >= length)
					return 0;
				return buffer[index];
			}
		}

		public float Maximum
		{
			get { return maximum; }
		}

		public float Minimum
		{
			get { return minimum; }
		}
		
		public float GetMeanValue(int index, int channelCount)
		{
			if (index < 0 || index > Length)
				return 0;
			float sum = 0;
			int count = 0;
			// The window is clipped to Length and count follows the clipped window, so a window of
			// 4 at index 8 of 10 samples averages 2 values. Unlike the min and max helpers,
			// non-finite samples are included in the sum.
			for (int i=index; i<Length && i<index+channelCount; i++)
			{
				if (i >= 0 && i < Length)
					sum += this[i];
				count++;
			}
			if (count <= 0)
				return 0;
			return sum / count;
		}

		public float GetMinValue(int index, int channelCount)
		{
			if (index < 0 || index >= Length || channelCount <= 0)
				return 0;
			int last = Math.Min(Length, index + channelCount);
			// If every sample in the window is infinite or NaN, float.MaxValue is returned
			// unchanged.
			float result = float.MaxValue;
			for (int i=index; i<last; i++)
			{
				float value = this[i];
				if (float.IsInfinity(value) || float.IsNaN(value))
					continue;
				result = Math.Min(result, value);
			}
			return result;
		}
		
		public float GetMaxValue(int index, int channelCount)
		{
			if (index < 0 || index >= Length || channelCount <= 0)
				return 0;
			int last = Math.Min(Length, index + channelCount);
			// Likewise, float.MinValue comes back when the window holds no finite sample.
			float result = float.MinValue;
			for (int i=index; i<last; i++)
			{
				float value = this[i];
				if (float.IsInfinity(value) || float.IsNaN(value))
					continue;
				result = Math.Max(result, value);
			}
			return result;
		}
		
		public void LoadData(float[] data, float xOffset=0, float xScale=1)
		{
			// Null clears the profile to an empty series with the default x mapping; the buffer
			// itself is kept.
			if (data == null)
			{
				length = 0;
				minimum = 0f;
				maximum = 0f;
				this.xScale = 1f;
				this.xOffset = 0f;
				return;
			}
			
			length = data.Length;
			if (buffer == null || buffer.Length < length)
				buffer = new float[length];
			if (length > 0)
				Array.Copy(data, buffer, length);
			this.xOffset = xOffset;
			this.xScale = xScale;
			UpdateExtrema();
		}
		
		public void LoadData(Garmetra.Struct data)
		{
			// reset if there is no data
			if (data == null || data.IsNil)
			{
				length = 0;
				minimum = 0f;
				maximum = 0f;
				this.xScale = 1f;
				this.xOffset = 0f;
				return;
			}
			
			// get the data blob field
			Garmetra.Blob blob = data["Data"].asBlob();
			// The blob size is in bytes, 4 per float: 18 bytes gives 4 samples and the last 2
			// bytes are ignored.
			length=blob.Size/4;
			if (buffer==null || buffer.Length<length)
				buffer=new float[length];
			if (length>0)
			{
				// Copies from the blob's native pointer when it has one; otherwise blob.Data is
				// pinned for the duration of the copy.
				if (blob.Pointer != IntPtr.Zero)
				{
					System.Runtime.InteropServices.Marshal.Copy(blob.Pointer, buffer, 0, length);
				}
				else
				{
					unsafe {
						fixed (void* ptr = blob.Data)
						{
							System.Runtime.InteropServices.Marshal.Copy(new IntPtr(ptr), buffer, 0, length);
						}
					}
				}
			}
			
			// get xOffset and xScale
			this.xOffset = data["XOffset"].asFloat().Value;
			this.xScale = data["XScale"].asFloat().Value;
			
			// update maximum and minimum
			UpdateExtrema();
		}

		private void UpdateExtrema()
		{
			// Starting from the opposite extremes lets the first finite sample set both values.
			maximum = float.MinValue;
			minimum = float.MaxValue;
			if (buffer == null || buffer.Length == 0)
			{
				// nothing to do
			}
			else
			{
				for (int i = 0; i < length; i++)
				{
					float item = buffer[i];
					if (float.IsInfinity(item) || float.IsNaN(item))
						continue;
					if (item > maximum)
						maximum = item;
					if (item < minimum)
						minimum = item;
				}
			}
			// No finite sample was seen, because the data was empty or all NaN or infinite, so
			// both extrema collapse to 0.
			if (maximum < minimum)
				maximum = minimum = 0f;
		}
	}
}
