namespace WelreVio.Program
{
    using System;

    /// <summary>
    /// Locator of macrofilter start port property used for creating undo actions.
    /// </summary>
    internal class UndoMacrofilterStartPortPropertyLocator : UndoMacroLocator
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UndoMacrofilterStartPortPropertyLocator"/> class.
        /// </summary>
        /// <param name="property">Macrofilter start port property.</param>
        public UndoMacrofilterStartPortPropertyLocator(MacrofilterStartPortProperty property)
            : base(property.ParentMacro)
        {
            // Only the port name is stored, not the property object, so the property can be found
            // again after undo has rebuilt the macrofilter.
            _portName = property.Name;
        }

        /// <summary>
        /// Locates macrofilter start port property.
        /// </summary>
        /// <returns>Macrofilter start port property.</returns>
        public MacrofilterStartPortProperty GetMacroStartPortProperty()
        {
            var macro = GetMacro();
            // A port that has since been renamed or removed gives null here, which becomes an
            // exception below instead of a silent null.
            var portProperty = macro.FindStartPortProperty(_portName);

            if (portProperty == null)
                throw new InvalidOperationException(string.Format("Unable to locate property output \"{0}\" of macrofilter \"{1}\".", _portName, macro.FullLocationDescription));

            return portProperty;
        }

        protected bool Equals(UndoMacrofilterStartPortPropertyLocator other)
        {
            return base.Equals(other) && string.Equals(_portName, other._portName);
        }

        public override int GetHashCode()
        {
            // The name is never null here because it comes from the property's Name, so this hash
            // cannot throw.
            return base.GetHashCode() ^ _portName.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            // A locator of a different type, or null, becomes null through the cast, and the
            // protected Equals then returns false through the base comparison.
            return Equals(obj as UndoMacrofilterStartPortPropertyLocator);
        }

        private readonly string _portName;
    }
}
