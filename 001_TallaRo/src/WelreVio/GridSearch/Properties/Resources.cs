// Placeholder for the grid-search window's images: each is a blank 16x16 bitmap made in code.
using System.Drawing;

namespace WelreVio.GridSearch.Properties
{
    internal static class Resources
    {
        static Bitmap Blank() => new Bitmap(16, 16);

        internal static Bitmap del_16 => Blank();
        internal static Bitmap del_24 => Blank();
        internal static Bitmap del_all_24 => Blank();
        internal static Bitmap program_stop_small => Blank();
        internal static Bitmap training_resume_small => Blank();
        internal static Bitmap training_start_small => Blank();
        internal static Bitmap status_fail => Blank();
        internal static Bitmap status_ok => Blank();
        internal static Bitmap status_unknown => Blank();
    }
}
