using System.Text;

namespace TallaRo.GridSearch
{
    /// <summary>
    /// Describes one grid-search parameter for labels, column headers and tooltips: the display
    /// name, an optional short name for column headers, and the details shown in the tooltip.
    /// </summary>
    public class FieldDescription
    {
        public string Name { get; set; }
        public string ShortName { get; set; }
        public string Description { get; set; }
        public string Type { get; set; }
        public string Default { get; set; }
        public string Category { get; set; }

        /// <summary>
        /// The name followed by the short name in brackets when there is one.
        /// </summary>
        public string NameWithShort => string.IsNullOrEmpty(ShortName) || ShortName == Name ? Name : Name + " (" + ShortName + ")";

        /// <summary>
        /// The name, then each detail that is set on its own line.
        /// </summary>
        public string Tooltip
        {
            get
            {
                var builder = new StringBuilder();
                builder.Append(Name);
                if (!string.IsNullOrEmpty(Category))
                    builder.AppendLine().Append("Category: ").Append(Category);
                if (!string.IsNullOrEmpty(Type))
                    builder.AppendLine().Append("Type: ").Append(Type);
                if (!string.IsNullOrEmpty(Default))
                    builder.AppendLine().Append("Default: ").Append(Default);
                if (!string.IsNullOrEmpty(Description))
                    builder.AppendLine().AppendLine().Append(Description);
                return builder.ToString();
            }
        }
    }
}
