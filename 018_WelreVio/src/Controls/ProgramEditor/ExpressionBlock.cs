/*
 * Shows an expression filter instance as a block laid out as an input area, a one-row script strip
 * drawn by an ExpressionPresenter, and an output area below. Align recomputes those three
 * rectangles after the base layout, and GetElementInLocation uses them to limit hit testing to
 * connectors of the matching kind. Components lists what the block shows, including hot links that
 * add expression inputs and outputs through the view controller's ProgramModifier. The presenter
 * is realigned when execution results change and is disposed together with the block.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using WelreVio.Controls.ProgramEditor.Accessibility;
using WelreVio.Properties;
using WelreVio.Program;

namespace WelreVio.Controls.ProgramEditor
{
    internal class ExpressionBlock : InstanceBlock
    {
        private readonly ExpressionPresenter expressionPresenter;
        /// <summary>
        /// Set only by Align; before the first Align call they are empty rectangles, so the input
        /// and output areas match no point.
        /// </summary>
        private Rectangle inputsRect, outputsRect, scriptRect;
        private HotLink addInputsLink;
        private HotLink addOutputsLink;
        internal ExpressionBlock(IProgramView view,IBlockLayoutManager layoutManager, ArraySyncVisualizationManager arraySyncVisualizationManager, FilterInstance filterInstance)
            : base(view, layoutManager,arraySyncVisualizationManager, filterInstance)
        {
            // Every instance therefore wraps an ExpressionsFilter; any other kind throws before
            // anything is created.
            if (filterInstance.FilterType.FilterKind != Repository.FilterKind.ExpressionsFilter)
                throw new ArgumentException("Cannot create expression block for non-expression filter");

            expressionPresenter = new ExpressionPresenter(filterInstance, view, this) { Border = true };
            // Both links can hide and start with the block's default quick command visibility;
            // when clicked, they run the commands below with the location and the controller.
            this.addInputsLink = new HotLink(ZENLEVIO.Common.Translator.Tr("Add Input"), new Action<Point?, IViewController>(this.AddExpressionInputCommand))
            {
                CanHide = true,
                Visible = this.DefaultQuickCommandElementVisibility
            };
            this.addOutputsLink = new HotLink(ZENLEVIO.Common.Translator.Tr("Add Output"), new Action<Point?, IViewController>(this.AddExpressionOutputCommand))
            {
                CanHide = true,
                Visible = this.DefaultQuickCommandElementVisibility
            };
            // HiddenPortsButton may be null, so its background is changed only when one exists.
            if(HiddenPortsButton!=null)
                this.HiddenPortsButton.BackgroundColor = Color.Transparent;
        }

        protected override void OnLastExecutionResultsChanged()
        {
            base.OnLastExecutionResultsChanged();
            // The presenter is realigned after the base has handled the new results.
            this.expressionPresenter.Realign();
        }

        public override void Align(Point position, int width)
        {
            base.Align(position, width);
            // The script strip starts at the bottom of the last input connector. When there are no
            // input connectors, DefaultIfEmpty supplies one minimum row below the active area's
            // top instead. The strip is one minimum row tall and inset one unit on each side.
            // Example: inputs ending at Y=120 with MinimumHeight 20 give a strip from 120 to 140.
            this.scriptRect = new Rectangle(this.ActiveRect.X + 1, Enumerable.Last(Enumerable.DefaultIfEmpty(Enumerable.Select<BlockInputConnector, int>(Enumerable.OfType<BlockInputConnector>(this.Connectors), (Func<BlockInputConnector, int>)(c => c.Bounds.Bottom)), this.ActiveRect.Top + BlockPortConnector.MinimumHeight)), this.ActiveRect.Width - 2, BlockPortConnector.MinimumHeight);
            // Inputs take the area above the strip and outputs everything below it, so the three
            // rectangles stack without overlapping.
            this.inputsRect = Rectangle.FromLTRB(this.ActiveRect.Left, this.ActiveRect.Top, this.ActiveRect.Right, this.scriptRect.Top);
            this.outputsRect = Rectangle.FromLTRB(this.ActiveRect.Left, this.scriptRect.Bottom, this.ActiveRect.Right, this.ActiveRect.Bottom);
        }

        private void AddExpressionInputCommand(Point? location, IViewController controller)
        {
            // ProgramModifier generates the new input's default name from the filter type with the
            // "in" base.
            controller.ProgramModifier.AddExpressionInput(this.FilterInstance, ProgramModifier.GetDefaultPortName(this.FilterInstance.FilterType, "in", "Name"), null, null);
        }

        /// <summary>
        /// The HotLink takes an Action, which cannot return a task, so this method is async void
        /// and the click handler does not wait for the output to be added.
        /// </summary>
        private async void AddExpressionOutputCommand(Point? location, IViewController controller)
        {
            await controller.ProgramModifier.AddExpressionOutput(this.FilterInstance, ProgramModifier.GetDefaultPortName(this.FilterInstance.FilterType, "out", "Name"), true);
        }

        public override string Name
        {
            get
            {
                return this.FilterInstance.ShortLocationDescription;
            }
        }

        /// <summary>
        /// Yields items in a fixed order: body, then the optional label, then the comment editor.
        /// The comment editor appears only when it has text or is active and comments are shown.
        /// The presenter and all connectors follow, then the two links and the hidden ports button
        /// unless quick commands are set to Hide.
        /// </summary>
        public override IEnumerable<IBlockComponent> Components
        {
            get
            {
                yield return Body;
                if (Label != null)
                    yield return Label;
                if (CommentEditor != null && (!string.IsNullOrEmpty(CommentEditor.Comment) || CommentEditor.Active) && Canvas.Settings.ShowComments)
                    yield return CommentEditor;
                if (expressionPresenter != null)
                    yield return expressionPresenter;
                foreach (IBlockComponent conn in Connectors.OfType<IBlockComponent>())
                    yield return conn;
                if (Canvas.Settings.QuickCommandAccess != QuickCommandAccess.Hide && addInputsLink != null)
                     yield return this.addInputsLink;
                    
                if (Canvas.Settings.QuickCommandAccess != QuickCommandAccess.Hide && addOutputsLink != null)
                    yield return this.addOutputsLink;
                    
                if (Canvas.Settings.QuickCommandAccess != QuickCommandAccess.Hide && HiddenPortsButton != null)
                    yield return HiddenPortsButton;
                yield break;
            }
        }

        /// <summary>
        /// A point in the input area is tested only against input connectors, and a point in the
        /// output area only against output connectors. The presenter is tested only when the point
        /// is in neither area. Any miss falls through to the base lookup.
        /// </summary>
        public override IProgramViewElement GetElementInLocation(Point location, bool snap)
        {
            if (inputsRect.Contains(location))
            {
                foreach (var connector in Connectors.OfType<BlockInputConnector>())
                {
                    if (connector.ContainsPoint(location))
                        return connector;
                }
            }
            else if (outputsRect.Contains(location))
            {
                foreach (var connector in Connectors.OfType<BlockOutputConnector>())
                {
                    if (connector.ContainsPoint(location))
                        return connector;
                }
            }
            else if (expressionPresenter != null && expressionPresenter.ContainsPoint(location))
                return expressionPresenter;
            return base.GetElementInLocation(location, snap);
        }

        protected override void Disposing()
        {
            // The presenter is disposed before the base teardown runs.
            if (this.expressionPresenter != null)
                this.expressionPresenter.Dispose();
            base.Disposing();
        }

        public override AccessibleObject CreateAccessibleObject()
        {
            // The accessible object is bound to the control returned by the view controller's
            // program canvas.
            return new ExpressionBlockAccessibleObject(this, this.View.ViewController.ProgramCanvas.GetControl());
        }
    }
}
