using System.Collections.Generic;
using System.Drawing;

namespace WelreVio.Data.Properties
{
    /// <summary>
    /// The data views' images. Their art is not in the sources: each one is a blank (transparent)
    /// bitmap made in code, 22 px when its name says so, else 16 px, made once and kept.
    /// </summary>
    internal static class Resources
    {
        private static readonly Dictionary<string, Bitmap> images = new Dictionary<string, Bitmap>();

        private static Bitmap Get(string name)
        {
            Bitmap image;
            if (!images.TryGetValue(name, out image))
            {
                int size = name.EndsWith("22px") ? 22 : 16;
                image = new Bitmap(size, size);
                images[name] = image;
            }
            return image;
        }

        internal static Bitmap ArrayIndexingMask { get { return Get("ArrayIndexingMask"); } }
        internal static Bitmap BBox { get { return Get("BBox"); } }
        internal static Bitmap BringToFront { get { return Get("BringToFront"); } }
        internal static Bitmap ColoringNone { get { return Get("ColoringNone"); } }
        internal static Bitmap ColoringX { get { return Get("ColoringX"); } }
        internal static Bitmap ColoringY { get { return Get("ColoringY"); } }
        internal static Bitmap ColoringZ { get { return Get("ColoringZ"); } }
        internal static Bitmap MoveHandleMask { get { return Get("MoveHandleMask"); } }
        internal static Bitmap OrientationLYUp { get { return Get("OrientationLYUp"); } }
        internal static Bitmap OrientationLZUp { get { return Get("OrientationLZUp"); } }
        internal static Bitmap OrientationRYUp { get { return Get("OrientationRYUp"); } }
        internal static Bitmap OrientationRZUp { get { return Get("OrientationRZUp"); } }
        internal static Bitmap PickerIcon { get { return Get("PickerIcon"); } }
        internal static Bitmap PlaneNone { get { return Get("PlaneNone"); } }
        internal static Bitmap PlaneXY { get { return Get("PlaneXY"); } }
        internal static Bitmap PlaneXZ { get { return Get("PlaneXZ"); } }
        internal static Bitmap PlaneYZ { get { return Get("PlaneYZ"); } }
        internal static Bitmap PointSizeLarge { get { return Get("PointSizeLarge"); } }
        internal static Bitmap PointSizeMedium { get { return Get("PointSizeMedium"); } }
        internal static Bitmap PointSizeSmall { get { return Get("PointSizeSmall"); } }
        internal static Bitmap Pointer { get { return Get("Pointer"); } }
        internal static Bitmap Remove { get { return Get("Remove"); } }
        internal static Bitmap SendToBack { get { return Get("SendToBack"); } }
        internal static Bitmap Tool3DPan { get { return Get("Tool3DPan"); } }
        internal static Bitmap Tool3DRotate { get { return Get("Tool3DRotate"); } }
        internal static Bitmap ViewBack { get { return Get("ViewBack"); } }
        internal static Bitmap ViewLeft { get { return Get("ViewLeft"); } }
        internal static Bitmap ViewPerspective { get { return Get("ViewPerspective"); } }
        internal static Bitmap ViewUp { get { return Get("ViewUp"); } }
        internal static Bitmap VisibleMask { get { return Get("VisibleMask"); } }
        internal static Bitmap WarningIcon { get { return Get("WarningIcon"); } }
        internal static Bitmap ZoomIcon { get { return Get("ZoomIcon"); } }
        internal static Bitmap angle_tool { get { return Get("angle_tool"); } }
        internal static Bitmap close { get { return Get("close"); } }
        internal static Bitmap copy { get { return Get("copy"); } }
        internal static Bitmap first_16 { get { return Get("first_16"); } }
        internal static Bitmap last_16 { get { return Get("last_16"); } }
        internal static Bitmap length_tool { get { return Get("length_tool"); } }
        internal static Bitmap next_16 { get { return Get("next_16"); } }
        internal static Bitmap prev_16 { get { return Get("prev_16"); } }
        internal static Bitmap profile2D_tool_22px { get { return Get("profile2D_tool_22px"); } }
        internal static Bitmap profile_tool_22px { get { return Get("profile_tool_22px"); } }
        internal static Bitmap rectangle_tool { get { return Get("rectangle_tool"); } }
        internal static Bitmap view_adjust_to_original_16px { get { return Get("view_adjust_to_original_16px"); } }
        internal static Bitmap view_adjust_to_original_22px { get { return Get("view_adjust_to_original_22px"); } }
        internal static Bitmap view_adjust_to_window_16px { get { return Get("view_adjust_to_window_16px"); } }
        internal static Bitmap view_adjust_to_window_22px { get { return Get("view_adjust_to_window_22px"); } }
        internal static Bitmap view_indexes_16px { get { return Get("view_indexes_16px"); } }
        internal static Bitmap view_indexes_22px { get { return Get("view_indexes_22px"); } }
        internal static Bitmap view_info_16px { get { return Get("view_info_16px"); } }
        internal static Bitmap view_info_22px { get { return Get("view_info_22px"); } }
        internal static Bitmap view_synchronize_colors_16px { get { return Get("view_synchronize_colors_16px"); } }
        internal static Bitmap view_synchronize_colors_22px { get { return Get("view_synchronize_colors_22px"); } }
    }
}
