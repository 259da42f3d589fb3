/*
 * Tracks up to five concurrent touch contacts on one window by decoding WM_TOUCH messages and
 * raising TouchDown, TouchMove and TouchUp events in screen pixel coordinates. Init must succeed
 * on a window handle before that window receives WM_TOUCH. The owner then passes each such message
 * to ProcessWmTouch, which applies the down, move and up flags to a small packed array of tracked
 * points. Each point stores the Key that a TouchDown or TouchMove handler writes back into the
 * event arguments, so later events for the same contact id carry it. ReleaseAll and capacity
 * eviction raise TouchUp with Point.Empty as the location.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace HMI.VirtualKeyboard
{
	internal sealed class TouchManager
	{
		#region Nested Types

		/// <summary>
		/// Key is writable so a handler can attach a key to a contact; TouchManager reads it back
		/// after the handler returns.
		/// </summary>
		public class TouchEventArgs : EventArgs
		{
			#region Public Properties

			public Key Key
			{
				get;
				set;
			}

			public uint Id
			{
				get
				{
					return id;
				}
			}

			public Point Location
			{
				get
				{
					return location;
				}
			}
			#endregion

			#region Private constructors

			/// <summary>
			/// Starts with no key; TouchDown uses this form and lets the handler decide the key.
			/// </summary>
			public TouchEventArgs(uint id, Point location)
			{
				this.id = id;
				this.location = location;
				this.Key = null;
			}

			public TouchEventArgs(uint id, Point location, Key key)
			{
				this.id = id;
				this.location = location;
				this.Key = key;
			}

			#endregion

			#region Private fields

			private readonly uint id;
			private Point location;

			#endregion
		}

		public delegate void TouchEventHandler(object sender, TouchEventArgs e);

		/// <summary>
		/// Per-contact record held in an array of structs, so writes such as points[index].Key
		/// change the stored element in place.
		/// </summary>
		private struct TouchPoint
		{
			public uint Id;
			public Point Location;
			public Key Key;
		}


		#endregion

		#region Public Methods

		/// <summary>
		/// Sizes the point table to MaxPoints and caches the marshaled TOUCHINPUT size that
		/// GetTouchInputInfo needs as cbSize.
		/// </summary>
		public TouchManager()
		{
			points = new TouchPoint[MaxPoints];
			pointsCount = 0;
			TouchinputSize = Marshal.SizeOf(typeof(TOUCHINPUT));
		}

		/// <summary>
		/// True on NT platforms whose version is 6.1 or later, tested as major above 6, or major 6
		/// with minor of at least 1.
		/// </summary>
		public static bool IsSupported
		{
			get
			{
				OperatingSystem os = Environment.OSVersion;
				return (os.Platform == PlatformID.Win32NT) && (os.Version.Major > 6 || (os.Version.Major == 6 && os.Version.Minor >= 1));
			} // get
		} // IsSupported

		/// <summary>
		/// Asks for palm contacts as well; any exception from the native call counts as failure.
		/// </summary>
		public bool Init(System.IntPtr hWnd)
		{
			try
			{
				return RegisterTouchWindow(hWnd, TWF_WANTPALM);
			}
			catch
			{
				return false;
			}
		}
		
		private int FindPoint(uint id)
		{
			// Linear search over the live slots; returns -1 when the id is not tracked.
			for(int i = 0; i < pointsCount; ++i)
			{
				if(points[i].Id == id)
					return i;
			}
			return -1;
		}

		/// <summary>
		/// Out-of-range indexes are ignored; later entries shift down so live points stay packed in
		/// arrival order.
		/// </summary>
		private void RemovePoint(int index)
		{
			if(index < 0 || index >= pointsCount)
				return;
			for(int i = index + 1; i < pointsCount; ++i)
			{
				points[i - 1] = points[i];
			}
			--pointsCount;
		}

		private int AddPoint(TouchPoint point)
		{
			// With all MaxPoints slots in use, the oldest contact is reported lifted with
			// Point.Empty and removed, so a sixth finger down releases the first one.
			while(pointsCount >= MaxPoints)
			{
				if(TouchUp != null)
					TouchUp(this, new TouchEventArgs(points[0].Id, Point.Empty, points[0].Key));
				RemovePoint(0);
			}

			int index = pointsCount++;
			points[index] = point;
			return index;
		}

		private void OnTouchDown(uint id, Point location)
		{
			int index = AddPoint(new TouchPoint { Id = id, Location = location });
			if(TouchDown != null)
			{
				TouchEventArgs args = new TouchEventArgs(id, location);
				TouchDown(this, args);
				// Stores whatever key the handler assigned, possibly null, for the contact's later
				// move and up events.
				points[index].Key = args.Key;
			}
		}

		private void OnTouchMove(uint id, Point location)
		{
			int index = FindPoint(id);
			if(index < 0)
				return;
			Point prevLocation = points[index].Location;
			// Repeated reports at the same pixel raise no event.
			if(location.X != prevLocation.X || location.Y != prevLocation.Y)
			{
				points[index].Location = location;
				if(TouchMove != null)
				{
					TouchEventArgs args = new TouchEventArgs(id, location, points[index].Key);
					TouchMove(this, args);
					// A handler may clear the key, after which this contact carries none.
					points[index].Key = args.Key;
				} // TouchMove != null
			} // if including point moved
		}

		private void OnTouchUp(uint id, Point location)
		{
			int index = FindPoint(id);
			if(index < 0)
				return;
			// The point is removed even if a handler throws, so a lifted contact never stays in
			// the table.
			try
			{
				if(TouchUp != null)
					TouchUp(this, new TouchEventArgs(id, location, points[index].Key));
			}
			finally
			{
				RemovePoint(index);
			}
		}

		/// <summary>
		/// Reports every tracked contact as lifted with Point.Empty, then empties the table in one
		/// step.
		/// </summary>
		public void ReleaseAll()
		{
			if(TouchUp != null)
			{
				for(int i = 0; i < pointsCount; ++i)
					TouchUp(this, new TouchEventArgs(points[i].Id, Point.Empty, points[i].Key));
			}
			pointsCount = 0;
		}

		public void ProcessWmTouch(ref Message msg)
		{
			try
			{
				// The low word of WParam holds the input count; it is capped at 32, and the buffer
				// only grows, never below two entries.
				int inputInfoCount = Math.Min(32, msg.WParam.ToInt32() & 0xFFFF);
				if(infoBuffer == null || infoBuffer.Length < inputInfoCount)
					infoBuffer = new TOUCHINPUT[Math.Max(2, inputInfoCount)];
				if(GetTouchInputInfo(msg.LParam, (uint)inputInfoCount, infoBuffer, TouchinputSize))
				{
					for(int i = 0; i < inputInfoCount; ++i)
					{
						uint flags = infoBuffer[i].dwFlags;
						// Palm contacts are skipped even though Init asks for them.
						if((flags & TOUCHEVENTF_PALM) != 0)
							continue;
						if((flags & TOUCHEVENTF_DOWN) != 0)
							OnTouchDown(infoBuffer[i].dwID, new Point(infoBuffer[i].x / 100, infoBuffer[i].y / 100));
						if((flags & TOUCHEVENTF_MOVE) != 0)
							OnTouchMove(infoBuffer[i].dwID, new Point(infoBuffer[i].x / 100, infoBuffer[i].y / 100));
						if((flags & TOUCHEVENTF_UP) != 0)
							OnTouchUp(infoBuffer[i].dwID, new Point(infoBuffer[i].x / 100, infoBuffer[i].y / 100));
					} // for all input info items
				} // if
			}
			finally
			{
				// The touch input handle is closed in every case, including a failed
				// GetTouchInputInfo or a throwing handler.
				CloseTouchInputHandle(msg.LParam);
			}
		}

		public static void ProcessWmQuerySystemGestures(ref Message msg, bool touchActive)
		{
			// Press-and-hold, flicks, smooth scrolling and the touch UI switches are always
			// disabled; while touch is active, multitouch data is also requested and pen tap and
			// barrel feedback are turned off.
			int val = (TABLET_DISABLE_PRESSANDHOLD |
				TABLET_DISABLE_TOUCHUIFORCEON | TABLET_DISABLE_TOUCHUIFORCEOFF | TABLET_DISABLE_TOUCHSWITCH |
				TABLET_DISABLE_FLICKS | TABLET_DISABLE_SMOOTHSCROLLING | TABLET_DISABLE_FLICKFALLBACKKEYS);
			if(touchActive)
				val |= TABLET_ENABLE_MULTITOUCHDATA | TABLET_DISABLE_PENTAPFEEDBACK | TABLET_DISABLE_PENBARRELFEEDBACK;
			msg.Result = new IntPtr(val);
		}

		public static bool IsMouseMessageTouchRelated()
		{
			try
			{
				// Masks the current message's extra info to its upper 24 bits and compares it with
				// the signature Windows places on mouse messages synthesized from pen or touch.
				UIntPtr extraInfo = GetMessageExtraInfo();
				return (MI_WP_SIGNATURE == (extraInfo.ToUInt32() & MI_WP_SIGNATURE_MASK));
			}
			catch
			{
				return false;
			}
		}
		#endregion

		#region Public constants

		public const int WM_TABLET_QUERYSYSTEMGESTURESTATUS = 0x02CC;
		public const int WM_TOUCH = 0x0240;
		public const int WM_MOUSEFIRST = 0x0200;
		public const int WM_MOUSELAST = 0x0209;

		#endregion

		#region Events

		public event TouchEventHandler TouchDown;
		public event TouchEventHandler TouchMove;
		public event TouchEventHandler TouchUp;

		#endregion

		#region Extern methods

		[DllImport("User32.dll")]
		private static extern bool RegisterTouchWindow(IntPtr hWnd, uint ulFlags);

		[DllImport("User32.dll")]
		private static extern bool CloseTouchInputHandle(IntPtr hTouchInput);

		[DllImport("User32.dll")]
		private static extern bool GetTouchInputInfo(IntPtr hTouchInput, uint cInputs, [Out] TOUCHINPUT[] pInputs, int cbSize);

		[DllImport("User32.dll")]
		private static extern UIntPtr GetMessageExtraInfo();
		#endregion

		#region Private non-public externals

		/// <summary>
		/// Managed layout of the native touch record filled by GetTouchInputInfo; field order must
		/// match it.
		/// </summary>
		private struct TOUCHINPUT
		{
			public int x;
			public int y;
			public IntPtr hSource;
			public uint dwID;
			public uint dwFlags;
			public uint dwMask;
			public uint dwTime;
			public UIntPtr dwExtraInfo;
			public uint cxContact;
			public uint cyContact;
		}

		#endregion

		#region Private Fields

		/// <summary>
		/// Reused across messages and reallocated only when a message holds more inputs than it
		/// fits.
		/// </summary>
		private TOUCHINPUT[] infoBuffer;

		private TouchPoint[] points;
		private int pointsCount;

		private readonly int TouchinputSize;

		private const int TWF_FINETOUCH = 0x00000001;
		private const int TWF_WANTPALM = 0x00000002;

		private const int TOUCHEVENTF_MOVE = 0x0001;
		private const int TOUCHEVENTF_DOWN = 0x0002;
		private const int TOUCHEVENTF_UP = 0x0004;
		private const int TOUCHEVENTF_INRANGE = 0x0008;
		private const int TOUCHEVENTF_PRIMARY = 0x0010;
		private const int TOUCHEVENTF_NOCOALESCE = 0x0020;
		private const int TOUCHEVENTF_PALM = 0x0080;

		private const uint MI_WP_SIGNATURE = 0xFF515700;
		private const uint MI_WP_SIGNATURE_MASK = 0xFFFFFF00;

		private const int TABLET_DISABLE_PRESSANDHOLD = 1;
		private const int TABLET_DISABLE_PENTAPFEEDBACK = 8;
		private const int TABLET_DISABLE_PENBARRELFEEDBACK = 16;
		private const int TABLET_DISABLE_TOUCHUIFORCEON = 256;
		private const int TABLET_DISABLE_TOUCHUIFORCEOFF = 512;
		private const int TABLET_DISABLE_TOUCHSWITCH = 32768;
		private const int TABLET_DISABLE_FLICKS = 65536;
		private const int TABLET_DISABLE_SMOOTHSCROLLING = 524288;
		private const int TABLET_DISABLE_FLICKFALLBACKKEYS = 1048576;
		private const int TABLET_ENABLE_MULTITOUCHDATA = 16777216;

		/// <summary>
		/// Capacity of the contact table; AddPoint evicts beyond it.
		/// </summary>
		private const int MaxPoints = 5;
		#endregion

	} // TouchManager
} // namespace HMI.VirtualKeyboard
