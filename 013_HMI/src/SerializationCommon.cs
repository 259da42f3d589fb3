using System;
using System.IO;
using System.IO.Compression;
using System.Text.RegularExpressions;
using System.Xml;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;

namespace HMI
{
    /// <summary>
    /// Common serialization library used by HMI Editor and Runtime.
    /// </summary>
    public static class SerializationCommon
    {
        #region Binary serialization

        /// <summary>
        /// Lets BinaryFormatter bind only the declared property type and the fixed list below. Any
        /// other type name in the stream throws, so it is never created.
        /// </summary>
        private sealed class TypeWhitelistSerializationBinder : SerializationBinder
        {
            private Type propertyType;

            public TypeWhitelistSerializationBinder(Type type)
            {
                propertyType = type;
            }

            /// <summary>
            /// Assemblies match when the simple names are equal and the public key tokens are both
            /// absent or equal byte for byte. Version and culture are not compared.
            /// </summary>
            private bool CompareAssemblyName(AssemblyName a, AssemblyName b)
            {
                if (a == null || b == null)
                    throw new ArgumentNullException();

                if (a.Name != b.Name)
                    return false;

                byte[] atok = a.GetPublicKeyToken();
                byte[] btok = b.GetPublicKeyToken();

                // Neither assembly is signed, so the simple name alone decides.
                if (atok == null && btok == null)
                    return true;

                if (atok == null || btok == null || atok.Length != btok.Length)
                    return false;

                for (int i = 0; i < atok.Length; i++)
                {
                    if (atok[i] != btok[i])
                        return false;
                }

                return true;
            }

            /// <summary>
            /// Strips "Version=…" and "Culture=…" parts, with a trailing comma and spaces, from
            /// generic names only. Generic type arguments then match across assembly versions. A
            /// name without both '`' and '[' comes back unchanged.
            /// </summary>
            private static string SimplifyTypeName(string name)
            {
                if (string.IsNullOrEmpty(name) || name.IndexOf('`') < 0 || name.IndexOf('[') < 0)
                    return name;

                return Regex.Replace(name, @"((Version\=[0-9\.]+)|(Culture\=[a-zA-Z\-]+))\,?\s*", string.Empty);
            }

            /// <summary>
            /// Returning null tells the formatter to resolve the type itself. This binder only
            /// decides whether binding may go on.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                AssemblyName aname = new AssemblyName(assemblyName);

                // An exact full-name match is tried first. Generic names get a second, simplified
                // pass below.
                if (propertyType.FullName == typeName && CompareAssemblyName(propertyType.Assembly.GetName(), aname))
                        return null; // default

                foreach (Type type in TypesWhitelist)
                {
                    if (type.FullName == typeName && CompareAssemblyName(type.Assembly.GetName(), aname))
                        return null; // default
                }

                //For generic types, the version may be a problem.
                //We try to simplify names and to compare assembly names in any case.
                if (typeName.IndexOf('`') >= 0)
                {
                    // typeName is overwritten here, so the exception below shows the simplified
                    // name for generic types.
                    typeName = SimplifyTypeName(typeName);

                    if (SimplifyTypeName(propertyType.FullName) == typeName && CompareAssemblyName(propertyType.Assembly.GetName(), aname))
                        return null; // default

                    foreach (Type type in TypesWhitelist)
                    {
                        if (SimplifyTypeName(type.FullName) == typeName && CompareAssemblyName(type.Assembly.GetName(), aname))
                            return null; // default
                    }
                }

                throw new InvalidOperationException(string.Format("Creation of type \"{0}\" is not allowed when deserializing a property of type \"{1}\".",
                    typeName, propertyType.FullName));
            }

            /// <summary>
            /// Allowed inside any property whatever its declared type, e.g. a Bitmap stored in an
            /// Image-typed property.
            /// </summary>
            private static readonly Type[] TypesWhitelist =
            {
                typeof(string),
                typeof(DateTime),
                typeof(decimal),
                typeof(Bitmap),
                typeof(Metafile),
                typeof(Point),
                typeof(PointF),
                typeof(Size),
                typeof(SizeF),
                typeof(Font),
                typeof(Icon),
                typeof(Color),
                typeof(Image),
                typeof(System.Windows.Forms.Cursor)
            };
        }

        /// <summary>
        /// Stored form is BinaryFormatter output, deflate-compressed, then Base64 as the text of a
        /// &lt;Data&gt; element. BinaryDeserializeObject undoes these steps in reverse order.
        /// </summary>
        private static XmlNode BinarySerializeObject(object value, XmlDocument ownerDocument)
        {
            byte[] blob;

            using (Stream stream = new MemoryStream())
            {
                // leaveOpen is true so the MemoryStream can still be read after the deflate stream
                // is closed.
                using (DeflateStream zip = new DeflateStream(stream, CompressionMode.Compress, true))
                {
                    BinaryFormatter formatter = new BinaryFormatter();
                    formatter.Serialize(zip, value);
                    zip.Close(); // otherwise blob is corrupt due to unflushed content

                    // Rewind so the compressed bytes are read from the start.
                    stream.Position = 0;
                    using (BinaryReader r = new BinaryReader(stream))
                    {
                        blob = r.ReadBytes((int)stream.Length);
                    }
                }
            }

            XmlElement dataNode = ownerDocument.CreateElement("Data");
            XmlNode dataBlock = ownerDocument.CreateTextNode(Convert.ToBase64String(blob));
            dataNode.AppendChild(dataBlock);

            return dataNode;
        }

        /// <summary>
        /// Returns null unless exactly one &lt;Data&gt; element exists. GetElementsByTagName
        /// searches all descendants, not just direct children.
        /// </summary>
        internal static object BinaryDeserializeObject(XmlElement propertyNode, Type propertyType)
        {
            XmlNodeList dataNodes = propertyNode.GetElementsByTagName("Data");

            if (dataNodes.Count != 1)
                return null;

            byte[] data;

            try
            {
                data = Convert.FromBase64String(dataNodes[0].InnerText);
            }
            catch (Exception ex)
            {
                throw new ApplicationException("Parse error in data deserialization.", ex);
            }

            using (Stream stream = new MemoryStream(data, false))
            {
                using (DeflateStream unzip = new DeflateStream(stream, CompressionMode.Decompress))
                {
                    var formatter = new BinaryFormatter();
                    // The binder must be set before Deserialize, or every type in the stream could
                    // be created.
                    formatter.Binder = new TypeWhitelistSerializationBinder(propertyType);

                    try
                    {
                        return formatter.Deserialize(unzip);
                    }
                    catch (Exception ex)
                    {
                        throw new ApplicationException("Data decompression/deserialization error. " + ex.Message, ex);
                    }
                }
            }
        }
        #endregion

        #region Property Serialization
        /// <summary>
        /// Serialize a property within a given property node in a given XML document.
        /// </summary>
        /// <param name="property">Property to serialize.</param>
        /// <param name="obj">Object which <paramref name="property"/> belongs to.</param>
        /// <param name="propertyNode">Where in the XML document do store property information.</param>
        /// <returns>True if the property has been serialized, False otherwise (e.g. unsupported property type).</returns>
        public static bool SerializeProperty(PropertyDescriptor property, object obj, XmlNode propertyNode)
        {
            // Ignore read only and array-type properties
            if (property.IsReadOnly || property.PropertyType.IsInterface || property.PropertyType.IsArray)
                return false;

            // Get the property value and store it to the given node.
            object value = property.GetValue(obj);

            // A null value is written as an empty <Null/> element. DeserializeProperty checks for
            // it before trying any converter.
            if (value == null)
            {
                XmlNode nullProperty = propertyNode.OwnerDocument.CreateElement("Null");
                propertyNode.AppendChild(nullProperty);
                return true;
            }
            
            // Use type converter if available (primarily to store Point, Size, Color, GUID, etc.)
            if (property.Converter != null && property.Converter.CanConvertTo(typeof(string)) && property.Converter.CanConvertFrom(typeof(string)))
            {
                string propValue = property.Converter.ConvertToInvariantString(value);
                
                XmlNode propNode;
                // Empty or whitespace-only strings go into CDATA. This keeps them from being
                // dropped as insignificant whitespace when the document is loaded again.
                if (string.IsNullOrWhiteSpace(propValue))
                    propNode = propertyNode.OwnerDocument.CreateCDataSection(propValue ?? string.Empty);
                else
                    propNode = propertyNode.OwnerDocument.CreateTextNode(propValue);

                propertyNode.AppendChild(propNode);
                return true;
            }

            // If a property type is serializable than use serialization.
            if (property.PropertyType.IsSerializable)
            {
                // Fallback only for serializable types without a two-way string converter. The
                // <Data> element is nested inside the property node.
                propertyNode.AppendChild(BinarySerializeObject(value, propertyNode.OwnerDocument));
                return true;
            }

            return false;
        }

        /// <summary>
        /// Deserialize a property in a given object from a given XML node using the property's type converter
        /// or binary deserialization (if the property type is serializable).
        /// </summary>
        /// <param name="property">Property to be deserialized.</param>
        /// <param name="obj">Object which <paramref name="property"/> belongs to.</param>
        /// <param name="propertyNode">Where in <paramref name="propertyNode"/> is the property stored.</param>       
        public static void DeserializeProperty(PropertyDescriptor property, object obj, XmlElement propertyNode)
        {
            if (property == null)
                throw new ArgumentNullException("property");

            if (obj == null)
                throw new ArgumentNullException("obj");

            if (propertyNode == null)
                throw new ArgumentNullException("propertyNode");

            // Same exclusions as SerializeProperty, but here they throw instead of returning
            // false.
            if (property.IsReadOnly || property.PropertyType.IsInterface || property.PropertyType.IsArray)
                throw new InvalidOperationException("Unable to write to property.");

            // Note: This segment was inserted to handle properties assigned with HMI.Data.GarmetraConverters.NullValueConverter.
            // Such property should be stored as "<Null/>" so that this code fragment reads it properly.
            if (propertyNode["Null"] != null)
            {
                // <Null/> wins over any text or data also present in the node.
                property.SetValue(obj, null);
                return;
            }

            // Use the type converter if possible to convert any data saved to string.
            if (property.Converter != null && property.Converter.CanConvertTo(typeof(string)) && property.Converter.CanConvertFrom(typeof(string)))
            {
                // InnerText covers both the plain text and the CDATA forms written by
                // SerializeProperty.
                object value = property.Converter.ConvertFromInvariantString(propertyNode.InnerText);
                property.SetValue(obj, value);
                return;
            }

            // If a property type is serializable than use serialization.
            if (property.PropertyType.IsSerializable)
            {
                // A null result (no <Data> or more than one) leaves the current property value
                // unchanged.
                object value = BinaryDeserializeObject(propertyNode, property.PropertyType);
                if (value != null)
                    property.SetValue(obj, value);
            }
            else
            {
                throw new InvalidOperationException(string.Format("Unable to deserialize value of type \"{0}\".", property.PropertyType.Name));
            }
        }
        #endregion
    }
}
