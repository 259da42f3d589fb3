/*
 * Defers the building of a new-property rerun element. The constructor rejects a null output or
 * notification context. Create passes both, together with the later unit id and macro instance, to
 * NewPropertyRerunElement.Create, which may return null.
 */
using System;

using WelreVio.Program;

namespace WelreVio.Execution
{
	internal sealed class NewPropertyRerunElementCreator : IRerunElementCreator
	{
		private FilterInstanceOutput output;

		private ProgramExecutorThreadNotifications notificationContext;

		public NewPropertyRerunElementCreator(
			FilterInstanceOutput output, ProgramExecutorThreadNotifications notificationContext)
		{
			if (output == null)
				throw new ArgumentNullException("output");

			if (notificationContext == null)
				throw new ArgumentNullException("notificationContext");

			this.output = output;
			this.notificationContext = notificationContext;
		}

		public BaseRerunableElement Create(int executionUnitId, MacrofilterInstance rerunMacroInstance)
		{
			return NewPropertyRerunElement.Create(executionUnitId, output, notificationContext, rerunMacroInstance);
		}
	}
}
