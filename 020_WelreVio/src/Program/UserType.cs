/*
 * Describes a user-defined enum or struct type built from a Garmetra union description, together
 * with the naming rules that user types and their fields must follow. The constructor checks the
 * base description and its kind, then builds the Garmetra type with the user-type settings.
 * IsValid later reruns those checks plus the name and field-name checks, and GetTypeInvalidReason
 * explains the first failure. Contains walks struct fields by core type name and looks nested user
 * types up in the repository, which is also where IsAdded checks registration.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using WelreVio.ProgramAnalysis;
using system = System;


namespace WelreVio.Program
{
	[DebuggerDisplay("{DebuggerDisplay,nq}")]
	public abstract class UserType
	{
		/// <summary>
		/// Field names that clash with literals and output property names; IsValidFieldName
		/// compares them case-insensitively, so 'count' is rejected as well as 'Count'.
		/// </summary>
		private static readonly string[] reservedFieldNames = new string[] {
			"nil",
			"true",
			"false",
			"union",
			"link",
			"emptyblob",
			OutputProperty.Status.Name,
			OutputProperty.StatusStats.Name,
			OutputProperty.ElementStatus.Name,
			OutputProperty.IsConditionalNil.Name,
			"Count",
			OutputProperty.IsArrayEmpty.Name,
			OutputProperty.IsNestedArrayEmpty.Name,
			OutputProperty.IsArrayConditionalNil.Name,
			OutputProperty.IsArrayElementConditionalNil.Name
		};


		public static IEnumerable<string> ReservedFieldNames => reservedFieldNames;

		public Garmetra.TypeKind Kind
		{
			get;
		}

		public Garmetra.Type Type
		{
			get;
		}

		public Garmetra.Union Base
		{
			get;
		}

		public string Name
		{
			get;
		}

		public bool IsAdded => Repository.UserTypeRepository.HasUserType(this);

		public bool IsInstantiable => IsInstantiableType(Type);

		public virtual bool IsValid => IsValidKind(Kind) && IsValidName(Name) && IsValidBase(Base) && Type != null && HasValidFieldNames();

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		protected virtual string DebuggerDisplay => $"{Kind.ToString().ToLower()} \"{Name ?? "-"}\"   Valid={IsValid}, Instantiable={IsInstantiable}, Added={IsAdded}";


		public UserType(string name, Garmetra.Union @base)
		{
			if (!IsValidBase(@base))
			{
				throw new ArgumentException("User type base description is invalid");
			}

			// The kind is read from the union's type name only after the base has parsed, so only
			// ENUM or STRUCT bases get past this point.
			Garmetra.TypeKind kind = Garmetra.Type.ReadKind(@base.TypeName);
			if (!IsValidKind(kind))
			{
				throw new ArgumentException("User type kind is not ENUM or STRUCT");
			}

			Kind = kind;
			Type = BaseToType(@base);
			Base = @base;
			Name = name;
		}


		/// <summary>
		/// Leaves Kind, Type, Base and Name unset, and none of the constructor's checks run.
		/// </summary>
		public UserType()
		{
		}


		/// <summary>
		/// Compares kind, Garmetra type and name; Base is not compared.
		/// </summary>
		public virtual bool IsSame(UserType other)
		{
			if (other == null)
			{
				return false;
			}


			if (Kind != other.Kind)
			{
				return false;
			}

			if (!Type.Equals(other.Type))
			{
				return false;
			}

			if (Name != other.Name)
			{
				return false;
			}

			return true;
		}


		/// <summary>
		/// A type whose Type is null is never reported as contained, even if its name matches a
		/// field.
		/// </summary>
		public bool Contains(UserType other, bool recursive = true)
		{
			if (other == null)
			{
				return false;
			}
			if (other.Type == null)
			{
				return false;
			}

			return Contains(other.Name, recursive);
		}


		public bool Contains(Garmetra.Type other, bool recursive = true)
		{
			if (other == null)
			{
				return false;
			}

			return Contains(other.Name, recursive);
		}


		/// <summary>
		/// Only structs can contain anything. Each field's type name is reduced to its core type
		/// name and compared ordinally; with recursive set, a field that is itself a registered
		/// user type is searched the same way. A field whose type cannot be parsed or looked up
		/// throws inside the loop and is skipped.
		/// </summary>
		public bool Contains(string typeName, bool recursive = true)
		{
			if (string.IsNullOrWhiteSpace(typeName))
			{
				return false;
			}

			if (Kind != Garmetra.TypeKind.STRUCT)
			{
				return false;
			}

			Garmetra.StructType structType = Type.GetRootType().asStructType();

			if (structType.FieldCount == 0)
			{
				return false;
			}

			for (int i = 0; i < structType.FieldCount; ++i)
			{
				try
				{
					PinDataType fieldType = new PinDataType(structType.GetFieldType(i).Name);
					string fieldCoreTypeName = fieldType.GetCoreTypeName();

					if (fieldCoreTypeName.Equals(typeName, StringComparison.Ordinal))
					{
						return true;
					}

					if (recursive)
					{
						UserType fieldUserType = Repository.UserTypeRepository.GetUserType(fieldCoreTypeName);
						if (fieldUserType != null && fieldUserType.Contains(typeName, true))
						{
							return true;
						}
					}
				}
				catch
				{
				}
			}

			return false;
		}


		/// <summary>
		/// Recursivly checks whether the type is member of itself.
		/// </summary>
		public bool IsSelfRecursive()
		{
			// Searches for its own name, so a struct with a field of its own type, directly or
			// through another user type, returns true.
			return Contains(Name, true);
		}


		private static Garmetra.Type BaseToType(Garmetra.Union @base)
		{
			if (@base == null)
			{
				return null;
			}

			Garmetra.Type type = Garmetra.Type.ReadTypeFromData(@base);

			type.SetSetting(Garmetra.TypeSettings.ACCESS, true);
			type.SetSetting(Garmetra.TypeSettings.ISUSERTYPE, true);
			type.SetSetting(Garmetra.TypeSettings.CREATE, true);

			return type;
		}


		private static bool IsValidKind(Garmetra.TypeKind kind)
		{
			return kind == Garmetra.TypeKind.ENUM || kind == Garmetra.TypeKind.STRUCT;
		}


		/// <summary>
		/// Any exception while parsing, including the one a null base causes, makes the base
		/// invalid; a struct needs at least one field and an enum at least one item.
		/// </summary>
		private static bool IsValidBase(Garmetra.Union @base)
		{
			try
			{
				Garmetra.Type type = Garmetra.Type.ReadTypeFromData(@base);
				Garmetra.TypeKind kind = Garmetra.Type.ReadKind(@base.TypeName);

				if (kind == Garmetra.TypeKind.STRUCT && type.GetRootType().asStructType().FieldCount < 1)
				{
					return false;
				}

				if (kind == Garmetra.TypeKind.ENUM && type.GetRootType().asEnumType().ItemCount < 1)
				{
					return false;
				}
			}
			catch (Exception)
			{
				return false;
			}
			return true;
		}


		protected bool HasValidFieldNames()
		{
			if (Kind == Garmetra.TypeKind.STRUCT)
			{
				Garmetra.StructType structType = Type.GetRootType().asStructType();
				for (int i = 0; i < structType.FieldCount; ++i)
				{
					if (!IsValidFieldName(structType.GetFieldName(i)))
					{
						return false;
					}
				}
			}

			return true;
		}


		public static bool IsValidName(string name)
		{
			string tmp;
			if (!DataHelper.IsValidIdentifier(name, out tmp))
			{
				return false;
			}

			// Names ending in Array are refused, and so are built-in Garmetra type names.
			if (name.EndsWith("Array"))
			{
				return false;
			}

			if (PinDataTypesHelper.GetNonInternalGarmetraTypeNames(false).Contains(name))
			{
				return false;
			}

			return true;
		}


		public static bool IsValidFieldName(string name)
		{
			if (ReservedFieldNames.Contains(name, StringComparer.OrdinalIgnoreCase))
			{
				return false;
			}

			string tmp;
			if (!DataHelper.IsValidIdentifier(name, out tmp))
			{
				return false;
			}

			return true;
		}


		public static bool IsValidFieldType(string name)
		{
			if (string.IsNullOrWhiteSpace(name))
			{
				return false;
			}

			// A field type must be a known port type name or the name of a registered user type.
			if (!PinDataTypesHelper.GetPossiblePortTypeNames(false).Contains(name) && !Repository.UserTypeRepository.HasUserType(name))
			{
				return false;
			}

			return true;
		}


		/// <summary>
		/// A type counts as instantiable only if NewData succeeds; any exception means it is not.
		/// </summary>
		public static bool IsInstantiableType(Garmetra.Type type)
		{
			try
			{
				type.NewData();
			}
			catch (system.Exception)
			{
				return false;
			}
			return true;
		}


		/// <summary>
		/// Strips trailing Array, * and ? suffixes in any order until none remain, then compares
		/// ordinally. Example: PointArray?* → PointArray? → PointArray → Point, which matches core
		/// type Point.
		/// </summary>
		public static bool IsRelatedTypeName(string typeName, string coreTypeName)
		{
			string tmpName = typeName;

			for (; ; )
			{
				if (tmpName.EndsWith("Array", StringComparison.Ordinal))
				{
					tmpName = tmpName.Substring(0, tmpName.Length - 5);
				}
				else if (tmpName.EndsWith("*", StringComparison.Ordinal) || tmpName.EndsWith("?", StringComparison.Ordinal))
				{
					tmpName = tmpName.Substring(0, tmpName.Length - 1);
				}
				else
				{
					break;
				}
			}

			return coreTypeName.Equals(tmpName, StringComparison.Ordinal);
		}


		/// <summary>
		/// Must only be called on an invalid type. The checks run in IsValid's order, but the base
		/// and Type checks have no message of their own, so a type that fails only those gets an
		/// empty string.
		/// </summary>
		public string GetTypeInvalidReason()
		{
			if (IsValid)
			{
				throw new InvalidOperationException();
			}

			if (!IsValidKind(Kind))
			{
				return string.Format("Type has invalid kind {0}.", Kind);
			}

			if (!IsValidName(Name))
			{
				return "Type has invalid name " + Name + ". Type name must be unique and cannot contain 'Array' string.";
			}

			if (!HasValidFieldNames())
			{
				string errorMessage = "Type contains invalid field names: ";
				if (Kind == Garmetra.TypeKind.STRUCT)
				{
					int invalidNamesCount = 0;
					var structType = Type.GetRootType().asStructType();

					for (int i = 0; i < structType.FieldCount; ++i)
					{
						if (!IsValidFieldName(structType.GetFieldName(i)))
						{
							// Invalid names are joined with commas, e.g. "nil, Count".
							if (invalidNamesCount != 0)
							{
								errorMessage += ", ";
							}

							errorMessage += structType.GetFieldName(i);
							invalidNamesCount++;
						}
					}
				}
				return errorMessage + ". Names like nil, Status, IsArrayEmpty etc. are forbidden. Please rename these fields.";
			}

			return "";
		}
	}
}
