/*
 * Holds port attributes only in memory: its name is always empty, reading, writing, parsing and
 * initialization do nothing, and ContainsIdentifier is always false. Values arrive through
 * CopyAttributesFrom, which delegates to PortAttributesContainer, or through the settable
 * properties, and ChildrenAttributes starts as an empty list.
 */
using System.Collections.Generic;
using System;
using System.Collections.Generic;
using Garmetra;

namespace WelreVio.Program
{
    public class TemporaryPortAttributes : IPortAttributesContainer
    {
        public string Name { get { return ""; } }

        public TemporaryPortAttributes()
        {
            ChildrenAttributes = new List<PortChildrenData>();
        }

        public void CopyAttributesFrom(IPortAttributesContainer container)
        {
            PortAttributesContainer.CopyAttributesFrom(this, container);
        }

        public string BackgroundImage { get; set; }
        public string CoordinateSystem { get; set; }
        public Attribute PluginConfig { get; set; }

        public List<PortChildrenData> ChildrenAttributes { get; set; }

        public void ReadAttributes(List attributes)
        {
        }

        public void WriteAttributes(List attributes)
        {
        }

        public void ParseAttribute(Attribute attribute)
        {
        }

        public void InitAttributes()
        {
        }

        public bool ContainsIdentifier(string identifier)
        {
            return false;
        }
    }
}
