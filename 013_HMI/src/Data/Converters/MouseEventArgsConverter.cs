/*
 * Maps a Windows Forms MouseEventArgs to four Garmetra event parameters: the cursor location and
 * one flag for each of the left, middle and right buttons. The constructor builds the read-only
 * parameter list. ConvertParameter fills the parameter at the given index, so the switch cases
 * must follow the list order.
 */
using Garmetra;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace HMI.Data.Converters
{
    /// <summary>
    /// Garmetra event converter for MouseEventArgs EventArgs.
    /// </summary>
    internal class MouseEventArgsConverter : IGarmetraEventConverter
    {
        /// <see cref="IGarmetraEventConverter.ParametersDescription"/>
        public IList<EventParameterDescription> ParametersDescription { get; }

        /// <summary>
        /// Default contructor.
        /// </summary>
        public MouseEventArgsConverter()
        {
            // The "Location" type fetched here must be a struct with integer fields X and Y,
            // because ConvertParameter writes them by name.
            ParametersDescription = new List<EventParameterDescription>
            {
                new EventParameterDescription("Location", Garmetra.Type.Env.GetType("Location"), "Coordinates of the mouse cursor."),
                new EventParameterDescription("LeftButton", Garmetra.Type.Env.GetType("Bool"), "Indicates whether the left mouse button was pressed."),
                new EventParameterDescription("MiddleButton", Garmetra.Type.Env.GetType("Bool"), "Indicates whether the middle mouse button was pressed."),
                new EventParameterDescription("RightButton", Garmetra.Type.Env.GetType("Bool"), "Indicates whether the right mouse button was pressed.")
            }.AsReadOnly();
        }

        /// <see cref="IGarmetraEventConverter.GetEventArgsType"/>
        public System.Type GetEventArgsType()
        {
            return typeof(MouseEventArgs);
        }

        /// <see cref="IGarmetraEventConverter.ConvertParameter"/>
        public void ConvertParameter(EventArgs args, int parameterIndex, Garmetra.Data data)
        {
            MouseEventArgs mouseArgs = (MouseEventArgs)args;
            switch (parameterIndex)
            {
                case 0:
                    // Both coordinates are written into the struct members of the existing data
                    // object, not into a new value.
                    data.asStruct()["X"].asInt().Value = mouseArgs.X;
                    data.asStruct()["Y"].asInt().Value = mouseArgs.Y;
                    break;
                case 1:
                    // Button is a flags value, so each button is tested with a bitwise AND. With
                    // Button equal to Left, only LeftButton becomes true.
                    data.asBool().Value = (mouseArgs.Button & MouseButtons.Left) != 0;
                    break;
                case 2:
                    data.asBool().Value = (mouseArgs.Button & MouseButtons.Middle) != 0;
                    break;
                case 3:
                    data.asBool().Value = (mouseArgs.Button & MouseButtons.Right) != 0;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
