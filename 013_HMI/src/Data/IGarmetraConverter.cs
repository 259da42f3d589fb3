using System;
using System.Collections.Generic;

namespace HMI.Data
{
	/// <summary>
	/// How a value converts between a .NET type and a Garmetra type. Direct converts always;
	/// Conditional is added where the conversion can fail for some values (e.g. text to number).
	/// The converters name the modes in several ways; each name below stands for one of them.
	/// </summary>
	[Flags]
	public enum GarmetraConversionMode
	{
		None = 0,
		Direct = 1,
		Conditional = 2,

		NONE = None, NoConversion = None, cmNone = None, NotConvertible = None, InvalidConversion = None,
		Implicit = Direct, Native = Direct, DirectConversion = Direct, Full = Direct, cmDirect = Direct, COPY = Direct, BestFit = Direct,
		Explicit = Direct | Conditional, cmIndirect = Direct | Conditional,
	}

	/// <summary>
	/// Converts the values of one .NET type (a control property) to and from Garmetra data (a
	/// program port).
	/// </summary>
	public interface IGarmetraConverter
	{
		/// <summary>.NET type the converter handles.</summary>
		Type GetConverterType();

		/// <summary>Name of the Garmetra type a port of this .NET type gets by default.</summary>
		string GetTypeName();

		/// <summary>True when a value given out by ConvertFromGarmetra must be disposed by the caller.</summary>
		bool ShouldDispose(object data);

		GarmetraConversionMode CheckConversionFrom(Garmetra.Type type);

		GarmetraConversionMode CheckConversionTo(Garmetra.Type type);

		/// <summary>
		/// Writes sourceData into destinationData (which may be reused); false when the value did not change.
		/// </summary>
		bool ConvertFromGarmetra(Garmetra.Data sourceData, ref object destinationData);

		void ConvertToGarmetra(object sourceData, ref Garmetra.Data destinationData);

		Garmetra.Data ConvertToDefaultGarmetra(object data);
	}

	/// <summary>
	/// One value an event hands to its handler macrofilter.
	/// </summary>
	public class EventParameterDescription
	{
		public EventParameterDescription(string name, Garmetra.Type type, string description)
		{
			Name = name;
			Type = type;
			Tip = description;
		}

		public string Name { get; }
		public Garmetra.Type Type { get; }
		public string Tip { get; }
	}

	/// <summary>
	/// Turns the arguments of a control event into the inputs of its handler macrofilter.
	/// </summary>
	public interface IGarmetraEventConverter
	{
		Type GetEventArgsType();

		IList<EventParameterDescription> ParametersDescription { get; }

		void ConvertParameter(EventArgs args, int parameterIndex, Garmetra.Data destinationData);
	}

	public static class ConversionModeHelper
	{
		public static GarmetraConversionMode FromBool(bool canConvert)
		{
			return canConvert ? GarmetraConversionMode.Direct : GarmetraConversionMode.None;
		}

		public static bool CanConvertFrom(IGarmetraConverter converter, Garmetra.Type type)
		{
			return converter.CheckConversionFrom(type) != GarmetraConversionMode.None;
		}

		public static bool CanConvertTo(IGarmetraConverter converter, Garmetra.Type type)
		{
			return converter.CheckConversionTo(type) != GarmetraConversionMode.None;
		}
	}

	/// <summary>
	/// Thrown by a converter given data of a type it does not convert.
	/// </summary>
	public class BadGarmetraConversionException : InvalidOperationException
	{
		public BadGarmetraConversionException(IGarmetraConverter converter, Garmetra.Data data)
			: base(String.Format("Converter for {0} cannot convert Garmetra data of type {1}.",
				converter.GetConverterType().Name, data == null || data.Type == null ? "null" : data.Type.Name))
		{
		}

		public BadGarmetraConversionException(string message)
			: base(message)
		{
		}
	}
}
