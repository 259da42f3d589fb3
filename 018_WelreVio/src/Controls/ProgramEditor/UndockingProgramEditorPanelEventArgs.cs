/*
 * Event data naming the undocked editor panel to host or close.
 */
using System;

namespace WelreVio.Controls.ProgramEditor
{
	public class UndockingProgramEditorPanelEventArgs : EventArgs
	{
		public UndockedProgramEditorPanel Panel { get; internal set; }
	}
}
