/*
 * Helpers for building, reading and rewriting XmlDocument content. Every AddNode overload ends in
 * the string version, which creates the element through the parent's owner document and appends
 * it. GetNodeValue overloads select a node by an XPath relative to the given node and try to parse
 * its inner text; they return false, with a default value, when the node is missing or the text
 * does not parse. DictToXml and XmlToDict convert between a flat dictionary and a one-level XML
 * string. DeserializeNode and SerializeTo move objects into and out of a selected node using
 * XmlSerializer instances cached by type and root name.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Serialization;

namespace Common
{
    public static class XmlExtensions
    {
        /// <summary>
        /// Throws InvalidOperationException when the parent is null or has no owner document,
        /// because new elements can only be created through an owner document.
        /// </summary>
        public static XmlElement AddNode(this XmlElement parent, string nodeName, string value)
        {
            if (parent?.OwnerDocument == null)
                throw new InvalidOperationException("Invalid node");
            var ret = parent.OwnerDocument.CreateElement(nodeName);
            ret.InnerText = value;
            parent.AppendChild(ret);
            return ret;
        }

        public static XmlElement AddNode(this XmlElement parent, string nodeName)
        {
            return parent.AddNode(nodeName, "");
        }

        public static XmlElement AddNode(this XmlElement parent, string nodeName, int value)
        {
            // The int is formatted with the current culture, while the float overload uses the
            // invariant culture. That matches how GetNodeValue parses floats, so 1.5 is written as
            // "1.5" and never as "1,5".
            return parent.AddNode(nodeName, value.ToString());
        }

        public static XmlElement AddNode(this XmlElement parent, string nodeName, float value)
        {
            return parent.AddNode(nodeName, value.ToString(CultureInfo.InvariantCulture));
        }

        public static XmlElement AddNode(this XmlElement parent, string nodeName, Enum value)
        {
            // Enum.ToString writes the member name, or the number when the value matches no
            // member.
            return parent.AddNode(nodeName, value.ToString());
        }

        public static XmlElement AddNode(this XmlElement parent, string nodeName, bool value)
        {
            // Writes lowercase "true"/"false" rather than the "True"/"False" that bool.ToString
            // gives; bool.TryParse in GetNodeValue accepts either.
            string s = value ? "true" : "false";
            return parent.AddNode(nodeName, s);
        }

        /// <summary>
        /// The indexer returns the first child element with that name; a missing child throws
        /// ArgumentOutOfRangeException instead of returning null.
        /// </summary>
        public static XmlNode GetFirstChild(this XmlNode element, string childName)
        {
            XmlElement subitem = element[childName];
            if (subitem == null)
                throw new ArgumentOutOfRangeException("No child named " + childName + " in element " + element.Name);
            return subitem;
        }

        /// <summary>
        /// value is reset to 0 first, so it is defined on every false return. NumberStyles.Any with
        /// the invariant culture accepts thousands separators, so "1,234.5" gives 1234.5.
        /// </summary>
        public static bool GetNodeValue(this XmlNode element, string path, out float value)
        {
            value = 0;
            var node = element.SelectSingleNode(path);
            if (node == null)
                return false;
            float number;
            bool result = float.TryParse(node.InnerText, NumberStyles.Any, CultureInfo.InvariantCulture, out number);
            if (result)
            {
                value = number;
                return true;
            }
            return false;
        }

        public static bool GetNodeValue(this XmlNode element, string path, out int value)
        {
            value = 0;
            var node = element.SelectSingleNode(path);
            if (node == null)
                return false;
            int number;
            // With NumberStyles.Any, text such as "1,000" parses to 1000.
            bool result = int.TryParse(node.InnerText, NumberStyles.Any, CultureInfo.InvariantCulture, out number);
            if (result)
            {
                value = number;
                return true;
            }
            return false;
        }

        public static bool GetNodeValue(this XmlNode element, string path, out bool value)
        {
            value = false;
            var node = element.SelectSingleNode(path);
            if (node == null)
                return false;
            bool number;
            // bool.TryParse accepts "true"/"false" in any case, but text such as "1" or "yes"
            // makes this return false.
            bool result = bool.TryParse(node.InnerText, out number);
            if (result)
            {
                value = number;
                return true;
            }
            return false;
        }

        /// <summary>
        /// A missing node gives an empty string here; GetNodeValue_OrNull returns null instead, so
        /// the two cases can be told apart.
        /// </summary>
        public static bool GetNodeValue(this XmlNode element, string path, out string value)
        {
            value = "";
            var node = element.SelectSingleNode(path);
            if (node == null)
                return false;

            value = node.InnerText;
            return true;
        }

        public static string GetNodeValue_OrNull(this XmlNode element, string path)
        {
            var node = element.SelectSingleNode(path);
            if (node == null)
                return null;

            return node.InnerText;
        }

        /// <summary>
        /// Only the first child element with that name is removed.
        /// </summary>
        public static void RemoveChildIfExists(this XmlNode element, string name)
        {
            if (element[name] != null)
            {
                element.RemoveChild(element[name]);
            }
        }

        /// <summary>
        /// Keys come out in the dictionary's enumeration order; for example {a:1, b:2} with root
        /// "r" gives &lt;r&gt;&lt;a&gt;1&lt;/a&gt;&lt;b&gt;2&lt;/b&gt;&lt;/r&gt;.
        /// </summary>
        public static string DictToXml(this Dictionary<string, string> dict, string rootElementName)
        {//creates a simple xml, nodes are keys, inner texts are values, all are raw text not escaped
            string xml = "";

            xml += string.Format("<{0}>", rootElementName);
            foreach (string key in dict.Keys)
            {
                xml += string.Format("<{0}>{1}</{0}>", key, dict[key]);
            }
            xml += string.Format("</{0}>", rootElementName);

            return xml;
        }

        /// <summary>
        /// The document's first child node is taken as the root, and its name is returned in main.
        /// A child name that appears twice keeps the inner text of its last occurrence.
        /// </summary>
        public static Dictionary<string, string> XmlToDict(string text, out string main)
        {//reads a simple xml in the format returned from DictToXml into a dictionary
            Dictionary<string, string> dict = new Dictionary<string, string>();

            ConfigXmlDocument document = new ConfigXmlDocument();
            document.LoadXml(text);
            XmlNode root = document.ChildNodes[0];
            main = root.Name;
            foreach (XmlNode child in root.ChildNodes.OfType<XmlNode>())
            {
                dict[child.Name] = child.InnerText;
            }

            return dict;
        }

        public static string GetNodeValue_OrNull(this XmlDocument document, string path)
        {
            var node = document.SelectSingleNode(path);
            if (node == null)
                return null;

            return node.InnerText;
        }

        /// <summary>
        /// XmlSerializer instances built with attribute overrides are not reused by the framework,
        /// so one serializer is kept for each type and root-name pair.
        /// </summary>
        private static readonly Dictionary<Tuple<Type, string>, XmlSerializer> serializerCache = new Dictionary<Tuple<Type, string>, XmlSerializer>();

        /// <summary>
        /// The overrides argument is only used when the key is new; a later call with the same type
        /// and root name gets the first serializer. The lock lets concurrent callers share the
        /// dictionary.
        /// </summary>
        private static XmlSerializer GetSerializer(Type type, string rootName, XmlAttributeOverrides overrides)
        {
            var key = Tuple.Create(type, rootName);
            lock (serializerCache)
            {
                XmlSerializer serializer;
                if (!serializerCache.TryGetValue(key, out serializer))
                {
                    serializer = new XmlSerializer(type, overrides);
                    serializerCache[key] = serializer;
                }
                return serializer;
            }
        }

        /// <summary>
        /// The root name is overridden to the selected node's own name, so a type can be read from
        /// an element with any name. Any exception during deserialization is swallowed, and the
        /// method returns false with value left null.
        /// </summary>
        public static bool DeserializeNode(this XmlNode element, string path, Type type, out object value)
        {
            value = null;
            var node = element.SelectSingleNode(path);
            if (node == null)
                return false;

            using (var reader = new XmlNodeReader(node))
            {
                try
                {
                    var serializerOverrides = new XmlAttributeOverrides();
                    var rootOverride = new XmlRootAttribute(node.Name);
                    var attributes = new XmlAttributes { XmlRoot = rootOverride };
                    serializerOverrides.Add(type, attributes);
                    var serializer = GetSerializer(type, node.Name, serializerOverrides);

                    value = serializer.Deserialize(reader);
                }
                catch
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Behaves like the XmlNode overload, but the XPath is evaluated from the document.
        /// </summary>
        public static bool DeserializeNode(this XmlDocument document, string path, Type type, out object value)
        {
            value = null;
            var node = document.SelectSingleNode(path);
            if (node == null)
                return false;

            using (var reader = new XmlNodeReader(node))
            {
                try
                {
                    var serializerOverrides = new XmlAttributeOverrides();
                    var rootOverride = new XmlRootAttribute(node.Name);
                    var attributes = new XmlAttributes { XmlRoot = rootOverride };
                    serializerOverrides.Add(type, attributes);
                    var serializer = GetSerializer(type, node.Name, serializerOverrides);

                    value = serializer.Deserialize(reader);
                }
                catch
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Replaces the selected node with the serialized object. The object is written as a
        /// fragment just after the node through an XPath navigator, and then the original node is
        /// deleted. A null value throws before any lookup, and any later failure returns false.
        /// </summary>
        public static bool SerializeTo(this XmlNode element, string path, Type type, object value)
        {
            if (value == null)
                throw new NullReferenceException();
            var node = element.SelectSingleNode(path);
            if (node == null)
                return false;

            try
            {
                var serializerOverrides = new XmlAttributeOverrides();
                var rootOverride = new XmlRootAttribute(node.Name);
                var attributes = new XmlAttributes {XmlRoot = rootOverride};
                serializerOverrides.Add(type, attributes);

                // Mapping only the empty prefix stops the serializer from adding xmlns:xsi and
                // xmlns:xsd declarations to the written element.
                var xnsEmpty = new XmlSerializerNamespaces(new System.Xml.XmlQualifiedName[] { System.Xml.XmlQualifiedName.Empty });
                xnsEmpty.Add("", "");
                
                XmlSerializer serializer = GetSerializer(type, node.Name, serializerOverrides);
                XmlWriterSettings settings = new XmlWriterSettings {Indent = true, OmitXmlDeclaration = true, ConformanceLevel = ConformanceLevel.Fragment};
                XPathNavigator navigator = node.CreateNavigator();
                
                using (XmlWriter writer = XmlWriter.Create(navigator.InsertAfter(), settings))
                {
                    // The empty comment is written before the element, so it stays in the document
                    // as a sibling where the original node was.
                    writer.WriteComment("");
                    serializer.Serialize(writer, value, xnsEmpty);
                }
                // The writer has been disposed by this point, which is when the inserted content
                // is added. The navigator still points at the original node, so only that node is
                // deleted.
                navigator.DeleteSelf();
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Returns false when the path matches nothing. Once a node is found, value must not be
        /// null, because ToString is called on it.
        /// </summary>
        public static bool SetNodeValue(this XmlNode element, string path, object value)
        {
            var node = element.SelectSingleNode(path);
            if (node == null)
                return false;
            // Formattable values are written with the invariant culture, which ReadFloatAttribute
            // and GetNodeValue read with.
            node.InnerText = value is IFormattable ? ((IFormattable)value).ToString(null, CultureInfo.InvariantCulture) : value.ToString();
            return true;
        }
    }
}
