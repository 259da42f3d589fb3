using System;
using System.Reflection;
using System.IO;
using System.Collections.Generic;
using System.Collections;
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace BravaRex.Serialization
{
    #region Serializer
    ///<summary>
    /// Contains various serialization methods.
    ///</summary>
    public partial class Serializer
    {
        #region RTTI
        /// <summary>
        /// Builds the type name used to pick the native read and write entry points. Primitives get
        /// fixed names. Lists and arrays get the element name plus "Array", and optionals get the
        /// content name plus "*". Names nest, so IList&lt;INullable&lt;double&gt;&gt; gives
        /// "Double*Array", and float[] gives "RealArray".
        /// </summary>
        internal static string GetDataTypeName(Type type)
        {
            if (typeof(int).Equals(type))
                return "Integer";
            else if (typeof(float).Equals(type))
                return "Real";
            else if (typeof(long).Equals(type))
                return "Long";
            else if (typeof(double).Equals(type))
                return "Double";
            else if (typeof(bool).Equals(type))
                return "Bool";
            else
            {
                var kind = GetTypeKind(type);
                switch (kind)
                {
                case TypeKind.Array:
                    {
                        var dataContentSuffix = "Array";
                        // A CLR array takes its element type from GetElementType. A generic list
                        // takes it from its first type argument.
                        var elementType = type.IsArray ? GetDataTypeName(type.GetElementType()) : GetDataTypeName(type.GetGenericArguments()[0]);
                        return elementType + dataContentSuffix;
                    }
                case TypeKind.Optional:
                    {
                        var dataContentSuffix = "*";
                        var contentType = type.GetGenericArguments()[0];
                        return GetDataTypeName(contentType) + dataContentSuffix;
                    }
                default:
                    // Every other type uses its plain CLR name, so a generic type that is neither
                    // a list nor an optional keeps its arity suffix, as in "Name`1".
                    return type.Name;
                }
            }
        }
        #endregion
        #region Helpers
        #region ReadInternal
        /// <summary>
        /// Reads one value of the given type from the native reader, recursing into optional
        /// contents and list elements. The stream is consumed in order, so each branch must read
        /// exactly the items it was written with, or everything after it goes out of step. When
        /// value is non-null, it is filled in place where the type allows it, and replaced
        /// otherwise.
        /// </summary>
        unsafe static void ReadInternal(MethodInfo readMethod, NativeAtl.BinaryReader* reader, Type type, ref object value)
        {
            int arrayLength, elementCount;
            Type elementType;
            object content = null;
            object[] contentArgs;
            int index;
            object[] readMethodArgs;
            int i;
            object element = null, secondElement;
            Type[] itemType;
            PropertyInfo itemProperty;
            object validValue;
            var kind = GetTypeKind(type);
            switch (kind)
            {
            case TypeKind.Regular:
                //Invoke native read method:
                readMethodArgs = new object[2];

                // The native read method takes the reader as an IntPtr and the target as its
                // second argument. The value it reads is taken back out of that argument slot
                // after the call.
                readMethodArgs[0] = new IntPtr(reader);
                // An enum starts from a boxed Int32 0, since Activator cannot fill it through a
                // reader call. A caller-supplied non-enum value is read into directly instead of
                // allocating a new one.
                if (type.IsEnum)
                    readMethodArgs[1] = 0;
                else
                    readMethodArgs[1] = value ?? CreateInstance(type);

                //The read value is returned in readMethodArgs[1]:
                readMethod.Invoke(null, readMethodArgs);
                value = readMethodArgs[1];
                break;
            case TypeKind.Optional:
                // A leading Int32 flag marks presence: 0 means no value follows, and any other
                // number means the content comes next.
                if (Module1.ReadInt32((NativeAtl.NativeRecordI2*)reader) == 0)
                {
                    //We should only *Reset* the INullable class's internal value and not
                    //  change the reference if we are passed in an *existing* INullable class.
                    if (value == null)
                    {
                        value = CreateInstance(type);
                    }
                    else if (!type.IsValueType)
                    {
                        //Reset the contents to indicate that the value has not been set
                        type.GetMethod("Reset", BindingFlags.Public | BindingFlags.Instance, null, Type.EmptyTypes, null).Invoke(value, null);
                    }
                    else
                    {
                        // For a value-type optional such as Nullable<T>, a fresh default instance
                        // stands for "no value". Boxed values cannot be reset in place.
                        value = CreateInstance(type);
                    }
                }
                else
                {
                    // The content always starts as null, so the recursive read builds a new inner
                    // value rather than writing into anything left over from an earlier read.
                    content = null;
                    if (type.IsValueType)
                    {
                        //Read the content:
                        ReadInternal(readMethod, reader, type.GetGenericArguments()[0], ref content);
                        //Set the content as the contructor property:
                        contentArgs = new object[1];
                        contentArgs[0] = content;

                        // A value-type optional is rebuilt around the content through its
                        // one-argument constructor.
                        value = CreateInstance(type, contentArgs);
                    }
                    else
                    {
                        //Read the content:
                        ReadInternal(readMethod, reader, type.GetGenericArguments()[0], ref content);

                        if (value == null)
                        {
                            //Set the content as the contructor property:
                            value = CreateInstance(type, new object[] { content });
                        }
                        else
                        {
                            //Set the content as argument
                            type.GetMethod("Reset", BindingFlags.Public | BindingFlags.Instance, null, new Type[] { type.GetGenericArguments()[0] }, null).Invoke(value, new object[] { content });
                        }
                    }
                }
                break;
            case TypeKind.Array:
                if (type.IsArray)
                    elementType = type.GetElementType();
                else
                    elementType = type.GetGenericArguments()[0];

                var countProperty = Module1.GetCollectionCountProperty(type);
                if (countProperty == null)
                    throw new NotSupportedException();

                // The current length of a collection passed in by the caller, or 0 when there is
                // none. This decides how many elements are overwritten, removed or appended below.
                arrayLength = value == null ? 0 : (int)countProperty.GetValue(value, null);
                // The stored element count comes first in the stream, ahead of the elements.
                elementCount = Module1.ReadInt32((NativeAtl.NativeRecordI2*)reader);

                readMethodArgs = new object[1];
                if (value == null)
                {
                    // A new array is sized to the stored count up front, so every element is read
                    // through the index path. A new list starts empty (arrayLength stays 0), so
                    // every element is read through the Add path at the end.
                    if (type.IsArray)
                    {
                        value = CreateInstance(type, new object[] { elementCount });
                        arrayLength = elementCount;
                    }
                    else
                    {
                        value = CreateInstance(type);
                    }
                }
                else
                {
                    // Arrays cannot grow or shrink, so a caller-supplied array must already have
                    // exactly the stored length.
                    if (arrayLength != elementCount && ((value != null && value.GetType().IsArray) || type.IsArray))
                        throw new ArgumentException("The passed array has fixed length and the length is different than loaded element count.");
                }

                // Extra items are removed from the end back toward the front, so the remaining
                // indexes stay valid. Example: an existing list of 5 with 3 stored removes index
                // 4, then index 3, leaving a length of 3. No stream data is read here.
                if (arrayLength > elementCount)
                {
                    var removeItemMeth = type.GetMethod("RemoveAt", BindingFlags.Public | BindingFlags.Instance, null, new Type[] { typeof(int) }, null);
                    for (i = arrayLength - 1; i > elementCount - 1; i--)
                    {
                        readMethodArgs[0] = i;
                        removeItemMeth.Invoke(value, readMethodArgs);
                    }
                    arrayLength = elementCount;
                }

                // The indexer is looked up by element type and a single int index. A concrete type
                // is searched through its IList`1 interface, because its own public indexer may be
                // declared on another interface or be missing.
                itemType = new Type[] { typeof(int) };
                if (type.IsInterface)
                {
                    itemProperty = type.GetProperty("Item", BindingFlags.Instance | BindingFlags.Public, null, elementType, itemType, null);
                }
                else
                {
                    itemProperty = type.GetInterface("IList`1").GetProperty("Item", BindingFlags.Instance | BindingFlags.Public, null, elementType, itemType, null);
                }

                if (elementType.IsValueType)
                {
                    // One boxed element is created and passed to every read. The regular read
                    // replaces it with a fresh result each time, and the result is then stored at
                    // index i.
                    element = CreateInstance(elementType, new object[] { });
                    for (i = 0; i < arrayLength; i++)
                    {
                        readMethodArgs[0] = i;
                        ReadInternal(readMethod, reader, elementType, ref element);
                        itemProperty.SetValue(value, element, readMethodArgs);
                    }
                }
                else
                {
                    for (i = 0; i < arrayLength; i++)
                    {
                        readMethodArgs[0] = i;
                        // Existing reference elements are read into in place, so objects the
                        // caller already holds are updated rather than swapped out.
                        element = itemProperty.GetValue(value, readMethodArgs);
                        bool noarray = element == null;
                        ReadInternal(readMethod, reader, elementType, ref element);
                        // The result is written back only when the slot was empty and the read had
                        // to create a new object. A filled slot was already updated through its
                        // reference.
                        if (noarray)
                        {
                            itemProperty.SetValue(value, element, readMethodArgs);
                        }
                    }
                }
                // The remaining stored elements are appended after the overwritten ones. Example:
                // an existing list of 2 with 5 stored overwrites indexes 0 and 1, then adds 3 new
                // elements.
                if (arrayLength < elementCount)
                {
                    // Add is looked up on the runtime type, so an interface-typed value still
                    // resolves the concrete Add method.
                    var addMeth = value.GetType().GetMethod("Add", BindingFlags.Public | BindingFlags.Instance, null, new Type[] { elementType }, null);
                    var args = new object[1];
                    for (int j = elementCount - arrayLength; j > 0; j--)
                    {
                        // Each appended element starts from null, so it gets its own new instance
                        // and no object is shared between list entries.
                        secondElement = null;
                        ReadInternal(readMethod, reader, elementType, ref secondElement);
                        args[0] = secondElement;
                        addMeth.Invoke(value, args);
                    }
                }
                break;
            default:
                throw new NotSupportedException();
            }
        }
        #endregion


        /// <summary>
        /// Strips arrays and generic wrappers down to the innermost element type, following only
        /// the first type argument at each level. Example: List&lt;int[]&gt; gives int, and
        /// INullable&lt;IList&lt;Tensor&gt;&gt; gives Tensor.
        /// </summary>
        static Type GetRootType(Type type)
        {
            if (type == null)
                throw new ArgumentNullException("type");

            if (type.IsArray)
                return GetRootType(type.GetElementType());

            if (!type.IsGenericType)
                return type;

            var genericArgs = type.GetGenericArguments();
            return GetRootType(genericArgs[0]);

        }

        /// <summary>
        /// How ReadInternal treats a type: Regular calls the native read method directly, Array
        /// reads a count and then the elements, and Optional reads a presence flag and then the
        /// content.
        /// </summary>
        enum TypeKind
        {
            Regular = 0,
            Array,
            Optional
        }

        static TypeKind GetTypeKind(Type type)
        {
            if (type.IsGenericType)
            {
                // && binds tighter than ||, so this matches an interface named like IList<>
                // itself, or any generic type that implements an interface of that name. Names are
                // compared without the type argument, so any IList<T> matches.
                if (type.IsInterface && type.Name.Equals(typeof(IList<int>).Name) || type.GetInterface(typeof(IList<int>).Name) != null)
                    return TypeKind.Array;
                // The list test runs first, so a generic type that is both a list and an optional
                // is treated as a list. Nullable<T> is matched by name because it implements
                // neither interface.
                if (type.IsInterface && type.Name.Equals(typeof(INullable<int>).Name) || type.GetInterface(typeof(INullable<int>).Name) != null || type.Name.Equals(typeof(Nullable<int>).Name))
                    return TypeKind.Optional;
            }
            // Plain arrays are not generic, so they fall through to this check rather than the
            // IList test above.
            if (type.IsArray)
                return TypeKind.Array;
            return TypeKind.Regular;
        }

        /// <summary>
        /// Creates instances for the reader, including concrete types for the interface types that
        /// appear in signatures.
        /// </summary>
        static object CreateInstance(Type type, params object[] args)
        {
            if (type.IsArray)
            {
                // A single int argument is taken as an array length. Any other argument list is
                // passed to the array type's constructor.
                if (args.Length == 1 && args[0].GetType().Equals(typeof(int)))
                    return Array.CreateInstance(type.GetElementType(), (int)args[0]);
                else
                    return Activator.CreateInstance(type, args);
            }
            else if (type.IsInterface && type.IsGenericType)
            {
                var contentType = type.GetGenericArguments()[0];
                // Content that implements IDisposable gets the Safe container variants. Other
                // content gets the plain List<T> or NullableRef<T>.
                var disposable = contentType.GetInterface(typeof(IDisposable).Name) != null;
                if (type.Name.Equals(typeof(IList<int>).Name))
                {
                    if (disposable)
                    {
                        var list = typeof(SafeList<IDisposable>).GetGenericTypeDefinition();
                        return Activator.CreateInstance(list.MakeGenericType(contentType), args);
                    }
                    else
                    {
                        var list = typeof(List<int>).GetGenericTypeDefinition();
                        return Activator.CreateInstance(list.MakeGenericType(contentType), args);
                    }
                }
                else if (type.Name.Equals(typeof(INullable<int>).Name))
                {
                    if (disposable)
                    {
                        var list = typeof(SafeNullableRef<IDisposable>).GetGenericTypeDefinition();
                        return Activator.CreateInstance(list.MakeGenericType(contentType), args);
                    }
                    else
                    {
                        var list = typeof(NullableRef<object>).GetGenericTypeDefinition();
                        return Activator.CreateInstance(list.MakeGenericType(contentType), args);
                    }
                }
            }

            // Used for concrete types, and for any generic interface that is neither a list nor an
            // optional.
            return Activator.CreateInstance(type, args);
        }
        #endregion

        #region Public methods
        ///<summary>
        /// Save the specified value.
        ///</summary>
        public static void Save<T>(string filePath, T value)
        {
            Save<T>(filePath, value, 2u);
        }

        ///<summary>
        /// Load the value from the specified file.
        ///</summary>
        ///<exception cref="ArgumentNullException">
        /// <para>filePath is null.</para>
        ///</exception>
        ///<exception cref="ArgumentException">
        /// <para>filePath is an empty string.</para>
        ///</exception>
        ///<exception cref="FileNotFoundException">
        /// <para>The file with the specified filePath was not found.</para>
        ///</exception>
        public static T Load<T>(string filePath)
        {
            if (filePath == null)
                throw new ArgumentNullException("filePath");

            // Null is checked first so that it gets an ArgumentNullException. Whitespace-only
            // paths are then rejected as empty.
            if (string.IsNullOrWhiteSpace(filePath))
                throw new ArgumentException("filePath cannot be an empty string.");

            T result = default(T);
            // The existence check runs before any read, so a missing file fails fast with the path
            // and the requested type name.
            if (!File.Exists(filePath))
                throw new FileNotFoundException("Cannot load a " + typeof(T).Name, filePath);

            ReadInternal<T>(filePath, ref result);
            return result;
        }

        ///<summary>
        /// Load the value from the specified file.
        ///</summary>
        ///<exception cref="ArgumentNullException">
        /// <para>filePath is null.</para>
        ///</exception>
        ///<exception cref="ArgumentException">
        /// <para>filePath is an empty string.</para>
        ///</exception>
        ///<exception cref="FileNotFoundException">
        /// <para>The file with the specified filePath was not found.</para>
        ///</exception>
        public static void Load<T>(string filePath, IList<T> value)
        {
            if (filePath == null)
                throw new ArgumentNullException("filePath");

            if (string.IsNullOrWhiteSpace(filePath))
                throw new ArgumentException("filePath cannot be an empty string.");

            if (!File.Exists(filePath))
                throw new FileNotFoundException("Cannot load a " + typeof(T).Name, filePath);

            // This check comes after the file checks, so a bad path is reported before a null
            // target.
            if(value == null)
                throw new ArgumentNullException("value");

            ReadInternal<IList<T>>(filePath, ref value);
        }

        ///<summary>
        /// Load the value from the specified file.
        ///</summary>
        ///<exception cref="ArgumentNullException">
        /// <para>filePath is null.</para>
        ///</exception>
        ///<exception cref="ArgumentException">
        /// <para>filePath is an empty string.</para>
        ///</exception>
        ///<exception cref="FileNotFoundException">
        /// <para>The file with the specified filePath was not found.</para>
        ///</exception>
        public static void Load<T>(string filePath, INullable<T> value)
        {
            if (filePath == null)
                throw new ArgumentNullException("filePath");

            if (string.IsNullOrWhiteSpace(filePath))
                throw new ArgumentException("filePath cannot be an empty string.");

            if (!File.Exists(filePath))
                throw new FileNotFoundException("Cannot load a " + typeof(T).Name, filePath);

            if (value == null)
                throw new ArgumentNullException("value");

            ReadInternal<INullable<T>>(filePath, ref value);
        }

        ///<summary>
        /// Load the value from the specified file.
        ///</summary>
        ///<exception cref="ArgumentNullException">
        /// <para>filePath is null.</para>
        ///</exception>
        ///<exception cref="ArgumentException">
        /// <para>filePath is an empty string.</para>
        ///</exception>
        ///<exception cref="FileNotFoundException">
        /// <para>The file with the specified filePath was not found.</para>
        ///</exception>
        public static void Load<T>(string filePath, T value)
             where T : class, IDisposable
        {
            if (filePath == null)
                throw new ArgumentNullException("filePath");

            if (string.IsNullOrWhiteSpace(filePath))
                throw new ArgumentException("filePath cannot be an empty string.");

            if (!File.Exists(filePath))
                throw new FileNotFoundException("Cannot load a " + typeof(T).Name, filePath);

            if (value == null)
                throw new ArgumentNullException("value");

            ReadInternal<T>(filePath, ref value);
        }
        #endregion


        #region Overrides for WeaverModelId
        ///<summary>
        ///Writes the object into the specified stream, using a deep copy of it.
        ///</summary>
        public static void Write(Stream stream, WeaverModelId value)
            #region Body
            => Write(stream, value, true);
            #endregion

        ///<summary>
        ///For internal usage only.
        ///</summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Write(Stream stream, WeaverModelId value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
            #region Body
            => Module1.WriteWeaverModelId(stream, value, deepCopy);
            #endregion

        ///<summary>
        ///For internal usage only.
        ///</summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public unsafe static void Write(void* writer, WeaverModelId value)
        #region Body
            => Module1.WriteWeaverModelId((NativeAtl.BinaryWriter*)writer, value);
        #endregion
        #endregion

        #region Overrides for Vector3D
        ///<summary>
        ///Writes the object into the specified stream, using a deep copy of it.
        ///</summary>
        public static void Write(Stream stream, Vector3D value)
            #region Body
            => Write(stream, value, true);
            #endregion

        ///<summary>
        ///For internal usage only.
        ///</summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Write(Stream stream, Vector3D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
            #region Body
            => Module1.WriteVector3D(stream, value, deepCopy);
            #endregion

        ///<summary>
        ///For internal usage only.
        ///</summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public unsafe static void Write(void* writer, Vector3D value)
        #region Body
            => Module1.WriteVector3D((NativeAtl.BinaryWriter*)writer, value);
        #endregion
        #endregion

        #region Overrides for Vector2D
        ///<summary>
        ///Writes the object into the specified stream, using a deep copy of it.
        ///</summary>
        public static void Write(Stream stream, Vector2D value)
            #region Body
            => Write(stream, value, true);
            #endregion

        ///<summary>
        ///For internal usage only.
        ///</summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Write(Stream stream, Vector2D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
            #region Body
            => Module1.WriteVector2D(stream, value, deepCopy);
            #endregion

        ///<summary>
        ///For internal usage only.
        ///</summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public unsafe static void Write(void* writer, Vector2D value)
        #region Body
            => Module1.WriteVector2D((NativeAtl.BinaryWriter*)writer, value);
        #endregion
        #endregion

        #region Overrides for ValueLimits_f64
        ///<summary>
        ///Writes the object into the specified stream, using a deep copy of it.
        ///</summary>
        public static void Write(Stream stream, ValueLimits_f64 value)
            #region Body
            => Write(stream, value, true);
            #endregion

        ///<summary>
        ///For internal usage only.
        ///</summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Write(Stream stream, ValueLimits_f64 value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
            #region Body
            => Module1.WriteValueLimits_f64(stream, value, deepCopy);
            #endregion

        ///<summary>
        ///For internal usage only.
        ///</summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public unsafe static void Write(void* writer, ValueLimits_f64 value)
        #region Body
            => Module1.WriteValueLimits_f64((NativeAtl.BinaryWriter*)writer, value);
        #endregion
        #endregion

        #region Overrides for ValueLimits
        ///<summary>
        ///Writes the object into the specified stream, using a deep copy of it.
        ///</summary>
        public static void Write(Stream stream, ValueLimits value)
            #region Body
            => Write(stream, value, true);
            #endregion

        ///<summary>
        ///For internal usage only.
        ///</summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Write(Stream stream, ValueLimits value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
            #region Body
            => Module1.WriteValueLimits(stream, value, deepCopy);
            #endregion

        ///<summary>
        ///For internal usage only.
        ///</summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public unsafe static void Write(void* writer, ValueLimits value)
        #region Body
            => Module1.WriteValueLimits((NativeAtl.BinaryWriter*)writer, value);
        #endregion
        #endregion

        #region Overrides for TextThresholdingMethod
        ///<summary>
        ///Writes the object into the specified stream, using a deep copy of it.
        ///</summary>
        public static void Write(Stream stream, TextThresholdingMethod value)
            #region Body
            => Write(stream, value, true);
            #endregion

        ///<summary>
        ///For internal usage only.
        ///</summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Write(Stream stream, TextThresholdingMethod value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
            #region Body
            => Module1.WriteTextThresholdingMethod(stream, value, deepCopy);
            #endregion

        ///<summary>
        ///For internal usage only.
        ///</summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public unsafe static void Write(void* writer, TextThresholdingMethod value)
        #region Body
            => Module1.WriteTextThresholdingMethod((NativeAtl.BinaryWriter*)writer, value);
        #endregion
        #endregion

        #region Overrides for TextSegmentationMethod
        ///<summary>
        ///Writes the object into the specified stream, using a deep copy of it.
        ///</summary>
        public static void Write(Stream stream, TextSegmentationMethod value)
            #region Body
            => Write(stream, value, true);
            #endregion

        ///<summary>
        ///For internal usage only.
        ///</summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Write(Stream stream, TextSegmentationMethod value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
            #region Body
            => Module1.WriteTextSegmentationMethod(stream, value, deepCopy);
            #endregion

        ///<summary>
        ///For internal usage only.
        ///</summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public unsafe static void Write(void* writer, TextSegmentationMethod value)
        #region Body
            => Module1.WriteTextSegmentationMethod((NativeAtl.BinaryWriter*)writer, value);
        #endregion
        #endregion

        #region Overrides for TextSegmentation
        ///<summary>
        ///Writes the object into the specified stream, using a deep copy of it.
        ///</summary>
        public static void Write(Stream stream, TextSegmentation value)
            #region Body
            => Write(stream, value, true);
            #endregion

        ///<summary>
        ///For internal usage only.
        ///</summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Write(Stream stream, TextSegmentation value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
            #region Body
            => Module1.WriteTextSegmentation(stream, value, deepCopy);
            #endregion

        ///<summary>
        ///For internal usage only.
        ///</summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public unsafe static void Write(void* writer, TextSegmentation value)
        #region Body
            => Module1.WriteTextSegmentation((NativeAtl.BinaryWriter*)writer, value);
        #endregion
        #endregion

        #region Overrides for TexemModel
        ///<summary>
        ///Writes the object into the specified stream, using a deep copy of it.
        ///</summary>
        public static void Write(Stream stream, TexemModel value)
            #region Body
            => Write(stream, value, true);
            #endregion

        ///<summary>
        ///For internal usage only.
        ///</summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Write(Stream stream, TexemModel value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
            #region Body
            => Module1.WriteTexemModel(stream, value, deepCopy);
            #endregion

        ///<summary>
        ///For internal usage only.
        ///</summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public unsafe static void Write(void* writer, TexemModel value)
        #region Body
            => Module1.WriteTexemModel((NativeAtl.BinaryWriter*)writer, value);
        #endregion
        #endregion

        #region Overrides for TensorFormat
        ///<summary>
        ///Writes the object into the specified stream, using a deep copy of it.
        ///</summary>
        public static void Write(Stream stream, TensorFormat value)
            #region Body
            => Write(stream, value, true);
            #endregion

        ///<summary>
        ///For internal usage only.
        ///</summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Write(Stream stream, TensorFormat value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
            #region Body
            => Module1.WriteTensorFormat(stream, value, deepCopy);
            #endregion

        ///<summary>
        ///For internal usage only.
        ///</summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public unsafe static void Write(void* writer, TensorFormat value)
        #region Body
            => Module1.WriteTensorFormat((NativeAtl.BinaryWriter*)writer, value);
        #endregion
        #endregion

        #region Overrides for Tensor
        ///<summary>
        ///Writes the object into the specified stream, using a deep copy of it.
        ///</summary>
        public static void Write(Stream stream, Tensor value)
            #region Body
            => Write(stream, value, true);
            #endregion

        ///<summary>
        ///For internal usage only.
        ///</summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Write(Stream stream, Tensor value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
            #region Body
            => Module1.WriteTensor(stream, value, deepCopy);
            #endregion

        ///<summary>
        ///For internal usage only.
        ///</summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public unsafe static void Write(void* writer, Tensor value)
        #region Body
            => Module1.WriteTensor((NativeAtl.BinaryWriter*)writer, value);
        #endregion
        #endregion

        #region Overrides for TelecentricCameraModel
        ///<summary>
        ///Writes the object into the specified stream, using a deep copy of it.
        ///</summary>
        public static void Write(Stream stream, TelecentricCameraModel value)
            #region Body
            => Write(stream, value, true);
            #endregion

        ///<summary>
        ///For internal usage only.
        ///</summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Write(Stream stream, TelecentricCameraModel value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
            #region Body
            => Module1.WriteTelecentricCameraModel(stream, value, deepCopy);
            #endregion

        ///<summary>
        ///For internal usage only.
        ///</summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public unsafe static void Write(void* writer, TelecentricCameraModel value)
        #region Body
            => Module1.WriteTelecentricCameraModel((NativeAtl.BinaryWriter*)writer, value);
        #endregion
        #endregion

        #region Overrides for TelecentricCameraBasicParams
        ///<summary>
        ///Writes the object into the specified stream, using a deep copy of it.
        ///</summary>
        public static void Write(Stream stream, TelecentricCameraBasicParams value)
            #region Body
            => Write(stream, value, true);
            #endregion

        ///<summary>
        ///For internal usage only.
        ///</summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Write(Stream stream, TelecentricCameraBasicParams value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
            #region Body
            => Module1.WriteTelecentricCameraBasicParams(stream, value, deepCopy);
            #endregion

        ///<summary>
        ///For internal usage only.
        ///</summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public unsafe static void Write(void* writer, TelecentricCameraBasicParams value)
        #region Body
            => Module1.WriteTelecentricCameraBasicParams((NativeAtl.BinaryWriter*)writer, value);
        #endregion
        #endregion

        #region Overrides for SvmModel
        ///<summary>
        ///Writes the object into the specified stream, using a deep copy of it.
        ///</summary>
        public static void Write(Stream stream, SvmModel value)
            #region Body
            => Write(stream, value, true);
            #endregion

        ///<summary>
        ///For internal usage only.
        ///</summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Write(Stream stream, SvmModel value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
            #region Body
            => Module1.WriteSvmModel(stream, value, deepCopy);
            #endregion

        ///<summary>
        ///For internal usage only.
        ///</summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public unsafe static void Write(void* writer, SvmModel value)
        #region Body
            => Module1.WriteSvmModel((NativeAtl.BinaryWriter*)writer, value);
        #endregion
        #endregion

        #region Overrides for SurfaceStripe1D
        ///<summary>
        ///Writes the object into the specified stream, using a deep copy of it.
        ///</summary>
        public static void Write(Stream stream, SurfaceStripe1D value)
            #region Body
            => Write(stream, value, true);
            #endregion

        ///<summary>
        ///For internal usage only.
        ///</summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Write(Stream stream, SurfaceStripe1D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
            #region Body
            => Module1.WriteSurfaceStripe1D(stream, value, deepCopy);
            #endregion

        ///<summary>
        ///For internal usage only.
        ///</summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public unsafe static void Write(void* writer, SurfaceStripe1D value)
        #region Body
            => Module1.WriteSurfaceStripe1D((NativeAtl.BinaryWriter*)writer, value);
        #endregion
        #endregion

        #region Overrides for SurfaceRidge1D
        ///<summary>
        ///Writes the object into the specified stream, using a deep copy of it.
        ///</summary>
        public static void Write(Stream stream, SurfaceRidge1D value)
            #region Body
            => Write(stream, value, true);
            #endregion

        ///<summary>
        ///For internal usage only.
        ///</summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Write(Stream stream, SurfaceRidge1D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
            #region Body
            => Module1.WriteSurfaceRidge1D(stream, value, deepCopy);
            #endregion

        ///<summary>
        ///For internal usage only.
        ///</summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public unsafe static void Write(void* writer, SurfaceRidge1D value)
        #region Body
            => Module1.WriteSurfaceRidge1D((NativeAtl.BinaryWriter*)writer, value);
        #endregion
        #endregion

        #region Overrides for SurfaceLocalExtremaVerification
        ///<summary>
        ///Writes the object into the specified stream, using a deep copy of it.
        ///</summary>
        public static void Write(Stream stream, SurfaceLocalExtremaVerification value)
            #region Body
            => Write(stream, value, true);
            #endregion

        ///<summary>
        ///For internal usage only.
        ///</summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Write(Stream stream, SurfaceLocalExtremaVerification value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
            #region Body
            => Module1.WriteSurfaceLocalExtremaVerification(stream, value, deepCopy);
            #endregion

        ///<summary>
        ///For internal usage only.
        ///</summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public unsafe static void Write(void* writer, SurfaceLocalExtremaVerification value)
        #region Body
            => Module1.WriteSurfaceLocalExtremaVerification((NativeAtl.BinaryWriter*)writer, value);
        #endregion
        #endregion

        #region Overrides for SurfaceFormat
        ///<summary>
        ///Writes the object into the specified stream, using a deep copy of it.
        ///</summary>
        public static void Write(Stream stream, SurfaceFormat value)
            #region Body
            => Write(stream, value, true);
            #endregion

        ///<summary>
        ///For internal usage only.
        ///</summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Write(Stream stream, SurfaceFormat value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
            #region Body
            => Module1.WriteSurfaceFormat(stream, value, deepCopy);
            #endregion

        ///<summary>
        ///For internal usage only.
        ///</summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public unsafe static void Write(void* writer, SurfaceFormat value)
        #region Body
            => Module1.WriteSurfaceFormat((NativeAtl.BinaryWriter*)writer, value);
        #endregion
        #endregion

        #region Overrides for SurfaceExtremum
        ///<summary>
        ///Writes the object into the specified stream, using a deep copy of it.
        ///</summary>
        public static void Write(Stream stream, SurfaceExtremum value)
            #region Body
            => Write(stream, value, true);
            #endregion

        ///<summary>
        ///For internal usage only.
        ///</summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Write(Stream stream, SurfaceExtremum value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
            #region Body
            => Module1.WriteSurfaceExtremum(stream, value, deepCopy);
            #endregion

        ///<summary>
        ///For internal usage only.
        ///</summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public unsafe static void Write(void* writer, SurfaceExtremum value)
        #region Body
            => Module1.WriteSurfaceExtremum((NativeAtl.BinaryWriter*)writer, value);
        #endregion
        #endregion

        #region Overrides for SurfaceEdge1D
        ///<summary>
        ///Writes the object into the specified stream, using a deep copy of it.
        ///</summary>
        public static void Write(Stream stream, SurfaceEdge1D value)
            #region Body
            => Write(stream, value, true);
            #endregion

        ///<summary>
        ///For internal usage only.
        ///</summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Write(Stream stream, SurfaceEdge1D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
            #region Body
            => Module1.WriteSurfaceEdge1D(stream, value, deepCopy);
            #endregion

        ///<summary>
        ///For internal usage only.
        ///</summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public unsafe static void Write(void* writer, SurfaceEdge1D value)
        #region Body
            => Module1.WriteSurfaceEdge1D((NativeAtl.BinaryWriter*)writer, value);
        #endregion
        #endregion

        #region Overrides for SurfaceCoordinatesFormat
        ///<summary>
        ///Writes the object into the specified stream, using a deep copy of it.
        ///</summary>
        public static void Write(Stream stream, SurfaceCoordinatesFormat value)
            #region Body
            => Write(stream, value, true);
            #endregion

        ///<summary>
        ///For internal usage only.
        ///</summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Write(Stream stream, SurfaceCoordinatesFormat value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
            #region Body
            => Module1.WriteSurfaceCoordinatesFormat(stream, value, deepCopy);
            #endregion

        ///<summary>
        ///For internal usage only.
        ///</summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public unsafe static void Write(void* writer, SurfaceCoordinatesFormat value)
        #region Body
            => Module1.WriteSurfaceCoordinatesFormat((NativeAtl.BinaryWriter*)writer, value);
        #endregion
        #endregion

        #region Overrides for Surface
        ///<summary>
        ///Writes the object into the specified stream, using a deep copy of it.
        ///</summary>
        public static void Write(Stream stream, Surface value)
            #region Body
            => Write(stream, value, true);
            #endregion

        ///<summary>
        ///For internal usage only.
        ///</summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Write(Stream stream, Surface value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
            #region Body
            => Module1.WriteSurface(stream, value, deepCopy);
            #endregion

        ///<summary>
        ///For internal usage only.
        ///</summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public unsafe static void Write(void* writer, Surface value)
        #region Body
            => Module1.WriteSurface((NativeAtl.BinaryWriter*)writer, value);
        #endregion
        #endregion

        #region Overrides for StripeScanParams3D
        ///<summary>
        ///Writes the object into the specified stream, using a deep copy of it.
        ///</summary>
        public static void Write(Stream stream, StripeScanParams3D value)
            #region Body
            => Write(stream, value, true);
            #endregion

        ///<summary>
        ///For internal usage only.
        ///</summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Write(Stream stream, StripeScanParams3D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
            #region Body
            => Module1.WriteStripeScanParams3D(stream, value, deepCopy);
            #endregion

        ///<summary>
        ///For internal usage only.
        ///</summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public unsafe static void Write(void* writer, StripeScanParams3D value)
        #region Body
            => Module1.WriteStripeScanParams3D((NativeAtl.BinaryWriter*)writer, value);
        #endregion
        #endregion

        #region Overrides for StripeScanParams
        ///<summary>
        ///Writes the object into the specified stream, using a deep copy of it.
        ///</summary>
        public static void Write(Stream stream, StripeScanParams value)
            #region Body
            => Write(stream, value, true);
            #endregion

        ///<summary>
        ///For internal usage only.
        ///</summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Write(Stream stream, StripeScanParams value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
            #region Body
            => Module1.WriteStripeScanParams(stream, value, deepCopy);
            #endregion

        ///<summary>
        ///For internal usage only.
        ///</summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public unsafe static void Write(void* writer, StripeScanParams value)
        #region Body
            => Module1.WriteStripeScanParams((NativeAtl.BinaryWriter*)writer, value);
        #endregion
        #endregion

        #region Overrides for Stripe1D
        ///<summary>
        ///Writes the object into the specified stream, using a deep copy of it.
        ///</summary>
        public static void Write(Stream stream, Stripe1D value)
            #region Body
            => Write(stream, value, true);
            #endregion

        ///<summary>
        ///For internal usage only.
        ///</summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Write(Stream stream, Stripe1D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
            #region Body
            => Module1.WriteStripe1D(stream, value, deepCopy);
            #endregion

        ///<summary>
        ///For internal usage only.
        ///</summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public unsafe static void Write(void* writer, Stripe1D value)
        #region Body
            => Module1.WriteStripe1D((NativeAtl.BinaryWriter*)writer, value);
        #endregion
        #endregion

        #region Overrides for StringLabel
        ///<summary>
        ///Writes the object into the specified stream, using a deep copy of it.
        ///</summary>
        public static void Write(Stream stream, StringLabel value)
            #region Body
            => Module1.WriteStringLabel(stream, value, true);
            #endregion
        #endregion
    }
    #endregion
}
