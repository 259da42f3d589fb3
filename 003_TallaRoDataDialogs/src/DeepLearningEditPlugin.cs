/*
 * Marks a fixed set of deep-learning model type names as editable through the inherited
 * text-editing plugin; the list is built once, when the class is first used.
 */
using System.Linq;
using Garmetra;
using TallaRo.Data.InlineEditors;

namespace TallaRo.Data.Dialogs
{
  internal class DeepLearningEditPlugin : PluginEditText
  {
    private static readonly string[] dataTypes;

    static DeepLearningEditPlugin()
    {
      dataTypes = new[] { "DeepModel", "ClassifyObjectModelDirectory", "DetectFeaturesModelDirectory", "DetectAnomalies1ModelDirectory",
                        "DetectAnomalies2ModelDirectory", "SegmentInstancesModelDirectory", "LocatePointsModelDirectory",
                        "LocateObjectsModelDirectory", "ReadCharactersModelDirectory"};
    }

    /// <summary>
    /// Compares exactly and case-sensitively with Contains, so a null or differently cased name
    /// returns false.
    /// </summary>
    public static bool IsTypeSupported(string typeName)
    {
      return dataTypes.Contains(typeName);
    }
  }
}
