/*
 * Carries the object mask and configuration between view and model.
 */
using BravaRex;

namespace TallaRo.Data.Dialogs.GoldenTemplateV2
{
    public class ParametersSet
    {
        public Region ObjectMask { get; set; }

        public GoldenTemplateV2Configuration Properties { get; set; }
    }
}
