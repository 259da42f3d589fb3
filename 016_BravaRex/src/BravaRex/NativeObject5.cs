/*
 * Manages a pointer to a native EnumerateFilesStateBase together with a flag saying whether this
 * wrapper owns it. An owning wrapper hands its pointer to Module1.adq when SetPtr replaces the
 * pointer or when the wrapper is disposed; a non-owning wrapper only forgets it. After
 * Dispose(true), accessors throw ObjectDisposedException. A derived op_Assign shows both modes: it
 * copies into its own native object when the source owns its data, and otherwise borrows the
 * source pointer with SetPtr(..., false).
 */
using System;
using System.ComponentModel;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace BravaRex
{
    public unsafe abstract class NativeObject5 : IDisposable
    {
        private NativeCore.EnumerateFilesStateBase*	ptr;
        private bool				                  disposed;
        private bool            			          isDataOwner;

        private void ReleaseNative()
        {
            var ptr = this.ptr;
            // Borrowed pointers are left alone, and the field is nulled either way, so a second
            // call does nothing.
            if( ptr != null && isDataOwner ) {
                Module1.adq( ptr, 1 );
            }
            this.ptr = null;
        }

        protected
            void AssertDisposed()
        {
            if( disposed ) {
                throw new ObjectDisposedException( GetType().Name );
            }
        }
            
        internal void SetPtr( NativeCore.EnumerateFilesStateBase* new_ptr, [MarshalAs( UnmanagedType.U1 )] bool owner )
        {
            AssertDisposed();
            var old_ptr = this.ptr;
            this.ptr = new_ptr;

            // Handing over the old pointer only when it actually changes keeps SetPtr on the
            // current pointer from discarding the object just kept. Example: an owner of A calling
            // SetPtr(B, false) passes A to Module1.adq and then borrows B.
            if( isDataOwner && ( old_ptr != new_ptr ) && old_ptr != null ) {
                Module1.adq( old_ptr, 1 );							
            }

            isDataOwner = owner;
        }	
        
        [EditorBrowsable( EditorBrowsableState.Never )]
        public NativeObject5( IntPtr ptr, [MarshalAs( UnmanagedType.U1 )] bool ownData  )
        {
            this.ptr		  = (NativeCore.EnumerateFilesStateBase*)ptr.ToPointer();
            this.disposed	  = false;
            this.isDataOwner  = ownData;
        }
        
        internal NativeObject5( 
            NativeCore.EnumerateFilesStateBase* own
        )
        {			
            // This overload always takes ownership.
            this.ptr    	  = own;
            this.disposed	  = false;
            this.isDataOwner  = true;
        }

        internal NativeObject5( NativeCore.EnumerateFilesStateBase* own, [MarshalAs( UnmanagedType.U1 )] bool isDataOwner )
        {			
            this.ptr    	  = own;
            this.disposed	  = false;
            this.isDataOwner  = isDataOwner;
        }

        internal bool IsDataOwner
        {
            [return: MarshalAs( UnmanagedType.U1 )]
            get { return isDataOwner; }
        }

        internal
            NativeCore.EnumerateFilesStateBase* GetNativePtr()
        {
            AssertDisposed();
            return ptr;
        }
            
        [EditorBrowsable( EditorBrowsableState.Never )]
        internal
            NativeCore.EnumerateFilesStateBase* GetNativeRef()
        {
            AssertDisposed();
            return ptr;
        }
            
        private
            void DestroyNative()
        {
            this.disposed = true;
            ReleaseNative();
        }
        
        [EditorBrowsable( EditorBrowsableState.Never )]
        public IntPtr Handle
        {
            get
            {
                AssertDisposed();
                return new IntPtr( ptr );
            }
        }
        
        public bool IsDisposed
        {
            [return: MarshalAs( UnmanagedType.U1 )]
            get { return disposed; }
        }
        
        [HandleProcessCorruptedStateExceptions]
        protected virtual void
            Dispose([MarshalAs( UnmanagedType.U1 )]bool disposing)
        {
            // Only the disposing path sets disposed; with false the native pointer is still handed
            // over, but the flag is left unchanged.
            if( disposing ) {
                this.disposed = true;
                ReleaseNative();
            } else {
                ReleaseNative();
            }
        }

        public
            void Dispose()
        {
            this.Dispose( true );
            GC.SuppressFinalize( this );
        }
    }

}
