/*
 * Registers the editor for data of type GoldenTemplate2Model; IsTypeSupported is an exact,
 * case-sensitive match against that list.
 */
using System.Linq;
using TallaRo.Data.Dialogs.TrainingEditorBase;

namespace TallaRo.Data.Dialogs.GoldenTemplateV2
{
    internal class Plugin : TrainingEditorPluginBase<PluginForm>
    {
        public static readonly string[] AcceptedTypes = new string[] { "GoldenTemplate2Model" };

        public override string[] DataTypes
        {
            get
            {
                return AcceptedTypes;
            }
        }

        public static bool IsTypeSupported(string typeName)
        {
            return AcceptedTypes.Contains(typeName);
        }
    }
}
