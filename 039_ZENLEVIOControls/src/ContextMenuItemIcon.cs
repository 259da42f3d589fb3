/*
 * Lists the icon choices for a context menu item; None comes first and has the value 0.
 */
namespace ZENLEVIO.Controls
{
  public enum ContextMenuItemIcon
  { None, Copy, Paste, ImportFromFile, ExportToFile, ExpandItem, UnExpandItem };
}
