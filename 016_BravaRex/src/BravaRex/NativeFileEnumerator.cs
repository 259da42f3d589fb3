/*
 * Enumerates a native file-record array as FileEnumItem values while tracking a cursor, the
 * current item and a disposed flag. Current and Reset throw ObjectDisposedException once the
 * enumerator is disposed. Teardown funnels through DestroyEnumerator, which hands the array to
 * Module1.aec and Module1.delete only when arrayOwner is set. The shown constructor always clears
 * that flag, so an enumerator it builds never passes on the array it was given.
 */
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace BravaRex
{
    internal unsafe partial class NativeFileEnumerator : IEnumerator<FileEnumItem>
    {
        private int						    index;
        private NativeAtl.NativeRecordC*			        nativeArray;
        private FileEnumItem				current;
        private bool						    isDisposed;
        private bool						    arrayOwner;
        
        private void FinalizeEnumerator()
        {
            DestroyEnumerator();
        }

        public virtual void Reset()
        {
            if( isDisposed ) {
                throw new ObjectDisposedException( "Enumerator" );
            }
            // Returns the cursor to -1, the position before the first element.
            index = -1;
        }
        
        public virtual FileEnumItem Current
        {
            get {
                if( isDisposed ) {
                    throw new ObjectDisposedException( "Enumerator" );
                }
                return current;
            }
        }
        object System.Collections.IEnumerator.Current 
        { 
            get {
                if( isDisposed ) {
                    throw new ObjectDisposedException( "Enumerator" );
                }
                return Current; 
            }
        }

        public NativeFileEnumerator( NativeAtl.NativeRecordC* nativeArray )
        {
            index = -1;
            this.nativeArray = nativeArray;
            isDisposed = false;
            arrayOwner = false;
        }

        private
            void DestroyEnumerator()
        {
            // The enumerator is marked disposed first and the pointer is cleared at the end, so a
            // repeated call finds null and hands nothing on twice.
            isDisposed = true;
            if( arrayOwner ) {
                var array = this.nativeArray;
                if( array != null ) {
                    Module1.aec( array );
                    Module1.delete( array, 16ul );
                }
            }
            nativeArray = null;
        }

        private
            void AssertDisposed()
        {
            if( isDisposed ) {
                throw new ObjectDisposedException( "Enumerator" );
            }
        }
        
        [HandleProcessCorruptedStateExceptions]
        protected virtual void
            Dispose([MarshalAs( UnmanagedType.U1 )]bool disposing)
        {
            // Both branches do the same teardown, so cleanup does not depend on whether Dispose or
            // finalization triggered it.
            if( disposing ) {
                DestroyEnumerator();
            } else {
                DestroyEnumerator();
            }
        }

        public
            void Dispose()
        {
            this.Dispose( true );
            // Called after the teardown so the runtime skips finalizing an already released
            // enumerator.
            GC.SuppressFinalize( this );
        }
    }

}
