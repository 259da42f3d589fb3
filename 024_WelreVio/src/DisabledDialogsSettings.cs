/*
 * Stores seven flags, all true by default, that decide whether particular warnings and
 * informational messages are shown, persisted under the DisabledDialogsSettings element. None of
 * these properties raises a change event, so code that needs a value has to read the property;
 * nothing is pushed to it. As a result, GUIOptions.Refresh reassigning these properties to
 * themselves has no visible effect. ForceChangeEvents is read only by
 * NotifyAboutExampleDescription's setter, where it merely allows a write of the same value.
 */
using System.Xml.Serialization;
using System.Windows.Forms;

namespace WelreVio
{
	[XmlRoot("DisabledDialogsSettings")]
    [ModifiableSettingsContainer]
    public class DisabledDialogsSettings : ISettings
    {
#pragma warning disable 693
		/// <summary>
		/// Not persisted; GUIOptions.Refresh sets and clears it around its reassignment pass.
		/// </summary>
		[XmlIgnore]
        public bool ForceChangeEvents { get; set; }
        [XmlElement("WarningOnModifyingRunningProgram")]
        [SettingsControl(Name = "Warn when trying to modify running program",ControlType=typeof(CheckBox)
            ,Group="Show these messages:",Section="Messages",
            ToolTip="If checked, warning will be displayed before stopping program to make modification in it.")]
        public bool WarningOnModifyingRunningProgram
        {
            get
            {
                return warningOnModifyingRunningProgram;
            }
            set
            {
                // A plain assignment with no comparison or event: other code sees a change only
                // when it next reads this property.
                warningOnModifyingRunningProgram = value;
            }
        }

        [XmlElement("NotifyAboutExampleDescription")]
        [SettingsControl(Name = "Ask about opening an example documentation on startup", ControlType=typeof(CheckBox),
            Group="Show these messages:",Section="Messages",
            ToolTip = "If checked, application will notify about an example's description in documentation.")]
        public bool NotifyAboutExampleDescription
        {
            get
            {
                // The backing field has a different name from the property; only the XmlElement
                // attribute fixes the persisted name. Renaming the field leaves files readable,
                // but renaming the element makes existing values go unmatched, so they fall back
                // to the initializer value true.
                return notifyAboutExampleAttachement;
            }
            set
            {
                // The comparison only skips redundant writes. There is no event to raise, so a
                // forced assignment during a refresh behaves like any other.
                if (notifyAboutExampleAttachement != value || ForceChangeEvents)
                {
                    notifyAboutExampleAttachement = value;
                }
            }
        }

        [XmlElement("WarningOnReplacingPreview")]
        [SettingsControl(Name = "Warn when trying to replace existing preview",ControlType=typeof(CheckBox),
            Group="Show these messages:",Section="Messages",
            ToolTip = "When checked, a warning is shown to prevent from accidentally removing carefully prepared preview.")]
        public bool WarningOnReplacingPreview
        {
            get
            {
                return warningOnReplacingPreview;
            }
            set
            {
                warningOnReplacingPreview = value;
            }
        }

        [XmlElement("ShowReconnectingWarning")]
        [SettingsControl(Name = "Show warning when reconnecting inputs",ControlType=typeof(CheckBox),Group="Show these messages:",Section="Messages",
            ToolTip = "Enables warning on creating a connection which would replace existing connection.")]
        public bool ShowReconnectingWarning
        {
            get
            {
                return showReconnectingWarning;
            }
            set
            {
                showReconnectingWarning = value;
            }
        }

        [XmlElement("ShowMessageAfterExtractingMacro")]
        [SettingsControl(Name = "Show message after extracting macrofilter", ControlType = typeof(CheckBox), Group = "Show these messages:", Section = "Messages",
            ToolTip = "If checked, additional help message is shown each time a macrofilter is extracted from selection.")]
        public bool ShowMessageAfterExtractingMacro
        {
            get
            {
                return showMessageAfterExtractingMacro;
            }
            set
            {
                showMessageAfterExtractingMacro = value;
            }
        }

        [XmlElement("NotifyAboutThemesAtHighResolutions")]
        [SettingsControl(Name = "Warn about using themes at high resolution and DPI", ControlType = typeof(CheckBox), Group = "Show these messages:", Section = "Messages",
            ToolTip = "If checked, application will notify about the recommendation not using themes at high resolutions and DPI.")]
        public bool NotifyAboutThemesAtHighResolutions
        {
            get
            {
                return notifyAboutThemesAtHighResolutions;
            }
            set
            {
                notifyAboutThemesAtHighResolutions = value;
            }
        }

        [XmlElement("AskForSectionsRefactoring")]
        [SettingsControl(Name = "Ask for refactoring older project to use sections on loading project", ControlType = typeof(CheckBox), Group = "Show these messages:", Section = "Messages",
            ToolTip = "Enables warning on creating a connection which would replace existing connection.")]
        public bool AskForSectionsRefactoring
        {
            get
            {
                return askForSectionsRefactoring;
            }
            set
            {
                askForSectionsRefactoring = value;
            }
        }

#pragma warning restore 693
        /// <summary>
        /// Every flag starts true, so a settings file that lacks an element keeps that message
        /// enabled; XmlSerializer only overwrites members whose elements are present.
        /// </summary>
        private bool warningOnModifyingRunningProgram = true;
        private bool notifyAboutExampleAttachement = true;
        private bool warningOnReplacingPreview = true;
        private bool showReconnectingWarning = true;
        private bool showMessageAfterExtractingMacro = true;
        private bool notifyAboutThemesAtHighResolutions = true;
        private bool askForSectionsRefactoring = true;
	}
}
