/*
 * Remembers a macrofilter output by its parent macro, held by the base locator, and its name, so
 * that undo actions can find the output again later. Lookup first resolves the macro, then finds
 * the output by name. Equality and hashing combine the base locator with the name.
 */
using System;

namespace WelreVio.Program
{
	/// <summary>
	/// Locates macrofilter output.
	/// </summary>
	internal class UndoMacrofilterOutputLocator : UndoMacroLocator
	{
		/// <summary> Name of output. </summary>
		private string name;

		public UndoMacrofilterOutputLocator(MacrofilterOutput output):
			base(output.ParentMacro)
		{
			// The name is copied here, so a later lookup searches for this name.
			name = output.Name;
		}

		/// <summary> </summary>
		/// <exception cref="InvalidOperationException">Output was not found.</exception>
		public MacrofilterOutput GetMacroOutput()
		{
			var macro = GetMacro();
			var output = macro.FindOutput(name);
			// No output with the stored name means the lookup fails with an exception instead of
			// returning null.
			if (output == null)
				throw new InvalidOperationException(string.Format("Unable to locate output \"{0}\" of macrofilter \"{1}\".", name, macro.FullLocationDescription));
			return output;
		}

		#region Equals, GetHashCode

		protected bool Equals(UndoMacrofilterOutputLocator other)
		{
			return base.Equals(other) && String.Equals(name, other.name);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode() ^ name.GetHashCode();
		}

		public override bool Equals(object obj)
		{
			return Equals(obj as UndoMacrofilterOutputLocator);
		}
		#endregion
	}
}
