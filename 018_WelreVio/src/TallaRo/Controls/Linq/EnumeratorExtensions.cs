/*
 * Finds the array enumerator behind an output-property enumerator. It unwraps aggregate
 * enumerators recursively through their current enumerator, and returns null for any other kind.
 */
using System.Collections.Generic;
using WelreVio.ProgramAnalysis;

namespace TallaRo.Controls.Linq
{
    public static class EnumeratorExtensions
    {
        public static ArrayItemEnumerator ToArrayEnumerator(this IEnumerator<OutputProperty> enumerator)
        {
            switch (enumerator)
            {
                case AggregateItemEnumerator aggregateEnumerator:
                    return aggregateEnumerator.CurrentEnumerator.ToArrayEnumerator();
                case ArrayItemEnumerator arrayEnumerator:
                    return arrayEnumerator;
                default:
                    return null;
            }
        }
    }
}
