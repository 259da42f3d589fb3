/*
 * Derives the base name of a port. Which rule applies depends on whether the port has a property
 * path and on the port's runtime type.
 */
using WelreVio.Program;
using System.Linq;

namespace TallaRo.Controls.PortLinq
{
    /// <summary>
    /// Provides extensions methods for the <see cref="WelreVio.Program.Port"/> class.
    /// </summary>
    internal static class PortExtensions
    {
        public static string GetBaseName(this Port port)
        {
            // A port with no property path uses its full name.
            if (port.Property.IsEmpty)
                return port.Name;

            switch (port)
            {
                case FilterInstanceOutput filterInstanceOutput:
                    return filterInstanceOutput.PropertyBaseName;
                case MacrofilterVariantStartPortProperty variantStart:
                    return variantStart.BasePort.Name;
                default:
                    // Takes the text before the first dot, so "Points.X" gives "Points"; a name
                    // without a dot is returned whole.
                    return port.Name.Split('.').First();
            }
        }
    }
}
