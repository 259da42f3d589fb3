/*
 * A combo box that edits a text value held in a Garmetra.Data object, and the only type it lists
 * as supported is "VideoEncoderName". SetData loads the value into the box. GetData writes the
 * current text back into the string taken from the held data, and puts back the last non-empty
 * text if the box is empty. Choosing an item raises EditChange with that data, except while
 * SetData is filling the box. Opening the list widens the dropdown to fit the longest item, up to
 * 350 pixels.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;

using Garmetra;

namespace TallaRo.Data.InlineEditors
{
    public class PluginVideoEncoderSelector : ComboBox, IEditPlugin
    {
        static string[] dataTypes = {
            "VideoEncoderName",
        };
        /// <summary>
        /// Null until SetData is called; GetData throws until then.
        /// </summary>
        private Garmetra.Data data;
        /// <summary>
        /// True only while SetData assigns Text, so any OnSelectedIndexChanged raised by that
        /// assignment does not fire EditChange.
        /// </summary>
        private bool suppressChanges;
        /// <summary>
        /// Last non-empty text, restored by GetData when the box is cleared.
        /// </summary>
        private string lastText;


        /// <summary>
        /// Shows the encoder name held by newData; filling the box raises no EditChange.
        /// </summary>
        public void SetData(Garmetra.Data newData)
        {
            data = newData;
            suppressChanges = true;
            Text = lastText = data.asString().Value;
            suppressChanges = false;
        }

        /// <summary>
        /// Retrieves value from the editor control.
        /// </summary>
        public Garmetra.Data GetData()
        {
            if (data == null)
                throw new InvalidOperationException("Control is not initialized!");

            Garmetra.String result = data.asString();

            // If the box held "x264" and the user clears it, the else branch sets Text back to
            // "x264", and that value is returned.
            if (!string.IsNullOrEmpty(Text))
            {
                lastText = Text;
            }
            else {
                Text = lastText;
            }
            result.Value = Text;
            
            return result;
        }

        /// <summary>
        /// Performs actions when control is shown: opens the dropdown list or selects the text.
        /// </summary>
        public void OnShow() {
            if (this.DropDownStyle == ComboBoxStyle.DropDownList)
            {
                this.DroppedDown = true;
            }
            else {
                SelectAll();
            }
        }

        public string[] DataTypes { get { return dataTypes; } }
        public static bool IsTypeSupported(string typeName)
        {
            // The match is exact and case-sensitive.
            for (int i = 0; i < dataTypes.Length; ++i)
            {
                if (dataTypes[i] == typeName) return true;
            }
            return false;
        }
        
        /// <summary>
        /// Raised when Value of current control is changed.
        /// </summary>
        public virtual event EditPluginChangeEvent EditChange;
        /// <summary>
        /// Raising of EditChange event.
        /// </summary>
        /// <param name="value0">Event sender</param>
        /// <param name="value1">Event argument</param>
        protected virtual void raise_EditChange(Object value0, EditPluginChangeEventArgs value1) {
            EditPluginChangeEvent handler = EditChange;
            if (handler != null) {
                handler(value0, value1);
            }
        }

        protected override void OnDropDown(EventArgs e)
        {
            using (Graphics g = CreateGraphics())
            {
                int width = DropDownWidth;
                // Starts from the smaller of the control width and the current dropdown width;
                // each item can only raise it, to its measured width plus 5.
                int newWidth = Math.Min(Width, width);
                for (int i = 0; i < Items.Count; i++)
                {
                    Font font = Font;
                    string s = (string)Items[i];
                    SizeF sizef = g.MeasureString(s, font);
                    newWidth = Math.Max((int)sizef.Width + 5, newWidth);
                }
                // A list longer than MaxDropDownItems shows a scrollbar, so its width is added.
                // For example, a 200-pixel item gives 205 plus the scrollbar, and any total over
                // 350 is cut to 350.
                if (Items.Count > MaxDropDownItems)
                    newWidth += SystemInformation.VerticalScrollBarWidth;

                DropDownWidth = Math.Min(350, newWidth);
            }
            base.OnDropDown(e);
        }
        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            // When the change is not from SetData, GetData copies the selected text into the held
            // data, and the event reports it as an Effective change.
            if (!suppressChanges)
            {
                GetData();
                this.raise_EditChange(this, new EditPluginChangeEventArgs(GetData(), EditPluginChangeKind.Effective));
            }
        }

        protected override void Dispose(Boolean disposing) {
            if(disposing) {
                // In both branches the base Dispose runs in finally, so it still runs if the
                // cleanup helper throws.
                try {
                    managedDispose();
                }
                finally {
                    base.Dispose(true);
                }
            }
            else {
                try {
                    unmanagedDispose();
                }
                finally {
                    base.Dispose(false);
                }
            }
        }

        private void managedDispose() {
            unmanagedDispose();
        }

        private void unmanagedDispose() {
        }
    } // public class PluginVideoEncoderSelector : ComboBox, IEditPlugin
    
} // namespace TallaRo.Data.InlineEditors
