/*
 * Describes a double-precision number type with optional bounds and an optional increment. It
 * reads and writes its values as 8-byte binary and turns the type itself into and out of a struct
 * description. hasRange is derived from the bounds in each constructor, and Range and ToString
 * read it. Clone, Equals and the WriteTypeToData/ReadTypeFromData pair all carry min, max and inc
 * together.
 */
using System;
using System.Globalization;

namespace Garmetra
{
	/**
	 * Definición del tipo: double.
	 */
	public class DoubleType : Type
	{
		public DoubleType(double min, double max)
		{
			this.min = min;
			this.max = max;
			this.inc = null;
			// hasRange is false only when both bounds are the infinities, so for example (0,
			// +Infinity) still counts as ranged.
			this.hasRange = min == double.NegativeInfinity && max == double.PositiveInfinity ? false : true;
		}
		public DoubleType(double min, double max, double? inc)
		{
			this.min = min;
			this.max = max;
			this.inc = inc;
			this.hasRange = min == double.NegativeInfinity && max == double.PositiveInfinity ? false : true;
		}

		public DoubleType()
		{
			this.min = double.NegativeInfinity;
			this.max = double.PositiveInfinity;
			this.inc = null;
			this.hasRange = false;
		}

		public double Min => min;

		public double Max => max;

		public double? Inc => inc;

		public bool HasRange => hasRange;

		public override bool HasConstBinarySize => true;

		protected override int GetDataSizeInternal() => 8;

		public override bool IsFundamental => true;

		/*
		 * Direktni tip svih podataka ovoga.
		 */
		public override Garmetra.TypeKind Kind => TypeKind.DOUBLE;

		/*
		 * Puno prezime tipa.
		 */
		public override string Name => "Double";

		/*
		 * Opseg ukoliko je podešen.
		 */
		public string Range
		{
			get {
				if (!hasRange) return string.Empty;
				// Any min at or below double.MinValue, negative infinity included, prints as
				// -Infinity; bounds 0 and +Infinity give <0, +Infinity>.
				string minStr = Min <= double.MinValue ? "-Infinity" : Min.ToString(CultureInfo.InvariantCulture);
				string maxStr = Max >= double.MaxValue ? "+Infinity" : Max.ToString(CultureInfo.InvariantCulture);
				return "<" + minStr + ", " + maxStr + ">";
			}
		}

		/*
		 * Uključujući incrementing zona ukoliko je podešena.
		 */
		public string RangeWithIncrementation
		{
			get {
				// The increment is printed even when hasRange is false, so default bounds with inc
				// 0.5 give <-Infinity, +Infinity, 0.5>.
				if (!Inc.HasValue) return Range;
				string minStr = Min <= double.MinValue ? "-Infinity" : Min.ToString(CultureInfo.InvariantCulture);
				string maxStr = Max >= double.MaxValue ? "+Infinity" : Max.ToString(CultureInfo.InvariantCulture);
				string incStr = Inc.Value.ToString(CultureInfo.InvariantCulture);
				return "<" + minStr + ", " + maxStr + ", " + incStr + ">";
			}
		}

		private double min, max;
		private double? inc;
		private bool hasRange;


		public override string ToString() => "double" + RangeWithIncrementation;
		public override Type Clone()
		{
			return new DoubleType(min, max, inc) {
				Settings = this.Settings
			};
		}
		public override bool Equals(Type other)
		{
			if (other == null
				|| other.Kind != TypeKind.DOUBLE
				|| this.Settings != other.Settings)
			{
				return false;
			}
			DoubleType o = other.asDoubleType();
			// The nullable comparison treats two missing increments as equal, and a missing one as
			// unequal to any value.
			if (this.Min == o.Min && this.Max == o.Max && this.inc == o.Inc)
				return true;
			return false;
		}

		public override Garmetra.Data NewData(Type properType)
		{
			// The default value is 0 when the bounds include zero, otherwise min; bounds 2 to 5
			// give 2.
			return new Double(properType, min <= 0f && max >= 0f ? 0f : min);
		}

		public override Garmetra.Data ReadDataFromBinary(IBinaryReader reader, Type properType)
		{
			double value = reader.ReadF64();
			return new Double(properType, value);
		}

		public override void WriteDataToBinary(IBinaryWriter writer, Data data)
		{
			writer.WriteF64((double)data.asDouble().Value);
		}

		public static Type ReadTypeFromData(Data _typeDescr)
		{
			Struct descr = _typeDescr.asStruct();
			// Inc is read only when a HasInc field exists and is true, so a description without
			// HasInc yields a type with no increment.
			return new DoubleType(descr["Min"].asDouble().Value,
				descr["Max"].asDouble().Value,
				descr.HasField("HasInc") && descr["HasInc"].asBool().Value ? descr["Inc"].asDouble().Value : null);
		}

		public static Data WriteTypeToData(Garmetra.Type _type)
		{
			DoubleType type = _type.asDoubleType();
			Struct ret = Env.NewData("DoubleType").asStruct();
			ret.SetField("Min", new Double(type.Min));
			ret.SetField("Max", new Double(type.Max));
			ret.SetField("HasInc", new Bool(type.Inc != null));
			// Inc is always written, as 0 when absent, so readers must check HasInc before
			// treating it as an increment.
			ret.SetField("Inc", new Double(type.Inc ?? 0.0));
			return ret;
		}
		
		public override DoubleType asDoubleType()
		{
			return this;
		}
	}
}
