/*
 * Tracks which model element hosts are selected and reports changes through Changed. It answers
 * queries by kind: connections, filter instances, inputs containers, or a SelectionType mask for
 * the whole selection or one element. A transaction can be opened with or without a sender control
 * to group changes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using WelreVio.Program;

namespace WelreVio.Controls.ProgramEditor
{
    public interface IProgramSelectionService : ITransactable
    {
        event EventHandler<CollectionServiceChangeEventArgs<ModelElementHost>> Changed;

        ServiceTransaction BeginTransaction(Control sender);

        Boolean Empty { get; }
        Int32 Size { get; }

        IEnumerable<Connection> GetSelectedConnections();
        IEnumerable<FilterInstance> GetSelectedFilterInstances();
        IEnumerable<ModelElementHost> SelectedElements { get; }
        IEnumerable<IGarmetraInputsContainer> GetSelectedInputsContainers();

        Boolean IsSelected(ModelElementHost element);
        SelectionType GetSelectionType();
        SelectionType GetSelectionType(ModelElementHost element);

        void Select(FilterInstance instance, MacrofilterInstance macrofilterInstance, Boolean appendSelection = false);
        void Select(ModelElementHost o);
        void Deselect(ModelElementHost o);

        void Switch(ModelElementHost o);
        void Select(IEnumerable<ModelElementHost> objects);
        void Clear();
        void Clear(Predicate<ModelElementHost> predicate);
    }

    /// <summary>
    /// The flags combine. Blocks is InstanceBlocks | MacrofilterIOBlocks (0x3), and All (0xFF) sets
    /// the low eight bits, which covers every named flag up to 0x40.
    /// </summary>
    [Flags]
    public enum SelectionType
    {
        None = 0x0,

        InstanceBlocks = 0x1,
        MacrofilterIOBlocks = 0x2,
        Blocks = InstanceBlocks | MacrofilterIOBlocks,

        Connections = 0x4,

        ExternalConnectors = 0x8,
        ConnectionLabels = 0x10,
        BlockConnector = 0x20,
        DataSourceConnector = 0x40,

        All = 0xFF
    }

}
