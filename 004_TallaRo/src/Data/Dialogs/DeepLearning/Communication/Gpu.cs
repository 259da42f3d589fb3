/*
 * Holds one GPU's description as read from XML: a name and compute capability string, plus memory
 * figures and a PCI bus id that are nullable and stay null when their elements are missing.
 */
using System.Xml;
using System.Xml.Serialization;

namespace TallaRo.Data.Dialogs.DeepLearning.Communication
{
    [XmlRoot("Gpu")]
    public class Gpu
    {
        [XmlElement("Name")]
        public string Name { get; set; }
        [XmlElement("ComputeCapability")]
        public string ComputeCapability { get; set; }
        [XmlElement("MemoryTotal")]
        public long? MemoryTotal { get; set; }
        [XmlElement("MemoryFree")]
        public long? MemoryFree { get; set; }
        [XmlElement("MemoryUsed")]
        public long? MemoryUsed { get; set; }
        [XmlElement("PciBusId")]
        public long? PciBusId { get; set; }
    }
}
