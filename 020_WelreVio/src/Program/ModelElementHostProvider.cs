/*
 * Extension methods that turn program elements into ModelElementHost objects, each forwarding to
 * the matching ModelElementHost factory. Elements that sit inside a macrofilter (outputs, filter
 * instances, variant sections, register variant ports) pass the given macrofilter instance along;
 * global parameters and expression items take none.
 */
using WelreVio.Expressions;

namespace WelreVio.Program
{
    // Helper class that connects model elements with a corresponding hosts.
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public static class ModelElementHostProvider
    {
        // Return proper host for model element.

        public static ModelElementHost ToElementHost(this FilterInstanceOutput output,
            MacrofilterInstance macroInstance)
        {
            return ModelElementHost.CreateFilterInstanceOutput(output, macroInstance);
        }

        public static ModelElementHost ToElementHost(this FilterInstance item,
            MacrofilterInstance macroInstance)
        {
            return ModelElementHost.CreateFilterInstance(item, macroInstance);
        }

        public static ModelElementHost ToElementHost(this MacrofilterVariantSection section,
            MacrofilterInstance macroInstance)
        {
            return ModelElementHost.CreateMacrofilterVariantSection(section, macroInstance);
        }

        /// <summary>
        /// No macrofilter instance is taken here; the factory receives only the parameter.
        /// </summary>
        public static ModelElementHost ToElementHost(this GlobalParameterBase globalParameter)
        {
            return ModelElementHost.CreateGlobalParameter(globalParameter);
        }

        public static ModelElementHost ToElementHost(this RegisterVariantStartPort variantStartPort,
            MacrofilterInstance macroInstance)
        {
            return ModelElementHost.CreateRegisterVariantStartPort(variantStartPort, macroInstance);
        }

        public static ModelElementHost ToElementHost(this RegisterVariantEndPort variantEndPort,
            MacrofilterInstance macroInstance)
        {
            return ModelElementHost.CreateRegisterVariantEndPort(variantEndPort, macroInstance);
        }

        /// <summary>
        /// Like global parameters, an expression item is wrapped without a macrofilter instance.
        /// </summary>
        public static ModelElementHost ToElementHost(this ExpressionRepoItem expression)
        {
            return ModelElementHost.CreateExpressionRepoItem(expression);
        }
    }
}
