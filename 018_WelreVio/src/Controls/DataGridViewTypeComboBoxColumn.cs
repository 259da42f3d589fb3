/*
 * Column for type combo box cells. It holds the accepted user type names that its cells read when
 * editing starts. It forwards ProgramModel the same way the base column forwards the error image:
 * to this column's cell in every current row, then to the template.
 */
using WelreVio.Program;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace WelreVio.Controls
{
    public class DataGridViewTypeComboBoxColumn : DataGridViewCustomErrorImageTextBoxColumn
    {
        public List<string> AcceptedFieldUserTypeNames { get; set; }

        public ProgramModel ProgramModel
        {
            get
            {
                return ((DataGridViewTypeComboBoxCell)CellTemplate).ProgramModel;
            }
            set
            {
                if (this.DataGridView != null)
                {
                    foreach (DataGridViewRow r in this.DataGridView.Rows)
                    {
                        ((DataGridViewTypeComboBoxCell)r.Cells[this.Index]).ProgramModel = value;
                    }
                }
                ((DataGridViewTypeComboBoxCell)this.CellTemplate).ProgramModel = value;
            }
        }

        public DataGridViewTypeComboBoxColumn()
            : base(new DataGridViewTypeComboBoxCell())
        {
        }

        public DataGridViewTypeComboBoxColumn(ProgramModel programModel)
            : base(new DataGridViewTypeComboBoxCell(programModel))
        {
        }

        public override DataGridViewCell CellTemplate
        {
            get
            {
                return base.CellTemplate;
            }
            set
            {
                // The test passes a template whose type is DataGridViewTypeComboBoxCell or one of
                // its base types, so a DataGridViewTextBoxCell passes while an unrelated cell type
                // such as a check box cell throws. Null is let through to the base.
                if (value != null &&
                    !value.GetType().IsAssignableFrom(typeof(DataGridViewTypeComboBoxCell)))
                {
                    throw new InvalidCastException("Type is not compatible with DataGridViewTypeComboBoxCell");
                }
                base.CellTemplate = value;
            }
        }
    }
}
