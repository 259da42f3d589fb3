/*
 * Wraps a lazily created plugin form of type T as a data dialog whose T2 configuration is stored
 * under the PLUGINCONFIG attribute. ShowDialog builds and applies a default configuration when
 * none is loaded, runs BeforeShow, shows the form modally and remembers the result. SetAttribute
 * deserializes saved XML into T2 and applies it to the form. GetAttribute and Attributes give back
 * serialized settings only after an OK close, under the file name from SetAttribute or a generated
 * one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace TallaRo.Data.Dialogs
{
    /// <summary>
    /// Interface for dialogs that work with data file
    /// </summary>
    abstract class PluginDialogBase<T, T2> : IDataDialog, IDisposable, WelreVio.Data.IAttributeContainer
        where T : IPluginForm<T2>, new()
        where T2 : IPluginConfiguration, new()
    {
        #region Dialog interface

        /// <summary>
        /// UI window
        /// </summary>
        internal Form Window
        {
            // Null when the form type does not derive from Form; reading it creates the form.
            get { return Instance as Form; }
        }

        public virtual IPluginForm<T2> NewFormInstance()
        {
            return new T();
        }

        private IPluginForm<T2> formInstance;

        private IPluginForm<T2> Instance
        {
            // Built by NewFormInstance on first access and reused until Dispose clears the field.
            get { return formInstance ?? (formInstance = NewFormInstance()); }
        }

        public void Dispose()
        {
            // Checks the field rather than Instance, which would create a form only to dispose it.
            if (formInstance == null)
                return;

            var form = Instance as Form;
            if (form == null)
                throw new Exception("Invalid plugin interface.");

            form.Dispose();
            formInstance = null;
        }

        private string configPath;
        private DialogResult dialogResult = DialogResult.None;

        public virtual void SetData(object data, string displayName)
        {
            // Data of any other type is ignored, leaving the form and its title unchanged.
            var loadedData = data as Garmetra.Data;
            if (loadedData != null)
            {
                Instance.SetPluginData(loadedData);
                Instance.SetWindowTitle(displayName);
            }
        }

        public virtual object GetData()
        {
            // Reads the field, so asking before any form exists returns null instead of creating
            // one.
            return formInstance != null ? formInstance.GetPluginData() : null;
        }

        /// <summary>
        /// Shows the main window.
        /// </summary>
        /// <param name="owner">Owner control</param>
        /// <returns>A <see cref="DialogResult"/> structure indicates whether user has pressed OK button or closed the window 
        /// using close button or an exception occured.</returns>
        public DialogResult ShowDialog(Control owner)
        {
            var form = Instance as Form;
            if (form == null)
                throw new Exception("Invalid plugin interface.");

            // Runs only while no configuration is loaded; one set through SetAttribute skips this
            // default setup.
            if (Instance.Config == null)
            {
                Instance.Config = Instance.CreateConfig();
                try
                {
                    Instance.ApplySettings();
                }
                catch (OperationCanceledException)
                {
                    // Config is already assigned, so after this cancel the next call skips the
                    // default setup.
                    return DialogResult.Cancel;
                }
            }
            try
            {
                Instance.BeforeShow();
            }
            catch (OperationCanceledException)
            {
                // Cancelling in BeforeShow gives None, unlike the Cancel above, and leaves
                // dialogResult unchanged.
                return DialogResult.None;
            }

            var result = form.ShowDialog(owner);
            // Stored so GetAttribute and Attributes return configuration only after an OK close.
            dialogResult = result;
            return result;
        }
        #endregion
        public void SetResources(List<WelreVio.Data.IDataResource> resources)
        {
            Instance.SetResources(resources);
        }

        public List<WelreVio.Data.IDataResource> GetResources()
        {
            return Instance.GetResources();
        }

        /// <summary>
        /// Gets types of SupportedTypes.
        /// </summary>
        /// <returns>Supported element types.</returns>
        public string[] DataTypes
        {
            get { return GetSupportedTypes(); }
        }

        public abstract string[] GetSupportedTypes();

        protected virtual byte[] PreProcessConfig(byte[] data)
        {
            return data;
        }       

        public WelreVio.Data.IEditorState State { get; set; }

        /// <summary>
        /// Serializes current configuration of configuration form. 
        /// Necessary to store current configuration in xml file.
        /// </summary>
        /// <returns>Serialized configuration, byte array.</returns>
        public byte[] SerializeConfig()
        {
            try
            {
                // Pulls the form's current values into Config before it is written.
                Instance.StoreSettings();

                using (MemoryStream ms = new MemoryStream())
                {
                    var serializer = new XmlSerializer(typeof(T2), new XmlAttributeOverrides());
                    serializer.Serialize(ms, Instance.Config);
                    return ms.ToArray();
                }
            }
            catch
            {
            }
            // Any failure in storing or serializing gives an empty array, never null.
            return new byte[0];
        }

        /// <summary>
        /// Deserializes configuration to the current configurator instance.
        /// </summary>
        /// <param name="data">Configuration to be deserialized.</param>
        public T2 DeserializeConfig(byte[] data)
        {
            // Missing, empty or malformed data all give a default-constructed configuration
            // instead of an error.
            if (data == null || data.Length == 0)
                return new T2();

            var serializer = new XmlSerializer(typeof(T2), new XmlAttributeOverrides());
            using (var ms = new MemoryStream(data, false))
            {
                try
                {
                    return (T2)serializer.Deserialize(ms);
                }
                catch (Exception)
                {
                    return new T2();
                }
            }
        }

        public virtual void SetAttribute(string name, string fileName, byte[] data)
        {
            // Other attribute names are silently ignored.
            if (name != "PLUGINCONFIG")
                return;

            var configData = PreProcessConfig(data);

            Instance.Config = DeserializeConfig(configData);
            Instance.Config.Verify();
            if (Instance.Config == null)
                Instance.Config = new T2();

            // Kept so later saves reuse this name instead of generating a new one.
            configPath = fileName;
            Instance.ApplySettings();
        }

        private Tuple<string, byte[]> GetModelAttribute()
        {
            // Generated once, then reused by every later call.
            if (configPath == null)
                configPath = Instance.GenerateNewFileName();

            return new Tuple<string, byte[]>(configPath, SerializeConfig());
        }

        public Tuple<string, byte[]> GetAttribute(string name)
        {
            if (name != "PLUGINCONFIG")
                throw new Exception("Invalid attribute type.");

            if (dialogResult != DialogResult.OK)
                return null;

            return GetModelAttribute();
        }


        // AttributeContainer interface
        public virtual IEnumerable<Tuple<string, string, byte[]>> Attributes()
        {
            var config = GetModelAttribute();
            // GetModelAttribute runs first, so settings are stored and a name may be generated
            // even when nothing is yielded; since SerializeConfig never returns null, only the OK
            // check stops the yield.
            if (config.Item2 == null || dialogResult != DialogResult.OK)
                yield break;

            yield return new Tuple<string, string, byte[]>("PLUGINCONFIG", config.Item1, config.Item2);
        }
    }
}
