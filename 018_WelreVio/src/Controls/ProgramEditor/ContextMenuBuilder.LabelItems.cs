/*
 * Builds context-menu items for labeling program ports and their connections. One iterator walks a
 * port's data type and yields a menu item for each labelable property path, recursing into
 * non-final properties to fill nested dropdowns and custom-painting items whose property output
 * already has a visible label. The other iterator yields the commands for a labeled connection:
 * rename, show source, un-label one, and un-label all. Both are lazy, so items are built only when
 * enumerated, and their click handlers call the program modifier or the selection service later.
 */
#region

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using TallaRo.Controls.Drawing;
using WelreVio.ProgramAnalysis;
using ZENLEVIO.Common;

#endregion

namespace WelreVio.Controls.ProgramEditor
{
    public partial class ContextMenuBuilder : IEqualityComparer<ToolStripItem>, IComparer<ToolStripItem>
    {
        #region Private methods
        private IEnumerable<ToolStripItem> GetLabelableOutputItemTree(Program.Port port, PinDataType type,
            string fullPropertyBase)
        {
            // A null base becomes empty, which marks the top level and lets the string tests below
            // run without null checks.
            fullPropertyBase = fullPropertyBase ?? string.Empty;
            var instanceOutput = port as Program.FilterInstanceOutput;
            // Status names and status ports yield no items at all.
            if (StructOutputAnalyzer.IsStatusName(fullPropertyBase))
            {
                yield break;
            }

            if (instanceOutput != null && StructOutputAnalyzer.IsStatusPort(instanceOutput))
            {
                yield break;
            }
            foreach (var property in
                StructOutputAnalyzer.EnumerateProperties(type, true).Where(property => property.Type.IsLabelable()))
            {
                // A property whose name is a suffix of the current path is skipped; for example,
                // with base "Shape.Point", a property named "Point" is not listed again.
                if (fullPropertyBase.EndsWith(property.Name))
                {
                    continue;
                }
                string propertyName;
                // Builds the dotted path: base "Box" with property "Width" gives "Box.Width",
                // while at the top level it is just "Width".
                if (!string.IsNullOrEmpty(fullPropertyBase))
                {
                    propertyName = fullPropertyBase + "." + property.Name;
                }
                else
                {
                    propertyName = property.Name;
                }
                // Only paths the port actually exposes get an item.
                if (!StructOutputAnalyzer.HasPortProperty(port, propertyName))
                {
                    continue;
                }

                var existingPropertyOutput = this.FindPropertyOutput(port, propertyName);
                // A status property is listed only when a property output already exists for it.
                if (StructOutputAnalyzer.IsStatusProperty(property) && existingPropertyOutput == null)
                {
                    continue;
                }

                // The label source is looked up only when an output exists; otherwise hasLabel is
                // false, so the null label port is never read for the caption.
                var propertyLabelPort = existingPropertyOutput == null ? null : DataSourceHelper.GetLabelSource(existingPropertyOutput);
                var hasLabel = existingPropertyOutput == null ? false : propertyLabelPort.HasLabel;

                // Counts as not hidden when there is no output or the output is not a hideable
                // port.
                var isNotHidden = !(existingPropertyOutput as Program.IHideablePort)?.IsHidden ?? true;

                // The caption shows the existing label, or else the property name, and clicking
                // renames the labels at this exact property path.
                var virtualOutputItem = new ToolStripMenuItem(
                    !hasLabel ? property.Name : propertyLabelPort.DataSourceLabel, Resources.ProgramEditor.label,
                    (_, __) => this.programModifier.RenameConnectionLabels((Program.ILabelablePort) port, propertyName));

                // Non-final properties get their own labelable sub-properties as a submenu, using
                // the current path as the new base.
                if (!property.IsFinal)
                {
                    foreach (var
                        virtualOutput in
                        this.GetLabelableOutputItemTree(port, property.Type, propertyName)
                    )
                    {
                        virtualOutputItem.DropDownItems.Add(virtualOutput);
                    }
                }

                // Only labeled, visible items get custom painting and a tooltip, which keeps the
                // property name available because the caption shows the label instead.
                if (hasLabel && isNotHidden)
                {
                    virtualOutputItem.Paint += (s, pea) =>
                    {
                        var label = s as ToolStripMenuItem;
                        if (label == null)
                            return;

                        Color backColor;
                        Color penColor;

                        if (label.Enabled)
                        {
                            backColor = Color.FromArgb(60, Color.SteelBlue);
                            penColor = Color.FromArgb(60, Color.SteelBlue);
                        }
                        else
                        {
                            backColor = Color.FromArgb(60, Color.LightGray);
                            penColor = Color.FromArgb(60, Color.LightGray);
                        }

                        using (var bgBrush = new SolidBrush(backColor))
                            pea.Graphics.FillRectangle(Brushes.AntiqueWhite, pea.Graphics.ClipBounds);

                        // The text's top is Height - (Height + FontHeight) / 2 with integer
                        // division; for example, height 22 and font height 13 give 22 - 17 = 5.
                        using (var borderPen = new Pen(penColor, 1) {DashStyle = DashStyle.Dot})
                            pea.Graphics.DrawString(label.Text, label.Font, Brushes.Black,
                                label.Padding.Left + 2,
                                label.Size.Height - (label.Size.Height + label.Font.Height)/2);

                        // A selected item is painted again with the highlight color and white
                        // text, on top of the normal drawing.
                        if (label.Selected)
                        {
                            using (var bgBrush = new SolidBrush(SystemColors.Highlight))
                                pea.Graphics.FillRectangle(bgBrush, pea.Graphics.ClipBounds);
                            using (var borderPen = new Pen(Color.White, 1) {DashStyle = DashStyle.Dot})
                                pea.Graphics.DrawString(label.Text, label.Font, Brushes.White,
                                    label.Padding.Left + 2,
                                    label.Size.Height - (label.Size.Height + label.Font.Height)/2);
                        }
                    };
                    virtualOutputItem.ToolTipText = property.Name;
                }

                yield return (virtualOutputItem);
            }
        }

        private IEnumerable<ToolStripItem> GetConnectionLabelItems(Program.MacrofilterInstance macrofilterInstance,
            Program.MacrofilterVariant macrofilterVariant, Program.Connection connection)
        {
            // A missing connection, or an unconnected source port, yields no items.
            if (connection == null)
            {
                yield break;
            }

            Program.OutputPort output = connection.SourcePort;
            if (!output.IsConnected)
            {
                yield break;
            }

            // The label source is resolved once and shared by the rename and un-label-all
            // handlers.
            var labelSource = DataSourceHelper.GetLabelSource(connection.SourcePort);

            // Every item in this group is tagged with ToolStripItemGroup.Port.
            yield return new ToolStripMenuItem(Translator.Tr("Rename") + "...", Properties.Resources.edit_label,
                (_, __) => this.programModifier.RenameConnectionLabels(labelSource))
            {
                Font = EditorFonts.DefaultMenu,
                Tag = ToolStripItemGroup.Port
            };

            yield return new ToolStripMenuItem(Translator.Tr("Show Source"), null,
                (sender, __) =>
                {
                    // Navigation is raised first; then, if a host can be created for the port, the
                    // selection is cleared and set to that host inside one transaction. Otherwise
                    // only navigation happens.
                    this.OnPortNavigationRequested(output, null);
                    Program.ModelElementHost host = default;
                    if (Program.ModelElementHost.TryCreatePortHost(output, macrofilterInstance, macrofilterVariant,
                        out host))
                    {
                        using (this.selectionService.BeginTransaction(sender as Control))
                        {
                            this.selectionService.Clear();
                            this.selectionService.Select(host);
                        }
                    }
                })
            {
                Tag = ToolStripItemGroup.Port
            };

            // Acts on this one connection only, while the next item acts on all connections from
            // the same label source within the variant.
            yield return new ToolStripMenuItem(Translator.Tr("Un-label This Connection"), Properties.Resources.delete,
                (_, __) => this.programModifier.UnhideConnection(connection))
            {
                Tag = ToolStripItemGroup.Port
            };

            yield return new ToolStripMenuItem(Translator.Tr("Un-label All Connections"),
                Properties.Resources.remove_all_connections,
                (_, __) => this.programModifier.UnhideConnections(labelSource, macrofilterVariant))
            {
                Tag = ToolStripItemGroup.Port
            };
        }
        #endregion
    }
}
