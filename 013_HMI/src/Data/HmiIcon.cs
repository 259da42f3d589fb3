using System;
using System.Drawing;
using System.IO;
using System.Runtime.Serialization;

namespace HMI.Data
{
    /// <summary>
    /// Custom HMI framework icon container, which can be serialized.
    /// </summary>
    [Serializable]
    public class HmiIcon:ISerializable
    {
        /// <summary>
        /// Icon and raw bytes are kept side by side: the Icon for display, the bytes so the icon
        /// can be serialised unchanged.
        /// </summary>
        private readonly Icon _icon;

        private readonly byte[] _internalIconData;

        /// <summary>
        /// Constructor for serialized data processing. 
        /// </summary>
        /// <param name="iconData">Icon Data representing icon file</param>
        public HmiIcon(byte[] iconData)
        {
            // The Icon is built while the stream is open; the original array is kept so
            // serialisation writes back exactly the input bytes.
            using (var ms = new MemoryStream(iconData))
            {
                this._icon = new Icon(ms);
            }
            this._internalIconData = iconData;
        }

        /// <summary>
        /// The caller must keep iconImage and iconData consistent, because only iconData is
        /// serialised.
        /// </summary>
        internal HmiIcon(Icon iconImage, byte[] iconData)
        {
            this._icon = iconImage;
            this._internalIconData = iconData;
        }

        public Icon Icon
        {
            get { return this._icon; }
        }

        public byte[] IconData
        {
            get { return this._internalIconData; }
        }

        #region ISerializable Members

        /// <summary>
        /// Serialization constructor
        /// </summary>
        /// <param name="info">Serialization info</param>
        /// <param name="context">Serialization context</param>
        public HmiIcon(SerializationInfo info, StreamingContext context)
        {
            // Only the raw bytes are stored, under "iconData"; the Icon is always rebuilt from
            // them on deserialisation.
            this._internalIconData = (byte[])info.GetValue("iconData", typeof(byte[]));
            using (var ms = new MemoryStream(this._internalIconData))
            {
                this._icon = new Icon(ms);
            }
        }
        /// <summary>
        /// Get object data for serialization
        /// </summary>
        /// <param name="info">Serialization info</param>
        /// <param name="context">Serialization context</param>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            //Serialize icon data
            info.AddValue("iconData", this._internalIconData);
        }

        #endregion
    }
}
