using System;

namespace WelreVio
{
    using System.Windows.Forms;

    /// <summary>
    /// UI abstraction of setting controls.
    /// </summary>
    internal interface ISettingsControl
    {
        /// <summary>
        /// The event handler for value change.
        /// </summary>
        event EventHandler ValueChanged;

        /// <summary>
        /// Value of a settings control.
        /// </summary>
        object Value { get; set; }

        /// <summary>
        /// Width of the label part of the control; the form sets it to the widest value in a
        /// section so edit boxes line up.
        /// </summary>
        int LabelColumnWidth { get; set; }

        /// <summary>
        /// Sets a tooltip for the settings control.
        /// </summary>
        /// <param name="toolTip">Tooltip.</param>
        /// <param name="text">Tooltip text.</param>
        void SetToolTip(ToolTip toolTip, string text);
    }
}
