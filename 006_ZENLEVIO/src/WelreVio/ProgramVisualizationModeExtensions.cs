using System;
using Translate = ZENLEVIO.Common.Translator;

namespace WelreVio
{
    public static class ProgramVisualizationModeExtensions
    {
        /// <summary>
        /// Throws for unknown values, unlike the UserLevel extensions, which fall back to the name.
        /// </summary>
        public static string ToTranslatedString(this ProgramVisualizationMode mode)
        {
            switch (mode)
            {
                case ProgramVisualizationMode.DisableVisualization:
                    return Translate.Tr("Disable Visualization");
                case ProgramVisualizationMode.UpdateAfterEachFilter:
                    return Translate.Tr("Update After Each Filter");
                case ProgramVisualizationMode.UpdateOnceAnIteration:
                    return Translate.Tr("Update Once an Iteration");
                default:
                    throw new ApplicationException("No such value of ProgramVisualizationMode");
            }
        }
    }
}
