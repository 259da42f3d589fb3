/*
 * Keeps a set of highlights over program items and reports changes through Changed with collection
 * change arguments. Ports, connections, filter instances and whole elements can be highlighted,
 * each with a HighlightType. Every overload except the element one also takes the macrofilter
 * instance the item belongs to. As an ITransactable, the service lets changes be grouped in a
 * transaction.
 */
using System;
using System.Collections.Generic;
using WelreVio.Program;

namespace WelreVio.Controls.ProgramEditor
{
    public interface IProgramHighlightService : ITransactable
    {
        event EventHandler<CollectionServiceChangeEventArgs<HighlightDescription>> Changed;

        Boolean Empty { get; }

        void Clear();

        void Highlight(Port port, MacrofilterInstance macrofilterInstance, HighlightType highlightType);
        void Highlight(IEnumerable<Port> ports, MacrofilterInstance macrofilterInstance, HighlightType highlightType);
        void Highlight(Connection connection, MacrofilterInstance macrofilterInstance, HighlightType highlightType);
        void Highlight(IEnumerable<Connection> connections, MacrofilterInstance macrofilterInstance, HighlightType highlightType);
        void Highlight(ModelElementHost element, HighlightType highlightType);
        void Highlight(FilterInstance instance, MacrofilterInstance macrofilterInstance, HighlightType highlightType);

        IEnumerable<HighlightDescription> Highlights { get; }
    }
}
