/*
 * Handler delegate taking NextInstanceFoundEventArgs for next-instance search events.
 */
using System;

namespace WelreVio.Controls.ProgramEditor
{
    internal delegate void NextInstanceFindingEventHandler(Object sender, NextInstanceFoundEventArgs e);
}
