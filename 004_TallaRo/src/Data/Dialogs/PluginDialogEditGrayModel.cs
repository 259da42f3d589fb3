
/*
 * Dialog variant for gray models, built with the GrayModel model type and matched by the exact
 * type string GrayModel.
 */
namespace TallaRo.Data.Dialogs
{
  internal class PluginDialogEditGrayModel : PluginDialogEditModel
  {
    private const string SupportedType = "GrayModel";

    public PluginDialogEditGrayModel() : base(ModelType.GrayModel)
    {
    }

    public override string SupportedDataType()
    {
      return SupportedType;
    }

    public static bool IsTypeSupported(string typeName)
    {
      return typeName.Equals(SupportedType);
    }
  }
}
