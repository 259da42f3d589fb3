/*
 * Turns a changed constant value on an unconnected filter input into a queued rerun change. Create
 * checks the input, serializes its default data and records the executor unit, the filter handle
 * and the input's position. For a given macro instance, it also collects the filter items to
 * rerun: the parent, optionally the following instances, and the acquire register block.
 * OnSynchronize later writes the serialized bytes into the executor. TryMergeWith lets a newer
 * change for the same input replace the data of one that is already queued.
 */
using AVSSettings = WelreVio.DRAMEVANSettings;
using System;
using System.Collections.Generic;
using System.Linq;

using WelreVio.Program;

using ZENLEVIO.Common;

namespace WelreVio.Execution
{
	internal class InputRerunElement : BaseRerunableElement
	{
		private int executionUnitId;

		private IntPtr filterHandle;

		private int inputIndex;

		/// <summary>
		/// Serialized default data. OnSynchronize pins it, and a merge replaces it wholesale.
		/// </summary>
		private byte[] data;

		private InputRerunElement()
		{ }

		protected override unsafe void OnSynchronize()
		{
			// fixed pins the array so the native call receives a stable pointer; that pointer is
			// only valid inside this block.
			fixed (byte* dataPtr = data)
			{
				if (!Executor.SetConstInputStream(executionUnitId, filterHandle, inputIndex, new IntPtr(dataPtr)))
				{
					throw new Exception("Failed to set changed input constant data to executor.");
				}
			}
		}

		/// <summary>
		/// Merges only with an element that targets the same unit, filter handle and input index.
		/// The newer data always wins, and the filter list is taken from whichever element has more
		/// items. For example, an incoming list of 3 replaces an own list of 1, while an incoming
		/// list of 1 leaves an own list of 3 unchanged.
		/// </summary>
		public override bool TryMergeWith(BaseRerunableElement other)
		{
			InputRerunElement inputElement = other as InputRerunElement;
			if (inputElement == null)
				return false;

			if (inputElement.executionUnitId == executionUnitId &&
				inputElement.filterHandle == filterHandle &&
				inputElement.inputIndex == inputIndex)
			{
				data = inputElement.data;

				if (inputElement.Filters.Count > Filters.Count)
				{
					Filters.Clear();
					Filters.AddRange(inputElement.Filters);
				}

				return true;
			}

			return false;
		}

		public static InputRerunElement/*?*/ Create(
			int unitId, FilterInstanceInput input, MacrofilterInstance/*?*/ rerunMacroInstance, bool rerunMacro)
		{
			if (unitId < 0)
				throw new ArgumentException("Invalid execution unit id for rerun element.");

			if (input == null)
				throw new ArgumentNullException("input");

			if (input.IsConnected)
			{
				// Cannot rerun connected input
				return null;
			}

			FilterInstance parent = input.ParentFilter;
			IntPtr filterHandle = parent.ExecutorInstancePtr;
			// Without an executor instance pointer there is no target for SetConstInputStream, so
			// no element is created.
			if (filterHandle == IntPtr.Zero)
				return null;

			// The position in Inputs is the index that the executor receives.
			int inputIndex = parent.Inputs.IndexOf(input);
			if (inputIndex < 0)
				return null;

			Garmetra.Data data = input.DefaultData;
			// A null or Garmetra.Null value is accepted only for nillable types.
			if (data == null || data is Garmetra.Null)
			{
				if (!input.DataType.IsNillable)
				{
					// Cannot rerun with empty data
					return null;
				}
			}

			byte[] serializedData = DataHelper.SerializeGarmetra(data);
			// If serialization fails, no element is created instead of sending empty data.
			if (serializedData == null)
				return null;

			var rerunElement = new InputRerunElement()
			{
				ParentMacro = parent.ParentMacro.Name,

				executionUnitId = unitId,
				filterHandle = filterHandle,
				inputIndex = inputIndex,
				data = serializedData
			};

			// Without a macro instance, the element only updates the constant and lists no filters
			// to rerun.
			if (rerunMacroInstance == null)
				return rerunElement;

			var affectedFilters = new List<FilterInstance>();
			affectedFilters.Add(parent);

			FilterItem parentItem = CreateFilterItem(parent, rerunMacroInstance, false);
			// If no item can be built for the parent, the element is returned with no filters and
			// no register item.
			if (parentItem == null)
				return rerunElement;
			rerunElement.Filters.Add(parentItem);

			if (rerunMacro)
				RerunNextElements(rerunMacroInstance, parent, rerunElement, affectedFilters);

			// This runs after RerunNextElements so that the acquire-section check also sees the
			// following instances added there.
			AddRegisterRerunIfNecessary(rerunElement, parent.ParentVariant, rerunMacroInstance, affectedFilters);
			return rerunElement;
		}

		private static void AddRegisterRerunIfNecessary(
			InputRerunElement item,
			MacrofilterVariant variant,
			MacrofilterInstance rerunMacroInstance,
			List<FilterInstance> affectedFilters)
		{
			// An item for the acquire register block is added only when the variant has such a
			// block and at least one affected filter lies in an acquire section.
			if (variant.AcquireRegisterBlockPtr == IntPtr.Zero)
				return;

			if (!affectedFilters.Any(af => af.ParentSection.IsAcquire))
				return;

			int registerIndex = ExecutorMapping.GetAcquireRegisterIndex(variant);
			FilterItem filterItem = new FilterItem()
			{
				Location = new ExecutionRawLocation(rerunMacroInstance, variant, registerIndex),
				FilterHandle = variant.AcquireRegisterBlockPtr
			};

			item.Filters.Add(filterItem);
			// Sorting by executor instance index places the register item among the filter items
			// in index order.
			item.Filters.Sort((a, b) =>
				a.Location.ExecutorInstanceIndex.CompareTo(b.Location.ExecutorInstanceIndex));
		}

		/// <summary>
		/// Skips comment blocks and effectively disabled instances. Diagnostic instances are also
		/// skipped unless diagnostics-mode execution is enabled in the settings.
		/// </summary>
		private static bool CanSkipInstance(FilterInstance instance)
		{
			if (instance.FilterType is CommentBlockRepoItem || instance.IsEffectivelyDisabled)
				return true;

			if (instance.InstanceMode.IsDiagnostic &&
				!AVSSettings.Instance.Options.ExecutionInDiagnosticsMode)
			{
				return true;
			}

			return false;
		}

		private static void RerunNextElements(
			MacrofilterInstance rerunMacroInstance,
			FilterInstance parentInstance,
			InputRerunElement item,
			List<FilterInstance> affectedFilters)
		{
			int instanceIndex = parentInstance.FindInstanceIndex();

			MacrofilterVariant variant = parentInstance.ParentVariant;
			if (variant == null || instanceIndex < 0)
				return;

			// Stays true until the loop meets a following instance that yields no item, cannot
			// rerun and has a connected input. From then on, connected instances are only listed
			// for desynchronization. Example: A yields an item and is added; B cannot rerun, has a
			// connected input and turns the flag off; B and a later connected C are
			// desynchronized; an unconnected D is ignored.
			bool needFullEvaluation = true;

			List<FilterInstance> instancesWithInitializations = variant.InstancesWithInitialization.ToList();
			// Scanning starts just after the parent's index in InstancesWithInitialization.
			for (int i = instanceIndex + 1; i < instancesWithInitializations.Count; ++i)
			{
				FilterInstance nextInstance = instancesWithInitializations[i];
				if (CanSkipInstance(nextInstance))
					continue;

				if (needFullEvaluation)
				{
					FilterItem nextItem = CreateFilterItem(nextInstance, rerunMacroInstance, true);
					if (nextItem != null)
					{
						item.Filters.Add(nextItem);
						affectedFilters.Add(nextInstance);
					}
					else if (!nextInstance.FilterType.CanRerun)
					{
						if (nextInstance.Inputs.Any(instanceInput => instanceInput.IsConnected))
							needFullEvaluation = false;
					}
				}

				// This is checked after the block above, so the instance that turned the flag off
				// is itself desynchronized.
				if (!needFullEvaluation)
				{
					if (nextInstance.Inputs.Any(instanceInput => instanceInput.IsConnected))
					{
						var desynchronizationItem = new FilterItem()
						{
							FilterHandle = nextInstance.ExecutorInstancePtr,
							Location = new ExecutionRawLocation(rerunMacroInstance, nextInstance)
						};
						item.DesynchronizationFilters.Add(desynchronizationItem);
					}
				}
			}
		}
	}
}
