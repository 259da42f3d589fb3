/*
 * Static helpers that give IPortAttributesContainer objects their shared attribute behaviour: a
 * background image, a coordinate system, a plugin config, and a list of PortChildrenData children,
 * which are themselves processed as containers. WriteAttributes serializes attributes into a
 * Garmetra.List. ReadAttributes parses them back, sending each entry either to the container's own
 * parser or to a child named by the parameter's suffix. Plugin config bytes live in separate files
 * handled by LoadAttributeData and SaveAttributeData, and the unique-name helpers rewrite those
 * file names. ContainersOfMacro and AllContainers list containers so callers can apply these
 * operations across a macrofilter or a whole model.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using WelreVio.Dialogs;

namespace WelreVio.Program
{
    public static class PortAttributesContainer
    {
        /// <summary>
        /// GetPortPreffix returns one of these prefixes: filter inputs, macro inputs with register
        /// start ports, and global parameters each get their own.
        /// </summary>
        public static string MacroInputPreffix = "@macroInput:";
        public static string InputPreffix = "@input:";
        public static string GlobalParameterPreffix = "@parameter:";
        /// <summary>
        /// Receives one parsed Attribute. ReadAttributes takes one parser for the container's own
        /// entries and an optional one for child entries.
        /// </summary>
        public delegate void ParserDelegate(Attribute attribute);

        /// <summary>
        /// Writes only values that are set, each using name as its parameter. The plugin config
        /// carries both its Value and its AdditionalData. Children then append their own entries.
        /// </summary>
        public static void WriteAttributes(IPortAttributesContainer source, string name, Garmetra.List attributes)
        {
            if (!string.IsNullOrEmpty(source.BackgroundImage))
                attributes.Add(Attribute.MakeStruct(AttributeType.BackgroundImage, name, source.BackgroundImage));
            if (!string.IsNullOrEmpty(source.CoordinateSystem))
                attributes.Add(Attribute.MakeStruct(AttributeType.CoordinateSystem, name, source.CoordinateSystem));
            if (source.PluginConfig != null)
                attributes.Add(Attribute.MakeStruct(AttributeType.PluginConfig, name, source.PluginConfig.Value, source.PluginConfig.AdditionalData));

            foreach (PortChildrenData childData in source.ChildrenAttributes)
                childData.WriteAttributes(attributes);
        }

        /// <summary>
        /// Replaces the destination's attributes with copies. A null source PluginConfig leaves the
        /// destination's existing PluginConfig in place.
        /// </summary>
        public static void CopyAttributesFrom(IPortAttributesContainer destination, IPortAttributesContainer source)
        {
            destination.BackgroundImage = source.BackgroundImage;
            destination.CoordinateSystem = source.CoordinateSystem;
            if (source.PluginConfig != null)
                destination.PluginConfig = source.PluginConfig.CloneDeep();
            destination.ChildrenAttributes.Clear();
            foreach (PortChildrenData child in source.ChildrenAttributes)
            {
                // Each child is rebuilt with destination as its owner instead of sharing the
                // source's child objects.
                var childClone = new PortChildrenData(child.Name, destination);
                childClone.CopyAttributesFrom(child);
                destination.ChildrenAttributes.Add(childClone);
            }
        }

        public static string GetPortPreffix(Port port)
        {
            if (port is FilterInstanceInput)
                return InputPreffix;
            if (port is MacrofilterVariantInput || port is RegisterVariantStartPort)
                return MacroInputPreffix;
            if (port is GlobalParameterPort)
                return GlobalParameterPreffix;

            // Any other port class has no prefix.
            return string.Empty;
        }

        /// <summary>
        /// Compares only the part before the first '[', case-sensitively. For example, "roi[2]"
        /// matches "roi[0]" and also "roi", but a null or empty match is never equal.
        /// </summary>
        public static bool CompareIdentifier(string identifier, string match)
        {
            if (string.IsNullOrEmpty(match))
                return false;

            string m = match;
            if (m.Contains('['))
                m = m.Substring(0, m.IndexOf('['));

            string i = identifier;
            if (i.Contains('['))
                i = i.Substring(0, i.IndexOf('['));

            return m == i;
        }

        /// <summary>
        /// Checks the background image, the coordinate system and, through each child's own
        /// ContainsIdentifier, the children. PluginConfig is not checked.
        /// </summary>
        public static bool ContainsIdentifier(IPortAttributesContainer source, string identifier)
        {
            if (string.IsNullOrEmpty(identifier))
                return false;

            if (CompareIdentifier(identifier, source.BackgroundImage))
                return true;

            if (CompareIdentifier(identifier, source.CoordinateSystem))
                return true;

            foreach (PortChildrenData childrenData in source.ChildrenAttributes)
                if (childrenData.ContainsIdentifier(identifier))
                    return true;

            return false;
        }

        /// <summary>
        /// Replaces the children list with a new empty one. ChildrenAttributes must exist before
        /// the copy, read and clear helpers run on the container.
        /// </summary>
        public static void InitAttributes(IPortAttributesContainer source)
        {
            source.ChildrenAttributes = new List<PortChildrenData>();
        }
        /// <summary>
        /// Top-level entries go to the container's own ParseAttribute, and child entries use
        /// default child parsing.
        /// </summary>
        public static void ReadAttributes(IPortAttributesContainer source, string portName, Garmetra.List attributes)
        {
            ReadAttributes(source, portName, attributes, source.ParseAttribute);
        }

        public static void ReadAttributes(IPortAttributesContainer source, string portName, Garmetra.List attributes, ParserDelegate parser, ParserDelegate dataParser = null)
        {
            // A null parser throws before any entry is read.
            if (parser == null)
                throw new Exception("Invalid parser in ReadAttributes");
            for (int i = 0; i < attributes.Count; ++i)
            {
                Attribute a = Attribute.FromStruct(attributes[i].asStruct());

                // A child suffix starts at the first '['. If there is none and the parameter is
                // not exactly portName, the first '.' is used instead. With port "roi", "roi[1].x"
                // gives child "[1].x", "roi.width" gives child ".width", and "roi" itself goes to
                // parser.
                int bracket = a.Parameter.IndexOf('[');
                if (bracket == -1 && a.Parameter != portName)
                    bracket = a.Parameter.IndexOf('.');

                if (bracket == -1)
                {
                    // With no separator, an entry for another port is ignored. The port name is
                    // compared here without regard to case.
                    if (string.Equals(a.Parameter, portName, StringComparison.OrdinalIgnoreCase))
                        parser(a);
                }
                else
                {
                    var baseName = a.Parameter.Substring(0, bracket);
                    if (string.Equals(baseName, portName, StringComparison.OrdinalIgnoreCase))
                    {
                        var childName = a.Parameter.Substring(baseName.Length);
                        PortChildrenData child = source.ChildrenAttributes.FirstOrDefault(ch => ch.Name == childName);
                        // A child is created on first mention and matched by exact name
                        // afterwards, so several entries for the same child accumulate on one
                        // object.
                        if (child == null)
                        {
                            child = new PortChildrenData(childName, source);
                            source.ChildrenAttributes.Add(child);
                        }
                        // When dataParser is given it replaces child parsing completely, but the
                        // child is still created and registered.
                        if (dataParser == null)
                            child.ParseAttribute(a);
                        else
                            dataParser(a);
                    }
                }
            }
        }

        /// <summary>
        /// Default dispatch: each known attribute type overwrites its field, so a later entry of
        /// the same type wins. PluginConfig keeps the Attribute object itself, and unknown types
        /// are ignored.
        /// </summary>
        public static void ParseAttribute(IPortAttributesContainer source, Attribute attribute)
        {
            if (attribute.Type == AttributeType.BackgroundImage)
            {
                source.BackgroundImage = attribute.Value;
                return;
            }

            if (attribute.Type == AttributeType.CoordinateSystem)
            {
                source.CoordinateSystem = attribute.Value;
                return;
            }

            if (attribute.Type == AttributeType.PluginConfig)
                source.PluginConfig = attribute;
        }

        /// <summary>
        /// Keeps the last two dot-separated parts and replaces everything before them with the
        /// first 8 characters of a new GUID. For example, "a.b.cfg" becomes those 8 characters
        /// followed by ".b.cfg". Names with fewer than three parts stay unchanged.
        /// </summary>
        public static void CreateUniquePluginConfigFileName(IPortAttributesContainer source)
        {
            if (source.PluginConfig == null)
                return;

            string[] f = source.PluginConfig.Value.Split('.');
            if (f.Count() < 3)
                return;
            string fileName = Guid.NewGuid().ToString().Substring(0, 8) + "." + f[f.Count() - 2] + "." + f[f.Count() - 1];
            source.PluginConfig.Value = fileName;
        }

        /// <summary>
        /// Renames the container's own plugin config and its direct children's, one level deep.
        /// </summary>
        public static void RecreateUniqueNames(IPortAttributesContainer source)
        {
            CreateUniquePluginConfigFileName(source);
            foreach (var child in source.ChildrenAttributes)
                CreateUniquePluginConfigFileName(child);
        }

        /// <summary>
        /// Children are loaded first. If the file is missing, AdditionalData is left as it was.
        /// </summary>
        public static void LoadAttributeData(IPortAttributesContainer port, string fileDir)
        {
            foreach (var child in port.ChildrenAttributes)
                LoadAttributeData(child, fileDir);

            if (port.PluginConfig == null)
                return;

            string fileName = port.PluginConfig.Value;
            string path = Path.Combine(fileDir, fileName);
            // Any exception from checking or reading the file is ignored, leaving AdditionalData
            // unchanged.
            try
            {
                if (File.Exists(path))
                    port.PluginConfig.AdditionalData = File.ReadAllBytes(path);
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Children are saved first. A name with at least three parts is rewritten to moduleName
        /// plus its last three parts, and the new name is stored back into Value. For example,
        /// "g.cfg.bin" saved in module "M" becomes "M.g.cfg.bin". A two-part name is kept as it is.
        /// </summary>
        public static void SaveAttributeData(IPortAttributesContainer port, string fileDir, string moduleName)
        {
            foreach (var child in port.ChildrenAttributes)
                SaveAttributeData(child, fileDir, moduleName);

            if (port.PluginConfig == null || string.IsNullOrEmpty(port.PluginConfig.Value))
                return;

            var f = port.PluginConfig.Value.Split('.');
            if (f.Count() > 2)
            {
                var fileName = string.Format("{0}.{1}.{2}.{3}", moduleName, f[f.Count() - 3], f[f.Count() - 2], f[f.Count() - 1]);
                port.PluginConfig.Value = fileName;
            }
            string fileName2 = port.PluginConfig.Value;
            string path = Path.Combine(fileDir, fileName2);
            // Write errors are logged, not thrown. The renamed Value stays set even when the write
            // fails.
            try
            {
                File.WriteAllBytes(path, port.PluginConfig.AdditionalData);
            }
            catch (Exception ex)
            {
                ZENLEVIO.Common.Log.Instance.WriteMessage(TallaRo.LogLevel.Error, "Unable to save plugin config. Path: " + path + ". Reason: " + ex.Message);
            }
        }


        /// <summary>
        /// Removes the named child together with everything in its branch, then tells the later
        /// siblings that it was removed.
        /// </summary>
        public static void RemoveChild_PreserveOrder(IPortAttributesContainer port, string name)
        {
            if (string.IsNullOrEmpty(name))
                return;

            // If no child has this name, a detached placeholder with that name stands in for the
            // comparisons.
            var itemToDelete = port.ChildrenAttributes.FirstOrDefault(ch => ch.Name == name) ?? new PortChildrenData(name, null);
            // Where is lazy, so this runs only in the foreach after RemoveAll. The children
            // notified are therefore only those that survived the removal.
            var itemsToReorder = port.ChildrenAttributes.Where(p => p.IsAfter(itemToDelete, false));

            // Removes the child itself and every entry for which IsSameBranch is true.
            port.ChildrenAttributes.RemoveAll(p => p.IsSameBranch(itemToDelete));
            foreach (var i in itemsToReorder)
                i.SiblingRemoved(itemToDelete);
        }

        public static void AddChild_PreserveOrder(IPortAttributesContainer port, PortChildrenData data)
        {
            // Later siblings are notified before data is added, so data itself is never passed to
            // SiblingAdded.
            foreach (PortChildrenData i in port.ChildrenAttributes.Where(p => p.IsAfter(data, true)))
                i.SiblingAdded(data);
            port.ChildrenAttributes.Add(data);
        }

        /// <summary>
        /// Clears every attribute of the port, with the same steps as ClearAttributes; a null port
        /// is ignored.
        /// </summary>
        public static void AttributeTypeChanged(IPortAttributesContainer port)
        {
            if (port == null)
                return;

            port.BackgroundImage = string.Empty;
            port.CoordinateSystem = string.Empty;
            port.PluginConfig = null;
            port.ChildrenAttributes.Clear();
        }

        /// <summary>
        /// Lazy order: macro inputs, then outputs, then registers, each followed by its children.
        /// Next come the inputs of the initialization section's instances, then each variant's
        /// containers.
        /// </summary>
        public static IEnumerable<IPortAttributesContainer> ContainersOfMacro(Macrofilter macro)
        {
            foreach (MacrofilterInput input in macro.Inputs)
            {
                yield return input;
                foreach (PortChildrenData childData in input.ChildrenAttributes)
                    yield return childData;
            }

            foreach (MacrofilterOutput output in macro.Outputs)
            {
                yield return output;
                foreach (PortChildrenData childData in output.ChildrenAttributes)
                    yield return childData;
            }

            foreach (MacrofilterRegister register in macro.Registers)
            {
                yield return register;
                foreach (PortChildrenData childData in register.ChildrenAttributes)
                    yield return childData;
            }

            foreach (FilterInstance instance in macro.SectionInitialization.Instances)
            {
                foreach (FilterInstanceInput input in instance.Inputs)
                {
                    yield return input;
                    foreach (PortChildrenData childData in input.ChildrenAttributes)
                        yield return childData;
                }
            }

            // A variant's end ports and end port properties are yielded without children. Only
            // filter instance inputs bring their children.
            foreach (MacrofilterVariant variant in macro.Variants)
            {
                foreach (MacrofilterVariantOutput output in variant.Outputs)
                {
                    yield return output;
                }
                foreach (RegisterVariantEndPort output in variant.RegisterEndPorts)
                {
                    yield return output;
                }
                foreach (MacrofilterVariantEndPortProperty output in variant.EndPortProperties)
                {
                    yield return output;
                }
                foreach (FilterInstance instance in variant.Instances)
                {
                    foreach (FilterInstanceInput input in instance.Inputs)
                    {
                        yield return input;
                        foreach (PortChildrenData childData in input.ChildrenAttributes)
                            yield return childData;
                        
                    }
                }
            }
        }

        /// <summary>
        /// Global parameters, each with its children, come first, then the containers of every
        /// macrofilter.
        /// </summary>
        public static IEnumerable<IPortAttributesContainer> AllContainers(ProgramModel model)
        {
            foreach (var globalParameter in model.AllGlobalParameters)
            {
                yield return globalParameter;
                foreach (var child in globalParameter.ChildrenAttributes)
                    yield return child;
            }

            foreach (IPortAttributesContainer container in model.AllMacrofilters.SelectMany(ContainersOfMacro))
                yield return container;
        }

        /// <summary>
        /// Clears only exact whole-string matches, unlike CompareIdentifier, which ignores the
        /// bracket suffix. Children and PluginConfig are left untouched.
        /// </summary>
        internal static void RemoveIdentifier(IPortAttributesContainer source, string identifier)
        {
            if (source.BackgroundImage == identifier)
                source.BackgroundImage = string.Empty;
            if (source.CoordinateSystem == identifier)
                source.CoordinateSystem = string.Empty;
        }


        /// <summary>
        /// A null port is ignored. Otherwise all four attribute parts are reset.
        /// </summary>
        public static void ClearAttributes(IPortAttributesContainer port)
        {
            if (port == null)
                return;

            port.BackgroundImage = string.Empty;
            port.CoordinateSystem = string.Empty;
            port.PluginConfig = null;
            port.ChildrenAttributes.Clear();
        }
    }
}
