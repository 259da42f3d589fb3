/*
 * Implements a user-painted two-state button. Each click on an enabled control flips the boolean
 * Value, which repaints the control, raises ValueChanged and is also exposed through
 * IBooleanSourceControl. The current state chooses which On or Off image and text pair is drawn,
 * so those setters only repaint when the changed pair is the visible one. OnPaint draws the
 * border, then removes the border and Padding from the client area. It splits what is left between
 * image and text by TextImageRelation and the alignment helpers, then draws the image (greyed
 * through an offscreen bitmap when disabled) and the text.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using HMI;
using Common;

namespace HMI.Controls
{
	/// <summary>
	/// Two state button.
	/// </summary>
	[HMITranslatedDescription("Button that toggles boolean state on click.")]
	[ToolboxBitmap(typeof(Button))]
	public class ToggleButton : Control, IBooleanSourceControl
	{
		#region Events

		[Category("Property Changed")]
		public event EventHandler ValueChanged;

		#endregion

		#region Fields

		/// <summary>
		/// Kept non-null: the text setters turn null into an empty string, so painting can test it
		/// with IsNullOrEmpty.
		/// </summary>
		private string onText = string.Empty;
		private string offText = string.Empty;
		private Image onImage;
		private Image offImage;
		private ToggleButtonBorderStyle borderStyle;
		private TextImageRelation textImageRelation;
		private ToogleButtonImageSizeMode imageSizeMode;
		private ContentAlignment imageAlign = ContentAlignment.MiddleCenter;
		private ContentAlignment textAlign = ContentAlignment.MiddleCenter;
		/// <summary>
		/// Backing state; true selects onImage and onText in OnPaint and gives a sunken 3D border.
		/// </summary>
		private bool value;

		/// <summary>
		/// Default draws a 3D border unless the button shows an image with empty text; Fixed3D
		/// always draws it; FixedSingle draws a one-pixel ForeColor frame; None draws nothing
		/// except a dashed outline in the designer.
		/// </summary>
		public enum ToggleButtonBorderStyle
		{
			Default,
			FixedSingle,
			Fixed3D,
			None
		}

		/// <summary>
		/// How DrawImage and GetImageSize scale the image: Normal keeps its pixel size, Zoom scales
		/// it uniformly to fit, Stretch fills the target rectangle.
		/// </summary>
		public enum ToogleButtonImageSizeMode
		{
			Normal,
			Zoom,
			Stretch
		}

		#endregion

		/// <summary>
		/// User painting with ResizeRedraw repaints the whole button on resize; with double clicks
		/// turned off, a quick second click is handled as another click and toggles again.
		/// </summary>
		public ToggleButton()
		{
			value = false;
			SetStyle(ControlStyles.Opaque, false);
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.ResizeRedraw, true);
			SetStyle(ControlStyles.SupportsTransparentBackColor, true);
			SetStyle(ControlStyles.StandardClick, true);
			SetStyle(ControlStyles.StandardDoubleClick, false);
		}

		protected override Size DefaultSize
		{
			get
			{
				return new Size(75, 75);
			}
		}

		/// <summary>
		/// Called only from the Value setter, after the repaint has been requested.
		/// </summary>
		protected void OnValueChanged()
		{
			if (ValueChanged != null)
			{
				ValueChanged(this, EventArgs.Empty);
			}
		}

		[Browsable(true)]
		[HMIBrowsable(true)]
		[DefaultValue(false)]
		[Category("Data")]
		[HMIPortProperty(HMIPortDirection.STATE | HMIPortDirection.IN)]
		[HMITranslatedDescription("Logic value that returns 'true' on button 'ON' position and 'false' on button 'OFF' position.")]
		[HMIStatePort]
		public bool Value
		{
			get
			{
				return this.value;
			}
			set
			{
				// Equal assignments are ignored, so setting true twice raises ValueChanged once.
				if (this.value != value)
				{
					this.value = value;
					Invalidate();
					OnValueChanged();
				}
			}
		}

		[Browsable(true)]
		[HMIBrowsable(true)]
		[Category("Appearance")]
		[DefaultValue(null)]
		[HMITranslatedDescription("Image that is shown on 'On' state of the control.")]
		public Image OnImage
		{
			get
			{
				return onImage;
			}
			set
			{
				// Repaints only while the On state is showing; otherwise the new image appears on
				// the next toggle, which invalidates anyway.
				onImage = value;
				if (this.value)
				{
					Invalidate();
				}
			}
		}

		[Browsable(true)]
		[HMIBrowsable(true)]
		[Category("Appearance")]
		[DefaultValue(null)]
		[HMITranslatedDescription("Image that is shown on 'Off' state of the control.")]
		public Image OffImage
		{
			get
			{
				return offImage;
			}
			set
			{
				offImage = value;
				if (!this.value)
				{
					Invalidate();
				}
			}
		}

		[Browsable(true)]
		[HMIBrowsable(true)]
		[Category("Appearance")]
		[DefaultValue("")]
		[HMITranslatedDescription("Text that is shown on 'On' state of the control.")]
		public string OnText
		{
			get
			{
				return onText;
			}
			set
			{
				// Null is stored as empty, keeping onText non-null for the comparison below and
				// for painting.
				if (value == null)
				{
					value = string.Empty;
				}
				if (value != onText)
				{
					onText = value;
					if (this.value)
					{
						Invalidate();
					}
				}
			}
		}

		[Browsable(true)]
		[HMIBrowsable(true)]
		[Category("Appearance")]
		[DefaultValue("")]
		[HMITranslatedDescription("Text that is shown on 'Off' state of the control.")]
		public string OffText
		{
			get
			{
				return offText;
			}
			set
			{
				if (value == null)
				{
					value = string.Empty;
				}
				if (value != offText)
				{
					offText = value;
					if (!this.value)
					{
						Invalidate();
					}
				}
			}
		}

		/// <summary>
		/// Re-declared to mark it as an HMI output port; it behaves as the base property. When
		/// false, clicks do not toggle and OnPaint greys the image and text.
		/// </summary>
		[Browsable(true)]
		[HMIBrowsable(true)]
		[HMIPortProperty(HMIPortDirection.OUT)]
		[DefaultValue(true)]
		public new bool Enabled
		{
			get
			{
				return base.Enabled;
			}
			set
			{
				base.Enabled = value;
			}
		}

		/// <summary>
		/// Re-declared only to mark it HMI-browsable; OnPaint subtracts it from the content area
		/// inside the border.
		/// </summary>
		[HMIBrowsable(true)]
		public new Padding Padding
		{
			get { return base.Padding; }
			set { base.Padding = value; }
		}

		[Browsable(true)]
		[HMIBrowsable(true)]
		[Category("Appearance")]
		[DefaultValue(ToogleButtonImageSizeMode.Normal)]
		[HMITranslatedDescription("Specifies method of images scaling.")]
		public ToogleButtonImageSizeMode ImageSizeMode
		{
			get
			{
				return imageSizeMode;
			}
			set
			{
				if (imageSizeMode != value)
				{
					imageSizeMode = value;
					Invalidate();
				}
			}
		}

		[Browsable(true)]
		[HMIBrowsable(true)]
		[Category("Appearance")]
		[DefaultValue(ToggleButtonBorderStyle.Default)]
		public ToggleButtonBorderStyle BorderStyle
		{
			get
			{
				return borderStyle;
			}
			set
			{
				if (value != borderStyle)
				{
					borderStyle = value;
					Invalidate();
				}
			}
		}

		[Browsable(true)]
		[HMIBrowsable(true)]
		[Category("Appearance")]
		[DefaultValue(ContentAlignment.MiddleCenter)]
		public ContentAlignment ImageAlign
		{
			get
			{
				return imageAlign;
			}
			set
			{
				if (value != imageAlign)
				{
					imageAlign = value;
					Invalidate();
				}
			}
		}

		[Browsable(true)]
		[HMIBrowsable(true)]
		[Category("Appearance")]
		[DefaultValue(ContentAlignment.MiddleCenter)]
		public ContentAlignment TextAlign
		{
			get
			{
				return textAlign;
			}
			set
			{
				if (value != textAlign)
				{
					textAlign = value;
					Invalidate();
				}
			}
		}

		[Browsable(true)]
		[HMIBrowsable(true)]
		[Category("Appearance")]
		[DefaultValue(TextImageRelation.Overlay)]
		public TextImageRelation TextImageRelation
		{
			get
			{
				return textImageRelation;
			}
			set
			{
				if (value != textImageRelation)
				{
					textImageRelation = value;
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Toggles before calling the base, so MouseClick handlers already see the new Value; a
		/// disabled control keeps its Value.
		/// </summary>
		protected override void OnMouseClick(MouseEventArgs e)
		{
			if (Enabled)
			{
				Value = !Value;
			}
			base.OnMouseClick(e);
		}

		/// <summary>
		/// Maps the column of a ContentAlignment to Near (left), Far (right) or Center; values on
		/// neither side, such as MiddleCenter, give Center.
		/// </summary>
		private static StringAlignment GetHorizontalAlignment(ContentAlignment value)
		{
			if ((value & (ContentAlignment.TopLeft | ContentAlignment.MiddleLeft | ContentAlignment.BottomLeft)) != 0)
			{
				return StringAlignment.Near;
			}
			if ((value & (ContentAlignment.TopRight | ContentAlignment.MiddleRight | ContentAlignment.BottomRight)) != 0)
			{
				return StringAlignment.Far;
			}
			return StringAlignment.Center;
		}

		/// <summary>
		/// Maps the row of a ContentAlignment to Near (top), Far (bottom) or Center for the middle
		/// row.
		/// </summary>
		private static StringAlignment GetVerticalAlignment(ContentAlignment value)
		{
			if ((value & (ContentAlignment.BottomLeft | ContentAlignment.BottomCenter | ContentAlignment.BottomRight)) != 0)
			{
				return StringAlignment.Far;
			}
			if ((value & (ContentAlignment.TopLeft | ContentAlignment.TopCenter | ContentAlignment.TopRight)) != 0)
			{
				return StringAlignment.Near;
			}
			return StringAlignment.Center;
		}

		/// <summary>
		/// Offset of an item of length width inside a span of length size. For width 40 in size 100
		/// it gives 0, 30 or 60 for Near, Center or Far; an item larger than the span gets a
		/// negative offset.
		/// </summary>
		private static int AlignPos(int width, int size, StringAlignment alignment)
		{
			switch (alignment)
			{
				case StringAlignment.Near:
					return 0;
				case StringAlignment.Center:
					return (size - width) / 2;
				case StringAlignment.Far:
					return size - width;
			}
			return 0;
		}

		/// <summary>
		/// Draws into rect according to imageSizeMode; Zoom and Normal place the image by
		/// imageAlign, while Stretch ignores it.
		/// </summary>
		private void DrawImage(Graphics g, Image image, Rectangle rect)
		{
			switch (imageSizeMode)
			{
				case ToogleButtonImageSizeMode.Zoom:
					{
						// Uniform scale that fits both sides: a 200x100 image in a 50x50 rect
						// gives min(0.25, 0.5) = 0.25, so a 50x25 image at y offset 12 when
						// centred.
						double ratio = Math.Min(rect.Width / ((double)image.Width), rect.Height / ((double)image.Height));
						int width = (int)(image.Width * ratio);
						int height = (int)(image.Height * ratio);
						int x = rect.Left + AlignPos(width, rect.Width, GetHorizontalAlignment(imageAlign));
						int y = rect.Top + AlignPos(height, rect.Height, GetVerticalAlignment(imageAlign));
						g.DrawImage(image, x, y, width, height);
					}
					break;
				case ToogleButtonImageSizeMode.Stretch:
					g.DrawImage(image, rect);
					break;
				default:
					{
						int x = rect.Left + AlignPos(image.Width, rect.Width, GetHorizontalAlignment(imageAlign));
						int y = rect.Top + AlignPos(image.Height, rect.Height, GetVerticalAlignment(imageAlign));
						g.DrawImage(image, x, y, image.Width, image.Height);
					}
					break;
			}
		}

		/// <summary>
		/// Predicts the size DrawImage will use, so OnPaint can reserve room for the image before
		/// laying out text; a null image takes no space.
		/// </summary>
		private Size GetImageSize(Image image, Size availableSize)
		{
			if (image == null) return Size.Empty;
			switch (imageSizeMode)
			{
				case ToogleButtonImageSizeMode.Zoom:
					{
						double ratio = Math.Min(availableSize.Width / ((double)image.Width), availableSize.Height / ((double)image.Height));
						int width = (int)(image.Width * ratio);
						int height = (int)(image.Height * ratio);
						return new Size(width, height);
					}
				case ToogleButtonImageSizeMode.Stretch:
					return availableSize;
				default:
					return image.Size;
			}
		}

		/// <summary>
		/// Shares a length size between a leading part (near) and a trailing part (far), both
		/// passed by ref. If the leading part aligns to its start and the trailing one does not
		/// align to its end, the trailing part takes the rest. In the reverse case the leading part
		/// grows. Otherwise the slack is split evenly: size 99, near 40, far 20 gives near 40 +
		/// 39/2 = 59 and far 40.
		/// </summary>
		private void AlignSplit(int size, ref int near, ref int far, StringAlignment nearAlign, StringAlignment farAlign)
		{
			if (nearAlign == StringAlignment.Near && farAlign != StringAlignment.Far)
			{
				far = size - near;
			}
			else if (nearAlign != StringAlignment.Near && farAlign == StringAlignment.Far)
			{
				near = size - far;
			}
			else
			{
				near = near + (size - near - far) / 2;
				far = size - near;
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			// The state picks which image and text pair is drawn.
			Image image = (value ? onImage : offImage);
			string text = (value ? onText : offText);
			Rectangle rect = ClientRectangle;

			// A zero-size client area has nothing to draw, and this also avoids creating a
			// zero-sized offscreen bitmap below.
			if (rect.Width <= 0 || rect.Height <= 0) return;

			// Default style gets the 3D border unless the button shows only an image, meaning an
			// image with empty text.
			if ((borderStyle == ToggleButtonBorderStyle.Default && (image == null || !string.IsNullOrEmpty(text))) || borderStyle == ToggleButtonBorderStyle.Fixed3D)
			{
				// Sunken when on and raised when off, giving the pressed look.
				Border3DStyle style = value ? Border3DStyle.Sunken : Border3DStyle.Raised;
				ControlPaint.DrawBorder3D(g, ClientRectangle, style);
				// Clipping inside the two-pixel 3D border keeps image and text off it; the extra
				// one-pixel inset leaves a gap.
				rect.Inflate(-2, -2);
				g.SetClip(rect);
				rect.Inflate(-1, -1);
				if (value)
				{
					// Moves the content down one pixel while pressed, to match the sunken border.
					rect.Y += 1;
					rect.Height -= 1;
				}
			}
			else if (borderStyle == ToggleButtonBorderStyle.FixedSingle)
			{
				using (Pen pen = new Pen(ForeColor, 1))
				{
					// Width and height are reduced by one because DrawRectangle's outline reaches
					// one pixel past the given size.
					g.DrawRectangle(pen, new Rectangle(0, 0, ClientSize.Width - 1, ClientSize.Height - 1));
				}
				rect.Inflate(-1, -1);
				g.SetClip(rect);
				rect.Inflate(-1, -1);
			}

			Padding padding = Padding;
			rect = new Rectangle(rect.Left + padding.Left, rect.Top + padding.Top, rect.Width - padding.Horizontal, rect.Height - padding.Vertical);
			// Below 2 pixels in either direction after the border and Padding, nothing is drawn.
			if (rect.Width < 2 || rect.Height < 2) return;
			// With Overlay, no image or no text, the image and the text both use the whole content
			// box.
			Rectangle imageRect = rect, textRect = rect;

			//Image & Text alignment
			if (textImageRelation != TextImageRelation.Overlay && image != null && !string.IsNullOrEmpty(text))
			{
				// Measured wrapped to the content width, so the height includes line breaks.
				Size textSize = Size.Ceiling(g.MeasureString(text, Font, rect.Width));
				if (textImageRelation == TextImageRelation.ImageAboveText || textImageRelation == TextImageRelation.TextAboveImage)
				{
					int textHeight = textSize.Height;
					// The image gets the height left after the text and a one-pixel gap; if the
					// two still overflow, the text is cut to what the image leaves.
					int imageHeight = GetImageSize(image, new Size(rect.Width, rect.Height - textHeight - 1)).Height;
					if (imageHeight + textHeight >= rect.Height) textHeight = rect.Height - imageHeight - 1;
					if (textImageRelation == TextImageRelation.ImageAboveText)
					{
						// rect.Height - 1 keeps the one-pixel gap between the rectangles; the two
						// vertical alignments decide which part takes the leftover space.
						AlignSplit(rect.Height - 1, ref imageHeight, ref textHeight, GetVerticalAlignment(imageAlign), GetVerticalAlignment(textAlign));
						imageRect = new Rectangle(rect.Left, rect.Top, rect.Width, imageHeight);
						textRect = new Rectangle(rect.Left, imageRect.Bottom + 1, rect.Width, textHeight);
					}
					else
					{
						AlignSplit(rect.Height - 1, ref textHeight, ref imageHeight, GetVerticalAlignment(textAlign), GetVerticalAlignment(imageAlign));
						textRect = new Rectangle(rect.Left, rect.Top, rect.Width, textHeight);
						imageRect = new Rectangle(rect.Left, textRect.Bottom + 1, rect.Width, imageHeight);
					}
				}
				else if (textImageRelation == TextImageRelation.ImageBeforeText || textImageRelation == TextImageRelation.TextBeforeImage)
				{
					int textWidth = textSize.Width;
					// Same split as the vertical case, but across the width with the horizontal
					// alignments.
					int imageWidth = GetImageSize(image, new Size(rect.Width - textWidth - 1, rect.Height)).Width;
					if (imageWidth + textWidth >= rect.Width) textWidth = rect.Width - imageWidth - 1;
					if (textImageRelation == TextImageRelation.ImageBeforeText)
					{
						AlignSplit(rect.Width - 1, ref imageWidth, ref textWidth, GetHorizontalAlignment(imageAlign), GetHorizontalAlignment(textAlign));
						imageRect = new Rectangle(rect.Left, rect.Top, imageWidth, rect.Height);
						textRect = new Rectangle(imageRect.Right + 1, rect.Top, textWidth, rect.Height);
					}
					else
					{
						AlignSplit(rect.Width - 1, ref textWidth, ref imageWidth, GetHorizontalAlignment(textAlign), GetHorizontalAlignment(imageAlign));
						textRect = new Rectangle(rect.Left, rect.Top, textWidth, rect.Height);
						imageRect = new Rectangle(textRect.Right + 1, rect.Top, imageWidth, rect.Height);
					}
				}
			}

			//Image drawing
			g.CompositingQuality = CompositingQuality.AssumeLinear;
			// Bilinear filtering smooths images that Zoom or Stretch rescales.
			g.InterpolationMode = InterpolationMode.HighQualityBilinear;
			if (image != null)
			{
				if (Enabled)
				{
					DrawImage(g, image, imageRect);
				}
				else
				{
					// A disabled image is drawn into a client-sized bitmap at the same
					// coordinates, then painted greyed at the client origin, so its position
					// matches the enabled layout.
					using (Bitmap offscreenImage = new Bitmap(ClientRectangle.Width, ClientRectangle.Height))
					using (Graphics offscreenGraphics = Graphics.FromImage(offscreenImage))
					{
						DrawImage(offscreenGraphics, image, imageRect);
						ControlPaint.DrawImageDisabled(g, offscreenImage, ClientRectangle.X, ClientRectangle.Y, BackColor);
					}
				}
			}

			//Text drawing
			if (!string.IsNullOrEmpty(text))
			{
				// WordBreak wraps text inside textRect; PreserveGraphicsClipping keeps the border
				// clip set above.
				TextFormatFlags flags = TextFormatFlags.WordBreak | TextFormatFlags.PreserveGraphicsClipping;

				switch (GetHorizontalAlignment(textAlign))
				{
					case StringAlignment.Near:
						// Default adds no flag, which means left alignment; the vertical switch
						// uses it the same way for top.
						flags |= TextFormatFlags.Default;
						break;
					case StringAlignment.Far:
						flags |= TextFormatFlags.Right;
						break;
					case StringAlignment.Center:
						flags |= TextFormatFlags.HorizontalCenter;
						break;
				}

				switch (GetVerticalAlignment(textAlign))
				{
					case StringAlignment.Near:
						flags |= TextFormatFlags.Default;
						break;
					case StringAlignment.Far:
						flags |= TextFormatFlags.Bottom;
						break;
					case StringAlignment.Center:
						flags |= TextFormatFlags.VerticalCenter;
						break;
				}

				// Disabled text uses the system grey, which matches the greyed image.
				Color color = Enabled ? ForeColor : SystemColors.GrayText;
				TextRenderer.DrawText(g, text, Font, textRect, color, flags);
			}

			// A borderless button with no image gets a dashed outline only in the designer, so its
			// bounds can be seen there.
			if (borderStyle == ToggleButtonBorderStyle.None && DesignMode && image == null)
			{
				using (Pen pen = new Pen(ForeColor, 1))
				{
					pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
					g.DrawRectangle(pen, new Rectangle(0, 0, ClientSize.Width - 1, ClientSize.Height - 1));
				}
			}
		}

		#region"IBooleanSourceControl"

		/// <summary>
		/// Reports the backing field directly to HMI code that reads the control as a boolean
		/// source.
		/// </summary>
		bool IBooleanSourceControl.GetValue()
		{
			return value;
		}
		
		#endregion

		#region External properties
		/// <summary>
		/// Base Text is hidden and not serialized; OnText and OffText supply the caption.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override string Text
		{
			get
			{
				return base.Text;
			}
			set
			{
				base.Text = value;
			}
		}

		/// <summary>
		/// Hidden from the property grid and forwarded unchanged to the base.
		/// </summary>
		[Browsable(false)]
		public override Image BackgroundImage
		{
			get
			{
				return base.BackgroundImage;
			}
			set
			{
				base.BackgroundImage = value;
			}
		}

		[Browsable(false)]
		public override ImageLayout BackgroundImageLayout
		{
			get
			{
				return base.BackgroundImageLayout;
			}
			set
			{
				base.BackgroundImageLayout = value;
			}
		}
		#endregion
	}
}
