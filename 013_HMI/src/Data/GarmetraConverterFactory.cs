using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

using HMI.Data.Converters;

namespace HMI.Data {
	/// <summary>
	/// GarmetraConverterFactory has method which creates GarmetraConverter object by its Type.
	/// </summary>
	public static class GarmetraConverterFactory {
		/// <summary>
		/// Collection of Garmetra converters.
		/// </summary>
		static readonly Dictionary<Type, IGarmetraConverter> converters;
		/// <summary>
		/// User converters user for Garmetra conversion.
		/// </summary>
		static readonly Dictionary<Type, IGarmetraConverter> userConverters;
		/// <summary>
		/// Collection which stores event argument Garmetra converters.
		/// </summary>
		static readonly Dictionary<Type, IGarmetraEventConverter> eventConverters;
		/// <summary>
		/// Collection for user-defined event argument converters.
		/// </summary>
		static readonly Dictionary<Type, IGarmetraEventConverter> userEventConverters;

		/// <summary>
		/// Static constructor.
		/// </summary>
		static GarmetraConverterFactory() {
			// All four tables must exist before the Add calls below, because Add writes straight
			// into them.
			converters = new Dictionary<Type, IGarmetraConverter>();
			userConverters = new Dictionary<Type, IGarmetraConverter>();
			eventConverters = new Dictionary<Type, IGarmetraEventConverter>();
			userEventConverters = new Dictionary<Type, IGarmetraEventConverter>();
			// add standard converters
			Add(new IntGarmetraConverter());
			Add(new FloatGarmetraConverter());
			Add(new DecimalGarmetraConverter());
			Add(new StringGarmetraConverter());
			Add(new BoolGarmetraConverter());
			Add(new SizeGarmetraConverter());
			Add(new ColorGarmetraConverter());
			Add(new PointGarmetraConverter());
			Add(new RectangleGarmetraConverter());
			Add(new PaddingGarmetraConverter());
			Add(new GenTLDeviceAddressGarmetraConverter());
			Add(new ImageGarmetraConverter());
			Add(new EnumBoxEnumTypeConverter());
			Add(new EnumBoxEnumValueConverter());
			// One converter class serves several collection types here. Each instance must report
			// a different type from GetConverterType, or Dictionary.Add throws inside the static
			// constructor and the whole factory fails to initialise.
			Add(new StringCollectionConverter(typeof(List<string>)));
			Add(new IntegerCollectionConverter(typeof(List<int>)));
			Add(new BoolCollectionConverter(typeof(List<bool>)));
			Add(new BoolIndicatorBoardValuesConverter());
			Add(new StringCollectionConverter(typeof(HMI.Controls.BoolIndicatorBoard.VariablesCollection)));
			Add(new StringCollectionConverter(typeof(HMI.Controls.DetailedListViewItemsCollection)));
			Add(new VideoBoxImageConverter());
			Add(new View2DPrimitiveConverter());
			Add(new View2DBoxStatusConverter());
			Add(new View3DDataConverter());
			Add(new View3DPoint3DGarmetraConverter());
			Add(new ProfileBoxConverter());
			Add(new IconGarmetraConverter());
			Add(new CoordinateSystem2DConverter());
			// From here on the arguments are event converters, so these calls go to the other Add
			// overload and are keyed by event-args type.
			Add(new EventArgsConverter());
			Add(new MouseEventArgsConverter());
			Add(new KeyEventArgsConverter());
			Add(new KeyPressedEventArgsConverter());
			Add(new PasswordPanelUserEventConverter());
			Add(new StateControlBoxEventConverter());
			Add(new ImageMouseEventConverter());
			Add(new Probe3DEventConverter());
		}
		/// <summary>
		/// Check if specified type ios non-nullable value type.
		/// </summary>
		/// <param name="type">Type to check.</param>
		/// <returns>True if the type is non-nullable value type.</returns>
		static bool isNonNullableValueType(Type type) {
			// Nullable<T> is itself a value type, so the second test excludes it: int gives true,
			// int? gives false, string gives false.
			return (type.IsValueType && (Nullable.GetUnderlyingType(type) == null));
		}
		/// <summary>
		/// Add converter.
		/// </summary>
		/// <param name="converter">Converter.</param>
		static void Add(IGarmetraConverter converter) {
			if (converter == null)
				throw new ArgumentNullException("converter");
			Type type = converter.GetConverterType();
			// Dictionary.Add throws on a duplicate key, so two built-in converters for the same
			// type fail at startup.
			converters.Add(type, converter);
		}
		/// <summary>
		/// Add event converter.
		/// </summary>
		/// <param name="eventConverter">Event converter.</param>
		static void Add(IGarmetraEventConverter eventConverter) {
			if (eventConverter == null)
				throw new ArgumentNullException(nameof(eventConverter));
			Type type = eventConverter.GetEventArgsType();
			// Only EventArgs-derived types are accepted; GetEventConverter walks this base-type
			// chain.
			if (!typeof(EventArgs).IsAssignableFrom(type))
				throw new ArgumentException("Invalid event converter. Args type must be derived from System.EventArgs.");
			eventConverters.Add(type, eventConverter);
		}

		/// <summary>
		/// Method to get Garmetra converter by type.
		/// </summary>
		/// <param name="dataType">Data type.</param>
		/// <returns>GarmetraConverter which can convert specified type.</returns>
		public static IGarmetraConverter GetConverter(Type dataType) {
			// normal converter?
			IGarmetraConverter converter;
			// Built-in converters win over user ones. AddUserConverter refuses types that are
			// already built in, so a type is never in both tables.
			if (converters.TryGetValue(dataType, out converter))
				return converter;
			// user converter?
			if (userConverters.TryGetValue(dataType, out converter))
				return converter;
			// if enum, create universal converter
			if (dataType.IsEnum) {
				// Enum converters are created on first request and cached in the built-in table.
				// They survive ResetUserConverters, and later calls return the same instance.
				EnumGarmetraConverter enumConverter = new EnumGarmetraConverter(dataType);
				Add(enumConverter);
				return enumConverter;
			}
			// specifies a nullable value type?
			Type underlyingType = Nullable.GetUnderlyingType(dataType);
			// For example, int? wraps the int converter. The wrapper goes into the user table only
			// when the underlying converter is a user one, so ResetUserConverters drops it along
			// with its source.
			if (underlyingType != null) {
				// get converter for the underlying type
				IGarmetraConverter underlyingTypeConverter = GetConverter(underlyingType);
				if (underlyingTypeConverter != null) {
					// create nullable converter
					NullableGarmetraConverter nullableConverter = new NullableGarmetraConverter(underlyingTypeConverter);
					// user converter?
					if (userConverters.ContainsValue(underlyingTypeConverter))
						AddUserConverter(nullableConverter);
					else
						Add(nullableConverter);
					return nullableConverter;
				}
			}
			// we don't have this converter
			return null;
		}
		/// <summary>
		/// Method to get event Garmetra converter by event arguments type.
		/// </summary>
		/// <param name="argsType">Event arguments type.</param>
		/// <returns>GarmetraEventConverter which can convert specified event.</returns>
		public static IGarmetraEventConverter GetEventConverter(Type argsType) {
			// GetConverter has no such check; there the dictionary lookup throws on a null type
			// instead.
			if (argsType == null)
				throw new ArgumentNullException(nameof(argsType));
			// attempt to get converter for derived args type
			while ((argsType != null) && (argsType != typeof(object))) {
				// The chain is walked from the most derived type up, so a converter registered for
				// a derived args type is found before one for its base. At each level the built-in
				// table is checked before the user table.
				IGarmetraEventConverter converter;
				if (eventConverters.TryGetValue(argsType, out converter))
					return converter;
				if (userEventConverters.TryGetValue(argsType, out converter))
					return converter;
				// attempt a base type
				argsType = argsType.BaseType;
			}
			// Reached when no level of the chain below object has a converter.
			return null;
		}
		/// <summary>
		/// Check if we can convert data by its type.
		/// </summary>
		/// <param name="dataType">Data type to convert.</param>
		/// <returns>True if available.</returns>
		public static bool HasConverter(Type dataType) {
			// normal converter?
			if (converters.ContainsKey(dataType))
				return true;
			// user converter?
			if (userConverters.ContainsKey(dataType))
				return true;
			// if enum, create universal converter
			if (dataType.IsEnum)
				return true;
			// specifies a nullable value type?
			Type underlyingType = Nullable.GetUnderlyingType(dataType);
			// Mirrors GetConverter but creates and caches nothing; a nullable enum reports true.
			return ((underlyingType != null) && HasConverter(underlyingType));
		}
		/// <summary>
		/// Reset user converters.
		/// </summary>
		internal static void ResetUserConverters() {
			// The built-in table is not touched, including cached enum converters and nullable
			// wrappers over built-in converters.
			userConverters.Clear();
			userEventConverters.Clear();
		}
		/// <summary>
		/// Add user converter.
		/// </summary>
		/// <param name="converter">Converter to add.</param>
		/// <returns>False if there is already such converter.</returns>
		internal static bool AddUserConverter(IGarmetraConverter converter) {
			Type type = converter.GetConverterType();
			if (converters.ContainsKey(type))
				return false;
			if (userConverters.ContainsKey(type))
				return false;
			// Both tables were checked above, so this Add cannot hit a duplicate key.
			userConverters.Add(type, converter);
			return true;
		}
		/// <summary>
		/// Add user converter.
		/// </summary>
		/// <param name="converter">Converter to add.</param>
		/// <returns>False if there is already such converter.</returns>
		internal static bool AddUserConverter(IGarmetraEventConverter converter) {
			Type type = converter.GetEventArgsType();
			if (eventConverters.ContainsKey(type))
				return false;
			if (userEventConverters.ContainsKey(type))
				return false;
			userEventConverters.Add(type, converter);
			return true;
		}
	}
}
