/*
 * Converts System.Windows.Forms.Padding to and from a Garmetra struct with integer Left, Top,
 * Right and Bottom fields. One private predicate, IsPaddingGarmetraType, backs both Check methods
 * and the guards in both conversion methods, so the accepted shape is defined in one place.
 * ConvertToDefaultGarmetra builds a struct by adding the four fields directly, instead of creating
 * a registered type.
 */
using System.Windows.Forms;
using Garmetra;


namespace HMI.Data.Converters
{
    internal class PaddingGarmetraConverter : IGarmetraConverter
    {
        public System.Type GetConverterType()
        {
            return typeof(Padding);
        }

        public string GetTypeName()
        {
            return "Padding";
        }

        public bool ShouldDispose(object data)
        {
            return false;
        }

        /// <summary>
        /// Tests the shape of the root type: all four fields must exist with INT kind. Extra fields
        /// are allowed and the type name is not checked.
        /// </summary>
        private static bool IsPaddingGarmetraType(Garmetra.Type type)
        {
            type = type.GetRootType();
            if (type.Kind != TypeKind.STRUCT)
                return false;
            StructType sType = type.asStructType();
            return sType.HasFieldOfKind("Left", TypeKind.INT) && sType.HasFieldOfKind("Top", TypeKind.INT) &&
                   sType.HasFieldOfKind("Right", TypeKind.INT) && sType.HasFieldOfKind("Bottom", TypeKind.INT);
        }

        public GarmetraConversionMode CheckConversionFrom(Garmetra.Type type)
        {
            return IsPaddingGarmetraType(type) ? GarmetraConversionMode.Native : GarmetraConversionMode.NONE;
        }

        public GarmetraConversionMode CheckConversionTo(Garmetra.Type type)
        {
            return IsPaddingGarmetraType(type) ? GarmetraConversionMode.Native : GarmetraConversionMode.NONE;
        }

        public bool ConvertFromGarmetra(Garmetra.Data sourceData, ref object destinationData)
        {
            // Throws instead of returning a status when the shape does not match.
            if (!IsPaddingGarmetraType(sourceData.Type))
                throw new BadGarmetraConversionException(this, sourceData);
            Garmetra.Struct data = sourceData.asStruct();
            Padding dataPadding = new Padding(data["Left"].asInt().Value, data["Top"].asInt().Value, data["Right"].asInt().Value,
                                              data["Bottom"].asInt().Value);
            // Padding is a value type, so Equals compares the boxed destination member by member.
            // An equal value returns false and leaves the destination as it is.
            if (destinationData != null && dataPadding.Equals(destinationData))
                return false;
            destinationData = dataPadding;
            return true;
        }

        public void ConvertToGarmetra(object sourceData, ref Garmetra.Data destinationData)
        {
            // Unboxing throws NullReferenceException on a null source and InvalidCastException on
            // any other type, and it does so before the shape check.
            Padding padding = (Padding)sourceData;
            if (!IsPaddingGarmetraType(destinationData.Type))
                throw new BadGarmetraConversionException(this, destinationData);
            Garmetra.Struct data = destinationData.asStruct();
            data["Left"].asInt().Value = padding.Left;
            data["Top"].asInt().Value = padding.Top;
            data["Right"].asInt().Value = padding.Right;
            data["Bottom"].asInt().Value = padding.Bottom;
        }

        public Garmetra.Data ConvertToDefaultGarmetra(object data)
        {
            // Uses AddField on a new struct instead of Env.NewData("Padding"), so the result does
            // not need a type registered under the GetTypeName name.
            Garmetra.Struct d = new Garmetra.Struct();
            Padding padding = (Padding)data;
            d.AddField("Left", new Garmetra.Int(padding.Left));
            d.AddField("Top", new Garmetra.Int(padding.Top));
            d.AddField("Right", new Garmetra.Int(padding.Right));
            d.AddField("Bottom", new Garmetra.Int(padding.Bottom));
            return d;
        }
    }
}
