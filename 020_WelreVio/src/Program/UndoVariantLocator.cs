namespace WelreVio.Program
{
  /// <summary>
  /// Allows to locate undiscovered macrofilter variant after program or macrofilters were cloned.
  /// </summary>
  internal class UndoVariantLocator : UndoMacroLocator
  {
    /// <summary>
    /// Variant label.
    /// </summary>
    private VariantLabel label;

    /// <summary>
    /// Initializes a new instance of the <see cref="UndoVariantLocator"/> class.
    /// </summary>
    /// <param name="variant">Located variant.</param>
    public UndoVariantLocator(MacrofilterVariant variant)
      : base(variant.ParentMacro)
    {
      // Only the parent macrofilter (through the base locator) and the variant label are kept, so
      // the variant can be found again by label in a cloned program where the original variant
      // object no longer applies.
      this.label = variant.Label;
    }

    /// <summary>
    /// Gets the variant.
    /// </summary>
    /// <returns>The variant.</returns>
    public MacrofilterVariant GetVariant()
    {
      // The macrofilter is resolved first; the variant is then looked up by label inside it, so
      // both must survive the clone with unchanged identity and label.
      Macrofilter macro = this.GetMacro();

      MacrofilterVariant variant = macro.FindVariant(this.label);

      // A missing label is treated as a broken undo state and raised rather than returned as null.
      if (variant == null)
      {
        throw new System.InvalidOperationException(
          string.Format(
            "Unable to locate variant \"{0}\" of macrofilter \"{1}\".",
            label,
            macro.FullLocationDescription));
      }

      return variant;
    }

    /// <summary>
    /// Compare current instance with other.
    /// </summary>
    /// <param name="other">Instance of undo filter locator to compare.</param>
    /// <returns>Returns true if instances are equal.</returns>
    protected bool Equals(UndoVariantLocator other)
    {
      // A null other makes base.Equals decide the result before the label is read.
      return base.Equals(other) && this.label == other.label;
    }

    /// <summary>
    /// Get hash code of the object.
    /// </summary>
    /// <returns>Hash code.</returns>
    public override int GetHashCode()
    {
      // Combines the base hash with the label hash so locators for different variants of one
      // macrofilter usually hash apart.
      return base.GetHashCode() ^ this.label.GetHashCode();
    }

    /// <summary>
    /// Compare current instance with other object.
    /// </summary>
    /// <param name="obj">Instance of undo filter locator to compare.</param>
    /// <returns>Returns true if instances are equal.</returns>
    public override bool Equals(object obj)
    {
      // Any object that is not an UndoVariantLocator becomes null here and is handled by the typed
      // Equals.
      return this.Equals(obj as UndoVariantLocator);
    }
  }
}
