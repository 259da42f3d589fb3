/*
 * Keeps a registry of named types and resolves type names into type objects, including names built
 * from a base name plus the suffixes "Array", "?" and "*", and ranged numeric names such as
 * "Integer<0, 10, 2>". GetType returns a registered name at once. For a suffixed name it resolves
 * the base recursively, wraps it, copies the base's ISUSERTYPE setting and registers the result
 * under the full name, so later lookups hit the dictionary directly. The rename and removal
 * methods rely on that copied setting and on the suffix rules to find every derived name of a user
 * type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garmetra;
using System.Globalization;

namespace Garmetra
{
    public partial class Environment
    {
        /// <summary>
        /// Names are unique: registering an existing name throws Error and leaves the registry
        /// unchanged.
        /// </summary>
        public void AddType(string typeName, Type type)
        {
            if (this.types.ContainsKey(typeName))
            {
                throw new Error("A type of that name already exists");
            }
            else
            {
                this.types[typeName] = type;
            }
        }

        /// <summary>
        /// The type is registered wrapped in a TypeDef under the given name, and that wrapper is
        /// returned.
        /// </summary>
        public TypeDef AddTypeDef(string typeName, Type type)
        {
            TypeDef typeDef = new TypeDef(typeName, type);
            AddType(typeName, typeDef);
            return typeDef;
        }

        /// <summary>
        /// The two settings are written on the passed type before AddType checks the name, so they
        /// stay changed even if AddType throws for a duplicate.
        /// </summary>
        public TypeDef AddTypeDef(string typeName, Type type, bool isHidden, bool isInternal)
        {
            TypeDef typeDef = new TypeDef(typeName, type);
            type.SetSetting(TypeSettings.HIDDEN_FIELDS, isHidden);
            type.SetSetting(TypeSettings.INTERNAL, isInternal);
            AddType(typeName, typeDef);
            return typeDef;
        }

        /// <summary>
        /// Peels one trailing suffix per call, so any mix of suffixes works: "PointArray?" becomes
        /// "PointArray", then "Point", which is then compared ordinally with baseTypeName.
        /// </summary>
        static bool IsComplexTypeOf(string typeName, string baseTypeName)
        {
            if (typeName.EndsWith("Array", StringComparison.Ordinal))
            {
                return IsComplexTypeOf(ShortenString(typeName, "Array".Length), baseTypeName);
            }
            else if (typeName.EndsWith("*", StringComparison.Ordinal) || typeName.EndsWith("?", StringComparison.Ordinal))
            {
                return IsComplexTypeOf(ShortenString(typeName, 1), baseTypeName);
            }
            return string.Equals(typeName, baseTypeName, StringComparison.Ordinal);
        }

        /// <summary>
        /// Only user types whose root type is a struct are scanned. The suffix is whatever follows
        /// the old name. For example, with old "Point", new "Vec" and a field "PointArray?", the
        /// suffix is "Array?" and the field becomes a TypeRef to "VecArray?".
        /// </summary>
        public void ChangeUserTypeUses(string oldTypeName, string newTypeName)
        {
            foreach (Garmetra.Type type in types.Values.Where(type => type.IsUserType && type.GetRootType().Kind == TypeKind.STRUCT).ToList())
            {
                StructType structType = type.GetRootType().asStructType();
                for (int i = 0; i < structType.FieldCount; i++)
                {
                    if (IsComplexTypeOf(structType.GetFieldType(i).Name, oldTypeName))
                    {
                        string suffix = structType.GetFieldType(i).Name.Substring(oldTypeName.Length);
                        string finalTypeName = newTypeName + suffix;
                        structType.SetFieldType(i, NamedType(finalTypeName));
                    }
                }

            }
        }
        /// <summary>
        /// Removes the base name and every registered name derived from it, such as "PointArray" or
        /// "Point*". ToList takes a snapshot first because removing keys while enumerating the
        /// dictionary would throw InvalidOperationException.
        /// </summary>
        public void RemoveUserType(string baseTypeName)
        {
            foreach (KeyValuePair<string, Garmetra.Type> keyPair in types.Where(p => p.Value.IsUserType).ToList())
            {
                if (IsComplexTypeOf(keyPair.Key, baseTypeName))
                {
                    types.Remove(keyPair.Key);
                }
            }
        }

        /// <summary>
        /// Derived types copy ISUSERTYPE from their base in GetType, so this also clears every
        /// cached derived name of a user type.
        /// </summary>
        public void RemoveUserTypes()
        {
            foreach (KeyValuePair<string, Garmetra.Type> keyPair in types.Where(p => p.Value.GetSetting(TypeSettings.ISUSERTYPE)).ToList())
            {
                types.Remove(keyPair.Key);
            }
        }

        /// <summary>
        /// Drops the last n characters. An n larger than the length throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        private static string ShortenString(string str, int n)
        {
            return str.Substring(0, str.Length - n);
        }

        /// <summary>
        /// Only checks whether the base name is registered and adds nothing. A ranged name like
        /// "Integer&lt;0, 10&gt;" returns false unless that exact string was added.
        /// </summary>
        public bool HasType(string typeName)
        {
            if (typeName.EndsWith("?", StringComparison.Ordinal) || typeName.EndsWith("*", StringComparison.Ordinal))
            {
                return HasType(ShortenString(typeName, 1));
            }
            else if (typeName.EndsWith("Array", StringComparison.Ordinal))
            {
                return HasType(ShortenString(typeName, 5));
            }
            else if (this.types.ContainsKey(typeName))
            {
                return true;
            }
            else
            {
                return false;
            }

        }

        /// <summary>
        /// "inf" and "-inf", in any case, map to the type's extreme values. Any other non-numeric
        /// text makes Convert throw FormatException.
        /// </summary>
        private int stringToInt(string value)
        {
            if (value.Equals("inf", StringComparison.OrdinalIgnoreCase)) return Int32.MaxValue;
            else if (value.Equals("-inf", StringComparison.OrdinalIgnoreCase)) return Int32.MinValue;
            else return Convert.ToInt32(value);
        }
        private long stringToLong(string value)
        {
            if (value.Equals("inf", StringComparison.OrdinalIgnoreCase)) return Int64.MaxValue;
            else if (value.Equals("-inf", StringComparison.OrdinalIgnoreCase)) return Int64.MinValue;
            else return Convert.ToInt64(value);
        }
        /// <summary>
        /// The invariant culture keeps "0.5" parsing the same whatever the machine's locale.
        /// </summary>
        private float stringToFloat(string value)
        {
            if (value.Equals("inf", StringComparison.OrdinalIgnoreCase)) return Single.PositiveInfinity;
            else if (value.Equals("-inf", StringComparison.OrdinalIgnoreCase)) return Single.NegativeInfinity;
            else return Convert.ToSingle(value, CultureInfo.InvariantCulture.NumberFormat);
        }
        private double stringToDouble(string value)
        {
            if (value.Equals("inf", StringComparison.OrdinalIgnoreCase)) return double.PositiveInfinity;
            else if (value.Equals("-inf", StringComparison.OrdinalIgnoreCase)) return double.NegativeInfinity;
            else return Convert.ToDouble(value, CultureInfo.InvariantCulture.NumberFormat);
        }

        /// <summary>
        /// Tries the exact key first, then the ranged form, then the suffixes. The suffix order
        /// matters: "Integer&lt;0, 10&gt;Array" ends with "Array", so it reaches the Array branch,
        /// whose base is then parsed as a ranged type.
        /// </summary>
        public Type GetType(string typeName)
        {
            Type type;
            if (this.types.TryGetValue(typeName, out type))
            {
                return type;
            }
            else if (typeName.EndsWith(">", StringComparison.Ordinal))
            {
                // For "Integer<0, 10, 2>", lessThanIndex is 7, innerTypeName is "Integer" and the
                // range text "0, 10, 2" becomes ["0", "10", "2"].
                int lessThanIndex = typeName.IndexOf("<", StringComparison.Ordinal);
                string innerTypeName = typeName.Substring(0, lessThanIndex);

                var rangeStrings = typeName.Substring(lessThanIndex + 1, typeName.IndexOf(">", StringComparison.Ordinal) - lessThanIndex - 1).Split(',');
                for (int i = 0; i < rangeStrings.Length; i++) rangeStrings[i] = rangeStrings[i].Trim();

                if (String.Equals(innerTypeName, "Integer"))
                {
                    int start = stringToInt(rangeStrings[0]);
                    int end = stringToInt(rangeStrings[1]);
                    // With only two bounds the step is null; a third entry supplies it, as in
                    // IntType(0, 10, 2).
                    int? step = rangeStrings.Length == 2 ? null : stringToInt(rangeStrings[2]);
                    return new IntType(start, end, step);
                }
                if (String.Equals(innerTypeName, "Real"))
                {
                    var start = stringToFloat(rangeStrings[0]);
                    var end = stringToFloat(rangeStrings[1]);
                    var step = rangeStrings.Length == 2 ? null : (float?)stringToFloat(rangeStrings[2]);
                    return new FloatType(start, end, step);
                }
                if (String.Equals(innerTypeName, "Double"))
                {
                    var start = stringToDouble(rangeStrings[0]);
                    var end = stringToDouble(rangeStrings[1]);
                    var step = rangeStrings.Length == 2 ? null : (double?)stringToDouble(rangeStrings[2]);
                    return new DoubleType(start, end, step);
                }
                if (String.Equals(innerTypeName, "Long"))
                {
                    var start = stringToLong(rangeStrings[0]);
                    var end = stringToLong(rangeStrings[1]);
                    var step = rangeStrings.Length == 2 ? null : (long?)stringToLong(rangeStrings[2]);
                    return new LongType(start, end, step);
                }
                // Ranged types are never registered, so each lookup builds a new object. An
                // unknown inner name lands here.
                throw new Error("Invalid ranged type '" + typeName + "'.");

            }
            else if (typeName.EndsWith("Array"))
            {
                // The base is resolved first, which may itself register intermediate names, and
                // the array type is cached under the full name.
                var baseType = GetType(ShortenString(typeName, 5));
                var arrayType = new ListType(baseType);
                // Copying the base's flag is what lets RemoveUserTypes find this derived entry
                // later.
                arrayType.SetSetting(TypeSettings.ISUSERTYPE, baseType.GetSetting(TypeSettings.ISUSERTYPE));
                AddType(typeName, arrayType);
                return arrayType;
            }
            else if (typeName.EndsWith("?"))
            {
                // "?" produces a ConditionalType, cached and flagged like the Array case.
                var baseType = GetType(ShortenString(typeName, 1));
                var conditionalType = new ConditionalType(baseType);
                conditionalType.SetSetting(TypeSettings.ISUSERTYPE, baseType.GetSetting(TypeSettings.ISUSERTYPE));
                AddType(typeName, conditionalType);
                return conditionalType;
            }

            else if (typeName.EndsWith("*"))
            {
                // "*" produces an OptionalType, cached the same way.
                var baseType = GetType(ShortenString(typeName, 1));
                var optionalType = new OptionalType(baseType);
                optionalType.SetSetting(TypeSettings.ISUSERTYPE, baseType.GetSetting(TypeSettings.ISUSERTYPE));
                AddType(typeName, optionalType);
                return optionalType;
            }


            else
            {
                // Reached when no rule applies, including a base name that is neither registered
                // nor derivable.
                throw new Error("Cannot find type '" + typeName + "'.");
            }
        }

        public List<string> GetTypes() {
            // Returns a copy of the current names, including derived names cached by earlier
            // GetType calls.
            return this.types.Keys.ToList();
        }

        public Data NewData(string typeName) {
            // Creation goes through a TypeRef bound to this environment and the given name.
            return new TypeRef(this, typeName).NewData();
        }

        TypeRef NamedType(string typeName) {
            return new TypeRef(this, typeName);
        }

        internal void AddEnumType(string name, int num, params string[] items)
        {
            // The declared count must match the number of item names passed, which catches a
            // mismatch between the two.
            if (num != items.Length) { throw new ArgumentException("Number of enum items should be equal to declared integer"); }

            EnumType e = new EnumType();
            foreach (var item in items)
            {
                e.AddItem(item);
            }
            // Registration goes through AddTypeDef, so a duplicate enum name throws Error after
            // the items are built.
            AddTypeDef(name, e);
        }
    }
}
