/*
 * Edits a float matrix held in a Garmetra.Data struct with RowCount, ColCount and Data fields.
 * SetData loads the counts and the row-major float blob into the column-major Matrix, then sets
 * the two NumericUpDown controls, whose ValueChanged handler resizes the grid. The grid pulls cell
 * text through CellValueNeeded and, once ValidationNeeded accepts an edit, writes it back through
 * SelectedCellsValueChanged. GetData rewrites the counts and blob of the struct that SetData
 * stored. All parsing and formatting share formatProvider, so text always uses one decimal
 * separator.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Globalization;
#region FP_HIDDEN
using Garmetra;
using ZENLEVIO.Forms;
using WelreVio.Data;
using WelreVio.Controls;
using ZENLEVIO.Common;
using Message = System.Windows.Forms.Message;
using MessageBox = System.Windows.Forms.MessageBox;
#endregion

namespace TallaRo.Data.Dialogs
{
    public partial class PluginDialogEditMatrix : UserControl, IDataDialog
    {
        /// <summary>
        /// Reported by DataTypes and checked by IsTypeSupported.
        /// </summary>
        private static string[] dataTypes = new string[] {
            "Matrix"
        };

        #region FP_HIDDEN
        string displayName = null;
        Garmetra.Data data = null;

        /// <summary>
        /// The getter reads the control, while the setter only ever grows the matrix. After
        /// shrinking from 5 rows to 3, the matrix keeps 5, so raising the count to 5 again shows
        /// the old values.
        /// </summary>
        private int RowCount
        {
            get { return (int)rowCountNUD.Value; }
            set
            {
                if (matrix.RowCount < value)
                {
                    matrix.RowCount = value;
                }
                garmetraGridView.RowCount = value;
            }
        }


        /// <summary>
        /// Same grow-only rule as RowCount, applied to columns.
        /// </summary>
        private int ColCount
        {
            get { return (int)colCountNUD.Value; }
            set
            {
                if (matrix.ColumnCount < value)
                {
                    matrix.ColumnCount = value;
                }
                garmetraGridView.ColumnCount = value;
            }
        }

        /// <summary>
        /// Column-major storage: the outer list holds columns, each inner list holds rowCount
        /// floats, and the indexer takes the column first.
        /// </summary>
        private class Matrix
        {
            private List<List<float>> matrixData;
            private int rowCount;


            /// <summary>
            /// Trims columns from the end, or appends zero-filled columns sized to the current
            /// RowCount.
            /// </summary>
            internal int ColumnCount
            {
                get { return matrixData.Count; }
                set
                {
                    while (matrixData.Count > value)
                    {
                        matrixData.RemoveAt(matrixData.Count - 1);
                    }
                    while (matrixData.Count < value)
                    {
                        List<float> columnData = new List<float>();
                        for (int i = 0; i < RowCount; ++i)
                        {
                            columnData.Add(0);
                        }
                        matrixData.Add(columnData);
                    }
                }
            }

            /// <summary>
            /// With no columns, only the count is stored, and ColumnCount uses it later when it
            /// creates columns.
            /// </summary>
            internal int RowCount
            {
                get { return rowCount; }
                set
                {
                    rowCount = value;
                    foreach (List<float> column in matrixData)
                    {
                        while (column.Count > value)
                        {
                            column.RemoveAt(column.Count - 1);
                        }
                        while (column.Count < value)
                        {
                            column.Add(0);
                        }
                    }
                }
            }

            public Matrix()
            {
                matrixData = new List<List<float>>();
            }

            internal float this[int column, int row]
            {
                get { return matrixData[column][row]; }
                set { matrixData[column][row] = value; }
            }
        }
        Matrix matrix;
        /// <summary>
        /// Shared by validation, parsing, cell formatting and KeyPress.
        /// </summary>
        NumberFormatInfo formatProvider;
        #endregion

        #region FP_FREE
        public PluginDialogEditMatrix()
        {
            formatProvider = new NumberFormatInfo();
            // Only a one-character separator is kept, because KeyPress substitutes a single char.
            // Longer separators fall back to ".".
            if (Application.CurrentCulture.NumberFormat.NumberDecimalSeparator.Length == 1)
                formatProvider.NumberDecimalSeparator = Application.CurrentCulture.NumberFormat.NumberDecimalSeparator.Substring(0, 1);
            else
                formatProvider.NumberDecimalSeparator = ".";
            // The matrix exists before the designer code wires the handlers that read it.
            matrix = new Matrix();
            InitializeComponent();
            Dock = DockStyle.Fill;
        }
        #endregion

        #region FP_HIDDEN
        public static bool IsTypeSupported(string typeName)
        {
            return dataTypes.Contains(typeName);
        }


		/// <summary>
		/// A non-Garmetra.Data argument leaves data null and loads nothing.
		/// </summary>
		public unsafe void SetData(object obj, string windowName)
		{
            data = obj as Garmetra.Data;
			this.displayName = windowName;

			if (data == null)
			{
				return;
			}
            // Rows are set first, so the columns created next are already zero-filled to that
            // length.
            matrix.RowCount = data.asStruct()["RowCount"].asInt().Value;

            matrix.ColumnCount = data.asStruct()["ColCount"].asInt().Value;

            Blob blob = data.asStruct()["Data"].asBlob();
			if (blob.Size > 0)
            {
                blob.Process((ptr, size) =>
                {
                    // The reader's limit is int.MaxValue, so the available count below bounds the
                    // reads instead.
                    Garmetra.Reader reader = new Garmetra.Reader(ptr, int.MaxValue);
                    // With 2 rows by 3 columns, 6 floats are needed. A 16-byte blob gives
                    // available 4, so the last two cells of row 1 stay zero.
                    long available = (long)size / sizeof(float);
                    long index = 0;
					// The blob is row-major, matching the order GetData writes.
					for (int row = 0; row < matrix.RowCount; row++)
					{
						for (int col = 0; col < matrix.ColumnCount; col++)
						{
							if (index >= available)
							{
								return;
							}
							index++;
							matrix[col, row] = reader.ReadF32();
						}
					}
                });
			}
            // When a value changes, nud_ValueChanged sizes the grid and recomputes column widths.
            rowCountNUD.Value = matrix.RowCount;
            colCountNUD.Value = matrix.ColumnCount;
        }

		public DialogResult ShowDialog(Control owner)
		{
			// Wraps this control in a DialogPluginForm titled with the stored window name.
			return DialogPluginForm.GetDialog(this, displayName).ShowDialog(owner);
		}

		/// <summary>
		/// Counts come from the controls, not the matrix, so cells beyond them are dropped from the
		/// saved blob.
		/// </summary>
		public object GetData()
		{

            data.asStruct()["ColCount"].asInt().Value = ColCount;
            data.asStruct()["RowCount"].asInt().Value = RowCount;
			Blob blob = data.asStruct()["Data"].asBlob();
            // Capacity is preset to the exact byte count, so the buffer from GetBuffer holds just
            // the written floats.
            using (System.IO.MemoryStream ms = new System.IO.MemoryStream(RowCount * ColCount * sizeof(float)))
            {
                using (System.IO.BinaryWriter binWriter = new System.IO.BinaryWriter(ms))
				{
					for (int row = 0; row < RowCount; row++)
					{
						for (int col = 0; col < ColCount; col++)
						{
							binWriter.Write(matrix[col, row]);
						}
					}
				}
                blob.Data = ms.GetBuffer();
            }
            return data;
        }

        /// <summary>
        /// No editor state is kept.
        /// </summary>
        public IEditorState State
        {
            get { return null; }
            set { }
        }

		public string[] DataTypes
		{
			get { return dataTypes; }
		}

		public void SetResources(List<IDataResource> resources) { }

		public List<IDataResource> GetResources() { return null; }
		#endregion

		#region FP_FREE
        /// <summary>
        /// Closes any open edit box before the grid shows its new size, then refits the column
        /// widths.
        /// </summary>
        private void nud_ValueChanged(object sender, EventArgs e)
        {
            if (sender == colCountNUD)
            {
                ColCount = (int)colCountNUD.Value;
            }
            else
            {
                RowCount = (int)rowCountNUD.Value;
            }
            garmetraGridView.CloseEditBox(false);
			UpdateColumnWidths();
        }

		private void garmetraGridView_ValidationNeeded(object sender, ValidationNeededEventArgs args)
		{
			float result;
			// NumberStyles.Float accepts a sign, decimal point and exponent, but no thousands
			// separators.
			args.IsValid = float.TryParse(args.Value,NumberStyles.Float, formatProvider, out result); 
			if (!args.IsValid)
			{
				MessageBox.Show(Translator.Tr("\"{0}\" is not a valid floating point value.", args.Value), Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		}

		private void garmetraGridView_CellValueNeeded(object sender, int columnId, int rowId, out string value)
		{
            // Formatting uses the same provider as parsing, so shown text can be re-entered
            // unchanged.
            value = matrix[columnId, rowId].ToString(Formatter.FloatFormat, formatProvider);
		}


		/// <summary>
		/// Clamps the measured text width to 60–200 px: a 250 px value gives 200 and a 30 px value
		/// gives 60.
		/// </summary>
		private int GetColumnsWidth(string value)
		{
			return Math.Max(60, Math.Min(TextRenderer.MeasureText(value, garmetraGridView.Font).Width, 200));
		}

		/// <summary>
		/// One value is written to every cell of the selected rectangle, with X as the column and Y
		/// as the row.
		/// </summary>
		private void garmetraGridView_SelectedCellsValueChanged(object sender, RangeSelectionChangedEventArgs args)
		{
			for (int column = args.TopLeftCell.X; column <= args.BottomRightCell.X; column++)
			{
				for (int row = args.TopLeftCell.Y; row <= args.BottomRightCell.Y; row++)
				{	
					// Parses with formatProvider, the same format validation used.
					matrix[column,row] = float.Parse(args.Value, NumberStyles.Float, formatProvider);
				}
			}
			// Refits only when the new value's clamped width differs from the current shared
			// width.
			if(garmetraGridView.ColumnsWidth != GetColumnsWidth(args.Value))
			{
				UpdateColumnWidths();
			}
		}

		/// <summary>
		/// Every column shares one width. The text is measured only when it is longer than any seen
		/// so far, so the width follows the longest string. With no cells, the width is 0.
		/// </summary>
		private void UpdateColumnWidths()
		{
            int maxLength = 0;
            int maxWidth = 0;
            for (int column = 0; column < matrix.ColumnCount; column++)
            {
                for (int row = 0; row < matrix.RowCount; row++)
                {
                    string value;
                    garmetraGridView_CellValueNeeded(this, column, row, out value);
                    if (value.Length > maxLength)
                    {
                        maxWidth = Math.Max(GetColumnsWidth(value), maxWidth);
                        maxLength = value.Length;
                    }
                }
            }
            garmetraGridView.ColumnsWidth = maxWidth;
		}

		private void garmetraGridView_EmptyValueNeeded(object sender, out string value)
		{
            // Cleared cells show zero in the grid's float format.
            value = (0.0f).ToString(Formatter.FloatFormat,formatProvider);
		}

		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			// Return pushes the control values to the grid and focuses it, and Escape is
			// swallowed. While a count control has focus, the minus and period keys are swallowed.
			switch (keyData)
			{
				case Keys.Return:
					garmetraGridView.ColumnCount = (int)colCountNUD.Value;
					garmetraGridView.RowCount = (int)rowCountNUD.Value;
					garmetraGridView.Focus();
					return true;
				case Keys.Escape:
					return true;
				case Keys.Subtract:
				case Keys.OemPeriod:
				case Keys.OemMinus:
					if (colCountNUD.Focused || rowCountNUD.Focused)
					{
						return true;
					}
					break;
			}
			return base.ProcessCmdKey(ref msg, keyData);
		}

		private void garmetraGridView_KeyPress(object sender, KeyPressEventArgs e)
		{
			// Both ',' and '.' become the active separator. Apart from digits, e/E, signs and
			// control characters, every other key is dropped.
			if (e.KeyChar == ',' || e.KeyChar == '.')
			{
				e.KeyChar = formatProvider.NumberDecimalSeparator[0];
			}
			else if (!Char.IsDigit(e.KeyChar) && Char.ToLower(e.KeyChar) != 'e'  && e.KeyChar != '+' && e.KeyChar != '-' && !Char.IsControl(e.KeyChar))
			{
				e.Handled = true;
			}
		}
        #endregion
    }
}
