/*
 * A Windows Forms control that shows the data of program ports as 3D primitives. It forwards
 * camera, grid, coloring and primitive state to a DirectX3DView held in the field dx, and calls
 * dx.Draw in OnPaint. Each added port becomes a PortItem whose position in portItems equals its
 * legend row and whose Id numbers a primitive; UpdatePortItem reads the port's locked data stream
 * and passes it on as an array or struct stream, and UpdateLegend then rewrites the legend text
 * and colors. Mouse drags, the wheel and timer-driven WASD/arrow movement change yaw, pitch,
 * distance and view center, each change followed by SetViewEyePos or SetViewTranslation and
 * Invalidate. The first measurable data frames the view once, tracked by viewInitialized,
 * SaveViewState and LoadViewState keep camera and display options in XML, and SuspendUpdate defers
 * legend, color and framing work until ResumeUpdate.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections;
using System.Xml;
using System.Drawing;
using System.Diagnostics;
using System.Globalization;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using Garmetra;
using ZENLEVIO.Common;
using ZENLEVIO.Common.XmlHelper;
using WelreVio.Data.Properties;
using TallaRo.Controls;

namespace WelreVio.Data.View3D
{
    /// <summary>
    /// Implements IDataView for the port list and display options, and ITranslatableControl through
    /// Retranslate.
    /// </summary>
    public class View3D
        : Control, IDataView, ITranslatableControl
    {
        #region Constructor, destructor

        /// <summary>
        /// Sets up painting, creates dx and resets the camera before any window handle exists;
        /// dx.Init only runs later in OnHandleCreated, which sends the camera values stored here to
        /// dx again.
        /// </summary>
        public View3D()
        {
            // UserPaint with Opaque and AllPaintingInWmPaint means the background is never erased,
            // and both double-buffer styles are off; OnPaint calls dx.Draw, which takes no
            // Graphics, and dx.Init is given the window Handle.
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.DoubleBuffer, false);
            SetStyle(ControlStyles.OptimizedDoubleBuffer, false);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.Opaque, true);
            SetStyle(ControlStyles.SupportsTransparentBackColor, false);
            SetStyle(ControlStyles.ResizeRedraw, true);
            SetStyle(ControlStyles.ContainerControl, false);
            // Selectable lets the control take focus, which it needs to receive the key events
            // used for movement and shortcuts.
            SetStyle(ControlStyles.Selectable, true);
            SetStyle(ControlStyles.UserMouse, true);
            SetStyle(ControlStyles.StandardClick, true);
            SetStyle(ControlStyles.StandardDoubleClick, true);

            dx = new global::View3D.DirectX3DView();

            // ResetViewState writes the defaults to dx before prevGridMode is copied from it, so
            // prevGridMode starts as DefaultGridMode, which is never None.
            ResetViewState();

            prevGridMode = dx.GridMode;

            // The toolset is a static instance shared by every View3D; the handler is removed
            // again in Dispose so the static event does not keep a disposed control referenced.
            DataViewToolset<View3D>.Instance.CurrentToolChanged
                += ToolBox_CurrentToolChanged;

            Translator.RegisterTranslation(this);
        }

        /// <summary>
        /// Releases the lazily created menus, timers and tooltip, then dx; each field is set to
        /// null so code that checks it for null will not use a disposed object.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Translator.UnregisterTranslation(this);

                DataViewToolset<View3D>.Instance.CurrentToolChanged
                    -= ToolBox_CurrentToolChanged;

                if (contextMenu != null)
                {
                    contextMenu.Dispose();
                    contextMenu = null;
                }
                if (legendItemContextMenu != null)
                {
                    legendItemContextMenu.Dispose();
                    legendItemContextMenu = null;
                }
                if (toolTipTimer != null)
                {
                    toolTipTimer.Stop();
                    toolTipTimer.Dispose();
                    toolTipTimer = null;
                }
                if (toolTip != null)
                {
                    toolTip.Dispose();
                    toolTip = null;
                }
                if (moveTimer != null)
                {
                    moveTimer.Dispose();
                    moveTimer = null;
                }
                // dx is disposed last, after the timers whose Tick handlers still call into it.
                dx.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Disposes both context menus so that the next right-click builds them again with the
        /// current language, and refreshes the three status strings used as legend and tooltip
        /// text. Within this class these strings are assigned only here.
        /// </summary>
        public void Retranslate()
        {
            if (contextMenu != null)
            {
                contextMenu.Dispose();
                contextMenu = null;
            }
            if (legendItemContextMenu != null)
            {
                legendItemContextMenu.Dispose();
                legendItemContextMenu = null;
            }
            infoNoData = Translator.Tr("No data");
            infoEmpty = Translator.Tr("Empty");
            infoInvalid = Translator.Tr("Invalid");
        }

        #endregion

        #region Properties: UI related

        /// <summary>
        /// Switching tools hides the probe unless the new tool is Rotate, because OnMouseMove
        /// places the probe only while Rotate is current; the cursor is then updated for the
        /// pointer's present position.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        internal ToolType CurrentTool
        {
            get { return currentTool; }
            set
            {
                if (currentTool != value)
                {
                    currentTool = value;
                    if (currentTool != ToolType.Rotate)
                    {
                        HideProbe();
                    }
                    UpdateCursor(PointToClient(Control.MousePosition));
                }
            }
        }

        /// <summary>
        /// Any non-None value is also stored in prevGridMode, which the G key in OnKeyDown uses to
        /// bring the grid back after it was turned off.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        internal global::View3D.View3DGridDisplayMode GridMode
        {
            get { return dx.GridMode; }
            set
            {
                if (dx.GridMode != value)
                {
                    dx.GridMode = value;
                    if (value != global::View3D.View3DGridDisplayMode.None)
                    {
                        prevGridMode = value;
                    }
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Picks a grid plane for the new projection based on whether the orientation is Front or
        /// Back: OrthographicFront gives Vertical for Front/Back and Horizontal otherwise,
        /// OrthographicSide gives Side, and any other mode gives the reverse of the first case. The
        /// choice is always stored in prevGridMode but is applied only if a grid is visible; for
        /// example Perspective with orientation Left and grid None keeps the grid off and remembers
        /// Vertical.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        internal global::View3D.View3DProjectionMode ViewProjectionMode
        {
            get { return dx.ViewProjectionMode; }
            set
            {
                if (dx.ViewProjectionMode == value)
                {
                    return;
                }

                var orientation = dx.OrientationMode == global::View3D.View3DWorldOrientation.Front ||
                                  dx.OrientationMode == global::View3D.View3DWorldOrientation.Back;

                // This local shadows the field of the same name; the field is written through
                // this.prevGridMode below.
                global::View3D.View3DGridDisplayMode prevGridMode =
                    value switch
                    {
                        global::View3D.View3DProjectionMode.OrthographicFront
                                  => orientation ? global::View3D.View3DGridDisplayMode.Vertical : global::View3D.View3DGridDisplayMode.Horizontal,
                        global::View3D.View3DProjectionMode.OrthographicSide
                                  => global::View3D.View3DGridDisplayMode.Side,
                        _ => orientation ? global::View3D.View3DGridDisplayMode.Horizontal : global::View3D.View3DGridDisplayMode.Vertical
                    };
                dx.ViewProjectionMode = value;
                this.prevGridMode = prevGridMode;
                if (dx.GridMode != global::View3D.View3DGridDisplayMode.None)
                {
                    dx.GridMode = prevGridMode;
                }
                Invalidate();
            }
        }

        /// <summary>
        /// If the current grid is the plane that the defaults pair with the old orientation
        /// (Vertical for Left/Right, Horizontal for Front/Back), it is switched to the plane paired
        /// with the new one, and prevGridMode follows. Any other grid, including None and Side, is
        /// left as it is. Example: Front with a Horizontal grid set to Right becomes Vertical,
        /// while Front with a Vertical grid set to Right stays Vertical.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        internal global::View3D.View3DWorldOrientation OrientationMode
        {
            get { return dx.OrientationMode; }
            set
            {
                if (dx.OrientationMode == value)
                {
                    return;
                }

                var alreadySwapped = false;
                switch (dx.OrientationMode)
                {
                    case global::View3D.View3DWorldOrientation.Right:
                    case global::View3D.View3DWorldOrientation.Left:
                        alreadySwapped = dx.GridMode == global::View3D.View3DGridDisplayMode.Vertical;
                        break;

                    case global::View3D.View3DWorldOrientation.Front:
                    case global::View3D.View3DWorldOrientation.Back:
                        alreadySwapped = dx.GridMode == global::View3D.View3DGridDisplayMode.Horizontal;
                        break;
                }

                dx.OrientationMode = value;

                if (alreadySwapped)
                {
                    switch (value)
                    {
                        case global::View3D.View3DWorldOrientation.Right:
                        case global::View3D.View3DWorldOrientation.Left:
                            dx.GridMode = prevGridMode = global::View3D.View3DGridDisplayMode.Vertical;
                            break;

                        case global::View3D.View3DWorldOrientation.Front:
                        case global::View3D.View3DWorldOrientation.Back:
                            dx.GridMode = prevGridMode = global::View3D.View3DGridDisplayMode.Horizontal;
                            break;
                    }
                }
                Invalidate();
            }
        }

        /// <summary>
        /// Maps the coordinate-system setting to a starting orientation. It is read from the
        /// settings on each access, so a changed option takes effect at the next reset, or at the
        /// next load that has no saved value.
        /// </summary>
        static global::View3D.View3DWorldOrientation DefaultWorldOrientation =>
            DRAMEVANSettings.Instance.Options.PreviewsSettings.View3DDefaultCoordinateSystem switch
            {
                WelreVio.Default3DSystem.RightHandZUp => global::View3D.View3DWorldOrientation.Front,
                WelreVio.Default3DSystem.RightHandYUp => global::View3D.View3DWorldOrientation.Left,
                WelreVio.Default3DSystem.LeftHandZUp => global::View3D.View3DWorldOrientation.Back,
                WelreVio.Default3DSystem.LeftHandYUp => global::View3D.View3DWorldOrientation.Right,
                _ => global::View3D.View3DWorldOrientation.Front
            };

        /// <summary>
        /// Z-up systems get a Horizontal grid and Y-up systems a Vertical one; any other setting
        /// value falls back to Horizontal.
        /// </summary>
        static global::View3D.View3DGridDisplayMode DefaultGridMode =>
            DRAMEVANSettings.Instance.Options.PreviewsSettings.View3DDefaultCoordinateSystem switch
            {
                WelreVio.Default3DSystem.RightHandZUp or WelreVio.Default3DSystem.LeftHandZUp =>
                    global::View3D.View3DGridDisplayMode.Horizontal,
                WelreVio.Default3DSystem.RightHandYUp or WelreVio.Default3DSystem.LeftHandYUp =>
                    global::View3D.View3DGridDisplayMode.Vertical,
                _ => global::View3D.View3DGridDisplayMode.Horizontal
            };

        /// <summary>
        /// Z-up systems start with ColorCameraRGB and Y-up systems with ColorCameraBGR; only an
        /// unmatched setting value gives Height.
        /// </summary>
        static global::View3D.View3DColoringMode DefaultColoringMode =>
            DRAMEVANSettings.Instance.Options.PreviewsSettings.View3DDefaultCoordinateSystem switch
            {
                WelreVio.Default3DSystem.RightHandZUp or WelreVio.Default3DSystem.LeftHandZUp =>
                    global::View3D.View3DColoringMode.ColorCameraRGB,
                WelreVio.Default3DSystem.RightHandYUp or WelreVio.Default3DSystem.LeftHandYUp =>
                    global::View3D.View3DColoringMode.ColorCameraBGR,
                _ => global::View3D.View3DColoringMode.Height
            };

        /// <summary>
        /// A change reassigns primitive colors and then rewrites the legend, whose rows carry each
        /// primitive's color.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        internal global::View3D.View3DColoringMode ColoringMode
        {
            get { return dx.PointsColoringMode; }
            set
            {
                if (dx.PointsColoringMode != value)
                {
                    dx.PointsColoringMode = value;
                    UpdateColors();
                    UpdateLegend();
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Point sizes selectable by index through PointSize; index 1, size 2, is what
        /// ResetViewState uses.
        /// </summary>
        internal static readonly float[] PointSizeOptions = { 0.25f, 2f, 4f, 8f, 16f };

        /// <summary>
        /// Works with indexes into PointSizeOptions, not with sizes. The getter returns the index
        /// of the option nearest to the current display size, which the bracket keys, loading or
        /// auto-sizing may have set to any value; the setter ignores indexes outside 0 to 4.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        internal int PointSize
        {
            get { return FindNearestPointSizeOption(dx.PointDisplaySize); }
            set
            {
                if (value < 0 || value >= PointSizeOptions.Length)
                {
                    return;
                }
                if (dx.PointDisplaySize == PointSizeOptions[value])
                {
                    return;
                }
                dx.PointDisplaySize = PointSizeOptions[value];
                Invalidate();
            }
        }

        /// <summary>
        /// Turning the probe off hides any probe already shown; turning it on shows nothing until
        /// the next mouse move that meets the conditions in OnMouseMove.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        internal bool ProbeActive
        {
            get { return probeActive; }
            set
            {
                if (probeActive != value)
                {
                    probeActive = value;
                    if (!probeActive)
                    {
                        HideProbe();
                    }
                }
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        internal bool ShowArrayIndices
        {
            get { return dx.ShowArrayIndices; }
            set
            {
                if (dx.ShowArrayIndices != value)
                {
                    dx.ShowArrayIndices = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// After a change, the setter also calls UpdateLegend before repainting.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        internal bool ShowBoundingBoxes
        {
            get { return dx.ShowBoundingBoxes; }
            set
            {
                if (dx.ShowBoundingBoxes != value)
                {
                    dx.ShowBoundingBoxes = value;
                    UpdateLegend();
                    Invalidate();
                }
            }
        }

        #endregion

        /// <summary>
        /// Bounds for the eye distance, used by InitViewZoom and the mouse wheel; the wheel also
        /// ties them to the scene size.
        /// </summary>
        private const float MinEyePosDist = 0.05f;
        private const float MaxEyePosDist = 150000f;
        /// <summary>
        /// Starting yaw and pitch in radians, used by resets and as fallbacks when loading.
        /// </summary>
        private const float DefaultYaw = 0.2617994f;
        private const float DefaultPitch = 0.5235988f;
        private const float DefaultEyePosDist = 398f;
        /// <summary>
        /// Clamp range for the display point size, applied on load, by auto-sizing and by the
        /// bracket keys.
        /// </summary>
        private const float MinPointSize = 0.1f;
        private const float MaxPointSize = 30f;

        /// <summary>
        /// Receives all camera, display and primitive state from this control; it is created in the
        /// constructor and disposed in Dispose.
        /// </summary>
        private readonly global::View3D.DirectX3DView dx;
        /// <summary>
        /// Point the camera looks at, in scene units; changed by panning, keyboard movement and
        /// auto-framing.
        /// </summary>
        private float viewCenterX;
        private float viewCenterY;
        private float viewCenterZ;

        #region Viewport state

        /// <summary>
        /// The View element is written only once the camera has been set, by auto-framing or by an
        /// earlier load that had a View element, so a view still waiting for data is framed again
        /// after loading. Floats use F4 with the invariant culture so that the decimal separator
        /// does not depend on the locale; for example 0.5 is written as 0.5000.
        /// </summary>
        public void SaveViewState(XmlElement node)
        {
            if (viewInitialized)
            {
                XmlElement viewNode = node.OwnerDocument.CreateElement("View");
                viewNode.SetAttribute("Yaw", viewYaw.ToString("F4", CultureInfo.InvariantCulture));
                viewNode.SetAttribute("Pitch", viewPitch.ToString("F4", CultureInfo.InvariantCulture));
                viewNode.SetAttribute("Dist", viewDist.ToString("F4", CultureInfo.InvariantCulture));
                viewNode.SetAttribute("CenterX", viewCenterX.ToString("F4", CultureInfo.InvariantCulture));
                viewNode.SetAttribute("CenterY", viewCenterY.ToString("F4", CultureInfo.InvariantCulture));
                viewNode.SetAttribute("CenterZ", viewCenterZ.ToString("F4", CultureInfo.InvariantCulture));
                node.AppendChild(viewNode);
            }

            XmlElement configNode = node.OwnerDocument.CreateElement("Config");
            // Booleans are written with bool.ToString, giving True or False, and enums by their
            // member names.
            configNode.SetAttribute("ShowInfo", dx.Legend.Visible.ToString());
            configNode.SetAttribute("ShowIndices", dx.ShowArrayIndices.ToString());
            configNode.SetAttribute("ShowBBox", dx.ShowBoundingBoxes.ToString());
            configNode.SetAttribute("Probe", ProbeActive.ToString());
            configNode.SetAttribute("GridMode", dx.GridMode.ToString());
            configNode.SetAttribute("Orientation", dx.OrientationMode.ToString());
            configNode.SetAttribute("ProjectionMode", dx.ViewProjectionMode.ToString());
            configNode.SetAttribute("ColoringMode", dx.PointsColoringMode.ToString());
            configNode.SetAttribute("PointSize", dx.PointDisplaySize.ToString("F4", CultureInfo.InvariantCulture));
            node.AppendChild(configNode);
        }

        /// <summary>
        /// Without a View element the defaults are used and viewInitialized stays false, so the
        /// next measurable data is auto-framed. Config values are written straight to dx, bypassing
        /// the property setters, so orientation and projection do not adjust the grid here and
        /// prevGridMode keeps its value.
        /// </summary>
        public void LoadViewState(XmlElement node)
        {
            var viewNode = node["View"];
            if (viewNode != null)
            {
                viewYaw = XmlHelper.ReadFloatAttribute(viewNode, "Yaw", DefaultYaw);
                viewPitch = XmlHelper.ReadFloatAttribute(viewNode, "Pitch", DefaultPitch);
                viewDist = XmlHelper.ReadFloatAttribute(viewNode, "Dist", DefaultEyePosDist);
                viewCenterX = XmlHelper.ReadFloatAttribute(viewNode, "CenterX", 0);
                viewCenterY = XmlHelper.ReadFloatAttribute(viewNode, "CenterY", 0);
                viewCenterZ = XmlHelper.ReadFloatAttribute(viewNode, "CenterZ", 0);
                viewInitialized = true;
            }
            else
            {
                viewYaw = DefaultYaw;
                viewPitch = DefaultPitch;
                viewDist = DefaultEyePosDist;
                viewCenterX = viewCenterY = viewCenterZ = 0;
                viewInitialized = false;
            }
            // The camera is sent to dx in both branches, because changing the stored fields alone
            // does not change the view.
            dx.SetViewEyePos(viewYaw, viewPitch, viewDist);
            dx.SetViewTranslation(viewCenterX, viewCenterY, viewCenterZ);

            var configNode = node["Config"];
            if (configNode != null)
            {
                dx.Legend.Visible = XmlHelper.ReadBoolAttribute(configNode, "ShowInfo", true);
                dx.ShowArrayIndices = XmlHelper.ReadBoolAttribute(configNode, "ShowIndices", false);
                dx.ShowBoundingBoxes = XmlHelper.ReadBoolAttribute(configNode, "ShowBBox", false);
                ProbeActive = XmlHelper.ReadBoolAttribute(configNode, "Probe", false);
                dx.OrientationMode = XmlHelper.ReadEnumAttribute(configNode, "Orientation", DefaultWorldOrientation);
                dx.ViewProjectionMode = XmlHelper.ReadEnumAttribute(configNode, "ProjectionMode", global::View3D.View3DProjectionMode.Perspective);
                dx.GridMode = XmlHelper.ReadEnumAttribute(configNode, "GridMode", DefaultGridMode);
                dx.PointsColoringMode = XmlHelper.ReadEnumAttribute(configNode, "ColoringMode", DefaultColoringMode);
                // The saved size is clamped to 0.1 to 30. A missing attribute gives 1.5, which is
                // not one of PointSizeOptions, so PointSize then reports index 1, the nearest
                // option (2).
                dx.PointDisplaySize = Math.Min(MaxPointSize, Math.Max(MinPointSize, XmlHelper.ReadFloatAttribute(configNode, "PointSize", 1.5f)));
            }

            Invalidate();
        }

        /// <summary>
        /// Returns the camera and display options to their defaults and marks the view as not
        /// initialized, so the next measurable data is auto-framed. ProbeActive goes through its
        /// setter so that a visible probe is hidden. Legend visibility and ShowArrayIndices are
        /// left unchanged.
        /// </summary>
        public void ResetViewState()
        {
            viewYaw = DefaultYaw;
            viewPitch = DefaultPitch;
            viewDist = DefaultEyePosDist;
            viewCenterX = 0f;
            viewCenterY = 0f;
            viewCenterZ = 0f;
            viewInitialized = false;

            ProbeActive = false;
            dx.SetViewEyePos(viewYaw, viewPitch, viewDist);
            dx.SetViewTranslation(viewCenterX, viewCenterY, viewCenterZ);
            dx.ShowBoundingBoxes = false;
            dx.OrientationMode = DefaultWorldOrientation;
            dx.ViewProjectionMode = global::View3D.View3DProjectionMode.Perspective;
            dx.GridMode = DefaultGridMode;
            dx.PointsColoringMode = DefaultColoringMode;
            // Index 1 of PointSizeOptions, size 2.
            dx.PointDisplaySize = PointSizeOptions[1];

            UpdateLegend();
            Invalidate();
        }

        #endregion Viewport state

        #region Mouse control state

        /// <summary>
        /// Wraps an angle into [0, 2π) by subtracting whole turns. For example, -0.1 gives
        /// floor(-0.1 / 6.2832) = -1, so the result is -0.1 + 6.2832 = 6.1832.
        /// </summary>
        private float CropAngle(float a)
        {
            return (float)(a - Math.Floor(a / (2.0 * Math.PI)) * (2.0 * Math.PI));
        }

        /// <summary>
        /// Linear search for the closest option. The strict comparison keeps the lower index on
        /// ties, so 3, which is equally far from 2 and 4, gives index 1, and 100 gives index 4.
        /// </summary>
        private static int FindNearestPointSizeOption(float size)
        {
            int founded = 0;
            float smallestDist = Math.Abs(size - PointSizeOptions[founded]);
            for (int i = 1; i < PointSizeOptions.Length; i++)
            {
                float dist = Math.Abs(size - PointSizeOptions[i]);
                if (dist < smallestDist)
                {
                    founded = i;
                    smallestDist = dist;
                }
            }
            return founded;
        }

        /// <summary>
        /// Repaints only when dx.HideProbe returns true, so callers can use it on every mouse event
        /// without forcing a redraw each time.
        /// </summary>
        private void HideProbe()
        {
            if (dx.HideProbe())
            {
                Invalidate();
            }
        }

        /// <summary>
        /// FastMode is switched on only while a drag runs (in OnMouseDown); clearing it triggers
        /// one repaint so the scene is drawn again with FastMode off.
        /// </summary>
        private void CancelFastMode()
        {
            if (dx.FastMode)
            {
                dx.FastMode = false;
                Invalidate();
            }
        }

        /// <summary>
        /// Checks in this order: an active rotation gives Arrow and an active pan gives SizeAll,
        /// whatever lies under the pointer; otherwise either legend gives Arrow, and only after
        /// that does the Pan tool give SizeAll. Cursor is assigned only when it changes.
        /// </summary>
        private void UpdateCursor(Point location)
        {
            var cursor = mouseRotating ? Cursors.Arrow :
                         mouseTranslating ? Cursors.SizeAll :
                         dx.Legend.Bounds.Contains(location) || dx.GetScaleLegendRect().Contains(location) ? Cursors.Arrow :
                         currentTool == ToolType.Pan ? Cursors.SizeAll : Cursors.Arrow;
            if (Cursor != cursor)
            {
                Cursor = cursor;
            }
        }

        /// <summary>
        /// Takes an auto-framed center and distance from dx and then bounds the distance. Below
        /// 1E-3 it is treated as no result and replaced by 398, from 1E-3 up to 0.05 it is raised
        /// to 0.05, and above 150000 it is cut to 150000. Yaw and pitch are not touched, so callers
        /// set them first when needed, as ResetView does.
        /// </summary>
        private void InitViewZoom()
        {
            dx.GetAutoViewPos(ref viewCenterX, ref viewCenterY, ref viewCenterZ, ref viewDist);
            if (viewDist < 1E-3f)
            {
                viewDist = DefaultEyePosDist;
            }
            else if (viewDist < MinEyePosDist)
            {
                viewDist = MinEyePosDist;
            }
            else if (viewDist > MaxEyePosDist)
            {
                viewDist = MaxEyePosDist;
            }
            dx.SetViewEyePos(viewYaw, viewPitch, viewDist);
            dx.SetViewTranslation(viewCenterX, viewCenterY, viewCenterZ);
        }

        /// <summary>
        /// Frames the view and adopts the point size suggested by dx when it is above 1E-3, clamped
        /// to 0.1 to 30. The tool strip is refreshed only when the size changes by more than 0.005;
        /// for example, a suggestion of 40 becomes 30 and updates the strip unless the size was
        /// already 30.
        /// </summary>
        private void AutoInitViewState()
        {
            InitViewZoom();

            var size = dx.GetAutoPointSize();
            if (size > 1E-3f)
            {
                size = Math.Min(MaxPointSize, Math.Max(MinPointSize, size));
                if (Math.Abs(size - dx.PointDisplaySize) > 0.005f)
                {
                    dx.PointDisplaySize = size;
                    PreviewToolStripManager.UpdateToolStrip(this);
                }
            }

            Invalidate();
        }

        /// <summary>
        /// Unlike ResetViewState, this keeps the display options and point size; it only restores
        /// the default angles and frames the data again.
        /// </summary>
        internal void ResetView()
        {
            viewYaw = DefaultYaw;
            viewPitch = DefaultPitch;
            InitViewZoom();
            Invalidate();
        }

        /// <summary>
        /// Index -1 means no item, and any out-of-range value is turned into -1. On a change the
        /// tooltip is hidden and the 900 ms timer is restarted, so a tooltip appears only after the
        /// pointer rests on one legend item; moving off all items leaves the timer stopped.
        /// </summary>
        private void SetHoverLegendItem(int index)
        {
            if (index < -1 || index >= portItems.Count)
            {
                index = -1;
            }

            if (dx.Legend.HighlightedItem != index)
            {
                if (toolTip != null)
                {
                    toolTip.Hide(this);
                }
                if (toolTipTimer == null)
                {
                    toolTipTimer = new System.Windows.Forms.Timer();
                    toolTipTimer.Interval = 900;
                    toolTipTimer.Tick += ToolTipTimer_Tick;
                }
                else
                {
                    toolTipTimer.Stop();
                }
                if (index >= 0)
                {
                    toolTipTimer.Start();
                }

                dx.Legend.HighlightedItem = index;
                Invalidate();
            }
        }

        /// <summary>
        /// Runs once per hover: the timer stops itself, and the highlighted index is checked again
        /// because the port list may have changed since the timer started. The tooltip is placed 16
        /// px to the right of and 10 px below the pointer.
        /// </summary>
        private void ToolTipTimer_Tick(object sender, EventArgs e)
        {
            toolTipTimer.Stop();

            int hoverItem = dx.Legend.HighlightedItem;
            if (hoverItem < 0 || hoverItem >= portItems.Count)
            {
                return;
            }

            var text = CreateItemExtendedText(portItems[hoverItem]);
            if (string.IsNullOrEmpty(text))
            {
                return;
            }

            if (toolTip == null)
            {
                toolTip = new System.Windows.Forms.ToolTip();
            }
            var mousePos = PointToClient(Control.MousePosition);
            mousePos.X += 16;
            mousePos.Y += 10;
            toolTip.Show(text, this, mousePos);
        }

        /// <summary>
        /// Only View3DToolboxTool entries change CurrentTool; selecting any other tool in the
        /// shared toolset leaves it as it is.
        /// </summary>
        private void ToolBox_CurrentToolChanged(object sender, EventArgs e)
        {
            if (DataViewToolset<View3D>.Instance.CurrentTool is View3DToolboxTool tool)
            {
                CurrentTool = tool.ToolType;
            }
        }

        /// <summary>
        /// moveMode is a set of MoveMode flags built up by key presses. The timer starts only when
        /// the set goes from empty to non-empty, with lastMoveTime reset so that the first tick
        /// measures from that moment, and it stops when the set becomes empty again; any other
        /// change just replaces the flags.
        /// </summary>
        private void SetMoveMode(MoveMode mode)
        {
            if (mode == moveMode)
            {
                return;
            }

            if (mode == MoveMode.None)
            {
                if (moveTimer != null)
                {
                    moveTimer.Stop();
                }
            }
            else if (moveMode == MoveMode.None)
            {
                lastMoveTime = Stopwatch.GetTimestamp();
                if (moveTimer == null)
                {
                    moveTimer = new System.Windows.Forms.Timer();
                    moveTimer.Interval = 30;
                    moveTimer.Tick += MoveTimer_Tick;
                }
                moveTimer.Start();
            }
            moveMode = mode;
        }

        /// <summary>
        /// Moves the view center by an amount proportional to scene size and elapsed time, so the
        /// speed per second does not depend on how often the timer fires. Example: scene size 200
        /// and 0.03 s since the last tick give 0.5 * 200 * 0.03 = 3 units; Shift doubles this to 6
        /// and Control halves it to 1.5, while both together match neither case and leave it at 3.
        /// </summary>
        private void MoveTimer_Tick(object sender, EventArgs e)
        {
            if (moveMode == MoveMode.None)
            {
                if (moveTimer != null)
                {
                    moveTimer.Stop();
                }
                return;
            }
            long timestamp = Stopwatch.GetTimestamp();
            // Stopwatch ticks divided by Stopwatch.Frequency give seconds.
            double deltaTime = (double)(timestamp - lastMoveTime) / Stopwatch.Frequency;
            lastMoveTime = timestamp;

            if (deltaTime <= 0.0)
            {
                return;
            }

            float speed = (float)((0.5 * dx.GetSceneSize()) * deltaTime);
            switch (ModifierKeys & (Keys.Control | Keys.Shift))
            {
                case Keys.Shift:
                    speed *= 2;
                    break;
                case Keys.Control:
                    speed *= 0.5f;
                    break;
            }

            {
                float moveX = 0f, moveY = 0f, moveZ = 0f;

                // When opposite keys are held together, Left, Up and Front take precedence over
                // Right, Down and Back.
                if ((moveMode & MoveMode.Left) != 0)
                {
                    moveX = -speed;
                }
                else if ((moveMode & MoveMode.Right) != 0)
                {
                    moveX = speed;
                }
                if ((moveMode & MoveMode.Up) != 0)
                {
                    moveY = speed;
                }
                else if ((moveMode & MoveMode.Down) != 0)
                {
                    moveY = -speed;
                }
                if ((moveMode & MoveMode.Front) != 0)
                {
                    moveZ = speed;
                }
                else if ((moveMode & MoveMode.Back) != 0)
                {
                    moveZ = -speed;
                }

                // ApplyViewRotation is given the offset by reference, and its result is what gets
                // added to the center.
                dx.ApplyViewRotation(ref moveX, ref moveY, ref moveZ);

                viewCenterX += moveX;
                viewCenterY += moveY;
                viewCenterZ += moveZ;

                dx.SetViewTranslation(viewCenterX, viewCenterY, viewCenterZ);
            }

            Invalidate();
        }

        /// <summary>
        /// Flags, so that several movement keys can be held at once; each bit is set on KeyDown and
        /// cleared on KeyUp.
        /// </summary>
        [Flags]
        private enum MoveMode
        {
            None = 0,
            Front = 1 << 0,
            Back = 1 << 1,
            Left = 1 << 2,
            Right = 1 << 3,
            Up = 1 << 4,
            Down = 1 << 5,
        }

        /// <summary>
        /// Chooses what a left drag does in perspective projection: Rotate orbits the camera and
        /// allows the probe, while Pan moves the center.
        /// </summary>
        public enum ToolType
        {
            Rotate = 0,
            Pan = 1,
        }

        /// <summary>
        /// Decides which drag, if any, begins. Presses on the info legend or the scale legend start
        /// nothing. The left button starts a pan with the Pan tool or with any non-perspective
        /// projection, and a rotation otherwise; the middle button always pans. A press while a
        /// drag is already running, or with any other button, ends the drag.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (dx.Legend.Bounds.Contains(e.Location))
            {
                mouseRotating = false;
                mouseTranslating = false;
            }
            else if (dx.GetScaleLegendRect().Contains(e.Location))
            {
                mouseRotating = false;
                mouseTranslating = false;
                SetHoverLegendItem(-1);
            }
            else if (e.Button == MouseButtons.Left && !mouseTranslating && !mouseRotating)
            {
                if (currentTool == ToolType.Pan || dx.ViewProjectionMode != global::View3D.View3DProjectionMode.Perspective)
                {
                    mouseTranslating = true;
                }
                else
                {
                    mouseRotating = true;
                }
                SetHoverLegendItem(-1);
            }
            else if (e.Button == MouseButtons.Middle && !mouseRotating && !mouseTranslating)
            {
                mouseTranslating = true;
                SetHoverLegendItem(-1);
            }
            else
            {
                mouseRotating = false;
                mouseTranslating = false;
                SetHoverLegendItem(-1);
            }

            // FastMode stays on for the whole drag and is cleared by CancelFastMode on release, on
            // capture loss, on leave, or on a press that starts no drag.
            if (mouseRotating || mouseTranslating)
            {
                dx.FastMode = true;
            }
            else
            {
                CancelFastMode();
            }

            HideProbe();
            UpdateCursor(e.Location);
            // Stored so that the first OnMouseMove of a drag measures its delta from the press
            // point.
            lastMousePos = e.Location;
            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            mouseRotating = false;
            mouseTranslating = false;
            HideProbe();
            CancelFastMode();
            UpdateCursor(e.Location);
            base.OnMouseUp(e);
        }

        /// <summary>
        /// Capture can be lost without a mouse-up, for example when another window takes the mouse;
        /// this clears the same state as OnMouseUp and also the legend hover.
        /// </summary>
        protected override void OnMouseCaptureChanged(EventArgs e)
        {
            if (!Capture)
            {
                mouseRotating = false;
                mouseTranslating = false;
                HideProbe();
                CancelFastMode();
                SetHoverLegendItem(-1);
                UpdateCursor(PointToClient(Control.MousePosition));
            }
            base.OnMouseCaptureChanged(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            HideProbe();
            CancelFastMode();
            SetHoverLegendItem(-1);
            base.OnMouseLeave(e);
        }

        /// <summary>
        /// During a drag, rotates or pans by the pixel delta since the last event; otherwise it
        /// handles legend hover or the probe. The local dx is the horizontal pixel delta and
        /// shadows the field, which this branch reaches as this.dx.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            if ((mouseRotating || mouseTranslating) && Capture)
            {
                var dx = e.X - lastMousePos.X;
                var dy = e.Y - lastMousePos.Y;
                // Control slows a drag to a quarter, and the factor is also divided by
                // HighDPIHelper.RelativeDPI; for example, a RelativeDPI of 1.5 gives f ≈ 0.667.
                var f = ((ModifierKeys & Keys.Control) != 0 ? 0.25f : 1f) / HighDPIHelper.RelativeDPI;
                if (mouseRotating)
                {
                    // Example with f = 1: moving 100 px right lowers yaw by 0.75 radians, and
                    // moving 100 px down raises pitch by 0.5, with pitch kept within ±π/2.
                    viewYaw = CropAngle(viewYaw - dx * 0.0075f * f);
                    viewPitch = Math.Max(-0.5f * (float)Math.PI, Math.Min(0.5f * (float)Math.PI,
                            viewPitch + dy * 0.005f * f));
                    this.dx.SetViewEyePos(viewYaw, viewPitch, viewDist);
                }
                else if (mouseTranslating)
                {
                    // The pan step grows with distance: at viewDist 400 and f = 1 each pixel moves
                    // 0.5 units. The horizontal part is negated and the depth part is zero before
                    // ApplyViewRotation is applied.
                    var dist = viewDist / 800 * f;
                    var x = dx * -dist;
                    float y = dy * dist, z = 0f;
                    this.dx.ApplyViewRotation(ref x, ref y, ref z);
                    viewCenterX += x;
                    viewCenterY += y;
                    viewCenterZ += z;
                    this.dx.SetViewTranslation(viewCenterX, viewCenterY, viewCenterZ);
                }
                lastMousePos = e.Location;
                Invalidate();
            }
            else if (dx.Legend.Bounds.Contains(e.Location))
            {
                HideProbe();
                SetHoverLegendItem(dx.Legend.ItemHitTest(e.Location));
            }
            else
            {
                SetHoverLegendItem(-1);

                // The probe follows the pointer only when it is enabled, no button is pressed, the
                // Rotate tool is current, and the pointer is inside the control and off the scale
                // legend; in every other case it is hidden.
                if (probeActive && e.Button == MouseButtons.None && CurrentTool == ToolType.Rotate &&
                    ClientRectangle.Contains(e.Location) && !dx.GetScaleLegendRect().Contains(e.Location))
                {
                    dx.SetProbe(e.X, e.Y);
                    Invalidate();
                }
                else
                {
                    HideProbe();
                }
            }
            UpdateCursor(e.Location);
            base.OnMouseMove(e);
        }

        /// <summary>
        /// A negative Delta zooms out by multiplying the distance and a positive one zooms in by
        /// dividing it, by 1.2, or by 1.05 with Control. The limits follow the scene: with scene
        /// size 100 the maximum is min(150000, 2000) and the minimum is max(0.05, 5) = 5, so 398
        /// zooms out to 477.6. A distance already beyond a limit stays where it is and is not
        /// pulled back.
        /// </summary>
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);

            var f = (ModifierKeys & Keys.Control) != 0 ? 1.05f : 1.2f;
            if (e.Delta < 0)
            {
                var maxDist = Math.Min(MaxEyePosDist, dx.GetSceneSize() * 20);
                if (viewDist < maxDist)
                {
                    viewDist = Math.Min(viewDist * f, maxDist);
                }
            }
            else
            {
                var minDist = Math.Max(MinEyePosDist, dx.GetSceneSize() * MinEyePosDist);
                if (viewDist > minDist)
                {
                    viewDist = Math.Max(viewDist / f, minDist);
                }
            }
            dx.SetViewEyePos(viewYaw, viewPitch, viewDist);
            Invalidate();
        }

        /// <summary>
        /// A right-click opens the item menu over a legend row, does nothing elsewhere on the
        /// legend or on the scale legend, and opens the view menu anywhere else. Both menus are
        /// created on first use and built again after Retranslate.
        /// </summary>
        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);

            if (e.Button == MouseButtons.Right)
            {
                if (dx.Legend.Visible)
                {
                    if (dx.Legend.Bounds.Contains(e.Location))
                    {
                        int item = dx.Legend.ItemHitTest(e.Location);
                        if (item >= 0 && item < portItems.Count)
                        {
                            if (legendItemContextMenu == null)
                            {
                                legendItemContextMenu = new View3DLegendItemContextMenu(this);
                            }
                            // The item menu is shared, so the clicked port is set on it before
                            // each Show.
                            legendItemContextMenu.ItemPort = portItems[item].Port;
                            legendItemContextMenu.Show(this, e.Location);
                        }
                        return;
                    }
                }
                if (!dx.GetScaleLegendRect().Contains(e.Location))
                {
                    if (contextMenu == null)
                    {
                        contextMenu = new View3DContextMenu(this);
                    }
                    contextMenu.Show(this, e.Location);
                }
            }
        }

        /// <summary>
        /// A left double-click on a legend row asks for navigation to that row's port. Elsewhere, a
        /// middle double-click, or a left one where a drag would pan, re-centers on the data; the
        /// auto distance goes into autoDist and is discarded, so the zoom is kept.
        /// </summary>
        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            float autoDist = 0f;
            base.OnMouseDoubleClick(e);

            if (dx.Legend.Visible)
            {
                if (dx.Legend.Bounds.Contains(e.Location))
                {
                    if (e.Button != MouseButtons.Left)
                    {
                        return;
                    }
                    int item = dx.Legend.ItemHitTest(e.Location);
                    if (item >= 0 && item < portItems.Count)
                    {
                        NavigateToPort(portItems[item].Port);
                    }
                    return;
                }
            }

            if (!dx.GetScaleLegendRect().Contains(e.Location))
            {
                if ((e.Button == MouseButtons.Middle) ||
                    (e.Button == MouseButtons.Left &&
                        (CurrentTool == ToolType.Pan || dx.ViewProjectionMode != global::View3D.View3DProjectionMode.Perspective)))
                {
                    dx.GetAutoViewPos(ref viewCenterX, ref viewCenterY, ref viewCenterZ, ref autoDist);
                    dx.SetViewTranslation(viewCenterX, viewCenterY, viewCenterZ);
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Arrow keys and PageUp/PageDown are marked as input keys so that they reach OnKeyDown as
        /// movement instead of being used for focus navigation.
        /// </summary>
        protected override void OnPreviewKeyDown(PreviewKeyDownEventArgs e)
        {
            base.OnPreviewKeyDown(e);

            var key = e.KeyCode;
            if (key is >= Keys.Left and <= Keys.Down
                    or >= Keys.PageUp and <= Keys.PageDown)
            {
                e.IsInputKey = true;
            }
        }

        /// <summary>
        /// Handles display shortcuts and starts movement, which OnKeyUp stops as each key is
        /// released. B toggles bounding boxes, G hides the grid or brings back prevGridMode, and [
        /// and ] shrink or grow the point size by a factor of 1.5, or 1.1 with Control, within 0.1
        /// to 30.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);

            switch (e.KeyCode)
            {
                case Keys.B:
                    ShowBoundingBoxes = !ShowBoundingBoxes;
                    e.Handled = true;
                    break;
                case Keys.G:
                    if (dx.GridMode == global::View3D.View3DGridDisplayMode.None)
                    {
                        dx.GridMode = prevGridMode;
                    }
                    else
                    {
                        dx.GridMode = global::View3D.View3DGridDisplayMode.None;
                    }
                    Invalidate();
                    PreviewToolStripManager.UpdateToolStrip(this);
                    e.Handled = true;
                    break;
                case Keys.OemOpenBrackets:
                    if (dx.PointDisplaySize > MinPointSize)
                    {
                        // Example: [ turns size 2 into 2 / 1.5 ≈ 1.33, and repeated presses stop
                        // at 0.1.
                        dx.PointDisplaySize = Math.Max(MinPointSize, dx.PointDisplaySize /
                                (e.Modifiers.HasFlag(Keys.Control) ? 1.1f : 1.5f));
                        Invalidate();
                        PreviewToolStripManager.UpdateToolStrip(this);
                    }
                    e.Handled = true;
                    break;
                case Keys.OemCloseBrackets:
                    if (dx.PointDisplaySize < MaxPointSize)
                    {
                        // Example: ] turns size 2 into 3, then 4.5, and repeated presses stop at
                        // 30.
                        dx.PointDisplaySize = Math.Min(MaxPointSize, dx.PointDisplaySize *
                                (e.Modifiers.HasFlag(Keys.Control) ? 1.1f : 1.5f));
                        Invalidate();
                        PreviewToolStripManager.UpdateToolStrip(this);
                    }
                    e.Handled = true;
                    break;
                case Keys.Left:
                case Keys.A:
                    SetMoveMode(moveMode | MoveMode.Left);
                    e.Handled = true;
                    break;
                case Keys.Right:
                case Keys.D:
                    SetMoveMode(moveMode | MoveMode.Right);
                    e.Handled = true;
                    break;
                // Up and W move forward (Front) and Down and S move back; PageUp/Q and PageDown/Z
                // move Up and Down.
                case Keys.Up:
                case Keys.W:
                    SetMoveMode(moveMode | MoveMode.Front);
                    e.Handled = true;
                    break;
                case Keys.Down:
                case Keys.S:
                    SetMoveMode(moveMode | MoveMode.Back);
                    e.Handled = true;
                    break;
                case Keys.PageUp:
                case Keys.Q:
                    SetMoveMode(moveMode | MoveMode.Up);
                    e.Handled = true;
                    break;
                case Keys.PageDown:
                case Keys.Z:
                    SetMoveMode(moveMode | MoveMode.Down);
                    e.Handled = true;
                    break;

                // These keys are matched but do nothing and are not marked as handled.
                case Keys.Home:
                case Keys.C:
                case Keys.E:
                case Keys.F:
                case Keys.End:
                    break;
            }
        }

        /// <summary>
        /// Clears only the released key's flag, so other keys still held keep moving the view; the
        /// timer stops when the last flag is cleared.
        /// </summary>
        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);

            switch (e.KeyCode)
            {
                case Keys.Left:
                case Keys.A:
                    SetMoveMode(moveMode & ~MoveMode.Left);
                    e.Handled = true;
                    break;
                case Keys.Right:
                case Keys.D:
                    SetMoveMode(moveMode & ~MoveMode.Right);
                    e.Handled = true;
                    break;
                case Keys.Up:
                case Keys.W:
                    SetMoveMode(moveMode & ~MoveMode.Front);
                    e.Handled = true;
                    break;
                case Keys.Down:
                case Keys.S:
                    SetMoveMode(moveMode & ~MoveMode.Back);
                    e.Handled = true;
                    break;
                case Keys.PageUp:
                case Keys.Q:
                    SetMoveMode(moveMode & ~MoveMode.Up);
                    e.Handled = true;
                    break;
                case Keys.PageDown:
                case Keys.Z:
                    SetMoveMode(moveMode & ~MoveMode.Down);
                    e.Handled = true;
                    break;

                case Keys.Home:
                case Keys.End:
                    break;
            }
        }

        /// <summary>
        /// Key-up events are not delivered once focus has left, so all movement is stopped here.
        /// </summary>
        protected override void OnLeave(EventArgs e)
        {
            SetMoveMode(MoveMode.None);
            base.OnLeave(e);
        }

        /// <summary>
        /// dx is initialized with the window handle only outside the designer, and then given the
        /// camera values that may have been set before the handle existed, for example by
        /// ResetViewState in the constructor or by LoadViewState.
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            if (!DesignMode)
            {
                dx.Init(Handle);
                dx.SetViewEyePos(viewYaw, viewPitch, viewDist);
                dx.SetViewTranslation(viewCenterX, viewCenterY, viewCenterZ);
            }
        }

        /// <summary>
        /// Runs on every handle destruction, including when the handle is re-created, after which
        /// OnHandleCreated calls dx.Init again.
        /// </summary>
        protected override void OnHandleDestroyed(EventArgs e)
        {
            dx.Cleanup();
            base.OnHandleDestroyed(e);
        }

        /// <summary>
        /// Passes the new size to dx; ResizeRedraw, set in the constructor, makes the control
        /// repaint after each resize.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            dx.SetWindowSize(Size.Width, Size.Height);
            base.OnSizeChanged(e);
        }

        /// <summary>
        /// Draws nothing while the control is hidden, 1 px or smaller in either dimension, or while
        /// updates are suspended; because the control is Opaque, nothing else paints the area then.
        /// In the designer only the back color is filled, since dx.Init is not called there.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            if (Visible && ClientRectangle.Width > 1 && ClientRectangle.Height > 1 && !updateSuspended)
            {
                if (DesignMode)
                {
                    using (var backgroundBrush = new SolidBrush(BackColor))
                    {
                        e.Graphics.FillRectangle(backgroundBrush, ClientRectangle);
                    }
                }
                else
                {
                    dx.Draw();
                }
            }
        }

        #endregion Mouse control state

        #region Master list

        /// <summary>
        /// One entry per shown port, whose position in portItems equals its legend row. Id is the
        /// primitive number in dx and is -1 before AddPrimitive; Info is the status suffix of the
        /// legend text, or null for none; UpdateError holds the last exception message for the
        /// tooltip; Hidden mirrors the port's Hidden flag.
        /// </summary>
        private class PortItem
        {
            public WelreVio.Program.InstancedPort Port;
            public int Id;
            public Garmetra.Type Type;
            public string Info;
            public string UpdateError;
            public bool Hidden;
        }

        /// <summary>
        /// Order matters here: legend rows are addressed by position in this list.
        /// </summary>
        private readonly List<PortItem> portItems = new();

        /// <summary>
        /// Linear search comparing with ==; a null port gives null.
        /// </summary>
        private PortItem FindItem(WelreVio.Program.InstancedPort port)
        {
            if (port == null)
            {
                return null;
            }

            foreach (var item in portItems)
            {
                if (item.Port == port)
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// Chooses how a pin type is drawn from its basic type name. Invalid or generic types and
        /// any name not listed give None, which AddPort and GetPortSupportLevel treat as
        /// unsupported. Arrays of grids, surfaces and point arrays become TriMesh2DStreamArray, but
        /// an array of Point3D becomes TriMesh2DStreamSingle; a single Point3D becomes
        /// PointProbeStreamSingle, and a single Plane3D becomes PointCloudStreamSingle, with no
        /// array form for Plane3D.
        /// </summary>
        private static global::View3D.Primitive3DType GetPrimitiveType(WelreVio.PinDataType type)
        {
            if (!type.IsValid || type.IsGeneric)
            {
                return global::View3D.Primitive3DType.None;
            }

            if (type.IsArray)
            {
                switch (type.GetArrayItemType().GetBasicTypeName())
                {
                    case "Point3DGrid":
                    case "Surface":
                        return global::View3D.Primitive3DType.TriMesh2DStreamArray;
                    case "Point3DArray":
                        return global::View3D.Primitive3DType.TriMesh2DStreamArray;
                    case "Point3D":
                        return global::View3D.Primitive3DType.TriMesh2DStreamSingle;
                    case "Circle3D":
                        return global::View3D.Primitive3DType.CircleArray;
                    case "Sphere3D":
                        return global::View3D.Primitive3DType.SphereArray;
                    case "Segment3D":
                    case "SurfaceStripe1D":
                        return global::View3D.Primitive3DType.SegmentArray;
                    case "Box3D":
                        return global::View3D.Primitive3DType.BoxArray;
                    case "Line3D":
                        return global::View3D.Primitive3DType.LineArray;
                    case "Path":
                        return global::View3D.Primitive3DType.PathArray;
                    case "Segment2D":
                    case "Stripe1D":
                        return global::View3D.Primitive3DType.SegmentArray2D;
                    case "Region":
                        return global::View3D.Primitive3DType.RegionArray2D;
                    default:
                        return global::View3D.Primitive3DType.None;
                }
            }

            switch (type.GetBasicTypeName())
            {
                case "Point3DGrid":
                case "Surface":
                    return global::View3D.Primitive3DType.TriMesh2DStreamSingle;
                case "Point3D":
                    return global::View3D.Primitive3DType.PointProbeStreamSingle;
                case "Plane3D":
                    return global::View3D.Primitive3DType.PointCloudStreamSingle;
                case "Circle3D":
                    return global::View3D.Primitive3DType.CircleSingle;
                case "Sphere3D":
                    return global::View3D.Primitive3DType.SphereSingle;
                case "Segment3D":
                case "SurfaceStripe1D":
                    return global::View3D.Primitive3DType.SegmentSingle;
                case "Box3D":
                    return global::View3D.Primitive3DType.BoxSingle;
                case "Line3D":
                    return global::View3D.Primitive3DType.LineSingle;
                case "Path":
                    return global::View3D.Primitive3DType.PathSingle;
                case "Segment2D":
                case "Stripe1D":
                    return global::View3D.Primitive3DType.SegmentSingle2D;
                case "Region":
                    return global::View3D.Primitive3DType.RegionSingle2D;
                default:
                    return global::View3D.Primitive3DType.None;
            }
        }

        /// <summary>
        /// Decodes a raw value according to its Garmetra type and passes it to dx. A conditional or
        /// optional value starts with an int flag: 0 means Nil, and otherwise the payload begins 4
        /// bytes later and its item type is used. Lists go to SetPrimitiveArrayStream, with one
        /// level of conditional or optional unwrapped from the item type and flagged; structs go to
        /// SetPrimitiveStructStream; any other kind clears the primitive.
        /// </summary>
        private unsafe void UpdatePortItem(PortItem item, Garmetra.Type type, void* data)
        {
            var kind = type.GetRootType().Kind;
            if (kind == TypeKind.NULL || data == null)
            {
                item.Info = infoNoData;
                dx.ResetPrimitive(item.Id);
                return;
            }
            if (kind == TypeKind.CONDITIONAL || kind == TypeKind.OPTIONAL)
            {
                if (*(int*)data == 0)
                {
                    item.Info = "Nil";
                    dx.ResetPrimitive(item.Id);
                    return;
                }
                // Adding 1 to an int* advances by sizeof(int), which is 4 bytes.
                data = ((int*)data + 1);
                type = kind == TypeKind.CONDITIONAL ?
                        type.GetRootType().asConditionalType().ItemType :
                        type.GetRootType().asOptionalType().ItemType;
                kind = type.GetRootType().Kind;
            }

            if (kind == TypeKind.LIST)
            {
                var arrayItemType = type.GetRootType().asListType().ItemsType;
                bool arrayItemIsConditional = false;
                if (arrayItemType.GetRootType().Kind == TypeKind.CONDITIONAL)
                {
                    arrayItemIsConditional = true;
                    arrayItemType = arrayItemType.GetRootType().asConditionalType().ItemType;
                }
                else if (arrayItemType.GetRootType().Kind == TypeKind.OPTIONAL)
                {
                    arrayItemIsConditional = true;
                    arrayItemType = arrayItemType.GetRootType().asOptionalType().ItemType;
                }
                dx.SetPrimitiveArrayStream(item.Id, data, arrayItemType.Name, arrayItemIsConditional);
            }
            else if (kind == TypeKind.STRUCT)
            {
                dx.SetPrimitiveStructStream(item.Id, data, type.Name);
            }
            else
            {
                dx.ResetPrimitive(item.Id);
            }

            // For lists, except those drawn as TriMesh2DStreamSingle, the first int of the list
            // data is shown as a count, for example "[12]". Otherwise an empty primitive reads
            // Empty for mesh, path and region types and Invalid for the rest, and a filled
            // primitive gets no suffix.
            if (kind == TypeKind.LIST && dx.GetPrimitiveType(item.Id) != global::View3D.Primitive3DType.TriMesh2DStreamSingle)
            {
                var count = *(int*)data;
                item.Info = $"[{count}]";
            }
            else if (dx.IsPrimitiveEmpty(item.Id))
            {
                switch (dx.GetPrimitiveType(item.Id))
                {
                    case global::View3D.Primitive3DType.TriMesh2DStreamSingle:
                    case global::View3D.Primitive3DType.PathSingle:
                    case global::View3D.Primitive3DType.RegionSingle2D:
                        item.Info = infoEmpty;
                        break;
                    default:
                        item.Info = infoInvalid;
                        break;
                }
            }
            else
            {
                item.Info = null;
            }
        }

        /// <summary>
        /// Locks the port's data with LockDataStream(50) and updates the item inside the lock.
        /// Returns false for an item without a port or primitive, or when no data reference is
        /// obtained. Returns true when data was read, even if it was empty, and also when an
        /// exception was caught; in that case Info shows the translated Error and UpdateError keeps
        /// the message.
        /// </summary>
        private unsafe bool UpdatePortItem(PortItem item)
        {
            if (item == null || item.Port == null || item.Id < 0)
            {
                return false;
            }
            try
            {
                using (var dataRef = item.Port.LockDataStream(50))
                {
                    if (dataRef != null)
                    {
                        item.Type = dataRef.Type;

                        if (dataRef.IsEmpty)
                        {
                            item.Info = infoNoData;
                            dx.ResetPrimitive(item.Id);
                        }
                        else
                        {
                            if (dataRef.DataBuffer != null)
                            {
                                // A managed buffer is pinned with fixed so that its address stays
                                // valid during the call; otherwise the pointer from Ptr is passed
                                // directly.
                                fixed (byte* pData = dataRef.DataBuffer)
                                {
                                    UpdatePortItem(item, dataRef.Type, pData);
                                }
                            }
                            else
                            {
                                UpdatePortItem(item, dataRef.Type, dataRef.Ptr.ToPointer());
                            }
                        }
                        item.UpdateError = null;
                        return true;
                    }

                    dx.ResetPrimitive(item.Id);
                    item.Info = infoNoData;
                    return false;
                }
            }
            catch (Exception ex)
            {
                item.Info = Translator.Tr("Error");
                item.UpdateError = ex.Message;
                dx.ResetPrimitive(item.Id);
                return true;
            }
        }

        /// <summary>
        /// Tooltip text for a legend item: the location on the first line, then the type name, or
        /// the no-data text when there is no type, followed by the update error or dx's primitive
        /// info in parentheses if there is one.
        /// </summary>
        private string CreateItemExtendedText(PortItem item)
        {
            if (item == null || item.Port == null || item.Id < 0)
            {
                return null;
            }
            var location = item.Port.FullLocationDescription;
            var typeName = item.Type != null && item.Type.GetRootType().Kind != TypeKind.NULL ? item.Type.Name : infoNoData;
            var info = item.UpdateError ?? dx.GetPrimitiveInfo(item.Id);

            return string.IsNullOrEmpty(info) ? $"{location}\r\n{typeName}" :
                    $"{location}\r\n{typeName} ({info})";
        }

        /// <summary>
        /// Legend label: the data-source label if one is set, otherwise the port name, followed by
        /// Info. A count such as "[12]" is appended directly ("Cloud[12]"), and any other Info goes
        /// in parentheses ("Cloud (Empty)").
        /// </summary>
        private string CreateItemText(PortItem item)
        {
            var labelSource = WelreVio.DataSourceHelper.GetLabelSource(item.Port.OriginalPort);
            var label = labelSource != null && labelSource.HasLabel ? labelSource.DataSourceLabel : item.Port.Name;
            return string.IsNullOrEmpty(item.Info) ? label : item.Info[0] == '[' ? $"{label}{item.Info}" : $"{label} ({item.Info})";
        }

        /// <summary>
        /// Rewrites the legend rows whose port passes pred, or all rows when pred is null; row i is
        /// portItems[i]. Items without a primitive get color 0.
        /// </summary>
        private void UpdateLegend(Func<WelreVio.Program.InstancedPort, bool> pred = null)
        {
            for (int i = 0; i < portItems.Count; i++)
            {
                if (pred == null || pred(portItems[i].Port))
                {
                    dx.Legend.UpdateItem(i, CreateItemText(portItems[i]),
                            portItems[i].Id < 0 ? 0 : dx.GetPrimitiveColor(portItems[i].Id), portItems[i].Hidden);
                }
            }
        }

        /// <summary>
        /// AutoSetupPrimitiveColors is called for the whole set of primitives, not per item.
        /// </summary>
        private void UpdateColors()
        {
            dx.AutoSetupPrimitiveColors();
        }

        #endregion Master list

        #region Interface events

        public event EventHandler<PortModifiedEventArgs> PortAdded;

        /// <summary>
        /// Ignores null, invalid, already present and unsupported ports. The handle is created
        /// first, so that OnHandleCreated has run dx.Init before any primitive is added. When
        /// updates are not suspended, the first successful read of measurable data frames the view
        /// once; PortAdded is raised for every accepted port, carrying the read result.
        /// </summary>
        public void AddPort(WelreVio.Program.InstancedPort port)
        {
            if (port == null || !port.IsValid || FindItem(port) != null)
            {
                return;
            }

            var primitiveType = GetPrimitiveType(port.DataType);
            if (primitiveType == global::View3D.Primitive3DType.None)
            {
                return;
            }

            if (!IsHandleCreated)
            {
                CreateHandle();
            }

            var item = new PortItem();
            item.Port = port;
            item.Id = -1;
            item.Hidden = false;
            item.UpdateError = null;
            // The item is added with Id -1 first, so the legend insertion below sees the new
            // count. InsertItem is given the new item's index, portItems.Count - 1.
            portItems.Add(item);
            // AddPrimitive supplies the Id used for every later dx call on this item.
            item.Id = dx.AddPrimitive(primitiveType);
            dx.Legend.InsertItem(portItems.Count - 1);

            {
                var result = UpdatePortItem(item);
                if (!updateSuspended)
                {
                    if (result && !viewInitialized && dx.IsSceneMeasurable())
                    {
                        AutoInitViewState();
                        viewInitialized = true;
                    }

                    UpdateColors();
                    UpdateLegend();
                    Invalidate();
                }
                PortAdded?.Invoke(this, new PortModifiedEventArgs(port, result));
            }
        }

        public event EventHandler<PortRemovedEventArgs> PortRemoved;

        /// <summary>
        /// The legend row is removed before the list entry because its position is still needed.
        /// Ids above the removed one are decremented so that the Ids remain a dense numbering, and
        /// removing the last port allows the next data to be auto-framed again. PortRemoved is
        /// raised even while updates are suspended.
        /// </summary>
        public bool RemovePort(WelreVio.Program.InstancedPort port)
        {
            var item = FindItem(port);
            if (item == null)
            {
                return false;
            }

            dx.Legend.RemoveItem(portItems.IndexOf(item));
            portItems.Remove(item);
            if (item.Id >= 0)
            {
                dx.RemovePrimitive(item.Id);

                foreach (var portItem in portItems)
                {
                    if (portItem.Id > item.Id)
                    {
                        --portItem.Id;
                    }
                }
            }

            if (portItems.Count == 0)
            {
                viewInitialized = false;
            }

            if (!updateSuspended)
            {
                UpdateColors();
                UpdateLegend();
                Invalidate();
            }

            PortRemoved?.Invoke(this, new PortRemovedEventArgs(item.Port, true));
            return true;
        }

        public event EventHandler<PortEventArgs> PortNavigationRequested;

        /// <summary>
        /// Raises PortNavigationRequested for a non-null port; a double-click on a legend row leads
        /// here.
        /// </summary>
        internal void NavigateToPort(WelreVio.Program.InstancedPort port)
        {
            if (port != null)
            {
                PortNavigationRequested?.Invoke(this, new PortEventArgs(port));
            }
        }

        #endregion Interface events

        #region Public interface

        /// <summary>
        /// Reads every port again and returns false only when there are none. The result of each
        /// single read is not checked; auto-framing depends only on whether the scene is
        /// measurable.
        /// </summary>
        public bool UpdateData()
        {
            if (IsEmpty)
            {
                return false;
            }

            foreach (var item in portItems)
            {
                UpdatePortItem(item);
            }

            if (!updateSuspended)
            {
                if (!viewInitialized && dx.IsSceneMeasurable())
                {
                    AutoInitViewState();
                    viewInitialized = true;
                }
                UpdateColors();
                UpdateLegend();
                Invalidate();
            }
            return true;
        }

        /// <summary>
        /// Reads again only the ports that match predicate and returns whether any matched. Only
        /// the matching legend rows are rewritten, and colors are not reassigned here, unlike in
        /// the unfiltered overload.
        /// </summary>
        public bool UpdateData(Func<WelreVio.Program.InstancedPort, bool> predicate)
        {
            if (predicate == null)
            {
                return UpdateData();
            }

            bool updated = false;
            foreach (var item in portItems)
            {
                if (predicate(item.Port))
                {
                    UpdatePortItem(item);
                    updated = true;
                }
            }
            if (updated && !updateSuspended)
            {
                if (!viewInitialized && dx.IsSceneMeasurable())
                {
                    AutoInitViewState();
                    viewInitialized = true;
                }
                UpdateLegend(predicate);
                Invalidate();
            }
            return updated;
        }

        /// <summary>
        /// If the port's new type can no longer be drawn, the port is removed, which raises
        /// PortRemoved; otherwise its data is read again with the new type.
        /// </summary>
        public void UpdatePortType(WelreVio.Program.InstancedPort port)
        {
            var item = FindItem(port);
            if (item == null)
            {
                return;
            }

            if (GetViewPortSupportLevel(port) == PortSupportType.None)
            {
                RemovePort(port);
                return;
            }
            UpdatePortItem(item);
            if (!updateSuspended)
            {
                UpdateColors();
                UpdateLegend();
                Invalidate();
            }
        }

        /// <summary>
        /// Only the legend changes; a renamed port keeps its data and primitive.
        /// </summary>
        public void UpdatePortName(WelreVio.Program.InstancedPort port)
        {
            if (!ContainsPort(port))
            {
                return;
            }
            if (!updateSuspended)
            {
                UpdateLegend();
                Invalidate();
            }
        }

        public bool ContainsPort(WelreVio.Program.InstancedPort port)
        {
            return portItems.Exists(p => p.Port == port);
        }

        public bool IsPortHidden(WelreVio.Program.InstancedPort port)
        {
            var item = FindItem(port);
            return item != null && item.Hidden;
        }

        /// <summary>
        /// The flag is stored even when the item has no primitive yet (Id -1); in that case dx is
        /// not told.
        /// </summary>
        public void SetPortHidden(WelreVio.Program.InstancedPort port, bool hidden)
        {
            var item = FindItem(port);
            if (item == null || item.Hidden == hidden)
            {
                return;
            }

            item.Hidden = hidden;
            if (item.Id >= 0)
            {
                dx.SetPrimitiveVisible(item.Id, !item.Hidden);
            }
            if (!updateSuspended)
            {
                UpdateLegend();
                Invalidate();
            }
        }

        /// <summary>
        /// Hidden is the only flag this view reports or applies; any other bits of value are
        /// ignored.
        /// </summary>
        public PortViewFlags GetPortFlags(WelreVio.Program.InstancedPort port)
        {
            return IsPortHidden(port) ? PortViewFlags.Hidden : 0;
        }

        public void SetPortFlags(WelreVio.Program.InstancedPort port, PortViewFlags value)
        {
            SetPortHidden(port, (value & PortViewFlags.Hidden) != 0);
        }

        /// <summary>
        /// dx.RemoveAll runs before the events, and then PortRemoved is raised once per port; the
        /// finally block empties the list and allows auto-framing again even if a handler throws.
        /// </summary>
        public void Clear()
        {
            dx.RemoveAll();
            try
            {
                if (PortRemoved != null)
                {
                    foreach (var item in portItems)
                    {
                        PortRemoved(this, new PortRemovedEventArgs(item.Port, true));
                    }
                }
            }
            finally
            {
                portItems.Clear();
                viewInitialized = false;
            }

            if (!updateSuspended)
            {
                Invalidate();
            }
        }

        /// <summary>
        /// Clears primitive data but keeps the ports, Ids and legend rows; each item's Info keeps
        /// its last value.
        /// </summary>
        public void Reset()
        {
            foreach (var item in portItems)
            {
                // Every item with a primitive, including Id 0, is reset here.
                if (item.Id >= 0)
                {
                    dx.ResetPrimitive(item.Id);
                }
            }
            if (!updateSuspended)
            {
                UpdateLegend();
                Invalidate();
            }
        }

        /// <summary>
        /// Iterates lazily over portItems, so adding or removing ports during the enumeration makes
        /// the List enumerator throw.
        /// </summary>
        public IEnumerable<WelreVio.Program.InstancedPort> Ports
        {
            get
            {
                foreach (var item in portItems)
                {
                    yield return item.Port;
                }
            }
        }

        public int PortCount => portItems.Count;

        #endregion Public interface

        #region Static methods

        /// <summary>
        /// Static, so no view instance is needed. Path, 2D segment and 2D region primitives are
        /// ExplicitOnly, and every other drawable type is Main.
        /// </summary>
        public static PortSupportType GetPortSupportLevel(WelreVio.Program.Port port)
        {
            if (port == null || !port.IsValid)
            {
                return PortSupportType.None;
            }

            switch (GetPrimitiveType(port.DataType))
            {
                case global::View3D.Primitive3DType.None:
                    return PortSupportType.None;
                case global::View3D.Primitive3DType.PathSingle:
                case global::View3D.Primitive3DType.PathArray:
                case global::View3D.Primitive3DType.SegmentSingle2D:
                case global::View3D.Primitive3DType.SegmentArray2D:
                case global::View3D.Primitive3DType.RegionSingle2D:
                case global::View3D.Primitive3DType.RegionArray2D:
                    return PortSupportType.ExplicitOnly;
                default:
                    return PortSupportType.Main;
            }
        }

        /// <summary>
        /// Judged by the port's OriginalPort, not by the instanced port.
        /// </summary>
        public PortSupportType GetViewPortSupportLevel(WelreVio.Program.InstancedPort port)
        {
            return GetPortSupportLevel(port.OriginalPort);
        }

        public bool IsPortSupported(WelreVio.Program.InstancedPort port)
        {
            return GetViewPortSupportLevel(port) != PortSupportType.None;
        }

        #endregion Static methods

        #region Properties

        public bool ExecutionMode
        {
            get { return false; }
            set { }
        }

        /// <summary>
        /// Any level other than Low turns antialiasing on, and the getter then reports High, so it
        /// only ever returns Low or High.
        /// </summary>
        public PreviewQualityLevel Quality
        {
            get { return dx.AntialiasingEnabled ? PreviewQualityLevel.High : PreviewQualityLevel.Low; }
            set
            {
                var antialiasing = value != PreviewQualityLevel.Low;
                if (dx.AntialiasingEnabled != antialiasing)
                {
                    dx.AntialiasingEnabled = antialiasing;
                    if (!updateSuspended)
                    {
                        Invalidate();
                    }
                }
            }
        }

        public bool IsEmpty => portItems.Count == 0;

        /// <summary>
        /// Showing or hiding the info legend clears the hover item and updates the cursor, since
        /// UpdateCursor depends on the legend bounds.
        /// </summary>
        public bool ShowViewInfo
        {
            get { return dx.Legend.Visible; }
            set
            {
                if (dx.Legend.Visible != value)
                {
                    dx.Legend.Visible = value;
                    SetHoverLegendItem(-1);
                    UpdateCursor(PointToClient(Control.MousePosition));
                    if (!updateSuspended)
                    {
                        Invalidate();
                    }
                }
            }
        }

        public string Comment { get; set; }

        #endregion Properties

        #region Local static properties

        /// <summary>
        /// Runs once for the type, before any instance exists: it registers the tools of the shared
        /// toolset and makes Rotate current, matching the start value of the currentTool field.
        /// </summary>
        static View3D()
        {
            var toolset = DataViewToolset<View3D>.Instance;
            var rotateTool = new View3DToolboxTool(Properties.Resources.Tool3DRotate, Translator.Tr("Rotate"), ToolType.Rotate);
            toolset.RegisterTool(rotateTool);
            toolset.RegisterTool(new View3DToolboxTool(Properties.Resources.Tool3DPan, Translator.Tr("Pan"), ToolType.Pan));
            toolset.RegisterTool(new View3DResetViewTool());
            toolset.RegisterTool(new ViewInfoOptionTool());
            toolset.RegisterTool(new View3DShowIndicesTool());
            toolset.RegisterTool(new View3DPointProbeTool());
            toolset.RegisterTool(new View3DShowBBoxTool());
            toolset.RegisterTool(new View3DColorModeTool());
            toolset.RegisterTool(new View3DGridModeTool());
            toolset.RegisterTool(new View3DProjectionModeTool());
            toolset.RegisterTool(new View3DOrientationModeTool());
            toolset.RegisterTool(new PointSizeTool());
            toolset.CurrentTool = rotateTool;
        }

        #endregion Local static properties

        #region Other IDataView methods and properties

        public void SuspendPainting()
        {
        }

        public void ResumePainting(bool invalidate)
        {
        }

        public void SuspendPortEvents()
        {
        }

        public void ResumePortEvents(bool completeResume)
        {
        }

        public bool HasPendingPortEvents => false;

        /// <summary>
        /// A plain flag, not a counter, so one ResumeUpdate ends any number of SuspendUpdate calls.
        /// While it is set, adding, removing and updating ports skip colors, legend and repaint,
        /// and OnPaint draws nothing.
        /// </summary>
        public void SuspendUpdate()
        {
            updateSuspended = true;
        }

        /// <summary>
        /// Does the work deferred during suspension: auto-framing if it is still due, colors,
        /// legend, and one repaint.
        /// </summary>
        public void ResumeUpdate()
        {
            if (updateSuspended)
            {
                updateSuspended = false;

                if (!viewInitialized && dx.IsSceneMeasurable())
                {
                    AutoInitViewState();
                    viewInitialized = true;
                }
                UpdateColors();
                UpdateLegend();
                Invalidate();
            }
        }

        #endregion Other IDataView methods and properties

        /// <summary>
        /// Camera orbit angles in radians and the eye distance; the distance is bounded by
        /// InitViewZoom and by the wheel.
        /// </summary>
        private float viewYaw = DefaultYaw;
        private float viewPitch = DefaultPitch;
        private float viewDist = DefaultEyePosDist;

        private ToolType currentTool = ToolType.Rotate;
        private MoveMode moveMode = MoveMode.None;
        /// <summary>
        /// True once the camera has been framed or loaded; while it is false, the next measurable
        /// data triggers AutoInitViewState.
        /// </summary>
        private bool viewInitialized = false;
        private bool probeActive = false;
        /// <summary>
        /// At most one of these is true at a time; they are set in OnMouseDown and cleared on
        /// release, on capture loss or by a further press.
        /// </summary>
        private bool mouseRotating, mouseTranslating = false;
        private bool updateSuspended = false;
        private Point lastMousePos;
        /// <summary>
        /// Stopwatch timestamp of the last movement tick, or of the moment movement started.
        /// </summary>
        private long lastMoveTime = 0;
        /// <summary>
        /// The last grid mode other than None, restored by the G key.
        /// </summary>
        private global::View3D.View3DGridDisplayMode prevGridMode;

        private ContextMenuStrip contextMenu = null;
        private View3DLegendItemContextMenu legendItemContextMenu = null;
        private System.Windows.Forms.Timer toolTipTimer = null;
        private System.Windows.Forms.Timer moveTimer = null;
        private System.Windows.Forms.ToolTip toolTip = null;
        /// <summary>
        /// Legend status texts, assigned in Retranslate.
        /// </summary>
        private string infoNoData;
        private string infoEmpty;
        private string infoInvalid;
    }
}
