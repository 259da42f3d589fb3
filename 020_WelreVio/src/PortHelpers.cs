/*
 * Extension methods on Port that relate a port to macrofilter variants. IsParentVariantApplicable
 * rejects variant start ports and filter instance inputs or outputs in an initialize section.
 * GetContainingVariants lazily yields the variants holding a port, chosen by its concrete kind.
 */
using System;
using System.Collections.Generic;
using WelreVio.Program;

namespace WelreVio
{
    public static class PortHelpers
    {
        public static Boolean IsParentVariantApplicable(this Port p)
        {
            if (p is VariantStartPort)
            {
                return false;
            }
            if (p is FilterInstanceInput && (p as FilterInstanceInput).ParentMacroSection.IsInitialize)
            {
                return false;
            }
            if (p is FilterInstanceOutput && (p as FilterInstanceOutput).ParentMacroSection.IsInitialize)
            {
                return false;
            }
            return true;
        }

        public static IEnumerable<MacrofilterVariant> GetContainingVariants(this Port port)
        {
            // A port without a parent macro yields an empty sequence instead of throwing.
            if (port.ParentMacro == null)
            {
                yield break;
            }

            // Port kinds matched by none of the cases below yield nothing.
            switch (port)
            {
                case IFilterInstancePort portHost:
                    // A filter in the initialize section belongs to every variant of the macro;
                    // otherwise only its section's parent variant is yielded, if the section has
                    // one.
                    if (portHost.ParentFilter.ParentSection.IsInitialize)
                    {
                        foreach (var variant in port.ParentMacro.Variants)
                        {
                            yield return variant;
                        }
                    }
                    else if (portHost.ParentFilter.ParentSection.HasParentVariant)
                    {
                        yield return portHost.ParentFilter.ParentSection.ParentVariant;
                    }
                    break;
                // A start port is shared by all variants, while an end port yields just its own
                // variant.
                case VariantStartPort startPort:
                    foreach (var variant in port.ParentMacro.Variants)
                    {
                        yield return variant;
                    }
                    break;
                case VariantEndPort variantEndPort:
                    yield return variantEndPort.ParentMacroVariant;
                    break;
            }
        }
    }
}
