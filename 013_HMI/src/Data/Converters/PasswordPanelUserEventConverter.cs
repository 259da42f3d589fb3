/*
 * Maps the UserEventArgs of the password panel to two Garmetra event parameters, the user name and
 * the access level, in the order the constructor lists them.
 */
using static HMI.Controls.PasswordPanel;
using Garmetra;
using System;
using System.Collections.Generic;

namespace HMI.Data.Converters
{
    internal class PasswordPanelUserEventConverter : IGarmetraEventConverter
    {
        public IList<EventParameterDescription> ParametersDescription { get; }

        public PasswordPanelUserEventConverter()
        {
            // Index 0 of this list must stay the user name and index 1 the access level, because
            // ConvertParameter fills parameters by position.
            ParametersDescription = new List<EventParameterDescription>
            {
                new EventParameterDescription("UserName", Garmetra.Type.Env.GetType("String"), "Name of logged in user."),
                new EventParameterDescription("AccessLevel", Garmetra.Type.Env.GetType("Integer"), "Access level of ")
            }.AsReadOnly();
        }

        public System.Type GetEventArgsType()
        {
            return typeof(UserEventArgs);
        }

        public void ConvertParameter(EventArgs args, int parameterIndex, Garmetra.Data data)
        {
            // The direct cast throws InvalidCastException if the arguments are not UserEventArgs.
            UserEventArgs typedArgs = (UserEventArgs)args;

            switch (parameterIndex)
            {
                case 0:
                    data.asString().Value = typedArgs.UserName;
                    break;
                case 1:
                    data.asInt().Value = typedArgs.AccessLevel;
                    break;
                default:
                    // Any index other than 0 or 1 is rejected.
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
