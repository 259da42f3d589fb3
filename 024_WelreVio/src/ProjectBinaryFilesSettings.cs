/*
 * Holds the compression level for project binary data files as a decimal. Its XmlRoot is
 * ProjectBinaryFiles, but it is written as ProjectAvdata inside GUIOptions. The setter clamps the
 * value, then raises AvdataCompressionLevelChanged on a real change or while ForceChangeEvents is
 * set.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Xml.Serialization;

namespace WelreVio
{
	[XmlRoot("ProjectBinaryFiles")]
    [ModifiableSettingsContainer]
    public class ProjectBinaryFilesSettings:ISettings
    {
#pragma warning disable 693
		[XmlIgnore]
        public bool ForceChangeEvents { get; set; }

        /// <summary>
        /// DefaultValue(0) makes XmlSerializer omit the element while the level is 0; since the
        /// field also starts at 0, an absent element reads back as the same value.
        /// </summary>
        [XmlElement("BinaryFilesCompressionLevel")]
        [SettingsControl(Name="Binary Files Compression Level:",ControlType=typeof(NumericUpDownSettingControl),
            Group="Project Binary Files",Section="Project Files",ToolTip="Configures project avdata files compression level.")]
        [SettingsControlProperty("Minimum", 0), SettingsControlProperty("Maximum", 9), SettingsControlProperty("Increment", 1)]
        [DefaultValue(0)]
        public decimal BinaryFilesCompressionLevel
        {
            get
            {
                return binaryFilesCompressionLevel;
            }
            set
            {
                // Clamps to 0..10 before comparing: 12 becomes 10, -3 becomes 0, and the event
                // fires only if the clamped result differs from the stored level.
                value = Math.Min(10, Math.Max(0, value));
                if (this.binaryFilesCompressionLevel != value || ForceChangeEvents)
                {
                    this.binaryFilesCompressionLevel = value;
                    if (AvdataCompressionLevelChanged != null)
                        AvdataCompressionLevelChanged(this, EventArgs.Empty);
                }

            }
        }

        public event EventHandler AvdataCompressionLevelChanged;

        private decimal binaryFilesCompressionLevel;
    }
}
