/*
 * Grid column whose cell template is the custom error-image cell. CustomErrorImage is read from
 * the template. Setting it pushes the image to this column's cell in every existing row, and then
 * to the template for rows added later.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace WelreVio.Controls
{
    public class DataGridViewCustomErrorImageTextBoxColumn : DataGridViewColumn
    {
        public Image CustomErrorImage
        {
            get
            {
                return ((DataGridViewCustomErrorImageTextBoxCell)CellTemplate).CustomErrorImage;
            }
            set
            {
                // Without a grid there are no rows to update, and every cell in this column is
                // cast, so all of them must be the error-image cell type.
                if (this.DataGridView != null)
                {
                    foreach (DataGridViewRow r in this.DataGridView.Rows)
                    {
                        ((DataGridViewCustomErrorImageTextBoxCell)r.Cells[this.Index]).CustomErrorImage = value;
                    }
                }
                ((DataGridViewCustomErrorImageTextBoxCell)this.CellTemplate).CustomErrorImage = value;
            }
        }

        public DataGridViewCustomErrorImageTextBoxColumn()
            : base(new DataGridViewCustomErrorImageTextBoxCell())
        {
        }

        public DataGridViewCustomErrorImageTextBoxColumn(DataGridViewCell cellTemplate)
        : base(cellTemplate)
        {
        }
    }
}
