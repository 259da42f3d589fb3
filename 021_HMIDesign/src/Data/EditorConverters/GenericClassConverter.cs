/*
 * Turns a class into a GARMETRA struct by converting each selected property with the converter
 * that EditorGarmetraConverterFactory returns for that property's type. The constructor collects
 * these properties once into classFields, and every later call walks them in the same order. A
 * GARMETRA struct counts as compatible when it has a field for each property that converts both
 * ways. ConvertToDefaultGarmetra builds a new struct field by field and attaches defaults taken
 * from DefaultValueAttribute. The other two conversions fill an existing struct or object in
 * place.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;

namespace HMI.Design.Data.EditorConverters
{
	/// <summary>
	/// Generic class converter.
	/// </summary>
	class GenericClassConverter : HMI.Data.IGarmetraConverter
	{
		/// <summary>
		/// One editable property together with its converter, its optional declared GARMETRA type and
		/// its default value taken from DefaultValueAttribute.
		/// </summary>
		struct Field
		{
			public PropertyDescriptor property;
			public HMI.Data.IGarmetraConverter converter;
			public Garmetra.Type GarmetraType;
			public Garmetra.Struct defaultValue;
		};
		Type classType;
		List<Field> classFields;

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="type">Class type.</param>
		public GenericClassConverter(Type type, string[] propertyNames)
		{
			classType = type;
			PropertyDescriptorCollection propertyDescriptors = TypeDescriptor.GetProperties(type);
			classFields = new List<Field>();

			foreach(PropertyDescriptor pd in propertyDescriptors)
			{
				// A property is taken if it is writable, or if it is read-only but of a reference
				// type, whose current object a converter can still change in place; read-only
				// value-type properties are left out.
				if(!pd.IsReadOnly || pd.PropertyType.IsClass)
				{
					if(!pd.IsBrowsable || pd.PropertyType == classType)continue;
					// A null propertyNames keeps every property; otherwise the property name must
					// occur in the array, compared case-sensitively.
					if(!(propertyNames == null || Array.IndexOf(propertyNames, pd.Name) >= 0)) continue;
					HMI.Data.IGarmetraConverter propertyConverter = EditorGarmetraConverterFactory.GetConverter(pd.PropertyType);
					// Properties whose type has no converter are skipped without error.
					if(propertyConverter == null)continue;
					Garmetra.Type garmetraType;
					// A GarmetraTypeAttribute fixes the GARMETRA type of the field; without it the
					// converter chooses its own default type.
					GarmetraTypeAttribute garmetraTypeAttrib = pd.Attributes[typeof(GarmetraTypeAttribute)] as GarmetraTypeAttribute;
					if(garmetraTypeAttrib != null)
						garmetraType = garmetraTypeAttrib.GetGarmetraType();
					else
						garmetraType = null;
					Garmetra.Struct defaultValue = null;
					DefaultValueAttribute dVal = pd.Attributes[typeof(DefaultValueAttribute)] as DefaultValueAttribute;
					if(dVal != null)
					{
						// The default value goes through the same route ConvertToDefaultGarmetra
						// uses for this field. WriteDataToRValue then turns it into the form later
						// passed to SetFieldDefault.
						Garmetra.Data tmp;
						if(garmetraType != null)
						{
							tmp = garmetraType.NewData();
							propertyConverter.ConvertToGarmetra(dVal.Value, ref tmp);
						}
						else
						{
							tmp = propertyConverter.ConvertToDefaultGarmetra(dVal.Value);
						}
						if(tmp != null)
						{
							defaultValue = Garmetra.Type.WriteDataToRValue(tmp);
						}
					}

					Field f = new Field();
					f.property = pd;
					f.converter = propertyConverter;
					f.GarmetraType = garmetraType;
					f.defaultValue = defaultValue;
					classFields.Add(f);
				}
			}
			// Construction fails rather than producing a converter with no fields.
			if(classFields.Count == 0)
				throw new InvalidOperationException(
					string.Format("Unable to create generic class garmetra converter for type {0}. No fields to edit.", type.Name));
		}
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="type">Class type.</param>
		public GenericClassConverter(Type type):this(type, null)
		{
		}

		/// <summary>
		/// The GARMETRA struct must have a field named after each property, and that field must convert
		/// in both directions; extra fields are allowed.
		/// </summary>
		private bool IsGarmetraCompatible(Garmetra.Type garmetraType)
		{
			if(garmetraType.GetRootType().Kind != Garmetra.TypeKind.STRUCT)return false;
			Garmetra.StructType garmetraStruct = garmetraType.GetRootType().asStructType();
			foreach(Field f in classFields)
			{
				// For example, with properties X and Y, a struct with X, Y and Z passes, while a
				// struct with only X fails when Y is looked up.
				int index = garmetraStruct.IndexOf(f.property.Name);
				if(index < 0)return false;
				Garmetra.Type subtype = garmetraStruct.GetFieldType(index);
				if(!HMI.Data.ConversionModeHelper.CanConvertFrom(f.converter, subtype))return false;
				if(!HMI.Data.ConversionModeHelper.CanConvertTo(f.converter, subtype))return false;
			}
			return true;
		}

		#region IGarmetraConverter Members

		public Type GetConverterType()
		{
			return classType;
		}

		public string GetTypeName()
		{
			return classType.Name;
		}

		public bool ShouldDispose(object data)
		{
			return true;
		}

		public HMI.Data.GarmetraConversionMode CheckConversionFrom(Garmetra.Type type)
		{
			return HMI.Data.ConversionModeHelper.FromBool(IsGarmetraCompatible(type));
		}

		public HMI.Data.GarmetraConversionMode CheckConversionTo(Garmetra.Type type)
		{
			return HMI.Data.ConversionModeHelper.FromBool(IsGarmetraCompatible(type));
		}

		public bool ConvertFromGarmetra(Garmetra.Data sourceData, ref object destinationData)
		{
			if(destinationData == null)
				throw new InvalidOperationException("Unable to perform HMI content mode conversion on null property object reference.");
			// GetType must equal classType exactly, so an instance of a derived class is rejected.
			if(destinationData.GetType() != classType)
				throw new InvalidOperationException("Invalid property data for generic HMI content mode converter.");
			if(!IsGarmetraCompatible(sourceData.Type) || destinationData.GetType() != classType)
				throw new InvalidOperationException(
					string.Format("Generic class garmetra converter for type {0} is unable to convert specified data pair."
					, classType.Name));

			Garmetra.Struct garmetraStruct = sourceData.asStruct();
			bool modified = false;
			foreach(Field f in classFields)
			{
				Garmetra.Data garmetraField = garmetraStruct[f.property.Name];
				// The current value is handed to the field converter so it can report no change,
				// as the Anchor and Font converters do, or, as this converter does, write into the
				// existing object.
				object newValue = f.property.GetValue(destinationData);
				if(f.converter.ConvertFromGarmetra(garmetraField, ref newValue))
				{
					// For a read-only property the new value is not set back, but modified is
					// still raised.
					if(!f.property.IsReadOnly)
						f.property.SetValue(destinationData, newValue);
					modified = true;
				}
			}
			return modified;
		}

		public void ConvertToGarmetra(object sourceData, ref Garmetra.Data destinationData)
		{
			if(sourceData == null)
				throw new InvalidOperationException("Unable to perform HMI content mode conversion on null property object reference.");
			if(!IsGarmetraCompatible(destinationData.Type) || sourceData.GetType() != classType)
				throw new InvalidOperationException(
					string.Format("Generic class garmetra converter for type {0} is unable to convert specified data pair."
					, classType.Name));
			Garmetra.Struct destinationStruct = destinationData.asStruct();
			foreach(Field f in classFields)
			{
				object propertyValue = f.property.GetValue(sourceData);
				Garmetra.Data garmetraField = destinationStruct[f.property.Name];
				f.converter.ConvertToGarmetra(propertyValue, ref garmetraField);
				// The field is written back with SetField because the converter receives it by ref
				// and may replace it with a new data object.
				destinationStruct.SetField(f.property.Name, garmetraField);
			}
		}

		public Garmetra.Data ConvertToDefaultGarmetra(object data)
		{
			if(data == null || data.GetType() != classType)
				throw new InvalidOperationException("Invalid property data for generic HMI content mode converter.");
			// The struct starts untyped and gains one field per property, in classFields order,
			// each carrying the property's Description. Defaults are then set on the struct's own
			// type.
			Garmetra.Struct destinationStruct = new Garmetra.Struct();
			foreach(Field f in classFields)
			{
				object propertyValue = f.property.GetValue(data);
				Garmetra.Data garmetraField;
				if(f.GarmetraType != null)
				{
					garmetraField = f.GarmetraType.NewData();
					f.converter.ConvertToGarmetra(propertyValue, ref garmetraField);
				}
				else
				{
					garmetraField = f.converter.ConvertToDefaultGarmetra(propertyValue);
				}
				destinationStruct.AddField(f.property.Name, garmetraField, f.property.Description);
				if(f.defaultValue != null)
					destinationStruct.Type.asStructType().SetFieldDefault(f.property.Name, f.defaultValue);
			}
			return destinationStruct;
		}

		#endregion
	}
}
