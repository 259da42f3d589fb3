/*
 * Walks Garmetra data and types through their list, conditional and optional wrappers, and
 * flattens a struct into a sequence of dotted field paths with matching values. The type helpers
 * peel wrappers off a Garmetra.Type to reach its base type, root name, list depth or non-nillable
 * kind, while the data helpers unwrap nil-able values and lists. The flat-structure functions all
 * run a StructureFlatVisitor, which keeps a stack of frames, one per nested struct, and yields
 * each reportable field in field order. The name functions walk the type with no struct at all,
 * and each lookup by index starts a fresh walk from the first field.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;

namespace WelreVio.Data.GarmetraLinq
{
    /// <summary>
    /// LINQ-style helpers over Garmetra data and types: they walk lists, conditionals and optionals and
    /// flatten nested structures into named fields.
    /// </summary>
    public static class GarmetraDataViewsExtensions
    {
        /// <summary>
        /// One flattened field: its dotted path and the value found there, which is null when the
        /// walk has no struct or the field's enclosing struct is absent. An item with a null or
        /// empty name means that no field has been found.
        /// </summary>
        [DebuggerDisplay("{Name}")]
        private struct StructureVisitedItem
        {
            #region Private fields
            readonly string name;
            readonly Garmetra.Data data;
            #endregion

            #region Public properties
            public string Name { get { return name; } }
            public Garmetra.Data Data { get { return data; } }

            /// <summary>
            /// Never assigned, so it holds the default value, whose name is null; IsEmpty is
            /// therefore true for it, and MoveNext uses it as the nothing-found-yet marker.
            /// </summary>
            public static StructureVisitedItem Empty { get; }

            public bool IsEmpty { get { return string.IsNullOrEmpty(name); } }
            #endregion

            #region StructureVisitedItem creation
            public StructureVisitedItem(string name, Garmetra.Data data)
            {
                this.name = name;
                this.data = data;
            }
            #endregion
        }

        #region List searching

        /// <summary>
        /// Yields, depth first and in list order, every node for which isElement returns true,
        /// without looking inside that node. Lists are searched item by item, and conditionals and
        /// optionals through their Value. A NULL-kind node is yielded as is, and any other kind
        /// that isElement rejects yields nothing. A null data yields nothing, and a null isElement
        /// lets only NULL-kind nodes through. Example: a list [a, optional(b)] with isElement true
        /// for a and b yields a, then b.
        /// </summary>
        public static IEnumerable<Garmetra.Data> Elements(this Garmetra.Data data, Func<Garmetra.Data, bool> isElement)
        {
            if (data != null)
            {
                
                if (isElement != null && isElement(data))
                {
                    yield return data;
                }
                else switch (data.TypeKind)
                {
                    // A NULL-kind node is yielded whatever isElement said, so it keeps its place
                    // in the output sequence.
                    case Garmetra.TypeKind.NULL:
                        yield return data;
                        break;
                    case Garmetra.TypeKind.LIST:
                    {
                        for (int i = 0; i < data.asList().Count; i++)
                        {
                            foreach (Garmetra.Data element in Elements(data.asList()[i], isElement))
                            {
                                yield return element;
                            }
                        }
                        break;
                    }
                    case Garmetra.TypeKind.CONDITIONAL:
                    {
                        foreach (Garmetra.Data element in Elements(data.asConditional().Value, isElement))
                        {
                            yield return element;
                        }
                        break;
                    }
                    case Garmetra.TypeKind.OPTIONAL:
                    {
                        foreach (Garmetra.Data element in Elements(data.asOptional().Value, isElement))
                        {
                            yield return element;
                        }
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Strips list, conditional and optional wrappers and follows typedefs until a type with
        /// none of these kinds remains. Example: a list of optional of a typedef T whose root is
        /// int gives int. An enum stops at its root type with no further unwrapping.
        /// </summary>
        public static Garmetra.Type GetBaseType(this Garmetra.Type type)
        {
            switch (type.Kind)
            {
                case Garmetra.TypeKind.LIST:
                    return GetBaseType(type.asListType().ItemsType);
                case Garmetra.TypeKind.CONDITIONAL:
                    return GetBaseType(type.asConditionalType().ItemType);
                case Garmetra.TypeKind.OPTIONAL:
                    return GetBaseType(type.asOptionalType().ItemType);
                case Garmetra.TypeKind.ENUM:
                    return type.GetRootType();
                case Garmetra.TypeKind.TYPEDEF:
                    return GetBaseType(type.GetRootType());
                default:
                    return type;
            }
        }

        public static Garmetra.TypeKind GetBaseKind(this Garmetra.Type type)
        {
            return GetBaseType(type).Kind;
        }

        /// <summary>
        /// Gives the name of the type, or, when its root is a conditional or optional, the name
        /// found by repeating this on the wrapped item type. The name returned is that of the type
        /// reached, not of its root, so a typedef keeps its own name. Throws ArgumentNullException
        /// for a null type.
        /// </summary>
        public static string GetRootName(this Garmetra.Type type)
        {
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }
            switch (type.GetRootType().Kind)
            {
                case Garmetra.TypeKind.CONDITIONAL:
                    return GetRootName(type.GetRootType().asConditionalType().ItemType);
                case Garmetra.TypeKind.OPTIONAL:
                    return GetRootName(type.GetRootType().asOptionalType().ItemType);
                default:
                    return type.Name;
            }
        }

        /// <summary>
        /// Counts how many lists are nested, seeing through conditionals, optionals and typedefs.
        /// Example: list of optional of list of int gives 1 + 1 + 0 = 2; a plain int gives 0.
        /// </summary>
        public static int GetTypeDimension(this Garmetra.Type type)
        {
            switch (type.Kind)
            {
                case Garmetra.TypeKind.LIST:
                    return 1 + GetTypeDimension(type.asListType().ItemsType);

                case Garmetra.TypeKind.CONDITIONAL:
                    return GetTypeDimension(type.asConditionalType().ItemType);

                case Garmetra.TypeKind.OPTIONAL:
                    return GetTypeDimension(type.asOptionalType().ItemType);

                case Garmetra.TypeKind.TYPEDEF:
                    return GetTypeDimension(type.GetRootType());

                default:
                    return 0;
            }
        }

        /// <summary>
        /// Resolves the type to its root and, if that is a conditional or optional, gives the root
        /// kind of the wrapped item. Only one wrapper is removed: conditional of optional of int
        /// gives OPTIONAL.
        /// </summary>
        public static Garmetra.TypeKind GetNotNillableRootKind(this Garmetra.Type type)
        {
            type = type.GetRootType();
            switch (type.Kind)
            {
                case Garmetra.TypeKind.CONDITIONAL:
                    return type.asConditionalType().ItemType.GetRootType().Kind;

                case Garmetra.TypeKind.OPTIONAL:
                    return type.asOptionalType().ItemType.GetRootType().Kind;

                default:
                    return type.Kind;
            }
        }
        /// <summary>
        /// Removes one conditional or optional wrapper. The type's own kind is checked, not its
        /// root's, so a typedef whose root is optional comes back unchanged.
        /// </summary>
        public static Garmetra.Type GetNotNillableType(this Garmetra.Type type)
        {
            switch (type.Kind)
            {
                case Garmetra.TypeKind.CONDITIONAL:
                    return type.asConditionalType().ItemType;

                case Garmetra.TypeKind.OPTIONAL:
                    return type.asOptionalType().ItemType;

                default:
                    return type;
            }
        }

        /// <summary>
        /// Null for a null or nil value; otherwise the value inside one conditional or optional
        /// wrapper, judged by the root type, or the data itself for any other kind.
        /// </summary>
        public static Garmetra.Data OnlyDropNil(this Garmetra.Data data)
        {
            if (data == null || data.IsNil)
            {
                return null;
            }

            switch (data.GetRootType().Kind)
            {
                case Garmetra.TypeKind.CONDITIONAL:
                    return data.asConditional().Value;

                case Garmetra.TypeKind.OPTIONAL:
                    return data.asOptional().Value;

                default:
                    return data;
            }
        }

        /// <summary>
        /// False for a null reference and for a NULL-kind value; true for anything else.
        /// </summary>
        public static bool ContainsData(this Garmetra.Data data)
        {
            return (data != null && data.TypeKind != Garmetra.TypeKind.NULL);
        }

        /// <summary>
        /// Unwraps conditionals and optionals, as many levels deep as they go, until a list is
        /// reached. Gives null for null or nil input, for a nil wrapper on the way, and when the
        /// innermost value is not a list.
        /// </summary>
        public static Garmetra.List asNotNillableList(this Garmetra.Data data)
        {
            if (data == null || data.IsNil)
            {
                return null;
            }

            switch (data.GetRootType().Kind)
            {
                case Garmetra.TypeKind.CONDITIONAL:
                    return asNotNillableList(data.asConditional().Value);
                case Garmetra.TypeKind.OPTIONAL:
                    return asNotNillableList(data.asOptional().Value);
                case Garmetra.TypeKind.LIST:
                    return data.asList();
                default:
                    return null;
            }
        }
        #endregion

        #region Structure functions

        /// <summary>
        /// Runs a full walk over the type to count its flattened fields, so the cost grows with the
        /// number of fields.
        /// </summary>
        public static int GetFlatStructureFieldCount(this Garmetra.StructType structType)
        {
            return GetFlatStructureFieldNames(structType).Count();
        }

        /// <summary>
        /// Finds the value of flattened field index by walking from the first field, and renders it
        /// as display text. An index outside the range, a null structure, or a field with no value
        /// gives an empty string.
        /// </summary>
        public static string GetFlatStructureFieldValue(this Garmetra.Struct structure, int index)
        {
            Garmetra.Data data = GetFlatStructureFields(structure).ElementAtOrDefault(index);
            return data != null
                ? data.GetDisplayText(GarmetraDisplaySettings.ExpandSimpleStructs | GarmetraDisplaySettings.EllipseStructs)
                : string.Empty;
        }

        /// <summary>
        /// Name of flattened field index, as a dotted path such as pos.x; null when index is
        /// outside the range. Index i here matches index i in GetFlatStructureFieldValue when the
        /// struct's root type is this type, because both run the same walk over the type.
        /// </summary>
        public static string GetFlatStructureFieldName(this Garmetra.StructType structType, int index)
        {
            return GetFlatStructureFieldNames(structType).ElementAtOrDefault(index);
        }
        #endregion

        #region Private structure functions

        /// <summary>
        /// Decides which fields the visitor reports as leaves: enums, numbers, strings, blobs,
        /// bools, lists and typedefs by root kind, with conditionals and optionals judged by their
        /// item type. Any other kind, structs included, gives false; the visitor descends into
        /// structs itself and skips the rest.
        /// </summary>
        private static bool IsStructureBasicField(Garmetra.Type fieldType)
        {
            switch (fieldType.GetRootType().Kind)
            {
                case Garmetra.TypeKind.ENUM:
                case Garmetra.TypeKind.INT:
                case Garmetra.TypeKind.FLOAT:
                case Garmetra.TypeKind.STRING:
                case Garmetra.TypeKind.BLOB:
                case Garmetra.TypeKind.BOOL:
                case Garmetra.TypeKind.LIST:
                case Garmetra.TypeKind.TYPEDEF:
                    return true;
                case Garmetra.TypeKind.CONDITIONAL:
                    return IsStructureBasicField(fieldType.GetRootType().asConditionalType().ItemType);
                case Garmetra.TypeKind.OPTIONAL:
                    return IsStructureBasicField(fieldType.GetRootType().asOptionalType().ItemType);
                default:
                    return false;
            }
        }

        /// <summary>
        /// Values of the flattened fields in walk order; a null structure gives an empty sequence.
        /// The struct type comes from the structure's own root type.
        /// </summary>
        private static IEnumerable<Garmetra.Data> GetFlatStructureFields(Garmetra.Struct structure)
        {
            if (structure == null)
            {
                yield break;
            }
            using (StructureFlatVisitor visitor = new StructureFlatVisitor(structure.Type.GetRootType().asStructType(), structure))
            {
                while (visitor.MoveNext())
                {
                    yield return visitor.Current.Data;
                }
            }
        }

        /// <summary>
        /// Walks the type with no struct, so a name comes out for every reportable field whatever
        /// values a particular struct holds.
        /// </summary>
        private static IEnumerable<string> GetFlatStructureFieldNames(Garmetra.StructType type)
        {
            using (StructureFlatVisitor visitor = new StructureFlatVisitor(type, null))
            {
                while (visitor.MoveNext())
                {
                    yield return visitor.Current.Name;
                }
            }
        }
        #endregion

        #region StructureFlatVisitor class

        /// <summary>
        /// Depth-first enumerator over a struct type, and optionally a matching struct, that yields
        /// each reportable leaf field with its dotted path. A stack holds one frame per struct
        /// being visited, with the innermost on top. The constructor calls Reset, so MoveNext can
        /// be called right after creation.
        /// </summary>
        class StructureFlatVisitor : IEnumerator<StructureVisitedItem>
        {
            #region Visitation frame stack

            /// <summary>
            /// Position inside one struct: its type, its value when there is one, the index of the
            /// field being visited, and the frame of the enclosing struct.
            /// </summary>
            class Frame
            {
                readonly Garmetra.Data data;
                readonly Frame parentFrame;

                public bool HasStructure { get { return (data != null) && (data.TypeKind == Garmetra.TypeKind.STRUCT); } }
                public Garmetra.Struct Structure
                {
                    get { return (data as Garmetra.Struct) ?? throw new InvalidOperationException("The frame does not contain structure"); }
                }
                public Garmetra.StructType Type { get; }
                public int Index { get; set; }
                /// <summary>
                /// Builds the dotted path by prefixing the parent's path. The parent's Index is not
                /// advanced while this frame is on the stack, so the parent's name ends with the
                /// field that led here. Example: root field pos containing field x gives pos.x; an
                /// Index outside 0..FieldCount-1 adds no field name.
                /// </summary>
                public string Name
                {
                    get
                    {
                        StringBuilder builder = new StringBuilder();
                        if (parentFrame != null && !string.IsNullOrEmpty(parentFrame.Name))
                        {
                            builder.Append(parentFrame.Name);
                            builder.Append(".");
                        }
                        if (Index >= 0 && Index < Type.FieldCount)
                        {
                            builder.Append(Type.GetFieldName(Index));
                        }
                        return builder.ToString();
                    }
                }
                public string FieldName { get; }

                public Frame(Garmetra.StructType structureType, Garmetra.Data data, string fieldName = null, Frame parentFrame = null)
                {
                    this.data = data;
                    Type = structureType;
                    // Starts before the first field; MoveNext increments before reading, so the
                    // first field visited is 0.
                    Index = -1;
                    FieldName = fieldName ?? string.Empty;
                    this.parentFrame = parentFrame;
                }
            }

            #endregion

            #region Public properties

            public StructureVisitedItem Current { get; private set; }
            
            #endregion

            #region IEnumerator implementation

            object IEnumerator.Current { get { return Current; } }

            void IDisposable.Dispose()
            {
            }

            #endregion

            #region Public methods
            /// <summary>
            /// Advances to the next reportable field. Each loop pass moves the top frame to its
            /// next field, and a frame past its last field is popped so its parent resumes. A
            /// struct field pushes a new frame and the loop goes on into it, a basic field becomes
            /// Current and ends the loop, and any other field is skipped. Returns false once the
            /// stack is empty.
            /// </summary>
            public bool MoveNext()
            {
                // Clears the previous result so the loop runs until a new field is found.
                Current = StructureVisitedItem.Empty;
                if (frames.Count == 0)
                {
                    return false;
                }

                Frame frame = frames.Peek();
                while (Current.IsEmpty)
                {
                    // The increment happens here, in the condition, on every pass. After a pop,
                    // the parent's Index still names the struct field just finished, and the next
                    // pass moves it past that field.
                    if (frame != null && ++frame.Index >= frame.Type.FieldCount && frames.Count > 0)
                    {
                        frames.Pop();
                        if (frames.Count > 0)
                        {
                            frame = frames.Peek();
                        }
                        else
                        {
                            frame = null;
                        }
                        continue;
                    }

                    // Reached only when every frame has been popped, which ends the walk.
                    if (frame == null || frame.Index >= frame.Type.FieldCount)
                    {
                        break;
                    }

                    Garmetra.Type fieldType = frame.Type.GetFieldType(frame.Index).GetRootType();
                    // With no struct value in this frame, the field's value is null and only the
                    // type is walked.
                    Garmetra.Data data = frame.HasStructure ? frame.Structure[frame.Index] : null;

                    if (fieldType.Kind == Garmetra.TypeKind.CONDITIONAL)
                    {
                        // A nil conditional keeps the wrapper itself as data; only a present value
                        // is unwrapped. The type is unwrapped either way, so the walk over fields
                        // is the same with or without values.
                        if (data != null && !data.asConditional().IsNil)
                        {
                            data = data.asConditional().Value;
                        }
                        fieldType = fieldType.asConditionalType().ItemType.GetRootType();
                    }
                    else if (fieldType.Kind == Garmetra.TypeKind.OPTIONAL)
                    {
                        if (data != null && !data.asOptional().IsNil)
                        {
                            data = data.asOptional().Value;
                        }
                        fieldType = fieldType.asOptionalType().ItemType.GetRootType();
                    }

                    if (fieldType.Kind == Garmetra.TypeKind.STRUCT)
                    {
                        // A struct field whose value is not a struct, such as a nil wrapper kept
                        // above, is walked as type only, so its inner fields still appear with
                        // null values.
                        if (data != null && data.GetRootType().Kind != Garmetra.TypeKind.STRUCT)
                        {
                            data = null;
                        }

                        // The new frame starts at Index -1 and becomes the top; the next pass
                        // moves it to its first field, and a struct with no fields is popped on
                        // that pass.
                        frame = new Frame(fieldType.GetRootType().asStructType(),
                            data != null ? data.asStruct() : null, frame.Type.GetFieldName(frame.Index), frame);
                        frames.Push(frame);
                    }
                    else if (IsStructureBasicField(fieldType))
                    {
                        // Only here does the loop end with a result; the path comes from the frame
                        // chain.
                        Current = new StructureVisitedItem(frame.Name, data);
                    }
                }

                return !Current.IsEmpty;
            }

            /// <summary>
            /// Puts the walk back at the root struct, before its first field.
            /// </summary>
            public void Reset()
            {
                frames.Clear();
                frames.Push(new Frame(rootStructureType, rootStructure));
            }
            #endregion

            #region StructureFlatVisitor creation
            public StructureFlatVisitor(Garmetra.StructType structureType, Garmetra.Struct structure)
            {
                frames = new Stack<Frame>();
                rootStructure = structure;
                rootStructureType = structureType;
                Reset();
            }

            #endregion

            #region Private fields

            readonly Stack<Frame> frames;
            readonly Garmetra.Struct rootStructure;
            readonly Garmetra.StructType rootStructureType;

            #endregion
        }
        #endregion
    }
}
