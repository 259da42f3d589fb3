/*
 * Describes a single-precision number type with optional bounds and an optional increment, stored
 * as 4-byte binary. The constructors derive hasRange from the bounds, and Range,
 * RangeWithIncrementation and ToString build text from min, max and inc. Clone and Equals copy and
 * compare the same three values plus Settings. WriteTypeToData writes Min, Max, HasInc and Inc
 * into a FloatType struct, and ReadTypeFromData rebuilds the type from those fields.
 */
using System;
using System.Globalization;

namespace Garmetra
{
	/**
	 * Definición del tipo: float.
	 */
	public class FloatType : Type
	{
		public FloatType(float min, float max)
		{
			this.min = min;
			this.max = max;
			this.inc = null;
			// Only the pair of infinities counts as unranged; (-Infinity, 10) still sets hasRange.
			this.hasRange = min == Single.NegativeInfinity && max == Single.PositiveInfinity ? false : true;
		}
		public FloatType(float min, float max, float? inc)
		{
			this.min = min;
			this.max = max;
			this.inc = inc;
			this.hasRange = min == Single.NegativeInfinity && max == Single.PositiveInfinity ? false : true;
		}

		public FloatType()
		{
			this.min = Single.NegativeInfinity;
			this.max = Single.PositiveInfinity;
			this.inc = null;
			this.hasRange = false;
		}

		public float Min => min;

		public float Max => max;

		public float? Inc => inc;

		public bool HasRange => hasRange;

		public override bool HasConstBinarySize => true;

		/// <summary>
		/// Shared by every FloatType and used as the size of each value, matching the
		/// ReadF32/WriteF32 calls below.
		/// </summary>
		public static int DataSize => 4;

		protected override int GetDataSizeInternal() => DataSize;
		
		public override bool IsFundamental => true;

		/*
		 * Direktni tip svih podataka ovoga.
		 */
		public override Garmetra.TypeKind Kind => TypeKind.FLOAT;

		/*
		 * Puno prezime tipa.
		 */
		public override string Name => "Real";

		/*
		 * Opseg ukoliko je podešen.
		 */
		public string Range
		{
			get {
				if (!hasRange) return string.Empty;
				// Single.MinValue and anything below it, including negative infinity, print as
				// -Infinity, so bounds -Infinity and 1.5 give <-Infinity, 1.5>.
				string minStr = Min <= Single.MinValue ? "-Infinity" : Min.ToString(CultureInfo.InvariantCulture);
				string maxStr = Max >= Single.MaxValue ? "+Infinity" : Max.ToString(CultureInfo.InvariantCulture);
				return "<" + minStr + ", " + maxStr + ">";
			}
		}

		/*
		 * Uključujući incrementing zona ukoliko je podešena.
		 */
		public string RangeWithIncrementation
		{
			get {
				// Without an increment this falls back to Range, which is empty for an unranged
				// type, so ToString is then just "float".
				if (!Inc.HasValue) return Range;
				string minStr = Min <= Single.MinValue ? "-Infinity" : Min.ToString(CultureInfo.InvariantCulture);
				string maxStr = Max >= Single.MaxValue ? "+Infinity" : Max.ToString(CultureInfo.InvariantCulture);
				string incStr = Inc.Value.ToString(CultureInfo.InvariantCulture);
				return "<" + minStr + ", " + maxStr + ", " + incStr + ">";
			}
		}

		private float min, max;
		private float? inc;
		private bool hasRange;


		public override string ToString() => "float" + RangeWithIncrementation;
		public override Type Clone()
		{
			return new FloatType(min, max, inc) {
				Settings = this.Settings
			};
		}
		public override bool Equals(Type other)
		{
			if (other == null
				|| other.Kind != TypeKind.FLOAT
				|| this.Settings != other.Settings)
			{
				return false;
			}
			FloatType o = other.asFloatType();
			// Two missing increments compare equal, while null against any value is unequal.
			if (this.Min == o.Min && this.Max == o.Max && this.inc == o.Inc)
				return true;
			return false;
		}

		public override Garmetra.Data NewData(Type properType)
		{
			// A new value starts at 0 if the bounds contain zero, else at min; bounds 3 to 8 start
			// at 3.
			return new Float(properType, min <= 0f && max >= 0f ? 0f : min);
		}

		public override Garmetra.Data ReadDataFromBinary(IBinaryReader reader, Type properType)
		{
			float value = reader.ReadF32();
			return new Float(properType, value);
		}

		public override void WriteDataToBinary(IBinaryWriter writer, Data data)
		{
			writer.WriteF32((float)data.asFloat().Value);
		}

		public static Type ReadTypeFromData(Data _typeDescr)
		{
			Struct descr = _typeDescr.asStruct();
			// A description lacking the HasInc field, or with it false, produces a type with no
			// increment.
			return new FloatType(descr["Min"].asFloat().Value,
				descr["Max"].asFloat().Value,
				descr.HasField("HasInc") && descr["HasInc"].asBool().Value ? descr["Inc"].asFloat().Value : null);
		}
		public static Data WriteTypeToData(Garmetra.Type _type)
		{
			FloatType type = _type.asFloatType();
			Struct ret = Env.NewData("FloatType").asStruct();
			ret.SetField("Min", new Float(type.Min));
			ret.SetField("Max", new Float(type.Max));
			ret.SetField("HasInc", new Bool(type.Inc != null));
			// Inc is always set, as 0 when there is no increment, so only HasInc tells the two
			// cases apart.
			ret.SetField("Inc", new Float(type.Inc ?? 0));
			return ret;
		}
		
		public override FloatType asFloatType()
		{
			return this;
		}
	}
}
