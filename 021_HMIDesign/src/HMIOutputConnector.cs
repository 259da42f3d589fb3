/*
 * Lets an HMI control output act as a global parameter connector that can be wired to a filter
 * instance input. CanConnectWith rejects unsuitable ports. findPortTypeForInput derives the
 * matching port type from the input's core type and the output's array rank and conditional or
 * optional form. ConnectWith checks again, asks the output for a port of that type, and has the
 * port's program connect the two.
 */
using System;
using WelreVio;
using WelreVio.Program;
using HMI.Design.Data;
using HMI.Data;

namespace HMI.Design
{
    /// <summary>
    /// Connector is responsible for filter instance item
    /// and holds information about output control which is
    /// being connected.
    /// </summary>
    public class HMIOutputConnector : IGlobalParameterConnector
    {
        /// <summary>
        /// The wrapped output; the constructor rejects null, so every member can use it directly.
        /// </summary>
        private ControlOutput controlOutput;

        internal HMIOutputConnector(ControlOutput output)
        {
            if (output == null)
            {
                throw new ArgumentException();
            }
            controlOutput = output;
        }

        /// <summary>
        /// Checks run in order and stop at the first failure; the cast to GarmetraTypedInput relies on
        /// every FilterInstanceInput being one.
        /// </summary>
        public bool CanConnectWith(Port port, out string errorMessage)
        {
            if (port == null)
            {
                throw new ArgumentException();
            }
            if (!(port is FilterInstanceInput))
            {
                errorMessage = ZENLEVIO.Common.Translator.Tr("Connection requires filter input");
                return false;
            }
            else if ((port as GarmetraTypedInput).IsExpanded)
            {
                errorMessage = ZENLEVIO.Common.Translator.Tr("Cannot connect with expanded port");
                return false;
            }
            else if (!port.IsValid)
            {
                errorMessage = ZENLEVIO.Common.Translator.Tr("Cannot connect with invalid filter instance input");
                return false;
            }
            else if (port.DataType.IsGeneric)
            {
                errorMessage = ZENLEVIO.Common.Translator.Tr("Cannot connect with uninstantiated filter instance input");
                return false;
            }
            else if (port.ParentModule.IsEncrypted)
            {
                errorMessage = ZENLEVIO.Common.Translator.Tr("Cannot connect with filter in encrypted module");
                return false;
            }
            // The derived type must match the output in nullability and array rank, and the
            // output's converter must be able to convert to it.
            var type = findPortTypeForInput(port.DataType);
            if (type.IsNillable != controlOutput.DataType.IsNillable
                || type.ArrayRank != controlOutput.DataType.ArrayRank
                || !ConversionModeHelper.CanConvertTo(controlOutput.Converter, type.ToGarmetraType()))
            {
                errorMessage = ZENLEVIO.Common.Translator.Tr("Incompatible data types");
                return false;
            }
            errorMessage = string.Empty;
            return true;
        }

        /// <summary>
        /// Gives the type ConnectWith would use, or null when the port is not a filter instance
        /// input.
        /// </summary>
        public PinDataType GetResultingDataType(Port port)
        {
            FilterInstanceInput port1 = port as FilterInstanceInput;
            if (port1 == null)
            {
                return null;
            }
            return findPortTypeForInput(port1.DataType);
        }

        public string GetName()
        {
            return controlOutput.Name;
        }

        public PinDataType GetDataType()
        {
            return controlOutput.DataType;
        }

        /// <summary>
        /// Throws InvalidOperationException carrying the check's message when the port is refused.
        /// The connection is made by the program that owns the control-side port, control port
        /// first and filter input second.
        /// </summary>
        public Connection ConnectWith(Port port)
        {
            string errorMessage;
            if (!CanConnectWith(port, out errorMessage))
            {
                throw new InvalidOperationException(string.Format("Unable to connect HMI output port. {0}.", errorMessage));
            }
            var newControlPort = findPortTypeForInput(port.DataType);
            var controlInput = controlOutput.GetPort(newControlPort);
            return controlInput.ParentProgram.ConnectPorts(
                    controlInput,
                    port as InputPort);
        }

        /// <summary>
        /// Takes the input's core type, gives it the output's array rank, then wraps it as
        /// conditional or, failing that, optional, following the output. If the output is both,
        /// conditional wins.
        /// </summary>
        private PinDataType findPortTypeForInput(PinDataType inputType)
        {
            var type = inputType.GetCoreType();
            type = type.MakeArrayType(controlOutput.DataType.ArrayRank);
            if (controlOutput.DataType.IsConditional)
                type = type.MakeConditionalType();
            else if (controlOutput.DataType.IsOptional)
                type = type.MakeOptionalType();

            return type;
        }
    }
}
