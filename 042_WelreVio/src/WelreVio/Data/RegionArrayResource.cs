/*
 * Implements IDataResource directly to carry a List in RegionArray; Calculated always returns
 * true, unlike PluginConfigurationResource, which sets it to false.
 */
using Garmetra;
using WelreVio.Program;
namespace WelreVio.Data
{
    public class RegionArrayResource : IDataResource
    {
        public bool IsDefault { get; set; }
        public string Caption { get; set; }
        public string Details { get; set; }
        public string Identifier { get; set; }
        public Port Port { get; set; }
        public DataResourceSourceType Source { get; set; }
        public bool Calculated => true;
        public bool Enabled { get; set; }

        public List RegionArray { get; set; }
    }
}
