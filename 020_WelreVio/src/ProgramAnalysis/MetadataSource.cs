/*
 * Abstract description of where a port's metadata comes from. Subclasses supply the port, all
 * ports involved, an ambiguity flag, text and equality, and decide whether they are
 * array-synchronized with another source in given contexts. The == and != operators route to the
 * subclass Equals, so comparing sources with == uses value equality.
 */
using WelreVio.Program;
using WelreVio.Repository;
using System;
using System.Collections.Generic;


namespace WelreVio.ProgramAnalysis
{
    public abstract class MetadataSource
    {
        internal abstract bool IsAmbiguous { get; }
        internal abstract Port Port { get; }

        internal abstract IEnumerable<Port> AllPorts { get; }

        public abstract override string ToString();
        public abstract override bool Equals(object obj);
        public abstract override int GetHashCode();

        public static bool operator ==(MetadataSource a, MetadataSource b)
        {
            if (Object.ReferenceEquals(a, b))
            {
                return true;
            }

            // Casting to object keeps these null checks from calling this operator again; two
            // nulls were already caught by the reference check, so one null here means unequal.
            if (((object)a == null) || ((object)b == null))
            {
                return false;
            }

            return a.Equals(b);
        }
        public static bool operator !=(MetadataSource a, MetadataSource b)
        {
            return !(a == b);
        }

        internal abstract bool HasSourceInMacrofilterVariantInput(Macrofilter macrofilter);

        internal abstract ArraysSynchronization FindSynchronizationWithOtherSource(
            MetadataSourceContext sourceContext,
            MetadataSourceWithContext otherMetadataSourceWithContext,
            ISynchronizationFinder synchroFinder,
            bool searchinOutsideVariantAllowed,
            bool nilSourcesSynchronizedWithEverything);

        /// <summary>
        /// Subclasses override this to report nil data; the default is false.
        /// </summary>
        internal virtual bool IsProvidingNilData { get { return false; } }
    }
}
