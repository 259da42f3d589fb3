/*
 * Builds tooltip documents for ports in the program editor and for lists of program problems.
 * CreatePortDocument goes through a fixed sequence of optional sections, chosen by flag bits, and
 * appends icons and styled text to a single ToolTipDocument. A shared canFeedLine flag makes sure
 * a line break is inserted only between sections that actually wrote something. Default values are
 * rendered through GetDefaultDataTipDocument and connections through AppendConnectionDetails.
 * GetIssueIconName picks problem icons and is shared with CreateIssuesDocument, while the two
 * preset formats fix which sections the preview and the program editor show.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using TallaRo.Drawing;
using Garmetra;
using WelreVio;
using WelreVio.Data.GarmetraLinq;
using WelreVio.Expressions;
using WelreVio.Program;
using WelreVio.ProgramAnalysis;
using ZENLEVIO.Common;
using static ZENLEVIO.Common.Translator;

namespace TallaRo.Drawing
{
    public static class ToolTipDocumentFactory
    {
        /// <summary>
        /// Each part occupies its own bit, so callers combine parts with | and CreatePortDocument
        /// tests each one with &amp; or HasFlag.
        /// </summary>
        [System.Flags]
        public enum PortDocumentParts
        {
            None = 0,
            Signature = 0x01,
            Tags = 0x02,
            LocationDescription = 0x04,
            Hint = 0x08,
            Issues = 0x10,
            Connections = 0x20,
            DefaultValue = 0x40,
            DataSourceLabel = 0x80,
            /// <summary>
            /// As a signed int, -1 has every bit set, so every part test below succeeds for All.
            /// </summary>
            All = -1,
        }

        /// <summary>
        /// The preview shows only the signature, the tags and the location. It leaves out the hint,
        /// the default value, the connections and the issues.
        /// </summary>
        public static PortDocumentParts PreviewPortDocumentFormat =>
            PortDocumentParts.Signature
            | PortDocumentParts.Tags
            | PortDocumentParts.LocationDescription;

        public static PortDocumentParts ProgramEditorPortDocumentFormat =>
            PortDocumentParts.Signature
            | PortDocumentParts.Tags
            | PortDocumentParts.Hint
            | PortDocumentParts.Connections
            | PortDocumentParts.DefaultValue;

        /// <summary>
        /// Returns null when data is null, and CreatePortDocument treats null as "no section". A
        /// null caption writes the translated "Value: ". An empty caption writes no caption at all.
        /// Any other caption is written followed by ": ".
        /// </summary>
        public static ToolTipDocument GetDefaultDataTipDocument(Garmetra.Data data, string dataCaption = null)
        {
            if (data == null)
                return null;
            var value = data.GetDisplayText(GarmetraDisplaySettings.ExpandStructs);
            var document = new ToolTipDocument();
            // Long display text is cut to its first 100 characters plus "...", so a 250-character
            // value becomes 103 characters.
            if (!string.IsNullOrEmpty(value) && value.Length > 100)
                value = value.Substring(0, 100) + "...";
            if (dataCaption == null)
                document.AddText(Tr("Value") + ": ");
            else if (!string.IsNullOrEmpty(dataCaption))
                document.AddText(dataCaption + ": ");
            document.AddText(value);
            return document;
        }

        /// <summary>
        /// The sections are always written in the order below: signature, tags, label, location,
        /// hint, default value, connections, issues. The order in which flags were combined has no
        /// effect.
        /// </summary>
        public static ToolTipDocument CreatePortDocument(
            Port port,
            PortDocumentParts parts,
            Func<Port, bool> isPortPreviewedCallBack,
            Func<Port, InstancedPort> getInstancedPortCallBack = null)
        {
            ILabelablePort source;
            var document = new ToolTipDocument();
            // Records whether the previous section wrote output. ConditionalLineFeed consumes the
            // flag, so the document never starts with a line break and empty sections leave no
            // blank lines.
            var canFeedLine = false;
            void ConditionalLineFeed()
            {
                if (canFeedLine)
                    document.FeedLine();
                canFeedLine = false;
            }

            if ((parts & PortDocumentParts.Signature) == PortDocumentParts.Signature)
            {
                document.AddPortIcon(port);
                document.AddText(" ");
                document.AddPortTypeName(port);
                document.AddText(" " + port.Name);
                // Diagnostic lines appear only when the editor setting is on. A filter instance
                // output whose type is an expression output shows its alias and whether the type
                // is explicit and consistent, while an expression input shows only its alias.
                if (DRAMEVANSettings.Instance.Options.ProgramEditorSettings.PaintDiagnosticInfo)
                    if (((port as FilterInstanceOutput)?.OutputType as ExpressionOutput) is { } outputExpression)
                        document
                            .FeedLine()
                            .AddText("Alias: " + outputExpression.Alias)
                            .FeedLine()
                            .AddText("Type is ")
                            .AddText(outputExpression.HasExplicitType ? "explicit" : "implicit", FontStyle.Bold)
                            .AddText(" and ")
                            .AddText(outputExpression.HasConsistentType ? "consistent" : "inconsistent", FontStyle.Bold);
                    else if ((((port as FilterInstanceInput)?.InputType
                        ) as ExpressionInput) is { } inputExpression)
                        document
                            .FeedLine()
                            .AddText("Alias: ", FontStyle.Bold)
                            .AddText(inputExpression.Alias);
                // The signature always writes text, so whichever section follows it begins on a
                // new line.
                canFeedLine = true;
            }

            // Tag and label images share one line, separated by spaces. The first image's
            // ConditionalLineFeed clears canFeedLine, which keeps later images on the same line.
            // Afterwards this flag re-arms canFeedLine so the next text section starts on a new
            // line.
            var needsToAddMargin = false;
            if ((parts & PortDocumentParts.Tags) == PortDocumentParts.Tags)
            {
                if (port.IsConnected)
                {
                    ConditionalLineFeed();
                    document
                        .AddImage("#connected", Tr("Connected"))
                        .AddText(" ");
                    needsToAddMargin = true;
                }
                // The callback is optional. A null callback yields null, which does not equal
                // true, so the previewed icon is skipped.
                if (isPortPreviewedCallBack?.Invoke(port) == true)
                {
                    ConditionalLineFeed();
                    document
                        .AddImage("#previewed", Tr("Previewed"))
                        .AddText(" ");
                    needsToAddMargin = true;
                }
            }
            if (parts.HasFlag(PortDocumentParts.DataSourceLabel))
            {
                var label = source = port.GetLabelSource();
                if (source is { } && label.HasLabel)
                {
                    ConditionalLineFeed();
                    document
                        .AddPortLabelImage(label)
                        .AddText(" ");
                }
                needsToAddMargin = true;
            }

            // Using |= keeps canFeedLine true when the signature already set it and no tag was
            // written.
            canFeedLine |= needsToAddMargin;
            if ((parts & PortDocumentParts.LocationDescription) == PortDocumentParts.LocationDescription)
            {
                ConditionalLineFeed();
                // With the callback, the location comes from the instanced port the callback
                // returns for this port. Without it, the location comes from the port itself.
                var locationDescription = getInstancedPortCallBack != null
                    ? getInstancedPortCallBack(port).FullLocationDescription
                    : port.FullLocationDescription;
                document.AddText(locationDescription, FontStyle.Italic, System.Drawing.SystemColors.ControlText);
                canFeedLine = true;
            }
            if ((parts & PortDocumentParts.Hint) == PortDocumentParts.Hint
                && !string.IsNullOrEmpty(port.Tip))
            {
                ConditionalLineFeed();
                document.AddText(port.Tip, FontStyle.Italic, System.Drawing.SystemColors.ControlText);
                canFeedLine = true;
            }
            if ((parts & PortDocumentParts.DefaultValue) == PortDocumentParts.DefaultValue)
            {
                // Outputs always show a default value, while inputs show one only when
                // unconnected.
                if (port is OutputPort || !port.IsConnected)
                {
                    Garmetra.Data defaultData = null;
                    ToolTipDocument defaultDataDocument = null;
                    string defaultDataCaption = null;
                    // Only the four matched port types supply a default. Any other port leaves
                    // both defaultData and defaultDataDocument null, so no default section
                    // appears.
                    switch (port)
                    {
                        case FilterInstanceInput filterInstanceInput:
                            defaultData = filterInstanceInput.DefaultData;
                            break;
                        case GlobalParameterBase globalParameter:
                            defaultData = globalParameter.DefaultData;
                            break;
                        case MacrofilterVariantInput macrofilterVariantInput:
                            defaultData = macrofilterVariantInput.DefaultData;
                            defaultDataCaption = Tr("Default Value");
                            break;
                        // When the register has a default source input, the text reads "Initial
                        // Value: From" followed by that port's label image, or "Macrofilter Input"
                        // and the input's name. Otherwise the register's own default data is used.
                        case RegisterVariantStartPort registerVariantStartPort:
                            var registerInitialUnconnectedInputDefault = registerVariantStartPort;
                            defaultDataCaption = Tr("Initial Value");
                            if (registerInitialUnconnectedInputDefault.Register.DefaultSourceInput != null)
                            {
                                defaultDataDocument = new ToolTipDocument()
                                    .AddText(defaultDataCaption + ": " + Tr("From") + " ");
                                if (DataSourceHelper.HasLabel(registerInitialUnconnectedInputDefault.Register.DefaultSourceInput.Port, out var label))
                                    defaultDataDocument.AddPortLabelImage(label);
                                else
                                    defaultDataDocument
                                        .AddText(Tr("Macrofilter Input") + " ")
                                        .AddText(registerInitialUnconnectedInputDefault.Register.DefaultSourceInput.Name);
                            }
                            else
                                defaultData = registerInitialUnconnectedInputDefault.Register.DefaultData;
                            break;
                    }
                    // Because the caption is never empty after this, GetDefaultDataTipDocument
                    // always prefixes a caption here.
                    if (string.IsNullOrEmpty(defaultDataCaption))
                        defaultDataCaption = Tr("Value");
                    // Only the data cases set defaultData, so the document built for a register
                    // with a source input is not overwritten.
                    if (defaultData is {})
                        defaultDataDocument = GetDefaultDataTipDocument(defaultData, defaultDataCaption);
                    if (defaultDataDocument != null)
                    {
                        ConditionalLineFeed();
                        document.AddDocument(defaultDataDocument);
                        canFeedLine = true;
                    }
                }
            }
            // AppendConnectionDetails begins every entry with its own FeedLine, so
            // ConditionalLineFeed is not needed before it.
            if ((parts & PortDocumentParts.Connections) == PortDocumentParts.Connections && port.IsConnected)
            {
                AppendConnectionDetails(port, document);
                canFeedLine = true;
            }
            // Issues that are not ignored are listed from the highest level down.
            if ((parts & PortDocumentParts.Issues) == PortDocumentParts.Issues)
                foreach (var issue in port.GetIssues().Where(i => !i.IsIgnored).OrderByDescending(i => i.Level))
                {
                    ConditionalLineFeed();
                    var iconName = issue.IsIgnored ? "warning_ticked_16px" : null;
                    document.AddProgramProblem(issue, iconName: iconName);
                    canFeedLine = true;
                }
            return document;
        }

        private static void AppendConnectionDetails(Port port, ToolTipDocument document)
        {
            // An invalid connection or connection mode is drawn in red and gets the Invalid mode
            // icon.
            System.Drawing.Color getConnectionColor(Connection connection) => connection.IsValid && connection.Mode.IsValid
                ? System.Drawing.Color.Black
                : System.Drawing.Color.Red;
            
            // The mode flags' ToString result is used as the image key in the lines below.
            ConnectionMode.ModeFlags getConnectionMode(Connection connection) =>
                connection.IsValid && connection.Mode.IsValid
                    ? connection.Mode.GetFlags()
                    : ConnectionMode.ModeFlags.Invalid;
            
            if (!port.IsConnected)
                return;
            if (port is OutputPort outputPort)
            {
                // An output lists one line per connection, sorted by the destination's short
                // location description so the order stays stable.
                foreach (var connection in outputPort.Connections
                    .OrderBy(c => c.DestinationPort.ShortLocationDescription))
                {
                    document
                        .FeedLine()
                        .AddImage(getConnectionMode(connection).ToString(), string.Empty)
                        .AddText(" ")
                        .AddPortIcon(connection.DestinationPort);
                    // For an internal filter instance input, the parent filter's location is shown
                    // instead of the port's own location.
                    if (connection.DestinationPort is FilterInstanceInput {IsInternal: true} input)
                        document.AddText(" " + input.ParentFilter.ShortLocationDescription, FontStyle.Regular, getConnectionColor(connection));
                    else
                        document.AddText(" " + connection.DestinationPort.ShortLocationDescription, FontStyle.Regular, getConnectionColor(connection));
                }
            }
            else if (port is InputPort inputPort)
            {
                document.FeedLine();
                document.AddImage(getConnectionMode(inputPort.Connection).ToString(), string.Empty);
                // Filter instance source ports get no port icon, only the mode image and the text
                // after it.
                if (!(inputPort.Connection.SourcePort is IFilterInstancePort))
                {
                    document.AddText(" ");
                    document.AddPortIcon(inputPort.Connection.SourcePort);
                }
                // When the source port has a label, its label image replaces the location text.
                var sourceLabel = inputPort.Connection.SourcePort.GetLabelSource();
                if (sourceLabel is { } && sourceLabel.HasLabel)
                {
                    document.AddText(" ");
                    document.AddImage(sourceLabel.DataSourceLabel);
                }
                else
                    document.AddText(" " + inputPort.Connection.SourcePort.ShortLocationDescription, FontStyle.Regular, getConnectionColor(inputPort.Connection));
            }
        }

        /// <summary>
        /// With no callbacks, the previewed tag is never shown and the location comes from the port
        /// itself.
        /// </summary>
        public static ToolTipDocument CreatePortDocument(Port port, PortDocumentParts parts) =>
            CreatePortDocument(port, parts, null, null);

        /// <summary>
        /// An ignored InputsArraySynchronization problem gets the ticked warning icon. Every other
        /// problem maps its level name in lower case plus "_16px", so a level named Error gives
        /// "error_16px".
        /// </summary>
        public static string GetIssueIconName(IProgramProblem issue) =>
            issue is InputsArraySynchronization
            && issue.IsIgnored
                ? "warning_ticked_16px"
                : issue.Level.ToString().ToLower() + "_16px";

        public static ToolTipDocument CreateIssuesDocument(IEnumerable<IProgramProblem> problems)
        {
            var document = new ToolTipDocument();
            var sortedProblems = problems.OrderByDescending(i => i.Level).ToList();
            // A single problem is shown with its description, and a tooltip that is non-empty and
            // different is placed on a second line below a bold description. An empty sequence
            // goes to the loop branch, which runs zero times and returns an empty document.
            if (sortedProblems.Count == 1)
            {
                var issue = sortedProblems[0];
                document.AddImage(GetIssueIconName(issue));
                document.AddText(" ");
                if (string.IsNullOrEmpty(issue.ToolTip) || string.Equals(issue.ToolTip, issue.ProblemDescription))
                    document.AddText(issue.ProblemDescription);
                else
                    document
                        .AddText(issue.ProblemDescription, FontStyle.Bold)
                        .FeedLine()
                        .AddText(issue.ToolTip);
            }
            else
            {
                var index = 0;
                foreach (var issue in sortedProblems)
                {
                    // The post-increment puts a line break before every problem except the first.
                    if (index++ > 0)
                        document.FeedLine();
                    document.AddProgramProblem(issue, iconName: GetIssueIconName(issue));
                }
            }
            return document;
        }
    }
}
