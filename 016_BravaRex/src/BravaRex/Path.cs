/*
 * Wraps natively allocated path records in disposable managed objects that free the record only
 * when they own it. NativeObject3 tracks the pointer, ownership and disposal, and NativePathHandle
 * adds a type-based hash. Path builds a path from a segment, and compares and assigns through
 * Module1. PathDebugView shows a path's properties and points in the debugger.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using NativeAtl;
using s = NativeAtl.NativeRecordD;
using selriren;
using d = selriren.Path;

#pragma warning disable 1591
namespace BravaRex {
	public abstract class NativeObject3 : IDisposable
	{
		unsafe d* ptr;
		bool disposed;
		bool isDataOwner;

		/// <summary>
		/// Frees the previous record with Module1.aci followed by Module1.delete, only when it was
		/// owned, non-null and different from the new pointer; the new ownership flag is applied
		/// last.
		/// </summary>
		unsafe internal void SetPtr(d* new_ptr, [MarshalAs(UnmanagedType.U1)]bool owner)
		{
			AssertDisposed();
			var old_ptr = ptr;

			ptr = new_ptr;

			if (isDataOwner && old_ptr != new_ptr)
			{
				var ptr = old_ptr;
				if (old_ptr != null)
				{
					Module1.aci((s*)ptr);
					Module1.delete(ptr, 24);
				}
			}
			isDataOwner = owner;
		}

		[System.ComponentModel.EditorBrowsable(EditorBrowsableState.Never)]
		unsafe public NativeObject3(IntPtr ptr, [MarshalAs(UnmanagedType.U1)]bool ownData)
		{
			this.ptr = (d*)ptr.ToPointer();
			disposed = false;
			isDataOwner = ownData;
		}

		unsafe internal NativeObject3(d* own, [MarshalAs(UnmanagedType.U1)]bool isDataOwner)
		{
			ptr = own;
			disposed = false;
			this.isDataOwner = isDataOwner;
		}

		unsafe internal NativeObject3(d* own)
		{
			ptr = own;
			disposed = false;
			isDataOwner = true;
		}

		internal bool IsDataOwner
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return isDataOwner;
			}
		}

		unsafe internal d* GetNativePtr()
		{
			AssertDisposed();
			return ptr;
		}

		[System.ComponentModel.EditorBrowsable(EditorBrowsableState.Never)]
		unsafe internal d* GetNativeRef()
		{
			AssertDisposed();
			return ptr;
		}

		unsafe void NativeDispose()
		{
			// Releases the owned record in the same two steps as SetPtr and clears the pointer, so
			// a repeated call frees nothing twice.
			var ptr = this.ptr;
			if (ptr != null && isDataOwner)
			{
				Module1.aci((s*)ptr);
				Module1.delete(ptr, 24);
			}
			this.ptr = null;
		}

		void InternalDispose()
		{
			disposed = true;
			NativeDispose();
		}

		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)]bool disposing)
		{
			// Explicit disposal also marks the object disposed so later use throws; the finalizer
			// path only releases native memory.
			if (disposing)
			{
				disposed = true;
				NativeDispose();
			}
			else
			{
				NativeDispose();
			}
		}

		~NativeObject3()
		{
			Dispose(false);
		}

		/// <summary>
		///    Call this method to trigger code-execution as soon as possible without relying on the GC.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			System.GC.SuppressFinalize(this);
		}

		[System.ComponentModel.EditorBrowsable(EditorBrowsableState.Never)]
		unsafe public IntPtr Handle
		{
			get
			{
				AssertDisposed();
				return new IntPtr(ptr);
			}
		}

		public bool IsDisposed
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return disposed;
			}
		}

		protected void AssertDisposed()
		{
			if (disposed)
				throw new ObjectDisposedException(GetType().Name);
		}
	}

	public abstract class NativeHandle3 : NativeObject3
	{
		[System.ComponentModel.EditorBrowsable(EditorBrowsableState.Never)]
		public NativeHandle3(IntPtr ptr, [MarshalAs(UnmanagedType.U1)]bool ownData) : base(ptr, ownData) { }
		unsafe internal NativeHandle3(d* own, [MarshalAs(UnmanagedType.U1)]bool isDataOwner) : base(own, isDataOwner) { }
		unsafe internal NativeHandle3(d* own) : base(own) { }
	}

	public abstract class NativePathHandle : NativeHandle3
	{
		/// <summary>
		/// All instances of one runtime type share a hash, which keeps it stable while native
		/// contents change.
		/// </summary>
		public override int GetHashCode()
		{
			AssertDisposed();
			return GetType().GetHashCode();
		}

		unsafe internal NativePathHandle(d* native) : base(native) {}
	}

	/// <summary>
	///  This class represent path in the plane. Class stores path as an
	/// array of two dimensional points.
	/// </summary>
	[DebuggerTypeProxy(typeof(PathDebugView))]
	[DebuggerDisplay("Closed={Closed}, Size={Size}, Capacity={Capacity}, Empty={Empty}, MaxSize={MaxSize}")]
	public partial class Path : NativePathHandle
    {

        /// <summary>
        /// An open two-point path from the segment's first point to its second.
        /// </summary>
        public unsafe Path(BravaRex.Segment2D segment)
            : this()
        {
            // The two endpoints are placed in a stack buffer that lives only until the constructor
            // returns, and they are passed with a count of 2.
            BravaRex.Point2D* points = stackalloc BravaRex.Point2D[2];
            points[0] = segment.Point1;
            points[1] = segment.Point2;
            Module1.ResetPath(GetNativeRef(), points, 2, false);
            // Keeps this wrapper alive until ResetPath has returned, so its native record cannot
            // be finalized during the call.
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Runs a comparison operation on the two objects and checks if they are considered equal
        /// </summary>
        /// <param name="lhs"></param>
        /// <param name="rhs"></param>
        /// <returns>true if they are equal</returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool Equals(BravaRex.Path lhs, BravaRex.Path rhs)
        {
            // Two null paths are equal, and a null on one side only is unequal.
            return lhs == null ? rhs == null : lhs.Equals(rhs);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool Equals(object obj)
        {
            AssertDisposed();
            if (obj == null)
                return false;

            Type objType = obj.GetType();

            // Only an object of exactly this runtime type is compared.
            if (GetType() != objType)
                return false;

            return Equals((BravaRex.Path)obj);
        }
        [SpecialName]
        unsafe public void op_Assign(BravaRex.Path rhs)
        {
            AssertDisposed();

            // An owning source has its contents copied through Module1.abx into this path's
            // record. Otherwise this path shares the source's pointer without owning it, after
            // SetPtr frees any record this path owned.
            if (rhs.IsDataOwner)
            {
                var _rhs = rhs.GetNativeRef();
                Module1.abx(GetNativeRef(), _rhs);
            }
            else
            {
                SetPtr(rhs.GetNativePtr(), false);
            }

        }



    }

	/// <summary>
	/// Debugger proxy for Path: each property forwards to the viewed path, and Items boxes its
	/// points into an object array so the debugger lists them one by one.
	/// </summary>
	internal class PathDebugView
	{
		private Path m_viewable;

		public PathDebugView(Path viewable)
		{
			m_viewable = viewable;
		}

		public int Capacity
		{
			get
			{
				return m_viewable.Capacity;
			}
		}

		public bool Closed
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return m_viewable.Closed;
			}
		}

		public IntPtr Data
		{
			get
			{
				return m_viewable.Data;
			}
		}

		public bool Empty
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return m_viewable.Empty;
			}
		}

		public object[] Items
		{
			get
			{
				Point2D[] points = m_viewable.ToArray();
				object[] items = new object[points.Length];

				for (int i = 0; i < points.Length; ++i)
					items[i] = points[i];

				return items;
			}
		}

		public int MaxSize
		{
			get
			{
				// MaxSize is static on Path, so it is the same for every viewed path.
				return Path.MaxSize;
			}
		}

		public int Size
		{
			get
			{
				return m_viewable.Size;
			}
		}
	}
}
 
#pragma warning restore 1591
