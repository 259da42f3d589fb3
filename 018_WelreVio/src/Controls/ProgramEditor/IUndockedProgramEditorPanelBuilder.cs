/*
 * Creates undocked program editor panels, either ordinary ones or ones for preview.
 */
namespace WelreVio.Controls.ProgramEditor
{
	public interface IUndockedProgramEditorPanelBuilder
	{
		UndockedProgramEditorPanel CreateNewUndockedProgramEditorPanel();
		UndockedProgramEditorPanel CreateNewProgramEditorPanelForPreview();
	}
}
