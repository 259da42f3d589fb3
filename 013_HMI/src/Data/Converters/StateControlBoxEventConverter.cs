/*
 * Maps the StateEventArgs of the state control box to two Garmetra event parameters, the state
 * file path and the state name. ConvertParameter fills them by the positions the constructor gives
 * them.
 */
using static HMI.Controls.StateControlBox;
using Garmetra;
using System;
using System.Collections.Generic;

namespace HMI.Data.Converters
{
    internal class StateControlBoxEventConverter : IGarmetraEventConverter
    {
        public IList<EventParameterDescription> ParametersDescription { get; }

        public StateControlBoxEventConverter()
        {
            // FilePath is declared with the Garmetra "File" type, yet ConvertParameter writes it
            // through asString, so that type must accept string access.
            ParametersDescription = new List<EventParameterDescription>
            {
                new EventParameterDescription("FilePath", Garmetra.Type.Env.GetType("File"), "Path to the state file."),
                new EventParameterDescription("StateName", Garmetra.Type.Env.GetType("String"), "State file name.")
            }.AsReadOnly();
        }

        public System.Type GetEventArgsType()
        {
            return typeof(StateEventArgs);
        }

        public void ConvertParameter(EventArgs args, int parameterIndex, Garmetra.Data data)
        {
            StateEventArgs typedArgs = (StateEventArgs)args;
            
            switch (parameterIndex)
            {
                case 0:
                    // Index 0 takes StateFileName and index 1 takes StateName, in the order of the
                    // descriptions above.
                    data.asString().Value = typedArgs.StateFileName;
                    break;
                case 1:
                    data.asString().Value = typedArgs.StateName;
                    break;
                default:
                    // Any index other than 0 or 1 is rejected.
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
