/*
 * Defines the input and output ports of an expression repository item. Inputs carry a name, alias
 * and data type, and outputs add a formula plus an explicit-type flag. Each port validates names
 * and aliases against its parent's other ports. Edits go through the parent's change service
 * (transaction and undo action), then invalidate the parent's formula verification and resync or
 * notify its instance. Ports serialize to and from Garmetra structs. Outputs cache their formula
 * verification results lazily: reading the results triggers the parent's VerifyFormulas when
 * nothing is cached.
 */
using System;
using System.Linq;
using Garmetra;
using ZENLEVIO.Common;

namespace WelreVio.Expressions
{
	using static ZENLEVIO.Common.Translator;
	using WelreVio.Program;
	using WelreVio.Repository;

	/// <summary>
	/// One input variable of an ExpressionRepoItem; the parent owns the list of inputs and is
	/// consulted for uniqueness checks.
	/// </summary>
	[System.Diagnostics.DebuggerDisplay("{Name} {GetType()}")]
	public class ExpressionInput : IRepoInput, ISiblingFinder<ExpressionInput>, IMoveableItem
	{
		/// <summary>
		/// Struct type name used by ToGarmetra when creating the serialized description.
		/// </summary>
		public const string GarmetraTypeName = "ExpressionInputDefinition";

		private ExpressionRepoItem parent;
		private string name;
		private string alias;
		private PinDataType type;
		/// <summary>
		/// Fixed at construction; FromGarmetra derives it from whether the name matches
		/// InternalInputNameRegex.
		/// </summary>
		private readonly bool isInternal;



		/// <summary>
		/// parent is assigned before the checks because ValidateName and ValidateAlias read
		/// parent.Inputs. A null parent or type throws NullReferenceException, generic types are
		/// rejected, and a null alias is stored as an empty string.
		/// </summary>
		internal ExpressionInput(ExpressionRepoItem parent, string name, string alias, PinDataType type, bool isInternal)
		{
			this.parent = parent;
			this.isInternal = isInternal;
			if (parent == null || type == null)
			{
				throw new NullReferenceException();
			}
			if (type.IsGeneric)
			{
				throw new InvalidOperationException("Invalid data type of expressions input.");
			}

			ValidateName(name);
			ValidateAlias(alias);
			this.name = name;
			this.alias = alias ?? "";
			this.type = type;
		}

		/// <summary>
		/// Builds a fresh input under newParent, so name and alias validation runs again against
		/// newParent's inputs and a clash there throws.
		/// </summary>
		internal ExpressionInput Clone(ExpressionRepoItem newParent)
		{
			return new ExpressionInput(newParent, name, alias, type, isInternal);
		}

		public ExpressionRepoItem Parent
		{
			get
			{
				return parent;
			}
		}

		public ProgramChangeService ChangeService
		{
			get
			{
				return parent.ChangeService;
			}
		}

		/// <summary>
		/// Gets whether this input is internal. 
		/// Each internal input has a predefined name format and it is not available in palettes and cannot be edited by a user.
		/// </summary>
		public bool IsInternal
		{
			get
			{
				return isInternal;
			}
		}

		/// <summary>
		/// Matches whole words shaped like in__label__, case-insensitively; for example "in__x__"
		/// matches while "in_x" does not. Non-internal inputs may not use this shape, and loading
		/// uses it to detect internal inputs.
		/// </summary>
		internal static readonly System.Text.RegularExpressions.Regex InternalInputNameRegex =
			new System.Text.RegularExpressions.Regex(@"\bin__(?<label>[\w\d_]+)__\b",
				System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Compiled);

		public string Name
		{
			get
			{
				return name;
			}
			// Equal values return early. Validation runs before any transaction is opened, so an
			// invalid name throws without touching state. The undo action is built while the old
			// name is still in place and is registered only after the change and notifications
			// complete; the finally block ends the transaction even when a step throws.
			set
			{
				if (name == value)
				{
					return;
				}
				ValidateName(value);
				if (ChangeService != null)
				{
					ChangeService.BeginTransaction();
				}
				try
				{
					ExpressionInputEditUndoAction userEdit = null;
					if (ChangeService != null && ChangeService.IsUndoEngineActive)
					{
						userEdit = new ExpressionInputEditUndoAction(this, value);
					}

					name = value;
					parent.InvalidateVerification();
					parent.ResyncInstance();

					if (ChangeService != null)
					{
						// Called after ResyncInstance so the instance port looked up here reflects
						// the rebuilt instance.
						ChangeService.OnPortNameChanged(parent.Instance.FindInput(this));
						if (userEdit != null)
						{
							if (ChangeService != null && ChangeService.IsUndoEngineActive)
							{
								ChangeService.UndoEngine.AddUndoAction(userEdit);
							}
						}
					}
				}
				finally
				{
					if (ChangeService != null)
					{
						ChangeService.EndTransaction();
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the alias of this port.
		/// </summary>
		public string Alias
		{
			get
			{
				return alias;
			}
			// Null is normalized to empty before the comparison, so setting null over an empty
			// alias is a no-op. Unlike Name, this opens no transaction and does not resync the
			// instance; it only invalidates verification and reports an instance change.
			set
			{
				if (value == null)
				{
					value = "";
				}
				if (this.alias == value)
				{
					return;
				}

				this.ValidateAlias(value);

				ExpressionInputEditUndoAction userEdit = null;
				if (ChangeService != null && ChangeService.IsUndoEngineActive)
				{
					userEdit = new ExpressionInputEditUndoAction(this);
				}

				alias = value;
				parent.InvalidateVerification();

				if (ChangeService != null)
				{
					ChangeService.OnInstanceChanged(parent.Instance);
					if (userEdit != null)
					{
						if (ChangeService != null && ChangeService.IsUndoEngineActive)
						{
							ChangeService.UndoEngine.AddUndoAction(userEdit);
						}
					}
				}
			}
		}

		/// <summary>
		/// Gets name alias or real name if alias is empty.
		/// </summary>
		public string AliasOrName
		{
			// A null or empty alias falls back to the name.
			get
			{
				if (!string.IsNullOrEmpty(alias))
				{
					return alias;
				}
				return name;
			}
		}

		string IRepoPort.Tip
		{
			get
			{
				return string.Empty;
			}
		}

		public PortPropertyName Property
		{
			get
			{
				return PortPropertyName.Empty;
			}
		}

		public PinDataType Type
		{
			get
			{
				return type;
			}
			set
			{
				SetType(value);
			}
		}

		/// <summary>
		/// Rejects null and generic types after the equality shortcut. Both ResyncInterface and
		/// ResyncInstance run inside one transaction, but no port-name notification is sent, unlike
		/// the Name setter.
		/// </summary>
		private void SetType(PinDataType newType)
		{
			if (type == newType)
			{
				return;
			}
			if (newType == null || newType.IsGeneric)
			{
				throw new InvalidOperationException("Invalid data type for expression input.");
			}
			if (ChangeService != null)
			{
				ChangeService.BeginTransaction();
			}
			try
			{
				ExpressionInputEditUndoAction userEdit = null;
				if (ChangeService != null && ChangeService.IsUndoEngineActive)
				{
					userEdit = new ExpressionInputEditUndoAction(this);
				}

				type = newType;
				parent.InvalidateVerification();
				parent.ResyncInterface(InterfaceChanges.None);
				parent.ResyncInstance();

				if (userEdit != null)
				{
					if (ChangeService != null && ChangeService.IsUndoEngineActive)
					{
						ChangeService.UndoEngine.AddUndoAction(userEdit);
					}
				}
			}
			finally
			{
				if (ChangeService != null)
				{
					ChangeService.EndTransaction();
				}
			}
		}

		/// <summary>
		/// Returns fresh data of the Garmetra type matching the pin type when the type is valid,
		/// otherwise a Null value.
		/// </summary>
		Garmetra.Data IRepoInput.DefaultData
		{
			get
			{
				if (type.IsValid)
				{
					return type.ToGarmetraType().NewData();
				}
				else
				{
					return new Null();
				}
			}
		}

		bool IRepoInput.IsMandatory
		{
			get
			{
				return false;
			}
		}

		PortDefaultHiddenState IRepoPort.DefaultHiddenState
		{
			get
			{
				return PortDefaultHiddenState.Visible;
			}
		}

		bool IRepoInput.IsExpandedByDefault
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// The setter ignores the assigned value, so the getter always reports false.
		/// </summary>
		bool IRepoInput.AllowedSingleton
		{
			get
			{
				return false;
			}
			set
			{
			}
		}

		/// <summary>
		/// Same pattern as AllowedSingleton: assignments are discarded and reads are always false.
		/// </summary>
		bool IRepoInput.RequiresConditionalData
		{
			get
			{
				return false;
			}
			set
			{
			}
		}

		/// <summary>
		/// Removes input from the graph.
		/// </summary>
		public bool Remove()
		{
			// Internal inputs bracket the removal with Suspend and Resume, while user inputs get a
			// transaction; the finally block picks the matching closing call.
			if (ChangeService != null)
			{
				if (IsInternal)
				{
					ChangeService.Suspend();
				}
				else
				{
					ChangeService.BeginTransaction();
				}
			}
			try
			{
				// The instance port is disconnected before the definition is removed from the
				// parent; the return value is whatever RemoveInput reports.
				parent.Instance.FindInput(this).Disconnect();
				return parent.RemoveInput(this);
			}
			finally
			{
				if (ChangeService != null)
				{
					if (IsInternal)
					{
						ChangeService.Resume();
					}
					else
					{
						ChangeService.EndTransaction();
					}
				}
			}
		}

		public bool Move(int delta)
		{
			// A zero delta returns false without opening a transaction; otherwise the parent's
			// MoveInput result is returned.
			if (delta == 0)
			{
				return false;
			}
			if (ChangeService != null)
			{
				ChangeService.BeginTransaction();
			}
			try
			{
				return parent.MoveInput(this, delta);
			}
			finally
			{
				if (ChangeService != null)
				{
					ChangeService.EndTransaction();
				}
			}
		}

		/// <summary>
		/// Checks run in order: identifier syntax, a case-sensitive "in" prefix, the bare name
		/// "in", case-insensitive uniqueness among the parent's other inputs, then the reserved
		/// internal pattern for user inputs. For example, "In1" fails the prefix check, and "INX"
		/// fails if "inx" already exists.
		/// </summary>
		public void ValidateName(string name)
		{
			string error;
			if (!DataHelper.IsValidIdentifier(name, out error))
			{
				throw new InvalidPortOperationException(error, name);
			}
			if (!name.StartsWith("in"))
			{
				throw new InvalidPortOperationException(Tr("Invalid name format for formula input.\nInput name must start with the 'in' prefix."), name);
			}
			if (name == "in")
			{
				throw new InvalidPortOperationException(Tr("Input name is too short."), name);
			}
			if (parent.Inputs.Any(input => input != this && string.Equals(input.name, name, StringComparison.InvariantCultureIgnoreCase)))
			{
				throw new InvalidPortOperationException("Specified expression input name is already in use.", name);
			}
			if (!isInternal && InternalInputNameRegex.IsMatch(name))
			{
				throw new InvalidPortOperationException("Specified expression input name format is reserved.", name);
			}
		}

		public void ValidateAlias(string alias)
		{
			// Empty or null aliases always pass.
			if (string.IsNullOrEmpty(alias))
			{
				return;
			}
			string error;
			if (!DataHelper.IsValidIdentifier(alias, out error))
			{
				throw new InvalidPortOperationException(error, alias);
			}
			// Compares against the names and aliases of the other inputs, but only against the
			// aliases of outputs, not their names.
			foreach (var input in parent.Inputs)
			{
				if (input != this)
				{
					if (string.Equals(input.name, alias, StringComparison.InvariantCultureIgnoreCase) || string.Equals(input.alias, alias, StringComparison.InvariantCultureIgnoreCase))
					{
						throw new InvalidPortOperationException("Specified expression variable alias name is already in use.", name);
					}
				}
			}
			foreach (var output in parent.Outputs)
			{
				if (string.Equals(output.Alias, alias, StringComparison.InvariantCultureIgnoreCase))
				{
					throw new InvalidPortOperationException("Specified expression variable alias name is already in use.", name);
				}
			}
		}

		public bool IsValid
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Matches by exact, case-sensitive name and takes the first hit; First throws when the
		/// other item has no such input.
		/// </summary>
		public IRepoPort GetCounterpartInOtherRepoItem(IRepoItem repoItem)
		{
			return repoItem.Inputs.First(inp => inp.Name == Name);
		}

		/// <summary>
		/// Writes Type, Name and Alias; the internal flag is not stored, because FromGarmetra
		/// re-derives it from the name.
		/// </summary>
		internal Struct ToGarmetra()
		{
			var str = Garmetra.Type.Env.NewData(GarmetraTypeName).asStruct();
			str["Type"].asString().Value = type.GetTypeName();
			str["Name"].asString().Value = name;
			str["Alias"].asString().Value = alias ?? "";
			return str;
		}

		/// <summary>
		/// Runs the full constructor, so a loaded name or alias that fails validation against
		/// inputs already in parent throws.
		/// </summary>
		internal static ExpressionInput FromGarmetra(ExpressionRepoItem parent, Struct desc)
		{
			var name = desc["Name"].asString().Value;
			return new ExpressionInput(parent, name, desc["Alias"].asString().Value, new PinDataType(desc["Type"].asString().Value), ExpressionInput.InternalInputNameRegex.IsMatch(name));
		}

		/// <summary>
		/// Resolves the parent's counterpart in the cloned model, then looks up the input there by
		/// this input's name.
		/// </summary>
		public ExpressionInput FindSibling(ProgramModel clonedModel)
		{
			return parent.FindSibling(clonedModel).FindInput(name);
		}

		public ProgramModel ParentProgram
		{
			get
			{
				return parent.ParentProgram;
			}
		}

		string IRepoPort.Name => name;

		PinDataType IRepoPort.Type => type;
	}

	/// <summary>
	/// One output of an ExpressionRepoItem, holding a formula whose verification result is cached,
	/// plus an explicit-type flag kept in the instance output's attributes.
	/// </summary>
	[System.Diagnostics.DebuggerDisplay("{Name} ({Formula}) {GetType()}")]
	public class ExpressionOutput : IRepoOutput, ISiblingFinder<ExpressionOutput>, IMoveableItem
	{
		public const string GarmetraTypeName = "ExpressionOutputDefinition";

		private ExpressionRepoItem parent;
		private string name;
		private string alias;
		private PinDataType type;
		private string formula;

		/// <summary>
		/// Null means stale; it is filled by VerifyFormula or CancelVerification and cleared by
		/// InvalidateVerification.
		/// </summary>
		private VerificationResults verificationResults;
		/// <summary>
		/// Not part of ToGarmetra; it is kept on the instance output as an ExplicitType attribute
		/// through UpdateAttributes and read back by SyncPersistentInfo.
		/// </summary>
		private bool hasExplicitType;
		/// <summary>
		/// Starts true; only code inside the assembly can change it.
		/// </summary>
		private bool hasConsistentType;


		/// <summary>
		/// Unlike the input constructor, a null name or formula also throws NullReferenceException.
		/// isTypeExplicit defaults to false.
		/// </summary>
		internal ExpressionOutput(ExpressionRepoItem parent, string name, string alias, PinDataType type, string formula, bool isTypeExplicit = false)
		{
			this.parent = parent;
			if (parent == null || name == null || type == null || formula == null)
			{
				throw new NullReferenceException();
			}
			if (type.IsGeneric)
			{
				throw new InvalidOperationException("Invalid data type of expressions output.");
			}

			ValidateName(name);
			ValidateAlias(alias);
			this.name = name;
			this.alias = alias ?? "";
			this.type = type;
			this.formula = formula;
			hasExplicitType = isTypeExplicit;
			hasConsistentType = true;
		}

		internal ExpressionOutput Clone(ExpressionRepoItem newParent)
		{
			return new ExpressionOutput(newParent, name, alias, type, formula, hasExplicitType);
		}

		public bool HasConsistentType
		{
			get
			{
				return hasConsistentType;
			}
			internal set
			{
				hasConsistentType = value;
			}
		}

		public bool HasExplicitType
		{
			get
			{
				return hasExplicitType;
			}
			// Inside a transaction, the change resyncs the parent's interface with ModifyOutputs.
			// Then, if the instance still has a matching output port, that port's ExplicitType
			// attribute is rewritten so the flag persists.
			set
			{
				if (hasExplicitType == value)
				{
					return;
				}

				if (ChangeService != null)
				{
					ChangeService.BeginTransaction();
				}
				try
				{
					UndoEngine.UndoAction userEdit = null;
					if (ChangeService != null && ChangeService.IsUndoEngineActive)
					{
						userEdit = new ExpressionOutputTypeMadeExplicitUndoAction(this);
					}

					hasExplicitType = value;
					parent.ResyncInterface(InterfaceChanges.ModifyOutputs);
					var instanceOutput = parent.Instance.FindOutput(this);
					if(instanceOutput != null)
					{
						UpdateAttributes(instanceOutput.Attributes);
					}
					if (ChangeService != null)
					{
						if (userEdit != null)
						{
							if (ChangeService != null && ChangeService.IsUndoEngineActive)
							{
								ChangeService.UndoEngine.AddUndoAction(userEdit);
							}
						}
					}
				}
				finally
				{
					if (ChangeService != null)
					{
						ChangeService.EndTransaction();
					}
				}
			}
		}

		public ExpressionRepoItem Parent
		{
			get
			{
				return parent;
			}
		}

		public ProgramChangeService ChangeService
		{
			get
			{
				return parent.ChangeService;
			}
		}

		public string Name
		{
			get
			{
				return name;
			}
			// Same sequence as the input's Name setter: validate first, build the undo action with
			// the new value, resync the instance, then report the renamed instance port.
			set
			{
				if (name == value)
				{
					return;
				}
				ValidateName(value);
				if (ChangeService != null)
				{
					ChangeService.BeginTransaction();
				}
				try
				{
					ExpressionOutputEditUndoAction userEdit = null;
					if (ChangeService != null && ChangeService.IsUndoEngineActive)
					{
						userEdit = new ExpressionOutputEditUndoAction(this, value);
					}

					name = value;
					parent.InvalidateVerification();
					parent.ResyncInstance();

					if (ChangeService != null)
					{
						ChangeService.OnPortNameChanged(parent.Instance.FindOutput(this));
						if (userEdit != null)
						{
							if (ChangeService != null && ChangeService.IsUndoEngineActive)
							{
								ChangeService.UndoEngine.AddUndoAction(userEdit);
							}
						}
					}
				}
				finally
				{
					if (ChangeService != null)
					{
						ChangeService.EndTransaction();
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the alias of this port.
		/// </summary>
		public string Alias
		{
			get
			{
				return alias;
			}
			// Null becomes empty before the comparison; there is no transaction or instance
			// resync, only a verification reset and an instance-change notification.
			set
			{
				if (value == null)
				{
					value = "";
				}
				if (this.alias == value)
				{
					return;
				}

				this.ValidateAlias(value);

				ExpressionOutputEditUndoAction userEdit = null;
				if (ChangeService != null && ChangeService.IsUndoEngineActive)
				{
					userEdit = new ExpressionOutputEditUndoAction(this);
				}

				alias = value;
				parent.InvalidateVerification();

				if (ChangeService != null)
				{
					ChangeService.OnInstanceChanged(parent.Instance);
					if (userEdit != null)
					{
						if (ChangeService != null && ChangeService.IsUndoEngineActive)
						{
							ChangeService.UndoEngine.AddUndoAction(userEdit);
						}
					}
				}
			}
		}

		/// <summary>
		/// Gets name alias or real name if alias is empty.
		/// </summary>
		public string AliasOrName
		{
			get
			{
				if (!string.IsNullOrEmpty(alias))
				{
					return alias;
				}
				return name;
			}
		}

		public PinDataType Type
		{
			get
			{
				return type;
			}
			// Unlike the input's SetType, this does not call ResyncInterface; it only invalidates
			// verification and resyncs the instance.
			set
			{
				if (type == value)
				{
					return;
				}
				if (value == null || value.IsGeneric)
				{
					throw new InvalidOperationException("Invalid data type for expression input.");
				}
				if (ChangeService != null)
				{
					ChangeService.BeginTransaction();
				}
				try
				{
					ExpressionOutputEditUndoAction userEdit = null;
					if (ChangeService != null && ChangeService.IsUndoEngineActive)
					{
						userEdit = new ExpressionOutputEditUndoAction(this);
					}

					type = value;
					parent.InvalidateVerification();
					parent.ResyncInstance();

					if (userEdit != null)
					{
						if (ChangeService != null && ChangeService.IsUndoEngineActive)
						{
							ChangeService.UndoEngine.AddUndoAction(userEdit);
						}
					}
				}
				finally
				{
					if (ChangeService != null)
					{
						ChangeService.EndTransaction();
					}
				}
			}
		}

		public string Formula
		{
			get
			{
				return formula;
			}
			// Null is stored as an empty string. Only NotifyInstanceChange runs, not
			// ResyncInstance, because a formula edit does not change the port set.
			set
			{
				if (formula == value)
				{
					return;
				}

				if (ChangeService != null)
				{
					ChangeService.BeginTransaction();
				}
				try
				{
					ExpressionOutputEditUndoAction userEdit = null;
					if (ChangeService != null && ChangeService.IsUndoEngineActive)
					{
						userEdit = new ExpressionOutputEditUndoAction(this);
					}

					formula = value ?? "";
					parent.InvalidateVerification();
					parent.NotifyInstanceChange();

					if (userEdit != null)
					{
						if (ChangeService != null && ChangeService.IsUndoEngineActive)
						{
							ChangeService.UndoEngine.AddUndoAction(userEdit);
						}
					}
				}
				finally
				{
					if (ChangeService != null)
					{
						ChangeService.EndTransaction();
					}
				}
			}
		}

		/// <summary>
		/// Gets a value that says whether output is just a diagnostic output and will not be restored nor stored.
		/// </summary>
		bool IRepoOutput.IsDiagnostic
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Removes output from the graph.
		/// </summary>
		public bool Remove()
		{
			if (ChangeService != null)
			{
				ChangeService.BeginTransaction();
			}
			try
			{
				// The null-conditional skips disconnection when the parent has no instance; the
				// parent's RemoveOutput decides the returned value.
				parent.Instance?.FindOutput(this).DisconnectAll();
				return parent.RemoveOutput(this);
			}
			finally
			{
				if (ChangeService != null)
				{
					ChangeService.EndTransaction();
				}
			}
		}

		public bool Move(int delta)
		{
			if (delta == 0)
			{
				return false;
			}
			if (ChangeService != null)
			{
				ChangeService.BeginTransaction();
			}
			try
			{
				return parent.MoveOutput(this, delta);
			}
			finally
			{
				if (ChangeService != null)
				{
					ChangeService.EndTransaction();
				}
			}
		}

		/// <summary>
		/// Always sets message and validationResult. Checks identifier syntax, a case-sensitive
		/// "out" prefix, the bare name "out", and case-insensitive uniqueness among outputs other
		/// than output. When output is null, every existing output counts as a clash. Input names
		/// are not consulted.
		/// </summary>
		private static bool IsNameValid(ExpressionOutput output, ExpressionRepoItem expression, string name, out string message, out IdentifierValidationResult validationResult)
		{
			message = null;
			if (!DataHelper.IsValidIdentifier(name, out message))
			{
				validationResult = IdentifierValidationResult.InvalidFormat;
				return false;
			}
			if (!name.StartsWith("out"))
			{
				message = Tr("Invalid name '{0}' format for formula output.\nOutput name must start with the 'out' prefix.", name);
				validationResult = IdentifierValidationResult.InvalidFormat;
				return false;
			}
			if (name == "out")
			{
				message = Tr("Output name '{0}' is too short.", name);
				validationResult = IdentifierValidationResult.InvalidFormat;
				return false;
			}
			if (expression.Outputs.Where(o => o != output).Where(o => string.Equals(o.name, name, StringComparison.InvariantCultureIgnoreCase)).Any())
			{
				message = Tr("Specified expression output name '{0}' is already in use.", name);
				validationResult = IdentifierValidationResult.AlreadyInUse;
				return false;
			}
			validationResult = IdentifierValidationResult.Valid;
			return true;
		}

		/// <summary>
		/// For a candidate name that does not yet belong to any output, so all of the expression's
		/// outputs take part in the uniqueness check.
		/// </summary>
		public static bool IsNameValid(string name, ExpressionRepoItem expression, out string message, out IdentifierValidationResult validationResult)
		{
			return IsNameValid(null, expression, name, out message, out validationResult);
		}

		public bool IsNameValid(string name, out string message, out IdentifierValidationResult validationResult)
		{
			return IsNameValid(this, Parent, name, out message, out validationResult);
		}

		/// <summary>
		/// Turns a failed IsNameValid into an exception carrying its message.
		/// </summary>
		private void ValidateName(string name)
		{
			string message;
			IdentifierValidationResult validationResult;
			if (!IsNameValid(name, out message, out validationResult))
			{
				throw new InvalidPortOperationException(message, name);
			}
		}

		public static bool IsAliasValid(string alias, ExpressionRepoItem expression, out string message, out IdentifierValidationResult validationResult)
		{
			return IsAliasValid(null, expression, alias, out message, out validationResult);
		}

		public bool IsAliasValid(string alias, out string message, out IdentifierValidationResult validationResult)
		{
			return IsAliasValid(this, Parent, alias, out message, out validationResult);
		}

		private void ValidateAlias(string alias)
		{
			string message;
			IdentifierValidationResult validationResult;
			if (!IsAliasValid(alias, out message, out validationResult))
			{
				throw new InvalidPortOperationException(message, alias);
			}
		}

		/// <summary>
		/// An empty alias is valid. Otherwise it must not equal another output's name or alias, or
		/// any input's alias, all case-insensitively. It must also not equal the label of a data
		/// source available to the parent's instance in its macro, compared case-sensitively. The
		/// macro check is skipped while that macro is cloning.
		/// </summary>
		private static bool IsAliasValid(ExpressionOutput output, ExpressionRepoItem parent, string alias, out string message, out IdentifierValidationResult validationResult)
		{
			message = null;
			if (string.IsNullOrEmpty(alias))
			{
				validationResult = IdentifierValidationResult.Valid;
				return true;
			}
			if (!DataHelper.IsValidIdentifier(alias, out message))
			{
				validationResult = IdentifierValidationResult.InvalidFormat;
				return false;
			}
			var aliasCollision = Tr("Specified expression output alias name \"{0}\" is already in use.", alias);
			foreach (var o in parent.Outputs)
			{
				if (o != output)
				{
					if ((string.Equals(o.name, alias, StringComparison.InvariantCultureIgnoreCase)) || (string.Equals(o.alias, alias, StringComparison.InvariantCultureIgnoreCase)))
					{
						message = aliasCollision;
						validationResult = IdentifierValidationResult.AlreadyInUse;
						return false;
					}
				}
			}
			foreach (var input in parent.Inputs)
			{
				if (string.Equals(input.Alias, alias, StringComparison.InvariantCultureIgnoreCase))
				{
					message = aliasCollision;
					validationResult = IdentifierValidationResult.AlreadyInUse;
					return false;
				}
			}
			if (parent?.Instance?.ParentMacro != null && !parent.Instance.ParentMacro.IsCloning)
			{
				foreach (var source in parent.Instance.ParentMacro.GetAvailableDataSources(parent.Instance).Where(s => s.HasLabel))
				{
					if (string.Equals(source.DataSourceLabel, alias))
					{
						message = aliasCollision;
						validationResult = IdentifierValidationResult.AlreadyInUse;
						return false;
					}
				}
			}
			validationResult = IdentifierValidationResult.Valid;
			return true;
		}

		/// <summary>
		/// Reading VerificationResults can trigger the parent's VerifyFormulas. When verification
		/// is valid, the recorded use points decide with an exact name match; otherwise the raw
		/// formula is scanned.
		/// </summary>
		public bool IsUsingVariable(string name)
		{
			if (this.VerificationResults.IsValid)
			{
				return this.VerificationResults.VariableUsePoints.Any(i => i.Name == name);
			}
			var idx = 0;
			// Case-insensitive search where a hit counts only if it is bounded by non-identifier
			// characters. For name "inA" and formula "inAB + inA", the hit at 0 is rejected
			// because 'B' follows; idx then advances by one, and the hit at 7 ends the string, so
			// the result is true.
			while ((idx = formula.IndexOf(name, idx, StringComparison.OrdinalIgnoreCase)) >= 0)
			{
				var _idx = idx + name.Length;
				if (idx == 0 || !IsIdentifierChar(formula[idx - 1]))
				{
					if (_idx >= formula.Length || !IsIdentifierChar(formula[_idx]))
					{
						return true;
					}
				}
				idx++;
			}
			return false;
		}

		/// <summary>
		/// Letters, digits and underscore, matching the boundary test in IsUsingVariable.
		/// </summary>
		private static bool IsIdentifierChar(char c)
		{
			return Char.IsLetterOrDigit(c) || (c == '_');
		}

		public bool IsValid
		{
			get
			{
				return true;
			}
		}

		public bool IsFormulaValid
		{
			get
			{
				return this.VerificationResults.IsValid;
			}
		}

		/// <summary>
		/// When several outputs share the name, picks the one at the same position among the
		/// same-named outputs of this parent. For example, the second "outX" here maps to the other
		/// item's second "outX". If that index does not exist it falls back to the first; with no
		/// match at all, First throws.
		/// </summary>
		public IRepoPort GetCounterpartInOtherRepoItem(IRepoItem repoItem)
		{
			var outputsWithName = repoItem.Outputs.Where(outp => outp.Name == Name).ToList();
			if (outputsWithName.Count > 1)
			{
				var idx = parent.Outputs.Where(o => o.Name == Name).ToList().IndexOf(this);
				return outputsWithName.ElementAtOrDefault(idx) ?? outputsWithName.First();
			}
			return outputsWithName.First();
		}

		/// <summary>
		/// Stores an attribute whose parameter is the current name and whose value is "true", or
		/// assigns null when the flag is off.
		/// </summary>
		internal void UpdateAttributes(AttributeCollection attributes)
		{
			attributes[AttributeType.ExplicitType] = (hasExplicitType ? new Attribute(AttributeType.ExplicitType, this.Name, "true") : null);
		}

		/// <summary>
		/// The stored attribute counts only when its parameter equals the current name. Any other
		/// case clears the flag. The assignment goes through HasExplicitType, so a real change is
		/// transactional and resyncs the interface.
		/// </summary>
		internal void SyncPersistentInfo(AttributeCollection attributes)
		{
			var persistentInfoAttr = attributes[AttributeType.ExplicitType];
			if (persistentInfoAttr != null && persistentInfoAttr.Parameter == this.Name)
			{
				HasExplicitType = string.Equals("true", persistentInfoAttr.Value, StringComparison.OrdinalIgnoreCase);
			}
			else
			{
				HasExplicitType = false;
			}
		}

		internal void InvalidateVerification()
		{
			verificationResults = null;
		}

		internal bool HasVerification
		{
			get
			{
				return verificationResults != null;
			}
		}

		/// <summary>
		/// Fills the cache with the Empty result only when nothing is cached, keeping an existing
		/// result. It stops the VerificationResults getter from starting a parent verification.
		/// </summary>
		internal void CancelVerification()
		{
			if (verificationResults == null)
			{
				verificationResults = VerificationResults.Empty;
			}
		}

		/// <summary>
		/// Verifies only when stale, passing the name, formula and type name to the context.
		/// </summary>
		internal void VerifyFormula(VerificationContext context)
		{
			if (verificationResults == null)
			{
				verificationResults = context.VerifyFormula(name, formula, type.GetTypeName());
			}
		}

		/// <summary>
		/// Lazy: on a stale cache it asks the parent to verify all formulas, relying on that pass
		/// to fill this field through VerifyFormula or CancelVerification.
		/// </summary>
		public VerificationResults VerificationResults
		{
			get
			{
				if (verificationResults == null)
				{
					parent.VerifyFormulas();
				}
				return verificationResults;
			}
		}

		/// <summary>
		/// Adds Formula to the fields the input writes; the explicit-type flag is not written here.
		/// </summary>
		internal Struct ToGarmetra()
		{
			var str = Garmetra.Type.Env.NewData(GarmetraTypeName).asStruct();
			str["Type"].asString().Value = type.GetTypeName();
			str["Name"].asString().Value = name;
			str["Alias"].asString().Value = alias ?? "";
			str["Formula"].asString().Value = formula;
			return str;
		}

		/// <summary>
		/// The explicit-type flag always loads as false; SyncPersistentInfo can restore it from the
		/// instance attributes.
		/// </summary>
		internal static ExpressionOutput FromGarmetra(ExpressionRepoItem parent, Struct desc)
		{
			return new ExpressionOutput(parent, desc["Name"].asString().Value, desc["Alias"].asString().Value, new PinDataType(desc["Type"].asString().Value), desc["Formula"].asString().Value, false);
		}

		public ExpressionOutput FindSibling(ProgramModel clonedModel)
		{
			return parent.FindSibling(clonedModel).FindOutput(name);
		}

		public ProgramModel ParentProgram
		{
			get
			{
				return parent.ParentProgram;
			}
		}

        string IRepoPort.Name => name;

        string IRepoPort.Tip => string.Empty;

        PortDefaultHiddenState IRepoPort.DefaultHiddenState => PortDefaultHiddenState.Visible;

        /// <summary>
        /// Returns a new empty array on every read.
        /// </summary>
        string[] IRepoOutput.PortsExpandedByDefault => new string[] { };

        PinDataType IRepoPort.Type { get => Type; }

		PortPropertyName IRepoPort.Property => PortPropertyName.Empty;
    }
}
