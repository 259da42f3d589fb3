using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace HMI.Controls
{
    /// <summary>
    /// ListBox that shows its items as a string list with a nullable, bindable selection. Any
    /// alignment other than Left switches it to owner drawing.
    /// </summary>
    [ToolboxBitmap(typeof(ListBox))]
    [HMITranslatedDescription("Displays list of string items.")]
    public class ListView : ListBox, ISupportInitialize, IBooleanSourceControl, IValueSourceControl
    {
        /// <summary>
        /// Gets or sets whether control should select newly added list item.
        /// </summary>
        [HMIBrowsable(true), Category("Behavior")]
        [HMITranslatedDescription("When set to true selects item newly added to list view.")]
        [DefaultValue(false)]
        public bool AutoSelectAdded
        {
            get { return autoSelectAdded; }
            set { autoSelectAdded = value; }
        }
        private bool autoSelectAdded = false;

        /// <summary>
        /// Gets or sets the horizontal alignment of control items.
        /// </summary>
        [HMIBrowsable(true), Category("Appearance"), HMIPortProperty(HMIPortDirection.In)]
        [HMITranslatedDescription("Defines the horizontal alignment of the list items text.")]
        [DefaultValue(HorizontalAlignment.Left)]
        public HorizontalAlignment TextAlignment
        {
            get { return textAlignment; }
            set
            {
                if (textAlignment != value)
                {
                    textAlignment = value;
                    // Left alignment keeps native drawing. Center and Right need OnDrawItem, so
                    // the draw mode follows the alignment.
                    DrawMode = textAlignment != HorizontalAlignment.Left ? DrawMode.OwnerDrawFixed : DrawMode.Normal;

                    // While initializing, the item height is computed in EndInit instead, once the
                    // font is final.
                    if (!initializing)
                        SetupItemHeight();
                }
            }
        }
        private HorizontalAlignment textAlignment;

        private const TextFormatFlags StandardFormatFlags = TextFormatFlags.ExpandTabs | TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine;

        /// <summary>
        /// Occurs when selection index changed.
        /// </summary>
        public event EventHandler SelectionChanged;

        /// <summary>
        /// Gets or sets list of items displayed in control.
        /// </summary>
        [Browsable(true), HMIBrowsable(true), Category("Data"), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [HMITranslatedDescription("List of items to display in view.")]
        [HMIPortProperty(HMIPortDirection.Out)]
        public List<string> List
        {
            get
            {
                // Returns a fresh copy, so editing it does not change the control. Non-string
                // items come back as empty strings, so the copy always has Items.Count entries.
                var list = new List<string>(Items.Count);
                foreach (var item in Items)
                    list.Add(item as string ?? string.Empty);
                return list;
            }
            set
            {
                // Update/add existing items.
                int index;
                // Only positions whose value differs are replaced, so matching items stay
                // untouched. A null list throws here.
                for (index = 0; index < Math.Min(value.Count, Items.Count); ++index)
                {
                    if (!object.Equals(value[index], Items[index]))
                        Items[index] = value[index];
                }

                // Add new items.
                if (value.Count > Items.Count)
                {
                    while (index < value.Count)
                        Items.Add(value[index++]);

                    // Runs only when the list grew, and never during initialization. It selects
                    // the last item: growing from 3 to 5 items selects index 4.
                    if (autoSelectAdded && !initializing)
                        SelectedIndex = Items.Count - 1;
                }

                // Remove redundant items.
                if (value.Count < Items.Count)
                {
                    // Removes from the end so the remaining indexes stay valid. Shrinking from 5
                    // to 2 items removes indexes 4, 3 and 2.
                    index = Items.Count - 1;
                    while (index >= value.Count)
                        Items.RemoveAt(index--);
                }
            }
        }

        /// <summary>
        /// Gets or sets item selection index.
        /// </summary>
        [HMIBrowsable(true), Category("Data"), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [HMITranslatedDescription("Zero based index of item selected in view.")]
        [HMIPortProperty(HMIPortDirection.InOut)]
        [HMIStatePort]
        [GarmetraType("Integer", IsNillable = true, Min = 0)]
        [DefaultValue(null)]
        public int? Selection
        {
            get
            {
                int value = SelectedIndex;
                // SelectedIndex is -1 when nothing is selected, which is reported as null.
                return value >= 0 ? value : null;
            }
            set
            {
                if (value == null)
                    selectionValue = -1;
                else
                    selectionValue = (int)value;

                // During initialization the value is only stored, because items may not be loaded
                // yet; EndInit applies it. Out-of-range values clear the selection instead of
                // throwing.
                if (!initializing)
                {
                    if (selectionValue < 0 || selectionValue >= Items.Count)
                        selectionValue = -1;

                    if (selectionValue != SelectedIndex)
                        SelectedIndex = selectionValue;
                }
            }
        }
        private int selectionValue = -1;

        /// <summary>
        /// Raises the <see cref="SelectedIndexChanged"/> event. It is overriden to pass notification to <see cref="SelectionChanged"/> event handler.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            // SelectionChanged is raised before the base SelectedIndexChanged handlers run.
            if (SelectionChanged != null)
                SelectionChanged(this, e);

            base.OnSelectedIndexChanged(e);
        }

        #region HMI interface

        /// <summary>
        /// Gets or sets the enabled state of the control.
        /// </summary>
        [HMIBrowsable(true), HMIPortProperty(HMIPortDirection.Out)]
        public new bool Enabled
        {
            get { return base.Enabled; }
            set { base.Enabled = value; }
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Gets or sets the height of an item in the <see cref="T:System.Windows.Forms.ListBox"/>.
        /// Height will be calculated automatically depending on text alignment and control font.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override int ItemHeight
        {
            get { return base.ItemHeight; }
            set { base.ItemHeight = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating how elements of the list are drawn.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override DrawMode DrawMode
        {
            get { return base.DrawMode; }
            set { base.DrawMode = value; }
        }

        #endregion

        #region View and model

        /// <summary>
        /// Starts view initialization.
        /// </summary>
        public void BeginInit()
        {
            initializing = true;
        }

        /// <summary>
        /// Ends view initialization.
        /// </summary>
        public void EndInit()
        {
            initializing = false;

            // Applies the selection stored during initialization. A stale or out-of-range index
            // clears the selection.
            if ((selectionValue >= 0) && (selectionValue < Items.Count))
                SelectedIndex = selectionValue;
            else
                SelectedIndex = -1;

            SetupItemHeight();
        }

        bool initializing = false;

        /// <summary>
        /// Raises the <see cref="FontChanged"/> event. Additionaly it updates item height.
        /// </summary>
        /// <param name="e"><see cref="EventArgs"/> that contains the event data.</param>
        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            SetupItemHeight();
        }

        /// <summary>
        /// Raises the <see cref="Control.SizeChanged"/> event.
        /// </summary>
        /// <param name="e"><see cref="EventArgs"/> that contains the event data.</param>
        protected override void OnSizeChanged(EventArgs e)
        {
            // Centered and right-aligned text positions depend on the width, so the whole control
            // is redrawn on resize.
            if (textAlignment != HorizontalAlignment.Left)
                Invalidate();

            base.OnSizeChanged(e);
        }

        /// <summary>
        /// Calculates the item height depending on the current font and text alignment.
        /// </summary>
        private void SetupItemHeight()
        {
            // Only owner-drawn fixed mode uses this height: one line of text in the current font.
            if (DrawMode == System.Windows.Forms.DrawMode.OwnerDrawFixed)
            {
                Size size = TextRenderer.MeasureText("A", Font);
                base.ItemHeight = size.Height;
            }
        }

        /// <summary>
        /// Draws an item.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            // Fill item background.
            e.DrawBackground();

            // Get item text flags.
            TextFormatFlags textFormatFlags;
            switch (textAlignment)
            {
                case HorizontalAlignment.Center:
                    textFormatFlags = TextFormatFlags.ExpandTabs | TextFormatFlags.HorizontalCenter | TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine;
                    break;
                case HorizontalAlignment.Right:
                    textFormatFlags = TextFormatFlags.ExpandTabs | TextFormatFlags.NoPrefix | TextFormatFlags.Right | TextFormatFlags.SingleLine;
                    break;
                default:
                    textFormatFlags = StandardFormatFlags;
                    break;
            }

            // Get index of item to draw.
            int index = e.Index;

            // Get text to display.
            string text;
            // Index can be -1 for an empty list. In the designer, an empty list shows the
            // control's Name in the first row.
            if (index >= 0 && index < Items.Count)
                text = Items[index].ToString();
            else if (DesignMode && index == 0 && Items.Count == 0)
                text = Name;
            else
                text = string.Empty;

            // Draw item.
            TextRenderer.DrawText(e.Graphics, text, this.Font, e.Bounds, e.ForeColor, e.BackColor, textFormatFlags);

            // Draw focus rectange if needed.
            e.DrawFocusRectangle();
        }

        #endregion

        #region Explicit interface implementation

        /// <summary>
        /// Both interfaces expose their change notification through SelectionChanged.
        /// </summary>
        event EventHandler IBooleanSourceControl.ValueChanged { add { SelectionChanged += value; } remove { SelectionChanged -= value; } }
        event EventHandler IValueSourceControl.ValueChanged { add { SelectionChanged += value; } remove { SelectionChanged -= value; } }

        /// <summary>
        /// The boolean value is true while any item is selected. The string value is empty for no
        /// selection or a non-string item.
        /// </summary>
        bool IBooleanSourceControl.GetValue() { return SelectedIndex >= 0; }
        string IValueSourceControl.GetValue() { return SelectedItem as string ?? string.Empty; }

        #endregion
    }
}
