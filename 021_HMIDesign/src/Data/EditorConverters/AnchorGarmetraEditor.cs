/*
 * Converts WinForms AnchorStyles flags to and from a GARMETRA struct of two enums: Horizontal
 * (Left, Stretch, Right) and Vertical (Top, Stretch, Bottom). Each enum item's value is the
 * matching flag bits. The struct type is built lazily in a static property and reused by
 * ConvertToDefaultGarmetra. Every conversion first checks the GARMETRA type by name and shape, and
 * throws when it does not match.
 */
using System;
using System.Windows.Forms;

namespace HMI.Design.Data.EditorConverters
{
	internal class AnchorGarmetraEditor : HMI.Data.IGarmetraConverter
	{
		static Garmetra.Type _anchorGarmetraType;
		static Garmetra.Type AnchorGarmetraType
		{
			get {
				// The type is built once on first use and shared by all instances; the enum item
				// order fixes the indices that ConvertToGarmetra writes (0, 1, 2).
				if(_anchorGarmetraType == null)
				{
					Garmetra.EnumType vert = new Garmetra.EnumType();
					vert.AddItem("Top", (int)AnchorStyles.Top);
					vert.AddItem("Stretch", (int)AnchorStyles.Top|(int)AnchorStyles.Bottom);
					vert.AddItem("Bottom", (int)AnchorStyles.Bottom);

					Garmetra.EnumType hor = new Garmetra.EnumType();
					hor.AddItem("Left", (int)AnchorStyles.Left);
					hor.AddItem("Stretch", (int)AnchorStyles.Left|(int)AnchorStyles.Right);
					hor.AddItem("Right", (int)AnchorStyles.Right);
					
					Garmetra.StructType anchor = new Garmetra.StructType();
					anchor.AddField("Horizontal", hor);
					anchor.AddField("Vertical", vert);
					_anchorGarmetraType = new Garmetra.TypeDef("AnchorStyles", anchor);
				}
				return _anchorGarmetraType;
			}
		}
		
		/// <summary>
		/// Accepts a type only if its own name is AnchorStyles and its root type is a struct with
		/// enum-kind Horizontal and Vertical fields; the enum items and their values are not
		/// checked.
		/// </summary>
		static bool IsAnchorGarmetraType(Garmetra.Type type)
		{
			if(type.Name != "AnchorStyles")return false;
			type = type.GetRootType();
			if(type.Kind != Garmetra.TypeKind.STRUCT)return false;
			Garmetra.StructType s = type.asStructType();
			if(!s.HasFieldOfKind("Horizontal", Garmetra.TypeKind.ENUM) || !s.HasFieldOfKind("Vertical", Garmetra.TypeKind.ENUM))return false;
			return true;
		}

		#region IGarmetraConverter Members

		public System.Type GetConverterType()
		{
			return typeof(System.Windows.Forms.AnchorStyles);
		}

		public string GetTypeName()
		{
			return "AnchorStyles";
		}

		public HMI.Data.GarmetraConversionMode CheckConversionFrom(Garmetra.Type type)
		{
			return HMI.Data.ConversionModeHelper.FromBool(IsAnchorGarmetraType(type));
		}

		public HMI.Data.GarmetraConversionMode CheckConversionTo(Garmetra.Type type)
		{
			return HMI.Data.ConversionModeHelper.FromBool(IsAnchorGarmetraType(type));
		}

		public bool ShouldDispose(object data)
		{
			return false;
		}

		public bool ConvertFromGarmetra(Garmetra.Data sourceData, ref object destinationData)
		{
			if(!IsAnchorGarmetraType(sourceData.Type))
				throw new HMI.Data.BadGarmetraConversionException(this, sourceData);

			// Each enum's SelectedValue holds flag bits, so OR-ing the two rebuilds the flags:
			// Horizontal Stretch (Left|Right = 12) with Vertical Top (1) gives 13, which is
			// Top|Left|Right.
			AnchorStyles anchorStyles = (AnchorStyles)(sourceData.asStruct()["Horizontal"].asEnum().SelectedValue
				| sourceData.asStruct()["Vertical"].asEnum().SelectedValue);
			// Returns false and leaves the destination untouched when it already holds the same
			// flags, so the caller can tell that nothing changed.
			if(destinationData != null && (AnchorStyles)destinationData == anchorStyles)return false;
			destinationData = anchorStyles;
			return true;
		}

		public void ConvertToGarmetra(object sourceData, ref Garmetra.Data destinationData)
		{
			if(!IsAnchorGarmetraType(destinationData.Type))
				throw new HMI.Data.BadGarmetraConversionException(this, destinationData);
			AnchorStyles s = (AnchorStyles)sourceData;
			int hor, vert;
			// Each axis is masked and mapped to an item index of AnchorGarmetraType.
			// Top|Left|Right masks to Left|Right here, giving index 1 (Stretch), and to Top below,
			// giving index 0. A value with neither bit of an axis, such as None, falls to the
			// default and selects index 0.
			switch(s & (AnchorStyles.Left|AnchorStyles.Right))
			{
				case (AnchorStyles.Left):			hor = 0; break;
				case (AnchorStyles.Left|AnchorStyles.Right):	hor = 1; break;
				case (AnchorStyles.Right):			hor = 2; break;
				default: hor = 0; break;
			}
			switch(s & (AnchorStyles.Top|AnchorStyles.Bottom))
			{
				case (AnchorStyles.Top):			vert = 0; break;
				case (AnchorStyles.Top|AnchorStyles.Bottom):	vert = 1; break;
				case (AnchorStyles.Bottom):			vert = 2; break;
				default: vert = 0; break;
			}
			destinationData.asStruct()["Horizontal"].asEnum().Selected = hor;
			destinationData.asStruct()["Vertical"].asEnum().Selected = vert;
		}

		public Garmetra.Data ConvertToDefaultGarmetra(object data)
		{
			Garmetra.Data result = AnchorGarmetraType.NewData();
			ConvertToGarmetra(data, ref result);
			return result;
		}

		#endregion
	}
}
