using System.Collections.Generic;
using Garmetra;

namespace WelreVio.Program
{
    /// <summary>
    /// Represents object that can contain port attributes.
    /// </summary>
    public interface IPortAttributesContainer
    {
        /// <summary>
        /// Obtain name of the particular port
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets/sets background image of port.
        /// </summary>
        string BackgroundImage { get; set; }

        /// <summary>
        /// Gets/sets coordinate system of port.
        /// </summary>
        string CoordinateSystem { get; set; }

        /// <summary>
        /// Gets/sets plugin configuration attributes of port.
        /// </summary>
        Attribute PluginConfig { get; set; }

        /// <summary>
        /// Gets/sets children attributes of port (i.e. "ROI" for type "Region" etc).
        /// </summary>
        List<PortChildrenData> ChildrenAttributes { get; set; }

        /// <summary>
        /// Reads every attribute list entry and invokes ParseAttribute() on each entry.
        /// </summary>
        void ReadAttributes(List attributes);

        /// <summary>
        /// Replaces port attributes list contents with new ones, created based on
        /// other port attributes. The created attributes are taken from every 
        /// non-empty attribute of every non-empty attribute category.
        /// </summary>
        void WriteAttributes(List attributes);

        /// <summary>
        /// Reads single attribute.
        /// </summary>
        void ParseAttribute(Attribute attribute);

        /// <summary>
        /// Returns true if port contains given identifier.
        /// </summary>
        bool ContainsIdentifier(string identifier);

        /// <summary>
        /// Copies attributes values from given port.
        /// </summary>
        void CopyAttributesFrom(IPortAttributesContainer source);

        /// <summary>
        /// Initializes empty attribute containers.
        /// </summary>
        void InitAttributes();
    }
}
