namespace WelreVio.Expressions
{
    /// <summary>
    /// Result of identifier validation.
    /// </summary>
    public enum IdentifierValidationResult
    {
        /// <summary>
        /// Zero means valid; other values give the reason for rejection.
        /// </summary>
        Valid = 0,
        AlreadyInUse = 1,
        InvalidFormat = 2
    }
}
