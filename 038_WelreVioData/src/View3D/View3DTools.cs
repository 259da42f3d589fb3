/*
 * Toolbar commands for the 3D view, each a set of numbered choices: grid plane, world orientation,
 * projection and point size. For each tool the command index is the value the View3D property
 * holds, cast to its enum type or, for point size, used as is, so CommandName, CommandIcon,
 * Command and CurrentSelection share one numbering. Every method that takes a view casts it to
 * View3D, so any other IDataView throws InvalidCastException. Indices outside the switches fall
 * back to the first choice's name and icon.
 */
using System.Drawing;
using WelreVio.Data.Properties;
using ZENLEVIO.Common;
using View3D;


namespace WelreVio.Data.View3D
{
    using Resources = Properties.Resources;

    /// <summary>
    /// Chooses which plane the grid is drawn on, or none, through View3D.GridMode.
    /// </summary>
    class View3DGridModeTool : IDataViewMultipleCommandTool
    {
        public int CommandCount
        {
            get { return 4; }
        }

        public string CommandName(int i)
        {
            // The index is cast to View3DGridDisplayMode, so choice i is enum value i.
            switch ((View3DGridDisplayMode)i)
            {
                case View3DGridDisplayMode.GridNone:
                    return Translator.Tr("None");
                case View3DGridDisplayMode.GridXY:
                    // Axis plane labels are returned as they are, while None goes through
                    // Translator.Tr.
                    return "XY";
                case View3DGridDisplayMode.GridXZ:
                    return "XZ";
                case View3DGridDisplayMode.GridYZ:
                    return "YZ";
                default:
                    return Translator.Tr("None");
            }
        }

        public Image CommandIcon(int i)
        {
            switch ((View3DGridDisplayMode)i)
            {
                case View3DGridDisplayMode.GridNone:
                    return Resources.PlaneNone;
                case View3DGridDisplayMode.GridXY:
                    return Resources.PlaneXY;
                case View3DGridDisplayMode.GridXZ:
                    return Resources.PlaneXZ;
                case View3DGridDisplayMode.GridYZ:
                    return Resources.PlaneYZ;
                default:
                    return Resources.PlaneNone;
            }
        }

        public void Command(int id, IDataView view)
        {
            View3D view3DView = ((View3D) view);
            // Sets the mode only; unlike the orientation and projection tools, this does not call
            // PreviewToolStripManager.UpdateToolStrip.
            view3DView.GridMode = (View3DGridDisplayMode) id;
        }

        public int CurrentSelection(IDataView view)
        {
            View3D view3DView = ((View3D) view);
            return (int) view3DView.GridMode;
        }

        /// <summary>
        /// Nothing is cached: names and the tip are translated on each call, so there is nothing to
        /// refresh.
        /// </summary>
        public void Retranslate()
        {
        }

        public Image Icon
        {
            // No single icon for the tool; each choice has its own through CommandIcon.
            get { return null; }
        }

        public string Tip
        {
            get { return Translator.Tr("Grid Mode"); }
        }
    }

    /// <summary>
    /// Chooses the handedness and up axis of the world through View3D.OrientationMode.
    /// </summary>
    class View3DOrientationModeTool : IDataViewMultipleCommandTool
    {
        public int CommandCount
        {
            get { return 4; }
        }

        public string CommandName(int i)
        {
            switch ((View3DWorldOrientation)i)
            {
                case View3DWorldOrientation.RightHandYUp:
                    return Translator.Tr("Right Handed Y Up");
                case View3DWorldOrientation.RightHandZUp:
                    return Translator.Tr("Right Handed Z Up");
                case View3DWorldOrientation.LeftHandYUp:
                    return Translator.Tr("Left Handed Y Up");
                case View3DWorldOrientation.LeftHandZUp:
                    return Translator.Tr("Left Handed Z Up");
                default:
                    return Translator.Tr("Right Handed Y Up");
            }
        }

        public Image CommandIcon(int i)
        {
            switch ((View3DWorldOrientation)i)
            {
                case View3DWorldOrientation.RightHandYUp:
                    return Resources.OrientationRYUp;
                case View3DWorldOrientation.RightHandZUp:
                    return Resources.OrientationRZUp;
                case View3DWorldOrientation.LeftHandYUp:
                    return Resources.OrientationLYUp;
                case View3DWorldOrientation.LeftHandZUp:
                    return Resources.OrientationLZUp;
                default:
                    return Resources.OrientationRYUp;
            }
        }

        public void Command(int id, IDataView view)
        {
            View3D view3DView = ((View3D)view);
            view3DView.OrientationMode = (View3DWorldOrientation)id;
            // Asks PreviewToolStripManager to update the view's tool strip after the mode changes.
            PreviewToolStripManager.UpdateToolStrip(view);
        }

        public int CurrentSelection(IDataView view)
        {
            View3D view3DView = ((View3D)view);
            return (int)view3DView.OrientationMode;
        }

        public void Retranslate()
        {
        }

        public Image Icon
        {
            get { return null; }
        }
        
        public string Tip
        {
            get { return Translator.Tr("World Orientation"); }
        }
    }

    /// <summary>
    /// Chooses perspective or one of three fixed directions through View3D.ViewProjectionMode.
    /// </summary>
    class View3DProjectionModeTool : IDataViewMultipleCommandTool
    {
        public int CommandCount
        {
            get { return 4; }
        }

        public string CommandName(int i)
        {
            switch ((View3DProjectionMode)i)
            {
                case View3DProjectionMode.ProjectionPerspective:
                    return Translator.Tr("Perspective");
                case View3DProjectionMode.ProjectionUp:
                    return Translator.Tr("Up");
                case View3DProjectionMode.ProjectionBack:
                    return Translator.Tr("Back");
                case View3DProjectionMode.ProjectionLeft:
                    return Translator.Tr("Left");
                default:
                    return Translator.Tr("Perspective");
            }
        }

        public Image CommandIcon(int i)
        {
            switch ((View3DProjectionMode)i)
            {
                case View3DProjectionMode.ProjectionPerspective:
                    return Resources.ViewPerspective;
                case View3DProjectionMode.ProjectionUp:
                    return Resources.ViewUp;
                case View3DProjectionMode.ProjectionBack:
                    return Resources.ViewBack;
                case View3DProjectionMode.ProjectionLeft:
                    return Resources.ViewLeft;
                default:
                    return Resources.ViewPerspective;
            }
        }

        public void Command(int id, IDataView view)
        {
            View3D view3DView = ((View3D)view);
            view3DView.ViewProjectionMode = (View3DProjectionMode)id;
            // As with orientation, the tool strip is updated after the change.
            PreviewToolStripManager.UpdateToolStrip(view);
        }

        public int CurrentSelection(IDataView view)
        {
            View3D view3DView = ((View3D)view);
            return (int)view3DView.ViewProjectionMode;
        }

        public void Retranslate()
        {
        }

        public Image Icon
        {
            get { return null; }
        }

        public string Tip
        {
            get { return Translator.Tr("View Projection Mode"); }
        }
    }

    /// <summary>
    /// Five point sizes, stored in View3D.PointSize as the command index itself, from 0 for Very
    /// Small up to 4 for Very Large.
    /// </summary>
    class PointSizeTool : IDataViewMultipleCommandTool
    {
        public int CommandCount
        {
            get { return 5; }
        }

        public string CommandName(int i)
        {
            switch (i)
            {
                case 0:
                    return Translator.Tr("Very Small");
                case 1:
                    return Translator.Tr("Small");
                case 2:
                    return Translator.Tr("Medium");
                case 3:
                    return Translator.Tr("Large");
                case 4:
                    return Translator.Tr("Very Large");
                default:
                    return Translator.Tr("Very Small");
            }
        }

        public Image CommandIcon(int i)
        {
            // Only three images serve five choices: 0 and 1 share the small icon, 3 and 4 the
            // large one.
            switch (i)
            {
                case 0:
                    return Resources.PointSizeSmall;
                case 1:
                    return Resources.PointSizeSmall;
                case 2:
                    return Resources.PointSizeMedium;
                case 3:
                    return Resources.PointSizeLarge;
                case 4:
                    return Resources.PointSizeLarge;
                default:
                    return Resources.PointSizeSmall;
            }
        }

        public void Command(int id, IDataView view)
        {
            View3D view3DView = ((View3D)view);
            // The index is stored as the point size with no conversion, and CurrentSelection reads
            // it back the same way.
            view3DView.PointSize = id;
        }

        public int CurrentSelection(IDataView view)
        {
            View3D view3DView = ((View3D)view);
            return view3DView.PointSize;
        }

        public void Retranslate()
        {
        }

        public Image Icon
        {
            get { return null; }
        }

        public string Tip
        {
            get { return Translator.Tr("Point Size"); }
        }
    }
}
