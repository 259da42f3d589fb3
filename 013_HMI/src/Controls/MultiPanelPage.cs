using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;

namespace HMI.Controls
{
    /// <summary>
    /// Represents single page of MultiPanelControl.
    /// </summary>
    [ToolboxBitmap(typeof(MultiPanelControl), "MultiPanelPage.png")]
    [Designer("HMI.Design.Designers.MultiPanelPageDesigner, HMI.Design, Culture=neutral, PublicKeyToken=19e70c3b485211e1")]
    [Docking(DockingBehavior.Never), DesignTimeVisible(false), ToolboxItem(false)]
    [HMITranslatedDescription("Represents a single page in MultiPanelControl.")]
    public class MultiPanelPage : Panel
    {
        /// <summary>
        /// Is raised when a page has become a currently visible one.
        /// </summary>
        [Browsable(true), HMIBrowsable(true), Category("Action")]
        public event EventHandler PageShown;

        /// <summary>
        /// Ignores any size and positioning changes of the page not made by the hosting MultiPanelControl.
        /// </summary>
        protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
        {
            // Inside a MultiPanelControl, bounds change only while the container is sizing pages.
            // Designer drags, Location and Size setters, and scaling are all dropped. Outside such
            // a container, bounds behave normally.
            MultiPanelControl mpc = Parent as MultiPanelControl;
            if (mpc != null && !mpc.IsSizingPanels)
                return;

            base.SetBoundsCore(x, y, width, height, specified);
        }

        /// <summary>
        /// Invokes PageShown event handler.
        /// </summary>
        internal void OnPageShown()
        {
            // Raised by the container after ActivePageChanged, only when this page becomes active.
            if (PageShown != null)
                PageShown(this, EventArgs.Empty);
        }

		#region Hidden properties

		/// <summary>
		/// Makes anchor unsettable in designer.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override AnchorStyles Anchor
		{
			get { return base.Anchor; }
			// The assigned value is discarded; page layout stays under container control.
			set { }
		}

        /// <summary>
        /// Makes auto size unsettable in designer.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override bool AutoSize
        {
            get { return base.AutoSize; }
            // The assigned value is discarded.
            set { }
		}

        /// <summary>
        /// Makes auto size mode unsettable in designer.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override AutoSizeMode AutoSizeMode
        {
            get { return base.AutoSizeMode; }
            set { base.AutoSizeMode = value; }
        }

        /// <summary>
        /// Makes dock unsettable in designer.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override DockStyle Dock
        {
            get { return base.Dock; }
            // The assigned value is discarded.
            set { }
        }

        /// <summary>
        /// Makes location unsettable in designer.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new Point Location
        {
            get { return base.Location; }
            // Passes through, but inside a container it still reaches SetBoundsCore and is ignored
            // unless the container is sizing.
            set { base.Location = value; }
        }

        /// <summary>
        /// Makes margin unsettable in designer.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new Padding Margin
        {
            get { return base.Margin; }
            set { base.Margin = value; }
        }

        /// <summary>
        /// Makes maximum size unsettable in designer.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Size MaximumSize
        {
            get { return base.MaximumSize; }
            // The assigned value is discarded.
            set { }
        }

        /// <summary>
        /// Makes minimum size unsettable in designer.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Size MinimumSize
        {
            get { return base.MinimumSize; }
            set { base.MinimumSize = value; }
        }

        /// <summary>
        /// Makes size unsettable in designer.
        /// </summary>
        [Browsable(false)]
        public new Size Size
        {
            get { return base.Size; }
            // Passes through, but it is ignored inside a container for the same reason as
            // Location.
            set { base.Size = value; }
        }

        /// <summary>
        /// Makes tab index unsettable in designer.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new int TabIndex
        {
            get { return base.TabIndex; }
            // The assigned value is discarded, so pages keep their default TabIndex.
            set {  }
		}

        /// <summary>
        /// Makes tab stop unsettable in designer.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new bool TabStop
        {
            get { return base.TabStop;  }
            set { base.TabStop = value; }
        }

        /// <summary>
        /// Makes text unsettable in designer.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override string Text
        {
            get { return base.Text; }
            set { base.Text = value; }
        }

        /// <summary>
        /// Makes visibility property unsettable in designer.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new bool Visible
        {
            get { return base.Visible; }
            // Hidden from the designer only. The container switches pages by setting this.
            set { base.Visible = value; }
        }

        #endregion
    }
}
