/*
 * Models one running instance of a macrofilter as a tree. Each instance holds the items of its
 * initialize section and one item list per variant label, and some of those items are nested
 * MacrofilterInstance objects with lists of their own. Recursive walks over this tree do several
 * jobs: they assign instance and executor ids from counters on each item's macrofilter class, push
 * a new starting macrofilter down to the children, unregister nested instances from their classes
 * on removal, and read execution results from executor blocks. Instanced ports are created on
 * demand for each original port and follow an item when it moves to another instance. Positions
 * are translated between repo numbering, executor numbering and list indices, so the initialize
 * section always counts before the variant items.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using WelreVio.Repository;
using ZENLEVIO.Common;

namespace WelreVio.Program
{
	/// <summary>
	/// The debugger shows the same text as ToString.
	/// </summary>
	[DebuggerDisplay("{ToString()}")]
	public class MacrofilterInstance : StaticRepoItem
	{
		/// <summary>
		/// ExecutorId holds this value until CalculateExecutorId runs, and again after
		/// ResetExecutorId; InitializedInExecutor tests for it.
		/// </summary>
		public const int ExecutorIdNotAssignedFlag = -1;
		/// <summary>
		/// InstanceId holds this value from construction until CalculateInstanceId or SetInstanceId
		/// assigns one.
		/// </summary>
		public const int InstanceIdNotAssignedFlag = -1;

		/// <summary>
		/// Initialize-section items in order; both repo and executor numbering count these first,
		/// ahead of every variant item.
		/// </summary>
		public readonly List<StaticRepoItem> InitializeSectionInstances = new List<StaticRepoItem>();
		/// <summary>
		/// Items per variant label. Most members index this dictionary directly, so the label's
		/// entry must already exist or the indexer throws KeyNotFoundException.
		/// </summary>
		public readonly Dictionary<VariantLabel, List<StaticRepoItem>> Variants = new Dictionary<VariantLabel, List<StaticRepoItem>>();

		/// <summary>
		/// One InstancedPort per original port. GetInstancePort creates them, RemovePortInstance
		/// drops them, and MoveInstanceItemTo hands them to another instance.
		/// </summary>
		private readonly List<InstancedPort> portsOfInstances = new List<InstancedPort>();
		/// <summary>
		/// Last result read from each variant's outputs block, keyed by label; SyncExecutionResults
		/// fills it and ResetPortsExecutionState sets every entry to Empty.
		/// </summary>
		public readonly Dictionary<VariantLabel, InstanceExecutionResult> OutputsBlockExecutionResults = new Dictionary<VariantLabel, InstanceExecutionResult>();

		/// <summary>
		/// Set by BeforeInstanceRemove, and it stays set, so that RemoveRepoItem then skips
		/// releasing ports a second time.
		/// </summary>
		private bool instanceReleased;
		private Macrofilter startingMacrofilter;

		public static void Assert(bool b)
		{
		}

		/// <summary>
		/// The repository type of the instance is the macrofilter it was built for.
		/// </summary>
		public override IRepoItem RepoItemType
		{
			get { return Macrofilter; }
		}

		/// <summary>
		/// ResetExecutorId sets this back to -1 together with the executor id.
		/// </summary>
		public int ExecutionUnit { get; set; } = -1;

		public int InstanceId
		{
			get;
			private set;
		}

		public int ExecutorId
		{
			get;
			private set;
		}

		/// <summary>
		/// True from CalculateExecutorId until ResetExecutorId.
		/// </summary>
		public bool InitializedInExecutor
		{
			get { return ExecutorId != ExecutorIdNotAssignedFlag; }
		}

		public Macrofilter Macrofilter
		{
			get;
		}

		public bool IsGhostInstance
		{
			get;
			private set;
		}

		public bool IsStartingInstance
		{
			get;
			private set;
		}

		/// <summary>
		/// An instance is basic when it is neither a ghost nor a starting instance.
		/// </summary>
		public bool IsBasicInstance
		{
			get { return !IsGhostInstance && !IsStartingInstance; }
		}

		/// <summary>
		/// Recomputed by SyncExecutionResults from the inputs block and the direct items, and
		/// cleared on a nested instance whose own item result executed.
		/// </summary>
		public bool IsActive
		{
			get;
			private set;
		}

		public InstanceExecutionResult InputsBlockExecutionResults
		{
			get;
			private set;
		}

		public InstanceExecutionResult RegisterInputsBlockExecutionResults
		{
			get;
			private set;
		}

		/// <summary>
		/// Callers get a read-only view; only GetInstancePort adds entries.
		/// </summary>
		public IList<InstancedPort> InstancePorts
		{
			get { return portsOfInstances.AsReadOnly(); }
		}

		public override Macrofilter StartingMacrofilter
		{
			get { return startingMacrofilter; }
			// Pushes the value into every direct child before storing it; a child that is itself
			// an instance repeats this through its own setter, so the whole subtree ends up
			// agreeing.
			internal set
			{
				UpdateChildrenStartingMacrofilter(value);
				startingMacrofilter = value;
			}
		}

		public bool IsInStartMacrofilter
		{
			// Dereferences the starting macrofilter, so it must be set before this is read.
			get { return startingMacrofilter.IsStart; }
		}

		/// <summary>
		/// Check if instance is effectively disabled
		/// </summary>
		public bool IsEffectivelyDisabled
		{
			// Disabled state is inherited: this checks the corresponding filter first, then
			// recurses up the ParentInstance chain, so any disabled ancestor makes this instance
			// disabled too.
			get
			{
				var filter = GetCorrespondingFilterInstance();
				if ((filter != null) && (filter.IsEffectivelyDisabled))
				{
					// filter is either disabled or its parent is
					return true;
				}

				if ((ParentInstance != null) && (ParentInstance.IsEffectivelyDisabled))
				{
					return true;
				}

				return false;
			}
		}

		public MacrofilterInstance(Macrofilter macro, FilterInstance instance, bool isGhostInstance, bool isStartingInstance)
			: base(instance)
		{
			// Both ids start at their not-assigned flags below, so the Calculate methods can run.
			Macrofilter = macro;
			IsGhostInstance = isGhostInstance;
			IsStartingInstance = isStartingInstance;

			InstanceId = InstanceIdNotAssignedFlag;
			ExecutorId = ExecutorIdNotAssignedFlag;
		}

		public override string ToString()
		{
			// For example, a ghost with no id and two variants shows as "Ghost Instance:  Name
			// Id:-1 VCnt: 2".
			return (IsGhostInstance ? "Ghost " : (IsStartingInstance ? "Start " : "")) + "Instance:  " + MacrofilterClass.Name + " Id:" + InstanceId + " VCnt: " + Variants.Count;
		}

		public Macrofilter MacrofilterClass
		{
			get { return RepoItemType as Macrofilter; }
		}

		public void SetInstanceId(int id)
		{
			InstanceId = id;
		}

		/// <summary>
		/// Touches only direct children; deeper levels are reached through the nested instances'
		/// own StartingMacrofilter setters.
		/// </summary>
		private void UpdateChildrenStartingMacrofilter(Macrofilter newMacrofilter)
		{
			foreach (StaticRepoItem initInstance in InitializeSectionInstances)
			{
				initInstance.StartingMacrofilter = newMacrofilter;
			}

			foreach (var variant in Variants.Keys)
			{
				foreach (StaticRepoItem item in Variants[variant])
				{
					item.StartingMacrofilter = newMacrofilter;
				}
			}
		}

		/// <summary>
		/// Numbers this instance, then recurses depth-first through the initialize section and then
		/// the variants. Each instance draws from its own class's counter, so ids are sequential
		/// within each macrofilter class. For example, if two nested instances of class X sit in
		/// the init section and a variant and X's counter is 0, they get 0 and then 1.
		/// </summary>
		public void CalculateInstanceId()
		{
			Assert(InstanceId == InstanceIdNotAssignedFlag);
			InstanceId = MacrofilterClass.InstanceIdCounter++;
			IEnumerable<MacrofilterInstance> initInstances = InitializeSectionInstances.OfType<MacrofilterInstance>();
			foreach (var initInstance in initInstances)
			{
				initInstance.CalculateInstanceId();
			}
			foreach (var variant in Variants)
			{
				IEnumerable<MacrofilterInstance> variantInstances = variant.Value.OfType<MacrofilterInstance>();
				foreach (var variantInstance in variantInstances)
				{
					variantInstance.CalculateInstanceId();
				}
			}
		}

		/// <summary>
		/// Uses the same traversal as CalculateInstanceId but draws from InstanceExecutorIdCounter.
		/// It is meant for instances still holding the not-assigned flag, which is why
		/// ResetExecutorId comes before a rerun.
		/// </summary>
		public void CalculateExecutorId()
		{
			Assert(ExecutorId == ExecutorIdNotAssignedFlag);
			ExecutorId = MacrofilterClass.InstanceExecutorIdCounter++;
			IEnumerable<MacrofilterInstance> initInstances = InitializeSectionInstances.OfType<MacrofilterInstance>();
			foreach (var initInstance in initInstances)
			{
				initInstance.CalculateExecutorId();
			}
			foreach (var variant in Variants)
			{
				IEnumerable<MacrofilterInstance> variantInstances = variant.Value.OfType<MacrofilterInstance>();
				foreach (var variantInstance in variantInstances)
				{
					variantInstance.CalculateExecutorId();
				}
			}
		}

		/// <summary>
		/// Method should be used only by Macrofilter class to remain consistent with instance list data
		/// </summary>
		internal void ReleaseInstances()
		{
			// Unregisters the direct nested instances from their classes but leaves this
			// instance's own lists untouched.
			var initInstances = InitializeSectionInstances.OfType<MacrofilterInstance>();
			foreach (var initInstance in initInstances)
			{
				initInstance.MacrofilterClass.RemoveInstance(initInstance);
			}

			foreach (var variant in Variants.Keys)
			{
				var variantInstances = Variants[variant].OfType<MacrofilterInstance>();
				foreach (var variantInstance in variantInstances)
				{
					variantInstance.MacrofilterClass.RemoveInstance(variantInstance);
				}
			}
		}

		/// <summary>
		/// Drops every instanced port whose original port equals p; unknown ports remove nothing.
		/// </summary>
		public void RemovePortInstance(Port p)
		{
			portsOfInstances.RemoveAll(
				delegate(InstancedPort port)
				{
					return port.OriginalPort == p;
				}
				);
		}

		public void MoveInstanceItemTo(VariantLabel variant, StaticRepoItem item,
			MacrofilterInstance destinationInstance, VariantLabel destinationVariant)
		{
			// The source label is checked against the macrofilter definition, and the instance's
			// dictionary is then indexed with the same label.
			if (Macrofilter.FindVariant(variant) == null)
			{
				throw new ArgumentException("Invalid macrofilter variant label specified.");
			}

			List<StaticRepoItem> currentList = Variants[variant];
			FilterInstance filter = item.GetCorrespondingFilterInstance();
			// The item comes out of the variant list if it is there, and otherwise out of the
			// initialize section.
			if (!currentList.Remove(item))
			{
				InitializeSectionInstances.Remove(item);
			}

			// The item is reset so it carries no stale results into its new position.
			item.ResetExecutionState();

			// propagate starting instance change
			if (!destinationInstance.IsGhostInstance)
			{
				item.StartingMacrofilter = destinationInstance.StartingMacrofilter;
				item.ParentInstance = destinationInstance;
			}

			destinationInstance.Variants[destinationVariant].Add(item);

			// The index only advances when nothing was removed, because RemoveAt shifts the next
			// port into slot i.
			for (var i = 0; i < portsOfInstances.Count; )
			{
				var cb = portsOfInstances[i].OriginalPort;
				// Ports belonging to the moved item's filter inputs or outputs are re-parented to
				// the destination; all others stay here.
				if (filter.Inputs.Any(p => p == cb) || filter.Outputs.Any(p => p == cb))
				{
					InstancedPort ip = portsOfInstances[i];
					portsOfInstances.RemoveAt(i);
					ip.ParentInstance = destinationInstance;
					destinationInstance.portsOfInstances.Add(ip);
				}
				else
				{
					i++;
				}
			}
		}

		public InstancedPort GetInstancePort(Port currentPort)
		{
			// Returns the existing instanced port for currentPort, or creates and registers one,
			// so repeated calls give the same object.
			foreach (InstancedPort ip in portsOfInstances)
			{
				if (ip.OriginalPort == currentPort) return ip;
			}

			var instancedPort = new InstancedPort(currentPort, this);
			portsOfInstances.Add(instancedPort);
			return instancedPort;
		}

		/// <summary>
		/// Order variant instances according to new order scheme
		/// </summary>
		/// <param name="label">variant label</param>
		/// <param name="newOrder">new order of instances in variant</param>
		/// <param name="count">number of instances to take from InitializeSection</param>
		public void ReorderInstances(VariantLabel label, int[] newOrder, int count)
		{
			// newOrder indexes the combined list, init items first: newOrder[i] is the old
			// position of the item that goes to position i. For example, init [A,B], variant [C],
			// newOrder {2,0,1} and count 1 give init [C] and variant [A,B]. newOrder needs at
			// least as many in-range entries as the combined list.
			var tmpList = new List<StaticRepoItem>();
			var variantList = InitializeSectionInstances.ToList();
			variantList.AddRange(Variants[label]);
			// reorder instances
			for (var i = 0; i < variantList.Count; i++)
			{
				int newIndex = newOrder[i];
				StaticRepoItem itemToMove = variantList[newIndex];
				tmpList.Add(itemToMove);
			}

			InitializeSectionInstances.Clear();
			Variants[label].Clear();

			InitializeSectionInstances.AddRange(tmpList.Take(count).ToArray());
			AddFiltersRange(label, tmpList.Skip(count).ToList());
		}

		internal void ReorderInitIsntances(int[] newOrder)
		{
			// Same scheme as ReorderInstances, but only within the initialize section.
			var tmpList = new List<StaticRepoItem>();
			for (var i = 0; i < InitializeSectionInstances.Count; i++)
			{
				int newIndex = newOrder[i];
				StaticRepoItem itemToMove = InitializeSectionInstances[newIndex];
				tmpList.Add(itemToMove);
			}

			InitializeSectionInstances.Clear();
			InitializeSectionInstances.AddRange(tmpList);
		}

		internal void RemoveVariant(VariantLabel variantLabel)
		{
			// Throws for an unknown label; otherwise unregisters the variant's nested instances
			// before dropping the label.
			if (Variants.Keys.Contains(variantLabel) == false)
			{
				throw new Exception("Unable to delete variant. Invalid label.");
			}

			var instances = Variants[variantLabel].OfType<MacrofilterInstance>();
			foreach (var variantInstance in instances)
			{
				variantInstance.MacrofilterClass.RemoveInstance(variantInstance);
			}

			Variants.Remove(variantLabel);
		}

		internal void RemoveInstances(VariantLabel label, Predicate<StaticRepoItem> instances)
		{
			// Ports are released per matching item with deleteFromList false. The list itself is
			// filtered by RemoveAll only after the loop, so the indices stay stable during
			// iteration.
			for (int i = 0; i < Variants[label].Count; i++)
			{
				StaticRepoItem item = Variants[label][i];
				if (instances(item))
				{
					var s = item as MacrofilterInstance;
					// Nested instances are unregistered from their class, except when this
					// instance is a ghost.
					if (s != null && !IsGhostInstance)
					{
						s.MacrofilterClass.RemoveInstance(s);
					}

					RemoveRepoItem(label, i + ExecutorMapping.GetRegisterInputsIndex(Macrofilter), false);
				}
			}

			Variants[label].RemoveAll(instances);
		}

		internal void ReleasePorts(VariantLabel? variantLabel, int index)
		{
			// Returns quietly when no macrofilter is set.
			if (Macrofilter == null)
			{
				// we've already released ports, return
				return;
			}

			FilterInstance fi;
			if (variantLabel == null)
			{
				// With no label, the index addresses the initialize section directly.
				fi = Macrofilter.SectionInitialization.Instances[index];
			}
			else
			{
				MacrofilterVariant macrovariant = Macrofilter.FindVariant(variantLabel.Value);
				if (macrovariant == null)
				{
					return;
				}
				// A variant position is converted to an instance index by subtracting the
				// register-inputs index; an unknown variant returns quietly, and an index past the
				// variant's count throws.
				int instanceIndex = index - ExecutorMapping.GetRegisterInputsIndex(macrovariant.ParentMacro);
				if (instanceIndex >= macrovariant.InstancesCount)
				{
					throw new Exception("Invalid instance to delete.");
				}
				fi = macrovariant.GetInstance(instanceIndex);
			}

			// Every input and output port of the resolved filter instance loses its instanced port
			// here.
			foreach (FilterInstanceInput input in fi.Inputs)
			{
				RemovePortInstance(input);
			}
			foreach (FilterInstanceOutput output in fi.Outputs)
			{
				RemovePortInstance(output);
			}
		}

		/// <summary>
		/// The number is in repo numbering: an init index when the label is null, otherwise the
		/// init count plus the variant index. For example, with 3 init items, no = 5 removes
		/// variant index 2.
		/// </summary>
		internal void RemoveRepoItem(VariantLabel? variantLabel, int no, bool deleteFromList = true)
		{
		
			if (!instanceReleased)
			{
				ReleasePorts(variantLabel,no);
			}

			if (deleteFromList == false)
			{
				return;
			}

			if (variantLabel == null)
			{
				InitializeSectionInstances.RemoveAt(no);
			}
			else
			{
				int index = no - InitializeSectionInstances.Count;
				Variants[variantLabel.Value].RemoveAt(index);
			}
		}

		internal void BeforeInstanceRemove(VariantLabel? variantLabel, int instanceId)
		{
			// Marks ports as released before they are released, so a later RemoveRepoItem won't
			// release them again.
			instanceReleased = true;
			ReleasePorts(variantLabel, instanceId);
		}

		internal void RemoveFromVariant(VariantLabel? variantLabel, int instanceId)
		{
			// Unregisters a nested instance at that position from its class before the item and
			// its ports are removed.
			MacrofilterInstance macro;
			if (variantLabel == null)
			{
				macro = InitializeSectionInstances[instanceId] as MacrofilterInstance;
			}
			else
			{
				int index = instanceId - InitializeSectionInstances.Count();
				macro = Variants[variantLabel.Value][index] as MacrofilterInstance;
			}

			if (macro != null)
			{
				macro.MacrofilterClass.RemoveInstance(macro);
			}

			RemoveRepoItem(variantLabel, instanceId);
		}

		internal void AddFiltersRange(VariantLabel label, List<StaticRepoItem> items)
		{
			// Appends in order without setting the starting macrofilter, unlike AddFilterInstance.
			foreach (var staticRepoItem in items)
			{
				Variants[label].Add(staticRepoItem);
			}
		}

		internal void AddFilterInstance(VariantLabel label, int index, StaticRepoItem newItem)
		{
			// Except for ghosts, a root instance makes its own class the new item's starting
			// macrofilter, while a child passes on its parent's.
			if (!IsGhostInstance)
			{
				if (ParentInstance == null)
				{
					newItem.StartingMacrofilter = this.MacrofilterClass;
				}
				else
				{
					newItem.StartingMacrofilter = ParentInstance.StartingMacrofilter;
				}
			}

			Variants[label].Insert(index, newItem);
		}

		internal void AddInstanceToInitializeSection(int index, StaticRepoItem newItem)
		{
			// Applies the same starting-macrofilter rule as AddFilterInstance, but to the
			// initialize section.
			if (!IsGhostInstance)
			{
				if (ParentInstance == null)
				{
					newItem.StartingMacrofilter = this.MacrofilterClass;
				}
				else
				{
					newItem.StartingMacrofilter = ParentInstance.StartingMacrofilter;
				}
			}

			InitializeSectionInstances.Insert(index, newItem);
		}

		/// <summary>
		/// Updates item, which holds in ParentInstance new instance of macrofilter
		/// </summary>
		public override void UpdateStartingInstance(Macrofilter newStartingInstance)
		{
			// Updates the variants first, then the initialize section, then this item through the
			// base class.
			foreach (var variant in Variants.Keys)
			{
				foreach (StaticRepoItem item in Variants[variant])
				{
					item.UpdateStartingInstance(newStartingInstance);
				}
			}

			foreach (StaticRepoItem initInstance in InitializeSectionInstances)
			{
				initInstance.UpdateStartingInstance(newStartingInstance);
			}

			base.UpdateStartingInstance(newStartingInstance);
		}

		/// <summary>
		/// Maps a filter of this macrofilter's definition to the item at the same position in this
		/// instance. Init filters use their section scope index; variant filters use their instance
		/// index minus the register-inputs index. It returns null when the index is negative or out
		/// of range, or when type names differ and ignoreInstanceName is false.
		/// </summary>
		public StaticRepoItem GetFilterStaticItem(FilterInstance filter, bool ignoreInstanceName = false)
		{
			StaticRepoItem item = null;
			Macrofilter parent = filter.ParentMacro;
			Assert(parent == this.MacrofilterClass);

			if (filter.ParentSection.IsInitialize)
			{
				int index = filter.FindSectionScopeIndex();
				Assert(index != -1);
				Assert(InitializeSectionInstances.Count > index);
				if (InitializeSectionInstances.Count <= index || index == -1)
				{
					return null;
				}
				Assert(InitializeSectionInstances[index].RepoItemType.Name == filter.FilterType.Name);
				return InitializeSectionInstances[index];
			}

			VariantLabel variantLabel = filter.ParentVariant.Label;
			int instanceIndex = filter.FindInstanceIndex() - ExecutorMapping.GetRegisterInputsIndex(parent);
			if (instanceIndex < 0) return null;
			List<StaticRepoItem> list;
			if ((parent == MacrofilterClass) && (Variants.TryGetValue(variantLabel, out list)))
			{
				Assert(list.Count > instanceIndex);
				if (!ignoreInstanceName)
					Assert(list[instanceIndex].RepoItemType.Name == filter.FilterType.Name);

				if (list.Count > instanceIndex)
				{
					if (ignoreInstanceName || list[instanceIndex].RepoItemType.Name == filter.FilterType.Name)
					{
						item = list[instanceIndex];
					}
				}
			}

			return item;
		}

		public bool SyncExecutionResults()
		{
			// A constant true, OR-ed in to flag that a block result changed.
			var returnStructureChanged = true;
			this.IsActive = false;
			// Without an executor id nothing is read, and IsActive stays false.
			if (ExecutorId == ExecutorIdNotAssignedFlag) return false;
			var retValue = false;

			var result = InstanceExecutionResult.FromExecutor(MacrofilterClass.ExecutorInputsBlockPtr, false, false,
															  ExecutorId);
			if (result != this.InputsBlockExecutionResults)
			{
				retValue |= returnStructureChanged;
				// macro input block needs structure changed
				this.InputsBlockExecutionResults = result;
			}

			result = InstanceExecutionResult.FromExecutor(MacrofilterClass.ExecutorRegisterInputsBlockPtr, false, false,
														  ExecutorId);
			if (result != this.RegisterInputsBlockExecutionResults)
			{
				retValue |= returnStructureChanged;
				// macro input block needs structure changed
				this.RegisterInputsBlockExecutionResults = result;
			}

			SynchronizeInstancesBlocks(ref retValue, InitializeSectionInstances);

			foreach (KeyValuePair<VariantLabel, List<StaticRepoItem>> kvp in Variants)
			{
				SynchronizeInstancesBlocks(ref retValue, kvp.Value);
			}

			// Outputs are read for every variant in the class definition, not only for labels
			// present in Variants.
			foreach (MacrofilterVariant macrovariant in MacrofilterClass.Variants)
			{
				var localResult = InstanceExecutionResult.FromExecutor(macrovariant.ExecutorOutputsBlockPtr,
																false, false, ExecutorId);
				// A label seen for the first time counts as a change.
				if (!OutputsBlockExecutionResults.Keys.Contains(macrovariant.Label) ||
					OutputsBlockExecutionResults[macrovariant.Label] != localResult)
				{
					OutputsBlockExecutionResults[macrovariant.Label] = localResult;
					retValue = true;
				}
			}
			// After the items are synced, the instance is active if its inputs block executed or
			// any direct item did.
			IsActive |= InputsBlockExecutionResults.Executed;

			return retValue;
		}

		/// <summary>
		/// A nested instance is synced first so that its subtree is up to date. The item's own
		/// filter result is then read with its array and status-port flags. If that item executed,
		/// the nested instance's IsActive is cleared again.
		/// </summary>
		private void SynchronizeInstancesBlocks(ref bool result, List<StaticRepoItem> list)
		{
			foreach (StaticRepoItem item in list)
			{
				var macroInstance = item as MacrofilterInstance;
				if (macroInstance != null)
				{
					result |= macroInstance.SyncExecutionResults();
				}
				FilterInstance correspondingFilterInstance = item.GetCorrespondingFilterInstance();
				var localResult =
					InstanceExecutionResult.FromExecutor(correspondingFilterInstance.ExecutorInstancePtr,
														 correspondingFilterInstance.InstanceMode.IsAnyArray,
														 correspondingFilterInstance.HasStatusPorts, ExecutorId);
				result |= item.SetExecutionStatus(localResult);
				IsActive |= item.ExecutionResults.Executed;
				if ((macroInstance != null) && (macroInstance.ExecutionResults.Executed))
				{
					macroInstance.IsActive = false;
				}
			}
		}

		public void ResetExecutorId()
		{
			// Returning to the not-assigned flag lets CalculateExecutorId run again.
			ExecutorId = ExecutorIdNotAssignedFlag;
			ExecutionUnit = -1;
		}

		public void ResetPortsExecutionState()
		{
			InputsBlockExecutionResults = InstanceExecutionResult.Empty;
			RegisterInputsBlockExecutionResults = InstanceExecutionResult.Empty;
			// Creates or overwrites an Empty entry for every variant label of the class.
			foreach (MacrofilterVariant macrovariant in MacrofilterClass.Variants)
			{
				OutputsBlockExecutionResults[macrovariant.Label] = InstanceExecutionResult.Empty;
			}
		}

		public void DesynchronizeOutputs(int executorId)
		{
			foreach (MacrofilterVariant macrovariant in MacrofilterClass.Variants)
			{
				// Blocks with a zero pointer are skipped; the others are passed to
				// Executor.SetDesyncFilterFlag for the given executor id.
				if (macrovariant.ExecutorOutputsBlockPtr != IntPtr.Zero)
					Executor.SetDesyncFilterFlag(macrovariant.ExecutorOutputsBlockPtr, executorId, false);
			}
		}

		public void DesynchronizeInputs(int executorId)
		{
			// The inputs and register-inputs blocks are flagged separately, each only when
			// allocated.
			if (MacrofilterClass.ExecutorInputsBlockPtr != IntPtr.Zero)
				Executor.SetDesyncFilterFlag(MacrofilterClass.ExecutorInputsBlockPtr, executorId, false);

			if (MacrofilterClass.ExecutorRegisterInputsBlockPtr != IntPtr.Zero)
				Executor.SetDesyncFilterFlag(MacrofilterClass.ExecutorRegisterInputsBlockPtr, executorId, false);
		}

		public bool IsParentOf(MacrofilterInstance macrofilterInstance)
		{
			// Walks up from the argument's parent, so this returns true for any ancestor and false
			// when the argument is this instance itself.
			MacrofilterInstance parent = macrofilterInstance;
			while (parent != null)
			{
				parent = parent.ParentInstance;
				if (parent == this)
					return true;
			}
			return false;
		}

		#region profiling

		// execution time of Hmi{Read,Update}

		private double _totalHmiReadTime;
		private int _hmiReadCount;

		private double _totalHmiUpdateTime;
		private int _hmiUpdateCount;

		public void PrepareForExecution()
		{
			// Clears the Hmi totals and counts so the averages cover only the coming run.
			_totalHmiReadTime = 0;
			_hmiReadCount = 0;
			_totalHmiUpdateTime = 0;
			_hmiUpdateCount = 0;
		}

		public float AverageHmiReadTime()
		{
			// With no samples this returns 0 instead of dividing by zero; for example, 3 reads
			// totaling 6.0 give 2.0.
			if (_hmiReadCount == 0) return 0f;
			return (float) (_totalHmiReadTime/_hmiReadCount);
		}

		public float AverageHmiUpdateTime()
		{
			// Same guard as AverageHmiReadTime, applied to update samples.
			if (_hmiUpdateCount == 0) return 0f;
			return (float)(_totalHmiUpdateTime / _hmiUpdateCount);
		}

		public double TotalHmiUpdateTime
		{
			get { return _totalHmiUpdateTime; }
		}

		public double TotalHmiReadTime
		{
			get { return _totalHmiReadTime; }
		}

		public double TotalHmiTime
		{
			// The sum of both totals, without any averaging.
			get { return _totalHmiReadTime + _totalHmiUpdateTime; }
		}

		public void AddHmiReadTime(double time)
		{
			_totalHmiReadTime += time;
			_hmiReadCount++;
		}

		public void AddHmiUpdateTime(double time)
		{
			_totalHmiUpdateTime += time;
			_hmiUpdateCount++;
		}

		#endregion // profiling

		public StaticRepoItem GetStaticItemByExecutorId(int id, MacrofilterVariant variant)
		{
			// Ids below the init count address the initialize section. The rest address the
			// variant list after the one extra slot, as FindExecutorIndexOfStaticItem numbers
			// them. An id past both, or the extra slot itself, throws from the list indexer.
			if (id < InitializeSectionInstances.Count)
			{
				return InitializeSectionInstances[id];
			}
			else
			{
				return Variants[variant.Label][id - InitializeSectionInstances.Count - 1];
			}
		}

		internal void ChangeVariantLabel(VariantLabel label, VariantLabel newLabel)
		{
			// An unknown label is ignored; if newLabel already exists, its list is replaced.
			if (!Variants.ContainsKey(label))
			{
				return;
			}

			List<StaticRepoItem> list = Variants[label];
			Variants.Remove(label);
			Variants[newLabel] = list;
		}

		public int FindExecutorIndexOfStaticItem(VariantLabel? label, StaticRepoItem item)
		{
			if (label == null)
			{
				return InitializeSectionInstances.IndexOf(item);
			}

			int i = Variants[label.Value].IndexOf(item);
			if (i == -1)
			{
				return -1;
			}

			// Executor indices put the initialize section first and one extra slot before the
			// variant items. For example, with 3 init items, variant index 0 maps to 4.
			// GetStaticItemByExecutorId reads them back the same way. RemoveRepoItem takes the
			// repo numbering without the extra slot, so its indices are one lower.
			i = i + InitializeSectionInstances.Count + 1;
			return i;
		}

		public MacrofilterInstance GetRootWorkerInstance()
		{
			// Follows ParentInstance until it is null; an instance without a parent returns
			// itself.
			MacrofilterInstance macroInstance = this;
			while (macroInstance.ParentInstance != null)
			{
				macroInstance = macroInstance.ParentInstance;
			}
			return macroInstance;
		}

		public IEnumerable<MacrofilterInstance> EnumerateMacrofilterInstances()
		{
			// Lazily yields every nested instance below this one, excluding this instance.
			// Init-section instances come after their own children, while variant instances come
			// before theirs.
			foreach (var macroInstance in InitializeSectionInstances.OfType<MacrofilterInstance>())
			{
				// children
				foreach (var r in macroInstance.EnumerateMacrofilterInstances())
				{
					yield return r;
				}

				yield return macroInstance;
			}

			foreach (var variantItems in Variants)
			{
				foreach (var macroInstance in variantItems.Value.OfType<MacrofilterInstance>())
				{
					yield return macroInstance;

					// children
					foreach (var r in macroInstance.EnumerateMacrofilterInstances())
					{
						yield return r;
					}
				}
			}
		}
	}
}
