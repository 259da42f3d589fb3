/*
 * Wraps one or more designer PropertyDescriptors as a single editable entry whose value is held as
 * Garmetra data. Create picks a kind for each property. A component association becomes an enum of
 * sibling component names. Any other property needs a converter and becomes Value if writable, or
 * Content if it is a read-only class filled in place. MergeWith joins descriptors from several
 * selected components so that properties[i] belongs to components[i]. ReadFromComponents,
 * WriteToComponents, CanResetValue and ResetValue rely on that pairing and do nothing unless the
 * component list has the same count.
 */
namespace HMI.Design.Data
{
	using System;
	using System.ComponentModel;
	using System.ComponentModel.Design;
	using System.Collections;
	using System.Collections.Generic;

	using ZENLEVIO.Common;

	using HMI.Data;

	using Garmetra;
	using Type = System.Type;

	/// <summary>
	/// External property descriptor for designer components
	/// </summary>
	public class HMIPropertyDescriptor
	{
		/// <summary>
		/// Decides how values are compared and written back: Value replaces the property value,
		/// Content converts into the existing object of a read-only property, and
		/// ComponentAssociation selects another component of the design container by site name.
		/// </summary>
		private enum PropertyKind
		{
			Value,
			Content,
			ComponentAssociation,
		}

		private string name;
		private string displayName;
		private string category;
		private Type propertyType;
		private IComponent provider;
		/// <summary>
		/// Holds one descriptor per merged component, in the same order as the component lists
		/// passed to the read and write methods; the first entry is the one the constructor
		/// received.
		/// </summary>
		private List<PropertyDescriptor> properties = new List<PropertyDescriptor>();

		private PropertyKind kind;

		/// <summary>
		/// Null for ComponentAssociation, whose data is an enum built here rather than converted.
		/// </summary>
		private IGarmetraConverter converter;

		/// <summary>
		/// garmetraData is what is edited and may be nillable; garmetraNonNullData holds the non-null form
		/// used as a conversion target.
		/// </summary>
		private Garmetra.Data garmetraData;
		private Garmetra.Data garmetraNonNullData;

		/// <summary>
		/// Set by ReadFromComponents when the merged components do not all hold an equal value.
		/// </summary>
		private bool variousValues = false;

		private HMIPropertyDescriptor(PropertyDescriptor property, PropertyKind kind)
		{
			this.name = property.Name;
			this.displayName = property.DisplayName;
			this.category = property.Category;
			this.provider = PropertyHelper.GetProvider(property);
			this.propertyType = property.PropertyType;
			this.kind = kind;

			this.properties.Add(property);
		}


		#region Common properties

		public string Name
		{
			get { return name; }
		}

		public string Category
		{
			// MergeWith clears category when merged descriptors disagree, so such entries fall
			// under Misc.
			get { return category ?? "Misc"; }
		}

		#endregion // Common properties
		#region Designer properties

		public string DisplayName
		{
			get { return displayName; }
		}

		public Type PropertyType
		{
			get { return propertyType; }
		}

		public IComponent Provider
		{
			get { return provider; }
		}

		#endregion // Designer properties
		#region Data properties

		public Garmetra.Data Data
		{
			get { return this.garmetraData; }
		}

		public Garmetra.Data NonNullData
		{
			get { return this.garmetraNonNullData; }
		}

		public bool HasVariousValues
		{
			get { return variousValues; }
		}

		#endregion // Data properties

		public bool IsNillable
		{
			// True only when the edited data has a CONDITIONAL or OPTIONAL wrapper, which
			// CreateEditableProperty builds for nullable or nillable-typed properties.
			get { return this.garmetraData != null && (this.garmetraData.TypeKind == TypeKind.CONDITIONAL || this.garmetraData.TypeKind == TypeKind.OPTIONAL); }
		}

		public bool IsContentProperty
		{
			// A read-only list is not treated as content even though it was created with the
			// Content kind.
			get { return kind == PropertyKind.Content && properties.Count > 0 && !typeof(IList).IsAssignableFrom(properties[0].PropertyType); }
		}

		public bool IsExtendedProperty
		{
			get { return provider != null; }
		}

		/// <summary>
		/// True when any one merged descriptor is read-only, not only when all are.
		/// </summary>
		public bool HasReadOnlyProperties
		{
			get
			{
				foreach(PropertyDescriptor prop in properties)
				{
					if(prop.IsReadOnly)
						return true;
				}

				return false;
			}
		}

		/// <summary>
		/// Returns the description shared by every merged descriptor, or null as soon as two
		/// differ.
		/// </summary>
		public string GetDescription()
		{
			string desc = null;

			foreach(PropertyDescriptor prop in properties)
			{
				if(desc == null)
					desc = prop.Description;
				else if(desc != prop.Description)
					return null;
			}

			return desc;
		}

		public bool IsEquivalentWith(HMIPropertyDescriptor other)
		{
			// Unlike MergeWith, equivalence ignores kind, converter and data type.
			return this == other || (this.name == other.name && this.propertyType == other.propertyType && this.provider == other.provider);
		}

		/// <summary>
		/// Appends other's descriptors so this entry edits both components' properties; on false
		/// both stay unchanged. Merging needs the same name, type, provider, kind, converter and
		/// Garmetra data type, a property other than Name, and no non-mergeable attribute on either
		/// side's first descriptor.
		/// </summary>
		public bool MergeWith(HMIPropertyDescriptor other)
		{
			if(this == other)
				return true;

			if(this.name != other.name || this.propertyType != other.propertyType || this.provider != other.provider || this.kind != other.kind)
				return false;

			if(this.converter != other.converter || !this.garmetraData.Type.Equals(other.garmetraData.Type))
				return false;

			// could not merge Name property as it must be always unique
			if(this.name == "Name")
				return false;

			MergablePropertyAttribute mergeAttr = this.properties[0].Attributes[typeof(MergablePropertyAttribute)] as MergablePropertyAttribute;
			if(mergeAttr != null && !mergeAttr.AllowMerge)
				return false;

			mergeAttr = other.properties[0].Attributes[typeof(MergablePropertyAttribute)] as MergablePropertyAttribute;
			if(mergeAttr != null && !mergeAttr.AllowMerge)
				return false;

			this.properties.AddRange(other.properties);

			// Differing categories drop to null, so Category reports Misc.
			if(this.category != other.category)
				this.category = null;

			return true;
		}

		/// <summary>
		/// Counts are checked first, so the loop, which stops when either enumerator ends, visits
		/// every pair; items compare as plain values, recursing into nested collections.
		/// </summary>
		private static bool CompareCollections(ICollection a, ICollection b)
		{
			if(a.Count != b.Count)
				return false;

			IEnumerator aEnum = a.GetEnumerator();
			IEnumerator bEnum = b.GetEnumerator();
			try
			{
				while(aEnum.MoveNext() && bEnum.MoveNext())
				{
					object aItem = aEnum.Current,
						bItem = bEnum.Current;

					if(!CompareValues(aItem, bItem, PropertyKind.Value))
						return false;
				}
			}
			finally
			{
				// Non-generic enumerators may still be disposable, so both are released even when
				// a mismatch returns early.
				IDisposable aDisposable = aEnum as IDisposable;
				if(aDisposable != null)
					aDisposable.Dispose();

				IDisposable bDisposable = bEnum as IDisposable;
				if(bDisposable != null)
					bDisposable.Dispose();
			}

			return true;
		}

		/// <summary>
		/// The same reference, including two nulls, is equal; one null alone is not. Value kind
		/// uses Equals, or element-wise comparison for two collections. Content kind compares
		/// objects of the same runtime type property by property. It skips browsable read-only
		/// value-type properties, recurses into read-only reference properties as content, and
		/// compares writable ones as values.
		/// </summary>
		private static bool CompareValues(object a, object b, PropertyKind kind)
		{
			if(a == b)
				return true;

			if(a == null || b == null)
				return false;

			switch(kind)
			{
			case PropertyKind.Value:
				if(a is ICollection && b is ICollection)
					return CompareCollections((ICollection)a, (ICollection)b);
				else
					return a.Equals(b);

			case PropertyKind.Content:
				if(a is ICollection && b is ICollection)
					return CompareCollections((ICollection)a, (ICollection)b);

				if(a.GetType() != b.GetType())
					return false;

				foreach(PropertyDescriptor prop in System.ComponentModel.TypeDescriptor.GetProperties(a.GetType()))
				{
					if(prop.IsBrowsable)
					{
						if(prop.IsReadOnly && !prop.PropertyType.IsClass)
							continue;

						object aValue = prop.GetValue(a),
							   bValue = prop.GetValue(b);

						if(!CompareValues(aValue, bValue, prop.IsReadOnly ? PropertyKind.Content : PropertyKind.Value))
							return false;
					}
				}

				return true;
			}

			// ComponentAssociation values reach here only when the references differ, so they
			// count as different.
			return false;
		}

		/// <summary>
		/// Reads each component's value through its paired descriptor and compares it with the
		/// first. On a difference variousValues is set and the first non-null value seen is kept as
		/// the shown value. For example, values null, 5, 7 give a mismatch at 5, keep 5 and stop.
		/// The kept value then fills garmetraData as an enum selection, through the non-null form
		/// when nillable, or by direct conversion.
		/// </summary>
		public void ReadFromComponents(IList<object> components)
		{
			if(components == null || components.Count == 0 || components.Count != this.properties.Count)
				return;

			variousValues = false;

			object garmetraValue = this.properties[0].GetValue(components[0]);
			object value;

			for(int i = 1; i < components.Count; i++)
			{
				value = this.properties[i].GetValue(components[i]);

				if(!CompareValues(garmetraValue, value, this.kind))
				{
					variousValues = true;
					garmetraValue = garmetraValue ?? value;

					// Keeps scanning while the kept value is still null, so a later non-null value
					// can take its place.
					if(garmetraValue != null)
						break;
				}
			}

			if(this.kind == PropertyKind.ComponentAssociation)
			{
				IComponent component = garmetraValue as IComponent;
				if(component == null || component.Site == null)
				{
					// Index 0 is the (none) item that CreateComponentAssociationProperty adds
					// first.
					this.garmetraData.asEnum().Selected = 0;
					return;
				}

				// A component whose site name is not in the enum falls back to (none).
				int index = this.garmetraData.Type.GetRootType().asEnumType().IndexOf(component.Site.Name);
				this.garmetraData.asEnum().Selected = index < 0 ? 0 : index;
			}
			else if(this.IsNillable)
			{
				// Conversion fills the non-null form; a null result stores Garmetra Null, so the
				// nillable data shows no value.
				Garmetra.Data data = this.garmetraNonNullData;
				converter.ConvertToGarmetra(garmetraValue, ref data);

				this.garmetraData.AssignFrom(data ?? new Garmetra.Null());
			}
			else
			{
				Garmetra.Data data = this.garmetraData;
				converter.ConvertToGarmetra(garmetraValue, ref data);

				// The converter may return a new instance instead of filling the given one; it is
				// then copied into garmetraData.
				if(data != null && !object.ReferenceEquals(data, this.garmetraData))
					this.garmetraData.AssignFrom(data);
			}
		}

		/// <summary>
		/// Unwraps nil, conditional and optional data to the bare value or null before conversion;
		/// null is written only to nillable entries. Value kind converts into a new value per
		/// component and sets it. Content kind converts into the existing object inside change
		/// notifications. ComponentAssociation looks up the selected component by name.
		/// </summary>
		public void WriteToComponents(Garmetra.Data data, IList<object> components)
		{
			if(components == null || components.Count == 0 || components.Count != this.properties.Count)
				return;

			if(data != null)
			{
				if(data.IsNil)
				{
					data = null;
				}
				else if(data.TypeKind == TypeKind.CONDITIONAL)
				{
					data = data.asConditional().Value;
				}
				else if(data.TypeKind == TypeKind.OPTIONAL)
				{
					data = data.asOptional().Value;
				}
			}

			if(data == null && !this.IsNillable)
				return;

			if(this.kind == PropertyKind.Value)
			{
				for(int i = 0; i < components.Count; i++)
				{
					object component = components[i];
					PropertyDescriptor property = this.properties[i];

					object oldValue = property.GetValue(component);
					object newValue = oldValue;

					if(converter.ConvertFromGarmetra(data, ref newValue))
					{
						property.SetValue(component, newValue);

						// The replaced value is disposed only when the converter produced a
						// different object and asks for disposal.
						if(oldValue != null && oldValue != newValue && converter.ShouldDispose(oldValue))
						{
							IDisposable disposable = oldValue as IDisposable;
							if(disposable != null)
								disposable.Dispose();
						}
					}
				}
			}
			else if(this.kind == PropertyKind.Content)
			{
				// Content writes change the object in place instead of calling SetValue, so the
				// designer is told through the change service; without a sited first component
				// nothing is written.
				IComponentChangeService changeService = GetComponentService(components[0], typeof(IComponentChangeService)) as IComponentChangeService;
				if(changeService == null)
					return;

				for(int i = 0; i < components.Count; i++)
				{
					object component = components[i];
					PropertyDescriptor property = this.properties[i];

					object value = property.GetValue(component);

					changeService.OnComponentChanging(component, property);

					// OnComponentChanged is raised only when the converter reports a conversion,
					// although OnComponentChanging was raised for each component.
					if(converter.ConvertFromGarmetra(data, ref value))
						changeService.OnComponentChanged(component, null, null, null);
				}
			}
			else if(this.kind == PropertyKind.ComponentAssociation)
			{
				if(data == null || data.TypeKind != TypeKind.ENUM)
					return;

				object selected;

				// Selected 0 is the (none) item and clears the association; an ident with no
				// matching component leaves all components unchanged.
				if(data.asEnum().Selected > 0)
				{
					string ident = data.asEnum().SelectedIdent;
					selected = FindAssociatedComponent(ident, components[0]);
					if(selected == null)
						return;
				}
				else
				{
					selected = null;
				}

				for(int i = 0; i < components.Count; i++)
				{
					object currentSelected = this.properties[i].GetValue(components[i]);
					if(selected != currentSelected)
						this.properties[i].SetValue(components[i], selected);
				}
			}
		}

		/// <summary>
		/// True if at least one paired descriptor can reset its component.
		/// </summary>
		public bool CanResetValue(IList<object> components)
		{
			if(components == null || components.Count == 0 || components.Count != this.properties.Count)
				return false;

			for(int i = 0; i < components.Count; i++)
			{
				if(this.properties[i].CanResetValue(components[i]))
					return true;
			}
			return false;
		}

		public void ResetValue(IList<object> components)
		{
			if(components == null || components.Count == 0 || components.Count != this.properties.Count)
				return;

			for(int i = 0; i < components.Count; i++)
			{
				this.properties[i].ResetValue(components[i]);
			}
		}

		/// <summary>
		/// Returns null for objects that are not components and for unsited components.
		/// </summary>
		private static object GetComponentService(object component, Type serviceType)
		{
			IComponent comp = component as IComponent;
			if(comp == null || comp.Site == null)
				return null;

			return comp.Site.GetService(serviceType);
		}

		/// <summary>
		/// Strips one conditional or optional wrapper from the root type; other types are returned
		/// as given, not as their root.
		/// </summary>
		private static Garmetra.Type GetNonNillableType(Garmetra.Type type)
		{
			switch(type.GetRootType().Kind)
			{
			case Garmetra.TypeKind.CONDITIONAL:
				return type.GetRootType().asConditionalType().ItemType;
			case Garmetra.TypeKind.OPTIONAL:
				return type.GetRootType().asOptionalType().ItemType;
			default:
				return type;
			}
		}

		private static bool IsTypeNillable(Garmetra.Type type)
		{
			Garmetra.TypeKind kind = type.GetRootType().Kind;
			return kind == Garmetra.TypeKind.CONDITIONAL || kind == Garmetra.TypeKind.OPTIONAL;
		}

		/// <summary>
		/// Returns null when the property cannot be edited: no converter, a declared type the
		/// converter cannot target, no usable non-null data, or a read-only property that is not a
		/// class or has a nillable type. NonNullData receives the non-null form found or built
		/// here, and Data the edited form, wrapped in a nillable type when required.
		/// </summary>
		private static HMIPropertyDescriptor CreateEditableProperty(PropertyDescriptor property, object component)
		{
			IGarmetraConverter converter = EditorGarmetraConverterFactory.GetConverter(property.PropertyType);
			if(converter == null)
				return null;

			Garmetra.Type garmetraType = null;

			GarmetraTypeAttribute typeAttr = (GarmetraTypeAttribute)property.Attributes[typeof(GarmetraTypeAttribute)];
			if(typeAttr != null)
				garmetraType = typeAttr.GetGarmetraType();

			var nullableType = Nullable.GetUnderlyingType(property.PropertyType);
			// A plain value type cannot hold null, so a nillable declared type is reduced to its
			// item type; Nullable<T> keeps it.
			if(garmetraType != null && property.PropertyType.IsValueType && nullableType == null)
				garmetraType = GetNonNillableType(garmetraType);

			// create null-free garmetra data instance
			Garmetra.Data garmetraNonNullData;
			if(garmetraType != null)
			{
				if(!ConversionModeHelper.CanConvertTo(converter, garmetraType))
					return null;

				garmetraNonNullData = GetNonNillableType(garmetraType).NewData();
				converter.ConvertToGarmetra(property.GetValue(component), ref garmetraNonNullData);
			}
			else
			{
				garmetraNonNullData = converter.ConvertToDefaultGarmetra(property.GetValue(component));
			}

			// replace null data with non-null if an appropriate type has been specified
			Garmetra.Data garmetraData = garmetraNonNullData;
			// When conversion gives nothing, a non-null placeholder is sought in turn: an empty
			// instance of the declared item type, the conversion of default(T) for Nullable<T>,
			// then an empty instance of the converter's named type.
			if(garmetraData == null || garmetraData.IsNil)
			{
				if(garmetraType != null)
				{
					// A declared non-nillable type with no current value cannot be edited.
					if(!IsTypeNillable(garmetraType))
						return null;

					garmetraData = GetNonNillableType(garmetraType).NewData();
				}
				else if(nullableType != null)
				{
					garmetraData = converter.ConvertToDefaultGarmetra(
						Activator.CreateInstance(nullableType));
				}

				// Null may be retrieved from control if it does not support this property
				// in this case we could use it's type as the property's type, or just replace it with
				// non-null one
				if(garmetraData == null || garmetraData.IsNil)
				{
					string garmetraTypeFullName = converter.GetTypeName();

					if(Garmetra.Type.Env.HasType(garmetraTypeFullName))
					{
						Garmetra.Type t = GetNonNillableType(Garmetra.Type.Env.GetType(garmetraTypeFullName));

						if(ConversionModeHelper.CanConvertTo(converter, t))
						{
							garmetraData = t.NewData();
						}
					}
				}

				if(garmetraData == null || garmetraData.IsNil)
				{
					return null;
				}
			}

			// adjust type for nillable data, accept all types on default
			if(garmetraType == null)
			{
				garmetraType = garmetraData.Type;
				// For example, an int? property with no declared type gets the type of its
				// converted value wrapped in a ConditionalType, so the editor can show no value.
				if(nullableType != null && !IsTypeNillable(garmetraType)) // multi-data editors have already adjusted garmetraType
					garmetraType = new Garmetra.ConditionalType(garmetraType);

				if(!ConversionModeHelper.CanConvertTo(converter, garmetraType))
					return null;
			}

			Garmetra.Data editedData;
			// A nillable type gets fresh data copied from the original converted value, which may
			// be nil; a non-nillable type edits the converted data itself and requires it to be
			// non-nil.
			if(IsTypeNillable(garmetraType))
			{
				editedData = garmetraType.NewData();
				if(garmetraNonNullData != null)
					editedData.AssignFrom(garmetraNonNullData);
			}
			else if(garmetraNonNullData == null || garmetraNonNullData.IsNil) // non-nillable object
			{
				return null;
			}
			else
			{
				editedData = garmetraNonNullData;
			}

			PropertyKind kind;
			// Read-only properties are edited only by converting into the object they already
			// return, so that object must be a class and cannot be set to null.
			if(property.IsReadOnly)
			{
				// we can't write complex data to readonly value (struct or reference type)
				if(!property.PropertyType.IsClass)
					return null;

				if(IsTypeNillable(garmetraType))
					return null;

				kind = PropertyKind.Content;
			}
			else
			{
				kind = PropertyKind.Value;
			}

			return new HMIPropertyDescriptor(property, kind)
			{
				converter = converter,
				garmetraData = editedData,
				garmetraNonNullData = garmetraData
			};
		}

		/// <summary>
		/// Builds an enum with (none) at 0, followed by the site names of container components
		/// assignable to the property type, excluding the component itself and the root. The
		/// current value becomes the selection. Returns null outside a designer host.
		/// </summary>
		private static HMIPropertyDescriptor CreateComponentAssociationProperty(PropertyDescriptor property, object component)
		{
			IDesignerHost designerHost = GetComponentService(component, typeof(IDesignerHost)) as IDesignerHost;
			if(designerHost == null)
				return null;

			var enumType = new Garmetra.EnumType();
			enumType.AddItem("(none)", 0);

			int idx = 1;
			int selected = 0;

			object currentSelected = property.GetValue(component);

			foreach(IComponent refComponent in designerHost.Container.Components)
			{
				if(refComponent != null && refComponent != component && refComponent != designerHost.RootComponent &&
					property.PropertyType.IsAssignableFrom(refComponent.GetType()))
				{
					if(currentSelected == refComponent)
						selected = idx;

					enumType.AddItem(refComponent.Site.Name, idx++);
				}
			}

			var garmetraEnum = new Garmetra.Enum(enumType);
			garmetraEnum.Selected = selected;

			return new HMIPropertyDescriptor(property, PropertyKind.ComponentAssociation)
			{
				converter = null,
				garmetraData = garmetraEnum,
				garmetraNonNullData = garmetraEnum,
			};
		}

		/// <summary>
		/// Matches by site name under the same exclusions as the enum built in
		/// CreateComponentAssociationProperty; returns null when none matches.
		/// </summary>
		private static object FindAssociatedComponent(string name, object parentComponent)
		{
			IDesignerHost designerHost = GetComponentService(parentComponent, typeof(IDesignerHost)) as IDesignerHost;
			if(designerHost == null)
				return null;

			foreach(IComponent refComponent in designerHost.Container.Components)
			{
				if(refComponent != null && refComponent.Site != null && refComponent != parentComponent && refComponent != designerHost.RootComponent)
				{
					if(refComponent.Site.Name == name)
						return refComponent;
				}
			}

			return null;
		}

		/// <summary>
		/// Accepts only a writable class or interface property that carries
		/// HMIComponentAssociationPropertyAttribute and is not serialized as content.
		/// </summary>
		private static bool IsComponentAssociationProperty(PropertyDescriptor property)
		{
			// must be allowed to write and have relevant type
			if(property.IsReadOnly)
				return false;

			if(!property.PropertyType.IsClass && !property.PropertyType.IsInterface)
				return false;

			if(property.Attributes[typeof(HMIComponentAssociationPropertyAttribute)] == null)
				return false;

			if(property.SerializationVisibility == DesignerSerializationVisibility.Content)
				return false;

			return true;
		}

		/// <summary>
		/// Throws on null arguments, but may still return null when the property cannot be edited,
		/// so callers must check the result.
		/// </summary>
		public static HMIPropertyDescriptor Create(PropertyDescriptor property, object component)
		{
			if(property == null)
				throw new ArgumentNullException("property");

			if(component == null)
				throw new ArgumentNullException("component");

			if(IsComponentAssociationProperty(property))
				return CreateComponentAssociationProperty(property, component);

			return CreateEditableProperty(property, component);
		}
	}
}
