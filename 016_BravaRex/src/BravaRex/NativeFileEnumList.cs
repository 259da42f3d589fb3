/*
 * Exposes a native array of file records as an IList of FileEnumItem. Reads wrap each element's
 * address in a new FileEnumItem, using the array base stored at the start of the record. Writes,
 * Clear and Count go through Module1 calls. Enumerators are handed the same record pointer, so the
 * list and every enumerator depend on that native array staying alive.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace BravaRex
{
    /* Native provider for IList. */
    internal unsafe partial class NativeFileEnumList : IList<FileEnumItem>
    {
        /// <summary>
        /// The list does not own this pointer; nothing here frees it.
        /// </summary>
        private NativeAtl.NativeRecordC*	nativeArray;
        
        /// <summary> Initializes the native array provider. </summary>
        public NativeFileEnumList( NativeAtl.NativeRecordC* nativeArray )
        {
            this.nativeArray = nativeArray;
        }
        
        public virtual BravaRex.FileEnumItem this[ int index ]
        {
            get {
                // Count is queried from native code on every access, so the range check follows
                // the current native size.
                if( index < 0 || index >= Count ) {
                    throw new ArgumentOutOfRangeException( "index" );
                }
                // Items are 136 bytes apart from the address stored at the start of the record.
                return new BravaRex.FileEnumItem(index * 136L + *(long*)nativeArray );
            }
            set {
                if( index < 0 || index >= Count ) {
                    throw new ArgumentOutOfRangeException( "index" );
                }
                // The new item is handed to Module1.SetArrayElement by index, after the same range
                // check as the getter.
                Module1.SetArrayElement( nativeArray, index, value );
            }
        }

        public virtual int Count
        {
            get { return Module1.GetArraySize( nativeArray ); }
        }
        
        public virtual bool IsReadOnly
        {
            [return: MarshalAs( UnmanagedType.U1 )]
            get { return false; }
        }
        
        public virtual void Clear()
        {
            Module1.adt( nativeArray );
        }
        
        [return: MarshalAs( UnmanagedType.U1 )]
        public virtual bool Contains( BravaRex.FileEnumItem value )
        {
            // Any index other than -1 counts as found.
            return( this.IndexOf( value ) == -1 ? false : true );
        }
        
        public virtual void CopyTo( BravaRex.FileEnumItem[] a, int index )
        {
            if( a == null ) {
                throw new ArgumentNullException( "a" );
            }
            if( index < 0 ) {
                throw new ArgumentOutOfRangeException( "Index cannot be less than 0." );
            }
            // Example: with a 10-slot array, index 7 and Count 4, only 3 slots remain, so this
            // throws.
            if( ( a.Length - index ) < Count ) {
                throw new ArgumentException( "The number of elements in the current IList<T> object is greater than the available space from arrayIndex to the end of the destination array a." );
            }

            // Each pass builds a fresh wrapper for element i at base + i * 136, so element 2 sits
            // 272 bytes past the base; Count is re-read on each loop test.
            for( int i = 0; i < Count; ++i ) {
                BravaRex.FileEnumItem temp = new BravaRex.FileEnumItem(i * 136L + *(long*)nativeArray );
                a[ i + index ] = temp;	
            }
        }
        
        public virtual IEnumerator<BravaRex.FileEnumItem> GetEnumerator()
        {
            // The enumerator is built with arrayOwner false, so disposing it leaves this list's
            // native array intact.
            return new BravaRex.NativeFileEnumerator( nativeArray );
        }

        [return: MarshalAs( UnmanagedType.U1 )]
        public virtual bool Remove( BravaRex.FileEnumItem value )
        {
            var idx = this.IndexOf( value );
            // RemoveAt runs only for a found index; false is returned when the item is absent.
            if( ( idx >= 0 ) && ( idx < Count ) ) {
                this.RemoveAt( idx ); return( true );
            } else {
                return( false );
            }
        }
        
        public virtual IEnumerator GetNonGenericEnumerator()
        {
            return new BravaRex.NativeFileEnumerator( nativeArray );
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetNonGenericEnumerator();
        }
        
        /// <summary> Returns the array provider. </summary>
        public NativeAtl.NativeRecordC* NativeArray
        {
            get => nativeArray;
        }
    }

}
