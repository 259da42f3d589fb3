/*
 * Resolves Garmetra types along a PropertyPath, either from the type alone or while moving a
 * Reader through serialized data. GetType resolves the parent path first by recursion. It then
 * removes one conditional or optional wrapper and looks up a struct field or a list item type.
 * Skip moves the caller's reader one path element at a time, reading presence flags and list
 * counts as it goes. It returns the type at the end of the path, or a NullType when the data holds
 * no value there.
 */
using TallaRo.Results;
using Garmetra;
using System;
using System.Linq;
using Type = Garmetra.Type;

namespace TallaRo.Controls.GarmetraLinq
{
    /// <summary>
    /// Provides extensions methods for the types from Garmetra namespace.
    /// </summary>
    internal static class ReaderExtensions
    {
        /// <summary>
        /// Removes conditional and optional wrappers and follows type references and typedefs
        /// repeatedly, until a type of some other kind remains.
        /// </summary>
        private static Type FindRootType(Type type)
        {
            switch (type.Kind)
            {
                case TypeKind.CONDITIONAL:
                    return FindRootType(type.asConditionalType().ItemType);
                case TypeKind.OPTIONAL:
                    return FindRootType(type.asOptionalType().ItemType);
                case TypeKind.TYPEREF:
                case TypeKind.TYPEDEF:
                    return FindRootType(type.GetRootType());
                default:
                    return type;
            }

        }

        /// <summary>
        /// An empty path returns the given type. Any step that is neither a known struct field nor
        /// a list element yields null.
        /// </summary>
        public static Type GetType(this Type type, PropertyPath path)
        {
            if (path.IsEmpty)
                return type;

            // The recursion resolves the whole prefix first, so a path of three elements resolves
            // its first two before handling the third.
            var parentType = type.GetType(path.GetParentPath())?.GetRootType();

            if (parentType == null)
                return null;

            // Only one wrapper layer is removed here, unlike FindRootType, which removes them all.
            if (parentType.Kind == TypeKind.CONDITIONAL)
                parentType = parentType.asConditionalType().ItemType.GetRootType();
            else if (parentType.Kind == TypeKind.OPTIONAL)
                parentType = parentType.asOptionalType().ItemType.GetRootType();

            if (parentType.Kind == TypeKind.STRUCT)
            {
                if (path.CurrentElement.IsPropertyElement)
                {
                    return parentType.asStructType().Fields.FirstOrDefault(f => f.Name == path.CurrentElement.PropertyName)?.Type;
                }
            }

            if (parentType.Kind == TypeKind.LIST)
            {
                if (path.CurrentElement.IsArrayElement)
                {
                    return parentType.asListType().ItemsType;
                }
            }

            return null;
        }

        /// <summary>
        /// The reader is passed by ref, so its position, and possibly the memory it reads, stay
        /// changed for the caller after return.
        /// </summary>
        public static unsafe Type Skip(this Type type, ref Reader reader, PropertyPath path)
        {
            // Keeps the declared type from before root resolution, because the Path case below
            // tests the declared name.
            var declTypeOfMember = type;
            type = type.GetRootType();
            IntPtr copyPtr;

            foreach (var pathElem in path.Elements)
            {
                if (type.Kind == TypeKind.LIST && declTypeOfMember.Name == "Path" && pathElem.IsArrayElement)
                {
                    // Vector is sometimes converted to a polyline so a cast is required

                    var byteCount = reader.ReadI32();
                    // Each point takes two floats, so the byte count is halved and then divided by
                    // the float size to give the point count; with a float size of 4, 32 bytes
                    // give 4 points.
                    int size = byteCount / 2 / FloatType.DataSize;
                    copyPtr = new IntPtr(reader.ReadI64());

                    // A non-zero pointer switches the reader to that memory with no length bound.
                    // A zero pointer keeps reading inline.
                    if (copyPtr != IntPtr.Zero)
                        reader = new Reader((byte*)copyPtr.ToPointer(), int.MaxValue);

                    if (size > pathElem.ArrayIndex.Value)
                    {
                        // Skips index points of two floats each, which leaves the reader at the
                        // requested point.
                        reader.SkipF32(2 * pathElem.ArrayIndex.Value);
                        type = Type.Env.GetType("Point2D");
                        continue;
                    }
                    else
                    {                    // Unable to read the type from xxx.Path[0] (casting - CenterOfGravity, Vector -> polyline).

                        return new NullType();
                    }
                }

                if (type.Kind == TypeKind.TYPEREF)
                    type = type.GetRootType();

                if (type.Kind == TypeKind.NULL)
                    return type;

                if (type.Kind == TypeKind.CONDITIONAL || type.Kind == TypeKind.OPTIONAL)
                {
                    // A false presence flag means no value was stored, so the path cannot
                    // continue.
                    if (!reader.ReadBool()) return new NullType();
                    type = type.Kind == TypeKind.CONDITIONAL
                        ? type.asConditionalType().ItemType
                        : type.asOptionalType().ItemType;
                }
                if (pathElem.IsPropertyElement)
                {
                    // SkipTo advances the reader to the named field and supplies that field's
                    // type.
                    type = reader.SkipTo(type, pathElem.PropertyName).GetRootType();
                }
                else if (pathElem.IsArrayElement)
                {
                    type = FindRootType(type);
                    if (type.Kind == TypeKind.LIST)
                    {
                        var listType = type.asListType();
                        type = listType.ItemsType;
                        // Updated so that the Path check applies to the element type on the next
                        // step.
                        declTypeOfMember = type;
                        // The stored count bounds the index: a count of 3 allows indexes 0 to 2,
                        // and index 3 returns NullType.
                        if (reader.ReadI32() <= pathElem.ArrayIndex)
                            return new NullType();
                        reader.Skip(listType.ItemsType, pathElem.ArrayIndex.Value);

                    }
                    else
                        return new NullType();
                }
            }

            return type;
        }
    }
}
