/*
 * Backs a formula editor whose text holds one declaration per output, in forms such as "OutputName
 * as LabelName : ExplictTypeName = Expression". It parses that text and pairs each declaration
 * with an Expression wrapper around an expression output. From that pairing it derives
 * completions, call signatures, hints, line markers and styling. When the editor is not read-only,
 * edits go into a deep copy of the program model taken at construction, and name changes are
 * queued so that UpdateRepoItem can later replay them and copy names, types, formulas and labels
 * into a live filter instance inside a change transaction. Update(Control) is the main refresh: it
 * rebuilds the Expression list, recomputes hintsCache and restyles the control, so Hints and the
 * markers reflect only the most recent call. MatchExpressions is the single pairing rule shared by
 * NeedUpdate, hint generation and Update.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using TallaRo.Controls;

namespace WelreVio.Controls.ProgramEditor
{
    internal class ExpressionIntellisense : IIntellisense
    {
        /// <summary>
        /// Custom style indices for the Scintilla control: Style assigns their colors and fonts,
        /// and Colorize applies them to text ranges through ApplyStyle.
        /// </summary>
        private struct ExpressionStyles
        {
            public const int TextualOperator = 40;
            public const int String = 41;
            public const int Type = 42;
            public const int Constant = 43;
            public const int Variable = 44;
            public const int DeclarationName = 45;
            public const int Hidden = 46;
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.StyleCop.CSharp.DocumentationRules", "SA1623:PropertySummaryDocumentationMustMatchAccessors", Justification = "Abstract name.")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.StyleCop.CSharp.DocumentationRules", "SA1611:ElementParametersMustBeDocumented", Justification = "Abstract name.")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.StyleCop.CSharp.DocumentationRules", "SA1615:ElementReturnValueMustBeDocumented", Justification = "Abstract name.")]

        public class Expression
        {
            /// <summary>
            /// Key for cachedResults; two keys are equal only when output name, formula and result
            /// type all match as ordinal strings.
            /// </summary>
            private struct VerificationArgs : IEquatable<VerificationArgs>
            {
                /// <summary>
                /// Never assigned, so it is the default value with all three strings null, for
                /// which IsEmpty is true.
                /// </summary>
                public static VerificationArgs Empty { get; }
                public string OutputName { get; }
                public string Formula { get; }
                public string ResultType { get; }

                public bool IsEmpty => OutputName == null && Formula == null && ResultType == null;

                /// <summary>
                /// Builds a key from the formula alone; OutputName and ResultType stay null.
                /// </summary>
                public VerificationArgs(string formula)
                    : this(null, formula, null)
                {}

                public VerificationArgs(string outputName, string formula, string resultType)
                {
                    OutputName = outputName;
                    Formula = formula;
                    ResultType = resultType;
                }

                public override bool Equals(object obj)
                {
                    return obj is VerificationArgs && Equals((VerificationArgs)obj);
                }

                public bool Equals(VerificationArgs other)
                {
                    return string.Equals(OutputName, other.OutputName) &&
                           string.Equals(Formula, other.Formula) &&
                           string.Equals(ResultType, other.ResultType);
                }

                public override int GetHashCode()
                {
                    // Hashes only Formula, combined with a fixed constant, which stays consistent
                    // with Equals because equal keys share a formula; keys that differ only in
                    // name or result type land in the same bucket and are told apart by Equals.
                    return (Formula?.GetHashCode() ?? 0) ^ (-8923895);
                }

                public override string ToString()
                {
                    return "VerificationArgs";
                }
            }

            /// <summary>
            /// Per-expression cache of verification results keyed by VerificationArgs; the only
            /// code here that touches it is ResetContext, which empties it whenever the
            /// expression's name, alias, formula or type changes.
            /// </summary>
            private readonly Dictionary<VerificationArgs, WelreVio.Expressions.VerificationResults> cachedResults =
                new Dictionary<VerificationArgs, WelreVio.Expressions.VerificationResults>();

            /// <summary>
            /// The expression output this wrapper stands for; it is fixed at construction, and the
            /// editor changes its Name, Alias, Formula and Type in place.
            /// </summary>
            public WelreVio.Expressions.ExpressionOutput Output { get; }

            /// <summary>
            /// The declaration most recently paired with this expression; MatchExpressions first
            /// looks for a declaration equal to this one before falling back to name, label, type
            /// and formula comparisons, and UpdateRepoItem reads Declaration.Type to set
            /// HasExplicitType.
            /// </summary>
            public ExpressionDeclaration Declaration { get; set; }

            /// <summary>
            /// Set by Update when the declared type is not valid, when applying it throws, or when
            /// it leaves a broken connection; null means the type was accepted cleanly. A value
            /// other than UnknownType produces a type hint, and UpdateRepoItem prefers it over
            /// Output.Type and forces a full synchronization while it is non-null.
            /// </summary>
            public WelreVio.PinDataType TypeCache { get; set; }

            /// <summary>
            /// Color used for the label highlight; set from the provider at construction or by hint
            /// generation, and null when the output has no label.
            /// </summary>
            public Color? LabelColor { get; set; }

            public bool IsDisposed { get; private set; }

            /// <summary>
            /// Drops every cached verification result, so the next lookup has to verify again.
            /// </summary>
            public void ResetContext()
            {
                cachedResults.Clear();
            }

            /// <summary>
            /// Wraps an instance output whose OutputType must be an ExpressionOutput, otherwise it
            /// throws ArgumentException. The color provider is dereferenced only when the output
            /// has a label, so LabelColor stays null for unlabeled outputs.
            /// </summary>
            public Expression(Program.FilterInstanceOutput output, DataSourceColorProvider dataSourceColorProvider)
            {
                if (output == null)
                {
                    throw new ArgumentNullException(nameof(output));
                }

                if (output.OutputType is WelreVio.Expressions.ExpressionOutput exprOut)
                {
                    Output = exprOut;
                }
                else
                {
                    throw new ArgumentException($"Invalid output type. Expected {typeof (WelreVio.Expressions.ExpressionOutput)} type.", nameof(output));
                }

                if (output.HasLabel)
                {
                    LabelColor = dataSourceColorProvider.GetLabelColor(output);
                }
            }

            /// <summary>
            /// Wraps a bare ExpressionOutput; the caller sets LabelColor and Declaration
            /// afterwards.
            /// </summary>
            public Expression(WelreVio.Expressions.ExpressionOutput output)
            {
                Output = output ?? throw new ArgumentNullException(nameof(output));
            }

            /// <summary>
            /// Builds a formula verification context for this output from its parent. Inside a
            /// macro it also adds the macro's data sources visible to the parent instance. Callers
            /// here dispose the returned context when they are done with it.
            /// </summary>
            internal WelreVio.Expressions.VerificationContext CreateVerificationContext()
            {
                var result = Output.Parent.CreateFormulaVerificationContext(Output);

                if (Output.Parent.Instance.ParentMacro != null)
                {
                    Output.Parent.PopulateVerificationContext(result, Output.Parent.Instance.ParentMacro.GetAvailableDataSources(Output.Parent.Instance));
                }

                return result;
            }
        }

        /// <summary>
        /// One Expression per output of RepoItem that the editor manages; after Update it is kept
        /// in the same order as the parsed declarations.
        /// </summary>
        private readonly List<Expression> expressions;
        /// <summary>
        /// Renames recorded by Update against the copied model and replayed by UpdateRepoItem on
        /// the live instance, in FIFO order, before outputs are matched by name.
        /// </summary>
        private readonly Queue<RenameOperands> renames;
        /// <summary>
        /// Hints computed by the last UpdateHints call; Update sets it to null first, so Hints is
        /// empty until the new list is built.
        /// </summary>
        private List<TextHint> hintsCache;
        private bool isSynchronizationDiagnosticsEnabled;

        /// <summary>
        /// Queried by IsPreviewedPortProblem to hide "not used" problems for ports that are being
        /// previewed; hint generation consults it only when a handler is attached.
        /// </summary>
        public event Func<Program.Port, bool> IsPortPreviewedRequest;

        public IEnumerable<Expression> Expressions => expressions;

        /// <summary>
        /// Splits a function signature into its argument list and result type; for "(x : int, y) :
        /// bool" the Arguments group is "x : int, y" and ResultType is "bool".
        /// </summary>
        private static readonly Regex SignatureRegex = new Regex(@"^\((?<Arguments>[^)]*)\)\s*:\s*(?<ResultType>.+)$", RegexOptions.Compiled);
        /// <summary>
        /// Matches one argument per match, with an optional "name :" prefix and whitespace kept;
        /// for "x : int, y" the first match has name "x " and type "int", and the second has an
        /// empty name and type " y".
        /// </summary>
        private static readonly Regex SignatureArgumentRegex = new Regex(@"((?<ArgumentName>[^,:]*)\s*:\s*)?(?<ArgumentType>[^,:]+)", RegexOptions.Compiled);

        /// <summary>
        /// Describes one pending output rename; the old name is read from the output when the value
        /// is created, before Update assigns the new name.
        /// </summary>
        private struct RenameOperands
        {
            public Expression Expression { get; }

            public string OldName { get; }

            public string NewName { get; }

            /// <summary>
            /// A rename with no expression, or whose old and new names are equal, has nothing to
            /// replay.
            /// </summary>
            public bool IsEmpty => Expression == null || string.Equals(OldName, NewName);

            public RenameOperands(Expression expression, string newName)
            {
                Expression = expression;
                OldName = expression.Output.Name;
                NewName = newName;
            }

            public override string ToString()
            {
                return IsEmpty
                    ? "Empty"
                    : $"{OldName} -> {NewName}";
            }
        }

        /// <summary>
        /// In read-only mode this is the filter's own repo item; otherwise it is the matching repo
        /// item inside a deep copy of the program model, so edits stay off the live program until
        /// UpdateRepoItem copies them over.
        /// </summary>
        private WelreVio.Expressions.ExpressionRepoItem RepoItem { get; }

        public WelreVio.Expressions.InterfaceSynchronizationDiagnostics SynchronizationDiagnostics => RepoItem?.SynchronizationDiagnostics;

        /// <summary>
        /// Switching the flag registers or unregisters diagnostics on RepoItem only when the value
        /// actually changes and the repo item's registration state differs from the new value, so
        /// repeated sets do not register twice.
        /// </summary>
        public bool IsSynchronizationDiagnosticsEnabled
        {
            get { return isSynchronizationDiagnosticsEnabled; }
            set
            {
                if (isSynchronizationDiagnosticsEnabled != value)
                {
                    isSynchronizationDiagnosticsEnabled = value;

                    if (RepoItem != null && RepoItem.IsSynchronizationDiagnosticsRegistered != value)
                    {
                        if (value)
                        {
                            RepoItem.RegisterNewSynchronizationDiagnostics();
                        }
                        else
                        {
                            RepoItem.UnregisterSynchronizationDiagnostics();
                        }
                    }
                }
            }
        }

        public bool Readonly { get; }

        private DataSourceColorProvider DataSourceColorProvider { get; }

        /// <summary>
        /// Matches names in the form produced by GenerateInternalInputName; for "in__Temp__" the
        /// label group captures "Temp".
        /// </summary>
        private static Regex TemporaryInputName { get; } = new Regex(@"\bin__(?<label>[\w\d_]+)__\b", RegexOptions.Compiled);

        /// <summary>
        /// Labeled data sources offered by the parent macro to this filter instance; empty when the
        /// instance is not inside a macro.
        /// </summary>
        private List<Program.ILabelablePort> AvailableDataSources { get; }

        #region ctors
        public ExpressionIntellisense(Program.FilterInstance filterInstance, bool isReadonly, DataSourceColorProvider dataSourceColorProvider)
        {
            if (filterInstance == null)
            {
                throw new ArgumentNullException(nameof(filterInstance));
            }
            // Only filters backed by an ExpressionRepoItem are accepted; repoItem is bound by the
            // pattern and used below.
            if (!(filterInstance.FilterType is WelreVio.Expressions.ExpressionRepoItem repoItem))
            {
                throw new ArgumentException($"Invalid filter type. Expected {typeof (WelreVio.Expressions.ExpressionRepoItem)}", nameof(filterInstance));
            }

            DataSourceColorProvider = dataSourceColorProvider ?? throw new ArgumentNullException(nameof(dataSourceColorProvider));
            Readonly = isReadonly;

            // Starts empty so that later completion code can enumerate it without a null check
            // when there is no parent macro.
            AvailableDataSources = new List<Program.ILabelablePort>();
            renames = new Queue<RenameOperands>();

            if (filterInstance.ParentMacro != null)
            {
                AvailableDataSources = filterInstance.ParentMacro.GetAvailableDataSources(filterInstance)
                    .Where(s => s.HasLabel)
                    .ToList();
            }

            if (isReadonly)
            {
                RepoItem = repoItem;
            }
            else
            {
                // The editable path works on a deep copy: FindSibling locates the repo item in the
                // copy that corresponds to the original.
                var modelCopy = repoItem.ParentProgram.CreateModelDeepCopy();
                RepoItem = repoItem.FindSibling(modelCopy);
            }

            // Parses the display text generated from the current outputs, so each Expression
            // starts with the declaration that was produced for it and later matching can succeed
            // by equality.
            var declarations = ExpressionDeclaration.ParseDeclarations(GetDisplayText(filterInstance));
            if (isReadonly)
            {
                // Read-only: virtual outputs are skipped, and hidden ones are kept only when they
                // have issues; declarations are paired by their position in the filtered sequence.
                expressions = filterInstance.Outputs
                    .Where(output => !output.IsVirtual && (!output.IsHidden || output.HasIssues()))
                    .Select((output, index) => new Expression(output, DataSourceColorProvider) {Declaration = declarations.ElementAtOrDefault(index)})
                    .ToList();
            }
            else
            {
                // Editable: outputs are taken from the sibling instance in the copied model, so
                // each Expression wraps an output that belongs to the copy.
                expressions = filterInstance.FindSibling(RepoItem.ParentProgram).Outputs
                    .Where(output => !output.IsVirtual)
                    .Where(output => output.OutputType is WelreVio.Expressions.ExpressionOutput)
                    .Select((output, index) =>
                    {
                        var result = new Expression((WelreVio.Expressions.ExpressionOutput) output.OutputType) {
                            Declaration = declarations.ElementAtOrDefault(index)
                        };

                        // Label color comes from the copied output's label; unlabeled outputs get
                        // null.
                        result.LabelColor = output.HasLabel ? DataSourceColorProvider.GetLabelColor(output) : null;
                        return result;
                    })
                    .ToList();
            }
        }
        #endregion

        /// <summary>
        /// Reports whether the text would need a refresh: true when some declaration cannot be
        /// paired with any existing Expression. For example, two outputs and three declarations
        /// leave one slot null and return true.
        /// </summary>
        internal bool NeedUpdate(string text)
        {
            // With no expressions yet, any non-empty text needs an update.
            if (!Expressions.Any())
            {
                return !string.IsNullOrEmpty(text);
            }

            var declarations = ExpressionDeclaration.ParseDeclarations(text);

            return MatchExpressions(Expressions, declarations)
                .Where(e => e == null).Any();
        }

        #region AUTOCOMPLETE

        /// <summary>
        /// Parentheses, double quotes and commas are the characters that should refresh call tips.
        /// </summary>
        public bool IsCallTipsActivator(char c)
        {
            switch (c)
            {
            case '(':
            case ')':
            case '"':
            case ',':
                return true;
            default:
                return false;
            }
        }

        #region HIGHLIGHTING
        public static Color TextualOperatorColor { get; } = Color.FromArgb(0x8F, 0x8, 0xC4);

        /// <summary>
        /// Highlight colors are whatever palette the shared color provider exposes.
        /// </summary>
        public IEnumerable<Color> GetHighlightColors()
        {
            return DataSourceColorProvider.Palette;
        }

        #endregion

        /// <summary>
        /// Classifies the character at position for the autocomplete UI and returns where
        /// completion text would start. position must index into text, because text[position] is
        /// read without a bounds check.
        /// </summary>
        public AutoCompleteActivatorType GetAutoCompleteActivatorType(string text, int position, out int startPosition)
        {
            AutoCompleteActivatorType result = AutoCompleteActivatorType.None;
            int contextStartPosition = position;

            // Lazy, so the whole text is tokenized only when a branch needs to know whether the
            // position lies inside a string constant.
            Lazy<bool> isStringLiteral = new Lazy<bool>(() =>
            {
                using (DeclarationTokenizer tokenizer = new DeclarationTokenizer(text))
                {
                    // Skips every token that ends at or before the position; the loop stops on the
                    // first token reaching past it, which is the one containing the position, or
                    // on the end of input.
                    while (tokenizer.MoveNext()
                        && !tokenizer.Current.IsEmpty
                        && tokenizer.Current.Position + tokenizer.Current.Text.Length <= contextStartPosition)
                    {
                    }

                    return !tokenizer.Current.IsEmpty && tokenizer.Current.Type == DeclarationTokenType.StringConstant;
                }
            });

            // A digit cancels completion.
            if (char.IsDigit(text[contextStartPosition]))
            {
                result = AutoCompleteActivatorType.Deactivator;
            }
            else if (char.IsLetter(text[contextStartPosition]))
            {
                // A letter activates completion only when it stands alone: a non-alphanumeric
                // character before it and none, or a non-alphanumeric one, after it. For "a+b" at
                // index 2 this is an Activator unless inside a string; a letter at index 0 always
                // deactivates.
                if (contextStartPosition > 0 && !char.IsLetterOrDigit(text[contextStartPosition - 1])
                    && (contextStartPosition + 1 >= text.Length || !char.IsLetterOrDigit(text[contextStartPosition + 1]))
                   )
                {
                    if (!isStringLiteral.Value)
                    {
                        result = AutoCompleteActivatorType.Activator;
                    }
                    else
                    {
                        result = AutoCompleteActivatorType.Deactivator;
                    }
                }
                else
                {
                    result = AutoCompleteActivatorType.Deactivator;
                }
            }
            else
            {
                // A dot outside a string changes the completion context, and completion starts
                // after it; for "pos." at index 3 startPosition becomes 4.
                if (text[contextStartPosition] == '.' && !isStringLiteral.Value)
                {
                    contextStartPosition++;
                    result = AutoCompleteActivatorType.ContextChanger;
                }
                else if (contextStartPosition > 0 && text[contextStartPosition] == ':' && text[contextStartPosition - 1] == ':' && !isStringLiteral.Value)
                {
                    contextStartPosition++;
                    result = AutoCompleteActivatorType.Activator;
                }
            }

            // Any other character leaves the result None and the start position unchanged.
            startPosition = contextStartPosition;
            return result;
        }

        /// <summary>
        /// Builds the completion list for the cursor position in the whole editor text. It works
        /// out the declaration under the cursor, then which part of it the cursor is in, and asks a
        /// verification context for identifiers or members.
        /// </summary>
        public AutoCompleteItem[] GetAutoCompleteItems(string context, int position)
        {
            if (context == null)
            {
                throw new ArgumentNullException(nameof(context));
            }

            if (position < 0 || position > context.Length)
            {
                throw new ArgumentOutOfRangeException(nameof(position), $"Parameter {nameof(position)} can neither be negative nor greater than length of the {nameof(context)} parameter");
            }

            List<AutoCompleteItem> results = new List<AutoCompleteItem>();
            // Right after a line break no completion is offered.
            if (position > 0 && context[position - 1] == '\n')
            {
                return results.ToArray();
            }

            var declarations = ExpressionDeclaration.ParseDeclarations(context);
            if (!declarations.Any())
            {
                return results.ToArray();
            }

            // Takes the first declaration that has not ended before the cursor; when the cursor is
            // past all of them, the empty default result falls back to the last declaration.
            var lastDeclaration = declarations.SkipWhile(d => position > d.EndIndex).FirstOrDefault();
            if (lastDeclaration.IsEmpty)
            {
                lastDeclaration = declarations.Last();
            }

            // In the type part, offer every non-internal type name with trailing '?' and '*'
            // removed and duplicates dropped, so "int?" and "int" produce a single "int".
            if (lastDeclaration.Type.Contains(position))
            {
                foreach (var typeName in WelreVio.PinDataTypesHelper.GetNonInternalGarmetraTypeNames(true).Select(typeName => typeName.TrimEnd('?', '*')).Distinct())
                {
                    results.Add(new AutoCompleteItem(typeName));
                }
            }
            else if (lastDeclaration.Expression.Contains(position))
            {
                // The expression part needs the Expression (found by name, else by label) to build
                // a verification context; without one there is nothing to offer.
                var expression = FindExpression(lastDeclaration);

                if (expression == null)
                {
                    return results.ToArray();
                }

                var str = lastDeclaration.Expression.Text;
                var startIndex = 0;
                var index = position;
                var expressionPosition = lastDeclaration.Expression.Position;

                // Tokenizes the expression text from its start up to the cursor; index -
                // expressionPosition is the cursor's offset within the expression.
                using (var tokenizer = new DeclarationTokenizer(str.Substring(startIndex, index - expressionPosition), ExpressionDeclaration.KnownOperators))
                {
                    var relativePosition = position - lastDeclaration.Expression.Position;
                    while (tokenizer.MoveNext())
                    {
                        // A cursor inside a string constant suppresses all completion.
                        if (tokenizer.Current.Position <= relativePosition && tokenizer.Current.Position + tokenizer.Current.Text.Length > relativePosition && tokenizer.Current.Type == DeclarationTokenType.StringConstant)
                        {
                            return results.ToArray();
                        }

                        if (tokenizer.Current.Type == DeclarationTokenType.Literal)
                        {
                            var literal = tokenizer.Current.Text;

                            DeclarationToken? nextToken = null;

                            // Peeks at the next token and steps back, so the outer loop still sees
                            // it on its next iteration.
                            if (tokenizer.MoveNext())
                            {
                                nextToken = tokenizer.Current;
                                tokenizer.MovePrev();
                            }

                            // prev
                            if (literal == "prev" && nextToken != null)
                            {
                                if (nextToken.Value.Type == DeclarationTokenType.LParenthese)
                                {
                                    results.Add(new AutoCompleteItem(expression.Output.AliasOrName, expression.Output, _ => true));
                                }
                            }
                        }
                    }
                }

                bool isMemberAccess = false;
                bool filterToGlobalParameters = false;

                // Walks back from the cursor (clamped to the last character) over letters and
                // whitespace to what precedes the identifier being typed: a '.' means member
                // access, "::" means global parameters, and any other character (digits included)
                // ends the scan. Index 0 is never examined.
                int identifierStartPosition = Math.Min(position, context.Length - 1);
                for (; identifierStartPosition > 0; identifierStartPosition--)
                {
                    if (!char.IsWhiteSpace(context[identifierStartPosition]))
                    {
                        if (context[identifierStartPosition] == '.')
                        {
                            isMemberAccess = true;
                            break;
                        }
                        else if (context[identifierStartPosition] == ':' && context[identifierStartPosition - 1] == ':')
                        {
                            filterToGlobalParameters = true;
                            break;
                        }
                        else if (!char.IsLetter(context[identifierStartPosition]))
                        {
                            break;
                        }
                    }
                }

                // One verification context serves this whole lookup and is disposed at the end of
                // the using block.
                using (var verificationContext = expression.CreateVerificationContext())
                {
                    if (isMemberAccess)
                    {
                        // Offset of the '.' inside the expression text; the text before it is the
                        // receiver. For an expression "pos.x" starting at 10 with the dot at 13,
                        // this is 3 and the members of "pos" are listed.
                        int expressionEndIndex = identifierStartPosition - lastDeclaration.Expression.Position;

                        if (expressionEndIndex < lastDeclaration.Expression.Text.Length)
                        {
                            var members = verificationContext.ListMembersOf(lastDeclaration.Expression.Text.Substring(0, expressionEndIndex));
                            if (members == null || !members.Any()) { return results.ToArray(); }

                            foreach (var item in members
                                .Select(info => new AutoCompleteItem(info.Name, info))
                                .OrderBy(it => it.Name))
                            {
                                results.Add(item);
                            }
                        }
                    }
                    else
                    {
                        // After "::" only global parameters are offered. Otherwise global
                        // parameters are excluded, and data sources are kept only when RepoItem
                        // has an input with the same name, compared case-insensitively.
                        if (verificationContext.IdentifiersInfo != null && verificationContext.IdentifiersInfo.Any())
                        {
                            results.AddRange(verificationContext.IdentifiersInfo
                                .Where(info =>
                                {
                                    if (filterToGlobalParameters)
                                    {
                                        return info.Type == WelreVio.Expressions.IdentifierType.GlobalParameter;
                                    }

                                    if (info.Type == WelreVio.Expressions.IdentifierType.GlobalParameter)
                                    {
                                        return false;
                                    }

                                    return info.Type != WelreVio.Expressions.IdentifierType.DataSource ||
                                           RepoItem.Inputs.Where(i => string.Equals(i.Name, info.Name, StringComparison.OrdinalIgnoreCase)).Any();
                                })
                                .Select(info =>
                                {
                                    // Global parameters insert with a "::" prefix unless the user
                                    // has already typed it.
                                    if (info.Type == WelreVio.Expressions.IdentifierType.GlobalParameter)
                                    {
                                        string completion = filterToGlobalParameters ? info.Name : "::" + info.Name;
                                        return new AutoCompleteItem(info.Name, completion, info, _ => false);
                                    }
                                    else if (info.Type == WelreVio.Expressions.IdentifierType.NameOutput)
                                    {
                                        // An output that has an alias is offered under that alias
                                        // and bound to the instance output with the same name,
                                        // rather than to the identifier info.
                                        if (expressions.Where(e => e.Output.Name == info.Name && !string.IsNullOrEmpty(e.Output.Alias)).FirstOrDefault() is Expression originalExpression)
                                        {
                                            return new AutoCompleteItem(originalExpression.Output.Alias, originalExpression.Output.Parent.FindOutput(originalExpression.Output.Name), _ => true);
                                        }
                                    }

                                    // All other identifiers are offered under their own name; the
                                    // predicate passed in returns true only for data sources and
                                    // named outputs.
                                    return new AutoCompleteItem(info.Name, info, _ =>
                                        info.Type == WelreVio.Expressions.IdentifierType.DataSource ||
                                        info.Type == WelreVio.Expressions.IdentifierType.NameOutput);
                                }));

                            // Also offers labeled macro data sources that are not yet inputs of
                            // RepoItem, matched by label case-insensitively; after "::" they are
                            // left out.
                            if (!filterToGlobalParameters)
                            {
                                results.AddRange(AvailableDataSources
                                    .Where(source => !RepoItem.Inputs
                                        .Where(i => string.Equals(i.Name, source.DataSourceLabel, StringComparison.OrdinalIgnoreCase))
                                        .Any())
                                    .Select(source => new AutoCompleteItem(source.DataSourceLabel, source, _ => true)));
                            }
                        }
                    }
                }
            }

            // Every branch returns through this final sort by name, so member items sorted above
            // are merged and re-sorted with the rest.
            return results.OrderBy(it => it.Name).ToArray();
        }
        #endregion

        #region SIGNATURE TIPS
        /// <summary>
        /// Walks back from the character before position to the nearest '(' that is not closed
        /// again before position, skipping nested pairs. For "f(a, g(b), " with position 11 it
        /// returns 1. If no such parenthesis exists, the scan stops at 0 and returns 0.
        /// </summary>
        public int GetSignatureBegin(string context, int position)
        {
            int nestingCount = 0;

            position--;
            for (; position > 0 && (context[position] != '(' || nestingCount > 0); position--)
            {
                switch (context[position])
                {
                case ')':
                    nestingCount++;
                    break;
                case '(':
                    nestingCount--;
                    break;
                }
            }
            return position;
        }

        /// <summary>
        /// Same backward walk as GetSignatureBegin, counting only commas at nesting depth 0, which
        /// gives the zero-based argument index. For "f(a, g(b), " the commas at 9 and 3 count and
        /// the result is 2, while the comma inside g(b) is ignored.
        /// </summary>
        public int GetSignatureArgumentIndexAt(string context, int position)
        {
            int nestingCount = 0;
            int index = 0;

            position--;
            for (; position > 0 && (context[position] != '(' || nestingCount > 0); position--)
            {
                switch (context[position])
                {
                case ')':
                    nestingCount++;
                    break;
                case '(':
                    nestingCount--;
                    break;
                case ',':
                    if (nestingCount == 0)
                    {
                        index++;
                    }
                    break;
                }
            }
            return index;
        }

        /// <summary>
        /// Builds a call signature for the signatureId-th overload of a built-in function or a type
        /// constructor; null input or any other identifier kind yields the default CallSignature.
        /// </summary>
        public static CallSignature CreateCallSignature(WelreVio.Expressions.IdentifierInfo function, int signatureId = 0)
        {
            if (function == null ||
                 (function.Type != WelreVio.Expressions.IdentifierType.BuiltInFunction && function.Type != WelreVio.Expressions.IdentifierType.Type) ||
                 function.Signatures.Count < signatureId)
            {
                return default(CallSignature);
            }

            Garmetra.StructType errorStructType = null;
            // When a type has a single signature and names a struct whose field count equals the
            // number of comma-separated parts of that signature, the struct's field tips are
            // attached to the matching arguments.
            if (function.Type == WelreVio.Expressions.IdentifierType.Type && function.Signatures.Count == 1 && Garmetra.Type.Env.HasType(function.Name))
            {
                var typeHint = Garmetra.Type.Env.GetType(function.Name).GetRootType();
                if (typeHint.Kind == Garmetra.TypeKind.STRUCT && typeHint.asStructType().FieldCount == function.Signatures.First().Split(',').Length)
                {
                    errorStructType = typeHint.asStructType();
                }

            }

            // For types the whole signature is the argument list and there is no result type; for
            // functions SignatureRegex splits it, and a signature that does not match leaves no
            // arguments and a null result type.
            string fullTip = function.Signatures.ElementAt(signatureId).Trim();

            string resultType = null;
            string argumentsTips = null;
            if (function.Type == WelreVio.Expressions.IdentifierType.Type)
            {
                argumentsTips = fullTip;
            }
            else
            {
                var match = SignatureRegex.Match(fullTip);
                if (match.Success)
                {
                    argumentsTips = match.Groups["Arguments"].Value;
                    resultType = match.Groups["ResultType"].Value;
                }
            }

            // Each SignatureArgumentRegex match becomes one argument; a field tip is looked up by
            // the exact argument name and is null when no struct applies.
            var arguments = new List<CallArgument>();
            var regex = SignatureArgumentRegex;
            if (!string.IsNullOrWhiteSpace(argumentsTips))
            {
                for (var match = regex.Match(argumentsTips); match.Success; match = match.NextMatch())
                {
                    var argName = match.Groups["ArgumentName"].Value;
                    var argType = match.Groups["ArgumentType"].Value;

                    string argumentTip = errorStructType == null ? null : errorStructType.Fields.FirstOrDefault(f => f.Name == argName)?.Tip;
                    arguments.Add(new CallArgument(argName, argType, argumentTip));
                }
            }

            return new CallSignature(function.Name, resultType, arguments, function.Tip, function);
        }

        /// <summary>
        /// Produces the call tips for the cursor position: syntax patterns while the cursor is on a
        /// declaration name, or the overloads of the function whose argument list encloses the
        /// cursor inside an expression.
        /// </summary>
        public IEnumerable<CallSignature> GetSignatureTips(string context, int position)
        {
            if (position > context.Length || position < 0)
            {
                yield break;
            }

            ExpressionDeclaration declarationAtPosition = ExpressionDeclaration.GetDeclarationAt(context, position);
            if (declarationAtPosition.IsEmpty)
            {
                yield break;
            }

            // On the name part, the four accepted declaration forms are shown as plain text tips.
            if (declarationAtPosition.Name.Contains(position))
            {
                yield return new CallSignature("OutputName = Expression", null, null, null, null);
                yield return new CallSignature("OutputName as LabelName = Expression", null, null, null, null);
                yield return new CallSignature("OutputName as LabelName : ExplictTypeName = Expression", null, null, null, null);
                yield return new CallSignature("OutputName : ExplictTypeName = Expression", null, null, null, null);
            }
            else if (declarationAtPosition.Expression.Contains(position))
            {
                // Finds the unmatched '(' enclosing the cursor: ')' lowers n and '(' raises it, so
                // parentheses closed before the cursor are skipped.
                int n = 0;

                position--;
                while (position > 0 && (context[position] != '(' || n < 0))
                {
                    if (context[position] == ')')
                    {
                        n--;
                    }
                    else if (context[position] == '(')
                    {
                        n++;
                    }

                    position--;
                }

                // Reaching index 0 or stopping on anything but '(' means the cursor is not inside
                // a call.
                if (position == 0 || position > 0 && context[position] != '(')
                {
                    yield break;
                }

                // position now points at the character just before '(', which is the last
                // character of the function name; functionEnd scans back from there.
                position--;
                int functionEnd = position;

                IList<WelreVio.Expressions.IdentifierInfo> identifierInfos = null;

                var expression = FindExpression(declarationAtPosition);

                // Falls back to RepoItem's context when no Expression matches the declaration; the
                // context is created only if the scan needs identifiers, and the finally block
                // disposes it only in that case.
                var verificationContext = new Lazy<WelreVio.Expressions.VerificationContext>(() =>
                    expression?.CreateVerificationContext() ?? RepoItem.CreateFormulaVerificationContext());

                try
                {
                    // Scans back over letters, digits and whitespace to the character before the
                    // callee's name.
                    for (; functionEnd >= 0; functionEnd--)
                    {
                        if (!char.IsLetterOrDigit(context[functionEnd]) && !char.IsWhiteSpace(context[functionEnd]))
                        {
                            // A '.' inside the expression means a method call, so members of the
                            // text before the dot are listed.
                            if (functionEnd >= declarationAtPosition.Expression.Position && context[functionEnd] == '.')
                            {
                                identifierInfos = verificationContext.Value.ListMembersOf(context.Substring(
                                    declarationAtPosition.Expression.Position, functionEnd - declarationAtPosition.Expression.Position));
                            }
                            else if (position > functionEnd)
                            {
                                // Reached only when at least one name character was skipped, so an
                                // empty callee such as "(a+b)" gives no tips.
                                identifierInfos = verificationContext.Value.IdentifiersInfo;
                            }
                            break;
                        }
                    }
                }
                finally
                {
                    if (verificationContext.IsValueCreated)
                    {
                        verificationContext.Value.Dispose();
                    }
                }

                if (identifierInfos != null)
                {
                    // The callee name is the text between the stopping character and the '(',
                    // trimmed; for "= max(" that is "max".
                    var functionName = context.Substring(functionEnd + 1, position - functionEnd).Trim();
                    // The name must match a function-like identifier exactly and case-sensitively;
                    // one tip is yielded for each of its overloads.
                    var function = identifierInfos.Where(identifier => identifier.IsFunctionLike && string.Equals(identifier.Name, functionName)).FirstOrDefault();

                    if (function != null)
                    {
                        for (int signatureId = 0; signatureId < function.Signatures.Count; signatureId++)
                        {
                            yield return CreateCallSignature(function, signatureId);
                        }
                    }
                }
            }
        }
        #endregion

        #region HINTS
        /// <summary>
        /// Yields a snapshot of the hints computed by the last Update; nothing is yielded while
        /// hintsCache is null.
        /// </summary>
        public IEnumerable<TextHint> Hints
        {
            get
            {
                if (hintsCache != null)
                {
                    foreach (var hint in hintsCache)
                    {
                        yield return hint;
                    }
                }
            }
        }

        /// <summary>
        /// Materializes the lazy hint sequence (which also sets label colors on matched
        /// expressions) and orders it by hint type, highest enum value first, then by position.
        /// </summary>
        private void UpdateHints(IEnumerable<ExpressionDeclaration> declarations)
        {
            hintsCache = GetTextHintsInternal(declarations.ToArray())
                .OrderByDescending(h => h.Type)
                .ThenBy(h => h.Position)
                .ToList();
        }

        /// <summary>
        /// True for "data source label not used" and "expression output not used" port problems
        /// whose port the subscriber reports as previewed. It calls the event directly, so callers
        /// check for a handler first.
        /// </summary>
        private bool IsPreviewedPortProblem(Program.IProgramProblem issue)
        {
            return issue is Program.PortProblem portProblem &&
                (issue is Program.Problems.DataSourceLabelNotUsed ||
                issue is Program.Problems.ExpressionOutputNotUsed) && IsPortPreviewedRequest(portProblem.Port);
        }

        /// <summary>
        /// Lazily yields hints for each declaration in order: name, label, type, missing formula,
        /// program issues, verification errors, and coloring hints for variables. Enumerating it
        /// sets LabelColor on matched expressions as a side effect.
        /// </summary>
        private IEnumerable<TextHint> GetTextHintsInternal(ExpressionDeclaration[] declarations)
        {
            // Without expressions there is nothing to validate, so no hints are produced at all.
            if (!Expressions.Any())
            {
                yield break;
            }

            // Expressions exist but the text parsed into no declarations, which is reported as a
            // single syntax error at offset 0.
            if (declarations == null || declarations.Length == 0)
            {
                yield return new TextHint(ZENLEVIO.Common.Translator.Tr("Invalid formula definition"), 0, 1, TextHint.HintType.FormulaSyntaxError, null);
                yield break;
            }

            // One slot per declaration, holding its paired Expression or null for a declaration
            // that would become a new output.
            var matchedExpressions = MatchExpressions(Expressions, declarations);

            for (int declarationIndex = 0; declarationIndex < declarations.Length; declarationIndex++)
            {
                string outputName = null;
                string alias = null;

                if (declarations[declarationIndex].Name.IsValid)
                {
                    outputName = declarations[declarationIndex].Name.Text;

                    string message;
                    WelreVio.Expressions.IdentifierValidationResult validationResult;
                    // A paired declaration is validated against its own output; an unpaired one is
                    // validated statically against RepoItem.
                    bool isNameValid =
                        matchedExpressions[declarationIndex] == null
                            ? WelreVio.Expressions.ExpressionOutput.IsNameValid(outputName, RepoItem, out message, out validationResult)
                            : matchedExpressions[declarationIndex].Output.IsNameValid(outputName, out message, out validationResult);

                    if (!isNameValid)
                    {
                        yield return new TextHint(message, declarations[declarationIndex].Name.Position, declarations[declarationIndex].Name.Length, TextHint.HintType.FormulaSyntaxError, matchedExpressions[declarationIndex]?.Output);
                    }
                }
                else if (!declarations[declarationIndex].Label.IsValid)
                {
                    // A declaration with neither a valid name nor a valid label is flagged at its
                    // first character.
                    yield return new TextHint(ZENLEVIO.Common.Translator.Tr("Missing output name."), declarations[declarationIndex].StartIndex, 1, TextHint.HintType.FormulaSyntaxError, null);
                }

                if (declarations[declarationIndex].Label.IsMissing)
                {
                    yield return new TextHint(
                            ZENLEVIO.Common.Translator.Tr("Missing expected output label."),
                            declarations[declarationIndex].Label.Position, 1,
                            TextHint.HintType.FormulaSyntaxError, matchedExpressions[declarationIndex]?.Output);
                }
                else if (declarations[declarationIndex].Label.IsValid)
                {
                    alias = declarations[declarationIndex].Label.Text;

                    string message;
                    WelreVio.Expressions.IdentifierValidationResult validationResult;
                    bool isAliasValid =
                        matchedExpressions[declarationIndex] == null
                            ? WelreVio.Expressions.ExpressionOutput.IsAliasValid(alias, RepoItem, out message, out validationResult)
                            : matchedExpressions[declarationIndex].Output.IsAliasValid(alias, out message, out validationResult);

                    // Refreshes the label color from the current alias; an invalid alias produces
                    // an error hint and is then treated as absent.
                    if (matchedExpressions[declarationIndex] != null)
                    {
                        matchedExpressions[declarationIndex].LabelColor = DataSourceColorProvider.GetLabelColor(alias, matchedExpressions[declarationIndex].Output.Parent.Instance.ParentMacro);

                        if (!isAliasValid)
                        {
                            yield return new TextHint(message, declarations[declarationIndex].Label.Position, declarations[declarationIndex].Label.Length, TextHint.HintType.FormulaSyntaxError, matchedExpressions[declarationIndex].Output);
                            alias = null;
                        }
                    }

                    // A hint with empty text that carries the label color, so the label span is
                    // painted in it.
                    yield return new TextHint(string.Empty, declarations[declarationIndex].Label.Position, declarations[declarationIndex].Label.Length,
                        matchedExpressions[declarationIndex]?.LabelColor, TextHint.HintType.Info, matchedExpressions[declarationIndex]?.Output);

                    // A declaration without a name is named "out" plus its label, the same rule
                    // Update uses; label "Temp" gives "outTemp".
                    if (string.IsNullOrEmpty(outputName))
                    {
                        outputName = "out" + alias;
                    }
                }

                string resultTypeName = null;

                // A non-null TypeCache other than UnknownType means Update could not apply the
                // type cleanly. A valid cached type means the type broke connections, and the hint
                // goes on the expression span when the type was deduced or on the type span when
                // it was written; an invalid cached type with a well-formed type name means the
                // name is not a known data type.
                if (matchedExpressions[declarationIndex] != null && matchedExpressions[declarationIndex].TypeCache != null
                    && !declarations[declarationIndex].Type.IsMissing && matchedExpressions[declarationIndex].TypeCache != WelreVio.PinDataType.UnknownType)
                {
                    if (matchedExpressions[declarationIndex].TypeCache.IsValid)
                    {
                        if (declarations[declarationIndex].Type.IsEmpty)
                        {
                            yield return new TextHint(ZENLEVIO.Common.Translator.Tr("Deduced type '{0}' makes existing connection(s) invalid.", matchedExpressions[declarationIndex].TypeCache.GetTypeName()), declarations[declarationIndex].Expression.Position, declarations[declarationIndex].Expression.Length, TextHint.HintType.Info, matchedExpressions[declarationIndex].Output);
                        }
                        else
                        {
                            yield return new TextHint(ZENLEVIO.Common.Translator.Tr("Type '{0}' makes existing connection(s) invalid.", matchedExpressions[declarationIndex].TypeCache.GetTypeName()), declarations[declarationIndex].Type.Position, declarations[declarationIndex].Type.Length, TextHint.HintType.Info, matchedExpressions[declarationIndex].Output);
                        }
                    }
                    else if(declarations[declarationIndex].Type.IsValid)
                    {
                        yield return new TextHint($"{ZENLEVIO.Common.Translator.Tr("{0} is not a valid Data Type", declarations[declarationIndex].Type.Text)}", declarations[declarationIndex].Type.Position, declarations[declarationIndex].Type.Length,
                            TextHint.HintType.FormulaSyntaxError, matchedExpressions[declarationIndex].Output);
                    }
                }
                else if (!declarations[declarationIndex].Type.IsEmpty)
                {
                    // A type separator with no type name after it is a syntax error.
                    if (declarations[declarationIndex].Type.IsMissing)
                    {
                        yield return new TextHint(ZENLEVIO.Common.Translator.Tr("Missing expected type name."), declarations[declarationIndex].Type.Position, 1,
                            TextHint.HintType.FormulaSyntaxError, matchedExpressions[declarationIndex]?.Output);
                    }
                    else
                    {
                        TextHint typeVerification;
                        try
                        {
                            // Explicit types not covered by TypeCache are resolved here; invalid
                            // or generic types produce an error, and an exception from resolution
                            // becomes an error hint carrying its message.
                            var dataType = GetDeclaredType(declarations[declarationIndex].Type);

                            if (!dataType.IsValid)
                            {
                                typeVerification = new TextHint($"{ZENLEVIO.Common.Translator.Tr("{0} is not a valid Data Type", declarations[declarationIndex].Type.Text)}", declarations[declarationIndex].Type.Position,
                                    declarations[declarationIndex].Type.Length, TextHint.HintType.FormulaSyntaxError, matchedExpressions[declarationIndex]?.Output);
                            }
                            else if (dataType.IsGeneric)
                            {
                                typeVerification = new TextHint(ZENLEVIO.Common.Translator.Tr("Formula output type cannot be generic."), declarations[declarationIndex].Type.Position,
                                    declarations[declarationIndex].Type.Length, TextHint.HintType.FormulaSyntaxError, matchedExpressions[declarationIndex]?.Output);
                            }
                            else
                            {
                                resultTypeName = dataType.GetTypeName();
                                typeVerification = TextHint.Empty;
                            }
                        }
                        catch (Exception ex)
                        {
                            typeVerification = new TextHint(ex.Message, declarations[declarationIndex].Type.Position,
                                declarations[declarationIndex].Type.Length, TextHint.HintType.FormulaSyntaxError, matchedExpressions[declarationIndex]?.Output);
                        }

                        if (!typeVerification.IsEmpty)
                        {
                            yield return typeVerification;
                        }
                    }
                }

                // A declaration without a formula is a warning rather than an error.
                if (declarations[declarationIndex].Expression.IsMissing)
                {
                    yield return new TextHint(ZENLEVIO.Common.Translator.Tr("Missing formula definition"), declarations[declarationIndex].Expression.Position, 1,
                        TextHint.HintType.Warning, matchedExpressions[declarationIndex]?.Output);
                }
                else if (!declarations[declarationIndex].Expression.IsEmpty && matchedExpressions[declarationIndex] != null)
                {
                    // Issues come from the program instance output that corresponds to the paired
                    // output.
                    var filterInstance = RepoItem.Instance.FindOutput(matchedExpressions[declarationIndex].Output);

                    if (filterInstance != null)
                    {
                        // Keeps problems selected by Warning.AndLower that are not ignored;
                        // previewed-port "not used" problems are removed only when a handler is
                        // attached.
                        var problems = filterInstance.GetIssues(Program.ProgramProblemLevelExtensions.AndLower(Program.ProgramProblemLevel.Warning)).Where(issue => !issue.IsIgnored).ToList();

                        if (IsPortPreviewedRequest != null)
                        {
                            problems.RemoveAll(IsPreviewedPortProblem);
                        }

                        // Program issues are shown on the name when it is valid, else on the
                        // label, else on the expression.
                        var validationSpan = declarations[declarationIndex].Name.IsValid ? declarations[declarationIndex].Name :
                                declarations[declarationIndex].Label.IsValid ? declarations[declarationIndex].Label : declarations[declarationIndex].Expression;

                        foreach (var problem in problems)
                        {
                            yield return new TextHint(problem.ProblemDescription, validationSpan.Position, validationSpan.Length,
                                problem.Level == Program.ProgramProblemLevel.Error ? TextHint.HintType.DeclarationError : TextHint.HintType.Info, matchedExpressions[declarationIndex]?.Output);
                        }
                    }

                    var verificationResult = matchedExpressions[declarationIndex].Output.VerificationResults;

                    if (resultTypeName == null && matchedExpressions[declarationIndex].Output.Type != null && matchedExpressions[declarationIndex].Output.Type.IsValid)
                    {
                        resultTypeName = matchedExpressions[declarationIndex].Output.Type.GetTypeName();
                    }

                    if (verificationResult != null)
                    {
                        // Verification errors carry offsets relative to the formula text; adding
                        // the expression's start maps them into the editor, so offset 4 in an
                        // expression starting at 20 lands at 24.
                        foreach (var check in verificationResult.Errors)
                        {
                            var start = check.SourceLocation + declarations[declarationIndex].Expression.Position;
                            var length = check.SourceLength;

                            yield return new TextHint(check.Message, start, length, matchedExpressions[declarationIndex]?.Output);
                        }

                        if (matchedExpressions[declarationIndex] != null)
                        {
                            using (var enumerator = verificationResult.VariableUsePoints.GetEnumerator())
                            {
                                while (enumerator.MoveNext())
                                {
                                    var varocc = enumerator.Current;

                                    string labelName = null;

                                    // Names starting with "in" or "out" are mapped to the alias of
                                    // the input or output whose alias-or-name matches
                                    // case-insensitively; any other name is used as its own label.
                                    // Only names that end up with a label get a color hint.
                                    if (varocc.Name.StartsWith("in"))
                                    {
                                        labelName = RepoItem.Inputs.Where(_input => string.Equals(_input.AliasOrName, varocc.Name, StringComparison.OrdinalIgnoreCase)).FirstOrDefault()?.Alias;
                                    }
                                    else if (varocc.Name.StartsWith("out"))
                                    {
                                        labelName = RepoItem.Outputs.Where(_output => string.Equals(_output.AliasOrName, varocc.Name, StringComparison.OrdinalIgnoreCase)).FirstOrDefault()?.Alias;
                                    }
                                    else
                                    {
                                        labelName = varocc.Name;
                                    }

                                    if (!string.IsNullOrEmpty(labelName))
                                    {
                                        Color color = DataSourceColorProvider.GetLabelColor(labelName, matchedExpressions[declarationIndex].Output.Parent.Instance.ParentMacro);

                                        // Use points are relative to the formula, so they are
                                        // shifted by the expression's start; the hint length is
                                        // the label's length.
                                        int start = varocc.Start + declarations[declarationIndex].Expression.Position;
                                        yield return new TextHint(string.Empty, start, labelName.Length, color, TextHint.HintType.Info, null);
                                    }
                                }
                            }
                        }

                        verificationResult = null;
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Resolves a declared type name to a PinDataType. A name that is not valid as written is
        /// retried with the exact spelling of a type-environment name that matches
        /// case-insensitively. Any exception gives UnknownType.
        /// </summary>
        public WelreVio.PinDataType GetDeclaredType(Declaration typeDeclaration)
        {
            try
            {
                var dataType = new WelreVio.PinDataType(typeDeclaration.Text);

                if (!dataType.IsValid)
                {
                    var typeName = Garmetra.Type.Env.GetTypes()
                        .Where(t => string.Equals(t, typeDeclaration.Text, StringComparison.OrdinalIgnoreCase))
                        .FirstOrDefault();

                    if (!string.IsNullOrEmpty(typeName))
                    {
                        dataType = new WelreVio.PinDataType(typeName);
                    }
                }

                return dataType;
            }
            catch (Exception)
            {
                return WelreVio.PinDataType.UnknownType;
            }
        }

        /// <summary>
        /// Only AutoTextBox controls are refreshed; other controls are ignored.
        /// </summary>
        public void Update(Control control)
        {
            if (control is AutoTextBox textBox)
            {
                Update(textBox);
            }
        }

        /// <summary>
        /// Copies the editor's state from its model copy into a live filter instance. It returns
        /// early when the instance already uses RepoItem, and also when inputs and expression
        /// outputs are unchanged by name, type, formula, explicit-type flag and label. Otherwise it
        /// replays queued renames, then creates, updates, removes and reorders outputs, all inside
        /// a change transaction.
        /// </summary>
        public void UpdateRepoItem(Program.FilterInstance  instance)
        {
            if (instance.FilterType == RepoItem)
            {
                return;
            }

            // Differing input or output counts are enough to force synchronization.
            bool needsToBeSynchronized =  instance.FilterType.Inputs.Count != RepoItem.Inputs.Count ||
                  instance.FilterType.Outputs.Count != RepoItem.Outputs.Count;

            // Inputs are compared pairwise in order by name and type.
            for (int i = 0; !needsToBeSynchronized && i < RepoItem.Inputs.Count; i++)
            {
                needsToBeSynchronized
                    = instance.FilterType.Inputs[i].Name != RepoItem.Inputs[i].Name
                    || instance.FilterType.Inputs[i].Type != RepoItem.Inputs[i].Type;
            }

            // Outputs are compared pairwise up to the shorter of RepoItem's outputs and the
            // expression list; a non-expression output or any pending TypeCache forces
            // synchronization, as does a difference in label presence or label text.
            for (int i = 0; !needsToBeSynchronized && i < RepoItem.Outputs.Count && i < expressions.Count; i++)
            {
                if (!(instance.FilterType.Outputs[i] is WelreVio.Expressions.ExpressionOutput exprOutput))
                {
                    needsToBeSynchronized = true;
                    break;
                }

                needsToBeSynchronized
                      = expressions[i].TypeCache != null
                    || !string.Equals(instance.FilterType.Outputs[i].Name, RepoItem.Outputs[i].Name, StringComparison.Ordinal)
                    || instance.FilterType.Outputs[i].Type != RepoItem.Outputs[i].Type
                    || exprOutput.Formula != RepoItem.Outputs[i].Formula
                    || exprOutput.HasExplicitType != RepoItem.Outputs[i].HasExplicitType
                    || (instance.Outputs[i].HasLabel != !string.IsNullOrEmpty(expressions[i].Output.Alias))
                    || (instance.Outputs[i].HasLabel && instance.Outputs[i].DataSourceLabel != expressions[i].Output.Alias);
            }

            if (!needsToBeSynchronized)
            {
                return;
            }

            // The instance's own repo item is the target; interface automation stays suspended
            // until the finally block so the many edits below are resynchronized once.
            WelreVio.Expressions.ExpressionRepoItem targetRepoItem = instance.FilterType as WelreVio.Expressions.ExpressionRepoItem;

            try
            {
                targetRepoItem.SuspendInterfaceAutomation();
                // The change transaction, and the undo transaction when an undo engine is active,
                // group all following edits; the finally block closes them in reverse order.
                instance.ParentProgram.ChangeService.BeginTransaction();

                if (instance.ParentProgram.ChangeService.IsUndoEngineActive)
                {
                    instance.ParentProgram.ChangeService.UndoEngine.BeginTransaction();
                }

                // Renames are replayed first, by old name, on the instance outputs, so the
                // name-based matching below finds outputs that were renamed in the editor. Renames
                // of expressions that were later deleted are dropped.
                while (renames.Any())
                {
                    var op = renames.Dequeue();

                    if (expressions.Contains(op.Expression))
                    {
                        if (instance.FindOutput(op.OldName)?.OutputType is WelreVio.Expressions.ExpressionOutput instanceOutput)
                        {
                            instanceOutput.Name = op.NewName;
                        }
                    }
                }

                // Records which target output each expression claimed, so outputs sharing a name
                // are each used at most once.
                var destOutputMap = new Dictionary<WelreVio.Expressions.ExpressionOutput, Expression>();

                for (int i = 0; i < expressions.Count; i++)
                {
                    var sourceOutput = expressions[i].Output;
                    var destOutput = targetRepoItem.Outputs.FirstOrDefault(o => o.Name == sourceOutput.Name && !destOutputMap.ContainsKey(o));
                    // A cached type other than UnknownType wins over the copy's output type, so a
                    // declared type that was not applied cleanly in the copy still reaches the
                    // target.
                    var type = expressions[i].TypeCache;

                    if (type == null || type == WelreVio.PinDataType.UnknownType)
                    {
                        type = sourceOutput.Type;
                    }

                    var alias = expressions[i].Output.Alias;

                    if (destOutput == null)
                    {
                        // Expressions without a matching target output get a new one; Declaration
                        // must be set here because its Type decides HasExplicitType.
                        destOutput = targetRepoItem.AddOutput(sourceOutput.Name, type, sourceOutput.Formula, alias, expressions[i].Declaration.Type.IsValid);
                    }
                    else
                    {
                        destOutput.Name = sourceOutput.Name;
                        destOutput.Formula = sourceOutput.Formula;
                        destOutput.Type = type;
                        destOutput.Alias = alias;
                        destOutput.HasExplicitType = expressions[i].Declaration.Type.IsValid;
                    }

                    var filterInstance = instance.FindOutput(destOutput);
                    if (filterInstance != null)
                    {
                        // An empty alias clears the instance output's label instead of setting an
                        // empty one.
                        filterInstance.DataSourceLabel = expressions[i].Output.Alias == string.Empty ? null : expressions[i].Output.Alias;
                    }

                    destOutputMap[destOutput] = expressions[i];
                }

                // Target outputs no expression claimed are removed.
                foreach (var o in targetRepoItem.Outputs.Where(o => !destOutputMap.ContainsKey(o)).ToList())
                {
                    o.Remove();
                }

                // Reorders target outputs to the expression order, found by equal name and
                // formula; Move takes a relative offset, so an output at index 3 that belongs at 1
                // moves by -2.
                foreach (var output in targetRepoItem.Outputs.ToList())
                {
                    int destIndex = expressions.FindIndex(e => string.Equals(e.Output.Name, output.Name) && string.Equals(e.Output.Formula, output.Formula));
                    int sourceIndex = targetRepoItem.Outputs.IndexOf(output);

                    if (sourceIndex != destIndex)
                    {
                        output.Move(destIndex - sourceIndex);
                    }
                }
            }
            finally
            {
                // Resumes automation with false and then resyncs the whole interface, even when an
                // edit above threw.
                targetRepoItem.ResumeInterfaceAutomation(false);
                targetRepoItem.ResyncInterface(Program.InterfaceChanges.All);

                if (instance.ParentProgram.ChangeService.IsUndoEngineActive)
                {
                    instance.ParentProgram.ChangeService.UndoEngine.EndTransaction();
                }
                instance.ParentProgram.ChangeService.EndTransaction();
            }
        }

        /// <summary>
        /// Builds an internal input name from a label; "Temp" gives "in__Temp__", the form
        /// TemporaryInputName recognizes.
        /// </summary>
        internal static string GenerateInternalInputName(string label)
        {
            return "in__" + label + "__";
        }

        /// <summary>
        /// Pairs declarations with expressions and returns one slot per declaration, null where
        /// nothing matched; each expression is used at most once. The first pass uses equality with
        /// the stored Declaration and then narrowing filters; the second pass assigns leftovers by
        /// position.
        /// </summary>
        private Expression[] MatchExpressions(IEnumerable<Expression> expressions, IEnumerable<ExpressionDeclaration> declarations)
        {
            List<Expression> matched = expressions.ToList();
            Nullable<ExpressionDeclaration>[] remainingDeclarations = declarations.Select(d => (Nullable<ExpressionDeclaration>)d).ToArray();
            // Counting is done after the materialization above, so declarations is enumerated
            // several times and must give the same sequence each time.
            Expression[] matchedExpressions = new Expression[declarations.Count()];

            int declarationIndex = 0;
            foreach (var declaration in declarations)
            {
                // Once every expression has been claimed, the remaining declarations keep null
                // slots.
                if (!matched.Any())
                {
                    break;
                }

                // Exact equality with an expression's last declaration wins first, which keeps
                // pairings stable while the text is unchanged.
                matchedExpressions[declarationIndex] = matched
                    .Where(re => declaration.Equals(re.Declaration))
                    .FirstOrDefault();

                if (matchedExpressions[declarationIndex] == null)
                {
                    // Starts from all unclaimed expressions and narrows by name, then by label,
                    // type name and formula, all case-insensitive. A later filter runs only while
                    // the candidate count is not exactly one, and a set that has become empty
                    // stays empty.
                    HashSet<Expression> matchedByName = new HashSet<Expression>(matched);

                    if (declaration.Name.IsValid)
                    {
                        matchedByName.IntersectWith(matched.Where(e => e != null).Where(e => string.Equals(e.Output.Name, declaration.Name.Text, StringComparison.OrdinalIgnoreCase)));
                    }

                    if (matchedByName.Count != 1 && declaration.Label.IsValid)
                    {
                        matchedByName.IntersectWith(matched.Where(e => e != null).Where(e => string.Equals(e.Output.Alias, declaration.Label.Text, StringComparison.OrdinalIgnoreCase)));
                    }

                    if (matchedByName.Count != 1 && declaration.Type.IsValid)
                    {
                        matchedByName.IntersectWith(matched.Where(e => e != null).Where(e => string.Equals(e.Output.Type.GetTypeName(), declaration.Type.Text, StringComparison.OrdinalIgnoreCase)));
                    }

                    if (matchedByName.Count != 1)
                    {
                        matchedByName.IntersectWith(matched.Where(e => e != null).Where(e => string.Equals(e.Output.Formula, declaration.Expression.Text, StringComparison.OrdinalIgnoreCase)));
                    }

                    // When several candidates survive every filter, one of them is taken in
                    // HashSet enumeration order.
                    matchedExpressions[declarationIndex] = matchedByName.FirstOrDefault();
                }

                if (matchedExpressions[declarationIndex] != null)
                {
                    matched.Remove(matchedExpressions[declarationIndex]);
                    remainingDeclarations[declarationIndex] = null;
                }
                ++declarationIndex;
            }

            // Positional fallback for declarations still unpaired. For declarations [renamed A, B]
            // and expressions [A, B], B pairs by name in the first pass, and slot 0 then takes
            // expression 0, so a renamed output keeps its identity.
            if (remainingDeclarations.Where(d => d.HasValue).Any())
            {
                for (int i = 0; i < matchedExpressions.Length; i++)
                {
                    if (matchedExpressions[i] == null)
                    {
                        int bestMatch = i;
                        // When declaration i was already consumed by an earlier fallback, the
                        // nearest still-unpaired declaration index is used instead.
                        if (!remainingDeclarations[i].HasValue)
                        {
                            bestMatch = declarations
                                .Select((d, index) => index)
                                .Where(index => remainingDeclarations[index].HasValue)
                                .OrderBy(index => Math.Abs(index - i))
                                .FirstOrDefault();
                        }

                        // The expression at that index is taken only if it is still unclaimed.
                        var e1 = expressions.ElementAtOrDefault(bestMatch);
                        if (e1 != null && matched.Contains(e1))
                        {
                            matchedExpressions[i] = e1;
                            matched.Remove(e1);
                            remainingDeclarations[bestMatch] = null;
                        }
                    }
                }
            }

            return matchedExpressions;
        }

        /// <summary>
        /// Full refresh from the control's text. It parses declarations and marks alternate ones,
        /// and when editable it rewrites the copied repo item's outputs to match the text. It then
        /// resets verification caches, rebuilds hints, marks declarations with problems, and
        /// restyles.
        /// </summary>
        private void Update(AutoTextBox control)
        {
            hintsCache = null;

            using (var tokenizer = new DeclarationTokenizer(control.Text, ExpressionDeclaration.KnownOperators))
            {
                var declarations = ExpressionDeclaration.ParseDeclarations(tokenizer).ToList();

                var lastPos = 0;

                // -1 removes every marker from every line before they are reapplied.
                control.MarkerDeleteAll(-1);

                // Adds the marker to every line that the declaration spans.
                void markDeclaration(ExpressionDeclaration declaration, int markerId)
                {
                    var startLine = control.LineFromPosition(declaration.StartIndex);
                    var endLine = control.LineFromPosition(declaration.EndIndex);

                    for (int line = startLine; line <= endLine; ++line)
                    {
                        control.Lines[line].MarkerAdd(markerId);
                    }
                }

                // Unknown outputs get -1 and so sort before all known ones when outputs are
                // reordered.
                int getIndexOfOutput(WelreVio.Expressions.ExpressionOutput o)
                    => expressions.FindIndex(e => string.Equals(e.Output.Name, o.Name));

                foreach (var declaration in declarations)
                {
                    // Marker 0 goes on every second declaration (indices 1, 3, 5, ...).
                    if (lastPos % 2 == 1)
                    {
                        markDeclaration(declaration, 0);
                    }

                    ++lastPos;
                }
                
                if (!Readonly)
                {
                    try
                    {
                        // Interface automation is suspended while outputs are added, renamed,
                        // removed and moved, and the finally block resyncs once.
                        RepoItem.SuspendInterfaceAutomation();

                        bool isChanged = false;

                        var newExpressions = MatchExpressions(Expressions, declarations).ToList();

                        for (int i = 0; i < declarations.Count; i++)
                        {
                            var declaration = declarations[i];

                            var expression = newExpressions[i];
                            // A missing or empty formula part is stored as an empty string.
                            var formula = !declaration.Expression.IsEmpty && !declaration.Expression.IsMissing ? declaration.Expression.Text : string.Empty;

                            string outputName = null;
                            string alias = null;
                            if (!declaration.Label.IsEmpty && !declaration.Label.IsMissing)
                            {
                                alias = declaration.Label.Text;

                                WelreVio.Expressions.IdentifierValidationResult IsValidAliasOn()
                                {
                                    if (expression != null)
                                    {
                                        expression.Output.IsAliasValid(alias, out var ignored, out var result);
                                        return result;
                                    }
                                    else
                                    {
                                        WelreVio.Expressions.ExpressionOutput.IsAliasValid(alias, RepoItem, out var ignored, out var result);
                                        return result;
                                    }
                                }

                                // A label already in use gets a number appended, starting at 2:
                                // "T" becomes "T2", then "T3", until it is free. Any other invalid
                                // result drops the label.
                                for (int number = 2; IsValidAliasOn() == WelreVio.Expressions.IdentifierValidationResult.AlreadyInUse; ++number)
                                {
                                    alias = string.Format("{0}{1}", declaration.Label.Text, number);
                                }

                                if (IsValidAliasOn() != WelreVio.Expressions.IdentifierValidationResult.Valid)
                                {
                                    alias = null;
                                }
                            }

                            // Output name comes from the declaration, otherwise "out" plus the
                            // label. A bare "out" becomes "outName", and a name in use is numbered
                            // from its prefix, so "outT" becomes "outT2" while "outName" falls
                            // back to "out2".
                            if (declaration.Name.IsValid || !string.IsNullOrEmpty(alias))
                            {
                                var outputNamePrefix = declaration.Name.IsValid ? declaration.Name.Text : "out" + alias;

                                outputName = outputNamePrefix;

                                WelreVio.Expressions.IdentifierValidationResult IsValidNameOn()
                                {
                                    if (expression != null)
                                    {
                                        expression.Output.IsNameValid(outputName, out var ignored, out var result);
                                        return result;
                                    }
                                    else
                                    {
                                        WelreVio.Expressions.ExpressionOutput.IsNameValid(outputName, RepoItem, out var ignored, out var result);
                                        return result;
                                    }
                                }

                                if (string.Equals("out", outputName, StringComparison.OrdinalIgnoreCase))
                                {
                                    outputName += "Name";
                                }

                                for (int number = 2; IsValidNameOn() == WelreVio.Expressions.IdentifierValidationResult.AlreadyInUse; ++number)
                                {
                                    outputName = $"{outputNamePrefix}{number}";
                                }

                                if (IsValidNameOn() != WelreVio.Expressions.IdentifierValidationResult.Valid)
                                {
                                    outputName = null;
                                }
                            }

                            // A declaration with no paired expression becomes a new output only
                            // when it has a name and either a type or a formula.
                            if (expression == null)
                            {
                                if (!string.IsNullOrEmpty(outputName) && (!declaration.Type.IsEmpty && !declaration.Type.IsMissing || !declaration.Expression.IsEmpty))
                                {
                                    var type = declaration.Type.IsValid ? GetDeclaredType(declaration.Type) : WelreVio.PinDataType.UnknownType;
                                    expression = new Expression(RepoItem.AddOutput(outputName, type, formula, alias, declaration.Type.IsValid)) { Declaration = declaration };
                                    // AddOutput appends, so the new output sits at Count-1 and a
                                    // relative move of i-Count+1 brings it to index i; with 5
                                    // outputs and i=1 it moves by -3.
                                    expression.Output.Move(i - RepoItem.Outputs.Count + 1);

                                    // Inserted at the declaration's index, clamped to the list
                                    // end, so the list roughly follows the text until the sort
                                    // below.
                                    expressions.Insert(Math.Min(expressions.Count, i), expression);
                                    isChanged |= true;
                                }
                            }
                            else
                            {
                                // A name is applied only when the output accepts it as valid.
                                if (expression.Output.IsNameValid(outputName, out string message, out WelreVio.Expressions.IdentifierValidationResult result))
                                {
                                    if (!string.Equals(expression.Output.Name, outputName, StringComparison.Ordinal))
                                    {
                                        isChanged = true;

                                        // The rename is queued only when the old name belongs to
                                        // exactly one expression, so UpdateRepoItem's lookup by
                                        // old name cannot hit the wrong output.
                                        if (expressions.Where(e => string.Equals(e.Output.Name, expression.Output.Name)).Count() == 1)
                                        {
                                            renames.Enqueue(new RenameOperands(expression, outputName));
                                        }
                                    }

                                    expression.Output.Name = outputName;

                                }

                                // Alias and formula differences are recorded before assignment;
                                // the alias itself is changed only when the output accepts it.
                                isChanged |= !string.Equals(expression.Output.Alias, alias, StringComparison.Ordinal) ||
                                             !string.Equals(expression.Output.Formula, formula);

                                if (expression.Output.IsAliasValid(alias, out var anotherMessage, out var anotherResult))
                                {
                                    expression.Output.Alias = alias;
                                }

                                expression.Output.Formula = formula;
                                expression.Declaration = declaration;

                                WelreVio.PinDataType oldType = expression.Output.Type;

                                // Type handling is skipped only when the type part is present but
                                // missing. With no type part the type becomes UnknownType, and a
                                // written type is resolved through GetDeclaredType.
                                if (declaration.Type.IsEmpty || !declaration.Type.IsMissing)
                                {
                                    var newType = declaration.Type.IsEmpty ? WelreVio.PinDataType.UnknownType : GetDeclaredType(declaration.Type);

                                    try
                                    {
                                        // TypeCache is cleared for a valid type and otherwise
                                        // keeps the rejected type; any broken connection, or an
                                        // exception from the assignment, also keeps newType cached
                                        // for hints and UpdateRepoItem.
                                        expression.Output.Type = newType;
                                        if (newType.IsValid)
                                        {
                                            expression.TypeCache = null;
                                        }
                                        else
                                        {
                                            expression.TypeCache = newType;
                                        }

                                        expression.Output.HasExplicitType = declaration.Type.IsValid;

                                        var filterInstanceOutput = expression.Output.Parent.Instance.FindOutput(expression.Output);

                                        if (filterInstanceOutput != null)
                                        {
                                            if (filterInstanceOutput.IsConnected)
                                            {
                                                if (filterInstanceOutput.Connections.Where(c => c.IsBroken).Any())
                                                {
                                                    expression.TypeCache = newType;
                                                }
                                            }
                                        }
                                    }
                                    catch
                                    {
                                        expression.TypeCache = newType;
                                    }
                                }

                                // A change in the output's type also counts, and any change drops
                                // the expression's cached verification results.
                                isChanged |= oldType != expression.Output.Type;

                                if (isChanged)
                                {
                                    expression.ResetContext();
                                }
                            }

                            if (expression != null)
                            {
                                newExpressions[i] = expression;
                            }
                        }

                        // Expressions no longer paired with a declaration are removed together
                        // with their outputs; iterating backwards keeps the remaining indices
                        // valid during RemoveAt.
                        for (int i = this.expressions.Count - 1; i >= 0; --i)
                        {
                            if (!newExpressions.Contains(this.expressions[i]))
                            {
                                this.expressions[i].Output.Remove();
                                this.expressions.RemoveAt(i);
                            }
                        }

                        // Every remaining expression appears in newExpressions, so sorting by that
                        // index puts the list in declaration order.
                        this.expressions.Sort((e1, e2) => newExpressions.IndexOf(e1).CompareTo(newExpressions.IndexOf(e2)));

                        // Then RepoItem's outputs are moved to the same order; the ordering is
                        // materialized first because Move changes the collection.
                        foreach (var item in RepoItem.Outputs.OrderBy(getIndexOfOutput)
                            .Select((o, destIndex) => new { Output = o, DestIndex = destIndex}).ToList())
                        {
                            var sourceIndex = RepoItem.Outputs.IndexOf(item.Output);
                            if (sourceIndex != item.DestIndex)
                            {
                                item.Output.Move(item.DestIndex - sourceIndex);
                            }
                        }
                    }
                    finally
                    {
                        RepoItem.ResumeInterfaceAutomation(false);
                        RepoItem.ResyncInterface(Program.InterfaceChanges.All);
                    }
                }

                // Caches are reset for every expression, including in read-only mode, so hints and
                // colors are recomputed against current state.
                foreach (var expression in Expressions)
                {
                    expression.ResetContext();
                }

                // Hints must be rebuilt before the loop below, which reads them to choose markers.
                UpdateHints(declarations);

                foreach (var declaration in declarations)
                {
                    // Hints whose position falls within the declaration's start and end,
                    // inclusive.
                    var hints = Hints.Where(h => h.Position >= declaration.StartIndex && !(h.Position > declaration.EndIndex));

                    // Errors and warnings give marker 2; otherwise informational hints give marker
                    // 1.
                    if (hints.Where(h => h.Type == TextHint.HintType.FormulaSyntaxError || h.Type == TextHint.HintType.Warning).Any())
                    {
                        markDeclaration(declaration, 2);
                    }
                    else if (hints.Where(h => h.Type == TextHint.HintType.Info).Any())
                    {
                        markDeclaration(declaration, 1);
                    }
                }

                // Style clears all document styling, so Colorize must run after it.
                Style(control);
                Colorize(control);
            }
        }

        public void Style(Control control)
        {
            if (control is ScintillaNET.Scintilla scintilla)
            {
                Style(scintilla);
            }
        }

        /// <summary>
        /// Resets every style to the editor font in black, configures the custom styles, and clears
        /// existing styling so Colorize starts from plain text.
        /// </summary>
        private void Style(ScintillaNET.Scintilla control)
        {
            control.StyleResetDefault();
            control.Styles[ScintillaNET.Style.Default].Font = TallaRo.Controls.Drawing.EditorFonts.Expression.Name;
            control.Styles[ScintillaNET.Style.Default].SizeF = TallaRo.Controls.Drawing.EditorFonts.Expression.SizeInPoints;
            control.Styles[ScintillaNET.Style.Default].ForeColor = Color.Black;

            // StyleClearAll copies the default style to all styles, which is why the font is set
            // before it and the custom colors after it.
            control.StyleClearAll();

            control.Styles[ExpressionStyles.TextualOperator].ForeColor = TextualOperatorColor;
            control.Styles[ExpressionStyles.String].ForeColor = Color.FromArgb(0xA3, 0x15, 0x15); // red
            control.Styles[ExpressionStyles.Type].ForeColor = Color.FromArgb(0x2B, 0x91, 0xAF); //teal
            control.Styles[ExpressionStyles.Constant].ForeColor = Color.Blue;
            control.Styles[ExpressionStyles.Variable].ForeColor = Color.OliveDrab;
            control.Styles[ExpressionStyles.DeclarationName].Bold = true;
            control.Styles[ExpressionStyles.Hidden].ForeColor = Color.Gray;
            control.ClearDocumentStyle();
        }

        /// <summary>
        /// Styles a range clamped to the text length and ignores ranges that are empty or start
        /// before 0; start 10 with length 5 on 12 characters styles 10 and 11.
        /// </summary>
        private void ApplyStyle(ScintillaNET.Scintilla control, int start, int length, int style)
        {
            int stop = Math.Min(start + length, control.TextLength);
            if (stop > control.TextLength || (start >= stop || start < 0))
            {
                return;
            }

            control.StartStyling(start);
            control.SetStyling(stop - start, style);
        }

        /// <summary>
        /// Finds the expression for a declaration by exact, case-sensitive output name, else by
        /// alias; it returns null when neither part is present or nothing matches.
        /// </summary>
        private Expression FindExpression(ExpressionDeclaration declaration)
        {
            if (!declaration.Name.IsEmpty && !declaration.Name.IsMissing)
            {
                return Expressions.Where(e => string.Equals(e.Output.Name, declaration.Name.Text)).FirstOrDefault();
            }
            else if (!declaration.Label.IsEmpty && !declaration.Label.IsMissing)
            {
                return Expressions.Where(e => string.Equals(e.Output.Alias, declaration.Label.Text)).FirstOrDefault();
            }
            return null;
        }

        /// <summary>
        /// Applies styles per declaration: bold name, type color, gray for hidden outputs without
        /// issues, and then token styles inside the formula.
        /// </summary>
        private void Colorize(ScintillaNET.Scintilla control)
        {
            var declarations = ExpressionDeclaration.ParseDeclarations(control.Text);

            foreach (var declaration in declarations)
            {
                var expression = FindExpression(declaration);

                if (!declaration.Name.IsEmpty)
                {
                    ApplyStyle(control, declaration.Name.Position, declaration.Name.Length, ExpressionStyles.DeclarationName);
                }

                if (!declaration.Type.IsEmpty)
                {
                    ApplyStyle(control, declaration.Type.Position, declaration.Type.Length, ExpressionStyles.Type);
                }

                if (expression != null)
                {
                    // A hidden output without issues grays out the whole declaration; later token
                    // styling can override parts of that range.
                    if (expression.Output.Parent.Instance.FindOutput(expression.Output) is var output && output != null && output.IsHidden && !output.HasIssues())
                    {
                        ApplyStyle(control, declaration.StartIndex, declaration.EndIndex - declaration.StartIndex, ExpressionStyles.Hidden);
                    }
                }

                // Textual operators and string constants are styled for every declaration;
                // literals need the paired expression and one verification context per
                // declaration, created on first use and disposed in the finally block.
                if (!declaration.Expression.IsEmpty)
                {
                    WelreVio.Expressions.VerificationContext verificationContext = null;
                    DeclarationTokenizer tokenizer = null;

                    try
                    {
                        tokenizer = new DeclarationTokenizer(declaration.Expression.Text, ExpressionDeclaration.KnownOperators);

                        while (tokenizer.MoveNext())
                        {
                            switch (tokenizer.Current.Type)
                            {
                            case DeclarationTokenType.Operator:
                                if (char.IsLetter(tokenizer.Current.Text[0]))
                                {
                                    ApplyStyle(control, tokenizer.Current.Position + declaration.Expression.Position, tokenizer.Current.Text.Length, ExpressionStyles.TextualOperator);
                                }
                                break;
                            case DeclarationTokenType.StringConstant:
                                ApplyStyle(control, tokenizer.Current.Position + declaration.Expression.Position, tokenizer.Current.Text.Length, ExpressionStyles.String);
                                break;
                            case DeclarationTokenType.Literal:
                                if (expression != null)
                                {
                                    if (verificationContext == null)
                                    {
                                        verificationContext = expression.CreateVerificationContext();
                                    }

                                    // Identifiers are looked up case-insensitively among the
                                    // context's identifiers; unknown literals keep the default
                                    // style.
                                    var info = verificationContext.IdentifiersInfo.FirstOrDefault(id => string.Equals(id.Name, tokenizer.Current.Text, StringComparison.OrdinalIgnoreCase));

                                    if (info != null)
                                    {
                                        int? styleId = null;
                                        switch (info.Type)
                                        {
                                        case WelreVio.Expressions.IdentifierType.DataSource:
                                        case WelreVio.Expressions.IdentifierType.NameOutput:
                                            // Data sources and outputs are styled as variables
                                            // only when their names begin with "in" or "out".
                                            if (info.Name.StartsWith("in") || info.Name.StartsWith("out"))
                                            {
                                                styleId = ExpressionStyles.Variable;
                                            }
                                            break;
                                        case WelreVio.Expressions.IdentifierType.Function:
                                        case WelreVio.Expressions.IdentifierType.Type:
                                            styleId = ExpressionStyles.Type;
                                            break;
                                        case WelreVio.Expressions.IdentifierType.Constant:
                                            styleId = ExpressionStyles.Constant;
                                            break;
                                        }

                                        if (styleId != null)
                                        {
                                            ApplyStyle(control, tokenizer.Current.Position + declaration.Expression.Position, tokenizer.Current.Text.Length, styleId.Value);
                                        }
                                    }
                                }
                                break;
                            }
                        }
                    }
                    finally
                    {
                        tokenizer.Dispose();
                        verificationContext?.Dispose();
                    }
                }
            }
        }

        public void Colorize(Control control)
        {
            if (control is ScintillaNET.Scintilla scintilla)
            {
                Colorize(scintilla);
            }
        }

        /// <summary>
        /// Generates one declaration line per expression output of the instance. It starts with the
        /// alias if there is one, otherwise the name. When there is an alias and several instance
        /// outputs share this output's name, " as " and the alias follow. A type is shown only when
        /// it is valid and either explicit or inconsistent.
        /// </summary>
        public IEnumerable<KeyValuePair<WelreVio.Expressions.ExpressionOutput, string>> GetDisplayTexts(Program.FilterInstance instance)
        {
            foreach (var output in instance.Outputs.Select(o => o.OutputType).OfType<WelreVio.Expressions.ExpressionOutput>())
            {
                var builder = new StringBuilder();

                bool hasAlias = !string.IsNullOrEmpty(output.Alias);
                bool hasMultipleOutputNameOccurences = instance.Outputs.Where(i => string.Equals(output.Name, i.Name)).Count() > 1;

                if (hasAlias)
                {
                    builder.Append(output.Alias);
                }
                else
                {
                    builder.Append(output.Name);
                }

                if (hasAlias & hasMultipleOutputNameOccurences)
                {
                    builder.Append(" as " + output.Alias);
                }

                if (output.Type.IsValid)
                {
                    if (output.HasExplicitType || !output.HasConsistentType)
                    {
                        builder.Append($" : {output.Type}");
                    }
                }

                var formulaText = output.Formula;

                // A formula that already begins with whitespace is appended right after "=", so
                // the stored text round-trips unchanged; " a+b" yields " = a+b" just as "a+b"
                // does.
                if (string.Equals(formulaText, formulaText.TrimStart()))
                {
                    builder.Append(" = " + formulaText);
                }
                else
                {
                    builder.Append(" =" + formulaText);
                }

                yield return new KeyValuePair<WelreVio.Expressions.ExpressionOutput, string>(
                    output,
                    builder.ToString());
            }
        }

        /// <summary>
        /// Joins the generated lines with line breaks; the constructor parses this same text so its
        /// declarations match the outputs it was built from.
        /// </summary>
        public string GetDisplayText(Program.FilterInstance instance)
        {
            StringBuilder builder = new StringBuilder();
            foreach (var output in GetDisplayTexts(instance))
            {
                if (builder.Length > 0)
                {
                    builder.AppendLine();
                }

                builder.Append(output.Value);
            }

            return builder.ToString();
        }
    }
}
