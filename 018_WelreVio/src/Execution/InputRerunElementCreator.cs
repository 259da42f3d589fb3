/*
 * Defers the building of an input rerun element. It checks the input for null up front, then
 * forwards the input and the rerunMacro flag to InputRerunElement.Create once the unit id and
 * macro instance are known. That call may return null.
 */
using System;

using WelreVio.Program;

namespace WelreVio.Execution
{
	internal sealed class InputRerunElementCreator : IRerunElementCreator
	{
		private FilterInstanceInput input;

		private bool rerunMacro;

		public InputRerunElementCreator(FilterInstanceInput input, bool rerunMacro)
		{
			if (input == null)
				throw new ArgumentNullException("input");

			this.input = input;
			this.rerunMacro = rerunMacro;
		}

		public BaseRerunableElement Create(int executionUnitId, MacrofilterInstance rerunMacroInstance)
		{
			return InputRerunElement.Create(executionUnitId, input, rerunMacroInstance, rerunMacro);
		}
	}
}
