/*
 * Records edits to a macrofilter program model so they can be undone and redone: macrofilter
 * inputs, registers, outputs and start/end port properties, variants, section visibility, global
 * parameters, links and queues. Each action captures at construction the state it must return to,
 * so it has to be built before the edit is applied. Most actions reach their target through a
 * locator each time rather than holding the object, look it up by name, label or identifier, and
 * throw InvalidOperationException when the lookup fails. Swap-style actions route both Undo and
 * Redo through one Swap that writes the stored state into the live object and keeps what it
 * overwrote, so calls must alternate. Create/remove pairs share an abstract base that serializes
 * the object's description once and rebuilds or removes it on demand.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using WelreVio.UndoEngine;

namespace WelreVio.Program
{
	#region Macrofilter

	/// <summary>
	/// Polecenie cofnięcia / ponowienia zmiany deskryptora wejścia makrofiltra (<see cref="MacrofilterInput"/>).
	/// </summary>
	class MacrofilterInputChangeUndoAction : UndoAction
	{
		/// <summary>
		/// Swap resolves this locator with GetMacro on every call and then finds the input by name,
		/// so no reference to the input object is kept between calls.
		/// </summary>
		private UndoMacroLocator macro;
		/// <summary>
		/// prevName is the name Swap will assign; newName is the name the input is expected to have
		/// now. Example: renaming A to B gives prevName A and newName B; Undo finds B and renames
		/// it A, leaving prevName B and newName A for Redo.
		/// </summary>
		private string prevName, newName;
		/// <summary>
		/// The type, tip and default data that Swap writes back; after each write it is replaced by
		/// the state read just before that write.
		/// </summary>
		private Descriptor desc;

		public MacrofilterInputChangeUndoAction(MacrofilterInput input, string newName)
		{
			macro = new UndoMacroLocator(input.ParentMacro);
			prevName = input.Name;
			this.newName = newName;
			desc = new Descriptor(input);
		}

		/// <summary>
		/// Shared by Undo and Redo: each call writes the stored name and descriptor into the live
		/// input and keeps the overwritten values, so successive calls alternate between the two
		/// states. If no input carries newName, for example because calls ran out of order, it
		/// throws before anything changes.
		/// </summary>
		private object Swap()
		{
			var macro = this.macro.GetMacro();
			var input = macro.FindInput(newName);

			if (input == null)
				throw new InvalidOperationException(string.Format("Unable to locate input \"{0}\" of macrofilter \"{1}\".", newName, macro.FullLocationDescription));

			// Read the current state before SetProperties overwrites it; this becomes the snapshot
			// for the next call.
			var prevDesc = new Descriptor(input);
			input.SetProperties(prevName, new PinDataType(desc.DataType), desc.Tip, desc.DefaultData);
			desc = prevDesc;
			prevName = newName;
			// Taken from the input after the write, so the next lookup uses the name the input
			// actually ended up with.
			newName = input.Name;
			return input;
		}
		/// <summary>
		/// Keeps the data type as its full type expression string, rebuilt with a new PinDataType
		/// on restore. Default data goes through Clone instead of keeping the live reference, and
		/// null stays null.
		/// </summary>
		private struct Descriptor
		{
			public string DataType, Tip;
			public Garmetra.Data DefaultData;
			public Descriptor(MacrofilterInput input)
			{
				DataType = input.DataType.GetFullTypeExpression();
				Tip = input.Tip;
				DefaultData = (input.DefaultData == null) ? null : input.DefaultData.Clone();
			}
		}
		public override string Name
		{
			get { return "Change Macrofilter Input"; }
		}
		public override object Undo()
		{
			return Swap();
		}
		public override object Redo()
		{
			return Swap();
		}
	}

	/// <summary>
	/// Polecenie cofnięcia / ponowienia zmiany deskryptora konfiguracji makrofiltra  (<see cref="MacrofilterRegister"/>).
	/// </summary>
	class MacrofilterRegisterChangeUndoAction : UndoAction
	{
		private UndoMacroLocator macro;
		private string prevName, newName;
		private Descriptor desc;

		public MacrofilterRegisterChangeUndoAction(MacrofilterRegister register, string newName)
		{
			macro = new UndoMacroLocator(register.ParentMacro);
			prevName = register.Name;
			this.newName = newName;
			desc = new Descriptor(register);
		}

		/// <summary>
		/// Works like the input change Swap, but also restores the register's default source input.
		/// </summary>
		private object Swap()
		{
			var macro = this.macro.GetMacro();
			var register = macro.FindRegister(newName);

			if (register == null)
				throw new InvalidOperationException(string.Format("Unable to locate register \"{0}\" of macrofilter \"{1}\".", newName, macro.FullLocationDescription));

			var prevDesc = new Descriptor(register);
			// The default source is stored by name and resolved here against the macro's
			// DefaultSourceInputs. A null name restores no source. Enumerable.First throws
			// InvalidOperationException if no entry has the stored name, and that happens before
			// SetProperties runs.
			var defaultSource = (desc.DefaultSourceInputName == null) ? null : macro.DefaultSourceInputs.First(p => p.Name == desc.DefaultSourceInputName);
			register.SetProperties(prevName, new PinDataType(desc.DataType), desc.Tip, desc.DefaultData, defaultSource);

			desc = prevDesc;
			prevName = newName;
			newName = register.Name;
			return register;
		}

		/// <summary>
		/// Besides type, tip and default data, records the default source input by its Name, or
		/// null when there is none.
		/// </summary>
		private struct Descriptor
		{
			public string DataType, Tip;
			public Garmetra.Data DefaultData;
			public string DefaultSourceInputName;
			public Descriptor(MacrofilterRegister register)
			{
				DataType = register.DataType.GetFullTypeExpression();
				Tip = register.Tip;
				DefaultData = (register.DefaultData == null) ? null : register.DefaultData.Clone();
				DefaultSourceInputName = (register.DefaultSourceInput == null) ? null : register.DefaultSourceInput.Name;
			}
		}
		public override string Name
		{
			get { return "Change Macrofilter Register"; }
		}
		public override object Undo()
		{
			return Swap();
		}
		public override object Redo()
		{
			return Swap();
		}
	}

	/// <summary>
	/// Polecenie cofnięcia / ponowienia zmiany deskryptora wyjścia makrofiltra (<see cref="MacrofilterOutput"/>).
	/// </summary>
	class MacrofilterOutputChangeUndoAction : UndoAction
	{
		private UndoMacroLocator macro;
		private string prevName, newName;
		private Descriptor desc;

		public MacrofilterOutputChangeUndoAction(MacrofilterOutput output, string newName)
		{
			macro = new UndoMacroLocator(output.ParentMacro);
			prevName = output.Name;
			this.newName = newName;
			desc = new Descriptor(output);
		}

		/// <summary>
		/// Same exchange as the register Swap, applied to the output found by newName, including
		/// its default source input.
		/// </summary>
		private object Swap()
		{
			var macro = this.macro.GetMacro();
			var output = macro.FindOutput(newName);

			if (output == null)
				throw new InvalidOperationException(string.Format("Unable to locate output \"{0}\" of macrofilter \"{1}\".", newName, macro.FullLocationDescription));

			var prevDesc = new Descriptor(output);
			var defaultSource = (desc.DefaultSourceInputName == null) ? null : macro.DefaultSourceInputs.First(p => p.Name == desc.DefaultSourceInputName);
			output.SetProperties(prevName, new PinDataType(desc.DataType), desc.Tip, desc.DefaultData, defaultSource);
			desc = prevDesc;
			prevName = newName;
			newName = output.Name;
			return output;
		}
		private struct Descriptor
		{
			public string DataType, Tip;
			public Garmetra.Data DefaultData;
			public string DefaultSourceInputName;
			public Descriptor(MacrofilterOutput output)
			{
				DataType = output.DataType.GetFullTypeExpression();
				Tip = output.Tip;
				DefaultData = (output.DefaultData == null) ? null : output.DefaultData.Clone();
				DefaultSourceInputName = (output.DefaultSourceInput == null) ? null : output.DefaultSourceInput.Name;
			}
		}
		public override string Name
		{
			get { return "Change Macrofilter Output"; }
		}
		public override object Undo()
		{
			return Swap();
		}
		public override object Redo()
		{
			return Swap();
		}
	}

	/// <summary>
	/// Polecenie cofnięcia / ponowienia przesunięcia wejścia makrofiltra (<see cref="MacrofilterInput"/>) wewnątrz listy.
	/// </summary>
	class MacrofilterInputMoveUndoAction : UndoAction
	{
		/// <summary>
		/// Finds the input again on each Swap.
		/// </summary>
		UndoMacrofilterInputLocator input;
		/// <summary>
		/// Index that the next Swap moves toward. It is captured in the constructor, so the action
		/// must be built before the input is moved.
		/// </summary>
		private int prevIndex;

		public MacrofilterInputMoveUndoAction(MacrofilterInput input)
		{
			this.input = new UndoMacrofilterInputLocator(input);
			prevIndex = input.ParentMacro.Inputs.IndexOf(input);
			// A negative IndexOf means the input is not in its parent's Inputs list, so there is
			// no position to return to.
			if (prevIndex < 0)
				throw new ArgumentException("Macrofilter input move action from outside of its parent macro.");
		}

		/// <summary>
		/// Passes Move the offset between the stored and current index, then stores the current
		/// index. Example: prevIndex 3 and current 1 give Move(2) and prevIndex 1; the next call
		/// computes the offset from the new position.
		/// </summary>
		private object Swap()
		{
			var input = this.input.GetMacroInput();
		    int i = input.ParentMacro.Inputs.IndexOf(input);
		    input.Move(prevIndex - i);
		    prevIndex = i;
		    return input;
		}

		public override string Name
		{
			get { return "Move Macrofilter Input"; }
		}
		public override object Undo()
		{
			return Swap();
		}
		public override object Redo()
		{
			return Swap();
		}
	}

	/// <summary>
	/// Polecenie cofnięcia / ponowienia przesunięcia pozycji konfiguracji makrofiltra (<see cref="MacrofilterRegister"/>) wewnątrz listy.
	/// </summary>
	class MacrofilterRegisterMoveUndoAction : UndoAction
	{
		UndoMacrofilterRegisterLocator register;
		private int prevIndex;

		public MacrofilterRegisterMoveUndoAction(MacrofilterRegister register)
		{
			this.register = new UndoMacrofilterRegisterLocator(register);
			prevIndex = register.ParentMacro.Registers.IndexOf(register);
			if (prevIndex < 0)
				throw new ArgumentException("Macrofilter register move action from outside of its parent macro.");
		}

		/// <summary>
		/// Same index exchange as the input move, over the parent's Registers list.
		/// </summary>
		private object Swap()
		{
			var register = this.register.GetMacroRegister();
		    int i = register.ParentMacro.Registers.IndexOf(register);
		    register.Move(prevIndex - i);
		    prevIndex = i;
		    return register;
		}

		public override string Name
		{
			get { return "Move Macrofilter Register"; }
		}
		public override object Undo()
		{
			return Swap();
		}
		public override object Redo()
		{
			return Swap();
		}
	}

	/// <summary>
	/// Polecenie cofnięcia / ponowienia przesunięcia wyjścia makrofiltra (<see cref="MacrofilterOutput"/>) wewnątrz listy.
	/// </summary>
	class MacrofilterOutputMoveUndoAction : UndoAction
	{
		UndoMacrofilterOutputLocator output;
		private int prevIndex;

		public MacrofilterOutputMoveUndoAction(MacrofilterOutput output)
		{
			this.output = new UndoMacrofilterOutputLocator(output);
			prevIndex = output.ParentMacro.Outputs.IndexOf(output);
			if (prevIndex < 0)
				throw new ArgumentException("Macrofilter output move action from outside of its parent macro.");
		}

		/// <summary>
		/// Same index exchange as the input move, over the parent's Outputs list.
		/// </summary>
		private object Swap()
		{
			var output = this.output.GetMacroOutput();
		    int i = output.ParentMacro.Outputs.IndexOf(output);
		    output.Move(prevIndex - i);
		    prevIndex = i;
		    return output;
		}

		public override string Name
		{
			get { return "Move Macrofilter Output"; }
		}
		public override object Undo()
		{
			return Swap();
		}
		public override object Redo()
		{
			return Swap();
		}
	}

	/// <summary>
	/// Polecenie cofnięcia / ponowienia uznania domyślnego źródła konfiguracji makrofiltra za niepoprawne, np. w wyniku usunięcia wejścia makrofiltra, które uprzednio było powiązane z konfiguracją.
	/// </summary>
	/// <remarks>
	/// Klasa służy wyłącznie do poprawnego odwrócenia operacji, ponieważ powiązania konfiguracji makrofiltra z wejściem lub portem strukturalnym po prostu nie są zapisywane w deskryptorach <see cref="MacrofilterRegister"/> (w celu uniknięcia cykli w zależnościach rozwiązywane przez rejestrację wyłącznie w <see cref="MacrofilterStartPortProperty"/>).
	/// </remarks>
	class MacrofilterRegisterDefaultSourceLostUndoAction : UndoAction
	{
		/// <summary>
		/// Only one of sourceInput and sourceProperty is set by the constructor, and Undo uses
		/// whichever one is non-null.
		/// </summary>
		UndoMacrofilterRegisterLocator register;
		UndoMacrofilterInputLocator sourceInput;
		UndoMacrofilterStartPortPropertyLocator sourceProperty;

		public MacrofilterRegisterDefaultSourceLostUndoAction(MacrofilterRegister register)
		{
			// Requires a register that still has a default source, because that source is what
			// Undo restores.
			if (register == null || register.DefaultSourceInput == null)
				throw new ArgumentException();

			this.register = new UndoMacrofilterRegisterLocator(register);

			sourceInput = null;
			sourceProperty = null;
			// A MacrofilterInput source is kept as an input locator; any other source is cast to
			// MacrofilterStartPortProperty and kept as a property locator.
			if (register.DefaultSourceInput is MacrofilterInput)
				this.sourceInput = new UndoMacrofilterInputLocator(register.DefaultSourceInput as MacrofilterInput);
			else
				this.sourceProperty = new UndoMacrofilterStartPortPropertyLocator(register.DefaultSourceInput as MacrofilterStartPortProperty);
		}

		public override string Name
		{
			get { return "Register Source Port Lost"; }
		}

		/// <summary>
		/// Resolves the recorded source and rewrites the register with its current name, type and
		/// tip, null default data and that source; returns null.
		/// </summary>
		public override object Undo()
		{
			var register = this.register.GetMacroRegister();
			VariantableStartPort properInput = null;
			if (sourceInput != null)
				properInput = sourceInput.GetMacroInput();
			else if (sourceProperty != null)
				properInput = sourceProperty.GetMacroStartPortProperty();
			register.SetProperties(register.Name, register.DataType, register.Tip, null, properInput);

			return null;
		}
		public override object Redo()
		{
			return null;
		}
	}

	/// <summary>
	/// Polecenie cofnięcia / ponowienia uznania domyślnego źródła wyjścia makrofiltra za niepoprawne, np. w wyniku usunięcia wejścia makrofiltra, które uprzednio było powiązane z wyjściem.
	/// </summary>
	/// <remarks>
	/// Klasa służy wyłącznie do poprawnego odwrócenia operacji, ponieważ powiązania wyjścia makrofiltra z wejściem lub portem strukturalnym po prostu nie są zapisywane w deskryptorach <see cref="MacrofilterOutput"/>.
	/// </remarks>
	class MacrofilterOutputDefaultSourceLostUndoActiob : UndoAction
	{
		UndoMacrofilterOutputLocator output;
		UndoMacrofilterInputLocator sourceInput;
		UndoMacrofilterStartPortPropertyLocator sourceProperty;

		/// <summary>
		/// Mirrors the register version for an output, with the same requirement that a default
		/// source is present.
		/// </summary>
		public MacrofilterOutputDefaultSourceLostUndoActiob(MacrofilterOutput output)
		{
			if (output == null || output.DefaultSourceInput == null)
				throw new ArgumentException();

			this.output = new UndoMacrofilterOutputLocator(output);

			sourceInput = null;
			sourceProperty = null;
			if (output.DefaultSourceInput is MacrofilterInput)
				this.sourceInput = new UndoMacrofilterInputLocator(output.DefaultSourceInput as MacrofilterInput);
			else
				this.sourceProperty = new UndoMacrofilterStartPortPropertyLocator(output.DefaultSourceInput as MacrofilterStartPortProperty);
		}

		public override string Name
		{
			get { return "Output Source Port Lost"; }
		}

		public override object Undo()
		{
			var output = this.output.GetMacroOutput();
			VariantableStartPort properInput = null;
			if (sourceInput != null)
				properInput = sourceInput.GetMacroInput();
			else if (sourceProperty != null)
				properInput = sourceProperty.GetMacroStartPortProperty();
			output.SetProperties(output.Name, output.DataType, output.Tip, null, properInput);

			return null;
		}
		public override object Redo()
		{
			return null;
		}
	}

	/// <summary>
	/// Wzorzec dla poleceń cofnięcia / ponowienia tworzenia i usuwania właściwości portu strukturalnego makrofiltra.
	/// </summary>
	abstract class MacrofilterStartPortPropertyCreateRemoveUndoAction : UndoAction
	{
		/// <summary>
		/// propertyLocator finds the macro and the live property, descData is the property
		/// serialized at construction, and index is the position Create inserts at.
		/// </summary>
		readonly UndoMacrofilterStartPortPropertyLocator propertyLocator;
		readonly byte[] descData;
		readonly int index;

		protected MacrofilterStartPortPropertyCreateRemoveUndoAction(MacrofilterStartPortProperty property, int index)
		{
			propertyLocator = new UndoMacrofilterStartPortPropertyLocator(property);
			// Serializes the whole property once here, so Create can rebuild it after the live
			// object has been removed.
			descData = DataHelper.SerializeGarmetra(property.ToGarmetra());
			this.index = index;
		}

		/// <summary>
		/// Deserializes the stored bytes, builds a new property for the macro found by the locator,
		/// inserts it at index and returns the new object.
		/// </summary>
		protected object Create()
		{
			var macro = propertyLocator.GetMacro();
			var garmetra = DataHelper.DeserializeGarmetra("OutputArg", descData).asStruct();
			var property = MacrofilterStartPortProperty.FromGarmetra(macro, garmetra);
			macro.InsertStartPortProperty(property, index);
			return property;
		}

		/// <summary>
		/// Finds the property through the locator and removes it; returns null.
		/// </summary>
		protected object Remove()
		{
			propertyLocator.GetMacroStartPortProperty().Remove();
			return null;
		}
	}

	/// <summary>
	/// Polecenie cofnięcia / ponowienia utworzenia dedykowanej właściwości portu strukturalnego makrofiltra.
	/// </summary>
	class MacrofilterStartPortPropertyCreateUndoAction : MacrofilterStartPortPropertyCreateRemoveUndoAction
	{
		public MacrofilterStartPortPropertyCreateUndoAction(MacrofilterStartPortProperty register)
			: base(register, -1)
		{
		}

		public override string Name
		{
			get { return "Create Macrofilter Start Port Property"; }
		}
		public override object Undo()
		{
			return Remove();
		}
		public override object Redo()
		{
			return Create();
		}
	}

	/// <summary>
	/// Polecenie cofnięcia / ponowienia usunięcia dedykowanej właściwości portu strukturalnego makrofiltra.
	/// </summary>
	class MacrofilterStartPortPropertyRemoveUndoAction : MacrofilterStartPortPropertyCreateRemoveUndoAction
	{
		/// <summary>
		/// Undo reinserts the removed property at the index given here.
		/// </summary>
		public MacrofilterStartPortPropertyRemoveUndoAction(MacrofilterStartPortProperty register, int index)
			: base(register, index)
		{
		}
		public override string Name 
		{
			get { return "Remove Macrofilter Start Port Property"; }
		}
		public override object Undo()
		{
			return Create();
		}
		public override object Redo()
		{
			return Remove();
		}
	}

	/// <summary>
	/// Polecenie cofnięcia / ponowienia przesunięcia właściwości portu strukturalnego makrofiltra wewnątrz listy.
	/// </summary>
	class MacrofilterStartPortPropertyMoveUndoAction : UndoAction
	{
		readonly UndoMacrofilterStartPortPropertyLocator propertyLocator;
		/// <summary>
		/// Index that the next Swap moves toward; it is exchanged with the current index on each
		/// call.
		/// </summary>
		int prevIndex;

		public MacrofilterStartPortPropertyMoveUndoAction(MacrofilterStartPortProperty property)
		{
			propertyLocator = new UndoMacrofilterStartPortPropertyLocator(property);
			prevIndex = property.ParentMacro.StartPortProperties.IndexOf(property);
			if (prevIndex < 0)
				throw new ArgumentException("Macrofilter start port property move action from outside of its parent macro.");
		}

		/// <summary>
		/// Same offset-based exchange as the input move, over the parent's StartPortProperties
		/// list.
		/// </summary>
		private object Swap()
		{
			var property = propertyLocator.GetMacroStartPortProperty();
		    int i = property.ParentMacro.StartPortProperties.IndexOf(property);
		    property.Move(prevIndex - i);
		    prevIndex = i;
		    return property;
		}

		public override string Name
		{
			get { return "Move Macrofilter Start Port property"; }
		}
		public override object Undo()
		{
			return Swap();
		}
		public override object Redo()
		{
			return Swap();
		}
	}

	/// <summary>
	/// Wzorzec dla poleceń cofnięcia / ponowienia tworzenia/usuwania właściwości portu strukturalnego makrofiltra.
	/// </summary>
	abstract class MacrofilterEndPortPropertyCreateRemoeUndoAction : UndoAction
	{
		/// <summary>
		/// Holds only a locator; Expand and UnExpand act on the parent port it resolves, through
		/// that port's ParentMacroVariant.
		/// </summary>
		readonly UndoMacrofilterEndPortPropertyLocator propertyLocator;

		protected MacrofilterEndPortPropertyCreateRemoeUndoAction(VariantEndPort property)
		{
			propertyLocator = new UndoMacrofilterEndPortPropertyLocator(property);
		}

		/// <summary>
		/// Expands the resolved parent port and returns it; UnExpand below returns null.
		/// </summary>
		protected object Expand()
		{
			var parentPort = propertyLocator.GetParentPort();
			parentPort.ParentMacroVariant.ExpandEndPort(parentPort);
			return parentPort;
		}
		protected object UnExpand()
		{
			var parentPort = propertyLocator.GetParentPort();
			parentPort.ParentMacroVariant.UnExpandEndPort(parentPort);
			return null;
		}
	}

	/// <summary>
	/// Polecenie cofnięcia / ponowienia utworzenia właściwości portu strukturalnego makrofiltra.
	/// </summary>
	class MacrofilterEndPortPropertyExpandUndoAction : MacrofilterEndPortPropertyCreateRemoeUndoAction
	{
		public MacrofilterEndPortPropertyExpandUndoAction(VariantEndPort variant)
			: base(variant)
		{
		}
		public override string Name
		{
			get { return "Expand macrofilter port"; }
		}
		public override object Undo()
		{
			return UnExpand();
		}
		public override object Redo()
		{
			return Expand();
		}
	}

	/// <summary>
	/// Polecenie cofnięcia / ponowienia usunięcia właściwości portu strukturalnego makrofiltra.
	/// </summary>
	class MacrofilterEndPortPropertyUnExpandUndoAction : MacrofilterEndPortPropertyCreateRemoeUndoAction
	{
		public MacrofilterEndPortPropertyUnExpandUndoAction(VariantEndPort variant)
			: base(variant)
		{
		}
		public override string Name
		{
			get { return "UnExpand macrofilter port"; }
		}
		public override object Undo()
		{
			return Expand();
		}
		public override object Redo()
		{
			return UnExpand();
		}
	}

	/// <summary>
	/// Polecenie cofnięcia / ponowienia zmiany ręcznego oznaczenia synchronizacji tablic właściwości portu strukturalnego makrofiltra.
	/// </summary>
	class MacrofilterEndPortPropertyArrayMarkChangeUndoAction : UndoAction
	{
		private readonly UndoMacrofilterEndPortPropertyLocator _locator;
		/// <summary>
		/// The flag to write on the next Swap, first captured from the property at construction.
		/// </summary>
		private bool _value;

		public MacrofilterEndPortPropertyArrayMarkChangeUndoAction(MacrofilterVariantEndPortProperty property)
		{
			_locator = new UndoMacrofilterEndPortPropertyLocator(property);
			_value = property.ArraysSynchronizedMarkedManually;
		}

		/// <summary>
		/// Exchanges the stored flag with the live one. If the locator's parent port is not a
		/// MacrofilterVariantEndPortProperty, nothing changes and _value is kept as is.
		/// </summary>
		private object Swap()
		{
            var p = _locator.GetParentPort() as MacrofilterVariantEndPortProperty;
            if (p != null)
            {
                bool oldValue = p.ArraysSynchronizedMarkedManually;
                p.ArraysSynchronizedMarkedManually = _value;
                _value = oldValue;
            }
			return _locator;
		}

		public override string Name
		{
			get { return "Change Manual Array Synchronization"; }
		}

		public override object Undo()
		{
			return Swap();
		}

		public override object Redo()
		{
			return Swap();
		}
	}

	#endregion
	#region Variants

	/// <summary>
	/// Wzorzec dla poleceń cofnięcia / ponowienia tworzenia i usunięcia wariantu makrofiltra wraz z całym jego aktualnym stanem.
	/// </summary>
	abstract class MacrofilterVariantCreateRemoveUndoAction : UndoAction
	{
		/// <summary>
		/// Finds the owning macrofilter on each Create and Remove.
		/// </summary>
		private UndoMacroLocator macro;
		/// <summary>
		/// Remove uses this label to find the variant.
		/// </summary>
		private VariantLabel label;
		/// <summary>
		/// The whole variant, serialized by ToGarmetra(null, true) at construction; Create rebuilds
		/// from it.
		/// </summary>
		private byte[] descData;

		public MacrofilterVariantCreateRemoveUndoAction(MacrofilterVariant variant)
		{
			macro = new UndoMacroLocator(variant.ParentMacro);
			label = variant.Label;
			descData = DataHelper.SerializeGarmetra(variant.ToGarmetra(null, true));
		}

		/// <summary>
		/// Rebuilds in order: an empty variant from the stored data, added to the macro, then its
		/// instances loaded and its macro instances initialized, and only then reported to the
		/// macro's ChangeService. The variant already belongs to the macro when its instances are
		/// loaded.
		/// </summary>
		protected object Create()
		{
			var macro = this.macro.GetMacro();
			var garmetra = DataHelper.DeserializeGarmetra("MacrofilterVariant", descData).asStruct();
			var variant = MacrofilterVariant.CreateEmptyVariantFromGarmetra(garmetra, macro);
			macro.InternalAddVariant(variant);
			variant.LoadInstancesFromGarmetra(garmetra, null);
			macro.InitVariantMacroInstances(variant);
			macro.ChangeService.OnMacrofilterVariantAdded(variant);
			return variant;
		}
		/// <summary>
		/// Finds the variant by the stored label, removes it and returns the macro; throws
		/// InvalidOperationException when no variant has that label.
		/// </summary>
		protected object Remove()
		{
			var macro = this.macro.GetMacro();
			var variant = macro.FindVariant(label);
			if (variant == null)
				throw new InvalidOperationException(string.Format("Unable to locate variant \"{0}\" of macrofilter \"{1}\".", label, macro.FullLocationDescription));
			variant.Remove();
			return macro;
		}
	}

	/// <summary>
	/// Polecenie cofnięcia / ponowienia utworzenia wariantu makrofiltra wraz z całym jego aktualnym stanem.
	/// </summary>
	class MacrofilterVariantCreateUndoAction : MacrofilterVariantCreateRemoveUndoAction
	{
		public MacrofilterVariantCreateUndoAction(MacrofilterVariant variant)
			: base(variant)
		{
		}
		public override string Name
		{
			get { return "Create Macrofilter Variant"; }
		}
		public override object Undo()
		{
			return Remove();
		}
		public override object Redo()
		{
			return Create();
		}
	}

	/// <summary>
	/// Polecenie cofnięcia / ponowienia usunięcia wariantu makrofiltra wraz z całym jego aktualnym stanem.
	/// </summary>
	class MacrofilterVariantRemoveUndoAction : MacrofilterVariantCreateRemoveUndoAction
	{
		public MacrofilterVariantRemoveUndoAction(MacrofilterVariant variant)
			: base(variant)
		{
		}
		public override string Name
		{
			get { return "Remove Macrofilter Variant"; }
		}
		public override object Undo()
		{
			return Create();
		}
		public override object Redo()
		{
			return Remove();
		}
	}

	/// <summary>
	/// Polecenie cofnięcia / ponowienia zmiany etykiety wariantu makrofiltra.
	/// </summary>
	class MacrofilterVariantLabelChangeUndoAction : UndoAction
	{
		private UndoMacroLocator macro;
		/// <summary>
		/// Exchanged like the names in the macrofilter change actions: Swap finds the variant by
		/// newLabel and gives it prevLabel.
		/// </summary>
		private VariantLabel prevLabel, newLabel;

		public MacrofilterVariantLabelChangeUndoAction(MacrofilterVariant variant, VariantLabel newLabel)
		{
			macro = new UndoMacroLocator(variant.ParentMacro);
			prevLabel = variant.Label;
			this.newLabel = newLabel;
		}

		private object Swap()
		{
			var macro = this.macro.GetMacro();
			var variant = macro.FindVariant(newLabel);

			if (variant == null)
				throw new InvalidOperationException(string.Format("Unable to locate variant \"{0}\" of macrofilter \"{1}\".", newLabel, macro.FullLocationDescription));

			variant.SetLabel(prevLabel);
			prevLabel = newLabel;
			// Read back from the variant after SetLabel, so the next lookup uses its actual label.
			newLabel = variant.Label;
			return variant;
		}

		public override string Name
		{
			get { return "Change Variant Label"; }
		}
		public override object Undo()
		{
			return Swap();
		}
		public override object Redo()
		{
			return Swap();
		}
	}

	/// <summary>
	/// Polecenie cofnięcia / ponowienia zmiany stanu pokazywania sekcji w makrofiltrze.
	/// </summary>
	public class MacrofilterSectionsVisibleChangeUndoAction : UndoAction
	{
		private readonly UndoMacroLocator macroLocator;
		/// <summary>
		/// The visibility the next Swap writes; each Swap stores the value it replaced.
		/// </summary>
		SectionsVisibility oldValue;

		public MacrofilterSectionsVisibleChangeUndoAction(Macrofilter macro)
		{
			macroLocator = new UndoMacroLocator(macro);
			oldValue = macro.SectionsVisibility;
		}

		private object Swap()
		{
			Macrofilter macro = macroLocator.GetMacro();
			SectionsVisibility prevValue = macro.SectionsVisibility;
			// Set through InternalSetSectionVisibility; the value read just before becomes the one
			// to restore next time.
			macro.InternalSetSectionVisibility(oldValue);
			oldValue = prevValue;
			return macro;
		}

		public override string Name
		{
			get { return "Show Sections"; }
		}
		public override object Undo()
		{
			return Swap();
		}
		public override object Redo()
		{
			return Swap();
		}
	}

	#endregion

	#region Globals

	/// <summary>
	/// Wzorzec dla poleceń tworzenia i usuwania parametru zewnętrznego.
	/// </summary>
	abstract class GlobalParameterCreateRemoveUndoAction : UndoAction
	{
		/// <summary>
		/// Module locator used to reach both the program, for Remove, and the module, for Create.
		/// </summary>
		private UndoProgramModuleLocator module;
		/// <summary>
		/// Remove finds the parameter among the program's externals by this identifier.
		/// </summary>
		private string identifier;
		/// <summary>
		/// The parameter serialized once at construction; Create rebuilds it from these bytes.
		/// </summary>
		private byte[] descData;
		/// <summary>
		/// Records whether the original was a ZombieGlobalParameterPort, so Create can rebuild that
		/// same type.
		/// </summary>
		private bool isZombieGlobalParameterPort;

		public GlobalParameterCreateRemoveUndoAction(GlobalParameterBase parameter)
		{
			if (parameter == null) throw new ArgumentNullException("parameter");
			this.module = new UndoProgramModuleLocator(parameter.ParentModule);
			this.identifier = parameter.Identifier;
			this.descData = DataHelper.SerializeGarmetra(parameter.ToGarmetra());
			this.isZombieGlobalParameterPort = parameter is ZombieGlobalParameterPort;
		}
		protected ProgramChangeService ChangeService
		{
			get { return module.GetProgram().ChangeService; }
		}
		protected object Remove()
		{
			var program = module.GetProgram();
			// FirstOrDefault yields null when no external has the identifier, and that is turned
			// into InvalidOperationException.
			var parameter = program.Externals.FirstOrDefault(i => i.Identifier == identifier);
			if (parameter == null)
				throw new InvalidOperationException(string.Format("Unable to locate global parameter with identifier \"{0}\".", identifier));

			parameter.Remove();
			return null;
		}
		/// <summary>
		/// Deserializes the stored description into a parameter for the located module and adds it
		/// to the program's externals; returns the module, not the parameter.
		/// </summary>
		protected object Create()
		{
			var module = this.module.GetModule();
			var garmetra = DataHelper.DeserializeGarmetra("GlobalParameter", descData).asStruct();
			var parameter = ProgramModel.GlobalParameterFromGarmetra(module, garmetra);
			// The deserialized parameter is replaced by a new ZombieGlobalParameterPort built from
			// its module, identifier, data type, default data and access.
			if (isZombieGlobalParameterPort)
				parameter = new ZombieGlobalParameterPort(parameter.ParentModule, parameter.Identifier, parameter.DataType, parameter.DefaultData, parameter.Access);
			module.ParentProgram.AddExternal(parameter);
			return module;
		}
	}

	/// <summary>
	/// Polecenie cofnięcia / ponowienia utworzenia parametru zewnętrznego.
	/// </summary>
	class GlobalParameterCreateUndoAction : GlobalParameterCreateRemoveUndoAction
	{
		public GlobalParameterCreateUndoAction(GlobalParameterPort parameter)
			: base(parameter)
		{
		}

		public override string Name
		{
			get { return "Create Global Parameter"; }
		}
		public override object Undo()
		{
			return Remove();
		}
		public override object Redo()
		{
			return Create();
		}
	}

	/// <summary>
	/// Polecenie cofnięcia / ponowienia usunięcia parametru zewnętrznego.
	/// </summary>
	class GlobalParameterRemoveUndoAction : GlobalParameterCreateRemoveUndoAction
	{
		public GlobalParameterRemoveUndoAction(GlobalParameterPort parameter)
			: base(parameter)
		{
		}

		public override string Name
		{
			get { return "Remove Global Parameter"; }
		}

		public override object Redo()
		{
			return Remove();
		}

		public override object Undo()
		{
			return Create();
		}
	}

	/// <summary>
	/// Polecenie cofnięcia / ponowienia zmiany deskryptora parametru zewnętrznego.
	/// </summary>
	class GlobalParameterChangeUndoAction : UndoAction
	{
		/// <summary>
		/// These fields are the state the next Swap writes: name, parent module locator, access,
		/// type expression and default data. All of them are exchanged on each call.
		/// </summary>
		private string prevName, newName;
		private UndoProgramModuleLocator parentModule;
		private GlobalParameterAccess access;
		private string dataType;
		private Garmetra.Data defaultData;

		public GlobalParameterChangeUndoAction(GlobalParameterPort port, string newName)
		{
			this.prevName = port.Name;
			this.newName = newName;
			this.parentModule = new UndoProgramModuleLocator(port.ParentModule);
			this.access = port.Access;
			this.dataType = port.DataType.GetFullTypeExpression();
			this.defaultData = port.DefaultData.Clone();
		}

		private object Swap()
		{
			// Looks the parameter up by newName among the program's externals; anything that is
			// not a GlobalParameterPort counts as not found.
			var port = parentModule.GetProgram().FindExternal(newName) as GlobalParameterPort;
			if (port == null)
				throw new InvalidOperationException(string.Format("Unable to locate global parameter \"{0}\".", newName));

			// Capture every current value before SetProperties replaces them; they become the
			// stored state afterwards.
			var prevLocator = new UndoProgramModuleLocator(port.ParentModule);
			var prevAccess = port.Access;
			var prevDataType = port.DataType.GetFullTypeExpression();
			var prevDefaultData = port.DefaultData.Clone();

			port.SetProperties(prevName, parentModule.GetModule(), access, new PinDataType(dataType), defaultData);

			prevName = newName;
			// Read back from the port after the write, so the next lookup uses the name it
			// actually has.
			newName = port.Name;
			parentModule = prevLocator;
			access = prevAccess;
			dataType = prevDataType;
			defaultData = prevDefaultData;
			return port;
		}

		public override string Name
		{
			get { return "Edit Global Parameter"; }
		}
		public override object Undo()
		{
			return Swap();
		}
		public override object Redo()
		{
			return Swap();
		}
	}

	/// <summary>
	/// Moves a global parameter between modules. Each Swap finds the parameter by a name fixed at
	/// construction, sets the stored module with InternalSetModule, keeps a locator for the module
	/// it left and then reports the change to the program's ChangeService. The parameter must keep
	/// that name between calls.
	/// </summary>
	class GlobalParameterInternalModuleChangeUndoAction : UndoAction
	{
		private UndoProgramModuleLocator module;
		private readonly string globalParameterName;

		public GlobalParameterInternalModuleChangeUndoAction(GlobalParameterPort globalParameter)
		{
			this.module = new UndoProgramModuleLocator(globalParameter.ParentModule);
			globalParameterName = globalParameter.Name;
		}

		private object Swap()
		{
			var port = module.GetProgram().FindExternal(globalParameterName) as GlobalParameterPort;
			if (port == null)
				throw new InvalidOperationException(string.Format("Unable to locate global parameter \"{0}\".", globalParameterName));

			var prevLocator = new UndoProgramModuleLocator(port.ParentModule);
			port.InternalSetModule(this.module.GetModule());

			this.module = prevLocator;

			port.ParentProgram.ChangeService.OnGlobalParameterChanged(port);
			return port;
		}

		public override string Name 
		{
			get { return "Change Global Parameter Parent Module"; }
		}
		public override object Undo()
		{
			return Swap();
		}
		public override object Redo()
		{
			return Swap();
		}
	}

	/// <summary>
	/// Polecenie cofnięcia / ponowienia zmiany wartości domyślnej parametru zewnętrznego.
	/// </summary>
	class GlobalParameterDefaultDataChangeUndoAction : UndoAction
	{
		/// <summary>
		/// Locator compared with Equals in TryCollapseWith to decide whether two actions target the
		/// same port.
		/// </summary>
		private UndoGlobalPortLocator port;
		private Garmetra.Data defaultData;
		/// <summary>
		/// Tick count in milliseconds of the most recent change merged into this action.
		/// </summary>
		private int modTime;

		public GlobalParameterDefaultDataChangeUndoAction(GlobalParameterPort port)
		{
			this.port = new UndoGlobalPortLocator(port);
			this.defaultData = port.DefaultData.Clone();
			this.modTime = Environment.TickCount;
		}

		private object Swap()
		{
			var port = (GlobalParameterPort)this.port.GetPort();
			var prevDefaultData = port.DefaultData.Clone();
			port.SetDefaultData(this.defaultData);
			this.defaultData = prevDefaultData;
			return port;
		}

		/// <summary>
		/// Merges a following default-data change of the same port when it comes within 2500 ms of
		/// the last merged one. Only modTime advances; this action keeps its own defaultData, which
		/// is the value from before the first change in the run. Example: ticks 10000 then 11800
		/// give dt 1800 and a merge, with modTime set to 11800; a change at 14500 gives dt 2700 and
		/// no merge.
		/// </summary>
		public override bool TryCollapseWith(UndoAction nextAction, bool inSameTransaction)
		{
			var next = nextAction as GlobalParameterDefaultDataChangeUndoAction;
			if (next == null || !this.port.Equals(next.port))
				return false;

			int dt = next.modTime - modTime;
			// A negative difference also blocks the merge, so only forward-in-time successors are
			// merged.
			if (dt < 0 || dt > 2500)
				return false;

			modTime = next.modTime; // zapamiętaj ostatni czas modyfikacji

			return true;
		}

		public override string Name
		{
			get { return "Change Global Parameter Value"; }
		}
		public override object Undo()
		{
			return Swap();
		}
		public override object Redo()
		{
			return Swap();
		}
	}

	/// <summary>
	/// Polecenie cofnięcia / ponowienia utworzenia powiązania z pliku.
	/// </summary>
	class LinkGlobalParameterCreateUndoAction : GlobalParameterCreateRemoveUndoAction
	{
		public LinkGlobalParameterCreateUndoAction(LinkParameterPort parameter)
			: base(parameter)
		{
		}

		public override string Name
		{
			get { return "Create Link"; }
		}
		public override object Undo()
		{
			return null;
		}
		public override object Redo()
		{
			// Rebuilds the link through the base Create and discards the returned module.
			Create();
			return null;
		}
	}

	/// <summary>
	/// Polecenie cofnięcia / ponowienia usunięcia powiązania z pliku.
	/// </summary>
	class LinkGlobalParameterRemoveUndoAction : GlobalParameterCreateRemoveUndoAction
	{
		public LinkGlobalParameterRemoveUndoAction(LinkParameterPort parameter)
			: base(parameter)
		{
		}

		public override string Name
		{
			get { return "Remove Link"; }
		}

		public override object Undo()
		{
			// Recreates the removed link from the serialized description taken at construction.
			Create();
			return null;
		}
		public override object Redo()
		{
			return null;
		}
	}

	/// <summary>
	/// Polecenie cofnięcia / ponowienia zmiany powiązania z plikiem.
	/// </summary>
	class LinkGlobalParameterChangeUndoAction : UndoAction
	{
		/// <summary>
		/// Locator used to find the port again on each Swap.
		/// </summary>
		private UndoGlobalPortLocator port;
		/// <summary>
		/// The path and type expression the next Swap writes; each Swap stores the values it
		/// replaced.
		/// </summary>
		private string path;
		private string dataType;

		public LinkGlobalParameterChangeUndoAction(LinkParameterPort link)
		{
			port = new UndoGlobalPortLocator(link);
			path = link.Path;
			dataType = link.DataType.GetFullTypeExpression();
		}

		private object Swap()
		{
			var port = this.port.GetPort();
			var link = port as LinkParameterPort;
			// The located port must be a LinkParameterPort; otherwise Swap throws before changing
			// anything.
			if (link == null)
				throw new InvalidOperationException(string.Format("Global parameter \"{0}\" is not a link from file.", port.FullLocationDescription));

			var prevPath = link.Path;
			var prevDataType = link.DataType.GetFullTypeExpression();

			// The type is stored as a full type expression string and rebuilt here as a new
			// PinDataType.
			link.SetProperties(path, new PinDataType(dataType));

			path = prevPath;
			dataType = prevDataType;
			return link;
		}

		public override string Name
		{
			get { return "Change Link"; }
		}
		public override object Undo()
		{
			return Swap();
		}
		public override object Redo()
		{
			return Swap();
		}
	}

	#endregion
	#region Queues
	/// <summary>
	/// Same create/remove pattern as the global parameter base, applied to queues: it records the
	/// identifier and a serialized description, removes the queue by identifier lookup and
	/// recreates it through ProgramModel.QueueFromGarmetra.
	/// </summary>
	abstract class QueueCreateRemoveUndoAction : UndoAction
	{
		private UndoProgramModuleLocator module;
		private string identifier;
		private byte[] descData;
		private bool isZombieQueuePort;

		public QueueCreateRemoveUndoAction(GlobalParameterBase parameter)
		{
			if (parameter == null) throw new ArgumentNullException("parameter");
			this.module = new UndoProgramModuleLocator(parameter.ParentModule);
			this.identifier = parameter.Identifier;
			this.descData = DataHelper.SerializeGarmetra(parameter.ToGarmetra());
			this.isZombieQueuePort = parameter is ZombieQueuePort;
		}
		protected ProgramChangeService ChangeService
		{
			get { return module.GetProgram().ChangeService; }
		}
		protected object Remove()
		{
			var program = module.GetProgram();
			// Queues are searched in the same Externals list as global parameters, matched by
			// identifier.
			var parameter = program.Externals.FirstOrDefault(i => i.Identifier == identifier);
			if (parameter == null)
				throw new InvalidOperationException(string.Format("Unable to locate queue with identifier \"{0}\".", identifier));

			parameter.Remove();
			return null;
		}
		protected object Create()
		{
			var module = this.module.GetModule();
			var garmetra = DataHelper.DeserializeGarmetra("Queue", descData).asStruct();
			QueuePort queue = ProgramModel.QueueFromGarmetra(module, garmetra);
			// The deserialized queue is replaced by a new ZombieQueuePort built from its module,
			// identifier, maximum queue size, data type, default data and access.
			if (isZombieQueuePort)
				queue = new ZombieQueuePort(queue.ParentModule, queue.Identifier, queue.MaxQueueSize, queue.DataType, queue.DefaultData, queue.Access);
			module.ParentProgram.AddExternal(queue);
			return module;
		}
	}
	#endregion
}
