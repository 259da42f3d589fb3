/*
 * Describes a plugin configuration tied to an input port, turning a configuration kind given as
 * text into a ConfigurationType.
 */
using ZENLEVIO.Common;
using System;

namespace WelreVio.Repository
{
    public class PluginConfiguration
    {
        /// <summary>
        /// The port is stored as given, with no null check.
        /// </summary>
        public IRepoInput SourcePort { get; private set; }
        public ConfigurationType Type { get; private set; }
        public string Details { get; private set; }
        /// <summary>
        /// Every known kind configures a resource of the plugin; Unknown has no attributes.
        /// </summary>
        public ConfigurationAttributes[] Attributes
        {
            // Builds a new array on each read, so changing a returned array never affects later
            // reads.
            get { return Type == ConfigurationType.Unknown ? new ConfigurationAttributes[0] : new[] { ConfigurationAttributes.Resource }; }
        }

        public PluginConfiguration(IRepoInput port, string configType, string details)
        {
            this.SourcePort = port;
            this.Details = details;
            // Matches the text exactly and case-sensitively against the enum member names:
            // "DisplayData" maps to DisplayData, while "displaydata" or any other text becomes
            // Unknown.
            switch (configType)
            {
                case nameof(PluginConfiguration.ConfigurationType.DisplayData):
                    this.Type = PluginConfiguration.ConfigurationType.DisplayData;
                    break;
                case nameof(PluginConfiguration.ConfigurationType.ClosedPath):
                    this.Type = PluginConfiguration.ConfigurationType.ClosedPath;
                    break;
                case nameof(PluginConfiguration.ConfigurationType.FileFilters):
                    this.Type = PluginConfiguration.ConfigurationType.FileFilters;
                    break;
                default:
                    this.Type = PluginConfiguration.ConfigurationType.Unknown;
                    break;
            }
        }

        public enum ConfigurationType
        {
            DisplayData,
            ClosedPath,
            FileFilters,
            /// <summary>
            /// Fallback for unrecognised text; it yields no attributes.
            /// </summary>
            Unknown
        }

        public enum ConfigurationAttributes
        {
            Resource
        }
    }
}
