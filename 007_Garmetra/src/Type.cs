using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Linq;

namespace Garmetra
{
    /// <summary>
    /// Represents an abstract base class for type definitions in a type system. This class
    /// serves as the foundation for creating strongly-typed structures including primitive
    /// types (int, float, etc), composite types (struct, union), and special types
    /// (enum, external). Provides core functionality for type checking, conversion and
    /// serialization.
    /// </summary>
    public abstract class Type : IEquatable<Type>
    {
        /// <summary>
        /// Stores the environment for this type.
        /// </summary>
        static Environment env = null;

        /// <summary>
        /// Gets the kind of the type.
        /// </summary>
        public abstract TypeKind Kind { get; }
        /// <summary>
        /// Gets the name of the type.
        /// </summary>
        public abstract string Name { get; }
        /// <summary>
        /// Gets or sets the settings of the type.
        /// </summary>
        public virtual TypeSettings Settings { get; set; }
        /// <summary>
        /// Gets the environment for this type.
        /// </summary>
        public static Environment Env
        {
            // The shared environment is created on first use and filled with the standard types
            // before it is returned. It is not locked, so two threads reaching this first could
            // each build one.
            get
            {
                if (env == null)
                {
                    env = new Environment();
                    env.AddStdTypes();
                }
                return env;
            }
        }
        /// <summary>
        /// Creates a copy of the type.
        /// </summary>
        /// <returns>A new instance of the type that is a copy of the current type.</returns>
        public abstract Type Clone();
        /// <summary>
        /// Determines if another type is equal to this one.
        /// </summary>
        /// <param name="other">The other type to compare against.</param>
        /// <returns>True if the types are equal, otherwise false.</returns>
        public abstract bool Equals(Type other);
        /// <summary>
        /// Creates a new instance of data with a specified proper type.
        /// </summary>
        /// <param name="properType">The proper type of the data.</param>
        /// <returns>A new instance of data with the specified proper type.</returns>
        public abstract Data NewData(Type properType);
        /// <summary>
        /// Reads data from a binary reader using the specified type.
        /// </summary>
        /// <param name="reader">The binary reader used to read the data from the source.</param>
        /// <returns>The data read from the binary source.</returns>
        public abstract Data ReadDataFromBinary(IBinaryReader reader, Type properType);
        /// <summary>
        /// Writes data to a binary writer.
        /// </summary>
        /// <param name="writer">The binary writer to which the data will be written.</param>
        /// <param name="data">The data to write, expected to match this type.</param>
        public abstract void WriteDataToBinary(IBinaryWriter writer, Data data);
        /// <summary>
        /// Initializes the type with default settings.
        /// </summary>
        public Type()
        {
            // A new type starts with no flags set. Subclasses may override Settings.
            Settings = TypeSettings.NONE;
        }
        /// <summary>
        /// Sets up the environment for the type.
        /// This method is required for the Typedef type, since the other types do not
        /// depend on the environment in which they are located.
        /// </summary>
        /// <param name="env">The environment to be set.</param>
        public virtual void SetEnvironment(Environment env)
        {

        }
        /// <summary>
        /// Returns the root type of this type.
        /// </summary>
        /// <returns>The root type of this type.</returns>
        public virtual Type GetRootType()
        {
            return this;
        }
        /// <summary>
        /// Determines whether the specified Object is equal to the current Object, using the defined Equals semantics.
        /// </summary>
        /// <param name="obj">The Object to compare with the current Object.</param>
        /// <returns>true if the specified Object is equal to the current Object; otherwise, false.</returns>
        public override bool Equals(object obj)
        {
            Type obj_ = obj as Type;
            if (obj_ == null) return false;
            return this.Equals(obj_);
        }
        /// <summary>
        /// Serves as the default hash function for the Type class.
        /// </summary>
        /// <returns>The hash code for this instance.</returns>
        public override int GetHashCode()
        {
            // The base hash uses only Name, so types of the same kind share a bucket unless a
            // subclass mixes in more.
            return Name.GetHashCode();
        }
        /// <summary>
        /// Sets or unsets a specific type setting.
        /// </summary>
        /// <param name="setting">The type setting to set or unset.</param>
        /// <param name="value">A value indicating whether to set or unset the setting.</param>
        public void SetSetting(TypeSettings setting, bool value)
        {
            // Settings is a flags value. Setting or clearing one bit leaves the others unchanged.
            if (value)
                Settings |= setting;
            else Settings &= ~setting;
        }
        /// <summary>
        /// Checks if a specific type setting is enabled.
        /// </summary>
        /// <param name="setting">The type setting to check.</param>
        /// <returns>True if the setting is enabled, otherwise false.</returns>
        public virtual bool GetSetting(TypeSettings setting)
        {
            return (Settings & setting) != 0;
        }
        /// <summary>
        /// Gets a value indicating whether this type is a user type.
        /// </summary>
        public bool IsUserType { get { return GetSetting(TypeSettings.ISUSERTYPE); } }
        /// <summary>
        /// Gets a value indicating whether this type is fundamental (e.g., int, float).
        /// </summary>
        public virtual bool IsFundamental { get { return false; } }
        /// <summary>
        /// Gets a value indicating whether the data type has a constant binary size.
        /// This property defaults to false unless overridden in derived classes which
        /// may have fixed sizes for serialization.
        /// </summary>
        public virtual bool HasConstBinarySize { get { return false; } }
        /// <summary>
        /// Retrieves the constant binary size of the data type. This method ensures
        /// that the data type has a constant binary size before retrieving the size.
        /// </summary>
        /// <returns>The constant binary size of the data type.</returns>
        /// <exception cref="InvalidOperationException">Thrown if the data type does not have a constant binary size.</exception>
        public int GetDataSize()
        {
            // Callers must check HasConstBinarySize first, or this throws
            // InvalidOperationException.
            if (!HasConstBinarySize)
                throw new System.InvalidOperationException();
            return GetDataSizeInternal();
        }
        /// <summary>
        /// Provides a method to calculate the binary size of the data type internally.
        /// This method is intended to be overridden by derived classes if they
        /// have a constant binary size.
        /// </summary>
        /// <returns>The binary size of the data type.</returns>
        /// <exception cref="NotSupportedException">Thrown if the method is not overridden by a derived class.</exception>
        protected virtual int GetDataSizeInternal()
        {
            throw new System.NotSupportedException();
        }
        /// <summary>
        /// Gets a value indicating whether the type or its underlying root type, in some cases, has the Internal setting enabled.
        /// </summary>
        /// <returns>True if the type or its underlying root type, in some cases, has the Internal setting; otherwise, false.</returns>
        public bool IsInternal
        {
            get
            {
                // Lists, optionals and conditionals take the flag from their item type. A typedef
                // counts as internal if it is marked itself or if its root type is.
                switch (Kind)
                {
                    case TypeKind.TYPEDEF:
                        return GetSetting(TypeSettings.INTERNAL) || GetRootType().IsInternal;
                    case TypeKind.LIST:
                        return asListType().ItemsType.IsInternal;
                    case TypeKind.OPTIONAL:
                        return asOptionalType().ItemType.IsInternal;
                    case TypeKind.CONDITIONAL:
                        return asConditionalType().ItemType.IsInternal;
                    default:
                        return GetSetting(TypeSettings.INTERNAL);
                }
            }
        }
        /// <summary>
        /// Gets a value indicating whether the type or its underlying root type, in some cases, 
        /// has the HIDDEN_FIELDS setting enabled.
        /// </summary>
        /// <returns>True if the type or its underlying root type, in some cases, has the HIDDEN_FIELDS setting; 
        /// otherwise, false.</returns>
        public bool HasHiddenFields
        {
            get
            {
                switch (Kind)
                {
                    case TypeKind.TYPEDEF:
                        return GetSetting(TypeSettings.HIDDEN_FIELDS) || GetRootType().HasHiddenFields;
                    case TypeKind.LIST:
                        return asListType().ItemsType.HasHiddenFields;
                    case TypeKind.OPTIONAL:
                        return asOptionalType().ItemType.HasHiddenFields;
                    case TypeKind.CONDITIONAL:
                        return asConditionalType().ItemType.HasHiddenFields;
                    default:
                        return GetSetting(TypeSettings.HIDDEN_FIELDS);
                }
            }
        }
        /// <summary>
        /// Creates a new instance of data using this type.
        /// </summary>
        /// <returns>A data instance initialized with the current type.</returns>
        public Data NewData()
        {
            // The data gets its own clone of the type, so later changes to this type do not reach
            // existing data.
            return this.NewData(Clone());
        }
        /// <summary>
        /// Reads data from a binary source using this type.
        /// </summary>
        /// <param name="reader">The binary reader from which to read the data.</param>
        /// <returns>The data read from the binary source.</returns>
        public Data ReadDataFromBinary(IBinaryReader reader)
        {
            // As with NewData, the resulting data holds a clone of this type.
            return ReadDataFromBinary(reader, this.Clone());
        }
        /// <summary>
        /// Casts this type to an IntType if possible.
        /// </summary>
        /// <returns>An IntType instance.</returns>
        /// <exception cref="Error">Thrown if the type cannot be cast to IntType.</exception>
        public virtual IntType asIntType()
        {
            throw new Error("Wrong type cast");
        }
        /// <summary>
        /// Casts this type to a LongType if possible.
        /// </summary>
        /// <returns>A LongType instance.</returns>
        /// <exception cref="Error">Thrown if the type cannot be cast to LongType.</exception>
        public virtual LongType asLongType()
        {
            throw new Error("Wrong type cast");
        }
        /// <summary>
        /// Casts this type to a FloatType if possible.
        /// </summary>
        /// <returns>A FloatType instance.</returns>
        /// <exception cref="Error">Thrown if the type cannot be cast to FloatType.</exception>
        public virtual FloatType asFloatType()
        {
            throw new Error("Wrong type cast");
        }
        /// <summary>
        /// Casts this type to a DoubleType if possible.
        /// </summary>
        /// <returns>A DoubleType instance.</returns>
        /// <exception cref="Error">Thrown if the type cannot be cast to DoubleType.</exception>
        public virtual DoubleType asDoubleType()
        {
            throw new Error("Wrong type cast");
        }
        /// <summary>
        /// Casts this type to a BoolType if possible.
        /// </summary>
        /// <returns>A BoolType instance.</returns>
        /// <exception cref="Error">Thrown if the type cannot be cast to BoolType.</exception>
        public virtual BoolType asBoolType()
        {
            throw new Error("Wrong type cast");
        }
        /// <summary>
        /// Casts this type to a StringType if possible.
        /// </summary>
        /// <returns>A StringType instance.</returns>
        /// <exception cref="Error">Thrown if the type cannot be cast to StringType.</exception>
        public virtual StringType asStringType()
        {
            throw new Error("Wrong type cast");
        }
        /// <summary>
        /// Converts the current type instance to a blob type, if possible.
        /// </summary>
        /// <returns>The BlobType instance.</returns>
        /// <exception cref="Error">Thrown if the type cannot be converted to a blob type.</exception>
        public virtual BlobType asBlobType()
        {
            throw new Error("Wrong type cast");
        }
        /// <summary>
        /// Casts this type to a NullType if possible.
        /// </summary>
        /// <returns>A NullType instance representing a null type.</returns>
        /// <exception cref="Error">Thrown if the type cannot be cast to NullType.</exception>
        public virtual NullType asNullType()
        {
            throw new Error("Wrong type cast");
        }
        /// <summary>
        /// Converts this type instance to a StructType, if possible.
        /// </summary>
        /// <returns>The StructType representation of this type.</returns>
        /// <exception cref="Error">Thrown if the type cannot be converted to a StructType.</exception>
        public virtual StructType asStructType()
        {
            throw new Error("Wrong type cast");
        }
        /// <summary>
        /// Converts this type instance to a ListType, if possible.
        /// </summary>
        /// <returns>The ListType representation of this type.</returns>
        /// <exception cref="Error">Thrown if the type cannot be converted to a ListType.</exception>
        public virtual ListType asListType()
        {
            throw new Error("Wrong type cast");
        }
        /// <summary>
        /// Converts this type instance to an EnumType, if possible.
        /// </summary>
        /// <returns>The EnumType representation of this type.</returns>
        /// <exception cref="Error">Thrown if the type cannot be converted to an EnumType.</exception>
        public virtual EnumType asEnumType()
        {
            throw new Error("Wrong type cast");
        }
        /// <summary>
        /// Converts this instance to a UnionType, if possible.
        /// </summary>
        /// <returns>The converted UnionType instance or throws an error if the conversion is invalid.</returns>
        public virtual UnionType asUnionType()
        {
            throw new Error("Wrong type cast");
        }
        /// <summary>
        /// Converts this type to a pointer type, if possible.
        /// </summary>
        /// <returns>The pointer type represented by this instance.</returns>
        /// <exception cref="Error">Thrown if the type cannot be convert to a pointer type.</exception>
        public virtual PtrType asPtrType()
        {
            throw new Error("Wrong type cast");
        }
        /// <summary>
        /// Casts this type to a TypeRef if possible.
        /// </summary>
        /// <returns>A TypeRef instance representing a typeref type.</returns>
        /// <exception cref="Error">Thrown if the type cannot be cast to TypeRef.</exception>
        public virtual TypeRef asTypeRef()
        {
            throw new Error("Wrong type cast");
        }
        /// <summary>
        /// Converts the current type instance into a TypeDef, if possible.
        /// </summary>
        /// <returns>The TypeDef representation of the current type.</returns>
        /// <exception cref="Error">Thrown if the type cannot be converted to a TypeDef.</exception>
        public virtual TypeDef asTypeDef()
        {
            throw new Error("Wrong type cast");
        }
        /// <summary>
        /// Converts the current type instance to an OptionalType.
        /// </summary>
        /// <returns>An instance of OptionalType if the conversion is valid; otherwise, throws an error.</returns>
        public virtual OptionalType asOptionalType()
        {
            throw new Error("Wrong type cast");
        }
        /// <summary>
        /// Converts the current type instance to a conditional type.
        /// </summary>
        /// <returns>
        /// The conditional type instance.
        /// </returns>
        public virtual ConditionalType asConditionalType()
        {
            throw new Error("Wrong type cast");
        }
        /// <summary>
        /// Converts a Data object to a Type object.
        /// </summary>
        /// <param name="_typeDescr">The Data object to be converted.</param>
        /// <returns>The corresponding Type object.</returns>
        /// <exception cref="Error">Thrown if the type kind is unknown.</exception>
        public static Type ReadTypeFromData(Data _typeDescr)
        {
            Union t = _typeDescr.asUnion();
            // The union tag, for example "StructType", selects the reader. ReadKind throws on any
            // unknown tag before the switch is reached.
            switch (ReadKind(t.TypeName))
            {
                case TypeKind.NULL:
                    return NullType.ReadTypeFromData(t.Value);
                case TypeKind.BOOL:
                    return BoolType.ReadTypeFromData(t.Value);
                case TypeKind.INT:
                    return IntType.ReadTypeFromData(t.Value);
                case TypeKind.LONG:
                    return LongType.ReadTypeFromData(t.Value);
                case TypeKind.FLOAT:
                    return FloatType.ReadTypeFromData(t.Value);
                case TypeKind.DOUBLE:
                    return DoubleType.ReadTypeFromData(t.Value);
                case TypeKind.STRING:
                    return StringType.ReadTypeFromData(t.Value);
                case TypeKind.BLOB:
                    return BlobType.ReadTypeFromData(t.Value);
                case TypeKind.PTR:
                    return PtrType.ReadTypeFromData(t.Value);
                case TypeKind.LIST:
                    return ListType.ReadTypeFromData(t.Value);
                case TypeKind.STRUCT:
                    return StructType.ReadTypeFromData(t.Value);
                case TypeKind.ENUM:
                    return EnumType.ReadTypeFromData(t.Value);
                case TypeKind.UNION:
                    return UnionType.ReadTypeFromData(t.Value);
                case TypeKind.TYPEREF:
                    return TypeRef.ReadTypeFromData(t.Value);
                case TypeKind.TYPEDEF:
                    return TypeDef.ReadTypeFromData(t.Value);
                case TypeKind.CONDITIONAL:
                    return ConditionalType.ReadTypeFromData(t.Value);
                case TypeKind.OPTIONAL:
                    return OptionalType.ReadTypeFromData(t.Value);
                default:
                    throw new Error("Unknown type kind");
            }
        }
        /// <summary>
        /// Converts a Type object to Data object.
        /// </summary>
        /// <param name="type">The Type object to be converted to data.</param>
        /// <returns>The Data object that represents the Type.</returns>
        /// <exception cref="Error">Thrown if the type kind is unknown.</exception>
        public static Data WriteTypeToData(Type type)
        {
            switch (type.Kind)
            {
                case TypeKind.NULL:
                    return CreateTypeData("NullType", NullType.WriteTypeToData(type));
                case TypeKind.BOOL:
                    return CreateTypeData("BoolType", BoolType.WriteTypeToData(type));
                case TypeKind.INT:
                    return CreateTypeData("IntType", IntType.WriteTypeToData(type));
                case TypeKind.LONG:
                    return CreateTypeData("LongType", LongType.WriteTypeToData(type));
                case TypeKind.FLOAT:
                    return CreateTypeData("FloatType", FloatType.WriteTypeToData(type));
                case TypeKind.DOUBLE:
                    return CreateTypeData("DoubleType", DoubleType.WriteTypeToData(type));
                case TypeKind.STRING:
                    return CreateTypeData("StringType", StringType.WriteTypeToData(type));
                case TypeKind.BLOB:
                    return CreateTypeData("BlobType", BlobType.WriteTypeToData(type));
                case TypeKind.PTR:
                    return CreateTypeData("PtrType", PtrType.WriteTypeToData(type));
                case TypeKind.LIST:
                    return CreateTypeData("ListType", ListType.WriteTypeToData(type));
                case TypeKind.STRUCT:
                    return CreateTypeData("StructType", StructType.WriteTypeToData(type));
                case TypeKind.ENUM:
                    return CreateTypeData("EnumType", EnumType.WriteTypeToData(type));
                case TypeKind.UNION:
                    return CreateTypeData("UnionType", UnionType.WriteTypeToData(type));
                case TypeKind.TYPEREF:
                    return CreateTypeData("TypeRef", TypeRef.WriteTypeToData(type));
                case TypeKind.TYPEDEF:
                    return CreateTypeData("TypeDef", TypeDef.WriteTypeToData(type));
                case TypeKind.CONDITIONAL:
                    return CreateTypeData("ConditionalType", ConditionalType.WriteTypeToData(type));
                case TypeKind.OPTIONAL:
                    return CreateTypeData("OptionalType", OptionalType.WriteTypeToData(type));
                default:
                    throw new Error("Unknown type kind");
            }
        }
        /// <summary>
        /// Reads the type kind from a given type name.
        /// </summary>
        /// <param name="kindName">The name of the type kind.</param>
        /// <returns>The corresponding TypeKind enum value.</returns>
        /// <exception cref="Error">Thrown if the type kind is unknown.</exception>
        public static TypeKind ReadKind(string kindName)
        {
            switch (kindName)
            {
                case "NullType":
                    return TypeKind.NULL;
                case "BoolType":
                    return TypeKind.BOOL;
                case "IntType":
                    return TypeKind.INT;
                case "LongType":
                    return TypeKind.LONG;
                case "FloatType":
                    return TypeKind.FLOAT;
                case "DoubleType":
                    return TypeKind.DOUBLE;
                case "StringType":
                    return TypeKind.STRING;
                case "BlobType":
                    return TypeKind.BLOB;
                case "PtrType":
                    return TypeKind.PTR;
                case "ListType":
                    return TypeKind.LIST;
                case "StructType":
                    return TypeKind.STRUCT;
                case "EnumType":
                    return TypeKind.ENUM;
                case "UnionType":
                    return TypeKind.UNION;
                case "TypeRef":
                    return TypeKind.TYPEREF;
                case "TypeDef":
                    return TypeKind.TYPEDEF;
                case "ConditionalType":
                    return TypeKind.CONDITIONAL;
                case "OptionalType":
                    return TypeKind.OPTIONAL;
                default:
                    throw new Error("Unknown type kind");
            }
        }
        /// <summary>
        /// Creates a Data object representing a type.
        /// </summary>
        /// <param name="tag">The tag of the type.</param>
        /// <param name="data">The Data object to be included in the type Data object.</param>
        /// <returns>The Data object that represents the type.</returns>
        private static Data CreateTypeData(string tag, Data data)
        {
            // Every type description is wrapped in a TypeType union whose tag matches the names
            // accepted by ReadKind.
            return new Union(new TypeRef("TypeType"), tag, data);
        }
        /// <summary>
        /// Retrieves the type name from a given type description.
        /// </summary>
        /// <param name="typeDescr">The type description from which to retrieve the type name.</param>
        /// <returns>The type name.</returns>
        public static string TypeNameFromTypeDescr(Union typeDescr) {
            if (typeDescr.TypeName == "TypeRef")
                return typeDescr.Value.asString().Value;
            else
            {
                string s = typeDescr.TypeName;
                // This strips the 4-character "Type" suffix, so "StructType" gives "Struct". Any
                // tag other than TypeRef is assumed to end in that suffix.
                return s.Substring(0, s.Length - 4);
            }
        }
        /// <summary>
        /// Creates a new instance of data from a type definition provided in a Data object.
        /// </summary>
        /// <param name="typeDescr">The data object representing a union type description.</param>
        /// <returns>A new instance of Data corresponding to the type described.</returns>
        public static Data NewData(Data typeDescr)
        {
            return ReadTypeFromData(typeDescr.asUnion()).NewData();
        }
        /// <summary>
        /// Creates Data from RValue given the expected type.
        /// </summary>
        /// <param name="expType">The expected type of the data.</param>
        /// <param name="rValue">The RValue containing the data.</param>
        /// <returns>The created Data.</returns>
        /// <exception cref="ApplicationException">Thrown when the type of the RValue does not match the expected type.</exception>
        /// <exception cref="ApplicationException">Thrown when the data type is incompatible.</exception>
        /// <exception cref="ApplicationException">Thrown when an unrecognized r-value variant is encountered.</exception>
        public unsafe static Data CreateDataFromRValue(Type expType, Struct rValue)
        {
            // If the rValue is null, return a new Data from the expected type.
            if (rValue == null)
                return expType.NewData();
            // Get the r-value of the literal data within the RValue.
            Union valLiteral = rValue["Literal"].asUnion();
            // Get the name of the type of the data in the RValue.
            string typeName = rValue["Type"].asString().Value;
            // Get the literal type name.
            string literalTypeName = valLiteral.TypeName;
            // Get the expected type name.
            string expTypeName = expType.Name;
            // Remove the pointer asterisk and optional symbol from the expected type name, if any.
            if (expTypeName.EndsWith("*") || expTypeName.EndsWith("?"))
                expTypeName = expTypeName.Substring(0, expTypeName.Length - 1);
            // Remove the pointer asterisk and optional symbol from the type name, if any.
            if (typeName.EndsWith("*") || typeName.EndsWith("?"))
                typeName = typeName.Substring(0, typeName.Length - 1);
            // Check if the type of the r-value matches with the expected type.
            // The type name may be empty, in which case it is not checked.
            if (!string.IsNullOrEmpty(typeName) && typeName != expTypeName)
                throw new System.ApplicationException("Type '" + typeName +
                    "' of an r-value does not match with port type '" + expTypeName + "'.");
            // Check if the literal type is a "LinkedData" type.
            if (literalTypeName == "LinkedData")
                return expType.NewData();
            // Check for optional.
            if (expType.GetRootType().Kind == TypeKind.OPTIONAL)
            {
                // Create a new data with the specified type.
                Optional opt = expType.NewData().asOptional();
                // Set a null value if the literal is null.
                if (literalTypeName == "Null")
                    opt.Value = new Null();
                else // Nest calling to this function to deserialize the value.
                    opt.Value = CreateDataFromRValue(expType.GetRootType().asOptionalType().ItemType, rValue);
                // The same rValue is passed down with the item type, so the inner call checks the
                // type name again against the item's name.
                return opt;
            }
            // Check for conditional.
            if (expType.GetRootType().Kind == TypeKind.CONDITIONAL)
            {
                // Create a new data with the specified type.
                Conditional cond = expType.NewData().asConditional();
                // Set a null value if the literal is null.
                if (literalTypeName == "Null")
                    cond.Value = new Null();
                else // Nest calling to this function to deserialize the value.
                    cond.Value = CreateDataFromRValue(expType.GetRootType().asConditionalType().ItemType, rValue);
                return cond;
            }
            // Check if the value has external content.
            if (literalTypeName == "ExternalData")
            {
                Struct extData = valLiteral.Value.asStruct();
                // Check if any content is present.
                Blob blob = extData["Content"].asBlob();
                // Native content takes precedence over the managed byte array. The native bytes
                // are copied into a new array for blobs, or read in place through an unmanaged
                // reader.
                if (blob.Pointer != IntPtr.Zero)
                {
                    IntPtr ptr = extData["Content"].asBlob().Pointer;
                    int size = extData["Content"].asBlob().Size;
                    // Check if the data type is a blob type.
                    if (expType.GetRootType().Kind == TypeKind.BLOB)
                    {
                        Data data = expType.NewData();
                        byte[] bytes = new byte[size];
                        Marshal.Copy(ptr, bytes, 0, size);
                        data.asBlob().Data = bytes;
                        return data;
                    }
                    // Otherwise, deserialize the data from native memory.
                    else
                    {
                        // Create a special Reader object that wraps the unmanaged data.
                        Reader reader = new Reader((byte*)ptr, size);
                        // Deserialize it.
                        return expType.ReadDataFromBinary(reader);
                    }
                }
                else if (blob.Data != null && blob.Data.Length >= 1)
                {
                    // Check if the data type is a blob type.
                    if (expType.GetRootType().Kind == TypeKind.BLOB)
                    {
                        Data data = expType.NewData();
                        data.asBlob().Data = (byte[])blob.Data.Clone();
                        return data;
                    }
                    // Otherwise, deserialize the data from the byte array.
                    else
                    {
                        // The array is pinned only while the reader runs, so the returned data
                        // must not keep the pointer.
                        fixed (byte* bytes = blob.Data)
                        {
                            // Create a special Reader object that wraps the pinned data.
                            Reader reader = new Reader(bytes, blob.Data.Length);
                            // Deserialize it.
                            return expType.ReadDataFromBinary(reader);
                        }
                    }
                }
                // External data with no content gives a default value instead of an error.
                return expType.NewData();
            }
            // Create a new data of the specified type.
            Data ret = expType.NewData();
            // Check if the literal type is Null.
            if (literalTypeName == "Null")
                return ret;
            // Check if literal type is Bool and ret type is Bool too.
            if (literalTypeName == "Bool")
            {
                // Each literal kind must match the exact data kind. For example, an Integer
                // literal aimed at a long field throws rather than widening.
                if (ret.TypeKind == TypeKind.BOOL)
                    ret.asBool().Value = valLiteral.Value.asBool().Value;
                else throw new System.ApplicationException("Incompatible data type.");
            }
            // Else check if literal type is Integer and ret type is Int too.
            else if (literalTypeName == "Integer")
            {
                if (ret.TypeKind == TypeKind.INT)
                    ret.asInt().Value = valLiteral.Value.asInt().Value;
                else throw new System.ApplicationException("Incompatible data type.");
            }
            // Else check if literal type is Long and ret type is Long too.
            else if (literalTypeName == "Long")
            {
                if (ret.TypeKind == TypeKind.LONG)
                    ret.asLong().Value = valLiteral.Value.asLong().Value;
                else throw new System.ApplicationException("Incompatible data type.");
            }
            // Else check if literal type is Real and ret type is Float too.
            else if (literalTypeName == "Real")
            {
                if (ret.TypeKind == TypeKind.FLOAT)
                    ret.asFloat().Value = valLiteral.Value.asFloat().Value;
                else throw new System.ApplicationException("Incompatible data type.");
            }
            // Else check if literal type is Double and ret type is Double too.
            else if (literalTypeName == "Double")
            {
                if (ret.TypeKind == TypeKind.DOUBLE)
                    ret.asDouble().Value = valLiteral.Value.asDouble().Value;
                else throw new System.ApplicationException("Incompatible data type.");
            }            
            // Else check if literal type is String and ret type is String too.
            else if (literalTypeName == "String")
            {
                if (ret.TypeKind == TypeKind.STRING)
                    ret.asString().Value = valLiteral.Value.asString().Value;
                else throw new System.ApplicationException("Incompatible data type.");
            }
            // Else check if literal type is Identifier and ret type is Enum too.
            else if (literalTypeName == "Identifier")
            {
                string ident = valLiteral.Value.asString().Value;
                Type rootType = expType.GetRootType();
                if (rootType.Kind == TypeKind.ENUM && rootType.asEnumType().HasIdent(ident))
                    ret.asEnum().Selected = rootType.asEnumType().IndexOf(ident);
                else if (ident == "Default") ret = new Null();
                else throw new UnrecognizedIdentifierException($"Identifier \"{ident}\" is not recognized.", ident);
            }
            // Else check if the literal type is Struct and the ret type is Struct too.
            else if (literalTypeName == "Struct")
            {
                List l = valLiteral.Value.asList();
                for (int k = 0; k < l.Count; k++)
                {
                    Struct fieldData = l[k].asStruct();
                    string fieldName = fieldData["Name"].asString().Value;
                    Struct fieldValue = fieldData["Value"].asStruct();
                    // Check if the field exists in the struct.
                    int pos = expType.GetRootType().asStructType().IndexOf(fieldName);
                    if (pos == -1)
                        throw new System.ApplicationException("Field '" + fieldName + "' specified in a struct literal does not exist.");
                    // Recursively read the struct's field.
                    Type kType = expType.GetRootType().asStructType().GetFieldType(pos);
                    // Fields not named in the literal keep the defaults from NewData. A name the
                    // type does not have throws.
                    ret.asStruct().SetField(fieldName, CreateDataFromRValue(kType, fieldValue));
                }
            }
            // Else check if the literal type is Array and the ret type is List.
            else if (literalTypeName == "Array")
            {
                List l = valLiteral.Value.asList();
                // Keep a type of item.
                Type expListTypeEl = expType.GetRootType().asListType().ItemsType;
                for (int k = 0; k < l.Count; k++)
                {
                    Struct fieldValue = l[k].asStruct();
                    // Recursively read the list's item.
                    ret.asList().Add(CreateDataFromRValue(expListTypeEl, fieldValue));
                }
            }
            // Else check if the literal type is Union and the ret type is Union.
            else if (literalTypeName == "Union")
            {
                Struct unionValue = valLiteral.Value.asStruct();
                string selected = unionValue[0].asString().Value;
                // The first field of the union literal names the selected alternative, and that
                // name is looked up in the environment as the type.
                Data field = CreateDataFromRValue(selected, unionValue);
                ret.asUnion().Set(selected, field);
            }
            // Else the value type is unknown.
            else
            {
                throw new System.ApplicationException("Unrecognized r-value variant.");
            }
            return ret;
        }
        /// <summary>
        /// Creates Data from RValue given the expected type name.
        /// </summary>
        /// <param name="expTypeName">The expected type name.</param>
        /// <param name="rValue">The RValue containing the data.</param>
        /// <returns>Newly created Data.</returns>
        public static Data CreateDataFromRValue(string expTypeName, Struct rValue) 
        { 
            return CreateDataFromRValue(Env.GetType(expTypeName), rValue); 
        }
        /// <summary>
        /// Writes the specified data to an RValue, optionally using the specified external string as the hash of external content.
        /// </summary>
        /// <param name="data">The data to be written to the RValue.</param>
        /// <param name="external">An optional parameter to specify the external string as the hash of external content.</param>
        /// <returns>
        /// Returns the RValue that represents the written data.
        /// </returns>
        /// <exception cref="System.InvalidOperationException" ></exception>
        public static Struct WriteDataToRValue(Data data, string external)
        {
            // Create an RValue.
            Struct rVal = Env.GetType("RValue").NewData().asStruct();
            // Get the Literal union type.
            Union rValLiteral = rVal["Literal"].asUnion();
            // If the data is not null, get its type name.
            if (data != null)
            {
                // Only composite kinds record their type name. Scalars leave it empty so that the
                // reader skips the name check.
                if (data.TypeKind == TypeKind.STRUCT ||
                    data.TypeKind == TypeKind.UNION ||
                    data.TypeKind == TypeKind.LIST)
                {
                    // Set the type name.
                    rVal["Type"].asString().Value = data.TypeName;
                }
            }
            // If the data is null, set the NULL value.
            if (data == null || data.TypeKind == TypeKind.NULL)
            {
                rValLiteral.Set("Null", new Null());
            }
            // Check for conditional.
            else if (data.TypeKind == TypeKind.CONDITIONAL)
            {
                if (data.asConditional().IsNil)
                {
                    rValLiteral.Set("Null", new Null());
                }
                else
                {
                    // Replacing rVal drops the type name set above, and the inner value is written
                    // on its own.
                    rVal = WriteDataToRValue(data.asConditional().Value, external);
                }
            }
            // Check for optional.
            else if (data.TypeKind == TypeKind.OPTIONAL)
            {
                if (data.asOptional().IsNil)
                {
                    rValLiteral.Set("Null", new Null());
                }
                else
                {
                    rVal = WriteDataToRValue(data.asOptional().Value, external);
                }
            }
            // Check if the data contains blobs.
            else if (CheckForBlobs(data))
            {
                // Any data holding a non-empty blob is written entirely as binary content. This
                // check runs before the kind checks, so a struct containing a blob never becomes a
                // Struct literal.
                Struct extData = Env.NewData("ExternalData").asStruct();
                // Set the external path and hash.
                extData["Path"].asString().Value = "";
                extData["Hash"].asString().Value = external ?? "";
                // Serialize the value.
                Writer writer = new Writer();
                data.Type.WriteDataToBinary(writer, data);
                // Write the serialized resource into the struct.
                byte[] content = writer.ExportData();
                extData["Content"].asBlob().Data = content;
                rValLiteral.Set("ExternalData", extData);
                // Also set the r-value data's type name.
                rVal["Type"].asString().Value = data.TypeName;
            }
            // Check if the data if union. Than write down selected field of the union.
            // NOTE: due to this check order, all union types (including boolean)
            // will be serialized as union (not as enum or boolean).
            else if (data.TypeKind == TypeKind.UNION)
            {
                Struct unionData = WriteDataToRValue(data.asUnion().Value).asStruct();
                // The type is changed so that the RValue for the selected value is stored as a
                // Union literal, whose first field then names the selected type.
                unionData.Type = Env.GetType("Union");
                rValLiteral.Set("Union", unionData);
            }
            // Check if the data type is 'bool.
            else if (data.TypeKind == TypeKind.BOOL)
            {
                // The value is cloned so that the RValue does not share the data node with the
                // caller.
                rValLiteral.Set("Bool", data.Clone());
            }
            // Check if the data type is 'int'.
            else if (data.TypeKind == TypeKind.INT)
            {
                rValLiteral.Set("Integer", data.Clone());
            }
            // Check if the data type is 'float'.
            else if (data.TypeKind == TypeKind.FLOAT)
            {
                rValLiteral.Set("Real", data.Clone());
            }
            // Check if the data type is 'long'.
            else if (data.TypeKind == TypeKind.LONG)
            {
                rValLiteral.Set("Long", data.Clone());
            }
            // Check if the data type is 'double'.
            else if (data.TypeKind == TypeKind.DOUBLE)
            {
                rValLiteral.Set("Double", data.Clone());
            }
            // Check if the data type is 'string'.
            else if (data.TypeKind == TypeKind.STRING)
            {
                rValLiteral.Set("String", data.Clone());
            }
            // Check if the data type is Struct.
            else if (data.TypeKind == TypeKind.STRUCT)
            {
                rValLiteral.Set("Struct", CreateStructLiteral(data.asStruct(), external));
            }
            // Check if the data type is List.
            else if (data.TypeKind == TypeKind.LIST)
            {
                rValLiteral.Set("Array", CreateArrayLiteral(data.asList(), external));
            }
            // Check if the data type is Enum.
            else if (data.TypeKind == TypeKind.ENUM)
            {
                rValLiteral.Set("Identifier", new String(data.asEnum().SelectedIdent));
            }
            // Or check if the data type is Blob.
            else if (data.TypeKind == TypeKind.BLOB)
            {
                // Set empty external data for blob types.
                rValLiteral.Set("ExternalData", Env.NewData("ExternalData"));
            }
            // Otherwise, the data type is unknown. Throw an exception.
            else
            {
                throw new System.InvalidOperationException(string.Format(
                    "Unable to set \"{0}\" type to RValue.", data.GetRootType().Name));
            }
            return rVal;
        }
        /// <summary>
        /// Converts the specified data into an RValue.
        /// </summary>
        /// <param name="data">The data to convert into an RValue.</param>
        /// <returns>The RValue representation of the data.</returns>
        public static Struct WriteDataToRValue(Data data) { return WriteDataToRValue(data, null); }
        /// <summary>
        /// Creates a structured literal from the given data and external reference.
        /// </summary>
        /// <param name="data">The data to be converted into a structured literal.</param>
        /// <param name="external">The external reference associated with the data.</param>
        /// <returns>The structured literal created from the data and external reference.</returns>
        private static List CreateStructLiteral(Struct data, string external)
        {
            List fields = Env.NewData("Struct").asList();
            for (int k = 0; k < data.FieldCount; k++)
            {
                Struct fieldData = Env.NewData("StructField").asStruct();
                fieldData["Name"].asString().Value = data.GetFieldName(k);
                // Each field is converted on its own. The same external hash is passed to all of
                // them.
                fieldData["Value"] = WriteDataToRValue(data[k], external);
                fields.Add(fieldData);
            }
            return fields;
        }
        /// <summary>
        /// Creates an array literal from the given data and external reference.
        /// </summary>
        /// <param name="data">The data to be converted into an array literal.</param>
        /// <param name="external">The external reference associated with the data.</param>
        /// <returns>The array literal created from the data and external reference.</returns>
        private static List CreateArrayLiteral(List data, string external)
        {
            List l = Env.NewData("Array").asList();
            for (int k = 0; k < data.Count; k++)
            {
                l.Add(WriteDataToRValue(data[k], external));
            }
            return l;
        }
        /// <summary>
        /// Checks if any data value in the given data instance contains blob data.
        /// </summary>
        /// <param name="data">The data instance to be checked for blobs.</param>
        /// <returns>True if any data value contains blob data, false otherwise.</returns>
        public static bool CheckForBlobs(Data data)
        {
            if (data == null) return false;
            switch (data.TypeKind)
            {
                case TypeKind.LIST:
                    for (int k = 0; k < data.asList().Count; k++)
                    {
                        if (CheckForBlobs(data.asList()[k]))
                            return true;
                    }
                    return false;
                case TypeKind.STRUCT:
                    for (int k = 0; k < data.asStruct().FieldCount; k++)
                    {
                        if (CheckForBlobs(data.asStruct()[k]))
                            return true;
                    }
                    return false;
                case TypeKind.UNION:
                    return CheckForBlobs(data.asUnion().Value);
                case TypeKind.BLOB:
                    // Only a blob with a size above zero counts, so an empty blob is written as an
                    // empty ExternalData rather than as binary content.
                    return data.asBlob().Size > 0;
                case TypeKind.OPTIONAL:
                    return CheckForBlobs(data.asOptional().Value);
                case TypeKind.CONDITIONAL:
                    return CheckForBlobs(data.asConditional().Value);
                default:
                    return false;
            }
        }
    }
    /// <summary>
    /// Represents an exception that is thrown when an unrecognized identifier is encountered.
    /// </summary>
    public class UnrecognizedIdentifierException : System.ApplicationException
    {
        /// <summary>
        /// Gets the identifier that was not recognized.
        /// </summary>
        public string Identifier { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="UnrecognizedIdentifierException"/> class.
        /// </summary>
        /// <param name="message">The error message that explains the reason for the exception.</param>
        /// <param name="identifier">The identifier that was not recognized.</param>
        public UnrecognizedIdentifierException(string message, string identifier) : base(message)
        {
            Identifier = identifier;
        }
    }
}
