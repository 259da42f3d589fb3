/*
 * Eraser variant of RegionBrushTool that pins the brush color to Transparent, which
 * RegionBrushTool.FinalDraw turns into subtracting the brush from the region.
 */
using System.Drawing;

using TallaRo.Controls;

namespace TallaRo.Data.Dialogs.Tools
{
    class EraserTool : RegionBrushTool
    {
        public override string Description
        {
            get
            {
                return Translator.Tr("Eraser: Erases continuous areas of regions. Use SHIFT key to erase straight line.") + " (E)";
            }
        }

        public EraserTool(ViewPanel viewPanel, RegionShape shape) : base(viewPanel, shape) { }

        /// <summary>
        /// Only requests for a color other than Transparent reach the base, and they are replaced
        /// by Transparent.
        /// </summary>
        protected override void SetColor(Color newColor)
        {
            if (newColor != Color.Transparent)
            {
                base.SetColor(Color.Transparent);
            }
        }

        protected override void SetStatus(ToolStatus tipType)
        {
            status = Translator.Tr("Click and draw to erase.");

            base.SetStatus(ToolStatus.Default);
        }
    }
}
