/*
 * Provides an inline combo-box editor for list data in which element 0 holds the current value and
 * the remaining elements are the offered choices. SetData loads the list into the control, and
 * GetData parses the typed text back into the first element. The shared suppresChanges flag keeps
 * SetData's own updates from raising EditChange. The input mode set by SetData decides whether key
 * presses are limited to integer characters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

namespace TallaRo.Data.InlineEditors
{
    public class PluginListSelector : ComboBox, IEditPlugin
    {
        /// <summary>
        /// The four list type names this editor accepts; the first three also select how GetData
        /// parses Text.
        /// </summary>
        static readonly string[] dataTypes;
        string usedDataType;
        /// <summary>
        /// The list last passed to SetData. GetData writes into this same object and returns it.
        /// </summary>
        Garmetra.Data data;

        bool inputIntegerMode;
        const int DropDownListMargin = 5;
        const int MaxDropDownListWidth = 200;
        /// <summary>
        /// Set only while SetData fills the control, so its Text and Items changes do not reach
        /// EditChange.
        /// </summary>
        bool suppresChanges;
        /// <summary>
        /// Filled only from a non-empty String list. Otherwise it keeps whatever value it had
        /// before.
        /// </summary>
        public string DefaultValue;

        static PluginListSelector()
        {
            dataTypes = new string[]
            {
                "StringList",
                "IntegerList",
                "LongList",
                "VariantList",
            };
        }

        public PluginListSelector()
        {
            // Starts in string mode with free text entry until SetData sees an Integer or Long
            // list.
            usedDataType = dataTypes[0];
            AutoCompleteMode = AutoCompleteMode.SuggestAppend;
            AutoCompleteSource = AutoCompleteSource.ListItems;
            MaximumSize = new Size(32766, 18);
            DropDownStyle = ComboBoxStyle.DropDown;
            inputIntegerMode = false;
        }

        protected override void OnDropDown(EventArgs e)
        {
            // Widens the drop-down to fit the longest item, capped at MaxDropDownListWidth. For
            // example, with Width 120 and a longest item measuring 150, maxWidth becomes 155; a
            // scrollbar adds its width when more than MaxDropDownItems items are shown.
            int maxWidth = Math.Min(Width, DropDownWidth);
            Graphics graphics = this.CreateGraphics();
            foreach (string element in Items)
            {
                maxWidth = Math.Max((int)graphics.MeasureString(element, this.Font).Width + DropDownListMargin, maxWidth);
            }
            if (Items.Count > MaxDropDownItems)
            {
                maxWidth += SystemInformation.VerticalScrollBarWidth;
            }
            DropDownWidth = Math.Min(MaxDropDownListWidth, maxWidth);
            base.OnDropDown(e);
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            if (suppresChanges)
                return;
            // Passes the parsed current value along, since GetData also writes it into the list.
            if (EditChange != null)
                EditChange(this, new EditPluginChangeEventArgs(GetData(), EditPluginChangeKind.Effective));
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
            if (inputIntegerMode)
            {
                // In integer mode, only digits, minus, Return and Backspace get through.
                if (!Char.IsDigit(e.KeyChar) &&
                    (e.KeyChar != '-') &&
                    (e.KeyChar != (char)Keys.Return) &&
                    (e.KeyChar != (char)Keys.Back))
                {
                    e.Handled = true;
                }
                if (e.KeyChar == '-')
                {
                    // A minus is kept only when the caret is at the start of non-empty text that
                    // has no minus yet.
                    if (Text.Contains("-") || Text.Length == 0 || SelectionStart != 0)
                        e.Handled = true;
                }
            }
        }

        #region IEditPlugin

        public event EditPluginChangeEvent EditChange;

        public virtual void SetData(Garmetra.Data data)
        {
            this.data = data;
            // Non-list data is stored but leaves the items and text unchanged.
            if (data.TypeKind != Garmetra.TypeKind.LIST)
            {
                return;
            }
            suppresChanges = true;
            Garmetra.List list = data.asList();
            List<string> autoCompleteList = new List<string>();
            // The first element becomes Text, and only elements from index 1 on become items. The
            // current value is therefore listed only if it is repeated later in the list.
            Items.Clear();
            if (list.Count > 0)
            {
                if (list.ItemTypeName == "String")
                {
                    usedDataType = dataTypes[0];
                    Text = list[0].asString().Value.ToString();
                    inputIntegerMode = false;
                    for (int i = 1; i < list.Count; i++)
                    {
                        Items.Add(list[i].asString().Value.ToString());
                        autoCompleteList.Add(list[i].asString().Value.ToString());
                    }
                }
                if (list.ItemTypeName == "Integer")
                {
                    usedDataType = dataTypes[1];
                    Text = list[0].asInt().Value.ToString();
                    inputIntegerMode = true;
                    for (int i = 1; i < list.Count; i++)
                    {
                        Items.Add(list[i].asInt().Value.ToString());
                        autoCompleteList.Add(list[i].asInt().Value.ToString());
                    }
                }
                if (list.ItemTypeName == "Long")
                {
                    usedDataType = dataTypes[2];
                    Text = list[0].asLong().Value.ToString();
                    inputIntegerMode = true;
                    for (int i = 1; i < list.Count; i++)
                    {
                        Items.Add(list[i].asLong().Value.ToString());
                        autoCompleteList.Add(list[i].asLong().Value.ToString());
                    }
                }
            }
            if (list.Count > 0 && list.ItemTypeName == "String")
            {
                DefaultValue = list[0].asString().Value;
            }
            // Variant lists switch to a fixed list. IndexOf gives -1 when DefaultValue is not
            // among the items, which clears the selection.
            if (list.TypeName == "VariantList")
            {
                this.DropDownStyle = ComboBoxStyle.DropDownList;
                this.SelectedIndex = Items.IndexOf(DefaultValue);
            }
            AutoCompleteStringCollection col = new AutoCompleteStringCollection();
            col.AddRange(autoCompleteList.ToArray());
            AutoCompleteCustomSource = col;
            suppresChanges = false;
        }

        public Garmetra.Data GetData()
        {
            Garmetra.Data value = null;
            // Only the string, integer and long modes produce a value. Text that fails to parse,
            // such as empty text, becomes 0.
            if (usedDataType == dataTypes[0])
            {
                value = new Garmetra.String(Text);
            }
            if (usedDataType == dataTypes[1])
            {
                int intValue;
                if (!Int32.TryParse(Text, out intValue))
                    intValue = 0;
                value = new Garmetra.Int(intValue);
            }
            if (usedDataType == dataTypes[2])
            {
                long longValue;
                if (!Int64.TryParse(Text, out longValue))
                    longValue = 0;
                value = new Garmetra.Long(longValue);
            }
            // Writes the new value back at position 0 of the stored list, so the caller gets the
            // mutated input object.
            if ((value != null) && data.TypeKind == Garmetra.TypeKind.LIST)
            {
                Garmetra.List list = data.asList();
                if (list.Count > 0)
                {
                    list.Remove(0);
                }
                list.Insert(0, value);
            }
            return data;
        }

        public void OnShow()
        {
            // A fixed list opens its drop-down. Editable text is instead fully selected, so typing
            // replaces it.
            if (DropDownStyle == ComboBoxStyle.DropDownList)
            {
                DroppedDown = true;
            }
            else
            {
                SelectAll();
            }
        }

        #endregion

        public string[] DataTypes
        {
            get
            {
                // Returns the shared static array itself, not a copy.
                return PluginListSelector.dataTypes;
            }
        }

        new public static bool IsTypeSupported(string typeName)
        {
            // An exact, case-sensitive match against the four names.
            return dataTypes.Contains(typeName);
        }

    }
}
