/*
 * A named alias over a base type: it reports its own name and the TYPEDEF kind, but data creation,
 * sizing, binary reading and writing, and root lookup all pass to the base type. Its settings are
 * the union of its own flags and the base's, and it converts to and from a descriptor struct
 * holding Name and BaseType.
 */
using System;

namespace Garmetra
{
    public class TypeDef : Type
    {
        private string name;
        private Type   baseType;

        public TypeDef(string typeName, Type baseType)
        {
            name = typeName;
            this.baseType = baseType;
        }

        public override void SetEnvironment(Environment env)
        {
            // Only the base type is re-pointed, because the alias itself holds no environment.
            this.baseType.SetEnvironment(env);
        }

        public Type GetBaseType()
        {
            return this.baseType;
        }

        public override Type GetRootType()
        {
            return this.baseType.GetRootType();
        }

        public override TypeKind Kind => TypeKind.TYPEDEF;

        public override Type Clone()
        {
            // The base is cloned so the copy shares no type object with this one; the Settings
            // assigned here are the merged value, so the copy holds the base's flags as its own.
            return new TypeDef(this.name, this.baseType.Clone()) { Settings = this.Settings };
        }

        public override bool Equals(Type other)
        {
            // Settings are compared in merged form and base types are compared structurally, so
            // two aliases with the same name over different bases are unequal.
            return other != null &&
                   other.Kind == TypeKind.TYPEDEF &&
                   this.Settings == other.Settings &&
                   this.Name == other.Name &&
                   this.baseType.Equals(other.asTypeDef().baseType);
        }

        public override bool GetSetting(TypeSettings setting)
        {
            return base.GetSetting(setting) || this.baseType.GetSetting(setting);
        }

        public override TypeSettings Settings
        {
            get
            {
                return base.Settings | this.baseType.Settings;
            }
        }

        public override Data NewData(Type properType)
        {
            // properType is passed through unchanged, so the base type builds the data for
            // whatever type the caller named.
            return this.GetBaseType().NewData(properType);
        }

        public override string Name => name;

        public override bool HasConstBinarySize => this.GetBaseType().HasConstBinarySize;

        protected override int GetDataSizeInternal() => this.GetBaseType().GetDataSize();

        public override bool IsFundamental => this.GetBaseType().IsFundamental;

        public override string ToString() => Name;

        public override Data ReadDataFromBinary(IBinaryReader reader, Type properType)
        {
            return this.GetBaseType().ReadDataFromBinary(reader, properType);
        }

        public override void WriteDataToBinary(IBinaryWriter writer, Data data)
        {
            this.GetBaseType().WriteDataToBinary(writer, data);
        }

        public static Type ReadTypeFromData(Data typeDescr)
        {
            var typeStruct = typeDescr.asStruct();
            return new TypeDef(typeStruct["Name"].asString().Value, Type.ReadTypeFromData(typeStruct["BaseType"]));
        }

        public static Data WriteTypeToData(Type _type)
        {
            var asTypeDef = _type.asTypeDef();
            // Only Name and BaseType are stored; the alias's own settings are not written, so
            // ReadTypeFromData rebuilds the alias without them.
            var item = Env.NewData("TypeDef").asStruct();
            item.SetField("Name", new String(asTypeDef.Name));
            item.SetField("BaseType", Type.WriteTypeToData(asTypeDef.GetBaseType()));
            return item;
        }

        public override TypeDef asTypeDef() => this;
    }
}
