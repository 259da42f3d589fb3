/*
 * Base for detail strips that show a text value with copy and remove buttons at the right edge.
 * Derived classes yield their own elements ahead of the label and buttons. OnLayout lays those out
 * left to right, pins the remove button to the right, puts the copy button to its left, and
 * stretches the label across the gap. Clicking copy runs Copy, which lets OnCopied and the Copied
 * handlers fill a fresh data object before it goes to the clipboard. Clicking remove hides the
 * control, and a tooltip is created on first hover and disposed with the control.
 */
using ZENLEVIO.Common;

using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace WelreVio.Data
{
    internal abstract class ValueDetails : ViewDetails
    {
        #region Events

        public event EventHandler<ToolCopyEventArgs> Copied;

        /// <summary>
        /// Subscribers attach straight to the remove button's Clicked, after the constructor's own
        /// handler, so the control is already hidden when they run.
        /// </summary>
        public event EventHandler Removed
        {
            add { removeButton.Clicked += value; }
            remove { removeButton.Clicked -= value; }
        }

        #endregion Events

        #region Constructors

        public ValueDetails(DataViewBase parentView)
            : base(parentView)
        {
            label = new TextElement(this);
            label.Alignment = HorizontalAlignment.Center;
            // ButtonElement throws on a null mask, so both resource images must exist.
            removeButton = new ButtonElement(this, Properties.Resources.close);
            removeButton.Clicked += removeButton_Clicked;
            copyButton = new ButtonElement(this, Properties.Resources.copy);
            copyButton.Clicked += copyButton_Clicked;
            toolTip = null;
        }

        #endregion Constructors

        #region Properties

        public System.Drawing.Size LabelPreferredSize
        {
            get { return label.PreferredSize; }
            set { label.PreferredSize = value; }
        }

        public string Value
        {
            get { return label.Text; }
            set { label.Text = value; }
        }

        protected TextElement ValueLabel
        {
            get { return label; }
        }

        protected ButtonElement CopyButton
        {
            get { return copyButton; }
        }

        protected ButtonElement RemoveElement
        {
            get { return removeButton; }
        }

        /// <summary>
        /// Overriding classes yield their elements before these three; this order decides paint
        /// order and which element sees presses first.
        /// </summary>
        protected override IEnumerable<DetailsElement> Elements
        {
            get
            {
                yield return label;
                yield return copyButton;
                yield return removeButton;
            }
        }

        #endregion Properties

        #region Methods

        protected override void Dispose(bool disposing)
        {
            if (disposing && toolTip != null)
            {
                toolTip.Dispose();
                toolTip = null;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the tooltip on first use and sets the text only when it differs, since
        /// OnMouseMove calls this on every pointer move.
        /// </summary>
        protected void SetToolTip(string text)
        {
            if (toolTip == null)
            {
                toolTip = new ToolTip();
            }
            if (toolTip.GetToolTip(this) != text)
            {
                toolTip.SetToolTip(this, text);
            }
        }

        public override System.Drawing.Size GetPreferredSize()
        {
            if( IsDisposed || Disposing )
            {
                return System.Drawing.Size.Empty;
            }

            // Width sums the padding, the three elements' preferred widths, two extra right
            // paddings and 2 pixels. With padding 2, a 100×15 label and 16×16 buttons: 4 + 100 +
            // 16 + 16 + 4 + 2 = 142 wide and 16 + 4 = 20 high.
            var size = Padding.Size;

            var labelSize = label.GetPreferredSize();
            var copySize = copyButton.GetPreferredSize();
            var removeSize = removeButton.GetPreferredSize();
            size.Width += (labelSize.Width + copySize.Width + removeSize.Width + Padding.Right * 2 + 2);
            size.Height = System.Math.Max(System.Math.Max(labelSize.Height, copySize.Height), removeSize.Height) + Padding.Vertical;
            return size;
        }

        protected override void OnLayout(System.Windows.Forms.LayoutEventArgs levent)
        {
            base.OnLayout(levent);

            if( IsDisposed || Disposing )
            {
                return;
            }

            // Every element other than the label and buttons gets its preferred width at the next
            // x position and the full inner height, in Elements order.
            var xpos = Padding.Left;
            foreach (var element in Elements)
            {
                if( element != label && element != removeButton && element != copyButton )
                {
                    var size = element.GetPreferredSize();
                    element.Bounds = new System.Drawing.Rectangle(xpos, Padding.Top,
                                                                  size.Width, ClientRectangle.Height - Padding.Vertical);
                    xpos += size.Width;
                }
            }

            // The remove button sits at its scaled mask size, Padding.Right from the right edge
            // and vertically centred. The copy button is placed from its left edge, so the remove
            // button must be positioned first.
            removeButton.Bounds = new System.Drawing.Rectangle(ClientRectangle.Right-removeButton.MaskSize.Width - Padding.Right,
                                                             (ClientRectangle.Height - removeButton.MaskSize.Height) / 2,
                                                               removeButton.MaskSize.Width,
                                                               removeButton.MaskSize.Height);

            copyButton.Bounds = new System.Drawing.Rectangle(removeButton.Bounds.Left- copyButton.MaskSize.Width - Padding.Right, ClientRectangle.Top + Bounds.Height / 2 - copyButton.MaskSize.Height / 2,
                                                             copyButton.MaskSize.Width,
                                                             copyButton.MaskSize.Height);

            // The label takes what remains between the extra elements and the copy button, with a
            // 1-pixel margin on each side. For example, width 200, padding 2, 16-pixel masks and a
            // 30-pixel swatch put remove at 182 and copy at 164, leave xpos at 32, and start the
            // label at 33 with width 130.
            label.Bounds = new System.Drawing.Rectangle(xpos + 1, Padding.Top, copyButton.Bounds.Left - xpos - 2, ClientRectangle.Height - Padding.Vertical);
        }

        /// <summary>
        /// Copied handlers run first; the text format is then set from Value on the same data
        /// object.
        /// </summary>
        protected virtual void OnCopied(ToolCopyEventArgs args)
        {
            if (Copied != null)
            {
                Copied(this, args);
            }
            args.DataObject.SetData(DataFormats.Text, Value);
        }

        /// <summary>
        /// Any exception from the clipboard call is shown in a message box with its message rather
        /// than passed to the caller.
        /// </summary>
        protected void Copy()
        {
            var args = new ToolCopyEventArgs(new DataObject());
            OnCopied(args);
            try
            {
                Clipboard.SetDataObject(args.DataObject);
            }
            catch (Exception e)
            {
                ZENLEVIO.Forms.MessageBox.Show(Translator.Tr("Clipboard operation failed"), e.Message, MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
            }
        }

        private void copyButton_Clicked(object sender, EventArgs e)
        {
            Copy();
        }

        private void removeButton_Clicked(object sender, EventArgs e)
        {
            // Remove only hides the control; it is neither disposed nor taken out of its parent
            // here.
            Visible = false;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            // Tooltips change only while no button is held, and the text is cleared when the
            // pointer is over neither button.
            if (e.Button == MouseButtons.None)
            {
                if (copyButton.Bounds.Contains(e.Location))
                {
                    SetToolTip(Translator.Tr("Copy"));
                }
                else if (removeButton.Bounds.Contains(e.Location))
                {
                    SetToolTip(Translator.Tr("Close"));
                }
                else
                {
                    SetToolTip(string.Empty);
                }
            }
        }

        #endregion Methods

        #region Fields

        private TextElement label;
        private ButtonElement removeButton;
        private ButtonElement copyButton;
        /// <summary>
        /// Null until the first SetToolTip call.
        /// </summary>
        private ToolTip toolTip;

        #endregion Fields
    }
}
