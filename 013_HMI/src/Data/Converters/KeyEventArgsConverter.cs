/*
 * Maps a Windows Forms KeyEventArgs to four Garmetra event parameters: key code, Shift, Control
 * and Alt. The constructor builds a read-only list that describes each parameter's name, Garmetra
 * type and text. ConvertParameter then fills one parameter at a time, by its position in that
 * list. Changing the order of the list requires the same change to the switch cases.
 */
using Garmetra;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace HMI.Data.Converters
{
    /// <summary>
    /// Garmetra event converter for KeyEventArgs EventArgs.
    /// </summary>
    internal class KeyEventArgsConverter : IGarmetraEventConverter
    {
        /// <see cref="IGarmetraEventConverter.ParametersDescription"/>
        public IList<EventParameterDescription> ParametersDescription { get; }

        /// <summary>
        /// Default constructor.
        /// </summary>
        public KeyEventArgsConverter()
        {
            // The Garmetra types are looked up by name in Garmetra.Type.Env once, when the
            // converter is built. AsReadOnly stops callers from changing the list.
            ParametersDescription = new List<EventParameterDescription>
            {
                new EventParameterDescription("KeyCode", Garmetra.Type.Env.GetType("Integer"), "Keyboard code of the key."),
                new EventParameterDescription("Shift", Garmetra.Type.Env.GetType("Bool"), "Indicates whether Shift modifier key is pressed."),
                new EventParameterDescription("Control", Garmetra.Type.Env.GetType("Bool"), "Indicates whether Control modifier key is pressed."),
                new EventParameterDescription("Alt", Garmetra.Type.Env.GetType("Bool"), "Indicates whether Alt modifier key is pressed.")
            }.AsReadOnly();
        }

        /// <see cref="IGarmetraEventConverter.GetEventArgsType"/>
        public System.Type GetEventArgsType()
        {
            return typeof(KeyEventArgs);
        }

        /// <see cref="IGarmetraEventConverter.ConvertParameter"/>
        public void ConvertParameter(EventArgs args, int parameterIndex, Garmetra.Data data)
        {
            KeyEventArgs keyArgs = (KeyEventArgs)args;
            switch (parameterIndex)
            {
                case 0:
                    // KeyValue is the integer form of KeyCode and does not include the modifier
                    // flags, which are reported separately.
                    data.asInt().Value = keyArgs.KeyValue;
                    break;
                case 1:
                    data.asBool().Value = keyArgs.Shift;
                    break;
                case 2:
                    data.asBool().Value = keyArgs.Control;
                    break;
                case 3:
                    data.asBool().Value = keyArgs.Alt;
                    break;
                default:
                    // Any index other than 0 to 3 has no matching parameter description and is
                    // rejected.
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
