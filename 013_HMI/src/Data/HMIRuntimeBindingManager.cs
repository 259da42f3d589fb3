using System.Collections.Generic;
using System.Linq;

namespace HMI.Data
{
	/// <summary>
	/// Base class for runtime binding managers.
	/// </summary>
	/// <remarks>
	/// Manages only Macro[Input|Output]Binder instances.
	/// </remarks>
	public class HMIRuntimeBindingManager
	{
		/// <summary>
		/// Collection of binders, associated by macro name.
		/// </summary>
		private Dictionary<string, List<InputPropertyBinder>> macroInputBinders;

		/// <summary>
		/// Collection of output binders, associated by connected macro name.
		/// </summary>
		private Dictionary<string, List<OutputBinder>> macroOutputBinders;

		/// <summary>
		/// Creates new instance of <see cref="HMIRuntimeBindingManager"/>.
		/// </summary>
		/// <param name="inputs">Collection of input binders.</param>
		/// <param name="outputs">Collection of output binders.</param>
		protected internal HMIRuntimeBindingManager(IEnumerable<InputPropertyBinder> inputs, IEnumerable<OutputBinder> outputs)
		{
			// Binders are grouped by macro name so each update touches only the binders of the
			// macro being run; names with no binders never get a key.
			macroInputBinders = new Dictionary<string, List<InputPropertyBinder>>();
			macroOutputBinders = new Dictionary<string, List<OutputBinder>>();

			foreach (InputPropertyBinder b in inputs)
			{
				if (!macroInputBinders.ContainsKey(b.MacroName))
				{
					macroInputBinders.Add(b.MacroName, new List<InputPropertyBinder>());
				}
				// Duplicate binders for the same macro are kept in input order and all get
				// updated.
				macroInputBinders[b.MacroName].Add(b);
			}

			foreach (OutputBinder b in outputs)
			{
				if (!macroOutputBinders.ContainsKey(b.MacroName))
				{
					macroOutputBinders.Add(b.MacroName, new List<OutputBinder>());
				}
				macroOutputBinders[b.MacroName].Add(b);
			}
		}

		/// <summary>
		/// Gets names of macros that provide filter data.
		/// </summary>
		public IEnumerable<string> ReadingMacrofilters
		{
			get { return macroOutputBinders.Keys; }
		}

		/// <summary>
		/// Gets names of macros that use the input data.
		/// </summary>
		public IEnumerable<string> WritingMacrofilters
		{
			get { return macroInputBinders.Keys; }
		}

		/// <summary>
		/// Only the macro name decides the result; variantIndex is not checked here.
		/// </summary>
		public bool ContainsMacroInputBindings(string macroName, int variantIndex)
		{
			return macroInputBinders.ContainsKey(macroName);
		}

		public bool ContainsMacroOutputBindings(string macroName, int variantIndex)
		{
			return macroOutputBinders.ContainsKey(macroName);
		}

		/// <summary>
		/// Transfer data from visual objects to the macro with specified name.
		/// </summary>
		/// <param name="name">Name of the macro.</param>
		public virtual bool UpdateMacroInputs(string name, int variantIndex, int macroInstanceId)
		{
			// Returns true only if at least one binder of the requested variant ran, so a known
			// macro with no matching variant reports false.
			bool updated = false;

			List<InputPropertyBinder> binders;
			if (macroInputBinders.TryGetValue(name, out binders))
			{
				foreach (InputPropertyBinder inputBinder in binders)
				{
					if (inputBinder.VariantIndex == variantIndex)
					{
						// Each binder receives the instance id, so one binder can serve several
						// running instances of the same macro.
						inputBinder.Update(macroInstanceId);
						updated = true;
					}
				}
			}

			return updated;
		}

		/// <summary>
		/// Update data received from a macro.
		/// </summary>
		/// <param name="name">Macro name.</param>
		public virtual bool UpdateMacroOutputs(string name)
		{
			List<OutputBinder> binders;
			if (macroOutputBinders.TryGetValue(name, out binders))
			{
				foreach (OutputBinder outputBinder in binders)
				{
					outputBinder.Update();
				}
				// A key exists only once a binder was added, so this is true whenever the name was
				// found.
				return binders.Count > 0;
			}
			return false;
		}

		/// <summary>
		/// Resets handling of all I/O bindings.
		/// </summary>
		/// <remarks>This method must be invoked for further I/O updates to be made.</remarks>
		public void Reset()
		{
			foreach (List<InputPropertyBinder> inputBinders in macroInputBinders.Values)
			{
				foreach (InputPropertyBinder inputBinder in inputBinders)
				{
					inputBinder.Reset();
				}
			}

			foreach (List<OutputBinder> outputBinders in macroOutputBinders.Values)
			{
				foreach (OutputBinder outputBinder in outputBinders)
				{
					outputBinder.Reset();
				}
			}
		}

		/// <summary>
		/// Clears all data and event bindings.
		/// </summary>
		public virtual void Clear()
		{
			// Reset comes before Dispose so every binder is reset while it is still usable.
			Reset();

			foreach (List<InputPropertyBinder> inputBinders in macroInputBinders.Values)
			{
				foreach (InputPropertyBinder inputBinder in inputBinders)
				{
					inputBinder.Dispose();
				}
			}

			foreach (List<OutputBinder> outputBinders in macroOutputBinders.Values)
			{
				foreach (OutputBinder outputBinder in outputBinders)
				{
					outputBinder.Dispose();
				}
			}
			// The maps are emptied after disposal, so a cleared manager reports no macros and
			// updates return false.
			macroInputBinders.Clear();
			macroOutputBinders.Clear();
		}
	}
}
