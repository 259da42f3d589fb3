/*
 * Builds the lists of data type names offered for ports, and answers whether a type can be
 * auto-converted to an array. GetPossiblePortTypeNames merges native filter port types with
 * user-visible Garmetra types, normalises them to pin data types, and returns sorted distinct
 * names. For fork targets it also adds conditional and optional forms. The array check uses a
 * static cache that is filled on the first call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garmetra.Linq;
using WelreVio.Repository;

namespace WelreVio
{
    /// <summary>
    /// PinDataType helper class.
    /// </summary>
    public class PinDataTypesHelper
    {
        /// <summary>
        /// Check whether specific data type is auto convertable to array type
        /// </summary>
        /// <param name="type">type for test</param>
        /// <param name="conversionsProvider">converter provider</param>
        public static bool IsTypeAutoConvertableToArray(PinDataType type, Program.DataTypeConversionsProvider conversionsProvider)
        {
            // The cache is built once, from the provider passed by the first call; later calls
            // reuse it and do not read their provider argument.
            if (convertableTypes == null)
            {
                var all = conversionsProvider.Converters.ToArray();
                List<string> types = new List<string>();

                foreach (IRepoItem flt in conversionsProvider.Converters)
                {
                    var output = flt.Outputs[0].Type;
                    var input = flt.Inputs[0].Type;

                    // A converter with a non-array input and an array output marks its input type
                    // as convertible. Only the first input and first output of each converter are
                    // read.
                    if (input.IsArray == false && output.IsArray == true)
                    {
                        types.Add(input.GetTypeName());
                    }
                }

                //Hacks? Who cares...
                types.Add("Histogram");
                types.Add("Segment2D");

                convertableTypes = types.ToArray<string>();
            }

            return convertableTypes.Contains(type.GetBasicTypeName());
        }
        static string[] convertableTypes;

        public static IEnumerable<string> GetFilterAPITypeNames()
        {
            var filters = NativeFiltersRepository.Instance.GetPossiblePortTypes(false, AssemblyVersion.IsTrunk);
            return filters.Select(t => t.GetCoreTypeName()).Distinct().OrderBy(name => name);
        }

        /// <summary>
        /// Internal types are hidden, and so are types whose root type is a typedef.
        /// </summary>
        static bool IsTypeVisibleToUser(Garmetra.Type type)
        {
            return !type.IsInternal && type.FindRootType().Kind != Garmetra.TypeKind.TYPEDEF;
        }

        public static IEnumerable<string> GetNonInternalGarmetraTypeNames(bool includeUserTypes)
        {
            return Garmetra.Type.Env.GetTypes().Select(Garmetra.Type.Env.GetType)
                .Where(IsTypeVisibleToUser)
                .Where(t => includeUserTypes || !t.IsUserType)
                .Select(t => t.Name)
                .Distinct().OrderBy(name => name);
        }

        public static List<string> GetPossiblePortTypeNames(bool macrofilterForkTarget = false)
        {
            // Array-with-nils types are reduced to their core type, and so are nillable types
            // unless this is a fork target.
            var possibleTypes = GetFilterAPITypeNames().Concat(GetNonInternalGarmetraTypeNames(true))
                .Select(name => new PinDataType(name)).Select(type => (!type.IsArrayWithNils && (!type.IsNillable || macrofilterForkTarget)) ? type : type.GetCoreType()).Distinct();

            HashSet<PinDataType> pinDataTypes = new HashSet<PinDataType>(possibleTypes);
            if (macrofilterForkTarget)
            {
                // For fork targets, each non-nillable core type also gets a conditional and an
                // optional form. These are collected into a separate set first, so pinDataTypes is
                // not modified while it is being enumerated.
                var additionalTypes = pinDataTypes.Select(t => t.GetCoreType())
                                                    .Where(t => !t.IsNillable);
                HashSet<PinDataType> additionalConditionalOrOptionalTypes = new HashSet<PinDataType>();

                foreach (var type in additionalTypes)
                {
                    additionalConditionalOrOptionalTypes.Add(type.MakeConditionalType());
                    additionalConditionalOrOptionalTypes.Add(type.MakeOptionalType());
                }

                foreach (var type in additionalConditionalOrOptionalTypes)
                    pinDataTypes.Add(type);
            }

            var results = pinDataTypes.Select(type => type.GetTypeName()).Distinct().ToList<string>();
            results.Sort();
            return results;
        }
    }
}
