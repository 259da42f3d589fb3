namespace WelreVio.Program
{
    /// <summary>
    /// Contains information how to extract variant macro.
    /// </summary>
    public class VariantMacroExtractDescriptor
    {
        /// <summary>
        /// Plain data holder with no validation.
        /// </summary>
        public string ForkName;
        public PinDataType ForkDataType;
    }
}
