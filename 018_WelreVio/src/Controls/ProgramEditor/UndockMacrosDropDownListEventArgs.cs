/*
 * Event data carrying an optional initial rectangle for an undock drop-down list.
 */
using System;
using System.Drawing;

namespace WelreVio.Controls.ProgramEditor
{
	public class UndockMacrosDropDownListEventArgs : EventArgs
	{
		public Rectangle? InitialBounds { get; internal set; }
	}
}
