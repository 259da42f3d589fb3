/*
 * Identifies a macrofilter input for undo by combining the base macrofilter locator with the input
 * name captured at construction, then resolves it again by that name on demand. Equality and
 * hashing include both parts.
 */
using System;

namespace WelreVio.Program
{
	class UndoMacrofilterInputLocator : UndoMacroLocator
	{
		string name;
		public UndoMacrofilterInputLocator(MacrofilterInput input)
			:
			base(input.ParentMacro)
		{
			name = input.Name;
		}
		public MacrofilterInput GetMacroInput()
		{
			var macro = GetMacro();
			var macroInput = macro.FindInput(name);
			// If no input with the stored name exists when resolving, this throws instead of
			// returning null.
			if (macroInput == null)
			{
				throw new InvalidOperationException(String.Format("Unable to locate input \"{0}\" of macrofilter \"{1}\".", name, macro.FullLocationDescription));
			}
			return macroInput;
		}
		protected bool Equals(UndoMacrofilterInputLocator other)
		{
			return
				base.Equals(other)
				&& name == other.name;
		}
		public override int GetHashCode()
		{
			// The hash XORs the base hash with the name's hash, so it stays consistent with
			// `Equals`.
			return base.GetHashCode() ^ name.GetHashCode();
		}

		public override bool Equals(object obj)
		{
			return this.Equals(obj as UndoMacrofilterInputLocator);
		}
	}
}
