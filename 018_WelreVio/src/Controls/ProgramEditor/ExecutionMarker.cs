/*
 * Works out where the current execution point belongs in a program view and paints a marker there.
 * Reset picks the call stack segment for the shown macrofilter instance and variant. It then
 * chooses an anchor element and a marker position, falling back to the nearest filter instance
 * after or before that location when it gives no usable anchor. Paint asks the view for the
 * anchor's block and draws either a gradient frame around it or a horizontal band at its top or
 * bottom edge. Paint only reads the state the last Reset left.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using TallaRo.Controls;
using TallaRo.Controls.Drawing;
using WelreVio.Execution;
using WelreVio.Program;

namespace WelreVio.Controls.ProgramEditor
{
  internal class ExecutionMarker : IExecutionMarker
  {
    
    /// <summary>
    /// Block frames the block's active area, OverBlock and BelowBlock draw a band at the block's
    /// top or bottom edge, and None draws nothing.
    /// </summary>
    public enum ExecutionMarkerPosition
    {
      None = 0,
      OverBlock,
      BelowBlock,
      Block,
    }

    /// <summary>
    /// Thickness of the band and of each frame side: 8 logical pixels, rescaled for the screen DPI.
    /// </summary>
    private static readonly int LineMarkerHeight = HighDPIHelper.Rescale(8);

    public ModelElementHost AnchorElement { get; private set; }

    public ExecutionMarkerPosition MarkerPosition { get; private set; }

    /// <summary>
    /// Returns an empty rectangle when the view has no IBlock for the anchor, which makes Paint
    /// skip drawing.
    /// </summary>
    public Rectangle GetBoundingRectangle(IProgramView view)
    {
      var block = view.GetViewElement(AnchorElement) as IBlock;
      if (block != null)
      {
        return MarkerPosition != ExecutionMarkerPosition.Block ? block.BoundingRect : block.ActiveRect;
      }
      return Rectangle.Empty;
    }

    /// <summary>
    /// The gradient runs across the thinner side: a 100x8 band gets a vertical gradient, an 8x100
    /// strip a horizontal one. Without inversion it goes from transparent to the marker colour;
    /// invertGradient swaps the ends. The brush rectangle is one pixel larger on every side than
    /// the area being filled.
    /// </summary>
    private LinearGradientBrush CreateMarkerBrush(Rectangle rect, bool invertGradient = false)
    {
      var rect2 = rect;
      rect2.Inflate(1, 1);
      return new LinearGradientBrush(rect2, invertGradient ? EditorColors.ExecutionMarker : Color.Transparent,
        invertGradient ? Color.Transparent : EditorColors.ExecutionMarker,
        rect.Width > rect.Height ? LinearGradientMode.Vertical : LinearGradientMode.Horizontal);
    }

    public void Paint(PaintEventArgs e, IProgramView view)
    {
      // Nothing is drawn without an anchor or a position, or when the view has no block for the
      // anchor.
      if (AnchorElement.IsEmpty || MarkerPosition == ExecutionMarkerPosition.None) return;
      var blockBounds = this.GetBoundingRectangle(view);
      var blockSize = blockBounds.Size;
      if (blockSize.IsEmpty) return;
      if (MarkerPosition == ExecutionMarkerPosition.Block)
      {
        // Four strips, each LineMarkerHeight thick, form the frame. Left and top use the inverted
        // gradient, so the colour always sits on the outer edge and fades inward. Top and bottom
        // are set one pixel outside the block vertically and one pixel inside horizontally.
        var leftRect = Rectangle.FromLTRB(blockBounds.Left, blockBounds.Top, blockBounds.Left + LineMarkerHeight, blockBounds.Bottom);
        var rightRect = Rectangle.FromLTRB(blockBounds.Right - LineMarkerHeight, leftRect.Top, blockBounds.Right, leftRect.Bottom);
        var topRect = Rectangle.FromLTRB(leftRect.Left + 1, leftRect.Top - 1, rightRect.Right - 1, leftRect.Top - 1 + LineMarkerHeight);
        var bottomRect = Rectangle.FromLTRB(topRect.Left, leftRect.Bottom - LineMarkerHeight + 1, topRect.Right, leftRect.Bottom + 1);
        using (var leftBrush = this.CreateMarkerBrush(leftRect, true))
        using (var rightBrush = this.CreateMarkerBrush(rightRect))
        using (var topBrush = this.CreateMarkerBrush(topRect, true))
        using (var bottomBrush = this.CreateMarkerBrush(bottomRect))
        {
          // Each strip is filled only where it meets the clip region.
          if (e.Graphics.ClipBounds.IntersectsWith(leftRect))
            e.Graphics.FillRectangle(leftBrush, leftRect);
          if (e.Graphics.ClipBounds.IntersectsWith(rightRect))
            e.Graphics.FillRectangle(rightBrush, rightRect);
          if (e.Graphics.ClipBounds.IntersectsWith(topRect))
            e.Graphics.FillRectangle(topBrush, topRect);
          if (e.Graphics.ClipBounds.IntersectsWith(bottomRect))
            e.Graphics.FillRectangle(bottomBrush, bottomRect);
        }
      }
      else
      {
        // The band ends on row y, so it sits just inside that edge. For y = 100 and a height of 8
        // it covers rows 93 to 100. It spans the full clip width, not just the block.
        var y = MarkerPosition == ExecutionMarkerPosition.BelowBlock
          ? blockBounds.Bottom
          : blockBounds.Top;
        var bounds = new Rectangle(
          (int)e.Graphics.ClipBounds.Left,
          y - LineMarkerHeight + 1,
          (int)e.Graphics.ClipBounds.Right - (int)e.Graphics.ClipBounds.Left,
          LineMarkerHeight);
        if (e.Graphics.ClipBounds.IntersectsWith(bounds))
        {
          using (var brush = this.CreateMarkerBrush(bounds))
          {
            e.Graphics.FillRectangle(brush, bounds);
          }
        }
      }
    }

    

    public void Reset(ProgramViewSource viewSource, IEnumerable<ExecutionModelLocation> callStack, ExecutionMarkerAppearance appearance)
    {
      // State is cleared first, so every early return leaves no marker.
      this.MarkerPosition = ExecutionMarkerPosition.None;
      this.AnchorElement = ModelElementHost.Empty;
      if (appearance == ExecutionMarkerAppearance.None || viewSource.IsEmpty) return;

      // A segment matches on the macrofilter instance, and on the variant unless the segment's
      // variant is null. When nothing matches, Empty is used and Reset stops.
      var location = callStack
        .SkipWhile(segment => segment.MacrofilterInstance != viewSource.MacrofilterInstance ||
                              (segment.MacrofilterVariant != null && segment.MacrofilterVariant != viewSource.MacrofilterVariant))
        .DefaultIfEmpty(ExecutionModelLocation.Empty)
        .First();
      if (location.IsEmpty) return;
      var locationIsLastCallStackSegment = location.Equals(callStack.LastOrDefault());
      // MacroOnly shows no marker when the matching segment is the last one in the call stack.
      if (appearance == ExecutionMarkerAppearance.MacroOnly && locationIsLastCallStackSegment) return;

      this.AnchorElement = location.GetElementHost();
      ExecutionMarkerPosition? optimalMarkerPosition = null;
      switch (AnchorElement.Type)
      {
        case ProgramElementType.Macrofilter:
          // For a macrofilter with no inputs and initialization instances, the marker goes over
          // the first of those instances.
          if (!location.Macrofilter.Inputs.Any() && viewSource.MacrofilterVariant.InstancesWithInitialization.Any())
          {
            AnchorElement = ModelElementHostProvider.ToElementHost(viewSource.MacrofilterVariant.InstancesWithInitialization.FirstOrDefault(), viewSource.MacrofilterInstance);
            optimalMarkerPosition = ExecutionMarkerPosition.OverBlock;
          }
          break;
        case ProgramElementType.MacrofilterInputs:
          // An inputs anchor is cleared so the searches below choose a filter instance instead.
          AnchorElement = ModelElementHost.Empty;
          break;
        case ProgramElementType.MacrofilterOutputs:
          // This yields the variant's last instance when any instance lies in a Process section,
          // otherwise null. Without one, non-worker-task macrofilters anchor on the outputs block.
          var conditionalInstance = viewSource.MacrofilterVariant.Instances.SkipWhile(
            instance => instance.ParentSection.SectionType != MacrofilterVariantSectionType.Process).LastOrDefault();
          AnchorElement = conditionalInstance == null
            ? ModelElementHost.Empty
            : ModelElementHostProvider.ToElementHost(conditionalInstance, viewSource.MacrofilterInstance);
          if (AnchorElement.IsEmpty)
          {
            if (viewSource.Macrofilter.UseType != MacroUseType.WorkerTask)
            {
              AnchorElement = ModelElementHost.CreateMacrofilterOutputs(viewSource.MacrofilterVariant, viewSource.MacrofilterInstance);
              optimalMarkerPosition = ExecutionMarkerPosition.OverBlock;
            }
          }
          else
          {
            optimalMarkerPosition = ExecutionMarkerPosition.OverBlock;
          }

          break;
      }
      if (this.AnchorElement.IsEmpty)
      {
        // Forward search from the location's executor index, e.g. 5, then 6, 7 and on, until a
        // filter instance appears or the outputs index is passed.
        var nextBlockIndex = location.ExecutorInstanceIndex;
        var endIndex = ExecutorMapping.GetMacrofilterOutputsIndex(viewSource.MacrofilterVariant);
        while (this.AnchorElement.Type != ProgramElementType.FilterInstance && nextBlockIndex <= endIndex)
        {
          nextBlockIndex++;
          this.AnchorElement = ExecutorMapping.GetModelElementHostFromIndex(nextBlockIndex, location.MacrofilterVariant, location.MacrofilterInstance);
          optimalMarkerPosition = ExecutionMarkerPosition.OverBlock;
        }
      }
      if (this.AnchorElement.IsEmpty)
      {
        // Backward search toward the inputs index. BelowBlock is set only once a filter instance
        // is found.
        var previousBlockIndex = location.ExecutorInstanceIndex;
        var beginningIndex = ExecutorMapping.GetMacrofilterInputsIndex(viewSource.Macrofilter);
        while (this.AnchorElement.Type != ProgramElementType.FilterInstance && previousBlockIndex >= beginningIndex)
        {
          previousBlockIndex--;
          this.AnchorElement = ExecutorMapping.GetModelElementHostFromIndex(previousBlockIndex, location.MacrofilterVariant, location.MacrofilterInstance);
          if (this.AnchorElement.Type == ProgramElementType.FilterInstance)
            optimalMarkerPosition = ExecutionMarkerPosition.BelowBlock;
        }
      }
      switch (this.AnchorElement.Type)
      {
        case ProgramElementType.FilterInstance:
          // Without a preferred position, a filter instance in the last segment gets BelowBlock,
          // and in an outer segment it gets the Block frame.
          if (optimalMarkerPosition != null)
            this.MarkerPosition = optimalMarkerPosition.Value;
          else
            this.MarkerPosition = locationIsLastCallStackSegment ? ExecutionMarkerPosition.BelowBlock : ExecutionMarkerPosition.Block;
          break;
        case ProgramElementType.Macrofilter:
        case ProgramElementType.MacrofilterVariant:
        case ProgramElementType.MacrofilterInputs:
        case ProgramElementType.MacrofilterOutputs:
          // Other anchor types default to BelowBlock; anchors not listed keep None.
          if (optimalMarkerPosition != null)
            this.MarkerPosition = optimalMarkerPosition.Value;
          else
            this.MarkerPosition = ExecutionMarkerPosition.BelowBlock;
          break;
      }
    }

  }
}
