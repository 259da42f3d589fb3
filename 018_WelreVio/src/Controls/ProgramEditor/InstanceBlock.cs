using AVSSettings = WelreVio.DRAMEVANSettings;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using WelreVio.Controls.ProgramEditor.Accessibility;
using WelreVio.Program;
using WelreVio.Program.Linq;
using WelreVio.Repository;

namespace WelreVio.Controls.ProgramEditor
{
  /// <summary>
  /// Represents a block used to visualize filter instance.
  /// </summary>
  internal class InstanceBlock : Block, IFilterInstanceBlock
  {
    /// <summary>
    /// Indicate that this instance block has been disactivated by execution
    /// mode because it is diagnostic and diagnostics mode is disabled.
    /// </summary>
    protected override bool IsBlockDisactivatedByNonDiagnosticExecution
    {
      get
      {
        // An invalid instance mode never counts as deactivated by execution mode.
        return FilterInstance.InstanceMode.IsValid
              && FilterInstance.InstanceMode.IsDiagnostic
              && !AVSSettings.Instance.Options.ExecutionInDiagnosticsMode;
      }
    }

    /// <summary>
    /// Determine whether current block is manually disabled.
    /// </summary>
    protected override bool IsBlockManuallyDisabled
    {
      get { return FilterInstance.IsManuallyDisabled; }
    }

    /// <summary>
    /// Determine whether current block is disabled hereditary.
    /// </summary>
    protected override bool IsBlockDisabledHereditary
    {
      // An invalid instance mode is never treated as inherited disabling.
      get { return FilterInstance.InstanceMode.IsValid && FilterInstance.InstanceMode.IsDisabled; }
    }

    /// <summary>
    /// Determine whether instance is disabled to its version
    /// (whether filter version of this instance is different
    /// than current version used in current Studio's environment).
    /// </summary>
    public override bool IsDisabledByStudioVersion
    {
      get { return FilterInstance.IsDisabledByStudioVersion(); }
    }

    /// <summary>
    /// Determines whether block is marked as diagnostic.
    /// </summary>
    protected override bool IsBlockMarkedAsDiagnostic
    {
      get { return FilterInstance.IsMarkedAsDiagnostic; }
    }

    private readonly List<BlockPortConnector> connectors;

    /// <summary>
    /// Gets an enumerable collection of connectors attached to this block.
    /// </summary>
    public override IEnumerable<BlockPortConnector> Connectors
    {
      get { return connectors; }
    }

    /// <summary>
    /// Gets the filter instance connected with this block.
    /// </summary>
    public FilterInstance FilterInstance { get; }

    /// <summary>
    /// Determines whether new connector can be created
    /// by dragging from given port.
    /// </summary>
    /// <param name="port">The input or output port that is bound of new connector.</param>
    /// <returns>True if current old node should draw
    /// connectors for given source port; otherwise,
    /// false.</returns>
    protected virtual bool CanCreateConnector(Port port)
    {
      // Hidden ports that have issues always get a connector so the problem stays visible; hidden
      // ports without issues get one only in the full-size view.
      if (!port.HasIssues() 
          && port is IHideablePort 
          && ((IHideablePort)port).IsHidden)
      {
        return this.Canvas.Settings.EditorViewType == EditorViewType.Full;
      }

      return true;
    }

    /// <summary>
    /// Determines whether given port is shown on the block.
    /// </summary>
    /// <param name="port">The input or output port to check.</param>
    /// <returns>False if the port is an internal hideable port; otherwise,
    /// true.</returns>
    private bool CanShowPort(Port port)
    {
      // Internal hideable ports are never shown, regardless of view type; other hideable ports are
      // filtered later by their hidden flag.
      return !(port is IHideablePort) ||
          !((IHideablePort)port).IsInternal;
    }

    /// <summary>
    /// Gets an enumerable collection of the ports contained by current node.
    /// </summary>
    public override IEnumerable<Port> Ports
    {
      get
      {
        // Order matters for layout: sorted inputs, including virtual ports, come first, then
        // outputs.
        return FilterInstance.SortedInputsWithVirtualPorts
                             .OfType<Port>()
                             .Concat(FilterInstance.Outputs)
                             .Where(CanShowPort);
      }
    }

    /// <summary>
    /// Initialzies a new instance of <see cref="InstanceBlock"/> class.
    /// </summary>
    public InstanceBlock(IProgramView view, IBlockLayoutManager layoutManager, ArraySyncVisualizationManager arraySyncVisualizationManager, FilterInstance filterInstance, InlineCommentEditor commentEditor = null)
      : base(view, layoutManager, arraySyncVisualizationManager)
    {
      // A shared editor may be passed in; a new one is created only when none is given, and its
      // settings are then overwritten for this block.
      this.CommentEditor = commentEditor ?? new InlineCommentEditor(view);
      // Nano view shows the comment in its reduced form.
      this.CommentEditor.MinimalMode = view.Canvas.Settings.EditorViewType == EditorViewType.Minimal;
      this.CommentEditor.Padding = CommentPadding;
      this.CommentEditor.ParentBlock = this;
      // The editor reads and writes the comment through the filter instance captured here, so the
      // text always lives on the instance, not in the editor.
      this.CommentEditor.CommentTextRequested += () => filterInstance.Comment;
      this.CommentEditor.CommentTextChanged += text => filterInstance.Comment = text;
      this.FilterInstance = filterInstance;
      // Connectors are built once here and kept; array synchronization is checked only when a view
      // exists, the step is not manually disabled and the editor setting is on, otherwise every
      // connector gets a null visualization.
      this.connectors = CreateConnectors(view != null && !filterInstance.IsManuallyDisabled && this.Canvas.Settings.ShowArraySynchronizationInProgramEditor).ToList();
      this.Label = CreateBlockLabel();
      TryAddPortHider();
    }

    /// <summary>
    /// Creates an enumerable collection of connectors attached to this block.
    /// </summary>
    /// <returns>The collection of connectors attached to this block.</returns>
    protected virtual IEnumerable<BlockPortConnector> CreateConnectors(bool checkArraySync)
    {
      // Hidden inputs appear only in the full-size view, and must still pass the connector check.
      foreach (var port in Ports.OfType<FilterInstanceInput>().Where(input => !input.IsHidden || this.Canvas.Settings.EditorViewType == EditorViewType.Full).Where(this.CanCreateConnector))
      {
        var asyncVisualization = checkArraySync ? GetArraySyncVisualization(port, null, View.MacrofilterInstance) : null;

        yield return new BlockInputConnector(port, this, asyncVisualization);
      }

      // Sorting by the negated flag puts diagnostic outputs first, because false sorts before
      // true.
      foreach (var port in Ports.OfType<FilterInstanceOutput>()
                                .Where(this.CanCreateConnector)
                                .OrderBy(p => !p.IsDiagnostic))
      {
        var asyncVisualization = checkArraySync ? GetArraySyncVisualization(port, null, View.MacrofilterInstance) : null;

        yield return new BlockOutputConnector(port, this, asyncVisualization);
      }
    }

    /// <summary>
    /// Creates a block label.
    /// </summary>
    /// <returns>The newlly created block label.</returns>
    protected override IBlockLabel CreateBlockLabel()
    {
      var label = BlockLabel.Factory.CreateInstanceNameLabel(FilterInstance, View, allowIndicators: false);

      // The label relays out and repaints only when some input has a valid array connection, since
      // only then can its content change after creation.
      if (FilterInstance.Inputs.Any(input => input.IsConnected && input.Connection.IsValid && input.Connection.Mode.IsAnyArray))
        label.Changed += () =>
        {
          label.PerformLayout();
          View.Invalidate(label.Bounds);
        };

      return label;
    }

    /// <summary>
    /// Gets instance execution result
    /// </summary>
    public override InstanceExecutionResult GetExecutionResults()
    {
      return ResultsProvider.GetFilterInstanceResults(FilterInstance, this.View.ViewSource);
    }

    /// <summary>
    /// Gets an enumerable collection of block decorators.
    /// </summary>
    /// <returns>An enumerable collection of block decorators.</returns>
    protected override IEnumerable<IDecorator<IBlock>> GetDecorators()
    {
      // Ignored problems do not add the issue decorator; it is yielded before the base decorators.
      if (FilterInstance.GetIssues().OfType<FilterProblem>().Where(i => !i.IsIgnored).Any())
        yield return new FilterInstanceIssueDecorator(this);

      foreach (var decorator in base.GetDecorators())
        yield return decorator;

      // One disabled decorator covers all three disable reasons, so a block disabled in several
      // ways is still marked once.
      if (IsBlockManuallyDisabled || this.IsDisabledByStudioVersion || IsBlockDisabledHereditary)
        yield return new DisabledBlockDecorator(this);

      // Both flags may be set at once, giving a breakpoint marker before and after the block.
      if (FilterInstance.ExecutionBreakPointLocation.HasFlag(ExecutionBreakPointLocation.BeforeStepExecution))
        yield return new ProgramBreakPointDecorator(this, BreakPointDecoratorPosition.BeforeBlock);

      if (FilterInstance.ExecutionBreakPointLocation.HasFlag(ExecutionBreakPointLocation.AfterStepExecution))
        yield return new ProgramBreakPointDecorator(this, BreakPointDecoratorPosition.AfterBlock);
    }

    /// <summary>
    /// Determines whether current instance block can
    /// receive a dragged element at given point.
    /// </summary>
    /// <param name="location">The point to estimate.</param>
    /// <returns>True if given point can receive currently
    /// dragged instance, otherwise false.</returns>
    public virtual bool CanReceive(Point location)
    {
      // Instantiators, operators and predicates accept drops even without ports; other kinds need
      // at least one port.
      if (FilterInstance != null && (FilterInstance.FilterType.FilterKind == FilterKind.ExpressionsFilter
        || FilterInstance.FilterType.FilterKind == FilterKind.ParameterAccessBlock
        || FilterInstance.FilterType.FilterKind == FilterKind.QueueAccessBlock
        || FilterInstance.Ports.Any()))
        if (ActiveRect.Contains(location))
          return Connectors.All(ic => !ic.ContainsPoint(location));

      return false;
    }

    public override AccessibleObject CreateAccessibleObject()
    {
      return new InstanceBlockAccessibleObject(this, View.ViewController.ProgramCanvas.GetControl());
    }
  }
}
