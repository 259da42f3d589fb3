using System;
using System.Collections.Generic;

namespace WelreVio.Program.Linq
{
  using System.Linq;
  /// <summary>
  /// Static class containing usefull extension method for program model elements.
  /// </summary>
  public static class ProgramModelExtensions
  {
    /// <summary>
    /// List of type names that should be displayed in the compact mode.
    /// </summary>
    private static readonly string[] SecondaryTypesInCompactMode = new string[] { "Point2D", "Location", "Profile", "Pixel", "Hash", "Point3D" };

    /// <summary>
    /// Determines whether intentified program port should be synchronized with its type definition.
    /// </summary>
    /// <param name="port">Port to check.</param>
    /// <returns><c>True</c> if port should be synchronized with its type definition.</returns>
    public static bool IsArraySyncApplicable(this Port port)
    {
      // Only the validity of the port is checked; every valid port counts as applicable.
      if (port == null)
      {
        throw new ArgumentNullException(nameof(port));
      }

      if (!port.IsValid)
      {
        // Do not synchronize invalid ports because it doesn't make sense.
        return false;
      }

      return true;
    }

    /// <summary>
    /// Determines whether array sync should reset variant's port definitions.
    /// </summary>
    /// <param name="variant">Variant to check.</param>
    /// <returns>True if variant's port definitions should be synchronized with its type definition.</returns>
    public static bool IsArraySyncApplicable(this MacrofilterVariant variant)
    {
      if (variant == null)
      {
        throw new ArgumentNullException(nameof(variant));
      }

      // One invalid instance is enough to exclude the whole variant.
      if (variant.Instances.Any(instance => !instance.IsValid))
      {
        // Do not synchronize if some instances are invalid because it doesn't make sense.
        return false;
      }

      return true;
    }

    /// <summary>
    /// Determines if port of given type converted to string can be displayed as primary.
    /// </summary>
    /// <param name="type">Type to check.</param>
    /// <returns>
    /// <c>True</c> if port of given type converted to string can be displayed as primary.
    /// </returns>
    public static bool IsTypeDisplayedAsPrimary(this PinDataType type)
    {
      string baseName = type.GetCoreTypeName();
      // A type unknown to the type environment is displayed as primary.
      if (!Garmetra.Type.Env.HasType(baseName))
      {
        return true;
      }

      // Classifies by the root type, so derived types follow their root's kind.
      Garmetra.Type baseType = Garmetra.Type.Env.GetType(baseName).GetRootType();
      if (baseType.Kind == Garmetra.TypeKind.STRUCT || baseType.Kind == Garmetra.TypeKind.LIST ||
        baseType.GetSetting(Garmetra.TypeSettings.HIDDEN_FIELDS))
      {
        return false;
      }

      // Names listed for compact mode are secondary even when their kind is not excluded above.
      if (SecondaryTypesInCompactMode.Contains(baseName))
      {
        return false;
      }

      return true;
    }

    /// <summary>
    /// Gets the kind of port depending on its datatype in the compact mode.
    /// </summary>
    /// <param name="port">The port.</param>
    /// <returns>Kind of port.</returns>
    public static PortConnectorType GetPortType(this Port port)
    {
      // Null falls back to primary instead of throwing.
      if (port == null)
      {
        return PortConnectorType.Primary;
      }

      if (!port.IsValid)
      {
        // An invalid port takes its kind from the valid port at the other end: the source for an
        // input, the first connection's destination for an output.
        if (port is GarmetraTypedInput typedInput && port.IsConnected)
        {
          OutputPort sourcePort = typedInput.Connection.SourcePort;
          if (sourcePort.IsValid)
          {
            return GetPortType(sourcePort);
          }
        }
        else if (port is FilterInstanceOutput output && port.IsConnected)
        {
          InputPort destinationPort = output.Connections[0].DestinationPort;

          if (destinationPort.IsValid)
          {
            return GetPortType(destinationPort);
          }
        }

        // An invalid port without a valid peer is shown as primary.
        return PortConnectorType.Primary;
      }

      // Generic types are not yet concrete, so they are not classified by type.
      if (port.DataType.IsGeneric)
      {
        return PortConnectorType.Primary;
      }

      return IsTypeDisplayedAsPrimary(port.DataType)
        ? PortConnectorType.Primary
        : PortConnectorType.Secondary;
    }


    /// <summary>
    /// Gets all instance input and outputs of a macrofilter.
    /// </summary>
    /// <param name="variant">The variant.</param>
    /// <returns>All input and outputs.</returns>
    public static IEnumerable<Port> GetAllPorts(this MacrofilterVariant variant)
    {
      // Yields in layout order: variant inputs, register starts, each instance's inputs then
      // outputs, register ends, variant outputs.
      foreach (var input in variant.Inputs)
      {
        yield return input;
      }

      foreach (var input in variant.RegisterStartPorts)
      {
        yield return input;
      }

      foreach (var instance in variant.Instances)
      {
        foreach (var input in instance.Inputs)
        {
          yield return input;
        }

        foreach (var output in instance.Outputs)
        {
          yield return output;
        }
      }

      foreach (var input in variant.RegisterEndPorts)
      {
        yield return input;
      }

      foreach (var output in variant.Outputs)
      {
        yield return output;
      }
    }

    /// <summary>
    /// Walks called macrofilters depth-first; the shared list marks visited ones, so recursive or
    /// repeated calls are yielded once and the walk ends.
    /// </summary>
    private static IEnumerable<Macrofilter> GetCalledMacrofilters(Macrofilter macrofilter,
      List<Macrofilter> cachedMacrofilters = null)
    {
      if (cachedMacrofilters == null)
      {
        cachedMacrofilters = new List<Macrofilter>();
      }

      // The starting macrofilter is marked before its callees are visited, so a call back to it is
      // not yielded.
      cachedMacrofilters.Add(macrofilter);

      // Includes instances with initialization and only macro filter kinds.
      foreach (Macrofilter calledMacro in macrofilter.Variants.SelectMany(v => v.InstancesWithInitialization)
        .Where(instance => instance.FilterType.FilterKind == WelreVio.Repository.FilterKind.MacroFilter)
        .Select(instance => instance.FilterType as Macrofilter))
      {
        if (!cachedMacrofilters.Contains(calledMacro))
        {
          yield return calledMacro;
          foreach (Macrofilter callChildMacro in GetCalledMacrofilters(calledMacro, cachedMacrofilters))
          {
            yield return callChildMacro;
          }
        }
      }
    }

    /// <summary>
    /// Determines whether authored macrofilter exists in current program tree.
    /// </summary>
    /// <param name="macrofilter">The macrofilter (must be authored in program).</param>
    /// <returns>True if macrofilter is in current program tree.</returns>
    public static bool IsMacroInStartMacrofilterTree(this Macrofilter macrofilter)
    {
      // The start macrofilter itself is never yielded by the walk, so this is false for the start
      // macrofilter.
      return GetCalledMacrofilters(macrofilter.ParentProgram.StartMacrofilter).Contains(macrofilter);
    }

    /// <summary>
    /// Determines whether filter instance is disabled by compatible studio version (for now true when Lite version is used).
    /// </summary>
    /// <param name="instance">Filter instance.</param>
    /// <returns>True if it is disabled in that case.</returns>
    public static bool IsDisabledByStudioVersion(this FilterInstance instance)
    {
      // A null instance or a non-native filter type gives false.
      WelreVio.Repository.NativeFilterRepoItem type = instance?.FilterType as WelreVio.Repository.NativeFilterRepoItem;
      return (type != null && type.IsDisabledInLite);
    }
  }
}
