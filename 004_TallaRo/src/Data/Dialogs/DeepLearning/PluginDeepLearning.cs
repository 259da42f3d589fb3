using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using WelreVio.Data;
using TallaRo.Data.Dialogs.DeepLearning.Config;

namespace TallaRo.Data.Dialogs.DeepLearning
{
    /// <summary>
    /// Dialog editor of a deep-learning model folder: opens the deep-learning editor on the value's
    /// folder, in the training mode of the value's type, and hands the chosen folder back.
    /// </summary>
    public class PluginDeepLearning : IDataDialog
    {
        /// <summary>
        /// The model-folder types of the inline editor that have a training mode.
        /// </summary>
        private static readonly string[] dataTypes = Enum.GetValues(typeof(TrainingMode)).Cast<TrainingMode>()
            .Where(mode => mode != TrainingMode.NotSet).Select(ConfigurationFactory.GetTypeFromMode)
            .Where(DeepLearningEditPlugin.IsTypeSupported).ToArray();

        private Garmetra.Data data;
        private List<IDataResource> resources;

        public static bool IsTypeSupported(string typeName)
        {
            return dataTypes.Contains(typeName);
        }

        public string[] DataTypes
        {
            get { return dataTypes; }
        }

        public void SetData(object data, string displayName)
        {
            this.data = data as Garmetra.Data;
        }

        public object GetData()
        {
            return data;
        }

        /// <summary>
        /// A relative model folder is taken against the saved project's folder; before the project is
        /// saved, against none.
        /// </summary>
        public DialogResult ShowDialog(Control owner)
        {
            var location = resources?.OfType<ProjectLocationResource>().FirstOrDefault();
            string workingDirectory = location != null ? Path.GetDirectoryName(location.Path) : string.Empty;
            string modelDirectory = data.asString().Value;
            var result = DeepLearningController.Run(owner, new DeepLearningPluginCreator(), workingDirectory, ref modelDirectory,
                ConfigurationFactory.GetModeFromType(data.TypeName), null, new List<CustomAttribute>());
            if (result == DialogResult.OK)
                data.asString().Value = modelDirectory;
            return result;
        }

        public void SetResources(List<IDataResource> resources)
        {
            this.resources = resources;
        }

        public List<IDataResource> GetResources()
        {
            return resources;
        }

        public IEditorState State { get; set; }

        public void Dispose()
        {
        }
    }
}
