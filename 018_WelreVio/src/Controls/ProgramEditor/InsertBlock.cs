/*
 * Provides an editable block drawn at an insertion slot, where the user types a filter name and a
 * filter instance is added to the program. Begin builds the block over a combined repository and
 * activates it, which opens an inline text editor that InitEditor wires to key, text and
 * autocomplete events. Each text change is parsed by QuickInsertionFactory into a plain, grouped,
 * generic or macrofilter expression, turned into an IQuickInsertion and stored in Insertion, which
 * rebuilds the preview and the layout. When the editor closes with an insertable value, Closed
 * injects the item, adds the instance inside one change and undo transaction, then selects it and
 * opens it for editing.
 */
using AVSSettings = WelreVio.DRAMEVANSettings;
namespace WelreVio.Controls.ProgramEditor
{
  using System.Diagnostics.CodeAnalysis;
  using System.Linq;
  using TallaRo.Controls;
  using TallaRo.Controls.Drawing;
  using TallaRo.Drawing;
  using WelreVio.Expressions;
  using WelreVio.Program;
  using WelreVio.Repository;
  using System.Collections.Generic;
  using System;
  using System.Drawing;
  using System.Windows.Forms;
  using ZENLEVIO.Common;

  /// <summary>
  /// Temporary block shown at FilterSlot while the user types. It reports no execution state,
  /// decorators or hot elements, and its ports and connectors come only from the preview of the
  /// filter that would be inserted.
  /// </summary>
  internal class InsertBlock : Block, IEditableHotElement
  {
    /// <summary>
    /// Current parsed insertion, or null when the typed text does not parse. Assign it only through
    /// the Insertion setter so the preview block and layout stay in step with it.
    /// </summary>
    private IQuickInsertion insertion;

    /// <summary>
    /// Set at the start of Closed and not cleared anywhere in this class, so a later Closed call
    /// returns at once and Closing cancels any later accept.
    /// </summary>
    private bool isClosing;

    /// <summary>
    /// Rendered preview of the filter that would be inserted; UpdatePreviewBlock keeps it null
    /// whenever CanInsert is false.
    /// </summary>
    private IFilterInstanceBlock previewBlock;

    /// <summary>
    /// Created in InitEditor, so it stays null until the editor session has been initialised;
    /// Disposing calls Dispose on it.
    /// </summary>
    private AutoComplete autoComplete;

    /// <summary>
    /// Parser for the typed text, bound to the program and repository given to the constructor.
    /// </summary>
    private readonly QuickInsertionFactory insertionFactory;

    protected override void Disposing()
    {
      base.Disposing();
      // autoComplete is assigned only in InitEditor, so this call relies on the editor having been
      // initialised before the block is disposed.
      this.autoComplete.Dispose();
    }

    /// <summary>
    /// The layout manager may be null, as Begin passes null when the view is not a ProgramViewBase.
    /// The block starts selected, takes its parent region from the slot, and builds its label
    /// through CreateBlockLabel so name validity follows CanInsert.
    /// </summary>
    public InsertBlock(IProgramView view, IBlockLayoutManager layoutManager, IProgramSelectionService selectionService, IRepository repo, FilterInsertionSlot filterSlot)
      : base(view, layoutManager, null)
    {
      this.FilterSlot = filterSlot;
      // Keeps the side margins and sets top and bottom to half the port font height each, leaving
      // vertical room around the editor.
      this.Margin = new Padding(this.Margin.Left, EditorFonts.BlockPort.Height / 2, this.Margin.Right, EditorFonts.BlockPort.Height / 2);
      this.Label = this.CreateBlockLabel();
      this.Selected = true;
      this.ParentRegion = filterSlot.GetRegion(view);
      this.SelectionService = selectionService;
      // The factory is tied to the program owning the macrofilter shown in the view, not to the
      // program of the given repository.
      this.insertionFactory = new QuickInsertionFactory(view.ViewSource.Macrofilter.ParentProgram, repo);
      this.Repository = repo;
    }

    public IRepository Repository { get; }

    public Program.ProgramModel Program => this.View.ViewSource.Macrofilter.ParentProgram;

    public IProgramSelectionService SelectionService { get; }

    public FilterInsertionSlot FilterSlot { get; }

    /// <summary>
    /// False when nothing parsed; otherwise the insertion decides, for example a filter insertion
    /// needs a resolved repo item and, for a template, a valid parameter type.
    /// </summary>
    public bool CanInsert => this.Insertion?.CanInsert ?? false;

    public IQuickInsertion Insertion
    {
      get
      {
        return this.insertion;
      }
      set
      {
        // Fires OnInsertionChanged only on a real change: null to null and equal values are
        // ignored. Structs compare by content, so typing one more character that still resolves to
        // the same filter and parameter type does not rebuild the preview.
        if ((value == null && this.insertion != null) || (value != null && !value.Equals(this.insertion)))
        {
          this.insertion = value;
          this.OnInsertionChanged();
        }
      }
    }

    /// <summary>
    /// With no preview the block has no ports; empty arrays keep callers from handling null.
    /// </summary>
    public override IEnumerable<Program.Port> Ports => this.previewBlock?.Ports ?? new Program.Port[0];

    public override IEnumerable<BlockPortConnector> Connectors => this.previewBlock?.Connectors ?? new BlockPortConnector[0];

    /// <summary>
    /// Yields in drawing order: body, then the icon only when the text is insertable, then the
    /// label, then the preview's connectors if a preview exists.
    /// </summary>
    public override IEnumerable<IBlockComponent> Components
    {
      get
      {
        yield return this.Body;
        if (this.CanInsert)
        {
          yield return this.Icon;
        }
        yield return this.Label;
        if (this.previewBlock != null)
        {
          foreach (var connector in this.Connectors)
          {
            yield return connector;
          }
        }
      }
    }

    public bool Visible { get; set; }

    public bool IsHot { get; set; }

    public int ZIndex { get; set; }

    public override void Align(Point position, int width)
    {
      base.Align(position, width);
      // Bounds follows ActiveRect after every alignment; the TextChanged handler reads
      // Bounds.Width as the maximum text width in non-minimal views.
      this.Bounds = this.ActiveRect;
    }

    private void UpdatePreviewBlock()
    {
      if (this.CanInsert)
      {
        // For a filter insertion the parameter type name is passed so a template previews with the
        // chosen type; formula and macrofilter insertions pass null.
        this.previewBlock = StaticBlocksPainter.CreatePreviewBlock(this.Insertion.PreviewRepoItem, this.Insertion is FilterQuickInsertion filterInsertion ? filterInsertion.Filter.ParameterType.GetTypeName() : null, View);
      }
      else
      {
        this.previewBlock = null;
      }
    }

    /// <summary>
    /// Layout of the canvas control is suspended while the preview is rebuilt and the view layout
    /// reset, then resumed with a layout pass, so both changes show in one update.
    /// </summary>
    private void OnInsertionChanged()
    {
      this.Canvas.GetControl().SuspendLayout();
      this.UpdatePreviewBlock();
      this.View.ResetLayout();
      this.Canvas.GetControl().ResumeLayout(true);
    }

    public override IEnumerable<IHotElement> HotElements
    {
      get
      {
        yield break;
      }
    }

    protected override IEnumerable<IDecorator<IBlock>> GetDecorators()
    {
      yield break;
    }

    public override InstanceExecutionResult GetExecutionResults()
    {
      // The block never runs, so it always reports an inactive status with a fixed value of -1 and
      // no further data.
      return new InstanceExecutionResult(ZENLEVIO.Common.Executor.ItemStatus.INACTIVE, -1, null);
    }

    protected override bool IsBlockDisactivatedByNonDiagnosticExecution => false;

    protected override bool IsBlockManuallyDisabled => false;

    protected override bool IsBlockDisabledHereditary => false;

    protected override bool IsBlockMarkedAsDiagnostic => false;

    public Rectangle Bounds { get; set; }

    bool IHotActionElement.CanActivate(Point? location, HotElementActivationMethod method)
    {
      // Only programmatic activation is accepted, which is the method Begin uses; clicks or keys
      // never activate this element.
      return method == HotElementActivationMethod.Programatic;
    }

    protected override IBlockLabel CreateBlockLabel()
    {
      var label = new EditableBlockLabel(View);
      // The label asks this block whether its name is valid, so the label's validity tracks the
      // latest parse of the text.
      label.IsBlockNameValid += () => this.CanInsert;
      return label;
    }

    public bool Active { get { return true; } }

    IEditorSession IEditableHotElement.EditorSession => this.EditorSession;

    /// <summary>
    /// The getter casts without a check; CreateBlockLabel always makes an EditableBlockLabel, so
    /// the cast holds for labels created there.
    /// </summary>
    public IValueSession<string> EditorSession
    {
      get
      {
        return (this.Label as EditableBlockLabel).EditorSession;
      }
      set
      {
        if (this.Label is EditableBlockLabel label)
        {
          label.EditorSession = value;
        }
      }
    }

    /// <summary>
    /// Only accepting can be vetoed: it is cancelled when nothing is insertable, when the view
    /// source is empty, or when Closed has already started. Every other close reason passes
    /// unchanged.
    /// </summary>
    private void Closing(InlineEditorCloseReason reason, EditorClosingEventArgs args)
    {
      if (reason == InlineEditorCloseReason.Accepted)
      {
        if (!this.CanInsert)
        {
          args.Cancel = true;
        }
        if (View.ViewSource.IsEmpty)
        {
          args.Cancel = true;
        }
        if (isClosing)
        {
          args.Cancel = true;
        }
      }
    }

    /// <summary>
    /// Runs when the inline editor closes; it is async void because an expression output is awaited
    /// at the end, so exceptions after that await do not return to the caller.
    /// </summary>
    private async void Closed(InlineEditorCloseReason reason, string text)
    {
      if (isClosing)
      {
        return;
      }

      // The flag is raised before any work, so a repeated close callback cannot insert the filter
      // twice.
      isClosing = true;

      ModelElementHost? selected = null;

      try
      {
        if (this.CanInsert)
        {
          // Accepted, Executing and Abandoned all commit the typed filter; any other reason only
          // closes the editor.
          if (reason == InlineEditorCloseReason.Accepted || reason == InlineEditorCloseReason.Executing || reason == InlineEditorCloseReason.Abandoned)
          {
            // Both transactions wrap the insertion, which for a macrofilter creates the
            // macrofilter and then its instance, so the whole insert is one change and one undo
            // step; the finally block ends both even if a step throws.
            this.Program.ChangeService.BeginTransaction();
            this.Program.ChangeService.UndoEngine.BeginTransaction("Add Filter Instance");
            try
            {
              // Inject returns the repo item to instantiate: the existing item for filters and
              // formulas, or a newly created macrofilter for macrofilter insertions.
              var filter = this.Insertion.Inject(
            this.View.ViewController.ProgramModifier,
            this.View.ViewSource,
              this.FilterSlot.Section);

              if (filter != null)
              {
                // Only filter insertions carry a template parameter type; other kinds pass null.
                var type = this.Insertion is FilterQuickInsertion filterInsertion ? filterInsertion.Filter.ParameterType : null;

                var inst = this.View.ViewController.ProgramModifier.AddFilterInstance(filter, type,
                  this.FilterSlot.Section,
                  this.FilterSlot.Index);

                // Configure is called before the null check; every insertion kind in this file
                // implements it as an empty method.
                this.Insertion.Configure(inst, this.View.ViewController.ProgramModifier);

                // When an instance was added it becomes the selection, and its element host is
                // kept for the editing step after the editor closes.
                if (inst is object)
                {
                  this.SelectionService.Select(inst, this.View.MacrofilterInstance, false);
                  selected = ModelElementHostProvider.ToElementHost(inst, this.View.MacrofilterInstance);
                }
              }

            }
            finally
            {
              this.Program.ChangeService.EndTransaction();
              this.Program.ChangeService.UndoEngine.EndTransaction();
            }
          }
        }
      }
      finally
      {
        // Runs even when insertion throws, so the session is always closed and cleared and the
        // block does not keep a dangling editor.
        this.Close(reason);

        this.EditorSession = null;
        if (reason == InlineEditorCloseReason.Accepted || reason == InlineEditorCloseReason.Executing || reason == InlineEditorCloseReason.Abandoned)
        {
          // Scrolls only for the committing reasons, bringing the new selection into view.
          this.Canvas.ScrollToSelection(true);
        }

        if (selected != null)
        {
          // A new expression filter gets an output added through the modifier with the name
          // "outName"; any other new instance is opened for editing instead.
          if (selected.Value.Type == ProgramElementType.FilterInstance
            && selected.Value.FilterInstance.FilterType.FilterKind == FilterKind.ExpressionsFilter)
          {
            await this.View.ViewController.ProgramModifier.AddExpressionOutput(selected.Value.FilterInstance, "outName", true, null);
          }
          else
          {
            this.View.EditElement(selected.Value);
          }
        }
      }
    }

    private bool Close(InlineEditorCloseReason reason)
    {
      // Closes with empty request arguments.
      return this.Close(reason, EventArgs.Empty);
    }

    public bool Close(InlineEditorCloseReason reason, EventArgs requestArgs)
    {
      // Returns true when there is no session, so callers treat an already closed editor as
      // closed.
      return this.EditorSession?.Close(reason, requestArgs) ?? true;
    }
    /// <summary>
    /// Called by the edit session with its text box. The autocomplete is created first because most
    /// handlers below subscribe to it.
    /// </summary>
    private void InitEditor(AutoTextBox box)
    {
      this.autoComplete = new AutoComplete(box);

      box.SuspendLayout();

      box.WrapMode = ScintillaNET.WrapMode.None;
      box.BorderStyle = BorderStyle.None;
      // Clears the undo history so styling and setup cannot be undone by the user.
      box.EmptyUndoBuffer();
      box.Margins[2].Width = 0;
      box.AutoSize = true;

      // ScintillaNET styling order matters: reset the default style, set font and colours on it,
      // then StyleClearAll copies the default to every other style.
      box.StyleResetDefault();
      box.Styles[ScintillaNET.Style.Default].Font = EditorFonts.Expression.Name;
      box.Styles[ScintillaNET.Style.Default].SizeF = EditorFonts.Expression.SizeInPoints;
      box.Styles[ScintillaNET.Style.Default].ForeColor = Color.Black;
      box.Styles[ScintillaNET.Style.Default].BackColor = EditorColors.BlockBackground;

      if (View.Canvas.Settings.EditorViewType == EditorViewType.Minimal)
      {
        // Height is fixed inside Macrofilter port and should correspond BlockHeight in MinimalLayoutManager
        box.MaximumSize = new Size(MinimalLayoutManager.MaximumBlockWidth, EditorFonts.Expression.Height);
        // In the minimal view the box width runs from 50 scaled pixels up to the minimal layout's
        // maximum block width, with height fixed to one expression line.
        box.MinimumSize = new Size(50.Rescale(), EditorFonts.Expression.Height);
      }
      else
      {
        // Other views only set a minimum width; TextChanged caps the width to the block bounds
        // instead.
        box.MinimumSize = new Size(Block.MinimumWidth, EditorFonts.Expression.Height);
      }

      box.StyleClearAll();
      // Matches the control's back colour to the styled background so no other colour shows around
      // the text.
      box.BackColor = box.Styles[ScintillaNET.Style.Default].BackColor;

      // Draws a grey, right-aligned hint over the empty box after each paint, so it disappears as
      // soon as text is typed.
      box.Painted += (sender, args) =>
        {
          if (string.IsNullOrEmpty(box.Text))
          {
            using (var g = box.CreateGraphics())
            {
              TextRenderer.DrawText(g, "Type a filter name".Tr(), EditorFonts.CommentItalic, box.ClientRectangle, Color.Silver, TextFormatFlags.VerticalCenter | TextFormatFlags.Right);
            }
          }
        };

      box.ResumeLayout();
      // Any size change of the box resets the view layout so the block grows with the text.
      box.SizeChanged += (s, e) => { this.View.ResetLayout(); };
      // Marks Ctrl+Space and Ctrl+T as input keys so the box raises KeyDown for them and the
      // switch below can open the autocomplete.
      box.PreviewKeyDown += (s, a) =>
        {
          if (a.KeyData == (Keys.Space | Keys.Control) || a.KeyData == (Keys.T | Keys.Control))
            a.IsInputKey = true;
        };
      box.KeyDown += (sender, args) =>
        {
          switch (args.KeyCode)
          {
            case Keys.Return:
              {
                // Enter is suppressed unless the text is insertable and the session accepted the
                // close; after a successful close the key press goes through.
                if (!this.CanInsert || !this.Close(InlineEditorCloseReason.Accepted))
                {
                  args.SuppressKeyPress = true;
                }
                break;
              }
            // Plain Space matches this case but is ignored unless Control is held, so spaces are
            // typed normally.
            case Keys.Space:
            case Keys.Space | Keys.Control:
            case Keys.T | Keys.Control:
              if (args.Control)
              {
                args.SuppressKeyPress = true;
                args.Handled = true;

                // Works out where the autocomplete replacement starts. Inside a generic parameter
                // it starts after the last '?' or '*' before the cursor: for "F<A?B" with the
                // cursor at 5 the parameter starts at 2, its first 3 characters are "A?B", '?' is
                // at index 1, so pos is 1 + 1 + 2 = 4.
                if (!this.autoComplete.IsOpened)
                {
                  int? pos = null;

                  if (this.insertionFactory.TryParse(box.Text, out IInsertionExpression inserted, out string message))
                  {
                    if (inserted is GenericFilterInsertionExpression genericInserted)
                    {
                      if (genericInserted.ParameterDeclaration.IsValid
                        && genericInserted.ParameterDeclaration.Contains(box.CurrentPosition))
                      {
                        var declPos = box.CurrentPosition - genericInserted.ParameterDeclaration.Position;
                        var structPos = genericInserted.ParameterDeclaration.Text.Substring(0, declPos);
                        var opIdx = structPos.LastIndexOfAny(new char[] { '?', '*' });

                        if (opIdx != -1)
                        {
                          pos = opIdx + 1 + genericInserted.ParameterDeclaration.Position;
                        }
                      }
                    }

                    // Otherwise it starts at the last declaration beginning at or before the
                    // cursor: for "Group:Opt" with the cursor at 9 the declarations start at 0 and
                    // 6, so pos is 6. With no such declaration, or unparsable text, the cursor
                    // position is used.
                    pos = pos ?? inserted.Declarations.Where(d => d.Position <= box.CurrentPosition).Select(d => d.Position).DefaultIfEmpty(box.CurrentPosition).Last();
                  }

                  pos = pos ?? box.CurrentPosition;

                  this.autoComplete.Open(pos.Value);
                }
              }
              break;
          }
        };

      // Resizes the box to the measured text and reparses it on every edit. In non-minimal views
      // the width is capped to the block bounds and widened by one pixel; in the minimal view it
      // is clamped between the block minimum and the minimal maximum width.
      box.TextChanged += (sender, args) =>
        {
          int maxWidth = int.MaxValue;

          if (this.View.Canvas.Settings.EditorViewType != EditorViewType.Minimal)
          {
            maxWidth = this.Bounds.Width;
          }

          var size = SciTextRenderer.MeasureText(box.Text, EditorFonts.Expression, new Size(maxWidth, int.MaxValue), Padding.Empty);

          if (View.Canvas.Settings.EditorViewType == EditorViewType.Minimal)
          {
            // (MinimalNodeEditor) limit the width because in general we don't need such wide text box and also it hides inner macrofilter content
            size.Width = Math.Min(MinimalLayoutManager.MaximumBlockWidth, Math.Max(size.Width, Block.MinimumWidth));
          }
          else
          {
            ++size.Width;
          }

          // A failed parse clears Insertion, which drops the preview and makes CanInsert false.
          if (this.insertionFactory.TryParse(box.Text, out IInsertionExpression inserted, out string message))
          {
            this.Insertion = inserted.CreateInsertion(this.Repository, this.Program);
          }
          else
          {
            this.Insertion = null;
          }

          // The size is applied after Insertion is updated, so layout passes triggered by
          // SizeChanged already see the new preview.
          box.Size = size;
        };

      // Resets only this block's layout and repaints, and does nothing while the box is not
      // parented.
      box.SizeChanged += (s, e) =>
        {
          if (box.Parent != null)
          {
            this.View.ResetLayout(this);
            this.View.Invalidate();
          }
        };

      // Decides, from the text and the cursor, whether the popup opens (Activator), switches
      // context (ContextChanger) or closes (Deactivator), and sets StartIndex where replaced text
      // begins. Only text that parses is considered, and text is cut just after the cursor
      // character.
      this.autoComplete.AutoCompleteProbed += (s, e) =>
        {
          if (!string.IsNullOrEmpty(e.Text)
          && e.Position < e.Text.Length
          && this.insertionFactory.TryParse(e.Text, out IInsertionExpression insertion, out string msg))
          {
            var text = e.Text.Substring(0, e.Position + 1);

            if (insertion is GenericFilterInsertionExpression generic)
            {
              // Generic text wins over every later rule: each branch below returns, so text after
              // '<' never reaches the group or plain-name checks.
              if (text.Contains("<"))
              {
                // Directly after '<' the list starts at the next character: for "F<" with Position
                // 1, StartIndex is 2.
                if (text.EndsWith("<"))
                {
                  if (generic.Root == null) { return; }

                  if (this.autoComplete.IsOpened)
                  {
                    e.Type = AutoCompleteActivatorType.ContextChanger;
                  }
                  else
                  {
                    e.Type = AutoCompleteActivatorType.Activator;
                  }

                  e.StartIndex = e.Position + 1;
                }
                else if (text.Contains("?") || text.Contains("*"))
                {
                  if (generic.Root == null) { return; }
                  if (this.autoComplete.IsOpened)
                  {
                    e.Type = AutoCompleteActivatorType.ContextChanger;
                  }
                  else
                  {
                    e.Type = AutoCompleteActivatorType.Activator;
                  }
                  e.StartIndex = text.LastIndexOfAny(new char[] { '?', '*' }) + 1;
                }
                else if (text.EndsWith("a", StringComparison.OrdinalIgnoreCase))
                {
                  if (generic.Root == null) { return; }
                  if (this.autoComplete.IsOpened)
                  {
                    e.Type = AutoCompleteActivatorType.ContextChanger;
                  }
                  else
                  {
                    e.Type = AutoCompleteActivatorType.Activator;
                  }
                  e.StartIndex = e.Position;
                }
                else if (e.Text[e.Position] == '>')
                {
                  e.Type = AutoCompleteActivatorType.Deactivator;
                }
                else
                {
                  if (this.autoComplete.IsOpened)
                  {
                    e.Type = AutoCompleteActivatorType.ContextChanger;
                  }
                  else
                  {
                    e.Type = AutoCompleteActivatorType.Activator;
                  }
                  e.StartIndex = e.Text.IndexOf('<') + 1;
                }
                return;
              }
            }
            if (insertion is GroupedFilterInsertionExpression groupExpression)
            {
              if (e.Text.Substring(0, e.Position + 1).Contains(":"))
              {
                // An invalid group name leaves the probe result unchanged.
                if (!groupExpression.GroupDeclaration.IsValid) { return; }
                if (this.autoComplete.IsOpened)
                {
                  e.Type = AutoCompleteActivatorType.ContextChanger;
                }
                else
                {
                  e.Type = AutoCompleteActivatorType.Activator;
                }
                // Options are listed from just after the first ':', so only the option part is
                // replaced.
                e.StartIndex = e.StartIndex = e.Text.IndexOf(':') + 1;
                return;
              }
            }
            // A plain name of letters, digits and underscores up to the cursor opens the list from
            // the start of the text; whitespace at the cursor closes it; any other character
            // switches context.
            if (string.IsNullOrEmpty(e.Text) || e.Text.Substring(0, e.Position + 1).All(c => char.IsLetterOrDigit(c) || c == '_'))
            {
              e.Type = AutoCompleteActivatorType.Activator;
              e.StartIndex = 0;
            }
            else if (char.IsWhiteSpace(e.Text[e.Position]))
            {
              e.Type = AutoCompleteActivatorType.Deactivator;
            }
            else
            {
              e.Type = AutoCompleteActivatorType.ContextChanger;
            }
          }
        };

      // Enter with an insertable text closes the editor instead of taking the item. Otherwise,
      // when the cursor sits before a ':' or '<' or the text ends with one at the cursor, the
      // accept is marked Rebuild: for "Blur:" with the cursor at 5 the second test matches.
      this.autoComplete.Accepting += (s, e) =>
        {
          if (e.Acceptor == AutoCompleteAcceptor.Enter)
          {
            if (CanInsert && this.Close(InlineEditorCloseReason.Accepted))
            {
              return;
            }
          }

          if ((box.Text.Length > box.CurrentPosition && (box.Text[box.CurrentPosition] == ':' || box.Text[box.CurrentPosition] == '<')) ||
            (box.CurrentPosition >= box.Text.Length && (box.Text.EndsWith(":") || box.Text.EndsWith("<"))))
          {
            e.AcceptBehavior = AutoCompleteAcceptHandler.Rebuild;
          }
        };

      // Builds the list only when the text is empty, the cursor is on the last character, or the
      // next character is not a letter or digit. Entries are limited to repo items at or below the
      // current user level.
      this.autoComplete.ItemsRequested += (s, e) =>
        {
          var level = AVSSettings.Instance.UserLevel;

          if (string.IsNullOrEmpty(e.Text) || (e.Position >= 0 && ((e.Position < e.Text.Length - 1 && !char.IsLetterOrDigit(e.Text[e.Position + 1])) || e.Position == e.Text.Length - 1)))
          {
            if (this.insertionFactory.TryParse(e.Text, out IInsertionExpression insertion, out string msg))
            {
              var text = e.Text.Substring(0, e.Position + 1);

              if (insertion is GenericFilterInsertionExpression generic)
              {
                if (text.Contains("<"))
                {
                  // Once the parameter has a '?' or '*', the only offered item is Array.
                  if (text.Contains("?") || text.Contains("*"))
                  {
                    e.Items = new AutoCompleteItem[]
                    {
                  new AutoCompleteItem("Array", "Array", "Array", filter => true)
                    };
                  }
                  else
                  {
                    if (generic.Root == null) { return; }

                    // Otherwise the list holds the type names that every generic input and output
                    // of the root filter accepts; an empty list results when the root has no
                    // preview item.
                    e.Items = (from t in HintsProvider.GetAvailableTypeNames(generic.Root.CreateInsertion(this.Repository, this.Program).PreviewRepoItem)
                               select new AutoCompleteItem(t, t, new PinDataType(t), null)).ToArray();
                  }
                }
              }
              else if (insertion is GroupedFilterInsertionExpression groupExpression)
              {
                if (e.Text.Substring(0, e.Position + 1).Contains(":"))
                {
                  // Group options: items of the group typed before ':', matched by name or short
                  // name ignoring case. The minimal view prefers short option names; templates
                  // show "<T>" and insert a trailing '<'.
                  var useMinimalName = this.Canvas.Settings.EditorViewType == EditorViewType.Minimal;

                  e.Items =
                      (from ri in this.Repository.Items
                       where ri.UserLevel <= level && RepoItemHelpers.IsItemAccessibleToEndUser(ri)
                       where ri.Group.Assigned
                             && (string.Equals(ri.Group.Name, groupExpression.GroupDeclaration.Text, StringComparison.OrdinalIgnoreCase)
                                 || string.Equals(ri.Group.ShortName, groupExpression.GroupDeclaration.Text, StringComparison.OrdinalIgnoreCase))
                       select new AutoCompleteItem(
                                ri.IsTemplate ? (useMinimalName && !string.IsNullOrEmpty(ri.Group.ShortOption) ? ri.Group.ShortOption : ri.Group.Option) + "<T>" : (useMinimalName && !string.IsNullOrEmpty(ri.Group.ShortOption) ? ri.Group.ShortOption : ri.Group.Option),
                                ri.IsTemplate ? (useMinimalName && !string.IsNullOrEmpty(ri.Group.ShortOption) ? ri.Group.ShortOption : ri.Group.Option) + "<" : (useMinimalName && !string.IsNullOrEmpty(ri.Group.ShortOption) ? ri.Group.ShortOption : ri.Group.Option),
                                ri,
                                filter => ri.Group.IsDefault)).ToArray();
                }
              }
            }

            // Falls back to the full catalogue when the branches above left no items and the text
            // before the cursor is a plain identifier: filters, then Formula, then the three
            // macrofilter kinds.
            if (e.Items == null)
            {
              if (string.IsNullOrEmpty(e.Text) || e.Text.Substring(0, e.Position).All(c => char.IsLetterOrDigit(c) || c == '_'))
              {
                e.Items = FilterQuickInsertion.GetAutoCompleteItems(this.Repository, level, Canvas.Settings.EditorViewType == EditorViewType.Minimal)
                    .Concat(FormulaQuickInsertion.GetAutoCompleteItems())
                    .Concat(MacrofilterQuickInsertion.GetAutoCompleteItems()).ToArray();
              }
            }
          }
        };
      // Picks the icon per item: a repo item's own icon, the default member's icon for a group,
      // the snippet icon for a macrofilter kind, and for a pin type an icon chosen by the kind of
      // its root type. Anything else gets null.
      this.autoComplete.ImageRequested += (item) =>
        {
          if (item.Object != null)
          {
            IRepoItem itm = item.Object as IRepoItem;
            if (itm == null)
            {
              RepoGroupDescription group = item.Object as RepoGroupDescription;
              if (group != null)
              {
                itm = this.Repository.Items
                    .Where(i => i.Group.Assigned && i.Group.Name == group.Name && i.Group.IsDefault)
                    .FirstOrDefault();

                return itm?.Icon16;
              }
              if (item.Object is MacroStructure)
              {
                switch (((MacroStructure)item.Object))
                {
                  case MacroStructure.Step:
                  case MacroStructure.VariantStep:
                  case MacroStructure.Task:
                    return Resources.ProgramEditor.intellisense_snippet;
                  default:
                    break;
                }
              }
              else if (item.Object is PinDataType)
              {
                var namespaceType = ((PinDataType)item.Object).GetCoreType().ToGarmetraType().GetRootType();
                switch (namespaceType.Kind)
                {
                  // Scalar kinds share one icon, struct and list share another, enum has its own;
                  // other kinds fall through to null.
                  case Garmetra.TypeKind.INT:
                  case Garmetra.TypeKind.LONG:
                  case Garmetra.TypeKind.FLOAT:
                  case Garmetra.TypeKind.DOUBLE:
                  case Garmetra.TypeKind.BOOL:
                  case Garmetra.TypeKind.STRING:
                    return Resources.ProgramEditor.intellisense_member;
                  case Garmetra.TypeKind.STRUCT:
                  case Garmetra.TypeKind.LIST:
                    return Resources.ProgramEditor.intellisense_constructor;
                  case Garmetra.TypeKind.ENUM:
                    return Resources.ProgramEditor.intellisense_enum;
                }
              }
            }
            else
            {
              return itm.Icon16;
            }
          }

          return null;
        };

      // Supplies images for the tooltip, keyed by the same name that HintRequested passes to
      // AddImage; it returns null when either the image or the name is missing.
      this.autoComplete.HintResourcesRequested += (item) =>
        {
          ToolTipRenderer.DrawImageSpan imageSpan = null;
          string description = null;

          if (item.Object != null)
          {
            IRepoItem itm = item.Object as IRepoItem;
            if (itm == null)
            {
              var group = item.Object as RepoGroupDescription;
              if (group != null)
              {
                var unitem = this.Repository.Items
                      .Where(i => i.Group.Assigned && i.Group.Name == group.Name && i.Group.IsDefault);

                description = group.Name;
                // A group's image comes from its default member; with no default member the image
                // is null and no resources are returned.
                imageSpan = unitem.FirstOrDefault()?.Icon16.ToDrawImageSpan();
              }
            }
            else
            {
              description = itm.Name;
              imageSpan = itm.Icon16.ToDrawImageSpan();
            }

          }

          if (imageSpan != null && !string.IsNullOrEmpty(description))
          {
            return new Dictionary<string, ToolTipRenderer.DrawImageSpan>()
              {
                [description] = imageSpan
              };
          }
          else
          {
            return null;
          }
        };

      // Builds the tooltip: name in bold, optional tip text, and a Tab hint for groups and
      // templates. Macrofilter kinds get a description and a naming hint; other objects return
      // null.
      this.autoComplete.HintRequested += (item) =>
        {
          if (item.Object != null)
          {
            IRepoItem itm = item.Object as IRepoItem;
            if (itm == null)
            {
              RepoGroupDescription group = item.Object as RepoGroupDescription;
              if (group != null)
              {
                return new TallaRo.Drawing.ToolTipDocument()
                  .AddImage(group.Name, null, null)
                  .AddText(" ", FontStyle.Regular)
                  .AddText(group.Name, FontStyle.Bold)
                  .AddIf(!string.IsNullOrEmpty(group.GroupTip), a => a.FeedLine().AddText(group.GroupTip, FontStyle.Regular))
                  .FeedLine()
                  .AddImage("info_16px", null, null)
                  .AddText(" ", FontStyle.Regular)
                  .AddText("Press Tab to choose an option".Tr(), FontStyle.Regular);
              }
              if (item.Object is MacroStructure)
              {
                var document = new TallaRo.Drawing.ToolTipDocument()
                  .AddImage("intellisense_snippet", null, null)
                  .AddText(" ", FontStyle.Regular);

                switch (((MacroStructure)item.Object))
                {
                  case MacroStructure.Step:
                    document.AddText("New Step Macrofilter".Tr(), FontStyle.Bold);
                    break;
                  case MacroStructure.Task:
                    document.AddText("New Task Macrofilter".Tr(), FontStyle.Bold);
                    break;
                  case MacroStructure.VariantStep:
                    document.AddText("New Variant Step Macrofilter".Tr(), FontStyle.Bold);
                    break;
                  default:
                    return null;
                }

                // The kind and the item text are formatted into translated strings.
                return document.FeedLine().AddText(Translator.Tr("Creates a new {0} Macrofilter and adds its instance to the program", item.Object.ToString()), FontStyle.Regular)
                  .FeedLine()
                  .AddImage("info_16px", null, null).AddText(" ", FontStyle.Regular)
                  .AddText(Translator.Tr("Type a name after '{0}' to define the new macrofilter name.", item.Text), FontStyle.Regular);
              }
            }
            else
            {
              return new TallaRo.Drawing.ToolTipDocument()
                .AddImage(itm.Name, null, null)
                .AddText(" ", FontStyle.Regular)
                .AddText(itm.Name, FontStyle.Bold)
                .AddIf(!string.IsNullOrEmpty(itm.Tip), a => a.FeedLine().AddText(itm.Tip, FontStyle.Regular))
                .AddIf(itm.IsTemplate, a =>
                 {
                   a.FeedLine()
                       .AddImage("info_16px", null, null).AddText(" ", FontStyle.Regular)
                       .AddText("Press Tab to choose a template parameter".Tr(), FontStyle.Regular);
                 });
            }
          }

          return null;
        };
    }

    public void Activate(Point? location, IViewController controller, HotElementActivationMethod method)
    {
      // Opens the inline editor over the label bounds with the expression font, passing InitEditor
      // to set up the text box.
      this.EditorSession = Canvas.BeginEditSession<string, AutoTextBox>(
        () => this.Label.Bounds,
        () => EditorFonts.Expression,
        InitEditor);
      // Handlers are attached after the session exists; Escape is the only cancel key.
      this.EditorSession.Closed += Closed;
      this.EditorSession.Closing += Closing;
      EditorSession.CancelKeys = new[] { Keys.Escape };
    }

    /// <summary>
    /// Entry point: builds a repository joining native filters, the current program's items and
    /// custom filters, creates the block and activates it at once.
    /// </summary>
    public static InsertBlock Begin(IProgramView view, IViewController viewController, IProgramSelectionService selectionService, FilterInsertionSlot filterSlot)
    {
      var repo = new RepositoriesHub(NativeFiltersRepository.Instance, view.MacrofilterVariant.ParentProgram, CustomFiltersRepo.Instance);
      var insert = new InsertBlock(view, (view as ProgramViewBase)?.GetBlockLayoutManager<InsertBlock>(), selectionService, repo, filterSlot);
      // Programmatic activation is the only method CanActivate accepts, so this call is what opens
      // the editor.
      viewController.ActivateHotElement(insert, Point.Empty, HotElementActivationMethod.Programatic);
      return insert;
    }

    /// <summary>
    /// Expression for a single name, such as a filter name or "Formula".
    /// </summary>
    public struct FilterInsertionExpression : IInsertionExpression
    {
      public Declaration NameDeclaration { get; }

      public IEnumerable<Declaration> Declarations { get { yield return this.NameDeclaration; } }

      public FilterInsertionExpression(Declaration name)
      {
        NameDeclaration = name;
      }

      public IQuickInsertion CreateInsertion(IRepository repository, Program.ProgramModel model)
      {
        if (this.NameDeclaration.IsValid)
        {
          var name = this.NameDeclaration.Text;

          // "Formula" in any letter case selects a formula insertion before the repository is
          // searched.
          if (string.Equals(name, "Formula", StringComparison.OrdinalIgnoreCase))
          {
            return new FormulaQuickInsertion();
          }

          // Takes the first item whose name, or short name for native filters, equals the text
          // ignoring case. With no match the item is null, and the insertion is made anyway with
          // CanInsert false.
          return new FilterQuickInsertion(
            new InsertionFilterType(
              repository.Items.Where(item =>
                  string.Equals(name, item.Name, StringComparison.OrdinalIgnoreCase)
                  || ((item as NativeFilterRepoItem) is NativeFilterRepoItem filter && string.Equals(name, filter.ShortName, StringComparison.OrdinalIgnoreCase))).FirstOrDefault()));
        }

        return null;
      }
    }

    /// <summary>
    /// Expression of the form group:option, selecting one member of a filter group.
    /// </summary>
    public struct GroupedFilterInsertionExpression : IInsertionExpression
    {
      public Declaration GroupDeclaration { get; }

      public Declaration OptionDeclaration { get; }

      public IEnumerable<Declaration> Declarations
      {
        get
        {
          yield return this.GroupDeclaration;
          yield return this.OptionDeclaration;
        }
      }

      public GroupedFilterInsertionExpression(Declaration group, Declaration option)
      {
        GroupDeclaration = group;
        OptionDeclaration = option;
      }

      public IQuickInsertion CreateInsertion(IRepository repository, Program.ProgramModel model)
      {
        // Without a valid group name nothing is insertable.
        if (!this.GroupDeclaration.IsValid) { return null; }

        var group = this.GroupDeclaration;
        var option = this.OptionDeclaration;

        // Matches the group by name or short name and the option by option or short option,
        // ignoring case; when the option is not valid the group's default member is chosen. The
        // first match wins.
        return new FilterQuickInsertion(
        new InsertionFilterType(
          repository.Items.Where(item =>
              item.Group.Assigned &&
              (string.Equals(item.Group.Name, group.Text, StringComparison.OrdinalIgnoreCase) || string.Equals(item.Group.ShortName, group.Text, StringComparison.OrdinalIgnoreCase))
              && ((option.IsValid && string.Equals(item.Group.Option, option.Text, StringComparison.OrdinalIgnoreCase)) || (option.IsValid && string.Equals(item.Group.ShortOption, option.Text, StringComparison.OrdinalIgnoreCase)) || (!option.IsValid && item.Group.IsDefault))
               ).FirstOrDefault()));
      }
    }

    public struct GenericFilterInsertionExpression : IInsertionExpression
    {
      public IInsertionExpression Root { get; }

      public Declaration ParameterDeclaration { get; }

      public IEnumerable<Declaration> Declarations
      {
        get
        {
          // Root may be null when the text had a '<' but no usable base part, so it is checked
          // before its declarations are read.
          if (this.Root != null)
          {
            foreach (var decl in this.Root.Declarations)
            {
              yield return decl;
            }
          }

          yield return this.ParameterDeclaration;
        }
      }

      public GenericFilterInsertionExpression(IInsertionExpression root, Declaration parameter)
      {
        Root = root;
        ParameterDeclaration = parameter;
      }

      public IQuickInsertion CreateInsertion(IRepository repository, Program.ProgramModel model)
      {
        if (Root == null)
        {
          return null;
        }

        var declaration = this.ParameterDeclaration;

        if (declaration.IsValid)
        {
          try
          {
            // Builds the parameter type from the typed text. If that type is not valid, its core
            // name is matched ignoring case against the types the template accepts, the matching
            // spelling is used, and the typed modifiers are appended again.
            var type = new PinDataType(this.ParameterDeclaration.Text);

            if (!type.IsValid)
            {
              string coreName = type.GetCoreTypeName();
              type = new PinDataType(
                HintsProvider.GetAvailableTypeNames(
                  this.Root.CreateInsertion(repository, model).PreviewRepoItem)
                .Where(name => string.Equals(coreName, name, StringComparison.OrdinalIgnoreCase))
                .DefaultIfEmpty(this.ParameterDeclaration.Text)
                .First())
                .AppendModifiers(type.CoreModifierPattern);
            }

            return new FilterQuickInsertion(new InsertionFilterType(this.Root.CreateInsertion(repository, model).PreviewRepoItem, type));
          }
          catch
          {
            return this.Root.CreateInsertion(repository, model);
          }
        }
        else
        {
          return this.Root.CreateInsertion(repository, model);
        }
      }
    }

    public struct MacrofilterInsertionExpression : IInsertionExpression
    {
      public Declaration StructureDeclaration { get; }

      public Declaration NameDeclaration { get; }

      /// <summary>
      /// The first word chooses the structure, ignoring case: step, variant or task; any other word
      /// gives null.
      /// </summary>
      public MacroStructure? Structure
      {
        get
        {
          var decl = this.StructureDeclaration;

          switch (decl.Text.ToLowerInvariant())
          {
            case "step":
              return MacroStructure.Step;
            case "variant":
              return MacroStructure.VariantStep;
            case "task":
              return MacroStructure.Task;
            default:
              break;
          }

          return null;
        }
      }

      public IEnumerable<Declaration> Declarations
      {
        get
        {
          yield return this.StructureDeclaration;
          // The name declaration is listed only when valid, so a bare "Step" yields a single
          // declaration.
          if (this.NameDeclaration.IsValid)
          {
            yield return this.NameDeclaration;
          }
        }
      }

      public MacrofilterInsertionExpression(Declaration structure, Declaration name)
      {
        StructureDeclaration = structure;
        NameDeclaration = name;
      }

      public IQuickInsertion CreateInsertion(IRepository repository, Program.ProgramModel model)
      {
        // Any exception while building the insertion, and any unknown structure, yields null.
        try
        {
          if (this.Structure != null)
          {
            return new MacrofilterQuickInsertion(this.Structure.Value, this.NameDeclaration.IsValid ? this.NameDeclaration.Text : null);
          }
        }
        catch
        {
        }


        return null;
      }
    }

    /// <summary>
    /// Turns typed text into an insertion expression, using the same operator set for tokens and
    /// for parsing.
    /// </summary>
    internal class QuickInsertionFactory
    {
      public Program.ProgramModel ProgramModel { get; }

      public IRepository Repository { get; }

      public QuickInsertionFactory(Program.ProgramModel model, IRepository repository)
      {
        this.ProgramModel = model;
        this.Repository = repository;
      }

      /// <summary>
      /// Tokens are yielded lazily and the tokenizer is disposed when the enumeration ends or is
      /// abandoned.
      /// </summary>
      public IEnumerable<DeclarationToken> GetTokens(string text)
      {
        using (var tokenizer = new DeclarationTokenizer(text, new[] { "<", ">", ":", "?", "*" }))
        {
          while (tokenizer.MoveNext())
          {
            yield return tokenizer.Current;
          }
        }
      }

      public IInsertionExpression Parse(string text)
      {
        // Null when TryParse fails; its message is dropped.
        return this.TryParse(text, out IInsertionExpression insertion, out string message) ? insertion : null;
      }

      /// <summary>
      /// Values are distinct bits so the parts seen can be combined in one flags value.
      /// </summary>
      private enum InsertionPartType
      {
        None = 0,
        Identifier = 1,
        Option = 2,
        GenericParameterName = 4,
      }

      /// <summary>
      /// Reads tokens in order: the current part starts as Identifier, ':' switches to Option and
      /// '&lt;' to GenericParameterName, each creating an empty declaration just after the
      /// operator. Literals fill the current part, parsed collects every part seen, and the final
      /// switch maps that set to an expression.
      /// </summary>
      public bool TryParse(string text, out IInsertionExpression insertion, out string message)
      {
        insertion = null;
        message = null;

        InsertionPartType current = InsertionPartType.Identifier;
        InsertionPartType parsed = InsertionPartType.None;

        Dictionary<InsertionPartType, Declaration> declByType = new Dictionary<InsertionPartType, Declaration>();
        List<Declaration> listDecl = new List<Declaration>();

        using (var tokenizer = new DeclarationTokenizer(text, new[] { "<", ">", ":", "?", "*" }))
        {
          while (tokenizer.MoveNext())
          {
            var token = tokenizer.Current;

            switch (token.Type)
            {
              case DeclarationTokenType.Literal:
                if (declByType.ContainsKey(current))
                {
                  // The first literal after ':' or '<' replaces the empty declaration the operator
                  // created, keeping the literal's own position.
                  if (declByType[current].IsMissing)
                  {
                    declByType[current] = new Declaration(tokenizer.Current.Text, tokenizer.Current.Position);
                  }
                  else if (current == InsertionPartType.GenericParameterName)
                  {
                    // Further parameter literals are appended, so a parameter split by '?' or '*'
                    // stays one declaration.
                    declByType[current] = new Declaration(declByType[current].Text + tokenizer.Current.Text, declByType[current].Position);
                  }
                  else if (current == InsertionPartType.Option)
                  {
                    // Further option literals widen the option to span from its start to the end
                    // of this token, including any text between, and the entry in listDecl is
                    // replaced to match.
                    listDecl.Remove(declByType[current]);

                    declByType[current] = new Declaration(tokenizer.Text.Substring(declByType[current].Position,
                                                     tokenizer.Current.Position + tokenizer.Current.Text.Length - declByType[current].Position), declByType[current].Position);
                    listDecl.Add(declByType[current]);
                  }
                  else
                  {
                    // Further identifier literals go only into listDecl, whose first two entries
                    // give the structure word and name of a macrofilter.
                    Declaration d = new Declaration(tokenizer.Current.Text, tokenizer.Current.Position);

                    listDecl.Add(d);
                  }
                }
                else
                {
                  Declaration d = new Declaration(tokenizer.Current.Text, tokenizer.Current.Position);

                  declByType[current] = d;

                  // Only identifier declarations are tracked in listDecl; option and parameter
                  // declarations live in declByType.
                  if (current == InsertionPartType.Identifier)
                  {
                    listDecl.Add(d);
                  }
                }

                parsed |= current;
                break;
              // '>' has no case below, so it leaves the parsing state unchanged.
              case DeclarationTokenType.Operator:
                switch (tokenizer.Current.Text)
                {
                  case ":":
                    current = InsertionPartType.Option;
                    declByType[current] = new Declaration(tokenizer.Current.Position + 1);
                    parsed |= current;
                    break;
                  case "<":
                    current = InsertionPartType.GenericParameterName;
                    declByType[current] = new Declaration(tokenizer.Current.Position + 1);
                    parsed |= current;
                    break;
                  case "?":
                  case "*":
                    // '?' and '*' join the current part: appended to a filled declaration, or
                    // starting a new one at the operator position.
                    if (declByType.ContainsKey(current) && !declByType[current].IsMissing)
                    {
                      declByType[current] = new Declaration(declByType[current].Text + tokenizer.Current.Text, declByType[current].Position);
                      break;
                    }
                    else
                    {
                      declByType[current] = new Declaration(tokenizer.Current.Text, tokenizer.Current.Position);
                      break;
                    }
                }

                break;
            }
          }
        }

        // Identifier alone, or with a parameter, gives a macrofilter or plain filter expression;
        // identifier with an option gives a grouped one. Other combinations, such as text starting
        // with ':', leave insertion null here.
        switch (parsed)
        {
          case InsertionPartType.Identifier:
          case (InsertionPartType.Identifier | InsertionPartType.GenericParameterName):
            if (!parsed.HasFlag(InsertionPartType.GenericParameterName) && listDecl.Any())
            {
              // Only a plain identifier, without '<', is tested against the macrofilter kinds,
              // comparing the first word ignoring case with those items' texts.
              if (MacrofilterQuickInsertion.GetAutoCompleteItems().Select(item => item.Text.ToLowerInvariant()).Contains(listDecl.First().Text.ToLowerInvariant()))
              {
                insertion = new MacrofilterInsertionExpression(listDecl.First(), listDecl.ElementAtOrDefault(1));
              }
            }

            if (insertion == null)
            {
              // The Identifier flag is set in both cases, so its declaration is present.
              insertion = new FilterInsertionExpression(declByType[InsertionPartType.Identifier]);
            }
            break;
          case (InsertionPartType.Identifier | InsertionPartType.Option):
          case (InsertionPartType.Identifier | InsertionPartType.Option | InsertionPartType.GenericParameterName):
            insertion = new GroupedFilterInsertionExpression(
              declByType[InsertionPartType.Identifier],
              declByType[InsertionPartType.Option]);
            break;
        }

        // Any '<' wraps the expression as generic, even when no base expression was built, which
        // yields a Root of null that CreateInsertion and the handlers check.
        if (parsed.HasFlag(InsertionPartType.GenericParameterName))
        {
          insertion = new GenericFilterInsertionExpression(insertion, declByType[InsertionPartType.GenericParameterName]);
        }

        return insertion != null;
      }
    }

    /// <summary>
    /// Something that can be inserted: whether it is ready, which repo item to preview, how to
    /// obtain the item to instantiate, and a hook run on the new instance.
    /// </summary>
    internal interface IQuickInsertion : IEquatable<IQuickInsertion>
    {
      bool CanInsert { get; }

      IRepoItem PreviewRepoItem { get; }

      IRepoItem Inject(ProgramModifier modifier, ProgramViewSource viewSource, Program.MacrofilterVariantSection section);

      void Configure(Program.FilterInstance instance, ProgramModifier modifier);
    }

    /// <summary>
    /// Inserts an existing repo item, optionally a template with a parameter type.
    /// </summary>
    internal struct FilterQuickInsertion : IQuickInsertion, IEquatable<FilterQuickInsertion>
    {
      public bool IsEmpty => this.Filter.IsEmpty;

      public InsertionFilterType Filter { get; }

      /// <summary>
      /// Requires a resolved item and, for a template, a valid parameter type.
      /// </summary>
      public bool CanInsert { get { return this.Filter.IsValid; } }

      public IRepoItem PreviewRepoItem => this.Filter.RepoItem;

      public FilterQuickInsertion(InsertionFilterType filter)
      {
        this.Filter = filter;
      }

      IRepoItem IQuickInsertion.Inject(ProgramModifier modifier, ProgramViewSource viewSource, Program.MacrofilterVariantSection section)
      {
        // The repository already holds the item, so nothing is created.
        return this.Filter.RepoItem;
      }

      void IQuickInsertion.Configure(Program.FilterInstance instance, ProgramModifier modifier)
      {
      }

      public override bool Equals(object obj)
      {
        return obj is FilterQuickInsertion insertion && this.Equals(insertion);
      }

      public bool Equals(IQuickInsertion other)
      {
        return other is FilterQuickInsertion insertion && this.Equals(insertion);
      }

      public bool Equals(FilterQuickInsertion filterInsertion)
      {
        return this.Filter.Equals(filterInsertion.Filter);
      }

      public override int GetHashCode()
      {
        // Derived only from Filter's hash, so equal values hash equally as Equals requires.
        return (-543457 ^ this.Filter.GetHashCode());
      }

      /// <summary>
      /// Lists insertable filters visible at the user level, leaving out expression items and
      /// macrofilters not of normal use. With grouping enabled, non-default group members are
      /// hidden and each group appears once as "Name..." inserting "Name:"; templates show
      /// "&lt;T&gt;" and insert a trailing '&lt;'.
      /// </summary>
      public static IEnumerable<AutoCompleteItem> GetAutoCompleteItems(IRepository repository, UserLevel level, bool useShortNames)
      {
        return (from ritem in repository.Items
                where ritem.UserLevel <= level && RepoItemHelpers.IsItemAccessibleToEndUser(ritem)
                where !(ritem is ExpressionRepoItem)
                where !(ritem is WelreVio.Program.Macrofilter mf) || mf.UseType == WelreVio.Program.MacroUseType.Normal
                where !AVSSettings.Instance.Options.FilterCatalogSettings.FilterGroupingEnabled || !ritem.Group.Assigned || ritem.Group.IsDefault
                select new
                {
                  grouped = ritem.Group.Assigned && AVSSettings.Instance.Options.FilterCatalogSettings.FilterGroupingEnabled,
                  name = useShortNames && ritem is NativeFilterRepoItem && !string.IsNullOrEmpty(((NativeFilterRepoItem)ritem).ShortName) ? ((NativeFilterRepoItem)ritem).ShortName : ritem.Name,
                  @group = useShortNames && !string.IsNullOrEmpty(ritem.Group.ShortName) ? ritem.Group.ShortName : ritem.Group.Name,
                  filter = ritem.Name,
                  ris = ritem,
                }
                into item
                select new AutoCompleteItem(
           item.grouped ? item.@group + "..." : item.name + (item.ris.IsTemplate ? "<T>" : ""),
            item.grouped ? item.@group + ":" : item.name + (item.ris.IsTemplate ? "<" : ""),
            item.grouped ? item.ris.Group : item.ris,
            item.filter == "CopyObject" ? new Func<string, bool>(filter => filter.StartsWith("cop", StringComparison.OrdinalIgnoreCase)) : null)
          );
      }
    }

    /// <summary>
    /// Formula insertion: always insertable, previewed and instantiated from a fresh expression
    /// item.
    /// </summary>
    internal class FormulaQuickInsertion : IQuickInsertion, IEquatable<IQuickInsertion>
    {
      public bool CanInsert => true;

      public IRepoItem PreviewRepoItem { get; }

      public FormulaQuickInsertion()
      {
        this.PreviewRepoItem = new ExpressionRepoItem();
      }


      public void Configure(Program.FilterInstance instance, ProgramModifier modifier)
      {
      }

      public IRepoItem Inject(ProgramModifier modifier, ProgramViewSource viewSource, Program.MacrofilterVariantSection section)
      {
        return this.PreviewRepoItem;
      }

      public bool Equals(IQuickInsertion other)
      {
        // All formula insertions are equal to each other, so retyping a formula does not rebuild
        // the preview.
        return other is FormulaQuickInsertion;
      }

      public override bool Equals(object obj)
      {
        return obj is FormulaQuickInsertion;
      }

      public override int GetHashCode()
      {
        return (-841235);
      }

      public static IEnumerable<AutoCompleteItem> GetAutoCompleteItems()
      {
        // Listed as "Formula", with a predicate true for text starting with "form" in any case.
        yield return new AutoCompleteItem("Formula", "Formula", new ExpressionRepoItem(), filter => filter.StartsWith("form", StringComparison.OrdinalIgnoreCase));
      }
    }

    /// <summary>
    /// Macrofilter insertion: previews an empty macrofilter built in a separate program model, and
    /// creates the real one only when injected.
    /// </summary>
    internal struct MacrofilterQuickInsertion : IQuickInsertion, IEquatable<IQuickInsertion>, IEquatable<MacrofilterQuickInsertion>
    {
      
      private readonly Program.ProgramModel previewModel;

      public bool CanInsert => true;

      public Program.MacroStructure Structure { get; }

      public string Name { get; }

      public IRepoItem PreviewRepoItem { get; }

      public MacrofilterQuickInsertion(Program.MacroStructure structure, string name)
      {
        this.Name = name;
        this.Structure = structure;
        // A new model over the native repository holds the preview, so previews never touch the
        // edited program.
        this.previewModel = new Program.ProgramModel(NativeFiltersRepository.Instance);

        switch (structure)
        {
          case WelreVio.Program.MacroStructure.Step:
            {
              // Without a typed name a fixed preview name is used; the real macrofilter gets the
              // typed name or null at Inject.
              this.PreviewRepoItem = this.previewModel.AddEmptyStepMacrofilter(name ?? "StepMacroPreview", this.previewModel.MainModule, MacroAccess.Private, "");
            }
            break;
          case WelreVio.Program.MacroStructure.Task:
            {
              this.PreviewRepoItem = this.previewModel.AddEmptyTaskMacrofilter(name ?? "TaskMacroPreview", this.previewModel.MainModule, MacroAccess.Private, false, "");
            }
            break;
          case WelreVio.Program.MacroStructure.VariantStep:
            {
              // The variant preview uses a fixed register name with integer type.
              this.PreviewRepoItem = this.previewModel.AddEmptyVariantMacrofilter(name ?? "VariantMacroPreview", this.previewModel.MainModule, "regName", PinDataType.IntegerType, MacroAccess.Private, null, "");
            }
            break;
          default:
            throw new NotSupportedException($"{structure} is not supported");
        }
      }

      public void Configure(Program.FilterInstance instance, ProgramModifier modifier)
      {
      }

      public IRepoItem Inject(ProgramModifier modifier, ProgramViewSource viewSource, Program.MacrofilterVariantSection section)
      {
        // Creates the macrofilter in the modifier's program section; this runs inside Closed's
        // transactions.
        return modifier.CreateNewMacrofilter(section, this.Structure, this.Name);
      }

      public bool Equals(MacrofilterQuickInsertion other)
      {
        // Equal when both name (ordinal, nulls equal) and structure match, so the preview is
        // rebuilt as the typed name changes.
        return string.Equals(this.Name, other.Name) && this.Structure == other.Structure;
      }

      public bool Equals(IQuickInsertion other)
      {
        return other is MacrofilterQuickInsertion quick && this.Equals(quick);
      }

      public override bool Equals(object obj)
      {
        return obj is MacrofilterQuickInsertion quick && this.Equals(quick);
      }

      public override int GetHashCode()
      {
        return ((-6597132) ^ (this.Name?.GetHashCode() ?? 0)) ^ this.Structure.GetHashCode();
      }

      /// <summary>
      /// Their texts are also what TryParse compares the first word against to detect a
      /// macrofilter.
      /// </summary>
      public static IEnumerable<AutoCompleteItem> GetAutoCompleteItems()
      {
        yield return new AutoCompleteItem("Step Macrofilter", "Step", WelreVio.Program.MacroStructure.Step);
        yield return new AutoCompleteItem("Task Macrofilter", "Task", WelreVio.Program.MacroStructure.Task);
        yield return new AutoCompleteItem("Variant Macrofilter", "Variant", WelreVio.Program.MacroStructure.VariantStep);
      }
    }

    /// <summary>
    /// Supplies the type names offered for template parameters.
    /// </summary>
    private static class HintsProvider
    {
      public static IEnumerable<string> GetAvailableTypeNames()
      {
        // All port type names plus user type names, without duplicates.
        return WelreVio.PinDataTypesHelper.GetPossiblePortTypeNames(false)
         .Concat(WelreVio.Repository.UserTypeRepository.GetUserTypeNames())
         .Distinct();
      }

      public static IEnumerable<string> GetAvailableTypeNames(IRepoItem repoItem)
      {
        if (repoItem == null)
        {
          yield break;
        }

        // Keeps a name only if every generic input and output of the item can be concretised with
        // it; non-generic ports never exclude a name, and a null item yields nothing.
        foreach (var typeName in GetAvailableTypeNames().Where(t => repoItem.Inputs.Select(input => input.Type).Concat(repoItem.Outputs.Select(output => output.Type)).All(type => type.IsGeneric ? type.TryConcretize(new PinDataType(t)) != null : true)))
        {
          yield return typeName;
        }
      }
    }

    public interface IInsertionExpression
    {
      IEnumerable<Declaration> Declarations { get; }

      IQuickInsertion CreateInsertion(IRepository repository, Program.ProgramModel model);
    }

    /// <summary>
    /// A repo item paired with an optional template parameter type; the default value, as returned
    /// by Empty, has no item.
    /// </summary>
    internal struct InsertionFilterType : IEquatable<InsertionFilterType>
    {
      public static InsertionFilterType Empty { get; }

      public bool IsEmpty => this.RepoItem == null;

      /// <summary>
      /// A non-template item is valid as it is; a template also needs a valid parameter type.
      /// </summary>
      public bool IsValid => this.RepoItem != null && (!this.RepoItem.IsTemplate || (this.ParameterType != null && this.ParameterType.IsValid));

      public bool IsUninstantianted => this.RepoItem != null && this.RepoItem.IsTemplate && this.ParameterType != null && this.ParameterType.IsGeneric;

      public IRepoItem RepoItem { get; }

      public PinDataType ParameterType { get; }

      public InsertionFilterType(IRepoItem repoItem, PinDataType parameterType)
      {
        this.RepoItem = repoItem;
        // A null parameter becomes Uninstantiated, so values built by these constructors never
        // hold a null type.
        this.ParameterType = parameterType ?? PinDataType.Uninstantiated;
      }

      public InsertionFilterType(IRepoItem repoItem)
        : this(repoItem, PinDataType.Uninstantiated)
      {
      }

      public bool Equals(InsertionFilterType other)
      {
        // Two empty values are equal; an empty and a non-empty value are not.
        if (this.IsEmpty)
        {
          return other.IsEmpty;
        }

        if (other.IsEmpty)
        {
          // This value is not empty here, so this always returns false.
          return this.IsEmpty;
        }

        if (!this.RepoItem.Equals(other.RepoItem))
        {
          return false;
        }

        // For templates, any uninstantiated or missing parameters count as equal; otherwise the
        // types must match. Non-templates compare only the item.
        if (this.RepoItem.IsTemplate)
        {
          if (this.ParameterType == null || this.ParameterType.Equals(PinDataType.Uninstantiated))
          {
            return other.ParameterType == null || other.ParameterType.Equals(PinDataType.Uninstantiated);
          }
          else
          {
            return this.ParameterType.Equals(other.ParameterType);
          }
        }
        else
        {
          return true;
        }
      }

      public override bool Equals(object obj)
      {
        return obj is InsertionFilterType && this.Equals((InsertionFilterType)obj);
      }

      public override int GetHashCode()
      {
        // Uses only the item, which stays consistent with Equals since equal values always share
        // an item.
        return this.RepoItem?.GetHashCode() ?? 0;
      }

      public override string ToString()
      {
        if (this.IsEmpty)
        {
          return "Empty";
        }
        else if (!this.RepoItem.IsTemplate)
        {
          return this.RepoItem.Name;
        }
        else
        {
          // Templates print as item<type>, using "T" when the type name is null.
          return $"{this.RepoItem}<{this.ParameterType?.GetTypeName() ?? "T"}>";
        }
      }
    }
  }
}
