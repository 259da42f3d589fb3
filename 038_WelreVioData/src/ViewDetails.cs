/*
 * A WinForms control that draws and drives a row of lightweight elements instead of child
 * controls. Each derived class supplies the elements through Elements. This class forwards
 * painting, mouse moves, presses, releases, clicks, double-clicks, mouse leave and disposal to
 * them in that enumeration's order. Elements keep their own bounds, hover state and preferred
 * size. They repaint by invalidating their rectangle on the parent, and a preferred-size change is
 * passed up as PreferredSizeChanged. ButtonElement draws a mask image tinted per state and raises
 * Clicked on a press followed by a nearby release, while TextElement measures and draws a string.
 */
using TallaRo.Controls;
using ZENLEVIO.Common;

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Runtime;
using System.Windows.Forms;

namespace WelreVio.Data
{
    internal abstract class ViewDetails : Control
    {
        #region Events
        
        /// <summary>
        /// Raised when any element's PreferredSize changes, or when an auto-sized TextElement's
        /// text changes.
        /// </summary>
        public event EventHandler PreferredSizeChanged;

        #endregion Events

        #region Constructors

        public ViewDetails(DataViewBase parentView)
        {
            DoubleBuffered = true;
            TabStop = false;
            ParentView = parentView;
            // Transparent back-colour support must be enabled before BackColor is set below,
            // because WinForms rejects a colour with alpha otherwise; alpha 110 makes the strip
            // translucent over what lies behind it.
            SetStyle(ControlStyles.Opaque, false);
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            // Not selectable and no tab stop, so the strip never takes keyboard focus.
            SetStyle(ControlStyles.Selectable, false);
            SetStyle(ControlStyles.ResizeRedraw, true);
            BackColor = Color.FromArgb(110, Color.Black);
            ForeColor = Color.LightGreen;
            // Padding and AutoSize are set between SuspendLayout and ResumeLayout(false), so they
            // trigger no layout pass during construction.
            SuspendLayout();
            Padding = new Padding(2);
            Cursor = Cursors.Arrow;
            AutoSize = true;
            ResumeLayout(false);
        }

        #endregion Constructors

        #region Properties

        protected DataViewBase ParentView { get; }

        /// <summary>
        /// Enumerated afresh on every use. Its order decides paint order, which element gets
        /// presses first, and where ValueDetails.OnLayout places the elements.
        /// </summary>
        protected abstract IEnumerable<DetailsElement> Elements { get; }

        #endregion Properties

        #region Methods

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The disposable elements are copied to a list first, so disposal does not run
                // inside the Elements enumeration.
                foreach (var d in Elements.OfType<IDisposable>().ToList())
                {
                    d.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            // Every element sees each move, so each can set or clear its own hover state.
            foreach (DetailsElement element in Elements)
            {
                element.HandleMouseMove(e);
            }
            base.OnMouseMove(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // A press goes down the elements until one reports it handled; ButtonElement claims
            // only a left press inside its bounds.
            foreach (var element in Elements)
            {
                if (element.HandleMouseDown(e))
                {
                    break;
                }
            }
            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            // Releases stop at the first element that handles them; a ButtonElement handles one
            // whenever it was pushed, even if the release lands outside.
            foreach (var element in Elements)
            {
                if (element.HandleMouseUp(e))
                {
                    break;
                }
            }
            base.OnMouseUp(e);
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            // Clicks and double-clicks go only to the first element whose bounds hold the point,
            // whether or not it handles them.
            foreach (var element in Elements)
            {
                if (element.Bounds.Contains(e.Location))
                {
                    element.HandleMouseClick(e);
                    break;
                }
            }
            base.OnMouseClick(e);
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            foreach (var element in Elements)
            {
                if (element.Bounds.Contains(e.Location))
                {
                    element.HandleMouseDoubleClick(e);
                    break;
                }
            }
            base.OnMouseDoubleClick(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            // A synthetic move with no button at (-1, -1), outside the client area, lets every
            // element clear its hover state; ButtonElement also drops a pending press.
            var args = new MouseEventArgs(MouseButtons.None, 0, -1, -1, 0);
            foreach (DetailsElement element in Elements)
            {
                element.HandleMouseMove(args);
            }

            base.OnMouseLeave(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Elements paint in Elements order, each skipping itself when outside the clip
            // rectangle, before base OnPaint raises Paint.
            foreach (DetailsElement element in Elements)
            {
                element.Paint(e);
            }
            base.OnPaint(e);
        }

        /// <summary>
        /// Applies GetPreferredSize to Size; derived classes override GetPreferredSize to add up
        /// their elements.
        /// </summary>
        public void SetPreferredSize()
        {
            Size = GetPreferredSize();
        }

        public virtual Size GetPreferredSize()
        {
            // The default falls back to Control.GetPreferredSize with an empty proposed size.
            return base.GetPreferredSize(Size.Empty);
        }

        protected virtual void OnPreferredSizeChanged()
        {
            if (PreferredSizeChanged != null)
            {
                PreferredSizeChanged(this, EventArgs.Empty);
            }
        }

        #endregion Methods

        #region Fields

        /// <summary>
        /// A drawn part of the strip with no window of its own. It knows only its parent, bounds,
        /// hover state and preferred size, and the parent calls its Handle methods.
        /// </summary>
        protected abstract class DetailsElement
        {
            public DetailsElement(ViewDetails parent)
            {
                this.parent = parent;
                AutoSize = true;
            }

            /// <summary>
            /// True means GetPreferredSize measures the content; false makes it return
            /// PreferredSize.
            /// </summary>
            public bool AutoSize { get; set; }

            public ViewDetails Parent
            {
                get { return parent; }
            }

            public Size PreferredSize
            {
                get { return preferredSize; }
                // Raises the parent's PreferredSizeChanged only on a real change.
                set
                {
                    if (preferredSize != value)
                    {
                        preferredSize = value;
                        OnPreferredSizeChanged();
                    }
                }
            }

            public bool IsMouseOverElement
            {
                get { return isMouseOverElement; }
                // Calls OnMouseEnter or OnMouseLeave only on a transition, so repeated moves
                // inside the element fire neither.
                protected set
                {
                    if (isMouseOverElement != value)
                    {
                        isMouseOverElement = value;
                        if (value)
                        {
                            OnMouseEnter();
                        }
                        else
                        {
                            OnMouseLeave();
                        }
                    }
                }
            }

            public Rectangle Bounds
            {
                get { return bounds; }
                set
                {
                    if (bounds != value)
                    {
                        bounds = value;
                        OnBoundsChanged();
                    }
                }
            }

            /// <summary>
            /// Repaints just this rectangle of the parent, without child controls. An empty Bounds,
            /// as before the first layout, repaints nothing.
            /// </summary>
            public void Invalidate()
            {
                if (!bounds.IsEmpty)
                {
                    parent.Invalidate(bounds, false);
                }
            }

            /// <summary>
            /// Hover is decided from Bounds before the element's own OnMouseMove runs.
            /// </summary>
            public void HandleMouseMove(MouseEventArgs e)
            {
                IsMouseOverElement = Bounds.Contains(e.Location);
                OnMouseMove(e);
            }

            /// <summary>
            /// The Handle methods return whether the element consumed the event; the base On
            /// defaults return false.
            /// </summary>
            public bool HandleMouseDown(MouseEventArgs e)
            {
                return OnMouseDown(e);
            }

            public bool HandleMouseUp(MouseEventArgs e)
            {
                return OnMouseUp(e);
            }

            public bool HandleMouseClick(MouseEventArgs e)
            {
                return OnClicked(e);
            }

            public bool HandleMouseDoubleClick(MouseEventArgs e)
            {
                return OnMouseDoubleClick(e);
            }

            public abstract Size GetPreferredSize();

            public abstract void Paint(PaintEventArgs e);

            protected virtual void OnMouseEnter()
            {
            }

            protected virtual void OnMouseLeave()
            {
            }

            protected virtual void OnBoundsChanged()
            {
            }

            protected virtual bool OnMouseDown(MouseEventArgs e)
            {
                return false;
            }

            protected virtual void OnMouseMove(MouseEventArgs e)
            {
            }

            protected virtual bool OnMouseUp(MouseEventArgs e)
            {
                return false;
            }

            protected virtual bool OnClicked(MouseEventArgs e)
            {
                return false;
            }

            protected virtual bool OnMouseDoubleClick(MouseEventArgs e)
            {
                return false;
            }

            /// <summary>
            /// Routes to the parent's protected raiser, which a nested class can call.
            /// </summary>
            protected virtual void OnPreferredSizeChanged()
            {
                Parent.OnPreferredSizeChanged();
            }

            #region Fields

            private ViewDetails parent;
            private Rectangle bounds;
            private bool isMouseOverElement;
            private Size preferredSize;

            #endregion Fields
        }

        /// <summary>
        /// Image button that draws its mask in one of four looks and raises Clicked when a left
        /// press on it is released within 4 pixels of its bounds.
        /// </summary>
        protected class ButtonElement : DetailsElement, IDisposable
        {
            #region Events

            public event EventHandler Clicked;

            #endregion Events

            #region Constructors

            public ButtonElement(ViewDetails parent, Image mask)
                : base(parent)
            {
                if (mask == null)
                {
                    throw new ArgumentNullException("mask");
                }
                this.mask = mask;
                // Stores the mask size scaled by HighDPIHelper.RelativeDPI and truncated; with a
                // factor of 1.5, a 16×16 mask gives 24×24. The mask image itself is not disposed
                // by this element.
                maskScaledSize = new Size((int)(mask.Width * HighDPIHelper.RelativeDPI), (int)(mask.Height * HighDPIHelper.RelativeDPI));
                
            }

            #endregion Constructors

            #region Properties

            /// <summary>
            /// Each of the three attribute sets is built on the first paint that needs it and is
            /// freed in Dispose.
            /// </summary>
            private ImageAttributes PushedImageAttributes
            {
                get
                {
                    if (pushedImageAttributes == null)
                    {
                        pushedImageAttributes = CreateTransformAttributes(0.93F, 0.93F, 0.56F);
                    }
                    return pushedImageAttributes;
                }
            }

            private ImageAttributes NormalImageAttributes
            {
                get
                {
                    if (normalImageAttributes == null)
                    {
                        normalImageAttributes = CreateTransformAttributes(0.56F, 0.93F, 0.56F);
                    }
                    return normalImageAttributes;
                }
            }

            private ImageAttributes GrayedImageAttributes
            {
                get
                {
                    if (grayedImageAttributes == null)
                    {
                        grayedImageAttributes = CreateTransformAttributes(0.68F, 0.68F, 0.68F);
                    }
                    return grayedImageAttributes;
                }
            }

            /// <summary>
            /// The grayed look shows only while the button is neither pushed nor hovered.
            /// </summary>
            public bool Grayed
            {
                get { return isGrayed; }
                set
                {
                    if (isGrayed != value)
                    {
                        isGrayed = value;
                        Invalidate();
                    }
                }
            }

            public Size MaskSize
            {
                get { return maskScaledSize; }
            }

            #endregion Properties

            #region Methods

            /// <summary>
            /// Frees only the attribute sets created so far; the mask image is not touched.
            /// </summary>
            public void Dispose()
            {
                if (normalImageAttributes != null)
                {
                    normalImageAttributes.Dispose();
                    normalImageAttributes = null;
                }
                if (pushedImageAttributes != null)
                {
                    pushedImageAttributes.Dispose();
                    pushedImageAttributes = null;
                }
                if (grayedImageAttributes != null)
                {
                    grayedImageAttributes.Dispose();
                    grayedImageAttributes = null;
                }
                GC.SuppressFinalize(this);
            }

            /// <summary>
            /// A diagonal colour matrix multiplies red, green and blue by the weights and keeps
            /// alpha. Under the normal weights a white mask pixel is drawn as about (143, 237,
            /// 143), and under the grayed weights as about (173, 173, 173).
            /// </summary>
            private static ImageAttributes CreateTransformAttributes(float wr, float wg, float wb)
            {
                var matrix = new ColorMatrix(new[]
                {
                    new[] { wr, 0, 0, 0, 0 },
                    new[] { 0, wg, 0, 0, 0 },
                    new[] { 0, 0, wb, 0, 0 },
                    new float[] { 0, 0, 0, 1, 0 },
                    new float[] { 0, 0, 0, 0, 1 }
                });

                var attributes = new ImageAttributes();
                attributes.SetColorMatrix(matrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
                return attributes;
            }

            public override Size GetPreferredSize()
            {
                // With AutoSize off, the fixed PreferredSize is used; otherwise the DPI-scaled
                // mask size.
                if( !AutoSize )
                {
                    return PreferredSize;
                }
                return maskScaledSize;
            }

            public override void Paint(PaintEventArgs e)
            {
                if (!Bounds.IntersectsWith(e.ClipRectangle))
                {
                    return;
                }

                // The image keeps its scaled size and is centred in Bounds, so larger bounds add
                // margin rather than stretch it. For example, 24-wide bounds and a 16-wide mask
                // leave 4 pixels on each side.
                var rect = new Rectangle(Bounds.X + (Bounds.Width - maskScaledSize.Width) / 2, Bounds.Y + (Bounds.Height - maskScaledSize.Height) / 2,
                    maskScaledSize.Width, maskScaledSize.Height);
                // Pushed wins over hover, hover (drawn untinted) wins over grayed, and grayed wins
                // over normal.
                if (isPushed)
                {
                    e.Graphics.DrawImage(mask, rect, 0, 0, mask.Width, mask.Height, GraphicsUnit.Pixel, PushedImageAttributes);
                }
                else if (IsMouseOverElement)
                {
                    e.Graphics.DrawImage(mask, rect);
                }
                else if (isGrayed)
                {
                    e.Graphics.DrawImage(mask, rect, 0, 0, mask.Width, mask.Height, GraphicsUnit.Pixel, GrayedImageAttributes);
                }
                else
                {
                    e.Graphics.DrawImage(mask, rect, 0, 0, mask.Width, mask.Height, GraphicsUnit.Pixel, NormalImageAttributes);
                }
            }

            protected override void OnMouseEnter()
            {
                base.OnMouseEnter();
                Invalidate();
            }

            protected override void OnMouseLeave()
            {
                base.OnMouseLeave();
                // Leaving cancels a press, so a release after the pointer has left never raises
                // Clicked.
                isPushed = false;
                Invalidate();
            }

            protected override bool OnMouseDown(MouseEventArgs e)
            {
                // Claims the press only for the left button inside Bounds, which stops ViewDetails
                // from offering it to later elements.
                if( Bounds.Contains(e.Location) && e.Button == MouseButtons.Left )
                {
                    isPushed = true;
                    Invalidate();
                    return true;
                }
                return false;
            }

            protected override bool OnMouseUp(MouseEventArgs e)
            {
                if (e.Button == MouseButtons.Left && isPushed)
                {
                    var bounds = Bounds;
                    // Accepts a release slightly outside the button: 16×16 bounds at (164, 2)
                    // accept x from 160 to 183 and y from -2 to 21.
                    bounds.Inflate(4, 4);
                    if (bounds.Contains(e.Location) && Clicked != null)
                    {
                        Clicked(this, EventArgs.Empty);
                    }
                    isPushed = false;
                    Invalidate();
                    // Any left release after a press is consumed and clears the pushed look,
                    // whether or not Clicked fired.
                    return true;
                }
                return false;
            }

            #endregion Methods

            #region Fields

            private readonly Image mask;
            private readonly Size maskScaledSize;
            private ImageAttributes pushedImageAttributes;
            private ImageAttributes normalImageAttributes;
            private ImageAttributes grayedImageAttributes;
            private bool isPushed;
            private bool isGrayed;

            #endregion Fields
        }

        /// <summary>
        /// A single string drawn with the parent's font in the element's own colour and alignment.
        /// </summary>
        protected class TextElement : DetailsElement
        {
            #region Constructors

            public TextElement(ViewDetails parent)
                : base(parent)
            {
                AutoSize = true;
            }

            #endregion Constructors

            #region Properties

            public string Text
            {
                get { return text; }
                set
                {
                    // A change repaints the old bounds and, when auto-sized, reports a new
                    // preferred size through the parent's PreferredSizeChanged; the bounds
                    // themselves are not changed here.
                    if (text != value)
                    {
                        text = value;
                        OnTextChanged();
                    }
                }
            }

            public Color ForeColor
            {
                get { return foreColor; }
                set
                {
                    if (foreColor != value)
                    {
                        foreColor = value;
                        Invalidate();
                    }
                }
            }

            public HorizontalAlignment Alignment
            {
                get
                {
                    // Center is tested before Right; Left has no flag bit, so it is the fallback.
                    if ((format & TextFormatFlags.HorizontalCenter) > 0)
                    {
                        return HorizontalAlignment.Center;
                    }
                    if ((format & TextFormatFlags.Right) > 0)
                    {
                        return HorizontalAlignment.Right;
                    }
                    return HorizontalAlignment.Left;
                }
                set
                {
                    // Clears every horizontal flag before adding one, so alignments never combine;
                    // Left adds Default, which has no bits.
                    format &= ~(TextFormatFlags.Left | TextFormatFlags.HorizontalCenter | TextFormatFlags.Right);
                    switch (value)
                    {
                        case HorizontalAlignment.Left:
                            format |= TextFormatFlags.Default;
                            break;
                        case HorizontalAlignment.Center:
                            format |= TextFormatFlags.HorizontalCenter;
                            break;
                        case HorizontalAlignment.Right:
                            format |= TextFormatFlags.Right;
                            break;
                    }
                    Invalidate();
                }
            }

            #endregion Properties

            #region Methods
            
            private void OnTextChanged()
            {
                if (AutoSize)
                {
                    OnPreferredSizeChanged();
                }
                Invalidate();
            }

            public override Size GetPreferredSize()
            {
                if (AutoSize)
                {
                    // Measures with a temporary Graphics from the parent, so each call creates and
                    // releases a device context. NoPrefix keeps '&' literal, which matches Paint.
                    Size avail = Size.Empty;
                    using (var g = Parent.CreateGraphics())
                    {
                        return TextRenderer.MeasureText(g, Text, Parent.Font, avail, TextFormatFlags.NoPrefix);
                    }
                }
                return PreferredSize;
            }

            public override void Paint(PaintEventArgs e)
            {
                if (!Bounds.IntersectsWith(e.ClipRectangle))
                {
                    return;
                }

                // Text is vertically centred in Bounds on a transparent background, and the
                // paint's clip region is kept.
                TextRenderer.DrawText(e.Graphics, Text, Parent.Font, Bounds, ForeColor, Color.Transparent, format);
            }

            #endregion Methods

            #region Fields

            private string text;
            /// <summary>
            /// Starts with the colour the ViewDetails constructor gives the control, but stays
            /// independent of the control's ForeColor.
            /// </summary>
            private Color foreColor = Color.LightGreen;
            private TextFormatFlags format = TextFormatFlags.NoPrefix | TextFormatFlags.VerticalCenter | TextFormatFlags.PreserveGraphicsClipping;

            #endregion Fields
        }

        #endregion Fields
    }
}
