/*
 * Supplies the decorators, size and painting for block port connectors in the program editor.
 * GetDecorators decides which array-sync, fork and warning decorators a connector carries.
 * GetInnerDecorators picks the fork and array-sync decorators out of the connector's Decorators,
 * and both GetSize and Paint reserve width for them. Paint draws a port either as a data-source
 * label or as a plain block port named by GetDisplayablePortName. When the connector has no
 * highlight of its own, Paint builds a selection highlight for it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using TallaRo.Controls.Drawing;
using TallaRo.ProgramEditor.Drawing;
using WelreVio.Program;

namespace WelreVio.Controls.ProgramEditor
{
    internal class LabelledPortVisualizer : IPortVisualizer
    {
        public IProgramCanvas Canvas { get; }

        public LabelledPortVisualizer(IProgramCanvas canvas)
        {
            Canvas = canvas;
        }

        public IEnumerable<IDecorator<BlockPortConnector>> GetDecorators(BlockPortConnector connector)
        {
            // Array synchronization is shown only when the connector has visualization data and
            // the canvas setting turns it on.
            if (connector.ArraySyncVisualization != null &&
                connector.ParentContainer.Canvas.Settings.ShowArraySynchronizationInProgramEditor)
            {
                yield return new ArraySyncDecorator(connector, connector.ArraySyncVisualization);
            }
            
            // A fork decorator is added in two cases: the port is the start port of a fork
            // variant, or it is an input of a variant-step macrofilter whose name matches the
            // macrofilter's fork port case-sensitively.
            if (connector.Port is VariantStartPort && ((VariantStartPort)connector.Port).Parent.IsFork)
            {
                yield return new ForkPortDecorator(connector);
            }
            else if (connector.Port is FilterInstanceInput &&
                     ((FilterInstanceInput)connector.Port).ParentFilter.FilterType.FilterKind == Repository.FilterKind.MacroFilter &&
                     ((FilterInstanceInput)connector.Port).ParentFilter.FilterType is Macrofilter macro &&
                     macro.Structure == MacroStructure.VariantStep &&
                     string.Equals(macro.Fork.Name, connector.Port.Name))
            {
                yield return new ForkPortDecorator(connector);
            }
            // With port warning icons turned off the port gets no warning decorator; fork and
            // array-sync ones are still added.
            if (Canvas.Settings.DrawWarningsIconsOnPorts && connector.GetIssues().Any())
            {
                yield return new BlockPortWarningDecorator(connector);
            }
        }

        private IEnumerable<IDecorator<BlockPortConnector>> GetInnerDecorators(BlockPortConnector blockConnector)
        {
            // Fork decorators sit inside the port only in the compact view, while array-sync
            // decorators always do, and they are returned after the fork ones.
            if (Canvas.Settings.EditorViewType == EditorViewType.Compact)
            {
                foreach (var decorator in blockConnector.Decorators.OfType<ForkPortDecorator>())
                {
                    yield return decorator;
                }
            }
            foreach (var decorator in blockConnector.Decorators.OfType<ArraySyncDecorator>())
            {
                yield return decorator;
            }
        }

        public Size GetSize(IPortConnector connector)
        {
            if (connector == null)
            {
                return new Size(EditorFonts.BlockPort.Height, EditorFonts.BlockPort.Height);
            }

            var portNameSize = TextRenderer.MeasureText(GetDisplayablePortName(connector.Port, true), EditorFonts.BlockPort, Size.Empty,
                TextFormatFlags.NoPrefix);
            var decoratorsWidth = 0;
            if (connector is BlockPortConnector blockConnector)
            {
                // Each inner decorator adds its minimum width plus 4 pixels, so a name measuring
                // 40x14 with one 10-pixel decorator gives 54x18, with 4 pixels of height added in
                // every case.
                decoratorsWidth = GetInnerDecorators(blockConnector).Sum(d => d.MinimumSize.Width + 4);
            }
            return new Size(portNameSize.Width + decoratorsWidth, portNameSize.Height + 4);
        }

        public void Paint(BlockPortConnector connector, Rectangle targetRect, PaintEventArgs e)
        {
            Rectangle rect = targetRect;
            var decorators = GetInnerDecorators(connector);
            if (decorators.Any())
            {
                // Only the plain minimum widths are subtracted here, without the 4-pixel gaps
                // added in GetSize, and the remaining rectangle moves right past the decorators
                // for secondary connectors or in the compact view.
                var decoratorWidth = decorators.Select(decorator => decorator.MinimumSize.Width).DefaultIfEmpty().Sum();
                rect.Width -= decoratorWidth;
                if (connector.ConnectorType == Program.Linq.PortConnectorType.Secondary ||
                    DRAMEVANSettings.Instance.Options.ProgramEditorSettings.EditorViewType == EditorViewType.Compact)
                {
                    rect.X += decoratorWidth;
                }
                rect.Y = rect.Y + 1;
            }

            var highlights = connector.Highlight;
            // An explicit highlight wins over selection; a selected connector without one gets a
            // SelectColor highlight if a port host can be built, and keeps the empty highlight
            // otherwise.
            if (highlights.IsEmpty && connector.Selected)
            {
                ModelElementHost element;
                if (ModelElementHost.TryCreatePortHost(connector.Port, Canvas.View.MacrofilterInstance,
                    Canvas.View.MacrofilterVariant, out element))
                {
                    highlights = new HighlightDescription(element, HighlightType.SelectColor);
                }
            }

            // Issues are collected only when warning icons on ports are on; otherwise null is
            // passed to the painters.
            var issues = connector.View.Canvas.Settings.DrawWarningsIconsOnPorts
                ? connector.GetIssues()
                : null;

            if (DataSourceHelper.HasLabel(connector.Port, out var labelSource))
            {
                // Variant start and end ports in the compact view skip the label path and are
                // drawn as ordinary block ports.
                if (!(DRAMEVANSettings.Instance.Options.ProgramEditorSettings.EditorViewType == EditorViewType.Compact &&
                     (connector.Port is VariantStartPort || connector.Port is VariantEndPort)))
                {
                     var labelText = labelSource.DataSourceLabel;
                    if (Canvas.Settings.ShowPortExecutionModeModifier)
                    {
                        labelText += connector.Port.DataType.CoreModifierPattern.ToMarkersText();
                    }
                    var labelSize = TextRenderer.MeasureText(e.Graphics, labelText, EditorFonts.BlockPort, Size.Empty, TextFormatFlags.NoPadding);
                    labelSize.Height += 1;
                    // The label gets 4 pixels of padding but never more than the target width
                    // minus 5. It sits 3 pixels from the left for primary connectors or 2 from the
                    // right otherwise, centred vertically with a 1-pixel shift: a 100x20 target
                    // and a 30x13 measured label give a 34x14 rectangle at top plus 4.
                    labelSize.Width = Math.Min(labelSize.Width + 4, targetRect.Width - 5);
                    Rectangle labelRect = new Rectangle(
                        connector.ConnectorType == Program.Linq.PortConnectorType.Primary ? targetRect.Left + 3 : targetRect.Right - labelSize.Width -2,
                        targetRect.Top + (targetRect.Height - labelSize.Height) / 2 + 1,
                        labelSize.Width,
                        labelSize.Height);
                    // The diagnostic background brush depends on whether execution runs in
                    // diagnostics mode, and it is filled first so the highlight, border and label
                    // draw on top.
                    if (connector.Port.IsDiagnostic)
                    {
                        e.Graphics.FillRectangle(
                            DRAMEVANSettings.Instance.Options.ExecutionInDiagnosticsMode
                                ? EditorBrushes.DiagnosticOutputBackground
                                : EditorBrushes.InactiveDiagnosticOutputBackground, targetRect);
                    }

                    var color = connector.ParentContainer.View.DataSourceColorProvider.GetLabelColor(labelSource);
                    PortPainter.PaintHighlight(targetRect, highlights, e);
                    e.Graphics.DrawRectangle(EditorPens.BlockLines, targetRect);
                    using (var pen = new Pen(color))
                    {
                        PortPainter.PaintPortDataSource(connector.Port, labelRect, color, EditorFonts.BlockPort, e, pen,
                            Canvas.Settings.ShowPortExecutionModeModifier, null, issues);
                    }
                    // Returning skips plain block-port drawing; the label path lays out in
                    // targetRect and ignores the width reserved for decorators.
                    return;
                }

            }

            PortPainter.PaintBlockPort(connector.Port, targetRect, GetDisplayablePortName(connector.Port, true), rect,
                highlights, e, issues);
        }

        private string GetDisplayablePortName(Port port, bool useDecorators)
        {
            if (port == null)
            {
                return string.Empty;
            }
            // Ports outside a macrofilter, and invalid ports, show their raw name with no modifier
            // markers.
            if (port.ParentMacro == null || !port.IsValid)
            {
                return port.Name;
            }

            var sb = new StringBuilder();
            if (port is FilterInstanceInput)
            {
                sb.Append((port as FilterInstanceInput).GetDisplayableName());
            }
            else if (port is FilterInstanceOutput)
            {
                var output = (FilterInstanceOutput)port;
                if (output.HasLabel)
                {
                    sb.Append(output.DataSourceLabel);
                }
                else
                {
                    sb.Append(output.GetDisplayableName());
                }
            }
            else if (port is OutputPort)
            {
                // Other output ports show their data source's label when it has one, except
                // variant start ports in the compact view, which keep their own name.
                if (!(port is VariantStartPort && DRAMEVANSettings.Instance.Options.ProgramEditorSettings
                          .EditorViewType == EditorViewType.Compact) &&
                    DataSourceHelper.GetLabelSource((OutputPort) port) is ILabelablePort labelPort &&
                    labelPort.HasLabel)
                {
                    sb.Append(labelPort.DataSourceLabel);
                }
                else
                {
                    sb.Append(port.Name);
                }
            }
            else
            {
                sb.Append(port.Name);
            }


            // Execution-mode markers are added only when requested and turned on in settings, and
            // only for a concrete, valid data type.
            if (useDecorators && Canvas.Settings.ShowPortExecutionModeModifier && !port.DataType.IsGeneric && port.DataType.IsValid)
            {
                sb.Append(port.DataType.CoreModifierPattern.ToMarkersText());
            }

            return sb.ToString();
        }
    }
}
