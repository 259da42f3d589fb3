/*
 * Remembers a filter instance by its parent section and its position within that section, and
 * finds it again later by that position through GetInstance. Equality and hashing combine the base
 * section locator with the stored index.
 */
using System;
using System.Linq;

namespace WelreVio.Program
{
    class UndoInstanceLocator : UndoSectionLocator
    {
        readonly int instanceIndex;

        public UndoInstanceLocator(FilterInstance instance) : base(instance.ParentSection)
        {
            this.instanceIndex = instance.FindSectionScopeIndex();

            // A negative index means the instance was not found in its section's scope, so no
            // locator is built.
            if (this.instanceIndex < 0)
            {
                throw new ArgumentException("Creating locator for filter instance outside of macrofilter variant.");
            }
        }

        public FilterInstance GetInstance()
        {
            var variant = this.GetSection();
            var instances = variant.Instances;

            // The index was fixed at construction, so the section may now hold fewer instances;
            // for example, index 3 with three instances throws.
            if (variant.Instances.Count <= this.instanceIndex)
            {
                throw new InvalidOperationException(string.Format("Unable to locate instance #{0} of variant \"{1}\".", this.instanceIndex, variant.FullLocationDescription));
            }

            return instances.ElementAt<FilterInstance>(this.instanceIndex);
        }

        protected bool Equals(UndoInstanceLocator other)
        {
            return base.Equals(other) && this.instanceIndex == other.instanceIndex;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode() ^ (this.instanceIndex.GetHashCode() * 111);
        }

        public override bool Equals(object obj)
        {
            return this.Equals(obj as UndoInstanceLocator);
        }
    }
}
