/*
 * Converts System.Drawing.Size to and from a Garmetra struct with integer Width and Height fields.
 * IsSizeGarmetraType backs both Check methods, through ConversionModeHelper.FromBool, and also the
 * guard used when reading. Writing follows a looser path: it does not call the check and fills
 * whichever of Width and Height the destination struct has.
 */
using System.Drawing;
using Garmetra;


namespace HMI.Data.Converters
{
    internal class SizeGarmetraConverter : IGarmetraConverter
    {
        public System.Type GetConverterType()
        {
            return typeof(Size);
        }

        public string GetTypeName()
        {
            return "Size";
        }

        public bool ShouldDispose(object data)
        {
            return false;
        }

        /// <summary>
        /// Both fields must exist on the root type with INT kind; the type name and any extra
        /// fields are not looked at.
        /// </summary>
        private bool IsSizeGarmetraType(Garmetra.Type type)
        {
            if (type.GetRootType().Kind != TypeKind.STRUCT)
                return false;
            StructType sType = type.GetRootType().asStructType();
            return sType.HasFieldOfKind("Width", TypeKind.INT) && sType.HasFieldOfKind("Height", TypeKind.INT);
        }

        public GarmetraConversionMode CheckConversionFrom(Garmetra.Type type)
        {
            return ConversionModeHelper.FromBool(IsSizeGarmetraType(type));
        }

        public GarmetraConversionMode CheckConversionTo(Garmetra.Type type)
        {
            return ConversionModeHelper.FromBool(IsSizeGarmetraType(type));
        }

        public bool ConvertFromGarmetra(Garmetra.Data sourceData, ref object destinationData)
        {
            if (!IsSizeGarmetraType(sourceData.Type))
                throw new BadGarmetraConversionException(this, sourceData);
            Garmetra.Struct data = sourceData.asStruct();
            Size dataSize = new Size(data["Width"].asInt().Value, data["Height"].asInt().Value);
            // An equal boxed Size in the destination returns false; a null destination counts as a
            // change.
            if (destinationData != null && dataSize.Equals(destinationData))
                return false;
            destinationData = dataSize;
            return true;
        }

        public void ConvertToGarmetra(object sourceData, ref Garmetra.Data destinationData)
        {
            Size size = (Size)sourceData;
            // A destination that is not a struct is left unchanged without an exception. In a
            // struct, a missing field is skipped and the other one is still written.
            if (destinationData.GetRootType().Kind == TypeKind.STRUCT)
            {
                Garmetra.Struct data = destinationData.asStruct();
                if (data.HasField("Width"))
                    data["Width"].asInt().Value = size.Width;
                if (data.HasField("Height"))
                    data["Height"].asInt().Value = size.Height;
            }
        }

        public Garmetra.Data ConvertToDefaultGarmetra(object data)
        {
            Size size = (Size)data;
            // "Size" matches GetTypeName, and the new data's fields are replaced with new Int
            // values.
            Garmetra.Struct data_ = Garmetra.Type.Env.NewData("Size").asStruct();
            data_.SetField("Width", new Garmetra.Int(size.Width));
            data_.SetField("Height", new Garmetra.Int(size.Height));
            return data_;
        }
    }
}
