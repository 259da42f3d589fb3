/*
 * Undo step that restores a model window's background image and template region as they stood when
 * the step was created.
 */
using TallaRo.Controls;
using WelreVio.Data;

namespace TallaRo.Data.Dialogs.TMEditor
{
    class PreviewImageUndo : IExternalUndoStep
    {
        public IModelEditorWindowBase ModelWindow;
        public BackgroundImageResource SelectedImage;
        public Garmetra.Data RegionData;

        /// <summary>
        /// The region is captured at construction as a Clone of the current data, or as a new empty
        /// Region struct when the window has none.
        /// </summary>
        public PreviewImageUndo(IModelEditorWindowBase window, BackgroundImageResource selectedImage)
        {
            ModelWindow = window;
            SelectedImage = selectedImage;

            var region = ModelWindow.Parameters.RegionData;
            RegionData = region == null ? Garmetra.Type.Env.GetType("Region").NewData().asStruct() : region.Clone().asStruct();
        }

        public void Execute(object parent)
        {
            if (ModelWindow == null)
                return;

            // The editing tool is cleared before the parent check, so this happens even when the
            // parent is not a ViewPanel.
            ModelWindow.ClearEditingTool();

            var target = parent as ViewPanel;
            if (target == null)
                return;

            // The restore runs between SuspendUndoChanges and ResumeUndoChanges, and the finally
            // makes sure resume is called even if the import throws.
            try
            {
                target.SuspendUndoChanges();
                ModelWindow.BackgroundSelector.SelectedBackgroundImage = SelectedImage;
                ModelWindow.TemplateRegionShape.Import(RegionData);
            }
            finally
            {
                target.ResumeUndoChanges(false);
            }
        }
    }
}
