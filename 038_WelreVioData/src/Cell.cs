using System;
using System.Windows.Forms;
using System.Drawing.Text;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

namespace WelreVio.Data
{
    /// <summary>
    /// Stores information about current cell
    /// </summary>
    struct Cell
    {
        /// <summary>
        /// Column of the cell.
        /// </summary>
        public int Column;

        /// <summary>
        /// Row of the cell.
        /// </summary>
		public int Row;

        /// <summary>
        /// Indicates whether the cell is empty.
        /// </summary>
        public bool IsEmpty { get { return Column == -1 && Row == -1; } }

        /// <summary>
        /// Static read-only object of cell that is empty.
        /// </summary>
        public static readonly Cell Empty = new Cell(-1, -1);

        /// <summary>
        /// Initializes new cell object with the specified information.
        /// </summary>
        /// <param name="column">Column number.</param>
        /// <param name="row">Row number.</param>
        public Cell(int column, int row)
        {
            // A struct constructor must assign every field before it returns. new Cell(-1, -1)
            // gives the empty cell.
            Column = column;
            Row = row;
        }

        /// <summary>
        /// Checks whether the two cell object are equal to each other.
        /// </summary>
        /// <param name="c1">The first cell.</param>
        /// <param name="c2">The second cell.</param>
        /// <returns>True if they are equal, false otherwise.</returns>
        public static bool operator ==(Cell c1, Cell c2)
        {
            // Only Column and Row are compared, so any cell at (-1, -1) equals Cell.Empty and
            // reports IsEmpty.
            return c1.Column == c2.Column && c1.Row == c2.Row;
        }

        /// <summary>
        /// Checks whether the cell objects are not equal to each other.
        /// </summary>
        /// <param name="c1">The first cell.</param>
        /// <param name="c2">The second cell.</param>
        /// <returns>True if they are not equal, false otherwise.</returns>
        public static bool operator !=(Cell c1, Cell c2)
        {
            // This is the exact negation of ==. For example, (2, 3) != (2, 4) is true because the
            // rows differ.
            return c1.Column != c2.Column || c1.Row != c2.Row;
        }

        /// <summary>
        /// Checks whether the specified object is equal to the current one.
        /// </summary>
        /// <param name="obj">An object to be compared.</param>
        /// <returns>True if the objects are equal, false otherwise.</returns>
		public override bool Equals(object obj)
		{
			// The argument must be a boxed Cell. Null or an object of any other type is never
			// equal, even if it has matching column and row values.
			if (obj == null || !(obj is Cell))
			{
				return false;
			}

			// This defers to == so that Equals and the operators always agree.
			return (Cell)obj == this;
		}

        /// <summary>
        /// Gets the hash code value for this object.
        /// </summary>
        /// <returns>Hash code value.</returns>
		public override int GetHashCode()
		{
			return base.GetHashCode() ^ Column.GetHashCode() ^ Row.GetHashCode();
		}


        /// <summary>
        /// Gets the string representation of this object.
        /// </summary>
        /// <returns>String.</returns>
		public override string ToString()
		{
			return string.Format("Column: {0}, Row: {1}", Column, Row);
		}
    }

}
