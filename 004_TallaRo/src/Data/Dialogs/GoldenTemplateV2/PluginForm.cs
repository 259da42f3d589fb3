/*
 * Hosts the editor in the plugin framework. Initialize builds the model from the saved
 * PLUGINCONFIG bytes, or creates a new one, and wires model, view and controller together.
 * BeforeShow restores thumbnails and starts the view. Closed writes the model back and publishes
 * the trained result when the dialog ended with OK.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using TallaRo.Data.Dialogs.TrainingEditorBase;
using WelreVio.Data;

namespace TallaRo.Data.Dialogs.GoldenTemplateV2
{
    internal class PluginForm : TrainingEditorBase<View, Controller, Model>
    {
        public override void Initialize(ITrainingEditorBaseView newView)
        {
            this.view = (View)(newView ?? new View());
            this.controller = new Controller();

            if(this.Attributes.TryGetValue("PLUGINCONFIG", out var config))
            {
                byte[] configurationData = config.Item2;
                // This runs outside the try, so invalid XML or a newer saved version propagates
                // out of Initialize instead of falling back to a new model.
                bool wasChanged = Controller.ApplyBackwardCompatibility(ref configurationData);

                try
                {
                    this.model = Model.Deserialize(configurationData);
                    if(wasChanged)
                        this.controller.MarkChangedAfterBackwardFixing();
                }
                catch
                {
                    this.view.AddLoadingError(Translator.Tr("Application was unable to read saved configuration. File of type AVCONFIG is corrupted or missing."));
                    this.model = new Model();
                }
            }
            else
            {
                this.model = new Model();
            }

            this.model.SetData(this.Data);
            this.model.SetController(this.controller);
            this.view.SetController(this.controller);
            this.controller.SetModel(this.model);
            this.controller.SetView((View)this.view);

            // Relative image paths are resolved against the project file's directory; without that
            // resource the working directory stays null.
            var prop = this.Resources?.OfType<ProjectLocationResource>().FirstOrDefault();

            if(prop != null)
            {
                this.model.SetWorkingDirectory(Path.GetDirectoryName(prop.Path));
            }
        }

        public override void BeforeShow(out bool cancel)
        {
            base.BeforeShow(out cancel);
            // Element parents and thumbnails must be restored before InitializeView lists the
            // elements and shows the first one.
            this.controller.RestoreDataAfterDeserialization();
            this.controller.InitializeView();
        }

        public override DialogResult Closed()
        {
            if (Result != DialogResult.OK)
                return base.Closed();

            string configName = null;
            if(this.Attributes.TryGetValue("PLUGINCONFIG", out var config))
                configName = config.Item1;

            if(configName == null)
            {
                // With no earlier configuration, a fresh file name is generated from the supported
                // data type.
                configName = PluginHelper.GenerateNewFileName(Plugin.AcceptedTypes[0]);
            }

            this.Attributes["PLUGINCONFIG"] = Tuple.Create(configName, this.model.Serialize());
            this.Data = this.model.GetResultData();

            GC.Collect(); //Needed for immediate exe memory release (because of our unmanaged libs)

            return base.Closed();
        }
    }
}
