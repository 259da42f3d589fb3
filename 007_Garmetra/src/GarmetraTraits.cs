namespace Garmetra
{
    /// Numeric limits of the basic value types.
    public static class GarmetraTraits
    {
        /// The smallest step of a Float (single precision) number near 1; values closer to zero
        /// than this are treated as zero.
        public const float SinglePrecision = 1.1920929E-07f;
    }
}
