/*
 * Converts System.Drawing.Color to and from two struct shapes, each recognised only by its fields.
 * The color shape has integer Red, Green, Blue and Alpha fields plus a string Name; the pixel
 * shape has float X, Y and Z fields mapped to R, G and B. Both directions try the pixel shape
 * first and then the color shape, and throw otherwise, so a struct that matches both shapes is
 * handled as a pixel. When the color shape is read, a recognised known-color name can win over the
 * ARGB fields, and the Color previously held by the destination decides which of the two was
 * edited.
 */
using System;
using System.Drawing;
using Garmetra;
using String = System.String;

namespace HMI.Data.Converters
{
	internal class ColorGarmetraConverter : IGarmetraConverter
	{
		/// <summary>
		/// The "UiColor" type is built on the first ConvertToDefaultGarmetra call and reused for
		/// every later default value.
		/// </summary>
		private Garmetra.Type uiColorType;

		#region IGarmetraConverter members
		public System.Type GetConverterType()
		{
			return typeof(Color);
		}

		public string GetTypeName()
		{
			return "Pixel";
		}

		public bool ShouldDispose(object data)
		{
			return false;
		}

		/// <summary>
		/// Tests the shape by field names and kinds only: extra fields are allowed and the type
		/// name is ignored.
		/// </summary>
		private bool IsColorGarmetraType(Garmetra.Type type)
		{
			if (type.GetRootType().Kind != TypeKind.STRUCT)
				return false;

			var st = type.GetRootType().asStructType();
			if (!st.HasFieldOfKind("Red", TypeKind.INT) ||
				!st.HasFieldOfKind("Green", TypeKind.INT) ||
				!st.HasFieldOfKind("Blue", TypeKind.INT) ||
				!st.HasFieldOfKind("Alpha", TypeKind.INT) ||
				!st.HasFieldOfKind("Name", TypeKind.STRING)
			)
				return false;
			return true;
		}

		/// <summary>
		/// Requires float X, Y and Z fields; a W field is optional and is only touched when
		/// writing.
		/// </summary>
		private bool IsPixelGarmetraType(Garmetra.Type type)
		{
			if (type.GetRootType().Kind != TypeKind.STRUCT)
				return false;

			var st = type.GetRootType().asStructType();
			if (!st.HasFieldOfKind("X", TypeKind.FLOAT) ||
				!st.HasFieldOfKind("Y", TypeKind.FLOAT) ||
				!st.HasFieldOfKind("Z", TypeKind.FLOAT)
				)
				return false;
			return true;
		}

		public GarmetraConversionMode CheckConversionFrom(Garmetra.Type type)
		{
			return ConversionModeHelper.FromBool(IsColorGarmetraType(type) || IsPixelGarmetraType(type));
		}

		public GarmetraConversionMode CheckConversionTo(Garmetra.Type type)
		{
			return ConversionModeHelper.FromBool(IsColorGarmetraType(type) || IsPixelGarmetraType(type));
		}

		/// <summary>
		/// Each channel is clamped to 0..255 before FromArgb is called, so Red 300 becomes 255 and
		/// Alpha -5 becomes 0.
		/// </summary>
		private Color GarmetraColorToSystemColor(Garmetra.Data sourceData, Color? previousColor)
		{
			Garmetra.Struct st = sourceData.asStruct();

			Color colorFromArgb = Color.FromArgb(
				Math.Max(0, Math.Min(255, st["Alpha"].asInt().Value)),
				Math.Max(0, Math.Min(255, st["Red"].asInt().Value)),
				Math.Max(0, Math.Min(255, st["Green"].asInt().Value)),
				Math.Max(0, Math.Min(255, st["Blue"].asInt().Value))
			);

			Color? colorFromName = null;
			// A null name is treated as empty, and whitespace is trimmed, so "  Red " is looked up
			// as "Red".
			string colorName = st["Name"].asString().Value ?? String.Empty;
			colorName = colorName.Trim();
			if (colorName != String.Empty)
			{
				if (String.Equals(colorName, "empty", StringComparison.OrdinalIgnoreCase))
				{
					// 'empty' color is not supported by Color.FromName
					colorFromName = Color.Empty;
				}
				else
				{
					colorFromName = Color.FromName(colorName);

					// Since Color.FromName is a bit weird on how it handles strings try to convert the color back to string and check the result
					if (colorFromName.HasValue)
						if (colorFromName.Value.IsEmpty || !String.Equals(colorFromName.Value.Name, colorName, StringComparison.InvariantCultureIgnoreCase))
							colorFromName = null;
					// And also, it will return an alpha value 0/255 even if ARGB -> Name -> ARGB gives another
					if (colorFromName.HasValue)
						if (!colorFromName.Value.IsKnownColor)
							colorFromName = null;
				}
			}

			// Without a valid known-color name, the ARGB fields alone decide the result.
			if (!colorFromName.HasValue)
				return colorFromArgb;

			// When the name and the fields agree, the named Color is returned so that its name
			// survives the round trip.
			if (colorFromName.Value.ToArgb() == colorFromArgb.ToArgb())
				return colorFromName.Value;

			// Example: the previous color is Red, Name is still "Red" and the fields now read A255
			// R200 G0 B0. The ARGB value differs from the previous one, so the unnamed 200,0,0
			// color is returned. If the previous color had been Blue, the name would have changed
			// and Red would be returned.
			if (previousColor.HasValue)
				if (previousColor.Value.Name == colorFromName.Value.Name)
					if (previousColor.Value.ToArgb() != colorFromArgb.ToArgb())
						// Name did not change but value is different -> it's surely WYSIWYG editor that changed the value, return directly what was changed
						return colorFromArgb;

			// else the name changed, or we weren't able to track, return the well known name instead
			return colorFromName.Value;
		}

		/// <summary>
		/// Writes all four channels and then Name. Color.Empty gets "Empty", which the reader
		/// matches case-insensitively. A named color gets its name. A plain ARGB color gets an
		/// empty string, so reading it back falls through to the fields.
		/// </summary>
		private void SystemColorToGarmetraColor(Color color, Garmetra.Data destinationData)
		{
			Struct dataStruct = destinationData.asStruct();
			dataStruct["Red"].asInt().Value = color.R;
			dataStruct["Green"].asInt().Value = color.G;
			dataStruct["Blue"].asInt().Value = color.B;
			dataStruct["Alpha"].asInt().Value = color.A;

			if (color.IsEmpty)
				dataStruct["Name"].asString().Value = "Empty";
			else if (color.IsNamedColor)
				dataStruct["Name"].asString().Value = color.Name;
			else
				dataStruct["Name"].asString().Value = String.Empty;
		}

		/// <summary>
		/// Clamps the value and then rounds it, so 127.6 becomes 128, 300.2 becomes 255 and -3
		/// becomes 0.
		/// </summary>
		private int FloatToColorValue(float value)
		{
			value = Math.Max(0, Math.Min(255, value));
			return (int)Math.Round(value);
		}

		/// <summary>
		/// Alpha is always 255, because the pixel shape has no alpha channel.
		/// </summary>
		private Color GarmetraPixelToSystemColor(Garmetra.Data sourceData)
		{
			Garmetra.Struct st = sourceData.asStruct();

			return Color.FromArgb(
				255,
				FloatToColorValue(st["X"].asFloat().Value),
				FloatToColorValue(st["Y"].asFloat().Value),
				FloatToColorValue(st["Z"].asFloat().Value)
			);
		}

		/// <summary>
		/// Channel bytes are stored as floats from 0 to 255; the alpha of the color is not written.
		/// </summary>
		private void SystemColorToGarmetraPixel(Color color, Garmetra.Data destinationData)
		{
			Struct dataStruct = destinationData.asStruct();
			dataStruct["X"].asFloat().Value = color.R;
			dataStruct["Y"].asFloat().Value = color.G;
			dataStruct["Z"].asFloat().Value = color.B;
			// W, when present, is written as 0.
			if (destinationData.GetRootType().asStructType().HasFieldOfKind("W", TypeKind.FLOAT))
				dataStruct["W"].asFloat().Value = 0;
		}

		public bool ConvertFromGarmetra(Garmetra.Data sourceData, ref object destinationData)
		{
			// The as-cast yields null when the destination is null or not a Color, and both cases
			// count as a change.
			Color? previousColor = destinationData as Color?;
			Color currentColor;

			if (IsPixelGarmetraType(sourceData.GetRootType()))
				currentColor = GarmetraPixelToSystemColor(sourceData);
			else if (IsColorGarmetraType(sourceData.GetRootType()))
				currentColor = GarmetraColorToSystemColor(sourceData, previousColor);
			else
				throw new BadGarmetraConversionException(this, sourceData);

			destinationData = currentColor;

			// Color.Equals also compares name and known-color state, so the same ARGB value
			// arriving under a different name still counts as a change.
			return !previousColor.HasValue || !currentColor.Equals(previousColor.Value);
		}

		public void ConvertToGarmetra(object sourceData, ref Garmetra.Data destinationData)
		{
			Color color = (Color)sourceData;

			if (IsPixelGarmetraType(destinationData.GetRootType()))
				SystemColorToGarmetraPixel(color, destinationData);
			else if (IsColorGarmetraType(destinationData.GetRootType()))
				SystemColorToGarmetraColor(color, destinationData);
			else
				throw new BadGarmetraConversionException(this, destinationData);
		}

		/// <summary>
		/// The default type bounds every channel with IntType(0, 255), and the value is then filled
		/// through ConvertToGarmetra.
		/// </summary>
		public Garmetra.Data ConvertToDefaultGarmetra(object data)
		{
			Garmetra.Data defaultData;
			if (uiColorType == null)
			{
				var type = new StructType();
				type.AddField("Name", new StringType());
				type.AddField("Red", new IntType(0, 255));
				type.AddField("Green", new IntType(0, 255));
				type.AddField("Blue", new IntType(0, 255));
				type.AddField("Alpha", new IntType(0, 255));
				uiColorType = new TypeDef("UiColor", type);
			}
			defaultData = new Struct(uiColorType);
			ConvertToGarmetra(data, ref defaultData);
			return defaultData;
		}

		#endregion
		
	}
}
