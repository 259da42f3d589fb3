/*
 * Converts System.Drawing.Font to and from a GARMETRA struct holding the font name, its size and
 * four style flags. The constructor builds the struct type once per converter, and only
 * ConvertToDefaultGarmetra uses it. The other conversions accept any type named Font whose root
 * type is a struct. Reading from GARMETRA creates a new Font only when the name, style or size
 * differs from the current one.
 */
using System;
using System.Drawing;

namespace HMI.Design.Data.EditorConverters
{
    class FontGarmetraConverter : HMI.Data.IGarmetraConverter
    {
        Garmetra.Type fontStructType;

        public FontGarmetraConverter()
        {
            Garmetra.StructType tempType = new Garmetra.StructType();
            tempType.AddField("Name", new Garmetra.StringType());
            tempType.AddField("Size", new Garmetra.FloatType(1, float.PositiveInfinity));
            tempType.AddField("Bold", new Garmetra.BoolType());
            tempType.AddField("Italic", new Garmetra.BoolType());
            tempType.AddField("Underline", new Garmetra.BoolType());
            tempType.AddField("Strikeout", new Garmetra.BoolType());
            fontStructType = new Garmetra.TypeDef("Font", tempType);
        }

        public System.Type GetConverterType()
        {
            return typeof(System.Drawing.Font);
        }

        public string GetTypeName()
        {
            return "Font";
        }

        public bool ShouldDispose(object data)
        {
            return false;
        }

        /// <summary>
        /// Only the name and the struct kind are tested, not the field names, yet both conversions
        /// index the struct by Name, Size, Bold, Italic, Underline and Strikeout.
        /// </summary>
        private bool IsFontGarmetraType(Garmetra.Type type)
        {
            return (type.Name == "Font") && (type.GetRootType().Kind == Garmetra.TypeKind.STRUCT);
        }

        public HMI.Data.GarmetraConversionMode CheckConversionFrom(Garmetra.Type type)
        {
            return HMI.Data.ConversionModeHelper.FromBool(IsFontGarmetraType(type));
        }

        public HMI.Data.GarmetraConversionMode CheckConversionTo(Garmetra.Type type)
        {
            return HMI.Data.ConversionModeHelper.FromBool(IsFontGarmetraType(type));
        }

        public bool ConvertFromGarmetra(Garmetra.Data sourceData, ref object destinationData)
        {
            if (!IsFontGarmetraType(sourceData.Type))
            {
                throw new HMI.Data.BadGarmetraConversionException(this, sourceData);
            }

            Garmetra.Struct structInstance = sourceData.asStruct();

            // The four booleans are OR-ed onto Regular, so Bold and Underline both true give
            // FontStyle.Bold|FontStyle.Underline.
            FontStyle fontStyle = FontStyle.Regular;
            if (structInstance["Bold"].asBool().Value) fontStyle |= FontStyle.Bold;
            if (structInstance["Italic"].asBool().Value) fontStyle |= FontStyle.Italic;
            if (structInstance["Underline"].asBool().Value) fontStyle |= FontStyle.Underline;
            if (structInstance["Strikeout"].asBool().Value) fontStyle |= FontStyle.Strikeout;

            string name = structInstance["Name"].asString().Value;
            float fontSize = structInstance["Size"].asFloat().Value;

            if (destinationData != null)
            {
                Font destinationFont = (Font) destinationData;
                // Size is compared with a 0.01 tolerance to absorb float rounding: a current 12
                // against a stored 12.005 differs by 0.005, counts as equal and keeps the existing
                // Font. Name uses ordinal, case-sensitive string equality.
                if ((destinationFont.Name == name) && (destinationFont.Style == fontStyle) && (Math.Abs(destinationFont.Size - fontSize) < 0.01f))
                {
                    // Already converted.
                    return false;
                }
            }

            // The Font(string, float, FontStyle) constructor takes the size in points.
            destinationData = new Font(name, fontSize, fontStyle);
            return true;
        }

        public void ConvertToGarmetra(object sourceData, ref Garmetra.Data destinationData)
        {
            if (!IsFontGarmetraType(destinationData.Type))
            {
                throw new HMI.Data.BadGarmetraConversionException(this, destinationData);
            }

            Font sourceFont = (Font)sourceData;
            Garmetra.Struct destinationStruct = destinationData.asStruct();
            destinationStruct["Name"].asString().Value = sourceFont.Name;
            // Font.Size is written in the font's own unit, and the four style flags come from the
            // Font's boolean properties.
            destinationStruct["Size"].asFloat().Value = sourceFont.Size;
            destinationStruct["Bold"].asBool().Value = sourceFont.Bold;
            destinationStruct["Italic"].asBool().Value = sourceFont.Italic;
            destinationStruct["Underline"].asBool().Value = sourceFont.Underline;
            destinationStruct["Strikeout"].asBool().Value = sourceFont.Strikeout;
        }

        public Garmetra.Data ConvertToDefaultGarmetra(object data)
        {
            // The fresh struct gets its values from ConvertToGarmetra, which checks it with
            // IsFontGarmetraType before writing.
            Garmetra.Data destinationData = new Garmetra.Struct(fontStructType);
            ConvertToGarmetra(data, ref destinationData);
            return destinationData;
        }
    }
}
