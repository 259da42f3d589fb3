/*
 * Adapts the type combo box to the grid's editing control contract. The grid assigns it the grid
 * reference and the row index. Each text change marks the value changed and tells the grid the
 * cell is dirty, and accepting a type ends the edit. The formatted value handed back is the text
 * with its casing corrected when TryApplyCasing recognizes it, otherwise the raw text.
 */
using WelreVio.Program;
using System;
using System.Windows.Forms;

namespace WelreVio.Controls
{
    internal class DataGridViewTypeComboBoxEditingControl : TypeComboBox, IDataGridViewEditingControl
    {
        private DataGridView dataGridView;
        private bool valueChanged = false;
        private int rowIndex;

        public DataGridViewTypeComboBoxEditingControl()
        {
            // Accepting a type commits straight away through the grid, so no extra key press is
            // needed to leave the cell.
            this.TypeAccepted += new EventHandler(TypeComboBox_TypeAccepted);
        }

        void TypeComboBox_TypeAccepted(object sender, EventArgs e)
        {
            dataGridView.EndEdit();
        }

        #region IDataGridViewEditingControl Members

        public object EditingControlFormattedValue
        {
            get
            {
                string typeName;

                // When TryApplyCasing recognizes the text, the corrected spelling is returned.
                // Otherwise the raw text is returned unchanged, so unknown names still reach the
                // cell.
                if(TryApplyCasing(Text, out typeName))
                {
                    return typeName;
                }

                return Text;
            }
            set
            {
                Text = value as string ?? string.Empty;
            }
        }

        public object GetEditingControlFormattedValue(DataGridViewDataErrorContexts context)
        {
            return EditingControlFormattedValue;
        }

        public void ApplyCellStyleToEditingControl(DataGridViewCellStyle dataGridViewCellStyle)
        {
            this.Font = dataGridViewCellStyle.Font;
            this.ForeColor = dataGridViewCellStyle.ForeColor;
            this.BackColor = dataGridViewCellStyle.BackColor;
        }

        public int EditingControlRowIndex
        {
            get
            {
                return rowIndex;
            }
            set
            {
                rowIndex = value;
            }
        }

        public bool EditingControlWantsInputKey(Keys key, bool dataGridViewWantsInputKey)
        {
            // Let the TypeComboBox handle the keys listed.
            Keys keyPressed = key & Keys.KeyCode;
            // Only Return is given up, and only when the grid wants it. For example, Return with
            // dataGridViewWantsInputKey true gives false, so the grid handles it, while arrows and
            // all other keys stay with the combo box.
            return
                (keyPressed != Keys.Return || dataGridViewWantsInputKey == false)
                ;
        }

        /// <summary>
        /// The caret goes to the end first. A selectAll request then overrides it with a full
        /// selection.
        /// </summary>
        public void PrepareEditingControlForEdit(bool selectAll)
        {
            // Set the caret to the end.
            CurrentPosition = TextLength;

            // Select all the text if specified.
            if (selectAll)
            {
                this.SelectAll();
            }
        }

        /// <summary>
        /// False tells the grid not to move the control when the value changes.
        /// </summary>
        public bool RepositionEditingControlOnValueChange
        {
            get
            {
                return false;
            }
        }

        public DataGridView EditingControlDataGridView
        {
            get
            {
                return dataGridView;
            }
            set
            {
                dataGridView = value;
            }
        }

        public bool EditingControlValueChanged
        {
            get
            {
                return valueChanged;
            }
            set
            {
                valueChanged = value;
            }
        }

        public Cursor EditingPanelCursor
        {
            get
            {
                return base.Cursor;
            }
        }

        #endregion

        protected override void OnTextChanged(EventArgs e)
        {
            // Notify the DataGridView that the contents of the cell
            // have changed.
            valueChanged = true;
            // Relies on EditingControlDataGridView already being set when the text changes.
            this.EditingControlDataGridView.NotifyCurrentCellDirty(true);
            base.OnTextChanged(e);
        }
    }
}
