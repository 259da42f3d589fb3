/*
 * Records a macrofilter variant's end port by name and variant index, so that the port can be
 * found again during undo after the objects have been replaced. GetParentPort resolves the port in
 * the current macrofilter, searching the variant's outputs, then its register end ports, then its
 * end port properties. Equality covers the base locator, the name and the index.
 */
namespace WelreVio.Program
{
    using System;
    using System.Linq;

    /// <summary>
    /// Locator of macrofilter end port property used for creating undo actions.
    /// </summary>
    internal class UndoMacrofilterEndPortPropertyLocator : UndoMacroLocator
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UndoMacrofilterEndPortPropertyLocator"/> class.
        /// </summary>
        /// <param name="port">Macrofilter variant end port.</param>
        public UndoMacrofilterEndPortPropertyLocator(VariantEndPort port)
            : base(port.ParentMacro)
        {
            _parentPortName = port.Name;
            // An index is kept rather than the variant itself, so the variant is found again by
            // position.
            _variantIndex = port.ParentMacroVariant.FindVariantIndex();
        }

        /// <summary>
        /// Locates macrofilter variant end port.
        /// </summary>
        /// <returns>Macrofilter variant end port.</returns>
        public VariantEndPort GetParentPort()
        {
            var macro = GetMacro();
            var variant = macro.FindVariant(_variantIndex);
            // The first name match wins, in the order outputs, register end ports, end port
            // properties.
            var parentPort = variant.Outputs.FirstOrDefault(v => v.Name == _parentPortName) as VariantEndPort;
            if (parentPort == null)
            {
                parentPort = variant.RegisterEndPorts.FirstOrDefault(v => v.Name == _parentPortName);
                if(parentPort == null)
                {
                    parentPort = variant.EndPortProperties.FirstOrDefault(v => v.Name == _parentPortName);
                }
            }

            if (parentPort == null)
                throw new InvalidOperationException(string.Format("Unable to locate port \"{0}\" of macrofilter \"{1}\".", _parentPortName, macro.FullLocationDescription));

            return parentPort;
        }

        protected bool Equals(UndoMacrofilterEndPortPropertyLocator other)
        {
            return base.Equals(other) && string.Equals(_parentPortName, other._parentPortName) && _variantIndex == other._variantIndex;
        }

        public override int GetHashCode()
        {
            // Combines the same three parts that Equals compares.
            return base.GetHashCode() ^ _parentPortName.GetHashCode() ^ _variantIndex.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as UndoMacrofilterEndPortPropertyLocator);
        }

        private readonly string _parentPortName;
        private readonly int _variantIndex;
    }
}
