/*
 * Builds and takes apart constant data for expanded struct inputs, where one struct-typed port is
 * split into one port per struct field. Value analysis extracts one field from a value, recursing
 * through optional, conditional and list wrappers so the result keeps the wrapper shape. Data
 * generation is the inverse: it takes one value per field in declaration order and reassembles the
 * struct, moving per-field lists or nillables back outside the struct. Metadata analysis derives
 * each field port's type by peeling the wrappers around the struct and reapplying them to the
 * field type; IsPortCreatable requires every field to yield such a type.
 */
#nullable enable

using System.Collections.Generic;
using System.Linq;
using WelreVio.ProgramAnalysis;
using VisionProgram = WelreVio.Program;
using Garmetra;

namespace WelreVio;

/// <summary>
///	Class created to perform all type and value manipulations when dealing
///	with ExpandedInputs.	
/// </summary>
public class StructAnalyzer
{
    /// <summary>
    /// Get base port type without any additional brackets.
    /// </summary>
    public static PinDataType GetBasePortType(PinDataType portType, PinDataType typeParam)
    {
        // A generic port type is concretized only with a concrete type parameter; otherwise it is
        // returned unchanged.
        if (portType.IsGeneric && !typeParam.IsGeneric)
            return portType.Concretize(typeParam);
        else
            return portType;
    }

}

/// <summary>
///	Class created to perform all type and value manipulations when dealing
///	with ExpandedInputStructures.	
/// </summary>
public class StructInputAnalyzer : StructAnalyzer
{
    #region Value analysis

    /// <summary>
    /// Nil input yields fresh data of the target type instead of failing. The remaining cases
    /// dispatch on kind, and any kind other than struct, optional, conditional or list throws.
    /// </summary>
    private static Garmetra.Data GetProperty(Garmetra.Data data, string property, Type newDataType)
    {
        if (data.IsNil) return newDataType.NewData();

        if (data.TypeKind == TypeKind.STRUCT)
            return GetStructProperty(data.asStruct(), property);
        else if (data.TypeKind == TypeKind.OPTIONAL || data.TypeKind == TypeKind.CONDITIONAL)
            return GetNillableDataProperty(data, property, newDataType);
        else if (data.TypeKind == TypeKind.LIST)
            return GetListDataProperty(data.asList(), property, newDataType);
        else
            throw new System.InvalidOperationException("Invalid data type for const data property access.");
    }

    private static Garmetra.Data GetStructProperty(Garmetra.Struct data, string property)
    {
        return data[property];
    }

    /// <summary>
    /// newDataType must be a list type, and each item is recursed with its item type. For example,
    /// a list of three structs with field X gives a list of three X values.
    /// </summary>
    private static Garmetra.Data GetListDataProperty(Garmetra.List data, string property, Type newDataType)
    {
        var res = newDataType.NewData().asList();
        for (int i = 0; i < data.Count; i++)
            res.Add(GetProperty(data[i], property, newDataType.GetRootType().asListType().ItemsType));

        return res;
    }

    /// <summary>
    /// The result starts as new data of the target nillable type, and the extracted inner value is
    /// assigned into it. If data is nil, that new data is returned as created.
    /// </summary>
    private static Garmetra.Data GetNillableDataProperty(Garmetra.Data data, string property, Type newDataType)
    {
        var res = newDataType.NewData();
        if (data.IsNil) return res;
        if (data.TypeKind == TypeKind.OPTIONAL)
            res.AssignFrom(GetProperty(data.asOptional().Value, property, newDataType.GetRootType().asOptionalType().ItemType));
        else if (data.TypeKind == TypeKind.CONDITIONAL)
            res.AssignFrom(GetProperty(data.asConditional().Value, property, newDataType.GetRootType().asConditionalType().ItemType));
        return res;
    }

    public static Garmetra.Data GetDataProperty(Garmetra.Data data, string property, Type newType)
    {
        // Returns a clone of the extracted value rather than the value reached inside data.
        return GetProperty(data, property, newType).Clone();
    }

    /// <summary>
    /// Uses the input type's declared default first. If it is missing or of NULL kind and the
    /// port's data type is valid, new data of that type is used. If no default exists either way,
    /// the method returns null.
    /// </summary>
    public static Garmetra.Data? GetPortPropertyDefaultData(VisionProgram.FilterInstanceInput basePort, string propertyName)
    {
        Garmetra.Data? filterDefaultData = basePort.InputType.DefaultData;

        if (filterDefaultData == null || filterDefaultData.TypeKind == TypeKind.NULL)
            if (basePort.DataType.IsValid)
                filterDefaultData = basePort.DataType.ToGarmetraType().NewData();

        if (filterDefaultData == null || filterDefaultData.TypeKind == TypeKind.NULL)
            return null;

        // The non-null assertion assumes propertyName is a field whose port type can be derived;
        // otherwise GetPortType returns null.
        PinDataType? propertyType = GetPortType(basePort.InputType.Type, propertyName, basePort.ParentFilter.TypeParam);
        return GetDataProperty(filterDefaultData, propertyName, propertyType!.ToGarmetraType());
    }
    #endregion

    #region Data generation
    /// <summary>
    /// data holds one value per struct field in declaration order, already shaped like the wrappers
    /// around the struct. The root kind of the output type selects how those values are combined.
    /// </summary>
    public static Garmetra.Data GenerateBaseData(Garmetra.Data[] data, Type currentOutputType)
    {
        Type rType = currentOutputType.GetRootType();

        if (rType.Kind == TypeKind.STRUCT)
            return AssignStructData(data, currentOutputType);
        else if (rType.Kind == TypeKind.OPTIONAL || rType.Kind == TypeKind.CONDITIONAL)
            return AssignNillableData(data, currentOutputType);
        else if (rType.Kind == TypeKind.LIST)
            return AssignListData(data, currentOutputType);
        else
            throw new System.InvalidOperationException("Unsupported type kind in constant expanded input structure data.");
    }

    /// <summary>
    /// At least one argument is required because data[0] sets the expected length. All lists must
    /// be that long, or the method throws.
    /// </summary>
    private static Garmetra.Data AssignListData(Garmetra.Data[] data, Type type)
    {
        var res = type.NewData().asList();
        int count = data[0].asList().Count;

        for (int i = 1; i < data.Length; i++)
            if (data[i].asList().Count != count)
                throw new System.InvalidOperationException("Inconsistent array lengths in constant expanded input structure data.");

        // Transposes the per-field lists into a list of structs. Field lists [1,2] and [a,b]
        // become [{1,a},{2,b}]. The items buffer is reused for each index.
        var items = new Garmetra.Data[data.Length];
        for (int i = 0; i < count; i++)
        {
            for (int j = 0; j < data.Length; j++)
                items[j] = data[j].asList()[i];
            res.Add(GenerateBaseData(items, type.GetRootType().asListType().ItemsType));
        }
        return res;
    }

    /// <summary>
    /// Unwraps the arguments before the inner data is built, and overwrites entries of the caller's
    /// data array in place.
    /// </summary>
    private static Garmetra.Data AssignNillableData(Garmetra.Data[] data, Type type)
    {
        bool ambiguousData = false;

        Type nilRootType = type.GetRootType();
        TypeKind nilRootTypeKind = nilRootType.Kind;
        Type nilRootTypeItemType = (nilRootTypeKind == TypeKind.OPTIONAL) ? nilRootType.asOptionalType().ItemType : nilRootType.asConditionalType().ItemType;

        if (nilRootTypeItemType.GetRootType().Kind == TypeKind.STRUCT)
        {
            StructType castItemType = nilRootTypeItemType.GetRootType().asStructType();
            // For a struct item type, the argument count must equal the field count.
            if (castItemType.FieldCount != data.Length) throw new System.InvalidOperationException("Invalid number of arguments for constant expanded input structure.");
            for (int i = 0; i < castItemType.FieldCount; i++)
            {
                var kind = castItemType.GetFieldType(i).GetRootType().Kind;
                // A nil argument for a field that is not itself nillable makes the whole result
                // nil, and the loop stops at once. A wrapped argument for such a field is
                // unwrapped to its value.
                if (kind != TypeKind.CONDITIONAL && kind != TypeKind.OPTIONAL)
                {
                    if (data[i].IsNil) { ambiguousData = true; break; }
                    if (data[i].TypeKind == TypeKind.OPTIONAL)
                        data[i] = data[i].asOptional().Value;
                    else if (data[i].TypeKind == TypeKind.CONDITIONAL)
                        data[i] = data[i].asConditional().Value;
                }
                // After unwrapping, each argument's kind must equal its field's root kind, or the
                // method throws naming the field.
                if (data[i].TypeKind != castItemType.GetFieldType(i).GetRootType().Kind)
                    throw new System.InvalidOperationException(string.Format("Invalid type of constant expanded input structure argument \"{0}\". Expected \"{1}\" but \"{2}\" provided.", castItemType.GetFieldName(i), castItemType.GetFieldType(i).Name, data[i].Type.Name));
            }
        }
        else if (nilRootTypeItemType.GetRootType().Kind == TypeKind.LIST)
        {
            // For a list item type, any nil argument makes the whole result nil, and wrapped
            // arguments are unwrapped.
            for (int i = 0; i < data.Length; i++)
            {
                if (data[i].IsNil) { ambiguousData = true; break; }
                if (data[i].TypeKind == TypeKind.OPTIONAL)
                    data[i] = data[i].asOptional().Value;
                else if (data[i].TypeKind == TypeKind.CONDITIONAL)
                    data[i] = data[i].asConditional().Value;
            }
        }
        else throw new System.InvalidOperationException("Unsupported type kind in nillable constant expanded input structure data.");

        var res = nilRootType.NewData();

        // When some argument was nil, the result is the new data created just above, with no inner
        // value assigned.
        if (ambiguousData) return res;

        // Otherwise the unwrapped arguments are assembled recursively with the item type and
        // assigned into the optional or conditional wrapper.
        if (nilRootTypeKind == TypeKind.OPTIONAL)
            res.asOptional().AssignFrom(GenerateBaseData(data, nilRootTypeItemType));
        else if (nilRootTypeKind == TypeKind.CONDITIONAL)
            res.asConditional().AssignFrom(GenerateBaseData(data, nilRootTypeItemType));
        else throw new System.InvalidOperationException("Unsupported type kind in nillable constant expanded input structure data.");

        return res;
    }

    /// <summary>
    /// Arguments are matched to fields by position. Each argument must have the same kind as its
    /// field's root type, and the count must equal the field count.
    /// </summary>
    private static Garmetra.Data AssignStructData(Garmetra.Data[] data, Type type)
    {
        var cType = type.GetRootType().asStructType();
        if (cType.FieldCount != data.Length) throw new System.InvalidOperationException("Invalid number of arguments for constant expanded input structure.");
        Garmetra.Data res = type.NewData();
        Garmetra.Struct cRes = res.asStruct();
        for (int i = 0; i < cRes.FieldCount; i++)
        {
            if (data[i].TypeKind != cType.GetFieldType(i).GetRootType().Kind)
                throw new System.InvalidOperationException(string.Format("Invalid type of constant expanded input structure argument \"{0}\". Expected \"{1}\" but \"{2}\" provided.", cType.GetFieldName(i), cType.GetFieldType(i).Name, data[i].Type.Name));

            cRes[i].AssignFrom(data[i]);
        }
        return res;
    }
    #endregion

    #region Metadata analysis

    /// <summary>
    /// Builds the full default of an expanded filter input from its field ports, looking each field
    /// up by name in declaration order. A missing field port throws. A field with a missing or NULL
    /// default makes the whole result Null, so the defaults are all or nothing.
    /// </summary>
    public static Garmetra.Data GenerateBasePortDefaultData(VisionProgram.FilterInstanceInput basePort)
    {
        PinDataType itemType = GetBasePortType(basePort.InputType.Type, basePort.ParentFilter.TypeParam);
        Garmetra.Type defType = itemType.GetCoreType().ToGarmetraType().GetRootType();
        if (defType.Kind != TypeKind.STRUCT) throw new System.ArgumentException("Base type of expanded input is not a structure.");

        var defStructType = defType.asStructType();
        var basePorts = basePort.ParentFilter.ExpandedPorts(basePort);

        Garmetra.Data[] filterData = new Garmetra.Data[defStructType.FieldCount];

        for (int i = 0; i < defStructType.FieldCount; i++)
        {
            string fieldName = defStructType.GetFieldName(i);
            var expandedInput = basePorts.FirstOrDefault(p => p.Property.Equals(fieldName));
            if (expandedInput == null)
                throw new System.InvalidOperationException(string.Format("Constant expanded input structure is missing input for field \"{0}\".", fieldName));
            filterData[i] = expandedInput.DefaultData;
            if (filterData[i] == null || filterData[i].TypeKind == TypeKind.NULL) return new Null();
        }
        // Assembled with the full port type, so wrappers around the struct are reapplied through
        // GenerateBaseData.
        return GenerateBaseData(filterData, itemType.ToGarmetraType());
    }

    /// <summary>
    /// Does the same as the filter-input overload, but for a variant end port. Field ports come
    /// from VariantProperties, and the port's own DataType is used instead of a concretized input
    /// type.
    /// </summary>
    public static Garmetra.Data GenerateBasePortDefaultData(VisionProgram.VariantEndPort basePort)
    {
        Garmetra.Type defType = basePort.DataType.GetCoreType().ToGarmetraType().GetRootType();
        if (defType.Kind != TypeKind.STRUCT) throw new System.ArgumentException("Base type of expanded input is not a structure.");

        var defStructType = defType.asStructType();

        var basePorts = basePort.VariantProperties;

        Garmetra.Data[] filterData = new Garmetra.Data[defStructType.FieldCount];

        for (int i = 0; i < defStructType.FieldCount; i++)
        {
            string fieldName = defStructType.GetFieldName(i);
            var expandedInput = basePorts.Find(p => p.Property.Equals(fieldName));
            if (expandedInput == null)
                throw new System.InvalidOperationException(string.Format("Constant expanded input structure is missing input for field \"{0}\".", fieldName));
            filterData[i] = expandedInput.DefaultData;
            if (filterData[i] == null || filterData[i].TypeKind == TypeKind.NULL) return new Null();
        }
        return GenerateBaseData(filterData, basePort.DataType.ToGarmetraType());
    }

    /// <summary>
    /// Returns field names in declaration order. The core basic type must have a struct root type.
    /// </summary>
    public static List<string> GetPortProperties(PinDataType basePortDataType)
    {
        List<string> res = new();

        var defType = basePortDataType.GetCoreType().GetBasicType().ToGarmetraType().GetRootType().asStructType();
        for (int i = 0; i < defType.FieldCount; i++)
            res.Add(defType.GetFieldName(i));

        return res;
    }

    /// <summary>
    /// Derives a field port's type by peeling at most one optional or conditional, one list and one
    /// item wrapper, then reapplying them to the field type. An optional list of structs with an
    /// integer field A yields an optional list of integers for A.
    /// </summary>
    public static PinDataType? GetPortType(PinDataType repoType, string propertyName, PinDataType parentFilterTypeParam = null)
    {
        PinDataType? retType = null;
        PinDataType basePortRetType = GetBasePortType(repoType, parentFilterTypeParam);

        bool optionalWrap = basePortRetType.IsOptional;
        bool conditionalWrap = basePortRetType.IsConditional;
        bool arrayWrap = false;
        bool arrayOptionalItems = false;
        bool arrayConditionalItems = false;

        Garmetra.Type currentType = basePortRetType.ToGarmetraType();

        // The outer nillable wrapper is removed through GetBasicType before the list check.
        if (optionalWrap || conditionalWrap)
            currentType = basePortRetType.GetBasicType().ToGarmetraType();

        // Only one list level is peeled. A list inside that is not a struct after item unwrapping
        // yields null.
        if (currentType.GetRootType().Kind == TypeKind.LIST)
        {
            currentType = currentType.GetRootType().asListType().ItemsType;
            arrayWrap = true;
            arrayOptionalItems = currentType.GetRootType().Kind == TypeKind.OPTIONAL;
            arrayConditionalItems = currentType.GetRootType().Kind == TypeKind.CONDITIONAL;
            if (arrayOptionalItems)
                currentType = currentType.GetRootType().asOptionalType().ItemType;
            else if (arrayConditionalItems)
                currentType = currentType.GetRootType().asConditionalType().ItemType;
        }

        if (currentType.GetRootType().Kind == TypeKind.STRUCT)
        {
            var innerStruct = currentType.GetRootType().asStructType();
            int fieldIdx = 0;
            for (; fieldIdx < innerStruct.FieldCount; fieldIdx++)
            {
                if (innerStruct.GetFieldName(fieldIdx) == propertyName)
                {
                    retType = PinDataType.FromGarmetra(innerStruct.GetFieldType(fieldIdx));
                    break;
                }
            }
        }

        // Null means the struct has no such field, or the peeled type was not a struct.
        if (retType == null) return null;

        if (arrayWrap)
        {
            // A field whose nillable kind conflicts with the item wrapper, such as a conditional
            // field inside optional items, cannot be represented and yields null.
            if (arrayOptionalItems)
            {
                if (retType.IsConditional)
                    return null;
                retType = retType.MakeOptionalType();
            }
            else if (arrayConditionalItems)
            {
                if (retType.IsOptional)
                    return null;
                retType = retType.MakeConditionalType();
            }
            retType = retType.MakeArrayType();
        }

        // The same conflict rule applies to the outer wrapper.
        if (optionalWrap)
        {
            if (retType.IsConditional)
                return null;
            retType = retType.MakeOptionalType();
        }
        else if (conditionalWrap)
        {
            if (retType.IsOptional)
                return null;
            retType = retType.MakeConditionalType();
        }

        return retType;
    }

    /// <summary>
    /// Check whether data type can be used to create expanded input structure port, where repoType is the base type and type param is the filter instance's type param.
    /// </summary>
    public static bool IsPortCreatable(PinDataType pinDataType, PinDataType repoType, PinDataType typeParam = null)
    {
        if (!pinDataType.IsValid) return false;
        // check if input data type is a concrete struct type (or nillable/array of) and has expanded input flag set.
        PinDataType core = pinDataType.GetCoreType();
        // Requires an array rank below 2 and a struct core type with the CREATE setting.
        if (pinDataType.ArrayRank < 2 && core.ToGarmetraType().GetRootType().Kind == TypeKind.STRUCT && core.ToGarmetraType().GetRootType().GetSetting(TypeSettings.CREATE))
        {
            var structProps = GetPortProperties(pinDataType);
            // A struct with no fields, or with any field whose port type cannot be derived, is not
            // creatable.
            if (structProps.Count == 0) return false;
            foreach (var property in structProps)
                if (GetPortType(repoType, property, typeParam) == null)
                    return false;
            return true;
        }
        else
            return false;
    }
    /// <summary>
    /// Checks whether given port is not virtual and can be expanded.
    /// </summary>
    public static bool IsPortCreatable(VisionProgram.FilterInstanceInput basePort)
    {
        // Additionally requires a valid, non-virtual, instantiated port, checked against the
        // parent filter's type parameter.
        return basePort.IsValid && !basePort.IsVirtual && !basePort.IsUninstantiated &&
            IsPortCreatable(basePort.DataType, basePort.InputType.Type, basePort.ParentFilter.TypeParam);
    }

    public static bool HasPortProperty(VisionProgram.FilterInstanceInput basePort, string propertyName)
    {
        // Also false when the field exists but its type conflicts with the wrappers, because
        // GetPortType returns null then.
        return GetPortType(basePort.InputType.Type, propertyName, basePort.ParentFilter.TypeParam) != null;
    }

    /// <summary>
    /// The sort value is the field's declaration index. An unknown property or a non-struct type
    /// gives 0, the same value as the first field.
    /// </summary>
    public static int GetPropertySortValue(PinDataType coreType, string property)
    {
        int baseValue = 0;
        var rootBType = coreType.ToGarmetraType().GetRootType();
        if (rootBType.Kind == TypeKind.STRUCT)
        {
            var structType = rootBType.asStructType();
            for (int i = 0; i < structType.FieldCount; i++)
            {
                if (structType.GetFieldName(i) == property)
                {
                    baseValue = i;
                    break;
                }
            }
        }
        return baseValue;
    }

    /// <summary>
    /// The order is taken from the core type of the base input that the expanded port was split
    /// from, found by PropertyBaseName.
    /// </summary>
    internal static int GetSortValue(VisionProgram.FilterInstanceInput port) =>
        GetPropertySortValue(port.ParentFilter.FindInput(port.PropertyBaseName).DataType.GetCoreType(), port.Property.ToString()!);

    #endregion
}
