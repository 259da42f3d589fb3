/*
 * Holds a navigation target as a macrofilter variant plus two indices; the two derived properties
 * turn these into concrete instances and give null while no variant is set.
 */
using System;
using System.Linq;

namespace WelreVio
{
    public class CallStackNavigationRequestEventArgs : EventArgs
    {
        public WelreVio.Program.MacrofilterVariant MacrofilterVariant { get; internal set; }

        public int InstanceIndex { get; internal set; }

        public int MacrofilterInstanceIndex { get; internal set; }

        public Program.MacrofilterInstance MacrofilterInstance
        {
            get
            {
                if (MacrofilterVariant == null)
                {
                    return null;
                }
                // MacrofilterInstanceIndex is matched against ExecutorId, not list position; when
                // no instance matches, the macro's GhostInstance is returned.
                return MacrofilterVariant.ParentMacro.Instances.FirstOrDefault(mi => mi.ExecutorId == MacrofilterInstanceIndex) ?? MacrofilterVariant.ParentMacro.GhostInstance;
            }
        }

        public Program.FilterInstance FilterInstance
        {
            get
            {
                if (MacrofilterVariant == null)
                {
                    return null;
                }

                // InstanceIndex is a position in the variant's Instances, so an out-of-range value
                // gives null.
                return MacrofilterVariant.Instances.ElementAtOrDefault(InstanceIndex);
            }
        }
    }
}
