/*
 * Undo step for a region shape creator. The constructor snapshots the parent's exported layer and
 * a clone of its buffer. It also exports the shape if the shape is still among the manager's
 * shapes. Execute writes these snapshots back and removes the shapes when none was captured. It
 * then raises the parent's data change and commits with CommitSource.UndoRedo.
 */
using System.Linq;
using TallaRo.Shapes;
using BravaRex;

namespace TallaRo.Data.Dialogs.Tools
{
    class RegionModelChanged : IExternalUndoStep
    {
        private readonly Garmetra.Data region;
        private readonly Garmetra.Data previousRegion;
        private readonly Garmetra.Data shape;
        private readonly RegionShapeCreatorBase parent;

        public RegionModelChanged(RegionShapeCreatorBase parent)
        {
            this.parent = parent;
            this.region = parent.ExportLayer();
            previousRegion = parent.Buffer.Clone();
            if (parent.Manager.Shapes.Contains(parent.Shape))
                shape = parent.Shape.Export();
            else
                shape = null;
        }

        public void Execute(object obj)
        {
            if (parent == null)
                return;

            parent.ImportLayer(region);
            parent.RestoreBufferFromBuffer(previousRegion.asStruct());

            if (shape != null)
            {
                parent.ImportShape(shape);
            }
            else
            {
                parent.RemoveShapes();
            }

            parent.OnDataChange();
            parent.Panel.OnChangesCommitted(CommitSource.UndoRedo);
        }

    }
}
