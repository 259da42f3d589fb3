/*
 * Pairs a native nullable string with a managed copy of its value. The native side alone decides
 * HasValue. The managed copy is what Value returns. Both Reset overloads update the native and
 * managed sides together, which keeps them matched. NativeString is a fixed-size native layout
 * whose destruction is forwarded to Module1.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace BravaRex
{
	internal class NullableStringRef : INullable<String>
	{
		public virtual Boolean HasValue
		{
			// Asks the native object every time; nothing is cached.
			get { unsafe { return Module1.HasNullableValue(optional); } }
		}

		public virtual void Reset()
		{
			unsafe { Module1.ResetNullable(optional); }
			// Clears the managed copy after the native reset, so no stale string survives.
			obj = null;
		}

		public virtual void Reset(String value)
		{
			unsafe { Module1.ResetNullable(optional, value); }
			// The native and managed sides get the same string, so a later Value read returns this
			// value.
			obj = value;
		}

		public virtual String Value
		{
			get
			{
				if (!HasValue)
				{
					// Reading an empty instance throws rather than returning the managed copy.
					throw new InvalidOperationException("Cannot get a value from an empty NullableRef");
				}
				return obj;
			}
		}

		unsafe public NativeAtl.NativeString* NativeNullable
		{
			get { return optional; }
		}

		private unsafe NativeAtl.NativeString* optional;

		private string obj;
	}
}

namespace NativeAtl
{
	/// <summary>
	/// Sequential layout with a fixed total size, so the struct can stand in place of the native
	/// string object in memory.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 48)]
	[NativeCppClass]
	[UnsafeValueType]
	internal struct NativeString
	{
		private long storage;

		[SpecialName]
		unsafe public static void DestructString(NativeString* target)
		{
			// Reinterprets the pointer and passes it to the native string destructor.
			Module1.DestructAtlString((String*)target);
		}
	}
}
