/*
 * A reference to a type by name, resolved lazily through an Environment and cached on first use.
 * Most queries, from Name and Settings to data creation and binary I/O, resolve the reference and
 * forward to the target, so the named type must exist in the environment before any of them is
 * called. SetEnvironment rebinds the reference and clears the cache so the next lookup uses the
 * new environment.
 */
using System;

namespace Garmetra
{
    public class TypeRef : Type
    {
        private Environment env;
        private string name;
        private Type cachedType;

        public TypeRef(Environment env, string typeName)
        {
            this.env = env;
            this.name = typeName;
            this.cachedType = null;
        }

        public TypeRef(string typeName)
        {
            // The ambient Env is captured into the field at construction, so later changes to it
            // do not affect this reference.
            this.env = Env;
            this.name = typeName;
            this.cachedType = null;
        }

        public override void SetEnvironment(Environment env)
        {
            this.env = env;
            this.cachedType = null;
        }

        public Type DirectType()
        {
            // If the lookup returns null, the cache stays null and the lookup is repeated on the
            // next call.
            if (this.cachedType == null)
            {
                this.cachedType = env.GetType(this.name);
            }
            return this.cachedType;
        }

        public override Type GetRootType()
        {
            return this.DirectType().GetRootType();
        }

        public override TypeKind Kind => TypeKind.TYPEREF;

        public override Type Clone()
        {
            // The clone keeps the same environment but starts with an empty cache.
            return new TypeRef(env, name);
        }

        public override bool Equals(Type other)
        {
            // Name resolves the target on both sides, so this compares resolved type names rather
            // than the stored reference names.
            return other != null &&
                   other.Kind == TypeKind.TYPEREF &&
                   this.Name == other.Name;
        }

        public override bool GetSetting(TypeSettings setting)
        {
            return this.DirectType().GetSetting(setting);
        }

        public override TypeSettings Settings
        {
            get
            {
                return this.DirectType().Settings;
            }
        }

        public override Data NewData(Type properType)
        {
            return this.DirectType().NewData(properType);
        }

        public override string Name => this.DirectType().Name;

        public override bool HasConstBinarySize => this.DirectType().HasConstBinarySize;

        protected override int GetDataSizeInternal() => this.DirectType().GetDataSize();

        public override bool IsFundamental => this.DirectType().IsFundamental;

        /// <summary>
        /// RefName is the raw stored name and needs no lookup, unlike Name.
        /// </summary>
        public string RefName => name;

        public override string ToString() => Name;

        public override Data ReadDataFromBinary(IBinaryReader reader, Type properType)
        {
            return this.DirectType().ReadDataFromBinary(reader, properType);
        }

        public override void WriteDataToBinary(IBinaryWriter writer, Data data)
        {
            this.DirectType().WriteDataToBinary(writer, data);
        }

        public static Type ReadTypeFromData(Data _typeDescr)
        {
            return new TypeRef(_typeDescr.asString().Value);
        }

        public static Data WriteTypeToData(Type _type)
        {
            return new String(_type.asTypeRef().name);
        }
        
        public override TypeRef asTypeRef() => this;
    }
}
