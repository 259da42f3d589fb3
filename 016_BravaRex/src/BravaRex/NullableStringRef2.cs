/*
 * Pairs a native nullable record with a managed copy of its string. Whether a value exists is
 * always asked of the native record, while the string handed out comes from the managed field, so
 * both Reset overloads update the two together.
 */
using System;
using System.Runtime.InteropServices;
namespace BravaRex
{
    internal class NullableStringRef2 : INullable<string>
    {
        private unsafe NativeAtl.NativeRecord *optional;
        private string obj;

        public virtual bool HasValue
        {
            [return: MarshalAsAttribute(UnmanagedType.U1)]
            get { unsafe { return Module1.HasNullableValue(optional); } }
        }

        public virtual void Reset()
        {
            unsafe { Module1.ResetNullable(optional); }
            obj = null;
        }

        public virtual void Reset(string value)
        {
            unsafe { Module1.ResetNullable(optional, value); }
            obj = value;
        }

        /// <summary>
        /// Throws InvalidOperationException when the native record reports no value; otherwise
        /// returns the string last passed to Reset(string).
        /// </summary>
        public virtual string Value
        {
            get
            {
                if (!HasValue) {
                    throw new InvalidOperationException("Cannot get a value from an empty NullableRef");
                }
                return obj;
            }
        }

        public unsafe NativeAtl.NativeRecord *NativeNullable
        {
            get
            {
                return optional;
            }
        }
    }
}
