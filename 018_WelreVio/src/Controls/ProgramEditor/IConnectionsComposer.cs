/*
 * Turns a list of connection descriptions into a list of integers.
 */
using System.Collections.Generic;

namespace WelreVio.Controls.ProgramEditor
{
	public interface IConnectionsComposer
	{
		List<int> DoConnectionsComposing(List<ConnectionYYDescription> connections);
	}
}
