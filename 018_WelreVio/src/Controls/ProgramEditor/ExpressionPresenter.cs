/*
 * Shows a formula block's expressions inside a program editor block and lets the user edit them in
 * place. While inactive, it renders the formula text into a cached bitmap and overlays one
 * ExpressionRowOverlay per output that has a block connector. Activation opens an inline
 * AutoTextBox session with coloring, autocomplete, call tips, hover hints, auto indentation and
 * multi-caret rename. Layout asks IBlockComponent.GetSize through a small measurement cache and
 * then calls Align, which marks the bitmap dirty; Paint rebuilds it lazily, and the Box_Painted
 * callback refreshes the rows used for hit testing, tooltips, connections and accessibility.
 * Closed writes accepted text back through the intellisense object and rebuilds the display state.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using TallaRo.Controls;
using TallaRo.Controls.Drawing;
using TallaRo.Controls.ProgramEditor.Accessibility;
using TallaRo.Drawing;

using WelreVio.Expressions;
using WelreVio.Program;
using WelreVio.Program.Linq;

using AutoComplete = TallaRo.Controls.AutoComplete;

using static ZENLEVIO.Common.Translator;

namespace WelreVio.Controls.ProgramEditor
{
    /// <summary>
    /// A single instance serves as the block's hot element, inline editor host, tooltip provider,
    /// block component and container of its row overlays, so most members below are explicit
    /// interface implementations that delegate to a shared core.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
    internal class ExpressionPresenter : IEditableHotElement, IHotActionElement, IHotElement, IImageToolTipProvider, IToolTipProvider, IBlockComponent, IProgramViewElement, IProgramElementsContainer, IAccessibleHost
    {
        /// <summary>
        /// Row overlays produced by the most recent Box_Painted run, one per declaration that maps
        /// to an output with a block connector. The whole list is swapped on each run, so a caller
        /// still enumerating the old list keeps it unchanged. The list is empty until the first
        /// render, and most hit tests then fall back to Bounds.
        /// </summary>
        private List<ExpressionRowOverlay> outputRows;
        /// <summary>
        /// Backing field only; assignments go through the Intellisense property so the cached
        /// display text is reset when the instance changes.
        /// </summary>
        private ExpressionIntellisense currentIntellisense;
        /// <summary>
        /// Refilled in UpdateVisualization from Intellisense.Hints, each stamped with the presenter
        /// bounds at that moment.
        /// </summary>
        private readonly List<PresenterHint> currentHints;
        /// <summary>
        /// Backing field for the autocomplete popup of the current edit session; the AutoComplete
        /// property disposes the previous popup when it is replaced.
        /// </summary>
        private AutoComplete currentAutocomplete;
        /// <summary>
        /// Backing field for the call tip of the current edit session; the CallTip property
        /// disposes the previous tip when it is replaced.
        /// </summary>
        private CallTip callTip;

        /// <summary>
        /// Vertical gap added above and below the text area, passed through Rescale. The GetSize
        /// methods add it twice to heights, Activate shrinks the editor rectangle by it, and Paint
        /// fills these strips with the block background.
        /// </summary>
        public int Padding => 3.Rescale();

        /// <summary>
        /// Upper bound on the width of the presenter and of the inline editor box; wider formulas
        /// are measured again wrapped to this width.
        /// </summary>
        public static int MaxWidth => 600.Rescale();
        /// <summary>
        /// Lower bound on the measured width, and the wrap width that GetSize(BlockCompression)
        /// tries when compressing.
        /// </summary>
        public static int MinWidth => 100.Rescale();

        public Block ParentBlock { get; }

        /// <summary>
        /// True when the cached Bitmap may not match the formula or the bounds. Align sets it on a
        /// size change, Realign and Invalidate set it unconditionally, and Closed sets it after an
        /// accepted edit. Only UpdateVisualization clears it. It starts true so the first Paint
        /// renders the bitmap.
        /// </summary>
        private bool isDirty = true;
        /// <summary>
        /// Recent text measurements keyed by formula, preferred size and font; see GetCachedSize
        /// and CacheSize for the eviction rules.
        /// </summary>
        private readonly List<CachedSize> sizeCache;
        /// <summary>
        /// Lazily computed display text of the formula; null means GenerateEditBoxText must ask the
        /// intellisense again.
        /// </summary>
        private string currentText;

        /// <summary>
        /// Raised at the end of every UpdateVisualization, after the new bitmap and hints are in
        /// place.
        /// </summary>
        public event EventHandler VisualizationUpdated;

        /// <summary>
        /// Only view is checked for null. filterInstance and parentBlock are stored as given, and
        /// later calls dereference them without checks.
        /// </summary>
        public ExpressionPresenter(FilterInstance filterInstance, IProgramView view, Block parentBlock)
        {
            FilterInstance = filterInstance;
            View = view ?? throw new ArgumentNullException(nameof(view));
            Visible = true;
            currentHints = new List<PresenterHint>();
            outputRows = new List<ExpressionRowOverlay>();
            ParentBlock = parentBlock;
            // Creates the display-time intellisense, built with true as its second argument.
            // InitScriptControl swaps in one built with false for editing, and Closed restores a
            // true one after an accepted edit.
            Intellisense = new ExpressionIntellisense(FilterInstance, true, view.DataSourceColorProvider);
            // Every new intellisense object needs this subscription so it can ask the view whether
            // a port is previewed; the same two lines are repeated wherever Intellisense is
            // replaced.
            Intellisense.IsPortPreviewedRequest += View.RequestIsPortPreviewed;
            sizeCache = new List<CachedSize>();
            currentText = null;
        }

        public bool IsHot { get; set; }

        public bool Visible { get; set; }

        /// <summary>
        /// The presenter cannot be hidden through IHotElement; the getter always returns false and
        /// assignments are ignored.
        /// </summary>
        bool IHotElement.CanHide
        {
            get => false;
            set { }
        }

        public int ZIndex { get; set; }

        /// <summary>
        /// Double-click activates only when ContainsPoint accepts the location, so in compact mode
        /// with rows the click must land on a row. Programmatic activation is allowed with or
        /// without a location.
        /// </summary>
        public bool CanActivate(Point? location, HotElementActivationMethod method)
        {
            return (method == HotElementActivationMethod.DoubleClick && location != null && ContainsPoint(location.Value)) ||
                    method == HotElementActivationMethod.Programatic;
        }

        public Cursor Cursor => Cursors.Default;

        /// <summary>
        /// True exactly while an inline edit session exists; Activate creates it and Closed clears
        /// it.
        /// </summary>
        public bool Active => EditorSession != null;

        public bool Border { get; set; }

        public IValueSession<string> EditorSession { get; private set; }

        IEditorSession IEditableHotElement.EditorSession => EditorSession;

        /// <summary>
        /// Assigning a different instance, including null during Dispose, drops currentText because
        /// the display text is produced by the intellisense. Assigning the same instance again
        /// keeps the cache.
        /// </summary>
        private ExpressionIntellisense Intellisense
        {
            get => currentIntellisense;
            set
            {
                if (!ReferenceEquals(currentIntellisense, value))
                {
                    currentIntellisense = value;
                    currentText = null;
                }
            }
        }

        /// <summary>
        /// Replacing the call tip disposes the old one first, so assigning null both releases and
        /// clears it, as Closed and Dispose do.
        /// </summary>
        private CallTip CallTip
        {
            get => callTip;
            set
            {
                if (!ReferenceEquals(callTip, value))
                {
                    callTip?.Dispose();
                    callTip = value;
                }
            }
        }

        /// <summary>
        /// Same ownership rule as CallTip: the previous autocomplete popup is disposed whenever a
        /// different value, including null, is assigned.
        /// </summary>
        private AutoComplete AutoComplete
        {
            get => currentAutocomplete;
            set
            {
                if (!ReferenceEquals(currentAutocomplete, value))
                {
                    currentAutocomplete?.Dispose();
                    currentAutocomplete = value;
                }
            }
        }

        public Rectangle Bounds { get; set; }

        /// <summary>
        /// The presenter owns the cached rendering. Each assignment disposes the previous bitmap,
        /// so callers must not keep or dispose a bitmap they hand over.
        /// </summary>
        public Bitmap Bitmap
        {
            get => bitmap;
            set
            {
                bitmap?.Dispose();
                bitmap = value;
            }
        }
        private Bitmap bitmap;

        /// <summary>
        /// Top and bottom margins are each 20% of the expression font size in points, passed
        /// through Rescale and truncated. With a 10 pt font and an unchanged Rescale, 10 × 0.2 = 2,
        /// giving Padding(4, 2, 0, 2). The same margin goes to the editor box, to SciTextRenderer
        /// measuring and rendering, and to Box_Painted.
        /// </summary>
        private static Padding GetLineMargin()
        {
            int halfLineSpace = (int)(EditorFonts.Expression.SizeInPoints * 0.2f).Rescale();
            return new Padding(4, halfLineSpace, 0, halfLineSpace);
        }

        /// <summary>
        /// The finalizer path passes false, and Dispose(bool) releases nothing in that case; the
        /// bitmap, popup and call tip are only released through an explicit Dispose.
        /// </summary>
        ~ExpressionPresenter()
        {
            Dispose(false);
        }

        /// <summary>
        /// With disposing true, each member is cleared through its property setter. The setters
        /// dispose the autocomplete, bitmap and call tip, while Intellisense is only dropped, which
        /// also resets currentText.
        /// </summary>
        protected void Dispose(bool disposing)
        {
            if (disposing)
            {
                AutoComplete = null;
                Intellisense = null;
                Bitmap = null;
                CallTip = null;
            }
        }

        /// <summary>
        /// Standard dispose pattern: release members, then suppress the finalizer, which has
        /// nothing left to do.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Configuration callback passed to BeginEditSession for the freshly created AutoTextBox.
        /// It loads the formula with an edit-mode intellisense, sets up sizing and styling, and
        /// wires autocomplete, hints, indentation and the rename keyboard handling. All of these
        /// closures share box, lineMargin, minimumWidth and renameCaretIndex.
        /// </summary>
        private void InitScriptControl(AutoTextBox box)
        {
            // Width of the presenter when editing starts; compact mode uses it below as the
            // smallest width the editor may shrink to.
            int minimumWidth = ((IProgramViewElement)this).Size.Width;
            box.MaximumSize = new Size(MaxWidth, 0);
            box.CaretLineBackColor = Color.DodgerBlue;
            box.CaretLineBackColorAlpha = 20;
            box.CaretLineVisible = true;
            // Saved before Intellisense is replaced, because the setter nulls currentText. If the
            // edit-mode intellisense produces different text, the block is re-laid out since its
            // size may change.
            string outdatedText = currentText;
            Intellisense = new ExpressionIntellisense(FilterInstance, false, View.DataSourceColorProvider);
            Intellisense.IsPortPreviewedRequest += View.RequestIsPortPreviewed;
            box.Text = GenerateEditBoxText(Intellisense);
            // Clears undo history so the first Undo cannot revert to the empty box that existed
            // before the formula was loaded.
            box.EmptyUndoBuffer();
            if (!string.Equals(outdatedText, currentText))
            {
                View.ResetLayout(ParentBlock);
            }
            // Colors the initial text once; later recoloring happens when autocomplete closes and
            // after a newline is typed.
            Intellisense.Colorize(box);
            box.Intellisense = Intellisense;
            box.VScrollBar = false;
            box.HScrollBar = false;
            box.UseTabs = false;
            box.TabIndents = true;
            box.BackspaceUnindents = true;
            // Tabs are inserted as spaces (UseTabs is false) with the width taken from the canvas
            // settings, which the newline indentation handler below relies on.
            box.TabWidth = (int)View.Canvas.Settings.TabSize;
            Padding lineMargin = GetLineMargin();
            box.ExtraAscent = lineMargin.Top;
            box.ExtraDescent = lineMargin.Bottom;
            // The third margin of the box gets the left line margin, matching the left offset used
            // when the formula is measured and rendered outside the editor.
            box.Margins[2].Width = lineMargin.Left;
            // Removes the box's own binding for Ctrl+T so the KeyDown handler can use that
            // combination to open autocomplete.
            box.ClearCmdKey(Keys.T | Keys.Control);
            // Resizes the editor to its text after every change. Compact mode measures without a
            // width limit; otherwise the block width is the limit. Text wider than the box maximum
            // is measured again wrapped to that maximum. In non-compact mode a narrower result is
            // stretched to the block width and then reduced by 2. For example, with a 300-wide
            // block and text measuring 120, the width becomes 300 and then 298. In compact mode
            // the width is clamped between minimumWidth and MaxWidth, so 80 becomes 150 when
            // minimumWidth is 150.
            box.TextChanged += (sender, args) =>
                               {
                                   int maxWidth = int.MaxValue;
                                   if (View.Canvas.Settings.EditorViewType != EditorViewType.Compact)
                                   {
                                       maxWidth = ParentBlock.Width;
                                   }

                                   Size measured = SciTextRenderer.MeasureText(box.Text, EditorFonts.Expression, new Size(maxWidth, int.MaxValue), lineMargin, Intellisense);
                                   if (measured.Width > box.MaximumSize.Width)
                                   {
                                       measured = SciTextRenderer.MeasureText(box.Text, EditorFonts.Expression, new Size(box.MaximumSize.Width, int.MaxValue), lineMargin, Intellisense);
                                   }

                                   if (measured.Width < maxWidth)
                                   {
                                       if (maxWidth < box.MaximumSize.Width)
                                       {
                                           measured.Width = maxWidth;
                                       }
                                   }

                                   if (View.Canvas.Settings.EditorViewType == EditorViewType.Compact)
                                   {
                                       measured.Width = Math.Min(MaxWidth, Math.Max(measured.Width, minimumWidth));
                                   }
                                   else
                                   {
                                       measured.Width -= 2;
                                   }

                                   box.Size = measured;
                               };
            // Only reacts while the box is attached to a parent. It re-lays out the block and
            // repaints the view; while editing, GetSize(Size) reports the editor control size plus
            // padding, so the block follows the editor.
            box.SizeChanged += (s, e) =>
                               {
                                   if (box.Parent != null)
                                   {
                                       View.ResetLayout(ParentBlock);
                                       View.Invalidate();
                                   }
                               };
            // A new call tip and popup are created per session; the property setters dispose any
            // left from an earlier one.
            CallTip = new CallTip(box, box.Intellisense);
            AutoComplete = new AutoComplete(box);
            // Inserting a completion changes the text, so coloring is redone when the popup
            // closes.
            AutoComplete.Closed += (s, args) => { box.Intellisense.Colorize(box); };
            // Asks the intellisense what kind of trigger lies at the probed position. The start
            // index is only overwritten when the Activator flag is set, so other results keep the
            // popup's own start.
            AutoComplete.AutoCompleteProbed += (s, args) =>
                                            {
                                                int start;
                                                args.Type = box.Intellisense.GetAutoCompleteActivatorType(box.Text, args.Position, out start);
                                                if ((args.Type & AutoCompleteActivatorType.Activator) == AutoCompleteActivatorType.Activator)
                                                {
                                                    args.StartIndex = start;
                                                }
                                            };
            // Intellisense and box.Intellisense are the same object here, assigned above. The
            // intellisense is refreshed from the box only when NeedUpdate reports that the current
            // text requires it, and only then are the items for the position requested.
            AutoComplete.ItemsRequested += (s, args) =>
                                        {
                                            if (Intellisense.NeedUpdate(args.Text))
                                            {
                                                box.Intellisense.Update(box);
                                            }

                                            args.Items = box.Intellisense.GetAutoCompleteItems(args.Text, args.Position);
                                        };
            // Maps a completion item to the port whose tag resources the hint shows. A labelable
            // source uses the first of its outputs, so First throws if that source has no outputs.
            // An expression output resolves to the matching output port of its parent instance,
            // and an input identifier is looked up by name. Anything else yields null and no
            // resources.
            AutoComplete.HintResourcesRequested += item =>
                                                {
                                                    Port port; 
                                                    switch (item.Object)
                                                    {
                                                        case ILabelablePort labelablePort:
                                                            port = DataSourceHelper.GetOutputs(labelablePort).First();
                                                            break;
                                                        case ExpressionOutput expressionOutput:
                                                            port = expressionOutput.Parent.Instance.FindOutput(expressionOutput);
                                                            break;
                                                        case IdentifierInfo identifierInfo when identifierInfo.Type == IdentifierType.PortIn:
                                                            port = FilterInstance.FindInput(identifierInfo.Name);
                                                            break;
                                                        default:
                                                            port = null;
                                                            break;
                                                    }
                                                    return port != null ? ToolTipRenderer.GetTagResources(port, View.DataSourceColorProvider, View.RequestIsPortPreviewed(port)) : null;
                                                };
            // Builds the hover document for a completion item. Constructors and functions return a
            // signature built from overload 0; functions append "(+N overloads)", so three
            // signatures show "(+2 overloads)". Const, RefMember and unmatched PortOut only add an
            // icon here and fall through to the shared tail, which appends the name and tip.
            // EnumElement and TextualOperator write a styled name themselves, so removeText keeps
            // the tail from adding it again.
            AutoComplete.HintRequested += item =>
                                           {
                                                switch (item.Object)
                                                {
                                                    case IdentifierInfo info:
                                                        var doc = new ToolTipDocument();
                                                        bool removeText = false;
                                                        switch (info.Type)
                                                        {
                                                            case IdentifierType.Constructor:
                                                                return ExpressionIntellisense.CreateCallSignature(info, 0).CreateTipDocument("intellisense_constructor", null);
                                                            case IdentifierType.Function:
                                                                CallSignature signature = ExpressionIntellisense.CreateCallSignature(info, 0);
                                                                return signature.CreateTipDocument("intellisense_function", null)
                                                                                .AddIf(info.Signatures.Count > 1, a => a.FeedLine()
                                                                                                                        .AddText(Tr("(+{0} overloads)", info.Signatures.Count - 1), FontStyle.Regular));
                                                            case IdentifierType.Const:
                                                                doc.AddImage("intellisense_const");
                                                                break;
                                                            case IdentifierType.EnumElement:
                                                                removeText = true;
                                                                doc.AddImage("intellisense_enum")
                                                                   .AddText(" ", FontStyle.Regular)
                                                                   .AddText(info.Name, FontStyle.Regular, EditorColors.Type);
                                                                break;
                                                            case IdentifierType.RefMember:
                                                                doc.AddImage("intellisense_member");
                                                                break;
                                                            // An input named by the identifier is tried first.
                                                            // If none exists, the generated internal input name
                                                            // is tried, and an internal input that is connected
                                                            // is replaced by the source port of its connection,
                                                            // so the hint shows where the value comes from.
                                                            case IdentifierType.PortIn:
                                                                Port inputPort = FilterInstance.FindInput(item.Name);
                                                                if (inputPort == null)
                                                                {
                                                                    inputPort = FilterInstance.FindInput(ExpressionIntellisense.GenerateInternalInputName(item.Name));
                                                                    if (inputPort is FilterInstanceInput currentInput && currentInput.IsInternal && inputPort.IsConnected)
                                                                    {
                                                                        inputPort = currentInput.Connection.SourcePort;
                                                                    }
                                                                }
                                                                if (inputPort != null)
                                                                    return ToolTipDocumentFactory.CreatePortDocument(inputPort, ToolTipDocumentFactory.PortDocumentParts.Signature | ToolTipDocumentFactory.PortDocumentParts.Hint);
                                                                break;
                                                            // Global parameters are resolved through the program
                                                            // that owns the viewed macrofilter; when none
                                                            // matches, the generic icon-and-name document below
                                                            // is used.
                                                            case IdentifierType.GlobalParameter:
                                                                GlobalParameterPort parameter = View.ViewSource.Macrofilter.ParentProgram.FindGlobalParameter(info.Name);
                                                                if (parameter != null)
                                                                    return ToolTipDocumentFactory.CreatePortDocument(parameter, ToolTipDocumentFactory.PortDocumentParts.Hint | ToolTipDocumentFactory.PortDocumentParts.DefaultValue);
                                                                break;
                                                            case IdentifierType.TextualOperator:
                                                                removeText = true;
                                                                doc.AddImage("intellisense_operator").AddText(" ", FontStyle.Regular).AddText(info.Name, FontStyle.Bold, ExpressionIntellisense.TextualOperatorColor);
                                                                break;
                                                            // An output is looked up among the intellisense
                                                            // expressions by output name. If found, the hint
                                                            // shows the matching port of its parent instance; if
                                                            // not, only the port icon and name are shown.
                                                            case IdentifierType.PortOut:
                                                                ExpressionIntellisense.Expression expression = Intellisense.Expressions.Where(e => e.Output.Name == info.Name).FirstOrDefault();
                                                                if (expression != null)
                                                                    return ToolTipDocumentFactory.CreatePortDocument(expression.Output.Parent.Instance.FindOutput(expression.Output), ToolTipDocumentFactory.PortDocumentParts.Signature | ToolTipDocumentFactory.PortDocumentParts.Hint);
                                                                doc.AddImage("port_out");
                                                                break;
                                                            default:
                                                                return null;
                                                        }
                                                        // Shared tail for the cases that break out of the
                                                        // inner switch: the plain name unless removeText is
                                                        // set, then the tip on a new line when it is not
                                                        // empty.
                                                        return doc.AddIf(!removeText, a => a.AddText(" ", FontStyle.Regular).AddText(info.Name, FontStyle.Regular))
                                                                  .AddIf(!string.IsNullOrEmpty(info.Tip), a => a.FeedLine().AddText(info.Tip, FontStyle.Regular));
                                                    // A labelable source also shows its tags, while
                                                    // expression outputs below show only signature and
                                                    // hint; First throws when the source has no outputs.
                                                    case ILabelablePort port:
                                                        return ToolTipDocumentFactory.CreatePortDocument(DataSourceHelper.GetOutputs(port).First(), ToolTipDocumentFactory.PortDocumentParts.Tags | ToolTipDocumentFactory.PortDocumentParts.Signature | ToolTipDocumentFactory.PortDocumentParts.Hint);
                                                    case ExpressionOutput output:
                                                        return ToolTipDocumentFactory.CreatePortDocument(output.Parent.Instance.FindOutput(output), ToolTipDocumentFactory.PortDocumentParts.Signature | ToolTipDocumentFactory.PortDocumentParts.Hint);
                                                    default:
                                                        return null;
                                                }
                                           };
            // Chooses the icon shown next to each completion item. Global parameters reuse the
            // image that the context menu builder gives the parameter, and fall back to the
            // generic parameter icon when no parameter by that name exists. Labelable sources get
            // a data-source icon drawn at a rescaled 16 × 16. Any other object has no icon.
            AutoComplete.ImageRequested += item =>
                                           {
                                               switch (item.Object)
                                               {
                                                   case IdentifierInfo identifier:
                                                       switch (identifier.Type)
                                                       {
                                                           case IdentifierType.Const:
                                                               return Resources.ProgramEditor.intellisense_const;
                                                           case IdentifierType.EnumElement:
                                                               return Resources.ProgramEditor.intellisense_enum;
                                                           case IdentifierType.RefMember:
                                                               return Resources.ProgramEditor.intellisense_member;
                                                           case IdentifierType.Function:
                                                               return Resources.ProgramEditor.intellisense_function;
                                                           case IdentifierType.PortIn:
                                                               return Resources.ProgramEditor.port_in;
                                                           case IdentifierType.TextualOperator:
                                                               return Resources.ProgramEditor.intellisense_operator;
                                                           case IdentifierType.PortOut:
                                                               return Resources.ProgramEditor.port_out;
                                                           case IdentifierType.Constructor:
                                                               return Resources.ProgramEditor.intellisense_constructor;
                                                           case IdentifierType.GlobalParameter:
                                                               var param = View.ViewSource.Macrofilter.ParentProgram.FindGlobalParameter(identifier.Name);
                                                               if (param != null)
                                                                   return View.ViewController.ContextMenuBuilder.GetParameterMenuItemImage(param);
                                                               else
                                                                   return Resources.ProgramEditor.globalparameter;
                                                           default:
                                                               return null;
                                                       }
                                                   case ILabelablePort labelablePort:
                                                       var iconBounds = new Rectangle(Point.Empty, new Size(16, 16).Rescale());
                                                       return IconProvider.GetDataSourceIcon(labelablePort, iconBounds, View.DataSourceColorProvider);
                                                   case ExpressionOutput _:
                                                       return Resources.ProgramEditor.port_out;
                                                   default:
                                                       return null;
                                               }
                                           };

            // Auto indentation
            box.CharAdded += (sender, args) =>
                             {
                                 if (args.Char == '\n')
                                 {
                                     int indentLevel = box.Lines[box.CurrentLine - 1].Indentation;
                                     int currentPosition = box.CurrentPosition;
                                     box.Lines[box.CurrentLine].Indentation = box.Lines[box.CurrentLine - 1].Indentation;
                                     currentPosition += indentLevel;
                                     box.SetSelection(currentPosition, currentPosition);
                                     box.Intellisense.Colorize(box);
                                 }
                             };

            // Multicaret rename
            int renameCaretIndex = 0;
            // The live editor gets the same stripes, separators and output overlays as the cached
            // bitmap. A Graphics object is created on the box window and the whole box is passed
            // to Box_Painted as the clip.
            box.Painted += (sender, args) =>
                           {
                               using (var graphics = Graphics.FromHwnd(box.Handle))
                               {
                                   Box_Painted(sender, new PaintEventArgs(graphics, new Rectangle(Point.Empty, box.Size)));
                               }
                           };
            // More than one selection means rename mode. There, Backspace, Return and Escape are
            // swallowed whenever some selection is an empty caret exactly at renameCaretIndex, so
            // the box does not process them.
            box.KeyDown += (sender, args) =>
                           {
                               // Rename mode
                               if (box.Selections.Count > 1)
                               {
                                   switch (args.KeyCode)
                                   {
                                       case Keys.Back:
                                       case Keys.Return:
                                       case Keys.Escape:
                                           if (box.Selections.Where(s => s.Start == renameCaretIndex && s.End == renameCaretIndex).Any())
                                           {
                                               args.Handled = true;
                                               args.SuppressKeyPress = true;
                                           }
                                           break;
                                   }
                               }

                               // Activate rename mode
                               else if (args.KeyCode == Keys.F2)
                               {
                                   // Declarations are parsed afresh from the current text. When no
                                   // declaration contains the caret, the default value comes back
                                   // and IsEmpty ends the handler.
                                   ExpressionDeclaration[] declarations = ExpressionDeclaration.ParseDeclarations(box.Text);
                                   ExpressionDeclaration current = declarations.FirstOrDefault(d => d.Contains(box.CurrentPosition));
                                   if (current.IsEmpty)
                                       return; // No declaration in currently edited expression (in process of composing...)

                                   string renameTarget = null;
                                   bool modifyLabel = false;
                                   string originalName = null;
                                   renameCaretIndex = -1;

                                   // x == x;
                                   if (current.Name.Contains(box.CurrentPosition))
                                   {
                                       renameTarget = current.Name.Text;
                                       renameCaretIndex = current.Name.Position + 3;
                                       originalName = current.Name.Text;
                                       box.SetSelection(current.Name.Position + current.Name.Length, current.Name.Position + 3);
                                   }
                                   // x == outx;
                                   else if (current.Label.Contains(box.CurrentPosition))
                                   {
                                       renameTarget = current.Label.Text;
                                       renameCaretIndex = current.Label.Position;
                                       originalName = Intellisense.Expressions.Where(e => string.Equals(e.Output.Alias, renameTarget)).FirstOrDefault()?.Output.Name;
                                       modifyLabel = true;
                                       box.SetSelection(current.Label.Position + current.Label.Length, current.Label.Position);
                                   }
                                   // x == modifyOutputExpression(out4); or x == out1;
                                   else if (current.Expression.Contains(box.CurrentPosition))
                                   {
                                       Declaration expression = current.Expression;
                                       using (DeclarationTokenizer tokenizer = new DeclarationTokenizer(expression.Text, ExpressionDeclaration.KnownOperators))
                                       {
                                           List<DeclarationToken> tokens = new List<DeclarationToken>();
                                           int currentTokenId = -1;
                                           while (tokenizer.MoveNext())
                                           {
                                               if (tokenizer.Current.Position + current.Expression.Position <= box.CurrentPosition &&
                                                   box.CurrentPosition <= tokenizer.Current.Position + tokenizer.Current.Text.Length + current.Expression.Position)
                                               {
                                                   currentTokenId = tokens.Count;
                                               }
                                               tokens.Add(tokenizer.Current);
                                           }

                                           if (currentTokenId >= 0) // Current caret position corresponds to valid token
                                           {
                                               // Only a literal that is the last token or is not
                                               // followed by an opening parenthesis qualifies,
                                               // which excludes function calls. The declaration it
                                               // refers to is found by name, with any leading '@'
                                               // removed, or by label.
                                               if (tokens[currentTokenId].Type == DeclarationTokenType.Literal &&
                                                    (currentTokenId == tokens.Count - 1 || tokens[currentTokenId + 1].Type != DeclarationTokenType.LParenthese)) // Last token in current declaration or not function-like identifier (x or out1)
                                               {
                                                   ExpressionDeclaration containingRef = declarations.Where(d => string.Equals(d.Name.Text, tokens[currentTokenId].Text.TrimStart('@')) ||
                                                                                                                 string.Equals(d.Label.Text, tokens[currentTokenId].Text)).FirstOrDefault();
                                                   if (!containingRef.IsEmpty)
                                                   {
                                                       renameTarget = tokens[currentTokenId].Text.TrimStart('@');

                                                       // When the token matches the declaration's label,
                                                       // the rename edits labels, so use-point lengths come
                                                       // from the new text instead of the stored lengths.
                                                       modifyLabel = string.Equals(containingRef.Label.Text, renameTarget);

                                                       if (string.Equals(containingRef.Name.Text, renameTarget))
                                                       {
                                                           originalName = containingRef.Name.Text;
                                                           box.SetSelection(containingRef.Name.Position + containingRef.Name.Length, containingRef.Name.Position + 3);
                                                       }
                                                       else
                                                       {
                                                           // If the referenced declaration has a name, use
                                                           // points are stored under it; otherwise the name
                                                           // comes from the expression whose alias matches the
                                                           // token.
                                                           if (!containingRef.Name.IsEmpty)
                                                               originalName = containingRef.Name.Text;
                                                           else
                                                               originalName = Intellisense.Expressions.Where(e => string.Equals(e.Output.Alias, renameTarget)).FirstOrDefault()?.Output.Name;

                                                           box.SetSelection(containingRef.Label.Position + containingRef.Label.Length, containingRef.Label.Position);
                                                       }
                                                   }
                                               }
                                           }
                                       }
                                   }

                                   // Handle case when renamed target expression doesn't include explicit label assignment
                                   if (renameCaretIndex < 0 && !string.IsNullOrEmpty(renameTarget))
                                   {
                                       renameCaretIndex = declarations.SelectMany(d => new Declaration[] { d.Name, d.Label })
                                                                      .Where(d => d.Text == renameTarget)
                                                                      .FirstOrDefault()
                                                                      .Position;

                                       if (renameTarget.StartsWith("out"))
                                           renameCaretIndex += 3;
                                   }

                                   // Determine selections for rename refactoring
                                   if (renameCaretIndex >= 0 && !string.IsNullOrEmpty(renameTarget))
                                   {
                                       foreach (var expression in Intellisense.Expressions)
                                       {
                                           ExpressionDeclaration expressionDeclaration = declarations.Where(d => ((!d.Name.IsEmpty && !d.Name.IsMissing && string.Equals(d.Name.Text, expression.Output.Name)) ||
                                                                                                                  (!d.Label.IsEmpty && !d.Label.IsMissing && string.Equals(d.Label.Text, expression.Output.Alias))))
                                                                                                     .FirstOrDefault();
                                           foreach (VariableUsePoint usePoint in expression.Output.VerificationResults.VariableUsePoints.Where(o => string.Equals(o.Name, originalName)))
                                           {
                                               // A use point whose stored length differs from its
                                               // name length loses one leading character, and when
                                               // names rather than labels are renamed, three more
                                               // are skipped. A use at Start 5 with Lenth 5 and a
                                               // 5-letter name, in an expression starting at 30,
                                               // gives a selection from 38 to 40.
                                               int start = usePoint.Start;
                                               int length = modifyLabel ? renameTarget.Length : usePoint.Lenth;
                                               if (usePoint.Name.Length != usePoint.Lenth)
                                               {
                                                   length--;
                                                   start++;
                                               }
                                               if (!modifyLabel)
                                               {
                                                   length -= 3;
                                                   start += 3;
                                               }
                                               start += expressionDeclaration.Expression.Position;
                                               box.AddSelection(start + length, start);
                                           }
                                       }
                                   }
                               }
                               else if (args.Control)
                               {
                                   // Activate autocomplete from keyboard
                                   if (args.KeyCode == Keys.Space || args.KeyCode == Keys.T)
                                   {
                                       args.SuppressKeyPress = true;
                                       args.Handled = true;
                                       if (!AutoComplete.IsOpened)
                                       {
                                           int startWordChar = box.CurrentPosition - 1;
                                           while (startWordChar > 0 && (char.IsLetterOrDigit(box.Text[startWordChar]) || box.Text[startWordChar] == '_'))
                                               startWordChar--;
                                           startWordChar++;
                                           if (startWordChar > 0)
                                           {
                                               AutoComplete.Open(startWordChar);
                                           }
                                       }
                                   }
                               }
                           };

            // Input keys translation
            box.PreviewKeyDown += (sender, args) =>
                                  {
                                      // Rename mode
                                      if (box.Selections.Count > 1)
                                      {
                                          switch (args.KeyCode)
                                          {
                                              case Keys.Tab:
                                              case Keys.Return:
                                              case Keys.Escape:
                                              case Keys.Space:
                                              case Keys.PageUp:
                                              case Keys.PageDown:
                                              case Keys.End:
                                              case Keys.Home:
                                              case Keys.Left:
                                              case Keys.Up:
                                              case Keys.Right:
                                              case Keys.Down:
                                                  // Drop out from rename mode
                                                  box.SetEmptySelection(box.Selections.OrderBy(s => Math.Abs(renameCaretIndex - s.Start)).First().End);
                                                  args.IsInputKey = args.KeyCode != Keys.Return && args.KeyCode != Keys.Escape;
                                                  break;
                                              case Keys.F2:
                                                  args.IsInputKey = false;
                                                  break;
                                              // Backspace with an empty caret at renameCaretIndex
                                              // is kept from being an input key, matching the
                                              // suppression in KeyDown.
                                              case Keys.Back:
                                                  if (box.Selections.Where(s => s.Start == renameCaretIndex && s.End == renameCaretIndex).Any())
                                                  {
                                                      args.IsInputKey = false;
                                                  }
                                                  break;
                                          }
                                      }
                                      else if (args.KeyCode == Keys.F2 || args.KeyData == (Keys.Space | Keys.Control) || args.KeyData == (Keys.T | Keys.Control))
                                      {
                                          args.IsInputKey = true;
                                      }

                                      // After any key other than F2, rename mode is dropped to a
                                      // single caret at the current position when no selection
                                      // passes the check against renameCaretIndex.
                                      if (args.KeyCode != Keys.F2 && box.Selections.Count > 1)
                                      {
                                          if (!box.Selections.Any(s => s.Start >= renameCaretIndex && renameCaretIndex <= s.End))
                                          {
                                              // Drop out rename mode if performed invalid caret movement
                                              box.SetEmptySelection(box.CurrentPosition);
                                          }
                                      }
                                  };
        }

        /// <summary>
        /// Notifies subscribers after the cached rendering, row overlays and hints have been
        /// replaced.
        /// </summary>
        private void OnVisualizationUpdated()
        {
            VisualizationUpdated?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Only acts while editing. It sends a key-down window message (0x0100, WM_KEYDOWN) with
        /// virtual-key code 113 (F2) to the editor control, so the F2 branch of the KeyDown handler
        /// starts rename mode as if the key had been pressed.
        /// </summary>
        public void TryActivateRenameMode()
        {
            if (Active)
            {
                SendMessage(EditorSession.Control.Handle, 0x0100, 113, IntPtr.Zero);
            }
        }

        /// <summary>
        /// Shared paint pass for the live editor and for SciTextRenderer when the bitmap is
        /// rendered. It walks the parsed declarations top to bottom, draws the row stripes and
        /// separators, and builds a fresh overlay for every declaration whose output has a block
        /// connector, replacing outputRows at the end. Without an AutoTextBox sender or an
        /// intellisense it does nothing and keeps the old rows.
        /// </summary>
        private void Box_Painted(object sender, PaintEventArgs e)
        {
            if (!(sender is AutoTextBox box) || Intellisense == null)
            {
                return;
            }

            List<ExpressionRowOverlay> newOutputRows = new List<ExpressionRowOverlay>();
            int startPosition = box.Lines[box.FirstVisibleLine].Position;
            int endPosition = box.Lines[box.FirstVisibleLine + box.LinesOnScreen].EndPosition;

            ExpressionDeclaration[] declarations = ExpressionDeclaration.ParseDeclarations(box.Text);
            int lastY = 0;
            Padding lineMargin = GetLineMargin();
            // Each declaration occupies the band from lastY down to the Y of the next
            // declaration's start, or to the box height for the last one.
            for (int i = 0; i < declarations.Length; i++)
            {
                int distanceToNextY = i + 1 < declarations.Length ? box.PointYFromPosition(declarations[i + 1].StartIndex) : box.Height;
                // Scintilla keeps a bit mask of markers per line. The last background-symbol
                // marker whose bit is set on the declaration's first line picks the stripe color:
                // index 0 alternate, 1 warning, 2 error, anything else none.
                var lineMarkers = box.Lines[box.LineFromPosition(declarations[i].StartIndex)].MarkerGet();
                var background = box.Markers.OfType<ScintillaNET.Marker>().Where(m => (m.Symbol == ScintillaNET.MarkerSymbol.Background) &&
                                                                                      (((1 << m.Index) & lineMarkers) != 0)).LastOrDefault();
                if (background != null)
                {
                    Color? rowColor;
                    switch (background.Index)
                    {
                        case 0:
                            rowColor = AutoTextBox.AlternateRowBackColor;
                            break;
                        case 1:
                            rowColor = AutoTextBox.WarningRowBackColor;
                            break;
                        case 2:
                            rowColor = AutoTextBox.ErrorRowBackColor;
                            break;
                        default:
                            rowColor = null;
                            break;
                    }
                    if (rowColor.HasValue)
                    {
                        using (SolidBrush rowBrush = new SolidBrush(rowColor.Value))
                        {
                            // The stripe is painted as a 5-pixel band on the left and a band at
                            // the right edge of the box.
                            e.Graphics.FillRectangle(rowBrush, 0, lastY, 5, distanceToNextY - lastY);
                            e.Graphics.FillRectangle(rowBrush, box.Right - 1, lastY, box.Right, distanceToNextY - lastY);
                        }
                    }
                }
                // Separator lines sit between declarations, never above the first one.
                if (i > 0)
                {
                    e.Graphics.DrawLine(EditorPens.BlockLines, 0, lastY, box.Width, lastY);
                }
                // Declarations and intellisense expressions are paired by index, so the i-th
                // declaration belongs to the i-th expression. Without an ExpressionOutput at that
                // index, no row is created but the band still advances.
                if (!(Intellisense.Expressions.ElementAtOrDefault(i)?.Output is ExpressionOutput expressionOutput))
                {
                    lastY = distanceToNextY;
                    continue;
                }
                else if (expressionOutput.ParentProgram.IsClonedModel)
                {
                    expressionOutput = expressionOutput.FindSibling(View.ViewSource.Macrofilter.ParentProgram);
                }

                // Rows are created only for outputs that have a BlockOutputConnector on the parent
                // block; other declarations get no overlay.
                if (ParentBlock.Connectors.OfType<BlockOutputConnector>()
                                            .Where(c => c.Port is FilterInstanceOutput fio && fio.OutputType == expressionOutput)
                                            .FirstOrDefault() is BlockOutputConnector connector)
                {
                    // The name area covers the label if valid, otherwise the name. With neither it
                    // stays empty, which makes NameBounds empty and stops connections from
                    // starting on that row.
                    Declaration blockOutputName;
                    if (declarations[i].Label.IsValid)
                    {
                        blockOutputName = declarations[i].Label;
                    }
                    else if (declarations[i].Name.IsValid)
                    {
                        blockOutputName = declarations[i].Name;
                    }
                    else
                    {
                        blockOutputName = Declaration.Empty;
                    }

                    var nameRectSize = blockOutputName.IsEmpty ? Rectangle.Empty :
                                       new Rectangle(Bounds.Left + lineMargin.Left, Bounds.Top + lastY + lineMargin.Left,
                                                     box.TextWidth(0, blockOutputName.Text), box.Lines.First().Height - 3);
                    // Row width starts at MinWidth and grows to the widest line of the
                    // declaration, measured as Padding plus trimmed text width plus twice the
                    // horizontal margin and capped at one pixel less than the box width. A
                    // 200-wide line with Padding 3 and margin 4 gives 211. Height adds line height
                    // times wrap count for each line.
                    var size = new Size(MinWidth, 0);
                    for (int k = box.LineFromPosition(declarations[i].StartIndex); k <= box.LineFromPosition(declarations[i].EndIndex); k++)
                    {
                        size.Width = Math.Max(size.Width, Math.Min(box.Width - 1, Padding + box.TextWidth(0, box.Lines[k].Text.TrimEnd()) + 2 * lineMargin.Horizontal));
                        size.Height += box.Lines[k].Height * box.Lines[k].WrapCount;
                    }

                    // The row stores its offset from the presenter origin. Its Bounds are
                    // absolute, so the graphics are shifted by -Bounds while it paints into box
                    // coordinates and restored right after.
                    var row = new ExpressionRowOverlay(connector, expressionOutput, this, new Size(lineMargin.Left, lastY), size, nameRectSize.Size);
                    e.Graphics.TranslateTransform(-Bounds.Left, -Bounds.Top);
                    row.Paint(e);
                    e.Graphics.ResetTransform();
                    newOutputRows.Add(row);
                }
                lastY = distanceToNextY;
            }

            // Left border line of the expression area, drawn over the full clip height after all
            // rows.
            e.Graphics.DrawLine(EditorPens.BlockLines, 0, 0, 0, e.ClipRectangle.Height);

            outputRows = newOutputRows;
        }

        /// <summary>
        /// Same gate as CanActivate, except that a double-click is tested against the full Bounds
        /// instead of ContainsPoint. The editor rectangle is supplied lazily and excludes the top
        /// and bottom padding, and InitScriptControl configures the created box.
        /// </summary>
        public void Activate(Point? location, IViewController controller, HotElementActivationMethod method)
        {
            if ((method != HotElementActivationMethod.Programatic) &&
                (method != HotElementActivationMethod.DoubleClick || location == null || !Bounds.Contains(location.Value))) return;

            EditorSession = View.Canvas.BeginEditSession<string, AutoTextBox>(() => new Rectangle(Bounds.Left, Bounds.Top + Padding, Bounds.Width, Bounds.Height - Padding*2), 
                                                                              () => EditorFonts.Expression, InitScriptControl);
            EditorSession.Closed += Closed;
            EditorSession.Closing += Closing;
            // Accept and cancel keys are given as OR-combined Keys values, with Escape listed as
            // an accept key by itself; Closing cancels an Escape close while the call tip is
            // showing.
            EditorSession.AcceptKeys = new[] { Keys.LButton | Keys.MButton | Keys.Back | Keys.Control, Keys.Escape };
            EditorSession.CancelKeys = new[] { Keys.LButton | Keys.RButton | Keys.Back | Keys.ShiftKey | Keys.Shift };
            if (EditorSession.Control is AutoTextBox script)
            {
                if (location != null)
                {
                    // Click coordinates are made relative to the presenter and shifted right by
                    // the total margin width (0 without margins), then turned into a character
                    // position for the caret. Programmatic activation puts the caret after the
                    // last character.
                    Point localLocation = new Point(location.Value.X - Bounds.X + script.Margins.Select(m => m.Width).DefaultIfEmpty(0).Sum(),
                                                    location.Value.Y - Bounds.Y);
                    script.SetEmptySelection(script.CharPositionFromPoint(localLocation.X, localLocation.Y));
                }
                else
                {
                    script.SetEmptySelection(script.TextLength);
                }
            }
        }

        /// <summary>
        /// With no session open there is nothing to close, and the request is reported as
        /// successful.
        /// </summary>
        public bool Close(InlineEditorCloseReason reason, EventArgs requestArgs)
        {
            return EditorSession?.Close(reason, requestArgs) ?? true;
        }

        /// <summary>
        /// Verification runs on every close request. While the call tip is visible, an Escape key
        /// request is cancelled, so Escape dismisses the tip and editing continues.
        /// </summary>
        private void Closing(InlineEditorCloseReason reason, EditorClosingEventArgs args)
        {
            (EditorSession?.Control as AutoTextBox)?.Verify();
            if (CallTip.Visible && args.RequestArgs is PreviewKeyDownEventArgs keyArgs)
            {
                args.Cancel |= keyArgs.KeyData == Keys.Escape;    // Not cancel editing when intellisense is closed via Escape
            }
        }

        /// <summary>
        /// Only accepted, abandoned or executing closes on an editable module write the text back
        /// through UpdateRepoItem. They also restore the display intellisense with its port-preview
        /// subscription and mark the text cache and bitmap stale. Other close reasons leave the
        /// model unchanged and keep the edit-mode intellisense. The popup and call tip are disposed
        /// either way, and the session is cleared so Active becomes false.
        /// </summary>
        private void Closed(InlineEditorCloseReason reason, string newFormula)
        {
            if ((EditorSession?.Control as AutoTextBox)?.Intellisense is ExpressionIntellisense intellisense)
            {
                if ((reason == InlineEditorCloseReason.Accepted || reason == InlineEditorCloseReason.Abandoned || reason == InlineEditorCloseReason.Executing) &&
                    View.ViewController.ProgramModifier.IsEditable(View.ViewSource.Macrofilter.ParentModule))
                {
                    intellisense.UpdateRepoItem(FilterInstance);
                    Intellisense = new ExpressionIntellisense(FilterInstance, true, View.DataSourceColorProvider);
                    Intellisense.IsPortPreviewedRequest += View.RequestIsPortPreviewed;
                    currentText = null;
                    isDirty = true;
                }
            }
            AutoComplete = null;           // Dispose and null
            EditorSession = null;
            CallTip = null;
            if (Bitmap?.Size != EditorSession?.Control.Size)
            {
                View.ResetLayout(ParentBlock);
            }
        }

        /// <summary>
        /// Non-compact views first clear the bounds to white. While editing, only the block
        /// background is filled and the editor control covers it. Otherwise the bitmap is rebuilt
        /// if dirty and drawn between padding strips whose widths follow the first and last row.
        /// With no bitmap or no rows, a gray placeholder is centered instead: the hidden text when
        /// the instance has outputs, the empty text when it has none.
        /// </summary>
        public void Paint(PaintEventArgs args)
        {
            if (View.Canvas.Settings.EditorViewType != EditorViewType.Compact) args.Graphics.FillRectangle(Brushes.White, Bounds);
            if (Active)
            {
                args.Graphics.FillRectangle(EditorBrushes.BlockBackground, Bounds);
            }
            else
            {
                if (isDirty)
                {
                    Repaint();
                }
                if ((Bitmap != null) && outputRows.Any())
                {
                    args.Graphics.FillRectangle(EditorBrushes.BlockBackground, Bounds.Left, Bounds.Top, outputRows.First().Size.Width, Padding);
                    args.Graphics.DrawImage(Bitmap, 
                                            new Rectangle(Bounds.Left, Bounds.Top + Padding, Bitmap.Width, Bitmap.Height), 
                                            new Rectangle(Point.Empty, Bitmap.Size), 
                                            GraphicsUnit.Pixel);
                    args.Graphics.FillRectangle(EditorBrushes.BlockBackground, Bounds.Left, Bounds.Bottom - Padding, outputRows.Last().Size.Width, Padding);
                    args.Graphics.DrawLine(EditorPens.BlockLines, Bounds.Left, Bounds.Top, outputRows.First().Bounds.Right, Bounds.Top);
                }
                else
                {
                    args.Graphics.FillRectangle(Brushes.White, Bounds);
                    string text = FilterInstance.Outputs.Any() ? HiddenFormulaInfo : EmptyFormulaInfo;
                    TextRenderer.DrawText(args.Graphics, text, EditorFonts.BlockPort, Bounds, Color.Gray, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.PreserveGraphicsTranslateTransform);
                }
            }
            // Readonly views dim blocks that were not executed, unless execution results are
            // ignored. Compact mode shades each row, shifted by the padding, plus the top and
            // bottom strips; other modes shade the whole bounds, stretched to the block's active
            // rectangle when the block has no input connectors.
            if (!Active && View.Readonly && !ParentBlock.LastExecutionResults.Executed && !View.Canvas.Settings.IgnoreBlockExecutionResults)
            {
                using (SolidBrush readonlyBrush = new SolidBrush(Color.FromArgb(128, EditorColors.InactiveReadonlyBlockBackground)))
                {
                    if (View.Canvas.Settings.EditorViewType == EditorViewType.Compact && Rows.Any())
                    {
                        foreach (IBlockComponent overlay in Rows)
                        {
                            Rectangle blockBounds = overlay.Bounds;
                            blockBounds.Y += Padding;
                            blockBounds.X -= Padding;
                            args.Graphics.FillRectangle(readonlyBrush, blockBounds);
                        }
                        args.Graphics.FillRectangle(readonlyBrush, Bounds.Left, Bounds.Top, Rows.First().Bounds.Width, Padding);
                        args.Graphics.FillRectangle(readonlyBrush, Bounds.Left, Bounds.Bottom - Padding, Rows.Last().Bounds.Width, Padding);
                    }
                    else
                    {
                        Rectangle blockBounds = Bounds;
                        if (!ParentBlock.Components.OfType<BlockInputConnector>().Any())
                        {
                            blockBounds.Y = ParentBlock.ActiveRect.Top;
                            blockBounds.Height = ParentBlock.ActiveRect.Height;
                        }

                        args.Graphics.FillRectangle(readonlyBrush, blockBounds);
                    }
                }
            }
            if (Border)
            {
                args.Graphics.DrawRectangle(EditorPens.BlockLines, Bounds);
            }
        }

        /// <summary>
        /// Placeholder texts, passed through Tr for translation on each read.
        /// </summary>
        private static string EmptyFormulaInfo => Tr("Empty formula block");
        private static string HiddenFormulaInfo => Tr("Hidden formula block");

        /// <summary>
        /// In compact mode with rows, only the row rectangles count as hits, so space to the right
        /// of a shorter row does not. Otherwise any point inside Bounds does.
        /// </summary>
        public bool ContainsPoint(Point location)
        {
            if (View.Canvas.Settings.EditorViewType == EditorViewType.Compact && outputRows.Any())
            {
                return outputRows.Where(r => r.Bounds.Contains(location)).Any();
            }

            return Bounds.Contains(location);
        }

        /// <summary>
        /// While editing, the live editor value is reported; otherwise the display text from the
        /// intellisense.
        /// </summary>
        string IHotElement.Text => EditorSession?.Value ?? Intellisense.GetDisplayText(FilterInstance);

        bool IToolTipProvider.IsToolTipStatic => false;

        /// <summary>
        /// Tooltip content comes from the connector of the first row under the location, or null
        /// when no row is there.
        /// </summary>
        private ToolTipDocument GetTipDocument(Point location)
        {
            return outputRows.Where(r => r.Bounds.Contains(location)).FirstOrDefault()?.BlockConnector.GetTipDocument();
        }

        /// <summary>
        /// Measures through the row connector when it implements IImageToolTipProvider; otherwise
        /// the tip has no image size.
        /// </summary>
        Size IImageToolTipProvider.GetSize(Point location)
        {
            return outputRows.Where(r => r.Bounds.Contains(location)).FirstOrDefault()?.BlockConnector as IImageToolTipProvider != null ? ((IImageToolTipProvider)outputRows.Where(r => r.Bounds.Contains(location)).FirstOrDefault()?.BlockConnector).GetSize(location) : Size.Empty;
        }

        /// <summary>
        /// Drawing is delegated to the same row connector, and nothing is drawn when no row or no
        /// image-capable connector is found.
        /// </summary>
        void IImageToolTipProvider.Draw(Point location, DrawToolTipEventArgs args)
        {
            ((outputRows.Where(r => r.Bounds.Contains(location)).FirstOrDefault()?.BlockConnector) as IImageToolTipProvider)?.Draw(location, args);
        }

        /// <summary>
        /// The tip is anchored at the top-right of the row under the point, or at the block's right
        /// edge outside compact mode. When a tip of the maximum width would reach within 10 pixels
        /// of the screen's working-area right edge, it moves down to the row bottom. Without a row
        /// it is placed just below the block's left corner.
        /// </summary>
        void IImageToolTipProvider.GetTip(Point location, out string imageAlternative, out Point tipLocation)
        {
            imageAlternative = GetTipDocument(location)?.ToString();
            Rectangle tipPositionHint = outputRows.Where(row => row.Bounds.Contains(location)).Select(row => row.Bounds).FirstOrDefault();
            if (!tipPositionHint.IsEmpty)
            {
                tipLocation = new Point(tipPositionHint.Right, tipPositionHint.Top);
                if (View.Canvas.Settings.EditorViewType != EditorViewType.Compact)
                {
                    tipLocation.X = Bounds.Right;
                }

                Point screenCoords = View.Canvas.GetControl().PointToScreen(tipLocation);
                var currentScreen = Screen.FromPoint(screenCoords);
                if (screenCoords.X + PortConnector.MaxToolTipWidth >= currentScreen.WorkingArea.Right - 10)
                {
                    tipLocation.Y = tipPositionHint.Bottom;
                }
            }
            else
            {
                tipLocation = new Point(Bounds.Left + 2, Bounds.Bottom);
            }
        }

        /// <summary>
        /// A tip exists only inside Bounds, with at least one expression, and over a row overlay.
        /// </summary>
        bool IToolTipProvider.HasTip(Point location)
        {
            return Bounds.Contains(location) &&
                   Intellisense.Expressions.Any() &&
                   outputRows.Where(r => r.Bounds.Contains(location)).Any();
        }

        /// <summary>
        /// Entries measured with a different font object than the current expression font are
        /// dropped first, so a font change empties the cache. A match needs the formula, compared
        /// case-insensitively, and an identical preferred size; a miss returns the default entry,
        /// whose IsEmpty is true.
        /// </summary>
        private CachedSize GetCachedSize(string formula, Size preferredSize)
        {
            sizeCache.RemoveAll(s => s.Font != EditorFonts.Expression);
            return sizeCache.Where(s => string.Equals(s.Formula, formula, StringComparison.OrdinalIgnoreCase) &&
                                        s.PreferredSize == preferredSize).FirstOrDefault();
        }

        /// <summary>
        /// Trims the list to its last five entries, then removes every entry for another formula,
        /// so only sizes of one formula stay cached, keyed by preferred size. After the add, the
        /// list holds at most six entries.
        /// </summary>
        private void CacheSize(string formula, Size preferredSize, Size size)
        {
            if (sizeCache.Count > 5)
            {
                sizeCache.RemoveRange(0, sizeCache.Count - 5);
            }

            sizeCache.RemoveAll(s => !string.Equals(formula, s.Formula, StringComparison.OrdinalIgnoreCase));
            sizeCache.Add(new CachedSize(formula, preferredSize, size, EditorFonts.Expression));
        }

        /// <summary>
        /// Measurement used for compressed layouts. The unwrapped size is cached under
        /// UnlimitedSize, and None returns it without padding. Name and Full try wrapping to
        /// MinWidth when the text is wider and add the top and bottom padding. With an unwrapped
        /// size of 350 × 40, Full measures again at MinWidth and returns that height plus 2 ×
        /// Padding. Any other compression yields Size.Empty.
        /// </summary>
        Size IBlockComponent.GetSize(BlockCompression compression)
        {
            string formula = GenerateEditBoxText(Intellisense);
            CachedSize cachedSize = GetCachedSize(formula, UnlimitedSize);
            Padding lineMargin = GetLineMargin();
            Size unlimitedWidthSize;
            if (!cachedSize.IsEmpty)
            {
                unlimitedWidthSize = cachedSize.Size;
            }
            else
            {
                unlimitedWidthSize = SciTextRenderer.MeasureText(formula, EditorFonts.Expression, UnlimitedSize, lineMargin, Intellisense);
                CacheSize(formula, UnlimitedSize, unlimitedWidthSize);
            }

            switch (compression)
            {
                case BlockCompression.None:
                    return unlimitedWidthSize;
                case BlockCompression.Name:
                case BlockCompression.Full:
                    // Check if an expression can fit smaller width
                    if (unlimitedWidthSize.Width > MinWidth)
                    {
                        var minSize = new Size(MinWidth, int.MaxValue);
                        cachedSize = GetCachedSize(formula, minSize);
                        if (cachedSize.IsEmpty)
                        {
                            unlimitedWidthSize = SciTextRenderer.MeasureText(formula, EditorFonts.Expression, minSize, lineMargin, Intellisense);
                            CacheSize(formula, minSize, unlimitedWidthSize);
                        }
                        else
                        {
                            unlimitedWidthSize = cachedSize.Size;
                        }
                    }
                    unlimitedWidthSize.Height += Padding * 2;
                    return unlimitedWidthSize;
            }

            return Size.Empty;
        }

        /// <summary>
        /// While editing, the live editor control decides the size. Otherwise results are cached
        /// per preferred size with padding already included. The extra pixel for the caret is added
        /// only for unlimited or zero preferred widths. Text wider than MaxWidth is measured again
        /// wrapped to MaxWidth, and narrower text is widened to MinWidth. A zero height falls back
        /// to the preferred height, or to the font height when that is zero.
        /// </summary>
        Size IBlockComponent.GetSize(Size preferredSize)
        {
            if (Active)
            {
                return new Size(EditorSession.Control.Size.Width, EditorSession.Control.Size.Height + Padding * 2);
            }

            string formula = GenerateEditBoxText(Intellisense);
            Padding lineMargin = GetLineMargin();
            CachedSize cachedSize = GetCachedSize(formula, preferredSize);
            if (!cachedSize.IsEmpty)
            {
                return cachedSize.Size;
            }

            Size size;
            if (!string.IsNullOrEmpty(formula))
            {
                size = SciTextRenderer.MeasureText(formula, EditorFonts.Expression, preferredSize, lineMargin, Intellisense);

                if (preferredSize.Width == 0 || preferredSize.Width == int.MaxValue) size.Width += 1; // Additional space for blinking caret

                if (size.Width > MaxWidth)
                {
                    size = SciTextRenderer.MeasureText(formula, EditorFonts.Expression, new Size(MaxWidth, 0), lineMargin, Intellisense);
                }
                else if (size.Width < MinWidth)
                {
                    size.Width = MinWidth;
                }

                if (size.Height == 0)
                {
                    if (preferredSize.Height != 0)
                    {
                        size.Height = preferredSize.Height;
                    }
                    else
                    {
                        size.Height = EditorFonts.Expression.Height;
                    }
                }
            }
            else
            {
                size = TextRenderer.MeasureText(FilterInstance.Outputs.Any() ? HiddenFormulaInfo : EmptyFormulaInfo, EditorFonts.BlockPort);
            }
            size.Height += Padding * 2;
            CacheSize(formula, preferredSize, size);

            return size;
        }

        /// <summary>
        /// Height for a fixed width, with the height left unlimited so wrapping alone decides it.
        /// </summary>
        int IBlockComponent.GetHeight(int width) => ((IBlockComponent)this).GetSize(new Size(width, int.MaxValue)).Height;

        /// <summary>
        /// Only a change of size makes the bitmap stale; a move does not, because Paint draws the
        /// bitmap at the current Bounds and row overlays compute their positions from it.
        /// </summary>
        public void Align(Rectangle rectangle)
        {
            isDirty |= Bounds.Size != rectangle.Size;
            Bounds = rectangle;
        }

        /// <summary>
        /// Rendering is skipped while editing and while Bounds are empty or at negative
        /// coordinates; isDirty then stays true and the next Paint tries again.
        /// </summary>
        private void Repaint()
        {
            if (!Active)
            {
                if (Bounds.Width > 0 && Bounds.Height > 0 && Bounds.X >= 0 && Bounds.Y >= 0)
                {
                    UpdateVisualization();
                }
            }
        }

        /// <summary>
        /// Forces a new rendering on the next Paint even when Bounds keep the same size.
        /// </summary>
        public void Realign()
        {
            isDirty = true;
            Align(Bounds);
        }

        internal void Invalidate()
        {
            isDirty = true;
        }

        /// <summary>
        /// The bitmap spans the full width and the height between the two padding strips plus one
        /// row of pixels. Box_Painted is passed as the render callback and rebuilds outputRows,
        /// which the compact-mode loop reads. That loop erases the area right of each row, one
        /// extra pixel tall for the last row; SourceCopy is needed because a transparent brush
        /// would otherwise blend and leave the pixels unchanged.
        /// </summary>
        private void UpdateVisualization()
        {
            Bitmap presenterVisualization = new Bitmap(Bounds.Width, Bounds.Height - 2 * Padding + 1);
            string formula = GenerateEditBoxText(Intellisense);
            var presenterSize = new Rectangle(Point.Empty, presenterVisualization.Size);
            SciTextRenderer.RenderText(presenterVisualization, Intellisense, formula, EditorFonts.Expression, presenterSize, GetLineMargin(), Box_Painted);
            if (View.Canvas.Settings.EditorViewType == EditorViewType.Compact)
            {
                using (Graphics presenterGraphics = Graphics.FromImage(presenterVisualization))
                {
                    presenterGraphics.CompositingMode = CompositingMode.SourceCopy;
                    Rectangle clearRect = new Rectangle();
                    for (int i = 0; i < outputRows.Count; i++)
                    {
                        Size outputSize = outputRows[i].Size;
                        clearRect.X = outputSize.Width;
                        clearRect.Width = presenterVisualization.Width - outputSize.Width;
                        clearRect.Height = outputSize.Height;
                        if (i == outputRows.Count - 1)
                            clearRect.Height++;
                        presenterGraphics.FillRectangle(Brushes.Transparent, clearRect);
                        clearRect.Y += outputSize.Height;
                    }
                }
            }
            // Hints are copied from the intellisense on every rendering, each tagged with the
            // current Bounds.
            currentHints.Clear();
            currentHints.AddRange(Intellisense.Hints.Select(h => new PresenterHint(Bounds, h.Message, h.Source, h.Type)));
            Bitmap = presenterVisualization;
            isDirty = false;
            OnVisualizationUpdated();
        }

        /// <summary>
        /// Returns the cached display text and computes it only when the cache is null; the
        /// argument is ignored once a value is cached.
        /// </summary>
        private string GenerateEditBoxText(ExpressionIntellisense intellisense)
        {
            if (currentText == null)
            {
                currentText = intellisense.GetDisplayText(FilterInstance);
            }

            return currentText;
        }

        /// <summary>
        /// Moving through the view interface keeps the size and does not mark the bitmap dirty.
        /// </summary>
        Point IProgramViewElement.Location
        {
            get => Bounds.Location;
            set => Bounds = new Rectangle(value, Bounds.Size);
        }

        string IProgramViewElement.Name => FilterInstance.Name;

        /// <summary>
        /// Unlike Align, resizing through this setter does not set isDirty.
        /// </summary>
        Size IProgramViewElement.Size
        {
            get => Bounds.Size;
            set => Bounds = new Rectangle(Bounds.Location, value);
        }

        public FilterInstance FilterInstance { get; }

        /// <summary>
        /// Exposes the current row overlays as block components for the readonly shading in Paint
        /// and for the editor.
        /// </summary>
        public IEnumerable<IBlockComponent> Rows => outputRows;

        internal IProgramView View { get; }

        bool IProgramViewElement.ContainsPoint(Point point)
        {
            return ContainsPoint(point);
        }

        /// <summary>
        /// Drawing goes through the public Paint(PaintEventArgs); this explicit member draws
        /// nothing.
        /// </summary>
        void IProgramViewElement.Paint(PaintEventArgs e)
        {
        }

        Cursor IProgramViewElement.GetCursor(Point location, MouseButtons buttons) => Cursor;

        #region IAccessibleHost

        AccessibleObject IAccessibleHost.AccessibleObject { get; set; }

        /// <summary>
        /// The accessible object receives the display intellisense that is current at creation
        /// time.
        /// </summary>
        AccessibleObject IAccessibleHost.CreateAccessibleObject()
        {
            return new ExpressionPresenterAccessibleObject(View.Canvas.GetControl(), this, Intellisense);
        }

        /// <summary>
        /// No accessible children while editing. Otherwise each row becomes a child paired with the
        /// expression whose output matches the row, or with null when none matches.
        /// </summary>
        List<AccessibleObject> IAccessibleHost.GetChildren()
        {
            if (Active)
            {
                return new List<AccessibleObject>();
            }

            var rows = new List<ExpressionRowOverlay>(outputRows);
            var expressions = Intellisense.Expressions.ToList();
            return rows.Select(row => new ExpressionOutputAccessibleObject(View.Canvas.GetControl(),
                                                                           row,
                                                                           Intellisense,
                                                                           expressions.Where(e => e.Output == row.Output).FirstOrDefault(),
                                                                           this))
                       .Cast<AccessibleObject>()
                       .ToList();
        }
        #endregion

        /// <summary>
        /// Snapshot of one intellisense hint, taken during UpdateVisualization together with the
        /// presenter bounds at that time.
        /// </summary>
        private struct PresenterHint
        {
            public Rectangle Bounds { get; }
            public string Message { get; }
            public object Source { get; }
            public TextHint.HintType Type { get; }

            public PresenterHint(Rectangle bounds, string message, object source, TextHint.HintType type)
            {
                Bounds = bounds;
                Message = message;
                Source = source;
                Type = type;
            }
        }

        public static Padding DefaultScriptPadding { get; } = new Padding(10, 2, 2, 2);

        /// <summary>
        /// Key for the unwrapped measurement cached by GetSize(BlockCompression).
        /// </summary>
        private static Size UnlimitedSize { get; } = new Size(int.MaxValue, int.MaxValue);

        /// <summary>
        /// Cache entry for one measurement. Equality compares formula case-insensitively plus both
        /// sizes and the font; ToString returns only the type name, and DebugDisplay gives the
        /// readable form in the debugger.
        /// </summary>
        [System.Diagnostics.DebuggerDisplay("{DebugDisplay,nq}")]
        private struct CachedSize : IEquatable<CachedSize>
        {
            public string Formula { get; }
            public Font Font { get; }
            public Size PreferredSize { get; }
            public Size Size { get; }

            /// <summary>
            /// The default value has a null font and counts as empty, which is how GetCachedSize
            /// reports a miss; entries built by CacheSize carry the current font.
            /// </summary>
            public bool IsEmpty => (Formula == null && PreferredSize.IsEmpty) || Font == null;

            public string DebugDisplay => $"PreferredSize: {PreferredSize.Width}x{PreferredSize.Height}; Size: {Size.Width}x{Size.Height}; {Formula}";

            public CachedSize(string formula, Size preferredSize, Size measuredSize, Font font)
            {
                Formula = formula;
                PreferredSize = preferredSize;
                Size = measuredSize;
                Font = font;
            }

            public bool Equals(CachedSize other)
            {
                return string.Equals(Formula, other.Formula, StringComparison.OrdinalIgnoreCase) &&
                       PreferredSize == other.PreferredSize &&
                       Size == other.Size &&
                       Font == other.Font;
            }

            public override bool Equals(object obj)
            {
                return obj is CachedSize && Equals((CachedSize)obj);
            }

            public override int GetHashCode()
            {
                return Formula?.GetHashCode() ?? 5423212;
            }

            public override string ToString()
            {
                return nameof(CachedSize);
            }
        }

        /// <summary>
        /// Win32 SendMessage, used by TryActivateRenameMode to inject a key press into the editor
        /// window.
        /// </summary>
        [DllImport("user32.dll")]
        static extern int SendMessage(IntPtr hwnd, int msg, int WParam, IntPtr LParam);

        /// <summary>
        /// Overlay for one output row, created by Box_Painted with an offset and size fixed at
        /// construction. Its position is recomputed from the presenter Bounds on every read, so
        /// moving the presenter moves the row without re-rendering. The Location and Size setters
        /// and the IBlockComponent members are no-ops. A connection drag can start only inside the
        /// name rectangle.
        /// </summary>
        public class ExpressionRowOverlay : IProgramViewElement, IConnectable, ISnapable, IConnectableOrigin, IHighlightable, IBlockComponent
        {
            private readonly Size nameRectSize;
            private readonly Size size;
            private readonly Size locationOffset;
            private readonly ExpressionPresenter parent;

            public ExpressionOutput Output { get; }

            public Rectangle Bounds => new Rectangle(parent.Bounds.Left + locationOffset.Width, parent.Bounds.Top + locationOffset.Height, 
                                                     size.Width, size.Height);

            /// <summary>
            /// Name rectangle begins two pixels below the row top; its size is empty when the
            /// declaration had neither label nor name.
            /// </summary>
            public Rectangle NameBounds => new Rectangle(parent.Bounds.Left + locationOffset.Width, parent.Bounds.Top + locationOffset.Height + 2,
                                                         nameRectSize.Width, nameRectSize.Height);

            public BlockOutputConnector BlockConnector { get;  }
            public Point Location
            {
                get => new Point(parent.Bounds.Left + locationOffset.Width, parent.Bounds.Top + locationOffset.Height);
                set { }
            }

            public Size Size
            {
                get => size;
                set { }
            }

            public ExpressionRowOverlay(BlockOutputConnector connector, ExpressionOutput output, ExpressionPresenter parent, Size locationOffset, Size size, Size nameRectSize)
            {
                this.nameRectSize = nameRectSize;
                this.locationOffset = locationOffset;
                this.size = size;
                this.parent = parent;
                BlockConnector = connector;
                Output = output ?? throw new ArgumentNullException(nameof(output));
            }

            bool IConnectableOrigin.CanInitConnection(Point location) => NameBounds.Contains(location);

            PortConnectorType IConnectableOrigin.ConnectorType => ((IConnectableOrigin)this).Port.GetPortType();

            Point IConnectableOrigin.GetNearestHotPoint(Point location)
            {
                // Uses the block connector's hot point when present; otherwise the vertical middle
                // of the row, on the left edge for primary ports and the right edge for others.
                return BlockConnector?.HotPoint ?? new Point(((IConnectableOrigin)this).ConnectorType == PortConnectorType.Primary ? Bounds.Left : Bounds.Right, Bounds.Top + Bounds.Height / 2);
            }

            /// <summary>
            /// The cast requires the output's parent to be a CustomFilterType and throws
            /// InvalidCastException otherwise; the port is the matching output on that type's
            /// instance.
            /// </summary>
            Port IConnectableOrigin.Port => ((CustomFilterType)Output.Parent).Instance.FindOutput(Output);

            bool IConnectableOrigin.IsInput => false;

            public HighlightDescription Highlight { get; set; }

            string IProgramViewElement.Name => Output.Name;

            Rectangle IBlockComponent.Bounds
            {
                get => Bounds;
                set { }
            }

            bool IProgramViewElement.ContainsPoint(Point point) => Bounds.Contains(point);

            Cursor IProgramViewElement.GetCursor(Point location, MouseButtons buttons) => Cursors.Default;

            /// <summary>
            /// Drawn only in compact mode and only for rows with a connector. A selected row gets a
            /// translucent blue name area. A connected or previewed port gets an outline with
            /// clipped corners: solid black, 2 pixels wide under front highlight, when connected,
            /// and dashed dim gray when only previewed. The graphics container keeps the smoothing
            /// and pixel-offset changes from leaking to later drawing.
            /// </summary>
            public void Paint(PaintEventArgs e)
            {
                if (BlockConnector == null || BlockConnector.ParentContainer.View.Canvas.Settings.EditorViewType != EditorViewType.Compact)
                {
                    return;
                }
                bool isConnected = BlockConnector.IsConnected;
                bool portPreview = BlockConnector.ParentContainer.View.RequestIsPortPreviewed(BlockConnector.Port);
                if (Highlight.HighlightType == HighlightType.Selected)
                {
                    using (SolidBrush highlightBrush = new SolidBrush(Color.FromArgb(64, Color.DodgerBlue)))
                    {
                        e.Graphics.FillRectangle(highlightBrush, NameBounds);
                    }
                }
                if (isConnected || portPreview)
                {
                    Rectangle rect = NameBounds;
                    GraphicsContainer containerState = e.Graphics.BeginContainer();
                    e.Graphics.SmoothingMode = SmoothingMode.HighQuality;
                    int offset = 0;
                    if (Highlight.HighlightType == HighlightType.FrontElementHighlight)
                    {
                        offset = 1;
                        e.Graphics.PixelOffsetMode = PixelOffsetMode.Half;
                    }
                    using (Pen linePen = isConnected ? new Pen(Color.Black, Highlight.HighlightType == HighlightType.FrontElementHighlight ? 2 : 1) :
                                                       new Pen(Color.DimGray) { DashStyle = DashStyle.Dash })
                    {
                        e.Graphics.DrawPolygon(linePen, new[] { 
                                                                new Point(rect.Left, rect.Top),
                                                                new Point(rect.Left + 1, rect.Top - 1),
                                                                new Point(rect.Right + offset, rect.Top - 1),
                                                                new Point(rect.Right + 1 + offset, rect.Top),
                                                                new Point(rect.Right + 1 + offset, rect.Bottom - 1),
                                                                new Point(rect.Right + offset, rect.Bottom),
                                                                new Point(rect.Left + 1, rect.Bottom),
                                                                new Point(rect.Left, rect.Bottom - 1),
                                                              });
                    }
                    e.Graphics.EndContainer(containerState);
                }
            }

            /// <summary>
            /// Rows never snap points, but the whole row area accepts dropped connections.
            /// </summary>
            bool ISnapable.SnapsPoint(Point point) => false;

            bool IConnectable.CanReceive(Point location) => Bounds.Contains(location);

            /// <summary>
            /// Layout calls on a row do nothing; its size comes only from the paint pass that
            /// created it.
            /// </summary>
            Size IBlockComponent.GetSize(BlockCompression compression) => Size.Empty;
            Size IBlockComponent.GetSize(Size preferredSize) => Size.Empty;
            int IBlockComponent.GetHeight(int width) => 0;
            void IBlockComponent.Align(Rectangle rectangle) { }
            void IBlockComponent.Paint(PaintEventArgs args) { }
        }

        /// <summary>
        /// The container's elements are the current row overlays, the same list used for hit
        /// testing.
        /// </summary>
        IEnumerable<IProgramViewElement> IProgramElementsContainer.Elements => outputRows;

        /// <summary>
        /// Returns the first row containing the location; the snap flag does not change the result.
        /// </summary>
        IProgramViewElement IProgramElementsContainer.GetElementInLocation(Point location, bool snap) => outputRows.Where(r => r.Bounds.Contains(location)).FirstOrDefault();
    }
}
