/*
 * Describes a horizontal band of the program canvas where a dragged filter can be dropped, tied to
 * a section and a position among its blocks. GetSlots walks the view's section regions top to
 * bottom and yields contiguous bands: one per block plus an end slot for each region. While
 * dragging, the slot under the pointer is found with ContainsPoint. CanAccept then checks the copy
 * or move, and GetInsertionIndex adjusts the slot's index for blocks that a move takes out of the
 * section.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using TallaRo.Controls;
using WelreVio.Program;
using ZENLEVIO.Common;
using Resources = WelreVio.Resources;

namespace WelreVio.Controls.ProgramEditor
{
    [DebuggerDisplay("{DebugDisplay,nq}")]
    public struct FilterInsertionSlot : IEquatable<FilterInsertionSlot>
    {
        /// <summary>
        /// The default value, with a null Section; IsEmpty is true only for such slots.
        /// </summary>
        public static FilterInsertionSlot Empty
        {
            get { return default(FilterInsertionSlot); }
        }

        public MacrofilterVariantSection Section { get; }

        public int Index { get; }

        public int Top { get; }

        public int Bottom { get; }

        /// <summary>
        /// Y coordinate of the gap between blocks that this slot stands for; it is not part of
        /// equality.
        /// </summary>
        public int GapPosition { get; }

        public bool IsEmpty
        {
            get { return this.Section == null; }
        }

        private string DebugDisplay
        {
            get
            {
                if (this.IsEmpty)
                {
                    return "Empty";
                }
                return string.Format("{0}::{1}", Section.Name, Index);
            }
        }

        public FilterInsertionSlot(MacrofilterVariantSection section, int index, int top, int bottom, int gapPosition)
        {
            this.Section = section;
            this.Index = index;
            this.Top = top;
            this.Bottom = bottom;
            this.GapPosition = gapPosition;
        }

        public SectionRegion GetRegion(IProgramView view)
        {
            if (this.IsEmpty)
            {
                return null;
            }

            var section = this.Section;

            return (from s in view.Regions.OfType<SectionRegion>()
                where s.Section == section
                select s).FirstOrDefault();
        }

        /// <summary>
        /// When copying, Index is used as is. When moving, each moved instance that sits above the
        /// slot in the same region is counted and subtracted, because removing it shifts the target
        /// down. Example: blocks A, B, C, D and slot Index 3; moving B and D counts only B among A,
        /// B, C, so the result is 2. Returns 0 if the region is missing or has no blocks.
        /// </summary>
        public int GetInsertionIndex(IProgramView view, IEnumerable<FilterInstance> instances, bool copy)
        {
            if (copy)
            {
                return this.Index;
            }

            var region = this.GetRegion(view);

            if (region != null && region.Blocks.Any())
            {
                var slotIndex = this.Index;

                var breakingInstances = (from block in region.Blocks.OfType<IFilterInstanceBlock>()
                                         select block.FilterInstance).TakeWhile((instance, index) => index < slotIndex)
                                         .Where(instance => instances.Contains(instance));

                var adjustSlotIndexBy = breakingInstances.Count();

                return this.Index - adjustSlotIndexBy;
            }

            return 0;
        }

        /// <summary>
        /// Inclusive on both edges, so the bottom of one slot also matches the top of the next.
        /// </summary>
        public bool ContainsPoint(Point point)
        {
            return Top <= point.Y && point.Y <= Bottom;
        }

        public bool CanAccept(TallaRo.Controls.FilterProviderHost filter)
        {
            return !filter.IsEmpty;
        }

        /// <summary>
        /// Fails with an empty message for an empty slot or no instances. A copy needs all
        /// instances to share the first one's parent section. A move is delegated to the section,
        /// using the adjusted insertion index. On success the message becomes a translated "Copy
        /// here" or "Move here"; on failure, a message from the section is kept, otherwise a
        /// generic translated one is used.
        /// </summary>
        public bool CanAccept(IProgramView view, IEnumerable<FilterInstance> instances, bool copy, out string message)
        {
            if (!instances.Any() || this.IsEmpty)
            {
                message = string.Empty;
                return false;
            }

            message = string.Empty;

            bool canPlace;

            if (copy)
            {
                var firstSection = instances.First().ParentSection;
                canPlace = instances.Skip(1).All(instance => instance.ParentSection == firstSection);
            }
            else
            {
                canPlace = this.Section.CanMoveInstancesBlock(instances, view.MacrofilterVariant, this.GetInsertionIndex(view, instances, copy), out message);
            }

            if (canPlace)
            {
                message = copy ? Translator.Tr("Copy here") : Translator.Tr("Move here");
                return true;
            }

            if (String.IsNullOrEmpty(message))
            {
                message = copy ? Translator.Tr("Cannot copy here") : Translator.Tr("Cannot move here");
            }

            return false;
        }

        /// <summary>
        /// ModelOnly compares only section and index, so the same logical slot matches after a
        /// relayout moves its Top or Bottom; ModelAndAlignment also compares Top and Bottom.
        /// </summary>
        public bool Equals(FilterInsertionSlot slot, FilterInsertionSlotComparison comparison)
        {
            switch (comparison)
            {
                case FilterInsertionSlotComparison.ModelOnly: return slot.Section == this.Section && slot.Index == this.Index;
                case FilterInsertionSlotComparison.ModelAndAlignment: return this.Equals(slot);
                default: throw new NotSupportedException($"{comparison} comparison is not supported.");
            }
        }

        public bool Equals(FilterInsertionSlot other)
        {
            return other.Section == this.Section && other.Index == this.Index && this.Top == other.Top && this.Bottom == other.Bottom;
        }

        public override bool Equals(object obj)
        {
            if (obj is FilterInsertionSlot)
            {
                FilterInsertionSlot slot = (FilterInsertionSlot)obj;

                return this.Equals(slot);
            }
            return false;
        }

        public override string ToString()
        {
            return "FilterInsertionSlot";
        }

        /// <summary>
        /// Index alone is enough, because slots that are equal under either comparison share it.
        /// </summary>
        public override int GetHashCode()
        {
            return Index;
        }

        public static bool operator ==(FilterInsertionSlot lhs, FilterInsertionSlot rhs)
        {
            return lhs.Equals(rhs);
        }

        public static bool operator !=(FilterInsertionSlot lhs, FilterInsertionSlot rhs)
        {
            return !lhs.Equals(rhs);
        }

        /// <summary>
        /// Yields contiguous bands, each starting at the previous slot's Bottom, beginning 5
        /// rescaled pixels above the first region. A block's slot ends at the block's vertical
        /// middle, so the upper half of a block targets the gap before it. Example: previous bottom
        /// 80, block at Y 100 with height 40 gives a slot from 80 to 120.
        /// </summary>
        public static IEnumerable<FilterInsertionSlot> GetSlots(IProgramView view)
        {
            var regions = view.Regions.OfType<SectionRegion>().ToList();

            if (!regions.Any())
            {
                yield break;
            }

            var currentSlotTop = regions.FirstOrDefault().Position - HighDPIHelper.Rescale(5, origin: 0);

            for (int regionIndex = 0; regionIndex < regions.Count; ++regionIndex)
            {
                var blockIndex = 0;
                
                foreach (var block in regions[regionIndex].Blocks.OfType<Block>())
                {
                    var slot = new FilterInsertionSlot(regions[regionIndex].Section, blockIndex, currentSlotTop, block.Location.Y + block.BoundingRect.Height / 2, block.BoundingRect.Top);
                    yield return slot;
                    currentSlotTop = slot.Bottom;

                    ++blockIndex;
                }

                // The end slot, indexed after the last block, reaches the next region's inputs
                // bus. For the last region it reaches 10 rescaled pixels past the outputs bus, and
                // for a worker task at least the canvas frame height.
                Int32 endOfRegion = 0;

                if (regionIndex + 1 < regions.Count)
                {
                    endOfRegion = regions[regionIndex + 1].InputsBusPosition;
                }
                else
                {
                    endOfRegion = regions[regionIndex].OutputsBusPosition + HighDPIHelper.Rescale(10);

                    if (view.MacrofilterVariant.ParentMacro.IsWorkerTask)
                    {
                        endOfRegion = Math.Max(endOfRegion, view.Canvas.Frame.Height);
                    }
                }

                // The gap sits under the last block, or at the block client area for an empty
                // region.
                var endSlot = new FilterInsertionSlot(regions[regionIndex].Section, blockIndex, currentSlotTop, endOfRegion, regions[regionIndex].Blocks.Any() ? regions[regionIndex].Blocks.Last().BoundingRect.Bottom : regions[regionIndex].BlockClientRectPosition.Y);
                yield return endSlot;
                currentSlotTop = endSlot.Bottom;
            }
        }
    }
}
