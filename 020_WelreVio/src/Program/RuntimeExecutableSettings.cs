/*
 * Holds the project id and output path for the runtime executable and stores them as XML child
 * elements named after each property. Reset, called by the constructor and at the start of
 * LoadFrom, gives every property carrying a DefaultValue attribute that value. LoadFrom then
 * overwrites from matching elements, and SaveTo writes only values that differ from their
 * defaults.
 */
using System;
using System.ComponentModel;
using System.Xml;

namespace WelreVio.Program
{
    /// <summary>
    /// Represents settings that influence runtime executable.
    /// </summary>
    public class RuntimeExecutableSettings
    {
        [DefaultValue(0)]
        public int ProjectId { get; set; }

        [DefaultValue("")]
        public string OutputPath { get; set; } = string.Empty;

        /// <summary>
        /// Creates new instance of <see cref="RuntimeExecutableSettings"/> class.
        /// </summary>
        public RuntimeExecutableSettings()
        {
            Reset();
        }

        private void Reset()
        {
            foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(this))
            {
                // The attribute value must fit the property type: DefaultValue(0) is a boxed int
                // for ProjectId, so SetValue accepts it.
                DefaultValueAttribute defAttribute = property.Attributes[typeof(DefaultValueAttribute)] as DefaultValueAttribute;
                if (defAttribute != null)
                {
                    property.SetValue(this, defAttribute.Value);
                }
            }
        }

        private void LoadProperty(PropertyDescriptor property, XmlNode node)
        {
            if (property.PropertyType == typeof(int))
            {
                int val;
                // Text such as "abc" fails parsing, so the method returns without setting anything
                // and the value from Reset stays.
                if (int.TryParse(node.InnerText, out val))
                {
                    property.SetValue(this, val);
                    return;
                }
            }
            else if (property.PropertyType == typeof(string))
            {
                property.SetValue(this, node.InnerText);
                return;
            }
            else
            {
                // LoadFrom catches this exception and resets every property.
                throw new Exception("Not supported type in code generator settings deserialization.");
            }
        }

        private void SaveProperty(XmlNode node, object val)
        {
            if (val == null)
            {
                node.InnerText = string.Empty;
                return;
            }
            else if (val.GetType() == typeof(string))
            {
                node.InnerText = (string)val;
                return;
            }
            else if (val.GetType() == typeof(bool) || val.GetType() == typeof(int))
            {
                node.InnerText = val.ToString();
                return;
            }

            // SaveTo does not catch this, so it reaches the caller, and any elements appended
            // before it stay in the node.
            throw new Exception("Not supported type in code generator settings serialization.");
        }

        public void LoadFrom(XmlNode node)
        {
            Reset();

            try
            {
                foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(this))
                {
                    // The indexer returns the first child element with this name; a missing
                    // element leaves the default in place.
                    XmlNode prop = node[property.Name];
                    if (prop != null && prop.NodeType == XmlNodeType.Element)
                    {
                        LoadProperty(property, prop);
                    }
                }
            }
            catch
            {
                // A load that fails partway ends with all defaults rather than a mix of loaded and
                // default values.
                Reset();
            }
        }

        public void SaveTo(XmlNode node)
        {
            foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(this))
            {
                object val = property.GetValue(this);
                DefaultValueAttribute defAttribute = property.Attributes[typeof(DefaultValueAttribute)] as DefaultValueAttribute;
                if (defAttribute != null)
                {
                    if (val == null && defAttribute.Value == null)
                    {
                        continue;
                    }
                    else if (val != null && val.Equals(defAttribute.Value))
                    {
                        continue;
                    }
                }

                XmlElement propElem = node.OwnerDocument.CreateElement(property.Name);
                SaveProperty(propElem, val);
                node.AppendChild(propElem);
            }
        }

        public RuntimeExecutableSettings Clone()
        {
            // Both properties are an int and an immutable string, so this shallow copy does not
            // share changeable state with the original.
            return (RuntimeExecutableSettings)this.MemberwiseClone();
        }
    }
}
