/*
 * Converts System.Drawing.Rectangle to and from a Garmetra struct with integer X, Y, Width and
 * Height fields. Both Check methods apply the same four-field test to the root type. Both
 * conversion methods run that test before touching any data and throw
 * BadGarmetraConversionException when it fails. ConvertToDefaultGarmetra starts from the
 * registered Box type.
 */
using System.Drawing;
using Garmetra;


namespace HMI.Data.Converters
{
    internal class RectangleGarmetraConverter : IGarmetraConverter
    {
        public System.Type GetConverterType()
        {
            return typeof(Rectangle);
        }

        public string GetTypeName()
        {
            return "Box";
        }

        public bool ShouldDispose(object data)
        {
            return false;
        }

        /// <summary>
        /// Tests the shape of the root type only: a struct with these four INT fields matches
        /// whatever its name and whatever other fields it has.
        /// </summary>
        public GarmetraConversionMode CheckConversionFrom(Garmetra.Type type)
        {
            if (type.GetRootType().Kind != TypeKind.STRUCT)
                return GarmetraConversionMode.NONE;
            StructType sType = type.GetRootType().asStructType();
            return (sType.HasFieldOfKind("X", TypeKind.INT) && sType.HasFieldOfKind("Y", TypeKind.INT) && sType.HasFieldOfKind("Width", TypeKind.INT) && sType.HasFieldOfKind("Height", TypeKind.INT))
                    ? GarmetraConversionMode.Native
                    : GarmetraConversionMode.NONE;
        }

        public GarmetraConversionMode CheckConversionTo(Garmetra.Type type)
        {
            if (type.GetRootType().Kind != TypeKind.STRUCT)
                return GarmetraConversionMode.NONE;
            StructType sType = type.GetRootType().asStructType();
            return (sType.HasFieldOfKind("X", TypeKind.INT) && sType.HasFieldOfKind("Y", TypeKind.INT) && sType.HasFieldOfKind("Width", TypeKind.INT) && sType.HasFieldOfKind("Height", TypeKind.INT))
                    ? GarmetraConversionMode.Native
                    : GarmetraConversionMode.NONE;
        }

        public bool ConvertFromGarmetra(Garmetra.Data sourceData, ref object destinationData)
        {
            if (CheckConversionFrom(sourceData.Type) == GarmetraConversionMode.NONE)
                throw new BadGarmetraConversionException(this, sourceData);

            Garmetra.Struct data = sourceData.asStruct();
            // The four values are copied as they are, so a negative Width or Height reaches the
            // Rectangle unchanged.
            Rectangle dataRect = new Rectangle(data["X"].asInt().Value, data["Y"].asInt().Value, data["Width"].asInt().Value, data["Height"].asInt().Value);
            // An equal boxed Rectangle already in the destination returns false; a null
            // destination counts as a change.
            if (destinationData != null && dataRect.Equals(destinationData))
                return false;
            destinationData = dataRect;
            return true;
        }

        public void ConvertToGarmetra(object sourceData, ref Garmetra.Data destinationData)
        {
            // The cast throws before the type check if the source is not a Rectangle.
            Rectangle rect = (Rectangle)sourceData;
            if (CheckConversionTo(destinationData.Type) == GarmetraConversionMode.NONE)
                throw new BadGarmetraConversionException(this, destinationData);
            // Writes into the existing struct, so the caller's reference keeps pointing at the
            // same data.
            Garmetra.Struct data = destinationData.asStruct();
            data["X"].asInt().Value = rect.X;
            data["Y"].asInt().Value = rect.Y;
            data["Width"].asInt().Value = rect.Width;
            data["Height"].asInt().Value = rect.Height;
        }

        public Garmetra.Data ConvertToDefaultGarmetra(object data)
        {
            Rectangle rect = (Rectangle)data;
            // "Box" is the same name that GetTypeName returns, and SetField replaces each field
            // with a new Int.
            Garmetra.Struct data_ = Garmetra.Type.Env.NewData("Box").asStruct();
            data_.SetField("X", new Garmetra.Int(rect.X));
            data_.SetField("Y", new Garmetra.Int(rect.Y));
            data_.SetField("Width", new Garmetra.Int(rect.Width));
            data_.SetField("Height", new Garmetra.Int(rect.Height));
            return data_;
        }
    }
}
