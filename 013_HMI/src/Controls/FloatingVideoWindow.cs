/*
 * Hosts a separate video form outside the HMI screen, created in the constructor and shown later.
 * Its public properties forward to that form or to the VideoBox docked inside it, and the image
 * and mouse properties are exposed as output and event ports. ShowWindow is called from EndInit,
 * after designer-generated initialization has set the properties; the chosen startup preset places
 * the form just before its first Show. The user cannot close the form, so it lives until this
 * component is disposed. Default cascading offsets are static, so every instance shares them per
 * screen.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using ZENLEVIO.Common;
using HMI.Data;
using VideoBoxBase;
using Loader = HMI.Loader;

namespace HMI.Controls
{
	[HMITranslatedDescription("Displays additional floating window with video box.")]
	[ToolboxBitmap(typeof(FloatingVideoWindow), "FloatingVideoWindow.png")]
	public class FloatingVideoWindow : Component, ISupportInitialize
	{
		/// <summary>
		/// Serves as both the initial title and the DefaultValue, so the designer persists
		/// WindowTitle only when it differs.
		/// </summary>
		private const string DefaultWindowTitle = "Image Preview";

		/// <summary>
		/// Set to null on disposal; after that the Window accessor throws and ShowWindow does
		/// nothing.
		/// </summary>
		private VideoWindow _window;

		/// <summary>
		/// Used only when ShowWindow runs, so a change made after the form is visible has no effect
		/// on its position.
		/// </summary>
		private HelperWindowStartupPosition windowStartupPosition;

		public FloatingVideoWindow()
		{
			// The form exists from construction, even in the designer, but stays hidden until
			// ShowWindow.
			_window = new VideoWindow();

			_window.Text = DefaultWindowTitle;
			_window.ClientSize = new Size(640, 480);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && _window != null)
			{
				_window.Close();
				_window.Dispose();

				_window = null;
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// Every forwarding property goes through this accessor, so use after Dispose raises
		/// ObjectDisposedException rather than a null reference error.
		/// </summary>
		private VideoWindow Window
		{
			get
			{
				if (_window == null) throw new ObjectDisposedException("FloatingVideoWindow");
				
				return _window;
			}
		}

		public void ShowWindow()
		{
			// Returns silently instead of throwing, and skips design mode so no live window
			// appears inside the designer.
			if (_window == null || _window.IsDisposed || _window.Disposing) return;

			if (DesignMode) return;
			
			// Placement must come before Show, because SetupStartupPosition ignores a form that
			// already has a handle and is visible.
			_window.SetupStartupPosition(windowStartupPosition);
			_window.Show();
		}
		
		[HMITranslatedDescription("Defines title of floating window.")]
		[DefaultValue(DefaultWindowTitle)]
		[Category("Appearance")]
		[Browsable(true), HMIBrowsable(true)]
		[HMIPortProperty(HMIPortDirection.All)]
		public string WindowTitle
		{
			get { return Window.Text; }
			set { Window.Text = value; }
		}

		[HMITranslatedDescription("Defines icon of floating window.")]
		[Browsable(true)]
		[HMIBrowsable(true)]
		[Category("Appearance")]
		[HMIPortProperty(HMIPortDirection.Input)]
		public HmiIcon WindowIcon
		{
			get { return Window.WindowIcon; }
			set { Window.WindowIcon = value; }
		}

		/// <summary>
		/// Together with ResetWindowIcon, this makes the designer persist the icon only when it
		/// differs from Loader.DefaultHmiIcon.
		/// </summary>
		private bool ShouldSerializeWindowIcon()
		{
			return WindowIcon != Loader.DefaultHmiIcon;
		}

		private void ResetWindowIcon()
		{
			WindowIcon = Loader.DefaultHmiIcon;
		}

		[HMITranslatedDescription("Defines size of floating window.")]
		[Browsable(true)]
		[HMIBrowsable(true)]
		[Category("Behavior")]
		[HMIPortProperty(HMIPortDirection.Input)]
		public Size WindowSize
		{
			// This is the outer size of the form including its borders, unlike the 640x480
			// ClientSize set in the constructor.
			get { return Window.Size; }
			set { Window.Size = value; }
		}

		[HMITranslatedDescription("Defines startup location and state of helper floating window.")]
		[Browsable(true)]
		[HMIBrowsable(true)]
		[Category("Behavior")]
		[HMIPortProperty(HMIPortDirection.Input)]
		[DefaultValue(HelperWindowStartupPosition.Default)]
		public HelperWindowStartupPosition StartupPosition
		{
			get { return windowStartupPosition; }
			set { windowStartupPosition = value; }
		}

		[DefaultValue(VideoBoxSizeMode.Zoom)]
		[Browsable(true), HMIBrowsable(true)]
		[Category("Behavior")]
		public VideoBoxSizeMode SizeMode
		{
			get { return Window.VideoBox.SizeMode; }
			set { Window.VideoBox.SizeMode = value; }
		}

		[DefaultValue(VideoBoxDisplayMode.FromTopLeft)]
		[Browsable(true), HMIBrowsable(true)]
		[Category("Behavior")]
		public VideoBoxDisplayMode DisplayMode
		{
			get { return Window.VideoBox.DisplayMode; }
			set { Window.VideoBox.DisplayMode = value; }
		}

		[Browsable(true)]
		[HMIBrowsable(true)]
		[Category("Appearance")]
		[HMIPortProperty(HMIPortDirection.All)]
		public Color BackColor
		{
			get { return Window.BackColor; }
			set { Window.BackColor = value; }
		}

		/// <summary>
		/// Looks up the form's own BackColor descriptor, so serialization and reset follow the
		/// Form's default rules instead of a value fixed here.
		/// </summary>
		private PropertyDescriptor BackColorDesc => TypeDescriptor.GetProperties(Window)["BackColor"];

		private bool ShouldSerializeBackColor()
		{
			return BackColorDesc.ShouldSerializeValue(Window);
		}

		private void ResetBackColor()
		{
			BackColorDesc.ResetValue(Window);
		}
		
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[HMIPortProperty(HMIPortDirection.Output)]
		public VideoBoxImage Image
		{
			// Read from the video box on each access; nothing is cached in this component.
			get { return Window.VideoBox.Image; }
		}

		[HMIPortProperty(HMIPortDirection.Event)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public Point? LeftClick
		{
			get { return Window.VideoBox.LeftClick; }
		}

		[HMIPortProperty(HMIPortDirection.Event)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public Point? LeftMouseDown
		{
			get { return Window.VideoBox.LeftMouseDown; }
		}

		[HMIPortProperty(HMIPortDirection.Event)]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Point? LeftMouseUp
		{
			get { return Window.VideoBox.LeftMouseUp; }
		}

		[HMIPortProperty(HMIPortDirection.Event)]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Point? MouseMove
		{
			get { return Window.VideoBox.MouseMove; }
		}

		[HMIPortProperty(HMIPortDirection.Event)]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Point? RightClick
		{
			get { return Window.VideoBox.RightClick; }
		}

		[HMIPortProperty(HMIPortDirection.Event)]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Point? RightMouseDown
		{
			get { return Window.VideoBox.RightMouseDown; }
		}

		[HMIPortProperty(HMIPortDirection.Event)]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Point? RightMouseUp
		{
			get { return Window.VideoBox.RightMouseUp; }
		}

		/// <summary>
		/// Nothing is needed before initialization; all the work happens in EndInit.
		/// </summary>
		public void BeginInit()
		{
		}

		public void EndInit()
		{
			ShowWindow();
		}
		
		/// <summary>
		/// A form whose client area is filled by a single VideoBox.
		/// </summary>
		private class VideoWindow : Form
		{
			private enum ScreenPreset
			{
				Default,
				Center,
				Maximized,
				Fullscreen
			}

			/// <summary>
			/// Static and created lazily with four slots, one per index in Screen.AllScreens,
			/// shared by all windows; screens outside that range always get DefaultOffsetMin.
			/// </summary>
			private static int[] ScreenDefaultOffsets;

			/// <summary>
			/// Offsets step through 40, 70, 100, 130, 160 and 190, then 190 + 30 = 220 exceeds the
			/// maximum and the next one starts again at 40.
			/// </summary>
			private const int DefaultOffsetMin = 40;
			private const int DefaultOffsetMax = 190;
			private const int DefaultOffsetStep = 30;

			private HmiIcon hmiIcon;
			private VideoBox videoBox;

			public VideoWindow()
			{
				videoBox = new VideoBox();
				videoBox.Dock = DockStyle.Fill;

				Controls.Add(videoBox);

				WindowIcon = Loader.DefaultHmiIcon;

				FormBorderStyle = FormBorderStyle.Sizable;
				ShowInTaskbar = true;
				StartPosition = FormStartPosition.WindowsDefaultLocation;
			}

			public HmiIcon WindowIcon
			{
				get { return hmiIcon; }
				set 
				{ 
					// A null assignment stores the default icon instead, and the Form icon is
					// updated from it.
					hmiIcon = value ?? Loader.DefaultHmiIcon;
					Icon = hmiIcon.Icon;
				}
			}

			protected override CreateParams CreateParams
			{
				get
				{
					CreateParams parentParms = base.CreateParams;
					// The CS_NOCLOSE class style disables the close button and the Close item of
					// the system menu; OnFormClosing blocks any user close that still gets
					// through.
					const int CS_NOCLOSE = 0x200;

					parentParms.ClassStyle = parentParms.ClassStyle | CS_NOCLOSE;

					return parentParms;
				}
			}

			public VideoBox VideoBox
			{
				get { return videoBox; }
			}

			protected override void OnFormClosing(FormClosingEventArgs e)
			{
				base.OnFormClosing(e);

				// The base call runs first so FormClosing handlers still see the event; a user
				// close is then cancelled whatever they decided, while closes for other reasons go
				// ahead.
				if (e.CloseReason == CloseReason.UserClosing) e.Cancel = true;
			}

			/// <summary>
			/// Returns the current offset for a screen and advances it, so successive windows
			/// placed on the same screen cascade diagonally.
			/// </summary>
			private static int GetNextScreenDefaultOffset(int screenIndex)
			{
				if (ScreenDefaultOffsets == null)
				{
					var offsets = new int[4];

					for (int i = 0; i < offsets.Length; i++)
					{
						offsets[i] = DefaultOffsetMin;
					}

					ScreenDefaultOffsets = offsets;
				}

				// An index of -1 (screen not found) or of 4 or more gets the minimum, and no
				// counter is advanced.
				if (screenIndex < 0 || screenIndex >= ScreenDefaultOffsets.Length) return DefaultOffsetMin;

				int result = ScreenDefaultOffsets[screenIndex];

				ScreenDefaultOffsets[screenIndex] += DefaultOffsetStep;

				if (ScreenDefaultOffsets[screenIndex] > DefaultOffsetMax)
				{
					ScreenDefaultOffsets[screenIndex] = DefaultOffsetMin;
				}

				return result;
			}

			private static Point GetOnScreenDefaultLocation(Screen screen)
			{
				Point screenLocation = screen.Bounds.Location;

				// The screen's position in Screen.AllScreens selects which offset counter is used.
				int offset = GetNextScreenDefaultOffset(Array.IndexOf(Screen.AllScreens, screen));

				return new Point(screenLocation.X + offset,
					             screenLocation.Y + offset);
			}

			private static Point GetOnScreenCenterLocation(Screen screen, Size size)
			{
				Rectangle screenBounds = screen.Bounds;

				// Example: a 640x480 window on a 1920x1080 screen at (1920, 0) lands at (1920 +
				// 640, 0 + 300) = (2560, 300); a window larger than the screen gets a negative
				// offset.
				return new Point(screenBounds.Left + (screenBounds.Width - size.Width) / 2,
								 screenBounds.Top + (screenBounds.Height - size.Height) / 2);
			}

			/// <summary>
			/// Returns the n-th non-primary screen in Screen.AllScreens order (0 for secondary, 1
			/// for tertiary), or null when there are fewer screens or n is negative.
			/// </summary>
			private Screen FindHelperScreen(int n)
			{
				if (n < 0) return null;

				int helper = 0;

				foreach (Screen screen in Screen.AllScreens)
				{
					if (screen.Primary) continue;

					if (n == helper) return screen;

					helper++;
				}

				return null;
			}

			public void SetupStartupPosition(HelperWindowStartupPosition preset)
			{
				// Placement is skipped only for a form that is currently shown; a hidden form
				// whose handle already exists is placed again.
				if (IsHandleCreated && Visible) return;
				
				Screen screen;
				ScreenPreset screenPreset;

				switch (preset)
				{
					case HelperWindowStartupPosition.Default:
						screen = null;
						screenPreset = ScreenPreset.Default;
						break;

					case HelperWindowStartupPosition.PrimaryScreenCenter:
						screen = Screen.PrimaryScreen;
						screenPreset = ScreenPreset.Center;
						break;

					case HelperWindowStartupPosition.SecondaryScreenDefault:
						screen = FindHelperScreen(0);
						screenPreset = ScreenPreset.Default;
						break;

					case HelperWindowStartupPosition.SecondaryScreenCenter:
						screen = FindHelperScreen(0);
						screenPreset = ScreenPreset.Center;
						break;

					case HelperWindowStartupPosition.SecondaryScreenMaximized:
						screen = FindHelperScreen(0);
						screenPreset = ScreenPreset.Maximized;
						break;

					case HelperWindowStartupPosition.SecondaryScreenFullscreen:
						screen = FindHelperScreen(0);
						screenPreset = ScreenPreset.Fullscreen;
						break;

					case HelperWindowStartupPosition.TertiaryScreenDefault:
						screen = FindHelperScreen(1);
						screenPreset = ScreenPreset.Default;
						break;

					case HelperWindowStartupPosition.TertiaryScreenCenter:
						screen = FindHelperScreen(1);
						screenPreset = ScreenPreset.Center;
						break;

					case HelperWindowStartupPosition.TertiaryScreenMaximized:
						screen = FindHelperScreen(1);
						screenPreset = ScreenPreset.Maximized;
						break;

					case HelperWindowStartupPosition.TertiaryScreenFullscreen:
						screen = FindHelperScreen(1);
						screenPreset = ScreenPreset.Fullscreen;
						break;

					default:
						screen = null;
						screenPreset = ScreenPreset.Default;
						break;
				}

				// Reached for the Default preset and whenever the requested secondary or tertiary
				// screen is absent, so a missing monitor falls back to the Windows default
				// location instead of failing.
				if (screen == null)
				{
					FormBorderStyle = FormBorderStyle.Sizable;
					WindowState = FormWindowState.Normal;
					StartPosition = FormStartPosition.WindowsDefaultLocation;

					return;
				}

				// Manual start position is required for the Location values set below to be
				// honoured.
				StartPosition = FormStartPosition.Manual;
				switch (screenPreset)
				{
					case ScreenPreset.Default:
						FormBorderStyle = FormBorderStyle.Sizable;
						WindowState = FormWindowState.Normal;

						Location = GetOnScreenDefaultLocation(screen);

						break;

					case ScreenPreset.Center:
						FormBorderStyle = FormBorderStyle.Sizable;
						WindowState = FormWindowState.Normal;

						Location = GetOnScreenCenterLocation(screen, Size);

						break;

					case ScreenPreset.Maximized:
						FormBorderStyle = FormBorderStyle.Sizable;
						// The location is moved onto the target screen before maximizing so the
						// form maximizes on that screen.
						Location = GetOnScreenDefaultLocation(screen);

						WindowState = FormWindowState.Maximized;

						break;

					case ScreenPreset.Fullscreen:
						// Fullscreen is a borderless normal window sized to the screen's full
						// bounds, not the maximized state.
						FormBorderStyle = FormBorderStyle.None;
						WindowState = FormWindowState.Normal;

						Location = screen.Bounds.Location;
						Size = screen.Bounds.Size;

						break;
				}
			}
		}
	}
}
