using System;
using System.Linq;

using WelreVio.Expressions;
using WelreVio.Program;
using WelreVio.Repository;

namespace WelreVio.Controls.ProgramEditor
{
    /// <summary>
    /// Gives unique labels to results of newly added built-in steps and expressions; undo and redo
    /// are left alone so restored labels are not overwritten.
    /// </summary>
    class SimplifiedProgramViewAssistant : ViewAssistantBase
    {
        public SimplifiedProgramViewAssistant(ProgramModifier programModifier) : base(programModifier) { }

        protected override void SubscribeChangeService(ProgramChangeService changeService)
        {
            changeService.InstanceAdded += new FilterInstanceEventHandler(ChangeService_InstanceAdded);
            changeService.OutputCreated += new Action<IRepoOutput>(ChangeService_OutputCreated);
        }

        void ChangeService_OutputCreated(IRepoOutput outputType)
        {
            if (ProgramModifier.ProgramView.ViewSource.IsEmpty)
                return;

            // While an undo is running, outputs being recreated keep their restored labels.
            if (ProgramModifier.ProgramView.MacrofilterVariant.ChangeService.UndoEngine.UndoInProgress)
                return;

            if (outputType is ExpressionOutput)
            {
                var exprOutput = ProgramModifier.ProgramView.ViewSource.MacrofilterVariant.Instances
                    .Where(instance => instance.FilterType.FilterKind == FilterKind.ExpressionsFilter)
                    .SelectMany(instance => instance.Outputs)
                    .FirstOrDefault(o => o.OutputType == outputType);

                // Nothing is labelled if the output type belongs to no expression instance in the
                // view source.
                if (exprOutput != null)
                {
                    ProgramModifier.SetDataSourceLabel(exprOutput, DataSourceHelper.CreateUniqueLabelName(exprOutput));
                }
            }
        }

        protected override void UnsubscribeChangeService(ProgramChangeService changeService)
        {
            changeService.InstanceAdded -= new FilterInstanceEventHandler(ChangeService_InstanceAdded);
            changeService.OutputCreated -= new Action<IRepoOutput>(ChangeService_OutputCreated);
        }

        void ChangeService_InstanceAdded(object sender, FilterInstanceEventArgs e)
        {
            // The undo engine may be null here, so it is checked before reading its state.
            if (e.Instance.ParentProgram.ChangeService.UndoEngine != null && e.Instance.ParentProgram.ChangeService.UndoEngine.UndoInProgress)
                return;
            
            if (e.Instance.FilterType.FilterKind != FilterKind.NativeFilter)
                return;
            
            var disableAutoLabeling = false;
            if (e.Instance.FilterType is WelreVio.Repository.NativeFilterRepoItem)
            {
                disableAutoLabeling = ((WelreVio.Repository.NativeFilterRepoItem)e.Instance.FilterType).DisableAutoLabeling;
            }

            int i = 0;

            // A hidden output still counts as first when a visible virtual output shares its
            // property base name and has a non-empty property; that virtual output is then
            // labelled in its place.
            var firstOutput = e.Instance.Outputs
                .FirstOrDefault(o => !o.IsHidden || e.Instance.Outputs.Any(oo => oo.IsVirtual && !oo.IsHidden && !oo.Property.IsEmpty && oo.PropertyBaseName.Equals(o.PropertyBaseName)));

            if (firstOutput != null && firstOutput.IsHidden)
            {
                // First cannot throw: the predicate above proved such a virtual output exists.
                firstOutput = e.Instance.Outputs
                    .First(o => o.IsVirtual && !o.IsHidden && o.PropertyBaseName.Equals(firstOutput.PropertyBaseName));
            }

            // All label changes sit in one transaction so adding the step undoes as one unit;
            // EndTransaction runs even if labelling throws.
            try
            {
                e.Instance.ParentProgram.ChangeService.BeginTransaction();

                foreach (var output in e.Instance.Outputs)
                {
                    var outputType = output.OutputType;

                    // The counter keeps the first-output label to a single pass; with
                    // auto-labelling disabled the first output gets a label only if it is labelled
                    // by default.
                    if ((i == 0) && ReferenceEquals(output, firstOutput) && !disableAutoLabeling)
                    {
                        ProgramModifier.SetDataSourceLabel(firstOutput, DataSourceHelper.CreateUniqueLabelName(firstOutput));
                        i++;
                    }
                    else
                    {
                        var labelableOutputType = outputType as IAutoLabelableRepoOutput;
                        if (labelableOutputType != null && labelableOutputType.LabeledByDefault)
                        {
                            // A default-labelled output is unhidden so its label is visible.
                            output.IsHidden = false;
                            ProgramModifier.SetDataSourceLabel(output, DataSourceHelper.CreateUniqueLabelName(output));
                        }
                    }
                }
            }
            finally
            {
                e.Instance.ParentProgram.ChangeService.EndTransaction();
            }
        }
    }
}
