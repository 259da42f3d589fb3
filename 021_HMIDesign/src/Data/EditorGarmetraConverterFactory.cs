/*
 * Resolves a converter for a type by looking first in a table of editor-specific converters and
 * then, for any type missing from it, in GarmetraConverterFactory. The static constructor builds
 * the table once. Each key is the type that the converter itself reports through GetConverterType,
 * so registration order decides which converter is kept when two report the same type.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using HMI.Controls;
using HMI.Data;
using HMI.Design.Data.EditorConverters;

namespace HMI.Design.Data
{
  /// <summary>
  /// Deliver custom converter from <see cref="System.Type"/> to <see cref="IGarmetraConverter"/>. Specific for editor.
  /// </summary>
  internal static class EditorGarmetraConverterFactory
  {
    /// <summary>
    /// Filled only during static initialization and only read afterwards by GetConverter.
    /// </summary>
    static private readonly Dictionary<Type, IGarmetraConverter> editorConverters;

    static EditorGarmetraConverterFactory()
    {
      editorConverters = new Dictionary<Type, IGarmetraConverter>();
      Add(new FontGarmetraConverter());
      Add(new AnchorGarmetraEditor());
      Add(new GenericClassConverter(typeof(FlatButtonAppearance)));
      Add(new GenericClassConverter(typeof(View3DBox.ViewState)));
      Add(new GenericClassCollectionGarmetraConverter<DetailedListViewColumnsCollection, DetailedListViewColumn>(new GenericClassConverter(typeof(DetailedListViewColumn))));
      Add(new GenericClassCollectionGarmetraConverter<ProfileBox.ProfileBoxLimitsCollection, ProfileBox.ProfileBoxLimit>(new GenericClassConverter(typeof(ProfileBox.ProfileBoxLimit))));
    }

    private static void Add(IGarmetraConverter extraConverter)
    {
      Type type = extraConverter.GetConverterType();

      // A later converter that reports an already registered type is dropped without notice, so
      // the earliest Add call for a type wins.
      if (!editorConverters.ContainsKey(type))
      {
        editorConverters.Add(type, extraConverter);
      }
    }

    /// <summary>
    /// Finds IGarmetraConvert given the Type
    /// </summary>
    /// <param name="type">User type.</param>
    /// <returns>Instance of <see cref="IGarmetraConverter"/></returns>
    public static IGarmetraConverter GetConverter(Type type)
    {
      IGarmetraConverter result;

      if (editorConverters.TryGetValue(type, out result))
        return result;

      return GarmetraConverterFactory.GetConverter(type);
    }
  }
}
