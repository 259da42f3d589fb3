/*
 * Maps a Windows Forms KeyPressEventArgs to one Garmetra event parameter that holds the typed
 * character's code. The constructor describes that parameter, and ConvertParameter fills it.
 */
using Garmetra;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace HMI.Data.Converters
{
    /// <summary>
    /// Garmetra event converter for KeyPressedArgs EventArgs.
    /// </summary>
    internal class KeyPressedEventArgsConverter : IGarmetraEventConverter
    {
        /// <see cref="IGarmetraEventConverter.ParametersDescription"/>
        public IList<EventParameterDescription> ParametersDescription { get; }

        /// <summary>
        /// Default constructor.
        /// </summary>
        public KeyPressedEventArgsConverter()
        {
            // The list has a single entry, so index 0 is the only valid parameterIndex in
            // ConvertParameter.
            ParametersDescription = new List<EventParameterDescription>
            {
                new EventParameterDescription("KeyCharacter", Garmetra.Type.Env.GetType("Integer"), "Key character code (UNICODE)."),
            }.AsReadOnly();
        }

        /// <see cref="IGarmetraEventConverter.GetEventArgsType"/>
        public System.Type GetEventArgsType()
        {
            return typeof(KeyPressEventArgs);
        }

        /// <see cref="IGarmetraEventConverter.ConvertParameter"/>
        public void ConvertParameter(EventArgs args, int parameterIndex, Garmetra.Data data)
        {
            KeyPressEventArgs keyArgs = (KeyPressEventArgs)args;
            if (parameterIndex != 0)
                throw new ArgumentOutOfRangeException();
            // The char is widened to its UTF-16 code unit, so typing 'A' writes 65.
            data.asInt().Value = keyArgs.KeyChar;
        }
    }
}
