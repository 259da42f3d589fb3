using selriren;
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace BravaRex
{
/// <summary>
/// Equality compares native field contents, and disposal also releases the axis path.
/// </summary>
[DebuggerDisplay("Width={Width}")]
public partial class PathFittingField : PathFittingFieldBase
{

	[return: MarshalAs(UnmanagedType.I1)]
	public static bool Equals(PathFittingField lhs, PathFittingField rhs)
	{
		return lhs==null ? rhs==null : lhs.Equals(rhs);
	}

	[return: MarshalAs(UnmanagedType.I1)]
	public unsafe bool Equals(PathFittingField other)
	{
		this.AssertDisposed();

		if (other == null)
			return false;

		selriren.PathFittingField* thisRef = this.GetNativeRef();
		selriren.PathFittingField* otherRef = other.GetNativeRef();

		// As in the base Equals, null pointers are compared directly and never reach the native comparison.
		bool result = (thisRef == null || otherRef == null) ? thisRef == otherRef : Module1.aju(thisRef, otherRef);

		GC.KeepAlive(this);
		GC.KeepAlive(other);

		return result;
	}

	[return: MarshalAs(UnmanagedType.I1)]
	public override bool Equals(object obj)
	{
		this.AssertDisposed();

		if (obj == null)
			return false;

		Type objType = obj.GetType();
		if (this.GetType() != objType)
			return false;

		PathFittingField other = (PathFittingField)obj;
		return this.Equals(other);
	}

	public void NoOperation()
	{
	}

	/// <summary>
	/// Disposed together with this object; it must be set before Dispose runs.
	/// </summary>
	private readonly Path m_axis;

	[HandleProcessCorruptedStateExceptions]
	protected override void Dispose([MarshalAs(UnmanagedType.I1)] bool disposing)
	{
		// The finally makes the axis disposed even if base disposal throws; the finalizer path
		// leaves it to its own finalizer.
		if (disposing)
		{
			try
			{
				// Generated code to dispose base class instance
				base.Dispose(true);
			}
			finally
			{
				// Generated code to destruct fields created in constructor
				m_axis?.Dispose();
			}
		}
		else
		{
			// Generated code to dispose base class instance
			base.Dispose(false);
		}
	}
};

} // namespace BravaRex
