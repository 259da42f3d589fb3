/*
 * Presents a native array, held only as a raw pointer, as a writable list of ints. Contains and
 * Remove both locate the value through IndexOf, Remove then hands the index to RemoveAt, and both
 * enumerator paths wrap the same pointer in a new Enumerator.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using NativeAtl;
namespace BravaRex
{
    partial class NativeIntList : IList<int>
	{
        unsafe private NativeArrayItem* nativeArray;
        unsafe public NativeIntList(NativeArrayItem* nativeArray)
        {
            this.nativeArray = nativeArray;
        }
        
        public virtual bool IsReadOnly { get { return false; } }
        
        public virtual bool Contains(int value) { return IndexOf(value) == -1 ? false : true; }
        
        public virtual unsafe IEnumerator<int> GetEnumerator()
        {
			return new Enumerator(this.nativeArray);
		} 
		
        public virtual bool Remove(int value) 
		{ 
			var index = IndexOf(value); 
			
			// IndexOf signals a missing value with -1, which the lower bound rejects, so Remove
			// returns false without touching the array.
			if (index >= 0 && index < this.Count) 
			{
				RemoveAt(index);
				return true;
			}
			return false;
		} 
        
        public virtual unsafe System.Collections.IEnumerator GetNonGenericEnumerator()
        {
			return new Enumerator(this.nativeArray);
		} 
		
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
		    return GetNonGenericEnumerator();
        }
		
        unsafe public NativeArrayItem* NativeArray  { get { return nativeArray; } }
	}
}
