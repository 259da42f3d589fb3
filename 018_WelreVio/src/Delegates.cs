/*
 * Delegate types used across the program: importing a ProgramModule from a path, link clicks that
 * carry a url and a command, port, problem and library-change events, and two bool-returning
 * reload delegates with identical parameter lists.
 */
using System.Collections.Generic;

namespace WelreVio
{
	public delegate WelreVio.Program.ProgramModule ImportModuleDelegate(string path);

	public delegate void LinkClickedHandler(object sender, string url, string command);

	internal delegate void PortEventHandler(object sender, PortEventArgs e);

	public delegate void ProgramProblemEventHandler(object sender, ProgramProblemEventArgs e);

	public delegate bool ProgramReloadDelegate(IEnumerable<string> modulesToIgnore, IEnumerable<string> userFilterLibrariesToIgnore);

	public delegate bool ReloadProject(IEnumerable<string> modulesToIgnore, IEnumerable<string> userFiltersToIgnore);

	public delegate void UserFiltersLibraryChangedEventHandler(object sender, UserFiltersLibraryEventArgs args);
}
