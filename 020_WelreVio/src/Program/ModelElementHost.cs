/*
 * Wraps one element of a program model, such as a filter instance, port, connection, macrofilter,
 * variant block or HMI item, together with a ProgramElementType tag and an optional
 * MacrofilterInstance, so callers can pass any element around as one value. Static factories check
 * their argument and build a host. Where an instance is given, most of them return Empty when the
 * element belongs to a different macrofilter. The TryCreate methods choose a factory from the
 * runtime class of the object and then drop hosts bound to another instance. Typed getters read
 * the element back and throw ProgramElementTypeException when the tag does not match, and the
 * Parent getters and IsInCurrentProgram build on those getters to place the element in its
 * program. Equality compares only the tag and the wrapped reference.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms.Design;
using WelreVio.Expressions;
using WelreVio.Program.Linq;
using WelreVio.Repository;

namespace WelreVio.Program
{
    /// <summary>
    /// Hosts program model element.
    /// Allows to determine element type through calling Type property.
    /// Allows to check if program element is known to the host through querying IsEmpty property (does not detect sublements).
    /// Allows to get reference to a program element through its typed properties and check for the element kind in the process.
    /// </summary>
    [DebuggerDisplay("{ToDebugDisplay(),nq}")]
    public struct ModelElementHost : IEquatable<ModelElementHost>
    {
        /// <summary>
        /// The four tags under which a host wraps a Connection object. IsConnection tests
        /// membership in this array, and the Connection getter accepts the same four tags.
        /// </summary>
        private static readonly ProgramElementType[] ConnectionElementTypes =
        {
            ProgramElementType.ConnectionArrow,
            ProgramElementType.ConnectionLine,
            ProgramElementType.ConnectionLabel,
            ProgramElementType.ParameterPortal
        };

        /// <summary>
        /// Tags that IsInputPort treats as input ports. This array must stay above
        /// PortElementTypes: static field initializers run in textual order, and PortElementTypes
        /// reads this array while it is being built.
        /// </summary>
        private static readonly ProgramElementType[] InputElementTypes =
        {
            ProgramElementType.FilterInstanceInput,
            ProgramElementType.RegisterVariantEndPort,
            ProgramElementType.MacrofilterVariantOutput,
            ProgramElementType.ExpressionInstanceInput,
            ProgramElementType.HmiInput,
            ProgramElementType.MacrofilterVariantEndPortProperty
        };

        /// <summary>
        /// Tags that IsOutputPort treats as output ports. GlobalParameter and Queue are in this
        /// list, so global parameter and queue hosts count as ports even though their factories
        /// store no MacrofilterInstance.
        /// </summary>
        private static readonly ProgramElementType[] OutputElementTypes =
        {
            ProgramElementType.FilterInstanceOutput,
            ProgramElementType.GlobalParameter,
            ProgramElementType.Queue,
            ProgramElementType.RegisterVariantStartPort,
            ProgramElementType.MacrofilterVariantInput,
            ProgramElementType.LinkParameterPort,
            ProgramElementType.ExpressionInstanceOutput,
            ProgramElementType.DataConnectionSource,
            ProgramElementType.HmiOutput,
            ProgramElementType.MacrofilterVariantStartPortProperty
        };

        /// <summary>
        /// Union of the input tags, the output tags and the plain Port tag, which gives 6 + 10 + 1
        /// = 17 entries. The Port getter accepts exactly these tags, so it can be read for every
        /// host where IsPort holds and also for hosts made by CreatePort. If the two source arrays
        /// were declared below this field, SelectMany would receive null arrays during type
        /// initialization.
        /// </summary>
        public static readonly ProgramElementType[] PortElementTypes = new[]
        {
            InputElementTypes,
            OutputElementTypes,
            new[] {ProgramElementType.Port}
        }.SelectMany(t => t).ToArray();

        /// <summary>
        /// Tags of ports that sit on a drawn block: filter and expression instances, the
        /// macrofilter inputs and outputs blocks, and register blocks. IsBlockPort tests this list.
        /// DataConnectionSource is in this list and also in the output list.
        /// </summary>
        private static readonly ProgramElementType[] BlockPortElementTypes =
        {
            ProgramElementType.FilterInstanceInput,
            ProgramElementType.FilterInstanceOutput,
            ProgramElementType.RegisterVariantStartPort,
            ProgramElementType.RegisterVariantEndPort,
            ProgramElementType.MacrofilterVariantInput,
            ProgramElementType.MacrofilterVariantOutput,
            ProgramElementType.ExpressionInstanceInput,
            ProgramElementType.ExpressionInstanceOutput,
            ProgramElementType.MacrofilterVariantStartPortProperty,
            ProgramElementType.MacrofilterVariantEndPortProperty,
            ProgramElementType.DataConnectionSource
        };

        /// <summary>
        /// The single "nothing" value. IsEmpty compares against it through Equals, which looks only
        /// at Type and Object. Any host whose Type is None and whose Object is null therefore
        /// counts as empty, whatever its MacrofilterInstance.
        /// </summary>
        public static readonly ModelElementHost Empty = new ModelElementHost
        {
            Object = null,
            MacrofilterInstance = null,
            Type = ProgramElementType.None
        };

        /// <summary>
        /// Every factory that refuses an element returns Empty, and every Try method reports
        /// success as the negation of this property.
        /// </summary>
        public bool IsEmpty => Equals(Empty);

        /// <summary>
        /// The wrapped model object is stored as object so that one struct can carry every element
        /// kind. The typed getters below check Type and then cast it back.
        /// </summary>
        public object Object { get; private set; }

        /// <summary>
        /// The macrofilter instance the element is viewed through. It is null for hosts whose
        /// factory takes no instance, such as macrofilters, macrofilter members, connection arrows
        /// and lines, global parameters and HMI items. It plays no part in equality.
        /// </summary>
        public MacrofilterInstance MacrofilterInstance { get; private set; }

        /// <summary>
        /// The tag decides which typed getters may be read without throwing. It is set only by the
        /// constructor or by the object initializer of Empty.
        /// </summary>
        public ProgramElementType Type { get; private set; }

        /// <summary>
        /// Reports whether the element still belongs to its program by checking that each
        /// containing collection still holds it. Cases that return decide on their own. Cases that
        /// break out of the switch must first pass a containment test, and then they also go
        /// through the final variant test below.
        /// </summary>
        public bool IsInCurrentProgram
        {
            get
            {
                switch (Type)
                {
                    case ProgramElementType.FilterInstance:
                    case ProgramElementType.CommentBlock:
                    {
                        // A filter instance in an initialize section gets a null
                        // ParentMacrofilterVariant, so it reports false here.
                        if (ParentMacrofilterVariant == null)
                        {
                            return false;
                        }

                        // The FilterInstance getter accepts both the FilterInstance and
                        // CommentBlock tags, so this case serves both.
                        if (!ParentMacrofilterVariant.Instances.Contains(FilterInstance))
                        {
                            return false;
                        }

                        break;
                    }
                    case ProgramElementType.ConnectionArrow:
                    case ProgramElementType.ConnectionLine:
                    {
                        if (ParentMacrofilterVariant == null)
                        {
                            return false;
                        }

                        // The wrapped connection must still be listed in the variant's
                        // AllConnections.
                        if (!ParentMacrofilterVariant.AllConnections.Contains(Connection))
                        {
                            return false;
                        }

                        break;
                    }
                    case ProgramElementType.ConnectionsRoot:
                    {
                        if (ParentMacrofilterVariant == null)
                        {
                            return false;
                        }

                        // The lambda on the next line cannot capture this inside a struct member,
                        // so the list is copied into a local first. The copy also builds the
                        // filtered list once, instead of once per connection tested.
                        var connections = Connections;

                        // Passes when at least one of the root's filtered connections is still in
                        // the variant. An empty filtered list gives false.
                        if (!ParentMacrofilterVariant.AllConnections.Any(c => connections.Contains(c)))
                        {
                            return false;
                        }

                        break;
                    }
                    case ProgramElementType.MacrofilterInputs:
                    case ProgramElementType.MacrofilterOutputs:
                    {
                        if (ParentMacrofilter == null)
                        {
                            return false;
                        }

                        // The block wraps a variant. That variant must still be one of the
                        // variants of its own macrofilter.
                        if (!ParentMacrofilter.Variants.Contains(ParentMacrofilterVariant))
                        {
                            return false;
                        }

                        break;
                    }
                    case ProgramElementType.GlobalParameter:
                    {
                        // Global parameters are reported as present without any lookup.
                        return true;
                    }
                    case ProgramElementType.Port:
                    {
                        if (ParentMacrofilterVariant == null)
                        {
                            return false;
                        }

                        // The port must be among the variant's ports as returned by GetAllPorts,
                        // which is searched linearly.
                        if (!ParentMacrofilterVariant.GetAllPorts().Contains(Port))
                        {
                            return false;
                        }

                        break;
                    }
                    case ProgramElementType.MacrofilterInput:
                    case ProgramElementType.MacrofilterOutput:
                    {
                        // Only the owning macrofilter is checked for macrofilter inputs and
                        // outputs. The check uses the program's Macrofilters list.
                        return ParentMacrofilter.ParentProgram.Macrofilters.Contains(ParentMacrofilter);
                    }
                    case ProgramElementType.Macrofilter:
                    {
                        // The macrofilter is looked up in the Macrofilters list of the program it
                        // points to, so membership is judged relative to its own ParentProgram.
                        return Macrofilter.ParentProgram.Macrofilters.Contains(Macrofilter);
                    }
                    case ProgramElementType.MacrofilterVariant:
                    {
                        // Both tests must pass: the variant must be in its macrofilter, and that
                        // macrofilter must be in the program. This case uses AllMacrofilters,
                        // while the Macrofilter case above uses Macrofilters.
                        return ParentMacrofilter.Variants.Contains(MacrofilterVariant) &&
                               ParentMacrofilter.ParentProgram.AllMacrofilters.Contains(ParentMacrofilter);
                    }
                    default:
                    {
                        break;
                    }
                }

                // This final test applies to every case that broke out of the switch and to all
                // unlisted tags. The element's parent variant must appear among the variants of
                // the program's macrofilters. For example, a filter instance whose variant was
                // removed from its macrofilter gives false here.
                if (ParentMacrofilter != null)
                {
                    return ParentMacrofilter.ParentProgram.AllMacrofilters
                        .SelectMany(macro => macro.Variants)
                        .Contains(ParentMacrofilterVariant);
                }

                // Elements with no parent macrofilter end up here. HMI designer and user type
                // hosts are examples, since every Parent getter gives null for those tags.
                return false;
            }
        }

        /// <summary>
        /// Tags drawn as blocks on a diagram. A MacrofilterVariant object counts as a block only
        /// under the four block tags listed here, never under the MacrofilterVariant tag itself.
        /// </summary>
        public bool IsBlockKind => Type == ProgramElementType.FilterInstance ||
                                   Type == ProgramElementType.CommentBlock ||
                                   Type == ProgramElementType.MacrofilterInputs ||
                                   Type == ProgramElementType.MacrofilterOutputs ||
                                   Type == ProgramElementType.AcquisitionRegister ||
                                   Type == ProgramElementType.ProcessingRegister;

        public bool IsInputPort => InputElementTypes.Contains(Type);

        public bool IsOutputPort => OutputElementTypes.Contains(Type);

        /// <summary>
        /// Covers the input and output lists but not the plain Port tag, so a host made by
        /// CreatePort reports false here even though the Port getter accepts it.
        /// </summary>
        public bool IsPort => IsInputPort || IsOutputPort;

        /// <summary>True when the block the element stands for has ports: a filter or macrofilter with inputs or outputs, a connected queue.</summary>
        public bool AreThereAnyPorts
        {
            // Every tag other than the three below reports false, including CommentBlock and the
            // macrofilter block tags.
            get
            {
                switch (Type)
                {
                    case ProgramElementType.FilterInstance:
                        return FilterInstance.Inputs.Any() || FilterInstance.Outputs.Any();
                    case ProgramElementType.Macrofilter:
                        // For a macrofilter, registers count as ports alongside its inputs and
                        // outputs.
                        return Macrofilter.Inputs.Any() || Macrofilter.Outputs.Any() || Macrofilter.Registers.Any();
                    case ProgramElementType.Queue:
                        // A queue counts only when its port has at least one connection.
                        return QueuePort.Connections.Any();
                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// A global parameter counts unless it is a GlobalParameterPort. The GlobalParameter getter
        /// would throw for other tags, but the &amp;&amp; operator reads it only after Type has
        /// matched.
        /// </summary>
        public bool IsHmiOutput => (Type == ProgramElementType.GlobalParameter && !(GlobalParameter is GlobalParameterPort)) ||
                Type == ProgramElementType.HmiOutput;

        public bool IsConnection =>
            ConnectionElementTypes.Contains(Type);

        /// <summary>
        /// Start-side port kinds: variant inputs, register start ports and start-port properties.
        /// </summary>
        public bool IsMacrofilterInputsBlockPort => IsAnyOf(ProgramElementType.MacrofilterVariantInput, ProgramElementType.RegisterVariantStartPort, ProgramElementType.MacrofilterVariantStartPortProperty); 

        /// <summary>
        /// End-side counterparts of the start-side list: variant outputs, register end ports and
        /// end-port properties.
        /// </summary>
        public bool IsMacrofilterOutputsBlockPort => IsAnyOf(ProgramElementType.MacrofilterVariantOutput, ProgramElementType.RegisterVariantEndPort, ProgramElementType.MacrofilterVariantEndPortProperty);

        public bool IsBlockPort => BlockPortElementTypes.Contains(Type);

        /// <summary>
        /// Called with no arguments, it returns false. Repeated tags in the argument list do no
        /// harm.
        /// </summary>
        public bool IsAnyOf(params ProgramElementType[] types)
        {
            return types.Contains(Type);
        }

        /// <summary>
        /// Every factory goes through this constructor, and only Empty uses the object initializer
        /// instead. A WeakReference is refused, so the host holds the element itself, which Equals
        /// compares by reference.
        /// </summary>
        public ModelElementHost(object @object, MacrofilterInstance macrofilterInstance, ProgramElementType type)
        {
            if (@object is WeakReference)
            {
                throw new ArgumentException("@object cannot be a weak reference");
            }

            Object = @object;
            Type = type;
            MacrofilterInstance = macrofilterInstance;
        }

        #region Factory methods

        /// <summary>
        /// Creates UI model element host of the given output port.
        /// Resulting element type is determined by the class of the port.
        /// </summary>
        /// <param name="output">Output port for which to create ModelElementHost.</param>
        /// <param name="element">Result of the conversion.</param>
        /// <returns>True if the conversion was successful, otherwise false.</returns>
        public static bool TryCreateFromOutput(OutputPort output, MacrofilterInstance macrofilterInstance, out ModelElementHost element)
        {
            if (output == null)
            {
                throw new ArgumentNullException(nameof(output));
            }

            // Branches are tried in order, and any output port not matched falls through to the
            // generic Port tag. A FilterInstanceOutput always gets the FilterInstanceOutput tag
            // here, whatever its filter kind.
            if (output is FilterInstanceOutput fOutput)
            {
                element = CreateFilterInstanceOutput(fOutput, macrofilterInstance);
            }
            else if (output is MacrofilterVariantInput macroInput)
            {
                element = CreateMacrofilterVariantInput(macroInput, macrofilterInstance);
            }
            else if (output is MacrofilterVariantStartPortProperty varNodeProp)
            {
                element = CreateMacrofilterVariantStartPortProperty(varNodeProp, macrofilterInstance);
            }
            else if (output is RegisterVariantStartPort stPort)
            {
                element = CreateRegisterVariantStartPort(stPort, macrofilterInstance);
            }
            else if (output is GlobalParameterBase param)
            {
                // Global parameters are created without an instance, so the instance filter below
                // never discards them.
                element = CreateGlobalParameter(param);
            }
            else if (output is LinkParameterPort linkParamPort)
            {
                element = CreateLinkParameterPort(linkParamPort, macrofilterInstance);
            }
            else
            {
                element = CreatePort(output, macrofilterInstance);
            }

            // Discards a host that is bound to a different instance than the one requested. The
            // host is kept when either side has no instance. When both sides are set, they must
            // compare equal with the != operator.
            if (!element.IsEmpty && macrofilterInstance != null && element.MacrofilterInstance != null && macrofilterInstance != element.MacrofilterInstance)
            {
                element = Empty;
            }

            return !element.IsEmpty;
        }

        /// <summary>
        /// Creates UI model element host of the given input port.
        /// Resulting element type is determined by the class of the port.
        /// </summary>
        /// <param name="input">Input port for which to create ModelElementHost.</param>
        /// <param name="element">Result of the conversion.</param>
        /// <returns>True if the conversion was successful, otherwise false.</returns>
        public static bool TryCreateFromInput(InputPort input, MacrofilterInstance macrofilterInstance, out ModelElementHost element)
        {
            if (input == null)
            {
                throw new ArgumentNullException(nameof(input));
            }

            // Set first so that the out parameter has a value on every path; each branch then
            // overwrites it.
            element = Empty;

            // The expression check must come before the plain FilterInstanceInput branch, because
            // that branch would otherwise take every filter input. Reading FilterType requires the
            // input to have a ParentFilter.
            if (input is FilterInstanceInput instanceInput && instanceInput.ParentFilter.FilterType.FilterKind == FilterKind.ExpressionsFilter)
            {
                element = CreateExpressionInstanceInput(instanceInput, macrofilterInstance);
            }
            else if (input is FilterInstanceInput filterInstanceInput)
            {
                element = CreateFilterInstanceInput(filterInstanceInput, macrofilterInstance);
            }
            else if (input is MacrofilterVariantOutput macroOutput)
            {
                element = CreateMacrofilterVariantOutput(macroOutput, macrofilterInstance);
            }
            else if (input is RegisterVariantEndPort endPort)
            {
                element = CreateRegisterVariantEndPort(endPort, macrofilterInstance);
            }
            else if (input is ExternalInputPort exIn)
            {
                // HMI inputs are hosted without an instance.
                element = CreateHmiInput(exIn);
            }
            else if (input is MacrofilterVariantEndPortProperty varNodeInProp)
            {
                element = CreateMacrofilterVariantEndPortProperty(varNodeInProp, macrofilterInstance);
            }
            else
            {
                // Any input port not matched above gets the generic Port tag, after the same
                // ParentMacro check as the other instance-scoped factories.
                element = CreatePort(input, macrofilterInstance);
            }

            if (!element.IsEmpty && macrofilterInstance != null && element.MacrofilterInstance != null && macrofilterInstance != element.MacrofilterInstance)
            {
                element = Empty;
            }

            return !element.IsEmpty;
        }

        /// <summary>
        /// Creates UI model element host of the given port.
        /// Resulting element type is determined by the class of the port.
        /// </summary>
        /// <param name="port">Port for which to create ModelElementHost.</param>
        /// <param name="element">Result of the conversion.</param>
        /// <returns>True if the conversion was successful, otherwise false.</returns>
        public static bool TryCreateFromPort(Port port, MacrofilterInstance macrofilterInstance, out ModelElementHost element)
        {
            // A null port matches neither pattern and yields Empty with false. TryCreate relies on
            // this when it passes "item as Port".
            if (port is InputPort input)
            {
                return TryCreateFromInput(input, macrofilterInstance, out element);
            }
            if (port is OutputPort output)
            {
                return TryCreateFromOutput(output, macrofilterInstance, out element);
            }

            element = Empty;
            return false;
        }

        /// <summary>
        /// Creates UI model element host of the given port.
        /// Resulting element type is determined by the class of the port.
        /// </summary>
        /// <param name="port">Port for which to create ModelElementHost.</param>
        /// <param name="element">Result of the conversion.</param>
        /// <returns>True if the conversion was successful, otherwise false.</returns>
        public static bool TryCreatePortHost(Port port, MacrofilterInstance macrofilterInstance, MacrofilterVariant variant, out ModelElementHost element)
        {
            // Maps a port to the host of the block that draws it, not to the port itself. The
            // block's variant comes from the variant argument, not from the port. A null variant
            // makes the macrofilter block and register factories throw.
            switch (port)
            {
                case IFilterInstancePort ifip:
                    // Every filter-instance port, input or output, maps to the filter instance
                    // that owns it.
                    element = CreateFilterInstance(ifip.ParentFilter, macrofilterInstance);
                    break;

                // Switch cases are tried in order and the first match wins, so start-port
                // properties are tested before VariantStartPort. For a property, the kind is read
                // through Parent.BasePort.
                case MacrofilterVariantStartPortProperty macroVarStart:
                    // A start port whose base is a macrofilter input belongs to the inputs block.
                    // Any other start port goes to the acquisition register block.
                    if (macroVarStart.Parent.BasePort is MacrofilterInput)
                    {
                        element = CreateMacrofilterInputs(variant, macrofilterInstance);
                    }
                    else
                    {
                        element = CreateAcquisitionRegister(variant, macrofilterInstance);
                    }
                    break;
                case VariantStartPort macroStart:
                    if (macroStart.Parent is MacrofilterInput)
                    {
                        element = CreateMacrofilterInputs(variant, macrofilterInstance);
                    }
                    else
                    {
                        element = CreateAcquisitionRegister(variant, macrofilterInstance);
                    }
                    break;

                case MacrofilterVariantEndPortProperty macroVarEnd:
                    // The end side mirrors the start side: a port whose base is a macrofilter
                    // output belongs to the outputs block, and any other goes to the processing
                    // register block.
                    if (macroVarEnd.BaseVariantPort.Parent is MacrofilterOutput)
                    {
                        element = CreateMacrofilterOutputs(variant, macrofilterInstance);
                    }
                    else
                    {
                        element = CreateProcessingRegister(variant, macrofilterInstance);
                    }
                    break;

                case VariantEndPort macroEnd:
                    if (macroEnd.Parent is MacrofilterOutput)
                    {
                        element = CreateMacrofilterOutputs(variant, macrofilterInstance);
                    }
                    else
                    {
                        element = CreateProcessingRegister(variant, macrofilterInstance);
                    }
                    break;

                default:
                    // Other ports, such as global parameters, queues or HMI ports, have no block
                    // host.
                    element = Empty;
                    break;
            }

            return !element.IsEmpty;
        }

        /// <summary>
        /// Creates a model element host from any item inside the program. This includes all ports, not only @see OutputPort and @see InputPort.
        /// Also, special items, like blocks or macros can be converted to a model element host.
        /// </summary>
        /// <param name="item">Item for which to create ModelElementHost.</param>
        /// <param name="element">Result of the conversion.</param>
        /// <returns>True if the conversion was successful, otherwise false.</returns>
        public static bool TryCreate(object item, MacrofilterInstance macrofilterInstance, out ModelElementHost element)
        {
            // Model objects are tried first, and the item is treated as a port only if none of
            // them matches.
            element = Empty;

            if (item is MacrofilterInput macroInput)
            {
                element = CreateMacrofilterInput(macroInput);
            }
            else if (item is MacrofilterOutput macroOutput)
            {
                element = CreateMacrofilterOutput(macroOutput);
            }
            else if (item is MacrofilterRegister macroRegister)
            {
                element = CreateMacrofilterRegister(macroRegister);
            }
            else if (item is FilterInstance instance)
            {
                element = CreateFilterInstance(instance, macrofilterInstance);
            }
            else if (item is Connection connection)
            {
                // A Connection becomes a ConnectionLine host. Arrows, labels and portals must be
                // created through their own factories.
                element = CreateConnectionLine(connection);
            }
            else if (item is Macrofilter macro)
            {
                element = CreateMacrofilter(macro);
            }
            else if (item is MacrofilterVariant variant)
            {
                element = CreateMacrofilterVariant(variant, macrofilterInstance);
            }
            else if (item is IUIService service)
            {
                // IUIService is the Windows Forms designer service interface, and any
                // implementation of it is hosted as the HMI designer.
                element = CreateHmiDesigner(service);
            }

            if (element.IsEmpty)
            {
                // Non-port items, null included, produce Empty here, so unknown objects simply
                // give false.
                TryCreateFromPort(item as Port, macrofilterInstance, out element);
            }

            // Applies the same instance filter as the other Try methods. Macrofilter, macrofilter
            // member, connection and HMI designer hosts carry no instance, so they always pass.
            if (!element.IsEmpty && element.MacrofilterInstance != null && macrofilterInstance != null && element.MacrofilterInstance != macrofilterInstance)
            {
                element = Empty;
            }
            return !element.IsEmpty;
        
        }

        public static ModelElementHost CreateHmiDesigner(IUIService hmiUIService)
        {
            if (hmiUIService == null)
            {
                throw new ArgumentNullException(nameof(hmiUIService));
            }

            return new ModelElementHost(hmiUIService, null, ProgramElementType.HMIDesigner);
        }

        public static ModelElementHost CreateMacrofilter(Macrofilter macrofilter)
        {
            if (macrofilter == null)
            {
                throw new ArgumentNullException(nameof(macrofilter));
            }

            return new ModelElementHost(macrofilter, null, ProgramElementType.Macrofilter);
        }

        /// <summary>
        /// Unlike most factories, this one requires an instance and skips the ParentMacro
        /// comparison.
        /// </summary>
        public static ModelElementHost CreateMacrofilterVariant(MacrofilterVariant macrofilterVariant, MacrofilterInstance macrofilterInstance)
        {
            if (macrofilterVariant == null)
            {
                throw new ArgumentNullException(nameof(macrofilterVariant));
            }
            if (macrofilterInstance == null)
            {
                throw new ArgumentNullException(nameof(macrofilterInstance));
            }

            return new ModelElementHost(macrofilterVariant, macrofilterInstance, ProgramElementType.MacrofilterVariant);
        }

        /// <summary>
        /// Sections follow the variant rule: an instance is required and no ParentMacro comparison
        /// is made.
        /// </summary>
        public static ModelElementHost CreateMacrofilterVariantSection(MacrofilterVariantSection section, MacrofilterInstance macrofilterInstance)
        {
            if (section == null)
            {
                throw new ArgumentNullException(nameof(section));
            }
            if (macrofilterInstance == null)
            {
                throw new ArgumentNullException(nameof(macrofilterInstance));
            }

            return new ModelElementHost(section, macrofilterInstance, ProgramElementType.MacrofilterVariantSection);
        }

        public static ModelElementHost CreateMacrofilterVariantStartPortProperty(MacrofilterVariantStartPortProperty property, MacrofilterInstance macrofilterInstance)
        {
            if (property == null)
            {
                throw new ArgumentNullException(nameof(property));
            }
            // This is the rule shared by the instance-scoped factories. A null instance skips the
            // check. Otherwise the element's ParentMacro must equal the instance's
            // MacrofilterClass, and a mismatch returns Empty instead of throwing.
            if (macrofilterInstance != null && property.ParentMacro != macrofilterInstance.MacrofilterClass)
            {
                return Empty;
            }

            return new ModelElementHost(property, macrofilterInstance, ProgramElementType.MacrofilterVariantStartPortProperty);
        }

        public static ModelElementHost CreateMacrofilterVariantEndPortProperty(MacrofilterVariantEndPortProperty property, MacrofilterInstance macrofilterInstance)
        {
            if (property == null)
            {
                throw new ArgumentNullException(nameof(property));
            }
            if (macrofilterInstance != null && property.ParentMacro != macrofilterInstance.MacrofilterClass)
            {
                return Empty;
            }

            return new ModelElementHost(property, macrofilterInstance, ProgramElementType.MacrofilterVariantEndPortProperty);
        }

        public static ModelElementHost CreateFilterInstanceInput(FilterInstanceInput input, MacrofilterInstance macrofilterInstance)
        {
            if (input == null)
            {
                throw new ArgumentNullException(nameof(input));
            }
            if (macrofilterInstance != null && input.ParentMacro != macrofilterInstance.MacrofilterClass)
            {
                return Empty;
            }

            return new ModelElementHost(input, macrofilterInstance, ProgramElementType.FilterInstanceInput);
        }

        public static ModelElementHost CreateFilterInstanceOutput(FilterInstanceOutput output, MacrofilterInstance macrofilterInstance)
        {
            if (output == null)
            {
                throw new ArgumentNullException(nameof(output));
            }
            if (macrofilterInstance != null && output.ParentMacro != macrofilterInstance.MacrofilterClass)
            {
                return Empty;
            }

            return new ModelElementHost(output, macrofilterInstance, ProgramElementType.FilterInstanceOutput);
        }

        public static ModelElementHost CreateCommentInstance(FilterInstance instance, MacrofilterInstance macrofilterInstance)
        {
            if (instance == null)
            {
                throw new ArgumentNullException(nameof(instance));
            }
            // The kind check runs before the instance check, so a non-comment filter throws even
            // when the instance would not have matched.
            if (instance.FilterType.FilterKind != FilterKind.CommentBlock)
            {
                throw new ProgramElementTypeException(
                    $"Cannot convert instance of '{instance.FilterType.FilterKind}'" +
                    $" kind to CommentBlock instance.");
            }
            if (macrofilterInstance != null && instance.ParentMacro != macrofilterInstance.MacrofilterClass)
            {
                return Empty;
            }

            return new ModelElementHost(instance, macrofilterInstance, ProgramElementType.CommentBlock);
        }

        /// <summary>
        /// Hosts an output port under the DataConnectionSource tag. The DataSource getter resolves
        /// its label source. FilterInstanceOutput and FilterInstancePort can also read it, and
        /// their as cast gives null when the port is not of that class.
        /// </summary>
        public static ModelElementHost CreateConnectionDataSource(OutputPort port, MacrofilterInstance macrofilterInstance)
        {
            if (port == null)
            {
                throw new ArgumentNullException(nameof(port));
            }
            if (macrofilterInstance != null && port.ParentMacro != macrofilterInstance.MacrofilterClass)
            {
                return Empty;
            }

            return new ModelElementHost(port, macrofilterInstance, ProgramElementType.DataConnectionSource);
        }

        public static ModelElementHost CreateConnectionLabel(Connection connection, MacrofilterInstance macrofilterInstance)
        {
            if (connection == null)
            {
                throw new ArgumentNullException(nameof(connection));
            }
            // A connection that is no longer part of the program gives Empty rather than a host.
            if (!connection.IsPartOfProgram)
            {
                return Empty;
            }
            // The owning macrofilter is taken from the source port, falling back to the
            // destination port when the source's ParentMacro is null.
            if (macrofilterInstance != null &&
                (connection.SourcePort.ParentMacro ?? connection.DestinationPort.ParentMacro) != macrofilterInstance.MacrofilterClass)
            {
                return Empty;
            }

            return new ModelElementHost(connection, macrofilterInstance, ProgramElementType.ConnectionLabel);
        }

        public static ModelElementHost CreateParameterPortal(Connection connection, MacrofilterInstance macrofilterInstance)
        {
            if (connection == null)
            {
                throw new ArgumentNullException(nameof(connection));
            }
            if (!connection.IsPartOfProgram)
            {
                return Empty;
            }
            // Portals are matched only against the destination port's macrofilter.
            if (macrofilterInstance != null && connection.DestinationPort.ParentMacro != macrofilterInstance.MacrofilterClass)
            {
                return Empty;
            }

            return new ModelElementHost(connection, macrofilterInstance, ProgramElementType.ParameterPortal);
        }

        /// <summary>
        /// The instance is stored as given, with no ParentMacro comparison.
        /// </summary>
        public static ModelElementHost CreateLinkParameterPort(LinkParameterPort port, MacrofilterInstance macrofilterInstance)
        {
            if (port == null)
            {
                throw new ArgumentNullException(nameof(port));
            }

            return new ModelElementHost(port, macrofilterInstance, ProgramElementType.LinkParameterPort);
        }


        public static ModelElementHost CreateRegisterVariantStartPort(RegisterVariantStartPort registerStartPort, MacrofilterInstance macrofilterInstance)
        {
            if (registerStartPort == null)
            {
                throw new ArgumentNullException(nameof(registerStartPort));
            }
            if (macrofilterInstance != null && registerStartPort.ParentMacro != macrofilterInstance.MacrofilterClass)
            {
                return Empty;
            }

            return new ModelElementHost(registerStartPort, macrofilterInstance, ProgramElementType.RegisterVariantStartPort);
        }

        public static ModelElementHost CreateRegisterVariantEndPort(RegisterVariantEndPort registerEndPort, MacrofilterInstance macrofilterInstance)
        {
            if (registerEndPort == null)
            {
                throw new ArgumentNullException(nameof(registerEndPort));
            }
            if (macrofilterInstance != null && registerEndPort.ParentMacro != macrofilterInstance.MacrofilterClass)
            {
                return Empty;
            }

            return new ModelElementHost(registerEndPort, macrofilterInstance, ProgramElementType.RegisterVariantEndPort);
        }

        /// <summary>
        /// Macrofilter inputs, outputs and registers are hosted with no instance, so the Try
        /// methods' instance filter never discards them.
        /// </summary>
        public static ModelElementHost CreateMacrofilterInput(MacrofilterInput input)
        {
            if (input == null)
            {
                throw new ArgumentNullException(nameof(input));
            }

            return new ModelElementHost(input, null, ProgramElementType.MacrofilterInput);
        }

        public static ModelElementHost CreateMacrofilterOutput(MacrofilterOutput output)
        {
            if (output == null)
            {
                throw new ArgumentNullException(nameof(output));
            }

            return new ModelElementHost(output, null, ProgramElementType.MacrofilterOutput);
        }

        public static ModelElementHost CreateMacrofilterRegister(MacrofilterRegister register)
        {
            if (register == null)
            {
                throw new ArgumentNullException(nameof(register));
            }

            return new ModelElementHost(register, null, ProgramElementType.MacrofilterRegister);
        }

        public static ModelElementHost CreateMacrofilterVariantInput(MacrofilterVariantInput input, MacrofilterInstance macrofilterInstance)
        {
            if (input == null)
            {
                throw new ArgumentNullException(nameof(input));
            }
            if (macrofilterInstance != null && input.ParentMacro != macrofilterInstance.MacrofilterClass)
            {
                return Empty;
            }

            return new ModelElementHost(input, macrofilterInstance, ProgramElementType.MacrofilterVariantInput);
        }

        public static ModelElementHost CreateMacrofilterVariantOutput(MacrofilterVariantOutput output, MacrofilterInstance macrofilterInstance)
        {
            if (output == null)
            {
                throw new ArgumentNullException(nameof(output));
            }
            if (macrofilterInstance != null && output.ParentMacro != macrofilterInstance.MacrofilterClass)
            {
                return Empty;
            }

            return new ModelElementHost(output, macrofilterInstance, ProgramElementType.MacrofilterVariantOutput);
        }

        public static ModelElementHost CreateFilterInstance(FilterInstance instance, MacrofilterInstance macrofilterInstance)
        {
            if (instance == null)
            {
                throw new ArgumentNullException(nameof(instance));
            }
            if (macrofilterInstance != null && instance.ParentMacro != macrofilterInstance.MacrofilterClass)
            {
                return Empty;
            }

            return new ModelElementHost(instance, macrofilterInstance, ProgramElementType.FilterInstance);
        }

        public static ModelElementHost CreateExpressionInstanceInput(FilterInstanceInput input, MacrofilterInstance macrofilterInstance)
        {
            if (input == null)
            {
                throw new ArgumentNullException(nameof(input));
            }
            // The filter kind is checked before the instance, so a non-expression input always
            // throws.
            if (input.ParentFilter.FilterType.FilterKind != FilterKind.ExpressionsFilter)
            {
                throw new ProgramElementTypeException(
                    "Cannot convert non-expression filter instance input to an expression input.");
            }
            if (macrofilterInstance != null && input.ParentMacro != macrofilterInstance.MacrofilterClass)
            {
                return Empty;
            }

            return new ModelElementHost(input, macrofilterInstance, ProgramElementType.ExpressionInstanceInput);
        }

        public static ModelElementHost CreateExpressionInstanceOutput(FilterInstanceOutput output, MacrofilterInstance macrofilterInstance)
        {
            if (output == null)
            {
                throw new ArgumentNullException(nameof(output));
            }
            // This is the same ordering as for expression inputs: the filter kind is checked first
            // and throws, then the instance mismatch gives Empty.
            if (output.ParentFilter.FilterType.FilterKind != FilterKind.ExpressionsFilter)
            {
                throw new ProgramElementTypeException(
                    "Cannot convert non-expression filter instance output to an expression output.");
            }
            if (macrofilterInstance != null && output.ParentMacro != macrofilterInstance.MacrofilterClass)
            {
                return Empty;
            }

            return new ModelElementHost(output, macrofilterInstance, ProgramElementType.ExpressionInstanceOutput);
        }

        public static ModelElementHost CreateExpressionRepoItem(ExpressionRepoItem expression)
        {
            if (expression == null)
            {
                throw new ArgumentNullException(nameof(expression));
            }

            return new ModelElementHost(expression, null, ProgramElementType.ExpressionRepoItem);
        }

        /// <summary>
        /// One variant object can be wrapped as MacrofilterInputs, MacrofilterOutputs,
        /// AcquisitionRegister or ProcessingRegister. Equality includes Type, so these four hosts
        /// of one variant are unequal to each other and to a MacrofilterVariant host.
        /// </summary>
        public static ModelElementHost CreateMacrofilterInputs(MacrofilterVariant macrofilterVariant, MacrofilterInstance macrofilterInstance)
        {
            if (macrofilterVariant == null)
            {
                throw new ArgumentNullException(nameof(macrofilterVariant));
            }
            if (macrofilterInstance != null && macrofilterVariant.ParentMacro != macrofilterInstance.MacrofilterClass)
            {
                return Empty;
            }

            return new ModelElementHost(macrofilterVariant, macrofilterInstance, ProgramElementType.MacrofilterInputs);
        }

        public static ModelElementHost CreateMacrofilterOutputs(MacrofilterVariant macrofilterVariant, MacrofilterInstance macrofilterInstance)
        {
            if (macrofilterVariant == null)
            {
                throw new ArgumentNullException(nameof(macrofilterVariant));
            }
            if (macrofilterInstance != null && macrofilterVariant.ParentMacro != macrofilterInstance.MacrofilterClass)
            {
                return Empty;
            }

            return new ModelElementHost(macrofilterVariant, macrofilterInstance, ProgramElementType.MacrofilterOutputs);
        }

        /// <summary>
        /// Arrow and line hosts can wrap the same connection and differ only in their tag, so they
        /// are unequal.
        /// </summary>
        public static ModelElementHost CreateConnectionArrow(Connection connection)
        {
            if (connection == null)
            {
                throw new ArgumentNullException(nameof(connection));
            }

            return new ModelElementHost(connection, null, ProgramElementType.ConnectionArrow);
        }

        public static ModelElementHost CreateConnectionLine(Connection connection)
        {
            if (connection == null)
            {
                throw new ArgumentNullException(nameof(connection));
            }

            return new ModelElementHost(connection, null, ProgramElementType.ConnectionLine);
        }

        /// <summary>
        /// Wraps an output port so that it stands for the fan of its connections. The Connections
        /// and ConnectionSourcePort getters derive their results from this port.
        /// </summary>
        public static ModelElementHost CreateConnectionsRoot(OutputPort output)
        {
            if (output == null)
            {
                throw new ArgumentNullException(nameof(output));
            }

            return new ModelElementHost(output, null, ProgramElementType.ConnectionsRoot);
        }

        public static ModelElementHost CreateGlobalParameter(GlobalParameterBase port)
        {
            if (port == null)
            {
                throw new ArgumentNullException(nameof(port));
            }

            return new ModelElementHost(port, null, ProgramElementType.GlobalParameter);
        }

        public static ModelElementHost CreateQueue(QueuePort port)
        {
            if (port == null)
            {
                throw new ArgumentNullException(nameof(port));
            }

            return new ModelElementHost(port, null, ProgramElementType.Queue);
        }

        public static ModelElementHost CreateHmiInput(ExternalInputPort port)
        {
            if (port == null)
            {
                throw new ArgumentNullException(nameof(port));
            }

            return new ModelElementHost(port, null, ProgramElementType.HmiInput);
        }

        public static ModelElementHost CreateHmiOutput(IGlobalParameterConnector port)
        {
            if (port == null)
            {
                throw new ArgumentNullException(nameof(port));
            }

            return new ModelElementHost(port, null, ProgramElementType.HmiOutput);
        }

        /// <summary>
        /// Wraps an output port whose ExternalInputPort destinations the ExternalInputs getter
        /// lists.
        /// </summary>
        public static ModelElementHost CreateExternalInputCollection(OutputPort output)
        {
            if (output == null)
            {
                throw new ArgumentNullException(nameof(output));
            }

            return new ModelElementHost(output, null, ProgramElementType.ExternalInputs);
        }

        /// <summary>
        /// Fallback tag for ports with no specific tag. Only the Port getter accepts it, and IsPort
        /// reports false for it.
        /// </summary>
        public static ModelElementHost CreatePort(Port port, MacrofilterInstance macrofilterInstance)
        {
            if (port == null)
            {
                throw new ArgumentNullException(nameof(port));
            }
            if (macrofilterInstance != null && port.ParentMacro != macrofilterInstance.MacrofilterClass)
            {
                return Empty;
            }

            return new ModelElementHost(port, macrofilterInstance, ProgramElementType.Port);
        }

        public static ModelElementHost CreateUserType(UserType port)
        {
            if (port == null)
            {
                throw new ArgumentNullException(nameof(port));
            }

            return new ModelElementHost(port, null, ProgramElementType.UserType);
        }

        /// <summary>
        /// The processing and acquisition register blocks wrap the variant and use the same
        /// ParentMacro check as the inputs and outputs blocks.
        /// </summary>
        public static ModelElementHost CreateProcessingRegister(MacrofilterVariant variant, MacrofilterInstance macrofilterInstance)
        {
            if (variant == null)
            {
                throw new ArgumentNullException(nameof(variant));
            }
            if (macrofilterInstance != null && variant.ParentMacro != macrofilterInstance.MacrofilterClass)
            {
                return Empty;
            }

            return new ModelElementHost(variant, macrofilterInstance, ProgramElementType.ProcessingRegister);
        }

        public static ModelElementHost CreateAcquisitionRegister(MacrofilterVariant variant, MacrofilterInstance macrofilterInstance)
        {
            if (variant == null)
            {
                throw new ArgumentNullException(nameof(variant));
            }
            if (macrofilterInstance != null && variant.ParentMacro != macrofilterInstance.MacrofilterClass)
            {
                return Empty;
            }

            return new ModelElementHost(variant, macrofilterInstance, ProgramElementType.AcquisitionRegister);
        }



        #endregion Factory methods

        #region Extraction methods

        /// <summary>
        /// Returns the hosted object as T.
        /// Throws ProgramElementTypeException if the ModelElementHost is not of the specified type.
        /// </summary>
        private T Extract<T>(ProgramElementType type) where T : class
        {
            // A tag mismatch throws. A matching tag with an object of another class gives null
            // from the as cast rather than an exception.
            if (Type != type)
            {
                throw new ProgramElementTypeException(typeof(T), Type);
            }

            return Object as T;
        }

        /// <summary>
        /// Returns the hosted object as T.
        /// Throws ProgramElementTypeException if the ModelElementHost is not of any of the specified types.
        /// </summary>
        private T Extract<T>(params ProgramElementType[] types) where T : class
        {
            // The lambda below cannot capture this inside a struct member, so Type is copied into
            // a local first.
            var lambdaType = Type;

            // Throws when none of the listed tags matches, so an empty list always throws.
            if (types.All(t => lambdaType != t))
            {
                throw new ProgramElementTypeException(typeof(T), Type);
            }

            return Object as T;
        }

        public Port Port => Extract<Port>(PortElementTypes);

        public GlobalParameterBase GlobalParameter => Extract<GlobalParameterBase>(ProgramElementType.GlobalParameter);
        public UserType UserType => Extract<UserType>(ProgramElementType.UserType);
        public LinkParameterPort LinkParameterPort => Extract<LinkParameterPort>(ProgramElementType.LinkParameterPort);
        public RegisterVariantStartPort RegisterVariantStartPort => Extract<RegisterVariantStartPort>(ProgramElementType.RegisterVariantStartPort);
        public RegisterVariantEndPort RegisterVariantEndPort => Extract<RegisterVariantEndPort>(ProgramElementType.RegisterVariantEndPort);

        public MacrofilterInput MacrofilterInput => Extract<MacrofilterInput>(ProgramElementType.MacrofilterInput);

        public MacrofilterOutput MacrofilterOutput => Extract<MacrofilterOutput>(ProgramElementType.MacrofilterOutput);

        public MacrofilterRegister MacrofilterRegister => Extract<MacrofilterRegister>(ProgramElementType.MacrofilterRegister);

        public MacrofilterVariantInput MacrofilterVariantInput => Extract<MacrofilterVariantInput>(ProgramElementType.MacrofilterVariantInput);

        public MacrofilterVariantOutput MacrofilterVariantOutput => Extract<MacrofilterVariantOutput>(ProgramElementType.MacrofilterVariantOutput);

        /// <summary>
        /// CommentBlock hosts can be read through this getter as well as FilterInstance hosts.
        /// </summary>
        public FilterInstance FilterInstance => Extract<FilterInstance>(ProgramElementType.FilterInstance, ProgramElementType.CommentBlock);

        public QueuePort QueuePort => Extract<QueuePort>(ProgramElementType.Queue);

        /// <summary>
        /// Accepts input, output and data-source tags. For a data source whose port does not
        /// implement IFilterInstancePort, the cast gives null.
        /// </summary>
        public IFilterInstancePort FilterInstancePort => Extract<IFilterInstancePort>(
                ProgramElementType.FilterInstanceInput,
                ProgramElementType.ExpressionInstanceInput,
                ProgramElementType.FilterInstanceOutput,
                ProgramElementType.ExpressionInstanceOutput,
                ProgramElementType.DataConnectionSource);

        public FilterInstanceInput FilterInstanceInput => Extract<FilterInstanceInput>(
            ProgramElementType.FilterInstanceInput,
            ProgramElementType.ExpressionInstanceInput);

        public FilterInstanceOutput FilterInstanceOutput => Extract<FilterInstanceOutput>(
            ProgramElementType.FilterInstanceOutput,
            ProgramElementType.ExpressionInstanceOutput, 
            ProgramElementType.DataConnectionSource);

        public ExpressionInput ExpressionInput
        {
            get
            {
                // Throws unless the tag is FilterInstanceInput or ExpressionInstanceInput. Because
                // only the filter kind is checked next, a FilterInstanceInput-tagged input of an
                // expression filter also passes.
                var fInput = FilterInstanceInput;

                if (fInput.ParentFilter.FilterType.FilterKind != FilterKind.ExpressionsFilter)
                {
                    throw new ProgramElementTypeException("Cannot get expression input from non-expression filter instance.");
                }

                // Gives null when the input's InputType is not an ExpressionInput.
                return fInput.InputType as ExpressionInput;
            }
        }

        public ExpressionOutput ExpressionOutput
        {
            get
            {
                // Accepts the output, expression output and data-source tags. A data source that
                // is not a FilterInstanceOutput gives null here, and the next line then throws a
                // NullReferenceException.
                var fOutput = FilterInstanceOutput;

                if (fOutput.ParentFilter.FilterType.FilterKind != FilterKind.ExpressionsFilter)
                {
                    throw new ProgramElementTypeException("Cannot get expression output from non-expression filter instance.");
                }

                return fOutput.OutputType as ExpressionOutput;
            }
        }

        public ExpressionRepoItem ExpressionRepoItem => Extract<ExpressionRepoItem>(ProgramElementType.ExpressionRepoItem);

        public IGlobalParameterConnector HmiOutput => Extract<IGlobalParameterConnector>(ProgramElementType.HmiOutput);

        public ExternalInputPort HmiInput => Extract<ExternalInputPort>(ProgramElementType.HmiInput);

        /// <summary>
        /// Throws unless the tag is DataConnectionSource. Resolving the label source is left to
        /// DataSourceHelper.
        /// </summary>
        public ILabelablePort DataSource => DataSourceHelper.GetLabelSource(Extract<OutputPort>(ProgramElementType.DataConnectionSource));

        /// <summary>
        /// For any tag other than ConnectionLabel, this returns null instead of throwing.
        /// </summary>
        public ILabelablePort LabelablePort  => Type == ProgramElementType.ConnectionLabel
                        ? DataSourceHelper.GetLabelSource(LabeledConnectionSource)
                        : null;

        /// <summary>
        /// Throws unless the tag is ConnectionLabel, then gives the labelled connection's source
        /// port.
        /// </summary>
        public OutputPort LabeledConnectionSource => Extract<Connection>(ProgramElementType.ConnectionLabel).SourcePort;

        public Connection ConnectionLabel => Extract<Connection>(ProgramElementType.ConnectionLabel);

        /// <summary>
        /// Accepts only the FilterInstance tag, not CommentBlock, and then also requires the filter
        /// kind to be CommentBlock.
        /// </summary>
        public FilterInstance CommentInstance
        {
            get
            {
                var instance = Extract<FilterInstance>(ProgramElementType.FilterInstance);

                if (instance.FilterType.FilterKind != FilterKind.CommentBlock)
                {
                    throw new ProgramElementTypeException(
                        $"Cannot convert instance of '{instance.FilterType.FilterKind}'" +
                        $" kind to CommentBlock instance.");
                }

                return instance;
            }
        }

        public Macrofilter Macrofilter => Extract<Macrofilter>(ProgramElementType.Macrofilter);

        public MacrofilterVariant MacrofilterVariant => Extract<MacrofilterVariant>(ProgramElementType.MacrofilterVariant);

        public MacrofilterVariantSection MacrofilterVariantSection => Extract<MacrofilterVariantSection>(ProgramElementType.MacrofilterVariantSection);

        public OutputPort ConnectionSourcePort
        {
            get
            {
                switch (Type)
                {
                    case ProgramElementType.ConnectionsRoot:

                        // For a root, gives the source of the first connection left after the
                        // Connections filter, or null when none remain.
                        return Connections.FirstOrDefault()?.SourcePort;

                    case ProgramElementType.ConnectionArrow:
                    case ProgramElementType.ConnectionLine:
                    case ProgramElementType.ConnectionLabel:
                    case ProgramElementType.ParameterPortal:

                        // The four connection tags use the wrapped connection directly. Any other
                        // tag throws below.
                        return Connection.SourcePort;

                    default:

                        throw new ProgramElementTypeException(
                            $"Cannot extract source port from {Type} element");
                }
            }
        }

        public Connection Connection => Extract<Connection>(
            ProgramElementType.ConnectionArrow,
            ProgramElementType.ConnectionLine,
            ProgramElementType.ConnectionLabel,
            ProgramElementType.ParameterPortal);

        /// <summary>
        /// Keeps connections that do not use a label and whose destination is not an internal
        /// filter instance input; destinations of other classes are kept. For example, a port with
        /// three connections, one labelled and one into an internal input, gives a list of one. The
        /// list is built anew on each read and is null when the port's Connections is null.
        /// </summary>
        public System.Collections.Generic.List<Connection> Connections => Extract<OutputPort>(ProgramElementType.ConnectionsRoot)
                    .Connections?.Where(c => !c.IsUsingLabel && !((c.DestinationPort as FilterInstanceInput)?.IsInternal ?? false)).ToList();

        /// <summary>
        /// Destinations that are not ExternalInputPort are dropped. Unlike Connections, there is no
        /// null check on the port's Connections.
        /// </summary>
        public System.Collections.Generic.List<ExternalInputPort> ExternalInputs =>
            Extract<OutputPort>(ProgramElementType.ExternalInputs).Connections.Select(c => c.DestinationPort).OfType<ExternalInputPort>().ToList();

        /// <summary>
        /// Matches exactly the tags that InputsContainer accepts, so callers can test it first and
        /// avoid the exception.
        /// </summary>
        public bool IsInputsContainer => Type == ProgramElementType.FilterInstance || Type == ProgramElementType.MacrofilterOutputs || Type == ProgramElementType.ProcessingRegister;

        /// <summary>
        /// The wrapped object is a FilterInstance or a MacrofilterVariant. The as cast gives null
        /// if that object does not implement the interface.
        /// </summary>
        public IGarmetraInputsContainer InputsContainer => Extract<IGarmetraInputsContainer>(ProgramElementType.FilterInstance, ProgramElementType.MacrofilterOutputs, ProgramElementType.ProcessingRegister);

        /// <summary>
        /// Finds the variant that contains the element, or returns null when there is none.
        /// </summary>
        public MacrofilterVariant ParentMacrofilterVariant
        {
            get
            {
                switch (Type)
                {
                    case ProgramElementType.FilterInstance:
                    case ProgramElementType.CommentBlock:
                        // Filters in an initialize section report no variant, which
                        // IsInCurrentProgram turns into false.
                        return FilterInstance.ParentSection.IsInitialize ? null : FilterInstance.ParentVariant;
                    case ProgramElementType.ConnectionArrow:
                    case ProgramElementType.ConnectionLine:
                    case ProgramElementType.ConnectionLabel:
                        // Prefers the destination's section and uses the source's when the
                        // destination or its section is missing. A section without a parent
                        // variant gives null.
                        var connectionSection = Connection?.DestinationPort?.ParentMacroSection ?? Connection?.SourcePort?.ParentMacroSection;
                        if (connectionSection != null && connectionSection.HasParentVariant)
                        {
                            return connectionSection.ParentVariant;
                        }
                        return null;
                    case ProgramElementType.ParameterPortal:
                        {
                            // Portals look only at the destination side, matching
                            // CreateParameterPortal.
                            if (Connection.DestinationPort.ParentMacroSection?.HasParentVariant != true)
                            {
                                return null;
                            }
                            return Connection.DestinationPort.ParentMacroSection.ParentVariant;
                        }
                    case ProgramElementType.ConnectionsRoot:
                        // Takes the first connection, in list order, whose section has a parent
                        // variant. Reading Connections is allowed because this case already
                        // guarantees the ConnectionsRoot tag.
                        return Connections.Select(c => c.DestinationPort?.ParentMacroSection ??
                                                       c.SourcePort?.ParentMacroSection)
                            .Where(section => section != null && section.HasParentVariant)
                            .Select(section => section.ParentVariant)
                            .FirstOrDefault();
                    case ProgramElementType.MacrofilterInputs:
                    case ProgramElementType.MacrofilterOutputs:
                    case ProgramElementType.AcquisitionRegister:
                    case ProgramElementType.ProcessingRegister:
                        // The four block tags wrap the variant itself, so it is returned directly.
                        return Extract<MacrofilterVariant>(
                            ProgramElementType.MacrofilterInputs,
                            ProgramElementType.MacrofilterOutputs,
                            ProgramElementType.AcquisitionRegister,
                            ProgramElementType.ProcessingRegister);
                    case ProgramElementType.MacrofilterVariantEndPortProperty:
                        return MacrofilterVariantEndPortProperty.ParentMacroVariant;
                    case ProgramElementType.RegisterVariantEndPort:
                        return RegisterVariantEndPort.ParentMacroVariant;
                    case ProgramElementType.MacrofilterInput:
                    case ProgramElementType.MacrofilterOutput:
                    case ProgramElementType.HmiOutput:
                        return null;
                    case ProgramElementType.MacrofilterVariantOutput:
                        return MacrofilterVariantOutput.ParentMacroVariant;
                    default:
                        // Only filter and expression instance ports return a section from
                        // ParentMacrofilterSection. Other ports that reach this branch, such as
                        // register start ports or macrofilter variant inputs, get null.
                        if (IsPort && ParentMacrofilterSection != null && ParentMacrofilterSection.HasParentVariant)
                        {
                            return ParentMacrofilterSection.ParentVariant;
                        }
                        return null;
                }
            }   
        }

        /// <summary>
        /// Finds the owning macrofilter from the wrapped object's own ParentMacro where the tag
        /// allows it. Otherwise it goes through the port, then the parent variant, then the
        /// section.
        /// </summary>
        public Macrofilter ParentMacrofilter
        {
            get
            {
                switch (Type)
                {
                    case ProgramElementType.MacrofilterInput:
                        return MacrofilterInput.ParentMacro;
                    case ProgramElementType.MacrofilterOutput:
                        return MacrofilterOutput.ParentMacro;
                    case ProgramElementType.MacrofilterRegister:
                        return MacrofilterRegister.ParentMacro;
                    case ProgramElementType.MacrofilterVariant:
                        return MacrofilterVariant.ParentMacro;
                    case ProgramElementType.RegisterVariantStartPort:
                        return RegisterVariantStartPort.ParentMacro;
                    case ProgramElementType.RegisterVariantEndPort:
                        return RegisterVariantEndPort.ParentMacro;
                    case ProgramElementType.MacrofilterVariantInput:
                        return MacrofilterVariantInput.ParentMacro;
                    case ProgramElementType.MacrofilterVariantOutput:
                        return MacrofilterVariantOutput.ParentMacro;
                    case ProgramElementType.MacrofilterVariantStartPortProperty:
                        return MacrofilterVariantStartPortProperty.ParentMacro;
                    case ProgramElementType.MacrofilterVariantEndPortProperty:
                        return MacrofilterVariantEndPortProperty.ParentMacro;
                    case ProgramElementType.FilterInstance:
                        return FilterInstance.ParentMacro;
                    case ProgramElementType.MacrofilterVariantSection:
                        return MacrofilterVariantSection.ParentMacro;
                    case ProgramElementType.CommentBlock:
                        return CommentInstance.ParentMacro;
                    default:
                        // Reading Port cannot throw here, since every tag for which IsPort holds
                        // is in PortElementTypes.
                        if(IsPort && this.Port != null)
                        {
                            return this.Port.ParentMacro;
                        }
                        // Connection and block tags reach their macrofilter through the variant.
                        // When the variant is null, the section is used, which is non-null only
                        // for filter instance and filter port tags.
                        return ParentMacrofilterVariant?.ParentMacro ?? ParentMacrofilterSection?.ParentMacro;
                }
            }
        }

        /// <summary>
        /// Only filter instances and their ports have a section here. CommentBlock hosts and all
        /// other tags get null.
        /// </summary>
        public MacrofilterVariantSection ParentMacrofilterSection
        {
            get
            {
                switch (Type)
                {
                    case ProgramElementType.FilterInstance:
                        return FilterInstance.ParentSection;
                    case ProgramElementType.FilterInstanceInput:
                    case ProgramElementType.ExpressionInstanceInput:
                        return FilterInstanceInput.ParentMacroSection;
                    case ProgramElementType.FilterInstanceOutput:
                    case ProgramElementType.ExpressionInstanceOutput:
                        return FilterInstanceOutput.ParentMacroSection;
                    default:
                        return null;
                }
            }
        }

        public MacrofilterVariantStartPortProperty MacrofilterVariantStartPortProperty
            => Extract<MacrofilterVariantStartPortProperty>(ProgramElementType.MacrofilterVariantStartPortProperty);
        public MacrofilterVariantEndPortProperty MacrofilterVariantEndPortProperty
            => Extract<MacrofilterVariantEndPortProperty>(ProgramElementType.MacrofilterVariantEndPortProperty);

        #endregion Extraction methods

        #region Equatable contract

        public override bool Equals(object obj)
        {
            // Boxed values of any other type are never equal.
            return obj is ModelElementHost host && Equals(host);
        }

        public bool Equals(ModelElementHost other)
        {
            // Object is typed as object, so == compares references even when the element class
            // overloads equality. MacrofilterInstance is ignored, so hosts of one element seen
            // through different instances are equal.
            return Type == other.Type && Object == other.Object;
        }

        public override int GetHashCode()
        {
            // Hashes only the tag. This stays consistent with Equals because equal hosts always
            // share a Type, but all hosts of one tag share a hash value.
            return Type.GetHashCode();
        }

        public static bool operator ==(ModelElementHost lhs, ModelElementHost rhs) => lhs.Equals(rhs);
        public static bool operator !=(ModelElementHost lhs, ModelElementHost rhs) => !lhs.Equals(rhs);

        #endregion Equatable contract

        #region Debugger Visualization

        public string ToDebugDisplay()
        {
            // Used by the DebuggerDisplay attribute, where nq shows it without quotes. For a
            // filter host it reads "FilterInstance: " followed by the object's ToString text, or
            // "null".
            return $"{Type}: {Object?.ToString() ?? "null"}";
        }

        public override string ToString()
        {
            // Returns fixed text; the detailed view comes from ToDebugDisplay.
            return "ModelElementHost";
        }

        #endregion Debugger Visualization
    }
}
