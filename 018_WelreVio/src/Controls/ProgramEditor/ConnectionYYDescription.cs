using System;
using ZENLEVIO.Common;

namespace WelreVio.Controls.ProgramEditor
{
    /// <summary>
    /// Represents a connection between ports of programs (stores index of source and destination port).
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("Src = {sourceIndex}, Dst = {destinationIndex}")]
    public struct ConnectionYYDescription : IEquatable<ConnectionYYDescription>
    {
        /// <summary>
        /// Equality compares both indices by value.
        /// </summary>
        public readonly int sourceIndex, destinationIndex;

        /// <summary>
        /// Initializes a new instance of the <see cref="ConnectionYYDescription"/> struct.
        /// </summary>
        /// <param name="sourceIndex">Index of the source port (usually <see cref="PortConnector"/>'s index).</param>
        /// <param name="destinationIndex">Index of the destination port (usually <see cref="PortConnector"/>'s index).</param>
        public ConnectionYYDescription(int sourceIndex, int destinationIndex)
        {
            this.sourceIndex = sourceIndex;
            this.destinationIndex = destinationIndex;
        }

		/// <summary>
		/// Serves as a hash function for a particular type. 
		/// </summary>
		/// <returns>A hash code for the current <see cref="Object"/>.</returns>
        public override int GetHashCode()
        {
            unchecked
            {
                // XOR is symmetric, so (1,2) and (2,1) hash alike, and any pair with equal indices
                // hashes to the constant. Equals still tells such pairs apart.
                return (int) 0xFFFF2BBA ^ sourceIndex ^ destinationIndex;
            }
        }

		/// <summary>
		/// Returns a string that represents the current object. 
		/// </summary>
		/// <returns>A string that represents the current object.</returns>
        public override string ToString()
        {
            // Every instance returns the same text; the indices are shown only through
            // DebuggerDisplay.
            return "ConnectionYYDescription";
        }

		/// <summary>
		/// Determines whether the specified object is equal to the current object. 
		/// </summary>
		/// <param name="obj">The object to compare with the current object.</param>
		/// <returns>true if the specified object is equal to the current object; otherwise, false.</returns>
        public override bool Equals(object obj)
        {
	        if (obj is ConnectionYYDescription x)
                return this.Equals(x);

            return false;
        }

		#region IEquatable<ConnectionYYDescription> Members

		public bool Equals(ConnectionYYDescription other)
		{
			return sourceIndex == other.sourceIndex && destinationIndex == other.destinationIndex;
		} 
		#endregion

	}
}
