/*
 * Shows HTML fragments as read-only rich text with clickable links. LoadHtml converts the HTML to
 * RTF through the shared converter. AddLink then finds each converted link's text, gives it the
 * native link effect and records its span. OnClick maps the cursor to a character index, finds the
 * span, matches its text back to the converter's link list and raises OnHyperlinkClicked. The
 * caret is hidden again after presses, releases, resizes, scrolling and focus, and SetLanguage
 * only forwards a language choice to the converter.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace WelreVio
{
    internal sealed class HintBox : RichTextBox
    {
        /// <summary>
        /// Raised with the address and the tab prefix split from it, only when a handler is
        /// attached and the clicked text matches a converter link.
        /// </summary>
        public event LinkClickedHandler OnHyperlinkClicked;

        private const int SCF_SELECTION = 0x0001;
        private const uint CFE_LINK = 0x0020;
        
        private const int WM_USER = 0x400;
        private const int WM_SETREDRAW = 0x0B;
        private const int EM_SETCHARFORMAT = WM_USER + 68;
        private const int MOUSEEVENTF_LEFTDOWN = 0x02;
        private const int MOUSEEVENTF_LEFTUP = 0x04;        

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern IntPtr SendMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);
        [DllImport("user32.dll", EntryPoint = "HideCaret")]
        static extern int HideCaretWin32(IntPtr hwnd);
        // Mono has no user32: the caret stays off Windows.
        static int HideCaret(IntPtr hwnd) => Environment.OSVersion.Platform == PlatformID.Win32NT ? HideCaretWin32(hwnd) : 0;

        [DllImport("user32.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        public static extern void mouse_event(uint dwFlags, uint dx, uint dy, uint cButtons, uint dwExtraInfo);

        #region Inner structs

        /// <summary>
        /// Span of one marked link in Text, kept so a clicked character index can be mapped back to
        /// the link text.
        /// </summary>
        private struct LinkPosition
        {
            public readonly int start;
            public readonly int len;
            public readonly string link;

            public LinkPosition(string link, int start, int len)
            {
                this.link = link;
                this.start = start;
                this.len = len;
            }

            /// <summary>
            /// Half-open range: start 5, len 3 covers indices 5, 6 and 7 but not 8.
            /// </summary>
            public bool Contains(int pos)
            {
                return pos >= start && pos < start + len;
            }
        }

        /// <summary>
        /// Managed layout of the native character-format record sent with EM_SETCHARFORMAT; it is
        /// marshalled field by field, so the order and sizes of the fields matter.
        /// </summary>
        private struct CHARFORMAT2_STRUCT
        {
            public UInt32 cbSize;
            public UInt32 dwMask;
            public UInt32 dwEffects;
            public Int32 yHeight;
            public Int32 yOffset;
            public Int32 crTextColor;
            public byte bCharSet;
            public byte bPitchAndFamily;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            public char[] szFaceName;
            public UInt16 wWeight;
            public UInt16 sSpacing;
            public int crBackColor;
            public int lcid;
            public int dwReserved;
            public Int16 sStyle;
            public Int16 wKerning;
            public byte bUnderlineType;
            public byte bAnimation;
            public byte bRevAuthor;
            public byte bReserved1;
        }

        #endregion

        /// <summary>
        /// Filled by AddLink and emptied at the start of each LoadHtml, so the spans refer to the
        /// text currently shown.
        /// </summary>
        private readonly System.Collections.Generic.List<LinkPosition> linksTextPositions = new System.Collections.Generic.List<LinkPosition>();
        private System.Windows.Forms.Timer waitTimer = new System.Windows.Forms.Timer();
        /// <summary>
        /// Kept for the control's lifetime so OnClick can read the Links of the last conversion.
        /// </summary>
        private readonly HtmlToRtfConverter converter = new HtmlToRtfConverter();


        /// <summary>
        /// The box is read-only, out of the tab order and without automatic URL detection, so only
        /// spans recorded by AddLink act as links.
        /// </summary>
        public HintBox()
        {
            this.MouseDown += OnDown;

            this.MouseUp += (sender, args) =>
            {
                HideCaret(Handle);
            };

            this.Resize += (sender, args) =>
            {
                HideCaret(Handle);
            };

            waitTimer.Interval = 50;
            waitTimer.Tick += (sender, args) =>
            {
                waitTimer.Stop();
            };

            DetectUrls = false;
            ReadOnly = true;
            TabStop = false;
            
            HideCaret(this.Handle);
        }

        /// <summary>
        /// Client point of the last mouse press, compared in OnClick to tell a click from a drag.
        /// </summary>
        public System.Drawing.Point mouseDownPoint = Point.Empty;
        /// <summary>
        /// Sends WM_SETREDRAW with wParam 0 straight to the default window procedure so the control
        /// stops repainting; pair it with Resume.
        /// </summary>
        public void Suspend()
        {
            var msgSuspendUpdate = Message.Create(this.Handle, WM_SETREDRAW, IntPtr.Zero,
            IntPtr.Zero);

            var window = NativeWindow.FromHandle(this.Handle);

            window.DefWndProc(ref msgSuspendUpdate);
        }

        /// <summary>
        /// Turns repainting back on with wParam 1 and then invalidates, because changes made while
        /// suspended were never drawn.
        /// </summary>
        public void Resume()
        {

            var wparam = new IntPtr(1);
            var msgResumeUpdate = Message.Create(this.Handle, WM_SETREDRAW, wparam,
                IntPtr.Zero);
            var window = NativeWindow.FromHandle(this.Handle);
            window.DefWndProc(ref msgResumeUpdate);
            this.Invalidate();
        }

        /// <summary>
        /// Applies mask and effect to the current selection only (SCF_SELECTION). The struct is
        /// copied to unmanaged memory for the call and freed as soon as the synchronous SendMessage
        /// returns.
        /// </summary>
        private void SetSelectionStyle(uint mask, uint effect)
        {
            CHARFORMAT2_STRUCT cf = new CHARFORMAT2_STRUCT();
            cf.cbSize = (uint)Marshal.SizeOf(cf);
            cf.dwMask = mask;
            cf.dwEffects = effect;
            IntPtr wpar = new IntPtr(SCF_SELECTION);
            IntPtr lpar = Marshal.AllocCoTaskMem(Marshal.SizeOf(cf));
            Marshal.StructureToPtr(cf, lpar, false);
            SendMessage(this.Handle, EM_SETCHARFORMAT, wpar, lpar);
            Marshal.FreeCoTaskMem(lpar);
        }

        protected override void OnVScroll(EventArgs e)
        {
            HideCaret(this.Handle);
            base.OnVScroll(e);
        }

        protected override void OnClick(EventArgs e)
        {
            var pt = this.PointToClient(System.Windows.Forms.Cursor.Position);
            // Squared distance from the press point; above 25 means a move of more than 5 pixels.
            // Press at (10,10) and release at (14,13) gives 16+9=25, which still counts as a link
            // click, while (16,10) gives 36 and is passed on as a plain click.
            if ((pt.X - mouseDownPoint.X) * (pt.X - mouseDownPoint.X) + (pt.Y - mouseDownPoint.Y) * (pt.Y - mouseDownPoint.Y) > 25)
            {
                base.OnClick(e);
                return;
            }
            int position = this.GetCharIndexFromPosition(pt);



            var linkSelected = linksTextPositions.FirstOrDefault(l => l.Contains(position));
            // No span matched, so FirstOrDefault returned the default struct, whose link is null.
            if (string.IsNullOrEmpty(linkSelected.link))
            {
                return;
            }

            // Spans store only text, so the address comes from the converter link with the same
            // text; when texts repeat, the first is used.
            var linkDesc = converter.Links.FirstOrDefault(l => l.text == linkSelected.link);
            if (linkDesc == null)
            {
                return;
            }

            if (OnHyperlinkClicked == null)
            {
                return;
            }

            // An address like "tab::target" is split at the first "::": "2::a::b" gives tab "2"
            // and address "a::b". Without "::" the tab stays empty.
            var tabNumber = "";
            var address = linkDesc.address;
            if (linkDesc.address.Contains("::"))
            {
                var index = linkDesc.address.IndexOf("::", StringComparison.Ordinal);
                tabNumber = linkDesc.address.Substring(0, index);
                address = linkDesc.address.Substring(index + 2);
            }
            OnHyperlinkClicked(this, address, tabNumber);


            Resume();

            base.OnClick(e);
        }

        private void OnDown(object sender, MouseEventArgs args)
        {
            mouseDownPoint = args.Location;
            HideCaret(this.Handle);
        }

        protected override void OnEnter(EventArgs e)
        {
            base.OnEnter(e);
            HideCaret(this.Handle);
        }

        /// <summary>
        /// Only the first ordinal occurrence of linktext is marked, so later copies of the same
        /// text are not clickable; text that is not found is ignored.
        /// </summary>
        public void AddLink(string linktext)
        {
            int startPosition = this.Text.IndexOf(linktext, StringComparison.Ordinal);
            if (startPosition == -1)
            {
                return;
            }

            // The selection serves only as the target for SetSelectionStyle and is cleared
            // afterwards.
            this.Select(startPosition, linktext.Length);
            SetSelectionStyle(CFE_LINK, CFE_LINK);

            linksTextPositions.Add(new LinkPosition(linktext, startPosition, linktext.Length));
            this.DeselectAll();
        }

        /// <summary>
        /// Null or empty input just clears the box. Otherwise the fragment is wrapped in a minimal
        /// html/body document, converted, each resulting link is marked, and the selection is
        /// collapsed to the start. Any exception from these steps is caught and ignored.
        /// </summary>
        public void LoadHtml(string html)
        {
            linksTextPositions.Clear();

            if (string.IsNullOrEmpty(html))
            {
                Clear();
                return;
            }

            const string template = @"<html><body>{0}</body></html>";

            try
            {

                Rtf = converter.Convert(string.Format(template, html));
                // converter.Links now lists the links of this conversion, and each one's text is
                // searched for in the displayed Text.
                foreach (var l in converter.Links)
                {
                    AddLink(l.text);
                }
                Select(0, 0);
                SendMessage(Handle, 0x115, new IntPtr(4), new IntPtr(0));
            }
            catch
            { }
        }

        /// <summary>
        /// The two names are matched case-insensitively; any other name selects English.
        /// </summary>
        public void SetLanguage(string currentLanguageName)
        {
            if (currentLanguageName.Equals("zh-chs", StringComparison.OrdinalIgnoreCase))
            {
                converter.SetLanguage(HtmlToRtfConverter.Language.Chinese);
                return;
            }

            if (currentLanguageName.Equals("ja", StringComparison.OrdinalIgnoreCase))
            {
                converter.SetLanguage(HtmlToRtfConverter.Language.Japanese);
                return;
            }

            converter.SetLanguage(HtmlToRtfConverter.Language.English);
        }
    }
}
