/*
 * Represents a request to add a virtual output property to a filter that already has an executor
 * instance. Create resolves the base output the virtual output is named after, then captures the
 * filter handle, the base port index and the property name. OnSynchronize adds the output natively
 * and then posts the parent's UpdateOutputsExecutionState to the notification context.
 */
using System;

using WelreVio.Program;

using ZENLEVIO.Common;

namespace WelreVio.Execution
{
	internal class NewPropertyRerunElement : BaseRerunableElement
	{
		private int executionUnitId;

		private IntPtr filterHandle;

		private int baseOutputIndex;

		private string propertyName;

		private ProgramExecutorThreadNotifications notificationContext;

		private Action postProcessAction;

		private NewPropertyRerunElement()
		{ }

		protected override void OnSynchronize()
		{
			// A failed native add throws here, so the output refresh is posted only after a
			// successful add.
			if (!Executor.AddVirtualOutput(executionUnitId, filterHandle, baseOutputIndex, propertyName))
				throw new Exception("Failed to dynamically add new output property in executor.");

			notificationContext.Post(postProcessAction);
		}

		public static NewPropertyRerunElement Create(int unitId,
			FilterInstanceOutput output, ProgramExecutorThreadNotifications notificationContext,
			MacrofilterInstance rerunMacroInstance)
		{
			if (output == null)
				throw new ArgumentNullException("output");

			if (notificationContext == null)
				throw new ArgumentNullException("notificationContext");

			// These checks return null instead of throwing, so callers must accept a missing
			// element.
			if (output.ParentFilter == null || output.ParentFilter.ExecutorInstancePtr == IntPtr.Zero)
				return null;

			FilterInstanceVirtualRepoOutput virtualOutput = output.OutputType as FilterInstanceVirtualRepoOutput;
			if (virtualOutput == null)
				return null;

			FilterInstance parent = output.ParentFilter;
			FilterInstanceOutput baseOutput = parent.FindOutput(virtualOutput.BasePortName);
			// A negative ExecutorPortIndex gives AddVirtualOutput no valid base index, so no
			// element is created.
			if (baseOutput == null || baseOutput.ExecutorPortIndex < 0)
				return null;

			Action action = new Action(parent.UpdateOutputsExecutionState);

			var rerunElement = new NewPropertyRerunElement()
			{
				ParentMacro = parent.ParentMacro.Name,

				executionUnitId = unitId,
				filterHandle = parent.ExecutorInstancePtr,
				baseOutputIndex = baseOutput.ExecutorPortIndex,
				propertyName = virtualOutput.Property.ToString(),
				notificationContext = notificationContext,
				postProcessAction = action
			};

			// Only the parent filter is listed for rerun; unlike the input element, no following
			// instances are collected.
			if (rerunMacroInstance != null)
			{
				FilterItem parentItem = CreateFilterItem(output.ParentFilter, rerunMacroInstance, false);
				if (parentItem != null)
					rerunElement.Filters.Add(parentItem);
			}

			return rerunElement;
		}
	}
}
