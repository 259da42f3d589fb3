/*
 * Holds the two Toolbox options that are saved as XML under the Toolbox element and edited as
 * check boxes in the Toolbox group of the settings dialog. Each setter stores the value and raises
 * its event, passing this object as the sender, only when the value actually changes or
 * ForceChangeEvents is true.
 */
using System;
using System.Xml.Serialization;
using System.Windows.Forms;

namespace WelreVio
{
    [XmlRoot("Toolbox")]
    [ModifiableSettingsContainer]
    public class ToolboxSettings : ISettings
    {
        /// <summary>
        /// Large icons by default, which is also the value kept when a saved file lacks this
        /// element.
        /// </summary>
        private bool smallIcons = false;

        /// <summary>
        /// Off by default.
        /// </summary>
        private bool useCatalogAsStartingPage = false;

        /// <summary>
        /// Not serialized; set it to true to make the setters notify listeners even when the
        /// assigned value equals the stored one.
        /// </summary>
        [XmlIgnore]
        public bool ForceChangeEvents { get; set; }

        public event EventHandler SmallIconsChanged;

        public event EventHandler UseCatalogAsStartingPageChanged;

        [XmlElement("SmallIcons")]
        [SettingsControl(Name = "Show small icons in toolbox", ControlType = typeof(CheckBox), Group = "Toolbox", Section = "Filters", ToolTip = "Showing small icons in the Toolbox allows to unlock Toolbox window as a small convenient set of tools.")]
        public bool SmallIcons
        {
            get
            {
                return smallIcons;
            }
            set
            {
                // Assigning the current value raises no event unless ForceChangeEvents is true.
                if (smallIcons != value || ForceChangeEvents)
                {
                    smallIcons = value;
                    SmallIconsChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        [XmlElement("UseCatalogAsStartingPage")]
        [SettingsControl(Name = "Use library view as staring page", ControlType = typeof(CheckBox), Group = "Toolbox", Section = "Filters", ToolTip = "Showing small icons in the Toolbox allows to unlock Toolbox window as a small convenient set of tools.")]
        public bool UseCatalogAsStartingPage
        {
            get
            {
                return useCatalogAsStartingPage;
            }
            set
            {
                if (useCatalogAsStartingPage != value || ForceChangeEvents)
                {
                    useCatalogAsStartingPage = value;
                    UseCatalogAsStartingPageChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }
    }
}
