/*
 * Event arguments carrying one program problem to its handlers.
 */
using System;
using WelreVio.Program;

namespace WelreVio
{
	public class ProgramProblemEventArgs : EventArgs
	{
		public IProgramProblem Problem { get; set; }
	}
}
