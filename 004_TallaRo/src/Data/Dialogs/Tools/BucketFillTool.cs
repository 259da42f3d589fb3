/*
 * Adds a tolerance-driven fill to RegionBucketFillTool. On a left-button release over a valid
 * image, it copies the image and passes the clicked pixel and Threshold to
 * AVL.BucketFill_Internal. The region that call fills is added to the current layer for the
 * primary color and subtracted otherwise. The view is then redrawn, an undo step is pushed and the
 * change is committed. Without a valid image, only the base OnMouseUp runs. Threshold is edited
 * through a text box and a vertical trackbar, and the Threshold setter keeps the two in step.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using BravaRex;
using BravaRexKit;
using Image = BravaRex.Image;
using Region = BravaRex.Region;

using TallaRo.Controls;

namespace TallaRo.Data.Dialogs.Tools
{
    public class BucketFillTool : RegionBucketFillTool
    {
		
        /// <summary>
        /// Starting tolerance, copied into the text box and the trackbar when the controls are
        /// built.
        /// </summary>
        private int threshold = 15;

        private IList<Control> controls;
        private TrackBar trackBar;
        private MyTextBox textBox;

        /// <summary>
        /// The field and trackbar change only on a real change. So when the trackbar's ValueChanged
        /// handler sets Threshold again, it finds the value equal and stops. The text box is
        /// rewritten whenever its text differs, even for an unchanged value.
        /// </summary>
        public int Threshold
        {
            get { return threshold; }
            set
            {
	            if (threshold != value)
	            {
		            threshold = value;
		            trackBar.Value = value;
	            }

	            if (textBox.Text != value.ToString())
	            {
		            textBox.Text = value.ToString();
	            }
            }
        }

        public override IList<Control> Controls
        {
            get { return controls; }
        }


        public BucketFillTool(ViewPanel viewPanel) : base(viewPanel)
        {
            InitializeTools();
        }

		
        public override bool OnMouseUp(MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
                return false;

            // A null image counts as invalid, just like one whose Valid is false.
            if (!(viewPanel.Image?.Valid ?? false))
                return base.OnMouseUp(e);

            // GetNativePoint gives image coordinates, and the int casts truncate them to a pixel,
            // e.g. (12.7, 3.2) seeds pixel (12, 3).
            var p = viewPanel.GetNativePoint(e.Location);

            // The image copy and the output region are both disposed once the layer has been
            // updated.
            using (var img = new Image(viewPanel.Image))
            using (var region = new Region())
            {
                var seed = new Location((int)p.X, (int)p.Y);
                AVL.BucketFill_Internal(img, seed, Threshold, region);

                if (IsPrimaryColor)
                    viewPanel.CurrentLayer.Union(region);
                else
                    viewPanel.CurrentLayer.Difference(region);
            }

            viewPanel.Invalidate();
            viewPanel.PushUndoableChange();
            viewPanel.OnChangesCommitted(CommitSource.Tool);
            OnDataChanged();

            return base.OnMouseUp(e);
        }

        private void InitializeTools()
        {
            controls = new List<Control>();
            var panel = new Panel();

            textBox = new MyTextBox();
            textBox.Text = threshold.ToString();
            textBox.Dock = DockStyle.Top;
            textBox.Name = "TextBox";
            textBox.TextAlign = HorizontalAlignment.Center;
            // Accepted and losing focus both parse the text, while Canceled restores the last
            // threshold and hands focus back to the view.
            textBox.Accepted += (sender, args) => ThresholdValueChanged();
            textBox.Canceled += delegate { textBox.Text = threshold.ToString(); viewPanel.Focus(); };
            textBox.Leave += (o, eventArgs) => ThresholdValueChanged();
            textBox.AcceptsReturn = true;
            textBox.MaxLength = 3;
            panel.Controls.Add(textBox);

            trackBar = new TrackBar();
            trackBar.Minimum = 0;
            trackBar.Maximum = 120;
            trackBar.Value = threshold;
            trackBar.Orientation = Orientation.Vertical;
            trackBar.LargeChange = 3;
            // Dragging the trackbar goes through the Threshold setter, which also rewrites the
            // text box.
            trackBar.ValueChanged += (o, eventArgs) => Threshold = trackBar.Value;
            trackBar.Height = 100;
            trackBar.Dock = DockStyle.Top;
            trackBar.Name = "BrushSizeTrackBar";
            panel.Controls.Add(trackBar);

            var label = new Label();
            label.Text = Translator.Tr("Toler.");
            label.AutoSize = false;
            label.Height = 23;
            label.Dock = DockStyle.Top;
            label.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // The panel height is the sum of its three top-docked children, so none of them is
            // clipped.
            panel.Height = label.Height + trackBar.Height + textBox.Height;
            panel.Controls.Add(label);

            controls.Add(panel);
        }

        /// <summary>
        /// Parses the text and clamps it to 1..255, e.g. typing 0 gives Threshold 1. Text that
        /// doesn't parse, such as an empty box, is replaced by the current Threshold. An unchanged
        /// value returns early, without refocusing the view.
        /// </summary>
        private void ThresholdValueChanged()
        {
            int value;
            if (int.TryParse(textBox.Text, out value))
            {
                if (threshold == value)
                    return;
                Threshold = Math.Min(255, Math.Max(1, value));
            }
            textBox.Text = Threshold.ToString();
            viewPanel.Focus();
        }

        public override string Description
        {
            get
            {
                return Translator.Tr("Selects region pixels based on color.");
            }
        }

        protected override void Dispose(bool disposing)
        {
        }
    }
}
