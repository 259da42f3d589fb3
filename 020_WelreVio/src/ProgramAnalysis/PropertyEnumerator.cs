/*
 * Walks, one level at a time, the tree of output properties that can be read from a pin data type.
 * A stack of per-level enumerators holds the path being explored: MoveNext advances the top level,
 * MoveToProperty pushes a new level built from the current property's type, and Current and
 * CurrentPropertyName read from the top. Each level computes its whole list once, in its
 * constructor, through GetProperties. GetProperties filters the static property tables by
 * applicability and by a family bitmask, then recurses into the nillable element type or the
 * rank-one array item type. Reset drops all levels and pushes the root again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Garmetra;
using WelreVio.Program;
using String = System.String;

namespace WelreVio.ProgramAnalysis
{
  public class PropertyEnumerator : IEnumerator<OutputProperty>
  {
    readonly PinDataType type;
    /// <summary>
    /// Never left empty after construction, because Reset always pushes the root level after
    /// clearing.
    /// </summary>
    readonly Stack<IPropertyEnumerator> propertyStack;
    /// <summary>
    /// Bitmask of property families the root level may offer. The public one-argument constructor
    /// passes All.
    /// </summary>
    readonly OutputPropertyFamily allowedFamily;

    /// <summary>
    /// Candidate properties offered when the ArrayExtensions family is allowed. Each is kept only
    /// if IsApplicable accepts the trimmed base type.
    /// </summary>
    internal static readonly OutputProperty[] ArrayProperties =
    {
      new OutputProperty("Count", "<T>Array", "Integer", OutputPropertyFamily.Extension, PropertyFlags.Default, OutputPropertyFamily.ArrayExtensions),
      OutputProperty.IsArrayEmpty,
      OutputProperty.IsArrayElementConditionalNil,
      OutputProperty.IsArrayElementOptionalNil,
      OutputProperty.IsNestedArrayEmpty,
      OutputProperty.IsNestedConditionalArrayEmpty,
      OutputProperty.IsNestedOptionalArrayEmpty
    };

    /// <summary>
    /// GetProperties yields at most one entry from this table for a given type: the applicable one
    /// whose type has the lowest array rank.
    /// </summary>
    internal static readonly OutputProperty[] StatisticsProperties =
    {
      OutputProperty.StatisticsConditionalArray,
      OutputProperty.StatisticsOptionalArray,
      OutputProperty.StatisticsArray,
      OutputProperty.Statistics,
    };

    /// <summary>
    /// Extension-family candidates. Several share a name, such as Length or Center, and are told
    /// apart by the type they apply to, so IsApplicable selects at most the matching variant per
    /// type.
    /// </summary>
    internal static readonly OutputProperty[] ExtensionProperties =
    {
      OutputProperty.PathSize,
      OutputProperty.HistogramSize,
      OutputProperty.ProfileSize,
      OutputProperty.ByteBufferSize,
      new OutputProperty("IsByteBufferEmpty", "ByteBuffer", "Bool", OutputPropertyFamily.Extension, PropertyFlags.Default),
      new OutputProperty("IsPathEmpty", "Path", "Bool", OutputPropertyFamily.Extension, PropertyFlags.Default),
      new OutputProperty("IsProfileEmpty", "Profile", "Bool", OutputPropertyFamily.Extension, PropertyFlags.Default),
      new OutputProperty("IsMatrixEmpty", "Matrix", "Bool", OutputPropertyFamily.Extension, PropertyFlags.Default),
      new OutputProperty("IsRegionEmpty", "Region", "Bool", OutputPropertyFamily.Extension, PropertyFlags.Default),
      new OutputProperty("Area", "Region", "Integer", OutputPropertyFamily.Extension, PropertyFlags.Default),
      new OutputProperty("Length", "Vector3D", "Real", OutputPropertyFamily.Extension, PropertyFlags.Default),
      new OutputProperty("Length", "Segment3D", "Real", OutputPropertyFamily.Extension, PropertyFlags.Default),
      new OutputProperty("Length", "Segment2D", "Real", OutputPropertyFamily.Extension, PropertyFlags.Default),
      new OutputProperty("Direction", "Segment2D", "Real", OutputPropertyFamily.Extension, PropertyFlags.Default),
      new OutputProperty("Center", "Segment2D", "Point2D", OutputPropertyFamily.Extension, PropertyFlags.Default),
      new OutputProperty("Center", "Segment3D", "Point3D", OutputPropertyFamily.Extension, PropertyFlags.Default),
      new OutputProperty("Center", "Stripe1D", "Point2D", OutputPropertyFamily.Extension, PropertyFlags.Default),
      new OutputProperty("Orientation", "Line2D", "Real", OutputPropertyFamily.Extension, PropertyFlags.Default),
      new OutputProperty("Length", "Vector2D", "Real", OutputPropertyFamily.Extension, PropertyFlags.Default),
      new OutputProperty("Direction", "Vector2D", "Real", OutputPropertyFamily.Extension, PropertyFlags.Default),
      new OutputProperty("DomainLength", "Histogram", "Real", OutputPropertyFamily.Extension, PropertyFlags.Default),
      new OutputProperty("Points", "Path", "Point2DArray", OutputPropertyFamily.TypeFields, PropertyFlags.Default),
      new OutputProperty("Segments", "Path", "Segment2DArray", OutputPropertyFamily.TypeFields, PropertyFlags.Default),
      new OutputProperty("Length", "Path", "Real", OutputPropertyFamily.TypeFields, PropertyFlags.Default),
      OutputProperty.StringLength,
      OutputProperty.IsStringEmpty,
      new OutputProperty("Not", "Bool", "Bool", OutputPropertyFamily.Extension, PropertyFlags.Default, OutputPropertyFamily.Extension | OutputPropertyFamily.ArrayExtensions | OutputPropertyFamily.NilExtensions),
    };

    /// <summary>
    /// Candidates for the NilExtensions family, filtered the same way as the array table.
    /// </summary>
    internal static readonly OutputProperty[] NillableProperties =
    {
      OutputProperty.IsArrayConditionalNil,
      OutputProperty.IsArrayOptionalNil,
      OutputProperty.IsConditionalNil,
      OutputProperty.IsOptionalNil
    };

    internal static readonly OutputProperty[] StatusProperties =
    {
      OutputProperty.Status,
      OutputProperty.ElementStatus,
      OutputProperty.StatusStats,
    };

    public PropertyEnumerator(PinDataType type, OutputPropertyFamily allowedFamily)
    {
      this.type = type;
      propertyStack = new Stack<IPropertyEnumerator>();
      this.allowedFamily = allowedFamily;
      // Reset builds the root level, so a new enumerator is already positioned before the first
      // root property.
      Reset();
    }

    public PropertyEnumerator(PinDataType type)
      : this(type, OutputPropertyFamily.All)
    {
    }

    /// <summary>
    /// Reads the top level's Current, which stays the default property until MoveNext has been
    /// called on that level.
    /// </summary>
    public OutputProperty Current => propertyStack.Any() ? propertyStack.Peek().Current : OutputProperty.Empty;
    object IEnumerator.Current => Current;
    /// <summary>
    /// Full dotted path of the current position: the level's prefix, plus the current property's
    /// name when there is one. On a level reached through "Foo" whose current entry is "Bar", this
    /// combines "Foo" and "Bar" with PortPropertyName's + operator.
    /// </summary>
    public PortPropertyName CurrentPropertyName
    {
      get
      {
        if (!propertyStack.Any())
          return PortPropertyName.Empty;
        var enumeration = propertyStack.Peek();
        var propertyName = enumeration.PropertyName;
        if (!enumeration.Current.IsEmpty)
          propertyName += enumeration.Current.Name;
        return propertyName;
      }
    }

    void IDisposable.Dispose()
    {
    }

    public bool MoveNext()
    {
      if (!propertyStack.Any())
        return false;
      // Only the deepest level advances. Reaching its end returns false, but the level is not
      // popped.
      return propertyStack.Peek().MoveNext();
    }

    /// <summary>
    /// Descends into the current property, making its subproperties the active level. Returns false
    /// when there is no current entry (before MoveNext or past the end) or when the property is
    /// final.
    /// </summary>
    public bool MoveToProperty()
    {
      if (!propertyStack.Any())
        return false;
      var enumeration = propertyStack.Peek();
      if (enumeration.Current.IsEmpty || enumeration.Current.IsFinal)
        return false;
      // The child family is computed as (parent allowed & ~forbidden) | extended, because & binds
      // tighter than |. An extended family therefore comes back even if the same property forbids
      // it. The property's type modifier becomes the child's inherited postfix.
      var newEnumeration = new PropertyLevelEnumerator(enumeration.Current.Type, enumeration.PropertyName + enumeration.Current.Name, enumeration.AllowedSubPropertiesFamily & ~enumeration.Current.ForbiddenChildrenFamily | enumeration.Current.ExtendedChildrenFamily, enumeration.Current.TypeModifier);
      propertyStack.Push(newEnumeration);
      return true;
    }

    public void Reset()
    {
      propertyStack.Clear();
      // Root level: empty name prefix, the configured family mask, and no inherited modifier
      // pattern.
      propertyStack.Push(new PropertyLevelEnumerator(type, PortPropertyName.Empty, allowedFamily, DataTypePattern.Empty));
    }

    /// <summary>
    /// Adds to a plain enumerator the path prefix and the family mask, which MoveToProperty needs
    /// to build the next level.
    /// </summary>
    interface IPropertyEnumerator : IEnumerator<OutputProperty>
    {
      PortPropertyName PropertyName { get; }
      OutputPropertyFamily AllowedSubPropertiesFamily { get; }
    }

    /// <summary>
    /// A level with no entries. MoveNext is always false, Current is the empty property, and the
    /// level allows no families.
    /// </summary>
    class EmptyPropertyLevelEnumerator : IPropertyEnumerator
    {
      OutputProperty IEnumerator<OutputProperty>.Current => OutputProperty.Empty;
      object IEnumerator.Current => OutputProperty.Empty;

      void IDisposable.Dispose()
      {
      }

      bool IEnumerator.MoveNext()
      {
        return false;
      }

      void IEnumerator.Reset()
      {
      }

      PortPropertyName IPropertyEnumerator.PropertyName => PortPropertyName.Empty;
      OutputPropertyFamily IPropertyEnumerator.AllowedSubPropertiesFamily => OutputPropertyFamily.None;
    }

    class PropertyLevelEnumerator : IPropertyEnumerator
    {
      public PropertyLevelEnumerator(PinDataType type, PortPropertyName propertyName, OutputPropertyFamily allowedSubPropertiesFamily, DataTypePattern modifier)
      {
        Modifier = modifier;
        PropertyName = propertyName;
        this.type = type;
        AllowedSubPropertiesFamily = allowedSubPropertiesFamily;
        // ToArray runs the lazy GetProperties iterator exactly once, so its in-loop edits to the
        // family mask take effect within that single pass.
        subProperties = GetProperties(type, allowedSubPropertiesFamily, modifier).ToArray();
      }

      /// <summary>
      /// Yields one property per supported field of a struct-like type. This only happens when the
      /// type's root type is a TYPEDEF with the ACCESS setting. Nothing is yielded when the core
      /// type is the Status or ElementStatus type and that property is marked final.
      /// </summary>
      static IEnumerable<OutputProperty> EnumerateStructProperties(PinDataType type)
      {
        var garmetraType = type.IsValid ? type.ToGarmetraType().GetRootType() : null;
        if (garmetraType != null && garmetraType.Kind == TypeKind.TYPEDEF && garmetraType.GetSetting(TypeSettings.ACCESS))
        {
          var garmetraStructType = garmetraType.asStructType();
          var baseType = type.GetCoreTypeName();
          if (String.Equals(OutputProperty.Status.Name, baseType))
          {
            if (OutputProperty.Status.IsFinal)
              yield break;
          }

          if (String.Equals(OutputProperty.ElementStatus.Name, baseType))
          {
            if (OutputProperty.ElementStatus.IsFinal)
              yield break;
          }
          var family = OutputPropertyFamily.TypeFields;
          for (var i = 0; i < garmetraStructType.FieldCount; ++i)
          {
            var fieldType = garmetraStructType.GetFieldType(i);
            if (!IsSupportedFieldType(fieldType))
              continue;
            // Fields are exposed with their non-ranged pin type. Fields whose converted type is
            // not valid are skipped silently.
            var pdt = PinDataType.FromGarmetra(fieldType).GetNonRangedType();
            var cfam = OutputPropertyFamily.None;
            var eval = OutputPropertyFamily.None;
            // Fields of OutputStatistics get the Statistics family in eval. Array-typed or
            // nillable fields get ArrayExtensions or NilExtensions in cfam.
            if (type.GetTypeName().Equals("OutputStatistics"))
              eval |= OutputPropertyFamily.Statistics;

            if (pdt.IsArray)
              cfam |= OutputPropertyFamily.ArrayExtensions;
            if (pdt.IsNillable)
              cfam |= OutputPropertyFamily.NilExtensions;
            if (pdt.IsValid)
              yield return new OutputProperty(garmetraStructType.GetFieldName(i), type.GetCoreType(), pdt, family, eval, cfam);
          }
        }
      }

      /// <summary>
      /// Builds a level's list in this order: array extensions, nil extensions, extensions,
      /// statistics, struct fields, properties merged from the element and array types, then
      /// status. Null, invalid or generic types and an empty mask yield nothing.
      /// </summary>
      static IEnumerable<OutputProperty> GetProperties(PinDataType type, OutputPropertyFamily allowedSubPropertiesFamily, DataTypePattern inheritedPostfix)
      {
        if (type == null || !type.IsValid || type.IsGeneric)
          yield break;
        if (allowedSubPropertiesFamily == OutputPropertyFamily.None)
          yield break;
        // Matching runs on the type with the inherited modifiers trimmed, and ApplyPattern puts
        // those modifiers back onto each result.
        var baseType = type.TrimModifiers(inheritedPostfix);
        if (allowedSubPropertiesFamily.HasFlag(OutputPropertyFamily.ArrayExtensions))
        {
          foreach (var prop in ArrayProperties.Where(p => p.IsApplicable(baseType)))
            yield return prop.ApplyPattern(inheritedPostfix);
        }
        if (allowedSubPropertiesFamily.HasFlag(OutputPropertyFamily.NilExtensions))
        {
          foreach (var prop in NillableProperties.Where(p => p.IsApplicable(baseType)))
            yield return prop.ApplyPattern(inheritedPostfix);
        }

        if (allowedSubPropertiesFamily.HasFlag(OutputPropertyFamily.Extension))
        {
          foreach (var prop in ExtensionProperties.Where(p => p.IsApplicable(baseType)))
          {
            yield return prop.ApplyPattern(inheritedPostfix);
            // Once any extension matched here, Extension is removed from the mask. The recursive
            // element and array passes below then do not offer extensions a second time.
            allowedSubPropertiesFamily &= ~OutputPropertyFamily.Extension;
          }
        }

        if (allowedSubPropertiesFamily.HasFlag(OutputPropertyFamily.Statistics))
        {
          // The lowest array rank wins when several statistics variants match the type with or
          // without its inherited modifiers.
          var statisticsProperty = StatisticsProperties.Where(p => p.IsApplicable(type) || p.IsApplicable(baseType)).OrderBy(p => p.Type.ArrayRank).FirstOrDefault();
          if (!statisticsProperty.IsEmpty)
          {
            yield return statisticsProperty.GetProperty(baseType);
            allowedSubPropertiesFamily &= ~OutputPropertyFamily.Statistics;
          }
          else if (type.ArrayRank > 1)
          {
            // Types with rank above one drop Statistics even when nothing matched, so the nested
            // passes never look for it.
            allowedSubPropertiesFamily &= ~OutputPropertyFamily.Statistics;
          }
        }

        if (allowedSubPropertiesFamily.HasFlag(OutputPropertyFamily.TypeFields))
        {
          foreach (var prop in EnumerateStructProperties(baseType).Where(p => p.IsApplicable(baseType)))
          {
            yield return prop.ApplyPattern(inheritedPostfix);
            allowedSubPropertiesFamily &= ~OutputPropertyFamily.TypeFields;
          }
        }
        var nullable = baseType.IsNillable;
        // Only nillable types and rank-one arrays are expanded into their inner type's properties.
        var array = baseType.IsArray && baseType.ArrayRank < 2;
        if (nullable || array)
        {
          // The inner passes inherit whatever families remain, except the array and nil
          // extensions, which apply only at the outer level.
          var rejectedForElementFamily = allowedSubPropertiesFamily & ~(OutputPropertyFamily.ArrayExtensions | OutputPropertyFamily.NilExtensions);
          var rejectedForArrayFamily = rejectedForElementFamily;
          if (nullable)
            rejectedForArrayFamily &= ~(OutputPropertyFamily.NilExtensions | OutputPropertyFamily.TypeFields | OutputPropertyFamily.Extension);
          // Passing null turns a branch off, since GetProperties yields nothing for a null type.
          var elementProperties = GetProperties(nullable ? baseType.GetBasicType() : null, rejectedForElementFamily, DataTypePattern.Empty);
          var arrayProperties = GetProperties(array ? baseType.StripArrayLevels(1) : null, rejectedForArrayFamily, DataTypePattern.Empty);

          // Mixed-kind results are dropped: conditional-typed properties under an optional base,
          // and optional-typed ones under a conditional base.
          var combinedProperties = elementProperties.Concat(arrayProperties).Where(p => (!baseType.IsOptional || !p.Type.IsConditional) && (!baseType.IsConditional || !p.Type.IsOptional));
          // Duplicates are judged by name alone, and the first occurrence wins. Element properties
          // come first, so they take precedence over array properties with the same name.
          foreach (var prop in combinedProperties.Distinct(OutputPropertyNameComparer.Default))
          {
            var basicModifiers = DataTypePattern.Complement(prop.Usage.CoreModifierPattern, baseType.CoreModifierPattern);
            // Status and statistics properties are passed through unchanged. All others get the
            // base type's leftover modifiers, followed by the inherited postfix.
            if (prop.Family == OutputPropertyFamily.Status || prop.Family == OutputPropertyFamily.Statistics)
              yield return prop;
            else
              yield return prop.ApplyPattern(basicModifiers.Append(inheritedPostfix));
          }
        }
        // Status checks use the full type rather than the trimmed one. ElementStatus is tested
        // against the basic type.
        if (allowedSubPropertiesFamily.HasFlag(OutputPropertyFamily.Status))
        {
          if (OutputProperty.Status.IsApplicable(type))
            yield return OutputProperty.Status;
          if (OutputProperty.ElementStatus.IsApplicable(type.GetBasicType()))
          {
            var elementStatus = OutputProperty.ElementStatus;
            // ElementStatus is given an optional or conditional type to match the outer type,
            // unless its own type already has the other kind.
            if (type.IsOptional && !elementStatus.Type.IsConditional)
              yield return new OutputProperty(elementStatus, elementStatus.Type.MakeOptionalType(), elementStatus.Family, elementStatus.Flags);
            else if (type.IsConditional && !elementStatus.Type.IsOptional)
              yield return new OutputProperty(elementStatus, elementStatus.Type.MakeConditionalType(), elementStatus.Family, elementStatus.Flags);
            else
              yield return elementStatus;
          }
          if (OutputProperty.StatusStats.IsApplicable(type))
            yield return OutputProperty.StatusStats;
        }
      }

      /// <summary>
      /// Accepts fields whose root kind is bool, int, float, string, typedef or list. Conditional
      /// and optional wrappers are unwrapped recursively, so an optional of a conditional INT is
      /// accepted. Any other kind is rejected.
      /// </summary>
      internal static bool IsSupportedFieldType(Garmetra.Type _type)
      {
        switch (_type.GetRootType().Kind)
        {
          case TypeKind.BOOL:
          case TypeKind.INT:
          case TypeKind.FLOAT:
          case TypeKind.STRING:
          case TypeKind.TYPEDEF:
          case TypeKind.LIST:
            return true;
          case TypeKind.CONDITIONAL:
            return IsSupportedFieldType(_type.GetRootType().asConditionalType().ItemType);
          case TypeKind.OPTIONAL:
            return IsSupportedFieldType(_type.GetRootType().asOptionalType().ItemType);
          default:
            return false;
        }
      }

      readonly OutputProperty[] subProperties;
      readonly PinDataType type;
      /// <summary>
      /// Starts before the first entry. Until MoveNext is called, and once it passes the end,
      /// ElementAtOrDefault returns the default property.
      /// </summary>
      int index = -1;
      public PortPropertyName PropertyName { get; }
      public OutputPropertyFamily AllowedSubPropertiesFamily { get; }

      public OutputProperty Current => subProperties.ElementAtOrDefault(index);
      public DataTypePattern Modifier { get; }

      object IEnumerator.Current => Current;

      void IDisposable.Dispose()
      {
      }

      public bool MoveNext()
      {
        ++index;
        // The index keeps increasing after the end, so repeated calls keep returning false.
        return index < subProperties.Length;
      }

      public void Reset()
      {
        index = -1;
      }
    }
  }

  /// <summary>
  /// Treats two properties as equal when their names match exactly with an ordinal comparison,
  /// ignoring type and family. Two null names are equal, and a null name hashes to 0.
  /// </summary>
  class OutputPropertyNameComparer : EqualityComparer<OutputProperty>
  {
    public static OutputPropertyNameComparer Default { get; } = new OutputPropertyNameComparer();

    OutputPropertyNameComparer()
    {
    }

    public override bool Equals(OutputProperty x, OutputProperty y)
    {
      return String.Equals(x.Name, y.Name);
    }

    public override int GetHashCode(OutputProperty obj)
    {
      return obj.Name?.GetHashCode() ?? 0;
    }
  }
}
