/*
 * Converts between strings and EnumBox.EnumTypeName, so the Type property can be edited and stored
 * as a plain type name.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace HMI.Controls
{
	class EnumTypeNameConverter : TypeConverter
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			if (sourceType == typeof(string))
			{
				return true;
			}
			return base.CanConvertFrom(context, sourceType);
		}

		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			if (destinationType == typeof(string))
			{
				return true;
			}
			return base.CanConvertTo(context, destinationType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			string text = value as string;
			if (text != null)
			{
				// Any string is wrapped as is. The name is checked only when SetEnumType receives
				// it.
				return new EnumBox.EnumTypeName(text);
			}
			return base.ConvertFrom(context, culture, value);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			// Null converts to null for every destination type.
			if (value == null)
			{
				return null;
			}
			if (destinationType == typeof(string))
			{
				// For a string destination the value is cast to EnumTypeName, so a value of any
				// other type throws InvalidCastException.
				return ((EnumBox.EnumTypeName)value).Name;
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
