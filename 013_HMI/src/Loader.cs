/*
 * Reads an HMI definition document into a parent control. Window options come from optional child
 * elements of the root HMI element, each falling back to a default when missing or unparsable. The
 * parent control's font, colors and background are then applied, and the Controls element, if
 * present, goes to the given deserializer. A separate helper rescales the loaded controls by the
 * ratio between the current relative DPI and the one stored in the document.
 */
using System;
using System.Xml;
using System.Windows.Forms;
using System.ComponentModel;
using System.IO;
using HMI.Data;
using System.Drawing;
using TallaRo.Controls;
using HMI.Properties;

namespace HMI
{
    public static class Loader
    {
        public const string DefaultWindowTitle = "TallaRo - %projectpath%";

        static HmiIcon defaultHmiIcon;
        /// <summary>
        /// Built on first access from an embedded resource icon together with its saved bytes, then
        /// cached and shared by every caller.
        /// </summary>
        public static HmiIcon DefaultHmiIcon
        {
            get
            {
                if (defaultHmiIcon == null)
                {
                    Icon ico = Resources.AvseIcon;
                    using (MemoryStream stream = new MemoryStream())
                    {
                        ico.Save(stream);
                        defaultHmiIcon = new HmiIcon(ico, stream.ToArray());
                    }
                }
                return defaultHmiIcon;
            }
        }

        public static void LoadHMI(XmlDocument data, Control parentControl, HMIDeserializationBase deserializer,
            out HMIGlobalOptions options)
        {
            options = new HMIGlobalOptions();

            XmlElement hmiElement = data.DocumentElement;
            // The root element must be named HMI, otherwise loading stops before any option or
            // control is read.
            if (hmiElement == null || hmiElement.Name != "HMI")
                throw new ApplicationException("No main \"HMI\" element in hmi definition file.");

            var properties = TypeDescriptor.GetProperties(parentControl);
            // Each option falls back to its default when the element is missing or cannot be
            // parsed. For example, a ToolbarVisible value of "1" fails bool parsing and keeps
            // true.
            options.ClientSize = getSetting(hmiElement, "ClientSize", HMIGlobalOptions.DefaultClientSize);
            options.WindowMode = getSetting(hmiElement, "WindowMode", HMIWindowMode.WindowedSizeable);
            options.WindowTitle = getStringSetting(hmiElement, "WindowTitle", DefaultWindowTitle);
            options.WindowIcon = getIconSetting(hmiElement, "WindowIcon", DefaultHmiIcon);
            options.ToolsPanel = getBoolSetting(hmiElement,"ToolbarVisible",true);
            options.ProgramController = getBoolSetting(hmiElement, "ProgramControllerVisible", true);
            options.Console = getBoolSetting(hmiElement, "ConsoleEnabled", true);
            options.PreventWindowClose = getBoolSetting(hmiElement, "PreventWindowClose", false);
            options.ScaleControlsOnDifferentDPI = getBoolSetting(hmiElement, "ScaleControlsOnDifferentDPI", true);

            // Missing elements are passed on as null, so how an absent appearance setting is
            // handled is left to the deserializer.
            deserializer.DeserializeProperty(properties["Font"], parentControl, hmiElement["Font"]);
            deserializer.DeserializeProperty(properties["BackColor"], parentControl, hmiElement["BackColor"]);
            deserializer.DeserializeProperty(properties["ForeColor"], parentControl, hmiElement["ForeColor"]);
            deserializer.DeserializeProperty(properties["BackgroundImage"], parentControl, hmiElement["BackgroundImage"]);
            deserializer.DeserializeProperty(properties["BackgroundImageLayout"], parentControl, hmiElement["BackgroundImageLayout"]);

            XmlElement controlsNode = hmiElement["Controls"];
            if (controlsNode != null)
                deserializer.DeserializeControls(parentControl, controlsNode);
        }

        /// <summary>
        /// The factor is current relative DPI divided by the stored value. A stored value of 1.0 on
        /// a display whose relative DPI is 1.5 scales everything by 1.5. A missing or unparsable
        /// attribute leaves the factor at 1.0 and nothing is scaled.
        /// </summary>
        public static float PerformDPIScaling(XmlElement hmiNode, Control parentControl)
        {
            // Scale by relativeDPI ratio
            float relativeDPI = 1.0f;
            XmlAttribute atribRelDPI = hmiNode.Attributes["RelativeDPI"];
            if (atribRelDPI != null)
            {
                try
                {
                    float savedRelDPI = float.Parse(atribRelDPI.InnerXml, System.Globalization.CultureInfo.InvariantCulture);
                    relativeDPI = HighDPIHelper.RelativeDPI / savedRelDPI;
                }
                catch (Exception) { }
            }
            if (relativeDPI != 1.0f)
            {
                parentControl.Scale(new SizeF(relativeDPI, relativeDPI));
            }
            return relativeDPI;
        }

        #region XmlElement helpers
        private static T getSetting<T>(XmlElement node, string name, T defaultValue)
        {
            XmlNode settingNode = node[name];
            if (settingNode == null)
                return defaultValue;

            // Conversion uses the type converter for T with the invariant culture, so stored
            // values do not depend on the machine's regional settings.
            var converter = TypeDescriptor.GetConverter(typeof(T));
            if (converter == null || !converter.CanConvertFrom(typeof(string)))
                return defaultValue;

            try
            {
                return (T)converter.ConvertFromInvariantString(settingNode.InnerText);
            }
            catch (Exception)
            {
                return defaultValue;
            }
        }

        private static string getStringSetting(XmlElement node, string name, string defaultValue)
        {
            XmlNode settingNode = node[name];
            if (settingNode == null)
                return defaultValue;
            
            // An element that exists but is empty yields an empty string, not the default title.
            return settingNode.InnerText;
        }

        private static Icon getIconSetting(XmlElement node, string name, HmiIcon defaultValue)
        {
            XmlElement settingNode = node[name];
            if (settingNode == null)
                return defaultValue.Icon;

            // A stored icon that deserializes to null falls back to the default icon.
            var deserialized = SerializationCommon.BinaryDeserializeObject(settingNode, typeof(HmiIcon));
            if (deserialized == null)
                return defaultValue.Icon;

            return ((HmiIcon)deserialized).Icon;
        }

        private static bool getBoolSetting(XmlElement node, string name, bool defaultValue)
        {
            XmlNode settingNode = node[name];
            if (settingNode == null)
                return defaultValue;

            bool value;
            // bool.TryParse accepts only "true" or "false", ignoring case. Any other text keeps
            // the default.
            if (!bool.TryParse(settingNode.InnerText, out value))
                return defaultValue;

            return value;
        }

        #endregion XmlElement helpers
    }
}
