using System;
using System.Collections.Generic;
using System.Linq;
using Garmetra;
using System.Windows.Forms;
using System.IO;
using WelreVio.Data;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace TallaRo.Data.Dialogs
{
    public class PluginDialogStaticImage : IDataDialog, IDisposable
    {
        /// <summary>
        /// These are the Garmetra type names this plugin handles, used by IsTypeSupported. SetData
        /// accepts only these two names.
        /// </summary>
        static readonly string[] dataTypes = new string[]{"StaticImage","HmiIcon"};


        Blob dataBlob;
        PluginType pluginType; 

        private sealed class ImageSerializationBinder : SerializationBinder
        {
            /// <summary>
            /// Only types assignable to Image are resolved. Names that cannot be resolved, or any
            /// other type, raise SerializationException.
            /// </summary>
            public override System.Type BindToType(string assemblyName, string typeName)
            {
                System.Type type = System.Type.GetType(typeName + ", " + assemblyName, false);
                if (type != null && typeof(System.Drawing.Image).IsAssignableFrom(type))
                    return type;
                throw new SerializationException("Unexpected type in image data: " + typeName);
            }
        }

        private byte[] SerializeObject(object image)
        {
            using ( Stream stream = new MemoryStream() )
            {
                var formatter = new BinaryFormatter();
                formatter.Serialize(stream,image);
                // The stream must be rewound first, otherwise ReadBytes starts at the end and
                // returns an empty array.
                stream.Position = 0;
                using(BinaryReader reader = new System.IO.BinaryReader(stream))
                {
                    return reader.ReadBytes((int)stream.Length);
                }
            }
        }

        private T DeserializeObject<T>(byte[] data)
        {
            T result;
            //backward compatibility
            //older data was written with an extra 12-byte header before the serialized object
            if (data.Length >= 8 && this.dataBlob.Size - BitConverter.ToInt32(data, 0) - 12 < 4 && BitConverter.ToInt32(data, 4) == 0 && BitConverter.ToInt32(data, 8) == 0)
            {
                using (Stream stream = new MemoryStream(data, false))
                {
                    stream.Seek(12, SeekOrigin.Begin); //skip the faulty header
                    var formatter = new BinaryFormatter();
                    formatter.Binder = new ImageSerializationBinder();
                    result = (T)formatter.Deserialize(stream);
                }
            }
            else
            {
                using (Stream stream = new MemoryStream(data, false))
                {
                    var formatter = new BinaryFormatter();
                    formatter.Binder = new ImageSerializationBinder();
                    result = (T)formatter.Deserialize(stream);
                }
            }

            return result;
        }

        #region IDataDialog Members

        /// <summary>
        /// Gets or sets the state of editor. Do not use this property.
        /// </summary>
        public WelreVio.Data.IEditorState State
        {
            get
            {
                // Always null, and the setter ignores its value, so no editor state is kept.
                return null;
            }
            set
            {
            }
        }

        /// <summary>
        /// Sets data which should be shown.
        /// </summary>
        /// <param name="data">An instance of GARMETRA.Data to show in editor.</param>
        /// <param name="displayName">Display name.</param>
        public void SetData(object data, string displayName)
        {
            Garmetra.Data garmetraData = data as Garmetra.Data;
            // Rejected data clears dataBlob but leaves pluginType from the previous call.
            if (garmetraData != null && garmetraData.GetRootType().Kind == TypeKind.BLOB)
            {
                if(garmetraData.Type.Name =="StaticImage" ||garmetraData.Type.Name =="HmiIcon")
                {
                    this.dataBlob = garmetraData.asBlob();
                    this.pluginType = garmetraData.Type.Name == "HmiIcon" ? PluginType.Icon : PluginType.StaticImage;
                }
                else
                {
                    this.dataBlob = null;
                }
            }
            else
            {
                this.dataBlob = null;
            }
        }

        /// <summary>
        /// Shows the dialog.
        /// </summary>
        /// <returns>Dialog result.</returns>
        public DialogResult ShowDialog(Control owner)
        {
            using (var imageDialog = new ImageDialog())
            {
                // This must come before ImageValue or IconValue is assigned, because their setters
                // refresh the view according to PluginType.
                imageDialog.PluginType = this.pluginType;
                try
                {
                    if (this.dataBlob != null && dataBlob.Data != null && dataBlob.Size != 0)
                    {
                        if(this.pluginType == PluginType.StaticImage)
                            imageDialog.ImageValue = DeserializeObject<System.Drawing.Image>(dataBlob.Data);
                        else
                            imageDialog.IconValue = DeserializeObject<byte[]>(dataBlob.Data);
                    }
                }
                catch (Exception)
                {
                    imageDialog.IconValue = null;
                    imageDialog.ImageValue = null;
                }

                DialogResult dialogResult = imageDialog.ShowDialog(owner);
                if (dialogResult == DialogResult.OK)
                {
                  
                    // When SetData gave no usable blob, a new one is created on OK, typed to match
                    // pluginType.
                    if (this.dataBlob == null)
                    {
                        BlobType blobType = new BlobType();
                        blobType.SetSetting(TypeSettings.ACCESS, true);
                        Garmetra.Type type = this.pluginType == PluginType.StaticImage ? new TypeDef("StaticImage", blobType) : new TypeDef("HmiIcon", blobType);
                        dataBlob = type.NewData().asBlob();
                    }
                    if (this.pluginType == PluginType.StaticImage && imageDialog.ImageValue != null)
                    {
                        dataBlob.Data = SerializeObject(imageDialog.ImageValue);
                    }
                    else if (this.pluginType == PluginType.Icon && imageDialog.IconValue != null)
                    {
                        // Icon bytes are stored as a serialized byte array, which matches
                        // DeserializeObject<byte[]> on the next load.
                        dataBlob.Data = SerializeObject(imageDialog.IconValue);
                    }
                    else
                    {
                        // Clearing the dialog and pressing OK stores null data rather than
                        // removing the blob.
                        dataBlob.Data = null;
                    }
                }

                // On Cancel, dataBlob is left exactly as SetData set it.
                return dialogResult;
            }
        }

        /// <summary>
        /// Returns data which are set in dialog.
        /// </summary>
        /// <returns>An instance of GARMETRA.Data.</returns>
        public object GetData()
        {
            // This is null if SetData rejected the data and the dialog was not confirmed with OK.
            return this.dataBlob;
        }

        /// <summary>
        /// Names of types which this plugin supports.
        /// </summary>
        public string[] DataTypes
        {
            get
            {
                return dataTypes;
            }
        }

        /// <summary>
        /// Sets resources which are associated with the working document.
        /// </summary>
        /// <param name="resources">List of resources.</param>
        /// <remarks>In this methos yoy should make your own copy of the resource data.</remarks>
        public void SetResources(List<IDataResource> resources)
        {
        }

        /// <summary>
        /// Returns resources which are associated with the plugin data.
        /// </summary>
        /// <returns>List of plugin resources.</returns>
        /// <remarks>In this method you should return copies of all your resources.</remarks>
        public List<IDataResource> GetResources()
        {
            // Returns null, not an empty list.
            return null;
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Disposes the plugin.
        /// </summary>
        public void Dispose()
        {
        }

        #endregion


        /// <summary>
        /// If this plugin supports specific data type.
        /// </summary>
        /// <param name="typeName">Data type name.</param>
        /// <returns>True if data type is supported, false otherwise.</returns>
        public static bool IsTypeSupported(string typeName)
        {
            // This is an exact, case-sensitive match against the two names.
            return dataTypes.Contains(typeName);
        }

    }

    enum PluginType
    {
        StaticImage,
        Icon
    }
}
