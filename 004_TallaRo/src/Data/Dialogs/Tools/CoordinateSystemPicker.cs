/*
 * Lets the user choose one of several coordinate systems by hovering over and clicking its axis
 * marker in the view panel, while still panning like the hand tool. Mouse moves with no button
 * pressed measure the pointer's distance to every system's marker and keep the nearest one closer
 * than 5 marker units as the hovered system. Draw paints all systems and highlights that one. A
 * left click on a hovered system raises SystemPicked, Escape raises Cancelled, and other input
 * falls through to the panning base class.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using WelreVio.Data;

using TallaRo.Controls;

namespace TallaRo.Data.Dialogs.Tools
{
    /// <summary>
    /// Carries the system chosen by a click to SystemPicked subscribers.
    /// </summary>
    internal class CoordinateSystemEventArgs : EventArgs
    {
        public CoordinateSystemResource CoordinateSystem { get; private set; }

        public CoordinateSystemEventArgs(CoordinateSystemResource system)
        {
            CoordinateSystem = system;
        }
    }

    internal class CoordinateSystemPicker : PanToolBase
    {
        private List<CoordinateSystemResource> systems;
        private CoordinateSystemResource hoveredSystem;

        public event EventHandler Cancelled;
        public event EventHandler<CoordinateSystemEventArgs> SystemPicked;

        public override Cursor DefaultCursor
        {
            get { return TallaRo.Studio.Cursors.Hand; }
        }

        /// <summary>
        /// The setter copies the given items into the picker's own list, replacing earlier ones; a
        /// null value makes AddRange throw.
        /// </summary>
        public IEnumerable<CoordinateSystemResource> CoordinateSystems
        {
            get => systems;
            set
            {
                systems.Clear();
                systems.AddRange(value);
            }
        }

        public override string Description
        {
            get { return Translator.Tr("Pick the coordinate system from the displayed ones."); }
        }

        /// <summary>
        /// Endpoints of the two axis segments used as a system's hit shape: the X axis runs from -5
        /// to 50 and the Y axis from -5 to 50, and together they also bound the hover box.
        /// </summary>
        private static readonly Point[] SystemMarkerCharacteristicPoints = new Point[]
        {
            new Point(-5, 0), new Point(50, 0), new Point(0, -5), new Point(0, 50)
        };

        public CoordinateSystemPicker(ViewPanel viewPanel)
            : base(viewPanel)
        {
            systems = new List<CoordinateSystemResource>();
            SetCursor(DefaultCursor);
        }

        public override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyData == Keys.Escape)
            {
                if (Cancelled != null)
                    Cancelled(this, EventArgs.Empty);
                e.Handled = true;
            }
            else
                base.OnKeyDown(e);
        }                        

        /// <summary>
        /// Picks only when a system is hovered and someone listens; otherwise a left click starts a
        /// pan in the base class.
        /// </summary>
        public override bool OnMouseDown(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left && hoveredSystem != null && SystemPicked != null)
            {
                SystemPicked(this, new CoordinateSystemEventArgs(hoveredSystem));
                return true;
            }
            return base.OnMouseDown(e);
        }

        /// <summary>
        /// Maps the screen point into the system's own frame by inverting its extra view transform,
        /// then rescales by panel scale times system scale. Inside the box spanned by the axes, the
        /// distance is to the nearer axis line, e.g. (20, 3) gives 3; outside it, the distance is
        /// to the nearest axis end, e.g. (60, 0) gives 10 to (50, 0).
        /// </summary>
        private float GetPointToSystemMarkerDistance(PointF p, CoordinateSystemResource system)
        {
            PointF[] points = { p };
            float systemScale = viewPanel.Scale * system.Scale;
            using (var matrix = viewPanel.GetSystemAdditionalViewTransformMatrix(system))
            {
                matrix.Invert();
                matrix.TransformPoints(points);

                p = points[0];
                p.X *= systemScale;
                p.Y *= systemScale;

                if (p.X >= SystemMarkerCharacteristicPoints[0].X &&
                    p.X <= SystemMarkerCharacteristicPoints[1].X &&
                    p.Y >= SystemMarkerCharacteristicPoints[2].Y &&
                    p.Y <= SystemMarkerCharacteristicPoints[3].Y)
                {
                    return Math.Min(Math.Abs(p.X), Math.Abs(p.Y));
                }
                float d = float.PositiveInfinity;
                for (int i = 0; i < SystemMarkerCharacteristicPoints.Length; ++i)
                {
                    d = Math.Min(d, (float)Math.Sqrt((p.X - SystemMarkerCharacteristicPoints[i].X) * (p.X - SystemMarkerCharacteristicPoints[i].X) + (p.Y - SystemMarkerCharacteristicPoints[i].Y) * (p.Y - SystemMarkerCharacteristicPoints[i].Y)));
                }
                return d;
            }
        }

        public override bool OnMouseMove(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.None)
            {
                // A system counts as hovered only when strictly closer than 5; systems with a
                // near-zero scale are skipped.
                float minDist = 5;
                CoordinateSystemResource minSystem = null;
                foreach (var system in systems)
                {
                    if (system.Scale < 0.0001f)
                        continue;
                    float d = GetPointToSystemMarkerDistance((PointF)e.Location, system);
                    if (minDist > d)
                    {
                        minDist = d;
                        minSystem = system;
                    }
                }
                // Returns true only when the hovered system changed, so unchanged hovering defers
                // to the base class.
                if (hoveredSystem != minSystem)
                {
                    hoveredSystem = minSystem;
                    return true;
                }
                return base.OnMouseMove(e);
            }
            return base.OnMouseMove(e);
        }

        public override void Draw(Graphics graphics)
        {
            base.Draw(graphics);
            // The hovered system is drawn last and highlighted, so it appears above the others.
            foreach (var system in systems)
            {
                if (system != hoveredSystem)
                {
                    viewPanel.DrawCoordinatesSystem(graphics, system, false);
                }
            }
            if (hoveredSystem != null)
            {
                viewPanel.DrawCoordinatesSystem(graphics, hoveredSystem, true);
            }
        }
    }
}
