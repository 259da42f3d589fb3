using System;

namespace WelreVio.Program
{
	/// <summary>
	/// Represents a type of attribute.
	/// </summary>
	public struct AttributeType : IEquatable<AttributeType>
	{
		/// <summary>
		/// Gets the name of the attribute type.
		/// </summary>
		public string Name { get; }

		/// <summary>
		/// Constructs an attribute type with given name.
		/// </summary>
		/// <param name="name">The name of the type to construct.</param>
		public AttributeType(string name)
		{
			// Name may be null here; Empty is default(AttributeType), so every member must
			// tolerate a null Name.
			Name = name;
		}

		/// <summary>
		/// Returns a string representation of the object.
		/// </summary>
		/// <returns>Returns the name of the attribute type.</returns>
		public override string ToString()
		{
			// Maps a null Name to an empty string so callers never receive null.
			return Name ?? string.Empty;
		}

		/// <summary>
		/// Calculates the hash code for given AttributeType.
		/// </summary>
		/// <returns>Returns computed hash.</returns>
		public override int GetHashCode()
		{
			// A null Name hashes to 0, which keeps Empty usable as a dictionary key.
			return Name?.GetHashCode() ?? 0;
		}

		/// <summary>
		/// Determines whether the specified <see cref="System.Object"/>, is equal to this instance.
		/// </summary>
		/// <param name="obj"></param>
		/// <returns>
		/// <c>true</c> if the specified <see cref="System.Object"/> is equal to this instance; otherwise, <c>false</c>.
		/// </returns>
		public override bool Equals(object obj)
		{
			if ( !(obj is AttributeType) )
				return false;

			return Equals((AttributeType) obj);
		}


		/// <summary>
		/// AttributeTypes are equal if they have the same names.
		/// </summary>
		/// <param name="other">The <see cref="AttributeType"/> value to be compared.</param>
		/// <returns></returns>
		public bool Equals(AttributeType other)
		{
			// Ordinal, case-sensitive comparison, so "icon" and "ICON" are different types.
			return string.Equals(Name, other.Name);
		}

		public static bool operator ==(AttributeType lhs, AttributeType rhs)
		{
			return lhs.Name == rhs.Name;
		}

		public static bool operator !=(AttributeType lhs, AttributeType rhs)
		{
			return lhs.Name != rhs.Name;
		}

		/// <summary>
		/// These string overloads let a type be compared directly with a raw name; a null string
		/// equals only a type whose Name is null.
		/// </summary>
		public static bool operator ==(AttributeType lhs, string rhs)
		{
			return lhs.Name == rhs;
		}

		public static bool operator !=(AttributeType lhs, string rhs)
		{
			return lhs.Name != rhs;
		}

		public static bool operator ==(string lhs, AttributeType rhs)
		{
			return lhs == rhs.Name;
		}

		public static bool operator !=(string lhs, AttributeType rhs)
		{
			return lhs != rhs.Name;
		}

		public bool IsEmpty
		{
			// A null Name and an empty Name both count as empty, although Equals treats them as
			// different values.
			get { return string.IsNullOrEmpty(Name); }
		}


		#region AttributeType declarations

		/// <summary>
		/// Equivalent to new AttributeType(null), not to a type named "".
		/// </summary>
		public readonly static AttributeType Empty = default(AttributeType);

		public readonly static AttributeType MacroUseType = new AttributeType("USETYPE");

		public readonly static AttributeType ReleaseMemory = new AttributeType("RELEASE_MEMORY_AFTER_LAST_ITERATION");

		public readonly static AttributeType Icon = new AttributeType("ICON");

		public readonly static AttributeType MacroHelp = new AttributeType("TIP");

		public readonly static AttributeType BackgroundImage = new AttributeType("BGIMAGE");

		public readonly static AttributeType CoordinateSystem = new AttributeType("COORDINATESYSTEM");

		public readonly static AttributeType PluginConfig = new AttributeType("PLUGINCONFIG");

		public readonly static AttributeType Hidden = new AttributeType("HIDDEN");

		public readonly static AttributeType InputHelp = new AttributeType("INPUTHELP");

		public readonly static AttributeType OutputHelp = new AttributeType("OUTPUTHELP");

		public readonly static AttributeType RegisterHelp = new AttributeType("REGISTERHELP");

		public readonly static AttributeType ArraysConsistent = new AttributeType("ARRAYSCONSISTENT");

		public readonly static AttributeType SectionsVisible = new AttributeType("SECTIONSVISIBILITY");

		public readonly static AttributeType HiddenPort = new AttributeType("HIDDENPORT");

		public readonly static AttributeType InternalPort = new AttributeType("INTERNALPORT");

		public readonly static AttributeType LabelDataSource = new AttributeType("LABELDATASOURCE");

		public readonly static AttributeType UseLabel = new AttributeType("USELABEL");

		public readonly static AttributeType InputOutdated = new AttributeType("INPUTOUTDATED");

		public readonly static AttributeType LimitedPort = new AttributeType("LIMITVALUE");

		public readonly static AttributeType LimitedPortArrayElement = new AttributeType("LIMITELEMENTVALUE");

		public readonly static AttributeType ExplicitType = new AttributeType("EXPLICITTYPE");

		#endregion
		
	}
}
