/*
 * Shows an image in a PictureBox that defaults to Zoom with a single border, and turns mouse
 * positions into pixel coordinates of the displayed image. Each mouse override passes its
 * client-space location to ControlToImage and stores the result in a field for that button and
 * event kind. ControlToImage undoes the scaling and centering of the current SizeMode and yields
 * null for points that fall off the image. The public Point? properties read those fields as
 * one-shot impulses: a read returns the pending point and clears it, so the next read yields null
 * until another event arrives. Image, SizeMode and BorderStyle are re-declared to carry their own
 * designer and HMI attributes while storing everything in the base control.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace HMI.Controls
{
    [HMITranslatedDescription("Displays a static image.")]
    [ToolboxBitmap(typeof(PictureBox))]
    public class ImageBox : PictureBox
    {
        /// <summary>
        /// Pending positions in image pixel coordinates, one per button and event kind plus one for
        /// movement. Null means nothing is pending or the last such event fell outside the image.
        /// Each field is written by a mouse override and cleared by the matching property getter.
        /// </summary>
        private Point? leftMBClickPoint;
        private Point? rightMBClickPoint;
        private Point? leftMBDownPoint;
        private Point? rightMBDownPoint;
        private Point? leftMBUpPoint;
        private Point? rightMBUpPoint;
        private Point? movePoint;

        /// <summary>
        /// Sets the base mode to Zoom and the border to FixedSingle, matching the DefaultValue
        /// attributes on SizeMode and BorderStyle so the designer treats these as the defaults.
        /// </summary>
        public ImageBox()
        {
            base.SizeMode = PictureBoxSizeMode.Zoom;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        }


        /// <summary>
        /// Maps a client-area point to the image pixel under it by undoing how the current SizeMode
        /// lays out the image. Returns null when there is no image, the image or client area has
        /// zero size, or the mapped pixel lies outside the image, such as in the empty bands that
        /// Zoom or CenterImage leave around the picture.
        /// </summary>
        private Point? ControlToImage(Point controlPoint)
        {
            // Check if there is available image to calculate coords
            if (Image == null || Image.Width < 1 || Image.Height < 1 || ClientRectangle.Width < 1 || ClientRectangle.Height < 1)
                return null;

            // The mapped point is fractional and is floored below, so a value like -0.5 becomes -1
            // and fails the bounds check; truncating with an int cast would give 0 and accept a
            // point just left of the image.
            PointF imagePoint;
            switch (this.SizeMode)
            {
                // Normal draws the image unscaled at the top-left corner, so client and image
                // coordinates coincide.
                case ImageBoxSizeMode.Normal:
                    { imagePoint = controlPoint; break; }
                // Each axis is scaled on its own. Example: with a 200x100 client and a 400x300
                // image, point (50,50) maps to (100,150).
                case ImageBoxSizeMode.StretchImage:
                    {
                        imagePoint = new PointF((float)controlPoint.X * Image.Width / ClientRectangle.Width,
                                                (float)controlPoint.Y * Image.Height / ClientRectangle.Height);
                        break;
                    }
                case ImageBoxSizeMode.Zoom:
                    {
                        // Stretch image to fit in bounds
                        // Keep aspect ratio
                        // Center image in client rectangle
                        float ratio = Math.Min((float)ClientRectangle.Width / Image.Width,
                                               (float)ClientRectangle.Height / Image.Height);
                        // The smaller scale factor fits the whole image, the picture is offset by
                        // half the leftover space, and the point is divided by ratio. Example: a
                        // 200x100 client and a 400x400 image give ratio 0.25 and a 100x100 picture
                        // offset by 49.5 and -0.5, so (149,50) maps to (398,202).
                        float imageW = ratio * Image.Width;
                        float imageH = ratio * Image.Height;
                        imagePoint = new PointF((controlPoint.X - (ClientRectangle.Width - imageW - 1) / 2f) / ratio,
                            (controlPoint.Y - (ClientRectangle.Height - imageH - 1) / 2f) / ratio);
                        break;
                    }

                // The image keeps its size and is offset by half the size difference. When the
                // image is larger than the client this offset is negative, so client points map
                // into the image's interior.
                case ImageBoxSizeMode.CenterImage:
                    {
                        // Center image in client rectangle (image drawed "Normal", but on the center of client rectangle)
                        imagePoint = new PointF(controlPoint.X - (ClientRectangle.Width - Image.Width - 1) / 2f,
                            controlPoint.Y - (ClientRectangle.Height - Image.Height - 1) / 2f);
                        break;
                    }
                // Any other mode value maps every point to (0,0).
                default:
                    { imagePoint = PointF.Empty; break; }
            }

            // Round down float numbers
            controlPoint = new Point((int)Math.Floor(imagePoint.X), (int)Math.Floor(imagePoint.Y));

            // Check if point is in visible image area
            if (controlPoint.X < 0 || controlPoint.Y < 0 || controlPoint.X >= Image.Width || controlPoint.Y >= Image.Height)
                return null;

            return controlPoint;
        }

        /// <summary>
        /// The base call comes first, so MouseClick subscribers run before the point is stored.
        /// Only the left and right buttons are recorded, and a click off the image overwrites any
        /// unread point with null.
        /// </summary>
        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            if (e.Button == MouseButtons.Left)
                leftMBClickPoint = ControlToImage(e.Location);
            else if (e.Button == MouseButtons.Right)
                rightMBClickPoint = ControlToImage(e.Location);
        }

        /// <summary>
        /// Each press replaces the pending point for that button, so a press that is not read
        /// before the next one is lost.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button == MouseButtons.Left)
                leftMBDownPoint = ControlToImage(e.Location);
            else if (e.Button == MouseButtons.Right)
                rightMBDownPoint = ControlToImage(e.Location);
        }

        /// <summary>
        /// Releases follow the same pattern, with one pending point per button.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (e.Button == MouseButtons.Left)
                leftMBUpPoint = ControlToImage(e.Location);
            else if (e.Button == MouseButtons.Right)
                rightMBUpPoint = ControlToImage(e.Location);
        }

        /// <summary>
        /// Every move overwrites movePoint, so a reader sees only the most recent position, or null
        /// if the pointer last moved over a part of the control outside the image.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            movePoint = ControlToImage(e.Location);
        }


        /// <summary>
        /// The values equal the matching PictureBoxSizeMode members, so SizeMode can cast in both
        /// directions. AutoSize has no member here, so the property grid doesn't offer it.
        /// </summary>
        public enum ImageBoxSizeMode
        {
            Normal = System.Windows.Forms.PictureBoxSizeMode.Normal,
            StretchImage = System.Windows.Forms.PictureBoxSizeMode.StretchImage,
            CenterImage = System.Windows.Forms.PictureBoxSizeMode.CenterImage,
            Zoom = System.Windows.Forms.PictureBoxSizeMode.Zoom
        }

        /// <summary>
        /// Hides the base SizeMode to expose the narrower enum. The value lives only in the base
        /// property, which drives both drawing and ControlToImage.
        /// </summary>
        [Browsable(true)]
        [DefaultValue(ImageBoxSizeMode.Zoom)]
        [HMIBrowsable(true)]
        [Category("Appearance")]
        [HMITranslatedDescription("Specifies size mode of image displayed in box.")]
        public new ImageBoxSizeMode SizeMode
        {
            get { return (ImageBoxSizeMode)base.SizeMode; }
            set { base.SizeMode = (PictureBoxSizeMode)value; }
        }

        /// <summary>
        /// Re-declared only to attach the FixedSingle default and the HMI attributes; the value
        /// stays in the base control.
        /// </summary>
        [Browsable(true)]
        [DefaultValue(System.Windows.Forms.BorderStyle.FixedSingle)]
        [HMIBrowsable(true)]
        public new System.Windows.Forms.BorderStyle BorderStyle
        {
            get { return base.BorderStyle; }
            set { base.BorderStyle = value; }
        }

        /// <summary>
        /// Setting a new image changes the mapping used for later mouse events but leaves points
        /// already stored untouched.
        /// </summary>
        [Browsable(true)]
        [HMIBrowsable(true)]
        [DefaultValue(null)]
        [Category("Appearance")]
        [HMIPortProperty(HMIPortDirection.Input)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [HMITranslatedDescription("Image displayed in box.")]
        public new Image Image
        {
            get { return base.Image; }
            set { base.Image = value; }
        }


        /// <summary>
        /// One-shot read: returns the last left-click location in image pixels and clears it, so a
        /// second read before another click yields null.
        /// </summary>
        [Browsable(false)]
        [HMIBrowsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [HMIPortProperty(HMIPortDirection.Output)]
        [HMITranslatedDescription("After the user clicks point with LMB emits impulse of point location in displayed image space coordinates.")]
        public Point? LeftClick
        {
            get
            {
                if (!this.leftMBClickPoint.HasValue)
                    return null;
                Point? clickPoint = this.leftMBClickPoint;
                this.leftMBClickPoint = null;

                return clickPoint;
            }
        }

        /// <summary>
        /// Right-button counterpart of LeftClick, with the same read-and-clear behaviour.
        /// </summary>
        [Browsable(false)]
        [HMIBrowsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [HMIPortProperty(HMIPortDirection.Output)]
        [HMITranslatedDescription("After the user clicks point with RMB emits impulse of point location in displayed image space coordinates.")]
        public Point? RightClick
        {
            get
            {
                if (!this.rightMBClickPoint.HasValue)
                    return null;

                Point? clickPoint = this.rightMBClickPoint;
                this.rightMBClickPoint = null;

                return clickPoint;
            }
        }

        /// <summary>
        /// Returns the pending left-press point and clears it, so each press is reported to at most
        /// one read.
        /// </summary>
        [Browsable(false)]
        [HMIBrowsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [HMIPortProperty(HMIPortDirection.Output)]
        [HMITranslatedDescription("After LMB down event occurred, emits impulse of point location in displayed image space coordinates.")]
        public Point? LeftMouseDown
        {
            get
            {
                if (!this.leftMBDownPoint.HasValue)
                    return null;
                Point? clickPoint = this.leftMBDownPoint;
                this.leftMBDownPoint = null;

                return clickPoint;
            }
        }

        /// <summary>
        /// Right-button counterpart of LeftMouseDown.
        /// </summary>
        [Browsable(false)]
        [HMIBrowsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [HMIPortProperty(HMIPortDirection.Output)]
        [HMITranslatedDescription("After RMB down event occurred, emits impulse of point location in displayed image space coordinates.")]
        public Point? RightMouseDown
        {
            get
            {
                if (!this.rightMBDownPoint.HasValue)
                    return null;
                Point? clickPoint = this.rightMBDownPoint;
                this.rightMBDownPoint = null;

                return clickPoint;
            }
        }

        /// <summary>
        /// Returns the pending left-release point and clears it.
        /// </summary>
        [Browsable(false)]
        [HMIBrowsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [HMIPortProperty(HMIPortDirection.Output)]
        [HMITranslatedDescription("After LMB up event occurred, emits impulse of point location in displayed image space coordinates.")]
        public Point? LeftMouseUp
        {
            get
            {
                if (!this.leftMBUpPoint.HasValue)
                    return null;
                Point? clickPoint = this.leftMBUpPoint;
                this.leftMBUpPoint = null;

                return clickPoint;
            }
        }

        /// <summary>
        /// Right-button counterpart of LeftMouseUp.
        /// </summary>
        [Browsable(false)]
        [HMIBrowsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [HMIPortProperty(HMIPortDirection.Output)]
        [HMITranslatedDescription("After RMB up event occurred, emits impulse of point location in displayed image space coordinates.")]
        public Point? RightMouseUp
        {
            get
            {
                if (!this.rightMBUpPoint.HasValue)
                    return null;
                Point? clickPoint = this.rightMBUpPoint;
                this.rightMBUpPoint = null;

                return clickPoint;
            }
        }

        /// <summary>
        /// Read-and-clear like the click ports. Because every move overwrites the field, it yields
        /// only the latest position since the previous read.
        /// </summary>
        [Browsable(false)]
        [HMIBrowsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [HMIPortProperty(HMIPortDirection.Output)]
        [HMITranslatedDescription("After mouse moved, emits impulse of point location in displayed image space coordinates.")]
        public Point? MouseMove
        {
            get
            {
                if (!this.movePoint.HasValue)
                    return null;
                Point? clickPoint = this.movePoint;
                this.movePoint = null;

                return clickPoint;
            }
        }
    }
}
