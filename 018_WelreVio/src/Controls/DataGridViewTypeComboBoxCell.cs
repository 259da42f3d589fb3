/*
 * String-valued grid cell, built on the error-image cell, that is edited through a type combo box.
 * When editing starts, it seeds the combo box text from the cell value, or an empty string for a
 * new row. It then fills the combo box lists from the possible port type names and the owning
 * column's accepted user type names. Clone also copies the ProgramModel reference.
 */
using WelreVio.Program;
using System.Collections.Generic;
using System.Windows.Forms;

namespace WelreVio.Controls
{
    public class DataGridViewTypeComboBoxCell : DataGridViewCustomErrorImageTextBoxCell
    {
        public ProgramModel ProgramModel { get; set; }

        public DataGridViewTypeComboBoxCell()
        { }

        public DataGridViewTypeComboBoxCell(ProgramModel programModel)
        {
            ProgramModel = programModel;
        }

        public override object Clone()
        {
            DataGridViewTypeComboBoxCell cloned = (DataGridViewTypeComboBoxCell)base.Clone();
            cloned.ProgramModel = this.ProgramModel;
            return cloned;
        }

        public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
        {
            base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);

            // The grid created this control from EditType, so the cast matches. The later cast
            // requires the owning column to be a DataGridViewTypeComboBoxColumn.
            DataGridViewTypeComboBoxEditingControl typeComboBox = (DataGridViewTypeComboBoxEditingControl)this.DataGridView.EditingControl;

            // A null value falls back to DefaultNewRowValue, so the text starts as an empty
            // string.
            typeComboBox.Text = (string)(this.Value ?? this.DefaultNewRowValue);
            typeComboBox.PopulateTypes(
                new List<string>(),
                PinDataTypesHelper.GetPossiblePortTypeNames(),
                ((DataGridViewTypeComboBoxColumn)this.OwningColumn).AcceptedFieldUserTypeNames);
        }

        public override System.Type EditType
        {
            get { return typeof(DataGridViewTypeComboBoxEditingControl); }
        }

        public override System.Type ValueType
        {
            get { return typeof(string); }
        }

        public override object DefaultNewRowValue
        {
            get
            {
                return string.Empty;
            }
        }
    }
}
