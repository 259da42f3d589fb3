/*
 * Queries whether an item can be edited, removed or extended, plus edit and remove actions.
 */
namespace WelreVio
{
	internal interface IEditable
	{
		bool CanEdit();
		bool CanRemove();
		void EditProperties();
		bool CanAddProgramElements();
		void Remove();
	}
}
