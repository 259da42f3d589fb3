/*
 * A union whose members are type references kept in insertion order, where a member's position is
 * its index. Values are encoded as a 32-bit index followed by the chosen member's own encoding,
 * and the type itself is described by a list of member reference names. New data defaults to the
 * first member, and SetEnvironment rebinds every member reference.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Garmetra
{
    public class UnionType : Type
    {
        public override void SetEnvironment(Environment env)
        {
            foreach(var i in this.types)
            {
                i.SetEnvironment(env);
            }
        }

        public void AddType(TypeRef type)
        {
            this.types.Add(type);
        }

        public void AddType(string typeName)
        {
            // The string overload binds the new reference to the ambient Env.
            this.types.Add(new TypeRef(typeName));
        }

        public int TypeCount => this.types.Count;
        public TypeRef GetType(int i) => this.types[i];
        public string GetTypeName(int i) => this.types[i].Name;

        /// <summary>
        /// Matches on resolved names and returns the first hit, or -1 when no member has that name.
        /// </summary>
        public int IndexOf(string typeName)
        {
            for(int i = 0; i < TypeCount; i++)
            {
                if(types[i].Name == typeName)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Order matters: indices written to binary data refer to positions in this list, and
        /// Equals compares members pairwise in this order.
        /// </summary>
        List<TypeRef> types = new List<TypeRef>();

        public override TypeKind Kind => TypeKind.UNION;

        public override string Name => "Union";

        public override string ToString()
        {
            // With members A and B this builds "union {A, B}".
            var builder = new System.Text.StringBuilder("union {");
            for(int i = 0; i < this.TypeCount; i++)
            {
                builder.Append(this.GetType(i).ToString());
                if (i != this.TypeCount - 1)
                {
                    builder.Append(", ");
                }
            }
            builder.Append("}");
            return builder.ToString();
        }

        public override Type Clone()
        {
            var result = new UnionType();
            result.Settings = this.Settings;
            foreach(var i in this.types)
            {
                result.AddType(i.Clone().asTypeRef());
            }
            return result;
        }

        public override bool Equals(Type other)
        {
            // Settings, member count and each member in turn must all match, so the same members
            // listed in another order are unequal.
            if (other == null || other.Kind != TypeKind.UNION || this.Settings != other.Settings)
            {
                return false;
            }
            var otherType = other.asUnionType();
            if (this.types.Count != otherType.types.Count)
            {
                return false;
            }
            for(int i = 0; i < this.types.Count; i++)
            {
                if (!this.types[i].Equals(otherType.types[i]))
                {
                    return false;
                }
            }
            
            return true;
        }

        public override Data NewData(Type properType)
        {
            // With no members there is nothing to default to, so this throws; otherwise the first
            // member's default value is wrapped at index 0.
            if (this.TypeCount == 0)
            {
                throw new Error("Empty union cannot create data");
            }
            return new Union(properType, 0, types[0].NewData(types[0]));
        }

        public override void WriteDataToBinary(IBinaryWriter writer, Data data)
        {
            var union = data.asUnion();
            var index = union.TypeIndex;
            // The index goes first so the reader knows which member's encoding follows.
            writer.WriteI32(index);
            types[index].WriteDataToBinary(writer, union.Value);
        }

        public override Data ReadDataFromBinary(IBinaryReader reader, Type properType)
        {
            var index = reader.ReadI32();
            // An index outside the member range, such as 3 for a three-member union, means the
            // stream does not fit this type and raises StreamDataException.
            if(index < 0 || index >= this.types.Count)
            {
                throw new StreamDataException();
            }
            var value = this.types[index].ReadDataFromBinary(reader);
            return new Union(properType, index, value);            
        }

        public static Data WriteTypeToData(Type _type)
        {
            var asUnionType = _type.asUnionType();
            var list = Env.NewData("UnionType").asList();
            for (int i = 0; i < asUnionType.TypeCount; i++)
            {
                // Only member reference names are stored; union settings are not written.
                list.Add(new String(asUnionType.GetType(i).RefName));
            }
            return list;
        }

        public static Type ReadTypeFromData(Data _typeDescr)
        {
            var list = _typeDescr.asList();
            var result = new UnionType();
            for (int i = 0; i < list.Count; i++)
            {
                // Members are rebound to the ambient Env, and no union settings are restored
                // because none are stored.
                result.AddType(new TypeRef(Env, list[i].asString().Value));
            }
            return result;
        }
        public override UnionType asUnionType() => this;
    }
}
