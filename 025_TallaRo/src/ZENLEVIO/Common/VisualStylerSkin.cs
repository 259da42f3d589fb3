/*
 * Loads a skin from an XML stream. Each Part element becomes a SkinPart keyed by name, ignoring
 * case, and each Image element with a Name attribute stores the base64-decoded bytes of its Data
 * child. Images are decoded into Image objects lazily, the first time GetPart returns a part that
 * refers to one. FromStream is the only way to get an instance and returns null if parsing throws
 * anything. Dispose disposes every part and empties both dictionaries.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Xml;

#endregion

namespace ZENLEVIO.Common
{
    internal class VisualStylerSkin : IDisposable
    {
        #region Public Methods

        public static VisualStylerSkin FromStream(Stream stream)
        {
            try
            {
                VisualStylerSkin skin = new VisualStylerSkin();
                skin.Parse(stream);
                return skin;
            }
            catch (Exception)
            {
                return null;
            }
        }

        #endregion

        #region Private Methods

        private VisualStylerSkin()
        {
        }

        private void Parse(Stream stream)
        {
            using (XmlReader reader = XmlReader.Create(stream))
            {
                reader.MoveToContent();

                while (reader.Read())
                {
                    // A part whose constructor throws FormatException is skipped. A repeated part
                    // name makes Add throw ArgumentException, which ends parsing, so FromStream
                    // returns null.
                    if (reader.NodeType == XmlNodeType.Element && reader.Name == "Part")
                    {
                        try
                        {
                            SkinPart item = new SkinPart(reader);
                            this.parts.Add(item.Name, item);
                        }
                        catch (FormatException)
                        {
                        }
                    }
                    else if (reader.NodeType == XmlNodeType.Element && reader.Name == "Image" && reader.MoveToAttribute("Name"))
                    {
                        string name = reader.Value;
                        // Image names are case-sensitive, unlike part names, and a repeated image
                        // name also ends parsing.
                        this.images.Add(name, this.ReadImageData(reader));
                    }
                }
            }
        }

        /// <summary>
        /// Reads forward to the first Data element inside the current Image and decodes it. Returns
        /// null if the Image ends first.
        /// </summary>
        private byte[] ReadImageData(XmlReader reader)
        {
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element && reader.Name == "Data")
                {
                    return Convert.FromBase64String(reader.ReadElementContentAsString());
                }

                if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "Image")
                {
                    break;
                }
            }

            return null;
        }

        #endregion

        #region Part Access

        public SkinPart GetPart(string name)
        {
            // An unknown name returns null.
            if (!this.parts.ContainsKey(name))
            {
                return null;
            }
            SkinPart skinPart = this.parts[name];
            // If decoding fails, including when no image has that name, ImageFile is cleared.
            // Later calls then skip the retry and return the part with no image.
            if (!string.IsNullOrEmpty(skinPart.ImageFile) && skinPart.Image == null)
            {
                try
                {
                    byte[] imageData = this.images[skinPart.ImageFile];
                    // The stream is left open for the image's lifetime, as GDI+ images expect
                    // their stream to stay open.
                    MemoryStream ms = new MemoryStream(imageData);
                    skinPart.Image = Image.FromStream(ms);
                }
                catch (Exception)
                {
                    skinPart.Image = null;
                    skinPart.ImageFile = null;
                }
            }
            return skinPart;
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            foreach (var value in this.parts.Values)
            {
                value.Dispose();
            }
            this.parts.Clear();
            this.images.Clear();
        }

        #endregion

        #region Private Members

        private Dictionary<string, SkinPart> parts = new Dictionary<string, SkinPart>(StringComparer.OrdinalIgnoreCase);
        private Dictionary<string, byte[]> images = new Dictionary<string, byte[]>();

        #endregion
    }
}
