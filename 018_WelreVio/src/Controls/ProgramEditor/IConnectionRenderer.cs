/*
 * Draws a connection for a given connection maker while painting, and is told when a reconnection
 * with that maker begins or is cancelled.
 */
using System.Windows.Forms;
using WelreVio.Controls.ProgramEditor.ConnectionLines;

namespace WelreVio.Controls.ProgramEditor
{
	internal interface IConnectionRenderer
	{
		void DrawConnection(PaintEventArgs paintArgs, IConnectionMaker connectionMaker);
		void BeginReconnection(IConnectionMaker connectionMaker);
		void CancelReconnection(IConnectionMaker connectionMaker);
	}
}
