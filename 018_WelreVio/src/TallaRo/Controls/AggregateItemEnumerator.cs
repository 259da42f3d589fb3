using System.Collections;
using System.Collections.Generic;
using TallaRo.Controls;
using System.Linq;
using System;
using WelreVio.ProgramAnalysis;

namespace TallaRo.Controls
{

    /// <summary>
    /// Enumerator aggregating the output of other enumerators
    /// </summary>
    public class AggregateItemEnumerator : IFixedSizeEnumerator<OutputProperty>
    {
        List<IFixedSizeEnumerator<OutputProperty>> enumerators;
        int currentEnumeratorIndex;

        public OutputProperty Current
        {
            get { return CurrentEnumerator?.Current ?? OutputProperty.Empty; }
        }

        public IFixedSizeEnumerator<OutputProperty> CurrentEnumerator
        {
            get
            {
                if(currentEnumeratorIndex < 0 || currentEnumeratorIndex >= enumerators.Count)
                { 
                    return null; 
                }
                return enumerators[currentEnumeratorIndex];
            }
        }

        object IEnumerator.Current
        {
            get { return Current; }
        }

        public int Size
        {
            // Total size is the sum of the child sizes; it stays the same while enumerating.
            get { return enumerators.Select(e => e.Size).Sum(); }
        }

        public int CurrentIndex
        {
            // The index is local to the current child, not a position within the whole sequence;
            // -1 once every child is finished.
            get { return CurrentEnumerator?.CurrentIndex ?? -1; }
        }

        /// <summary>
        /// Moves only inside the current child and never crosses into another; returns 0 when there
        /// is no current child.
        /// </summary>
        public int Move(int offset)
        {
            return CurrentEnumerator?.Move(offset) ?? 0;
        }

        /// <summary>
        /// Returs <c>True</c> if any of the enumerators is an <see cref="ArrayItemEnumerator"/>
        /// </summary>
        public bool ContainsArrayEnumerator
        {
            get { return enumerators.OfType<ArrayItemEnumerator>().Any(); }
        }

        /// <summary>
        /// Returs a sum of the <see cref="ArrayItemEnumerator.Size"/> values of all <see cref="ArrayItemEnumerator"/>
        /// from enumerators colleciton
        /// </summary>
        public int ArrayItemCount
        {
            get { return enumerators.OfType<ArrayItemEnumerator>().Select(e => e.Size).DefaultIfEmpty().Sum(); }
        }

        /// <summary>
        /// Returs a sum of the <see cref="PropertyItemEnumerator.Size"/> values of all <see cref="PropertyItemEnumerator"/>
        /// from enumerators colleciton
        /// </summary>
        public int PropertyItemCount
        {
            get { return enumerators.OfType<PropertyItemEnumerator>().Select(e => e.Size).DefaultIfEmpty().Sum(); }
        }

        /// <summary>
        /// Creates new instance of the aggregate collections from the list of enumerators
        /// </summary>
        /// <param name="enumerators"></param>
        public AggregateItemEnumerator(params IFixedSizeEnumerator<OutputProperty>[] enumerators)
        {
            this.enumerators = new List<IFixedSizeEnumerator<OutputProperty>>();
            if (enumerators != null)
            {
                this.enumerators.AddRange(enumerators.Where(e => e != null));
            }
            this.currentEnumeratorIndex = 0;
        }

        public void Dispose()
        {
            if (enumerators == null)
            {
                return;
            }
            foreach (var item in enumerators)
            {
                item.Dispose();
            }
        }

        public bool MoveNext()
        {
            // A finished child is left behind for good; the next child's MoveNext starts from its
            // own first item.
            while (currentEnumeratorIndex >= 0 && currentEnumeratorIndex < enumerators.Count)
            {
                if (enumerators[currentEnumeratorIndex].MoveNext())
                {
                    return true;
                }
                currentEnumeratorIndex++;
            }
            return false;
        }

        /// <summary>
        /// Resets every child as well as returning to the first child, so a full pass can be
        /// repeated.
        /// </summary>
        public void Reset()
        {
            currentEnumeratorIndex = 0;
            if (enumerators == null)
            {
                return;
            }
            foreach (var item in enumerators)
            {
                item.Reset();
            }
        }
    }
}
