/*
 * Builds the program view that matches an editor view type and wires a ViewController to it,
 * setting the view's ViewController to the new controller so that each holds the other.
 */
namespace WelreVio.Controls.ProgramEditor
{
    /// <summary>
    /// Creates a program view and its controller for the requested editor view type.
    /// </summary>
    internal class ProgramViewFactory
    {
        /// <summary>
        /// Returns false, with both outputs null, when the type is null or is not one of the
        /// handled cases; PreviewedCompact and Full both produce a FullProgramView.
        /// </summary>
        public static bool CreateView(EditorViewType? viewType, ProgramModifier programModifier, ContextMenuBuilder contextMenuBuilder, IProgramHighlightService highlightService, IProgramSelectionService selectionService, IProgramCanvas canvas, DataSourceColorProvider dataSourceColorProvider, out IProgramView view, out IViewController controller)
        {
            view = null;
            controller = null;

            switch (viewType)
            {
                case EditorViewType.Minimal:
                    view = new MinimalProgramView(canvas, selectionService, highlightService, dataSourceColorProvider);
                    break;
                case EditorViewType.Compact:
                    view = new CompactProgramView(canvas, highlightService, selectionService, dataSourceColorProvider);
                    break;
                case EditorViewType.PreviewedCompact:
                case EditorViewType.Full:
                    view = new FullProgramView(canvas, highlightService, selectionService, dataSourceColorProvider);
                    break;
            }

            if (view == null)
                return false;

            controller = new ViewController(view, canvas, contextMenuBuilder, programModifier, selectionService, highlightService);
            // Views rely on this back reference; for example, MinimalProgramView.EditComment does
            // nothing without it, and CreateAssistant reads the program modifier from it.
            view.ViewController = controller;
            return true;
        }
    }
}
