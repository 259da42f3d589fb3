/*
 * Converts program ports to XML elements and resolves such elements back to ports in a program
 * model, and stores data preview flags as boolean attributes. SavePortToXml picks the attributes
 * by port kind, and SaveInstancedPortToXml adds the starting macrofilter and instance id on top of
 * it. LoadPortFromXml reverses the mapping by element name, "Output" by identifier and "Input" by
 * section and instance index, and LoadInstancedPortFromXml wraps it to pick a macrofilter
 * instance. Saving and loading both reset and then recalculate instance ids from the starting
 * macrofilter before using them, so a written id is read back against the same numbering.
 */
using System;
using System.Xml;
using System.Linq;

using ZENLEVIO.Common;

using TallaRo;
using TallaRo.ProgramEditor;

namespace WelreVio
{
    /// <summary>
    /// Contains methods used for saving/loading data previews.
    /// </summary>
    internal static class DataPreviewSaveHelper
    {
        /// <summary>
        /// Writes an XML element for given port. Used to store an external port or an internal one as a flow start port.
        /// </summary>
        /// <param name="document">The document to write a node to.</param>
        /// <param name="port">The port.</param>
        /// <returns>XML element.</returns>
        public static XmlElement SavePortToXml(XmlDocument document, Program.Port port)
        {
            // A null port gives a null element, and this check runs before the document check, so
            // a null port with a null document returns null without throwing.
            if (port == null) return null;

            if (document == null) throw new ArgumentNullException("document");

            // These stay null unless a branch below sets them, and only the ones that end up set
            // or non-empty are written as attributes.
            string name = null;
            string parentMacroName = null;

            int? index = null;
            int? variantIndex = null;
            string sectionName = null;
            string pinType = null;

            // The type tests run in order and the first match wins, so a port that passes more
            // than one test is handled by the earlier branch.
            if (port is Program.FilterInstanceOutput)
            {
                Program.FilterInstanceOutput output = (Program.FilterInstanceOutput)port;
                // Called before Identifier is read; that identifier is the name LoadPortFromXml
                // later resolves through FindIdentifierSourcePort.
                output.EnsureHasIdentifier();

                parentMacroName = port.ParentMacro.Name;
                name = output.Identifier;

                // A variant index is written only for multi-variant macros outside the Initialize
                // section; when it is absent the loader uses variant 0.
                if (port.ParentMacro.IsMultiVariant && !port.ParentMacroSection.IsInitialize)
                {
                    variantIndex = port.ParentMacroVariant.FindVariantIndex();
                }
            }
            else if (port is Program.FilterInstanceInput)
            {
                Program.FilterInstanceInput input = (Program.FilterInstanceInput)port;

                parentMacroName = port.ParentMacro.Name;
                name = port.Name;

                // Index is the instance's position in its section, which the loader uses to index
                // section.Instances, and Section holds the enum name that the loader parses back.
                index = input.ParentFilter.FindSectionScopeIndex();
                sectionName = input.ParentSection.SectionType.ToString();

                if (port.ParentMacro.IsMultiVariant && !input.ParentSection.IsInitialize)
                {
                    variantIndex = port.ParentMacroVariant.FindVariantIndex();
                }
            }
            else if (port is Program.VariantStartPort)
            {
                Program.VariantStartPort output = (Program.VariantStartPort)port;

                parentMacroName = port.ParentMacro.Name;
                name = output.Identifier;
            }
            else if (port is Program.VariantEndPort)
            {
                Program.VariantEndPort input = (Program.VariantEndPort)port;

                parentMacroName = port.ParentMacro.Name;
                name = port.Name;

                // Type="EndPort" makes the loader look the port up with FindEndPort by name and
                // variant instead of by instance index.
                pinType = "EndPort";

                if (port.ParentMacro.IsMultiVariant)
                {
                    variantIndex = port.ParentMacroVariant.FindVariantIndex();
                }
            }
            else if (port is Program.GlobalParameterPort)
            {
                // Only the name is recorded here, so the loader searches the Main macrofilter and,
                // for an "Output" element, the program's externals.
                name = port.Name;
            }
            else if (port is Program.LinkParameterPort)
            {
                name = port.Name;
            }
            else if (port is Program.GlobalParameterBase)
            {
                Program.GlobalParameterBase global = (Program.GlobalParameterBase)port;
                name = global.Identifier;
            }
            else
            {
                // An unknown port kind is only logged; name stays null, so the method returns null
                // on the next check.
                Log.Instance.WriteMessage(LogLevel.Info, string.Format("Warning: Unknown port type while saving preview of port: \"{0}\".", port.FullLocationDescription));
            }

            // Ports without a usable name produce no element.
            if (string.IsNullOrEmpty(name)) return null;

            // The element name decides which loader branch handles it: "Input" goes through
            // section and index, "Output" through identifier lookup.
            XmlElement result = document.CreateElement(port is Program.InputPort ? "Input" : "Output");

            result.SetAttribute("Name", name);

            if (index.HasValue) result.SetAttribute("Index", index.Value.ToString());
            if (!string.IsNullOrEmpty(sectionName)) result.SetAttribute("Section", sectionName);
            if (!string.IsNullOrEmpty(parentMacroName)) result.SetAttribute("Macro", parentMacroName);
            if (!string.IsNullOrEmpty(pinType)) result.SetAttribute("Type", pinType);

            if (variantIndex.HasValue)
            {
                result.SetAttribute("VariantIndex", variantIndex.Value.ToString());
            }

            return result;
        }

        /// <summary>
        /// Writes an XML element for given instanced port, including its starting macrofilter and instance identifier.
        /// </summary>
        /// <param name="document">The document to write a node to.</param>
        /// <param name="instancedPort">The instanced port.</param>
        /// <returns>XML element.</returns>
        /// <exception cref="ArgumentNullException">The document is null.</exception>
        public static XmlElement SaveInstancedPortToXml(XmlDocument document, Program.InstancedPort instancedPort)
        {
            if (instancedPort == null) return null;

            // The document null check is done inside SavePortToXml, and it is reached only when
            // OriginalPort is not null.
            XmlElement result = SavePortToXml(document, instancedPort.OriginalPort);

            if (result == null) return null;

            Program.MacrofilterInstance instance = instancedPort.ParentInstance;

            // Without a parent instance no Start or Instance attribute is written, and the loader
            // then returns a non-instanced port.
            if (instance != null)
            {
                Program.Macrofilter startingMacrofilter = instance.StartingMacrofilter;

                // Ids are reset and recalculated from the starting instance before InstanceId is
                // read, which changes that state on the program. LoadInstancedPortFromXml repeats
                // the same two calls so the number written here finds the same instance.
                startingMacrofilter.ParentProgram.ResetMacroInstancesId();
                startingMacrofilter.StartingInstance.CalculateInstanceId();

                result.SetAttribute("Start", startingMacrofilter.Name);
                result.SetAttribute("Instance", instance.InstanceId.ToString());
            }

            return result;
        }

        /// <summary>
        /// Reads a node representing a filter/macro instance port.
        /// </summary>
        /// <param name="pinNode">XML node.</param>
        /// <param name="program">Program model containing the port to find.</param>
        /// <returns>Filter/macro instance port.</returns>
        /// <exception cref="System.InvalidOperationException">Port not found or invalid XML attributes.</exception>
        public static Program.Port LoadPortFromXml(XmlNode pinNode, Program.ProgramModel program)
        {
            Program.Port port;

            // Main is used unless a non-empty Macro attribute names another macrofilter.
            Program.Macrofilter macrofilter = program.Main;

            // Attribute names are accepted in PascalCase or all lowercase only; other casings are
            // treated as absent.
            XmlAttribute macroNameAttribute = pinNode.Attributes["Macro"] ?? pinNode.Attributes["macro"];

            if (macroNameAttribute != null && !string.IsNullOrEmpty(macroNameAttribute.Value))
            {
                macrofilter = program.FindMacrofilter(macroNameAttribute.Value);
                if (macrofilter == null)
                {
                    throw new InvalidOperationException(string.Format("Unable to find macrofilter \"{0}\".", macroNameAttribute.Value));
                }
            }

            XmlAttribute nameAttribute = pinNode.Attributes["Name"] ?? pinNode.Attributes["name"];

            if (nameAttribute == null || string.IsNullOrEmpty(nameAttribute.Value)) throw new InvalidOperationException("Port name not specified.");

            string name = nameAttribute.Value;

            // The element name is compared without regard to case, so "Output" and "output" both
            // select this branch.
            if (string.Equals(pinNode.Name, "output", StringComparison.InvariantCultureIgnoreCase))
            {
                // An identifier inside the macrofilter is tried first, and the program-level
                // external port only when that lookup fails.
                port = macrofilter.FindIdentifierSourcePort(name);

                if (port == null)
                {
                    port = program.FindExternal(name);
                }

                if (port == null)
                {
                    throw new InvalidOperationException(string.Format("Source output for identifier \"{0}\" not found.", name));
                }
            }
            else if (string.Equals(pinNode.Name, "input", StringComparison.InvariantCultureIgnoreCase))
            {
                // The variant defaults to 0 and must lie within macrofilter.Variants; with two
                // variants, VariantIndex="2" throws.
                int variantIndex = 0;
                XmlAttribute variantIndexAttribute = pinNode.Attributes["VariantIndex"] ?? pinNode.Attributes["variantIndex"];

                if (variantIndexAttribute != null && !string.IsNullOrEmpty(variantIndexAttribute.Value))
                {
                    if (!int.TryParse(variantIndexAttribute.Value, out variantIndex) || variantIndex < 0 || variantIndex >= macrofilter.Variants.Count)
                    {
                        throw new InvalidOperationException("Invalid variant index attribute for input port.");
                    }
                }

                // Type is read only in PascalCase; when it is set, no Index attribute is required.
                string portType = pinNode.Attributes["Type"]?.Value;

                // The value -1 remains when Type is given, which fails the range check below
                // unless the port turns out to be an end port.
                int instanceIndex = -1;

                if (string.IsNullOrEmpty(portType))
                {
                    XmlAttribute indexAttribute = pinNode.Attributes["Index"] ?? pinNode.Attributes["index"];

                    if (indexAttribute == null || string.IsNullOrEmpty(indexAttribute.Value)) throw new InvalidOperationException("No input index attribute specified.");

                    if (!int.TryParse(indexAttribute.Value, out instanceIndex)) throw new InvalidOperationException("Invalid index attribute specified.");
                }

                XmlAttribute sectionAttribute = pinNode.Attributes["Section"];

                Program.MacrofilterVariantSectionType? sectionType = null;
                Program.MacrofilterVariantSectionType temp;

                // A missing or unparsable Section leaves sectionType null; the empty string
                // fallback keeps the parse from receiving null.
                if (Enum.TryParse<Program.MacrofilterVariantSectionType>(sectionAttribute?.Value ?? "", out temp))
                {
                    sectionType = temp;
                }

                Program.MacrofilterVariant variant = macrofilter.Variants[variantIndex];

                // Without a section, Process is assumed, and an index one past the last processing
                // instance means the variant's end port: with 3 processing instances, Index="3"
                // becomes an EndPort lookup.
                if (!sectionType.HasValue)
                {
                    sectionType = Program.MacrofilterVariantSectionType.Process;

                    if (variant.SectionProcessing.Instances.Count == instanceIndex)
                    {
                        portType = "EndPort";
                    }
                }

                Program.MacrofilterVariantSection section = macrofilter.GetSection(sectionType.Value, variant);

                // End ports are found by name and variant alone; the section and the instance
                // index are not used.
                if (portType == "EndPort")
                {
                    port = macrofilter.FindEndPort(name, variantIndex);

                    if (port == null)
                    {
                        throw new InvalidOperationException(string.Format("Output port \"{0}\" not found in variant \"{1}\".", name, variant.FullLocationDescription));
                    }
                }
                else if (instanceIndex >= 0 && instanceIndex < section.Instances.Count)
                {
                    port = section.Instances[instanceIndex].FindInput(name);
                    
                    if (port == null)
                    {
                        throw new InvalidOperationException(string.Format("Input \"{0}\" not found in filter \"{1}\".", name, variant.GetInstance(instanceIndex).FullLocationDescription));
                    }
                }
                else
                {
                    throw new InvalidOperationException(string.Format("Invalid filter instance index value for port \"{0}\" in variant \"{1}\".", name, variant.FullLocationDescription));
                }
            }
            else
            {
                // Any element name other than input or output is rejected.
                throw new InvalidOperationException("Unknown port type.");
            }

            return port;
        }

        /// <summary>
        /// Reads a node representing a filter/macro instance port.
        /// </summary>
        /// <param name="pinNode">XML node.</param>
        /// <param name="program">Program model containing the port to find.</param>
        /// <returns>Filter/macro instance port.</returns>
        /// <exception cref="System.InvalidOperationException">Port or macrofilter instance not found or invalid XML attributes.</exception>
        public static Program.InstancedPort LoadInstancedPortFromXml(XmlNode pinNode, Program.ProgramModel program)
        {
            // Main is the fallback when the Start attribute is missing or empty.
            Program.Macrofilter macrofilter = program.Main;

            // The value -1 means no instance id was given; only ids of 0 or more select an
            // instance below.
            int instanceId = -1;

            // read macro filter 
            XmlAttribute macroNameAttribute = pinNode.Attributes["Start"] ?? pinNode.Attributes["start"];
            if (macroNameAttribute != null && !string.IsNullOrEmpty(macroNameAttribute.Value))
            {
                // A Start name that cannot be resolved leaves macrofilter null, which is reported
                // below only when an instance id is present.
                macrofilter = program.FindMacrofilter(macroNameAttribute.Value);
            }

            // read instance attribute
            XmlAttribute instanceIdAttribute = pinNode.Attributes["Instance"] ?? pinNode.Attributes["instance"];
            // An empty Instance attribute counts as absent, while a non-numeric one throws.
            if (instanceIdAttribute != null && !string.IsNullOrEmpty(instanceIdAttribute.Value)
                && !int.TryParse(instanceIdAttribute.Value, out instanceId))
            {
                throw new InvalidOperationException("Invalid macrofilter instance attribute.");
            }

            // The port is resolved before the instance, so errors from LoadPortFromXml surface
            // even for non-instanced entries.
            Program.Port port = LoadPortFromXml(pinNode, program);

            // Instance selection needs both a non-negative id and a port with a parent macro;
            // otherwise the port is returned non-instanced.
            if (instanceId >= 0 && port.ParentMacro != null)
            {
                if (macrofilter == null)
                {
                    throw new InvalidOperationException(string.Format("Unable to find macrofilter \"{0}\".", macroNameAttribute.Value));
                }

                // The same reset-then-calculate sequence as SaveInstancedPortToXml, so ids are
                // numbered from the same starting macrofilter.
                program.ResetMacroInstancesId();
                macrofilter.StartingInstance.CalculateInstanceId();

                // The instance is searched among the port's own macro instances by the
                // recalculated id.
                Program.MacrofilterInstance instance = port.ParentMacro.Instances.FirstOrDefault(p => p.InstanceId == instanceId);
                if (instance == null)
                {
                    throw new InvalidOperationException(string.Format("Port \"{0}\" is associated with invalid macrofilter instance.", port.FullLocationDescription));
                }

                return instance.GetInstancePort(port);
            }

            return Program.InstancedPort.MakeNonInstanced(port); ;
        }

        /// <summary>
        /// Writes data preview flags to given element.
        /// </summary>
        /// <param name="node">The XML node.</param>
        /// <param name="flags">The flags.</param>
        public static void SavePreviewFlagsToXml(XmlElement node, Data.PortViewFlags flags)
        {
            // Only set flags are written; a cleared flag produces no attribute, and the loader
            // reads that absence as unset.
            if ((flags & Data.PortViewFlags.Hidden) != 0)
            {
                node.SetAttribute("Hidden", bool.TrueString);
            }

            if ((flags & Data.PortViewFlags.ArrayNavigation) != 0)
            {
                node.SetAttribute("ArrayNavigation", bool.TrueString);
            }
        }


        /// <summary>
        /// Loads data preview flags from given XML node.
        /// </summary>
        /// <param name="pinNode">The XML node.</param>
        public static Data.PortViewFlags LoadPreviewFlagsFromXml(XmlNode pinNode)
        {
            // A null node means no flags.
            if (pinNode == null) return 0;

            Data.PortViewFlags flags = 0;

            // Every attribute is scanned, including Name and Index: non-boolean values fail
            // TryParse and are skipped, names are matched without regard to case, and "False" or
            // unknown boolean attributes add nothing.
            foreach (XmlAttribute a in pinNode.Attributes)
            {
                bool value;
                if (!string.IsNullOrEmpty(a.Value) && bool.TryParse(a.Value, out value))
                {
                    if (value)
                    {
                        switch (a.Name.ToLowerInvariant())
                        {
                        case "hidden": flags |= Data.PortViewFlags.Hidden; break;
                        case "arraynavigation": flags |= Data.PortViewFlags.ArrayNavigation; break;
                        }
                    }
                }
            }

            return flags;
        }
    }
}
