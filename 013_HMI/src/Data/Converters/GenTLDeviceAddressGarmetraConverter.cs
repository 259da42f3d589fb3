/*
 * Maps a GenTLDeviceAddress to and from a Garmetra struct with the string fields VendorName,
 * TLType and DeviceID. Both Check methods look only at the root type's fields and their kinds.
 * Both conversion methods run the matching check first and throw BadGarmetraConversionException
 * when it answers NONE. Reading builds a new address object and reports whether the destination
 * changed. Writing fills the three string fields of an existing struct in place.
 */
using System;
using Garmetra;
using GenicamKit.UI;

namespace HMI.Data.Converters
{
    internal class GenTLDeviceAddressGarmetraConverter : IGarmetraConverter
    {
        public System.Type GetConverterType()
        {
            return typeof(GenTLDeviceAddress);
        }

        public string GetTypeName()
        {
            return "GenAddress";
        }

        /// <summary>
        /// Returns false whatever object is passed, so converted addresses are never handed back
        /// for disposal.
        /// </summary>
        public bool ShouldDispose(object data)
        {
            return false;
        }

        /// <summary>
        /// After resolving the root type, any struct that has at least these three string fields
        /// matches. Extra fields and the type's name are not looked at, so a struct with another
        /// name also passes.
        /// </summary>
        public GarmetraConversionMode CheckConversionFrom(Garmetra.Type type)
        {
            if (type.GetRootType().Kind != TypeKind.STRUCT)
                return GarmetraConversionMode.NONE;
            StructType sType = type.GetRootType().asStructType();
            return (sType.HasFieldOfKind("VendorName", TypeKind.STRING) &&
                    sType.HasFieldOfKind("TLType", TypeKind.STRING) &&
                    sType.HasFieldOfKind("DeviceID", TypeKind.STRING))
                       ? GarmetraConversionMode.Native
                       : GarmetraConversionMode.NONE;
        }

        /// <summary>
        /// Uses the same test as CheckConversionFrom, so a type accepted in one direction is
        /// accepted in the other.
        /// </summary>
        public GarmetraConversionMode CheckConversionTo(Garmetra.Type type)
        {
            if (type.GetRootType().Kind != TypeKind.STRUCT)
                return GarmetraConversionMode.NONE;
            StructType sType = type.GetRootType().asStructType();
            return (sType.HasFieldOfKind("VendorName", TypeKind.STRING) &&
                    sType.HasFieldOfKind("TLType", TypeKind.STRING) &&
                    sType.HasFieldOfKind("DeviceID", TypeKind.STRING))
                       ? GarmetraConversionMode.Native
                       : GarmetraConversionMode.NONE;
        }

        public bool ConvertFromGarmetra(Garmetra.Data sourceData, ref object destinationData)
        {
            if (CheckConversionFrom(sourceData.Type) == GarmetraConversionMode.NONE)
                throw new BadGarmetraConversionException(this, sourceData);
            Garmetra.Struct data = sourceData.asStruct();
            // The Garmetra field key is "DeviceID" while the property is DeviceId, and these keys
            // must match the ones tested in the Check methods.
            GenTLDeviceAddress device = new GenTLDeviceAddress()
                                            {
                                                VendorName = data["VendorName"].asString().Value,
                                                TLType = data["TLType"].asString().Value,
                                                DeviceId = data["DeviceID"].asString().Value
                                            };
            // Returns false and leaves destinationData as it is when it already holds an equal
            // address, so the caller can tell that nothing changed. A null destination always
            // counts as a change.
            if (destinationData != null && device.Equals(destinationData))
                return false;
            destinationData = device;
            return true;
        }

        public void ConvertToGarmetra(object sourceData, ref Garmetra.Data destinationData)
        {
            // The cast runs before the type check, so a source that is not a GenTLDeviceAddress
            // throws InvalidCastException rather than the conversion exception.
            GenTLDeviceAddress device = (GenTLDeviceAddress)sourceData;
            if (CheckConversionTo(destinationData.Type) == GarmetraConversionMode.NONE)
                throw new BadGarmetraConversionException(this, destinationData);

            // Writes into the struct that destinationData already refers to, so the reference
            // itself is not replaced.
            Garmetra.Struct data = destinationData.asStruct();
            data["VendorName"].asString().Value = device.VendorName;
            data["TLType"].asString().Value = device.TLType;
            data["DeviceID"].asString().Value = device.DeviceId;
        }

        public Garmetra.Data ConvertToDefaultGarmetra(object data)
        {
            // Creates data of the type named by GetTypeName, then reuses ConvertToGarmetra to fill it.
            // That registered type must therefore satisfy CheckConversionTo, or this call throws.
            Garmetra.Data garmetraData = Garmetra.Type.Env.NewData(GetTypeName());
            ConvertToGarmetra(data, ref garmetraData);
            return garmetraData;
        }
    }
}
