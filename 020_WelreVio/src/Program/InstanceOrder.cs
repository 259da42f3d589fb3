using System.Diagnostics;

namespace WelreVio.Program
{
  /// <summary>
  /// Shows block name, current section and target section in the debugger, e.g. "Filter1: Main
  /// Loop".
  /// </summary>
  [DebuggerDisplay("{Block.Name}: {Current.Name} {Target.Name}")]
  internal class InstanceOrder
  {
    /// <summary>
    /// Gets the block.
    /// </summary>
    /// <value>The block.</value>
    public FilterInstance Block { get; }

    /// <summary>
    /// Gets the current section.
    /// </summary>
    /// <value>The current section.</value>
    public MacrofilterVariantSection Current { get; }

    /// <summary>
    /// Gets or sets the target section.
    /// </summary>
    /// <value>The target section.</value>
    public MacrofilterVariantSection Target { get; set; }

    /// <summary>
    /// Records a block's move from its current section to a target section; only Target can change
    /// afterwards.
    /// </summary>
    public InstanceOrder(FilterInstance instance, MacrofilterVariantSection current, MacrofilterVariantSection target)
    {
      this.Block = instance;
      this.Current = current;
      this.Target = target;
    }
  }
}
