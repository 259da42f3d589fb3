/*
 * Builds a fitting shape in two stages. First, mouse input, status and tool strip items go to an
 * inner configurator that builds the axis. When it finishes, its last controller is adopted, each
 * mouse move sets the band width to twice the cursor's distance from the axis, and a click tries
 * to finish. Shape is the inner configurator's shape, viewed as a FittingShape<T> for width
 * handling. The inner Cancelled, ShapeChanged and StatusChanged events are forwarded, and Reset
 * returns both stages to the start.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using TallaRo.Data;
using TallaRo.Data.Dialogs;

namespace TallaRo.Shapes
{
    internal class FittingShapeConfigurator<T> : ShapeConfigurator 
        where T : IFittingShapeAxis
    {
        /// <summary>
        /// Switches input from the axis stage to the width stage. It is set only by the inner
        /// Finished event and cleared only by Reset.
        /// </summary>
        private bool isInnerConfiguratorComplete;
        private ShapeConfigurator innerConfigurator;

        public override IShape Shape
        {
            get
            {
                return innerConfigurator.Shape;
            }
            set
            {
                innerConfigurator.Shape = value;
            }
        }

        private FittingShape<T> FittingShape
        {
            get
            {
                return Shape as FittingShape<T>;
            }
        }

        protected override bool IsConfigurationComplete
        {
            get
            {
                // A zero width, for example before any mouse move in the width stage, keeps
                // configuration incomplete.
                return base.IsConfigurationComplete && (FittingShape.Width != 0);
            }
        }

        public FittingShapeConfigurator(ShapeConfigurator innerConfigurator)
            : base(innerConfigurator.Display, 1, 1)
        {
            this.innerConfigurator = innerConfigurator;
            this.innerConfigurator.Finished += innerConfigurator_Finished;
            this.innerConfigurator.Cancelled += innerConfigurator_Cancelled;
            this.innerConfigurator.ShapeChanged += innerConfigurator_ShapeChanged;
            this.innerConfigurator.StatusChanged += innerConfigurator_StatusChanged;
        }

        void innerConfigurator_Cancelled(object sender, System.EventArgs e)
        {
            OnCancelled();
        }

        void innerConfigurator_StatusChanged(object sender, System.EventArgs e)
        {
            Status = innerConfigurator.Status;
        }

        void innerConfigurator_ShapeChanged(object sender, System.EventArgs e)
        {
            OnShapeChanged();
        }

        void innerConfigurator_Finished(object sender, System.EventArgs e)
        {
            isInnerConfiguratorComplete = true;
            // LINQ Last throws if the inner configurator has no controllers at this point.
            AddController(innerConfigurator.Controllers.Last());
        }

        public override IEnumerable<ToolStripItem> GetToolStripItems()
        {
            return innerConfigurator.GetToolStripItems();
        }

        public override void Reset()
        {
            // The inner configurator is reset first, then the stage flag, then this configurator's
            // own state.
            innerConfigurator.Reset();
            isInnerConfiguratorComplete = false;
            base.Reset();
        }

        protected override string GetCurrentStatus()
        {
            if (!isInnerConfiguratorComplete)
                return innerConfigurator.Status;
            
            return Translator.Tr( "Click to define the scan width." );
        }

        public override bool MouseDown(MouseEventArgs e)
        {
            if (!isInnerConfiguratorComplete)
                return innerConfigurator.MouseDown(e);

            // In the width stage any mouse press attempts to finish and reports the event as
            // handled.
            TryToFinish(true);
            return true;
        }

        public override bool MouseMove(MouseEventArgs e)
        {
            if (!isInnerConfiguratorComplete)
                return innerConfigurator.MouseMove(e);

            // The distance is measured in shape space because Width is stored in shape units. A
            // distance of 3 gives width 6, and an infinite distance leaves the width unchanged.
            var dist = FittingShape.PointToAxisDistance(Display.ViewToShapeSpace(e.Location));
            if (!float.IsInfinity(dist))
                FittingShape.Width = 2 * dist;

            return base.MouseMove(e);
        }

        public override bool MouseUp(MouseEventArgs e)
        {
            if (!isInnerConfiguratorComplete)
                return innerConfigurator.MouseUp(e);

            return base.MouseUp(e);
        }

        public override bool MouseDoubleClick(MouseEventArgs e)
        {
            if (!isInnerConfiguratorComplete)
                return innerConfigurator.MouseDoubleClick(e);

            return base.MouseDoubleClick(e);
        }
    }
}
