/*
 * Static factories that build a NullableRef<T> for any reference type, or a SafeNullableRef<T> for
 * disposable reference types, either empty or wrapping a given value; in the one-argument
 * overloads the type argument is inferred.
 */
using System;

namespace BravaRex
{
    public class Nullable
    {
        public static NullableRef<T> Create<T>()
        where T        : class
        {
            return new NullableRef<T>();
        }

        public static NullableRef<T> Create<T>(T t)
        where T        : class
        {
            return new NullableRef<T>(t);
        }

        public static SafeNullableRef<T> CreateSafe<T>()
        where T        : class, IDisposable
        {
            return new SafeNullableRef<T>();
        }

        public static SafeNullableRef<T> CreateSafe<T>(T t)
        where T        : class, IDisposable
        {
            return new SafeNullableRef<T>(t);
        }
    }
}
