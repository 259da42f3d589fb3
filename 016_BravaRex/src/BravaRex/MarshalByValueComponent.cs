/*
 * Two parallel wrapper hierarchies each hold a raw native pointer, one for Region and one for
 * CharacterSample, together with a disposed flag and an ownership flag. The base class guards
 * every pointer read with a disposed check and follows the dispose pattern: an explicit Dispose
 * marks the object disposed and suppresses finalization, while the finalizer releases through the
 * same m_Dispose path. The middle class only forwards constructors. The value class adds equality
 * that treats null pointers specially and otherwise defers to a Module1 routine, plus a hash taken
 * from the runtime type.
 */
using System;
using System.ComponentModel;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;
using System.Security.Cryptography;

using Microsoft.Win32;

namespace BravaRex
{
	/// <summary>
	/// The class provides the basic infrastructure for marshaling.
	/// </summary>
	public abstract partial class RegionHandleBase:
	IDisposable
	{
		/// <summary>
		/// Raw native pointer; it may be null, which the equality code treats as an empty wrapper.
		/// </summary>
		private unsafe selriren.Region *ptr;
		private bool disposed,
			isDataOwner;
		
		/// <summary>
		/// Called first by every member that reads the pointer, so any use after Dispose(true)
		/// throws ObjectDisposedException naming the concrete type.
		/// </summary>
		protected void AssertDisposed()
		{
			if(disposed)
				throw new ObjectDisposedException(GetType().Name);
		}

        /// <summary>
        /// Public entry for wrapping an existing pointer; the caller decides through ownData
        /// whether this wrapper owns the native data.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
		public unsafe RegionHandleBase(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool ownData)
		{
			this.ptr = (selriren.Region *) ptr.ToPointer();
			this.disposed = false;
			this.isDataOwner = ownData;
		}

		/// <summary>
		/// Wrapping a pointer through this internal constructor always marks it as owned.
		/// </summary>
		internal unsafe RegionHandleBase(selriren.Region * own)
		{
			this.ptr = own;
			this.disposed = false;
			this.isDataOwner = true;
		}

		internal unsafe RegionHandleBase(selriren.Region * own, [MarshalAs(UnmanagedType.U1)] bool isDataOwner)
		{
			this.ptr = own;
			this.disposed = false;
			this.isDataOwner = isDataOwner; 
		}

		internal bool IsDataOwner
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get{return isDataOwner;}
		}

		/// <summary>
		/// GetNativePtr and GetNativeRef both return the same field after the disposed check.
		/// </summary>
		internal unsafe selriren.Region * GetNativePtr()
		{
			AssertDisposed();
			return ptr;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		internal unsafe selriren.Region * GetNativeRef()
		{
			AssertDisposed();
			return ptr;
		}

		/// <summary>
		/// The explicit path sets disposed before m_Dispose, so the wrapper is unusable even if the
		/// release throws. The finalizer path calls m_Dispose without setting the flag, since
		/// nothing can reach the object then.
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		virtual protected void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if(disposing)
			{
				disposed = true;
				m_Dispose();
			}
			else{
				m_Dispose();
			}
		}

        /// <summary>
        /// Exposes the pointer as an IntPtr, which is IntPtr.Zero when the wrapper is empty.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
		public unsafe IntPtr Handle
		{
			get
			{
				AssertDisposed();
				return new IntPtr(this.ptr);
			}
		}

		public bool IsDisposed
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get{return disposed;}
		}

		~RegionHandleBase()
		{
			Dispose(false);
		}

		/// <summary>
		/// SuppressFinalize after the explicit release keeps the finalizer from running m_Dispose a
		/// second time.
		/// </summary>
		public void Dispose()
		{
			Dispose(true); 
			GC.SuppressFinalize(this);
		}
	}

    /// <summary>
    /// Базовый интерфейс с реализацией интерфейса System.IDisposable.<p/>
    /// Все классы - обертки над объектами нативных классов, содержащие в себе метод
    /// System.IDisposable.Dispose(), наследуют функционал этого класса <p/>
    /// </summary>
    public abstract class RegionHandle: RegionHandleBase
    {
        [EditorBrowsable(EditorBrowsableState.Never)]
        public RegionHandle(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool ownData) : base(ptr, ownData) { }

        internal unsafe RegionHandle(selriren.Region * own, [MarshalAs(UnmanagedType.U1)] bool isDataOwner) : base(own, isDataOwner) { }
        internal unsafe RegionHandle(selriren.Region * own) : base(own) { }

    }

    /// <summary>
    /// Базовый интерфейс с реализацией для классов по работе с nativ-объектами в управляемом коде<p/>
    /// Все классы - обертки над объектами нативных классов, допускающие передачу по значению<p/>
    /// </summary>
    public abstract class RegionValue: RegionHandle
    {
        /// <summary>
        /// Accepts any RegionHandleBase, not just the same type. Two null pointers are equal and
        /// one null pointer is unequal; for example, an empty wrapper against a live one returns
        /// false without calling Module1.zm. Only two live pointers reach Module1.zm, after which
        /// both wrappers are kept alive past the call.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public override unsafe bool Equals(object other)
        {
            AssertDisposed();
            if(other == null) return false;
			RegionHandleBase rhs = other as RegionHandleBase;
			if(rhs == null) return false;
			if(GetNativePtr() == null && rhs.GetNativePtr() == null) return true;
			else if(GetNativePtr() != null && rhs.GetNativePtr() != null)
			{
				selriren.Region * lptr = GetNativeRef();
				selriren.Region * rptr = rhs.GetNativeRef();
				bool equal = Module1.zm(lptr, rptr);
				GC.KeepAlive(this);
				GC.KeepAlive(rhs);
				return equal;
			}
			GC.KeepAlive(this);
			return false;
		}

		/// <summary>
		/// Every instance of a given runtime type gets the same hash, so hash containers fall back
		/// on Equals for each comparison.
		/// </summary>
		public override int GetHashCode()
		{
			AssertDisposed();
			return GetType().GetHashCode();
		}
		internal unsafe RegionValue(selriren.Region * native) : base(native){}
    }

	public abstract partial class CharacterSampleHandleBase:
	IDisposable
	{
		/// <summary>
		/// Same layout and rules as RegionHandleBase, for a native CharacterSample pointer.
		/// </summary>
		private unsafe selriren.CharacterSample *ptr;
		private bool disposed,
			isDataOwner;

		protected void AssertDisposed()
		{
			if(disposed)
				throw new ObjectDisposedException(GetType().Name);
		}

        [EditorBrowsable(EditorBrowsableState.Never)]
		public unsafe CharacterSampleHandleBase(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool ownData)
		{
			this.ptr = (selriren.CharacterSample *) ptr.ToPointer();
			this.disposed = false;
			this.isDataOwner = ownData;
		}

		internal unsafe CharacterSampleHandleBase(selriren.CharacterSample * own)
		{
			this.ptr = own;
			this.disposed = false;
			this.isDataOwner = true;
		}

		internal unsafe CharacterSampleHandleBase(selriren.CharacterSample * own, [MarshalAs(UnmanagedType.U1)] bool isDataOwner)
		{
			this.ptr = own;
			this.disposed = false;
			this.isDataOwner = isDataOwner;
		}

		internal bool IsDataOwner
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get{return isDataOwner;}
		}

		internal unsafe selriren.CharacterSample * GetNativePtr()
		{
			AssertDisposed();
			return ptr;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		internal unsafe selriren.CharacterSample * GetNativeRef()
		{
			AssertDisposed();
			return ptr;
		}

		/// <summary>
		/// Same flag-then-release order as the Region branch.
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		virtual protected void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if(disposing)
			{
				disposed = true;
				m_Dispose();
			}
			else{
				m_Dispose();
			}
		}

        [EditorBrowsable(EditorBrowsableState.Never)]
		public unsafe IntPtr Handle
		{
			get
			{
				AssertDisposed();
				return new IntPtr(this.ptr);
			}
		}

		public bool IsDisposed
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get{return disposed;}
		}

		~CharacterSampleHandleBase()
		{
			Dispose(false);
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}

    public abstract class CharacterSampleHandle: CharacterSampleHandleBase
    {
        [EditorBrowsable(EditorBrowsableState.Never)]
        public CharacterSampleHandle(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool ownData) : base(ptr, ownData) { }

        internal unsafe CharacterSampleHandle(selriren.CharacterSample * own, [MarshalAs(UnmanagedType.U1)] bool isDataOwner) : base(own, isDataOwner) { }
        internal unsafe CharacterSampleHandle(selriren.CharacterSample * own) : base(own) { }
    }

    /// <summary>
    /// Mirrors RegionValue for character samples, with Module1.zn deciding equality of two live
    /// pointers.
    /// </summary>
    public abstract class CharacterSampleValue: CharacterSampleHandle
    {
        internal unsafe CharacterSampleValue(selriren.CharacterSample * native) : base(native){}

        [return: MarshalAs(UnmanagedType.U1)]
        public override unsafe bool Equals(object other)
        {
            AssertDisposed();
            if(other == null) return false;
			CharacterSampleHandleBase rhs = other as CharacterSampleHandleBase;
			if(rhs == null) return false;
			if(GetNativePtr() == null && rhs.GetNativePtr() == null) return true;
			else if(GetNativePtr() != null && rhs.GetNativePtr() != null)
			{
				selriren.CharacterSample * lptr = GetNativeRef();
				selriren.CharacterSample * rptr = rhs.GetNativeRef();
				bool equal = Module1.zn(lptr, rptr);
				GC.KeepAlive(this);
				GC.KeepAlive(rhs);
				return equal;
			}
			GC.KeepAlive(this);
			return false;
		}

		public override int GetHashCode()
		{
			AssertDisposed();
			return GetType().GetHashCode();
		}
    }

}
