/*
 * Holds the field values of a struct, one per field of its root StructType, which supplies names,
 * field types, tips and defaults by position. Access by name resolves the position through that
 * type, and SetField checks the new value's root kind against the declared field type. Values can
 * be built from the type's defaults, copied shallowly or deeply, compared by field names and
 * values, and assigned from another struct by name or by position.
 */
using System;
using System.Collections.Generic;

namespace Garmetra
{
	public class Struct : Data
	{
		/// <summary>
		/// Kept parallel to the root type's fields: position i here is field i there.
		/// </summary>
		private List<Data> values;

		public Data this[int index]
		{
			get
			{
				if (0 <= index && index < values.Count)
				{
					return values[index];
				}
				throw new Error("Index out of range");
			}
			set
			{
				this.SetField(index, value);
			}
		}

		public Data this[string name]
		{
			get
			{
				int num = GetRootType().asStructType().IndexOf(name);
				if (num < 0)
				{
					throw new Error("Field name not found");
				}
				return values[num];
			}
			set
			{
				this.SetField(name, value);
			}
		}

		public int FieldCount => GetRootType().asStructType().FieldCount;

		public int IndexOf(string key)
		{
			return GetRootType().asStructType().IndexOf(key);
		}

		public bool HasField(string key)
		{
			return GetRootType().asStructType().HasField(key);
		}

		public bool HasFieldOfKind(string key, TypeKind rootKind)
		{
			return GetRootType().asStructType().HasFieldOfKind(key, rootKind);
		}

		public string GetFieldName(int index)
		{
			return GetRootType().asStructType().GetFieldName(index);
		}

		public string GetFieldTip(int index)
		{
			return GetRootType().asStructType().GetFieldTip(index);
		}

		public void AddField(string key, Data data, Type type, string tip)
		{
			values.Add(data);
			// Registers the field on this value's own type, which is modified in place; the field
			// type is cloned so it is not shared with the caller.
			this.Type.asStructType().AddField(key, type.Clone(), tip);
		}

		public void AddField(string key, Data data, string tip)
		{
			values.Add(data);
			this.Type.asStructType().AddField(key, data.Type.Clone(), tip);
		}

		public void AddField(string key, Data data)
		{
			values.Add(data);
			this.Type.asStructType().AddField(key, data.Type.Clone());
		}

		public void SetField(int index, Data data)
		{
			if (index < 0 || index >= values.Count)
			{
				throw new Error("Index out of range");
			}
			TypeKind kind = this.Type.GetRootType().asStructType()
				.GetFieldType(index)
				.GetRootType()
				.Kind;
			TypeKind kind2 = data.GetRootType().Kind;
			// A value whose root kind is TypeKind's zero value is accepted for any field type.
			if (kind != kind2 && kind2 != 0)
			{
				throw new Error("Wrong item type");
			}
			values[index] = data;
		}

		public void SetField(string name, Data data)
		{
			int num = IndexOf(name);
			if (num < 0)
			{
				throw new Error("Field name not found");
			}
			SetField(num, data);
		}

		public Struct() : base(new StructType())
		{
			values = new List<Data>();
		}

		public Struct(Type type, Struct data) : base(type)
		{
			int fieldCount = data.FieldCount;
			values = new List<Data>(fieldCount);
			for (int i = 0; i < fieldCount; i++)
			{
				// Each field is copied with its own Clone, so how deep the copy goes is up to each
				// field's type.
				values.Add(data[i].Clone());
			}
		}

		public Struct(Type type) : base(type)
		{
			values = new List<Data>();
			StructType structType = type.GetRootType().asStructType();
			for (int i = 0; i < structType.FieldCount; i++)
			{
				Type fieldType = structType.GetFieldType(i);
				Struct fieldDefault = structType.GetFieldDefault(i);
				// Each field starts from its declared default, converted to the field type.
				Data item = Garmetra.Type.CreateDataFromRValue(fieldType, fieldDefault);
				values.Add(item);
			}
		}

		public override TypeKind TypeKind => TypeKind.STRUCT;

		public override bool Equals(Data other)
		{
			if (other == null)
			{
				return false;
			}
			if (other.TypeKind == TypeKind.STRUCT)
			{
				Struct other2 = other.asStruct();
				if (values.Count != other2.values.Count)
				{
					return false;
				}
				// Types are compared only by field count and field names; field types are not
				// checked, only the values.
				StructType structType = type.GetRootType().asStructType();
				StructType structType2 = other2.type.GetRootType().asStructType();
				if (structType.FieldCount != structType2.FieldCount)
				{
					return false;
				}
				for (int i = 0; i < structType.FieldCount; i++)
				{
					if (structType.GetFieldName(i) != structType2.GetFieldName(i))
					{
						return false;
					}
				}
				for (int j = 0; j < values.Count; j++)
				{
					if (!values[j].Equals(other2.values[j]))
					{
						return false;
					}
				}
				return true;
			}
			return false;
		}

		public override Struct asStruct()
		{
			return this;
		}

		public override Data Clone()
		{
			return new Struct(Type.Clone(), this);
		}

		public override Data CloneDepth()
		{
			Struct @struct = new Struct(type.Clone());
			int fieldCount = @struct.FieldCount;
			// The defaults built by the constructor are discarded and replaced by deep copies of
			// this struct's fields.
			@struct.values = new List<Data>(fieldCount);
			for (int i = 0; i < fieldCount; i++)
			{
				@struct.values.Add(this[i].CloneDepth());
			}
			return @struct;
		}

		public override string ToString()
		{
			string text = "{";
			int num = 0;
			for (int i = 0; i < FieldCount; i++)
			{
				// Hidden fields are skipped and the rest are joined by semicolons, so fields a,
				// hidden b, c print as {a;c}.
				if (!values[i].Hidden)
				{
					if (num > 0)
					{
						text += ";";
					}
					num++;
					text += values[i].ToString();
				}
			}
			return text + "}";
		}

		public override bool TryAssignFrom(Data other)
		{
			if (other is Struct)
			{
				Struct @struct = other.asStruct();
				StructType structType = GetRootType().asStructType();
				StructType structType2 = @struct.GetRootType().asStructType();
				// Between user types, fields are matched by name. A target field with no namesake
				// takes the source field at the same position, unless that position is past the
				// source's fields or that source field's name also exists in the target; for
				// target a,b and source a,c, b is filled from c. Per-field failures are ignored
				// and the result is true.
				if (Type.IsUserType && other.Type.IsUserType)
				{
					for (int i = 0; i < FieldCount; i++)
					{
						int num = structType2.IndexOf(structType.GetFieldName(i));
						if (num < 0)
						{
							if (i >= structType2.FieldCount || structType.HasField(structType2.GetFieldName(i)))
							{
								continue;
							}
							num = i;
						}
						values[i] = structType.GetFieldType(i).NewData();
						values[i].TryAssignFrom(@struct[num]);
					}
					return true;
				}
				// Otherwise both structs need the same type name and field count; results go into
				// a temporary array first, so a failing field leaves this struct unchanged.
				if (@struct.TypeName == TypeName && @struct.FieldCount == FieldCount)
				{
					Data[] array = new Data[FieldCount];
					for (int j = 0; j < array.Length; j++)
					{
						array[j] = structType.GetFieldType(j).NewData();
						if (!array[j].TryAssignFrom(@struct[j]))
						{
							return false;
						}
					}
					for (int k = 0; k < array.Length; k++)
					{
						values[k] = array[k];
					}
					return true;
				}
			}
			return false;
		}
	}
}
