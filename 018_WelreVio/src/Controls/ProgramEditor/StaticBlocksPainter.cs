/*
 * Builds throwaway preview blocks for repository items so they can be painted or measured outside
 * the edited program. CreatePreviewBlock creates a fresh ProgramModel and swaps a Macrofilter for
 * an empty copy of its signature. It adds an instance to the main variant's default section and
 * wraps it in a block class chosen by the editor view type. DrawBlock and GetBlockHeight set the
 * ports width, align and then dispose the block, so every call builds a new model.
 */
using WelreVio.Controls.ProgramEditor.Layout;
using WelreVio.Program;
using WelreVio.Repository;
using Garmetra;
using System;
using System.Drawing;
using System.Windows.Forms;


namespace WelreVio.Controls.ProgramEditor
{
    class StaticBlocksPainter
    {
        /// <summary>
        /// Compact and Full share layout managers and pass a null parent. Expression filters get
        /// the expression block classes and every other kind gets the plain instance blocks, while
        /// any unlisted view type throws.
        /// </summary>
        private static InstanceBlock GetBlock(FilterInstance instance, IProgramView view)
        {
            switch (view.Canvas.Settings.EditorViewType)
            {
                case EditorViewType.Compact:
                case EditorViewType.Full:
                    return instance.FilterType.FilterKind == FilterKind.ExpressionsFilter
                        ? new ExpressionBlock(view, new ExpressionBlockLayoutManager(view.Canvas), null, instance)
                        : new InstanceBlock(view, new CompactBlockLayoutManager(view.Canvas), null, instance);

                case EditorViewType.Minimal:
                    return instance.FilterType.FilterKind == FilterKind.ExpressionsFilter
                        ? new MinimalExpressionBlock(view, new MinimalBlockLayoutManager<MinimalExpressionBlockTemplate>(view.Canvas), instance)
                        : new MinimalInstanceBlock(view, new MinimalBlockLayoutManager<MinimalBlockTemplate>(view.Canvas), instance);

                default: throw new NotSupportedException(string.Format("Unsupported view mode '{0}'.", view.Canvas.Settings.EditorViewType));
            }
        }

        /// <summary>
        /// Recreates only the macrofilter's signature in the temporary model's main module: same
        /// name and access, then each input and output by name and data type, with no inner
        /// content.
        /// </summary>
        private static Macrofilter GetMacrofilterShell(ProgramModel temporaryModel, Macrofilter prototype)
        {
            Macrofilter shell = null;

            switch (prototype.Structure)
            {
                case MacroStructure.Step:
                    shell = temporaryModel.AddEmptyStepMacrofilter(prototype.Name, temporaryModel.MainModule, prototype.Access);
                    break;
                case MacroStructure.Task:
                    shell = temporaryModel.AddEmptyTaskMacrofilter(prototype.Name, temporaryModel.MainModule, prototype.Access, prototype.ReleaseMemory);
                    break;
                case MacroStructure.VariantStep:
                    // A variant shell always gets this fixed name and integer type, whatever the
                    // prototype uses.
                    shell = temporaryModel.AddEmptyVariantMacrofilter(prototype.Name, temporaryModel.MainModule, "regTmp", PinDataType.IntegerType, prototype.Access);
                    break;
            }

            // Add inputs
            foreach (MacrofilterInput input in prototype.Inputs)
            {
                MacrofilterInput portInput = shell.AddInput(input.Name, input.DataType);
                // The fork flag is reapplied on the copied input so the preview shows the same
                // forked port as the prototype.
                if (input.IsFork) shell.SetFork(portInput);
            }
            // Add outputs
            foreach (MacrofilterOutput output in prototype.Outputs)
            {
                shell.AddOutput(output.Name, output.DataType);
            }
            return shell;
        }

        public static void DrawBlock(IRepoItem repo, PaintEventArgs pea, IProgramView view, string typeParam, Point blockLocation, int blockWidth, int portsWidth)
        {
            // Disposing right after painting releases the block and its preview model each call.
            using (InstanceBlock block = CreatePreviewBlock(repo, typeParam, view))
            {
                // Set before Align in both public methods so the layout is computed with the
                // caller's ports width.
                block.PortsWidth = portsWidth;
                block.Align(blockLocation, blockWidth);
                block.Paint(pea);
            }
        }

        public static int GetBlockHeight(IRepoItem repo, string typeParam, IProgramView view, int blockWidth, int portsWidth)
        {
            using (InstanceBlock block = CreatePreviewBlock(repo, typeParam, view))
            {
                block.PortsWidth = portsWidth;
                // Only the resulting height is needed, so the block is aligned at the origin.
                block.Align(Point.Empty, blockWidth);
                return block.Size.Height;
            }
        }

        public static InstanceBlock CreatePreviewBlock(IRepoItem repo, string typeParam, IProgramView view)
        {
            ProgramModel previewModel = new ProgramModel(NativeFiltersRepository.Instance);
            // The instance must come from previewModel, so a macrofilter is replaced by a shell
            // owned by that model.
            if (repo is Macrofilter) repo = GetMacrofilterShell(previewModel, repo as Macrofilter);

            var portVisibilityLevel = PortVisibilityLevel.Minimal;

            // Only Compact hides ports down to Minimal; Full and Minimal views both show Full
            // visibility.
            if (view.Canvas.Settings.EditorViewType != EditorViewType.Compact)
            {
                portVisibilityLevel = PortVisibilityLevel.Full;
            }

            // A null, empty or whitespace typeParam passes a null data type, so no type argument
            // is applied.
            return GetBlock(
                    previewModel.Main.Variants[0].DefaultSection.AddInstance(
                            repo,
                            !string.IsNullOrWhiteSpace(typeParam) ? new PinDataType(typeParam) : null,
                            true, portVisibilityLevel), view);
        }
    }
}
