/*
 * Wraps four-channel pixel values and colour-threshold settings as managed values, and wraps
 * native selriren.COMModel, selriren.COMModelFull and selriren.ConfusionTable objects in
 * disposable handle classes. Each handle keeps a raw pointer, a disposed flag and an isDataOwner
 * flag. Only an owning handle frees its native object, whether on Dispose, on finalization or when
 * SetPtr replaces the pointer; a borrowing handle just drops it. The derived classes compare
 * native objects through Module1 and keep both wrappers alive across that call. Their op_Assign
 * either hands both native pointers to a Module1 copy routine or switches this handle to borrowing
 * the other handle's pointer.
 */
using System;
using System.Linq;
using System.Drawing;

namespace BravaRex
{
    [System.Diagnostics.DebuggerDisplay("X={X}, Y={Y}, Z={Z}, W={W}")]
    public partial struct Pixel
    {
        /// <summary>
        /// The four channels. Pixel(Color) fills them in R, G, B, A order, and the named colours
        /// use the same 0–255 scale with W set to 255.
        /// </summary>
        private float x;
        private float y;
        private float z;
        private float w;

        /// <summary>
        /// Pixel constructor from an array of floats.
        /// </summary>
        /// <param name="elements">An array of floats representing pixel channels.</param>
        /// <exception cref="System.ArgumentNullException">Thrown when a null array is specified.</exception>
        /// <exception cref="System.ArgumentException">Thrown when the length of the array is not between 1 and 4 (inclusive).</exception>
        public Pixel(float[] elements)
            : this()
        {
            if (elements == null)
            {
                throw new System.ArgumentNullException("elements");
            }
            var elLen = System.Convert.ToInt32(elements.Length);

            // Accepts arrays of 1 to 4 elements; an empty array and one with 5 or more elements
            // are both rejected here.
            if (elLen == 0 || elLen > 4)
            {
                throw new System.ArgumentException("Invalid elements array length. Expected size is between 1 and 4.");
            }

            // The : this() call has already zeroed all four fields, so channels that are not
            // supplied stay 0. For example, {10, 20} gives X=10, Y=20, Z=0, W=0.
            this.x = elements[0];

            if (elLen > 1)
            {
                this.y = elements[1];
            }
            if (elLen > 2)
            {
                this.z = elements[2];
            }
            // Only a four-element array sets W, so a three-element array leaves W at 0 rather than
            // the 255 the named colours use.
            if (elLen == 4)
            {
                this.w = elements[3];
            }
        }

        /// <summary>
        /// Converts the byte channels R, G, B, A to floats in 0–255, so new Pixel(Color.Red) equals
        /// Pixel.Red, since both are (255, 0, 0, 255).
        /// </summary>
        public Pixel(Color color)
        {
            this.x = color.R;
            this.y = color.G;
            this.z = color.B;
            this.w = color.A;
        }

        /// <summary>
        /// Assigns every field directly, so no : this() is needed. Values are not range-checked, so
        /// channels may fall outside 0–255.
        /// </summary>
        public Pixel(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        /// <summary>
        /// Pixel is a struct, so setting X on a local copy of a pixel leaves the value it was
        /// copied from unchanged.
        /// </summary>
        public float X
        {
            get
            {
                return this.x;
            }
            set
            {
                this.x = value;
            }
        }

        public float Y
        {
            get
            {
                return this.y;
            }
            set
            {
                this.y = value;
            }
        }

        public float Z
        {
            get
            {
                return this.z;
            }
            set
            {
                this.z = value;
            }
        }

        public float W
        {
            get
            {
                return this.w;
            }
            set
            {
                this.w = value;
            }
        }

        /// <summary>
        /// Compares all four channels as exact floats. A channel holding NaN makes the pixel
        /// unequal even to itself, while 0 and -0 compare equal.
        /// </summary>
        public static bool operator == (Pixel lhs, Pixel rhs)
        {
            return lhs.x == rhs.x &&
                    lhs.y == rhs.y &&
                    lhs.z == rhs.z &&
                    lhs.w == rhs.w;
        }

        public static bool operator !=(Pixel lhs, Pixel rhs)
        {
            return !(lhs == rhs);
        }

        /// <summary>
        /// Only a boxed Pixel can match. Any other type, including a System.Drawing.Color with the
        /// same channels, returns false before the channels are compared.
        /// </summary>
        public override bool Equals(object other)
        {
            bool result = false;
            if (other == null)
            {
                return result;
            }
            Type otherType = other.GetType();
            Type thisType = this.GetType();
            if (otherType == thisType)
            {
                result = this == ((Pixel)(other));
            }
            return result;
        }

        /// <summary>
        /// XORs the channel hashes, so equal pixels hash alike. Pixels whose channels are the same
        /// values in another order also collide; for example, (1, 2, 0, 0) and (2, 1, 0, 0) give
        /// the same hash.
        /// </summary>
        public override int GetHashCode()
        {
            return this.x.GetHashCode() ^ this.y.GetHashCode() ^ this.z.GetHashCode() ^ this.w.GetHashCode();
        }

        public override String ToString()
        {
            // String.Format without a provider uses the current culture, so the decimal separator
            // in the output can differ between machines.
            return String.Format("Pixel(X={0}, Y={1}, Z={2}, W={3})", this.x, this.y, this.z, this.w);
        }

        /// <summary>
        /// Each named colour returns a fresh value. The local is declared without initialization,
        /// and C# allows returning it only because all four fields are assigned first. Every named
        /// colour uses W=255.
        /// </summary>
        public static Pixel Black
        {
            get
            {
                Pixel result;
                result.x = 0;
                result.y = 0;
                result.z = 0;
                result.w = 255;
                return result;
            }
        }

        /// <summary>
        /// Silver uses 192 on the first three channels, and Gray uses 128.
        /// </summary>
        public static Pixel Silver
        {
            get
            {
                Pixel result;
                result.x = 192;
                result.y = 192;
                result.z = 192;
                result.w = 255;
                return result;
            }
        }

        public static Pixel Gray
        {
            get
            {
                Pixel result;
                result.x = 128;
                result.y = 128;
                result.z = 128;
                result.w = 255;
                return result;
            }
        }

        public static Pixel White
        {
            get
            {
                Pixel result;
                result.x = 255;
                result.y = 255;
                result.z = 255;
                result.w = 255;
                return result;
            }
        }

        /// <summary>
        /// Maroon, Purple, DarkGreen, Olive, Navy and Teal use 128 where Red, Fuchsia, Green,
        /// Yellow, Blue and Aqua use 255 on the same channels.
        /// </summary>
        public static Pixel Maroon
        {
            get
            {
                Pixel result;
                result.x = 128;
                result.y = 0;
                result.z = 0;
                result.w = 255;
                return result;
            }
        }

        public static Pixel Red
        {
            get
            {
                Pixel result;
                result.x = 255;
                result.y = 0;
                result.z = 0;
                result.w = 255;
                return result;
            }
        }

        public static Pixel Purple
        {
            get
            {
                Pixel result;
                result.x = 128;
                result.y = 0;
                result.z = 128;
                result.w = 255;
                return result;
            }
        }

        public static Pixel Fuchsia
        {
            get
            {
                Pixel result;
                result.x = 255;
                result.y = 0;
                result.z = 255;
                result.w = 255;
                return result;
            }
        }

        public static Pixel DarkGreen
        {
            get
            {
                Pixel result;
                result.x = 0;
                result.y = 128;
                result.z = 0;
                result.w = 255;
                return result;
            }
        }

        /// <summary>
        /// Pixel.Green is (0, 255, 0), which matches System.Drawing's Color.Lime, while Color.Green
        /// is (0, 128, 0), so new Pixel(Color.Green) does not equal Pixel.Green.
        /// </summary>
        public static Pixel Green
        {
            get
            {
                Pixel result;
                result.x = 0;
                result.y = 255;
                result.z = 0;
                result.w = 255;
                return result;
            }
        }

        public static Pixel Olive
        {
            get
            {
                Pixel result;
                result.x = 128;
                result.y = 128;
                result.z = 0;
                result.w = 255;
                return result;
            }
        }

        public static Pixel Yellow
        {
            get
            {
                Pixel result;
                result.x = 255;
                result.y = 255;
                result.z = 0;
                result.w = 255;
                return result;
            }
        }

        public static Pixel Navy
        {
            get
            {
                Pixel result;
                result.x = 0;
                result.y = 0;
                result.z = 128;
                result.w = 255;
                return result;
            }
        }

        public static Pixel Blue
        {
            get
            {
                Pixel result;
                result.x = 0;
                result.y = 0;
                result.z = 255;
                result.w = 255;
                return result;
            }
        }

        public static Pixel Teal
        {
            get
            {
                Pixel result;
                result.x = 0;
                result.y = 128;
                result.z = 128;
                result.w = 255;
                return result;
            }
        }

        public static Pixel Aqua
        {
            get
            {
                Pixel result;
                result.x = 0;
                result.y = 255;
                result.z = 255;
                result.w = 255;
                return result;
            }
        }


    }

    [System.Diagnostics.DebuggerDisplay("ChromaAmount={ChromaAmount}, MaxDifference={MaxDifference}, Hysteresis={Hysteresis}")]
    public partial class ColorThresholdParams
    {
        /// <summary>
        /// Holds an all-zero Pixel until the constructor or RgbColor assigns one.
        /// </summary>
        private Pixel m_rgbColor = new BravaRex.Pixel();

        private float m_chromaAmount;

        private float m_maxDifference;

        private float m_hysteresis;

        /// <summary>
        /// Stores the four values exactly as given, with no range checks on the floats.
        /// </summary>
        public ColorThresholdParams(Pixel rgbColor, float chromaAmount, float maxDifference, float hysteresis)
        {
            this.m_rgbColor = rgbColor;
            this.m_chromaAmount = chromaAmount;
            this.m_maxDifference = maxDifference;
            this.m_hysteresis = hysteresis;
        }

        /// <summary>
        /// Tolerates nulls: two nulls are equal, a null and a non-null are unequal, and otherwise
        /// the instance Equals decides.
        /// </summary>
        public static bool Equals(BravaRex.ColorThresholdParams lhs, BravaRex.ColorThresholdParams rhs)
        {
            return (lhs == null) ? (rhs == null) : lhs.Equals(rhs);
        }

        /// <summary>
        /// The colour goes through Pixel.Equals, where a NaN channel never matches. The three
        /// floats go through float.Equals, which treats NaN as equal to NaN, so two settings
        /// holding NaN there still match.
        /// </summary>
        public bool Equals(BravaRex.ColorThresholdParams other)
        {
            if (other == null)
            {
                return false;
            }
            return ((m_rgbColor.Equals(other.m_rgbColor)
                        && (m_chromaAmount.Equals(other.m_chromaAmount)
                            && (m_maxDifference.Equals(other.m_maxDifference)
                                && (m_hysteresis.Equals(other.m_hysteresis))))));
        }

        /// <summary>
        /// Requires the exact runtime type, so an instance of a derived class never equals a base
        /// instance, even with identical values.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            Type t = obj.GetType();
            if (this.GetType() != t)
            {
                return false;
            }
            BravaRex.ColorThresholdParams rhs = ((BravaRex.ColorThresholdParams)(obj));
            return this.Equals(rhs);
        }

        public override int GetHashCode()
        {
            // XORs the same four fields that Equals compares. Because the setters change these
            // fields, an instance must not be changed while it is a key in a hash-based
            // collection.
            return m_chromaAmount.GetHashCode() ^ m_maxDifference.GetHashCode() ^ m_hysteresis.GetHashCode() ^ this.m_rgbColor.GetHashCode();
        }

        public float ChromaAmount
        {
            get
            {
            	return m_chromaAmount;
            }
            set
            {
                this.m_chromaAmount = value;
            }
        }

        public float Hysteresis
        {
            get
            {
            	return m_hysteresis;
            }
            set
            {
                this.m_hysteresis = value;
            }
        }

        public float MaxDifference
        {
            get
            {
            	return m_maxDifference;
            }
            set
            {
                this.m_maxDifference = value;
            }
        }

        public BravaRex.Pixel RgbColor
        {
            get
            {
            	return m_rgbColor;
            }
            set
            {
                this.m_rgbColor = value;
            }
        }

        /// <summary>
        /// Copies all four fields from rhs into this existing instance, so every reference to this
        /// object sees the new values. rhs must not be null.
        /// </summary>
        public void op_Assign(BravaRex.ColorThresholdParams rhs)
        {
            this.m_rgbColor = rhs.m_rgbColor;
            this.m_chromaAmount = rhs.m_chromaAmount;
            this.m_maxDifference = rhs.m_maxDifference;
            this.m_hysteresis = rhs.m_hysteresis;
        }
    }

    /// <summary>
    /// Holds one selriren.COMModel pointer. isDataOwner decides whether this handle frees it, and
    /// disposed blocks further use of it.
    /// </summary>
    public abstract class NativeHandle2 : IDisposable
    {
        private unsafe selriren.COMModel* ptr = null;
        private bool disposed = false;
        private bool isDataOwner = false;

        /// <summary>
        /// Frees the native object only when this handle owns it, through Module1.DestructCOMModel
        /// and then Module1.delete. It clears the pointer in every case, so a second call finds
        /// null and does nothing.
        /// </summary>
        private unsafe void doDispose()
        {
            selriren.COMModel* p = ptr;
            if (p != null && isDataOwner == true)
            {
                global::Module1.DestructCOMModel(p);
                global::Module1.delete(p , 8);
            }
            ptr = null;
        }

        /// <summary>
        /// SetPtr, GetNativePtr, GetNativeRef and Handle call this first, so using any of them
        /// after Dispose() throws ObjectDisposedException carrying the runtime type name.
        /// </summary>
        protected void AssertDisposed()
        {
            if (this.disposed == true)
            {
                throw new ObjectDisposedException(this.GetType().Name);
            }
        }

        /// <summary>
        /// Replaces the held pointer, freeing the old one only if this handle owned it, it is
        /// non-null and it differs from new_ptr. For example, a handle owning A given SetPtr(B,
        /// false) frees A and borrows B, while SetPtr(A, false) keeps A alive but gives up
        /// ownership of it.
        /// </summary>
        internal unsafe void SetPtr(selriren.COMModel* new_ptr , bool owner )
        {
            this.AssertDisposed();
            var old_ptr = this.ptr;

            // The free test reads isDataOwner before it is overwritten, so it uses the ownership
            // that applied to the old pointer.
            this.ptr = new_ptr;
            if (this.isDataOwner &&
                old_ptr != new_ptr &&
                old_ptr != null)
            {
                global::Module1.DestructCOMModel(old_ptr);
                global::Module1.delete(old_ptr, 8);
            }
            this.isDataOwner = owner;
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public unsafe NativeHandle2(System.IntPtr ptr, bool ownData)
        {
            // Takes the address as given. With ownData true, this handle frees the native object
            // when it is disposed, finalized or given another pointer through SetPtr.
            this.ptr = (selriren.COMModel*)ptr.ToPointer();
            this.disposed = false;
            this.isDataOwner = ownData;
        }

        internal unsafe NativeHandle2(selriren.COMModel* own, bool isDataOwner)
        {
            this.ptr = own;
            this.disposed = false;
            this.isDataOwner = isDataOwner;
        }

        /// <summary>
        /// The single-argument form always takes ownership of the pointer.
        /// </summary>
        internal unsafe NativeHandle2(selriren.COMModel* own)
        {
            this.ptr = own;
            this.disposed = false;
            this.isDataOwner = true;
        }

        internal bool IsDataOwner
        {
            get
            {
                return this.isDataOwner;
            }
        }

        /// <summary>
        /// GetNativePtr and GetNativeRef return the same pointer after the same disposed check.
        /// </summary>
        internal unsafe selriren.COMModel* GetNativePtr()
        {
            this.AssertDisposed();
            return this.ptr;
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        internal unsafe selriren.COMModel* GetNativeRef()
        {
            this.AssertDisposed();
            return this.ptr;
        }

        private void doAssign()
        {
            this.disposed = true;
            this.doDispose();
        }


        /// <summary>
        /// Returns the raw address, which stays valid only while the native object has not been
        /// freed by whichever handle owns it.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public unsafe System.IntPtr Handle
        {
            get
            {
                this.AssertDisposed();
                return new System.IntPtr(this.ptr);
            }
        }

        /// <summary>
        /// Becomes true only through Dispose(). The finalizer path frees owned native data without
        /// setting this flag.
        /// </summary>
        public bool IsDisposed
        {
            get
            {
                return this.disposed;
            }
        }

        /// <summary>
        /// legacyOnly is true when called from Dispose() and false from the finalizer. Both paths
        /// free owned native data, but only the true path marks the handle disposed.
        /// </summary>
        [ System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions ]
        protected virtual void Dispose(bool legacyOnly)
        {
            if (legacyOnly)
            {
                this.disposed = true;
                this.doDispose();
            }
            else
            {
                this.doDispose();
            }
        }
        
        /// <summary>
        /// Runs only if Dispose() was never called, so owned native memory is still released.
        /// </summary>
        ~NativeHandle2()
        {
            Dispose(false);
        }

        /// <summary>
        /// SuppressFinalize runs after the native data is freed, so the finalizer does not run
        /// again for this handle.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }


    }

    /// <summary>
    /// Adds no state; it passes each constructor form on to NativeHandle2 unchanged.
    /// </summary>
    public abstract class NativeHandleBase : NativeHandle2
    {
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public NativeHandleBase(System.IntPtr ptr, bool ownData)
        : base(ptr,ownData)
        {
        }

        internal unsafe NativeHandleBase(selriren.COMModel* own, bool isDataOwner)
        : base(own, isDataOwner)
        {
        }

        internal unsafe NativeHandleBase(selriren.COMModel* own)
        : base(own)
        {
        }

	}

    public abstract class ComModelBase : NativeHandleBase
    {
        /// <summary>
        /// Always takes ownership of native.
        /// </summary>
        internal unsafe ComModelBase(selriren.COMModel* native)
        : base(native)
        {
        }

        /// <summary>
        /// Accepts any NativeHandle2 as the other side. Two null pointers are equal, two non-null
        /// pointers are compared by Module1.TestCOMModelEqual, and a null against a non-null
        /// pointer is unequal. It throws ObjectDisposedException if either handle is disposed,
        /// because both go through AssertDisposed.
        /// </summary>
        public override unsafe bool Equals(object other)
        {
            this.AssertDisposed();
            if (other == null)
            {
                return false;
            }
            var that =  other as NativeHandle2;

            if (that == null)
            {
                return false;
            }
            else
            {

                if (this.GetNativePtr() == null && that.GetNativePtr() == null)
                {
                    return true;
                }
                else if (this.GetNativePtr() != null && that.GetNativePtr() != null)
                {
                    var thisPtr =  this.GetNativeRef();
                    var thatPtr = that.GetNativeRef();

                    bool equal = global::Module1.TestCOMModelEqual(thisPtr,thatPtr);
                    // KeepAlive keeps either wrapper from being finalized, which would free its
                    // owned native object, while the native comparison is still using the
                    // pointers.
                    GC.KeepAlive(this);
                    GC.KeepAlive(that);
                    return equal;
                }
                else
                {
                    GC.KeepAlive(this);
                    return false;  
                }
     
            }
        }

        public override int GetHashCode()
        {
            this.AssertDisposed();
            // Depends only on the runtime type, so the hash does not change when the native
            // contents change and equal objects of the same type always share it. The cost is that
            // every instance of a type falls in one hash bucket.
            return this.GetType().GetHashCode();
        }
    }
    public partial class COMModel : ComModelBase
    {
        /// <summary>
        /// Tolerates nulls in the same way as ColorThresholdParams.Equals.
        /// </summary>
        public static bool Equals(BravaRex.COMModel lhs, BravaRex.COMModel rhs)
        {
            return (lhs == null) ? (rhs == null) : lhs.Equals(rhs);
        }

        /// <summary>
        /// Gives false for a null other. A null pointer on either side counts as equal only when
        /// both pointers are null; otherwise Module1.TestCOMModelEqual decides.
        /// </summary>
        public unsafe bool Equals(BravaRex.COMModel other)
        {
            this.AssertDisposed();

            bool result;
            if (other == null)
            {
                result = false;;
            }
            else
            {
                selriren.COMModel* thisPtr =  this.GetNativeRef();
                selriren.COMModel* otherPtr = other.GetNativeRef();

                result = (thisPtr == null || otherPtr == null) ? thisPtr == otherPtr : global::Module1.TestCOMModelEqual(thisPtr, otherPtr);
            }
            GC.KeepAlive(this);
			if ( other != null)
				GC.KeepAlive(other);
                
            return result;
        }

        /// <summary>
        /// Narrower than the base override: it accepts only an exact COMModel runtime type before
        /// calling the typed Equals.
        /// </summary>
        public override bool Equals(object obj)
        {
            this.AssertDisposed();

            if (obj == null)
            {
                return false;
            }
            Type t = obj.GetType();
            if (this.GetType() != t)
            {
                return false;
            }
            return this.Equals((BravaRex.COMModel)(obj));
        }

        /// <summary>
        /// The result depends on who owns rhs's data. If rhs owns it, Module1.CopyCOMModel is
        /// called with rhs's pointer and then this handle's pointer, and this handle keeps its own
        /// pointer and ownership.
        /// </summary>
        public unsafe void op_Assign(COMModel rhs)
        {
            this.AssertDisposed();

            if (rhs.IsDataOwner == true)
            {
                var rhsPtr = rhs.GetNativeRef();
                var thisPtr = this.GetNativeRef();
                global::Module1.CopyCOMModel(rhsPtr, thisPtr);
            }
            else
            {
                // If rhs only borrows, SetPtr with owner false frees any object this handle owned,
                // and both handles then share a pointer whose lifetime belongs to some other
                // owner.
                this.SetPtr(rhs.GetNativePtr() , false );
            }
        }
    }
    /// <summary>
    /// Uses the same ownership, disposal and finalizer rules as NativeHandle2, for
    /// selriren.COMModelFull pointers, which it releases through Module1.DestructCOMModelFull and
    /// then Module1.delete.
    /// </summary>
    public abstract class NativeFullHandle : IDisposable
    {
        private unsafe selriren.COMModelFull* ptr = null;
        private bool disposed = false;
        private bool isDataOwner = false;

        private unsafe void doDispose()
        {
            selriren.COMModelFull* p = ptr;
            if (p != null && isDataOwner == true)
            {
                global::Module1.DestructCOMModelFull(p);
                global::Module1.delete(p , 8);
            }
            ptr = null;
        }

        protected void AssertDisposed()
        {
            if (this.disposed == true)
            {
                throw new ObjectDisposedException(this.GetType().Name);
            }
        }

        /// <summary>
        /// Follows the same replacement rule as NativeHandle2.SetPtr: the previous pointer is freed
        /// only when it was owned, is non-null and differs from new_ptr, and ownership is updated
        /// last.
        /// </summary>
        internal unsafe void SetPtr(selriren.COMModelFull* new_ptr , bool owner )
        {
            this.AssertDisposed();
            var old_ptr = this.ptr;

            this.ptr = new_ptr;
            if (this.isDataOwner &&
                old_ptr != new_ptr &&
                old_ptr != null)
            {
                global::Module1.DestructCOMModelFull(old_ptr);
                global::Module1.delete(old_ptr, 8);
            }
            this.isDataOwner = owner;
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public unsafe NativeFullHandle(System.IntPtr ptr, bool ownData)
        {
            this.ptr = (selriren.COMModelFull*)ptr.ToPointer();
            this.disposed = false;
            this.isDataOwner = ownData;
        }

        internal unsafe NativeFullHandle(selriren.COMModelFull* own, bool isDataOwner)
        {
            this.ptr = own;
            this.disposed = false;
            this.isDataOwner = isDataOwner;
        }

        /// <summary>
        /// The single-argument form always takes ownership of the pointer.
        /// </summary>
        internal unsafe NativeFullHandle(selriren.COMModelFull* own)
        {
            this.ptr = own;
            this.disposed = false;
            this.isDataOwner = true;
        }

        internal bool IsDataOwner
        {
            get
            {
                return this.isDataOwner;
            }
        }

        internal unsafe selriren.COMModelFull* GetNativePtr()
        {
            this.AssertDisposed();
            return this.ptr;
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        internal unsafe selriren.COMModelFull* GetNativeRef()
        {
            this.AssertDisposed();
            return this.ptr;
        }

        private void doAssign()
        {
            this.disposed = true;
            this.doDispose();
        }


        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public unsafe System.IntPtr Handle
        {
            get
            {
                this.AssertDisposed();
                return new System.IntPtr(this.ptr);
            }
        }

        public bool IsDisposed
        {
            get
            {
                return this.disposed;
            }
        }

        /// <summary>
        /// As in NativeHandle2, both values of legacyOnly free owned data, but only true marks the
        /// handle disposed.
        /// </summary>
        [ System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions ]
        protected virtual void Dispose(bool legacyOnly)
        {
            if (legacyOnly)
            {
                this.disposed = true;
                this.doDispose();
            }
            else
            {
                this.doDispose();
            }
        }
        
        ~NativeFullHandle()
        {
            Dispose(false);
        }

        /// <summary>
        /// Frees owned data first, then stops the finalizer from running.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }


    }

    /// <summary>
    /// Adds no state; it passes each constructor form on to NativeFullHandle unchanged.
    /// </summary>
    public abstract class NativeFullHandleBase : NativeFullHandle
    {
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public NativeFullHandleBase(System.IntPtr ptr, bool ownData)
        : base(ptr,ownData)
        {
        }

        internal unsafe NativeFullHandleBase(selriren.COMModelFull* own, bool isDataOwner)
        : base(own, isDataOwner)
        {
        }

        internal unsafe NativeFullHandleBase(selriren.COMModelFull* own)
        : base(own)
        {
        }

	}

    public abstract class ComModelFullBase : NativeFullHandleBase
    {
        internal unsafe ComModelFullBase(selriren.COMModelFull* native)
        : base(native)
        {
        }

        /// <summary>
        /// Applies the same null/non-null rules as ComModelBase.Equals to any NativeFullHandle,
        /// comparing non-null pointers with Module1.TestCOMModelFullEqual while both wrappers are
        /// kept alive.
        /// </summary>
        public override unsafe bool Equals(object other)
        {
            this.AssertDisposed();
            if (other == null)
            {
                return false;
            }
            var that =  other as NativeFullHandle;

            if (that == null)
            {
                return false;
            }
            else
            {

                if (this.GetNativePtr() == null && that.GetNativePtr() == null)
                {
                    return true;
                }
                else if (this.GetNativePtr() != null && that.GetNativePtr() != null)
                {
                    var thisPtr =  this.GetNativeRef();
                    var thatPtr = that.GetNativeRef();

                    bool equal = global::Module1.TestCOMModelFullEqual(thisPtr,thatPtr);
                    GC.KeepAlive(this);
                    GC.KeepAlive(that);
                    return equal;
                }
                else
                {
                    GC.KeepAlive(this);
                    return false;  
                }
     
            }
        }

        public override int GetHashCode()
        {
            this.AssertDisposed();
            // Uses a type-only hash, so it stays consistent with Equals however the native
            // contents change.
            return this.GetType().GetHashCode();
        }
    }
    public partial class COMModelFull : ComModelFullBase
    {
        public static bool Equals(BravaRex.COMModelFull lhs, BravaRex.COMModelFull rhs)
        {
            return (lhs == null) ? (rhs == null) : lhs.Equals(rhs);
        }

        /// <summary>
        /// Gives false for a null other; otherwise two null pointers are equal, a single null
        /// pointer is unequal, and Module1.TestCOMModelFullEqual decides the rest.
        /// </summary>
        public unsafe bool Equals(BravaRex.COMModelFull other)
        {
            this.AssertDisposed();

            bool result;
            if (other == null)
            {
                result = false;;
            }
            else
            {
                selriren.COMModelFull* thisPtr =  this.GetNativeRef();
                selriren.COMModelFull* otherPtr = other.GetNativeRef();

                result = (thisPtr == null || otherPtr == null) ? thisPtr == otherPtr : global::Module1.TestCOMModelFullEqual(thisPtr, otherPtr);
            }
            GC.KeepAlive(this);
			if ( other != null)
				GC.KeepAlive(other);
                
            return result;
        }

        /// <summary>
        /// Accepts only an exact COMModelFull runtime type.
        /// </summary>
        public override bool Equals(object obj)
        {
            this.AssertDisposed();

            if (obj == null)
            {
                return false;
            }
            Type t = obj.GetType();
            if (this.GetType() != t)
            {
                return false;
            }
            return this.Equals((BravaRex.COMModelFull)(obj));
        }

        /// <summary>
        /// If rhs owns its data, Module1.CopyCOMModelFull is called with rhs's pointer and then
        /// this handle's pointer. Otherwise this handle frees what it owned and borrows rhs's
        /// pointer.
        /// </summary>
        public unsafe void op_Assign(COMModelFull rhs)
        {
            this.AssertDisposed();

            if (rhs.IsDataOwner == true)
            {
                var rhsPtr = rhs.GetNativeRef();
                var thisPtr = this.GetNativeRef();
                global::Module1.CopyCOMModelFull(rhsPtr, thisPtr);
            }
            else
            {
                this.SetPtr(rhs.GetNativePtr() , false );
            }
        }
    }
    /// <summary>
    /// Holds a selriren.ConfusionTable pointer with the same owner and disposed flags as the other
    /// handles. It has no finalizer, so an owned table is released only through Dispose() or
    /// SetPtr.
    /// </summary>
    public unsafe abstract class NativeTableHandle : IDisposable
    {
        private unsafe selriren.ConfusionTable* ptr = null;
        private bool disposed = false;
        private bool isDataOwner = false;

        private unsafe void doDispose()
        {
            selriren.ConfusionTable* p = ptr;
            if (p != null && isDataOwner == true)
            {
                
                // An owned table is released with Module1.delete alone, with no destructor call
                // before it.
                global::Module1.delete(p , 328);
            }
            ptr = null;
        }

        protected void AssertDisposed()
        {
            if (this.disposed == true)
            {
                throw new ObjectDisposedException(this.GetType().Name);
            }
        }

        /// <summary>
        /// Frees the previous pointer whenever this handle owned it and it differs from new_ptr,
        /// then takes the new ownership flag.
        /// </summary>
        internal unsafe void SetPtr(selriren.ConfusionTable* new_ptr , bool owner )
        {
            this.AssertDisposed();
            var old_ptr = this.ptr;

            this.ptr = new_ptr;
            if (this.isDataOwner &&
                old_ptr != new_ptr)
            {
                global::Module1.delete(old_ptr, 328);
            }
            this.isDataOwner = owner;
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public unsafe NativeTableHandle(System.IntPtr ptr, bool ownData)
        {
            var tmp_ptr = ptr;
            this.ptr = (selriren.ConfusionTable*)tmp_ptr.ToPointer();
            this.disposed = false;
            this.isDataOwner = ownData;
        }

        internal unsafe NativeTableHandle(selriren.ConfusionTable* own, bool isDataOwner)
        {
            this.ptr = own;
            this.disposed = false;
            this.isDataOwner = isDataOwner;
        }

        internal unsafe NativeTableHandle(selriren.ConfusionTable* own)
        {
            this.ptr = own;
            this.disposed = false;
            this.isDataOwner = true;
        }

        internal bool IsDataOwner
        {
            get
            {
                return this.isDataOwner;
            }
        }

        internal unsafe selriren.ConfusionTable* GetNativePtr()
        {
            this.AssertDisposed();
            return this.ptr;
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        internal unsafe selriren.ConfusionTable* GetNativeRef()
        {
            this.AssertDisposed();
            return this.ptr;
        }

        private void doAssign()
        {
            this.disposed = true;
            this.doDispose();
        }


        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public unsafe System.IntPtr Handle
        {
            get
            {
                this.AssertDisposed();
                var ptrPtr = this.ptr;
                return new System.IntPtr( ptrPtr);
            }
        }

        public bool IsDisposed
        {
            get
            {
                return this.disposed;
            }
        }

        /// <summary>
        /// Both branches free an owned table, but only legacyOnly true marks the handle disposed.
        /// </summary>
        [ System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions ]
        protected virtual void Dispose(bool legacyOnly)
        {
            if (legacyOnly)
            {
                this.disposed = true;
                this.doDispose();
            }
            else
            {
                this.doDispose();
            }
        }
        
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }


    }

    public abstract class NativeTableHandleBase : NativeTableHandle
    {
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public NativeTableHandleBase(System.IntPtr ptr, bool ownData)
        : base(ptr,ownData)
        {
        }

        internal unsafe NativeTableHandleBase(selriren.ConfusionTable* own, bool isDataOwner)
        : base(own, isDataOwner)
        {
        }

        internal unsafe NativeTableHandleBase(selriren.ConfusionTable* own)
        : base(own)
        {
        }

	}

    /// <summary>
    /// Compares tables in the same way as ComModelBase, but through Module1.ConfusionTableIsEqual,
    /// and always takes ownership of native.
    /// </summary>
    public abstract class ConfusionTableBase : NativeTableHandleBase
    {
        internal unsafe ConfusionTableBase(selriren.ConfusionTable* native)
        : base(native)
        {
        }

        public override unsafe bool Equals(object other)
        {
            this.AssertDisposed();
            if (other == null)
            {
                return false;
            }
            var that =  other as NativeTableHandle;

            if (that == null)
            {
                return false;
            }
            else
            {

                if (this.GetNativePtr() == null && that.GetNativePtr() == null)
                {
                    return true;
                }
                else if (this.GetNativePtr() != null && that.GetNativePtr() != null)
                {
                    var thisPtr =  this.GetNativeRef();
                    var thatPtr = that.GetNativeRef();

                    // KeepAlive holds both wrappers while the native comparison reads their
                    // tables.
                    bool equal = global::Module1.ConfusionTableIsEqual(thisPtr,thatPtr);
                    GC.KeepAlive(this);
                    GC.KeepAlive(that);
                    return equal;
                }
                else
                {
                    GC.KeepAlive(this);
                    return false;  
                }
     
            }
        }

        public override int GetHashCode()
        {
            this.AssertDisposed();
            // Every ConfusionTable of one runtime type shares this hash, whatever its contents.
            return this.GetType().GetHashCode();
        }
    }
}
