/*
 * Converts System.Drawing.Point to and from a Garmetra struct with X and Y fields. Reading accepts
 * only integer X and Y. Writing also accepts float X and Y, which it reports as COPY instead of
 * Native. convertField then picks how to store each coordinate from that field's kind.
 * ConvertToDefaultGarmetra creates the registered Location type and sets integer fields on it.
 */
using System.Drawing;
using Garmetra;


namespace HMI.Data.Converters
{
    internal class PointGarmetraConverter : IGarmetraConverter
    {
        public System.Type GetConverterType()
        {
            return typeof(Point);
        }

        public string GetTypeName()
        {
            return "Location";
        }

        public bool ShouldDispose(object data)
        {
            return false;
        }

        /// <summary>
        /// Only INT fields qualify here, so a struct with float fields that CheckConversionTo
        /// accepts cannot be read back by this method.
        /// </summary>
        public GarmetraConversionMode CheckConversionFrom(Garmetra.Type type)
        {
            if (type.GetRootType().Kind != TypeKind.STRUCT)
                return GarmetraConversionMode.NONE;
            StructType sType = type.GetRootType().asStructType();
            return (sType.HasFieldOfKind("X", TypeKind.INT) && sType.HasFieldOfKind("Y", TypeKind.INT))
                    ? GarmetraConversionMode.Native
                    : GarmetraConversionMode.NONE;
        }

        public GarmetraConversionMode CheckConversionTo(Garmetra.Type type)
        {
            if (type.GetRootType().Kind != TypeKind.STRUCT)
                return GarmetraConversionMode.NONE;
            StructType sType = type.GetRootType().asStructType();
            if (sType.HasFieldOfKind("X", TypeKind.INT) && sType.HasFieldOfKind("Y", TypeKind.INT))
                return GarmetraConversionMode.Native;
            // With float fields the ints are widened when written; for example, Point(3, -4)
            // stores 3.0 and -4.0.
            if (sType.HasFieldOfKind("X", TypeKind.FLOAT) && sType.HasFieldOfKind("Y", TypeKind.FLOAT))
                return GarmetraConversionMode.COPY;
            return GarmetraConversionMode.NONE;
        }

        public bool ConvertFromGarmetra(Garmetra.Data sourceData, ref object destinationData)
        {
            if (CheckConversionFrom(sourceData.Type) == GarmetraConversionMode.NONE)
                throw new BadGarmetraConversionException(this, sourceData);

            Garmetra.Struct data = sourceData.asStruct();
            Point dataLocation = new Point(data["X"].asInt().Value, data["Y"].asInt().Value);
            // An equal boxed Point already in the destination returns false without reassigning
            // it; a null destination counts as a change.
            if (destinationData != null && dataLocation.Equals(destinationData))
                return false;
            destinationData = dataLocation;
            return true;
        }

        /// <summary>
        /// Stores one int coordinate according to the field's root kind. INT takes the value as it
        /// is, and FLOAT receives it converted implicitly to float. Any other kind leaves the field
        /// untouched.
        /// </summary>
        private void convertField(Garmetra.Data dst, int src)
        {
            switch (dst.GetRootType().Kind)
            {
                case TypeKind.INT:
                    dst.asInt().Value = src;
                    break;
                case TypeKind.FLOAT:
                    dst.asFloat().Value = src;
                    break;
                    // never happens because of CheckConversionTo test
            }
        }

        public void ConvertToGarmetra(object sourceData, ref Garmetra.Data destinationData)
        {
            Point point = (Point)sourceData;
            // The check runs before any field is written, so a struct that does not match is never
            // partly filled.
            if (CheckConversionTo(destinationData.Type) == GarmetraConversionMode.NONE)
                throw new BadGarmetraConversionException(this, destinationData);
            Garmetra.Struct data = destinationData.asStruct();
            convertField(data["X"], point.X);
            convertField(data["Y"], point.Y);
        }

        public Garmetra.Data ConvertToDefaultGarmetra(object data)
        {
            Point point = (Point)data;
            // "Location" is the same name that GetTypeName returns. SetField puts new Int values
            // in place of the X and Y the new data came with.
            Garmetra.Struct data_ = Garmetra.Type.Env.NewData("Location").asStruct();
            data_.SetField("X", new Garmetra.Int(point.X));
            data_.SetField("Y", new Garmetra.Int(point.Y));
            return data_;
        }
    }
}
