/*
 * Shows a port's data source label as a coloured text part whose border and underline reflect the
 * most severe non-ignored problem attached to it. When the port has a label, painting is handed to
 * the port painter so the label looks like the data source marker on ports. Otherwise it paints
 * like an ordinary text part.
 */
using AVSSettings = WelreVio.DRAMEVANSettings;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TallaRo.Controls.Drawing;
using TallaRo.Drawing;
using TallaRo.ProgramEditor.Drawing;
using WelreVio.Program;
using WelreVio.Program.Problems;

namespace WelreVio.Controls.ProgramEditor
{
    partial class BlockLabel
    {
        private class DataSourceLabelPart : TextLabelPart
        {
            public ILabelablePort Labelable { get; }
            public DataSourceColorProvider ColorProvider { get; }
            public IEnumerable<IProgramProblem> Issues { get; }

            public DataSourceLabelPart(ILabelablePort labelable, DataSourceColorProvider colorProvider, IEnumerable<IProgramProblem> issues) : base(labelable.DataSourceLabel, LabelProperties.None)
            {
                Labelable = labelable;
                ColorProvider = colorProvider;
                // The Where query is deferred, so IsIgnored is evaluated again each time Issues is
                // enumerated, during construction, painting and tooltip building.
                Issues = issues.Where(i => !i.IsIgnored);
                BackgroundColor = ColorProvider.GetLabelColor(Labelable);
                // Levels are sorted ascending and the last one is taken, giving the highest; None
                // when there are none.
                ProgramProblemLevel borderProblemLevel = Issues.Select(i => i.Level).OrderBy(level => level).DefaultIfEmpty(ProgramProblemLevel.None).Last();

                // Questions and warnings get the warning border. Errors get a red border on a
                // transparent background. With no problems, the border matches the background, so
                // no separate outline is visible.
                switch (borderProblemLevel)
                {
                    case ProgramProblemLevel.Question:
                    case ProgramProblemLevel.Warning:
                        BorderColor = EditorColors.Warning;
                        break;
                    case ProgramProblemLevel.Error:
                        BorderColor = Color.Red;
                        BackgroundColor = Color.Transparent;
                        break;
                    default:
                        BorderColor = BackgroundColor;
                        break;
                }

                if (Issues.Any())
                {
                    // The squiggle uses the border colour chosen above, and its tooltip lists the
                    // current issues.
                    Indication = new Indication(IndicationType.Squiggle, BorderColor.Value, () => ToolTipDocumentFactory.CreateIssuesDocument(Issues), null);
                }
            }

            public override void Paint(Font font, PaintEventArgs args)
            {
                if (Labelable.HasLabel)
                {
                    // BorderColor is set in every branch of the constructor switch, so Value can
                    // be read here. The pen is disposed after each paint.
                    using (Pen borderPen = new Pen(BorderColor.Value))
                    {
                        // Only the first output returned for the labelable port is painted.
                        PortPainter.PaintPortDataSource(
                            DataSourceHelper.GetOutputs(Labelable).First(),
                            Bounds, BackgroundColor.Value,
                            font,
                            args,
                            borderPen,
                            AVSSettings.Instance.Options.ProgramEditorSettings.ShowPortExecutionModeModifier,
                            null,
                            Issues);
                    }
                }
                else
                {
                    base.Paint(font, args);
                }
            }
        }
    }
}
