/*
 * Translates between .NET bool values and Garmetra data through three converters. The first
 * handles single values, the second handles items of bool collections, and the third maps bool or
 * conditional-bool items onto a three-state indicator value in which nil means Unknown. Each read
 * method returns false when the destination already holds the same value, so callers can skip
 * updates when nothing changed. Write methods change existing Garmetra data in place and create
 * new data only when the collection base passes null.
 */
using System;
using Garmetra;

namespace HMI.Data.Converters
{
	internal class BoolGarmetraConverter : IGarmetraConverter
	{
		public System.Type GetConverterType()
		{
			return typeof(bool);
		}

		public string GetTypeName()
		{
			return "Bool";
		}

		public bool ShouldDispose(object data)
		{
			return false;
		}

		/// <summary>
		/// Accepts a bare BOOL, or a struct that carries a BOOL field called "Passed"; for such a
		/// struct, that field's value is read in place of the whole struct.
		/// </summary>
		public GarmetraConversionMode CheckConversionFrom(Garmetra.Type type)
		{
			Garmetra.Type rootType = type.GetRootType();
			bool ok = false;
			switch (rootType.Kind)
			{
			case TypeKind.BOOL:
				ok = true;
				break;
			case TypeKind.STRUCT:
				ok = rootType.asStructType().HasFieldOfKind("Passed", TypeKind.BOOL);
				break;
			}
			return ConversionModeHelper.FromBool(ok);
		}

		/// <summary>
		/// Writing is narrower than reading: only a BOOL root is accepted, so a "Passed" struct can
		/// be read but never written back by this converter.
		/// </summary>
		public GarmetraConversionMode CheckConversionTo(Garmetra.Type type)
		{
			return ConversionModeHelper.FromBool(type.GetRootType().Kind == TypeKind.BOOL);
		}

		public bool ConvertFromGarmetra(Garmetra.Data sourceData, ref object destinationData)
		{
			// The root kind picks the path. BOOL is read directly, STRUCT is read only if
			// CheckConversionFrom finds a BOOL "Passed" field, and anything else throws
			// BadGarmetraConversionException.
			if (sourceData.GetRootType().Kind == TypeKind.BOOL)
			{
				bool bValue = sourceData.asBool().Value;
				// A null destination means there is no previous value, so the first conversion
				// always reports a change.
				if (destinationData != null && bValue == (bool)destinationData)
					return false;
				destinationData = bValue;
			}
			else if (sourceData.GetRootType().Kind == TypeKind.STRUCT && CheckConversionFrom(sourceData.Type) != GarmetraConversionMode.NoConversion)
			{
				bool bValue = sourceData.asStruct()["Passed"].asBool().Value;
				// Equals on the boxed destination returns false for a value of another type, so
				// such a destination counts as changed instead of going through a cast.
				if (destinationData != null && bValue.Equals(destinationData))
					return false;
				destinationData = bValue;
			}
			else
			{
				throw new BadGarmetraConversionException(this, sourceData);
			}
			return true;
		}

		/// <summary>
		/// sourceData is unboxed as bool before anything is assigned, so a null or non-bool source
		/// throws and leaves destinationData unchanged.
		/// </summary>
		public void ConvertToGarmetra(object sourceData, ref Garmetra.Data destinationData)
		{
			if (destinationData.GetRootType().Kind == TypeKind.BOOL)
			{
				destinationData.asBool().Value = (bool)sourceData;
			}
			else
			{
				throw new BadGarmetraConversionException(this, destinationData);
			}
		}

		/// <summary>
		/// Builds a standalone Bool from the value, without needing any existing Garmetra type.
		/// </summary>
		public Garmetra.Data ConvertToDefaultGarmetra(object data)
		{
			return new Garmetra.Bool((bool)data);
		}
	}

	/// <summary>
	/// Per-item converter for bool collections; the base class receives BoolType as the item type
	/// together with the collection type and handles the collection itself.
	/// </summary>
	internal class BoolCollectionConverter : CollectionBaseConverter
	{
		internal BoolCollectionConverter(System.Type collectionType)
			: base(new BoolType(), collectionType) { }

		protected override GarmetraConversionMode CheckConversionFromItem(Garmetra.Type itemType)
		{
			return ConversionModeHelper.FromBool(itemType.GetRootType().Kind == TypeKind.BOOL);
		}

		protected override GarmetraConversionMode CheckConversionToItem(Garmetra.Type itemType)
		{
			return ConversionModeHelper.FromBool(itemType.GetRootType().Kind == TypeKind.BOOL);
		}

		protected override bool ConvertItemFromGarmetra(Garmetra.Data sourceData, ref object destinationData)
		{		
			Garmetra.Bool amrb = sourceData.asBool();
			if (destinationData != null && (bool)destinationData == amrb.Value)
				return false;
			destinationData = amrb.Value;
			return true;
		}

		/// <summary>
		/// When the base passes an existing item, that item is reused so it keeps its Garmetra
		/// type; null means a new Bool must be created.
		/// </summary>
		protected override Garmetra.Data ConvertItemToGarmetra(object sourceData, Garmetra.Data value)
		{
			if (value == null)
			{
				value = new Garmetra.Bool((bool)sourceData);
			}
			else
			{
				value.asBool().Value = (bool)sourceData;
			}
			return value;
		}
	}

	/// <summary>
	/// Maps indicator-board values to Conditional(Bool) items; reading also accepts plain BOOL
	/// items, but writing accepts only conditional ones.
	/// </summary>
	internal class BoolIndicatorBoardValuesConverter : CollectionBaseConverter
	{
		public BoolIndicatorBoardValuesConverter()
			: base(new ConditionalType(new BoolType()), typeof(Controls.BoolIndicatorBoard.ValuesCollection))
		{ }

		protected override GarmetraConversionMode CheckConversionFromItem(Garmetra.Type itemType)
		{
			if (itemType.GetRootType().Kind == TypeKind.BOOL)
				return GarmetraConversionMode.DirectConversion;
			if (itemType.GetRootType().Kind == TypeKind.CONDITIONAL && itemType.GetRootType().asConditionalType().ItemType.GetRootType().Kind == TypeKind.BOOL)
				return GarmetraConversionMode.DirectConversion;
			return GarmetraConversionMode.NoConversion;
		}

		protected override GarmetraConversionMode CheckConversionToItem(Garmetra.Type itemType)
		{
			if (itemType.GetRootType().Kind == TypeKind.CONDITIONAL && itemType.GetRootType().asConditionalType().ItemType.GetRootType().Kind == TypeKind.BOOL)
				return GarmetraConversionMode.DirectConversion;
			return GarmetraConversionMode.NoConversion;
		}


		/// <summary>
		/// A null or nil source gives Unknown, a conditional yields its wrapped bool, and a plain
		/// bool is read directly; for example, a Conditional holding true becomes On.
		/// </summary>
		protected override bool ConvertItemFromGarmetra(Garmetra.Data sourceData, ref object destinationData)
		{
			HMI.Controls.BoolIndicatorBoard.ValueState dataValue;
			if (sourceData == null || sourceData.IsNil)
				dataValue = HMI.Controls.BoolIndicatorBoard.ValueState.Unknown;
			else if (sourceData.GetRootType().Kind == TypeKind.CONDITIONAL)
				dataValue = (sourceData.asConditional().Value.asBool().Value ? HMI.Controls.BoolIndicatorBoard.ValueState.On : HMI.Controls.BoolIndicatorBoard.ValueState.Off);
			else
				dataValue = (sourceData.asBool().Value ? HMI.Controls.BoolIndicatorBoard.ValueState.On : HMI.Controls.BoolIndicatorBoard.ValueState.Off);

			if (destinationData != null && (HMI.Controls.BoolIndicatorBoard.ValueState)destinationData == dataValue)
				return false;

			destinationData = dataValue;
			return true;
		}

		/// <summary>
		/// Unknown is stored as nil. For On and Off the conditional is first made non-nil so that
		/// Value exists, and then it is set to true only for On. The IsNil checks avoid reassigning
		/// data that is already in the wanted state.
		/// </summary>
		protected override Garmetra.Data ConvertItemToGarmetra(object sourceData, Garmetra.Data value)
		{
			// New items are built from the base's ItemType.
			if (value == null)
				value = new Garmetra.Conditional(ItemType);
			Garmetra.Conditional conditional = value.asConditional();
			HMI.Controls.BoolIndicatorBoard.ValueState boolValue = (HMI.Controls.BoolIndicatorBoard.ValueState)sourceData;
			if (boolValue == HMI.Controls.BoolIndicatorBoard.ValueState.Unknown)
			{
				if (!conditional.IsNil)
					conditional.AssignNilData();
			}
			else
			{
				if (conditional.IsNil)
					conditional.AssignDefaultNotNilData();
				conditional.Value.asBool().Value = boolValue == HMI.Controls.BoolIndicatorBoard.ValueState.On;
			}
			return value;
		}
	}
}
