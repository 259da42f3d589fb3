/*
 * Models one key of an on-screen keyboard: the key's identity, its press state, its scaled
 * on-screen rectangle, and the label text or vector icon drawn on it. The constructor takes a
 * layout entry and an input locale, resolves the virtual key code and character table, and sorts
 * the key into a class. That class decides how Down, Up, Repeat and UpdateState turn touches and
 * keyboard state into key events sent through InputManager. Scale must run whenever the keyboard
 * is resized, before drawing. It sets the pixel rectangle and, for keys with icons, renders two
 * cached bitmaps that DrawBackground picks by press state. Keys without an icon get their label
 * from DrawText instead.
 */
#region Using directives

using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

#endregion

namespace HMI.VirtualKeyboard
{
    /// <summary>
    /// Owns up to two GDI+ bitmaps for its icon, so Dispose must be called when the keyboard layout
    /// is rebuilt or closed.
    /// </summary>
    internal class Key : IDisposable
    {
        /// <summary>
        /// Private key codes for the keyboard's own settings buttons. They never reach
        /// InputManager, because Down and Up only toggle the pressed flag for the SettingsKey
        /// class. GetKeyClass, GetKeyFunctionName, GetKeyImageWidth and DrawKeyImage each match
        /// them as separate cases.
        /// </summary>
        public const Keys ExpandSettingsKey = (Keys) 0x4001;
        public const Keys CollapseSettingsKey = (Keys) 0x4002;
        public const Keys CloseSettingsKey = (Keys) 0x4003;

        /// <summary>
        /// Each pair of colors forms a vertical gradient for the key background: normal, pressed
        /// and hover states, top color first.
        /// </summary>
        private static readonly Color BgColor1 = Color.FromArgb(-2563872);
        private static readonly Color BgColor2 = Color.FromArgb(-6250336);
        private static readonly Color PressedBgColor1 = Color.FromArgb(-11513776);
        private static readonly Color PressedBgColor2 = Color.FromArgb(-14671840);
        private static readonly Color HoverBgColor1 = Color.FromArgb(-986896);
        private static readonly Color HoverBgColor2 = Color.FromArgb(-5197648);

        /// <summary>
        /// Corner radius in device pixels. DrawBackground clamps it further so small keys never get
        /// arcs larger than half their shorter side.
        /// </summary>
        private static readonly int CornerRadius = TallaRo.Controls.HighDPIHelper.Rescale(6, null, 0);

        #region Fields

        /// <summary>
        /// Unscaled rectangle from the layout; Scale derives rect from it, so it stays the fixed
        /// reference for repeated rescaling.
        /// </summary>
        private readonly Rectangle layoutRect;

        /// <summary>
        /// Hardware scan code sent together with virtCode; it is rewritten in the constructor for
        /// shift keys so both values agree.
        /// </summary>
        private readonly int scanCode;
        private readonly Keys virtCode;

        private readonly KeyClass keyClass;
        /// <summary>
        /// Eight characters indexed by the integer value of KeyShifts (0 to 7). It exists only for
        /// character keys and is null otherwise.
        /// </summary>
        private readonly char[] keyChars;

        /// <summary>
        /// Label shown by DrawText. It is fixed at construction for function keys without icons,
        /// and replaced at run time by UpdateState for character keys.
        /// </summary>
        private string keyText;
        /// <summary>
        /// Index 0 is the black icon used when released and index 1 the white icon used when
        /// pressed; null for keys without an icon.
        /// </summary>
        private Image[] keyImages;

        private KeyFontType fontType;
        /// <summary>
        /// Scaled pixel rectangle; empty until Scale is first called, so HitTest fails and
        /// DrawBackground draws nothing before then.
        /// </summary>
        private Rectangle rect;

        /// <summary>
        /// For sticky, normal and settings keys this tracks whether the key is held down. For
        /// toggle keys it mirrors the toggle bit read in UpdateState.
        /// </summary>
        private bool pressed;

        #endregion

        #region Methods

        #region .ctor()

        public Key(LayoutManager.Key layoutKey, InputLocale locale)
        {
            layoutRect = layoutKey.Rect;

            scanCode = layoutKey.ScanCode;
            // A scan code whose high byte is 0xFF marks a settings button rather than a real key.
            // For example 0xFF02 maps to CollapseSettingsKey, while an unlisted value such as
            // 0xFF07 becomes Keys.None and later the Unknown class.
            if ((scanCode & 0xFF00) == 0xFF00)
            {
                switch (scanCode)
                {
                    case 0xFF01:
                        virtCode = ExpandSettingsKey;
                        break;
                    case 0xFF02:
                        virtCode = CollapseSettingsKey;
                        break;
                    case 0xFF03:
                        virtCode = CloseSettingsKey;
                        break;
                    default:
                        virtCode = Keys.None;
                        break;
                }
            }
            else
            {
                // Ordinary keys take their virtual key code from the active locale, so the same
                // physical position can yield different codes under different layouts.
                virtCode = locale.ScancodeToVKey(scanCode);
            }

            // Left and right shift collapse to the generic ShiftKey and the scan code is looked up
            // again for it. Both shift buttons then send identical events and share the icon case
            // in DrawKeyImage.
            if (virtCode == Keys.LShiftKey || virtCode == Keys.RShiftKey)
            {
                virtCode = Keys.ShiftKey;
                scanCode = locale.VKeyToScancode(virtCode);
            }

            // The class is computed once from the final virtCode and drives every Is* property
            // below.
            keyClass = GetKeyClass(virtCode);

            if (keyClass == KeyClass.CharacterKey)
            {
                // All eight shift states are resolved up front, so UpdateState can swap the label
                // by a plain array lookup without calling into the locale again.
                keyChars = new char[8];
                for (var shifts = 0; shifts < keyChars.Length; ++shifts)
                {
                    keyChars[shifts] = locale.KeyToUnicode(virtCode, scanCode, (KeyShifts) shifts);
                }
            }
            else
            {
                keyChars = null;
            }

            // Only non-character keys without an icon get a fixed label. Keys with an icon keep
            // keyText null, and character keys get theirs later from UpdateState.
            // GetKeyFunctionName may itself return null, as it does for Space, leaving the key
            // blank.
            if (keyClass != KeyClass.CharacterKey)
            {
                if (GetKeyImageWidth(virtCode) == 0)
                {
                    keyText = GetKeyFunctionName(virtCode);
                }
            }
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Disposes each cached icon and drops the label; a later Scale call would create fresh
        /// icons, since keyImages is null again.
        /// </summary>
        public void Dispose()
        {
            if (keyImages != null)
            {
                for (var i = 0; i < keyImages.Length; ++i)
                {
                    if (keyImages[i] != null)
                    {
                        keyImages[i].Dispose();
                    }
                }
            }

            keyImages = null;
            keyText = null;
        }

        #endregion

        #region Object Overrides

        public override string ToString()
        {
            return string.Format("Key \"{0}\" (0x{1:X4})", virtCode, scanCode);
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Converts the layout rectangle to pixels: each coordinate is scaled and rounded on its
        /// own, then offset. For example, X=10 and Width=20 with hFactor 1.5 and xOffset 5 give
        /// X=20 and Width=30. Keys with an icon also rebuild it for the new size.
        /// </summary>
        public void Scale(int xOffset, int yOffset, double hFactor, double vFactor)
        {
            rect = new Rectangle((int) Math.Round(layoutRect.X * hFactor) + xOffset,
                (int) Math.Round(layoutRect.Y * vFactor) + yOffset,
                (int) Math.Round(layoutRect.Width * hFactor),
                (int) Math.Round(layoutRect.Height * vFactor));

            var imageWidth = GetKeyImageWidth(virtCode);
            if (imageWidth != 0)
            {
                InitImage(imageWidth);
            }
        }

        /// <summary>
        /// The virtual key code after shift normalization and settings-code mapping, not the raw
        /// code from the layout.
        /// </summary>
        public Keys Code { get { return virtCode; } }

        public Size LayoutSize { get { return layoutRect.Size; } }

        public Rectangle Rect { get { return rect; } }

        /// <summary>
        /// Tests against the scaled rect, so results are only meaningful after Scale.
        /// </summary>
        public bool HitTest(Point location)
        {
            return rect.Contains(location);
        }

        /// <summary>
        /// Stored here for callers that choose a font per key; nothing in this class reads it.
        /// </summary>
        public KeyFontType FontType { get { return fontType; } set { fontType = value; } }

        public string Text { get { return keyText; } }

        public bool Pressed { get { return pressed; } }

        /// <summary>
        /// Sticky keys are the modifiers mapped to KeyClass.ShiftKey (Shift, Ctrl, Alt and the
        /// listed IME mode keys). They latch on one tap and release on the next.
        /// </summary>
        public bool IsStickyKey { get { return keyClass == KeyClass.ShiftKey; } }

        public bool IsToggleKey { get { return keyClass == KeyClass.ToggleShiftKey; } }

        /// <summary>
        /// Only character and function keys auto-repeat. Numpad, modifier, toggle, settings and
        /// unknown keys are excluded from Repeat.
        /// </summary>
        public bool IsRepeatableKey { get { return keyClass == KeyClass.CharacterKey || keyClass == KeyClass.FunctionKey; } }

        public bool IsCharacterKey { get { return keyClass == KeyClass.CharacterKey; } }

        public bool IsSettingsKey { get { return keyClass == KeyClass.SettingsKey; } }

        #region Key Operations (Down, Up)

        /// <summary>
        /// Both helpers return InputManager's success flag, and callers only change pressed when
        /// the send succeeded. This keeps the visual state from drifting from what was actually
        /// sent.
        /// </summary>
        private bool SendKeyUp()
        {
            return InputManager.SendKeyUp(virtCode, scanCode);
        }

        private bool SendKeyDown()
        {
            return InputManager.SendKeyDown(virtCode, scanCode);
        }

        /// <summary>
        /// Handles a touch on the key; the behaviour depends on the key class. Settings keys only
        /// flip the flag and send nothing. Sticky keys alternate between sending key-down and
        /// key-up on each touch. Toggle keys send a key-down and leave pressed to UpdateState.
        /// Other keys send one key-down unless already held.
        /// </summary>
        public void Down()
        {
            if (IsSettingsKey)
            {
                pressed = true;
            }
            else
                if (IsStickyKey) // Shift, Ctrl, Alt
            {
                if (pressed)
                {
                    if (SendKeyUp())
                    {
                        pressed = false;
                    }
                }
                else if (SendKeyDown())
                {
                    pressed = true;
                }
            }
            else if (IsToggleKey) // NumLock, CapsLock, ScrollLock
            {
                SendKeyDown();
            }
            else
            {
                // The pressed guard stops a second Down from sending a duplicate key-down before
                // Up has released the key.
                if (!pressed && SendKeyDown())
                {
                    pressed = true;
                }
            }
        }

        /// <summary>
        /// Called periodically while a key is held; it re-sends key-down without a key-up, as a
        /// held physical key does. It does nothing after Up has cleared pressed.
        /// </summary>
        public void Repeat()
        {
            if (IsRepeatableKey && pressed)
            {
                SendKeyDown();
            }
        }

        /// <summary>
        /// Ends a touch. Settings keys just clear the flag. Toggle keys send the matching key-up to
        /// complete the press started in Down. Sticky keys are skipped, so they stay latched until
        /// tapped again or released by ReleaseStickyKey.
        /// </summary>
        public void Up()
        {
            if (IsSettingsKey)
            {
                pressed = false;
            }
            else
                if (IsToggleKey) // NumLock, CapsLock, ScrollLock
            {
                SendKeyUp();
            }
            else
                if (!IsStickyKey) // Shift, Ctrl, Alt
            {
                if (pressed && SendKeyUp())
                {
                    pressed = false;
                }
            }
        }

        /// <summary>
        /// Releases a latched modifier, for example after another key has been typed with it.
        /// Unlike Down, it clears pressed even if the key-up send fails, so the key never stays
        /// shown as latched.
        /// </summary>
        public void ReleaseStickyKey()
        {
            // Release sticky key if pressed
            if (IsStickyKey && pressed)
            {
                SendKeyUp();
                pressed = false;
            }
        }

        #endregion

        #region Key Update

        /// <summary>
        /// Syncs the key with an external keyboard state byte and the current shift combination. It
        /// returns true when the key needs repainting. Settings keys are never affected, so they
        /// always return false.
        /// </summary>
        public bool UpdateState(byte state, KeyShifts shifts)
        {
            if (IsSettingsKey)
            {
                return false;
            }

            bool oldPressed = pressed;

            if (IsToggleKey)
            {
                // Toggle keys show as pressed while the low bit (1) is set, meaning the lock is
                // on, not while the key is physically held.
                pressed = (state & 1) != 0;
            }
            else
            {
                // Other keys use the high bit (128) as the down flag; for example a state of 0x81
                // counts as pressed and 0x01 does not.
                pressed = (state & 128) != 0;
            }

            if (IsCharacterKey && keyChars != null)
            {
                // The shifts value must lie in 0 to 7, the size of keyChars; anything outside that
                // range throws here.
                var ch = keyChars[(int) shifts];
                // No character for this shift state: the label is cleared. A change is reported
                // only if there was a label to remove.
                if (ch == '\0' && keyText != null)
                {
                    keyText = null;
                    return true;
                }
                // The label is replaced only when it differs from the single character already
                // shown, to avoid needless repaints. These early returns report true even if
                // pressed did not change.
                if (ch != '\0' && (keyText == null || keyText.Length != 1 || keyText[0] != ch))
                {
                    keyText = ch.ToString();
                    return true;
                }
            }

            // With no label change, a repaint is needed only when the pressed flag flipped.
            return oldPressed != pressed;
        }

        #endregion

        #endregion

        #endregion

        #region Image Methods

        /// <summary>
        /// Sizes the icon from the key rectangle, treating baseWidth as the icon's width when its
        /// height is 100. Height is 65% of the smaller of the rect height and the width-limited
        /// height, rounded down to an even number. For a 120x50 Backspace key (base 180), the
        /// width-limited height is 66.7 and min(66.7, 50) is 50. That gives 2*floor(16.25)=32 for
        /// the height and round(180*0.32)=58 for the width.
        /// </summary>
        private void InitImage(int baseWidth)
        {
            // Determine size
            var height = 2 * (int) Math.Floor(Math.Min(rect.Width * 100.0 / baseWidth, rect.Height) * 0.65 * 0.5);
            // Width keeps the key's aspect ratio at the chosen height; with height 32 and base 100
            // it is 32.
            var width = (int) Math.Round(baseWidth * (height / 100.0));

            // Skip if image is up to date
            if (keyImages != null && keyImages[0].Width == width && keyImages[0].Height == height)
            {
                return;
            }

            // Dispose old images and create new
            if (keyImages != null)
            {
                for (int i = 0; i < keyImages.Length; ++i)
                {
                    if (keyImages[i] != null)
                    {
                        keyImages[i].Dispose();
                        keyImages[i] = null;
                    }
                }
            }

            // The array itself is reused when present; only its two bitmaps are replaced.
            if (keyImages == null)
            {
                keyImages = new Image[2];
            }

            // Create keys images.
            keyImages[0] = CreateKeyImage(width, height, Color.Black);
            // Both color variants are rendered now so DrawBackground only picks one, with no
            // drawing work per frame.
            keyImages[1] = CreateKeyImage(width, height, Color.White);
        }

        /// <summary>
        /// Renders the icon onto a transparent bitmap of the given size, so it can be drawn over
        /// either gradient. The caller takes ownership and disposes it through Dispose or the next
        /// InitImage.
        /// </summary>
        private Image CreateKeyImage(int width, int height, Color color)
        {
            // Create image
            var result = new Bitmap(width, height);

            // Create drawing context
            using (var g = Graphics.FromImage(result))
            {
                // Prepare context (set default parameters etc.)
                g.Clear(Color.Transparent);
                g.SmoothingMode = SmoothingMode.HighQuality;
                g.CompositingMode = CompositingMode.SourceOver;
                g.CompositingQuality = CompositingQuality.HighQuality;

                // Draw image
                DrawKeyImage(virtCode, g, width, height, color);
            }

            // Return result
            return result;
        }

        #endregion

        #region Drawing Methods

        /// <summary>
        /// Paints the key face and, if present, its centered icon. Text is drawn separately by
        /// DrawText. Keys narrower or shorter than 2 pixels, including those not yet scaled, are
        /// skipped entirely.
        /// </summary>
        public void DrawBackground(Graphics g, bool hover)
        {
            if (rect.Width < 2 || rect.Height < 2)
            {
                return;
            }

            Color c1, c2;
            Brush textBrush;
            Pen linePen;

            // A pressed key ignores hover and uses the dark gradient with white foreground.
            // textBrush is picked here but DrawText chooses its own brush.
            if (pressed)
            {
                c1 = PressedBgColor1;
                c2 = PressedBgColor2;
                textBrush = Brushes.White;
                linePen = Pens.White;
            }
            else
            {
                c1 = hover ? HoverBgColor1 : BgColor1;
                c2 = hover ? HoverBgColor2 : BgColor2;
                textBrush = Brushes.Black;
                linePen = Pens.Black;
            }

            using (var bgBrush = new LinearGradientBrush(rect, c1, c2, LinearGradientMode.Vertical))
            {
                // The radius is capped at half the shorter side minus one so opposite corners
                // never overlap. For example a 40x30 key allows at most 14, so a CornerRadius of 6
                // is kept as 6, while a 6x6 key allows 2.
                var r = Math.Min(CornerRadius, Math.Min(rect.Width, rect.Height) / 2 - 1);
                // Below a radius of 2 rounded corners would not show, so a plain filled rectangle
                // is drawn without an outline.
                if (r < 2)
                {
                    g.PixelOffsetMode = PixelOffsetMode.None;
                    g.SmoothingMode = SmoothingMode.AntiAlias;
                    g.FillRectangle(bgBrush, rect);
                }
                else
                {
                    // The rounded shape is filled as four quarter pies plus three rectangles, one
                    // across the middle and two strips between the corners. Smoothing is off so
                    // the pieces meet without anti-aliased seams.
                    g.SmoothingMode = SmoothingMode.None;
                    g.FillPie(bgBrush, rect.X, rect.Y, 2 * r, 2 * r, 180, 90);
                    g.FillPie(bgBrush, rect.Right - (2 * r), rect.Y, 2 * r, 2 * r, 270, 90);
                    g.FillPie(bgBrush, rect.X, rect.Bottom - (2 * r), 2 * r, 2 * r, 90, 90);
                    g.FillPie(bgBrush, rect.Right - (2 * r), rect.Bottom - (2 * r), 2 * r, 2 * r, 0, 90);
                    g.FillRectangle(bgBrush, rect.X + r, rect.Y, rect.Width - 2 * r, r);
                    g.FillRectangle(bgBrush, rect.X, rect.Y + r, rect.Width, rect.Height - 2 * r);
                    g.FillRectangle(bgBrush, rect.X + r, rect.Bottom - r, rect.Width - 2 * r, r);

                    // Anti-aliasing is switched on only for the outline, which traces the same
                    // four arcs and four straight edges.
                    g.SmoothingMode = SmoothingMode.AntiAlias;
                    g.DrawArc(linePen, rect.X, rect.Y, 2 * r, 2 * r, 180, 90);
                    g.DrawArc(linePen, rect.Right - (2 * r), rect.Y, 2 * r, 2 * r, 270, 90);
                    g.DrawArc(linePen, rect.X, rect.Bottom - (2 * r), 2 * r, 2 * r, 90, 90);
                    g.DrawArc(linePen, rect.Right - (2 * r), rect.Bottom - (2 * r), 2 * r, 2 * r, 0, 90);
                    g.DrawLine(linePen, rect.X + r, rect.Y, rect.Right - r, rect.Y);
                    g.DrawLine(linePen, rect.X + r, rect.Bottom, rect.Right - r, rect.Bottom);
                    g.DrawLine(linePen, rect.X, rect.Y + r, rect.X, rect.Bottom - r);
                    g.DrawLine(linePen, rect.Right, rect.Y + r, rect.Right, rect.Bottom - r);
                }
            }

            if (keyImages != null)
            {
                // Picks the white icon for pressed keys to contrast with the dark pressed
                // gradient.
                var image = keyImages[pressed ? 1 : 0];

                // Centers the icon using integer division; a 58x32 icon in a 120x50 key lands at
                // offset (31, 9).
                g.DrawImage(image, rect.Left + (rect.Width - image.Width) / 2, rect.Top + (rect.Height - image.Height) / 2, image.Width, image.Height);
            }
        }

        /// <summary>
        /// Draws the label only for keys without an icon, in white when pressed and black
        /// otherwise. Layout within rect is left to the caller's StringFormat.
        /// </summary>
        public void DrawText(Graphics g, Font font, StringFormat format)
        {
            if (keyImages == null && !String.IsNullOrEmpty(keyText))
            {
                g.DrawString(keyText, font, pressed ? Brushes.White : Brushes.Black, rect, format);
            }
        }

        #endregion

        #region Key Informations

        /// <summary>
        /// Returns the fixed caption for non-character keys, or null when the key has no caption.
        /// Null covers Space and any key not listed, including character keys, whose captions come
        /// from the locale.
        /// </summary>
        public static string GetKeyFunctionName(Keys key)
        {
            switch (key)
            {
                case Keys.Tab:
                    return "Tab";
                case Keys.Clear:
                    return "Clear";
                case Keys.Return:
                    return "Enter";
                case Keys.ShiftKey:
                case Keys.LShiftKey:
                case Keys.RShiftKey:
                    return "Shift";
                case Keys.ControlKey:
                case Keys.LControlKey:
                case Keys.RControlKey:
                    return "Ctrl";
                case Keys.Menu:
                case Keys.LMenu:
                case Keys.RMenu:
                    return "Alt";
                case Keys.Pause:
                    return "Pause";
                case Keys.Capital:
                    return "Caps Lock";
                case Keys.Escape:
                    return "Esc";
                case Keys.Space:
                    // Space deliberately gets no caption, so the key shows as a blank bar.
                    return null;
                case Keys.Prior:
                    // The embedded newline splits the caption over two lines when drawn into the
                    // key rectangle.
                    return "Page\nUp";
                case Keys.Next:
                    return "Page\nDown";
                case Keys.End:
                    return "End";
                case Keys.Home:
                    return "Home";
                case Keys.Select:
                    return "Sel";
                case Keys.Print:
                    return "Prt";
                case Keys.Insert:
                    return "Ins";
                case Keys.Delete:
                    return "Del";
                case Keys.Help:
                    return "Hlp";
                case Keys.Sleep:
                    return "Sleep";
                case Keys.F1:
                    return "F1";
                case Keys.F2:
                    return "F2";
                case Keys.F3:
                    return "F3";
                case Keys.F4:
                    return "F4";
                case Keys.F5:
                    return "F5";
                case Keys.F6:
                    return "F6";
                case Keys.F7:
                    return "F7";
                case Keys.F8:
                    return "F8";
                case Keys.F9:
                    return "F9";
                case Keys.F10:
                    return "F10";
                case Keys.F11:
                    return "F11";
                case Keys.F12:
                    return "F12";
                case Keys.F13:
                    return "F13";
                case Keys.F14:
                    return "F14";
                case Keys.F15:
                    return "F15";
                case Keys.F16:
                    return "F16";
                case Keys.F17:
                    return "F17";
                case Keys.F18:
                    return "F18";
                case Keys.F19:
                    return "F19";
                case Keys.F20:
                    return "F20";
                case Keys.F21:
                    return "F21";
                case Keys.F22:
                    return "F22";
                case Keys.F23:
                    return "F23";
                case Keys.F24:
                    return "F24";
                case Keys.NumLock:
                    return "NumLck";
                case Keys.Scroll:
                    return "ScrlLck";
                case Keys.NumPad0:
                    return "0";
                case Keys.NumPad1:
                    return "1";
                case Keys.NumPad2:
                    return "2";
                case Keys.NumPad3:
                    return "3";
                case Keys.NumPad4:
                    return "4";
                case Keys.NumPad5:
                    return "5";
                case Keys.NumPad6:
                    return "6";
                case Keys.NumPad7:
                    return "7";
                case Keys.NumPad8:
                    return "8";
                case Keys.NumPad9:
                    return "9";
                case Keys.Multiply:
                    return "*";
                case Keys.Add:
                    return "+";
                case Keys.Separator:
                    // Numpad separator and decimal captions follow the current culture, so they
                    // can differ between machines, for example a comma instead of a period.
                    return System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberGroupSeparator;
                case Keys.Subtract:
                    return "-";
                case Keys.Decimal:
                    return System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
                case Keys.Divide:
                    return "/";
                case Keys.BrowserBack:
                    return "Back";
                case Keys.BrowserForward:
                    return "Forward";
                case Keys.BrowserRefresh:
                    return "Refresh";
                case Keys.BrowserStop:
                    return "Stop";
                case Keys.BrowserSearch:
                    return "Search";
                case Keys.BrowserFavorites:
                    return "Fav";
                case Keys.BrowserHome:
                    return "HomePg";
                case Keys.VolumeMute:
                    return "Mute";
                case Keys.VolumeDown:
                    return "VolDown";
                case Keys.VolumeUp:
                    return "VolUp";
                case Keys.MediaNextTrack:
                    return "NextTrk";
                case Keys.MediaPreviousTrack:
                    return "PrevTrk";
                case Keys.MediaStop:
                    return "Stop";
                case Keys.MediaPlayPause:
                    return "Play/Pause";
                case Keys.LaunchMail:
                    return "Mail";
                case Keys.Play:
                    return "Play";
                case Keys.Zoom:
                    return "Zoom";
                case ExpandSettingsKey:
                    return "Expand";
                case CollapseSettingsKey:
                    return "Collapse";
                case CloseSettingsKey:
                    return "Close";
                default: // All character keys without names and other keys
                    return null;
            }
        }

        /// <summary>
        /// Sorts a key code into the class that drives press behaviour. Letters, digits and
        /// punctuation are character keys; modifiers and IME mode keys are sticky shift keys; the
        /// three lock keys toggle; numpad keys form their own class; the settings codes are
        /// settings keys. Other listed keys are function keys, and everything else is Unknown.
        /// </summary>
        public static KeyClass GetKeyClass(Keys key)
        {
            switch (key)
            {
                case Keys.Back: // (0x08)
                    return KeyClass.FunctionKey;
                case Keys.Tab: // (0x09)
                    return KeyClass.FunctionKey;
                case Keys.LineFeed: // (0x0A)
                    return KeyClass.FunctionKey;
                case Keys.Clear: // (0x0C)
                    return KeyClass.FunctionKey;
                case Keys.Return: // (0x0D)
                    return KeyClass.FunctionKey;
                case Keys.ShiftKey: // (0x10)
                    return KeyClass.ShiftKey;
                case Keys.ControlKey: // (0x11)
                    return KeyClass.ShiftKey;
                case Keys.Menu: // (0x12)
                    return KeyClass.ShiftKey;
                case Keys.Pause: // (0x13)
                    return KeyClass.FunctionKey;
                case Keys.Capital: // (0x14)
                    return KeyClass.ToggleShiftKey;
                // The IME mode keys are treated like modifiers, so they latch on one tap and
                // release on the next rather than acting immediately.
                case Keys.KanaMode: // (0x15)
                    return KeyClass.ShiftKey;
                case Keys.JunjaMode: // (0x17)
                    return KeyClass.ShiftKey;
                case Keys.FinalMode: // (0x18)
                    return KeyClass.ShiftKey;
                case Keys.HanjaMode: // (0x19)
                    return KeyClass.ShiftKey;
                case Keys.Escape: // (0x1B)
                    return KeyClass.FunctionKey;
                case Keys.IMEConvert: // (0x1C)
                    return KeyClass.FunctionKey;
                case Keys.IMENonconvert: // (0x1D)
                    return KeyClass.FunctionKey;
                case Keys.IMEAccept: // (0x1E)
                    return KeyClass.FunctionKey;
                case Keys.IMEModeChange: // (0x1F)
                    return KeyClass.FunctionKey;
                case Keys.Space: // (0x20)
                    return KeyClass.FunctionKey;
                case Keys.Prior: // (0x21) Page Up
                    return KeyClass.FunctionKey;
                case Keys.Next: // (0x22) Page Down
                    return KeyClass.FunctionKey;
                case Keys.End: // (0x23)
                    return KeyClass.FunctionKey;
                case Keys.Home: // (0x24)
                    return KeyClass.FunctionKey;
                case Keys.Left: // (0x25)
                    return KeyClass.FunctionKey;
                case Keys.Up: // (0x26)
                    return KeyClass.FunctionKey;
                case Keys.Right: // (0x27)
                    return KeyClass.FunctionKey;
                case Keys.Down: // (0x28)
                    return KeyClass.FunctionKey;
                case Keys.Select: // (0x29)
                    return KeyClass.FunctionKey;
                case Keys.Print: // (0x2A)
                    return KeyClass.FunctionKey;
                case Keys.Execute: // (0x2B)
                    return KeyClass.FunctionKey;
                case Keys.Snapshot: // (0x2C) Print Screen
                    return KeyClass.FunctionKey;
                case Keys.Insert: // (0x2D)
                    return KeyClass.FunctionKey;
                case Keys.Delete: // (0x2E)
                    return KeyClass.FunctionKey;
                case Keys.Help: // (0x2F)
                    return KeyClass.FunctionKey;
                case Keys.D0: // 0 (0x30)
                    return KeyClass.CharacterKey;
                case Keys.D1: // 1 (0x31)
                    return KeyClass.CharacterKey;
                case Keys.D2: // 2 (0x32)
                    return KeyClass.CharacterKey;
                case Keys.D3: // 3 (0x33)
                    return KeyClass.CharacterKey;
                case Keys.D4: // 4 (0x34)
                    return KeyClass.CharacterKey;
                case Keys.D5: // 5 (0x35)
                    return KeyClass.CharacterKey;
                case Keys.D6: // 6 (0x36)
                    return KeyClass.CharacterKey;
                case Keys.D7: // 7 (0x37)
                    return KeyClass.CharacterKey;
                case Keys.D8: // 8 (0x38)
                    return KeyClass.CharacterKey;
                case Keys.D9: // 9 (0x39)
                    return KeyClass.CharacterKey;
                case Keys.A: // (0x41)
                    return KeyClass.CharacterKey;
                case Keys.B: // (0x42)
                    return KeyClass.CharacterKey;
                case Keys.C: // (0x43)
                    return KeyClass.CharacterKey;
                case Keys.D: // (0x44)
                    return KeyClass.CharacterKey;
                case Keys.E: // (0x45)
                    return KeyClass.CharacterKey;
                case Keys.F: // (0x46)
                    return KeyClass.CharacterKey;
                case Keys.G: // (0x47)
                    return KeyClass.CharacterKey;
                case Keys.H: // (0x48)
                    return KeyClass.CharacterKey;
                case Keys.I: // (0x49)
                    return KeyClass.CharacterKey;
                case Keys.J: // (0x4A)
                    return KeyClass.CharacterKey;
                case Keys.K: // (0x4B)
                    return KeyClass.CharacterKey;
                case Keys.L: // (0x4C)
                    return KeyClass.CharacterKey;
                case Keys.M: // (0x4D)
                    return KeyClass.CharacterKey;
                case Keys.N: // (0x4E)
                    return KeyClass.CharacterKey;
                case Keys.O: // (0x4F)
                    return KeyClass.CharacterKey;
                case Keys.P: // (0x50)
                    return KeyClass.CharacterKey;
                case Keys.Q: // (0x51)
                    return KeyClass.CharacterKey;
                case Keys.R: // (0x52)
                    return KeyClass.CharacterKey;
                case Keys.S: // (0x53)
                    return KeyClass.CharacterKey;
                case Keys.T: // (0x54)
                    return KeyClass.CharacterKey;
                case Keys.U: // (0x55)
                    return KeyClass.CharacterKey;
                case Keys.V: // (0x56)
                    return KeyClass.CharacterKey;
                case Keys.W: // (0x57)
                    return KeyClass.CharacterKey;
                case Keys.X: // (0x58)
                    return KeyClass.CharacterKey;
                case Keys.Y: // (0x59)
                    return KeyClass.CharacterKey;
                case Keys.Z: // (0x5A)
                    return KeyClass.CharacterKey;
                case Keys.LWin: // (0x5B)
                    return KeyClass.FunctionKey;
                case Keys.RWin: // (0x5C)
                    return KeyClass.FunctionKey;
                case Keys.Apps: // (0x5D)
                    return KeyClass.FunctionKey;
                case Keys.Sleep: // (0x5F)
                    return KeyClass.FunctionKey;
                // Numpad keys have their own class, so they are neither repeatable nor given a
                // locale character table; their captions come from GetKeyFunctionName.
                case Keys.NumPad0: // (0x60)
                    return KeyClass.NumPadKey;
                case Keys.NumPad1: // (0x61)
                    return KeyClass.NumPadKey;
                case Keys.NumPad2: // (0x62)
                    return KeyClass.NumPadKey;
                case Keys.NumPad3: // (0x63)
                    return KeyClass.NumPadKey;
                case Keys.NumPad4: // (0x64)
                    return KeyClass.NumPadKey;
                case Keys.NumPad5: // (0x65)
                    return KeyClass.NumPadKey;
                case Keys.NumPad6: // (0x66)
                    return KeyClass.NumPadKey;
                case Keys.NumPad7: // (0x67)
                    return KeyClass.NumPadKey;
                case Keys.NumPad8: // (0x68)
                    return KeyClass.NumPadKey;
                case Keys.NumPad9: // (0x69)
                    return KeyClass.NumPadKey;
                case Keys.Multiply: // (0x6A)
                    return KeyClass.NumPadKey;
                case Keys.Add: // (0x6B)
                    return KeyClass.NumPadKey;
                case Keys.Separator: // (0x6C)
                    return KeyClass.NumPadKey;
                case Keys.Subtract: // (0x6D)
                    return KeyClass.NumPadKey;
                case Keys.Decimal: // (0x6E)
                    return KeyClass.NumPadKey;
                case Keys.Divide: // (0x6F)
                    return KeyClass.NumPadKey;
                case Keys.F1: // (0x70)
                    return KeyClass.FunctionKey;
                case Keys.F2: // (0x71)
                    return KeyClass.FunctionKey;
                case Keys.F3: // (0x72)
                    return KeyClass.FunctionKey;
                case Keys.F4: // (0x73)
                    return KeyClass.FunctionKey;
                case Keys.F5: // (0x74)
                    return KeyClass.FunctionKey;
                case Keys.F6: // (0x75)
                    return KeyClass.FunctionKey;
                case Keys.F7: // (0x76)
                    return KeyClass.FunctionKey;
                case Keys.F8: // (0x77)
                    return KeyClass.FunctionKey;
                case Keys.F9: // (0x78)
                    return KeyClass.FunctionKey;
                case Keys.F10: // (0x79)
                    return KeyClass.FunctionKey;
                case Keys.F11: // (0x7A)
                    return KeyClass.FunctionKey;
                case Keys.F12: // (0x7B)
                    return KeyClass.FunctionKey;
                case Keys.F13: // (0x7C)
                    return KeyClass.FunctionKey;
                case Keys.F14: // (0x7D)
                    return KeyClass.FunctionKey;
                case Keys.F15: // (0x7E)
                    return KeyClass.FunctionKey;
                case Keys.F16: // (0x7F)
                    return KeyClass.FunctionKey;
                case Keys.F17: // (0x80)
                    return KeyClass.FunctionKey;
                case Keys.F18: // (0x81)
                    return KeyClass.FunctionKey;
                case Keys.F19: // (0x82)
                    return KeyClass.FunctionKey;
                case Keys.F20: // (0x83)
                    return KeyClass.FunctionKey;
                case Keys.F21: // (0x84)
                    return KeyClass.FunctionKey;
                case Keys.F22: // (0x85)
                    return KeyClass.FunctionKey;
                case Keys.F23: // (0x86)
                    return KeyClass.FunctionKey;
                case Keys.F24: // (0x87)
                    return KeyClass.FunctionKey;
                case Keys.NumLock: // (0x90)
                    return KeyClass.ToggleShiftKey;
                case Keys.Scroll: // (0x91) Scroll Lock
                    return KeyClass.ToggleShiftKey;
                // The left and right variants are matched too, although the constructor already
                // folds shift to ShiftKey before calling this.
                case Keys.LShiftKey: // (0xA0)
                    return KeyClass.ShiftKey;
                case Keys.RShiftKey: // (0xA1)
                    return KeyClass.ShiftKey;
                case Keys.LControlKey: // (0xA2)
                    return KeyClass.ShiftKey;
                case Keys.RControlKey: // (0xA3)
                    return KeyClass.ShiftKey;
                case Keys.LMenu: // (0xA4)
                    return KeyClass.ShiftKey;
                case Keys.RMenu: // (0xA5)
                    return KeyClass.ShiftKey;
                case Keys.BrowserBack: // (0xA6)
                    return KeyClass.FunctionKey;
                case Keys.BrowserForward: // (0xA7)
                    return KeyClass.FunctionKey;
                case Keys.BrowserRefresh: // (0xA8)
                    return KeyClass.FunctionKey;
                case Keys.BrowserStop: // (0xA9)
                    return KeyClass.FunctionKey;
                case Keys.BrowserSearch: // (0xAA)
                    return KeyClass.FunctionKey;
                case Keys.BrowserFavorites: // (0xAB)
                    return KeyClass.FunctionKey;
                case Keys.BrowserHome: // (0xAC)
                    return KeyClass.FunctionKey;
                case Keys.VolumeMute: // (0xAD)
                    return KeyClass.FunctionKey;
                case Keys.VolumeDown: // (0xAE)
                    return KeyClass.FunctionKey;
                case Keys.VolumeUp: // (0xAF)
                    return KeyClass.FunctionKey;
                case Keys.MediaNextTrack: // (0xB0)
                    return KeyClass.FunctionKey;
                case Keys.MediaPreviousTrack: // (0xB1)
                    return KeyClass.FunctionKey;
                case Keys.MediaStop: // (0xB2)
                    return KeyClass.FunctionKey;
                case Keys.MediaPlayPause: // (0xB3)
                    return KeyClass.FunctionKey;
                case Keys.LaunchMail: // (0xB4)
                    return KeyClass.FunctionKey;
                case Keys.SelectMedia: // (0xB5)
                    return KeyClass.FunctionKey;
                case Keys.LaunchApplication1: // (0xB6)
                    return KeyClass.FunctionKey;
                case Keys.LaunchApplication2: // (0xB7)
                    return KeyClass.FunctionKey;
                case Keys.OemSemicolon: // (0xBA)
                    return KeyClass.CharacterKey;
                case Keys.Oemplus: // (0xBB)
                    return KeyClass.CharacterKey;
                case Keys.Oemcomma: // (0xBC)
                    return KeyClass.CharacterKey;
                case Keys.OemMinus: // (0xBD)
                    return KeyClass.CharacterKey;
                case Keys.OemPeriod: // (0xBE)
                    return KeyClass.CharacterKey;
                case Keys.OemQuestion: // (0xBF)
                    return KeyClass.CharacterKey;
                case Keys.Oemtilde: // (0xC0)
                    return KeyClass.CharacterKey;
                case Keys.OemOpenBrackets: // (0xDB)
                    return KeyClass.CharacterKey;
                case Keys.OemPipe: // (0xDC)
                    return KeyClass.CharacterKey;
                case Keys.OemCloseBrackets: // (0xDD)
                    return KeyClass.CharacterKey;
                case Keys.OemQuotes: // (0xDE)
                    return KeyClass.CharacterKey;
                case Keys.Oem8: // (0xDF)
                    return KeyClass.CharacterKey;
                case Keys.OemBackslash: // (0xE2)
                    return KeyClass.CharacterKey;
                case Keys.Attn: // (0xF6)
                    return KeyClass.FunctionKey;
                case Keys.Crsel: // (0xF7)
                    return KeyClass.FunctionKey;
                case Keys.Exsel: // (0xF8)
                    return KeyClass.FunctionKey;
                case Keys.EraseEof: //(0xF9)
                    return KeyClass.FunctionKey;
                case Keys.Play: // (0xFA)
                    return KeyClass.FunctionKey;
                case Keys.Zoom: // (0xFB)
                    return KeyClass.FunctionKey;
                case ExpandSettingsKey:
                case CollapseSettingsKey:
                case CloseSettingsKey:
                    return KeyClass.SettingsKey;
                // Unknown keys send events through the generic branch of Down and Up, but never
                // repeat and get no label.
                default: // No key, no image and no text
                    return KeyClass.Unknown;
            }
        }

        // Returns key image width (0 if key has no image)
        private static int GetKeyImageWidth(Keys key)
        {
            // Widths are relative to an icon height of 100: Backspace is 1.8 times as wide as
            // tall, Apps 0.7 times, and the rest square. A zero result makes the constructor fall
            // back to a text label and makes Scale skip icon creation.
            switch (key)
            {
                case Keys.Back: // (0x08)
                    return 180;
                case Keys.Left: // (0x25)
                case Keys.Up: // (0x26)
                case Keys.Right: // (0x27)
                case Keys.Down: // (0x28)
                    return 100;
                case Keys.Apps: // (0x5D)
                    return 70;
                case Keys.ShiftKey: // (0x10)
                case Keys.LShiftKey: // (0xA0)
                case Keys.RShiftKey: // (0xA1)
                    return 100;
                case Keys.Capital: // (0x14)
                    return 100;
                case ExpandSettingsKey: // (0x4001)
                case CollapseSettingsKey: // (0x4002)
                case CloseSettingsKey: // (0x4003)
                    return 100;
                default: // Key without image
                    return 0;
            }
        }

        /// <summary>
        /// Draws the vector icon for the given key into a width by height bitmap. All coordinates
        /// are fractions of the bitmap size, so icons scale with the key. Keys without a case here
        /// draw nothing.
        /// </summary>
        private static void DrawKeyImage(Keys key, Graphics g, int width, int height, Color color)
        {
            switch (key)
            {
                case Keys.Back: // (0x08)
                    // Backspace arrow starts at 95% of the width and points left across 90% of it,
                    // with a thicker line (height/15) than the cursor arrows.
                    DrawKeyArrow(key, g, width * 0.95f, height * 0.5f, width * -0.9f, 0, height / 15.0f, color);
                    break;
                case Keys.Left: // (0x25)
                    DrawKeyArrow(key, g, width * 0.9f, height * 0.5f, width * -0.8f, 0, height / 20.0f, color);
                    break;
                case Keys.Right: // (0x27)
                    DrawKeyArrow(key, g, width * 0.1f, height * 0.5f, width * 0.8f, 0, height / 20.0f, color);
                    break;
                case Keys.Up: // (0x26)
                    // The Up arrow starts near the bottom and points up across 80% of the height;
                    // Down mirrors it from near the top.
                    DrawKeyArrow(key, g, width * 0.5f, height * 0.9f, 0, height * -0.8f, height / 20.0f, color);
                    break;
                case Keys.Down: // (0x28)
                    DrawKeyArrow(key, g, width * 0.5f, height * 0.1f, 0, height * 0.8f, height / 20.0f, color);
                    break;
                // Context-menu icon: a frame holding a thick top bar and three thin lines. Rows
                // are spaced by a whole-pixel step, so with height 32 the step is 5 and lines fall
                // at y=8, 13, 18 and 23.
                case Keys.Apps: // (0x5D)
                {
                    // Draw context menu icon
                    var space = (int) Math.Floor(height * 0.16);
                    var y = (int) Math.Round(height * 0.25);
                    using (var pen = new Pen(color, height / 12.0f))
                    {
                        // The frame is exactly five steps tall, so its bottom stays aligned with
                        // the row spacing rather than with the icon height.
                        g.DrawRectangle(pen, width * 0.1f, height * 0.1f, width * 0.8f, space * 5);
                        g.DrawLine(pen, width * 0.15f, y, width * 0.85f, y);
                        y += space;
                    }
                    using (var pen = new Pen(color, height / 20.0f))
                    {
                        g.DrawLine(pen, width * 0.2f, y, width * 0.8f, y);
                        y += space;
                        g.DrawLine(pen, width * 0.2f, y, width * 0.8f, y);
                        y += space;
                        g.DrawLine(pen, width * 0.2f, y, width * 0.8f, y);
                    }
                }
                    break;
                case Keys.ShiftKey: // (0x10)
                case Keys.LShiftKey: // (0xA0)
                case Keys.RShiftKey: // (0xA1)
                    // Draw left shift key icon
                    using (var pen = new Pen(color, height / 12.0f))
                    using (var path = new GraphicsPath())
                    {
                        // Outline of an upward arrow: the shaft is 35% of the width wide, and the
                        // head spans 80% of the width from 5% to 60% of the height. CloseFigure
                        // joins the last point back to the first.
                        path.AddLines(new[]
                        {
                            new PointF(width * 0.325f, height * 0.6f),
                            new PointF(width * 0.1f, height * 0.6f),

                            new PointF(width * 0.5f, height * 0.05f),

                            new PointF(width * 0.9f, height * 0.6f),
                            new PointF(width * 0.675f, height * 0.6f),
                            new PointF(width * 0.675f, height * 0.9f),
                            new PointF(width * 0.325f, height * 0.9f)
                        });
                        path.CloseFigure();
                        g.DrawPath(pen, path);
                    }
                    break;
                // Caps lock icon: a rounded frame with a letter-A outline and a separate crossbar,
                // then shrunk to 85% about the center.
                case Keys.Capital: // (0x14)
                {
                    // Draw caps lock key icon
                    using (var pen = new Pen(color, height / 12.0f))
                    using (var path = new GraphicsPath())
                    {
                        var y1 = height * 0.05f;
                        var y2 = height * 0.95f;
                        var x1 = width * 0.05f;
                        var x2 = width * 0.95f;
                        var d = height * 0.15f;
                        var dd = 2 * d;
                        path.AddArc(x1, y1, dd, dd, 180, 90);
                        path.AddLine(x1 + d, y1, x2 - d, y1);
                        path.AddArc(x2 - dd, y1, dd, dd, 270, 90);
                        path.AddLine(x2, y1 + d, x2, y2 - d);
                        path.AddArc(y2 - dd, x2 - dd, dd, dd, 0, 90);
                        path.AddLine(x2 - d, y2, x1 + d, y2);
                        path.AddArc(x1, y2 - dd, dd, dd, 90, 90);
                        path.CloseFigure();

                        // These connected segments trace the two legs of the A, with a flat 2% tip
                        // at the apex.
                        path.AddLine(width * 0.3f, height * 0.8f, width * 0.3f, height * 0.79f);
                        path.AddLine(width * 0.3f, height * 0.79f, width * 0.49f, height * 0.25f);
                        path.AddLine(width * 0.49f, height * 0.25f, width * 0.51f, height * 0.25f);
                        path.AddLine(width * 0.51f, height * 0.25f, width * 0.7f, height * 0.79f);
                        path.AddLine(width * 0.7f, height * 0.79f, width * 0.7f, height * 0.8f);

                        // StartFigure keeps the crossbar from being joined to the end of the A
                        // outline.
                        path.StartFigure();
                        path.AddLine(width * 0.39f, height * 0.6f, width * 0.61f, height * 0.6f);

                        ScalePath(path, width, height, 0.85f);
                        g.DrawPath(pen, path);
                    }
                }
                    break;
                case ExpandSettingsKey: // (0x4001)
                    using (var pen = new Pen(color, height / 12.0f))
                    {
                        // Expand icon: a large panel with a narrow side panel next to it.
                        g.DrawRectangle(pen, width * 0.1f, height * 0.25f, width * 0.5f, height * 0.5f);
                        g.DrawRectangle(pen, width * 0.72f, height * 0.25f, width * 0.18f, height * 0.5f);
                    }
                    break;
                case CollapseSettingsKey: // (0x4002)
                    using (var pen = new Pen(color, height / 12.0f))
                    {
                        g.DrawRectangle(pen, width * 0.1f, height * 0.25f, width * 0.8f, height * 0.5f);
                    }
                    break;
                case CloseSettingsKey: // (0x4003)
                    using (var pen = new Pen(color, height / 12.0f))
                    using (var path = new GraphicsPath())
                    {
                        // Close icon: a frame crossed by two diagonals that run from the top edge
                        // of the bitmap to the bottom edge.
                        path.AddRectangle(new RectangleF(width * 0.08f, height * 0.25f, width * 0.84f, height * 0.5f));
                        path.CloseFigure();
                        path.AddLine(width * 0.15f, 0, width * 0.85f, height);
                        // Starting a new figure here keeps the two diagonals from being connected
                        // into a zigzag.
                        path.StartFigure();
                        path.AddLine(width * 0.85f, 0, width * 0.15f, height);

                        // Shrinking to 85% pulls the diagonals' ends, which touch the bitmap's top
                        // and bottom edges, inside it so the pen stroke is not clipped.
                        ScalePath(path, width, height, 0.85f);
                        g.DrawPath(pen, path);
                    }
                    break;
            }
        }

        /// <summary>
        /// Shrinks a path about the bitmap center in two steps: scale about the origin, then
        /// translate by half the freed space. For a 40-wide bitmap at 0.85 the shift is 3, so x=40
        /// maps to 34+3=37, leaving a 3-pixel margin on each side.
        /// </summary>
        private static void ScalePath(GraphicsPath path, int width, int height, float scaleFactor)
        {
            using (var matrix = new Matrix())
            {
                matrix.Reset();
                matrix.Scale(scaleFactor, scaleFactor);
                path.Transform(matrix);

                matrix.Reset();
                matrix.Translate(width * (1 - scaleFactor) / 2, height * (1 - scaleFactor) / 2);
                path.Transform(matrix);
            }
        }

        private static void DrawArrowHead(Graphics g, Brush brush, float x, float y, float dx, float dy)
        {
            // Triangle with its tip at (x+dx, y+dy) and its base through (x, y), perpendicular to
            // the direction. For dx=10 and dy=0 the base corners are (x, y-4.5) and (x, y+4.5),
            // making the head 9 wide for a length of 10.
            var p = new[]
            {
                new PointF(x + dx, y + dy),
                new PointF(x + dy * 0.45f, y - dx * 0.45f),
                new PointF(x - dy * 0.45f, y + dx * 0.45f)
            };
            g.FillPolygon(brush, p);
        }

        /// <summary>
        /// Draws an arrow from (x, y) along the vector (w, h): a shaft to 90% of the length, capped
        /// by a filled head whose tip sits at the full length. A zero-length vector draws nothing,
        /// which avoids dividing by zero below.
        /// </summary>
        private static void DrawKeyArrow(Keys key, Graphics g, float x, float y, float w, float h, float lineWidth, Color color)
        {
            // normalize
            var dd = Math.Sqrt(w * w + h * h);
            if (dd < 0.001)
            {
                return;
            }

            using (var pen = new Pen(color, lineWidth))
            {
                // The shaft stops short of the tip; the remaining span lies under the head, so the
                // line's square end does not poke through the point.
                g.DrawLine(pen, x, y, x + w * 0.9f, y + h * 0.9f);
            }

            // x = (w * d/2) / dd =>  w * (d / 2 / dd) =>  w * k
            // y = (h * d/2) / dd =>  h * (d / 2 / dd) =>  h * k
            var k = ((dd * 0.25 + lineWidth)) / dd;
            // Head length equals a quarter of the arrow length plus the line width. For the Left
            // arrow in a 32x32 icon, w=-25.6 and lineWidth=1.6, so k is 8/25.6 and dx is -8. The
            // head then spans x=11.2 to the tip at 3.2.
            var dx = (float) (w * k);
            var dy = (float) (h * k);

            using (var brush = new SolidBrush(color))
            {
                // Passing the head's base point plus the offset puts the triangle's tip exactly on
                // the arrow's end point.
                DrawArrowHead(g, brush, x + w - dx, y + h - dy, dx, dy);
            }
        }

        #endregion
    }
}
