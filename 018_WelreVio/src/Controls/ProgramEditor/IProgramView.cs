/*
 * Models the editor's view of a program. It lists view elements, blocks, regions and floating
 * connectors, maps between model element hosts and their view elements, and hit-tests points and
 * rectangles. It also paints, invalidates and lays out its content, shows execution markers and
 * results, and starts inline editing of ports, elements and comments. ViewSource selects what is
 * shown, and the events report size, content and source changes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using WelreVio.Controls.ProgramEditor.Dialogs;
using WelreVio.Program;
using WelreVio.Repository;

namespace WelreVio.Controls.ProgramEditor
{
    public interface IProgramView
    {
        event EventHandler SizeChanged;
        event EventHandler ContentChanged;
        event EventHandler ViewSourceChanged;

        /// <summary>
        /// This event returns bool. Invoking it directly with several subscribers yields only the
        /// last subscriber's return value.
        /// </summary>
        event Func<Port, bool> IsPortPreviewedRequested;

        Boolean Empty { get; }
        Size Size { get; }
        Int32 ContentSymmetryAxis { get; }
        IEnumerable<IProgramViewElement> Elements { get; }
        IEnumerable<IBlock> Blocks { get; }
        Int32 BlockCount { get; }
        IEnumerable<IMacrofilterIOBlock> MacrofilterIOBlocks { get; }
        IPortVisualizer PortVisualizer { get; }
        IEnumerable<Region> Regions { get; }
        IViewLayoutManager LayoutManager { get; }

        IEnumerable<T> VisitElements<T>();
        IEnumerable<T> VisitElements<T>(Rectangle rect);
        IEnumerable<IPortConnector> FloatingConnectors { get; }
        SectionRegion FindSectionRegion(Point point, bool snap = true);

        /// <summary>
        /// Hit testing: GetElementsInRect covers an area, while GetElementAtLocation and
        /// GetHotElementAtLocation look at a single point.
        /// </summary>
        IEnumerable<ModelElementHost> GetElementsInRect(Rectangle rect);
        ModelElementHost GetElementAtLocation(Point location);
        IHotElement GetHotElementAtLocation(Point location);
        IEnumerable<IHotElement> GetHotElements(Boolean visible);

        /// <summary>
        /// GetViewElement and GetProgramElement convert between a model element host and the view
        /// element that shows it.
        /// </summary>
        IProgramViewElement GetViewElement(ModelElementHost programElement);
        ModelElementHost GetProgramElement(IProgramViewElement viewElement, Point? location = null);

        Rectangle GetActiveRect(ModelElementHost element);
        Rectangle GetBoundingBox(ModelElementHost element);
        Rectangle GetBoundingBox(IEnumerable<ModelElementHost> elements);

        bool RequestIsPortPreviewed(Port port);

        /// <summary>
        /// The execution error marker is set on one element; it can be cleared for that element
        /// alone or for all elements.
        /// </summary>
        void SetExecutionErrorMarker(ModelElementHost element);
        void ClearExecutionErrorMarker();
        void ClearExecutionErrorMarker(ModelElementHost element);

        IExecutionMarker ExecutionMarker { get; }

        void Reload();
        void InvalidateExecutionState();

        void ClearSelectionCandidates();
        void MarkSelectionCandidates(Rectangle rect);

        void ClearExecutionResults();
        void InvalidateDefaultValue(GarmetraTypedInput input);
        void Paint(PaintEventArgs args);
        void PaintSelection(PaintEventArgs args, ISelectableProgramElement element, Brush brush);
        void Invalidate();
        void Invalidate(Rectangle target);

        void SuspendLayout();
        void ResumeLayout();

        Padding Padding { get; set; }

        void AddPostloadAction(Action action);

        /// <summary>
        /// ResetLayout returns a Boolean result. The overload taking an IBlock resets layout for
        /// that block only.
        /// </summary>
        Boolean ResetLayout();
        Boolean ResetLayout(IBlock element);

        ProgramViewSource ViewSource { get; set; }
        MacrofilterInstance MacrofilterInstance { get; }
        MacrofilterVariant MacrofilterVariant { get; }
        MacrofilterVariantSection ActiveSection { get; }
        Boolean Readonly { get; set; }
        Boolean IsQuickFilterInsertionActive { get; }
        Color GetBlockLabelColor(FilterInstance instance);
        Color GetBlockLabelLinkColor(FilterInstance instance);

        IViewController ViewController { get; set; }
        IProgramCanvas Canvas { get; }

        IEditorSession EditPortInline(Port port);
        IEditorSession EditElement(ModelElementHost element);

        void EditComment(FilterInstance filterInstance);
        void BeginQuickFilterInsertion(FilterInsertionSlot slot);

        void ShowSectionSuggestions(IRepoItem item, Point? position);

        DataSourceColorProvider DataSourceColorProvider { get; }
    }
}
