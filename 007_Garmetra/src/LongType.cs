/*
 * Describes a 64-bit integer type with optional bounds and an optional increment, stored as 8-byte
 * binary. The constructors set min, max and inc and derive hasRange, which Range reads.
 * RangeWithIncrementation and ToString build the text form from these values. Clone and Equals
 * carry and compare them along with Settings. WriteTypeToData produces a LongType struct, which
 * ReadTypeFromData turns back into a type.
 */
using System;
using System.Globalization;

namespace Garmetra
{
	/**
	 * Definición del tipo: long.
	 */
	public class LongType : Type
	{
		public LongType(long min, long max)
		{
			this.min = min;
			this.max = max;
			this.inc = null;
			// Only Int64.MinValue paired with Int64.MaxValue clears hasRange; any narrower bound
			// sets it.
			this.hasRange = min == Int64.MinValue && max == Int64.MaxValue ? false : true;
		}
		public LongType(long min, long max, long? inc)
		{
			this.min = min;
			this.max = max;
			this.inc = inc;
			this.hasRange = min == Int64.MinValue && max == Int64.MaxValue ? false : true;
		}

		public LongType()
		{
			this.min = Int64.MinValue;
			this.max = Int64.MaxValue;
			this.inc = null;
			this.hasRange = false;
		}

		public long Min => min;

		public long Max => max;

		public long? Inc => inc;
		
		public bool HasRange => hasRange;
		
		public override bool HasConstBinarySize => true;

		protected override int GetDataSizeInternal() => 8;
		
		public override bool IsFundamental => true;

		/*
		 * Direktni tip svih podataka ovoga.
		 */
		public override Garmetra.TypeKind Kind => TypeKind.LONG;

		/*
		 * Puno prezime tipa.
		 */
		public override string Name => "Long";

		/*
		 * Opseg ukoliko je podešen.
		 */
		public string Range
		{
			get {
				if (!hasRange) return string.Empty;
				// The Int64 limits print as -Infinity and +Infinity, so (Int64.MinValue, 100)
				// gives <-Infinity, 100>.
				string minStr = Min <= Int64.MinValue ? "-Infinity" : Min.ToString(CultureInfo.InvariantCulture);
				string maxStr = Max >= Int64.MaxValue ? "+Infinity" : Max.ToString(CultureInfo.InvariantCulture);
				return "<" + minStr + ", " + maxStr + ">";
			}
		}

		/*
		 * Uključujući incrementing zona ukoliko je podešena.
		 */
		public string RangeWithIncrementation
		{
			get {
				// Without an increment this falls back to Range, which is empty for the full
				// range, so ToString gives "long".
				if (!Inc.HasValue) return Range;
				string minStr = Min <= Int64.MinValue ? "-Infinity" : Min.ToString(CultureInfo.InvariantCulture);
				string maxStr = Max >= Int64.MaxValue ? "+Infinity" : Max.ToString(CultureInfo.InvariantCulture);
				string incStr = Inc.Value.ToString(CultureInfo.InvariantCulture);
				return "<" + minStr + ", " + maxStr + ", " + incStr + ">";
			}
		}

		private long min, max;
		private long? inc;
		private bool hasRange;


		public override string ToString() => "long" + RangeWithIncrementation;
		public override Type Clone()
		{
			return new LongType(min, max, inc) {
				Settings = this.Settings
			};
		}
		public override bool Equals(Type other)
		{
			if (other == null
				|| other.Kind != TypeKind.LONG
				|| this.Settings != other.Settings)
			{
				return false;
			}
			LongType o = other.asLongType();
			// Two types with no increment compare equal on inc; null against any value does not.
			if (this.Min == o.Min && this.Max == o.Max && this.inc == o.Inc)
				return true;
			return false;
		}

		public override Garmetra.Data NewData(Type properType)
		{
			// The default is 0 when zero lies within the bounds, otherwise min; bounds 10 to 20
			// give 10.
			return new Long(properType, min <= 0L && max >= 0L ? 0L : min);
		}

		public override Garmetra.Data ReadDataFromBinary(IBinaryReader reader, Type properType)
		{
			long value = reader.ReadI64();
			return new Long(properType, value);
		}

		public override void WriteDataToBinary(IBinaryWriter writer, Data data)
		{
			writer.WriteI64(data.asLong().Value);
		}

		public static Type ReadTypeFromData(Data _typeDescr)
		{
			Struct descr = _typeDescr.asStruct();
			// A missing or false HasInc field leaves the increment null, whatever Inc holds.
			return new LongType(descr["Min"].asLong().Value,
				descr["Max"].asLong().Value,
				descr.HasField("HasInc") && descr["HasInc"].asBool().Value ? descr["Inc"].asLong().Value : null);
		}
		public static Data WriteTypeToData(Garmetra.Type _type)
		{
			LongType type = _type.asLongType();
			Struct ret = Env.NewData("LongType").asStruct();
			ret.SetField("Min", new Long(type.Min));
			ret.SetField("Max", new Long(type.Max));
			ret.SetField("HasInc", new Bool(type.Inc != null));
			// Inc is always present in the struct, as 0 when absent, so HasInc is needed to tell a
			// zero increment from none.
			ret.SetField("Inc", new Long(type.Inc ?? 0L));
			return ret;
		}
		
		public override LongType asLongType()
		{
			return this;
		}
	}
}
