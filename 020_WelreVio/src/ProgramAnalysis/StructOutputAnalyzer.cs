using System;
using System.Collections.Generic;
using System.Linq;
using Garmetra;
using WelreVio.Repository;
using WelreVio.Program;
using String = System.String;

namespace WelreVio.ProgramAnalysis
{
    /// <summary>
    /// Provides access to the information about types and properties of a filter's outputs.
    /// </summary>
    public class StructOutputAnalyzer : StructAnalyzer
    {
        /// <summary>
        /// Enumerates properties of <paramref name="type"/>
        /// which are compatible with the specified <paramref name="family"/>.
        /// </summary>
        public static IEnumerable<OutputProperty> EnumerateProperties(
            PinDataType type,
            OutputPropertyFamily family,
            bool skipHidden = false)
        {
            return EnumerateProperties(type, family, string.Empty, skipHidden);
        }

        /// <summary>
        /// Enumerates properties of <paramref name="type"/>
        /// which are compatible with the specified <paramref name="family"/>.
        /// </summary>
        public static IEnumerable<OutputProperty> EnumerateProperties(
            PinDataType type,
            OutputPropertyFamily family,
            string fullPropertyName,
            bool skipHidden = false)
        {
            // The enumerator walks the property tree depth-first; each name in the path must be
            // found before stepping into it with MoveToProperty, after which MoveNext yields that
            // property's members.
            var enumerator = new PropertyEnumerator(type, family);
            var fullPropertyNameList = PortPropertyName.Parse(fullPropertyName);
            foreach (var propertyName in fullPropertyNameList)
            {
                while (true)
                {
                    if (!enumerator.MoveNext())
                        yield break;

                    // EndsWith matches against the enumerator's full property path, so only the
                    // last segment has to agree with the requested name.
                    if (enumerator.CurrentPropertyName.EndsWith(propertyName))
                        break;

                    // A hidden property is passed over when hidden ones are skipped, so the search
                    // continues to look for the name.
                    if (skipHidden && enumerator.Current.IsHidden)
                        continue;
                }

                // If the matched property cannot be entered, the prefix leads nowhere and nothing
                // is enumerated.
                if (!enumerator.MoveToProperty())
                    yield break;
            }

            // With an empty prefix the loop above does not run and this enumerates the top-level
            // properties of the type.
            while (enumerator.MoveNext())
            {
                if (skipHidden && enumerator.Current.IsHidden)
                    continue;
                yield return enumerator.Current;
            }
        }

        /// <summary>
        /// Enumerates properties of <paramref name="type"/>
        /// which are compatible with the default property family, i.e. <see cref="OutputPropertyFamily.All"/>.
        /// </summary>
        public static IEnumerable<OutputProperty> EnumerateProperties(PinDataType type, bool skipHidden = false)
        {
            return EnumerateProperties(type, OutputPropertyFamily.All, skipHidden);
        }

        /// <summary>
        /// Enumerates properties of <paramref name="type"/>
        /// which are compatible with the default property family, i.e. <see cref="OutputPropertyFamily.All"/>.
        /// </summary>
        public static IEnumerable<OutputProperty> EnumerateProperties(
            PinDataType type,
            string fullPropertyName,
            bool skipHidden = false)
        {
            return EnumerateProperties(type, OutputPropertyFamily.All, fullPropertyName, skipHidden);
        }

        /// <summary>
        /// Gets information about an output's property.
        /// </summary>
        /// <param name="dataType">Type of the output (or any of its members if the full name is specified)</param>
        /// <param name="fullPropertyName">Full name of the property to look for</param>
        /// <param name="modifier">Type modifier specifying how the property is accessed</param>
        /// <param name="skipHidden">Indicates if hidden properties should be omitted</param>
        /// <returns>
        /// Information about the output's property 
        /// or <see cref="OutputProperty.Empty"/> if the property was not found.
        /// </returns>
        public static OutputProperty GetProperty(
            PinDataType dataType,
            PortPropertyName fullPropertyName,
            DataTypePattern modifier,
            bool skipHidden = false)
        {
            var family = OutputPropertyFamily.All;

            // When the path already ends in a status or statistics name under an ancestor, those
            // families are removed so the lookup does not resolve into further built-in status or
            // statistics members.
            if (IsStatusName(fullPropertyName.GetAncestorName())
                || IsStatisticsName(fullPropertyName.GetAncestorName()))
            {
                family &= ~(OutputPropertyFamily.Statistics | OutputPropertyFamily.Status);
            }

            var enumerator = new PropertyEnumerator(dataType, family);
            foreach (var propertyName in fullPropertyName)
            {
                // Entering the current property before each segment lets one enumerator descend a
                // level per name; on the first pass it enters the root type.
                enumerator.MoveToProperty();
                while (true)
                {
                    if (!enumerator.MoveNext())
                        return OutputProperty.Empty;

                    if (enumerator.CurrentPropertyName.EndsWith(propertyName))
                        break;

                    if (skipHidden && enumerator.Current.IsHidden)
                        continue;
                }
            }

            // After the loop the enumerator sits on the last matched segment, which may itself be
            // hidden.
            if (skipHidden && enumerator.Current.IsHidden)
                return OutputProperty.Empty;
            return enumerator.Current;
        }

        /// <summary>
        /// Gets the type of a port's property.
        /// </summary>
        /// <param name="baseType">Type of the port itself</param>
        /// <param name="fullPropertyName">Full name of the desired property</param>
        /// <param name="modifier">Type modifier specifying how the property is accessed</param>
        /// <returns>Type of the port's property, or <c>null</c> if the property is not known.</returns>
        public static PinDataType GetPortType(
            PinDataType baseType,
            string fullPropertyName,
            DataTypePattern modifier = default)
        {
            // An empty name means the port itself, so its own type is returned without any lookup.
            if (string.IsNullOrEmpty(fullPropertyName))
                return baseType;

            return GetProperty(baseType, PortPropertyName.Parse(fullPropertyName), modifier).Type;
        }

        /// <summary>
        /// Gets the type of a port's property.
        /// </summary>
        /// <param name="basePort">A source port which is a base of the port</param>
        /// <param name="propertyName">Full name of property to look for</param>
        /// <param name="parentFilterTypeParam">
        /// Type parameter of the parent filter preventively concretizing generic port types.
        /// </param>
        public static PinDataType GetPortType(
            IRepoOutput basePort,
            string propertyName,
            PinDataType parentFilterTypeParam = null,
            DataTypePattern typeModifier = default)
        {
            var virtualBasePort = basePort as FilterInstanceVirtualRepoOutput;
            if (virtualBasePort != null)
            {
                // A virtual output is already a property of its base output, so its property is
                // prefixed to the requested name and the lookup restarts from the real base port;
                // for example property "Point" and name "X" become "Point.X".
                propertyName = string.Format("{0}.{1}", virtualBasePort.Property, propertyName);
                basePort = virtualBasePort.BaseRepo;
            }
            return GetPortType(
                GetBasePortType(basePort.Type, parentFilterTypeParam),
                propertyName,
                typeModifier);
        }

        /// <summary>
        /// Determines if a filter instance output has a specific property.
        /// </summary>
        /// <param name="basePort">A port which is a base of the port</param>
        /// <param name="propertyName">Full name of property to look for</param>
        /// <param name="availablePortNames">
        /// Enumeration of names of all ports which are used by the filter. 
        /// This enumeration is used to check if certain special virtual ports are used.
        /// Depending on the specific needs this may be an enumeration of either all output names
        /// or all input names or any subset of the union of these names.
        /// This argument is optional, if an enumeration of <see cref="IEnumerable&lt;string>"/>
        /// and not <see cref="IEnumerable&lt;FilterInstanceOutput>"/> or 
        /// <see cref="IEnumerable&lt;FilterInstanceInput>"/> is used, then it should be sufficient
        /// to pass in an enumeration of port names from any of these two collections whichever
        /// is more convenient.
        /// </param>
        public static bool HasPortProperty(
            FilterInstanceOutput basePort,
            string propertyName,
            IEnumerable<string> availablePortNames = null)
        {
            // Status and statistics names are virtual ports that may exist only when the port of
            // their ancestor property is itself among the filter's ports.
            if (IsStatisticsName(propertyName) || IsStatusName(propertyName))
            {
                // if the port is a status virtual port then it should exist 
                // only if underliing port exists
                if (availablePortNames == null)
                {
                    availablePortNames =
                        basePort
                            .ParentFilter
                            .Outputs
                            .Select(p => p.Name)
                            .ToList();
                }
                // The full path is built from the base port's own property plus the requested
                // name, then its parent path is taken to find the port they hang from.
                var ancestorPropertyName = (basePort.Property + propertyName).GetAncestorName();
                if (!ancestorPropertyName.IsEmpty
                    && !availablePortNames
                            .Contains(
                                string.Format(
                                    "{0}.{1}",
                                    basePort.PropertyBaseName,
                                    ancestorPropertyName)))
                    return false;
            }
            // Any property whose type cannot be resolved is reported as absent, since the lookup
            // gives null for unknown properties.
            return GetPortType(
                basePort.OutputType,
                propertyName,
                basePort.ParentFilter.TypeParam,
                basePort.GetEffectiveTypeModifier()) != null;
        }

        /// <summary>
        /// Determines if a port has a specific property.
        /// </summary>
        /// <param name="port">A port to analyze</param>
        /// <param name="propertyName">Full name of property to look for</param>
        public static bool HasPortProperty(Port port, string propertyName)
        {
            var output = port as FilterInstanceOutput;
            if (output != null)
                return HasPortProperty(output, propertyName, null);
            return GetPortType(port.DataType, propertyName, DataTypePattern.Empty) != null;
        }

        /// <summary>
        /// Determines if an output is a statistics port.
        /// </summary>
        public static bool IsStatisticsPort(FilterInstanceOutput output)
        {
            return IsStatisticsName(output.Property);
        }

        /// <summary>
        /// Determines if the full property name's last part is a built in name
        /// for the Statistics property.
        /// </summary>
        public static bool IsStatisticsName(string fullPropertyName)
        {
            if (fullPropertyName == null)
                throw new ArgumentNullException("fullPropertyName");
            // A blank name has no last segment to compare.
            if (String.IsNullOrWhiteSpace(fullPropertyName))
                return false;
            // Only the last dot-separated segment is compared, so "A.B.Statistics" counts as a
            // statistics name.
            return OutputProperty.StatisticsPropertyName.Equals(fullPropertyName.Split('.').Last());
        }

        /// <summary>
        /// Determines if the full property name's last part is a built in name
        /// for the Statistics property.
        /// </summary>
        public static bool IsStatisticsName(PortPropertyName fullPropertyName)
        {
            if (fullPropertyName.IsEmpty)
                return false;
            var lastName = fullPropertyName.Last();
            return OutputProperty.Statistics.Name.Equals(lastName);
        }

        /// <summary>
        /// Determines if an output is a status port.
        /// </summary>
        public static bool IsStatusPort(FilterInstanceOutput output)
        {
            return IsStatusName(output.Property);
        }

        /// <summary>
        /// Determines if the full property name's last part is a built in name
        /// for the Status or Statistics property.
        /// </summary>
        public static bool IsStatusName(PortPropertyName fullPropertyName)
        {
            if (fullPropertyName.IsEmpty)
                return false;
            // Statistics is named in the summary, but the match is only against the names in
            // StatusProperties.
            return
                PropertyEnumerator.StatusProperties
                    .Where(sp => string.Equals(sp.Name, fullPropertyName.Last()))
                    .Any();
        }

        /// <summary>
        /// Determines if the full property name's last part is a built in name
        /// for the Status or Statistics property.
        /// </summary>
        public static bool IsStatusName(string fullPropertyName)
        {
            return IsStatusName(PortPropertyName.Parse(fullPropertyName));
        }

        /// <summary>
        /// Determines if the property is a status property.
        /// </summary>
        public static bool IsStatusProperty(OutputProperty property)
        {
            return property.Family == OutputPropertyFamily.Status;
        }

        /// <summary>
        /// Enumerates all member properties which are available for a specified port.
        /// </summary>
        public static IEnumerable<OutputProperty> GetAllProperties(FilterInstanceOutput port)
        {
            // Invalid, virtual or generic ports yield no properties rather than failing.
            if (port.IsValid && !port.IsVirtual && !port.DataType.IsGeneric)
            {
                var type = port.OutputType.Type;
                if (type.IsGeneric)
                    type = type.TryConcretize(port.ParentFilter.TypeParam);
                foreach (var property in EnumerateProperties(type, false))
                {
                    yield return property;
                }
            }
        }

        ///<summary>
        ///Known properties of List defined as a list and compared by positions on a list.
        ///General properties of structs are compared by lexicographical order. 
        ///</summary>
        internal static int CompareProperties(PinDataType baseType, string xProperty, string yProperty)
        {
            const string separator = ".";
            const string count = "Count";
            const string length = "Length";
            const string size = "Size";

            // Without a type there is no basis for ordering, so all pairs compare equal.
            if (baseType == null)
                return 0;

            if (xProperty == yProperty)
                return 0;
            // An empty path means the port itself, which sorts before any of its properties.
            if (string.IsNullOrEmpty(xProperty))
                return -1;
            if (string.IsNullOrEmpty(yProperty))
                return 1;

            string partX = xProperty;
            string remainingX = string.Empty;
            string partY = yProperty;
            string remainingY = string.Empty;
            var separatorIndex = xProperty.IndexOf(separator, StringComparison.Ordinal);
            if (separatorIndex != -1)
            {
                partX = xProperty.Substring(0, separatorIndex);
                remainingX = xProperty.Substring(separatorIndex + 1);
            }
            separatorIndex = yProperty.IndexOf(separator, StringComparison.Ordinal);
            if (separatorIndex != -1)
            {
                partY = yProperty.Substring(0, separatorIndex);
                remainingY = yProperty.Substring(separatorIndex + 1);
            }
            // Count, Length and Size always come first, in this order, before every other
            // property.
            var listPreferedPropertyOrder = new List<string>(new[] { count, length, size });
            var propertyOrderIndexX = listPreferedPropertyOrder.IndexOf(partX);
            var propertyOrderIndexY = listPreferedPropertyOrder.IndexOf(partY);
            if (propertyOrderIndexX != -1 && propertyOrderIndexY != -1)
            {
                return propertyOrderIndexX.CompareTo(propertyOrderIndexY);
            }
            if (propertyOrderIndexX != -1)
                return -1;
            if (propertyOrderIndexY != -1)
                return 1;

            // For a list, ordering follows the fields of the item struct, after unwrapping an
            // Optional or Conditional item type.
            Garmetra.Type garmetraType = baseType.GetBasicType().ToGarmetraType().GetRootType();
            if(garmetraType.Kind == TypeKind.LIST)
            {
                garmetraType = garmetraType.GetRootType().asListType().ItemsType.GetRootType();
                if (garmetraType.Kind == TypeKind.OPTIONAL)
                {
                    garmetraType = garmetraType.asOptionalType().ItemType;
                }
                else if (garmetraType.Kind == TypeKind.CONDITIONAL)
                {
                    garmetraType = garmetraType.asConditionalType().ItemType;
                }
                garmetraType = garmetraType.GetRootType();
            }
            if(garmetraType.GetRootType().Kind == TypeKind.STRUCT)
            {
                StructType structType = garmetraType.asStructType();
                for (var i = 0; i < structType.FieldCount; ++i)
                {
                    // When both paths share the same leading field, ordering moves one level down
                    // into that field's type with the remaining path parts.
                    if (partX == partY && structType.GetFieldName(i) == partX)
                    {
                        return CompareProperties(PinDataType.FromGarmetra(structType.GetFieldType(i)), remainingX, remainingY);
                    }

                    // The field that appears first in the struct's declaration wins.
                    if(structType.GetFieldName(i) == partX)
                        return -1;
                    if(structType.GetFieldName(i) == partY)
                        return 1;

                }
            }
            // For non-struct types the order of the enumerated properties is used; unknown names
            // sort after known ones.
            var propertyList = EnumerateProperties(baseType.GetCoreType(), false).Select(p => p.Name).ToList();

            var listOrderX = propertyList.IndexOf(partX);
            var listOrderY = propertyList.IndexOf(partY);
            if (listOrderX != -1 && listOrderY != -1 && listOrderX != listOrderY)
            {
                return listOrderX.CompareTo(listOrderY);
            }
            if (listOrderX == -1)
                return 1;
            if (listOrderY == -1)
                return -1;

            // When both leading parts map to the same position, the tails decide by ordinal string
            // comparison.
            return String.Compare(remainingX, remainingY, StringComparison.Ordinal);
        }


    }
}
