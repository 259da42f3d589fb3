/*
 * A root observer for one macrofilter variant, naming one block of it (inputs, registers or both)
 * by the block type passed in. Only the empty path has a name: the variant name plus a translated
 * block label. No path has a value, and cache invalidation does nothing. Two observers are equal
 * when they share both the variant and the block type.
 */
using System;
using System.Collections.Generic;
using ZENLEVIO.Common;
using WelreVio.Controls.ProgramEditor;
using TallaRo.Results;
using WelreVio.Program;

namespace TallaRo.Controls
{
	internal class MacrofilterVariantObserver : IObserver, IEquatable<MacrofilterVariantObserver>
	{
		public MacrofilterVariant MacrofilterVariant { get; }

		MacrofilterBlockType BlockType { get; }

		IObserver IObserver.Parent
		{
			get { return null; } 
		}

		bool IObserver.IsHidden
		{
			get { return false; } 
		}

		bool IObserver.IsValid
		{
			get { return MacrofilterVariant.IsValid; } 
		}

		public MacrofilterVariantObserver(MacrofilterVariant macrofilterVariant,
			MacrofilterBlockType blockType)
		{
			MacrofilterVariant = macrofilterVariant ?? throw new ArgumentNullException("macrofilterVariant");
			BlockType = blockType;
		}

		/// <summary>
		/// Only the root path has a name. For a block type with no case, the suffix is empty and
		/// the result ends in a space, as in "Main ".
		/// </summary>
		public string GetName(PropertyPath path)
		{
			if (!path.IsEmpty)
			{
				return null;
			}
			string suffix;
			switch (BlockType)
			{
				default:
					suffix = string.Empty;
					break;
				case MacrofilterBlockType.Inputs:
					suffix = Translator.Tr("Inputs");
					break;
				case MacrofilterBlockType.PrevRegisters:
					suffix = Translator.Tr("Registers");
					break;
				case MacrofilterBlockType.StartPorts:
					suffix = Translator.Tr("Inputs & Registers");
					break;
			}
			return MacrofilterVariant.Name + " " + suffix;
		}

		public string GetValue(PropertyPath path)
		{
			return null;
		}

        public void InvalidateCache(System.Collections.Generic.IEnumerable<TallaRo.Results.PropertyPath> paths) {

        }

        public bool Equals(MacrofilterVariantObserver other)
		{
			// A null other gives a null variant, which never equals the non-null variant set in
			// the constructor, and && then skips other.BlockType, so there is no dereference.
			return other?.MacrofilterVariant == MacrofilterVariant
				&& other.BlockType == BlockType;
		}

		public override bool Equals(object obj)
		{
			MacrofilterVariantObserver other = obj as MacrofilterVariantObserver;
			return other != null ? Equals(other) : false;
		}

		/// <summary>
		/// The hash uses only the variant name, so observers of different block types for the same
		/// variant share a hash and Equals tells them apart.
		/// </summary>
		public override int GetHashCode()
		{
			return -9834543 ^ (MacrofilterVariant?.Name.GetHashCode() ?? 0);
		}

		public override string ToString()
		{
			return "Observer: " + (MacrofilterVariant?.Name ?? "Empty");
		}
	}
}
