/*
 * Extension helpers for reading Garmetra data: unwrapping nil-able wrappers, enumerating lists,
 * picking structs by their "Name" field, reading string and int fields, and computing element
 * counts. Both IsEmptyListOrNil and the Data overload of GetArraySize strip at most one
 * conditional layer and then at most one optional layer, in that order. GetArraySize then counts a
 * list directly or passes a struct to the Struct overload, which derives the count from its type
 * name.
 */
using WelreVio.ProgramAnalysis.Repo;
using System.Collections.Generic;
using System.Linq;
using WelreVio.Program;

namespace WelreVio.ProgramAnalysis
{
    public static class GarmetraExtensions
    {
        /// <summary>
        /// Returns true for a nil conditional, a nil optional, or a list with zero items; a
        /// conditional nested inside an optional is not unwrapped and gives false.
        /// </summary>
        public static bool IsEmptyListOrNil(this Garmetra.Data data)
        {
            if (data.TypeKind == Garmetra.TypeKind.CONDITIONAL)
            {
                if (data.asConditional().IsNil)
                    return true;
                data = data.asConditional().Value;
            }
            if (data.TypeKind == Garmetra.TypeKind.OPTIONAL)
            {
                if (data.asOptional().IsNil)
                    return true;
                data = data.asOptional().Value;
            }

            return data.TypeKind == Garmetra.TypeKind.LIST && data.asList().Count == 0;
        }

        /// <summary>
        /// Items are read by index and yielded lazily, so nothing is read until the result is
        /// enumerated.
        /// </summary>
        public static IEnumerable<Garmetra.Data> AsEnumerable(this Garmetra.List list)
        {
            for (int i = 0; i < list.Count; i++)
                yield return list[i];
        }

        /// <summary>
        /// Every item goes through asStruct and is compared on its "Name" string field; all matches
        /// are yielded in list order.
        /// </summary>
        public static IEnumerable<Garmetra.Struct> GetStructsWithName(this Garmetra.List listOfStructs, string structName)
        {
            foreach (var itm in listOfStructs.AsEnumerable().Select(itm => itm.asStruct()))
            {
                if (itm["Name"].asString().Value == structName)
                    yield return itm;
            }
        }

        public static string GetStuctStringFieldValue(this Garmetra.Struct structure, string stringFieldName)
        {
            return structure[stringFieldName].asString().Value;
        }

        public static int GetStructIntFieldValue(this Garmetra.Struct structure, string intFieldName)
        {
            return structure[intFieldName].asInt().Value;
        }

        /// <summary>
        /// Returns null for a NULL kind or a nil wrapper, and throws ApplicationException for
        /// anything that is neither a list nor a struct after unwrapping.
        /// </summary>
        public static int? GetArraySize(this Garmetra.Data arrayMayBeNillable, ProgramModel parentProgram)
        {
            if (arrayMayBeNillable.TypeKind == Garmetra.TypeKind.NULL)
                return null;
            if (arrayMayBeNillable.TypeKind == Garmetra.TypeKind.CONDITIONAL)
            {
                if (arrayMayBeNillable.asConditional().IsNil)
                    return null;
                arrayMayBeNillable = arrayMayBeNillable.asConditional().Value;
            }

            if (arrayMayBeNillable.TypeKind == Garmetra.TypeKind.OPTIONAL)
            {
                if (arrayMayBeNillable.asOptional().IsNil)
                    return null;
                arrayMayBeNillable = arrayMayBeNillable.asOptional().Value;
            }

            if (arrayMayBeNillable.TypeKind == Garmetra.TypeKind.LIST)
                return arrayMayBeNillable.asList().Count;
            if (arrayMayBeNillable.TypeKind == Garmetra.TypeKind.STRUCT)
                return arrayMayBeNillable.asStruct().GetArraySize(parentProgram);
            throw new System.ApplicationException("Array expected, while a different type found.");
        }

        /// <summary>
        /// Counts use integer division, so a remainder is dropped: a 64-byte Histogram Data blob
        /// gives 64 / 16 = 4, and a 20-byte Path blob gives 20 / 8 = 2.
        /// </summary>
        public static int? GetArraySize(this Garmetra.Struct data, ProgramModel parentProgram)
        {
            string garmetraType = data.TypeName;

            switch (garmetraType)
            {
                case "Histogram":
                    {
                        //Histogram:
                        //0: Range
                        //1: Format
                        //2: Data*
                        return data[2].asBlob().Size / (4 * 4);
                    }
                case "Path":
                    {
                        //Path:
                        //0: Points*
                        return data[0].asBlob().Size / (2 * 4);
                    }
                case "Profile":
                    {
                        //Profile:
                        //0: RowCount
                        //1: Columns
                        //2: Data*
                        return data[2].asBlob().Size / 4;
                    }
                // Count is Width times Height read by field name, e.g. 3 by 4 gives 12; the Data
                // blob is not read.
                case "Point3DGrid":
                    {
                        //Point3DGrid:
                        //0: Width
                        //1: Height
                        //2: Data*
                        return data.GetStructIntFieldValue("Width") * data.GetStructIntFieldValue("Height");
                    }
                case "Surface":
                    {
                        //Surface:
                        //		0: Width
                        //		1: Height
                        //		2: TextureCoordsFormat
                        //		3: TextureCoords
                        //		4: FaceSize
                        //		5: VertexCoords
                        //		6: Faces*
                        //		7: FaceAttributes
                        return data.GetStructIntFieldValue("Width") * data.GetStructIntFieldValue("Height");
                    }
                case "Segment2D":
                    {
                        return 2;
                    }
                case "Matrix":
                    {
                        // Fields are read by position 0 and 1 rather than by name.
                        return data[0].asInt().Value * data[1].asInt().Value;
                    }
                default:
                    {
                        // Both outcomes throw, and the conversion check only selects which message
                        // is used.
                        var dataType = new PinDataType(garmetraType);
                        if (dataType.IsAutoConvertableToArray(parentProgram.ConversionsProvider))
                        {
                            throw new System.ApplicationException("Conversion of data type " + garmetraType + " not implemented.");
                        }

                        throw new System.ApplicationException("Array expected, while a different type found.");
                    }
            }
        }
    }
}
