/*
 * Lets a tool report whether an undo step is currently available.
 */
namespace TallaRo.Data.Dialogs.Tools
{
	interface IUndoableTool
	{
		bool CanUndo { get; }
	}
}
