/*
 * Lets old avdata layouts be read by swapping entries in the Garmetra type registry and then
 * copying the read values into the current layouts. The static constructor captures clones of the
 * current EdgeModel, GrayModel, CoordinateSystem2D and Profile types and builds older variants.
 * Each variant is tagged with the version at which it became obsolete and sometimes with a range
 * of versions that are already compatible. InjectGarmetraType registers the variant chosen for a
 * file version, RevertInjections puts the captured current types back, and MoveData with
 * MoveStructData rebuilds data field by field in the target type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace WelreVio.BackwardCompatibility
{
    /// <summary>
    /// Temporarily replaces registered Garmetra types with older layouts so old files can be read.
    /// MoveData then copies the values into the current layouts.
    /// </summary>
    internal class GarmetraInjector
    {
        /// <summary>
        /// Files below ObsoleteVersion need this layout unless their version lies in the inclusive
        /// MinMergeVersion to MaxMergeVersion range; that range applies only when both bounds are
        /// set.
        /// </summary>
        private class VersionedGarmetraType
        {
            public Version ObsoleteVersion;
            public Version MinMergeVersion;
            public Version MaxMergeVersion;
            public Garmetra.Type Type;
            public string Name;
        }

        /// <summary>
        /// types holds obsolete layouts, currentVersionTypes the current snapshots used when
        /// reverting, and currentlyInjectedTypeNames the names swapped since the last revert,
        /// possibly with repeats.
        /// </summary>
        private static List<VersionedGarmetraType> types = new List<VersionedGarmetraType>();
        private static List<VersionedGarmetraType> currentVersionTypes = new List<VersionedGarmetraType>();
        private static List<string> currentlyInjectedTypeNames = new List<string>();

        /// <summary>
        /// SetCoordinateSystemTypes must run before SetModelTypes, which injects the old
        /// CoordinateSystem2D layout and needs its current snapshot to revert it.
        /// </summary>
        static GarmetraInjector()
        {
            SetCoordinateSystemTypes();
            SetModelTypes();
            SetProfileTypes();
        }

        /// <summary>
        /// Clones the type as registered now, before any injection, so a revert restores this
        /// snapshot.
        /// </summary>
        private static void AddCurrentVersionType(string name)
        {
            currentVersionTypes.Add(new VersionedGarmetraType
            {
                ObsoleteVersion = AVSItem.UpToDateVersion,
                Type = Garmetra.Type.Env.GetType(name).Clone(),
                Name = name
            });
        }

        private static void AddObsoleteType(Version obsoleteVersion, string name, Garmetra.Type type)
        {
            types.Add(new VersionedGarmetraType { ObsoleteVersion = obsoleteVersion, Type = type, Name = name });
        }

        /// <summary>
        /// Drops MaxTemplateWidth and MaxTemplateHeight from the struct under the typedef, giving
        /// the layout used below MaxModelSizeVersion.
        /// </summary>
        private static Garmetra.TypeDef CloneWithoutMaxTemplateSize(string name)
        {
            Garmetra.TypeDef model = Garmetra.Type.Env.GetType(name).Clone().asTypeDef();
            Garmetra.StructType fields = model.GetBaseType().asStructType();
            fields.RemoveField("MaxTemplateWidth");
            fields.RemoveField("MaxTemplateHeight");
            return model;
        }

        private static void SetModelTypes()
        {
            AddCurrentVersionType("EdgeModel");
            AddCurrentVersionType("GrayModel");

            AddObsoleteType(AVSItem.MaxModelSizeVersion, "EdgeModel", CloneWithoutMaxTemplateSize("EdgeModel"));
            AddObsoleteType(AVSItem.MaxModelSizeVersion, "GrayModel", CloneWithoutMaxTemplateSize("GrayModel"));

            //Models older than single scaled transform use the old coordinate system layout
            Version singleScaled = AVSItem.SingleScaledTransformVersion;
            // 3.2.1001 is one build below SingleScaledTransformVersion, so the old
            // CoordinateSystem2D layout is picked and stays registered until the revert below.
            InjectGarmetraType("CoordinateSystem2D", new Version(singleScaled.Major, singleScaled.Minor, singleScaled.Build - 1));

            // These clones are made while the older CoordinateSystem2D layout is registered.
            Garmetra.TypeDef edgeModel = CloneWithoutMaxTemplateSize("EdgeModel");
            Garmetra.TypeDef grayModel = CloneWithoutMaxTemplateSize("GrayModel");
            // With this merge range, a file from 3.2.1002 to 3.2.1011 inclusive is not sent to
            // these entries.
            types.Add(new VersionedGarmetraType
            {
                ObsoleteVersion = AVSItem.MaxModelSizeVersion,
                MinMergeVersion = AVSItem.SingleScaledTransformVersion,
                MaxMergeVersion = AVSItem.MaxModelSizeVersion,
                Type = edgeModel,
                Name = "EdgeModel"
            });
            types.Add(new VersionedGarmetraType
            {
                ObsoleteVersion = AVSItem.MaxModelSizeVersion,
                MinMergeVersion = AVSItem.SingleScaledTransformVersion,
                MaxMergeVersion = AVSItem.MaxModelSizeVersion,
                Type = grayModel,
                Name = "GrayModel"
            });
            AddObsoleteType(AVSItem.SingleScaledTransformVersion, "EdgeModel", edgeModel);
            AddObsoleteType(AVSItem.SingleScaledTransformVersion, "GrayModel", grayModel);

            // Restores the current CoordinateSystem2D so the next clone starts from the current
            // layout.
            RevertInjections();

            // EdgeModel without ModelEdges, for versions below MaxModelEdgesVersion that are
            // outside 4.2.5 to 4.2.999.
            Garmetra.TypeDef edgeModelWithoutEdges = Garmetra.Type.Env.GetType("EdgeModel").Clone().asTypeDef();
            edgeModelWithoutEdges.GetBaseType().asStructType().RemoveField("ModelEdges");
            types.Add(new VersionedGarmetraType
            {
                ObsoleteVersion = AVSItem.MaxModelEdgesVersion,
                MaxMergeVersion = AVSItem.MaxMergedModelEdgesVersion,
                MinMergeVersion = AVSItem.MinMergedModelEdgesVersion,
                Type = edgeModelWithoutEdges,
                Name = "EdgeModel"
            });
        }

        private static void SetCoordinateSystemTypes()
        {
            AddCurrentVersionType("CoordinateSystem2D");

            Garmetra.TypeDef coordinateSystem = Garmetra.Type.Env.GetType("CoordinateSystem2D").Clone().asTypeDef();
            Garmetra.StructType fields = coordinateSystem.GetBaseType().asStructType();
            // The old layout is the current fields minus the last one, plus ScaleX and ScaleY;
            // MoveData copies ScaleX into Scale.
            fields.RemoveField(fields.FieldCount - 1);
            fields.AddField("ScaleX", Garmetra.Type.Env.GetType("Real"));
            fields.AddField("ScaleY", Garmetra.Type.Env.GetType("Real"));
            AddObsoleteType(AVSItem.SingleScaledTransformVersion, "CoordinateSystem2D", coordinateSystem);
        }

        private static void SetProfileTypes()
        {
            AddCurrentVersionType("Profile");

            // Old profiles lack XOffset and XScale; MoveData fills them with 0 and 1.
            Garmetra.TypeDef profile = Garmetra.Type.Env.GetType("Profile").Clone().asTypeDef();
            Garmetra.StructType fields = profile.GetBaseType().asStructType();
            fields.RemoveField("XOffset");
            fields.RemoveField("XScale");
            AddObsoleteType(AVSItem.TransformedProfileVersion, "Profile", profile);
        }

        /// <summary>
        /// Throws ArgumentException unless the exact name is registered. Every key containing the
        /// name as a substring is removed before the replacement is stored, so other keys that
        /// include it are dropped too.
        /// </summary>
        private static void ReplaceGarmetraType(string name, Garmetra.Type replacement)
        {
            // The registry is reached through reflection on the private "types" dictionary of
            // Garmetra.Environment. This breaks if that field is renamed.
            var registeredTypes = typeof(Garmetra.Environment)
                .GetField("types", BindingFlags.Instance | BindingFlags.NonPublic)
                .GetValue(Garmetra.Type.Env) as Dictionary<string, Garmetra.Type>;

            if (!registeredTypes.ContainsKey(name))
                throw new ArgumentException(string.Format("Invalid type to switch: '{0}'", name));

            foreach (string key in registeredTypes.Keys.Where(k => k.Contains(name)).ToArray())
                registeredTypes.Remove(key);

            registeredTypes[name] = replacement;
        }

        /// <summary>
        /// True when a file at this version needs the layout: it is below ObsoleteVersion and not
        /// inside a fully set merge range. With 3.2.1002 to 3.2.1011, version 3.2.1005 gives false
        /// and 3.1.5 gives true.
        /// </summary>
        private static bool IsVersionInvalid(Version version, VersionedGarmetraType versionedType)
        {
            if (version >= versionedType.ObsoleteVersion)
                return false;

            bool inMergedRange = versionedType.MinMergeVersion != null && versionedType.MaxMergeVersion != null
                && version >= versionedType.MinMergeVersion && version <= versionedType.MaxMergeVersion;

            return !inMergedRange;
        }

        /// <summary>
        /// Among the layouts the version needs, picks the one with the highest ObsoleteVersion;
        /// OrderBy is stable, so on a tie the entry added later wins, and a null version considers
        /// every layout of the name. For GrayModel at 3.1.5 the later-added 3.2.1011 entry with the
        /// merge range is chosen. At 3.2.1005 that range excludes it, leaving the plain 3.2.1011
        /// entry. With no match the registry is unchanged.
        /// </summary>
        public static void InjectGarmetraType(string name, Version version)
        {
            VersionedGarmetraType injected = types
                .Where(vat => vat.Name == name && (version == null || IsVersionInvalid(version, vat)))
                .OrderBy(vat => vat.ObsoleteVersion)
                .LastOrDefault();

            if (injected == null)
                return;

            currentlyInjectedTypeNames.Add(injected.Name);
            ReplaceGarmetraType(name, injected.Type);
        }

        public static void RevertInjections()
        {
            // Every name in types also has an AddCurrentVersionType entry, so First finds a
            // snapshot for each recorded name.
            foreach (string typeName in currentlyInjectedTypeNames)
            {
                Garmetra.Type currentType = currentVersionTypes.First(t => t.Name == typeName).Type;
                ReplaceGarmetraType(typeName, currentType);
            }

            // Clearing makes a second revert do nothing.
            currentlyInjectedTypeNames.Clear();
        }

        /// <summary>
        /// Rebuilds source in the shape of newDataType by recursion. Nil data and kinds not listed
        /// below come back as the same source object. Unions keep their type index, while lists,
        /// conditionals and optionals move their contents to the new item type.
        /// </summary>
        public static Garmetra.Data MoveData(Garmetra.Data source, Garmetra.Type newDataType)
        {
            if (source.IsNil)
                return source;

            switch (newDataType.Kind)
            {
                case Garmetra.TypeKind.STRUCT:
                    return MoveStructData(source.asStruct(), newDataType.asStructType());

                case Garmetra.TypeKind.UNION:
                    {
                        Garmetra.Union sourceUnion = source.asUnion();
                        Garmetra.Union union = newDataType.NewData().asUnion();
                        union.Set(sourceUnion.TypeIndex, MoveData(sourceUnion.Value, newDataType.asUnionType().GetType(sourceUnion.TypeIndex)));
                        return union;
                    }

                case Garmetra.TypeKind.LIST:
                    {
                        Garmetra.List sourceList = source.asList();
                        Garmetra.List list = newDataType.NewData().asList();
                        for (int i = 0; i < sourceList.Count; i++)
                            list.Add(MoveData(sourceList[i], list.ItemType));
                        return list;
                    }

                case Garmetra.TypeKind.CONDITIONAL:
                    {
                        Garmetra.Conditional conditional = newDataType.NewData().asConditional();
                        conditional.Value = MoveData(source.asConditional().Value, newDataType.asConditionalType().ItemType);
                        return conditional;
                    }

                case Garmetra.TypeKind.OPTIONAL:
                    {
                        Garmetra.Optional optional = newDataType.NewData().asOptional();
                        optional.Value = MoveData(source.asOptional().Value, newDataType.asOptionalType().ItemType);
                        return optional;
                    }

                case Garmetra.TypeKind.TYPEDEF:
                    {
                        // The root type does the structural copy; the name checks below then fill
                        // fields that have no source counterpart.
                        Garmetra.Data moved = MoveData(source, newDataType.GetRootType());

                        // Of the old ScaleX and ScaleY only ScaleX is kept, as the single Scale.
                        if (newDataType.Name == "CoordinateSystem2D" && source.asStruct().HasField("ScaleX"))
                        {
                            moved.asStruct()["Scale"].asReal().Value = source.asStruct()["ScaleX"].asReal().Value;
                        }
                        else if (newDataType.Name.Equals("Profile") && !source.asStruct().HasField("XScale"))
                        {
                            // Old profiles had no transform, so identity values are set here. This
                            // happens only when the source has no transform fields.
                            moved.asStruct()["XScale"].asReal().Value = 1f;
                            moved.asStruct()["XOffset"].asReal().Value = 0f;
                        }

                        return moved;
                    }

                default:
                    return source;
            }
        }

        public static Garmetra.Struct MoveStructData(Garmetra.Struct source, Garmetra.StructType newDataType)
        {
            // Fields are matched by name, not position: a target field missing from the source
            // keeps its default from NewData, and source fields absent from the target are
            // dropped. An old Profile thus gets default XOffset and XScale here before MoveData
            // sets them.
            Garmetra.Struct result = newDataType.NewData().asStruct();

            for (int i = 0; i < newDataType.FieldCount; i++)
            {
                string fieldName = newDataType.GetFieldName(i);
                if (source.HasField(fieldName))
                    result[i] = MoveData(source[fieldName], newDataType.GetFieldType(i));
            }

            return result;
        }

        /// <summary>
        /// Expects an RValue struct whose Type string names a registered type and whose Literal
        /// union holds the value; the struct is edited in place and the same instance is returned.
        /// </summary>
        internal static Garmetra.Struct MoveRValue(Garmetra.Struct rvalue)
        {
            Garmetra.Type valueType = Garmetra.Type.Env.GetType(rvalue["Type"].asString().Value);

            switch (valueType.Kind)
            {
                case Garmetra.TypeKind.LIST:
                    {
                        Garmetra.List items = rvalue["Literal"].asUnion().Value.asList();
                        for (int i = 0; i < items.Count; i++)
                        {
                            if (items[i].TypeName.Equals("RValue"))
                            {
                                Garmetra.Struct moved = MoveRValue(items[i].asStruct());
                                // Remove followed by Insert at the same index swaps the item
                                // without changing the order of the list.
                                items.Remove(i);
                                items.Insert(i, moved);
                            }
                        }
                        return rvalue;
                    }

                case Garmetra.TypeKind.TYPEDEF:
                    //Region properties were renamed to FrameWidth and FrameHeight
                    if (valueType.Name.Equals("Region") && rvalue["Literal"].asUnion().Value.TypeKind == Garmetra.TypeKind.LIST)
                    {
                        // The first field of each property struct is its name string, which is
                        // renamed in place.
                        Garmetra.List properties = rvalue["Literal"].asUnion().Value.asList();
                        for (int i = 0; i < properties.Count; i++)
                        {
                            Garmetra.String propertyName = properties[i].asStruct()[0].asString();
                            if (propertyName.Value == "Width")
                                propertyName.Value = "FrameWidth";
                            else if (propertyName.Value == "Height")
                                propertyName.Value = "FrameHeight";
                        }
                    }
                    return rvalue;

                default:
                    return rvalue;
            }
        }
    }
}
