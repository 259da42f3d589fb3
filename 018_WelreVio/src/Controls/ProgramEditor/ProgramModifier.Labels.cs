namespace WelreVio.Controls.ProgramEditor
{
    using WelreVio.Expressions;
    using WelreVio.Program;
    using WelreVio.ProgramAnalysis;
    using WelreVio.Repository;
    using ZENLEVIO.Common;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows.Forms;

    /// <summary>
    /// Port reordering and the label dialog behind labelling and renaming data sources.
    /// </summary>
    public partial class ProgramModifier
    {
        /// <summary>
        /// Moves the port one place up among its siblings; the first sibling stays where it is.
        /// </summary>
        public void MoveUp(IMoveableItem port, IEnumerable<IRepoPort> siblings)
        {
            if (siblings != null && siblings.TakeWhile(sibling => sibling != port).Any())
                port.Move(-1);
        }

        /// <summary>
        /// Moves the port one place down among its siblings; the last sibling stays where it is.
        /// </summary>
        public void MoveDown(IMoveableItem port, IEnumerable<IRepoPort> siblings)
        {
            if (siblings != null && siblings.SkipWhile(sibling => sibling != port).Skip(1).Any())
                port.Move(1);
        }

        /// <summary>
        /// An invalid filter port can only be removed; no formula can be built on it.
        /// </summary>
        public bool HasInvalidPorts(Port port)
        {
            return !port.IsValid;
        }

        /// <summary>
        /// Asks for a label for the port's data source and sets it; choosing the output name
        /// instead leaves the port unlabelled.
        /// </summary>
        public void SetDataSourceLabel(Port port)
        {
            var source = port.GetLabelSource();
            if (source == null || !IsEditable(port.ParentModule))
                return;
            var label = AskForLabelName(source, false);
            if (!string.IsNullOrEmpty(label))
                SetDataSourceLabel(source, label);
        }

        /// <summary>
        /// Asks for a new name of the port's label. An empty answer removes the label and shows
        /// the hidden connections again.
        /// </summary>
        public void RenameConnectionLabels(ILabelablePort port)
        {
            var label = AskForLabelName(port, true);
            if (label == null)
                return;
            if (label.Length == 0)
                RemoveDataSource(port);
            else
                SetDataSourceLabel(port, label);
        }

        /// <summary>
        /// Labels a property of the port: the property's output is shown (added when missing)
        /// and the label dialog then names it.
        /// </summary>
        public void RenameConnectionLabels(ILabelablePort port, string propertyName)
        {
            ILabelablePort propertyPort = port is FilterInstanceOutput output
                ? output.ParentFilter.AddVirtualOutput(output, PortPropertyName.Parse(propertyName))
                : port is VariantStartPort startPort ? startPort.ParentMacro.FindStartPort(startPort.Name + "." + propertyName) as ILabelablePort : null;
            if (propertyPort != null)
                RenameConnectionLabels(propertyPort);
        }

        /// <summary>
        /// Adds a formula just before the input's filter, with one output of the input's type
        /// connected to the input. Returns null when nothing was added.
        /// </summary>
        public async Task<FilterInstance> CreateFormulaConnectedToPort(FilterInstanceInput port)
        {
            if (port.IsConnected || !IsEditable(port.ParentModule))
                return null;

            var portDataType = port.DataType.GetNonRangedType();
            if (portDataType.IsGeneric)
                portDataType = null;

            // Undo and change transactions are nested as in the output form, so the formula
            // and its connection undo as one step.
            port.ParentProgram.ChangeService.UndoEngine.BeginTransaction();
            port.ParentProgram.ChangeService.BeginTransaction();
            try
            {
                var fi = AddFilterInstance(new ExpressionRepoItem(), port.ParentFilter.ParentSection, port.ParentFilter.FindSectionScopeIndex());
                var name = "out" + ProgramModel.CreatePortName(port.Name, port.DataType.IsArray, true).Replace('.', '_');
                var output = await AddExpressionOutput(fi, name, false, portDataType);
                if (output == null)
                {
                    RemoveFilterInstance(fi);
                    return null;
                }

                var instanceOutput = fi.FindOutput(output);
                if (port.ParentProgram.CanConnectPorts(instanceOutput, port))
                    port.ParentProgram.ConnectPorts(instanceOutput, port);
                return fi;
            }
            finally
            {
                port.ParentProgram.ChangeService.EndTransaction();
                port.ParentProgram.ChangeService.UndoEngine.EndTransaction();
            }
        }

        /// <summary>
        /// The label a connection is hidden under: the existing label of its source, or, when
        /// askUser is set, a name chosen in the label dialog. Null when there is none.
        /// </summary>
        public string GetConnectionLabelName(Connection connection, bool askUser)
        {
            var source = connection.SourcePort.GetLabelSource();
            if (source == null)
                return null;
            if (source.HasLabel)
                return source.DataSourceLabel;
            return askUser ? AskForLabelName(source, false) : null;
        }

        /// <summary>
        /// Adds one item per visible property of the output's type below the given property.
        /// Choosing one connects through that property's output, added to the filter when it
        /// does not exist yet; properties of an invalid type are shown disabled.
        /// </summary>
        private void AddConnectionElements(FilterInstanceOutput output, PortPropertyName property, ToolStripMenuItem menu)
        {
            foreach (var outputProperty in StructOutputAnalyzer.EnumerateProperties(output.DataType, property.ToString(), true))
            {
                var propertyName = property + PortPropertyName.Parse(outputProperty.Name);
                menu.DropDownItems.Add(new ToolStripMenuItem(outputProperty.Name, Resources.ProgramEditor.member_output)
                {
                    Tag = (Func<ToolStripItem, Task<Port>>)(item => Task.FromResult<Port>(output.ParentFilter.AddVirtualOutput(output, propertyName))),
                    Enabled = outputProperty.Type.IsValid
                });
            }
        }

        /// <summary>
        /// Shows the label dialog for the port, proposing its current or a unique new name.
        /// Returns null when cancelled and an empty string when the output name is chosen.
        /// </summary>
        private string AskForLabelName(ILabelablePort port, bool editing)
        {
            using (var form = new CreateLabelNameForm(editing, name => port.ValidatePortLabel(name)))
            {
                form.OutputName = port.GetOutputs().First().Name;
                form.LabelName = port.HasLabel ? port.DataSourceLabel : port.CreateUniqueLabelName();
                if (form.ShowDialog(parentControl) != DialogResult.OK)
                    return null;
                return form.IsLabelDefined ? form.LabelName : string.Empty;
            }
        }
    }
}
