/*
 * Builds predicates that pick out instanced ports belonging to one macrofilter instance, split by
 * the kind of port they were created from: inputs, registers, end ports, or ports of a given inner
 * filter instance. Each factory captures its arguments in the returned closure.
 */
using System;

namespace WelreVio.Program
{
    public static class PortFinder
    {
        public static Func<InstancedPort, bool> GetMacroInputPortFinder(MacrofilterInstance macroInstance)
        {
            // Accepts variant inputs, and start-port properties whose parent has base port type
            // Input.
            return port => port.ParentInstance == macroInstance && (port.OriginalPort is MacrofilterVariantInput ||
                                                   (port.OriginalPort as MacrofilterVariantStartPortProperty) != null &&
                                                   (port.OriginalPort as MacrofilterVariantStartPortProperty).Parent
                                                       .BasePortType == MacrofilterStartPortProperty.StartPortSourceType
                                                       .Input);
        }

        public static Func<InstancedPort, bool> GetMacroRegisterPortFinder(MacrofilterInstance macroInstance)
        {
            // Same shape as the input finder, but for register start ports and Register-typed
            // start-port properties.
            return port => port.ParentInstance == macroInstance &&
                           (port.OriginalPort is RegisterVariantStartPort ||
                            (port.OriginalPort as MacrofilterVariantStartPortProperty) != null &&
                            (port.OriginalPort as MacrofilterVariantStartPortProperty).Parent.BasePortType ==
                            MacrofilterStartPortProperty.StartPortSourceType.Register);
        }

        public static Func<InstancedPort, bool> GetMacroEndPortFinder(MacrofilterInstance macroInstance)
        {
            return port => port.ParentInstance == macroInstance && port.OriginalPort is VariantEndPort;
        }

        public static Func<InstancedPort, bool> GetInstancePortFinder(FilterInstance parentInstance,
            MacrofilterInstance macroInstance)
        {
            return port =>
            {
                // Both instances are compared with ==; an original port that isn't an
                // IFilterInstancePort is rejected.
                if (port.ParentInstance != macroInstance)
                    return false;
                var originalPortAsInstancePort = port.OriginalPort as IFilterInstancePort;
                return originalPortAsInstancePort != null && originalPortAsInstancePort.ParentFilter == parentInstance;
            };
        }
    }
}
