namespace Garmetra
{
    public partial class Environment
    {
        /// <summary>
        /// Registers the standard types: the fundamental types under their own names, the RValue
        /// literal types (RValue, StructField, Struct, Array, Union, ExternalData, LinkedData), the
        /// type description types read and written by Type.ReadTypeFromData and WriteTypeToData
        /// (TypeType and its members), FileList, and the types the studio's own code looks up by
        /// name: the engine's descriptions, the program description written by ProgramModel.ToGarmetra,
        /// and the value types of the editors, shape designers and HMI converters. Each is built
        /// from the fields that code reads and writes; a type whose content only the native library
        /// reads holds just the fields its managed readers use.
        /// </summary>
        public void AddStdTypes()
        {
            AddType("Null", new NullType());
            AddType("Bool", new BoolType());
            AddType("Integer", new IntType());
            AddType("Long", new LongType());
            AddType("Real", new FloatType());
            AddType("Double", new DoubleType());
            AddType("String", new StringType());
            AddType("Blob", new BlobType());
            AddType("Ptr", new PtrType());

            // RValue: a literal value, optionally with the name of its type.
            AddTypeDef("Identifier", new StringType());
            AddTypeDef("LinkedData", NewStruct("FileName", "String"));
            AddTypeDef("ExternalData", NewStruct("Path", "String", "Hash", "String", "Content", "Blob"));
            AddTypeDef("StructField", NewStruct("Name", "String", "Value", "RValue"));
            AddTypeDef("Struct", new ListType(new TypeRef(this, "StructField")));
            AddTypeDef("Array", new ListType(new TypeRef(this, "RValue")));
            AddTypeDef("Union", new TypeRef(this, "RValue"));
            var literal = NewUnion("Null", "Bool", "Integer", "Long", "Real", "Double", "String", "Identifier",
                "Struct", "Array", "Union", "ExternalData", "LinkedData");
            var rValue = new StructType();
            rValue.AddField("Type", new StringType());
            rValue.AddField("Literal", literal);
            AddTypeDef("RValue", rValue);

            // Type descriptions: a TypeType union tagged with the kind of the described type.
            foreach (var name in new[] { "NullType", "BoolType", "StringType", "BlobType", "PtrType" })
                AddTypeDef(name, new NullType());
            AddTypeDef("IntType", NewStruct("Min", "Integer", "Max", "Integer", "HasInc", "Bool", "Inc", "Integer"));
            AddTypeDef("LongType", NewStruct("Min", "Long", "Max", "Long", "HasInc", "Bool", "Inc", "Long"));
            AddTypeDef("FloatType", NewStruct("Min", "Real", "Max", "Real", "HasInc", "Bool", "Inc", "Real"));
            AddTypeDef("DoubleType", NewStruct("Min", "Double", "Max", "Double", "HasInc", "Bool", "Inc", "Double"));
            foreach (var name in new[] { "ListType", "ConditionalType", "OptionalType" })
                AddTypeDef(name, new TypeRef(this, "TypeType"));
            AddTypeDef("FieldType", NewStruct("Name", "String", "Type", "TypeType", "Tip", "String", "Default", "RValue"));
            AddTypeDef("StructType", new ListType(new TypeRef(this, "FieldType")));
            AddTypeDef("EnumItemType", NewStruct("Ident", "String", "Value", "Integer"));
            AddTypeDef("EnumType", new ListType(new TypeRef(this, "EnumItemType")));
            AddTypeDef("UnionType", new ListType(new StringType()));
            AddTypeDef("TypeRef", new StringType());
            AddTypeDef("TypeDef", NewStruct("Name", "String", "BaseType", "TypeType"));
            AddTypeDef("TypeType", NewUnion("NullType", "BoolType", "IntType", "LongType", "FloatType", "DoubleType",
                "StringType", "BlobType", "PtrType", "ListType", "StructType", "EnumType", "UnionType", "TypeRef",
                "TypeDef", "ConditionalType", "OptionalType"));

            // The files of a program: macrofilter libraries and the program file.
            AddTypeDef("FileList", NewStruct("Files", "StringArray"));

            // The engine's descriptions: a library's types and filters, an instance's timing, the
            // data files of a program. Attributes are read by position: name, parameter, value, data.
            AddTypeDef("Attribute", NewStruct("Name", "String", "Parameter", "String", "Value", "String", "Data", "Blob"));
            AddTypeDef("Port", NewStruct("Name", "String", "Type", "String", "Tip", "String", "Default", "RValue",
                "IsMandatory", "Bool", "ExpandedByDefault", "String", "HiddenByDefault", "Bool"));
            AddTypeDef("TypesInfo", new ListType(new TypeRef(this, "TypeDef")));
            AddTypeDef("FiltersInfo", new ListType(NewStruct("Name", "String", "Attributes", "AttributeArray",
                "Inputs", "PortArray", "Outputs", "PortArray")));
            AddTypeDef("InstanceStats", NewStruct("Name", "String", "Count", "Integer", "First", "Real", "Last", "Real",
                "Min", "Real", "Max", "Real", "Avg", "Real", "Std", "Real", "Disabled", "Bool"));
            AddTypeDef("AvdataFileList", new ListType(NewStruct("Path", "String", "Name", "String", "TypeName", "String")));

            // The program description: modules with their user types, global parameters, queues
            // and macrofilters. A task's structure is the first member of Macrofilter.Structure.
            AddTypeDef("AvsProgram", NewStruct("Version", "String", "Modules", "ModuleArray"));
            AddTypeDef("Module", NewStruct("Path", "String", "Loaded", "Bool", "Password", "String", "Types", "TypeDefArray",
                "GlobalParameters", "GlobalParameterArray", "Queues", "QueueArray", "Macrofilters", "MacrofilterArray"));
            AddTypeDef("GlobalParameter", NewStruct("Port", "Port", "Access", "String", "Attributes", "AttributeArray"));
            AddTypeDef("Queue", NewStruct("MaxSize", "Integer", "Value", "GlobalParameter"));
            // The overflow control of Queue_Push, an optional input left nil: no member is read.
            AddTypeDef("QueueOverflowControl", new StructType());
            AddTypeDef("TaskStructure", new NullType());
            AddTypeDef("StepStructure", new NullType());
            AddTypeDef("VariantStepStructure", new StringType());
            AddTypeDef("Macrofilter", NewStruct("Name", "String", "Access", "String",
                "Structure", NewUnion("TaskStructure", "StepStructure", "VariantStepStructure"),
                "Inputs", "PortArray", "Outputs", "PortArray", "Registers", "PortArray", "InputProperties", "OutputArgArray",
                "InitializeSection", "MacrofilterSectionBody", "Variants", "MacrofilterVariantArray", "Attributes", "AttributeArray"));
            AddTypeDef("VariantBasicStructure", new NullType());
            AddTypeDef("VariantErrorHandlerStructure", new NullType());
            AddEnumType("ErrorType", 5, "ANY_ERROR", "IO_ERROR", "SYSTEM_ERROR", "DOMAIN_ERROR", "LICENSE_ERROR");
            AddTypeDef("MacrofilterVariant", NewStruct(
                "Structure", NewUnion("VariantBasicStructure", "VariantErrorHandlerStructure"),
                "Label", "RValue", "Mapping", "AssignmentArray", "OutputProperties", "InputArgArray", "Attributes", "AttributeArray",
                "AcquireSection", "MacrofilterSectionBody", "ProcessSection", "MacrofilterSectionBody",
                "FinalizeSection", "MacrofilterSectionBody"));
            AddTypeDef("MacrofilterSectionBody", NewStruct("Body", "InstanceArray"));
            AddTypeDef("Assignment", NewStruct("LValue", "String", "RValue", "RValue"));
            AddTypeDef("InputArg", NewStruct("Name", "String", "Property", "String", "RValue", "RValue"));
            AddTypeDef("OutputArg", NewStruct("Name", "String", "LValue", "String", "Property", "String"));

            // A filter instance; its Kind holds the filter, or the block written by a custom filter type.
            AddTypeDef("Instance", NewStruct(
                "Kind", NewUnion("BasicFilter", "CommentBlock", "Expression", "GlobalParameterAccess", "QueueAccess"),
                "Comment", "String", "Disabled", "Bool", "Diagnostic", "Bool",
                "Inputs", "InputArgArray", "Outputs", "OutputArgArray", "Attributes", "AttributeArray"));
            AddTypeDef("BasicFilter", NewStruct("Name", "String", "TypeParam", "String"));
            AddTypeDef("CommentBlock", new StructType());
            AddTypeDef("Expression", NewStruct("Inputs", "ExpressionInputDefinitionArray", "Outputs", "ExpressionOutputDefinitionArray"));
            AddTypeDef("ExpressionInputDefinition", NewStruct("Type", "String", "Name", "String", "Alias", "String"));
            AddTypeDef("ExpressionOutputDefinition", NewStruct("Type", "String", "Name", "String", "Alias", "String", "Formula", "String"));
            AddTypeDef("GlobalParameterAccess", NewStruct("Kind", NewEnum("Read", "Write", "Both"),
                "Inputs", "StringArray", "Outputs", "StringArray"));
            AddTypeDef("QueueAccess", NewStruct("Kind", NewEnum("Push", "Pop", "Peek", "Size", "Flush", "Pop_Timeout", "Peek_Timeout"),
                "Port", "String"));

            // Paths and device addresses edited as text.
            foreach (var name in new[] { "File", "Directory", "GevAddress", "ClassifyObjectModelDirectory", "DetectAnomalies1ModelDirectory",
                "DetectAnomalies2ModelDirectory", "DetectFeaturesModelDirectory", "SegmentInstancesModelDirectory" })
                AddTypeDef(name, new StringType());

            // Geometry. Shapes and views read some of these by position, in the order given here.
            AddTypeDef("Point2D", NewStruct("X", "Real", "Y", "Real"));
            AddTypeDef("Point3D", NewStruct("X", "Real", "Y", "Real", "Z", "Real"));
            AddTypeDef("Location", NewStruct("X", "Integer", "Y", "Integer"));
            AddTypeDef("Box", NewStruct("X", "Integer", "Y", "Integer", "Width", "Integer", "Height", "Integer"));
            AddTypeDef("Size", NewStruct("Width", "Integer", "Height", "Integer"));
            AddTypeDef("Padding", NewStruct("Left", "Integer", "Top", "Integer", "Right", "Integer", "Bottom", "Integer"));
            AddTypeDef("Rectangle2D", NewStruct("Origin", "Point2D", "Angle", "Real", "Width", "Real", "Height", "Real"));
            AddTypeDef("Ellipse2D", NewStruct("Center", "Point2D", "Angle", "Real", "Width", "Real", "Height", "Real"));
            AddTypeDef("Circle2D", NewStruct("Center", "Point2D", "Radius", "Real"));
            AddTypeDef("Ring2D", NewStruct("Center", "Point2D", "Radius", "Real", "Width", "Real"));
            AddTypeDef("Arc2D", NewStruct("Center", "Point2D", "Radius", "Real", "StartAngle", "Real", "SweepAngle", "Real"));
            AddTypeDef("Segment2D", NewStruct("Point1", "Point2D", "Point2", "Point2D"));
            AddTypeDef("Line2D", NewStruct("A", "Real", "B", "Real", "C", "Real"));
            AddTypeDef("Path", NewStruct("Points", "Blob", "Closed", "Bool"));
            AddTypeDef("CoordinateSystem2D", NewStruct("Origin", "Point2D", "Angle", "Real", "Scale", "Real"));
            // Fitting fields: an axis of the named shape and the width of the field around it.
            AddTypeDef("ArcFittingField", NewStruct("Axis", "Arc2D", "Width", "Real"));
            AddTypeDef("CircleFittingField", NewStruct("Axis", "Circle2D", "Width", "Real"));
            AddTypeDef("SegmentFittingField", NewStruct("Axis", "Segment2D", "Width", "Real"));
            AddTypeDef("SegmentScanField", NewStruct("Axis", "Segment2D", "Width", "Real"));
            AddTypeDef("PathFittingField", NewStruct("Axis", "Path", "Width", "Real"));

            // Images, regions and other data whose content the native library reads.
            AddEnumType("PlainType", 6, "Int8", "UInt8", "Int16", "UInt16", "Int32", "Real");
            AddTypeDef("Image", NewStruct("Width", "Integer", "Height", "Integer", "Pitch", "Integer", "Type", "PlainType",
                "Depth", "Integer", "Data", "Blob"));
            AddTypeDef("Pixel", NewStruct("X", "Real", "Y", "Real", "Z", "Real", "W", "Real"));
            AddTypeDef("Region", NewStruct("FrameWidth", "Integer", "FrameHeight", "Integer", "Data", "Blob"));
            AddEnumType("RectangularRoiMask", 2, "Rectangle", "Ellipse");
            AddTypeDef("ShapeRegionDeprecated", NewStruct("Frame", "Rectangle2D", "Mask", "RectangularRoiMask"));
            AddTypeDef("ShapeRegion", NewUnion("Region", "Rectangle2D", "Circle2D", "Path", "Ring2D", "Ellipse2D"));
            AddTypeDef("Matrix", NewStruct("RowCount", "Integer", "ColCount", "Integer", "Data", "Blob"));
            AddTypeDef("Profile", NewStruct("XOffset", "Real", "XScale", "Real", "Data", "Blob"));
            AddTypeDef("Surface", NewStruct("Width", "Integer", "Height", "Integer", "Type", "PlainType", "Pitch", "Integer",
                "Data", "Blob", "XOffset", "Double", "XScale", "Double", "YOffset", "Double", "YScale", "Double",
                "ZOffset", "Double", "ZScale", "Double"));
            AddTypeDef("GrayModel", NewStruct("MaxTemplateWidth", "Integer", "MaxTemplateHeight", "Integer"));
            AddTypeDef("EdgeModel", NewStruct("MaxTemplateWidth", "Integer", "MaxTemplateHeight", "Integer", "ModelEdges", "Blob"));
            AddTypeDef("GrayGoldenTemplate", NewStruct("GoldenImagePosition", "Rectangle2D"));
            AddTypeDef("EdgeGoldenTemplate", NewStruct("GoldenImagePosition", "Rectangle2D"));
            foreach (var name in new[] { "EdgeModel2", "OcrModel", "TextSegmentation" })
                AddTypeDef(name, new StructType());

            // Values of the HMI controls, in the form their converters build them.
            AddTypeDef("View2DStatus", new BoolType());
            AddTypeDef("GenAddress", NewStruct("VendorName", "String", "TLType", "String", "DeviceID", "String"));
            AddTypeDef("UiColor", NewStruct("Name", "String", "Red", "Integer<0,255>", "Green", "Integer<0,255>",
                "Blue", "Integer<0,255>", "Alpha", "Integer<0,255>"));
            AddTypeDef("Font", NewStruct("Name", "String", "Size", "Real<1,inf>", "Bold", "Bool", "Italic", "Bool",
                "Underline", "Bool", "Strikeout", "Bool"));
            var staticImage = new BlobType();
            staticImage.SetSetting(TypeSettings.ACCESS, true);
            AddTypeDef("StaticImage", staticImage);
            AddTypeDef("HmiIcon", new BlobType(), true, false);
            // The AnchorStyles flags: Top 1, Bottom 2, Left 4, Right 8.
            var horizontal = new EnumType();
            horizontal.AddItem("Left", 4);
            horizontal.AddItem("Stretch", 12);
            horizontal.AddItem("Right", 8);
            var vertical = new EnumType();
            vertical.AddItem("Top", 1);
            vertical.AddItem("Stretch", 3);
            vertical.AddItem("Bottom", 2);
            AddTypeDef("AnchorStyles", NewStruct("Horizontal", horizontal, "Vertical", vertical));
        }

        /// <summary>
        /// A struct of (field name, field type) pairs; a type given by name is resolved when used.
        /// </summary>
        private StructType NewStruct(params object[] fieldsAndTypes)
        {
            var type = new StructType();
            for (int i = 0; i < fieldsAndTypes.Length; i += 2)
                type.AddField((string)fieldsAndTypes[i], fieldsAndTypes[i + 1] as Type ?? new TypeRef(this, (string)fieldsAndTypes[i + 1]));
            return type;
        }

        private UnionType NewUnion(params string[] typeNames)
        {
            var type = new UnionType();
            foreach (var name in typeNames)
                type.AddType(new TypeRef(this, name));
            return type;
        }

        private EnumType NewEnum(params string[] items)
        {
            var type = new EnumType();
            foreach (var item in items)
                type.AddItem(item);
            return type;
        }
    }
}
