/*
 * Delegate answering whether a macro, given its name and variant index, has an HMI binding.
 */
using System;

namespace WelreVio.Execution
{
    public delegate Boolean HasHMIBindingDelegate(String macroName, int variantIndex);
}
