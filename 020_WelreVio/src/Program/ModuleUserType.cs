/*
 * A user type bound to a ProgramModule. It requires the module for validity and adds two checks
 * over the direct fields of a struct type. IsContainedInSingleModule asks whether every field's
 * core type name is a non-internal built-in name, a user type of this module, or a library user
 * type. ContainsAnyModuleUserType asks whether any field resolves to a ModuleUserType. Both checks
 * return false for a null Type or Module and for any exception, and both return true for
 * non-struct kinds.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using WelreVio.Repository;

namespace WelreVio.Program
{
    public class ModuleUserType : UserType
    {
        public ProgramModule Module { get; private set; }

        public ProgramModel ParentModel => Module.ParentProgram;

        /// <summary>
        /// An object built with the parameterless constructor reports invalid, because its Module
        /// stays null.
        /// </summary>
        public override bool IsValid => base.IsValid && Module != null;

        public bool IsContainedInSingleModule
        {
            get
            {
                if (Type == null)
                    return false;
                if (Module == null)
                    return false;
                try
                {
                    // Only structs have fields to check, so any other kind counts as contained.
                    if (Kind != Garmetra.TypeKind.STRUCT)
                        return true;

                    // This list is the set of names a field may use. Only direct fields are
                    // compared against it; fields of nested structs are not.
                    List<string> availableNames = PinDataTypesHelper.GetNonInternalGarmetraTypeNames(false).Concat(UserTypeRepository.GetModuleUserTypeNames(Module)).Concat(UserTypeRepository.GetLibraryUserTypeNames()).Distinct().ToList();

                    Garmetra.StructType structType = Type.GetRootType().asStructType();
                    for (int i = 0; i < structType.FieldCount; i++)
                    {
                        Garmetra.Type type = structType.GetFieldType(i);
                        string typename = new PinDataType(type.Name).GetCoreTypeName();
                        if (!availableNames.Contains(typename))
                            return false;
                    }
                }
                catch (Exception)
                {
                    // Any exception thrown while inspecting the type counts as not contained.
                    return false;
                }

                return true;
            }
        }

        public bool ContainsAnyModuleUserType
        {
            get
            {
                if (Type == null)
                    return false;
                if (Module == null)
                    return false;

                try
                {
                    // A non-struct kind reports true without any inspection, while a struct with
                    // no matching field falls through to false.
                    if (Kind != Garmetra.TypeKind.STRUCT)
                        return true;

                    Garmetra.StructType structType = Type.GetRootType().asStructType();

                    for (int i = 0; i < structType.FieldCount; i++)
                    {
                        Garmetra.Type type = structType.GetFieldType(i);
                        string typename = new PinDataType(type.Name).GetCoreTypeName();
                        // The field type is looked up by its core name. A user type of any module,
                        // not only this one, makes the result true.
                        var userType = UserTypeRepository.GetUserType(typename);
                        if (userType is ModuleUserType)
                            return true;
                    }
                }
                catch (Exception)
                {
                    return false;
                }

                return false;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        protected override string DebuggerDisplay =>
            string.Format("{0}, Module=\"{1}\"", base.DebuggerDisplay, Module?.Name ?? "-");

        /// <summary>
        /// The module is required: a null module throws before anything is stored.
        /// </summary>
        public ModuleUserType(string name, Garmetra.Union @base, ProgramModule module)
            : base(name, @base)
        {
            if (module == null)
                throw new ArgumentNullException(nameof(module));
            Module = module;
        }

        public ModuleUserType()
        {
        }
    }
}
