/*
 * Static helpers that work out names, types, labels and candidate data sources for ports in the
 * program model. Label handling runs through a chain of steps: TryGetLabelSource maps a port to
 * its labelable source, and GetOutputs maps that source to its outputs. The macrofilter variants
 * containing those outputs are then searched by ContainsLabel, which looks for a case-insensitive
 * name clash among labeled ports. CanLabelPort and CreateUniqueLabelName build on that scan to
 * validate a proposed label or to generate a free one. The two GetDataSources methods list, in a
 * fixed order, the outputs that an instance input or a variant end port may connect to.
 */
using WelreVio.Expressions;
using WelreVio.Program;
using ZENLEVIO.Common;
using System;
using System.Collections.Generic;
using System.Linq;

namespace WelreVio
{
    public static class DataSourceHelper
    {
        /// <summary>
        /// Only Port, VariantableStartPort and MacrofilterRegister are read; any other labelable
        /// port, or one with no data type, yields an empty string. The name and the type's array
        /// flag are passed to ProgramModel.CreatePortName.
        /// </summary>
        public static string CreateLabelName(ILabelablePort port)
        {
            string LabelBaseName = string.Empty;
            PinDataType LabelType = null;
			if (port is Port)
			{
				LabelBaseName = ((Port)port).Name;
				LabelType = ((Port)port).DataType;
			}
			else if (port is VariantableStartPort)
			{
				LabelBaseName = ((VariantableStartPort)port).Name;
				LabelType = ((VariantableStartPort)port).DataType;
			}
			else if (port is MacrofilterRegister)
			{
				LabelBaseName = ((MacrofilterRegister)port).Name;
				LabelType = ((MacrofilterRegister)port).DataType;
			}
            if (LabelType != null)
            {
                return ProgramModel.CreatePortName(LabelBaseName, LabelType.IsArray, true);
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Returns null when GetLabeledPortDetails does not recognise the port's concrete type.
        /// </summary>
        public static PinDataType GetPortType(this ILabelablePort port)
        {
            if (GetLabeledPortDetails(port, out string name, out PinDataType type))
            {
                return type;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Yields the port that carries the labeled value, and possibly an extra fork output.
        /// Unsupported port types throw ApplicationException rather than yielding nothing. An
        /// OutputPort is returned as is and ends the sequence, so ownerMacro is only set and used
        /// for the other three cases.
        /// </summary>
        public static IEnumerable<OutputPort> GetOutputs(this ILabelablePort port)
        {
            if (port == null) throw new ArgumentNullException(nameof(port));
            Macrofilter ownerMacro;
            switch (port)
            {
                case OutputPort outputPort:
                    yield return outputPort;
                    yield break;
                case MacrofilterInput macrofilterInput:
                    yield return macrofilterInput.Port;
                    ownerMacro = macrofilterInput.ParentMacro;
                    break;
                case MacrofilterRegister register:
                    yield return register.StartPort.Port;
                    ownerMacro = register.ParentMacro;
                    break;
                case MacrofilterStartPortProperty property:
                    yield return property.Port;
                    ownerMacro = property.ParentMacro;
                    break;
                default:
                    throw new ApplicationException($"Cannot get outputs from {port.GetType()} port.");
            }
            // Forked port extra support
            if (port is IForkablePort inputPort && ownerMacro.Fork == inputPort && ownerMacro.Structure == MacroStructure.VariantStep &&
                ownerMacro.HasVariant(VariantLabel.Nil) && ownerMacro.Variants.Count > 1)
            {
                // This is added only when the input is the owner's fork, the macro is a
                // VariantStep, a Nil variant exists and there is more than one variant. In that
                // case callers get both the fork port and this counterpart.
                yield return ownerMacro.ForkWithDroppedNullability;
            }
        }

        /// <summary>
        /// Checks Port, MacrofilterInput, MacrofilterRegister and MacrofilterStartPortProperty in
        /// that order. When none matches it returns false, with name empty and type null.
        /// </summary>
        public static bool GetLabeledPortDetails(ILabelablePort labelablePort, out string name, out PinDataType type)
        {
            name = string.Empty;
            type = null;
            if (labelablePort is Port)
            {
                name = (labelablePort as Port).Name;
                type = (labelablePort as Port).DataType;
                return true;
            }
            else if (labelablePort is MacrofilterInput)
            {
                name = (labelablePort as MacrofilterInput).Name;
                type = (labelablePort as MacrofilterInput).DataType;
                return true;
            }
            else if (labelablePort is MacrofilterRegister)
            {
                name = (labelablePort as MacrofilterRegister).Name;
                type = (labelablePort as MacrofilterRegister).DataType;
                return true;
            }
            else if (labelablePort is MacrofilterStartPortProperty)
            {
                name = (labelablePort as MacrofilterStartPortProperty).Name;
                type = (labelablePort as MacrofilterStartPortProperty).DataType;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Scans the macro's inputs, registers and start port properties, plus the outputs of every
        /// instance in InstancesWithInitialization of the given variants. The macro is taken from
        /// the first variant. validHolder is skipped, so a port checking its own current label does
        /// not clash with itself. Matching ignores case, so 'Image' and 'image' collide.
        /// </summary>
        public static bool ContainsLabel(this IEnumerable<MacrofilterVariant> variants, string name, ILabelablePort validHolder = null)
        {
            // An empty sequence has no macro to inspect, so no label counts as in use.
            if (!variants.Any())
                return false;
            Macrofilter macro = variants.First().ParentMacro;
            return macro.Inputs.OfType<ILabelablePort>()
                .Concat(macro.Registers)
                .Concat(macro.StartPortProperties)
                .Concat(variants.SelectMany(variant => variant.InstancesWithInitialization).SelectMany(instance => instance.Outputs))
                .Where(port => validHolder != port && port.HasLabel)
                .Any(port => string.Equals(name, port.DataSourceLabel, StringComparison.OrdinalIgnoreCase));
        }


        /// <summary>
        /// Turns a failed CanLabelPort check into an exception that carries the failure reason.
        /// </summary>
        public static void ValidatePortLabel(this ILabelablePort port, string name)
        {
            if (!port.CanLabelPort(name, out string error))
                throw new Exception(error);
        }

        /// <summary>
        /// The checks run in order: identifier syntax first, then uniqueness across the variants
        /// that hold the port's first output, then the alias rule for expression outputs. The first
        /// check that fails returns false.
        /// </summary>
        public static bool CanLabelPort(this ILabelablePort port, string name, out string failureReason)
        {
            if (port == null)
                throw new ArgumentNullException(nameof(port));

            string standardError = Translator.Tr("'{0}' is not a valid label identifier.", name);

            if (!DataHelper.IsValidIdentifier(name, out failureReason))
            {
                failureReason = standardError + " " + failureReason;
                return false;
            }

            // If there is no output, the null-conditional chain falls back to false and the name
            // is treated as free. The port itself is passed as validHolder, so its own label is
            // ignored.
            if (port.GetOutputs().FirstOrDefault()?.GetContainingVariants().ContainsLabel(name, port) ?? false)
            {
                failureReason = standardError + " " + Translator.Tr("Label '{0}' is already in use.", name);
                return false;
            }

            if (port is FilterInstanceOutput instanceOutput && instanceOutput.OutputType is ExpressionOutput exprOutput)
            {
                if (!exprOutput.IsAliasValid(name, out _, out _))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Tries baseName first, then appends 2, 3 and so on until no labeled port in the variants
        /// matches. For example, with 'Image' and 'Image2' taken, the result is 'Image3'. No holder
        /// is excluded, so a port's own current label counts as taken.
        /// </summary>
        public static string CreateUniqueLabelName(this IEnumerable<MacrofilterVariant> variants, string baseName)
        {
            string labelName = baseName;
            int idx = 2;
            while (ContainsLabel(variants, labelName))
                labelName = string.Format("{0}{1}", baseName, idx++);
            return labelName;
        }

        /// <summary>
        /// Strips one known prefix when asked, then guards against a leading digit: 'inImage'
        /// becomes 'Image', and 'out2D' becomes '2D' and then '_2D'. An empty name passes through
        /// unchanged, because FirstOrDefault yields '\0', which is not a digit.
        /// </summary>
        public static string RefineLabelBaseName(string baseName, bool removePrefix)
        {
            if (removePrefix)
            {
                if (baseName.StartsWith("in"))
                    baseName = baseName.Substring(2);
                else if (baseName.StartsWith("out") || baseName.StartsWith("reg"))
                    baseName = baseName.Substring(3);
                else if (baseName.StartsWith("prev") || baseName.StartsWith("next") || baseName.StartsWith("diag"))
                    baseName = baseName.Substring(4);
            }

            if (char.IsDigit(baseName.FirstOrDefault()))
                baseName = "_" + baseName;

            return baseName;
        }

        /// <summary>
        /// The name comes from the first output: its port name with the prefix removed when it has
        /// no property path, otherwise the last property segment kept as is. First() has an item to
        /// return, because GetOutputs either yields at least one port or throws.
        /// </summary>
        public static string CreateUniqueLabelName(this ILabelablePort port)
        {
            OutputPort outputPort = port.GetOutputs().First();
            string labelBaseName = outputPort.Property.IsEmpty ? outputPort.Name : outputPort.Property.Last();
            labelBaseName = DataSourceHelper.RefineLabelBaseName(labelBaseName, outputPort.Property.IsEmpty);
            return DataSourceHelper.CreateUniqueLabelName(outputPort.GetContainingVariants(), labelBaseName);
        }

        /// <summary>
        /// Returns true only when a label source exists and actually has a label; otherwise
        /// labelable is reset to null, so callers never receive an unlabeled source.
        /// </summary>
        public static bool HasLabel(this Port sourcePort, out ILabelablePort labelable)
        {
            if (TryGetLabelSource(sourcePort, out labelable))
            {
                if (labelable.HasLabel)
                    return true;
                else
                    labelable = null;
            }
            return labelable != null;
        }

        /// <summary>
        /// Maps variant-level ports to the macro-level object that owns their label. Variant inputs
        /// and properties map to their parent, and register start and end ports map to the
        /// register. A port that is already labelable matches the first case before the others. A
        /// DroppedNullabilityInputPort resolves through its parent's port via GetLabelSource.
        /// Unknown types return false.
        /// </summary>
        public static bool TryGetLabelSource(Port sourcePort, out ILabelablePort labelable)
        {
            labelable = null;
            switch (sourcePort)
            {
                case ILabelablePort aslabelable: labelable = aslabelable; break;
                case MacrofilterVariantInput variantInput: labelable = variantInput.Parent; break;
                case RegisterVariantStartPort variantRegisterStartPort: labelable = variantRegisterStartPort.Register; break;
                case RegisterVariantEndPort variantRegisterEndPort: labelable = variantRegisterEndPort.Register; break;
                case MacrofilterVariantStartPortProperty variantProperty: labelable = variantProperty.Parent; break;
                case DroppedNullabilityInputPort droppedNullabilityPort: labelable = DataSourceHelper.GetLabelSource(droppedNullabilityPort.Parent.Port); break;
            }
            return labelable != null;
        }

        /// <summary>
        /// A wrapper around TryGetLabelSource without an out parameter, for use inside expressions;
        /// returns null when no source exists.
        /// </summary>
        public static ILabelablePort GetLabelSource(this Port sourcePort)
        {
            if (TryGetLabelSource(sourcePort, out ILabelablePort labelable))
                return labelable;
            else
                return null;
        }

        /// <summary>
        /// Yields candidates in this order: global parameters, an existing external connection,
        /// macro inputs, start port properties, register start ports, and then outputs of preceding
        /// instances. Every candidate except the existing external connection must pass
        /// CanConnectWith.
        /// </summary>
        public static IEnumerable<OutputPort> GetDataSourcesForInstancePort(this FilterInstanceInput input)
        {
            FilterInstance instance = input.ParentFilter;
            ProgramModel program = input.ParentProgram;
            int index = instance.FindInstanceIndex();

            // global data

            foreach (GlobalParameterPort global in program.AllGlobalParameters)
            {
                // A private global is offered only within its own module.
                if (global.Access == GlobalParameterAccess.Private && global.ParentModule != input.ParentModule)
                    continue;
                if (input.CanConnectWith(global, out string error))
                    yield return global;
            }

            // global connection

            if (input.IsConnected)
            {
                OutputPort externalPort = input.Connection.SourcePort;
                // Globals are excluded here because the loop above already offered them. This
                // source is yielded without a CanConnectWith check.
                if (!(externalPort is GlobalParameterPort) && program.Externals.Contains(externalPort))
                    yield return input.Connection.SourcePort;
            }

            Macrofilter macro = input.ParentMacro;

            // macrofilter inputs

            foreach (MacrofilterInput macroInput in macro.Inputs)
            {
                if (input.CanConnectWith(macroInput.Port, out string error))
                    yield return macroInput.Port;
            }

            // macrofilter properties

            foreach (MacrofilterStartPortProperty property in macro.StartPortProperties)
            {
                if (input.CanConnectWith(property.Port, out string error))
                    yield return property.Port;
            }

            // macrofilter registers

            foreach (MacrofilterRegister register in macro.Registers)
            {
                if (input.CanConnectWith(register.StartPort.Port, out string error))
                    yield return register.StartPort.Port;
            }

            // preceding instances

            IEnumerable<FilterInstance> precedings = null;

            // Outside the initialization section, sources come from the variant's
            // InstancesWithInitialization; inside it, they come from the initialization section's
            // instances. In both cases only the first index items are taken, where index is this
            // instance's FindInstanceIndex result.
            if (!input.ParentSection.IsInitialize)
            {
                MacrofilterVariant variant = input.ParentMacroVariant;
                if (variant != null)
                    precedings = variant.InstancesWithInitialization.Take(index);
            }
            else
            {
                precedings = macro.SectionInitialization.Instances.Take(index);
            }

            // Outside initialization with no parent variant there are no instance sources, so the
            // enumeration ends after the registers.
            if (precedings == null)
                yield break;

            foreach (FilterInstance preceding in precedings)
            {
                foreach (FilterInstanceOutput output in preceding.Outputs)
                {
                    if (input.CanConnectWith(output, out string error))
                        yield return output;
                }
            }
        }

        /// <summary>
        /// Unlike the instance-input version, this uses the variant-level inputs, properties and
        /// register start ports, plus outputs of all instances in the variant. It offers no global
        /// or external sources.
        /// </summary>
        public static IEnumerable<OutputPort> GetDataSourcesForEndPort(this VariantEndPort endport)
        {
            MacrofilterVariant variant = endport.ParentMacroVariant;

            // macrofilter inputs

            foreach (MacrofilterVariantInput macroInput in variant.Inputs)
            {
                if (endport.CanConnectWith(macroInput, out string error))
                    yield return macroInput;
            }

            // macrofilter properties

            foreach (MacrofilterVariantStartPortProperty property in variant.StartPortProperties)
            {
                if (endport.CanConnectWith(property, out string error))
                    yield return property;
            }

            // macrofilter registers

            foreach (RegisterVariantStartPort register in variant.RegisterStartPorts)
            {
                if (endport.CanConnectWith(register, out string error))
                    yield return register;
            }

            // variant instances

            foreach (FilterInstance instance in variant.Instances)
            {
                foreach (FilterInstanceOutput output in instance.Outputs)
                {
                    if (endport.CanConnectWith(output, out string error))
                        yield return output;
                }
            }
        }
    }
}
