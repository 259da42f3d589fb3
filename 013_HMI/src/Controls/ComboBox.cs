/*
 * Wraps the standard WinForms combo box so that the current choice is held in two private fields,
 * an item index and its text, which are exposed as the nullable Selection, the hiding Text and a
 * List of item strings. Programmatic setters update the base control while a suppress flag makes
 * the base change callbacks ignore the echo; user actions reach those fields through
 * OnSelectionChangeCommitted and OnTextChanged. Between BeginInit and EndInit, assignments are
 * only stored, and EndInit resolves them against the loaded items. Each resolved change raises
 * SelectionChanged and then TextChanged, which also drive the boolean and value adapter
 * interfaces.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace HMI.Controls
{
    // added "Text" attribute on the combo to know the value of the combo item.
    /// <summary>
    /// Adds <see cref="List"/>, <see cref="Selection"/>, and <see cref="Text"/> properties -
    /// where <see cref="Text"/> is the currently selected item in the list in Control which is
    /// editable in design time.
    /// </summary>
    /// <remarks>
    /// <see cref="DropDownStyle"/> is defaulted to List (not editable) at runtime and is browsable.
    /// </remarks>
    [ToolboxBitmap(typeof(System.Windows.Forms.ComboBox))]
    public class ComboBox : System.Windows.Forms.ComboBox, ISupportInitialize, IBooleanSourceControl, IValueSourceControl
    {
        /// <summary>
        /// True between BeginInit and EndInit; setters then only store values, because the items
        /// may not be loaded yet.
        /// </summary>
        private bool initializing;
        /// <summary>
        /// Set while this class changes the base control itself, so OnTextChanged and
        /// OnSelectionChangeCommitted do not treat that change as user input.
        /// </summary>
        private bool supressChangeEvent;

        /// <summary>
        /// Index of the chosen item, or -1 when nothing in the list is chosen; Selection maps -1 to
        /// null.
        /// </summary>
        private int selectionValue = -1;
        /// <summary>
        /// Text of the chosen item, or free text not in the list in the editable styles, or null.
        /// </summary>
        private string selectionText;

        [Category("Property Changed")]
        [Browsable(true)]
        [HMIBrowsable(true)]
        public event EventHandler SelectionChanged;

        /// <summary>
        /// Hides the base TextChanged event; it is raised only through InternalOnTextChanged, after
        /// every SelectionChanged and on free-text edits.
        /// </summary>
        [Category("Property Changed")]
        [Browsable(true)]
        public event EventHandler TextChanged;

        /// <summary>
        /// Default constructor, set the styles before loading the form.
        /// </summary>
        public ComboBox()
        {
            // Routed through the property below, so the default is a non-editable list.
            DropDownStyle = ComboBoxStyle.DropDownList;
        }

        /// <inheritdoc cref="System.Windows.Forms.ComboBox.DropDownStyle" />
        [Browsable(true)]
        [HMIBrowsable(true)]
        [DefaultValue(ComboBoxStyle.DropDownList)]
        public new ComboBoxStyle DropDownStyle
        {
            get { return base.DropDownStyle; }
            set
            {
                base.DropDownStyle = value;
                // Free text (index -1, text set) cannot exist in a non-editable list, so it is
                // dropped and listeners are told.
                if (DropDownStyle == ComboBoxStyle.DropDownList && selectionValue == -1 && selectionText != null)
                {
                    selectionText = null;
                    InternalOnTextChanged();
                }
            }
        }

        /// <inheritdoc cref="System.Windows.Forms.ComboBox.Enabled" />
        [HMIBrowsable(true)]
        [HMIPortProperty(HMIPortDirection.ReadWrite)]
        public new bool Enabled
        {
            get { return base.Enabled; }
            set { base.Enabled = value; }
        }

        /// <summary>
        /// A text list which would appear in the drop-down list under <see cref="System.Windows.Forms.ComboBox"/>.
        /// </summary>
        [Browsable(true)]
        [HMIBrowsable(true)]
        [Category("Data")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [HMITranslatedDescription("List of items to display in combo box.")]
        [HMIPortProperty(HMIPortDirection.Out)]
        public List<string> List
        {
            set
            {
                // Replacing items can move the base selection; the flag keeps those callbacks from
                // reporting before the checks below run.
                supressChangeEvent = true;
                bool changed = false;
                try
                {
                    // Items are updated in place to avoid a full refill. Example: with items A, B,
                    // C and value A, X, only index 1 is overwritten, then C is removed below.
                    // BeginUpdate is called once, on the first difference.
                    for (int i = Math.Min(value.Count, Items.Count), j = 0; j < i; j++)
                    {
                        if (!Equals(value[j], Items[j]))
                        {
                            if (changed == false)
                            {
                                BeginUpdate();
                                changed = true;
                            }
                            Items[j] = value[j];
                        }
                    }
                    if (value.Count > Items.Count)
                    {
                        if (changed == false)
                        {
                            BeginUpdate();
                            changed = true;
                        }
                        for (int i = Items.Count; i < value.Count; i++)
                            Items.Add(value[i]);
                    }
                    else if (value.Count < Items.Count)
                    {
                        if (changed == false)
                        {
                            BeginUpdate();
                            changed = true;
                        }
                        // Removes from the end so lower indexes stay valid while shrinking.
                        for (int i = Items.Count - 1; i >= value.Count; --i)
                            Items.RemoveAt(i);
                    }
                }
                finally
                {
                    // EndUpdate is paired only with a BeginUpdate that was actually made, even if
                    // an item assignment throws.
                    if (changed)
                        EndUpdate();
                    supressChangeEvent = false;
                }
                // Runs only when items changed and not during initialization, where EndInit
                // resolves the selection instead.
                if (changed && !initializing)
                {
                    // If the stored index is now past the end or no longer matches the base
                    // control, the base control's index is adopted and reported as a selection
                    // change.
                    if (selectionValue >= 0)
                    {
                        // sanity check
                        if (selectionValue >= Items.Count || selectionValue != SelectedIndex)
                        {
                            selectionValue = SelectedIndex;
                            selectionText = selectionValue < 0 ? null : Items[selectionValue] as string;
                            OnSelectionChanged();
                            return;
                        }
                    }
                    // Same index but its item text changed, as in the A, X example with index 1
                    // chosen: the text is refreshed and only TextChanged is raised.
                    if (selectionValue > -1 && selectionText != base.Text)
                    {
                        selectionText = Items[selectionValue] as string;
                        InternalOnTextChanged();
                    }
                }
            }
            get
            {
                List<string> result = new List<string>(Items.Count);
                for (int i = 0; i < Items.Count; i++)
                {
                    // Non-string items are reported as empty strings, so the list always has one
                    // entry per item.
                    result.Add(Items[i] as string ?? string.Empty);
                }
                return result;
            }
        }

        /// <inheritdoc cref="System.Windows.Forms.ComboBox.SelectedIndex" />
        [HMIBrowsable(true)]
        [Category("Data")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [HMITranslatedDescription("Zero based index of item selected in view.")]
        [HMIPortProperty(HMIPortDirection.In | HMIPortDirection.Out)]
        [GarmetraType("Integer", IsNillable = true, Min = 0d)]
        [DefaultValue(null)]
        public int? Selection
        {
            set
            {
                // Null means no choice and is stored as -1; an unchanged value raises nothing.
                int newSelectionValue = value ?? -1;
                if (selectionValue == newSelectionValue)
                    return;
                selectionValue = newSelectionValue;
                // The text is cleared so that EndInit resolves from this index, not from an
                // earlier Text.
                if (initializing)
                {
                    selectionText = null;
                    return;
                }
                // Out-of-range indexes become -1. For example, 5 with three items clears the
                // choice, and SelectionChanged is still raised.
                if (selectionValue < 0 || selectionValue >= Items.Count)
                    selectionValue = -1;

                if (selectionValue != SelectedIndex)
                {
                    supressChangeEvent = true;
                    try
                    {
                        SelectedIndex = selectionValue;
                        selectionText = selectionValue < 0 ? null : Items[selectionValue] as string;
                    }
                    finally
                    {
                        supressChangeEvent = false;
                    }
                }
                OnSelectionChanged();
            }
            // Returns null for -1, never a negative number.
            get { return selectionValue > -1 ? selectionValue : null; }
        }

        /// <inheritdoc cref="System.Windows.Forms.ComboBox.Text" />
        [HMIBrowsable(true)]
        [Category("Data")]
        [HMIPortProperty(HMIPortDirection.In | HMIPortDirection.Out)]
        [GarmetraType("String", IsNillable = true)]
        [HMIStatePort]
        public string Text
        {
            get { return selectionText; }
            set
            {
                // Plain reference or ordinal string equality; the same text set twice raises
                // nothing.
                if (selectionText == value)
                    return;
                // The index is cleared so that EndInit looks this text up once the items are
                // known.
                if (initializing)
                {
                    selectionText = value;
                    selectionValue = -1;
                    return;
                }
                // Exact, case-sensitive match against string items; -1 for null or no match.
                int newSelectionValue = FindListItem(value);

                supressChangeEvent = true;
                try
                {
                    // Unknown text in an editable style is kept as free text with nothing chosen
                    // in the list.
                    if (newSelectionValue < 0 && DropDownStyle != ComboBoxStyle.DropDownList)
                    {
                        SelectedIndex = selectionValue = -1;
                        selectionText = value;
                        base.Text = selectionText ?? string.Empty;
                    }
                    else if (newSelectionValue != SelectedIndex)
                    {
                        // A matching item is chosen; in the non-editable style, unknown text gives
                        // -1, so the choice and text are cleared.
                        SelectedIndex = selectionValue = newSelectionValue;
                        selectionText = selectionValue < 0 ? null : Items[selectionValue] as string;
                    }
                }
                finally
                {
                    supressChangeEvent = false;
                }
                // Raised whichever branch ran, including when neither changed the base control.
                OnSelectionChanged();
            }
        }

        ///<summary>
        ///Disables serialization and resets the Text and Selection values.
        ///</summary>
        public override void ResetText()
        {
            // Clearing the base text and index would otherwise call back into OnTextChanged; here
            // the single notification comes from OnSelectionChanged.
            supressChangeEvent = true;
            try
            {
                base.ResetText();
                base.Text = string.Empty;
                SelectedIndex = selectionValue = -1;
                selectionText = null;
                OnSelectionChanged();
            }
            finally
            {
                supressChangeEvent = false;
            }
        }

        /// <summary>
        /// This is ued to decide if the <see cref="Text"/> value should be serialized.
        /// </summary>
        /// <returns></returns>
        private bool ShouldSerializeText()
        {
            // Designer serialization hook: Text is written only for free text in an editable
            // style, since a chosen item is already serialized through Selection.
            return DropDownStyle != ComboBoxStyle.DropDownList && selectionValue == -1 && selectionText != null;
        }

        /// <inheritdoc cref="System.Windows.Forms.ComboBox.OnSelectionChangeCommitted(EventArgs)" />
        protected override void OnSelectionChangeCommitted(EventArgs e)
        {
            base.OnSelectionChangeCommitted(e);

            // Reached when the user picks an item; programmatic changes are filtered out by the
            // flag and by the index comparison.
            if (!supressChangeEvent && !initializing && selectionValue != SelectedIndex)
            {
                selectionValue = SelectedIndex;
                selectionText = selectionValue < 0 ? null : Items[selectionValue] as string;
                OnSelectionChanged();
            }
        }

        /// <inheritdoc cref="System.Windows.Forms.ComboBox.OnTextChanged(EventArgs)" />
        protected override void OnTextChanged(EventArgs e)
        {
            // Handles typing in the editable styles and base text changes not caused by this
            // class.
            if (!supressChangeEvent && !initializing)
            {
                // A changed index counts as a selection change; otherwise, in an editable style, a
                // differing text is a free-text edit that raises only TextChanged.
                if (selectionValue != SelectedIndex)
                {
                    selectionValue = SelectedIndex;
                    selectionText = base.Text;
                    OnSelectionChanged();
                }
                else if (DropDownStyle != ComboBoxStyle.DropDownList && selectionText != base.Text)
                {
                    selectionText = base.Text;
                    InternalOnTextChanged();
                }
            }
        }

        #region ISupportInitialize Members

        /// <inheritdoc cref="ISupportInitialize.BeginInit" />
        public void BeginInit()
        {
            initializing = true;
        }

        /// <inheritdoc cref="ISupportInitialize.EndInit" />
        public void EndInit()
        {
            // Stored index out of range for the loaded items is discarded before anything else is
            // resolved.
            if (selectionValue < 0 || selectionValue >= Items.Count)
                selectionValue = -1;

            if (selectionValue >= 0)
            {
                // A valid index takes priority; its item text replaces any stored text.
                SelectedIndex = selectionValue;
                selectionText = Items[selectionValue] as string;
            }
            else if (selectionText != null)
            {
                // Stored text without an index is looked up in the items; the base control is set
                // to the result even when it is -1.
                SelectedIndex = selectionValue = FindListItem(selectionText);
                if (selectionValue < 0)
                {
                    // Unmatched text survives only in an editable style, where it is shown as
                    // typed text.
                    if (DropDownStyle != ComboBoxStyle.DropDownList)
                    {
                        base.Text = selectionText;
                    }
                    else
                    {
                        selectionText = null;
                    }
                }
            }
            else // no values provided - set defaults
            {
                selectionValue = -1;
                selectionText = null;
                SelectedIndex = -1;
            }

            // Cleared last so that the assignments above are not treated as user changes; no
            // events are raised during this resolution.
            initializing = false;
        }

        #endregion

        private int FindListItem(string text)
        {
            if (text == null)
                return -1;
            for (int i = 0; i < Items.Count; i++)
            {
                // Calls string.Equals on an object, so only string items with the same characters
                // match; the first match wins.
                if (text.Equals(Items[i]))
                    return i;
            }
            return -1;
        }

        #region Internal event invocation

        /// <summary>
        /// Every selection change is also reported as a text change, in this order.
        /// </summary>
        private void OnSelectionChanged()
        {
            if (SelectionChanged != null)
                SelectionChanged(this, EventArgs.Empty);

            // managen OnTextChange Event seperated to adapt soa-screen handling
            InternalOnTextChanged();
        }


        private void InternalOnTextChanged()
        {
            if (TextChanged != null)
                TextChanged(this, EventArgs.Empty);
        }
        #endregion

        // Adapters: for IBooleanSourceControl and IValueSourceControl
        #region Internal adapters
        event EventHandler IBooleanSourceControl.ValueChanged
        {
            // Boolean adapter: it changes with the selection and is true whenever an item from the
            // list is chosen.
            add { SelectionChanged += value; }
            remove { SelectionChanged -= value; }
        }

        bool IBooleanSourceControl.GetValue()
        {
            return selectionValue >= 0;
        }

        event EventHandler IValueSourceControl.ValueChanged
        {
            // Value adapter: it follows TextChanged, so it also fires on free-text edits, and
            // reports null text as an empty string.
            add { TextChanged += value; }
            remove { TextChanged -= value; }
        }

        string IValueSourceControl.GetValue()
        {
            return selectionText ?? string.Empty;
        }
        #endregion
    }
}
