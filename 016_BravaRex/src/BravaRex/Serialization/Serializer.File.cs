using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

namespace BravaRex.Serialization
{
    /// <summary>
    /// The file half of Save and Load: a value goes to and comes from a file through the native
    /// reader and writer, one element at a time in the same order ReadInternal reads it.
    /// </summary>
    public partial class Serializer
    {
        ///<summary>
        /// Save the specified value in the given format version.
        ///</summary>
        public static unsafe void Save<T>(string filePath, T value, uint version)
        {
            if (filePath == null)
                throw new ArgumentNullException("filePath");
            if (string.IsNullOrWhiteSpace(filePath))
                throw new ArgumentException("filePath cannot be an empty string.");

            MethodInfo writeMethod = GetNativeMethod("Write", GetRootType(typeof(T)));
            NativeAtl.BinaryWriter* writer = Module1.CreateFileWriter(filePath, version);
            try
            {
                WriteInternal(writeMethod, writer, typeof(T), value);
            }
            finally
            {
                Module1.ReleaseBinaryWriter(writer);
            }
        }

        unsafe static void ReadInternal<T>(string filePath, ref T value)
        {
            MethodInfo readMethod = GetNativeMethod("Read", GetRootType(typeof(T)));
            object boxed = value;
            using (var reader = new NativeAtl.BinaryReader(File.ReadAllBytes(filePath)))
            {
                ReadInternal(readMethod, (NativeAtl.BinaryReader*)reader.Native, typeof(T), ref boxed);
            }
            value = (T)boxed;
        }

        /// <summary>
        /// Writes what ReadInternal reads: a list as its count and then its elements, an optional
        /// as a presence flag (0 for none) and then its content, anything else by its native write.
        /// </summary>
        unsafe static void WriteInternal(MethodInfo writeMethod, NativeAtl.BinaryWriter* writer, Type type, object value)
        {
            switch (GetTypeKind(type))
            {
            case TypeKind.Regular:
                writeMethod.Invoke(null, new object[] { new IntPtr(writer), value });
                break;
            case TypeKind.Optional:
                Type contentType = type.GetGenericArguments()[0];
                bool hasValue = value != null && (bool)value.GetType().GetProperty("HasValue").GetValue(value, null);
                NativeModule.WriteInt(writer, hasValue ? 1 : 0);
                if (hasValue)
                    WriteInternal(writeMethod, writer, contentType, value.GetType().GetProperty("Value").GetValue(value, null));
                break;
            case TypeKind.Array:
                Type elementType = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                var items = (System.Collections.IList)value;
                NativeModule.WriteInt(writer, items.Count);
                foreach (object item in items)
                    WriteInternal(writeMethod, writer, elementType, item);
                break;
            default:
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// The reader- or writer-pointer overload of Read or Write for the given type.
        /// </summary>
        static MethodInfo GetNativeMethod(string name, Type type)
        {
            foreach (MethodInfo method in typeof(Serializer).GetMethods(BindingFlags.Public | BindingFlags.Static))
            {
                if (method.Name != name)
                    continue;
                ParameterInfo[] parameters = method.GetParameters();
                if (parameters.Length != 2 || parameters[0].ParameterType != typeof(void*))
                    continue;
                Type target = parameters[1].ParameterType;
                if ((target.IsByRef ? target.GetElementType() : target) == type)
                    return method;
            }
            throw new NotSupportedException("Cannot serialize a " + type.Name);
        }
    }
}

/// <summary>
/// The native file writer of Save.
/// </summary>
internal static partial class Module1
{
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe NativeAtl.BinaryWriter* CreateFileWriter(string filePath, uint version);
}
