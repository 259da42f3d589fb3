/*
 * Hosts the calibration editor as a plugin. Initialize builds the view, controller and model,
 * loads the model from the bytes stored under the PLUGINCONFIG attribute, and links the three to
 * each other. BeforeShow then restores the deserialized data and fills the view. Closed writes the
 * model back into PLUGINCONFIG and Data only when the dialog ends with OK.
 */
using System;
using System.Linq;
using TallaRo.Data.Dialogs.TrainingEditorBase;
using System.IO;
using System.Windows.Forms;

namespace TallaRo.Data.Dialogs.CalibrationV2
{
  internal class PluginForm : TrainingEditorBase<View, Controller, Model>
  {
    public override void Initialize(ITrainingEditorBaseView newView)
    {
      // A supplied view must be a View, or the cast throws InvalidCastException.
      view = newView == null ? new View() : (View)newView;
      controller = new Controller();

      if (Attributes.TryGetValue("PLUGINCONFIG", out var dset))
      {
        byte[] dset2 = dset.Item2;
        // May rewrite the bytes in place. When it reports a fix, the controller is marked changed,
        // but only if deserialization then succeeds.
        var bcFixing = Controller.ApplyBackwardCompability(ref dset2);
        try
        {
          model = Model.Deserialize(dset2);
          if (bcFixing)
            controller.MarkChangedAfterBackwardFixing();
        }
        catch
        {
          view.AddLoadingError(Translator.Tr("Application was unable to read saved configuration. File of type AVCONFIG is corrupted or missing."));
          model = new Model();
        }
      }
      else
        model = new Model();

      model.SetData(this.Data);
      model.SetModelType(this.Data.TypeName);
      model.SetController(controller);
      view.SetController(controller);
      controller.SetModel(model);
      controller.SetView((View)view);

      // Without resources, the controller gets no background images and the model gets no working
      // directory.
      if (Resources == null) return;

      var filteredResources = Resources.OfType<WelreVio.Data.BackgroundImageResource>().Where(bgImage => bgImage.Image != null && bgImage.Image.TypeName == "Image").ToList();
      controller.SetResources(filteredResources);
      var locationResource = Resources.OfType<WelreVio.Data.ProjectLocationResource>().FirstOrDefault();
      if(locationResource != null)
        model.SetWorkingDirectory(Path.GetDirectoryName(locationResource.Path));
    }

    public override void BeforeShow(out bool cancel)
    {
      base.BeforeShow(out cancel);
      controller.RestoreDataAfterDeserialization();
      controller.InitializeView();
    }

    public override DialogResult Closed()
    {
      if (Result == DialogResult.OK)
      {

        string config = null;
        if (Attributes.TryGetValue("PLUGINCONFIG", out var generatedSettings))
          config = generatedSettings.Item1;
        // Keeps the existing config name and generates a new one from the plugin type only when
        // none is stored yet.
        config = config ?? PluginHelper.GenerateNewFileName(model.PluginType.ToString());
        Attributes["PLUGINCONFIG"] = Tuple.Create(config, model.Serialize());

        this.Data = model.GetResultData();

        GC.Collect();
      }
      return base.Closed();
    }
  }
}
