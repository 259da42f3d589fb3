/*
 * Handler delegates for requests to undock an editor panel or the macros drop-down list.
 */
using System;

namespace WelreVio.Controls.ProgramEditor
{
    public delegate void UndockEditorPanelRequestEventHandler(Object sender, UndockingProgramEditorPanelEventArgs e);

    public delegate void UndockMacrosDropDownListRequestEventHandler(Object sender, UndockMacrosDropDownListEventArgs e);
}
