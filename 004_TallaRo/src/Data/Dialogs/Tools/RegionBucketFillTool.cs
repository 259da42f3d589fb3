/*
 * Fills a hole in, or removes a blob from, the current region layer at a clicked point. On a left
 * release, GetRegionToFill splits either the layer's complement or the layer itself into blobs and
 * returns the one under the pointer. That blob is added for the primary color and subtracted
 * otherwise. The view is then redrawn, an undo step is pushed, the changes are committed and
 * DataChanged is raised, whether or not a blob was found.
 */
using BravaRex;
using BravaRexKit;
using System;
using System.Drawing;
using System.Windows.Forms;
using Region = BravaRex.Region;

using TallaRo.Controls;

namespace TallaRo.Data.Dialogs.Tools
{
    public class RegionBucketFillTool : ToolBase
    {
        public event Action DataChanged;

        public override string Description => Translator.Tr("Fills region holes");

        public bool IsPrimaryColor { get; set; }

        public RegionBucketFillTool(ViewPanel viewPanel)
            : base(viewPanel)
        {
            defaultCursor = cursor = Cursors.Cross;
        }

        public override bool OnMouseUp(MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
                return false;

            using (var select = GetRegionToFill(e.Location))
            {
                if (select.HasValue)
                {
                    if (IsPrimaryColor)
                        viewPanel.CurrentLayer.Union(select.Value);
                    else
                        viewPanel.CurrentLayer.Difference(select.Value);
                }
            }

            viewPanel.Invalidate();
            viewPanel.PushUndoableChange();
            viewPanel.OnChangesCommitted(CommitSource.Tool);
            OnDataChanged();

            return base.OnMouseUp(e);
        }

        /// <summary>
        /// For the primary color the blobs are the holes plus the surrounding background, so a
        /// click outside every shape selects the whole connected background. Otherwise the blobs
        /// are the layer's own 8-connected pieces. Only the first blob that contains the point is
        /// taken out with Release and returned, and if none contains it an empty value comes back.
        /// </summary>
        private SafeNullableRef<Region> GetRegionToFill(Point location)
        {
            var p = viewPanel.GetNativePoint(location);
            var loc = new Point2D(p.X, p.Y);
            var layer = viewPanel.CurrentLayer;
            var region = layer.Region;

            using (var blobs = new SafeList<Region>())
            {
                if (IsPrimaryColor)
                {
                    using (var comp = new Region())
                    {
                        AVL.RegionComplement(region, comp);
                        // Four-direction connectivity, so blobs touching only at corners stay
                        // separate.
                        AVL.SplitRegionIntoBlobs(comp, RegionConnectivity.FourDirections, 0, false, blobs);
                    }
                }
                else
                {
                    AVL.SplitRegionIntoBlobs(region, RegionConnectivity.EightDirections, 0, false, blobs);
                }

                for (var i = 0; i < blobs.Count; i++)
                {
                    AVL.TestPointInRegion(loc, blobs[i], out var isInside);

                    if (isInside)
                    {
                        return BravaRex.Nullable.CreateSafe<Region>(blobs.Release(i));
                    }
                }
            }

            return BravaRex.Nullable.CreateSafe<Region>();
        }

        protected void OnDataChanged()
        {
            DataChanged?.Invoke();
        }

        protected override void Dispose(bool disposing)
        {
        }
    }
}
