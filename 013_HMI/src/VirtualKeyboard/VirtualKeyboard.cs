/*
 * Draws an on-screen keyboard as a WinForms control and turns mouse clicks and touch contacts on
 * its keys into key presses. ReloadLayout picks a layout from LayoutManager using the current
 * InputLocale and the extended and numpad flags, then moves it to the origin. RescaleKeys then
 * fits it to the client area and sizes three fonts, and OnPaint picks one per key after a lazy
 * measuring pass. Mouse handlers and TouchManager events all lead into OnVirtualKeyPressed,
 * OnVirtualKeyReleased and OnVirtualKeyDropped, which drive Key.Down and Key.Up, an auto-repeat
 * timer and repainting. InputListener events refresh key visuals from the OS key state or reload
 * the layout. WndProc routes touch messages and drops mouse messages synthesized from touch, so
 * one tap is handled once.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Windows.Forms;
using TallaRo.Controls;
using HMI.VirtualKeyboard;

namespace HMI.VirtualKeyboard
{
	internal class VirtualKeyboard : Control
	{
		#region Nested Types

		/// <summary>
		/// This event argument holds layout size.
		/// </summary>
		public class LayoutSizeChangedEventArgs : EventArgs
		{
			#region Properties

			public Size PrevSize
			{
				get;
				internal set;
			}
			public Size NewSize
			{
				get;
				internal set;
			}

			#endregion
		}

		#endregion

		#region Public Events

		/// <summary>
		/// Represents the method that will handle layout size changed events.
		/// </summary>
		public delegate void LayoutSizeChangedEventHandler(object sender, LayoutSizeChangedEventArgs e);
		/// <summary>
		/// Occurs when layout size changes.
		/// </summary>
		public event LayoutSizeChangedEventHandler LayoutSizeChanged;
		/// <summary>
		/// Occurs when close button was pressed.
		/// </summary>
		public event EventHandler CloseButtonPressed;
		#endregion

		#region Constructors

		public VirtualKeyboard()
		{
			// Opaque with UserPaint and AllPaintingInWmPaint means OnPaint draws the whole surface
			// itself, starting with a clear to BackgroundColor; Selectable false keeps the control
			// from being selected when clicked.
			DoubleBuffered = true;
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.ContainerControl, false);
			SetStyle(ControlStyles.Opaque, true);
			SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
			SetStyle(ControlStyles.ResizeRedraw, true);
			SetStyle(ControlStyles.Selectable, false);
			SetStyle(ControlStyles.StandardClick, false);
			SetStyle(ControlStyles.StandardDoubleClick, false);
			SetStyle(ControlStyles.SupportsTransparentBackColor, false);
			SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.UserMouse, true);

			showExtendedKeyboard = false;
			showNumpadOnlyKeyboard = false;
			// One byte per virtual-key code, filled by InputManager.GetKeysState in
			// UpdateKeysState.
			keysState = new byte[256];

			keyTextFormat = new StringFormat {
				Alignment = StringAlignment.Center,
				FormatFlags = StringFormatFlags.NoWrap | StringFormatFlags.LineLimit,
				LineAlignment = StringAlignment.Center,
				Trimming = StringTrimming.None
			};
			// Builds keys for the current locale; no previous layout exists yet, so no
			// LayoutSizeChanged is raised.
			ReloadLayout();
			listener = new InputListener();
			listener.InputSent += new EventHandler(listener_InputSent);
			listener.LayoutChanged += new EventHandler(listener_LayoutChanged);
			listener.Activated += new EventHandler(listener_Activated);
			repeatTimer = null;
			touchManager = null;
		}

		#endregion

		#region Public Properties

		public bool ShowExtendedKeyboard
		{
			set
			{
				// Reloads only on a real change, because a reload drops pressed and sticky keys.
				if(value != showExtendedKeyboard)
				{
					showExtendedKeyboard = value;
					ReloadLayout();
				}
			}
			get
			{
				return showExtendedKeyboard;
			}
		}

		public bool ShowNumPadOnlyKeyboard
		{
			set
			{
				if(value != showNumpadOnlyKeyboard)
				{
					showNumpadOnlyKeyboard = value;
					// ReloadLayout checks the extended flag first, so while extended is shown the
					// numpad flag is only stored; it takes effect when extended is switched off.
					if(!showExtendedKeyboard)
					{
						ReloadLayout();
					}
				}
			}
			get
			{
				return showNumpadOnlyKeyboard;
			}
		}

		public bool IsInputActive
		{
			get
			{
				return listener != null && listener.IsInputActive;
			}
		}

		/// <summary>
		/// Unscaled size of the layout's bounding box, in layout units.
		/// </summary>
		public Size LayoutSize
		{
			get
			{
				return new Size(layoutWidth, layoutHeight);
			}
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Covers events encapsulation
		/// </summary>
		/// <param name="e"></param>
		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
			if(!DesignMode)
			{
				if(listener != null)
				{
					listener.Init();
				}
				if(repeatTimer == null)
				{
					repeatTimer = new Timer();
					repeatTimer.Tick += repeatTimer_Tick;
					// Clamps the system settings to 0–3 and 0–31 and maps them linearly: the delay
					// runs from 265 to 1015 ms (setting 1 gives 515 ms), and the rate runs from
					// 2.5 to 30 repeats per second, so the repeat period falls from 400 ms to 33
					// ms.
					int keyboardDelaySetting = Math.Max(0, Math.Min(3, SystemInformation.KeyboardDelay));
					int keyboardSpeedSetting = Math.Max(0, Math.Min(31, SystemInformation.KeyboardSpeed));
					double repeatRate = 2.5 + (30.0 - 2.5) * keyboardSpeedSetting / 31;
					keyboardDelay = 265 + (1015 - 265) * keyboardDelaySetting / 3;
					keyboardRepeatDelay = (int)Math.Round(1000.0 / repeatRate);
				}
				// Registration needs the window handle, so it happens here; if Init fails,
				// touchManager stays null, only the mouse is used, and WndProc passes WM_TOUCH on.
				if(TouchManager.IsSupported)
				{
					TouchManager tm = new TouchManager();
					if(tm.Init(Handle))
					{
						touchManager = tm;
						touchManager.TouchDown += touchManager_TouchDown;
						touchManager.TouchMove += touchManager_TouchMove;
						touchManager.TouchUp += touchManager_TouchUp;
					}
				}
			} // if !DesignMode
		}
		/// <summary>
		/// Releases the unmanaged resources used by the VirtualKeyboard and optionally releases the managed resources.
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				if(listener != null)
				{
					listener.InputSent -= listener_InputSent;
					listener.LayoutChanged -= listener_LayoutChanged;
					listener.Activated -= listener_Activated;
					listener.Dispose();
					listener = null;
				}
				if(repeatTimer != null)
				{
					repeatTimer.Dispose();
					repeatTimer = null;
				}

				// Releases held keys and disposes every Key before the fonts and string format
				// used to draw them.
				ReleaseLayout();
				if(keyCharacterFont != null)
				{
					keyCharacterFont.Dispose();
					keyCharacterFont = null;
				}
				if(keyFunctionFont != null)
				{
					keyFunctionFont.Dispose();
					keyFunctionFont = null;
				}
				if(keyFunctionSmallFont != null)
				{
					keyFunctionSmallFont.Dispose();
					keyFunctionSmallFont = null;
				}
				if(keyTextFormat != null)
				{
					keyTextFormat.Dispose();
					keyTextFormat = null;
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Releases memory used by keys.
		/// </summary>
		private void ReleaseLayout()
		{
			// Keys are released before their references are cleared so each still gets Key.Up;
			// resetting fontMeasured makes the next paint measure the new keys.
			ReleasePressedKeys();
			hoverKey = null;
			pressedKey = null;
			ReleaseStickyKeys();
			if(keys != null)
			{
				for(int i = 0; i < keys.Length; ++i)
				{
					if(keys[i] != null)
					{
						keys[i].Dispose();
					}
				}
				keys = null;
			}
			locale = null;
			fontMeasured = false;
		}

		/// <summary>
		/// Reloads keyboard layout according to current keyboard layout set in OS.
		/// </summary>
		private void ReloadLayout()
		{
			Size prevSize = Size.Empty;
			// A previous size is kept only when a layout already existed, so the first load never
			// raises LayoutSizeChanged.
			if(keys != null && layoutHeight > 0 && layoutWidth > 0)
			{
				prevSize = new Size(layoutWidth, layoutHeight);
			}
			ReleaseLayout();
			locale = InputLocale.GetCurrentLocale();
			LayoutManager.Key[] layout;
			// Extended wins over numpad-only; the full and minimal layouts both use their 102-key
			// variant when the locale reports an OEM 102 key.
			if(showExtendedKeyboard)
			{
				layout = locale.CheckOem102Presense() ? LayoutManager.GetStandard102FullLayout() : LayoutManager.GetStandard101FullLayout();
			}
			else if(showNumpadOnlyKeyboard)
			{
				layout = LayoutManager.GetNumPadLayout();
			}
			else
			{
				layout = locale.CheckOem102Presense() ? LayoutManager.GetStandard102MinimalLayout() : LayoutManager.GetStandard101MinimalLayout();
			}
			keys = new Key[layout.Length];
			// An empty layout leaves an empty keys array and skips scaling, repainting and the
			// size event.
			if(layout.Length == 0)
			{
				return;
			}
			// The union of all key rectangles is the layout's bounding box; every key is then
			// shifted so the box starts at 0,0, e.g. a box starting at (10, 20) puts a key there
			// at (0, 0).
			Rectangle fullRect = layout[0].Rect;
			for(int i = 1; i < layout.Length; ++i)
			{
				fullRect = Rectangle.Union(fullRect, layout[i].Rect);
			}
			for(int i = 0; i < layout.Length; ++i)
			{
				layout[i].Rect.X -= fullRect.X;
				layout[i].Rect.Y -= fullRect.Y;
			}
			layoutWidth = fullRect.Width;
			layoutHeight = fullRect.Height;
			locale.FlushDeadkeyBuffer();
			for(int i = 0; i < layout.Length; ++i)
			{
				keys[i] = new Key(layout[i], locale);
			}
			RescaleKeys();
			if(IsHandleCreated && !IsDisposed)
			{
				Invalidate();
			}
			if(!DesignMode)
			{
				// Key states are read from the OS only at run time, not in the designer.
				UpdateKeysState();
			}

			if(!prevSize.IsEmpty)
			{
				// Raised only when the bounding size really changed, as when extended mode is
				// toggled.
				if(prevSize.Width != layoutWidth || prevSize.Height != layoutHeight)
				{
					if(LayoutSizeChanged != null)
					{
						LayoutSizeChanged(this,
							new LayoutSizeChangedEventArgs { PrevSize = prevSize, NewSize = new Size(layoutWidth, layoutHeight) });
					}
				}
			}
		}		

		/// <summary>
		/// Estimates sizes of keys' contents and sets font type used to render the key's text
		/// </summary>
		/// <param name="g">Graphics </param>
		private void MeasureKeysFont(Graphics g)
		{
			// Called lazily from OnPaint because it needs a Graphics; it compares against layout
			// sizes, not scaled ones, so rescaling never changes the result.
			if(keys == null)
			{
				return;
			}
			using(Font f = new Font(this.Font.FontFamily, 10.8f, GraphicsUnit.Pixel))
			{
				foreach(Key k in keys)
				{
					// Character keys, keys without text and one-character labels use the character
					// font.
					if(k.IsCharacterKey || string.IsNullOrEmpty(k.Text) || k.Text.Length == 1)
					{
						k.FontType = KeyFontType.Character;
						continue;
					}
					// Labels on keys narrower than 45 layout units always use the small function
					// font.
					if(k.LayoutSize.Width < 45)
					{
						k.FontType = KeyFontType.SmallFunction;
						continue;
					}
					// Measured with a fixed 10.8-pixel reference font; a label wider than 95% or
					// taller than 85% of the key falls back to the small function font.
					SizeF size = g.MeasureString(k.Text, f);
					if(size.Width > k.LayoutSize.Width * 0.95f || size.Height > k.LayoutSize.Height * 0.85f)
					{
						k.FontType = KeyFontType.SmallFunction;
						continue;
					}
					k.FontType = KeyFontType.Function;

				}
			}
			fontMeasured = true;
		}

		/// <summary>
		/// Scales keys according to client rectangle.
		/// </summary>
		private void RescaleKeys()
		{
			// Skipped while the client area is no larger than the margins, e.g. before the control
			// is sized; keys keep their previous scale.
			if(ClientRectangle.Width <= 2 * KeysMargin || ClientRectangle.Height <= 2 * KeysMargin)
			{
				return;
			}
			// Held keys are dropped before their rectangles change.
			ReleasePressedKeys();
			double horizontalScale = (ClientRectangle.Width - 2 * KeysMargin) / (double)layoutWidth;
			double verticalScale = (ClientRectangle.Height - 2 * KeysMargin) / (double)layoutHeight;
			// Scale never falls below 0.5, so on a very small control keys extend past the client
			// area instead of shrinking further.
			horizontalScale = Math.Max(0.5, horizontalScale);
			verticalScale = Math.Max(0.5, verticalScale);
			for(int i = 0; i < keys.Length; ++i)
			{
				keys[i].Scale(KeysMargin, KeysMargin, horizontalScale, verticalScale);
			}
			// Font sizes derive from the smaller scale and are floored to half pixels: a scale of
			// 2 gives 30 × 2 × 0.45 = 27 px, 21.6 → 21.5 px and 16.2 → 16 px.
			float characterFontSize = (float)(KeyHeight * Math.Min(horizontalScale, verticalScale) * 0.45);
			float functionFontSize = characterFontSize * 0.8f;
			float functionSmallFontSize = characterFontSize * 0.6f;
			characterFontSize = (float)(Math.Floor(characterFontSize * 2.0) / 2.0);
			functionFontSize = (float)(Math.Floor(functionFontSize * 2.0) / 2.0);
			functionSmallFontSize = (float)(Math.Floor(functionSmallFontSize * 2.0) / 2.0);

			// Each font is recreated only when its size moves by more than 0.1 px, so small
			// resizes keep the existing fonts.
			if(keyCharacterFont==null || (Math.Abs(keyCharacterFont.Size - characterFontSize) > 0.1f))
			{
				if(keyCharacterFont!=null)
				{
					keyCharacterFont.Dispose();
					keyCharacterFont = null;
				}
				keyCharacterFont = new Font(this.Font.FontFamily, characterFontSize, GraphicsUnit.Pixel);
			}

			if(keyFunctionFont == null || (Math.Abs(keyFunctionFont.Size - functionFontSize) > 0.1f))
			{
				if(keyFunctionFont != null)
				{
					keyFunctionFont.Dispose();
					keyFunctionFont = null;
				}
				keyFunctionFont = new Font(this.Font.FontFamily, functionFontSize, GraphicsUnit.Pixel);
			}

			if(keyFunctionSmallFont == null || (Math.Abs(keyFunctionSmallFont.Size - functionSmallFontSize) > 0.1f))
			{
				if(keyFunctionSmallFont != null)
				{
					keyFunctionSmallFont.Dispose();
					keyFunctionSmallFont = null;
				}
				keyFunctionSmallFont = new Font(this.Font.FontFamily, functionSmallFontSize, GraphicsUnit.Pixel);
			}
		}

		#region Overriden Events

		/// <summary>
		/// Raises the <see cref="Control.SizeChanged"/> event.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			RescaleKeys();
		}
		
		/// <summary>
		/// Raises the <see cref="Control.Paint"/> event.
		/// </summary>
		/// <param name="e">A <see cref="PaintEventArgs"/> that contains the event data.</param>
		protected override void OnPaint(PaintEventArgs e)
		{
			if(!fontMeasured)
			{
				MeasureKeysFont(e.Graphics);
			}
			Rectangle clipRect = e.ClipRectangle;
			// Grown by one pixel so keys touching the clip edge are redrawn too.
			clipRect.Inflate(1, 1);
			e.Graphics.Clear(BackgroundColor);
			e.Graphics.CompositingMode = CompositingMode.SourceOver;
			e.Graphics.CompositingQuality = CompositingQuality.HighQuality;
			e.Graphics.InterpolationMode = InterpolationMode.HighQualityBilinear;
			e.Graphics.PixelOffsetMode = PixelOffsetMode.Half;

			for(int i = 0; i < keys.Length; ++i)
			{
				if(clipRect.IntersectsWith(keys[i].Rect))
				{
					Key k = keys[i];
					// The key under the mouse pointer is drawn highlighted.
					k.DrawBackground(e.Graphics, k == hoverKey);
					if(!string.IsNullOrEmpty(k.Text))
					{
						Font font;
						switch(k.FontType)
						{
						case KeyFontType.Character:
							font = keyCharacterFont;
							break;
						case KeyFontType.Function:
							font = keyFunctionFont;
							break;
						// SmallFunction and any other font type use the small function font.
						default:
							font = keyFunctionSmallFont;
							break;
						}
						k.DrawText(e.Graphics, font, keyTextFormat);
					} // if key has any text
				} // if needs redraw
			} // for all keys
		}

		#endregion

		/// <summary>
		/// Invalidates key rectangle in client space
		/// </summary>
		/// <param name="key"></param>
		private void InvalidateKey(Key key)
		{
			if(!IsHandleCreated || IsDisposed)
			{
				return;
			}
			Rectangle keyRect = key.Rect;
			// Two extra pixels around the key are repainted as well.
			keyRect.Inflate(2, 2);
			Invalidate(keyRect, false);
		}

		/// <summary>
		/// Finds first key located at point
		/// </summary>
		/// <param name="location">client space coordinates</param>
		/// <returns>Key instance or null if there is no such key</returns>
		private Key FindKey(Point location)
		{
			// When rectangles overlap, the first hit in array order wins.
			for(int i = 0; i < keys.Length; ++i)
			{
				if(keys[i].HitTest(location))
				{
					return keys[i];
				}
			}
			return null;
		}
		/// <summary>
		/// Returns current state of keyboard to the keys
		/// </summary>
		private void UpdateKeysState()
		{
			InputManager.GetKeysState(keysState);
			KeyShifts activeShifts = KeyShifts.None;
			// Bit 0x80 marks a key as down and bit 0x01 as toggled, so Caps comes from the toggle
			// bit of CapsLock.
			if((keysState[(int)System.Windows.Forms.Keys.ShiftKey] & 0x80) != 0)
			{
				activeShifts |= KeyShifts.Shift;
			}
			if((keysState[(int)System.Windows.Forms.Keys.Capital] & 0x01) != 0)
			{
				activeShifts |= KeyShifts.Caps;
			}
			// The Alt shift state requires Alt and Control to be down together.
			if((keysState[(int)System.Windows.Forms.Keys.Menu] & 0x80) != 0 && (keysState[(int)System.Windows.Forms.Keys.ControlKey] & 0x80) != 0)
			{
				activeShifts |= KeyShifts.Alt;
			}
			for(int i = 0; i < keys.Length; ++i)
			{
				if(keys[i].IsSettingsKey)
				{
					continue;
				}
				Keys code = keys[i].Code;
				byte state = keysState[(int)code];
				if(code == Keys.LControlKey || code == Keys.ControlKey)
				{
					//If Alt is pressed then Control key should also be pressed
					//For some reason Windows sets also RControlKey state in such case
					//so we reset the Control key flag

					if(((activeShifts & KeyShifts.Alt) != 0) && ((keysState[(int)Keys.RMenu] & 0x80) != 0))
					{
						state &= 0x7f;
					}
				} // if Alt key was pressed
				// UpdateState returns true when the key's look changed; only those keys are
				// repainted.
				if(keys[i].UpdateState(state, activeShifts))
				{
					InvalidateKey(keys[i]);
				}
			} // for all keys
		}

		/// <summary>
		/// Releases keys that are currently pressed by user.
		/// </summary>
		public void ReleasePressedKeys()
		{
			// ReleaseAll raises TouchUp with Point.Empty, which touchManager_TouchUp treats as a
			// drop; the mouse key and last pressed key are then dropped, so no sticky release or
			// settings action follows.
			if(touchManager != null)
				touchManager.ReleaseAll();
			if(mouseKey != null)
			{
				OnVirtualKeyDropped(mouseKey);
			}
			if(pressedKey != null)
			{
				OnVirtualKeyDropped(pressedKey);
			}
		}

		/// <summary>
		/// Releases "sticky" keys - those that get pressed by user and stay pressed after release until some other "normal" key is pressed.
		/// </summary>
		public void ReleaseStickyKeys()
		{
			if(keys != null)
			{
				for(int i = 0; i < keys.Length; ++i)
				{
					// Only keys shown pressed, marked sticky and still down in the OS state are
					// released.
					if(keys[i].Pressed && keys[i].IsStickyKey && ((InputManager.GetKeyState(keys[i].Code) & 0x80) != 0))
					{
						keys[i].ReleaseStickyKey();
					}
				}
			}
		}
		#endregion

		#region Event Handlers

		private void listener_InputSent(object sender, EventArgs e)
		{
			UpdateKeysState();
		}

		private void listener_LayoutChanged(object sender, EventArgs e)
		{
			ReloadLayout();
		}

		private void listener_Activated(object sender, EventArgs e)
		{
			UpdateKeysState();
		}

		private void repeatTimer_Tick(object sender, EventArgs e)
		{
			// Stops itself once the key is released or cannot repeat.
			if(pressedKey == null || !pressedKey.IsRepeatableKey)
			{
				repeatTimer.Stop();
				return;
			}
			// The first tick comes after keyboardDelay; from then on the interval switches to the
			// shorter repeat period.
			if(repeatTimer.Interval != keyboardRepeatDelay)
			{
				repeatTimer.Interval = keyboardRepeatDelay;
			}
			pressedKey.Repeat();
		}

		private void StartRepeatTimer()
		{
			if(repeatTimer == null)
				return;
			if(pressedKey != null)
			{
				repeatTimer.Interval = keyboardDelay;
				repeatTimer.Start();
			}
			else
			{
				repeatTimer.Stop();
			}
		}

		private void StopRepeatTimer()
		{
			if(repeatTimer != null)
				repeatTimer.Stop();
		}

		/// <summary>
		/// Called if some settings key was pressed
		/// </summary>
		/// <param name="keyCode"></param>
		private void OnSettingsKeyPressed(Keys keyCode)
		{
			switch(keyCode)
			{
			case ShowExtendedKeyboardKey:
				ShowExtendedKeyboard = true;
				break;
			case HideExtendedKeyboardKey:
				ShowExtendedKeyboard = false;
				break;
			case CloseKeyboardKey:
				if(CloseButtonPressed != null)
				{
					CloseButtonPressed(this, EventArgs.Empty);
				}
				break;
			default:
				break;
			}
		}

		private void OnVirtualKeyPressed(Key key)
		{
			//if previous repeatable key wasn't released (i.g. two or more keys pressed at the same time)
			if(pressedKey != null)
				StopRepeatTimer();
			// The latest pressed key owns the repeat timer.
			pressedKey = key;
			key.Down();
			if(key.IsRepeatableKey)
			{
				StartRepeatTimer();
			}
			InvalidateKey(key);
			// Update repaints at once so the press is visible without waiting for the next paint
			// cycle.
			Update();
		}

		private void OnVirtualKeyReleased(Key key)
		{
			if(key == pressedKey)
			{
				StopRepeatTimer();
				pressedKey = null;
			}
			key.Up();
			InvalidateKey(key);
			// Typing a character key releases sticky keys.
			if(key.IsCharacterKey)
			{
				ReleaseStickyKeys();
			}
			Update();
			// Settings actions run last because they may reload the layout, which disposes this
			// key.
			if(key.IsSettingsKey)
			{
				OnSettingsKeyPressed(key.Code);
			}
		}

		/// <summary>
		/// Cancels a press: the key goes up and is repainted, but no sticky release or settings
		/// action follows.
		/// </summary>
		private void OnVirtualKeyDropped(Key key)
		{
			if(key == pressedKey)
			{
				StopRepeatTimer();
				pressedKey = null;
			}
			key.Up();
			InvalidateKey(key);
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			// Only the left button counts, and only while input is active; a key still held by the
			// mouse is dropped first.
			if(e.Button != MouseButtons.Left || !listener.IsInputActive)
				return;
			if(mouseKey != null)
			{
				OnVirtualKeyDropped(mouseKey);
				mouseKey = null;
			}
			Key key = FindKey(e.Location);
			if(key != null)
			{
				mouseKey = key;
				OnVirtualKeyPressed(key);
			}
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			if(e.Button != MouseButtons.Left || mouseKey == null)
				return;
			if(hoverKey != null)
			{
				// After the button is released, the hover highlight is recomputed at the release
				// point.
				hoverKey = FindKey(e.Location);
				if(hoverKey != null && hoverKey != mouseKey)
				{
					InvalidateKey(hoverKey);
				}
			}
			// Counts as a release only if the pointer is still over the key it went down on;
			// otherwise the press is dropped.
			if(mouseKey.HitTest(e.Location))
				OnVirtualKeyReleased(mouseKey);
			else
				OnVirtualKeyDropped(mouseKey);
			mouseKey = null;
		}

		protected override void OnMouseCaptureChanged(EventArgs e)
		{
			base.OnMouseCaptureChanged(e);
			// Losing mouse capture while a key is held cancels the press.
			if(!Capture && mouseKey != null)
			{
				hoverKey = null;
				OnVirtualKeyDropped(mouseKey);
				mouseKey = null;
			}
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			// Hover is tracked only while no button is down; dragging off a held key drops it, and
			// no other key is pressed.
			if(e.Button == MouseButtons.None)
			{
				Key newHover = listener.IsInputActive ? FindKey(e.Location) : null;
				if(hoverKey != newHover)
				{
					if(hoverKey != null)
					{
						InvalidateKey(hoverKey);
					}
					if(newHover != null)
					{
						InvalidateKey(newHover);
					}
					hoverKey = newHover;
					Update();
				}
			}
			else if(mouseKey != null && !mouseKey.HitTest(e.Location))
			{
				OnVirtualKeyDropped(mouseKey);
				mouseKey = null;
			}
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);
			if(hoverKey != null)
			{
				InvalidateKey(hoverKey);
				hoverKey = null;
			}
		}
		#endregion

		#region Touch events

		private void touchManager_TouchDown(object sender, TouchManager.TouchEventArgs e)
		{
			if(!listener.IsInputActive)
				return;
			// TouchManager reports screen pixels, so the point is converted to client coordinates;
			// setting e.Key makes the contact remember this key.
			Key key = FindKey(PointToClient(e.Location));
			if (key != null)
			{
				OnVirtualKeyPressed(key);
				e.Key = key;
			}
		}

		private void touchManager_TouchMove(object sender, TouchManager.TouchEventArgs e)
		{
			// Sliding off the key drops it and clears the contact's key, so the later TouchUp does
			// nothing.
			if((e.Key != null) && (!e.Key.HitTest(PointToClient(e.Location))))
			{
				OnVirtualKeyDropped(e.Key);
				e.Key = null;
			}
		}

		private void touchManager_TouchUp(object sender, TouchManager.TouchEventArgs e)
		{
			if (e.Key != null)
			{
				// Point.Empty comes from ReleaseAll or eviction and always means a drop.
				if((!e.Location.IsEmpty) && e.Key.HitTest(PointToClient(e.Location)))
					OnVirtualKeyReleased(e.Key);
				else
					OnVirtualKeyDropped(e.Key);
			}
		}

		#endregion

		#region Overriden methods

		protected override void WndProc(ref Message m)
		{
			switch(m.Msg)
			{
				case TouchManager.WM_TABLET_QUERYSYSTEMGESTURESTATUS:
					// Answered here with the gesture flags, without calling base.
					TouchManager.ProcessWmQuerySystemGestures(ref m, touchManager != null);
					break;
				case TouchManager.WM_TOUCH:
					// WM_TOUCH is consumed while a manager is active and otherwise left to default
					// processing.
					if(touchManager != null)
						touchManager.ProcessWmTouch(ref m);
					else
						base.WndProc(ref m);
					break;
				default:
					// While touch is handled directly, mouse messages synthesized from touch are
					// discarded.
					if(m.Msg >= TouchManager.WM_MOUSEFIRST && m.Msg <= TouchManager.WM_MOUSELAST
						&& touchManager != null && TouchManager.IsMouseMessageTouchRelated())
					{
						break;
					}
					base.WndProc(ref m);
					break;
			}
		}

		#endregion

		#region Private Constants

		/// <summary>
		/// Unscaled key height used to derive font sizes.
		/// </summary>
		private const int KeyHeight = 30;

		/// <summary>
		/// Codes for settings keys, handled in OnSettingsKeyPressed.
		/// </summary>
		private const Keys ShowExtendedKeyboardKey = (Keys)0x4001;
		private const Keys HideExtendedKeyboardKey = (Keys)0x4002;
		private const Keys CloseKeyboardKey = (Keys)0x4003;

		private static readonly Color BackgroundColor = Color.FromArgb(0x31, 0x37, 0x3A);
		/// <summary>
		/// Gap between the client edge and the layout, passed through HighDPIHelper.Rescale.
		/// </summary>
		private static readonly int KeysMargin = HighDPIHelper.Rescale(5, null, 0);
		#endregion

		#region Private Fields

		// Layout variables
		Key[] keys;
		int layoutWidth;
		int layoutHeight;
		bool fontMeasured;

		InputLocale locale;

		/// <summary>
		/// Key under the mouse pointer, drawn highlighted.
		/// </summary>
		Key hoverKey;
		/// <summary>
		/// Key currently held by the left mouse button.
		/// </summary>
		Key mouseKey;
		/// <summary>
		/// Most recently pressed key; it drives auto-repeat.
		/// </summary>
		Key pressedKey;

		Font keyCharacterFont;
		Font keyFunctionFont;
		Font keyFunctionSmallFont;
		StringFormat keyTextFormat;
		bool showExtendedKeyboard;
		bool showNumpadOnlyKeyboard;

		private InputListener listener;
		private TouchManager touchManager;
		private readonly byte[] keysState;
		private System.Windows.Forms.Timer repeatTimer;

		/// <summary>
		/// Milliseconds before the first repeat and between later repeats.
		/// </summary>
		private int keyboardDelay;
		private int keyboardRepeatDelay;

		#endregion
	}
}
