/*
 * Implements IDataResource directly to carry three visibility switches, for help display, a
 * load-image button and an info tip, which are set only by the constructor.
 */
using WelreVio.Program;

namespace WelreVio.Data
{
    public class TemplateMatchingResource : IDataResource
    {
        public bool AllowHelpDisplay { get; private set; }
        public bool LoadImageButtonVisible { get; private set; }
        public bool InfoTipVisible { get; private set; }

        public TemplateMatchingResource(bool allowHelpDisplay, bool loadImageBtnVisible, bool infoTipVisible)
        {
            AllowHelpDisplay = allowHelpDisplay;
            LoadImageButtonVisible = loadImageBtnVisible;
            InfoTipVisible = infoTipVisible;
        }

        public bool IsDefault { get; set; }
        public string Caption { get; set; }
        public string Details { get; set; }
        public string Identifier { get; set; }
        public DataResourceSourceType Source { get; set; }
        /// <summary>
        /// Calculated is never assigned in this class, so it stays at the bool default, false.
        /// </summary>
        public bool Calculated { get; private set; }
        public bool Enabled { get; set; }
        public Port Port { get; set; }
    }
}
