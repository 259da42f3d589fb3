/*
 * Models one variant of a macrofilter. It owns three sections of filter instances (acquire,
 * process, finalize), and its port collections are views computed on each enumeration from the
 * parent macrofilter's inputs, outputs, registers and property ports. Loading from GARMETRA takes
 * two steps: CreateEmptyVariantFromGarmetra builds the object from the Structure and Label fields,
 * then LoadInstancesFromGarmetra fills the sections, connects end ports from the Mapping and
 * OutputProperties lists and applies attributes. ToGarmetra writes the same fields back. Label
 * changes, end-port expansion, layout changes and removal run inside the parent's ChangeService
 * transactions and record undo actions when the undo engine is active. CloneDeepWithoutConnections
 * must be followed by CloneConnections to rebuild connections in a copied model.
 */
using TallaRo;
using ZENLEVIO.Common;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using WelreVio.Repository;
using WelreVio.ProgramAnalysis;
using WelreVio.Program.Problems;
using GarmetraStruct = Garmetra.Struct;
using GarmetraList = Garmetra.List;
using GarmetraData = Garmetra.Data;
using GarmetraUnion = Garmetra.Union;
using GarmetraNull = Garmetra.Null;
using GarmetraString = Garmetra.String;
using TypeKind = Garmetra.TypeKind;
using Type = Garmetra.Type;

namespace WelreVio.Program
{
    /// <summary>
    /// The debugger shows the full location followed by the runtime type name; nq prints that name
    /// without quotes.
    /// </summary>
    [DebuggerDisplay("{FullLocationDescription} ({GetType().Name, nq})")]
    public class MacrofilterVariant : IDescribedItem, IGarmetraInputsContainer, ISiblingFinder<MacrofilterVariant>
    {
        /// <summary>
        /// Type name passed to Type.Env.NewData when serialising, so the struct gets the schema's
        /// MacrofilterVariant layout.
        /// </summary>
        public const string GarmetraTypeName = "MacrofilterVariant";

        /// <summary>
        /// Fixed owner of the variant. Nearly every port, name and change-service property below
        /// delegates to it, so the variant stores no port lists of its own.
        /// </summary>
        private readonly Macrofilter parentMacro;

        /// <summary>
        /// Semantic description of variant.
        /// </summary>
        private VariantLabel label = VariantLabel.Default;

        /// <summary>
        /// Set once in each constructor. Basic versus ErrorHandler decides which sections are
        /// available, how the label is read and written, and, through CanAssignOutputs, whether end
        /// ports exist at all.
        /// </summary>
        private readonly VariantStructure structure;

        /// <summary>
        /// Position matters: SectionAcquisition, SectionProcessing and SectionFinalization read
        /// fixed indexes 0, 1 and 2, so InitSections and the copy constructor must keep this order.
        /// </summary>
        private List<MacrofilterVariantSection> sections = new List<MacrofilterVariantSection>();

        /// <summary>
        /// Used when creating a variant and by CreateEmptyVariantFromGarmetra. It starts with three
        /// empty sections and no executor pointers.
        /// </summary>
        internal MacrofilterVariant(Macrofilter parentMacro, VariantLabel label, VariantStructure structure)
        {
            this.parentMacro = parentMacro;
            this.label = label;
            this.structure = structure;
            AcquireRegisterBlockPtr = IntPtr.Zero;

            // Runs after the fields are set because each new section receives this variant and
            // parentMacro.
            InitSections();
        }

        /// <summary>
        /// Clone/copy constructor without connections, which must be cloned additionally by MacrofilterVariant.CloneConnections()
        /// </summary>
        private MacrofilterVariant(MacrofilterVariant stencil, Macrofilter parentMacrofilter)
        {
            parentMacro = parentMacrofilter;
            label = stencil.label;
            structure = stencil.Structure;
            executorOutputsBlockPtr = IntPtr.Zero;
            AcquireRegisterBlockPtr = IntPtr.Zero;
            // Each stencil section is copied with the section copy constructor, which ties the
            // copy to this variant and the new parent macrofilter. Iterating in stencil order
            // keeps the index-based section properties consistent.
            foreach (var section in stencil.Sections)
            {
                this.sections.Add(new MacrofilterVariantSection(section, this, ParentMacro));
            }
        }

        /// <summary>
        /// Clears first so the list always ends up with exactly Acquire, Process, Finalize in that
        /// order, matching the index-based section accessors.
        /// </summary>
        private void InitSections()
        {
            sections.Clear();
            sections.Add(new MacrofilterVariantSection(this, parentMacro, MacrofilterVariantSectionType.Acquire));
            sections.Add(new MacrofilterVariantSection(this, parentMacro, MacrofilterVariantSectionType.Process));
            sections.Add(new MacrofilterVariantSection(this, parentMacro, MacrofilterVariantSectionType.Finalize));
        }

        #region ToGarmetra/FromGarmetra

        /// <summary>
        /// Builds the variant's GARMETRA struct. When connectionMatch is null every connection is
        /// written. When a connection fails the predicate, the port is treated as unconnected and
        /// falls through to its default value, if it has one. storeAtributes controls the
        /// Attributes list and is passed on to each section.
        /// </summary>
        internal GarmetraStruct ToGarmetra(Predicate<Connection> connectionMatch = null, bool storeAtributes = true)
        {
            GarmetraStruct variantGarmetra = Type.Env.NewData(GarmetraTypeName).asStruct();

            // Writes the union tag with a null payload. A structure value not listed here leaves
            // the Structure field as NewData created it.
            switch (Structure)
            {
                case VariantStructure.Basic:
                    variantGarmetra["Structure"].asUnion().Set("VariantBasicStructure", new GarmetraNull());
                    break;
                case VariantStructure.ErrorHandler:
                    variantGarmetra["Structure"].asUnion().Set("VariantErrorHandlerStructure", new GarmetraNull());
                    break;
            }

            // A label is written only for variants of a variant-step macrofilter or for error
            // handlers. Other basic variants leave Label as created by NewData.
            if (parentMacro.Structure == MacroStructure.VariantStep)
            {
                // The label is written with the fork's data type. If that type cannot produce GARMETRA
                // data, the raw label text is written as a string instead.
                try
                {
                    variantGarmetra["Label"] = Label.ToGarmetra(parentMacro.Fork.DataType);
                }
                catch
                {
                    //backup because of Backup Fork Method - variantsHolder can't create GarmetraData from unknown data
                    variantGarmetra["Label"] = Type.WriteDataToRValue(new GarmetraString(label.Value));
                }
            }
            else if (Structure == VariantStructure.ErrorHandler)
            {
                // Error handler labels are always typed with the fixed ErrorType pin type,
                // independent of any fork; CreateEmptyVariantFromGarmetra reads them back with
                // Macrofilter.ErrorHandlerDataType.
                variantGarmetra["Label"] = Label.ToGarmetra(new PinDataType("ErrorType"));
            }

            // Mapping receives one Assignment per non-expanded output or register end port. LValue
            // is the port name. RValue is either the identifier of the connected source port or
            // the default value written as a literal.
            GarmetraList mappingsGarmetra = variantGarmetra["Mapping"].asList();

            //store endports from macrofilter outputs downwards
            foreach (MacrofilterVariantOutput outputPort in Outputs)
            {
                // Expanded ports get no Mapping entry; their value is stored per property in
                // OutputProperties further down.
                if (!outputPort.IsExpanded)
                {
                    // A connection accepted by the filter wins over any default, and continue
                    // keeps a second entry for the same port from being written. Example: output
                    // outImage connected to an instance output whose identifier is X gives
                    // {LValue: "outImage", RValue: identifier X}.
                    if (outputPort.IsConnected && (connectionMatch == null || connectionMatch(outputPort.Connection)))
                    {
                        GarmetraStruct assignament = new GarmetraStruct(Type.Env.GetType("Assignment"));
                        assignament["LValue"].asString().Value = outputPort.Name;
                        assignament["RValue"] = DataHelper.WriteIdentifierToRValue(outputPort.Connection.SourcePort.Identifier);
                        mappingsGarmetra.Add(assignament);
                        continue;
                    }
                    // Ports with no default, or a default of kind ANY, get no entry at all. On
                    // load such a port then falls back to looking up its own name in the
                    // identifiers dictionary.
                    if (outputPort.DefaultData != null && outputPort.DefaultData.TypeKind != TypeKind.ANY)
                    {
                        GarmetraData defaultValue = outputPort.DefaultData;
                        GarmetraStruct assignament = new GarmetraStruct(Type.Env.GetType("Assignment"));
                        assignament["LValue"].asString().Value = outputPort.Name;
                        // ExternalValue is passed along with the data so that a default held as
                        // external data is written with its reference.
                        assignament["RValue"] = Type.WriteDataToRValue(defaultValue, outputPort.ExternalValue);
                        mappingsGarmetra.Add(assignament);
                    }
                }
            }

            //store endports from macrofilter registers downwards
            foreach (RegisterVariantEndPort endPort in RegisterEndPorts)
            {
                // Hidden register end ports are skipped entirely. A hidden port that is still
                // connected is an inconsistent model and aborts serialisation with an exception.
                if (!endPort.IsExpanded)
                {
                    if (endPort.IsHidden)
                    {
                        if (endPort.IsConnected)
                            throw new Exception("Connected register end ports can't be hidden");
                        continue;
                    }
                    if (endPort.IsConnected && (connectionMatch == null || connectionMatch(endPort.Connection)))
                    {
                        GarmetraStruct assignament = new GarmetraStruct(Type.Env.GetType("Assignment"));
                        assignament["LValue"].asString().Value = endPort.Name;
                        assignament["RValue"] = DataHelper.WriteIdentifierToRValue(endPort.Connection.SourcePort.Identifier);
                        mappingsGarmetra.Add(assignament);
                        continue;
                    }
                    if (endPort.DefaultData != null && endPort.DefaultData.TypeKind != TypeKind.ANY)
                    {
                        GarmetraStruct assignament = new GarmetraStruct(Type.Env.GetType("Assignment"));
                        assignament["LValue"].asString().Value = endPort.Name;
                        assignament["RValue"] = Type.WriteDataToRValue(endPort.DefaultData, endPort.ExternalValue);
                        mappingsGarmetra.Add(assignament);
                        continue;
                    }
                }
            }

            // OutputProperties receives one InputArg per property port of an expanded end port.
            // Name is the parent port name and Property the property name; on load they are joined
            // back as "Name.Property".
            GarmetraList inputArgsGarmetra = variantGarmetra["OutputProperties"].asList();

            foreach (MacrofilterVariantEndPortProperty endPort in EndPortProperties)
            {
                GarmetraStruct inputArgument = new GarmetraStruct(Type.Env.GetType("InputArg"));
                inputArgument["Name"].asString().Value = endPort.ParentName;
                inputArgument["Property"].asString().Value = endPort.Property.ToString();

                // Same precedence as for whole ports: a matching connection first, then a non-ANY
                // default, otherwise the property is omitted.
                if (endPort.IsConnected && (connectionMatch == null || connectionMatch(endPort.Connection)))
                {
                    inputArgument["RValue"] = DataHelper.WriteIdentifierToRValue(endPort.Connection.SourcePort.Identifier);
                    inputArgsGarmetra.Add(inputArgument);
                    continue;
                }
                if (endPort.DefaultData != null && endPort.DefaultData.TypeKind != TypeKind.ANY)
                {
                    GarmetraData defaultValue = endPort.DefaultData;
                    inputArgument["RValue"] = Type.WriteDataToRValue(defaultValue, endPort.ExternalValue);
                    inputArgsGarmetra.Add(inputArgument);
                }
            }

            #region Store Attributes

            // For every end port whose connection uses the label of a labelable source, a UseLabel
            // attribute naming the port is added before the port writes its own attributes.
            if (storeAtributes)
            {
                GarmetraList attrGarmetra = variantGarmetra["Attributes"].asList();
                foreach (VariantEndPort port in VariantEndPorts)
                {
                    if (port.IsConnected)
                    {
                        ILabelablePort p = DataSourceHelper.GetLabelSource(port.Connection.SourcePort);
                        if (p != null && p.HasLabel && port.Connection.IsUsingLabel)
                            attrGarmetra.Add(Attribute.MakeStruct(AttributeType.UseLabel, port.Name, "", null));
                    }

                    port.WriteAttributes(attrGarmetra);
                }

                // For each connected input, only the first connection that uses a label is
                // considered. A LabelDataSource attribute pairing the input name with the
                // connection name is added when that name is non-empty.
                foreach (var input in Inputs.Where(i => i.IsConnected))
                {
                    var connection = input.Connections.FirstOrDefault(c => c.IsUsingLabel);
                    if (connection != null && !string.IsNullOrEmpty(connection.Name))
                        attrGarmetra.Add(Attribute.MakeStruct(AttributeType.LabelDataSource, input.Name, connection.Name, null));
                }
            }

            #endregion

            // Sections are serialised last, with the same connection filter and attribute flag as
            // the variant itself.
            if (SectionAcquisition != null)
                variantGarmetra["AcquireSection"] = SectionAcquisition.ToGarmetra(connectionMatch, storeAtributes);

            if (SectionProcessing != null)
                variantGarmetra["ProcessSection"] = SectionProcessing.ToGarmetra(connectionMatch, storeAtributes);

            if (SectionFinalization != null)
                variantGarmetra["FinalizeSection"] = SectionFinalization.ToGarmetra(connectionMatch, storeAtributes);

            return variantGarmetra;
        }
        /// <summary>
        /// Reads only Structure and Label; the result has empty sections and no connections until
        /// LoadInstancesFromGarmetra runs. Basic labels are parsed with the parent's fork data type
        /// and error handler labels with Macrofilter.ErrorHandlerDataType. An unrecognised union
        /// tag throws ApplicationException.
        /// </summary>
        internal static MacrofilterVariant CreateEmptyVariantFromGarmetra(GarmetraStruct variant, Macrofilter parentMacro)
        {
            VariantStructure structure;
            VariantLabel label;
            switch (variant["Structure"].asUnion().TypeName)
            {
                case "VariantBasicStructure":
                    structure = VariantStructure.Basic;
                    label = VariantLabel.FromGarmetra(variant["Label"].asStruct(), parentMacro.ForkDataType);
                    break;
                case "VariantErrorHandlerStructure":
                    structure = VariantStructure.ErrorHandler;
                    label = VariantLabel.FromGarmetra(variant["Label"].asStruct(), Macrofilter.ErrorHandlerDataType);
                    break;
                default:
                    throw new ApplicationException("Unknown variant structure.");
            }
            return new MacrofilterVariant(parentMacro, label, structure);
        }

        /// <summary>
        /// Steps run in this order: drop existing instances, load the three sections with the
        /// shared identifiers dictionary, connect end ports from Mapping, expand ports and connect
        /// properties from OutputProperties, apply attributes, then check label uniqueness. The
        /// identifiers dictionary maps serialised identifiers to output ports; when null it is
        /// prepared from the parent macrofilter.
        /// </summary>
        internal void LoadInstancesFromGarmetra(GarmetraStruct variant, Dictionary<string, OutputPort> identifiers)
        {
            RemoveAllInstances();

            if (identifiers == null)
                identifiers = ParentMacro.PrepareConnectionIdentifiersDictionary();

            //Initialize section instances
            SectionAcquisition.LoadSectionInstances(variant["AcquireSection"].asStruct(), identifiers);
            SectionProcessing.LoadSectionInstances(variant["ProcessSection"].asStruct(), identifiers);
            SectionFinalization.LoadSectionInstances(variant["FinalizeSection"].asStruct(), identifiers);

            // this "if" prevents loading task with labels C0#C9 (too many endports)
            // We have to get rid of C6-C9 labels (reserved in previous versions!) and save
            // VariantErrorHandler structure instead.
            if (CanAssignOutputs)
            {
                //load mapped fork inputs/outputs
                GarmetraList unmapped = variant["Mapping"].Clone().asList();

                // Mapping is cloned because CreateMacroEndPortConnection removes each entry it
                // consumes. Whatever is left after all outputs and registers have taken their
                // entries had no matching port.
                foreach (MacrofilterVariantOutput outputPort in Outputs)
                {
                    CreateMacroEndPortConnection(unmapped, identifiers, outputPort);
                }

                // Walks the parent's registers directly rather than RegisterEndPorts; each
                // register is resolved to this variant's end port with GetVariantPort.
                foreach (MacrofilterRegister register in parentMacro.Registers)
                {
                    CreateMacroEndPortConnection(unmapped, identifiers, register.EndPort.GetVariantPort(this));
                }

                // Each leftover mapping entry only produces a warning with its port name. The port
                // itself keeps its default value.
                for (int i = 0; i < unmapped.Count; i++)
                {
                    GarmetraStruct remainedassignament = unmapped[i].asStruct();
                    string portName = remainedassignament["LValue"].asString().Value;
                    Log.Instance.WriteMessage(LogLevel.Warning, String.Format(Translator.Tr("Value of port '{0}' of macrofilter '{1}' couldn't be resolved. Default value assigned."), portName, parentMacro.Name));            
                }
                

                // Each OutputProperties entry names a base port and a property. handledEndPorts
                // makes sure a base port is expanded only once even when several of its properties
                // are listed. Example: Name "outPoint", Property "X" expands output outPoint, then
                // connects property port "outPoint.X".
                GarmetraList inputArgsGarmetra = variant["OutputProperties"].asList();
                HashSet<string> handledEndPorts = new HashSet<string>();
                for (int i = 0; i < inputArgsGarmetra.Count; i++)
                {
                    GarmetraStruct property = inputArgsGarmetra[i].asStruct();
                    string name = property["Name"].asString().Value;
                    string propName = property["Property"].asString().Value;
                    string portName = name + "." + propName;

                    if (!handledEndPorts.Contains(name))
                    {
                        handledEndPorts.Add(name);
                        // Base port names starting with "out" or "diag" are looked up among
                        // outputs; all other names are treated as register end ports.
                        if (name.StartsWith("out") || name.StartsWith("diag"))
                        {
                            MacrofilterVariantOutput variantPort = FindOutput(name);
                            if (variantPort != null)
                                InternalExpandPort(variantPort);
                        }
                        else
                        {
                            RegisterVariantEndPort variantPort = FindRegisterEndPort(name);
                            if (variantPort != null)
                                InternalExpandPort(variantPort);
                        }
                    }

                    // The property port exists only after InternalExpandPort added the base port's
                    // properties to this variant. When no port named "Name.Property" exists, the
                    // entry is skipped with a warning.
                    MacrofilterVariantEndPortProperty endPortProperty = EndPortProperties.FirstOrDefault(v => v.Name == portName);
                    if (endPortProperty != null)
                        CreatePropertyPortConnection(property["RValue"].asStruct(), identifiers, endPortProperty);
                    else
                    {
                        string message = Translator.Tr("Failed to load port property \"{0}\" of macrofilter \"{1}\". Property not loaded.", portName, FullLocationDescription);
                        Log.Instance.WriteMessage(LogLevel.Warning, message);
                    }
                }
            }

            // Handle attributes
            {
                // Attributes whose Parameter equals a property port's name are parsed by that port
                // and removed from the list. The loop runs backwards so that removing index i
                // leaves the entries still to be visited in place. The remaining attributes are
                // then offered to every variant end port.
                GarmetraList attributesList = variant["Attributes"].asList();

                var ports = EndPortProperties.Where(i => i != null);
                foreach (MacrofilterVariantEndPortProperty endPort in ports)
                {
                    // XXX: cannot iterate backwards ForEach etc
                    for (int i = (attributesList.Count - 1); i >= 0; i--)
                    {
                        Attribute attribute = Attribute.FromStruct(attributesList[i].asStruct());
                        if (endPort.Name != attribute.Parameter) continue;

                        endPort.ParseAttribute(attribute);
                        attributesList.Remove(i);
                    }
                }

                foreach (VariantEndPort endPort in VariantEndPorts)
                {
                    endPort.ReadAttributes(attributesList);
                }
            }

            // Collects the labels of all labelled start-port owners and all labelled instance
            // outputs. Distinct uses the default case-sensitive string equality, so the pairwise
            // scan runs only when an exact duplicate exists; inside the scan, labels are compared
            // ignoring case.
            List<string> labels = LabelableStartPorts.Where(port => port.HasLabel).Select(port => port.DataSourceLabel)
                .Concat(Instances.SelectMany(instance => instance.Outputs.Where(output => output.HasLabel)).Select(output => output.DataSourceLabel)).ToList();
            if (labels.Count != labels.Distinct().Count())
            {
                for (int i = 0; i < labels.Count; i++)
                {
                    for (int j = i + 1; j < labels.Count; j++)
                    {
                        if (String.Equals(labels[i], labels[j], StringComparison.OrdinalIgnoreCase))
                        {
                            // The inner break stops after the first match for position i. A label
                            // occurring three times is therefore reported once for each of the
                            // first two occurrences.
                            if (IsTaskVariant && Structure == VariantStructure.Basic)
                                Log.Error(Translator.Tr("Data source label '{0}' is not unique within the {1} macrofilter.", labels[i], FullLocationDescription));
                            else
                                Log.Error(Translator.Tr("Data source label '{0}' is not unique within the {1} variant.", labels[i], FullLocationDescription));
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Restores one end-port property. An Identifier literal found in the dictionary becomes a
        /// connection and ends the method. Otherwise the RValue is parsed as a constant of the
        /// port's data type, recording the external-data hash when present. A parse failure is
        /// logged as a warning, and HasConstValueMapped is still set afterwards.
        /// </summary>
        private void CreatePropertyPortConnection(GarmetraStruct rValue, Dictionary<string, OutputPort> identifiers, MacrofilterVariantEndPortProperty endPort)
        {
            OutputPort source = null;
            GarmetraUnion literal = rValue["Literal"].asUnion();
            if (literal.TypeName == "Identifier" && identifiers.TryGetValue(literal.Value.asString().Value, out source))
            {
                Connection.MakeConnection(source, endPort, parentMacro.ParentProgram);
                return;
            }

            try
            {
                // ExternalData literals carry their hash directly; list literals take the hash
                // from their first element.
                if (literal.TypeName == "ExternalData")
                    endPort.ExternalValue = literal.Value.asStruct()["Hash"].asString().ToString();
                else if (literal.Value.TypeKind == TypeKind.LIST)
                    endPort.ExternalValue = DataHelper.GetHashFromFirstElement(literal.Value.asList());

                GarmetraData rvalueData = Garmetra.Type.CreateDataFromRValue(endPort.DataType.ToGarmetraType(), rValue);
                endPort.DefaultData = rvalueData;
            }
            catch (Exception exc)
            {
                string message = Translator.Tr("Unable to initialize value of macrofilter variant output port property \"{0}.{1}\" of macrofilter \"{2}\". {3}",
                    endPort.Name, endPort.Property, endPort.ParentMacroVariant.FullLocationDescription, exc.Message);
                Log.Instance.WriteMessage(LogLevel.Warning,message);
            }

            endPort.HasConstValueMapped = true;
        }

        /// <summary>
        /// Restores one output or register end port from the mapping list. The first entry whose
        /// LValue equals the port name is removed from the list, so a duplicate entry stays behind
        /// and is later reported as unresolved. The method then applies the fork-nullability
        /// substitution, makes the connection, and hides a register end port that ended up empty.
        /// </summary>
        private void CreateMacroEndPortConnection(GarmetraList mappingsPickOutList, Dictionary<string, OutputPort> identifiers, VariantEndPort endPort)
        {
            OutputPort source = null;
            GarmetraStruct mapping = null;
            for (int i = 0; i < mappingsPickOutList.Count; i++)
            {
                if (mappingsPickOutList[i].asStruct()["LValue"].asString().Value == endPort.Name)
                {
                    mapping = mappingsPickOutList[i].asStruct();
                    mappingsPickOutList.Remove(i);
                    break;
                }
            }

            if (mapping != null)
            {
                GarmetraStruct rValue = mapping["RValue"].asStruct();
                GarmetraUnion literal = rValue["Literal"].asUnion();

                // A non-identifier literal, or an identifier missing from the dictionary, is
                // treated as a constant. The constant is parsed into DefaultData the same way
                // CreatePropertyPortConnection does it.
                if (literal.TypeName != "Identifier" || !identifiers.TryGetValue(literal.Value.asString().Value, out source))
                {
                    try
                    {
                        if (literal.TypeName == "ExternalData")
                            endPort.ExternalValue = literal.Value.asStruct()["Hash"].asString().ToString();
                        else if (literal.Value.TypeKind == TypeKind.LIST)
                            endPort.ExternalValue = DataHelper.GetHashFromFirstElement(literal.Value.asList());

                        GarmetraData rvalueData = Garmetra.Type.CreateDataFromRValue(endPort.DataType.ToGarmetraType(), rValue);
                        endPort.DefaultData = rvalueData;
                    }
                    catch (Exception exc)
                    {
                        string message = Translator.Tr("Unable to initialize value of macrofilter variant output port \"{0}\" of macrofilter \"{1}\". {2}",
                            endPort.Name, endPort.ParentMacroVariant.FullLocationDescription, exc.Message);
                        Log.Instance.WriteMessage(LogLevel.Warning, message);
                    }

                    endPort.HasConstValueMapped = true;
                }
            }
            else
            {
                // Without a mapping entry the port's own name is tried as an identifier. If that
                // fails, source stays null and no connection is made.
                identifiers.TryGetValue(endPort.Name, out source);
            }

            // When this variant may drop the fork's nullability and the source is the fork start
            // port, the connection is taken from the fork's dropped-nullability port. For a
            // property of the fork, the property's own dropped-nullability port is used instead.
            if (CanDropForkNillability)
            {
                // potential connection to null port dropped nullability
                if (!Label.IsNil && source is VariantStartPort outputVariantPort)
                {
                    if (outputVariantPort.Parent == ParentMacro.ForkVariantableStartPort)
                        source = ParentMacro.ForkWithDroppedNullability;
                    else if (outputVariantPort.Parent is MacrofilterStartPortProperty sourceMacrofilterStartPortProperty && sourceMacrofilterStartPortProperty.BasePort == ParentMacro.ForkVariantableStartPort)
                        source = outputVariantPort.Parent.PortWithDroppedNullability;
                }
            }
            // Connections are made through Connection.MakeConnection in the parent program, so
            // they join the same model the serialised identifiers were resolved against.
            if (source != null)
            {
                Connection.MakeConnection(source, endPort, parentMacro.ParentProgram);
            }

            // A register end port that ends up with neither a connection nor a constant is hidden.
            // ToGarmetra skips hidden register end ports and throws if one of them is connected, so
            // this keeps saving and loading consistent.
            if (!endPort.IsConnected && !endPort.HasConstValueMapped && (endPort is RegisterVariantEndPort))
            {
                endPort.IsHidden = true;
            }
        }

        #endregion

        /// <summary>
        /// The index counts across Instances, which lists acquisition, processing and finalization
        /// instances in that order and excludes the initialization section. ElementAt throws for an
        /// index out of range. FindInstanceIndex produces indexes in the same order.
        /// </summary>
        public FilterInstance GetInstance(int index)
        {
            return Instances.ElementAt(index);
        }

        /// <summary>
        /// Returns without any change when the label is unchanged. A label already used by another
        /// variant of the parent throws before any transaction starts. The undo action is built
        /// while the variant still holds the old label. Fork connections are re-routed last, inside
        /// the same transaction.
        /// </summary>
        public void SetLabel(VariantLabel newLabel)
        {
            VariantLabel oldLabel = this.label;
            if (newLabel == label)
                return;

            if (parentMacro.HasVariant(newLabel))
            {
                throw (new ArgumentException(
                    string.Format(Translator.Tr("Macrofilter {0} already contains variant \"{1}\"."), parentMacro.Name, newLabel)));
            }
            ChangeService.BeginTransaction();
            try
            {
                MacrofilterVariantLabelChangeUndoAction undoAction = null;
                if (ChangeService.IsUndoEngineActive)
                    undoAction = new MacrofilterVariantLabelChangeUndoAction(this, newLabel);
                InternalSetLabel(newLabel);
                ChangeService.OnMacrofilterChanged(parentMacro);
                if (undoAction != null && ChangeService.IsUndoEngineActive)
                    ChangeService.UndoEngine.AddUndoAction(undoAction);

                UpdateForkInputAfterLabelChanged(newLabel, oldLabel);
            }
            finally
            {
                ChangeService.EndTransaction();
            }
        }

        /// <summary>
        /// Applies a label without undo or transaction handling; SetLabel and undo actions call it.
        /// Switching an error handler to a rethrowing label first removes its output and register
        /// end ports, since CanAssignOutputs is false for such labels. Switching it to a
        /// non-rethrowing label adds any missing ones. The parent then re-sorts its variants and
        /// revalidates fork types.
        /// </summary>
        internal void InternalSetLabel(VariantLabel newLabel)
        {
            // in case of error handler variant, strip unused output mapping
            if (Structure == VariantStructure.ErrorHandler && IsErrorHandlerRethrowing(newLabel))
            {
                // Iterates parentMacro.Outputs rather than this.Outputs because the ports must be
                // found through the parent regardless of what CanAssignOutputs reports.
                // BeforePortRemoved runs before each port is detached from its output.
                foreach (var output in parentMacro.Outputs)
                {
                    var endPort = output.Variants.FirstOrDefault(o => o.ParentMacroVariant == this);
                    if (endPort != null)
                    {
                        endPort.BeforePortRemoved();
                        output.RemoveVariant(this);
                    }
                }
                foreach (var register in parentMacro.Registers)
                {
                    var endPort = register.EndPort.Variants.FirstOrDefault(r => r.ParentMacroVariant == this);
                    if (endPort != null)
                    {
                        endPort.BeforePortRemoved();
                        register.EndPort.RemoveVariant(this);
                    }
                }
            }

            // Instances are told about the change while the label field still holds the old value,
            // so each can map the old label to the new one.
            foreach (var instance in parentMacro.Instances)
            {
                instance.ChangeVariantLabel(label, newLabel); //Po tej kolejnosci operacji działa undo dodania i usunięcia labeli
            }
            label = newLabel;

            // in case of error handler variant, initialize output mapping
            if (Structure == VariantStructure.ErrorHandler && !IsErrorHandlerRethrowing(newLabel))
            {
                foreach (var output in parentMacro.Outputs)
                {
                    if (!output.Variants.Any(o => o.ParentMacroVariant == this))
                    {
                        output.AddVariant(this);
                    }
                }
                foreach (var register in parentMacro.Registers)
                {
                    if (!register.EndPort.Variants.Any(r => r.ParentMacroVariant == this))
                    {
                        register.EndPort.AddVariant(this);
                    }
                }
            }
            // Sorting and fork revalidation run on every label change, after the label and the end
            // ports are final.
            parentMacro.SortVariants();
            parentMacro.RevalidateForkTypes();
        }

        /// <summary>
        /// Moves this variant's fork consumers between the nullable fork port and its
        /// dropped-nullability counterpart, following the same rule as CanDropForkNillability.
        /// Example: default to "A" always drops nullability. "A" to default drops it only if a Nil
        /// variant exists, because only then do nil values go elsewhere. Gaining or losing a Nil
        /// label also refreshes the default variant's connections.
        /// </summary>
        private void UpdateForkInputAfterLabelChanged(VariantLabel newLabel, VariantLabel oldLabel)
        {
            if (oldLabel.IsDefault && !newLabel.IsDefault && !newLabel.IsNil) // default -> valid tag
            {
                ReconnectForkConnectionsToPortWithDroppedNullability(this);
                return;
            }

            if (!oldLabel.IsDefault && !oldLabel.IsNil && newLabel.IsDefault) // valid tag -> default
            {
                if (parentMacro.HasNilVariant)
                {
                    ReconnectForkConnectionsToPortWithDroppedNullability(this);
                }
                else
                {
                    ReconnectForkConnectionToNullablePort(this);
                }
                return;
            }

            if (oldLabel.IsNil && !newLabel.IsNil) // Nil -> valid tag
            {
                if (!newLabel.IsDefault)
                {
                    ReconnectForkConnectionsToPortWithDroppedNullability(this);
                }
                RefreshDefaultVariantAfterNilLabelRemoved();
                return;
            }

            if (!oldLabel.IsNil && newLabel.IsNil) // valid tag -> Nil
            {
                if (!newLabel.IsDefault)
                {
                    ReconnectForkConnectionToNullablePort(this);
                }
                RefreshDefaultVariantAfterNillLabelAdded();
            }
        }

        /// <summary>
        /// Only one default variant may exist. The check against the parent throws before SetLabel
        /// opens a transaction, and a variant that is already default returns at once.
        /// </summary>
        public void SetDefault()
        {
            if (label.IsDefault)
                return;
            if (parentMacro.HasDefaultVariant)
            {
                throw (new ArgumentException(
                    string.Format(Translator.Tr("Macrofilter {0} already contains default variant."), parentMacro.Name)));
            }
            SetLabel(VariantLabel.Default);
        }

        /// <summary>
        /// Rebuilds the label for a new fork data type in place, with no undo action, notification
        /// or sorting.
        /// </summary>
        internal void SyncToForkTypeChange(PinDataType dataType)
        {
            label = new VariantLabel(ref label, dataType);
        }

        /// <summary>
        /// Start ports are shared by all variants, so only connections whose destination lies in
        /// this variant are removed. The list is materialised before DisconnectConnections changes
        /// p.Connections.
        /// </summary>
        internal void RemoveConnectionsToVariant(OutputPort p)
        {
            var toRemove = p.Connections.Where(c => c.DestinationPort.ParentMacroVariant == this).ToList();
            p.DisconnectConnections(toRemove);
        }

        /// <summary>
        /// Tears down the variant before the parent removes it. Foreign connections go first and
        /// observers are notified. A single undo action is recorded, and the undo engine is then
        /// suspended so the many individual disconnects do not record their own actions. Resume in
        /// finally runs even if teardown throws. A Nil variant also sends the default variant back
        /// to the nullable fork port.
        /// </summary>
        internal void BeforeRemoved()
        {
            RemoveForeignConnections();
            ChangeService.OnBeforeMacrofilterVariantRemoved(this);
            if (ChangeService.UndoEngine != null)
            {
                if (!ChangeService.UndoEngine.IsSuspended)
                    ChangeService.UndoEngine.AddUndoAction(new MacrofilterVariantRemoveUndoAction(this));
                ChangeService.UndoEngine.Suspend();
            }
            try
            {
                RemoveAllInstances();

                foreach (MacrofilterVariantStartPortProperty p in StartPortProperties)
                    RemoveConnectionsToVariant(p);

                foreach (MacrofilterVariantEndPortProperty p in EndPortProperties)
                    p.BeforePortRemoved();

                foreach (RegisterVariantStartPort p in RegisterStartPorts)
                    RemoveConnectionsToVariant(p);

                foreach (RegisterVariantEndPort p in RegisterEndPorts)
                    p.BeforePortRemoved();

                foreach (MacrofilterVariantInput p in Inputs)
                    RemoveConnectionsToVariant(p);

                foreach (MacrofilterVariantOutput p in Outputs)
                    p.BeforePortRemoved();

                if (label.IsNil)
                {
                    RefreshDefaultVariantAfterNilLabelRemoved();
                }
            }
            finally
            {
                if (ChangeService.UndoEngine != null)
                    ChangeService.UndoEngine.Resume();
            }
        }

        /// <summary>
        /// True only for a variant-step parent whose fork data type is nillable and whose fork
        /// start port exists. Every reconnect helper below does nothing otherwise.
        /// </summary>
        private static bool HasNillableFork(MacrofilterVariant variant)
        {
            if (variant.ParentMacro.Structure != MacroStructure.VariantStep || !variant.ParentMacro.ForkDataType.IsNillable)
                return false;

            if (variant.ParentMacro.ForkVariantableStartPort == null)
                return false;
            return true;
        }

        /// <summary>
        /// With the Nil variant gone, the default variant must receive nil values again, so its
        /// fork consumers are moved back to the nullable port.
        /// </summary>
        private void RefreshDefaultVariantAfterNilLabelRemoved()
        {
            var defaultVariant = parentMacro.DefaultVariant;
            if (defaultVariant == null)
                return;

            if (!HasNillableFork(defaultVariant))
                return;

            ReconnectForkConnectionToNullablePort(defaultVariant);
        }

        /// <summary>
        /// With a Nil variant present, nil values no longer reach the default variant, so its fork
        /// consumers are moved to the dropped-nullability port.
        /// </summary>
        private void RefreshDefaultVariantAfterNillLabelAdded()
        {
            var defaultVariant = parentMacro.DefaultVariant;
            if (defaultVariant == null)
                return;

            if (!HasNillableFork(defaultVariant))
                return;

            ReconnectForkConnectionsToPortWithDroppedNullability(defaultVariant);
        }

        /// <summary>
        /// Moves every connection from the nullable fork port into the given variant over to the
        /// fork's dropped-nullability port. Connections into other variants are untouched. The list
        /// copy keeps enumeration independent of the connection changes ConnectPorts makes.
        /// </summary>
        private static void ReconnectForkConnectionsToPortWithDroppedNullability(MacrofilterVariant variant)
        {
            VariantableStartPort fork = variant.ParentMacro.ForkVariantableStartPort;
            if (!HasNillableFork(variant))
                return;

            VariantStartPort port = fork.Port;
            if (port != null && port.IsConnected)
            {
                foreach (var connection in port.Connections.ToList())
                {
                    InputPort destination = connection.DestinationPort;
                    if (destination.ParentMacroVariant == variant)
                    {
                        variant.ParentProgram.ConnectPorts(fork.PortWithDroppedNullability, destination);
                    }
                }
            }
        }

        /// <summary>
        /// Reverse of the method above: connections from the dropped-nullability port into the
        /// given variant are moved back to the nullable fork port.
        /// </summary>
        private static void ReconnectForkConnectionToNullablePort(MacrofilterVariant variant)
        {
            VariantableStartPort fork = variant.ParentMacro.ForkVariantableStartPort;
            if (!HasNillableFork(variant))
                return;

            DroppedNullabilityInputPort portWithDroppedNullability = fork.PortWithDroppedNullability;
            if (portWithDroppedNullability != null && portWithDroppedNullability.IsConnected)
            {
                foreach (var connection in portWithDroppedNullability.Connections.ToList())
                {
                    InputPort destination = connection.DestinationPort;
                    if (destination.ParentMacroVariant == variant)
                    {
                        variant.ParentProgram.ConnectPorts(fork.Port, destination);
                    }
                }
            }
        }

        /// <summary>
        /// Returns false without a transaction when there is no parent, and false when the parent
        /// refuses the removal. On success, the write state of global parameters is recomputed
        /// within the same transaction.
        /// </summary>
        public bool Remove()
        {
            if (parentMacro == null)
                return false;
            
            ChangeService.BeginTransaction();
            try
            {
                if (!parentMacro.RemoveVariant(this))
                    return false;
                ParentProgram.UpdateAllGlobalParametersWriteState();
                return true;
            }
            finally
            {
                ChangeService.EndTransaction();
            }
        }

        #region Executor

        /// <summary>
        /// variantIndex selects this variant's block in the executor, and the outputs block pointer
        /// is always fetched. Task macrofilters also fetch the acquire-register block, except for
        /// error handlers. Each parent instance's result for this label is reset to Empty before
        /// instances and end ports prepare themselves.
        /// </summary>
        internal void PrepareForExecution(int variantIndex)
        {
            int outputsBlockIndex = ExecutorMapping.GetMacrofilterOutputsIndex(this);
            ExecutorOutputsBlockPtr = Executor.GetItemPointer(parentMacro.Name, variantIndex, outputsBlockIndex);
            if (parentMacro.Structure == MacroStructure.Task)
            {
                int acquireRegisterIndex = ExecutorMapping.GetAcquireRegisterIndex(this);
                if (Structure != VariantStructure.ErrorHandler)
                    AcquireRegisterBlockPtr = Executor.GetItemPointer(parentMacro.Name, variantIndex, acquireRegisterIndex);
            }
            foreach (MacrofilterInstance instance in ParentMacro.Instances)
            {
                instance.OutputsBlockExecutionResults[Label] = InstanceExecutionResult.Empty;
            }
            foreach (FilterInstance instance in Instances)
            {
                instance.PrepareForExecution(variantIndex);
            }
            foreach (VariantEndPort endPort in VariantEndPorts)
            {
                endPort.PrepareForExecution();
            }
        }

        /// <summary>
        /// Clearing the outputs pointer makes InitializedInExecutor false, since that property
        /// tests this pointer.
        /// </summary>
        internal void ResetExecutionState()
        {
            executorOutputsBlockPtr = IntPtr.Zero;
            foreach (FilterInstance instance in Instances)
            {
                instance.ResetExecutionState();
            }
            foreach (VariantEndPort endPort in VariantEndPorts)
            {
                endPort.ResetExecutionState();
            }
        }
        #endregion

        /// <summary>
        /// Expands a port without transaction or undo; ExpandEndPort and LoadInstancesFromGarmetra
        /// call it. It does nothing for already-expanded or non-expandable ports. Property ports
        /// are added first, then each is seeded with the matching member of the base port's default
        /// value. Change notifications are suspended during seeding, and Resume runs in finally.
        /// </summary>
        private void InternalExpandPort(VariantEndPort port)
        { 
            if (port.IsExpanded || !port.Parent.IsExpandable)
                return;

            port.IsHidden = false;
            port.IsExpanded = true;
            foreach (var propertyPort in port.Parent.PortProperties)
            {
                propertyPort.AddToVariant(this);
            }

            ChangeService.Suspend();
            try
            {
                GarmetraData portData = port.DefaultData;

                foreach (var propertyPort in port.VariantProperties)
                {
                    GarmetraData defVal = StructInputAnalyzer.GetDataProperty(portData, propertyPort.Property.ToString(), propertyPort.DataType.ToGarmetraType());
                    propertyPort.DefaultData = defVal;
                }
            }
            finally
            {
                ChangeService.Resume();
            }
        }

        /// <summary>
        /// Public, undoable form of InternalExpandPort. The same early-return check runs before the
        /// transaction so a no-op request opens no transaction.
        /// </summary>
        public void ExpandEndPort(VariantEndPort port)
        {
            if (port.IsExpanded || !port.Parent.IsExpandable)
                return;

            ChangeService.BeginTransaction();
            try
            {
                InternalExpandPort(port);

                if (ChangeService.IsUndoEngineActive)
                    ChangeService.UndoEngine.AddUndoAction(new MacrofilterEndPortPropertyExpandUndoAction(port));
                ChangeService.OnMacrofilterChanged(ParentMacro);
            }
            finally
            {
                ChangeService.EndTransaction();
            }
        }

        /// <summary>
        /// The property list is copied because RemoveVariant changes port.VariantProperties.
        /// BeforePortRemoved runs on all properties before any is detached, and the port is finally
        /// marked unexpanded and visible.
        /// </summary>
        internal void InternalUnExpandEndPort(VariantEndPort port)
        {
            List<MacrofilterVariantEndPortProperty> model = port.VariantProperties.ToList();

            foreach (MacrofilterVariantEndPortProperty propertyPort in model)
            {
                propertyPort.BeforePortRemoved();
            }
            foreach (MacrofilterVariantEndPortProperty propertyPort in model)
            {
                propertyPort.Parent.RemoveVariant(this);
            }
            port.IsExpanded = false;
            port.IsHidden = false;
        }

        /// <summary>
        /// The base port's default is rebuilt from the property values before those properties are
        /// removed. If rebuilding throws, portData is null and the port keeps its existing default.
        /// The default is set after the undo action is recorded.
        /// </summary>
        public void UnExpandEndPort(VariantEndPort port)
        {
            if (!port.IsExpanded)
                return;

            ChangeService.BeginTransaction();
            try
            {
                GarmetraData portData;
                try
                {
                    portData = StructInputAnalyzer.GenerateBasePortDefaultData(port);
                }
                catch
                {
                    portData = null;
                }

                InternalUnExpandEndPort(port);

                if (ChangeService.IsUndoEngineActive)
                    ChangeService.UndoEngine.AddUndoAction(new MacrofilterEndPortPropertyUnExpandUndoAction(port));

                if (portData != null)
                    port.InternalSetDefaultData(portData);

                ChangeService.OnMacrofilterChanged(ParentMacro);
            }
            finally
            {
                ChangeService.EndTransaction();
            }
        }

        /// <summary>
        /// Mode automation is suspended while sections and end ports refresh, and resumed in
        /// finally so an exception cannot leave it suspended.
        /// </summary>
        internal void RefreshInstanceModes()
        {
            parentMacro.SuspendModeAutomation();
            try
            {
                foreach (var section in Sections)
                    section.RefreshInstanceModes();

                foreach (var endPort in VariantEndPorts)
                    endPort.RefreshConnectionMode();
            }
            finally
            {
                parentMacro.ResumeModeAutomation();
            }
        }

        /// <summary>
        /// Flat index in acquisition, processing, finalization order, or -1 when absent. Example:
        /// with two acquisition instances, the first processing instance gets index 2. GetInstance
        /// uses the same order.
        /// </summary>
        internal int FindInstanceIndex(FilterInstance instanceToFind)
        {
            int i = 0;
            foreach (var section in sections)
            { 
                foreach (var instance in section.Instances)
                {
                    if (instance == instanceToFind)
                        return i;
                    i++;
                }
            }
            return -1;
        }

        /// <summary>
        /// The instance list is snapshotted so each instance can run BeforeInstanceRemove before
        /// the sections are emptied. The transaction ends before mode automation resumes, the
        /// reverse of the order they were started.
        /// </summary>
        public void RemoveAllInstances()
        {
            parentMacro.SuspendModeAutomation();
            ChangeService.BeginTransaction();
            try
            {
                List<FilterInstance> processingInstances = Instances.ToList();

                for(int i=0; i<processingInstances.Count; i++)
                    processingInstances[i].BeforeInstanceRemove();

                RemoveInstancesFromSections();
            }
            finally
            {   
                ChangeService.EndTransaction();
                parentMacro.ResumeModeAutomation();
            }
        }

        private void RemoveInstancesFromSections()
        {
            foreach (var section in sections)
                section.Clear();
        }

        /// <summary>
        /// Checks run in order and the first failure decides. With throwExceptions set, a failure
        /// throws MacroConversionException instead of returning false. A non-variant-step parent is
        /// accepted only for error handlers. For a variant-step target, the fork must be present
        /// among the inputs or register start ports and have a valid fork data type. Finally the
        /// variant must have no Error-level issues.
        /// </summary>
        public bool CanBeConvertedToVariantStep(MacroStructure macroStructure, bool throwExceptions = false)
        {
            if (parentMacro.Structure != MacroStructure.VariantStep && !IsErrorHandler)
            {
                if (throwExceptions)
                    throw new MacroConversionException("Cannot exclude variant from non-variant macrofilter.");
                return false;
            }

            if (macroStructure == MacroStructure.VariantStep)
            {
                if (ParentMacro.Structure != MacroStructure.VariantStep || ParentMacro.Fork == null)
                {
                    if (throwExceptions)
                        throw new MacroConversionException("Cannot exclude variant step macrofilter from non-variant step macrofilter.");
                    return false;
                }
            }

            if (macroStructure == MacroStructure.VariantStep && ParentMacro.Structure == MacroStructure.VariantStep)
            {
                VariantStartPort forkPort = Inputs.FirstOrDefault(input => input.Parent == ParentMacro.Fork) ??
                    (VariantStartPort)RegisterStartPorts.FirstOrDefault(register => register.Register == ParentMacro.Fork);

                if (forkPort == null)
                {
                    if (throwExceptions)
                        throw new MacroConversionException("Cannot exclude variant due to lack of valid fork available.");
                    return false;
                }

                if (!DataHelper.IsForkDataTypeValid(forkPort.DataType))
                {
                    if (throwExceptions)
                        throw new MacroConversionException("Cannot exclude variant with unsupported fork port data type.");
                    return false;
                }
            }

            if (!IsValid)
            {
                if (throwExceptions)
                    throw new MacroConversionException("Cannot exclude variant containing invalid items.");
                return false;
            }
            return true;
        }

        /// <summary>
        /// The check runs with throwExceptions set, so an unconvertible variant throws before the
        /// transaction starts; the returned bool is not needed.
        /// </summary>
        public Macrofilter Exclude(string newMacroName, MacroStructure structure)
        {
            CanBeConvertedToVariantStep(structure, true);

            ChangeService.BeginTransaction("Exclude Macrofilter Variant");            
            try
            {
                return MacroConverter.ExcludeVariant(this, structure, newMacroName);
            }
            finally
            {
                ChangeService.EndTransaction();
            }
        }

        /// <summary>
        /// Rejects null or empty selections, instances from other variants, invalid instances and
        /// invalid incoming connections or source ports, each with ArgumentException.
        /// </summary>
        private void ValidateMacroExtractRange(IList<FilterInstance> selectedInstances)
        {
            if (selectedInstances == null || selectedInstances.Count == 0)
                throw new ArgumentException("Empty selection block of instances to convert.");
            foreach (var instance in selectedInstances)
            {
                if (instance == null || !instance.ParentSection.ContainedByVariant(this))
                    throw new ArgumentException("Invalid selection block of instances to convert.");
                if (!instance.IsValid) throw new ArgumentException("Unable to extract macrofilter with invalid instance.");
                foreach (var input in instance.Inputs)
                {
                    if (input.IsConnected)
                    {
                        if (!input.Connection.IsValid) throw new ArgumentException("Unable to extract macrofilter with invalid connections.");
                        if (!input.Connection.SourcePort.IsValid || !input.Connection.SourcePort.DataType.IsValid)
                            throw new ArgumentException("Unable to extract macrofilter with connections from invalid ports.");
                    }
                }
            }
        }

        public MacroExtractDescriptor AnalyzeMacroExtraction(IList<FilterInstance> selectedInstances)
        {
            ValidateMacroExtractRange(selectedInstances);
            return MacroConverter.ExtractMacro_Analyze(this, selectedInstances);
        }

        /// <summary>
        /// Validates the selection and the new name before touching the model. An alignment undo
        /// action is recorded for each selected instance that has an alignment-providing input,
        /// before the converter changes them. Mode automation is suspended before the transaction
        /// and resumed before it ends.
        /// </summary>
        public Macrofilter ExtractStraightMacro(string newMacroName, IList<FilterInstance> selectedInstances, 
            IDictionary<OutputPort, PinDataType> typesMap, MacroStructure structure, VariantMacroExtractDescriptor variantDesc, bool explicitlyRemovePorts)
        {
            ValidateMacroExtractRange(selectedInstances);

            string error;
            if (!MacrofilterHelper.IsMacrofilterNameValid(ParentProgram, newMacroName, out error))
                throw new ArgumentException(error);

            parentMacro.SuspendModeAutomation();

            ChangeService.BeginTransaction("Extract Macrofilter");
            Macrofilter newMacrofilter;
            try
            {
                foreach (var hasAlignment in selectedInstances.Where(instance => instance.Inputs.Any(input => input.IsAlignmentProvider)))
                {
                    ChangeService.UndoEngine.AddUndoAction(new InstanceAlignmentChangedUndoAction(hasAlignment));
                }

                newMacrofilter = MacroConverter.ExtractStraightMacro(this, newMacroName, selectedInstances, typesMap, structure, variantDesc, explicitlyRemovePorts);
                parentMacro.RefreshInstanceModes();
            }
            finally
            {
                parentMacro.ResumeModeAutomation();
                ChangeService.EndTransaction();
            }
            return newMacrofilter;
        }

        #region ChangeLayout

        /// <summary>
        /// sections maps each section, including the parent's initialization section, to its new
        /// instance list. The total count must equal InstancesWithInitialization. If no difference
        /// in a section's count or order is found, the method returns without opening a
        /// transaction. Otherwise each instance must keep the direction of its connections at its
        /// new flat position.
        /// </summary>
        internal void ChangeSectionLayout(SectionsMapping sections)
        {
            if (sections == null)
                throw new ArgumentException("Invalid instances layout operation request.");

            var newLayout = sections.SelectMany(o => o.Value).ToArray();
            if (newLayout.Length != InstancesWithInitialization.Count())
                throw new ArgumentException("Invalid instances layout operation request.");

            bool sectionsNotEqual = false;            
            // Comparison covers the parent's initialization section plus this variant's three
            // sections, the same set InstancesWithInitialization enumerates.
            List<MacrofilterVariantSection> originalArrangement = new List<MacrofilterVariantSection>() { ParentMacro.SectionInitialization };
            originalArrangement.AddRange(Sections);
            foreach (var section in originalArrangement)
            {
                int sectionCount = section.Instances.Count;
                List<FilterInstance> instances;
                if (!sections.TryGetValue(section, out instances) && sectionCount != 00)
                {
                    sectionsNotEqual = true;
                    break;
                }

                if (sectionCount != instances?.Count)
                {
                    sectionsNotEqual = true;
                    break;
                }

                if (instances.Any() && !instances.SequenceEqual(section.Instances))
                {
                    sectionsNotEqual = true;
                    break;
                }
            }

            if (!sectionsNotEqual)
                return;        

            // layoutMapping[i] is the old flat index of the instance placed at new position i.
            // Example: old order [A, B, C] and new order [B, A, C] give [1, 0, 2]. An instance
            // absent from the old order throws.
            int[] layoutMapping = new int[newLayout.Length];
            var originalOrder = InstancesWithInitialization.ToList();

            for (int i = 0; i < newLayout.Length; ++i)
            {
                layoutMapping[i] = originalOrder.IndexOf(newLayout[i]);
                if (layoutMapping[i] < 0)
                    throw new InvalidOperationException("Invalid instances layout operation request.");

                // WARN: Always-always valid filter gives false!
                if (!newLayout[i].ValidateConnectionDirections(i, instance => Array.IndexOf(newLayout, instance)))
                    throw new InvalidOperationException(String.Format("Unable to move filter instance {0} to new index {1} as it would change direction of its connections.",
                        newLayout[i].FullLocationDescription, i));
            }

            ChangeService.BeginTransaction();
            try
            {
                // The transform matrix is computed from the current arrangement before anything
                // moves, and is used only to build the undo action.
                int[][] mapping = VariantLayoutUndoAction.SectionOrderToTransformMatrix(this, layoutMapping);
                // The initialization section's new size is passed with the label so the parent can
                // reorder per-instance data that spans initialization and variant sections.
                int instanceInitializationCount = 0;
                if (sections.Any(k => k.Key.IsInitialize))
                {
                    var kvp = sections.FirstOrDefault(k => k.Key.IsInitialize);
                    
                    instanceInitializationCount = kvp.Value.Count();                        
                }                
                ParentMacro.UpdateInstancesOrder(Label, layoutMapping, instanceInitializationCount);

                // Collects instances whose slot in a section now holds a different instance or
                // lies past the section's new length. Every instance in the new lists is added
                // later, so entries may repeat; the list is used only to refresh input modes.
                var affectedInstances = new List<FilterInstance>();
                foreach(var section in sections)
                {
                    for (int i = 0; i < section.Key.Instances.Count; ++i)
                    {
                        var originalInstance = section.Key.Instances[i];            
                        if (i >= section.Value.Count)
                        {
                            affectedInstances.Add(originalInstance);
                            continue;
                        }
                        var modifiedInstance = section.Value[i];
                        if (originalInstance != modifiedInstance)
                        {
                            affectedInstances.Add(originalInstance);
                        }
                    }
                }                

                // This variant's three sections are emptied, then every section in the mapping,
                // including the initialization section, is cleared and refilled in the new order.
                RemoveInstancesFromSections();

                foreach (var sectionKvp in sections)
                {
                    sectionKvp.Key.Clear();
                    sectionKvp.Key.AddRangeFilters(sectionKvp.Value);
                    affectedInstances.AddRange(sectionKvp.Value);               
                }

                UpdateInputsInstanceMode(affectedInstances);


                // After the move, instance ids are renumbered program-wide, consistency is checked
                // and breakpoints are recalculated before undo is recorded and observers are
                // notified.
                ChangeService.AddAffectedMacro(parentMacro);
                ParentProgram.UpdateMacrofilterInstancesId();
                ParentMacro.CheckMacrofilterInstancesConsistency();

                InvalidateBreakpoints();

                if (ChangeService.IsUndoEngineActive)
                    ChangeService.UndoEngine.AddUndoAction(new VariantLayoutUndoAction(this, mapping));
                ChangeService.OnMacrofilterVariantLayoutChanged(this);
            }
            finally
            {
                ChangeService.EndTransaction();
            }
        }

        /// <summary>
        /// Every available section recalculates its breakpoints. For non-worker-task macrofilters
        /// with registers, the AfterStepExecution flag is removed from the outputs breakpoint when
        /// finalization is unavailable, invisible or empty. The setter raises a change notification
        /// only when the value actually changes.
        /// </summary>
        internal void InvalidateBreakpoints()
        {
            foreach (var section in AvailableSections)
                section.InvalidateBreakpoints();
            if (ParentMacro.UseType != MacroUseType.WorkerTask && ParentMacro.Registers.Count > 0)
            { 
                //Hide register breakpoint if finalize is not used
                if (!AvailableSections.Contains(SectionFinalization) || !SectionFinalization.Visible || SectionFinalization.Instances.Count == 0)
                    OutputsExecutionBreakpointLocation &= ~ExecutionBreakPointLocation.AfterStepExecution;
            }
        }

        /// <summary>
        /// First refreshes input modes of the moved instances. When finalization has instances, it
        /// also refreshes finalization instances reachable downstream from the moved ones, since
        /// their sources' modes may have changed. Inputs fed from outside any section are left
        /// alone.
        /// </summary>
        private void UpdateInputsInstanceMode(List<FilterInstance> affectedInstances)
        {
            //update modes for all directly affected instances
            foreach (var instance in affectedInstances)
            {
                foreach (var input in instance.Inputs.Where(i => i.IsConnected))
                {
                    if (input.Connection.SourcePort.ParentMacroSection != null)
                    {//note that port connected to instance outside sections is not affected by change of instance !!                    
                        input.RefreshInputMode();
                    }
                }
            }

            //update modes for finalizing instances connections - source mode might be changed            
            if (!SectionFinalization.Instances.Any())
                return;

            var connectedFilters = FindConnectedFilters(affectedInstances);
            var finalizingInstances = connectedFilters.Where(i => i.ParentSection.IsFinalize);
            var instancesToUpdate = finalizingInstances.Except(affectedInstances);
            foreach (var instance in instancesToUpdate)
            {
                foreach (var input in instance.Inputs.Where(i => i.IsConnected))
                {
                    if (input.Connection.SourcePort.ParentMacroSection != null)
                    {//note that port connected to instance outside sections is not affected by change of instance !!                        
                        input.RefreshInputMode();
                    }
                }
            }
        }

        /// <summary>
        /// Breadth-first walk along output connections into instance inputs. The result contains
        /// the starting instances and every instance reachable from them. The visited check stops
        /// cycles from looping, and connections to non-instance ports end the walk.
        /// </summary>
        static private HashSet<FilterInstance> FindConnectedFilters(List<FilterInstance> affectedInstances)
        {
            HashSet<FilterInstance> connectedInstances = new HashSet<FilterInstance>();
            List<FilterInstance> queue = affectedInstances.ToList();

            while (queue.Any())
            {
                FilterInstance currentInstance = queue.First();
                queue.RemoveAt(0);

                if (connectedInstances.Contains(currentInstance))
                    continue;
                    
                var connectedInputs = currentInstance.Outputs.Where(o => o.IsConnected);
                foreach (var source in connectedInputs)
                {
                    
                    var connections = source.Connections;
                    foreach (var output in connections)
                    {
                        FilterInstanceInput dest;
                        if ((dest = output.DestinationPort as FilterInstanceInput) != null) {
                            queue.Add(dest.ParentFilter);
                        }
                    }
                }

                connectedInstances.Add(currentInstance);
            }
            return connectedInstances;
        }

        /// <summary>
        /// The arrangement is built from the initialization section and activeVariant's sections,
        /// while the resulting layout is applied to this variant. A null result from the converter
        /// means the move is not possible and throws InvalidOperationException.
        /// </summary>
        public void MoveInstancesBlock(IEnumerable<FilterInstance> blocks, MacrofilterVariant activeVariant, MacrofilterVariantSection targetSection, int sectionIndex)
        {
            List<MacrofilterVariantSection> originalArrangement = new List<MacrofilterVariantSection>();
            originalArrangement.Add(ParentMacro.SectionInitialization);
            foreach (var section in activeVariant.Sections)
            {
                originalArrangement.Add(section);
            }
            var newArrangement = MacroConverter.MoveMacroInstancesInSections(originalArrangement, blocks, sectionIndex, targetSection);
            if (newArrangement == null)
                throw new InvalidOperationException("Invalid move operation request.");

            ChangeSectionLayout(newArrangement);
        }

        #endregion

        /// <summary>
        /// The collection is copied first because each Remove changes the connections
        /// ForeignConnections enumerates.
        /// </summary>
        internal void RemoveForeignConnections()
        {
            foreach (var connection in ForeignConnections.ToList())
            {
                connection.Remove();
            }
        }

        /// <summary>
        /// Position in the parent's variant list, or -1 when the variant is not in it.
        /// </summary>
        public int FindVariantIndex()
        {
            return ParentMacro.Variants.IndexOf(this);
        }

        public MacrofilterVariantOutput FindOutput(string name)
        {
            return Outputs.FirstOrDefault(o => o.Name == name);
        }

        public RegisterVariantEndPort FindRegisterEndPort(string name)
        {
            return RegisterEndPorts.FirstOrDefault(r => r.Name == name);
        }

        public MacrofilterVariantStartPortProperty FindStartPortProperty(string name)
        {
            return StartPortProperties.FirstOrDefault(i => i.Name == name);
        }

        public MacrofilterVariantEndPortProperty FindEndPortProperty(string name)
        {
            return EndPortProperties.FirstOrDefault(i => i.Name == name);
        }

        internal MacrofilterVariantSection FindSection(MacrofilterVariantSectionType sectionType)
        {
            return sections.FirstOrDefault(s => s.SectionType == sectionType);
        }

        /// <summary>
        /// Throws on null. Property ports of another macrofilter never belong here. Properties of a
        /// non-fork port exist in every variant. Properties of the fork exist only when the fork
        /// port in this variant's context has a property with that name.
        /// </summary>
        internal bool HasPort(MacrofilterStartPortProperty propertyPort)
        {
            if (propertyPort == null)
                throw new ArgumentNullException("propertyPort");
            if (propertyPort.ParentMacro != ParentMacro)
                return false;
            if (!propertyPort.BasePort.IsFork)
                return true;
            return StructOutputAnalyzer.HasPortProperty(propertyPort.BasePort.Port, propertyPort.Property.ToString());
        }

        public bool HasFilterInstance(Func<FilterInstance, bool> predicate)
        {
            return Instances.Any(predicate);
        }

        public override string ToString()
        {
            return string.Format("{0}, Instance Count: {1}", Name, InstancesCount);
        }

        /// <summary>
        /// True for the basic variant of a Task macrofilter; used to word the duplicate-label error
        /// as a macrofilter-level problem.
        /// </summary>
        public bool IsTaskVariant => structure == VariantStructure.Basic && ParentMacro.Structure == MacroStructure.Task;

        public bool IsErrorHandler => Structure == VariantStructure.ErrorHandler;

        /// <summary>
        /// False only for error handlers with a rethrowing label. Outputs, RegisterEndPorts and
        /// EndPortProperties are then empty, and LoadInstancesFromGarmetra skips all output
        /// mapping.
        /// </summary>
        public bool CanAssignOutputs => Structure != VariantStructure.ErrorHandler || !IsErrorHandlerRethrowing(Label);

        /// <summary>
        /// Compares the label's text form with exactly the names ANY_ERROR and LICENSE_ERROR.
        /// </summary>
        public static bool IsErrorHandlerRethrowing(VariantLabel handlerLabel)
        {
            string label = handlerLabel.ToString();
            return label == "ANY_ERROR" || label == "LICENSE_ERROR";
        }

        #region IGarmetraInputsContainer Members

        /// <summary>
        /// Searches the interface's Inputs sequence, which holds this variant's end ports and their
        /// expanded properties, not the public Inputs of start ports.
        /// </summary>
        GarmetraTypedInput IGarmetraInputsContainer.FindInput(IRepoInput repoType)
        {
            return ((IGarmetraInputsContainer)this).Inputs.FirstOrDefault(input => input.InputType == repoType);
        }

        GarmetraTypedInput IGarmetraInputsContainer.FindInput(string name)
        {
            return ((IGarmetraInputsContainer)this).Inputs.FirstOrDefault(input => input.Name == name);
        }

        /// <summary>
        /// Same pointer as ExecutorOutputsBlockPtr, exposed under the name the container interface
        /// uses.
        /// </summary>
        public IntPtr ExecutorInstancePtr => executorOutputsBlockPtr;

        public bool InitializedInExecutor => executorOutputsBlockPtr != IntPtr.Zero;

        /// <summary>
        /// Zero until PrepareForExecution runs for a non-error-handler variant of a Task
        /// macrofilter.
        /// </summary>
        public IntPtr AcquireRegisterBlockPtr { get; private set; }

        /// <summary>
        /// Each register end port and then each output, each directly followed by its property
        /// ports when expanded. This interleaved order differs from VariantEndPorts, which lists
        /// all properties after the base ports.
        /// </summary>
        IEnumerable<GarmetraTypedInput> IGarmetraInputsContainer.Inputs
        {
            get
            {
                foreach (RegisterVariantEndPort registerEndPort in RegisterEndPorts)
                {
                    yield return registerEndPort;
                    if (registerEndPort.IsExpanded)
                    {
                        foreach (MacrofilterVariantEndPortProperty registerEndPortProperty in registerEndPort.VariantProperties)
                            yield return registerEndPortProperty;
                    }
                }

                // output props
                foreach (MacrofilterVariantOutput output in Outputs)
                {
                    yield return output;
                    if (output.IsExpanded)
                    {
                        foreach (MacrofilterVariantEndPortProperty outputProp in output.VariantProperties)
                            yield return outputProp;
                    }
                }
            }
        }

        public IForkablePort GetForkableInput()
        {
            return parentMacro.Fork;
        }

        /// <summary>
        /// A register end port with the given name is preferred over an output with the same name.
        /// When neither exists, an empty array is returned.
        /// </summary>
        public IEnumerable<GarmetraTypedInput> ExpandedPorts(GarmetraTypedInput basePort)
        {
            VariantEndPort port = FindRegisterEndPort(basePort.Name);
            if (port == null)
                port = FindOutput(basePort.Name);
            if (port != null)
                return port.VariantProperties;
            return new GarmetraTypedInput[] { }; ;
        }

        public MacrofilterVariant ContainingVariant { get { return this; } }

        public IRepoItem FilterType { get { return parentMacro; } }
        #endregion

        #region Clone part

        /// <summary>
        /// Clones MacrofilterVariant object without connections.
        /// </summary>
        /// <param name="clonedParentMacrofilter">ParentMacroFilter of cloned item.</param>
        /// <returns>new cloned Macrofilter object.</returns>
        internal MacrofilterVariant CloneDeepWithoutConnections(Macrofilter clonedParentMacrofilter)
        {
            // A null parent is rejected up front, before the copy constructor would dereference
            // it.
            if (clonedParentMacrofilter == null)
                throw new NullReferenceException("Parent macrofilter can't be null");
            return new MacrofilterVariant(this, clonedParentMacrofilter);
        }

        /// <summary>
        /// True when the destination lies outside any initialization section and belongs to a
        /// variant with a different label. Labels are compared rather than objects so that the
        /// stencil variant and its clone count as the same variant.
        /// </summary>
        internal bool IsConnectionInOtherVariant(Connection con)
        {
            if (con.DestinationPort.ParentMacroSection?.IsInitialize != true &&               
                    con.DestinationPort.ParentMacroVariant.Label != Label)
                return true;
            return false;
        }

        /// <summary>
        /// stencil is the matching variant in the source model. Connections are rebuilt here from
        /// five groups: start ports, register start ports, start-port properties, instance ports
        /// and end ports. Each port is matched by name, or by section and position for instances. A
        /// counterpart that cannot be found throws, and Connection.CloneConnection creates each
        /// copy in this program.
        /// </summary>
        internal void CloneConnections(MacrofilterVariant stencil)
        {            
            foreach (var input in stencil.Inputs)//clone inputs 
            {
                foreach (var con in input.Connections)
                {
                    //first we check if we are connected to another variant
                    //because in this situation we can't clone connection by accident
                    MacrofilterVariantInput newSource = Inputs.FirstOrDefault(inp => inp.Name == con.SourcePort.Name);
                    if (IsConnectionInOtherVariant(con))
                        continue;
                    InputPort newDestination = FindSiblingInput(con.DestinationPort);
                    if (newSource == null)
                        throw new Exception("Port '"+con.SourcePort.FullLocationDescription+"' not found in the cloned model");
                    if (newDestination == null)
                        throw new Exception("Port '" + con.DestinationPort.FullLocationDescription + "' not found in the cloned model");
                    Connection.CloneConnection(con, newSource, newDestination, ParentProgram);
                }
            }

            foreach (var regStartPort in stencil.RegisterStartPorts)    //Clone register start port connections
            {
                foreach (var con in regStartPort.Connections)
                {
                    //first we check if we are connected to another variant
                    //because in this situation we can't clone connection by accident
                    RegisterVariantStartPort newSource = RegisterStartPorts.FirstOrDefault(regStartPort2 => regStartPort2.Name == con.SourcePort.Name);
                    if (IsConnectionInOtherVariant(con))
                        continue;
                    InputPort newDestination = FindSiblingInput(con.DestinationPort);
                    if (newSource == null)
                        throw new Exception("Port '" + con.SourcePort.FullLocationDescription + "' not found in the cloned model");
                    if (newDestination == null)
                        throw new Exception("Port '" + con.DestinationPort.FullLocationDescription + "' not found in the cloned model");
                    Connection.CloneConnection(con, newSource, newDestination, ParentProgram);
                }
            }

            foreach (var property in stencil.StartPortProperties)   //Clone start port property connections
            {
                foreach (var con in property.Connections)
                {
                    //first we check if we are connected to another variant
                    //because in this situation we can't clone connection by accident
                    MacrofilterVariantStartPortProperty newSource = FindStartPortProperty(con.SourcePort.Name);
                    if (IsConnectionInOtherVariant(con))
                        continue;
                    InputPort newDestination = FindSiblingInput(con.DestinationPort);
                    if (newSource == null)
                        throw new Exception("Port '" + con.SourcePort.FullLocationDescription + "' not found in the cloned model");
                    if (newDestination == null)
                        throw new Exception("Port '" + con.DestinationPort.FullLocationDescription + "' not found in the cloned model");
                    Connection.CloneConnection(con, newSource, newDestination, ParentProgram);
                }
            }

            foreach(var instance in stencil.Instances)   //clone connections attached to instances
            {
                foreach (var input in instance.Inputs)
                {
                    // Only incoming connections whose source is a variant start port or lies in
                    // another variant are cloned here. Connections between instances of the same
                    // variant are cloned from the output side below, so each is created exactly
                    // once.
                    if (input.IsConnected)  //clone connections incoming to instances
                    {
                        //skip connections incoming from another variant
                        if (input.Connection.SourcePort is VariantStartPort || input.Connection.SourcePort.ParentMacroVariant != input.ParentMacroVariant)
                        {
                            OutputPort newSource = FindSiblingOutput(input.Connection.SourcePort);
                            InputPort newDestination = FindSiblingInput(input);
                            if (newSource == null)
                                throw new Exception("Port '" + input.Connection.FullLocationDescription + "' not found in the cloned model");
                            if (newDestination == null)
                                throw new Exception("Port '" + input.FullLocationDescription + "' not found in the cloned model");
                            Connection.CloneConnection(input.Connection, newSource, newDestination, ParentProgram);
                        }
                    }
                }
                // Every connection leaving an instance output is cloned, including those ending at
                // variant end ports.
                foreach (var output in instance.Outputs) //clone connections going from instances
                {
                    foreach (var con in output.Connections)
                    {
                        OutputPort newSource = FindSiblingOutput(con.SourcePort);
                        InputPort newDestination = FindSiblingInput(con.DestinationPort);
                        if (newSource == null)
                            throw new Exception("Port '" + con.SourcePort.FullLocationDescription + "' not found in the cloned model");
                        if (newDestination == null)
                            throw new Exception("Port '" + con.DestinationPort.FullLocationDescription + "' not found in the cloned model");
                        Connection.CloneConnection(con, newSource, newDestination, ParentProgram);
                    }
                }
            }

            // For the same reason, end-port connections whose source is inside this variant were
            // already cloned with instance outputs and are skipped here.
            foreach (var endPort in stencil.VariantEndPorts)   //clone connections attached to endports
            {
                if (endPort.IsConnected)
                {
                    //skip connections incoming from another variant
                    if (endPort.Connection.SourcePort is VariantStartPort || endPort.Connection.SourcePort.ParentMacroVariant != endPort.ParentMacroVariant)
                    {
                        OutputPort newSource = FindSiblingOutput(endPort.Connection.SourcePort);
                        VariantEndPort newDestination = VariantEndPorts.FirstOrDefault(port => port.Name == endPort.Connection.DestinationPort.Name);
                        if (newSource == null)
                            throw new Exception("Port '" + endPort.Connection.SourcePort.FullLocationDescription + "' not found in the cloned model");
                        if (newDestination == null)
                            throw new Exception("Port '" + endPort.Connection.DestinationPort.FullLocationDescription + "' not found in the cloned model");
                        Connection.CloneConnection(endPort.Connection, newSource, newDestination, ParentProgram);
                    }
                }
            }
        }

        /// <summary>
        /// Instance inputs are found through the sibling section, the instance's index within its
        /// section and the input name. Variant end ports are matched by name. An external input is
        /// deep-cloned into this program instead of looked up. Any other port type throws
        /// NotSupportedException, and First throws when a name has no match.
        /// </summary>
        private InputPort FindSiblingInput(InputPort portInAnotherModel)
        {
            FilterInstanceInput anotherModelInstanceInput;
            if ((anotherModelInstanceInput = portInAnotherModel as FilterInstanceInput) != null)
            {
                MacrofilterVariantSection thisModelInstanceSection = anotherModelInstanceInput.ParentSection.FindSibling(this, anotherModelInstanceInput.ParentSection);
                int index = anotherModelInstanceInput.ParentFilter.FindSectionScopeIndex();
                return thisModelInstanceSection.Instances[index].Inputs.First(inp => inp.Name == anotherModelInstanceInput.Name);
            }
            else if (portInAnotherModel is MacrofilterVariantOutput)
                return Outputs.First(outp => outp.Name == portInAnotherModel.Name);
            else if (portInAnotherModel is RegisterVariantEndPort)
                return RegisterEndPorts.First(regEndPort => regEndPort.Name == portInAnotherModel.Name);
            else if (portInAnotherModel is MacrofilterVariantEndPortProperty)
                return EndPortProperties.First(port => port.Name == portInAnotherModel.Name);
            else if (portInAnotherModel is ExternalInputPort)
                return ((ExternalInputPort)portInAnotherModel).CloneDeep(ParentProgram);
            else
                throw (new NotSupportedException());
        }

        /// <summary>
        /// Instance outputs are resolved like instance inputs. Start ports, register start ports
        /// and start-port properties resolve through the parent macrofilter's objects. A
        /// dropped-nullability port resolves through the start port of the same name. A global
        /// parameter matches a program external by identifier. Anything unresolved ends in
        /// NotSupportedException.
        /// </summary>
        private OutputPort FindSiblingOutput(OutputPort portInAnotherModel)
        {
            FilterInstanceOutput anotherModelInstanceOutput;
            if ((anotherModelInstanceOutput = portInAnotherModel as FilterInstanceOutput) != null)
            {
                MacrofilterVariantSection thisModelInstanceSection = anotherModelInstanceOutput.ParentMacroSection.FindSibling(this, anotherModelInstanceOutput.ParentMacroSection);
                int index = anotherModelInstanceOutput.ParentFilter.FindSectionScopeIndex();
                return thisModelInstanceSection.Instances[index].Outputs.First(outp => outp.Name == anotherModelInstanceOutput.Name);
            }
            else
            {
                MacrofilterVariantInput anotherModelInput;
                if ((anotherModelInput = portInAnotherModel as MacrofilterVariantInput) != null)
                {
                    return ParentMacro.FindInput(anotherModelInput.Name).Port;
                }
                else
                {
                    RegisterVariantStartPort anotherModelRegStartPort;
                    if ((anotherModelRegStartPort = portInAnotherModel as RegisterVariantStartPort) != null)
                    {
                        return ParentMacro.FindRegisterByPrevPort(anotherModelRegStartPort.Name).StartPort.Port;
                    }
                    else
                    {
                        MacrofilterVariantStartPortProperty anotherModelProperty;
                        if ((anotherModelProperty = portInAnotherModel as MacrofilterVariantStartPortProperty) != null)
                        {
                            return ParentMacro.FindStartPortProperty(anotherModelProperty.Name).Port;
                        }
                        else
                        {
                            DroppedNullabilityInputPort anotherModelDNPort;
                            if ((anotherModelDNPort = portInAnotherModel as DroppedNullabilityInputPort) != null)
                            {
                                VariantableStartPort thisModelDNPortParentPort = ParentMacro.FindStartPort(anotherModelDNPort.Name)?.Parent;
                                if (thisModelDNPortParentPort != null)
                                    return thisModelDNPortParentPort.PortWithDroppedNullability;
                            }
                            else { 
                                GlobalParameterBase anotherModelGlobalParameter;
                                if ((anotherModelGlobalParameter = portInAnotherModel as GlobalParameterBase) != null)
                                {
                                    foreach (var extInput in ParentProgram.Externals)
                                    {
                                        if (extInput.Identifier == anotherModelGlobalParameter.Identifier)
                                            return extInput;
                                    }
                                }
                            }
                        }
                    }

                }
            }
            throw (new NotSupportedException());
        }

        /// <summary>
        /// Resolves the parent macrofilter in the cloned model first, then this variant inside it.
        /// </summary>
        public MacrofilterVariant FindSibling(ProgramModel clonedModel)
        {
            Macrofilter macroInCopy = ParentMacro.FindSibling(clonedModel);
            MacrofilterVariant copiedVariant = macroInCopy.FindVariant(Label);
            if (copiedVariant == null)//we can be looking for variant in other macro which had labels already removed by SetMacrofilterTaskVariantAsDefault, so let's try by index
                copiedVariant = macroInCopy.FindVariant(FindVariantIndex());
            return copiedVariant;
        }

        /// <summary>
        /// Returns false when a connected end port's label source already carries this label. The
        /// exception is when that source is the port named portName itself. Example: name "img"
        /// used by the source of outA gives false for portName "inB" but true for the source port
        /// of outA.
        /// </summary>
        public bool IsLabelUnique(string name, string portName)
        {
            foreach (var o in Outputs.Where(o => o.IsConnected))
            {
                if (DataSourceHelper.GetLabelSource(o.Connection.SourcePort)?.DataSourceLabel == name && o.Connection.SourcePort.Name != portName)
                    return false;
            }

            foreach(var r in RegisterEndPorts.Where(o => o.IsConnected))
            {
                if (DataSourceHelper.GetLabelSource(r.Connection.SourcePort)?.DataSourceLabel == name && r.Connection.SourcePort.Name != portName)
                    return false;
            }

            foreach(var p in EndPortProperties.Where(o => o.IsConnected))
            {
                if (DataSourceHelper.GetLabelSource(p.Connection.SourcePort)?.DataSourceLabel == name && p.Connection.SourcePort.Name != portName)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Handles only UseLabel and Hidden attributes. For a Hidden attribute on a connected port,
        /// a label already taken in any variant is renamed by appending _1, _2 and so on until
        /// every variant accepts it; a single warning is logged afterwards. The matching output,
        /// register or property end port then gives the value to an unlabelled source, and its
        /// connection uses the label whenever a label source exists.
        /// </summary>
        internal void DeserializeAttributes(GarmetraStruct desc)
        {
            GarmetraList attributesList = desc["Attributes"].asList();
            List<string> labels = new List<string>();
            bool legacyMacro = false;
            for (int i = 0; i < attributesList.Count; i++)
            {
                Attribute attribute = Attribute.FromStruct(attributesList[i].asStruct());
                if (attribute.Type == AttributeType.UseLabel || attribute.Type == AttributeType.Hidden)
                {
                    InputPort source = Ports.OfType<InputPort>().FirstOrDefault(p => p.Name == attribute.Parameter && p.IsConnected);
                    if (attribute.Type == AttributeType.Hidden && source != null)
                    {
                        if (parentMacro.Variants.Any(v => !v.IsLabelUnique(attribute.Value, source.Connection.SourcePort.Name)))
                        {
                            legacyMacro = true;
                            //we have to update the name, because of incompatiblities in task macrofilters, whose variant labels were deleted
                            //so we can have several ports with the same name
                            string newName = attribute.Value;
                            int s = 0;
                            while (parentMacro.Variants.Any(v => !v.IsLabelUnique(newName, source.Connection.SourcePort.Name)))
                            {
                                ++s;
                                newName = $"{attribute.Value}_{s}";
                            }
                            attribute.Value = newName;
                        }
                        else
                        {
                            labels.Add(attribute.Value);
                        }
                    }

                    MacrofilterVariantOutput portOfOutputs = Outputs.FirstOrDefault(o => o.Name == attribute.Parameter && o.IsConnected);
                    if (portOfOutputs != null)
                    {
                        var label = DataSourceHelper.GetLabelSource(portOfOutputs.Connection.SourcePort);
                        if (attribute.Type == AttributeType.Hidden && portOfOutputs.IsConnected && label != null && !label.HasLabel && !String.IsNullOrEmpty(attribute.Value))
                            label.DataSourceLabel = attribute.Value;
                        if (label != null)
                            portOfOutputs.Connection.UseLabel();
                    }

                    RegisterVariantEndPort portOfRegister = RegisterEndPorts.FirstOrDefault(r => r.Name == attribute.Parameter && r.IsConnected);
                    if (portOfRegister != null)
                    {
                        var label = DataSourceHelper.GetLabelSource(portOfRegister.Connection.SourcePort);
                        if (attribute.Type == AttributeType.Hidden && portOfRegister.IsConnected && label != null && !label.HasLabel && !String.IsNullOrEmpty(attribute.Value))
                            label.DataSourceLabel = attribute.Value;
                        if (label != null)
                            portOfRegister.Connection.UseLabel();
                    }                


                    MacrofilterVariantEndPortProperty propertyOutputs = EndPortProperties.FirstOrDefault(p => p.Name == attribute.Parameter && p.IsConnected);
                    if (propertyOutputs != null)
                    {
                        var label = DataSourceHelper.GetLabelSource(propertyOutputs.Connection.SourcePort);
                        if (attribute.Type == AttributeType.Hidden && propertyOutputs.IsConnected && label != null && !label.HasLabel && !String.IsNullOrEmpty(attribute.Value))
                            label.DataSourceLabel = attribute.Value;
                        if (label != null)
                            propertyOutputs.Connection.UseLabel();
                    }
                }
            }
            
            if(legacyMacro)
                Log.Warning(Translator.Tr("Some fiche names was changed due to legacy compatibility."));
        }

        #endregion

        #region Methods previously overriden by children

        /// <summary>
        /// Instances without an explicit section go to processing, which every variant, error
        /// handlers included, makes available.
        /// </summary>
        public MacrofilterVariantSection DefaultSection { get { return SectionProcessing; } }

        #endregion

        #region Computed Properties

        /// <summary>
        /// Every parent input's port cast to the variant input type, the fork included;
        /// InputsWithoutFork leaves the fork out.
        /// </summary>
        public IEnumerable<MacrofilterVariantInput> Inputs => parentMacro.Inputs.Select(i => (MacrofilterVariantInput)i.Port);

        public IEnumerable<MacrofilterVariantInput> InputsWithoutFork
        {
            get
            {
                foreach (MacrofilterInput macroInput in parentMacro.Inputs)
                {
                    if (macroInput != ParentMacro.Fork)
                        yield return (MacrofilterVariantInput)macroInput.Port;
                }
            }
        }


        /// <summary>
        /// Null for non-variant-step parents, for forks of a basic type and for the Nil variant.
        /// Otherwise it is the parent's fork start port.
        /// </summary>
        public VariantStartPort ForkPort
        {
            get
            {
                if (ParentMacro.Structure != MacroStructure.VariantStep)
                    return null;
                if (ParentMacro.ForkDataType.IsBasicType)
                    return null;
                if (label == VariantLabel.Nil)
                    return null;
                return ParentMacro.ForkVariantableStartPort.Port;
            }
        }

        /// <summary>
        /// Empty for rethrowing error handlers. Otherwise each parent output is resolved to this
        /// variant's port with GetVariantPort.
        /// </summary>
        public IEnumerable<MacrofilterVariantOutput> Outputs
        {
            get
            {
                if (!CanAssignOutputs)
                    yield break;
                foreach (MacrofilterOutput macroOutput in parentMacro.Outputs)
                    yield return (MacrofilterVariantOutput)macroOutput.GetVariantPort(this);
            }
        }

        /// <summary>
        /// Register start ports exist for every variant, including rethrowing error handlers; only
        /// the end-port side depends on CanAssignOutputs.
        /// </summary>
        public IEnumerable<RegisterVariantStartPort> RegisterStartPorts
        {
            get
            {
                foreach (MacrofilterRegister register in parentMacro.Registers)
                    yield return (RegisterVariantStartPort)register.StartPort.Port;
            }
        }

        public IEnumerable<RegisterVariantEndPort> RegisterEndPorts
        {
            get
            {
                if (!CanAssignOutputs)
                    yield break;                
                foreach (MacrofilterRegister register in parentMacro.Registers)
                    yield return register.EndPort.GetVariantPort(this);
            }
        }

        /// <summary>
        /// Keeps only parent property ports that HasPort accepts for this variant, so fork
        /// properties depend on the fork's type.
        /// </summary>
        public IEnumerable<MacrofilterVariantStartPortProperty> StartPortProperties
        {
            get
            {
                foreach (MacrofilterVariantStartPortProperty propertyPort in parentMacro.StartPortProperties.Where(HasPort).Select(p=>p.Port))
                    yield return propertyPort;
            }
        }

        /// <summary>
        /// Register property ports come before output property ports; empty for rethrowing error
        /// handlers.
        /// </summary>
        public IEnumerable<MacrofilterVariantEndPortProperty> EndPortProperties
        {
            get
            {
                if (!CanAssignOutputs)
                    yield break;

                foreach (RegisterVariantEndPort register in RegisterEndPorts)
                {
                    foreach (MacrofilterVariantEndPortProperty reg in register.VariantProperties)
                    {
                        yield return reg;
                    }
                }

                foreach (MacrofilterVariantOutput output in Outputs)
                {
                    foreach (MacrofilterVariantEndPortProperty portProperty in output.VariantProperties)
                        yield return portProperty;
                }
            }
        }

        /// <summary>
        /// Yields the label owners (the macrofilter input, the register or the start property's
        /// parent) rather than the variant ports, because labels are stored on those owners.
        /// </summary>
        public IEnumerable<ILabelablePort> LabelableStartPorts
        {
            get
            {
                foreach (MacrofilterVariantInput input in Inputs)
                    yield return input.Parent;
                foreach (RegisterVariantStartPort port in RegisterStartPorts)
                    yield return port.Register;
                foreach (MacrofilterVariantStartPortProperty portProperty in StartPortProperties)
                    yield return portProperty.Parent;
            }
        }

        public IEnumerable<VariantStartPort> VariantStartPorts
        {
            get
            {
                foreach (var input in Inputs)
                    yield return input;
                foreach (var input in RegisterStartPorts)
                    yield return input;
                foreach (var input in StartPortProperties)
                    yield return input;
            }
        }

        /// <summary>
        /// Register end ports, outputs, then all end-port properties; ToGarmetra and the attribute
        /// handling use this order.
        /// </summary>
        public IEnumerable<VariantEndPort> VariantEndPorts
        {
            get
            {
                foreach (var output in RegisterEndPorts)
                    yield return output;
                foreach (var output in Outputs)
                    yield return output;
                foreach (var output in EndPortProperties)
                    yield return output;
            }
        }

        public IEnumerable<Port> Ports
        {
            get
            {
                foreach (var input in Inputs)
                    yield return input;
                foreach (var output in Outputs)
                    yield return output;
                foreach (var input in RegisterStartPorts)
                    yield return input;
                foreach (var output in RegisterEndPorts)
                    yield return output;
                foreach (var input in StartPortProperties)
                    yield return input;
                foreach (var output in EndPortProperties)
                    yield return output;
            }
        }

        public Macrofilter ParentMacro => parentMacro;

        public ProgramModel ParentProgram => parentMacro.ParentProgram;

        public ProgramModule ParentModule => parentMacro.ParentModule;

        /// <summary>
        /// Set by PrepareForExecution and cleared by ResetExecutionState and by the constructors;
        /// zero means the variant is not prepared in the executor.
        /// </summary>
        private IntPtr executorOutputsBlockPtr;

        /// <summary>
        /// Pointer to output structure containg computation result.
        /// </summary>
        public IntPtr ExecutorOutputsBlockPtr
        {
            get { return executorOutputsBlockPtr; }
            internal set { executorOutputsBlockPtr = value; }
        }

        private ExecutionBreakPointLocation outputsExecutionBreakpointLocation;

        /// <summary>
        /// Assigning an equal value raises no ExecutionBreakPointChanged notification.
        /// </summary>
        public ExecutionBreakPointLocation OutputsExecutionBreakpointLocation
        {
            get { return outputsExecutionBreakpointLocation; }
            set
            {
                if (outputsExecutionBreakpointLocation != value)
                {
                    ExecutionBreakPointLocation oldLocation = outputsExecutionBreakpointLocation;
                    outputsExecutionBreakpointLocation = value;
                    ModelElementHost host = ModelElementHost.CreateMacrofilterOutputs(this, null);
                    ChangeService.OnExecutionBreakPointChanged(host, oldLocation, value);
                }
            }
        }

        /// <summary>
        /// Only this variant's three sections. The initialization section belongs to the parent and
        /// appears only in InstancesWithInitialization.
        /// </summary>
        public IEnumerable<FilterInstance> Instances
        {
            get { return sections.SelectMany(s => s.Instances); }
        }

        public IEnumerable<FilterInstance> InstancesWithInitialization
        {
            get
            {
                foreach (FilterInstance o in ParentMacro.SectionInitialization.Instances)
                    yield return o;
                foreach (MacrofilterVariantSection message in Sections)
                {
                    foreach (FilterInstance o in message.Instances)
                        yield return o;
                }
            }
        }

        /// <summary>
        /// Same count as enumerating InstancesWithInitialization, computed from section sizes
        /// without iterating the instances.
        /// </summary>
        public int InstancesWithInitializationCount
        {
            get
            {
                int result = ParentMacro.SectionInitialization.Instances.Count;
                foreach (MacrofilterVariantSection message in Sections)
                {
                    result += message.Instances.Count;
                }
                return result;
            }
        }

        /// <summary>
        /// Every instance first, then the variant itself as the container of its end ports.
        /// </summary>
        public IEnumerable<IGarmetraInputsContainer> InputsContainers
        {
            get
            {
                foreach (FilterInstance instance in Instances)
                    yield return instance;
                yield return this;
            }
        }

        /// <summary>
        /// Read-only wrapper, so callers cannot add or reorder sections and break the fixed
        /// indexes.
        /// </summary>
        public IList<MacrofilterVariantSection> Sections => sections.AsReadOnly();

        /// <summary>
        /// Error handlers only offer processing. Other variants offer initialization and
        /// processing, and Task macrofilters add acquisition before processing and finalization
        /// after it.
        /// </summary>
        public IEnumerable<MacrofilterVariantSection> AvailableSections
        {
            get
            {
                if (Structure == VariantStructure.ErrorHandler)
                {
                    yield return SectionProcessing;
                }
                else
                {
                    yield return ParentMacro.SectionInitialization;
                    if (ParentMacro.Structure == MacroStructure.Task)
                        yield return SectionAcquisition;
                    yield return SectionProcessing;
                    if (ParentMacro.Structure == MacroStructure.Task)
                        yield return SectionFinalization;
                }
            }
        }

        /// <summary>
        /// Index 0 is acquisition, 1 processing and 2 finalization, as set by InitSections.
        /// </summary>
        public MacrofilterVariantSection SectionAcquisition => sections[0];

        public MacrofilterVariantSection SectionProcessing => sections[1];

        public MacrofilterVariantSection SectionFinalization => sections[2];

        /// <summary>
        /// A missing section type falls back to processing.
        /// </summary>
        public MacrofilterVariantSection GetSectionOrDefault(MacrofilterVariantSectionType type) => 
            sections.FirstOrDefault(s => s.SectionType == type) ?? DefaultSection;

        public int InstancesCount => Sections.Sum(s => s.Instances.Count);

        public VariantLabel Label => label;

        public VariantStructure Structure => structure;

        /// <summary>
        /// Only for variant-step parents with a nillable fork. A default variant drops nullability
        /// only when a Nil variant exists to take nil values. Any other non-Nil label always drops
        /// it.
        /// </summary>
        public bool CanDropForkNillability
        {
            get
            {
                if (ParentMacro.Structure != MacroStructure.VariantStep)
                    return false;
                if (!parentMacro.ForkDataType.IsNillable)
                    return false;
                if (Label.IsDefault)
                    return ParentMacro.HasVariant(VariantLabel.Nil);
                return !Label.IsNil;
            }
        }

        /// <summary>
        /// Non-basic variants always count as valid. A basic variant's label must be valid for the
        /// data type of the parent's fork.
        /// </summary>
        public bool HasValidLabel
        {
            get
            {
                if(Structure != VariantStructure.Basic)
                {
                    return true;
                }
                return Label.IsValidForType(GetForkableInput().DataType);
            }
        }

        public ProgramChangeService ChangeService => parentMacro.ChangeService;

        /// <summary>
        /// Example: macrofilter Sort with label A gives "Sort(A)". An error handler labelled
        /// ANY_ERROR in Sort gives "ANY_ERROR handler (Sort)". Otherwise it is just the macrofilter
        /// name.
        /// </summary>
        public string Name
        {
            get
            {
                if (parentMacro.Structure == MacroStructure.VariantStep)
                    return string.Format("{0}({1})", parentMacro.Name, Label);
                if (Structure == VariantStructure.ErrorHandler)
                    return string.Format("{0} handler ({1})", Label, ParentMacro.Name);
                return parentMacro.Name;
            }
        }

        #endregion

        #region ModelVerification

        /// <summary>
        /// Global parameters count as outside. Variant start ports and outputs of
        /// initialization-section instances count as inside. Any other source is outside when it
        /// belongs to a different variant.
        /// </summary>
        internal static bool IsSourceOutsideVariant(MacrofilterVariant variant, Connection connection)
        {
            if (connection.SourcePort is GlobalParameterBase)
                return true;

            if (connection.SourcePort is VariantStartPort)
                return false;

            if (connection.SourcePort is FilterInstanceOutput sourceInstanceOutput && sourceInstanceOutput.ParentMacroSection.IsInitialize)
                return false;

            return connection.SourcePort.ParentMacroVariant != variant;
        }

        /// <summary>
        /// Ports with no variant, such as ports outside any variant, do not count as being in
        /// another variant.
        /// </summary>
        private bool IsConnectionToOtherVariant(Connection c)
        {
            return c.DestinationPort.ParentMacroVariant != null && c.DestinationPort.ParentMacroVariant != this;
        }

        /// <summary>
        /// Connections from start ports are skipped when they go into another variant, because
        /// start ports are shared. Connections into end ports are listed only when their source is
        /// outside this variant.
        /// </summary>
        public IEnumerable<Connection> AllConnections
        {
            get
            {
                foreach (MacrofilterVariantInput port in Inputs)
                    foreach (Connection c in port.Connections)
                    {
                        if (!IsConnectionToOtherVariant(c))
                            yield return c;
                    }
                foreach (RegisterVariantStartPort port in RegisterStartPorts)
                    foreach (Connection c in port.Connections)
                        yield return c;
                foreach (MacrofilterVariantStartPortProperty port in StartPortProperties)
                    foreach (Connection c in port.Connections)
                        yield return c;

                foreach (MacrofilterVariantSection section in Sections)
                    foreach (Connection c in section.Connections)
                        yield return c;

                foreach (MacrofilterVariantOutput port in Outputs)
                    if (port.IsConnected && IsSourceOutsideVariant(this,port.Connection))
                        yield return port.Connection;
                foreach (RegisterVariantEndPort port in RegisterEndPorts)
                    if (port.IsConnected && IsSourceOutsideVariant(this, port.Connection))
                        yield return port.Connection;
                foreach (MacrofilterVariantEndPortProperty port in EndPortProperties)
                    if (port.IsConnected && IsSourceOutsideVariant(this, port.Connection))
                        yield return port.Connection;
            }
        }
        /// <summary>
        /// Connections leaving this macrofilter's own variant start ports are skipped. Every other
        /// connection with either end outside this variant is yielded; RemoveForeignConnections
        /// deletes them before removal.
        /// </summary>
        public IEnumerable<Connection> ForeignConnections
        {
            get
            {
                foreach (Connection con in this.AllConnections)
                    if (!((con.SourcePort as VariantStartPort)?.ParentMacro == this.ParentMacro))   //we skip it for currently handled macro
                        if (con.SourcePort.ParentMacroVariant != this || con.DestinationPort.ParentMacroVariant != this)
                            yield return con;
            }
        }

        /// <summary>
        /// Valid means no issue at Error level or above from sections, connections or the label
        /// check.
        /// </summary>
        public bool IsValid => !GetIssues(ProgramProblemLevelCollection.AtLeast(ProgramProblemLevel.Error)).Any();

        /// <summary>
        /// Collects section and connection issues first. For variant-step parents it adds an
        /// invalid-label problem for non-default labels and, at Warning level, flags every fork
        /// connection that leads into a Nil variant.
        /// </summary>
        public IEnumerable<IProgramProblem> GetIssues(ProgramProblemLevelCollection levels)
        {
            foreach (MacrofilterVariantSection section in Sections)
                foreach (IProgramProblem desc in section.GetIssues(levels))
                    yield return desc;
            foreach (Connection c in AllConnections)
                foreach (IProgramProblem desc in c.GetIssues(levels))
                    yield return desc;
            if (levels.Contains(ProgramProblemLevel.Error) && parentMacro.Structure == MacroStructure.VariantStep)
            {
                if (!Label.IsDefault && !HasValidLabel)
                    yield return new InvalidVariantLabelProblem(this);
            }
            if (ParentMacro.Structure != MacroStructure.VariantStep)
                yield break;
            if (levels.Contains(ProgramProblemLevel.Warning))
            {
                if (GetForkableInput() is VariantableStartPort baseForkPort && baseForkPort.Port.IsConnected)
                {
                    foreach (Connection connection in baseForkPort.Port.Connections)
                    {
                        if (connection.DestinationPort.ParentMacroVariant != null && connection.DestinationPort.ParentMacroVariant.Label.IsNil)
                            yield return new ConstantConnectionDescription(connection);
                    }
                }
            }
        }

        public string ShortLocationDescription
        {
            get
            {
                // Variant-step and error-handler variants append the label in brackets to the
                // macrofilter's description, for example "Sort[A]"; other variants use the
                // macrofilter's description unchanged.
                if (ParentMacro.Structure == MacroStructure.VariantStep || Structure == VariantStructure.ErrorHandler)
                    return String.Format("{0}[{1}]", ParentMacro.ShortLocationDescription, Label);
                return ParentMacro.ShortLocationDescription;
            }
        }

        public string FullLocationDescription
        {
            get
            {
                if (ParentMacro.Structure == MacroStructure.VariantStep || Structure == VariantStructure.ErrorHandler)
                    return String.Format("{0}[{1}]", ParentMacro.FullLocationDescription, Label);
                return ParentMacro.FullLocationDescription;
            }
        }

        public IDescribedItem ParentDescription => parentMacro;

        public string ItemType => Translator.Tr("Macrofilter variant");

        #endregion
    }
}
