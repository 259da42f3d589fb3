/*
 * A WinForms text box that edits a Garmetra.Data value inline, showing newline and carriage return
 * characters as visible glyphs so multi-line values stay editable in one box. SetData loads the
 * value and encodes its line breaks. GetData decodes them and writes the text back only when the
 * loaded kind is STRING; for other kinds it returns the held object unchanged. WndProc intercepts
 * copy, cut and paste so the clipboard carries real line breaks while the box holds glyphs. Once
 * the UpdateEachChange attribute is set, each text change raises EditChange as an intermediate
 * change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Garmetra;

using WelreVio.Data;

namespace TallaRo.Data.InlineEditors
{
    public class PluginEditText : TextBox, IEditPlugin, IAttributeContainer
    {
        /// <summary>
        /// Type names this plugin accepts; both IsTypeSupported and DataTypes read this array.
        /// </summary>
        private static readonly string[] dataTypes = new string[] { "String", "File", "Directory",
            "GevAddress", "GevPixelFormat", "GevParameterName", "GenPixelFormat", "GenParameterName",
            "GocatorAddress", "SmartIPAddress" };

        /// <summary>
        /// Kind of the value last passed to SetData; GetData writes text back into the data only
        /// when this is STRING.
        /// </summary>
        private TypeKind usedDataKind;

        [DllImport("User32.dll", CharSet = CharSet.Auto)]
        private static extern IntPtr SendMessage(IntPtr h, int msg, int wParam, int[] lParam);
        private const int EM_SETTABSTOPS = 0x00CB;
        private const int WM_CUT = 0x0300;
        private const int WM_COPY = 0x0301;
        private const int WM_KEYDOWN = 0x100;
        private const int WM_PASTE = 0x0302;

        public PluginEditText()
        {
            WordWrap = false;
        }


        public void SetTabWidth(int tabWidth)
        {
            // Tab stops only apply to a multiline edit control, and AcceptsTab lets Tab insert a
            // tab instead of moving focus.
            AcceptsTab = true;
            Multiline = true;
            // EM_SETTABSTOPS measures in dialog units, four per average character width, so
            // tabWidth 3 sends 12, a stop roughly every three characters, repeating because only
            // one stop is given.
            SendMessage(Handle, EM_SETTABSTOPS, 1, new int[] { 4 * tabWidth });
        }

        protected override void OnPreviewKeyDown(PreviewKeyDownEventArgs e)
        {
            // Plain Escape with no modifiers discards edits by resetting Text to data.ToString()
            // as-is and selecting it.
            if (!e.Alt && !e.Control && !e.Shift &&
                e.KeyCode == Keys.Escape)
            {
                if (data != null)
                {
                    Text = data.ToString();
                    SelectAll();
                }
            }
            base.OnPreviewKeyDown(e);
        }

        private Garmetra.Data data = null;

        // IEditPlugin
        public static bool IsTypeSupported(string typeName)
        {
            return dataTypes.Contains(typeName);
        }

        public event EditPluginChangeEvent EditChange;

        private const string NewlineString = "□";
        private const string CarraigeReturnString = "▪";

        public void SetData(Garmetra.Data newData)
        {
            // The flag is cleared so the Text assignments below raise no EditChange while loading,
            // then it is restored at the end.
            var update = updateEachChange;
            updateEachChange = false;
            Text = newData.ToString();
            Text = Text.Replace("\n", NewlineString);
            Text = Text.Replace("\r", CarraigeReturnString);
            // Called on every load, so the box always becomes multiline after SetData.
            SetTabWidth(3);
            SelectAll();
            usedDataKind = newData.TypeKind;

            data = newData;
            updateEachChange = update;
        }

        public Garmetra.Data GetData()
        {
            if (usedDataKind == TypeKind.STRING)
            {
                // Any exception from the conversion or the assignment is swallowed, leaving the
                // data unchanged.
                try
                {
                    var val = Text.Replace(NewlineString, "\n");
                    val = val.Replace(CarraigeReturnString, "\r");

                    data.asString().Value = val;
                }
                catch (Exception)
                { }
            }

            return data;
        }

        public void OnShow()
        {
            SelectAll();
        }

        public string[] DataTypes { get { return PluginEditText.dataTypes; } }

        private string DecodeString(string s)
        {
            return s.Replace(NewlineString, "\n").Replace(CarraigeReturnString, "\r");
        }

        protected override void WndProc(ref System.Windows.Forms.Message m)
        {

            switch (m.Msg)
            {
                // The decoded selection replaces the default copy; base is never called, and an
                // empty selection does nothing.
                case WM_COPY:
                    var insertTextC = DecodeString(this.SelectedText);
                    if (string.IsNullOrEmpty(insertTextC))
                        return;

                    try
                    {
                        Clipboard.SetText(insertTextC);
                    }
                    catch (Exception)
                    { }
                    break;
                // If the clipboard write fails, break leaves the text untouched; otherwise the
                // selection is removed by rewriting Text and the caret is put back at the cut
                // point.
                case WM_CUT:
                    var insertTextX = DecodeString(this.SelectedText);
                    if (string.IsNullOrEmpty(insertTextX))
                        return;

                    try
                    {
                        Clipboard.SetText(insertTextX);
                    }
                    catch (Exception)
                    { break; }

                    int start = SelectionStart;
                    this.Text = Text.Remove(this.SelectionStart, this.SelectionLength);
                    SelectionStart = start;
                    return;
                // The clipboard text is encoded, swapped in temporarily so base pastes glyphs,
                // then the original is restored; "x\r\ny" pastes as "x▪□y".
                case WM_PASTE:
                    string str;
                    string copyBack;
                    try
                    {
                        if (!Clipboard.ContainsText())
                            break;

                        str = Clipboard.GetText();
                        copyBack = str;
                        str = str.Replace("\n", NewlineString);
                        str = str.Replace("\r", CarraigeReturnString);


                        // Empty clipboard text clears the clipboard and pastes nothing.
                        if (string.IsNullOrEmpty(str))
                        {
                            Clipboard.Clear();
                            break;
                        }
                    }
                    catch (Exception)
                    { break; }

                    try
                    {
                        Clipboard.SetText(str);
                        base.WndProc(ref m);
                        Clipboard.SetText(copyBack);
                    }
                    catch (Exception)
                    { }
                    break;

                default:
                    base.WndProc(ref m);
                    break;
            }
        }

        protected override bool ProcessCmdKey(ref System.Windows.Forms.Message msg, Keys keyData)
        {
            // CTRL-Z undo
            if (keyData == (Keys.Control | Keys.Z))
            {
                if (CanUndo)
                    Undo();
                return true;
            }

            // Disable CTRL-Y redo
            if (keyData == (Keys.Control | Keys.Y))
            {
                return true;
            }

            // Masking with Keys.KeyCode strips the modifier bits, leaving the bare key.
            Keys key = (Keys)(msg.WParam.ToInt32() & Convert.ToInt32(Keys.KeyCode));

            // CTRL-A select all
            if (msg.Msg == WM_KEYDOWN && key == (Keys.A) && ModifierKeys == Keys.Control && this.Focused)
            {
                SelectAll();
                return true;
            }

            // Shift+Enter or Ctrl+Enter inserts the two glyphs for "\r\n" at the caret without
            // replacing the selection, then moves the caret past both (start + 2).
            if (msg.Msg == WM_KEYDOWN && key == (Keys.Return))
            {
                if (ModifierKeys == Keys.Shift || ModifierKeys == Keys.Control)
                {
                    if (this.Focused)
                    {
                        var start = this.SelectionStart;
                        this.Text = this.Text.Insert(this.SelectionStart, CarraigeReturnString + NewlineString);
                        this.SelectionStart = start + 2;
                        return true;
                    }
                }
            }

            return base.ProcessCmdKey(ref msg, keyData);
        }

        private bool updateEachChange = false;

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);

            // Each notification calls GetData, which writes the current text into the held data.
            if (updateEachChange)
            if (EditChange != null)
                EditChange(this, new EditPluginChangeEventArgs(GetData(), EditPluginChangeKind.Intermediate));
        }

        /// <summary>
        /// Only "UpdateEachChange" with "true" changes anything, and nothing here turns the flag
        /// back off.
        /// </summary>
        public void SetAttribute(string name, string value, byte[] data)
        {
            if (name == "UpdateEachChange" && value == "true")
            {
                updateEachChange = true;
            }
        }

        /// <summary>
        /// No attributes are reported back, so this always returns null.
        /// </summary>
        public Tuple<string, byte[]> GetAttribute(string name)
        {
            return null;
        }

        public IEnumerable<Tuple<string, string, byte[]>> Attributes()
        {
            yield break;
        }
    }
}
