// Placeholders for the deep-learning editor's images: blank 16x16 bitmaps made in code.
using System.Drawing;

namespace TallaRo.Data.Dialogs.DeepLearning.Properties
{
    internal static class Resources
    {
        static Bitmap Blank() => new Bitmap(16, 16);

        internal static Bitmap Ellipse => Blank();
        internal static Bitmap Rectangle => Blank();
        internal static Bitmap add => Blank();
        internal static Bitmap auto_mark => Blank();
        internal static Bitmap change_roi => Blank();
        internal static Bitmap classify => Blank();
        internal static Bitmap cumulativeHistogram => Blank();
        internal static Bitmap grid_search => Blank();
        internal static Bitmap heatmap => Blank();
        internal static Bitmap help_16px => Blank();
        internal static Bitmap info_48px => Blank();
        internal static Bitmap open_32 => Blank();
        internal static Bitmap preprocessing => Blank();
        internal static Bitmap results_tool => Blank();
        internal static Bitmap roi_tool => Blank();
        internal static Bitmap save_report => Blank();
        internal static Bitmap select => Blank();
        internal static Bitmap separator => Blank();
        internal static Bitmap statusMissing => Blank();
        internal static Bitmap statusOk => Blank();
        internal static Bitmap statusUnknown => Blank();
        internal static Bitmap statusYellow => Blank();
        internal static Bitmap thresholdHandleLower => Blank();
        internal static Bitmap thresholdHandleLowerOff => Blank();
        internal static Bitmap thresholdHandleUpper => Blank();
        internal static Bitmap thresholdHandleUpperOff => Blank();
        internal static Bitmap training_resume_small => Blank();
        internal static Bitmap training_start_small => Blank();
        internal static Bitmap zoomInIcon => Blank();
        internal static Bitmap zoomOutIcon => Blank();
    }
}
