/*
 * Value-type address of a device made of vendor, transport layer type and device ID, with
 * field-by-field equality. The attached converter turns it into a "vendor;tltype;id" string and
 * back, and into an InstanceDescriptor so designers can emit a constructor call. Inside each
 * field, ';', '%', CR and LF are percent-encoded, so the three-way split can't be broken by field
 * content.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Text;

namespace GenicamKit.UI
{
    [Serializable]
    [TypeConverter(typeof(GenTLDeviceAddressConverter))]
    public struct GenTLDeviceAddress
    {
        /// <summary>
        /// Uses empty strings rather than null, so Empty is not == to default(GenTLDeviceAddress),
        /// whose fields are null. Both are invalid by IsValid.
        /// </summary>
        public static readonly GenTLDeviceAddress Empty = new GenTLDeviceAddress(string.Empty, string.Empty, string.Empty);

        /// <summary>
        /// The device vendor name
        /// </summary>
        public string VendorName;

        /// <summary>
        /// The device transport layer type. Should be equivalent to GenTL value.
        /// </summary>
        public string TLType;

        /// <summary>
        /// The device identifier. Should be equivalent to GenTL value.
        /// </summary>
        public string DeviceId;

        public GenTLDeviceAddress(string vendorName, string tlType, string deviceId)
        {
            VendorName = vendorName;
            TLType = tlType;
            DeviceId = deviceId;
        }

        public bool IsValid
        {
            get
            {
                // True only when every field has non-whitespace text. A single blank or null
                // field, such as TLType " ", makes the whole address invalid.
                return !(string.IsNullOrWhiteSpace(VendorName) || string.IsNullOrWhiteSpace(TLType) || string.IsNullOrWhiteSpace(DeviceId));
            }
        }

        public override bool Equals(object obj)
        {
            if (!(obj is GenTLDeviceAddress))
                return false;

            GenTLDeviceAddress other = (GenTLDeviceAddress)obj;
            // String == is an ordinal, case-sensitive comparison, so "acme" and "Acme" are
            // different addresses.
            return this.VendorName == other.VendorName && this.TLType == other.TLType && this.DeviceId == other.DeviceId;
        }

        public override int GetHashCode()
        {
            // Null fields contribute 0, matching Equals, where two null fields count as equal.
            return (VendorName != null ? VendorName.GetHashCode() : 0)
                ^ (TLType != null ? TLType.GetHashCode() : 0)
                ^ (DeviceId != null ? DeviceId.GetHashCode() : 0);
        }

        public static bool operator ==(GenTLDeviceAddress a, GenTLDeviceAddress b)
        {
            return a.VendorName == b.VendorName && a.TLType == b.TLType && a.DeviceId == b.DeviceId;
        }

        public static bool operator !=(GenTLDeviceAddress a, GenTLDeviceAddress b)
        {
            return a.VendorName != b.VendorName || a.TLType != b.TLType || a.DeviceId != b.DeviceId;
        }
    }

    public class GenTLDeviceAddressConverter : TypeConverter
    {
        public override bool CanConvertFrom(System.ComponentModel.ITypeDescriptorContext context, System.Type sourceType)
        {
            if (sourceType == typeof(string))
                return true;

            return base.CanConvertFrom(context, sourceType);
        }

        public override bool CanConvertTo(System.ComponentModel.ITypeDescriptorContext context, System.Type destinationType)
        {
            if (destinationType == typeof(string) || destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor))
                return true;

            return base.CanConvertTo(context, destinationType);
        }

        public override object ConvertFrom(System.ComponentModel.ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            string s = value as string;
            if (s != null)
            {
                // Escape encodes every ';' inside a field, so a correctly produced string always
                // splits into exactly three parts. Example: "Acme;GEV;12%3B4" yields DeviceId
                // "12;4".
                string[] args = s.Split(';');
                if (args.Length != 3)
                    throw new FormatException();
                return new GenTLDeviceAddress(Unescape(args[0]), Unescape(args[1]), Unescape(args[2]));
            }

            return base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(System.ComponentModel.ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, System.Type destinationType)
        {
            if (destinationType == null)
                throw new System.ArgumentNullException("destinationType");

            if (value is GenTLDeviceAddress)
            {
                GenTLDeviceAddress a = (GenTLDeviceAddress)value;

                if (destinationType == typeof(string))
                {
                    // A null field is escaped to null and formatted as an empty string. It
                    // therefore comes back as "" rather than null after a round trip.
                    return string.Format("{0};{1};{2}", Escape(a.VendorName), Escape(a.TLType), Escape(a.DeviceId));
                }
                else if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor))
                {
                    // The descriptor lets designer serialization emit new
                    // GenTLDeviceAddress(vendor, tlType, id) using the public three-string
                    // constructor.
                    var ctor = typeof(GenTLDeviceAddress).GetConstructor(new System.Type[] { typeof(string), typeof(string), typeof(string) });
                    if (ctor != null)
                        return new System.ComponentModel.Design.Serialization.InstanceDescriptor(ctor, new object[] { a.VendorName, a.TLType, a.DeviceId });
                }
            }

            // Non-address values and other target types are left to the base converter.
            return base.ConvertTo(context, culture, value, destinationType);
        }

        private static string Escape(string value)
        {
            if (value == null)
                return null;

            // The first pass finds the first character that needs encoding. If there is none, the
            // original string is returned without allocating.
            int i = 0;
            while (i < value.Length)
            {
                char c = value[i];
                if (c == ';' || c == '%' || c == '\r' || c == '\n')
                    break;

                i++;
            }

            if (i >= value.Length)
                return value;

            // Copies the clean prefix value[0..i). The extra capacity of 8 covers a few escapes,
            // each of which grows the text by two characters.
            var sb = new StringBuilder(value, 0, i, value.Length + 8);
            while (i < value.Length)
            {
                char c = value[i];
                // '%' must be encoded as well, as "%25". Otherwise Unescape would misread a
                // literal "50%3B" as "50;".
                if (c == ';' || c == '%' || c == '\r' || c == '\n')
                    sb.Append(Uri.HexEscape(c));
                else
                    sb.Append(c);

                i++;
            }

            return sb.ToString();
        }

        private static string Unescape(string value)
        {
            if (value == null)
                return null;

            int i = 0;
            while (i < value.Length)
            {
                char c = value[i];
                if (c == '%')
                    break;

                i++;
            }

            if (i >= value.Length)
                return value;

            var sb = new StringBuilder(value, 0, i, value.Length);
            while (i < value.Length)
            {
                char c = value[i];
                // Uri.HexUnescape decodes "%XX" and advances i by 3. If no valid hex pair follows,
                // it returns '%' itself and advances by one, so the percent sign is kept
                // literally.
                if (c == '%')
                    sb.Append(Uri.HexUnescape(value, ref i));
                else
                    sb.Append(value[i++]);

            }

            return sb.ToString();
        }
    }
}
