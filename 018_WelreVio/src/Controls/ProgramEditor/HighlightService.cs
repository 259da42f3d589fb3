/*
 * Keeps the editor's list of highlighted program elements, exposed through Highlights. Each
 * overload turns its filter instance, connection or port into a ModelElementHost and funnels into
 * Highlight(ModelElementHost, HighlightType), which replaces any earlier description of an equal
 * non-empty element, so a new highlight type overrides the old one. The collection overloads wrap
 * their loops in BeginTransaction so the per-item changes are grouped together.
 */
using System;
using System.Collections.Generic;
using WelreVio.Program;

namespace WelreVio.Controls.ProgramEditor
{
    internal class HighlightService : CollectionService<HighlightDescription>, IProgramHighlightService
    {
        public IEnumerable<HighlightDescription> Highlights => References;

        public void Highlight(FilterInstance instance, MacrofilterInstance macrofilterInstance, HighlightType highlightType)
        {
            Highlight(instance.ToElementHost(macrofilterInstance), highlightType);
        }

        public void Highlight(Connection connection, MacrofilterInstance macrofilterInstance, HighlightType highlightType)
        {
            Highlight(ModelElementHost.CreateConnectionLine(connection), highlightType);
        }

        public void Highlight(IEnumerable<Connection> connections, MacrofilterInstance macrofilterInstance, HighlightType highlightType)
        {
            using (BeginTransaction())
            {
                foreach (var connection in connections)
                {
                    Highlight(connection, macrofilterInstance, highlightType);
                }
            }
        }

        public void Highlight(ModelElementHost element, HighlightType highlightType)
        {
            using (BeginTransaction())
            {
                if (!element.IsEmpty)
                {
                    // Empty hosts skip the removal, so descriptions for empty elements can pile
                    // up; for a real element the old entry goes first, so re-highlighting a filter
                    // with another type leaves a single description.
                    RemoveAll(desc => desc.Element.Equals(element));
                }
                Add(new HighlightDescription(element, highlightType));
            }
        }

        public void Highlight(IEnumerable<Port> ports, MacrofilterInstance macrofilterInstance, HighlightType highlightType)
        {
            using (BeginTransaction())
            {
                foreach (var port in ports)
                {
                    Highlight(port, macrofilterInstance, highlightType);
                }
            }
        }

        public void Highlight(Port port, MacrofilterInstance macrofilterInstance,
            HighlightType highlightType)
        {
            ModelElementHost el;
            // A port for which no host can be built is ignored and gets no highlight.
            if (ModelElementHost.TryCreateFromPort(port, macrofilterInstance, out el))
            {
                Highlight(el, highlightType);
            }
        }
    }
}
