namespace TallaRo.Data.Dialogs
{
    /// <summary>
    /// Data structure for deserializing properties of a filter.
    /// </summary>
    public class SerializingPropertyDescriptor
    {
        /// <summary>
        /// Equals to PropertyDescriptor.DisplayName
        /// </summary>
        public string Name;

        /// <summary>
        /// Equals to PropertyDescriptor.DefaultValue
        /// </summary>
        public object Default;

        /// <summary>
        /// Equals to PropertyDescriptor.Description
        /// </summary>
        public string Description;

        /// <summary>
        /// Equals to PropertyDescriptor.PropertyType
        /// </summary>
        public string Type;
    }
}
