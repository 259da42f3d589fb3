/*
 * Chooses whether navigation is shown as a tree or a list.
 */
namespace WelreVio.Controls.ProgramEditor
{
    public enum NavigationView
    {
        Tree,
        List,
    }
}
