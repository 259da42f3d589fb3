/*
 * Collects image-preview display options: region border, selection box, colour synchronisation,
 * preview quality and the default 3D coordinate system, persisted under PreviewsSettings. The
 * three boolean setters raise their event on a real change or when ForceChangeEvents is set.
 * PreviewQuality raises its event only on a real change, and View3DDefaultCoordinateSystem has no
 * event at all. As a result, GUIOptions.Refresh replays events for the three booleans only.
 */
using System;
using System.Xml.Serialization;

namespace WelreVio
{
	[XmlRoot("PreviewsSettings")]
    [ModifiableSettingsContainer]
    public class PreviewsSettings : ISettings
    {
#pragma warning disable 693
		/// <summary>
		/// Excluded from XML; Refresh sets it on this object while reassigning its properties.
		/// </summary>
		[XmlIgnore]
        public bool ForceChangeEvents { get; set; }
        [XmlElement("DisplayRegionBorder")]
        [SettingsControl(Name="Display region border in image previews",ControlType=typeof(System.Windows.Forms.CheckBox),
            Group="Previews",Section="Environment",
            ToolTip="Displays region bounding rectangle.")]
        public bool DisplayRegionBorder
        {
            get { return displayRegionBorder; }
            set
            {
                if (displayRegionBorder != value || ForceChangeEvents)
                {
                    displayRegionBorder = value;
                    if (DisplayRegionBorderChanged != null)
                        DisplayRegionBorderChanged(this, EventArgs.Empty);
                }
            }
        }

        [XmlElement("DisplaySelectionBox")]
        [SettingsControl(Name="Display primitive selection box in image previews",ControlType=typeof(System.Windows.Forms.CheckBox),
            Group="Previews",Section="Environment")]
        public bool DisplaySelectionBox
        {
            get { return displaySelectionBox; }
            set
            {
                if (displaySelectionBox != value || ForceChangeEvents)
                {
                    displaySelectionBox = value;
                    if(DisplaySelectionBoxChanged!=null)
                        DisplaySelectionBoxChanged(this, EventArgs.Empty);
                }
            }
        }

        [XmlElement("SynchronizeWithEditorColors")]
        [SettingsControl(Name="Synchronizes named data source colors with the previewed data colors",ControlType=typeof(System.Windows.Forms.CheckBox),
            Group="Previews",Section="Environment")]
        public bool SynchronizeWithEditorColors
        {
            get { return synchronizeWithEditorColors; }
            set
            {
                if (synchronizeWithEditorColors != value || ForceChangeEvents)
                {
                    synchronizeWithEditorColors = value;
                    if (SynchronizeWithEditorColorsChanged != null)
                        SynchronizeWithEditorColorsChanged(this, EventArgs.Empty);
                }
            }
        }

        [XmlElement("PreviewQuality")]
        [SettingsControl(Name="Preview quality: ",ControlType=typeof(PreviewQualityLevelSelector),Group="Previews",Section="Environment")]
        public PreviewQualityLevel PreviewQuality
        {
            get { return previewQuality; }
            set
            {
                // This comparison ignores ForceChangeEvents, so assigning the current quality
                // during Refresh raises no PreviewQualityChanged. Subscribers see this event only
                // when the level actually differs, such as a switch away from Medium.
                if (previewQuality != value)
                {
                    previewQuality = value;
                    if (PreviewQualityChanged!=null)
                        PreviewQualityChanged(this, EventArgs.Empty);
                }
            }
        }

        [XmlElement("View3DDefaultCoordinateSystem")]
        [SettingsControl(Name = "Default 3D coordinate system: ", ControlType = typeof(Default3DSystemSelector), Group="Previews",Section="Environment")]
        public Default3DSystem View3DDefaultCoordinateSystem
        {
            get
            {
                return view3DDefaultCoordinateSystem;
            }
            // Stored without comparison or notification; readers pick up the value the next time
            // they query it.
            set
            {
                view3DDefaultCoordinateSystem = value;
            }
        }

#pragma warning restore 693
        /// <summary>
        /// Quality starts at Medium. The 3D system and colour synchronisation have no initializer,
        /// so they start at their type defaults (the default enum value and false).
        /// </summary>
        private PreviewQualityLevel previewQuality = PreviewQualityLevel.Medium;
        private bool displayRegionBorder = true;
        private bool displaySelectionBox = true;
        private Default3DSystem view3DDefaultCoordinateSystem;
        public event EventHandler PreviewQualityChanged;
		public event EventHandler DisplayRegionBorderChanged;
        public event EventHandler DisplaySelectionBoxChanged;
        public event EventHandler SynchronizeWithEditorColorsChanged;
        /// <summary>
        /// Declared after the events but part of the same state; false unless the XML or a setter
        /// changes it.
        /// </summary>
        private bool synchronizeWithEditorColors;

    }
}
