/*
 * Extension helpers that check whether a repository item is usable, whether a type parameter fits
 * its generic ports, and which base port name remains once a property part is stripped.
 */
using TallaRo;
using WelreVio.Program;
using ZENLEVIO.Common;
using System;

namespace WelreVio.Repository
{
    public static class RepoItemExtensions
    {
        /// <summary>
        /// A filter can be chosen only while its repository item is valid.
        /// </summary>
        public static bool IsEnabled(this IRepoItem item)
        {
            return item.IsValid;
        }

        /// <summary>
        /// Checks only generic ports and returns false at the first one TryConcretize cannot fit;
        /// an item with no generic ports accepts any type parameter.
        /// </summary>
        public static bool IsValidTypeParam(this IRepoItem filterType, PinDataType newTypeParam)
        {
            foreach (var input in filterType.Inputs)
            {
                if (input.Type.IsGeneric && null == input.Type.TryConcretize(newTypeParam))
                    return false;
            }
            foreach (var output in filterType.Outputs)
            {
                if (output.Type.IsGeneric && null == output.Type.TryConcretize(newTypeParam))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Performs the same check through Concretize, which reports failure by throwing: the first
        /// exception ends the loops and its message is returned in errorMessage, which is null on
        /// success.
        /// </summary>
        public static bool IsValidTypeParam(this IRepoItem filterType, PinDataType newTypeParam, out string errorMessage)
        {
            try
            {
                foreach (var input in filterType.Inputs)
                {
                    if (input.Type.IsGeneric)
                        input.Type.Concretize(newTypeParam);
                }
                foreach (var output in filterType.Outputs)
                {
                    if (output.Type.IsGeneric)
                        output.Type.Concretize(newTypeParam);
                }
                errorMessage = null;
                return true;
            }
            catch (Exception e)
            {
                errorMessage = e.Message;
                return false;
            }
        }

        /// <summary>
        /// An empty property returns the name unchanged; otherwise the name is parsed as a
        /// PortPropertyName and the given property is trimmed from its end before it is turned back
        /// into text.
        /// </summary>
        public static string GetPropertyBasePortName(this string fullName, PortPropertyName property)
        {
            if (property.IsEmpty)
                return fullName;
            PortPropertyName name = PortPropertyName.Parse(fullName);
            name = name.TrimEnd(property);
            return name.ToString();
        }

        public static string GetPropertyBasePortName(this IRepoInput input)
        {
            return GetPropertyBasePortName(input.Name, input.Property);
        }

        public static string GetPropertyBasePortName(this IRepoOutput output)
        {
            return GetPropertyBasePortName(output.Name, output.Property);
        }
    }
}
