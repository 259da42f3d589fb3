/*
 * Extension methods that read typed attributes from an XmlElement, returning the given default
 * when the attribute is missing or its text does not parse.
 */
#region Using directives

using System;
using System.Globalization;
using System.Xml;

#endregion

namespace ZENLEVIO.Common.XmlHelper
{
    public static class XmlHelper
    {
        #region Public Methods

        public static float ReadFloatAttribute(this XmlElement element, string name, float defaultValue)
        {
            XmlAttribute attr = element.Attributes[name];
            if (attr == null)
            {
                return defaultValue;
            }

            float val;
            // NumberStyles.Float allows a sign, a decimal point and an exponent but no thousands
            // separator, so "1.5e3" parses while "1,5" and "1,000" return the default.
            if (!float.TryParse(attr.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out val))
            {
                return defaultValue;
            }

            return val;
        }

        public static bool ReadBoolAttribute(this XmlElement element, string name, bool defaultValue)
        {
            XmlAttribute attr = element.Attributes[name];
            if (attr == null)
            {
                return defaultValue;
            }

            bool val;
            if (!bool.TryParse(attr.Value, out val))
            {
                return defaultValue;
            }

            return val;
        }

        public static TEnum ReadEnumAttribute<TEnum>(this XmlElement element, string name, TEnum defaultValue)
            where TEnum : struct
        {
            XmlAttribute attr = element.Attributes[name];
            if (attr == null)
            {
                return defaultValue;
            }

            TEnum val;
            // Enum.TryParse here is case-sensitive. It accepts member names, comma-separated
            // names, and numeric strings such as "5", even when no member has that value.
            if (!Enum.TryParse(attr.Value, out val))
            {
                return defaultValue;
            }

            return val;
        }

        #endregion
    }
}
