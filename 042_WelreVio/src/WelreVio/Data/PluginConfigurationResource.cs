/*
 * Base class implementing IDataResource with auto-properties for the configuration resources to
 * derive from; Calculated is set to false here, and only this class can change it.
 */
using WelreVio.Program;

namespace WelreVio.Data
{
    public abstract class PluginConfigurationResource : IDataResource
    {
        protected PluginConfigurationResource()
        {
            Calculated = false;
        }

        public bool IsDefault { get; set; }
        public string Caption { get; set; }
        public string Details { get; set; }
        public string Identifier { get; set; }
        public DataResourceSourceType Source { get; set; }
        public bool Calculated { get; private set; }
        public bool Enabled { get; set; }
        public Port Port { get; set; }
    }
}
