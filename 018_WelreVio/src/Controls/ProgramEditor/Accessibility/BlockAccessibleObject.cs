/*
 * Presents a program-editor block to accessibility clients, reading name, bounds, state and
 * execution flags live from the wrapped block. The constructor stores the block's child accessible
 * objects and registers itself as block.AccessibleObject. Connection-line and defaults-watch
 * objects later use that registration to find a block's port objects. Optional block capabilities
 * are probed with `as` casts and fall back to neutral values.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace WelreVio.Controls.ProgramEditor.Accessibility
{
  internal class BlockAccessibleObject : Control.ControlAccessibleObject
  {
    public IBlock Block { get; }

    private readonly List<AccessibleObject> childObjects;

    public override string Name
    {
      get { return Block.Name; }
      set { }
    }

    protected IExecutionResultsPresenter ExecutionResultsPresenter => Block as IExecutionResultsPresenter;

    private IImageToolTipProvider ToolTipProvider => Block as IImageToolTipProvider;

    /// <summary>
    /// Converts the block's canvas rectangle to screen coordinates, so the owner control must be a
    /// ProgramCanvas.
    /// </summary>
    public override Rectangle Bounds => (Owner as ProgramCanvas).RectangleToScreen(Block.BoundingRect, true);

    public override AccessibleRole Role => AccessibleRole.None;

    public override AccessibleStates State
    {
      get
      {
        if (Block.Selected)
          return AccessibleStates.Selected;
        return AccessibleStates.Default;
      }
    }

    public HighlightType HighlightType
    {
      get
      {
        IHighlightable host = Block as IHighlightable;
        return host?.Highlight.HighlightType ?? HighlightType.None;
      }
    }

    public string Text
    {
      get
      {
        string text = string.Empty;
        // Asks for the tip at the block's centre: a block at location (100, 40) with a 60x20
        // bounding rectangle probes (130, 50). Without a tip provider the text stays empty.
        if (ToolTipProvider != null)
          ToolTipProvider.GetTip(
            new Point(
              Block.Location.X + Block.BoundingRect.Size.Width / 2,
              Block.Location.Y + Block.BoundingRect.Size.Height / 2), out text, out Point _);
        return text;
      }
    }

    public int Index => Block.FindBlockIndex();

    public bool Executed => ExecutionResultsPresenter?.GetExecutionResults().Executed ?? false;

    public bool Errorenous => Block.Erroneous;

    /// <summary>
    /// Filters the single child list by type into a new snapshot on each call; a null child list
    /// yields an empty collection.
    /// </summary>
    public ReadOnlyCollection<BlockPortAccessibleObject> PortAccessibleObjects => childObjects == null
      ? new List<BlockPortAccessibleObject>().AsReadOnly()
      : childObjects.OfType<BlockPortAccessibleObject>().ToList().AsReadOnly();

    public ReadOnlyCollection<HotElementAccessibleObject> HotAccessibleObjects => childObjects == null
      ? new List<HotElementAccessibleObject>().AsReadOnly()
      : childObjects.OfType<HotElementAccessibleObject>().ToList().AsReadOnly();

    protected IEnumerable<AccessibleObject> Children => childObjects;

    public BlockAccessibleObject(IBlock block, Control ownerControl)
      : base(ownerControl)
    {
      Block = block;
      // The list may be null, which GetChildCount reports as zero children.
      childObjects = block.GetChildren();
      block.AccessibleObject = this;
    }

    public override int GetChildCount()
    {
      return childObjects?.Count ?? 0;
    }

    public override AccessibleObject GetChild(int index)
    {
      return childObjects[index];
    }

    public override string ToString()
    {
      return
        $"BlockAccessibleObject. Executed={Executed}; Bounds={Bounds}; Name={Name}; ParentName={Parent?.Name ?? ""}";
    }
  }
}
