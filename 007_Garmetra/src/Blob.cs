using System;

namespace Garmetra
{
    /** A Blob stores an arbitrary piece of data.

        Note that Blob save its contents as revealed in this Blob object.
        Hence, the Data is in native endianity. */
    public class Blob : Data
    {
        /** Signature of a lambda taking a pointer to data and their
            size. */
        public unsafe delegate void BlobProcessAction(byte* ptr, int size);

        // possibility A) Memory is pinned and reported by pointer
        System.IntPtr ptr;
        int size;

        // possibility B) Memory is stored in a byte array
        byte[] data;

        /** Gets pointer to the data. */
        public System.IntPtr Pointer {
            get { return ptr; }
        }

        /** Gets or sets the data as byte array. */
        public byte[] Data {
            get {
                return data;
            }
            set {
                ptr = IntPtr.Zero;
                size = 0;
                data = value;
            }
        }

        /** Data size in bytes. */
        public int Size {
            get {
                // A nonzero pointer takes precedence; the Data setter and SetData each clear the
                // other mode, so only one mode is active at a time.
                if (ptr != IntPtr.Zero) {
                    return this.size;
                } else {
                    return Data == null ? 0 : Data.Length;
                }
            }
        }

        /** Handles the blobs data by the action.
         * @param offset Data start byte position from the data begin.
         * @param size Number of bytes that should be processed by the action.
         * @param action Lambda processing the data.
         */
        public unsafe void Process(int offset, int size, BlobProcessAction action)
        {
            if (Pointer != IntPtr.Zero) {
                if (offset < 0 || offset > Size) {
                    throw new ArgumentOutOfRangeException(nameof(offset));
                }
                byte* ptr = (byte*)Pointer + offset;
                // An offset equal to Size is accepted and gives a zero-length range; e.g. Size 10,
                // offset 4, size 100 passes 6 bytes.
                action(ptr, Math.Min(size, (Size - offset)));
            } else {
                // A null or empty array never invokes the action, while pointer mode invokes it
                // even for an empty range.
                if (Data != null && Data.Length != 0)
                {
                    if (offset < 0 || offset > Data.Length)
                    {
                        throw new ArgumentOutOfRangeException(nameof(offset));
                    }
                    // fixed pins the array only while the action runs, so the action must not keep
                    // the pointer after it returns.
                    fixed (byte* ptr = Data)
                    {
                        byte* ptr2 = ptr + offset;
                        action(ptr2, Math.Min(size, data.Length - offset));
                    }
                }
            }
        }
        
        /** Handles the blobs data by the action.
         *
         * @param action Lambda processing the data.
         */
        public void Process(BlobProcessAction action)
        {
            // Covers the whole buffer from offset 0.
            Process(0, Size, action);
        }

        /** Assigns value of this object from native data.
         * @param ptr Data pointer.
         * @param size Number of bytes to read from pointer.
         */
        public void SetData(IntPtr ptr, int size)
        {
            this.ptr = ptr;
            this.size = size;
            this.data = null;
        }

        ///@{
        /// @name Create instances

        /// Create instance of type Blob.
        public Blob() : base(new BlobType()) 
        {
            this.ptr = IntPtr.Zero;
            this.size = 0;
            // An empty array rather than null, so Size reports 0.
            this.data = new byte[0];
        }

        /// @ref Blob() that applies the `type`.
        public Blob(Type type) : base(type) 
        {
            this.ptr = IntPtr.Zero;
            this.size = 0;
            this.data = new byte[0];
        }

        /// @ref Blob() that applies the array of bytes.
        public Blob(byte[] value) : base(new BlobType())
        {
            this.ptr = IntPtr.Zero;
            this.size = 0;
            this.data = value;
        }

        internal Blob(Type type, byte[] value) : base(type)
        {
            this.ptr = IntPtr.Zero;
            this.size = 0;
            this.data = value;
        }

        internal Blob(Type type, IntPtr ptr, int size) : base(type)
        {
            this.ptr = ptr;
            this.size = size;
            this.data = null;
        }
        ///@}

        public override TypeKind TypeKind {
            get { return TypeKind.BLOB; }
        }

        public override bool Equals(Data other)
        {
            if (other == null)
                return false;
            if (other.TypeKind != TypeKind.BLOB)
                return false;

            Blob o = other.asBlob();
            // Sizes are checked first so the loop below stays inside o.data.
            if (this.Size != o.Size)
                return false;
            // In pointer mode only the addresses are compared, not the bytes, so two blobs over
            // different buffers with the same content are unequal, and a pointer blob never equals
            // an array blob.
            if (this.ptr != o.ptr)
                return false;
            if (this.ptr == IntPtr.Zero)
            {
                if (this.data == null || o.data == null)
                    return false;
                for (int i = 0; i < this.data.Length; i++)
                {
                    if (this.data[i] != o.data[i])
                        return false;
                }
            }
            return true;
        }

        /// <inheritdoc cref="Data.asBlob()"/>
        public override Blob asBlob() { return this; }

        /// <inheritdoc cref="Data.CloneDepth()"/>
        public override Data CloneDepth()
        {
            if (this.ptr != IntPtr.Zero) {
                // Copies this.size bytes out of native memory, so the result no longer depends on
                // the native buffer staying valid.
                byte[] blob = new byte[this.size];
                System.Runtime.InteropServices.Marshal.Copy(
                    this.ptr, blob, 0, this.size);
                return new Blob(this.Type.Clone(), blob);
            } else {
                return this.Clone();
            }
        }

        public override Data Clone()
        {
            if (this.ptr != IntPtr.Zero) {
                // Clone in pointer mode shares the same native memory; only CloneDepth copies the
                // bytes into a managed array.
                return new Blob(this.Type.Clone(), this.ptr, this.size);
            } else {
                if (this.data == null) {
                    return new Blob(this.Type.Clone(), this.data);
                } else {
                    byte[] blob = new byte[this.data.Length];
                    Array.Copy(data, blob, this.data.Length);
                    return new Blob(this.Type.Clone(), blob);
                }
            }
        }

        /** String presentation of a Blob is `[size]`. */
        public override string ToString()
        {
            return "[" + Size + "]";
        }

        public override bool TryAssignFrom(Data other)
        {
            if (other is Blob)
            {
                Blob b = other.asBlob();
                if (b.ptr != IntPtr.Zero)
                {
                    // A pointer source is shared, not copied.
                    this.ptr = b.ptr;
                    this.size = b.size;
                    this.data = null;
                }
                else {
                    this.ptr = IntPtr.Zero;
                    this.size = 0;
                    if (b.data != null) {
                        // The existing array is reused when lengths match, so anyone holding the
                        // array from Data sees the new bytes; otherwise a fresh array is
                        // allocated.
                        if (this.data == null ||
                                this.data.Length != b.data.Length)
                        {
                            this.data = new byte[b.data.Length];
                        }
                        Array.Copy(b.data, this.data, b.data.Length);
                    } else {
                        this.data = null;
                    }
                }
                return true;
            }
            return false;
        }
    }
}
