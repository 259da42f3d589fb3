/*
 * Keeps a process-wide registry of user-defined types, each tied to either a program module or a
 * library path, and keeps three stores in step: the private list here, the Garmetra type
 * environment, and the VerificationContext used for expressions. Adding validates every type first
 * and then registers it in the environment and the context before it is stored in the list.
 * Removing drops types from the list and the environment, then rebuilds the whole context from
 * whatever types remain. The FromGarmetra methods turn serialized TypeDef lists into module or
 * library types, and ToGarmetra writes them back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TallaRo;
using WelreVio.Expressions;
using WelreVio.Program;

namespace WelreVio.Repository
{
  public static class UserTypeRepository
  {
    /// <summary>
    /// Single shared store for all callers; membership here is what the Has, Get and Remove methods
    /// consult.
    /// </summary>
    private static readonly List<UserType> _types = new List<UserType>();

    public static bool HasUserType(UserType type)
    {
      return _types.Contains(type);
    }

    /// <summary>
    /// Name matching ignores case under the invariant culture, so "Point" and "POINT" count as the
    /// same type; GetUserType uses the same rule.
    /// </summary>
    public static bool HasUserType(string typeName)
    {
      return _types.Any(ut => String.Compare(ut.Name, typeName, StringComparison.InvariantCultureIgnoreCase) == 0);
    }

    public static bool HasUserTypes()
    {
      return (_types.Count > 0);
    }

    public static bool HasLibraryUserTypes()
    {
      return _types.Any(ut => ut is LibraryUserType);
    }

    public static bool HasLibraryUserTypes(string libraryPath)
    {
      return _types.Any(ut => ut is LibraryUserType && ((LibraryUserType)ut).LibraryPath == libraryPath);
    }

    public static bool HasModuleUserTypes()
    {
      return _types.Any(ut => ut is ModuleUserType);
    }

    /// <summary>
    /// Modules are matched by Name rather than by reference, so a different ProgramModule instance
    /// with the same name selects the same types.
    /// </summary>
    public static bool HasModuleUserTypes(ProgramModule module)
    {
      return _types.Any(ut => ut is ModuleUserType && ((ModuleUserType)ut).Module.Name == module.Name);
    }

    public static UserType GetUserType(string typeName)
    {
      return _types.Find(ut => String.Compare(ut.Name, typeName, StringComparison.InvariantCultureIgnoreCase) == 0);
    }

    /// <summary>
    /// The result is a lazy projection over the live list, not a copy; Remove relies on
    /// snapshotting it before mutating.
    /// </summary>
    public static IEnumerable<UserType> GetUserTypes()
    {
      return _types.Select(ut => ut);
    }

    public static IEnumerable<LibraryUserType> GetLibraryUserTypes()
    {
      return _types.OfType<LibraryUserType>();
    }

    public static IEnumerable<LibraryUserType> GetLibraryUserTypes(string libraryPath)
    {
      return _types.OfType<LibraryUserType>().Where(ut => ut.LibraryPath == libraryPath);
    }

    public static IEnumerable<ModuleUserType> GetModuleUserTypes()
    {
      return _types.OfType<ModuleUserType>();
    }

    public static IEnumerable<ModuleUserType> GetModuleUserTypes(ProgramModule module)
    {
      return _types.OfType<ModuleUserType>().Where(ut => ut.Module.Name == module.Name);
    }

    public static IEnumerable<string> GetUserTypeNames()
    {
      return _types.Select(ut => ut.Name);
    }

    public static IEnumerable<string> GetLibraryUserTypeNames()
    {
      return _types.Where(ut => ut is LibraryUserType).Select(ut => ut.Name);
    }

    public static IEnumerable<string> GetLibraryUserTypeNames(string libraryPath)
    {
      return _types.Where(ut => ut is LibraryUserType && ((LibraryUserType)ut).LibraryPath == libraryPath).Select(ut => ut.Name);
    }

    public static IEnumerable<string> GetModuleUserTypeNames()
    {
      return _types.Where(ut => ut is ModuleUserType).Select(ut => ut.Name);
    }

    public static IEnumerable<string> GetModuleUserTypeNames(ProgramModule module)
    {
      return _types.Where(ut => ut is ModuleUserType && ((ModuleUserType)ut).Module.Name == module.Name).Select(ut => ut.Name);
    }

    /// <summary>
    /// Each type is removed from the environment one by one, and then the environment's own
    /// user-type bulk removal is also called.
    /// </summary>
    public static void RemoveUserTypes()
    {
      Remove(GetUserTypes());
      Garmetra.Type.Env.RemoveUserTypes();
    }

    public static void RemoveLibraryUserTypes()
    {
      Remove(GetLibraryUserTypes());
    }

    public static void RemoveLibraryUserTypes(string libraryPath)
    {
      Remove(GetLibraryUserTypes(libraryPath));
    }

    public static void RemoveModuleUserTypes()
    {
      Remove(GetModuleUserTypes());
    }

    public static void RemoveModuleUserTypes(ProgramModule module)
    {
      Remove(GetModuleUserTypes(module));
    }

    /// <summary>
    /// Null or unregistered types are skipped silently, so passing the same type twice to Remove
    /// does no harm.
    /// </summary>
    private static void InternalRemove(UserType type)
    {
      if (type == null)
        return;

      if (!_types.Contains(type))
        return;

      _types.Remove(type);
      Garmetra.Type.Env.RemoveUserType(type.Name);
    }

    /// <summary>
    /// The input is copied with ToList first, because the Get methods return queries over _types,
    /// and enumerating those while removing would modify the list mid-iteration.
    /// </summary>
    public static void Remove(IEnumerable<UserType> types)
    {
      if (types == null)
        return;

      foreach (UserType type in types.ToList())
      {
        InternalRemove(type);
      }
      // The context is refreshed once per batch rather than once per type.
      RefreshExpressionsEnvironment();
    }

    public static void Remove(UserType type)
    {
      InternalRemove(type);
      RefreshExpressionsEnvironment();
    }

    public static void ChangeUserTypeUses(UserType oldType, UserType newType)
    {
      if (oldType == null)
        throw new ArgumentNullException("oldType");

      if (newType == null)
        throw new ArgumentNullException("newType");

      // After the environment is updated, union types from modules are patched directly, because
      // their member type names are stored as strings inside the union's list.
      Garmetra.Type.Env.ChangeUserTypeUses(oldType.Name, newType.Name);
      foreach (var item in _types)
      {
        ModuleUserType moduleUserType = item as ModuleUserType;
        if (moduleUserType != null && moduleUserType.Kind == Garmetra.TypeKind.UNION)
        {
          Garmetra.List typesList = moduleUserType.Base.asUnion().Value.asList();
          for (int i = 0; i < typesList.Count; i++)
          {
            // The member's type name object is changed in place, so the union's Base value sees
            // the new name; only the last occurrence of the old name in the string is replaced.
            Garmetra.String typeName = typesList[i].asStruct()["Type"].asUnion().Value.asString();
            if (UserType.IsRelatedTypeName(typeName.Value, oldType.Name))
              typeName.Value = typeName.Value.ReplaceLast(oldType.Name, newType.Name);
          }
        }
      }
    }

    public static void AddModuleUserTypes(Garmetra.List types, ProgramModule module)
    {
      Add(FromGarmetraModule(types, module));
    }

    public static void AddLibraryUserTypes(Garmetra.List types, string libraryPath)
    {
      Add(FromGarmetraLibrary(types, libraryPath));
    }

    /// <summary>
    /// All types are checked before any is registered, so one invalid or already-existing name
    /// rejects the whole batch and leaves every store unchanged; a null list from the FromGarmetra
    /// methods ends up here as ArgumentNullException.
    /// </summary>
    public static void Add(IEnumerable<UserType> types)
    {
      if (types == null)
        throw new ArgumentNullException("types");

      List<UserType> sortedTypes = SortUserTypesInUsageOrder(types);

      foreach (UserType type in sortedTypes)
      {
        if (!type.IsValid)
          throw new ArgumentException("Type '" + type.Name + "' is not valid. " + type.GetTypeInvalidReason());

        if (HasUserType(type.Name))
          throw new ArgumentException(String.Format("Type '{0}' already exists", type.Name));
      }

      // Registration follows the dependency-sorted order so that a struct's field types are
      // defined before the struct itself; the list below still receives the types in the caller's
      // order.
      foreach (UserType type in sortedTypes)
      {
        VerificationContext.AddUserType(type.Name, DataHelper.SerializeGarmetra(Garmetra.Type.WriteTypeToData(type.Type)));
        Garmetra.Type.Env.AddTypeDef(type.Name, type.Type);
      }
      _types.AddRange(types);
    }

    public static void Add(UserType type)
    {
      if (type == null)
        throw new ArgumentNullException("type");

      if (!type.IsValid)
        throw new ArgumentException(String.Format("Type '{0}' is not valid", type.Name));

      if (HasUserType(type.Name))
        throw new ArgumentException(String.Format("Type '{0}' already exists", type.Name));

      VerificationContext.AddUserType(type.Name, DataHelper.SerializeGarmetra(Garmetra.Type.WriteTypeToData(type.Type)));
      Garmetra.Type.Env.AddTypeDef(type.Name, type.Type);
      _types.Add(type);
    }

    /// <summary>
    /// Each entry is a TypeDef struct holding Name and BaseType, which is the same shape that
    /// FromGarmetraModule and FromGarmetraLibrary read back.
    /// </summary>
    public static Garmetra.List ToGarmetra(IEnumerable<UserType> types)
    {
      Garmetra.List result = new Garmetra.List("TypeDef");

      foreach (UserType type in types)
      {
        Garmetra.Struct type_struct = new Garmetra.Struct(Garmetra.Type.Env.GetType("TypeDef"));
        type_struct["Name"].asString().Value = type.Name;
        type_struct.SetField("BaseType", type.Base);
        result.Add(type_struct);
      }

      return result;
    }

    public static IEnumerable<UserType> FromGarmetraModule(Garmetra.List serializedTypes, ProgramModule module)
    {
      if (serializedTypes == null)
        return null;

      List<UserType> types = new List<UserType>();
      for (int i = 0; i < serializedTypes.Count; i++)
      {
        Garmetra.Struct serializedType = serializedTypes[i].asStruct();
        types.Add(new ModuleUserType(serializedType["Name"].asString().Value, serializedType["BaseType"].asUnion(), module));
      }
      return types;
    }

    public static IEnumerable<UserType> FromGarmetraLibrary(Garmetra.List serializedTypes, string libraryPath)
    {
      if (serializedTypes == null)
        return null;

      List<UserType> types = new List<UserType>();
      for (int i = 0; i < serializedTypes.Count; i++)
      {
        Garmetra.Struct serializedType = serializedTypes[i].asStruct();
        types.Add(new LibraryUserType(serializedType["Name"].asString().Value, serializedType["BaseType"].asUnion(), libraryPath));
      }
      return types;
    }

    /// <summary>
    /// Repeated passes move a type to the output once it is not a struct, or once every field's
    /// core type is already in the output, is a registered library type, or is a valid non-grouping
    /// built-in. For example, with input [A, B], where A has a field of type B and B has only
    /// built-in fields, the first pass adds B, the second adds A, and the third adds nothing and
    /// stops.
    /// </summary>
    private static List<UserType> SortUserTypesInUsageOrder(IEnumerable<UserType> types)
    {
      List<UserType> inputTypes = new List<UserType>(types);
      List<UserType> outputTypes = new List<UserType>();
      List<LibraryUserType> libraryTypes = GetLibraryUserTypes().ToList();
      bool isAnyTypeAdded;

      do
      {
        isAnyTypeAdded = false;
        foreach (UserType type in inputTypes)
        {
          Garmetra.List typesList = type.Base.Value.asList();
          bool allFieldTypesDefinedBefore = true;
          if (type.Base.TypeName == "StructType")
          {
            // The check stops at the first field whose type is not yet available.
            for (int i = 0; i < typesList.Count && allFieldTypesDefinedBefore; i++)
            {
              string fieldName = typesList[i].asStruct()["Name"].asString().Value;
              PinDataType fieldType = new PinDataType(typesList[i].asStruct()["Type"].asUnion().Value.asString().Value);
              string coreFieldType = fieldType.GetCoreTypeName();

              // Names are compared here with exact, case-sensitive equality.
              bool isDefinedUserType = outputTypes.Any(ut => ut.Name == coreFieldType);
              bool isDefinedLibraryType = libraryTypes.Any(ut => ut.Name == coreFieldType);
              bool isCoreType = (fieldType.IsValid && !fieldType.ToGarmetraType().GetSetting(Garmetra.TypeSettings.ISGROUPING));
              allFieldTypesDefinedBefore = isDefinedUserType || isDefinedLibraryType || isCoreType;
            }
          }
          if (allFieldTypesDefinedBefore)
          {
            // The output grows during a pass, so a type later in the same pass can already depend
            // on one added earlier in it.
            outputTypes.Add(type);
            isAnyTypeAdded = true;
          }
        }
        inputTypes = inputTypes.Except(outputTypes).ToList();
      } while (isAnyTypeAdded == true);

      // Types that never became ready, such as ones whose field types refer to each other, are
      // appended in input order so that validation and registration still see them.
      outputTypes.AddRange(types.Except(outputTypes));
      return outputTypes;
    }

    /// <summary>
    /// The context is cleared and refilled in list order, using the same serialization as Add.
    /// </summary>
    private static void RefreshExpressionsEnvironment()
    {
      VerificationContext.RemoveUserTypes();
      foreach (UserType type in _types)
        VerificationContext.AddUserType(type.Name, DataHelper.SerializeGarmetra(Garmetra.Type.WriteTypeToData(type.Type)));
    }
  }
}
