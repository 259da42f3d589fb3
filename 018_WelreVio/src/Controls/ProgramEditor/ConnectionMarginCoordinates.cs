using System;

namespace WelreVio.Controls.ProgramEditor
{
    /// <summary>
    /// Indicates connection on the margin.
    /// </summary>
    struct ConnectionMarginCoordinates
    {
        /// <summary>
        /// Gets a zero connection slot coordinate.
        /// </summary>
        public static ConnectionMarginCoordinates Short;

        /// <summary>
        /// Short uses -1 for both columns, meaning no column slot, and 0 for Bottom; the
        /// constructor bypasses the property checks, so this value cannot be produced through the
        /// setters.
        /// </summary>
        static ConnectionMarginCoordinates()
        {
            Short = new ConnectionMarginCoordinates(-1, -1, 0);
        }

        private int leftColumnId;
        /// <summary>
        /// Identifies a vertical connection slot that is placed on a border between left margin and program area.
        /// </summary>
        public int LeftColumnId
        {
            get { return leftColumnId; }
            set
            {
                // Column slots are numbered from 1; -1 is the only accepted marker for no slot,
                // and 0 or other negatives throw.
                if (value >= 1 || value == -1)
                    leftColumnId = value;
                else throw new ArgumentException("Invalid position for connection on the left margin.");
            }
        }

        private int rightColumnId;
        /// <summary>
        /// Identifies a vertical connection slot that is placed on a border between program area and right margin.
        /// </summary>
        public int RightColumnId
        {
            get { return rightColumnId; }
            set
            {
                if (value >= 1 || value == -1)
                    rightColumnId = value;
                else throw new ArgumentException("Invalid position for connection on the right margin.");
            }
        }

        private int bottom;
        /// <summary>
        /// Identifies horizontal connection slot that is placed on a bottom of every program block.
        /// Valid values are always positive integers.
        /// </summary>
        public int Bottom
        {
            get { return bottom; }
            set
            {
                // Unlike the column slots, Bottom has no "no slot" value through the setter; only
                // the constructor can store 0 or a negative.
                if (value >= 1)
                    bottom = value;
                else throw new ArgumentException("Invalid position for connection between blocks.");
            }
        }

        /// <summary>
        /// Writes the fields directly with no range checks, so any values, including ones the
        /// setters would reject, can be stored here.
        /// </summary>
        public ConnectionMarginCoordinates(int leftColumnId, int rightColumnId, int bottom)
        {
            this.leftColumnId = leftColumnId;
            this.rightColumnId = rightColumnId;
            this.bottom = bottom;
        }

        public override string ToString()
        {
            return string.Format("Left: {0}, Right: {1}, Bottom: {2}", leftColumnId, rightColumnId, bottom);
        }
    }
}
