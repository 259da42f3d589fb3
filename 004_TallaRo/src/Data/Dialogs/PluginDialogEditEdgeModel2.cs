/*
 * Property dialog for edge models, identified by the type string EdgeModel2.
 */
using System.Windows.Forms;
using TallaRo.Data.Dialogs.Properties;
using ZENLEVIO.Controls;

namespace TallaRo.Data.Dialogs
{
  internal class PluginDialogEditEdgeModel2 : PluginDialogEditModel
  {
    private const string SupportedType = "EdgeModel2";

    public PluginDialogEditEdgeModel2() : base(true)
    {
    }

    public override string SupportedDataType()
    {
      return SupportedType;
    }

    public static bool IsTypeSupported(string typeName)
    {
      // Exact, case-sensitive comparison; a null typeName throws instead of returning false.
      return typeName.Equals(SupportedType);
    }
  }
}
