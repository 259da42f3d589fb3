/*
 * Turns Garmetra runtime values into short display strings such as "Image 640x480" or "Empty". A
 * value is a Struct whose element 1 holds a Union, and GetUnionValue unwraps it. Each Visualize
 * method pulls its fields through ReadDataFromRValue, which reads them from a List of field
 * structs or from a packed Blob according to a format string with one letter per field.
 * IsVisualizationSupported and VisualizeRValue choose a handler by type name, unwrapping wrapped
 * types first. Both catch every exception and return false or "-" instead. Retranslate replaces
 * the label strings with translated ones.
 */
using Garmetra;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using ZENLEVIO.Controls;

namespace ZENLEVIO.Controls
{
    public static class DataVisualizer
    {
        #region Default labels (_TR strings for current language translation)
        /// <summary>
        /// These labels are static and writable so that Retranslate can replace them.
        /// </summary>
        internal static string EmptyLabel = "Empty";
        internal static string EmptyImageLabel = "No image";
        internal static string EmptyStringLabel = "Empty String";
        #endregion

        /// <summary>
        /// Expects a Struct whose element 1 is a Union and returns the Union's current value. Any
        /// other shape throws inside the accessors, and the public entry points catch it.
        /// </summary>
        private static Data GetUnionValue(Data rvalue)
        {
            Struct s = rvalue.asStruct();
            return s[1].asUnion().Value;
        }

        /// <summary>
        /// Reads the Blob at element 2 of the unwrapped Struct. It returns null when the unwrapped
        /// value is not a Struct.
        /// </summary>
        private static Blob GeBlob(Data rvalue)
        {
            Data val = GetUnionValue(rvalue);
            if (val is Struct)
                return val.asStruct()[2].asBlob();
            return null;
        }

        /// <summary>
        /// Each list entry is a Struct whose element 1 is the field value, still wrapped; callers
        /// unwrap it with GetUnionValue.
        /// </summary>
        private static Data GetFieldValue(int index, List fields)
        {
            return fields[index].asStruct()[1];
        }

        /// <summary>
        /// Letters 'b', 'e' and 'i' each read a 32-bit int and 'f' reads a 32-bit float, in format
        /// order. Any other letter reads nothing and leaves its slot null.
        /// </summary>
        private unsafe static object[] ReadDataFromBlob(Blob blob, string format)
        {
            object[] outArray = new object[format.Length];
            for (int i = 0; i < format.Length; i++)
            {
                char c = format[i];
                if (c == 'e' || c == 'i')
                    outArray[i] = 0;
            }

            // Pinning the byte array gives Reader a fixed pointer. That pointer is only valid
            // inside this block.
            fixed (byte* data = blob.Data)
            {
                Reader reader = new Reader(data, blob.Data.Length);

                // Read data in given format
                for (int i = 0; i < format.Length; i++)
                {
                    char c = format[i];
                    switch (c)
                    {
                        case 'b':
                        case 'e':
                        case 'i':
                            // In a blob an 'e' field arrives as an int, so callers must accept
                            // either an int or a string for it.
                            outArray[i] = reader.ReadI32();
                            break;
                        case 'f':
                            outArray[i] = reader.ReadF32();
                            break;
                    }
                }
            }

            return outArray;
        }

        private static object[] ReadDataFromRValue(Data rvalue, string format)
        {
            // Every slot starts as a boxed int 0. That is what comes back for an empty blob, or
            // when the value holds neither a List nor a Blob.
            object[] outArray = new object[format.Length];
            for (int i = 0; i < format.Length; i++)
                outArray[i] = 0;


            if (GetUnionValue(rvalue) is List)
            {
                List list = GetUnionValue(rvalue).asList();
                // Returns null when the list has fewer fields than the format letters.
                if (list.Count < format.Length)
                    return null;

                for (int i = 0; i < format.Length; i++)
                {
                    switch (format[i])
                    {
                        // In list form, 'b' is never read and stays 0. 'e' yields the field's
                        // string, and 'd' yields the unwrapped Data itself.
                        case 'b':
                            outArray[i] = 0;
                            break;
                        case 'i':
                            outArray[i] = GetUnionValue(GetFieldValue(i, list)).asInt().Value;
                            break;
                        case 'f':
                            outArray[i] = GetUnionValue(GetFieldValue(i, list)).asFloat().Value;
                            break;
                        case 'e':
                            outArray[i] = GetUnionValue(GetFieldValue(i, list)).asString().Value;
                            break;
                        case 'd':
                            outArray[i] = GetUnionValue(GetFieldValue(i, list));
                            break;
                    }
                }

            }
            else // Returning data from blob...
            {
                Blob blob = GeBlob(rvalue);

                if (blob != null)
                {
                    if (blob.Data.Length == 0) // Empty blob
                        return outArray;

                    // Replaces the zero-filled array, so any letter the blob reader does not
                    // handle, such as 'd', becomes null here.
                    outArray = ReadDataFromBlob(blob, format);
                }
            }
            return outArray;
        }

        private static string VisualizeRegion(Data rvalue)
        {
            object[] dataArray = ReadDataFromRValue(rvalue, "ii");
            int w = (int)dataArray[0];
            int h = (int)dataArray[1];
            // Region width and height are the first two ints; if either is 0 the value shows as
            // Empty.
            if (w == 0 || h == 0) return EmptyLabel;
            return string.Format("Region {0}x{1}", w, h);
        }

        private static string VisualizeShapeRegion(Data rvalue, bool isDefault)
        {
            if (isDefault) return EmptyLabel;
            return "ShapeRegion";
        }

        private static string VisualizeImage(Data rvalue)
        {
            object[] dataArray = ReadDataFromRValue(rvalue, "ii");
            // Only this handler checks for the null returned by a list that is too short, and
            // shows it as "No image".
            if (dataArray == null) return EmptyImageLabel;
            int w = (int)dataArray[0];
            int h = (int)dataArray[1];
            if (w == 0 || h == 0) return EmptyImageLabel;
            return string.Format("Image {0}x{1}", w, h);
        }

        private static string VisualizeSpatialMap(Data rvalue)
        {
            // Reads five fields and uses 0, 1, 3 and 4. Field 3 comes back as an int index from a
            // blob, or as an item identifier string from a list. A string is turned back into an
            // index on the PlainType enum so GetItemIdent can name it, giving for example "Map
            // 640x480 2x<ident>".
            object[] dataArray = ReadDataFromRValue(rvalue, "iiiei");
            int w = (int)dataArray[0];
            int h = (int)dataArray[1];
            int s = (int)dataArray[4];
            int type = 0;
            if (dataArray[3] is int)
                type = (int)dataArray[3];
            else if (dataArray[3] is string)
                type = Garmetra.Type.Env.GetType("PlainType").GetRootType().asEnumType().IndexOf(dataArray[3] as string);
            EnumType plainType = Garmetra.Type.Env.GetType("PlainType").GetRootType().asEnumType();
            if (w == 0 || h == 0 || s == 0) return EmptyLabel;
            return string.Format("Map {0}x{1} {2}x{3}", w, h, s, plainType.GetItemIdent(type));
        }

        private static string VisualizeRectificationMap(Data rvalue)
        {
            // Field 0 is read raw ('d'). A non-NULL Data there makes the map show as Empty. From a
            // blob that slot is null, so the check is skipped.
            object[] dataArray = ReadDataFromRValue(rvalue, "d");

            Data data = dataArray[0] as Data;
            if (data != null && data.TypeKind != TypeKind.NULL)
                return EmptyLabel;
            object[] dataArray2 = ReadDataFromRValue(rvalue, "iiiei");
            int w = (int)dataArray2[0];
            int h = (int)dataArray2[1];
            int s = (int)dataArray2[4];
            int type = 0;
            if (dataArray2[3] is int)
                type = (int)dataArray2[3];
            else if (dataArray2[3] is string)
                type = Garmetra.Type.Env.GetType("PlainType").GetRootType().asEnumType().IndexOf(dataArray2[3] as string);
            EnumType plainType = Garmetra.Type.Env.GetType("PlainType").GetRootType().asEnumType();
            if (w == 0 || h == 0 || s == 0) return EmptyLabel;
            return string.Format("Rectification Map {0}x{1} {2}x{3}", w, h, s, plainType.GetItemIdent(type));
        }

        private static string VisualizeOcrModel(Data rvalue)
        {
            object[] dataArray = ReadDataFromRValue(rvalue, "ii");
            // Only the second int matters: 0 gives Empty, 2 gives "SVM" and any other value gives
            // "MLP".
            int numOfAlphabets = (int)dataArray[1];
            if (numOfAlphabets == 0) return EmptyLabel;
            return string.Format("OcrModel: {0}", numOfAlphabets == 2 ? "SVM" : "MLP");
        }

        private static string VisualizePath(Struct rvalue)
        {
            object[] dataArray = ReadDataFromRValue(rvalue, "b");
            int type = (int)dataArray[0];
            if (type == 0) return "Path [0]";
            // The int read is divided by 8, so 40 shows as "Path [5]".
            return string.Format("Path [{0}]", type / 8);
        }

        private static string VisualizeMatrix(Struct rvalue)
        {
            object[] dataArray = ReadDataFromRValue(rvalue, "ii");
            // Field 0 is the height and field 1 the width, printed width first: fields (3, 4) give
            // "Matrix 4x3".
            int h = (int)dataArray[0];
            int w = (int)dataArray[1];
            return string.Format("Matrix {0}x{1}", w, h);
        }

        private static string VisualizeModel(Struct rvalue, string name)
        {
            object[] dataArray = ReadDataFromRValue(rvalue, "ii");
            int width = (int)dataArray[1];
            int height = (int)dataArray[0];
            // Shows Empty only when both ints are 0; otherwise it shows the passed type name.
            if (width == 0 && height == 0) return EmptyLabel;
            return name;
        }

        private static string VisualizeProfile(Struct rvalue)
        {
            object[] dataArray = ReadDataFromRValue(rvalue, "ffb");
            float w = (float)dataArray[0];
            float s = (float)dataArray[1];
            int i = (int)dataArray[2];
            // Shows Empty when the second float or the int is 0; otherwise it shows the int
            // divided by 4, so 40 gives "Profile [10]".
            if (s == 0.0 || i == 0) return EmptyLabel;
            return string.Format("Profile [{0}]", i / 4);
        }

        private static string VisualizeString(Struct rvalue)
        {
            Garmetra.String s = GetUnionValue(rvalue) as Garmetra.String;
            // Returns "-" when the value is not a String or holds null. It returns the
            // empty-string label for "", and the value in double quotes otherwise.
            if (s == null || s.Value == null)
                return "-";
            if (s.Value.Length == 0)
                return EmptyStringLabel;
            return "\"" + s.Value + "\"";
        }

        private static string VisualizeBasicType(Struct rvalue)
        {
            return GetUnionValue(rvalue).ToString();
        }

        private static string VisualizeList(Struct rvalue)
        {
            return Tr("Array") + " " + GetUnionValue(rvalue).ToString();
        }

        private static string VisualizeTextSegmentation(Struct rvalue, bool isDefault)
        {
            Data val = GetUnionValue(rvalue);
            // Takes the first field of each of the first two list entries as strings and shows
            // them swapped as "{second, first}". These reads run before the isDefault check, so a
            // malformed value throws even when isDefault is true.
            string first = GetUnionValue(GetUnionValue(val.asList()[0].asStruct()[1]).asList()[0].asStruct()[1]).asString().Value;
            string second = GetUnionValue(GetUnionValue(val.asList()[1].asStruct()[1]).asList()[0].asStruct()[1]).asString().Value;
            if (isDefault)
                return EmptyLabel;
            else
                return "{" + second + ", " + first + "}";
        }

        private static string VisualizeLine2D(Garmetra.Struct rvalue)
        {
            object[] dataArray = ReadDataFromRValue(rvalue, "fff");
            float a = (float)dataArray[0];
            float b = (float)dataArray[1];
            float c = (float)dataArray[2];
            // Up to two decimals in the current culture: 1, 0.5 and -3.333 give "{A:1, B:0.5,
            // C:-3.33}".
            return "{" + string.Format("A:{0:0.##}, B:{1:0.##}, C:{2:0.##}", a, b, c) + "}";
        }

        private static string VisualizePathFittingField(Garmetra.Struct rvalue, bool isDefault)
        {
            if (isDefault) return EmptyLabel;
            return "PathFittingField";
        }

        private static string VisualizeXmlNode(Garmetra.Struct rvalue, bool isDefault)
        {
            if (isDefault) return EmptyLabel;
            return "XmlNode";
        }

        public static bool IsVisualizationSupported(Garmetra.Type type, Garmetra.Struct rvalue)
        {
            try
            {
                // A Null union is unsupported, and any exception thrown during the checks also
                // yields false.
                if (GetUnionValue(rvalue) is Garmetra.Null)
                    return false;

                string typename = type.Name;
                if (Utilities.IsWrappedType(type))
                    typename = Utilities.GetWrappedType(type).Name;

                switch (typename)
                {
                    case "String":
                    case "Region":
                    case "SpatialMap":
                    case "RectificationMap":
                    case "Image":
                    case "Path":
                    case "Matrix":
                    case "GrayModel":
                    case "EdgeModel":
                    case "EdgeGoldenTemplate":
                    case "GrayGoldenTemplate":
                    case "GoldenTemplate2Model":
                    case "Profile":
                    case "TextSegmentation":
                    case "Line2D":
                    case "ShapeRegion":
                        return true;
                }

                // A type not named above still counts as supported when its root type is String.
                string basictype = type.GetRootType().Name;
                if (basictype == "String")
                    return true;
            }
            catch (Exception)
            {
            }

            return false;
        }

        public static string VisualizeRValue(Garmetra.Type type, Struct rvalue, bool isDefault)
        {
            try
            {
                // Returns "-" for a Null value, for an unmatched type and for any exception raised
                // by a handler.
                if (GetUnionValue(rvalue) is Garmetra.Null)
                    return "-";

                string typename = type.Name;
                if (Utilities.IsWrappedType(type))
                    typename = Utilities.GetWrappedType(type).Name;

                switch (typename)
                {
                    case "OcrModel":
                        return VisualizeOcrModel(rvalue);
                    case "SpatialMap":
                        return VisualizeSpatialMap(rvalue);
                    case "RectificationMap":
                        return VisualizeRectificationMap(rvalue);
                    case "Image":
                        return VisualizeImage(rvalue);
                    case "Region":
                        return VisualizeRegion(rvalue);
                    case "Path":
                        return VisualizePath(rvalue);
                    case "Matrix":
                        return VisualizeMatrix(rvalue);
                    case "Profile":
                        return VisualizeProfile(rvalue);
                    case "Line2D":
                        return VisualizeLine2D(rvalue);
                    case "String":
                        return VisualizeString(rvalue);
                    case "GrayModel":
                    case "EdgeModel":
                    case "EdgeModel2":
                        return VisualizeModel(rvalue, typename);
                    case "TextSegmentation":
                        return VisualizeTextSegmentation(rvalue, isDefault);
                    case "PathFittingField":
                        return VisualizePathFittingField(rvalue, isDefault);
                    case "XmlNode":
                        return VisualizeXmlNode(rvalue, isDefault);
                    case "EdgeGoldenTemplate":
                        return VisualizeEdgeGoldenTemplate(rvalue, isDefault);
                    case "GrayGoldenTemplate":
                        return VisualizeGrayGoldenTemplate(rvalue, isDefault);
                    case "GoldenTemplate2Model":
                        return VisualizeGoldenTemplate2(rvalue, isDefault);
                    case "ShapeRegion":
                        return VisualizeShapeRegion(rvalue, isDefault);
                    default:
                        // Enums and types rooted in an enum are shown through ToString, lists
                        // through VisualizeList, and root types String, Integer, Bool, Long and
                        // Real through their own handlers.
                        if (type is EnumType || type.GetRootType() is EnumType)
                            return VisualizeBasicType(rvalue);
                        if (type is ListType)
                            return VisualizeList(rvalue);

                        switch (type.GetRootType().Name)
                        {
                            case "String":
                                return VisualizeString(rvalue);
                            case "Integer":
                            case "Bool":
                            case "Long":
                            case "Real":
                                return VisualizeBasicType(rvalue);
                        }
                        break;
                }
            }
            catch (Exception)
            {
            }

            return "-";
        }

        private static string VisualizeGoldenTemplate2(Garmetra.Struct rvalue, bool isDefault)
        {
            // isDefault is ignored here. A List inside the union shows as Empty, and anything else
            // shows the type name; the two methods below work the same way.
            if (rvalue.asStruct()[1].asUnion().Value is Garmetra.List)
                return EmptyLabel;
            else
                return "GoldenTemplate2Model";
        }

        private static string VisualizeEdgeGoldenTemplate(Garmetra.Struct rvalue, bool isDefault)
        {
            if (rvalue.asStruct()[1].asUnion().Value is Garmetra.List)
                return EmptyLabel;
            else
                return "EdgeGoldenTemplate";
        }

        private static string VisualizeGrayGoldenTemplate(Garmetra.Struct rvalue, bool isDefault)
        {
            if (rvalue.asStruct()[1].asUnion().Value is Garmetra.List)
                return EmptyLabel;
            else
                return "GrayGoldenTemplate";
        }

        private static string Tr(string msg)
        {
            return ZENLEVIO.Common.Translator.Tr(msg);
        }

        /// <summary>
        /// Run this after a language change. The handlers read the label fields each time they are
        /// called, so new labels take effect at once.
        /// </summary>
        public static void Retranslate()
        {
            EmptyLabel = Tr("Empty");
            EmptyImageLabel = Tr("No image");
            EmptyStringLabel = Tr("Empty String");
        }
    }
}
