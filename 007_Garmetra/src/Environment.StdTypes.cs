namespace Garmetra
{
    public partial class Environment
    {
        /// <summary>
        /// Registers the standard types: the fundamental types under their own names, the RValue
        /// literal types (RValue, StructField, Struct, Array, Union, ExternalData), the type
        /// description types read and written by Type.ReadTypeFromData and WriteTypeToData
        /// (TypeType and its members), and FileList.
        /// </summary>
        public void AddStdTypes()
        {
            AddType("Null", new NullType());
            AddType("Bool", new BoolType());
            AddType("Integer", new IntType());
            AddType("Long", new LongType());
            AddType("Real", new FloatType());
            AddType("Double", new DoubleType());
            AddType("String", new StringType());
            AddType("Blob", new BlobType());
            AddType("Ptr", new PtrType());

            // RValue: a literal value, optionally with the name of its type.
            AddTypeDef("Identifier", new StringType());
            AddTypeDef("LinkedData", new NullType());
            AddTypeDef("ExternalData", NewStruct("Path", "String", "Hash", "String", "Content", "Blob"));
            AddTypeDef("StructField", NewStruct("Name", "String", "Value", "RValue"));
            AddTypeDef("Struct", new ListType(new TypeRef(this, "StructField")));
            AddTypeDef("Array", new ListType(new TypeRef(this, "RValue")));
            AddTypeDef("Union", new TypeRef(this, "RValue"));
            var literal = NewUnion("Null", "Bool", "Integer", "Long", "Real", "Double", "String", "Identifier",
                "Struct", "Array", "Union", "ExternalData", "LinkedData");
            var rValue = new StructType();
            rValue.AddField("Type", new StringType());
            rValue.AddField("Literal", literal);
            AddTypeDef("RValue", rValue);

            // Type descriptions: a TypeType union tagged with the kind of the described type.
            foreach (var name in new[] { "NullType", "BoolType", "StringType", "BlobType", "PtrType" })
                AddTypeDef(name, new NullType());
            AddTypeDef("IntType", NewStruct("Min", "Integer", "Max", "Integer", "HasInc", "Bool", "Inc", "Integer"));
            AddTypeDef("LongType", NewStruct("Min", "Long", "Max", "Long", "HasInc", "Bool", "Inc", "Long"));
            AddTypeDef("FloatType", NewStruct("Min", "Real", "Max", "Real", "HasInc", "Bool", "Inc", "Real"));
            AddTypeDef("DoubleType", NewStruct("Min", "Double", "Max", "Double", "HasInc", "Bool", "Inc", "Double"));
            foreach (var name in new[] { "ListType", "ConditionalType", "OptionalType" })
                AddTypeDef(name, new TypeRef(this, "TypeType"));
            AddTypeDef("FieldType", NewStruct("Name", "String", "Type", "TypeType", "Tip", "String", "Default", "RValue"));
            AddTypeDef("StructType", new ListType(new TypeRef(this, "FieldType")));
            AddTypeDef("EnumItemType", NewStruct("Ident", "String", "Value", "Integer"));
            AddTypeDef("EnumType", new ListType(new TypeRef(this, "EnumItemType")));
            AddTypeDef("UnionType", new ListType(new StringType()));
            AddTypeDef("TypeRef", new StringType());
            AddTypeDef("TypeDef", NewStruct("Name", "String", "BaseType", "TypeType"));
            AddTypeDef("TypeType", NewUnion("NullType", "BoolType", "IntType", "LongType", "FloatType", "DoubleType",
                "StringType", "BlobType", "PtrType", "ListType", "StructType", "EnumType", "UnionType", "TypeRef",
                "TypeDef", "ConditionalType", "OptionalType"));

            // The files of a program: macrofilter libraries and the program file.
            AddTypeDef("FileList", NewStruct("Files", "StringArray"));
        }

        /// <summary>
        /// A struct of (field name, type name) pairs; field types are resolved by name when used.
        /// </summary>
        private StructType NewStruct(params string[] fieldsAndTypes)
        {
            var type = new StructType();
            for (int i = 0; i < fieldsAndTypes.Length; i += 2)
                type.AddField(fieldsAndTypes[i], new TypeRef(this, fieldsAndTypes[i + 1]));
            return type;
        }

        private UnionType NewUnion(params string[] typeNames)
        {
            var type = new UnionType();
            foreach (var name in typeNames)
                type.AddType(new TypeRef(this, name));
            return type;
        }
    }
}
