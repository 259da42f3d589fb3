using System;

namespace TallaRo.Controls
{
    /// <summary>
    /// Represents port observer for variant start port in the macrofilter variant preview control.
    /// </summary>
    internal class VariantStartPortObserver : PortObserver
    {
        /// <summary>
        /// Gets the variant start port.
        /// </summary>
        public WelreVio.Program.VariantStartPort StartPort { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="VariantStartPortObserver"/> class.
        /// </summary>
        /// <param name="startPort">The port that is observed.</param>
        /// <param name="instance">The instance that owns the observed port.</param>
        /// <param name="parent">Parent observer.</param>
        /// <exception cref="ArgumentNullException"><paramref name="startPort"/> are <see langword="null"/>.</exception>
        public VariantStartPortObserver(WelreVio.Program.VariantStartPort startPort, WelreVio.Program.MacrofilterInstance instance, MacrofilterVariantObserver parent)
            : base(new WelreVio.Program.InstancedPort(startPort, instance), parent.GetName(TallaRo.Results.PropertyPath.Empty), parent)
        {
            // The base constructor runs first and already dereferences parent, so a null parent
            // throws NullReferenceException before this check; only a null startPort reaches this
            // line. The observer is named after the parent's empty path, so it shares the
            // variant's own name.
            this.StartPort = startPort ?? throw new ArgumentNullException(nameof(startPort));
        }
    }
}
