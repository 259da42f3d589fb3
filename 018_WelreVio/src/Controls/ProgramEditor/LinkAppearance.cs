/*
 * Lists whether a link is drawn as a link or as a button.
 */
namespace WelreVio.Controls.ProgramEditor
{
    internal enum LinkAppearance
    {
        Link,
        Button,
    }
}
