using System;
using System.Diagnostics;
using System.Collections.Generic;
using WelreVio.Program.Problems;
using ZENLEVIO.Common;

namespace WelreVio.Program
{
	/// <summary>
	/// Represents connection between two ports.
	/// </summary>
	[DebuggerDisplay("{FullLocationDescription} ({GetType().Name, nq})")]
	public sealed class Connection : IDescribedItem, IValidatableItem, ISiblingFinder<Connection>
	{
		#region Fields
		/// <summary>
		/// The parent program model.
		/// </summary>
		private readonly ProgramModel parentProgram;

		/// <summary>
		/// The source of data of the connection.
		/// </summary>
		private OutputPort sourcePort;

		/// <summary>
		/// The destination of data of the connection.
		/// </summary>
		private InputPort destinationPort;

		/// <summary>
		/// Indicates whether connection input is invalid - connection can't be properly validated.
		/// </summary>
		private bool broken;

		/// <summary>
		/// Indicates whether destination input data actually comes from a label.
		/// </summary>
		private bool usingLabel;

		/// <summary>
		/// Holds the reason why the the connection is broken.
		/// </summary>
		private string brokenReason;
		#endregion

		#region Construction
		/// <summary>
		/// Creates a connection with no ports.
		/// </summary>
		/// <param name="parent">The parent program for the connection. Can not be null.</param>
		private Connection(ProgramModel parent)
		{
			if (parent == null) throw new ArgumentNullException("parent");
			parentProgram = parent;
		}

		/// <summary>
		/// Makes a connection between provided terminals.
		/// </summary>
		/// <param name="source">The source of the data of the connection.</param>
		/// <param name="destination">The destination of the data of the connection.</param>
		/// <param name="parentProgram">The parent program of the connection.</param>
		internal static Connection MakeConnection(OutputPort source, InputPort destination, ProgramModel parentProgram)
		{
			// Builds the link in both directions without notifying the change service;
			// InternalConnectPorts wraps it and does report the change.
			if (source == null) throw new ArgumentNullException("source");
			if (destination == null) throw new ArgumentNullException("destination");
			if (parentProgram == null) throw new ArgumentNullException("parentProgram");

			//if the ports are already connected, return existing connection
			//otherwise remove the existing one
			if (destination.IsConnected)
			{
				// Reconnecting the same pair reuses the existing connection and only re-validates
				// it, which throws if the links have drifted.
				if (destination.Connection.SourcePort == source)
				{
					destination.Connection.Validate();
					return destination.Connection;
				}
			}
			// The cross-program check runs only when both ports belong to a macro.
			if (source.ParentMacro != null && destination.ParentMacro != null)
				if (source.ParentMacro.ParentProgram != destination.ParentMacro.ParentProgram)
					throw new ArgumentException("Can't connect ports from different program models");

			// An input accepts one connection, so its old link is removed before the new one is
			// attached.
			if (destination.IsConnected)
			                destination.Disconnect();

			//make new connection
			var connection = new Connection(parentProgram);

			connection.sourcePort = source;
			connection.destinationPort = destination;
			try
			{
				// Source is attached before destination; if either step throws, both sides are
				// unwound so neither port keeps a half-built link.
				source.AddConnection(connection);
				destination.SetConnection(connection);
			}
			catch
			{
				source.RemoveConnection(connection);
				destination.RemoveConnection(connection);
				connection.destinationPort = null;
				connection.sourcePort = null;
				throw;
			}

			return connection;
		}

		/// <summary>
		/// Wraps given source port into a variant port if necessary.
		/// </summary>
		/// <param name="source">Source port to process.</param>
		/// <param name="destinationSection">Destination section of the connection (may be <c>null</c>).</param>
		/// <param name="variant">Parent variant of the source port.</param>
		/// <returns>Wrapped port (variant port) or source port itself (if appropriate wrapping operation can't be found.</returns>
		public static OutputPort FindOutputVariant(OutputPort source, MacrofilterVariantSection destinationSection, MacrofilterVariant variant)
		{
			// Only a variant's own fork port gets swapped for the section-specific fork, and only
			// when the variant allows dropping fork nillability.
			if (source == null) throw new ArgumentNullException("source");
			if (variant == null) return source;
			if (!variant.CanDropForkNillability)
				return source;

			if (source is VariantStartPort && ((VariantStartPort)source) == variant.ForkPort)
				return variant.ParentMacro.GetForkForSection(destinationSection);

			return source;
		}

		/// <summary>
		/// Wraps given source port into a variant port if necessary.
		/// </summary>
		/// <param name="source">Source port to process.</param>
		/// <param name="destination">Destination of the connection.</param>
		/// <returns>Wrapped port (variant port) or source port itself (if appropriate wrapping operation can't be found.</returns>
		public static OutputPort FindOutputVariant(OutputPort source, InputPort destination)
		{
			if (source == null) throw new ArgumentNullException("source");

			// Throws NullReferenceException rather than ArgumentNullException when destination is
			// null.
			return FindOutputVariant(source, destination.ParentMacroSection);
		}

		/// <summary>
		/// Wraps given source port into a variant port if necessary.
		/// </summary>
		/// <param name="source">Source port to process.</param>
		/// <param name="destinationSection">Destination section of the connection.</param>
		/// <returns>Wrapped port (variant port) or source port itself (if appropriate wrapping operation can't be found.</returns>
		public static OutputPort FindOutputVariant(OutputPort source, MacrofilterVariantSection destinationSection)
		{
			if (source == null) throw new ArgumentNullException("source");
			// Without a destination section there is nothing to wrap, so the source is returned
			// unchanged.
			if (destinationSection == null) return source;

			var variant = destinationSection.HasParentVariant ? destinationSection.ParentVariant : null;

			return FindOutputVariant(source, destinationSection, variant);
		}

		/// <summary>
		/// Performs an undoable connect operation. Internal use only.
		/// </summary>
		/// <param name="source">The source port of the connection.</param>
		/// <param name="destination">The destination port of the connection.</param>
		/// <param name="parentProgram">The parent program of the connection.</param>
		/// <returns></returns>
		internal static Connection InternalConnectPorts(OutputPort source, InputPort destination, ProgramModel parentProgram)
		{
			if (source == null) throw new ArgumentNullException("source");
			if (destination == null) throw new ArgumentNullException("destination");
			if (parentProgram == null) throw new ArgumentNullException("parentProgram");

			//if the ports are already connected, return existing connection
			//otherwise remove the existing one
			if (destination.IsConnected)
			{
				// The early return here skips OnConnectionAdded, so an existing link is not
				// recorded again.
				if (destination.Connection.SourcePort == source)
				{
					destination.Connection.Validate();
					return destination.Connection;
				}
			}
			var connection = MakeConnection(source, destination, parentProgram);
			// Reported only after both ports are linked, so listeners see a complete connection.
			parentProgram.ChangeService.OnConnectionAdded(connection);
			return connection;
		}
		#endregion

		#region Public properties

		/// <summary>
		/// Gets the source port of the connection.
		/// </summary>
		public OutputPort SourcePort
		{
			get
			{
				return sourcePort;
			}
		}

		/// <summary>
		/// Gets the destination port of the connection.
		/// </summary>
		public InputPort DestinationPort
		{
			get
			{
				return destinationPort;
			}
		}

		/// <summary>
		/// Gets the parent program of the connection.
		/// </summary>
		public ProgramModel ParentProgram
		{
			get 
			{ 
				return parentProgram; 
			}
		}

		public ConnectionMode Mode
		{
			get
			{
				// A broken or half-detached connection has no usable mode.
				if (sourcePort != null && destinationPort != null && !broken)
				{
					// A valid mode imposed by the source is combined with the destination's mode;
					// otherwise the destination's mode is used alone.
					if (SourcePort.ImposedConnectionMode.IsValid)
						return ConnectionMode.Combine(destinationPort.ConnectionMode, SourcePort.ImposedConnectionMode);
					return destinationPort.ConnectionMode;
				}
				return ConnectionMode.Invalid;
			}
		}

		/// <summary>
		/// Gets or sets the name of the connection.
		/// </summary>
		public string Name { get; set; }

		private ProgramChangeService ChangeService
		{
			get
			{
				return parentProgram.ChangeService;
			}
		}

		public bool IsBroken
		{
			get { return broken; }
		}

		public bool IsUsingLabel
		{
			get { return usingLabel; }
		}

		/// <summary>
		/// Gets the reason why the connection is broken.
		/// </summary>
		public string BrokenReason { get { return brokenReason ?? ""; } }

		#endregion

		#region Public methods
		/// <summary>
		/// Removes connection from its ports.
		/// </summary>
		internal void InternalRemove()
		{
			if (sourcePort != null)
				sourcePort.RemoveConnection(this);
			if (destinationPort != null)
				destinationPort.RemoveConnection(this);
		}

		/// <summary>
		/// Removes the connection from connected ports.
		/// </summary>
		public void Remove()
		{
			// All removal steps, including dropping the label, go into one transaction so they can
			// be undone as a single step.
			ChangeService.BeginTransaction();
			try
			{
				if (IsUsingLabel)
					RemoveLabel();

				bool reportProgramChange = false;
				// Membership is checked before detaching, because Validate fails once the ports
				// are cleared.
				if (IsPartOfProgram)
				{
					ChangeService.OnBeforeConnectionRemoved(this);
					reportProgramChange = true;
				}

				// The ports are saved first because the removed notification needs them after the
				// fields are set to null.
				var outputPort = sourcePort;
				var inputPort = destinationPort;
				InternalRemove();
				sourcePort = null;
				destinationPort = null;

				if (reportProgramChange && outputPort != null && inputPort != null)
					ChangeService.OnConnectionRemoved(outputPort, inputPort);
			}
			finally
			{
				ChangeService.EndTransaction();
			}
		}

		/// <summary>
		/// An error is logged only when the connection goes from intact to broken, both ports are
		/// present and the program is not a cloned model; the reason and flag are always updated.
		/// </summary>
		public void SetBroken(bool broken, string reason = "")
		{
			// Only report problems of the edited program, not of cloned models.
			if (!this.broken && broken &&
				sourcePort != null && destinationPort != null &&
				!ParentProgram.IsClonedModel)
			{
				// Don't bother with temporary macros.
				var macro = sourcePort.ParentMacro ?? destinationPort.ParentMacro;
				// A connection whose macros both lack a parent is still reported.
				if (macro == null || !macro.IsTemporary)
				{
					string message;
					if (string.IsNullOrEmpty(reason))
						message =
							Translator.Tr(
								"Connection between '{0}' and '{1}' is invalid. "
								+ "Please, correct the connection to make the program valid.",
								sourcePort.FullLocationDescription, destinationPort.ShortLocationDescription);
					else
						message =
							Translator.Tr(
								"Connection between '{0}' and '{1}' is invalid.\n\nReason: {2}\n\nPlease, "
								+ "correct the connection to make the program valid.",
								sourcePort.FullLocationDescription, destinationPort.ShortLocationDescription, reason);
					Log.Instance.WriteMessage(TallaRo.LogLevel.Error, message);
				}
			}

			brokenReason = reason;
			this.broken = broken;
		}

		public bool IsPartOfProgram
		{
			get
			{
				// True only when both ports are set and both refer back to this connection.
				if (sourcePort == null || destinationPort == null)
					return false;

				return Validate(false);
			}
		}

		#endregion

		#region ISiblingFinder<Connection>

		public IList<Connection> SiblingGroup
		{
			get
			{
				// Siblings are the other connections leaving the same output; null once detached.
				if (sourcePort == null)
					return null;

				return sourcePort.Connections;
			}
		}

		#endregion

		#region Other methods

		public void Resync()
		{
			// A missing port marks the connection broken; otherwise the port compatibility check
			// decides. The last branch is unreachable.
			if (SourcePort == null || DestinationPort == null)
				SetBroken(true);
			else if (SourcePort != null && DestinationPort != null)
			{
				string reason;
				if (!SourcePort.CanConnectWith(DestinationPort, out reason))
					SetBroken(true, reason);
				else
					SetBroken(false);
			}
			else
				SetBroken(!Validate(false));
		}

		/// <summary>
		/// Validates the state of the connection.
		/// </summary>
		/// <param name="throwException">Indicates whether to throw an Exception. Can be used to know
		/// whether the connection is belongs to a program.</param>
		/// <returns></returns>
		internal bool Validate(bool throwException = true)
		{
			// A fully detached connection never throws, even when throwException is true.
			if (sourcePort == null && destinationPort == null)
			{
				return false;
			}
			if (sourcePort == null || destinationPort == null)
			{
				if (!throwException)
				{
					return false;
				}
				throw new InvalidOperationException("Invalid state of connection - null port.");
			}
			// The destination must point to this exact instance, checked by reference.
			if (!ReferenceEquals(destinationPort.Connection, this))
			{
				if (!throwException)
				{
					return false;
				}
				throw new InvalidOperationException("Invalid state of connection - destination port references broken.");
			}
			if (!sourcePort.Connections.Contains(this))
			{
				if (!throwException)
				{
					return false;
				}
				throw new InvalidOperationException("Invalid state of connection - source port references broken.");
			}
			return true;
		}

		#endregion
		#region IHasDescription Members

		public string ShortLocationDescription
		{
			get
			{
				// Missing ends are shown as "(disconnected)", so descriptions work on removed
				// connections too.
				return String.Format("{0} → {1}",
					(sourcePort != null) ? sourcePort.ShortLocationDescription : "(disconnected)",
					(destinationPort != null) ? destinationPort.ShortLocationDescription : "(disconnected)");
			}
		}

		public string FullLocationDescription
		{
			get
			{
				return String.Format("{0} → {1}",
					(sourcePort != null) ? sourcePort.FullLocationDescription : "(disconnected)",
					(destinationPort != null) ? destinationPort.FullLocationDescription : "(disconnected)");
			}
		}

		public IDescribedItem ParentDescription
		{
			get { return parentProgram; }
		}

		#endregion

		#region Implementation of IDescribedItem

		public string ItemType
		{
			get { return Translator.Tr("Connection"); }
		}

		#endregion

		#region Labels support

		public void UseLabel()
		{
			// Does nothing unless the source resolves to a data source that has a label.
			var source = DataSourceHelper.GetLabelSource(sourcePort);
			if (source == null || !source.HasLabel)
				return;
			ChangeService.BeginTransaction();
			try
			{
				// The undo action is recorded before the flag changes, so it can capture the
				// previous state.
				if (ChangeService.IsUndoEngineActive)
					ChangeService.UndoEngine.AddUndoAction(new ConnectionHideStateChangeUndoAction(this));
				usingLabel = true;
				ChangeService.OnConnectionChanged(this);
			}
			finally
			{
				ChangeService.EndTransaction();
			}
		}

		public void RemoveLabel()
		{
			// Exits early so no empty undo step or change notification is produced.
			if (!usingLabel)
				return;
			ChangeService.BeginTransaction();
			try
			{
				if (ChangeService.IsUndoEngineActive)
					ChangeService.UndoEngine.AddUndoAction(new ConnectionHideStateChangeUndoAction(this));
				usingLabel = false;
				ChangeService.OnConnectionChanged(this);
			}
			finally
			{
				ChangeService.EndTransaction();
			}
		}

		#endregion

		#region Cloning support

		internal static Connection CloneConnection(
			Connection stencil, OutputPort sourceCloned, InputPort destinationCloned, ProgramModel parentClonedProgram)
		{
			if (sourceCloned == null || destinationCloned == null || parentClonedProgram == null)
				throw new ArgumentNullException();

			// Only cloned models may receive clones; SetBroken relies on this to suppress logging
			// for them.
			if (!parentClonedProgram.IsClonedModel)
				throw new ArgumentException();

			var result = MakeConnection(sourceCloned, destinationCloned, parentClonedProgram);
			// State is copied straight into the fields, bypassing SetBroken, so cloning never logs
			// errors.
			result.broken = stencil.broken;
			result.usingLabel = stencil.usingLabel;
			result.brokenReason = stencil.brokenReason;
			return result;
		}

		#endregion

		#region Items validation

		public bool IsValid
		{
			get { return !IsBroken; }
		}

		public bool IsInternal
		{
			get { return (DestinationPort as FilterInstanceInput)?.IsInternal == true; }
		}

		public IProgramProblem GetProblemDescription()
		{
			// Callers must check IsValid first; calling this on a valid connection throws.
			if (IsValid)
				throw new ApplicationException("Valid object can't return the problem description.");

			return new InvalidConnectionDescription(this);
		}

		public IEnumerable<IProgramProblem> GetIssues()
		{
			return GetIssues(ProgramProblemLevelCollection.All);
		}

		public IEnumerable<IProgramProblem> GetIssues(ProgramProblemLevelCollection levels)
		{
			if (levels.Contains(ProgramProblemLevel.Error))
			{
				if (!IsValid)
					yield return GetProblemDescription();
				var typedInput = destinationPort as GarmetraTypedInput;
				// A singleton-mode connection is flagged when the input type forbids singletons,
				// even if the connection is otherwise valid.
				if (typedInput != null && !typedInput.InputType.AllowedSingleton &&
				    (Mode.IsValid && Mode.IsSingleton))
				    yield return new SingletonConnectionProblem(typedInput);
			}
		}

		#endregion

		public Connection FindSibling(ProgramModel clonedModel)
		{
			// Assumes the sibling of the destination is an InputPort; the cast throws otherwise.
			return ((InputPort)DestinationPort.FindSibling(clonedModel)).Connection;
		}
	}
}
