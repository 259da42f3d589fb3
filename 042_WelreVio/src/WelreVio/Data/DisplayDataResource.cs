/*
 * Defines small configuration resources that derive from PluginConfigurationResource, so they
 * inherit its IDataResource properties, and each adds its own settings, given through the
 * constructor. Most of these settings have private setters or no setter, so they are fixed after
 * construction; ComplexityLevelResource.AllowChangingLevel, ProjectLocationResource.Path and the
 * inherited properties can still be changed.
 */
using Garmetra;
using WelreVio.Program;

namespace WelreVio.Data
{
    public class DisplayDataResource : PluginConfigurationResource
    {
        public DisplayDataResource(Port port, Garmetra.Data data)
        {
            // Identifier is copied from the port's name, so the resource is keyed by the port
            // whose data it displays; a null port throws NullReferenceException here.
            Identifier = port.Name;
            Port = port;
            DisplayData = data;
        }

        public Garmetra.Data DisplayData { get; private set; }
    }

    public class ComplexityLevelResource : PluginConfigurationResource
    {
        public int Level { get; private set; }
        public bool AllowChangingLevel { get; set; }

        /// <summary>
        /// When allowChangingLevel is omitted, it defaults to true.
        /// </summary>
        public ComplexityLevelResource(int level, bool allowChangingLevel = true)
        {
            Level = level;
            AllowChangingLevel = allowChangingLevel;
        }
    }

    public class ProjectLocationResource : PluginConfigurationResource
    {
        public string Path { get; set; }

        public ProjectLocationResource(string path)
        {
            Path = path;
        }
    }

    public class ClosedPathResource : PluginConfigurationResource
    {
        public ClosedPathResource(bool requireClosedPath)
        {
            RequireClosedPath = requireClosedPath;
        }

        public bool RequireClosedPath { get; private set; }
    }

    public class FileFiltersResource : PluginConfigurationResource
    {
        public FileFiltersResource(string filter)
        {
            Filter = filter;
        }

        public string Filter { get; private set; }
    }

    public class LargerEditorPointSnapSizeResource : PluginConfigurationResource
    {
        public LargerEditorPointSnapSizeResource(bool val)
        {
            LargerEditorPointSnapSize = val;
        }

        public bool LargerEditorPointSnapSize { get; private set; }
    }

    /// <summary>
    /// Name and Value are get-only and fixed at construction; Value is typed as object, so readers
    /// must cast it to the type they expect.
    /// </summary>
    public class CustomResource : PluginConfigurationResource
    {
        public string Name { get; }
        public object Value { get; }

        public CustomResource(string name, object value)
        {
            Name = name;
            Value = value;
        }
    }
}
