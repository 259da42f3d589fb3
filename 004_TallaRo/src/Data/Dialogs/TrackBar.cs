/*
 * A custom WinForms slider that draws its own track and thumb and maps an integer Value between
 * Minimum and Maximum to a thumb position. OnLayout sizes the track and thumb from the client
 * area, orientation and thumb settings. TrackToScreen places the thumb for the current Value, and
 * ScreenToTrack turns a mouse point back into a value. Mouse, wheel and key input all go through
 * the Value setter, which repositions and repaints the thumb and then raises ValueChanged. The
 * thumb is drawn with visual styles when they are available, otherwise as a plain raised box.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace TallaRo.Data.Dialogs
{

    internal class TrackBar : Control {
        public event EventHandler ValueChanged;

        private int maximum = 100;
        private int value;
        private int thumbThickness = 10;
        private int thumbWidth = 20;
        private int trackWidth = 4;
        private Orientation orientation = Orientation.Vertical;
        private TrackBarThumbState thumbState = TrackBarThumbState.Normal;
        private int minimum;

        private Rectangle thumbRect;
        private Rectangle trackRect;

        #region Properties
        public TrackBar() {
            // Selectable lets the control take focus on click and receive keys; double buffering
            // avoids flicker while dragging.
            SetStyle(ControlStyles.Selectable | ControlStyles.OptimizedDoubleBuffer, true);
            DoubleBuffered = true;
            Padding = new Padding(4);
        }
        public int Value {
            get => value;
            // No clamping here: any integer is stored and reported. Only TrackToScreen clamps, so
            // an out-of-range value pins the thumb at one end.
            set {
                if (this.value != value) {
                    this.value = value;
                    OnValueChanged();
                }
            }
        }
        public Orientation Orientation {
            get => orientation;
            set {
                if (orientation != value) {
                    orientation = value;
                    PerformLayout();
                    Invalidate();
                }
            }
        }
        public int Minimum {
            get => minimum;
            // Changing the range moves the thumb but neither clamps nor changes Value.
            set {
                if (minimum != value) {
                    minimum = value;
                    UpdateThumbLocation();
                }
            }
        }
        public int Maximum {
            get => maximum;
            set {
                if (maximum != value) {
                    maximum = value;
                    UpdateThumbLocation();
                }
            }
        }
        public int TrackWidth {
            get => trackWidth;
            set {
                if (trackWidth != value) {
                    trackWidth = value;
                    PerformLayout();
                }
            }
        }
        public int ThumbWidth {
            get => thumbWidth;
            set {
                if (thumbWidth != value) {
                    thumbWidth = value;
                    PerformLayout();
                }
            }
        }
        public int ThumbThickness {
            get => thumbThickness;
            set {
                if (thumbThickness != value) {
                    thumbThickness = value;
                    PerformLayout();
                }
            }
        }
        /// <summary>
        /// Inside this class, Padding reads and writes base.Padding; the constructor sets 4 on
        /// every side.
        /// </summary>
        private new Padding Padding {
            get => base.Padding;
            set => base.Padding = value;
        }
        /// <summary>
        /// Defaults to 0, so PageUp and PageDown leave Value unchanged until this is set.
        /// </summary>
        public int LargeChange { get; set; }
        private TrackBarThumbState ThumbState {
            get => thumbState;
            set {
                if (thumbState != value) {
                    thumbState = value;
                    // Only the visual-style renderer draws the thumb differently per state, so the
                    // fallback drawing needs no repaint.
                    if (TrackBarRenderer.IsSupported) {
                        Invalidate();
                    }
                }
            }
        }
        #endregion
        #region Logic
        /// <summary>
        /// The value's fraction of the range is scaled over the free length: client size minus
        /// thumb size minus padding. Vertical bars invert it, so Maximum sits at the top. Example:
        /// height 100, thumb 10, padding 4 gives 82 free pixels; value 50 of 0..100 gives 0.5 * 82
        /// = 41, plus top padding = 45.
        /// </summary>
        private int TrackToScreen(int v) {
            var relative = (float)(v - minimum) / (maximum - minimum);

            float pos;
            if (orientation == Orientation.Vertical) {
                var ra = 1 - relative;
                pos = ra * (ClientRectangle.Height - thumbRect.Height - Padding.Vertical);
                // The result is kept between the leading padding and the last position at which
                // the whole thumb still fits.
                return Math.Max(Padding.Top, Math.Min(ClientRectangle.Height - thumbRect.Height - Padding.Bottom, (int)Math.Round(pos) + Padding.Top));
            } else {
                var ra = relative;
                pos = ra * (ClientRectangle.Width - thumbRect.Width - Padding.Horizontal);
                return Math.Max(Padding.Left, Math.Min(ClientRectangle.Width - thumbRect.Width - Padding.Right, (int)Math.Round(pos) + Padding.Left));
            }
        }
        /// <summary>
        /// Inverse of TrackToScreen. Half the thumb size is subtracted so the point maps to the
        /// thumb's centre. Continuing the example: Y = 50 gives (50 - 5 - 4) / 82 = 0.5, inverted
        /// to 0.5, which is value 50; the result is clamped to Minimum..Maximum.
        /// </summary>
        private int ScreenToTrack(Point p) {
            float ur;
            if (orientation == Orientation.Vertical) {
                ur = 1 - (float)(p.Y - thumbRect.Height / 2 - Padding.Top) / (ClientRectangle.Height - thumbRect.Height - Padding.Vertical);
            } else {
                ur = (float)(p.X - thumbRect.Width / 2 - Padding.Left) / (ClientRectangle.Width - thumbRect.Width - Padding.Horizontal);
            }
            return Math.Min(maximum, Math.Max(minimum, (int)Math.Round((maximum - minimum) * ur + minimum)));
        }
        /// <summary>
        /// Only the coordinate along the track changes here; OnLayout sets the other one.
        /// </summary>
        private void UpdateThumbLocation() {
            if (orientation == Orientation.Vertical) {
                thumbRect.Y = TrackToScreen(value);
            } else {
                thumbRect.X = TrackToScreen(value);
            }
        }
        private void OnValueChanged() {
            UpdateThumbLocation();
            Invalidate();
            // Update paints at once, before handlers run, so the thumb follows the mouse during a
            // drag even if ValueChanged handlers are slow.
            Update();
            ValueChanged?.Invoke(this, EventArgs.Empty);
        }

        #endregion // private funcs
        #region Overriden

        protected override void OnLayout(LayoutEventArgs levent) {
            base.OnLayout(levent);

            // The track is shortened by one thumb thickness and offset by half of it, so its ends
            // line up with the thumb's centre at either extreme; both rectangles are centred
            // across the bar.
            if (orientation == Orientation.Vertical) {
                trackRect.Width = trackWidth;
                trackRect.Height = ClientRectangle.Height - thumbThickness - Padding.Vertical;
                trackRect.X = (ClientRectangle.Width / 2) - (trackRect.Width / 2);
                trackRect.Y = thumbThickness / 2 + Padding.Top;

                thumbRect.Width = thumbWidth;
                thumbRect.Height = thumbThickness;
                thumbRect.X = (ClientRectangle.Width / 2) - (thumbRect.Width / 2);
            } else {
                trackRect.Width = ClientRectangle.Width - thumbThickness - Padding.Horizontal;
                trackRect.Height = trackWidth;
                trackRect.X = thumbThickness / 2;
                trackRect.Y = (ClientRectangle.Height / 2) - (trackRect.Height / 2);

                thumbRect.Width = thumbThickness;
                thumbRect.Height = thumbWidth;
                thumbRect.Y = (ClientRectangle.Height / 2) - (thumbRect.Height / 2);

            }
            // The thumb position depends on the client size just computed, so it is refreshed
            // last.
            UpdateThumbLocation();
        }
        /// <summary>
        /// Focus changes repaint so the fallback focus rectangle appears or disappears.
        /// </summary>
        protected override void OnGotFocus(EventArgs e) {
            base.OnGotFocus(e);
            Invalidate();
        }
        protected override void OnLostFocus(EventArgs e) {
            base.OnLostFocus(e);
            Invalidate();
        }
        protected override void OnMouseDown(MouseEventArgs e) {
            Focus();
            if (e.Button == MouseButtons.Left) {
                // Clicking off the thumb jumps straight to the clicked value; clicking on it keeps
                // the value and only starts a drag.
                if (!thumbRect.Contains(e.Location)) {
                    Value = ScreenToTrack(e.Location);
                }
                // Capture keeps move and up messages coming to this control while the button is
                // held outside its bounds.
                Capture = true;
                ThumbState = TrackBarThumbState.Pressed;
            }
            base.OnMouseDown(e);
        }
        protected override void OnMouseUp(MouseEventArgs e) {
            if (e.Button == MouseButtons.Left) {
                Capture = false;
                ThumbState = thumbRect.Contains(e.Location) ? TrackBarThumbState.Hot : TrackBarThumbState.Normal;
            }
            base.OnMouseUp(e);
        }
        protected override void OnMouseMove(MouseEventArgs e) {
            if (e.Button == MouseButtons.Left) {
                // Each move with the left button sets Value from the cursor, so the thumb's centre
                // snaps to the pointer rather than keeping the grab offset.
                Value = ScreenToTrack(e.Location);
            } else if (e.Button == MouseButtons.None) {
                ThumbState = thumbRect.Contains(e.Location) ? TrackBarThumbState.Hot : TrackBarThumbState.Normal;
            }
            base.OnMouseMove(e);
        }
        protected override void OnMouseWheel(MouseEventArgs e) {
            // One step per wheel event in the direction of Delta, whatever its size, clamped to
            // the range.
            Value = Math.Max(minimum, Math.Min(maximum, Value + Math.Sign(e.Delta)));
            base.OnMouseWheel(e);
        }
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData) {
            switch (keyData) {
                case Keys.Left:
                case Keys.Down:
                    Value = Math.Max(minimum, Value - 1);
                    return true;
                case Keys.PageDown:
                    Value = Math.Max(minimum, Value - LargeChange);
                    return true;
                case Keys.Up:
                case Keys.Right:
                    Value = Math.Min(maximum, Value + 1);
                    return true;
                case Keys.PageUp:
                    Value = Math.Min(maximum, Value + LargeChange);
                    return true;
                case Keys.End:
                    Value = maximum;
                    return true;
                case Keys.Home:
                    Value = minimum;
                    return true;
                // no support for these keys
                case Keys.Enter:
                case Keys.Escape:
                    return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }
        protected override void OnPaint(PaintEventArgs e) {
            base.OnPaint(e);

            // draw track - same for for both styles
            e.Graphics.FillRectangle(Brushes.Gray, trackRect);
            // The track is drawn the same way whether or not visual styles are available.
            ControlPaint.DrawBorder3D(e.Graphics, trackRect, Border3DStyle.SunkenInner);

            // draw thumb - depends on if visual style is enabled
            if (TrackBarRenderer.IsSupported) {
                if (orientation == Orientation.Vertical)
                    TrackBarRenderer.DrawVerticalThumb(e.Graphics, thumbRect, ThumbState);
                else
                    TrackBarRenderer.DrawHorizontalThumb(e.Graphics, thumbRect, ThumbState);
            } else {
                e.Graphics.FillRectangle(SystemBrushes.Control, thumbRect);
                ControlPaint.DrawBorder3D(e.Graphics, thumbRect, Border3DStyle.Raised);
                if (Focused) {
                    // The focus rectangle is inset 2 pixels on each side of the thumb.
                    ControlPaint.DrawFocusRectangle(e.Graphics, new Rectangle(thumbRect.X + 2, thumbRect.Y + 2, thumbRect.Width - 4, thumbRect.Height - 4));
                }
            }
        }
        #endregion Overriden
    }
}
