using System;

namespace TallaRo.Controls
{
    /// <summary>
    /// A range of rows starting at Position with Size rows; End is exclusive.
    /// </summary>
    struct RowSpan
    {
        public static readonly RowSpan Empty = new RowSpan(0, 0);

        int position;
        int size;

        public int Position
        {
            get => position;
            set => position = value;
        }

        public int Size
        {
            get => size;
            set => size = value;
        }

        /// <summary>
        /// Exclusive end: position 3 with size 2 gives End 5, which covers rows 3 and 4.
        /// </summary>
        public int End => position + size;

        /// <summary>
        /// A size of zero is empty whatever the position, but == still compares position, so
        /// RowSpan(5, 0) != Empty.
        /// </summary>
        public bool IsEmpty => size == 0;

        public RowSpan(int position, int size)
        {
            this.position = position;
            this.size = size;
        }

        #region Helpers

        /// <summary>
        /// Tests whether two <see cref="RowSpan"/> structures have equal position and size.
        /// </summary>
        /// <param name="lhs">The <see cref="RowSpan"/> that is to the left of the equality operator.</param>
        /// <param name="rhs">The <see cref="RowSpan"/> that is to the right of the equality operator.</param>
        /// <returns>This operator returns <see langword="true"/> if the two <see cref="RowSpan"/> structures have
        /// equal position and size; otherwise <see langword="false"/>.</returns>
        public static bool operator ==(RowSpan lhs, RowSpan rhs)
        {
            return lhs.position == rhs.position && lhs.size == rhs.size;
        }

        /// <summary>
        /// Tests whether two <see cref="RowSpan"/> structures differ in position and size.
        /// </summary>
        /// <param name="lhs">The <see cref="RowSpan"/> that is to the left of the inequality operator.</param>
        /// <param name="rhs">The <see cref="RowSpan"/> that is to the right of the inequality operator.</param>
        /// <returns>This operator returns <see langword="true"/> if the two <see cref="RowSpan"/> structures differ
        /// in position or size; otherwise <see langword="false"/>.</returns>
        public static bool operator !=(RowSpan lhs, RowSpan rhs)
        {
            return !(lhs == rhs);
        }

        /// <summary>
        /// Returns the hash code for this instance.
        /// </summary>
        /// <returns>A 32-bit signed integer that is the hash code for this instance.</returns>
        public override int GetHashCode()
        {
            // XOR is symmetric, so (2, 3) and (3, 2) hash the same, and every span with equal
            // position and size hashes to 0.
            return position.GetHashCode() ^ size.GetHashCode();
        }

        /// <summary>
        /// Tests whether <paramref name="obj"/> is a <see cref="RowSpan"/> structure with the same position and size
        /// as this <see cref="RowSpan"/> structure.
        /// </summary>
        /// <param name="obj">The <see cref="System.Object"/> to test.</param>
        /// <returns><see langword="true"/> if <paramref name="obj"/> is a <see cref="RowSpan"/> structure and has
        /// the same position and size as this <see cref="RowSpan"/> structure; otherwise, <see langword="false"/>.
        /// </returns>
        public override bool Equals(object obj)
        {
            return (obj is RowSpan) && Equals((RowSpan)obj);
        }

        /// <summary>
        /// Tests whether <paramref name="rhs"/> is a <see cref="RowSpan"/> structure with the same position and size
        /// as this <see cref="RowSpan"/> structure.
        /// </summary>
        /// <param name="rhs">The <see cref="RowSpan"/> to test.</param>
        /// <returns><see langword="true"/> if <paramref name="rhs"/> has the same position and size as this
        /// <see cref="RowSpan"/> structure; otherwise, <see langword="false"/>.</returns>
        public bool Equals(RowSpan rhs)
        {
            return (this == rhs);
        }

        /// <summary>
        /// Converts the value of this instance to its equivalent string representation.
        /// </summary>
        /// <returns>A string that represents this <see cref="RowSpan"/>.</returns>
        public override string ToString()
        {
            // Prints the exclusive end, so (3, 2) shows as "from 3 to 5".
            return string.Format("RowSpan(from {0} to {1})", position, position + size);
        }

        #endregion
    }
}
