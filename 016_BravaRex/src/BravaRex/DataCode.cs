/*
 * Wraps natively allocated data code records in disposable managed objects that track whether they
 * own the native memory. NativeCodeObject holds the pointer, an ownership flag and a disposed
 * flag, and ownership decides whether disposal or a pointer swap frees the record. NativeCodeBase
 * and DataCode add equality that compares native contents through Module1. op_Assign either copies
 * contents or borrows another object's pointer. NativePointList, its read-only variant and
 * NativePointEnumerator expose a native point array as a managed list and enumerator.
 */
using System;
using System.Diagnostics;
using System.ComponentModel;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using NativeAtl;
using s = NativeAtl.NativeRecordD;
using selriren;
using d = selriren.DataCode;

#pragma warning disable 1591
namespace BravaRex {

	public abstract class NativeCodeObject : IDisposable
	{
		/// <summary>
		/// ptr is the native record, isDataOwner says whether this object must free it, and
		/// disposed blocks later access through AssertDisposed.
		/// </summary>
		unsafe d* ptr;
		bool disposed;
		bool isDataOwner;

		/// <summary>
		/// Replaces the native pointer. The old one is freed only when this object owned it, it is
		/// not null and it differs from the new one, so reassigning the same pointer never frees
		/// live data. The old ownership flag is read before owner overwrites it.
		/// </summary>
		unsafe internal void SetPtr(d* new_ptr, [MarshalAs(UnmanagedType.U1)]bool owner)
		{
			AssertDisposed();
			var old_ptr = ptr;

			ptr = new_ptr;

			if (isDataOwner && old_ptr != new_ptr && old_ptr != null)
			{
				Module1.abn(old_ptr, 1);
			}
			isDataOwner = owner;
		}

		[System.ComponentModel.EditorBrowsable(EditorBrowsableState.Never)]
		unsafe public NativeCodeObject(IntPtr ptr, [MarshalAs(UnmanagedType.U1)]bool ownData)
		{
			this.ptr = (d*)ptr.ToPointer();
			disposed = false;
			isDataOwner = ownData;
		}

		/// <summary>
		/// Takes ownership: the record passed in is freed when this object is disposed or
		/// finalized.
		/// </summary>
		unsafe internal NativeCodeObject(d* own)
		{
			ptr = own;
			disposed = false;
			isDataOwner = true;
		}

		unsafe internal NativeCodeObject(d* own, [MarshalAs(UnmanagedType.U1)]bool isDataOwner)
		{
			ptr = own;
			disposed = false;
			this.isDataOwner = isDataOwner;
		}

		internal bool IsDataOwner
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return isDataOwner;
			}
		}

		/// <summary>
		/// Both this getter and GetNativeRef return the same pointer after checking that the object
		/// is not disposed; neither transfers ownership.
		/// </summary>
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

		/// <summary>
		/// Frees the record only when owned, then clears the pointer so a repeated call does not
		/// free it twice.
		/// </summary>
		unsafe void NativeDispose()
		{
			var ptr = this.ptr;
			if (ptr != null && isDataOwner)
			{
				Module1.abn(ptr, 1);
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
			// Only an explicit Dispose marks the object disposed; the finalizer path just releases
			// native memory.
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

		~NativeCodeObject()
		{
			Dispose(false);
		}

		/// <summary>
		///    Call this method to trigger code-execution as soon as possible without relying on the GC.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		[System.ComponentModel.EditorBrowsable(EditorBrowsableState.Never)]
		unsafe public IntPtr Handle
		{
			get
			{
				AssertDisposed();
				// Hands out the raw pointer without ownership; it stays valid only while this
				// object is alive and undisposed.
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

	public abstract class NativeCodeHandle : NativeCodeObject
	{
		[System.ComponentModel.EditorBrowsable(EditorBrowsableState.Never)]
		public NativeCodeHandle(IntPtr ptr, [MarshalAs(UnmanagedType.U1)]bool ownData) : base(ptr, ownData) { }
		unsafe internal NativeCodeHandle(d* own, [MarshalAs(UnmanagedType.U1)]bool isDataOwner) : base(own, isDataOwner) { }
		unsafe internal NativeCodeHandle(d* own) : base(own) { }
	}

	public abstract class NativeCodeBase : NativeCodeHandle
	{
		unsafe internal NativeCodeBase(d* native) : base(native) { }
		[return: MarshalAs(UnmanagedType.U1)]
		unsafe public override bool Equals(object other)
		{
			AssertDisposed();
			// Accepts any NativeCodeObject, not only the same type. Two null pointers are equal,
			// two non-null pointers are compared by Module1.abz, and a mix of null and non-null is
			// unequal.
			if (other == null)
				return false;

			var lhs = other as NativeCodeObject;
			if (lhs == null) return false;
			if (GetNativePtr() == null && lhs.GetNativePtr() == null) return true;

			if (GetNativePtr() != null && lhs.GetNativePtr() != null)
			{
				var _lhs = GetNativeRef();
				var _rhs = lhs.GetNativeRef();

				var _retVal = Module1.abz(_lhs, _rhs);
				// Keeps both wrappers reachable until the native call returns, so a finalizer
				// cannot free a record mid-comparison.
				System.GC.KeepAlive(this);
				System.GC.KeepAlive(lhs);
				return _retVal;
			}
			System.GC.KeepAlive(this);
			return false;
		}

		unsafe public override int GetHashCode()
		{
			AssertDisposed();
			// Every instance of one runtime type gets the same hash, so the hash never depends on
			// native contents and stays stable while those contents change.
			return GetType().GetHashCode();
		}
	}
	/// <summary>
	/// This class represents a datacode in the image. It containes information about
	/// the datacode's location in the image and the number of rows and columns of the underlying 
	/// array.
	/// </summary>
	[DebuggerDisplay("Text={Text}, RowCount={RowCount}, ColumnCount={ColumnCount}, MinModuleSize={MinModuleSize}, MaxModuleSize={MaxModuleSize}")]
	public partial class DataCode : NativeCodeBase
    {
		/// <summary>
		/// The outline is disposed together with this object on explicit disposal.
		/// </summary>
		readonly Path m_outline;
		IReadOnlyList<Point2D> m_grid;

		[return: MarshalAs(UnmanagedType.U1)]
		public static bool Equals(BravaRex.DataCode lhs, BravaRex.DataCode rhs)
		{
			return lhs == null ? rhs == null : lhs.Equals(rhs);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool Equals(BravaRex.DataCode other)
		{
			AssertDisposed();

			if (other == null)
				return false;

            var _ptr = GetNativeRef();
            var _rhs = other.GetNativeRef();

			// A null pointer on either side makes the result plain pointer equality, so
			// Module1.abz is called only with two non-null records.
			var _retVal = (_ptr == null || _rhs == null) ? _ptr == _rhs : Module1.abz(_ptr, _rhs);

			System.GC.KeepAlive(this);
			System.GC.KeepAlive(other);
			return _retVal;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public override bool Equals(object obj)
		{
			AssertDisposed();

			if (obj == null)
				return false;

			Type objType = obj.GetType();

			if (GetType() != objType)
				return false;

			return Equals((BravaRex.DataCode)obj);
		}

		[SpecialName]
		unsafe public void op_Assign(BravaRex.DataCode rhs)
		{
			AssertDisposed();

			// An owning source has its contents copied into this object's record through
			// Module1.abk. A borrowing source is shared instead: SetPtr frees this object's
			// previous record if it owned one and leaves it borrowing.
			if (rhs.IsDataOwner)
			{
				var _rhs = rhs.GetNativeRef();

                Module1.abk(GetNativeRef(), _rhs);
            }
			else
			{
				SetPtr(rhs.GetNativePtr(), false);
			}

		}
		public void Refresh()
		{
		}

		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)]bool disposing)
		{
			if (disposing)
			{
				// The empty try with the work in finally keeps the cleanup from being interrupted
				// by a thread abort, and the inner finally disposes the outline even if base
				// disposal throws.
				try { }
				finally
				{
					try { base.Dispose(true); }
					finally
					{
						m_outline?.Dispose();
					}
				}
			}
			else
			{
				// The finalizer path leaves m_outline alone, since that managed object may already
				// have been finalized.
				base.Dispose(false);
			}
		}
    }

	/// <summary>
	/// Class used for wrapping a native list which cannot possibly be modified.
	/// </summary>
	internal class ReadOnlyNativePointList : NativePointList, IReadOnlyList<Point2D>
	{
		Exception GetModifyException() { 
			return new InvalidOperationException("Read-only list modifications are forbidden.");
		}
		/// <summary>
		/// Writes through the indexer and every mutating method throw InvalidOperationException;
		/// reads go to the base list.
		/// </summary>
		unsafe public ReadOnlyNativePointList(s* nativeArray) : base(nativeArray) {}

		public override Point2D this[int index]
		{
			get { return base[index];  }
			set
			{
				throw GetModifyException();
			}
		}

		public override bool IsReadOnly
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return true;
			}
		}

		public override void Add(Point2D item)
		{
			throw GetModifyException();
		}

		public override void AddRange(IEnumerable<Point2D> collection)
		{
			throw GetModifyException();
		}

		public override void Clear()
		{
			throw GetModifyException();
		}

		public override void Insert(int index, Point2D item)
		{
			throw GetModifyException();
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public override bool Remove(Point2D item)
		{
			throw GetModifyException();
		}

		public override void RemoveAt(int index)
		{
			throw GetModifyException();
		}
	}

	/// <summary>
	/// Class used for wrapping a native array where indexer functionality is required.
	/// </summary>
	internal partial class NativePointList : IList<Point2D>
	{
		unsafe s* nativeArray;

		unsafe public NativePointList(s* nativeArray)
		{
			this.nativeArray = nativeArray;
		}

		public virtual bool IsReadOnly
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get { return false; }
		}

		/// <summary>
		/// Determines whether an element is in the IList&lt;T&gt;
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool Contains(Point2D value)
		{
			// Relies on IndexOf returning -1 for an absent point.
			if (IndexOf(value) == -1)
				return false;

			return true;
		}

		/// <summary>
		/// Copies the elements of a IList&lt;T&gt; into a one-dimensional Array.
		/// </summary>
		/// <param name="a"></param>
		/// <param name="index"></param>
		unsafe public virtual void CopyTo(Point2D[] a, int index)
		{
			if (a == null)
				throw new ArgumentNullException("a");

			if (index < 0)
				throw new ArgumentOutOfRangeException("Index cannot be less than 0.");

			// Requires room for all Count points from index on; for example Count 2, index 3 and
			// an array length of 5 just fit.
			if (a.Length - index < Count)
				throw new ArgumentException("The number of elements in the current IList<T> object is greater than the available space from arrayIndex to the end of the destination array a.");

			for (int i = 0; i < Count; ++i)
				a[i + index] = new Point2D((selriren.Point2D*)(*(long*)nativeArray + i * 8));
		}

		unsafe public virtual IEnumerator<Point2D> GetEnumerator()
		{
			return new NativePointEnumerator(nativeArray);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool Remove(Point2D value)
		{
			int index = IndexOf(value);

			// Only a found point is removed; an absent one gives -1 from IndexOf and the method
			// returns false.
			if (index >= 0 && index < Count)
			{
				RemoveAt(index);
				return true;
			}

			return false;
		}

		unsafe public virtual System.Collections.IEnumerator GetNonGenericEnumerator()
		{
			return new NativePointEnumerator(nativeArray);
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return GetNonGenericEnumerator();
		}

		unsafe public s* NativeArray
		{
			get
			{
				return nativeArray;
			}
		}
	}

	/// <summary>
	/// Enumerator class for wrapping native arrays into IEnumerables.
	/// </summary>
	internal partial class NativePointEnumerator : IEnumerator<Point2D>
	{
		int index;
		unsafe s* nativeArray;
		Point2D current;
		bool isDisposed;
		bool arrayOwner;

		void InternalDispose()
		{
			FreeResources();
		}

		public virtual void Reset()
		{
			if (isDisposed)
				throw new ObjectDisposedException("Enumerator");

			index = -1;
		}

		public virtual Point2D Current
		{
			get
			{
				if (isDisposed)
					throw new ObjectDisposedException("Enumerator");

				return current;
			}
		}

		object System.Collections.IEnumerator.Current
		{
			get
			{
				if (isDisposed)
					throw new ObjectDisposedException("Enumerator");

				return Current;
			}
		}

		unsafe public NativePointEnumerator(s* nativeArray)
		{
			// index starts at -1, before the first element, and Reset returns it there. arrayOwner
			// starts false, so this enumerator borrows the list's array and disposal does not free
			// it.
			index = -1;
			this.nativeArray = nativeArray;
			isDisposed = false;
			arrayOwner = false;
		}

		unsafe void FreeResources()
		{
			// Marks the enumerator disposed first so Current and Reset throw afterwards. The
			// native array is released only when this enumerator owns it, and the pointer is
			// cleared in every case.
			isDisposed = true;
			if (arrayOwner)
			{
				var _nativeArray = nativeArray;
				if (_nativeArray != null)
				{
					Module1.aci(_nativeArray);
                    Module1.delete(_nativeArray, 16);
                }
			}
			nativeArray = null;
		}

		void AssertDisposed()
		{
			if (isDisposed)
				throw new ObjectDisposedException("Enumerator");
		}

		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)]bool disposing)
		{
			// Both branches do the same work, whether disposing is true or false.
			if (disposing)
			{
				FreeResources();
			}
			else
			{
				FreeResources();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
#pragma warning restore 1591
