/*
 * Small static helpers for layout, color and Garmetra types: centering offsets, darkening a color
 * toward a brightness limit, comparing type names with "?" or "*" suffixes, and unwrapping
 * conditional or optional types and data. The unwrapping helpers throw InvalidCastException for
 * anything that is not conditional or optional.
 */
using System;
using System.Drawing;

namespace ZENLEVIO.Controls
{
    static class Utilities
    {
        /// <summary>
        /// Integer division floors odd gaps: an object of 10 in a container of 25 gives 7. An
        /// object larger than its container gives 0.
        /// </summary>
        public static int CenterOffset(int objectSize, int containerSize)
        {
            return objectSize > containerSize ? 0 : (containerSize - objectSize) / 2;
        }

        /// <summary>
        /// Only darkens: when the average channel exceeds limit, every channel drops by the excess,
        /// clamped at 0. Example: 200,200,200 with limit 150 becomes 150,150,150, and a color
        /// already at or below the limit is unchanged.
        /// </summary>
        public static Color ReduceColor(Color knownColor, int limit)
        {
            int avg = (knownColor.R + knownColor.G + knownColor.B);
            avg = Math.Min(0, limit - avg / 3);
            return Color.FromArgb(knownColor.A, Math.Max(0, knownColor.R + avg), Math.Max(0, knownColor.G + avg), Math.Max(0, knownColor.B + avg));
        }

        public static string PrintStackTrace(Exception e)
        {
            return string.Empty;
       }

        /// <summary>
        /// Matches the name exactly, or with a "?" suffix when allowConditional is set, or with a
        /// "*" suffix when allowOptional is set. For example, "T" matches "T?" only when
        /// allowConditional is true.
        /// </summary>
        public static bool CompareGarmetraType(string baseType, string toCompare, bool allowConditional = true, bool allowOptional = true)
        {
            return baseType == toCompare ||
                    (baseType + "?" == toCompare && allowConditional) ||
                    (baseType + "*" == toCompare && allowOptional);
        }

        public static bool IsWrappedType(Garmetra.Type type)
        {
            Garmetra.Type rootType = type.GetRootType();
            return rootType is Garmetra.ConditionalType || rootType is Garmetra.OptionalType;
        }

        public static Garmetra.Data GetWrappedData(Garmetra.Data data)
        {
            if(data is Garmetra.Conditional)
                return data.asConditional().Value;
            if(data is Garmetra.Optional)
                return data.asOptional().Value;

            throw new InvalidCastException("Data type is not Conditional nor Optional.");
        }

        public static Garmetra.Type GetWrappedType(Garmetra.Type type)
        {
            Garmetra.Type rootType = type.GetRootType();
            if(rootType is Garmetra.ConditionalType)
                return rootType.asConditionalType().ItemType;
            if(rootType is Garmetra.OptionalType)
                return rootType.asOptionalType().ItemType;

            throw new InvalidCastException("Type is not Conditional nor Optional.");
        }

        /// <summary>
        /// A value counts as default when it equals freshly created data of the type.
        /// </summary>
        public static bool IsDefaultValue(this Garmetra.Type type, Garmetra.Data data)
        {
            return type.NewData().Equals(data);
        }
    }
}
