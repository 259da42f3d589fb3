/*
 * Helpers that read port definitions from macro structs and resolve Garmetra types.
 * GetMacroPortTypes walks the Inputs ports, then the Outputs ports, through GetMacroPorts.
 * GetPortType strips any angle-bracketed part from each port's type name, keeps a trailing * or ?
 * marker, and looks the name up in Type.Env. FindRootTypeRef and FindUndecoratedType recursively
 * unwrap list, optional and conditional types and follow root types until they reach a type
 * reference or a type whose root has the same kind.
 */
using System;
using Garmetra;
using System.Collections.Generic;
using System.Collections;
using System.Text.RegularExpressions;
using Type = Garmetra.Type;


namespace TallaRo.MRI.GarmetraExtensions
{
    public static class GarmetraExtender
    {
        #region Utilities on Struct Level
        /// <summary>
        /// For example, "Int&lt;0,10&gt;?" matches with base "Int" and marker "?", so GetPortType
        /// looks up "Int?". The match is not anchored, and base needs at least two characters.
        /// </summary>
        static Regex rangedTypeRegex = new Regex(@"(?<base>\w[\w\d]+)(\<[^\>]+\>)(?<marker>\*|\?)?", RegexOptions.Compiled|RegexOptions.IgnorePatternWhitespace);

        internal static bool IsTaskMacro(this Struct macro)
        {
            return (macro["Structure"].asUnion().TypeName == "TaskStructure");
        }

        internal static IEnumerable<Struct> GetMacroPorts(this Struct macro, string type)
        {
            // An unknown port group, or a missing or non-list field, gives an empty sequence
            // instead of an exception.
            if (type != "Inputs" && type != "Outputs")
                yield break;
            else if (!macro.HasFieldOfKind(type, TypeKind.LIST))
                yield break;

            for (int i = 0; i < macro[type].asList().Count; ++i)
                yield return macro[type].asList()[i].asStruct();
        }

        internal static IEnumerable<Type> GetMacroPortTypes(this Struct macro)
        {
            foreach (var port in macro.GetMacroPorts("Inputs"))
                yield return port.GetPortType();
            foreach (var port in macro.GetMacroPorts("Outputs"))
                yield return port.GetPortType();
        }

        internal static Type GetPortType(this Struct port)
        {
            string type = port["Type"].asString().Value;
            Match match = rangedTypeRegex.Match(type);
            if (match.Success)
            {
                type = match.Groups["base"].Value;
                // If there is no marker, only the base name is kept, so "Int<0,10>" becomes "Int".
                if (match.Groups["marker"].Success)
                    type += match.Groups["marker"].Value;
            }
            return Type.Env.GetType(type);
        }

        internal static string GetPortName(this Struct port)
        {
            return port["Name"].asString().Value;
        }

        #endregion
        #region Utilities on Type Level

        internal static Type FindRootTypeRef(this Type type)
        {
            switch(type.Kind)
            {
                case TypeKind.LIST:
                    return type.asListType().ItemsType.FindRootTypeRef();
                case TypeKind.OPTIONAL:
					return type.asOptionalType().ItemType.FindRootTypeRef();
				case TypeKind.CONDITIONAL:
					return type.asConditionalType().ItemType.FindRootTypeRef();
				case TypeKind.TYPEREF:
                    return type;
            }

            // Recursion stops when the root type has the same kind as this type. Otherwise it
            // continues from the root type.
            if(type.GetRootType().Kind == type.Kind)
                return type;

            return type.GetRootType().FindRootTypeRef();
        }

        /// <summary>
        /// Uses the same unwrapping steps as FindRootTypeRef.
        /// </summary>
        public static Type FindUndecoratedType(this Type type)
        {
            switch (type.Kind)
            {                
                case TypeKind.LIST:
                    return type.asListType().ItemsType.FindUndecoratedType();
                case TypeKind.OPTIONAL:
                    return type.asOptionalType().ItemType.FindUndecoratedType();
                case TypeKind.CONDITIONAL:
                    return type.asConditionalType().ItemType.FindUndecoratedType();
                case TypeKind.TYPEREF:
                    return type;
            }

            if (type.GetRootType().Kind == type.Kind)
                return type;

            return type.GetRootType().FindUndecoratedType();
        }
        #endregion
    }
}
