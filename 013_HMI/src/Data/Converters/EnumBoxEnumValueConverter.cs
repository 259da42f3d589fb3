/*
 * Holds two converters for EnumBox values. The first maps an EnumValue (an enum type name plus an
 * index) to the selected index of a Garmetra enum whose type name must match. The second maps an
 * EnumTypeName to a Garmetra enum whose items are themselves names of enum types, so selecting an
 * item picks a type. Type-name mismatches throw BadEnumItemToEnumConversionException, which is
 * declared at the end.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using HMI.Data;
using Garmetra;
using String = System.String;
using static HMI.Controls.EnumBox;

namespace HMI.Data.Converters
{
	internal class EnumBoxEnumValueConverter : IGarmetraConverter
	{
		#region IGarmetraConverter members
		public System.Type GetConverterType()
		{
			return typeof(EnumValue);
		}

		public string GetTypeName()
		{
			return "Enum";
		}

		public bool ShouldDispose(object data)
		{
			return false;
		}

		public GarmetraConversionMode CheckConversionFrom(Garmetra.Type type)
		{
			if (type.GetRootType().Kind != TypeKind.ENUM)
				return GarmetraConversionMode.NoConversion;
			return GarmetraConversionMode.DirectConversion;
		}

		public GarmetraConversionMode CheckConversionTo(Garmetra.Type type)
		{
			if (type.GetRootType().Kind != TypeKind.ENUM)
				return GarmetraConversionMode.NoConversion;
			return GarmetraConversionMode.DirectConversion;
		}
	
		/// <summary>
		/// destinationData must already hold an EnumValue whose EnumTypeName matches the source.
		/// The selected index is assigned to it, destinationData itself is not reassigned, and the
		/// method returns true even when Index is unchanged.
		/// </summary>
		public bool ConvertFromGarmetra(Garmetra.Data sourceData, ref object destinationData)
		{
			EnumValue enumValue = (EnumValue)destinationData;
			if (sourceData.TypeKind != TypeKind.ENUM)
				throw new BadGarmetraConversionException(this, sourceData);
			// Type names are compared exactly; for example, a source of "Color" against a box set
			// to "Shape" throws with both names in the message.
			if (sourceData.TypeName != enumValue.EnumTypeName)
				throw new BadEnumItemToEnumConversionException(sourceData.TypeName, enumValue.EnumTypeName);

			enumValue.Index = sourceData.asEnum().Selected;

			return true;
		}

		public void ConvertToGarmetra(object sourceData, ref Garmetra.Data destinationData)
		{
			EnumValue enumValue = (EnumValue)sourceData;
			// Both a non-enum destination and a mismatched name throw the enum-specific exception
			// here, whereas reading uses the generic exception for a non-enum source.
			if (destinationData.TypeKind != TypeKind.ENUM || destinationData.TypeName != enumValue.EnumTypeName)
				throw new BadEnumItemToEnumConversionException(enumValue.EnumTypeName, destinationData.TypeName);
			destinationData.asEnum().Selected = enumValue.Index;
		}

		public Garmetra.Data ConvertToDefaultGarmetra(object data)
		{
			EnumValue enumValue = (EnumValue)data;
			// Returns null when the value has no type name or the type environment lacks that
			// type, so no default data exists.
			if (string.IsNullOrEmpty(enumValue.EnumTypeName) || !Garmetra.Type.Env.HasType(enumValue.EnumTypeName))
				return null;
			var defaultData = new Garmetra.Enum(Garmetra.Type.Env.GetType(enumValue.EnumTypeName));
			defaultData.Selected = enumValue.Index;
			return defaultData;
		}

		#endregion
		
	}

	internal class EnumBoxEnumTypeConverter : IGarmetraConverter
	{
		#region IGarmetraConverter members
		public System.Type GetConverterType()
		{
			return typeof(EnumTypeName);
		}

		public string GetTypeName()
		{
			return "Enum";
		}

		public bool ShouldDispose(object data)
		{
			return false;
		}

		public GarmetraConversionMode CheckConversionFrom(Garmetra.Type type)
		{
			if (type.GetRootType().Kind != TypeKind.ENUM)
				return GarmetraConversionMode.NoConversion;
			return GarmetraConversionMode.DirectConversion;
		}

		public GarmetraConversionMode CheckConversionTo(Garmetra.Type type)
		{
			if (type.GetRootType().Kind != TypeKind.ENUM)
				return GarmetraConversionMode.NoConversion;
			return GarmetraConversionMode.DirectConversion;
		}
	
		/// <summary>
		/// The text of the selected item (SelectedIdent) is taken as the chosen type name.
		/// </summary>
		public bool ConvertFromGarmetra(Garmetra.Data sourceData, ref object destinationData)
		{
			EnumTypeName enumValue = (EnumTypeName)destinationData;
			if (sourceData.TypeKind != TypeKind.ENUM)
				throw new BadGarmetraConversionException(this, sourceData);

			// An unchanged name returns false and no new EnumTypeName is created.
			if (destinationData != null && ((EnumTypeName)destinationData).Name == sourceData.asEnum().SelectedIdent)
				return false;

			destinationData = new EnumTypeName(sourceData.asEnum().SelectedIdent);

			return true;
		}

		public void ConvertToGarmetra(object sourceData, ref Garmetra.Data destinationData)
		{
			EnumTypeName enumValue = (EnumTypeName)sourceData;
			if (destinationData.TypeKind != TypeKind.ENUM)
				throw new BadGarmetraConversionException(this, destinationData);
			Garmetra.Enum garmetraEnum = destinationData.asEnum();
			// The name is looked up among the enum's items: with items "Alpha" and "Beta", the
			// name "Beta" gives 1, and an unknown name throws.
			var idx = garmetraEnum.Type.GetRootType().asEnumType().IndexOf(enumValue.Name);
			if (idx < 0)
				throw new BadGarmetraConversionException(String.Format("\"{0}\" is not a valid enum type name.", enumValue.Name));

			garmetraEnum.Selected = idx;
		}

		/// <summary>
		/// Builds a new enum listing every enum type in the environment except user types, sorted
		/// case-insensitively in the current culture. The given name is selected if it is present;
		/// otherwise Selected keeps the value the new Enum started with.
		/// </summary>
		public Garmetra.Data ConvertToDefaultGarmetra(object data)
		{
			EnumTypeName enumValue = (EnumTypeName)data;

			List<string> names = new List<string>();

			foreach (var currentTypeName in Garmetra.Type.Env.GetTypes())
			{
				var t = Garmetra.Type.Env.GetType(currentTypeName);
				// Types flagged IsUserType are left out of the list.
				if (t.IsUserType)
					continue;
				if (t.GetRootType().Kind == TypeKind.ENUM)
					names.Add(currentTypeName);
			}

			// sort the names
			names.Sort(StringComparer.CurrentCultureIgnoreCase);

			Garmetra.Enum newEnum = new Garmetra.Enum();
			foreach (var currentTypeName in names)
				newEnum.AddItem(currentTypeName);
			// try to find the name in the sorted collection
			int selectionIndex = names.IndexOf(enumValue.Name);
			if (selectionIndex >= 0)
				newEnum.Selected = selectionIndex;

			return newEnum;
		}

		#endregion
		
	}

	/// <summary>
	/// The message names both types and tells the user to revise the EnumBox type and the filter
	/// port type.
	/// </summary>
	internal class BadEnumItemToEnumConversionException : BadGarmetraConversionException
	{
		public BadEnumItemToEnumConversionException(string srcType, string dstType)
			: base(FormatMessage(srcType, dstType))
		{ }

		private static string FormatMessage(string srcType, string dstType)
		{
			return String.Format("Unable to assign enumeration of type \"{0}\" to type \"{1}\". One of EnumBox is connected to a different enum type. Revise EnumBox type and type of filter port.", srcType, dstType);
		}
	}
}
