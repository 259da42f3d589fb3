/*
 * A program elements container that is also a view element and reports whether it is expanded.
 */
namespace WelreVio.Controls.ProgramEditor
{
	internal interface IExpandableElementsContainer : IProgramElementsContainer, IProgramViewElement
	{
		bool Expanded { get; }
	}
}
