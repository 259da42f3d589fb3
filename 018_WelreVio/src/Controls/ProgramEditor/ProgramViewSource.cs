/*
 * Identifies what a program editor view shows as a pair of a macrofilter variant and a macrofilter
 * instance whose class is the variant's parent macro. The default value, exposed as Empty, has
 * both fields null and reports IsEmpty. The one-argument constructor pairs a variant with the
 * instance returned by its parent macro. Equality, hashing and the operators all look at both
 * fields, so values can be compared with the current view or used as dictionary keys.
 */
using System;
using System.Diagnostics;

using WelreVio;
using WelreVio.Program;

namespace WelreVio.Controls.ProgramEditor
{
  /// Struct describes program view source. This is either one of macrofilter's scripts (seen as C# code by user)
  /// or a final execution script. Source consists of macrofilter instance and macrofilter variant.
  /// Macrofilter class has exactly one execution script, which is source of final execution script.
  /// Inside that script are all macrofilter instances called by the class. Those instances have different
  /// view sources, which are C# sources of these macrofilters.
  [DebuggerDisplay("{DebugDisplay,nq}")]
  public struct ProgramViewSource
  {
    /// <summary>
    /// Default struct value: every property is null, so IsEmpty is true and the hash code is 0.
    /// </summary>
    public static readonly ProgramViewSource Empty = new ProgramViewSource();

    public MacrofilterVariant MacrofilterVariant { get; private set; }

    public MacrofilterInstance MacrofilterInstance { get; private set; }

    public Macrofilter Macrofilter { get; private set; }

    /// <summary>
    /// Rejects null arguments, and rejects an instance whose MacrofilterClass is not the variant's
    /// ParentMacro. Macrofilter is taken from the variant, so after construction it always equals
    /// the instance's class.
    /// </summary>
    public ProgramViewSource(MacrofilterVariant macrofilterVariant, MacrofilterInstance macrofilterInstance)
      : this()
    {
      if (macrofilterVariant == null)
        throw new ArgumentNullException("macrofilterVariant");
      if (macrofilterInstance == null)
        throw new ArgumentNullException("macrofilterInstance");

      if (macrofilterInstance.MacrofilterClass != macrofilterVariant.ParentMacro)
        throw new ArgumentException("Cannot create view source for macrofilter instance. Variant and instance are of different macrofilters.", "macrofilterInstance");

      this.MacrofilterVariant = macrofilterVariant;
      this.MacrofilterInstance = macrofilterInstance;
      this.Macrofilter = macrofilterVariant.ParentMacro;
    }

    /// <summary>
    /// Reads macrofilterVariant.ParentMacro before the chained checks run, so a null variant fails
    /// with NullReferenceException rather than ArgumentNullException.
    /// </summary>
    public ProgramViewSource(MacrofilterVariant macrofilterVariant)
      : this(macrofilterVariant, macrofilterVariant.ParentMacro.GetMacrofilterInstance())
    {
    }

    /// <summary>
    /// The constructors reject nulls, so only a default (Empty) value can report true here.
    /// </summary>
    public bool IsEmpty { get { return MacrofilterVariant == null || MacrofilterInstance == null; } }

    /// <summary>
    /// IsEmpty is tested first so that a null instance is never dereferenced.
    /// </summary>
    public bool IsGhost { get { return !this.IsEmpty && this.MacrofilterInstance.IsGhostInstance; } }

    private string DebugDisplay
    {
      get
      {
        if (IsEmpty)
          return "Empty";
        else
        {
          // Shows the variant's location, then "(Class)" for a ghost instance or the instance
          // description otherwise.
          return MacrofilterVariant.ShortLocationDescription + "(" +
                 (IsGhost ? "Class" : MacrofilterInstance.FullDescription) +
                 ")";
        }
      }
    }

    /// <summary>
    /// Two fully empty values are equal. If only one side has a null variant, or only one side has
    /// a null instance, they differ. Otherwise both fields are compared with Equals.
    /// </summary>
    public bool Equals(ProgramViewSource other)
    {
      if (other.MacrofilterVariant == null && this.MacrofilterVariant == null &&
        other.MacrofilterInstance == null && this.MacrofilterInstance == null)
        return true;

      if (other.MacrofilterVariant != null && this.MacrofilterVariant == null ||
          other.MacrofilterVariant == null && this.MacrofilterVariant != null)
        return false;

      if (other.MacrofilterInstance != null && this.MacrofilterInstance == null ||
          other.MacrofilterInstance == null && this.MacrofilterInstance != null)
        return false;

      return other.MacrofilterVariant.Equals(this.MacrofilterVariant) &&
             other.MacrofilterInstance.Equals(this.MacrofilterInstance);
    }

    public override bool Equals(object obj)
    {
      return obj is ProgramViewSource && Equals((ProgramViewSource)obj);
    }

    /// <summary>
    /// Applies the field types' == operator to both fields instead of the Equals method used above.
    /// </summary>
    public static bool operator ==(ProgramViewSource lhs, ProgramViewSource rhs)
    {
      return lhs.MacrofilterInstance == rhs.MacrofilterInstance && lhs.MacrofilterVariant == rhs.MacrofilterVariant;
    }

    public static bool operator !=(ProgramViewSource lhs, ProgramViewSource rhs)
    {
      return lhs.MacrofilterInstance != rhs.MacrofilterInstance || lhs.MacrofilterVariant != rhs.MacrofilterVariant;
    }

    public override string ToString()
    {
      return string.Format("Macrofilter class: [{0}], Macrofilter instance: [{1}]", this.MacrofilterVariant, this.MacrofilterInstance);
    }

    /// <summary>
    /// XORs the two field hashes, using 0 for a null field, so an empty value hashes to 0.
    /// </summary>
    public override int GetHashCode()
    {
      return
        (this.MacrofilterVariant != null ? this.MacrofilterVariant.GetHashCode() : 0) ^
        (this.MacrofilterInstance != null ? this.MacrofilterInstance.GetHashCode() : 0);
    }
  }
}
