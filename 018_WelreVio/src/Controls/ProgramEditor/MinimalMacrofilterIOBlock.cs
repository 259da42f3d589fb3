/*
 * A macrofilter inputs/outputs block drawn in a minimal style. Each port becomes a PortDefinition
 * component with a label, and these replace the base block's connectors, body and hot links. A
 * "..." button opens a menu of commands for adding labels, inputs, outputs or registers; which
 * commands appear depends on the block type flags and the parent macro. Hit testing, selection
 * outlines and warning decorators are reworked around the port definitions, so a block that is not
 * selected reacts only to its ports and button.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using TallaRo.Controls;
using TallaRo.Controls.Drawing;
using WelreVio.Controls.ProgramEditor.Linq;
using WelreVio.Properties;
using WelreVio.Program;
using ZENLEVIO.Common;
using Resources = WelreVio.Resources;

namespace WelreVio.Controls.ProgramEditor
{
    internal class MinimalMacrofilterIOBlock : MacrofilterIOBlock
    {
        /// <summary>
        /// Built once in the constructor from the block's ports; Connectors returns these
        /// definitions.
        /// </summary>
        private readonly List<PortDefinition> portDefinitions = new List<PortDefinition>();
        private readonly IPortVisualizer portVisualizer;

        protected override IEnumerable<IBlockComponent> BoundableComponents
        {
            // The "..." button is excluded from the components used to compute the block's bounds.
            get { return this.Components.Where(c => !(c is HotLink)); }
        }

        public override IEnumerable<BlockPortConnector> Connectors
        {
            get { return this.portDefinitions; }
        }

        private HotLink AdditinalActionsButton { get; }

        public MinimalMacrofilterIOBlock(IProgramView view, IBlockLayoutManager layoutManager, MacrofilterVariant macrofilterVariant, MacrofilterBlockType blockType)
            : base(view, layoutManager, null, macrofilterVariant, blockType)
        {
            this.portVisualizer = new LabelledPortVisualizer(view.Canvas);
            this.portDefinitions.AddRange(this.Ports.Select(port => this.CreateDefinition(port, macrofilterVariant)));
            this.AdditinalActionsButton = new ToolStripActivatorLink("...", this.GetAdditionalCommands)
            {
                Appearance = LinkAppearance.Button,
                CanHide = false,
                Ellipsable = false
            };
            // Gives the button the same font as the block ports.
            this.AdditinalActionsButton.FontRequested += () => EditorFonts.BlockPort;
        }

        public override Color BackgroundColor
        {
            // An instance block uses a slightly lightened base background (value scaled by 1.08);
            // otherwise the ghost block color is used.
            get { return this.IsInstanceBlock ? base.BackgroundColor.ModifyValue(1.08) : EditorColors.GhostBlockBackground; }
        }

        public override IPortVisualizer PortVisualizer
        {
            get { return this.portVisualizer; }
        }

        protected override IEnumerable<Rectangle> GetSelectionBounds()
        {
            // Each selected port definition gets an outline 2 pixels larger on the top and left
            // and 3 on the bottom and right.
            return from definition in this.Components.OfType<PortDefinition>()
                where definition.Selected
                select Rectangle.FromLTRB(definition.Bounds.Left - 2, definition.Bounds.Top - 2, definition.Bounds.Right + 3, definition.Bounds.Bottom + 3);
        }

        public override IEnumerable<IBlockComponent> Components
        {
            get
            {
                // Drops the base hot links, connectors and body, then adds the "..." button and,
                // for each port, its definition, its label and its hover elements.
                foreach (var component in base.Components.Where(c => !(c is HotLink) && !(c is BlockPortConnector) && !(c is BlockBody)))
                {
                    yield return component;
                }

                yield return this.AdditinalActionsButton;

                if (this.portDefinitions != null)
                {
                    foreach (var port in this.portDefinitions)
                    {
                        yield return port;
                        yield return port.PortLabel;

                        foreach (var hover in port.HotElements.OfType<IBlockComponent>())
                        {
                            yield return hover;
                        }
                    }
                }
            }
        }

        private IEnumerable<ToolStripItem> GetAdditionalCommands()
        {
            // Add Label is offered only when the block type is exactly Inputs and the variant has
            // start ports. It lists the ports without a property and is disabled when the view is
            // read-only or that list is empty.
            if (this.BlockType == MacrofilterBlockType.Inputs && this.MacrofilterVariant.VariantStartPorts.Any())
            {
                var addLabel = new ToolStripMenuItem(Translator.Tr("Add Label"), Resources.ProgramEditor.label);

                addLabel.DropDownItems.AddRange(this.View.ViewController.ContextMenuBuilder.GetLabelableOutputItems(
                    from p in this.MacrofilterVariant.VariantStartPorts
                    where p.Property.IsEmpty
                    select p).ToArray());

                addLabel.Enabled = !this.View.Readonly && addLabel.DropDownItems.Count > 0;

                yield return addLabel;
            }

            if ((this.BlockType & MacrofilterBlockType.Inputs) == MacrofilterBlockType.Inputs)
            {
                // Inputs and outputs can be added only to a macro whose use type is Normal; an
                // inputs or outputs block offers a register only while the macro has none.
                if (this.MacrofilterVariant.ParentMacro.UseType == MacroUseType.Normal)
                {
                    yield return this.GetCreatorCommand(Translator.Tr("Add Input") + "...", WelreVio.Properties.Resources.add_macrofilterInput, MacrofilterBlockType.Inputs);
                }

                if (!this.MacrofilterVariant.ParentMacro.Registers.Any())
                {
                    yield return this.GetCreatorCommand(Translator.Tr("Add Register") + "...", WelreVio.Properties.Resources.add_macrofilterRegister, MacrofilterBlockType.PrevRegisters);
                }
            }

            if ((this.BlockType & MacrofilterBlockType.Outputs) == MacrofilterBlockType.Outputs)
            {
                if (this.MacrofilterVariant.ParentMacro.UseType == MacroUseType.Normal)
                {
                    yield return this.GetCreatorCommand(Translator.Tr("Add Output") + "...", WelreVio.Properties.Resources.add_macrofilterOutput, MacrofilterBlockType.Outputs);
                }

                if (!this.MacrofilterVariant.ParentMacro.Registers.Any())
                {
                    yield return this.GetCreatorCommand(Translator.Tr("Add Register") + "...", WelreVio.Properties.Resources.add_macrofilterRegister, MacrofilterBlockType.NextRegisters);
                }
            }

            // Register blocks always offer another register of their own kind.
            if ((this.BlockType & MacrofilterBlockType.PrevRegisters) == MacrofilterBlockType.PrevRegisters)
            {
                yield return this.GetCreatorCommand(Translator.Tr("Add Register") + "...", WelreVio.Properties.Resources.add_macrofilterRegister, MacrofilterBlockType.PrevRegisters);
            }

            if ((this.BlockType & MacrofilterBlockType.NextRegisters) == MacrofilterBlockType.NextRegisters)
            {
                yield return this.GetCreatorCommand(Translator.Tr("Add Register") + "...", WelreVio.Properties.Resources.add_macrofilterRegister, MacrofilterBlockType.NextRegisters);
            }
        }

        private ToolStripMenuItem GetCreatorCommand(string label, Image icon, MacrofilterBlockType type)
        {
            // The command adds a port of the given type through the view controller and is
            // disabled while the view is read-only.
            return new ToolStripMenuItem(label, icon, (s, e) => this.AddPort(this.View.ViewController, type)) { Enabled = !this.View.Readonly };
        }

        /// <summary>
        /// Yields no connectors because the port definitions serve as this block's connectors.
        /// </summary>
        protected override IEnumerable<BlockPortConnector> CreateConnectors(MacrofilterBlockType blockType, IProgramView view)
        {
            yield break;
        }

        protected override void PopulateInnerConnections(List<InnerConnection> connections)
        {
        }

        public override bool ContainsPoint(Point point)
        {
            // Hot links are tested first so the "..." button is clickable in every state. A
            // selected block is hit anywhere in its base area; otherwise only a port definition
            // counts as a hit.
            if (this.Components.OfType<HotLink>().Where(hl => hl.ContainsPoint(point)).Any())
            {
                return true;
            }

            if (this.Selected)
            {
                return base.ContainsPoint(point);
            }

            return this.Components.OfType<PortDefinition>().Where(def => def.Bounds.Contains(point)).Any();
        }

        public override bool CanUseShortConnections
        {
            get { return false; }
        }

        protected override IEnumerable<IDecorator<IBlock>> GetDecorators()
        {
            // When port warning icons are enabled, the hidden-ports warning is added if any port
            // has issues or any connected input has a broken connection. Any such decorator from
            // the base is filtered out, so only this check decides it.
            if (this.Canvas.Settings.DrawWarningsIconsOnPorts)
            {
                if (this.Ports.Where(p => p.HasIssues()).Any()
                    || this.Ports.OfType<InputPort>().Where(input => input.IsConnected && input.Connection.IsBroken).Any())
                {
                    yield return new HiddenPortsWarningDecorator(this);
                }
            }

            foreach (var decorator in base.GetDecorators())
            {
                if (!(decorator is HiddenPortsWarningDecorator))
                    yield return decorator;
            }
        }

        public override void Paint(PaintEventArgs e)
        {
            // The selection is painted first so the components are drawn on top of it.
            this.View.PaintSelection(e, this, EditorBrushes.BlockSelection);

            foreach (var component in this.Components)
            {
                component.Paint(e);
            }
        }

        private PortDefinition CreateDefinition(Port port, MacrofilterVariant macrofilterVariant)
        {
            // Only output ports get an array-sync visualization; other ports get none.
            if (port is OutputPort)
            {
                return new PortDefinition(port, this, View, GetArraySyncVisualization(port, macrofilterVariant, View.MacrofilterInstance));
            }

            return new PortDefinition(port, this, View, null);
        }
    }
}
