/*
 * Extension that walks from a type through aliases, references and wrapper types down to the
 * innermost type that is none of these.
 */
using System;

namespace Garmetra.Linq
{
    public static class GarmetraExtensions
    {
        public static Type FindRootType(this Type type)
        {
            switch(type.Kind)
            {
                case TypeKind.TYPEREF:
                case TypeKind.TYPEDEF:
                    return FindRootType(type.GetRootType());
                // Wrappers are unwrapped to their element type, so a LIST of OPTIONAL of a STRUCT
                // yields that STRUCT, while a union or an enum falls to the default case and is
                // returned as it is.
                case TypeKind.LIST:
                    return FindRootType(type.asListType().ItemsType);
                case TypeKind.OPTIONAL:
                    return FindRootType(type.asOptionalType().ItemType);
                case TypeKind.CONDITIONAL:
                    return FindRootType(type.asConditionalType().ItemType);
                default:
                    return type;
            }
        }
    }
}
