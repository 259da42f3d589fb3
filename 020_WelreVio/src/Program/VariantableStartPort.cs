/*
 * Abstract base for ports owned by a macrofilter that act as repository outputs and ports, with
 * subclasses supplying name, type and location. Besides describing itself and reporting an invalid
 * DataType as an error-level problem, it holds the executor-side state. PrepareForExecution stores
 * the port index, and LockDataStream reads the port's type from the executor on first use and then
 * locks its output stream. A parent macrofilter is required, and Port must be set before
 * NotifyTypeChange or BeforeRemoved is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WelreVio.Program.Problems;
using WelreVio;
using WelreVio.Program;
using WelreVio.Repository;


namespace WelreVio.Program
{
	public abstract class VariantableStartPort : IDescribedItem, IRepoOutput, IRepoPort, IValidatableItem, ISiblingFinder<VariantableStartPort>, IMoveableItem
	{
		#region MEMBER DATA

		/// <summary>
		/// Garmetra type of the executor's output; LockDataStream fills it in on first use, and it
		/// is cleared whenever the port index is set or reset.
		/// </summary>
		protected Garmetra.Type executorPortType;

		private Macrofilter parentMacro;

		#endregion


		#region EXEC PROPERTIES (used only at executor's side)


		public abstract bool IsConnected
		{
			get;
		}

		public abstract bool IsFork
		{
			get;
		}

		public abstract string Tip
		{
			get;
		}

		public abstract PinDataType DataType
		{
			get;
		}

		public abstract string Identifier
		{
			get;
		}

		/// <summary>
		/// Index of the port in the executor block; -1 means not prepared, and in that state
		/// LockDataStream returns an empty stream.
		/// </summary>
		protected int executorPortIndex = -1;

		#endregion


		#region ABSTRACT STUFF

		public abstract VariantableStartPort FindSibling(ProgramModel clonedModel);

		public abstract string Name
		{
			get;
		}

		public abstract PortPropertyName Property
		{
			get;
		}

		public abstract string ShortLocationDescription
		{
			get;
		}

		public abstract string FullLocationDescription
		{
			get;
		}

		public abstract string ItemType
		{
			get;
		}

		internal abstract void InitPort(Macrofilter parentMacro);

		public abstract bool Move(int delta);

		#endregion


		#region IDescribedItem

		public bool IsDiagnostic => false;

		public PinDataType Type => DataType;

		#endregion


		#region IValidatatableItem

		public bool IsValid => DataType.IsValid;
		#endregion


		#region PROPERTIES

		public Macrofilter ParentMacro
		{
			get => parentMacro;
			protected set => parentMacro = value;
		}

		internal ProgramChangeService ChangeService => parentMacro.ChangeService;

		public VariantStartPort Port
		{
			get;
			set;
		}

		public DroppedNullabilityInputPort PortWithDroppedNullability
		{
			get;
			set;
		}

		public string[] PortsExpandedByDefault => new string[0];

		public ProgramModel ParentProgram => parentMacro.ParentProgram;

		public ProgramModule ParentModule => parentMacro.ParentModule;

		public virtual IntPtr ExecutorBlockPtr => parentMacro.ExecutorInputsBlockPtr;

		public IDescribedItem ParentDescription => parentMacro;

		#endregion


		public VariantableStartPort(Macrofilter parentMacro)
		{
			if (parentMacro == null)
			{
				throw new ArgumentException("Parent macro must not be null.");
			}

			this.parentMacro = parentMacro;
		}


		/// <summary>
		/// Copies the executor index and cached type from the stencil, so the copy refers to the
		/// same executor output as the stencil.
		/// </summary>
		protected VariantableStartPort(VariantableStartPort stencil, Macrofilter parentMacrofilter)
			: this(parentMacrofilter)
		{
			executorPortIndex = stencil.executorPortIndex;
			executorPortType = stencil.executorPortType;
		}


		/// <summary>
		/// Returns PortStreamRef.Empty when there is no executor block, the port is not prepared,
		/// or the executor reports no type for the index; otherwise the type string is converted
		/// once and cached for later calls.
		/// </summary>
		public ZENLEVIO.Common.PortStreamRef LockDataStream(int instanceId, int timeout)
		{
			IntPtr execEnv = ExecutorBlockPtr;
			if (execEnv == IntPtr.Zero || executorPortIndex < 0)
			{
				return ZENLEVIO.Common.PortStreamRef.Empty;
			}

			if (executorPortType == null)
			{
				string strType = ZENLEVIO.Common.Executor.GetOutputType(execEnv, executorPortIndex);
				if (string.IsNullOrEmpty(strType))
				{
					return ZENLEVIO.Common.PortStreamRef.Empty;
				}

				PinDataType dataType = new PinDataType(strType);
				executorPortType = dataType.ToGarmetraType();
			}

			return ZENLEVIO.Common.Executor.LockOutputStream(execEnv, executorPortIndex, instanceId, executorPortType, timeout);
		}


		#region EXEC METHODS

		internal void PrepareForExecution(int portIndex)
		{
			// Without an executor block the index is reset to -1 instead of stored, so
			// LockDataStream keeps returning Empty.
			if (ExecutorBlockPtr == IntPtr.Zero)
			{
				ResetExecutionState();
				return;
			}

			executorPortIndex = portIndex;
			// Clearing the cached type makes the next LockDataStream ask the executor for the type
			// at the new index.
			executorPortType = null;
		}

		internal void ResetExecutionState()
		{
			executorPortIndex = -1;
			executorPortType = null;
		}

		#endregion


		internal void NotifyTypeChange()
		{
			// Port must be set; the VariantStartPort is notified before the change service reports
			// it.
			Port.NotifyTypeChange();
			ChangeService.OnPortTypeChanged(Port);
		}


		protected virtual void OnBeforeRemoved()
		{
		}

		/// <summary>
		/// Should be called before the output is removed from the macrofilter
		/// or of a macrofilter is removed.
		/// </summary>
		internal void BeforeRemoved()
		{
			// The port is told before the subclass hook runs.
			Port.BeforePortRemoved();
			OnBeforeRemoved();
		}


		internal void ResyncPortPropertiesToTypeChange()
		{
			var affectedProperties = ParentMacro.StartPortProperties.Where(p => p.BasePort == this);

			if (!affectedProperties.Any())
			{
				return;
			}

			// The matching properties are copied with ToList before resyncing, so the loop does
			// not lazily enumerate StartPortProperties while each property resyncs.
			foreach (var property in affectedProperties.ToList())
			{
				property.ResyncToBasePortTypeChange();
			}
		}


		public IProgramProblem GetProblemDescription()
		{
			if (IsValid)
			{
				throw new ApplicationException("Valid object can't return the problem description.");
			}

			return new InvalidVariantableStartPortDescription(this);
		}

		PortDefaultHiddenState IRepoPort.DefaultHiddenState => PortDefaultHiddenState.Visible;

		public IRepoPort GetCounterpartInOtherRepoItem(IRepoItem repoItem)
		{
			// The counterpart is the input of the other repo item that has the same name; if none
			// matches, this throws.
			var counterpart = repoItem.Inputs.FirstOrDefault(inp => inp.Name == Name);
			if (counterpart == null)
			{
				throw new Exception("Counterpart variantable start port '" + Name + "' not found");
			}

			return counterpart;
		}

		/// <summary>
		/// Only the Error level is reported, and only when DataType is invalid.
		/// </summary>
		public virtual bool HasIssues(ProgramProblemLevelCollection levels)
		{
			if (levels.Contains(ProgramProblemLevel.Error) && !IsValid)
			{
				return true;
			}

			return false;
		}

		public virtual IEnumerable<IProgramProblem> GetIssues(ProgramProblemLevelCollection levels)
		{
			if (levels.Contains(ProgramProblemLevel.Error) && !IsValid)
			{
				yield return new InvalidVariantableStartPortDescription(this);
			}
		}
	}
}
