/*
 * Region wraps a native region on top of RegionValue, adding equality typed to Region and an
 * assignment operation. RegionDebugView is the proxy the debugger shows in its place. Equality
 * checks for null pointers and otherwise takes the result of Module1.zm; assignment either goes
 * through Module1.zk or hands the source pointer to SetPtr.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace BravaRex
{
	// <summary>
	// A class that wraps the Region object.
	// </summary>
	[DebuggerDisplay("FrameWidth={FrameWidth}, FrameHeight={FrameHeight}, Size={Size}, Capacity={Capacity}, Empty={Empty}")]
	[DebuggerTypeProxy(typeof(RegionDebugView))]
	public partial class Region : 
	RegionValue
	{
		[return: MarshalAs(UnmanagedType.U1)]
		public static bool Equals(Region lhs, Region rhs)
		{
			if(lhs == null) return rhs == null;
			return lhs.Equals(rhs);
		}
		
		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool Equals(Region other)
		{
			AssertDisposed();
			if(other == null) return false;
			selriren.Region * lptr = GetNativeRef();
			selriren.Region * rptr = other.GetNativeRef();
			// Null pointers compare by identity, so two empty regions are equal; only two live
			// pointers reach Module1.zm.
			bool equal = (lptr == null || rptr == null) ? lptr == rptr : Module1.zm(lptr, rptr);
			GC.KeepAlive(this);
			GC.KeepAlive(other);
			return equal;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public override bool Equals(object obj)
		{
			AssertDisposed();
			if(obj == null) return false;
			// Overrides the looser RegionValue check: here the runtime types must match exactly.
			if(GetType() != obj.GetType()) return false;
			return Equals((Region)obj);
		}
		
		[SpecialName]
		public unsafe void op_Assign(Region rhs)
		{
			AssertDisposed();
			// Same ownership split as CharacterSample.op_Assign: an owning rhs goes through
			// Module1.zk, a non-owning one through SetPtr with false.
			if(rhs.IsDataOwner)
			{
				selriren.Region * rhsptr = rhs.GetNativeRef();
				Module1.zk(GetNativeRef(), rhsptr);
			}
			else
				SetPtr(rhs.GetNativePtr(), false);
        }
    }

    internal class RegionDebugView
    {
        Region m_viewable;

        public RegionDebugView(Region viewable)
        {
            m_viewable = viewable;
        }

        public int Capacity
        {
            get { return m_viewable.Capacity; }
        }

        public IntPtr Data
        {
            get { return m_viewable.Data; }
        }

        public bool Empty
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return m_viewable.Empty; }
        }

        public Box Frame
        {
            get { return m_viewable.Frame; }
        }

        public int FrameHeight
        {
            get { return m_viewable.FrameHeight; }
        }

        public int FrameWidth
        {
            get { return m_viewable.FrameWidth; }
        }

        public object[] Items
        {
            get
            {
                // Copies the runs into an object array so the debugger can list them; three runs
                // give a three-element array of boxed PointRun values.
                PointRun[] arr = m_viewable.ToArray();
                object[] items = new object[arr.Length];
                for (int i = 0; i < arr.Length; ++i)
                    items[i] = arr[i];
                return items;
            }
        }

        public int MaxSize
        {
            get { return Region.MaxSize; }
        }

        public int Size
        {
            get { return m_viewable.Size; }
        }
    }
}
