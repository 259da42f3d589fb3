/*
 * Holds four on/off flags: the console's Date, Time and Level columns, and whether debug events
 * are shown. XmlSerializer persists them under the Console element. Each setter stores the new
 * value and raises its matching change event only when the value differs, unless ForceChangeEvents
 * is set; then it raises the event even for an identical value, which is how GUIOptions.Refresh
 * replays every event. XML elements that are missing leave the field initializers in place, so a
 * file without ShowTime still yields true.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace WelreVio
{
	
	[XmlRoot("Console")]
    [ModifiableSettingsContainer]
    public class ConsoleSettings : ISettings
    {
#pragma warning disable 693
		/// <summary>
		/// Marked XmlIgnore, so the flag is never persisted, and GUIOptions.Refresh, which skips
		/// XmlIgnore properties, does not try to reassign it while it is switched on.
		/// </summary>
		[XmlIgnore]
        public bool ForceChangeEvents { get; set; }
        [XmlElement("ShowDate")]
        [SettingsControl(Name="Show date column",ControlType=typeof(System.Windows.Forms.CheckBox),Group="Console",Section="Environment",
            ToolTip="Adds or removes 'Date' column in the Console.")]
        public bool ShowDate
        {
            get { return showDate; }
            set
            {
                // Example: with showDate false and ForceChangeEvents false, assigning false does
                // nothing; the same assignment during a refresh raises ShowDateChanged with the
                // unchanged value.
                if (showDate != value || ForceChangeEvents)
                {
                    showDate = value;
                    if (ShowDateChanged != null)
                        ShowDateChanged(this, EventArgs.Empty);
                }
            }
        }
        [XmlElement("ShowTime")]
        [SettingsControl(Name = "Show time column", ControlType = typeof(System.Windows.Forms.CheckBox), Group = "Console", Section = "Environment",
            ToolTip = "Adds or removes 'Time' column in the Console.")]
        public bool ShowTime
        {
            get { return showTime; }
            set
            {
                if (showTime != value || ForceChangeEvents)
                {
                    showTime = value;
                    if (ShowTimeChanged != null)
                        ShowTimeChanged(this, EventArgs.Empty);
                }
            }
        }
        [XmlElement("ShowLevel")]
        [SettingsControl(Name = "Show message level column", ControlType = typeof(System.Windows.Forms.CheckBox), Group = "Console", Section = "Environment",
            ToolTip = "Adds or removes 'Level' column in the Console.")]
        public bool ShowLevel
        {
            get { return showLevel; }
            set
            {
                if (showLevel != value || ForceChangeEvents)
                {
                    showLevel = value;
                    if (ShowLevelChanged != null)
                        ShowLevelChanged(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// DefaultValue(false) makes XmlSerializer omit the DebugMode element when the value is
        /// false, so only a true value is written out.
        /// </summary>
        [XmlElement("DebugMode")]
        [DefaultValue(false)]
        [DebugSetting]
        [SettingsControl(Name = "Show Debug log events", ControlType=typeof(System.Windows.Forms.CheckBox), Group="Console", Section="Environment",
            ToolTip="If checked, debug log events will be shown in the console (debug only).")]
        public bool DebugMode
        {
            get
            {
                return debugMode;
            }
            set
            {
                if (debugMode != value || ForceChangeEvents)
                {
                    debugMode = value;
                    if (DebugModeChanged != null)
                        DebugModeChanged(this, EventArgs.Empty);
                }
            }
        }

#pragma warning restore 693
        /// <summary>
        /// The Date column starts off (bool default false), while Time and Level start on.
        /// </summary>
        private bool showDate;
        private bool showTime = true;
        private bool showLevel = true;
        private bool debugMode = false;

		public event EventHandler ShowDateChanged;
        public event EventHandler ShowTimeChanged;
        public event EventHandler ShowLevelChanged;
        public event EventHandler DebugModeChanged;
	}
}
