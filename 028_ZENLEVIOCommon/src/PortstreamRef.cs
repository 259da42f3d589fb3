/*
 * Wraps one value that comes either from a native stream pointer or from a managed Garmetra.Data.
 * Pointer-backed instances decode the pointer on first GarmetraData access, and managed ones
 * serialize on first DataBuffer access. A lock handle and instance id, which only the internal
 * constructor sets, are released once by Unlock, which Dispose calls.
 */
using System;
using Garmetra;

namespace ZENLEVIO.Common
{
    /// <summary>
    /// Holds one port or global-parameter value, either as a pointer into a native stream or as a
    /// managed Garmetra.Data. Instances made by Executor's lock methods keep a native lock until Unlock
    /// or Dispose.
    /// </summary>
    public class PortStreamRef : IDisposable
    {
        /// <summary>
        /// Has no type, pointer or lock, so IsEmpty is true, GarmetraData gives Garmetra.Null,
        /// DataBuffer gives null and Unlock does nothing, which lets a single instance be shared.
        /// </summary>
        public static readonly PortStreamRef Empty = new PortStreamRef(null);

        public Garmetra.Type Type
        {
            get { return type; }
        }

        public IntPtr Ptr
        {
            get { return ptr; }
        }

        public byte[] DataBuffer
        {
            get {
                // Only managed-backed instances produce bytes; pointer-backed and empty ones
                // return null.
                if (garmetraData != null && ptr == IntPtr.Zero)
                {
                    // The serialized bytes are cached, so changes made later to the Garmetra.Data
                    // object are not reflected.
                    if (dataCache == null) {
                        Garmetra.Writer writer = new Garmetra.Writer();
                        garmetraData.Type.WriteDataToBinary(writer, garmetraData);
                        dataCache = writer.ExportData();
                    }

                    return dataCache;
                }

                return null;
            }
        }

        public Garmetra.Data GarmetraData
        {
            get
            {
                if (garmetraData == null) {
                    ValidateGarmetraData();
                }
                
                return garmetraData;
            }
        }

        Garmetra.Type type;
        IntPtr ptr;
        Garmetra.Data garmetraData;

        IntPtr lockHandle;
        Int32 lockInstance;

        byte[] dataCache;

        /// <summary>
        /// The lock fields are stored even when ptr is zero, so Unlock still releases the lock for
        /// an empty result. A nonzero ptr with a null type throws, and the caller must then unlock
        /// itself.
        /// </summary>
        internal PortStreamRef(IntPtr lockHandle, Int32 lockInstance, Garmetra.Type type, IntPtr ptr)
        {
            this.lockHandle = lockHandle;
            this.lockInstance = lockInstance;

            if (ptr == IntPtr.Zero)
            {
                this.type = null;
                this.ptr = IntPtr.Zero;
            }
            else
            {
                if (type == null) {
                    throw new ArgumentNullException("type");
                }

                this.type = type;
                this.ptr = ptr;
            }

            dataCache = null;
        }

        private PortStreamRef(Garmetra.Data data)
        {
            this.lockHandle = IntPtr.Zero;
            this.lockInstance = -1;
            this.ptr = IntPtr.Zero;

            // A Garmetra NULL value is treated like null, which leaves type null so IsEmpty reads
            // true.
            if (data == null || data.TypeKind == Garmetra.TypeKind.NULL)
            {
                type = null;
                garmetraData = null;
                dataCache = null;
                return;
            }

            type = data.Type;
            garmetraData = data;
            dataCache = null;
        }

        public void Unlock()
        {
            // State is cleared before the native call, so a repeated Unlock or Dispose, even after
            // UnlockStream throws, never releases again. Afterwards GarmetraData gives
            // Garmetra.Null because ptr is zero, while IsEmpty stays false because type is kept.
            if (lockHandle != IntPtr.Zero)
            {
                IntPtr lockHandle = this.lockHandle;
                Int32 lockInstance = this.lockInstance;

                ptr = IntPtr.Zero;
                dataCache = null;
                garmetraData = null;

                this.lockHandle = IntPtr.Zero;
                this.lockInstance = -1;

                ExecutorCore.UnlockStream(lockHandle, lockInstance);
            }
        }

        public void Dispose()
        {
            Unlock();
        }

        public bool IsEmpty
        {
            get { return type == null; }
        }

        unsafe void ValidateGarmetraData()
        {
            if (garmetraData != null) {
                return;
            }

            // An empty reference reads as Garmetra.Null, so GarmetraData never returns null.
            if (ptr == IntPtr.Zero || type == null)
            {
                garmetraData = new Garmetra.Null();
                return;
            }

            // The decoded result is cached in garmetraData, so later reads do not touch the native
            // memory again.
            var reader = new Garmetra.Reader((byte*)ptr, int.MaxValue);
            garmetraData = type.ReadDataFromBinary(reader);
        }

        public static PortStreamRef FromGarmetraData(Garmetra.Data data)
        {
            if (data == null || data.TypeKind == Garmetra.TypeKind.NULL)
            {
                return Empty;
            }

            return new PortStreamRef(data);
        }

        /// <summary>
        /// No lock is attached (a zero handle), so Unlock and Dispose do nothing. A nonzero ptr
        /// with a null type throws ArgumentNullException.
        /// </summary>
        public static PortStreamRef FromStream(Garmetra.Type type, IntPtr ptr)
        {
            if (ptr == IntPtr.Zero)
            {
                return Empty;
            }

            return new PortStreamRef(IntPtr.Zero, -1, type, ptr);
        }
    }
}
