/*
 * Holds one value of a union together with a tag, the position of its alternative in the root
 * UnionType, which maps tags to type names and types. A tag of -1 means no alternative is
 * selected.
 */
namespace Garmetra
{
	public class Union : Data
	{
		private int tag;

		private Data value;

		public void Set(int typeIndex, Data value)
		{
			tag = typeIndex;
			this.value = value;
		}

		public void Set(string typeName, Data value)
		{
			tag = IndexOf(typeName);
			this.value = value;
		}

		public int IndexOf(string typeName)
		{
			return GetRootType().asUnionType().IndexOf(typeName);
		}

		public Data Value => value;

		public string TypeName => GetRootType().asUnionType().GetTypeName(tag);

		public int TypeIndex => tag;

		public int TypeCount => GetRootType().asUnionType().TypeCount;

		public string GetType(int k)
		{
			return GetRootType().asUnionType().GetTypeName(k);
		}

		public Union() : base(new UnionType())
		{
			tag = -1;
		}

		public Union(Type type, int selected, Data data) : base(type)
		{
			tag = selected;
			value = data;
		}

		public Union(Type type, string typeName, Data data) : base(type)
		{
			tag = IndexOf(typeName);
			value = data;
		}

		public override TypeKind TypeKind => TypeKind.UNION;

		public override bool Equals(Data other)
		{
			if (other == null)
			{
				return false;
			}
			// Equality needs the same tag and equal values; the union types themselves are not
			// compared.
			if (other.TypeKind == TypeKind.UNION)
			{
				Union union = other.asUnion();
				if (tag != union.tag)
				{
					return false;
				}
				return Value.Equals(union.Value);
			}
			return false;
		}

		public override Data Clone()
		{
			return new Union(Type.Clone(), tag, value.Clone());
		}

		public override Data CloneDepth()
		{
			return new Union(Type.Clone(), tag, value.CloneDepth());
		}

		public override string ToString()
		{
			return "UNION?";
		}

		public override Union asUnion()
		{
			return this;
		}

		public override bool TryAssignFrom(Data other)
		{
			// Alternatives are matched by type name, not by tag. The same alternative assigns in
			// place; a different one builds a fresh value of the target alternative and switches
			// the tag only if assignment into it succeeds.
			if (other is Union)
			{
				Union union = other.asUnion();
				int num = IndexOf(union.TypeName);
				if (num > -1)
				{
					if (tag == num)
					{
						return value.TryAssignFrom(union.Value);
					}
					Data data = GetRootType().asUnionType().GetType(num).NewData();
					if (data.TryAssignFrom(union.Value))
					{
						Set(num, data);
						return true;
					}
				}
			}
			return false;
		}
	}
}
