/*
 * Describes a 32-bit integer type with optional bounds and an optional increment, stored as 4-byte
 * binary. hasRange is derived in the constructors, and Range and RangeWithIncrementation build the
 * text used by ToString. Equals and Clone work on min, max, inc and Settings. WriteTypeToData and
 * ReadTypeFromData move the type through an IntType struct with Min, Max, HasInc and Inc fields.
 */
using System;
using System.Globalization;

namespace Garmetra
{
	/**
	 * Definición del tipo: int.
	 */
	public class IntType : Type
	{
		public IntType(int min, int max)
		{
			this.min = min;
			this.max = max;
			this.inc = null;
			// hasRange is false only for the full Int32 range; (0, Int32.MaxValue) still counts as
			// ranged.
			this.hasRange = min == Int32.MinValue && max == Int32.MaxValue ? false : true;
		}
		public IntType(int min, int max, int? inc)
		{
			this.min = min;
			this.max = max;
			this.inc = inc;
			this.hasRange = min == Int32.MinValue && max == Int32.MaxValue ? false : true;
		}

		public IntType()
		{
			this.min = Int32.MinValue;
			this.max = Int32.MaxValue;
			this.inc = null;
			this.hasRange = false;
		}

		public int Min => min;

		public int Max => max;

		public int? Inc => inc;
		
		public bool HasRange => hasRange;

		public override bool HasConstBinarySize => true;

		public static int DataSize => 4;

		protected override int GetDataSizeInternal() => DataSize;
		
		public override bool IsFundamental => true;

		/*
		 * Direktni tip svih podataka ovoga.
		 */
		public override Garmetra.TypeKind Kind => TypeKind.INT;

		/*
		 * Puno prezime tipa.
		 */
		public override string Name => "Integer";

		/*
		 * Opseg ukoliko je podešen.
		 */
		public string Range
		{
			get {
				if (!hasRange) return string.Empty;
				// The Int32 limits print as infinities even though they are finite, so (0,
				// Int32.MaxValue) gives <0, +Infinity>.
				string minStr = Min <= Int32.MinValue ? "-Infinity" : Min.ToString(CultureInfo.InvariantCulture);
				string maxStr = Max >= Int32.MaxValue ? "+Infinity" : Max.ToString(CultureInfo.InvariantCulture);
				return "<" + minStr + ", " + maxStr + ">";
			}
		}

		/*
		 * Uključujući incrementing zona ukoliko je podešena.
		 */
		public string RangeWithIncrementation
		{
			get {
				// With an increment set, bounds and increment print together even when hasRange is
				// false, as in <-Infinity, +Infinity, 2>.
				if (!Inc.HasValue) return Range;
				string minStr = Min <= Int32.MinValue ? "-Infinity" : Min.ToString(CultureInfo.InvariantCulture);
				string maxStr = Max >= Int32.MaxValue ? "+Infinity" : Max.ToString(CultureInfo.InvariantCulture);
				string incStr = Inc.Value.ToString(CultureInfo.InvariantCulture);
				return "<" + minStr + ", " + maxStr + ", " + incStr + ">";
			}
		}

		private int min, max;
		private int? inc;
		private bool hasRange;


		public override string ToString() => "int" + RangeWithIncrementation;
		public override Type Clone()
		{
			return new IntType(min, max, inc) {
				Settings = this.Settings
			};
		}
		public override bool Equals(Type other)
		{
			if (other == null
				|| other.Kind != TypeKind.INT
				|| this.Settings != other.Settings)
			{
				return false;
			}
			IntType o = other.asIntType();
			// Nullable equality makes two types without an increment equal, and one without an
			// increment never equal to one with it.
			if (this.Min == o.Min && this.Max == o.Max && this.inc == o.Inc)
				return true;
			return false;
		}

		public override Garmetra.Data NewData(Type properType)
		{
			// The default is 0 when the bounds include it, otherwise min; bounds -5 to -1 give -5.
			return new Int(properType, min <= 0 && max >= 0 ? 0 : min);
		}

		public override Garmetra.Data ReadDataFromBinary(IBinaryReader reader, Type properType)
		{
			int value = reader.ReadI32();
			return new Int(properType, value);
		}

		public override void WriteDataToBinary(IBinaryWriter writer, Data data)
		{
			writer.WriteI32(data.asInt().Value);
		}

		public static Type ReadTypeFromData(Data _typeDescr)
		{
			Struct descr = _typeDescr.asStruct();
			// Inc is used only when HasInc is present and true; otherwise the type has no
			// increment.
			return new IntType(descr["Min"].asInt().Value,
				descr["Max"].asInt().Value,
				descr.HasField("HasInc") && descr["HasInc"].asBool().Value ? descr["Inc"].asInt().Value : null);
		}
		public static Data WriteTypeToData(Garmetra.Type _type)
		{
			IntType type = _type.asIntType();
			Struct ret = Env.NewData("IntType").asStruct();
			ret.SetField("Min", new Int(type.Min));
			ret.SetField("Max", new Int(type.Max));
			ret.SetField("HasInc", new Bool(type.Inc != null));
			// Inc is written as 0 when absent, and HasInc carries whether it is real.
			ret.SetField("Inc", new Int(type.Inc ?? 0));
			return ret;
		}
		
		public override IntType asIntType()
		{
			return this;
		}
	}
}
