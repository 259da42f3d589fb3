/*
 * Describes an enumeration as an ordered list of identifier and integer value pairs. Data of this
 * type is an Enum that stores the selected position in that list, while binary streams carry the
 * item's integer value as a 32-bit int, so reading maps a value back to a position by linear
 * search. Type descriptions are a List of structs with Ident and Value fields, built through the
 * environment's EnumType and EnumItemType types.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Garmetra
{
	public class EnumType : Type
	{
		/// <summary>
		/// Order matters: positions index this list, and Equals and GetHashCode depend on it.
		/// Duplicate identifiers or values are not rejected, and lookups return the first match.
		/// </summary>
		private List<EnumTypeItem> items = new List<EnumTypeItem>();

		public void AddItem(string key)
		{
			// The implicit value is the current count, so adding A, B, C gives 0, 1, 2; after
			// AddItem("X", 1), a following AddItem("Y") also gets 1 because the count is then 1.
			items.Add(new EnumTypeItem(key, items.Count));
		}

		public void AddItem(string key, int value)
		{
			items.Add(new EnumTypeItem(key, value));
		}

		public int ItemCount => items.Count;

		public string GetItemIdent(int k)
		{
			return items[k].Ident;
		}

		public int GetItemValue(int k)
		{
			return items[k].Value;
		}

		public int GetItemValue(string ident)
		{
			// An unknown identifier gives index -1, which makes the list indexer throw.
			return items[IndexOf(ident)].Value;
		}

		public int IndexOf(string ident)
		{
			for (int i = 0; i < ItemCount; i++)
			{
				if (items[i].Ident == ident)
				{
					return i;
				}
			}
			return -1;
		}

		public int IndexOf(int value)
		{
			for (int i = 0; i < ItemCount; i++)
			{
				if (items[i].Value == value)
				{
					return i;
				}
			}
			return -1;
		}

		public bool HasIdent(string ident)
		{
			for (int i = 0; i < ItemCount; i++)
			{
				if (items[i].Ident == ident)
				{
					return true;
				}
			}
			return false;
		}

		public override TypeKind Kind => TypeKind.ENUM;

		public override string Name => "Enum";

		public override string ToString()
		{
			StringBuilder stringBuilder = new StringBuilder("enum {");
			if (ItemCount >= 1)
			{
				stringBuilder.Append(GetItemIdent(0));
				for (int i = 1; i < ItemCount; i++)
				{
					stringBuilder.Append(", ");
					stringBuilder.Append(GetItemIdent(i));
				}
			}
			stringBuilder.Append("}");
			return stringBuilder.ToString();
		}

		public override Garmetra.Type Clone()
		{
			EnumType enumType = new EnumType();
			enumType.Settings = Settings;
			foreach (EnumTypeItem item in items)
			{
				enumType.AddItem(item.Ident, item.Value);
			}
			return enumType;
		}

		public override bool Equals(Garmetra.Type other)
		{
			if (other == null || other.Kind != TypeKind.ENUM || other.Settings != Settings)
			{
				return false;
			}
			EnumType enumType = other.asEnumType();
			if (items.Count != enumType.items.Count)
			{
				return false;
			}
			for (int i = 0; i < items.Count; i++)
			{
				if (items[i].Ident != enumType.items[i].Ident || items[i].Value != enumType.items[i].Value)
				{
					return false;
				}
			}
			return true;
		}

		public override int GetHashCode()
		{
			// Mixes the base hash, the item count and each identifier in order; values are left
			// out, which still agrees with Equals.
			int num = base.GetHashCode() ^ items.Count * 227;
			for (int i = 0; i < items.Count; i++)
			{
				num = num * 7 ^ items[i].Ident.GetHashCode();
			}
			return num;
		}

		public Data NewData(Garmetra.Type properType, int selectedIndex)
		{
			return new Enum(properType)
			{
				Selected = selectedIndex
			};
		}

		public Data NewData(Garmetra.Type properType, string selectedIdentifier)
		{
			// An unknown identifier passes -1 as the selected index.
			return NewData(properType, IndexOf(selectedIdentifier));
		}

		public override Data NewData(Garmetra.Type properType)
		{
			return NewData(properType, 0);
		}

		public override bool HasConstBinarySize => true;

		protected override int GetDataSizeInternal()
		{
			return IntType.DataSize;
		}

		public override Data ReadDataFromBinary(IBinaryReader reader, Garmetra.Type properType)
		{
			Enum @enum = new Enum(properType);
			// Items come from the root type of properType, not from this instance.
			EnumType enumType = @enum.GetRootType().asEnumType();
			int num = reader.ReadI32();
			// A value matching no item leaves Selected as the Enum constructor set it.
			for (int i = 0; i < enumType.items.Count; i++)
			{
				if (num == enumType.items[i].Value)
				{
					@enum.Selected = i;
					break;
				}
			}
			return @enum;
		}

		public override void WriteDataToBinary(IBinaryWriter writer, Data data)
		{
			Enum @enum = data.asEnum();
			// Writes the 32-bit int that the Enum indexer returns for the selected position.
			writer.WriteI32(@enum[@enum.Selected]);
		}

		public override EnumType asEnumType()
		{
			return this;
		}

		public static Garmetra.Type ReadTypeFromData(Data _typeDescr)
		{
			List list = _typeDescr.asList();
			EnumType enumType = new EnumType();
			for (int i = 0; i < list.Count; i++)
			{
				Struct struct1 = list[i].asStruct();
				enumType.AddItem(struct1["Ident"].asString().Value, struct1["Value"].asInt().Value);
			}
			return enumType;
		}

		public static Data WriteTypeToData(Garmetra.Type _type)
		{
			EnumType enumType = _type.asEnumType();
			List list = Garmetra.Type.Env.NewData("EnumType").asList();
			for (int i = 0; i < enumType.ItemCount; i++)
			{
				Struct @struct = Garmetra.Type.Env.NewData("EnumItemType").asStruct();
				@struct.SetField("Ident", new String(enumType.GetItemIdent(i)));
				@struct.SetField("Value", new Garmetra.Int(enumType.GetItemValue(i)));
				list.Add(@struct);
			}
			return list;
		}
	}

	internal class EnumTypeItem
	{
		public string Ident { get; set; }
		public int Value { get; set; }
		public EnumTypeItem(string ident, int value)
		{
			Ident = ident;
			Value = value;
		}
	}
}
