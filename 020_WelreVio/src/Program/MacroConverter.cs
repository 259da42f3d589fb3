/*
 * Turns parts of a macrofilter program into macrofilters of their own and rewires the program
 * around them. ExcludeVariant makes a new macrofilter from one variant. It copies the variant's
 * ports, registers and instances, moves connections that crossed the variant boundary onto the
 * copy, then deletes the variant. Extraction runs in two stages. ExtractMacro_Analyze builds a
 * throwaway TempMacrofilter from a contiguous block of selected instances, tries to strip
 * conditional, optional and array wrapping from its inputs, and returns a descriptor.
 * ExtractStraightMacro moves the real instances into a new macrofilter and reconnects the cut
 * connections through a host instance placed where the block was.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using JetBrains.Annotations;
using System.Linq;
using System.Text;
using WelreVio.Expressions;
using WelreVio.Repository;
using ZENLEVIO.Common;

namespace WelreVio.Program
{
    /// <summary>
    /// All members are static and work directly on the program model objects passed in; no state is
    /// kept between calls.
    /// </summary>
    internal static class MacroConverter
    {
        /// <summary>
        /// Builds a macrofilter named newMacroName from the given variant, adds it to the program,
        /// reroutes every connection that had one end inside the variant and the other outside,
        /// then removes the variant. Returns the new macrofilter. With targetStructure VariantStep
        /// the result gets a single Basic variant under the old label and keeps the fork on the
        /// copied input or register.
        /// </summary>
        internal static Macrofilter ExcludeVariant(MacrofilterVariant variant, MacroStructure targetStructure, string newMacroName)
        {
            if (variant == null)
                throw new ArgumentNullException("variant");

            string nameValidationResult;
            // The name is checked against the whole program before anything is touched, so a bad
            // name leaves the model unchanged.
            if (!MacrofilterHelper.IsMacrofilterNameValid(variant.ParentProgram, newMacroName, out nameValidationResult))
                throw new ArgumentException(nameValidationResult);

            // Throws only when the parent is not a VariantStep macrofilter and the variant is not
            // an ErrorHandler. An ErrorHandler variant passes whatever its parent's structure is.
            if (variant.ParentMacro.Structure != MacroStructure.VariantStep &&
                variant.Structure != VariantStructure.ErrorHandler)
                throw new ArgumentException(ZENLEVIO.Common.Translator.Tr("Cannot exclude variant from non-variant macrofilter."));

            if (targetStructure == MacroStructure.VariantStep)
            {
                // A VariantStep result needs a parent that is itself a VariantStep with a fork,
                // because the fork is carried over to the copied input or register below.
                if (variant.ParentMacro.Structure !=
                    MacroStructure.VariantStep ||
                    variant.ParentMacro.Fork == null)
                    throw new ArgumentException(Translator.Tr("Cannot exclude variant step macrofilter from non-variant step macrofilter."));
            }


            ProgramModel program = variant.ParentProgram;
            Macrofilter newMacrofilter = null;
            MacrofilterVariant newMacroVariant;

            if (targetStructure != MacroStructure.VariantStep)
            {
                // Every hidden register end port of the source variant is made visible when the
                // result is not a VariantStep. This edit is made on the source variant before the
                // change service is suspended.
                foreach (RegisterVariantEndPort regEnd in variant.RegisterEndPorts)
                {
                    if (regEnd.IsHidden)
                        regEnd.IsHidden = false;
                }
            }

            // Change notifications are suspended while the new macrofilter is assembled. The
            // finally block resumes them even when building throws, and the macrofilter is added
            // to the program only after that.
            program.ChangeService.Suspend();
            try
            {
                newMacrofilter = new Macrofilter(newMacroName,
                    variant.ParentModule,
                    targetStructure,
                    WelreVio.Repository.MacroAccess.Public,
                    MacroUseType.Normal,
                    false);
                // Mode automation stays off until every port and instance exists. It is then
                // resumed, and modes and the filter type are refreshed once.
                newMacrofilter.SuspendModeAutomation();

                if (targetStructure == MacroStructure.VariantStep)
                {
                    // For a VariantStep result, an empty Basic variant carrying the source
                    // variant's label is added before any port is created.
                    newMacrofilter.AddEmptyVariant(variant.Label, VariantStructure.Basic);
                }

                foreach (MacrofilterVariantInput input in variant.Inputs)
                {
                    // Each variant input becomes a macro input with the same name, data type, tip
                    // and default data.
                    MacrofilterInput newInput = newMacrofilter.AddInput(input.Name, input.DataType, input.Tip, input.DefaultData);

                    // The input that was the parent's fork becomes the fork of the new
                    // macrofilter, so the variant selection keeps keying on the same port.
                    if (targetStructure == MacroStructure.VariantStep &&
                        variant.ParentMacro.Fork == input.Parent)
                        newMacrofilter.SetFork(newInput);

                    // Start port properties bound to the original input's parent port are copied
                    // onto the new input.
                    foreach (MacrofilterStartPortProperty prop in variant.ParentMacro.StartPortProperties.Where(pp => pp.BasePort == input.Parent))
                    {
                        newInput.ParentMacro.AddStartPortProperty(newInput, prop.Property);
                    }
                }

                // Outputs are read from the parent macrofilter, not from the variant, so every
                // output of the parent is recreated. The variant's own default is copied only when
                // the variant can assign outputs.
                foreach (MacrofilterOutput output in variant.ParentMacro.Outputs)
                {
                    MacrofilterOutput newOutput = newMacrofilter.AddOutput(output.Name, output.DataType, output.Tip, null, null);
                    if (variant.CanAssignOutputs)
                    {
                        VariantEndPort endPort = output.GetVariantPort(variant);
                        newOutput.Variants[0].DefaultData = endPort.DefaultData;
                    }
                }

                foreach (RegisterVariantStartPort registerStartPort in variant.RegisterStartPorts)
                {
                    MacrofilterInput defaultInput = null;
                    Garmetra.Data defaultData = null;
                    // The default source input and default data are carried over only when the
                    // start port's type equals the register's type; otherwise the new register
                    // gets neither. The default source input is found by name among the inputs
                    // created above.
                    if (registerStartPort.DataType.Equals(registerStartPort.Register.DataType))
                    {
                        if (registerStartPort.Register.DefaultSourceInput != null)
                            defaultInput = newMacrofilter.FindInput(registerStartPort.Register.DefaultSourceInput.Name);

                        defaultData = registerStartPort.Register.DefaultData;
                    }
                    MacrofilterRegister newRegister = newMacrofilter.AddRegister(registerStartPort.Register.Name,
                        registerStartPort.DataType,
                        registerStartPort.Tip,
                        defaultData,
                        defaultInput);

                    // The register end default of this particular variant becomes the default of
                    // the new register's first variant.
                    if (variant.CanAssignOutputs)
                    {
                        RegisterVariantEndPort endPort = registerStartPort.Register.EndPort.GetVariantPort(variant);
                        newRegister.EndPort.Variants[0].DefaultData = endPort.DefaultData;
                    }

                    // As with inputs, the register that was the parent's fork becomes the fork of
                    // the new macrofilter.
                    if (targetStructure == MacroStructure.VariantStep &&
                        variant.ParentMacro.Fork == registerStartPort.Parent)
                        newMacrofilter.SetFork(newRegister);

                    foreach (MacrofilterStartPortProperty prop in registerStartPort.ParentMacro.StartPortProperties.Where(pp => pp.BasePort == registerStartPort.Parent))
                    {
                        newRegister.ParentMacro.AddStartPortProperty(newRegister.StartPort, prop.Property);
                    }
                }

                // Serializes the variant with only its internal connections. The destination must
                // be in this variant, and the source must be in it too, or be a VariantStartPort
                // of the parent macro. Connections crossing the boundary are left out and rerouted
                // below.
                Garmetra.Struct newMacroSection = variant.ToGarmetra(con => (con.DestinationPort.ParentMacroVariant == variant) &&
                                                        (con.SourcePort is VariantStartPort ? con.SourcePort.ParentMacro ==
                                                                                                variant.ParentMacro
                                                                                            : con.SourcePort.ParentMacroVariant == variant), true);

                // The instances are loaded in their original order, which the index-based
                // rerouting below depends on.
                newMacrofilter.Variants[0].LoadInstancesFromGarmetra(newMacroSection, null);
                newMacrofilter.ResumeModeAutomation();
                newMacrofilter.RefreshInstanceModes();
                newMacrofilter.RefreshFilterType();
                newMacrofilter.CreateInstance(null, true, false);
            }
            finally
            {
                program.ChangeService.Resume();
            }

            // The macrofilter is added only after assembly succeeds. If assembly throws, the
            // program never receives a partly built one.
            program.AddMacrofilter(newMacrofilter);

            newMacroVariant = newMacrofilter.Variants[0];

            // перенаправляем коннекты, получившие один конец из макроса и другой из варианта
            foreach (Connection con in variant.AllConnections.ToList())
            {
                // The connection list is snapshotted with ToList because removing and making
                // connections below changes it. Connections starting at a VariantStartPort are
                // skipped here.
                if (con.SourcePort is VariantStartPort)
                    continue;

                // Source inside the variant, destination outside: the connection must now start
                // from the matching port of the new variant.
                if ((con.SourcePort.ParentMacroVariant == variant) && (con.DestinationPort.ParentMacroVariant != variant))
                {
                    // поменять источник
                    InputPort destinationPort = con.DestinationPort;
                    OutputPort newSourcePort;

                    
                    FilterInstanceOutput instanceOutput = con.SourcePort as FilterInstanceOutput;
                    if (instanceOutput != null)
                    {
                        // Instances are matched by position, relying on LoadInstancesFromGarmetra
                        // keeping the original order.
                        int instId = instanceOutput.ParentFilter.FindInstanceIndex();
                        // The instance's index in the old variant selects its copy in the new
                        // variant, and the output is found by name.
                        newSourcePort = newMacroVariant.GetInstance(instId).FindOutput(instanceOutput.Name);
                    }
                    else
                    {
                        // A non-instance source is matched by name, first among the variant's
                        // inputs and then among its register start ports. If neither matches, the
                        // old connection is dropped without a replacement.
                        newSourcePort = newMacroVariant.Inputs.FirstOrDefault(i => i.Name == con.SourcePort.Name);
                        if (newSourcePort == null)
                        {
                            newSourcePort = newMacroVariant.RegisterStartPorts.FirstOrDefault(r => r.Name == con.SourcePort.Name);
                        }
                    }

                    // The old connection is removed before the new one is made, so the destination
                    // input is free when it is connected again.
                    con.Remove();
                    if (newSourcePort != null)
                        Connection.InternalConnectPorts(newSourcePort, destinationPort, program);
                }
                else if ((con.SourcePort.ParentMacroVariant != variant) && (con.DestinationPort.ParentMacroVariant == variant))
                {
                    // поменять назначение
                    OutputPort sourcePort = con.SourcePort;
                    // Destination inside the variant: the connection is remade to the copied
                    // instance input, output end port or register end port with the same name.
                    // Here the new connection is made before the old one is removed.
                    InputPort newDestinationPort;
                    FilterInstanceInput instanceInput = con.DestinationPort as FilterInstanceInput;
                    if (instanceInput != null)
                    {
                        int instId = instanceInput.ParentFilter.FindInstanceIndex();
                        newDestinationPort = newMacroVariant.GetInstance(instId).FindInput(instanceInput.Name);
                    }
                    else
                    {
                        // Output end ports are searched first, then register end ports, both by
                        // name.
                        newDestinationPort = newMacroVariant.Outputs.FirstOrDefault(o => o.Name == con.DestinationPort.Name);
                        if (newDestinationPort == null)
                        {
                            newDestinationPort = newMacroVariant.RegisterEndPorts.FirstOrDefault(r => r.Name == con.DestinationPort.Name);
                        }
                    }
                    if (newDestinationPort != null)
                        Connection.InternalConnectPorts(sourcePort, newDestinationPort, program);
                    con.Remove();
                }
            }

            // The variant is removed only after every crossing connection has been moved off it.
            // Global write state is then recomputed for the changed connections.
            variant.Remove();
            program.UpdateAllGlobalParametersWriteState();

            return newMacrofilter;
        }

        /// <summary>
        /// Keeps only letters, digits and underscores, in their original order. For example, "a-b
        /// 1" becomes "ab1". A label containing none of these yields an empty string, and
        /// char.IsLetterOrDigit also accepts non-Latin letters.
        /// </summary>
        private static string RemoveRestrictedCharacters(string label)
        {
            StringBuilder result = new StringBuilder();
            for (int i = 0; i < label.Length; i++)
            {
                if (char.IsLetterOrDigit(label[i]) || label[i] == '_')
                {
                    result.Append(label[i]);
                }
            }

            return result.ToString();
        }

        /// <summary>
        /// Collects every cut connection that shared one source port. sourcePort is the original
        /// output, destPorts holds the inputs it fed, and macroPort holds the macro input or output
        /// later created for the whole group.
        /// </summary>
        private class ConnectionDesc
        {
            public OutputPort sourcePort;
            /// <summary>
            /// Stays null after BreakConnection. It is set when ExtractStraightMacro creates the
            /// macro port, and the host instance's ports are then looked up through it.
            /// </summary>
            public IRepoPort macroPort;
            public List<InputPort> destPorts = new List<InputPort>();
        }

        /// <summary>
        /// Create a temporary macrofilter, which consists of instances from the block of selected instances.
        /// The new macro contains connections between instances from selection block and corresponding stubs, 
        /// which represent cross-block connections.
        /// </summary>
        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", Justification = "temp macro is added to Program")]
        private static Macrofilter ExtractMacro_CreateTempMacro(MacrofilterVariant sourceMacroVariant, IList<FilterInstance> selectedInstances, Dictionary<OutputPort, MacrofilterInput> inputsMapping)
        {
            // A null or empty selection returns null and adds nothing to inputsMapping, so
            // ExtractMacro_Analyze then returns null.
            if (selectedInstances == null || selectedInstances.Count == 0)
                return null;

            // Initialization instances are included so that sources and destinations in
            // initialization sections pass the membership checks below.
            List<FilterInstance> srcVariantInstances = sourceMacroVariant.InstancesWithInitialization.ToList();
            List<FilterInstance> sortedSelection = preprocessSelectionBlock(selectedInstances, srcVariantInstances);
            int firstInstanceIndex = sortedSelection[0].FindInstanceIndex();

            // The temp macro is a Task and is not added to the program here; its ports are rebuilt
            // from the selection's boundary connections.
            TempMacrofilter macrofilter = new TempMacrofilter("~TempMacrofilter`1", sourceMacroVariant.ParentModule,
                MacroStructure.Task,
                WelreVio.Repository.MacroAccess.Public);
            macrofilter.SuspendModeAutomation();
            MacrofilterVariant macroVariant = macrofilter.Variants[0];

            // Only connections with both ends on selected instances travel with the serialized
            // instances. Every boundary connection is rebuilt below through a new macro input or
            // output.
            Predicate<Connection> connectionFilter = con =>
            {
                FilterInstanceOutput instOut = con.SourcePort as FilterInstanceOutput;
                FilterInstanceInput instIn = con.DestinationPort as FilterInstanceInput;
                if (instOut == null || instIn == null)
                    return false;
                return sortedSelection.Contains(instOut.ParentFilter) &&
                       sortedSelection.Contains(instIn.ParentFilter);
            };
            // Builds an empty MacrofilterVariant struct and appends the selected instances, in
            // index order, to the Body list of its ProcessSection.
            Garmetra.Struct garmetraStruct = (Garmetra.Type.Env.NewData("MacrofilterVariant")).asStruct();
            Garmetra.List garmetraBodyList = garmetraStruct["ProcessSection"].asStruct()["Body"].asList();
            Dictionary<OutputPort, OutputPort> toGlobalsMapping = null;
            foreach (FilterInstance instance in sortedSelection)
            {
                garmetraBodyList.Add(instance.ToGarmetra(connectionFilter, true));
            }

            // Loading keeps the body order, so GetInstance(i) in both loops below is the copy of
            // sortedSelection[i].
            macroVariant.LoadInstancesFromGarmetra(garmetraStruct, null);
            

            // First pass: recreates every connection entering the block, mapping each outside
            // source to a macro input or a cloned global.
            for (int i = 0; i < sortedSelection.Count; i++)
            {
                foreach (FilterInstanceInput input in sortedSelection[i].Inputs)
                {
                    if (input.IsConnected)
                    {
                        OutputPort outputPort = input.Connection.SourcePort;
                        if (outputPort is FilterInstanceOutput)
                        {
                            FilterInstance sourceInstance = ((FilterInstanceOutput)outputPort).ParentFilter;

                            // A source instance that is not in this variant's list is accepted
                            // only if it sits in an initialization section.
                            if (!sourceInstance.ParentSection.IsInitialize && !srcVariantInstances.Contains(sourceInstance))
                                throw new InvalidOperationException(string.Format("Invalid cross-variant connection: {0}.", input.Connection.FullLocationDescription));

                            // соединения внутри выделения уже перенесены вместе с инстансами
                            if (sortedSelection.Contains(sourceInstance))
                            {
                                continue;
                            }
                        }
                        else if (!(outputPort is VariantStartPort) && !(outputPort is GlobalParameterBase))
                        {
                            throw new InvalidOperationException(string.Format("Unrecognized connection type: {0}.", input.Connection.FullLocationDescription));
                        }

                        // A global parameter source is replaced by a deep clone owned by the temp
                        // macro's module. The clone is made once per original, so several inputs
                        // reading the same global share it.
                        if (outputPort is GlobalParameterBase)
                        {
                            if (toGlobalsMapping == null)
                                toGlobalsMapping = new Dictionary<OutputPort, OutputPort>();

                            OutputPort newOutPort;
                            if (!toGlobalsMapping.TryGetValue(outputPort, out newOutPort))
                            {
                                newOutPort = ((GlobalParameterBase)outputPort).CloneDeep(macrofilter.ParentModule);
                                toGlobalsMapping.Add(outputPort, newOutPort);
                            }

                            outputPort = newOutPort;
                        }
                        else
                        {
                            FilterInstanceOutput initializer = outputPort as FilterInstanceOutput;
                            bool isInitializerOutput = initializer != null && initializer.ParentMacroSection.IsInitialize;
                            // Initializer outputs, macro inputs and outputs of this variant's
                            // instances become macro inputs; a source from any other variant
                            // throws.
                            if (!isInitializerOutput // initializer output
                                && !(outputPort is VariantStartPort) // macro input
                                && outputPort.ParentMacroVariant != sourceMacroVariant)
                                throw new InvalidOperationException(string.Format("Invalid cross-variant connection: {0}.", input.Connection.FullLocationDescription));

                            MacrofilterInput newMacroInput;
                            // inputsMapping is keyed on the original source, so one source feeding
                            // several selected inputs yields one macro input. The caller receives
                            // this mapping.
                            if (!inputsMapping.TryGetValue(outputPort, out newMacroInput))
                            {
                                if (!outputPort.DataType.IsValid)
                                    throw new InvalidOperationException("Unable to exclude macrofilter with invalid ports.");

                                string portName;
                                // An initializer output is named "in" plus its name after the
                                // first three characters; for example, "outImage" gives "inImage".
                                // Other sources take the name of the selected input. Either name
                                // is made unique.
                                if (isInitializerOutput)
                                    portName = CreateUniquePortName("in" + outputPort.Name.Substring(3), macrofilter, outputPort.DataType.IsArray);
                                else
                                    portName = CreateUniquePortName(input.Name, macrofilter, outputPort.DataType.IsArray);

                                // Range restrictions are dropped from the type, and the input's
                                // default data is a Garmetra Null.
                                PinDataType dtype = outputPort.DataType.GetNonRangedType();
                                newMacroInput = macrofilter.AddInput(portName, dtype, String.Empty, new Garmetra.Null());
                                inputsMapping.Add(outputPort, newMacroInput);
                            }

                            outputPort = newMacroInput.Port;
                        }

                        // The matching input on the copy is found by name; if it is missing,
                        // extraction aborts.
                        InputPort counterPart = macroVariant.GetInstance(i).FindInput(input.Name);
                        if (counterPart == null)
                            throw new InvalidOperationException(string.Format("Unable to find counterpart port of \"{0}\".", input.FullLocationDescription));

                        Connection.MakeConnection(outputPort, counterPart, macrofilter.ParentProgram);
                    }
                }
            }


            // Modes are refreshed once all incoming connections exist and before the outgoing ones
            // are built from the copies' outputs.
            macrofilter.RefreshInstanceModes();
            macrofilter.ResumeModeAutomation();
            // Second pass: recreates every connection leaving the block.
            for (int i = 0; i < sortedSelection.Count; i++)
            {
                foreach (FilterInstanceOutput output in sortedSelection[i].Outputs)
                {
                    if (output.IsConnected)
                    {
                        foreach (Connection con in output.Connections)
                        {
                            InputPort inPort = con.DestinationPort;
                            if (inPort is FilterInstanceInput)
                            {
                                FilterInstance destinationInstance = ((FilterInstanceInput)inPort).ParentFilter;

                                // Instance destinations must be in this variant's instance list,
                                // initialization instances included; anything else throws.
                                if (inPort.ParentMacroVariant != sourceMacroVariant ||
                                      !srcVariantInstances.Contains(destinationInstance))
                                    throw new InvalidOperationException(string.Format("Invalid cross-variant connection: {0}.", con.FullLocationDescription));

                                // вход инстанса из выделения - соединение уже перенесено
                                if (sortedSelection.Contains(destinationInstance))
                                {
                                    continue;
                                }
                            }
                            else if (inPort is VariantEndPort)
                            {
                                if (inPort.ParentMacroVariant != sourceMacroVariant)
                                    throw new InvalidOperationException(string.Format("Invalid cross-variant connection: {0}.", con.FullLocationDescription));
                            }
                            else if (!(inPort is ExternalInputPort))
                            {
                                throw new InvalidOperationException(string.Format("Unrecognized connection type: {0}.", con.FullLocationDescription));
                            }

                            FilterInstanceOutput counterPart = macroVariant.GetInstance(i).FindOutput(output.Name);
                            if (counterPart == null)
                                throw new InvalidOperationException(string.Format("Unable to find counterpart port of \"{0}\".", output.FullLocationDescription));

                            InputPort newInPort;
                            // An ExternalInputPort destination is deep-cloned into the temp
                            // program. Any other destination gets a fresh macro output, one per
                            // connection, because outputs are not deduplicated like inputs.
                            if (inPort is ExternalInputPort)
                                newInPort = ((ExternalInputPort)inPort).CloneDeep(macrofilter.ParentProgram);
                            else
                            {
                                string portName = CreateUniquePortName(counterPart.Name, macrofilter, counterPart.DataType.IsArray);
                                PinDataType dtype = counterPart.DataType.GetNonRangedType();
                                // Variants[0] of the new output is the end port that the copy's
                                // output is connected to.
                                newInPort = macrofilter.AddOutput(portName, dtype, String.Empty, new Garmetra.Null(), null).Variants[0];
                            }

                            Connection.MakeConnection(counterPart, newInPort, macrofilter.ParentProgram);
                        }
                    }
                }
            }

            return macrofilter;
        }

        /// <summary>
        /// Снимает условную или опциональную обертку с входа макрофильтра, если все инстансы внутри 
        /// выполняются в режиме этой же обертки (напрямую от входа или по цепочке).
        /// </summary>
        private static void ExtractMacro_UnwrapConditionalInput(Macrofilter macro, MacrofilterInput macroInput, ref ConnectionMode.ModeFlags parentMode)
        {
            // Only a conditional or optional input type is a candidate. Conditional is tested
            // first, so a type that reports both is treated as conditional.
            VariantStartPort port = macroInput.Port;
            ConnectionMode.ModeFlags wrapping;
            if (port.DataType.IsConditional)
                wrapping = ConnectionMode.ModeFlags.Conditional;
            else if (port.DataType.IsOptional)
                wrapping = ConnectionMode.ModeFlags.Optional;
            else
                return;

            // нельзя разобрать, так как макрофильтр обернет предыдущий тип
            if (parentMode != ConnectionMode.ModeFlags.Normal && parentMode != wrapping)
                return;

            // needs[i] marks instance i as running under this wrapping because of this input,
            // either directly or through an earlier marked instance.
            List<FilterInstance> instances = macro.Variants[0].Instances.ToList();
            // необходимо обернуть:
            bool[] needs = new bool[instances.Count];

            // Forward pass in instance order. An instance is marked when its mode's conditional
            // flags equal the wrapping and one of its inputs, connected with the same flags, is
            // fed by this port or by an earlier marked instance. Feeds from later instances are
            // ignored.
            for (int i = 0; i < instances.Count; i++)
            {
                needs[i] = false;
                FilterInstance inst = instances[i];
                if (inst.InstanceMode.GetConditionalFlags() == wrapping)
                {
                    foreach (FilterInstanceInput input in inst.Inputs)
                    {
                        if (input.IsConnected)
                        {
                            if (input.ConnectionMode.GetConditionalFlags() == wrapping)
                            {
                                if (input.Connection.SourcePort == port)
                                {
                                    needs[i] = true;
                                    break;
                                }
                                else
                                {
                                    FilterInstanceOutput sourceOut = input.Connection.SourcePort as FilterInstanceOutput;
                                    if (sourceOut != null)
                                    {
                                        int sourceInstIndex = instances.IndexOf(sourceOut.ParentFilter);
                                        if (sourceInstIndex >= 0 && sourceInstIndex < i && needs[sourceInstIndex])
                                        {
                                            needs[i] = true;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // When every instance is marked, the input type becomes its basic type, and parentMode
            // records the wrapping, so later inputs can only strip the same kind. An empty
            // instance list also counts as all marked.
            if (needs.All(b => b))
            {
                // готово к разворачиванию
                macroInput.SetProperties(macroInput.Name, macroInput.DataType.GetBasicType(), macroInput.Tip, null);
                parentMode = wrapping;
                return;
            }
            else
            {
                // пытаемся распространить обертку по цепочке
                for (int i = instances.Count - 1; i >= 0; i--)
                {
                    // Backward pass. An unmarked instance is marked only if it is a pure native or
                    // expression filter with outputs, has at least one connection, and every
                    // connection goes to a later marked instance. Any other unmarked instance ends
                    // the attempt for this input. Example: A marked, B feeding only C, C marked; B
                    // gets marked.
                    if (!needs[i])
                    {
                        FilterInstance inst = instances[i];
                        if (inst.FilterType.FilterType != FilterType.PureFunction ||
                            (inst.FilterType.FilterKind != FilterKind.NativeFilter && inst.FilterType.FilterKind != FilterKind.ExpressionsFilter) || inst.FilterType.Outputs.Count == 0)
                            return;

                        bool hasDestination = false;
                        foreach (FilterInstanceOutput output in inst.Outputs)
                        {
                            foreach (Connection con in output.Connections)
                            {
                                FilterInstanceInput dest = con.DestinationPort as FilterInstanceInput;
                                if (dest == null) return;
                                int toIndex = instances.IndexOf(dest.ParentFilter);
                                // IndexOf returns -1 for destinations outside the list, which
                                // already fails the toIndex <= i test.
                                if (toIndex <= i || toIndex >= instances.Count || !needs[toIndex]) return;
                                hasDestination = true;
                            }
                        }
                        if (!hasDestination)
                            return;

                        needs[i] = true;
                    }
                }
                if (needs.All(b => b))
                {
                    // готово к разворачиванию
                    macroInput.SetProperties(macroInput.Name, macroInput.DataType.GetBasicType(), macroInput.Tip, null);
                    parentMode = wrapping;
                    return;
                }
            }
        }

        /// <summary>
        /// Describes a group of temp-macro instances: the sources feeding their array-mode inputs,
        /// the sources feeding their plain inputs, and the instances themselves.
        /// </summary>
        private class ArrayGroupDesc
        {
            public readonly List<OutputPort> ArraySources = new List<OutputPort>();
            public readonly List<OutputPort> NormalSources = new List<OutputPort>();
            public readonly List<FilterInstance> Instances = new List<FilterInstance>();

            /// <summary>
            /// Group b may join group a only if one of b's array sources is shared with a, or is an
            /// output of an instance already in a. Also, no source may be an array source in one
            /// group and a plain source in the other.
            /// </summary>
            public static bool CanMerge(ArrayGroupDesc a, ArrayGroupDesc b)
            {
                if (!b.ArraySources.Any(
                        source =>
                        {
                            if (a.ArraySources.Contains(source))
                                return true;
                            var outInst = source as FilterInstanceOutput;
                            if (outInst != null && a.Instances.Contains(outInst.ParentFilter))
                                return true;
                            return false;
                        }))
                    return false;

                if (b.NormalSources.Any(source => a.ArraySources.Contains(source)) ||
                    b.ArraySources.Any(source => a.NormalSources.Contains(source)))
                    return false;

                return true;
            }

            /// <summary>
            /// Array sources of b that are outputs of this group's instances are not added, so they
            /// count as internal after the merge. Duplicates are skipped in both lists.
            /// </summary>
            public void MergeWith(ArrayGroupDesc b)
            {
                foreach (OutputPort sourceToMerge in b.ArraySources)
                {
                    if (!(sourceToMerge is FilterInstanceOutput) ||
                        !Instances.Contains(((FilterInstanceOutput)sourceToMerge).ParentFilter))
                    {
                        if (!ArraySources.Contains(sourceToMerge))
                            ArraySources.Add(sourceToMerge);
                    }
                }

                foreach (OutputPort sourceToMerge in b.NormalSources)
                {
                    if (!NormalSources.Contains(sourceToMerge))
                        NormalSources.Add(sourceToMerge);
                }

                Instances.AddRange(b.Instances);
            }
        }

        /// <summary>
        /// Если все инстансы макрофильтра выполняются в режиме массива и их массивовые входы образуют одну группу,
        /// питаемую только входами макрофильтра, то эти входы заменяются на тип элемента массива,
        /// после чего выполняется попытка снять с них условную обертку.
        /// </summary>
        private static void ExtractMacro_UnwrapArrayInputs(Macrofilter macro, ref ConnectionMode.ModeFlags parentItemMode)
        {
            // Gives up unless every instance runs in an array mode with no conditional or optional
            // flag.
            foreach (FilterInstance instance in macro.Variants[0].Instances)
            {
                if (instance.InstanceMode.IsConditionalOrOptional ||
                    !instance.InstanceMode.IsAnyArray)
                    return;
            }

            // поиск графа групп
            List<ArrayGroupDesc> dependencyGraph = new List<ArrayGroupDesc>();
            // Starts with one group per instance, in instance order; that order decides which
            // groups meet as neighbours below.
            foreach (FilterInstance inst in macro.Variants[0].Instances)
            {
                var sourceGroup = new ArrayGroupDesc();
                dependencyGraph.Add(sourceGroup);
                sourceGroup.Instances.Add(inst);

                foreach (FilterInstanceInput input in inst.Inputs)
                {
                    if (!input.IsConnected)
                        continue;

                    // A conditional or optional input connection anywhere ends the attempt.
                    if (input.ConnectionMode.IsConditionalOrOptional)
                        return;

                    OutputPort source = input.Connection.SourcePort;
                    if (input.ConnectionMode.IsAnyArray)
                    {
                        if (!sourceGroup.ArraySources.Contains(source))
                            sourceGroup.ArraySources.Add(source);
                    }
                    else
                    {
                        // A plain input may not be fed by another instance; only non-instance
                        // sources, such as macro inputs, may feed one.
                        if (source is FilterInstanceOutput)
                            return; // один из исполнителей имеет вывод с выходом другого в качестве выхода без массива

                        if (!sourceGroup.NormalSources.Contains(source))
                            sourceGroup.NormalSources.Add(source);
                    }
                }

                if (sourceGroup.ArraySources.Count == 0)
                {
                    // этот фильтр не имеет входов массива -> таких групп быть не должно!
                    return;
                }
            }

            // собрать группы в одну
            int prevGroupCount;
            // Merges neighbouring groups left to right, repeating full passes until one pass
            // merges nothing. Example: if G1 reads G0's output as an array and G2 reads G1's, the
            // first pass folds G1 into G0 and then G2 into the result.
            do
            {
                prevGroupCount = dependencyGraph.Count;
                int i = 0;
                while (i < dependencyGraph.Count - 1)
                {
                    ArrayGroupDesc gr1 = dependencyGraph[i];
                    ArrayGroupDesc gr2 = dependencyGraph[i + 1];
                    if (ArrayGroupDesc.CanMerge(gr1, gr2))
                    {
                        gr1.MergeWith(gr2);
                        dependencyGraph.RemoveAt(i + 1);
                    }
                    else
                    {
                        i++;
                    }
                }
            } while (prevGroupCount != dependencyGraph.Count);

            // Unwrapping applies only when all instances end up in a single group; no instances at
            // all gives zero groups and stops here.
            if (dependencyGraph.Count != 1)
                return;

            ArrayGroupDesc finalGroup = dependencyGraph[0];
            if (finalGroup.ArraySources.Count == 0)
                return;

            if (finalGroup.ArraySources.Any(source => finalGroup.NormalSources.Contains(source)))
                return;

            // Every remaining array source must be a macro variant input, so the arrays come only
            // from outside the macro.
            if (!finalGroup.ArraySources.All(source => source is MacrofilterVariantInput))
                return;


            var processedInputs = new List<MacrofilterInput>();
            foreach (var source in finalGroup.ArraySources)
            {
                var input = ((MacrofilterVariantInput)source).Parent;
                // Each such input takes its array's element type. Modes are refreshed once after
                // all inputs change, then conditional unwrapping is tried on each with
                // parentItemMode.
                input.SetProperties(input.Name, input.Type.GetArrayItemType(), input.Tip, null);
                processedInputs.Add(input);
            }
            macro.RefreshInstanceModes();

            foreach (var input in processedInputs)
                ExtractMacro_UnwrapConditionalInput(macro, input, ref parentItemMode);
        }

        /// <summary>
        /// Reports whether any selected output feeds something other than an instance input or a
        /// variant end port. When one does, ExtractMacro_Analyze skips all unwrapping.
        /// </summary>
        private static bool ExtractMacro_ContainsExternalConnections(IList<FilterInstance> selectedInstances)
        {
            foreach (FilterInstance inst in selectedInstances)
            {
                foreach (FilterInstanceOutput output in inst.Outputs)
                {
                    foreach (Connection con in output.Connections)
                    {
                        if (!(con.DestinationPort is FilterInstanceInput) &&
                            !(con.DestinationPort is VariantEndPort))
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Builds the temp macro with notifications suspended and tries to strip wrapping from its
        /// inputs. Returns a descriptor holding the temp macro, the source-to-input mapping and
        /// both modes. Returns null when the block has no incoming connections or the temp macro is
        /// not valid.
        /// </summary>
        public static MacroExtractDescriptor ExtractMacro_Analyze(MacrofilterVariant sourceMacroVariant, IList<FilterInstance> selectedInstances)
        {
            sourceMacroVariant.ChangeService.Suspend();
            try
            {
                // Создание макро для детекта типа входов
                Dictionary<OutputPort, MacrofilterInput> inputsMapping = new Dictionary<OutputPort, MacrofilterInput>();
                Macrofilter tempMacrofilter = ExtractMacro_CreateTempMacro(sourceMacroVariant, selectedInstances, inputsMapping);
                // A block without incoming connections yields no inputs and hence null.
                if (inputsMapping.Count == 0)
                    return null;

                // parentMode records the conditional or optional wrapping stripped from whole
                // inputs, and parentItemMode the one stripped from array items. Both stay Normal
                // if nothing is unwrapped.
                ConnectionMode.ModeFlags parentMode = ConnectionMode.ModeFlags.Normal;
                ConnectionMode.ModeFlags parentItemMode = ConnectionMode.ModeFlags.Normal;

                // если есть внешние соединения, разворачивание не выполняется
                if (!ExtractMacro_ContainsExternalConnections(selectedInstances))
                {
                    // Conditional unwrapping runs first on each input, then array unwrapping,
                    // which may strip a conditional wrapping again from the element-type inputs.
                    tempMacrofilter.SuspendModeAutomation();
                    foreach (MacrofilterInput input in tempMacrofilter.Inputs)
                        ExtractMacro_UnwrapConditionalInput(tempMacrofilter, input, ref parentMode);

                    tempMacrofilter.RefreshInstanceModes();

                    ExtractMacro_UnwrapArrayInputs(tempMacrofilter, ref parentItemMode);

                    tempMacrofilter.RefreshInstanceModes();
                    tempMacrofilter.ResumeModeAutomation();

                    // сворачивание outputs
                    foreach (MacrofilterOutput output in tempMacrofilter.Outputs)
                    {
                        // Each output takes the type of whatever now feeds its end port, so
                        // outputs follow the unwrapped input types. Every temp output was created
                        // with exactly one connection.
                        output.SetProperties(output.Name, output.Variants[0].Connection.SourcePort.DataType, output.Tip,
                            null, null);
                    }
                }

                if (!tempMacrofilter.IsValid)
                    return null;

                return new MacroExtractDescriptor(tempMacrofilter, inputsMapping, parentMode, parentItemMode);
            }
            finally
            {
                sourceMacroVariant.ChangeService.Resume();
            }
        }

        /// <summary>
        /// Moves a contiguous block of instances out of the source variant into a new macrofilter
        /// and puts one host instance of it where the block started. Cut connections are recreated
        /// inside through new macro ports and outside through the host's ports. A non-empty
        /// typesMap overrides the macro input type per source port.
        /// </summary>
        internal static Macrofilter ExtractStraightMacro(MacrofilterVariant sourceMacroVariant,
            string newMacroName, IList<FilterInstance> selectedInstances,
            IDictionary<OutputPort, PinDataType> typesMap,
            MacroStructure structure, VariantMacroExtractDescriptor variantDesc,
            bool explicitlyRemovePorts)
        {
            // Only Step, Task and VariantStep are accepted; variantDesc is required for
            // VariantStep and ignored otherwise.
            if (structure != MacroStructure.Step && structure != MacroStructure.Task &&
                structure != MacroStructure.VariantStep)
                throw new ArgumentException("Unknown macrofilter structure type.");

            if (structure == MacroStructure.VariantStep)
            {
                if (variantDesc == null)
                    throw new ArgumentException("No variant step macrofilters details specified for macrofilter extraction.");
            }
            else
                variantDesc = null;

            // The name and fork checks run only for VariantStep. The fork name must start with
            // "in" or "reg", and its type must pass the fork type check.
            if (variantDesc != null)
            {
                string validationResult;
                if (!MacrofilterHelper.IsMacrofilterNameValid(sourceMacroVariant.ParentProgram, newMacroName, out validationResult))
                    throw new ArgumentException(validationResult);
                if (!variantDesc.ForkName.StartsWith("in") &&
                    !variantDesc.ForkName.StartsWith("reg"))
                    throw new ArgumentException(ZENLEVIO.Common.Translator.Tr(
                        "Invalid fork port name format.\nFork name must either with \'in\' prefix (for Macrofilter Input fork) or with 'reg' prefix (for Macrofilter Register fork)."));
                if (!DataHelper.IsForkDataTypeValid(variantDesc.ForkDataType))
                    throw new ArgumentException(ZENLEVIO.Common.Translator.Tr("'{0}' is not a valid data type for fork port.", variantDesc.ForkDataType.GetTypeName()));
            }

            IEnumerable<FilterInstance> srcMacroVariantInstances = sourceMacroVariant.InstancesWithInitialization;
            List<FilterInstance> sortedSelection = preprocessSelectionBlock(selectedInstances, srcMacroVariantInstances);

            // The position and section are read from the first sorted instance before anything is
            // removed, so the host lands where the block began.
            int sectionIndex = sortedSelection[0].FindSectionScopeIndex();
            MacrofilterVariantSection section = sortedSelection.First().ParentSection;

            if (typesMap != null && typesMap.Count == 0)
                typesMap = null;

            // проверяем правильность сопоставления типов
            if (typesMap != null)
            {
                bool anyArray = false, anySingleton = false;
                var conAnalyzer = sourceMacroVariant.ParentProgram.ConnectionAnalyser;
                // Each mapped type must connect from its source without conversion or singleton
                // mode. It must also reach every selected destination with the same singleton and
                // conversion flags that destination has now.
                foreach (var kvp in typesMap)
                {
                    // проверям правильность задания порта входа
                    var inmode = conAnalyzer.GetConnectionMode(kvp.Key.DataType, kvp.Value);
                    if (!inmode.IsValid || inmode.IsConversion || inmode.IsSingleton)
                        throw new ArgumentException("Invalid input types mapping.");

                    if (inmode.IsAnyArray)
                        anyArray = true;

                    // проверяем правильность каждого порта назначения, чтобы соответствовал входу
                    foreach (Connection con in kvp.Key.Connections)
                    {
                        FilterInstanceInput inst;
                        if ((inst = con.DestinationPort as FilterInstanceInput) != null &&
                            sortedSelection.Contains(inst.ParentFilter))
                        {
                            var mode = conAnalyzer.GetConnectionMode(kvp.Value, inst.DataType);
                            if (!mode.IsValid || mode.IsSingleton != inst.ConnectionMode.IsSingleton ||
                                mode.IsConversion != inst.ConnectionMode.IsConversion)
                                throw new ArgumentException("Invalid input types mapping.");

                            if (mode.IsAnyArray)
                                anySingleton = true;
                        }
                    }
                }

                // нельзя задавать одновременно способ обработки массивов и сплошных
                if (anyArray && anySingleton)
                    throw new ArgumentException("Invalid input types mapping.");
            }

            Macrofilter newMacro = new Macrofilter(newMacroName, sourceMacroVariant.ParentModule, structure,
                                                   MacroAccess.Public, MacroUseType.Normal, false);

            MacrofilterVariant destVariant;
            // A Bool fork gets two Basic variants, labelled true and false, and the block goes
            // into the true one. Any other fork type gets a single Default variant.
            if (structure == MacroStructure.VariantStep)
            {
                if (variantDesc.ForkDataType.GetTypeName() == "Bool")
                {
                    destVariant = new MacrofilterVariant(newMacro, new VariantLabel(new Garmetra.Bool(true),
                        variantDesc.ForkDataType), VariantStructure.Basic);
                    newMacro.InternalAddVariant(destVariant);
                    newMacro.InternalAddVariant(new MacrofilterVariant(newMacro, new VariantLabel(new Garmetra.Bool(false),
                        variantDesc.ForkDataType), VariantStructure.Basic));
                }
                else
                {
                    destVariant = new MacrofilterVariant(newMacro, VariantLabel.Default, VariantStructure.Basic);
                    newMacro.InternalAddVariant(destVariant);
                }
            }
            else
            {
                destVariant = newMacro.Variants[0];
            }

            List<ConnectionDesc> inputDescriptors = new List<ConnectionDesc>();
            List<ConnectionDesc> outputDescriptors = new List<ConnectionDesc>();
            // Each instance of the source macrofilter gets a clone of the new macrofilter with an
            // empty item list per new variant label. Clones of non-ghost instances keep the
            // starting macrofilter and point back at their source instance.
            Dictionary<MacrofilterInstance, MacrofilterInstance> sectionsMapping = new Dictionary<MacrofilterInstance, MacrofilterInstance>();
            foreach (MacrofilterInstance inst in sourceMacroVariant.ParentMacro.Instances)
            {
                MacrofilterInstance clone = new MacrofilterInstance(newMacro, null, inst.IsGhostInstance, false);
                foreach (MacrofilterVariant variant in newMacro.Variants)
                {
                    clone.Variants.Add(variant.Label, new List<StaticRepoItem>());
                }
                if (!inst.IsGhostInstance)
                {
                    clone.StartingMacrofilter = inst.StartingMacrofilter;
                    clone.ParentInstance = inst;
                }
                sectionsMapping.Add(inst, clone);
            }

            ProgramChangeService changeService = sourceMacroVariant.ChangeService;
            // First stage: removes each selected instance from the source variant. Boundary
            // connections are cut into descriptors; every other connection is kept and only
            // reported as removed.
            foreach (FilterInstance inst in sortedSelection)
            {
                // инпуты
                foreach (FilterInstanceInput input in inst.Inputs)
                {
                    if (input.IsConnected)
                    {
                        OutputPort sourcePort = input.Connection.SourcePort;

                        FilterInstanceOutput instOut;
                        if ((instOut = sourcePort as FilterInstanceOutput) != null)
                        {
                            FilterInstance sourceInst = instOut.ParentFilter;

                            // An input is cut when fed by an unselected instance of this variant
                            // or of an initialization section, or by a macro start port; any other
                            // source is only reported.
                            if (!sortedSelection.Contains(sourceInst) &&
                                (srcMacroVariantInstances.Contains(sourceInst) || sourceInst.ParentSection.IsInitialize))
                            {
                                BreakConnection(input.Connection, inputDescriptors);
                            }
                        }
                        else if ((sourcePort is VariantStartPort))
                        {
                            BreakConnection(input.Connection, inputDescriptors);
                        }
                        else
                        {
                            changeService.OnBeforeConnectionRemoved(input.Connection);
                        }
                    }
                }

                // выходы
                foreach (FilterInstanceOutput output in inst.Outputs)
                {
                    if (output.IsConnected)
                    {
                        // The connections are copied to an array first, because BreakConnection
                        // removes them from output.Connections.
                        Connection[] conArray = new Connection[output.Connections.Count];
                        output.Connections.CopyTo(conArray, 0);
                        foreach (Connection con in conArray)
                        {
                            InputPort inPort = con.DestinationPort;
                            if (inPort is FilterInstanceInput)
                            {
                                FilterInstance inptInst = ((FilterInstanceInput)inPort).ParentFilter;

                                // An output connection is cut when it feeds an unselected instance
                                // of this variant or an end port of this variant; all others stay
                                // and are only reported.
                                if (!sortedSelection.Contains(inptInst) && srcMacroVariantInstances.Contains(inptInst))
                                {
                                    BreakConnection(con, outputDescriptors);
                                }
                                else
                                {
                                    changeService.OnBeforeConnectionRemoved(con);
                                }
                            }
                            else if (inPort is VariantEndPort && inPort.ParentMacroVariant == sourceMacroVariant)
                            {
                                BreakConnection(con, outputDescriptors);
                            }
                            else
                            {
                                changeService.OnBeforeConnectionRemoved(con);
                            }
                        }
                    }
                }

                if (explicitlyRemovePorts)
                {
                    foreach (FilterInstanceInput input in inst.Inputs)
                    {
                        changeService.OnBeforePortRemoved(input);
                    }
                    foreach (FilterInstanceOutput output in inst.Outputs)
                    {
                        changeService.OnBeforePortRemoved(output);
                    }
                }
                changeService.OnBeforeInstanceRemove(inst);
                int instanceIndex = inst.FindInstanceIndex();
                inst.ResetExecutionState();
                //При создании нового макрофильтра следует подогнать соответсвующие параметры-зеркала
                if (instanceIndex >= 0)
                {
                    // Every source macro instance hands the moved instance's static item over to
                    // its clone, under the destination variant's label.
                    foreach (MacrofilterInstance macroInst in sectionsMapping.Keys)
                    {
                        StaticRepoItem sri = macroInst.GetFilterStaticItem(inst, false);
                        macroInst.MoveInstanceItemTo(sourceMacroVariant.Label, sri, sectionsMapping[macroInst], destVariant.Label);
                    }
                }
                // The instance leaves its section only after its connections and items have been
                // dealt with.
                inst.ParentSection.InternalRemoveInstance(inst);
            }

            // Second stage: builds the new macrofilter, with notifications suspended until it is
            // complete.
            changeService.Suspend();
            try
            {
                newMacro.SuspendModeAutomation();

                MacrofilterVariantSection newVariantSection = destVariant.DefaultSection;

                foreach (FilterInstance inst in sortedSelection)
                {
                    // Appending in sorted order keeps the block's relative order inside the new
                    // default section.
                    newVariantSection.InternalAddInstance(inst, newVariantSection.Instances.Count, null);

                    // предотвратить изменение секции типа фильтра-выражения вне зависимости от входов-выходов
                    ExpressionRepoItem expr;
                    if ((expr = inst.FilterType as ExpressionRepoItem) != null)
                    {
                        expr.SuspendInterfaceAutomation();
                    }
                }
                foreach (MacrofilterInstance macroInst in sectionsMapping.Values)
                {
                    newMacro.AddInstance(macroInst);
                }

                foreach (ConnectionDesc desc in inputDescriptors)
                {
                    PinDataType begindataType;
                    // The input type comes from typesMap when given. Otherwise it is the source's
                    // type, or the first destination's type when the source type is not valid.
                    if (typesMap == null || !typesMap.TryGetValue(desc.sourcePort, out begindataType))
                    {
                        begindataType = desc.sourcePort.DataType.IsValid ? desc.sourcePort.DataType : desc.destPorts[0].DataType;
                    }

                    string portName;
                    string labelValue = null;

                    GarmetraTypedInput destInput = desc.destPorts[0] as GarmetraTypedInput;
                    ILabelablePort labelSource;

                    // For an internal Garmetra typed destination, the name is "in" plus the
                    // source's data label, or "in" plus a name built from the source port.
                    // Otherwise it is the first destination's name. For example, label "Threshold"
                    // gives "inThreshold", made unique.
                    if (destInput != null && destInput.IsInternal)
                    {
                        labelSource = DataSourceHelper.GetLabelSource(desc.sourcePort);

                        if (labelSource != null && labelSource.HasLabel)
                        {
                            labelValue = labelSource.DataSourceLabel;
                            portName = CreateUniquePortName("in" + labelValue, newMacro, begindataType.IsArray);
                        }
                        else
                        {
                            portName = ProgramModel.CreatePortName(desc.sourcePort.Name, begindataType.IsArray, true);
                            portName = CreateUniquePortName("in" + portName, newMacro, begindataType.IsArray);
                        }
                    }
                    else
                        portName = CreateUniquePortName(desc.destPorts[0].Name, newMacro, begindataType.IsArray);

                    var dtype = begindataType.GetNonRangedType();

                    MacrofilterInput newInput = newMacro.AddInput(portName, dtype, String.Empty, new Garmetra.Null());
                    desc.macroPort = newInput;

                    if (!string.IsNullOrEmpty(labelValue))
                    {
                        newInput.DataSourceLabel = labelValue;
                    }

                    // One macro input feeds every destination that shared the original source.
                    foreach (InputPort destPort in desc.destPorts)
                    {
                        Connection.MakeConnection(newInput.Port, destPort, newMacro.ParentProgram);
                    }
                }

                // синхронизация экспр-й фильтров с авторазмыкания прекращена
                foreach (ExpressionRepoItem expr in sortedSelection.Select(i => i.FilterType).OfType<ExpressionRepoItem>())
                {
                    expr.ResumeInterfaceAutomation(false);
                    expr.ResyncInterface(InterfaceChanges.ModifyInputs);
                }

                // Modes are refreshed before outputs are created, since output types are read from
                // the sources below.
                newMacro.RefreshInstanceModes();

                foreach (ConnectionDesc desc in outputDescriptors)
                {
                    // Each cut source gets one macro output named after it, connected to the end
                    // port of the variant that holds the block.
                    string portName = CreateUniquePortName(desc.sourcePort.Name, newMacro, desc.sourcePort.DataType.IsArray);

                    var dtype = desc.sourcePort.DataType.GetNonRangedType();

                    MacrofilterOutput newOutput = newMacro.AddOutput(portName, dtype, String.Empty, new Garmetra.Null(), null);
                    desc.macroPort = newOutput;
                    Connection.MakeConnection(desc.sourcePort, newOutput.GetVariantPort(destVariant), newMacro.ParentProgram);
                }

                if (structure == MacroStructure.VariantStep)
                {
                    IForkablePort forkPort = null;
                    // An "in" fork reuses an existing input of that name; otherwise a register or
                    // an input of the fork type is added, depending on the prefix.
                    if (variantDesc.ForkName.StartsWith("in"))
                    {
                        forkPort = newMacro.FindInput(variantDesc.ForkName);
                    }
                    if (forkPort == null)
                    {
                        if (variantDesc.ForkName.StartsWith("reg"))
                            forkPort = newMacro.AddRegister(variantDesc.ForkName, variantDesc.ForkDataType, string.Empty, null, null);
                        else
                            forkPort = newMacro.AddInput(variantDesc.ForkName, variantDesc.ForkDataType, string.Empty, null);
                    }

                    newMacro.SetFork(forkPort);
                }

                newMacro.ResumeModeAutomation();
                newMacro.RefreshInstanceModes();
                newMacro.RefreshFilterType();
                // A default instance is created only when the macrofilter has no ghost instance.
                if (!newMacro.HasGhostInstance)
                    newMacro.CreateInstance(null, true, false);
            }
            finally
            {
                changeService.Resume();
            }

            // The macrofilter is added after notifications resume, and only then are its instances
            // and outside-facing connections reported.
            sourceMacroVariant.ParentProgram.AddMacrofilter(newMacro);

            foreach (FilterInstance inst in newMacro.Variants[0].Instances)
                changeService.OnInstanceChanged(inst);

            foreach (Connection con in newMacro.AllConnections)
            {
                if (con.SourcePort.ParentMacro != newMacro || con.DestinationPort.ParentMacro != newMacro)
                    changeService.OnConnectionAdded(con);
            }

            // создаем новый экземпляр
            FilterInstance newHost = new FilterInstance(newMacro, null, parentSection: section);
            // The host is inserted at the block's old position; sectionsMapping gives the host the
            // clones built for each source macro instance.
            section.InternalAddInstance(newHost, sectionIndex, sectionsMapping);

            foreach (ConnectionDesc desc in inputDescriptors)
            {
                // Each cut source is reconnected to the host input that corresponds to the macro
                // input made for it.
                FilterInstanceInput instInput = newHost.FindInput((IRepoInput)desc.macroPort);
                Connection.InternalConnectPorts(desc.sourcePort, instInput, sourceMacroVariant.ParentProgram);
            }

            foreach (ConnectionDesc desc in outputDescriptors)
            {
                // Each host output feeds every destination that the original source fed before the
                // cut.
                FilterInstanceOutput instOut = newHost.FindOutput((IRepoOutput)desc.macroPort);
                foreach (InputPort destPort in desc.destPorts)
                    Connection.InternalConnectPorts(instOut, destPort, sourceMacroVariant.ParentProgram);
            }

            // перепроверяем 
            sourceMacroVariant.ParentMacro.CheckMacrofilterInstancesConsistency();
            // Instance consistency is rechecked, and global write state recomputed, now that
            // connections have moved.
            sourceMacroVariant.ParentProgram.UpdateAllGlobalParametersWriteState();

            if (newMacro != null)
                changeService.OnMacrofilterExtracted(newMacro);

            return newMacro;
        }

        /// <summary>
        /// Groups the connection by source port with a linear search, adds its destination and
        /// removes the connection. Two connections from one port X end in one descriptor with two
        /// destPorts.
        /// </summary>
        private static void BreakConnection(Connection con, List<ConnectionDesc> descriptors)
        {
            ConnectionDesc fixDesc = descriptors.Find(item => item.sourcePort == con.SourcePort);
            if (fixDesc == null)
            {
                fixDesc = new ConnectionDesc();
                fixDesc.sourcePort = con.SourcePort;
                descriptors.Add(fixDesc);
            }
            fixDesc.destPorts.Add(con.DestinationPort);
            con.Remove();
        }

        /// <summary>
        /// Normalizes the name through CreatePortName, then appends 2, 3 and so on until the macro
        /// has no port of that name. For example, if "inImage" and "inImage2" are taken, the result
        /// is "inImage3".
        /// </summary>
        private static string CreateUniquePortName(string name, [NotNull] Macrofilter parentMacro, bool isArrayType)
        {
            name = ProgramModel.CreatePortName(name, isArrayType, false);
            string newName = name;
            int i = 2;
            while (parentMacro.IsMacroPortNameInUse(newName))
            {
                newName = name + i;
                i++;
            }

            return newName;
        }

        /// <summary>
        /// Pairs an instance with its index, read once so the sort does not look it up again.
        /// </summary>
        private struct InstanceEntry
        {
            public FilterInstance instance;
            public int index;
        }

        /// <summary>
        /// Проверка на пустые элементы и сортировка инстансов по индексу
        /// </summary>
        private static List<InstanceEntry> getSortedInstanceEntries(IEnumerable<FilterInstance> selectedInstances)
        {
            // A null entry throws. Each index is read once and the list is sorted ascending. A
            // duplicate instance produces two equal indices, which preprocessSelectionBlock
            // rejects as discontinuous.
            List<InstanceEntry> result = new List<InstanceEntry>();

            foreach (FilterInstance inst in selectedInstances)
            {
                if (inst == null)
                    throw new ArgumentException("Empty or invalid item in selected instances list.");

                result.Add(new InstanceEntry { instance = inst, index = inst.FindInstanceIndex() });
            }

            result.Sort((a, b) => a.index.CompareTo(b.index));
            return result;
        }

        /// <summary>
        /// Sorts the selection and requires every instance to belong to macroInstances and the
        /// indices to be consecutive. Indices 4, 5, 6 pass; 4, 6 throws. An empty selection returns
        /// an empty list.
        /// </summary>
        private static List<FilterInstance> preprocessSelectionBlock(IList<FilterInstance> selectedInstances,
            IEnumerable<FilterInstance> macroInstances)
        {
            List<InstanceEntry> result = getSortedInstanceEntries(selectedInstances);

            for (int i = 0; i < result.Count; i++)
            {
                if (!macroInstances.Contains(result[i].instance))
                {
                    throw new MacroConversionException("Selected instance is not a child of specified macrofilter.");
                }

                if (i > 0 && result[i].index != result[i - 1].index + 1)
                {
                    throw new MacroConversionException("Discontinuous block of instances selected for conversion.");
                }
            }

            return result.ConvertAll(entry => entry.instance);
        }

        /// <summary>
        /// Sorts by instance index without the membership and contiguity checks.
        /// </summary>
        internal static List<FilterInstance> SortInstancesList(IEnumerable<FilterInstance> selectedInstances)
        {
            return getSortedInstanceEntries(selectedInstances).ConvertAll(entry => entry.instance);
        }

        /// <summary>
        /// Returns a new section-to-instances mapping without changing the sections. The moved
        /// instances are removed everywhere and inserted in index order into targetSection at
        /// newIndex, clamped to that section's remaining length. Example: target [A,B,C,D], move B,
        /// newIndex 3 gives [A,C,D,B]. Returns null if an instance is null or missing.
        /// </summary>
        internal static SectionsMapping MoveMacroInstancesInSections(List<MacrofilterVariantSection> sections,
            IEnumerable<FilterInstance> moveInstances, int newIndex, MacrofilterVariantSection targetSection)
        {
            if (sections == null || moveInstances == null || newIndex < 0)
                throw new ArgumentException();

            IList<FilterInstance> flattenedInstances = sections.SelectMany(e => e.Instances).ToList();
            // newIndex is bounded by the total instance count across all sections, even though it
            // is used as a position within targetSection.
            if (newIndex >= flattenedInstances.Count)
                throw new ArgumentException();

            foreach (FilterInstance inst in moveInstances)
            {
                if (inst == null || !flattenedInstances.Contains(inst))
                    return null;
            }

            SectionsMapping newMapping = new SectionsMapping();

            List<FilterInstance> targetSectionInstances = null;
            foreach (MacrofilterVariantSection section in sections)
            {
                List<FilterInstance> newSectionInstances = new List<FilterInstance>();
                newMapping[section] = newSectionInstances;
                if (section == targetSection)
                    targetSectionInstances = newSectionInstances;
                foreach (FilterInstance inst in section.Instances)
                {
                    // Membership uses Contains on moveInstances, so each instance is kept in its
                    // section unless it is being moved.
                    if (!moveInstances.Contains(inst))
                        newSectionInstances.Add(inst);
                }
            }

            List<InstanceEntry> entries = getSortedInstanceEntries(moveInstances);

            // Math.Min clamps an index past the end of the shortened target list, so the moved
            // instances are appended there instead.
            targetSectionInstances.InsertRange(Math.Min(newIndex, targetSectionInstances.Count), entries.Select(i => i.instance));

            return newMapping;
        }
    }
}
