/*
 * Holds the two Project Explorer options that are saved as XML under the ProjectExplorer element
 * and edited as check boxes in the settings dialog. Each setter stores the new value and then
 * raises its event on every assignment, even when the value has not changed, so listeners may run
 * on redundant updates.
 */
using System;
using System.Xml.Serialization;
using System.Windows.Forms;

namespace WelreVio
{
    [XmlRoot("ProjectExplorer")]
    [ModifiableSettingsContainer]
    public class ProjectExplorerSettings : ISettings
    {
        /// <summary>
        /// Shown by default; this value stays in effect when a settings file has no
        /// ShowMacrofilterUsage element.
        /// </summary>
        private bool showMacrofilterUsage = true;

        /// <summary>
        /// Watching is on by default.
        /// </summary>
        private bool watchProjectFilesChanges = true;

        /// <summary>
        /// Not serialized; the setters in this class raise their events without reading it.
        /// </summary>
        [XmlIgnore]
        public bool ForceChangeEvents { get; set; }

        public event EventHandler MacrofiltersUsageShowChanged;

        public event EventHandler WatchProjectFilesChangesChanged;

        [XmlElement("ShowMacrofilterUsage")]
        [SettingsControl(Name = "Show macrofilter usage", ControlType = typeof(CheckBox), Group = "Project Explorer", Section = "Filters", ToolTip = "Shows usage count of each macrofilter.")]
        public bool ShowMacrofilterUsage
        {
            get
            {
                return showMacrofilterUsage;
            }
            set
            {
                showMacrofilterUsage = value;
                MacrofiltersUsageShowChanged?.Invoke(this, EventArgs.Empty);
            }
        }
        [XmlElement("WatchProjectFilesChanges")]
        [SettingsControl(Name = "Watch for project file changes", ControlType = typeof(CheckBox), Group = "Project Explorer", Section = "Project Files", ToolTip = "Notifies, when project file has been changed i.e. by external program.")]
        public bool WatchProjectFilesChanges
        {
            get
            {
                return watchProjectFilesChanges;
            }
            set
            {
                watchProjectFilesChanges = value;
                WatchProjectFilesChangesChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
