/*
 * Property row whose value is chosen from a fixed list of variant strings; it has no inline editor
 * and opens a plugin instead. For String, Integer and Long values, plain or wrapped as optional or
 * conditional, the unwrapped data it hands out is a list built by createVariantTable: the current
 * value first, then the variants. A list coming back through SetValueFromData is reduced to its
 * first element. Values of other types pass through as plain data decoded from Value.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace ZENLEVIO.Controls.PropertyType
{
    public class ForkSelector : RValue
    {
        List<string> variants;

        /// <summary>
        /// The base receives a null default. The default is set at the end of the constructor,
        /// built from the type when none is given.
        /// </summary>
        public ForkSelector(PropertiesControl parentController, string name, Garmetra.Type garmetraType, Garmetra.Struct value, Garmetra.Data defaultData, List<string> variants,
                            bool isHidden, bool isConnected, string tip) : base(parentController, name, garmetraType, value, null)
        {
            Name = name;
            ValueHidden = isHidden;
            Connected = isConnected;
            Tooltip = tip;
            this.variants = variants;

            this.ForkSelector = true;

            SetState(ItemState.Hideable, true);

            if (defaultData == null)
                defaultData = CreateDefaultData(garmetraType);
            SetDefaultData(defaultData);
        }

        public override bool HasEditor
        {
            get
            {
                return false;
            }
        }

        public override bool HasPlugin
        {
            get
            {
                return true;
            }
        }

        public override Garmetra.Struct GetValue()
        {
            // Decoding Value checks that it matches FullType. If decoding throws, Value is reset
            // to fresh data of that type and returned.
            try
            {
                Garmetra.Type.CreateDataFromRValue(FullType, Value);
                return Value;
            }
            catch
            {
                SetValueFromData(FullType.NewData());
                return Value;
            }
        }

        internal override bool IsHideable
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Builds a list whose first item is the current literal and whose remaining items are the
        /// variants. For example, "Integer" with current value 3 and variants "1", "x", "7" gives
        /// [3, 1, 7], since variants that do not parse are dropped. Returns null for any other type
        /// name.
        /// </summary>
        public Garmetra.Data createVariantTable(string name)
        {
            if (name == "String")
            {
                Garmetra.Data strings = Garmetra.Type.Env.GetType("StringArray").NewData();
                Garmetra.List strList = strings.asList();

                strList.Add(LiteralUnion.Value.asString());
                foreach (string variant in variants)
                {
                    strList.Add(new Garmetra.String(variant));
                }

                return strings;
            }
            else if (name == "Integer")
            {
                Garmetra.Data ints = Garmetra.Type.Env.GetType("IntegerArray").NewData();
                Garmetra.List iList = ints.asList();

                iList.Add(LiteralUnion.Value.asInt());
                foreach(string variant in variants)
                {
                    int v = 0;
                    if (Int32.TryParse(variant, out v))
                        iList.Add(new Garmetra.Int(v));
                }

                return ints;
            }
            else if (name == "Long")
            {
                Garmetra.Data longs = Garmetra.Type.Env.GetType("LongArray").NewData();
                Garmetra.List iList = longs.asList();

                iList.Add(LiteralUnion.Value.asLong());
                foreach (string variant in variants)
                {
                    long v = 0;
                    if (Int64.TryParse(variant, out v))
                        iList.Add(new Garmetra.Long(v));
                }

                return longs;
            }

            return null;
        }

        public override void SetValueFromData(Garmetra.Data data)
        {
            // For a list, element 0 is taken, the slot where createVariantTable puts the current
            // value.
            if (data.TypeKind == Garmetra.TypeKind.LIST)
                data = data.asList()[0];

            InvalidateCachedTypes();
            base.SetValueFromData(data);
        }

        public override Garmetra.Data GetValueAsUnwrappedData()
        {
            // Optional and conditional values are judged by their unwrapped type, all others by
            // the full type.
            if (Optional || Conditional)
            {
                if (UnwrappedTypeName == "String" || UnwrappedTypeName == "Integer" || UnwrappedTypeName == "Long")
                    return createVariantTable(UnwrappedTypeName);
                else
                    return Garmetra.Type.CreateDataFromRValue(UnwrappedTypeRef, Value);
            }
            else
            {
                if (FullTypeName == "String" || FullTypeName == "Integer" || FullTypeName == "Long")
                    return createVariantTable(FullTypeName);
                else
                    return Garmetra.Type.CreateDataFromRValue(FullTypeRef, Value);
            }
        }

        public override void OpenPlugin(bool fastOpen)
        {
            // No plugin opens for a nil or connected value.
            if (IsValueNil() || Connected)
                return;
                
            string typeName;

            // Identifier types open the Enum plugin. String, Integer and Long open list plugins
            // that match the variant tables, and any other type opens a plugin named after the
            // type itself.
            if (IsIdentifierType())
                typeName = "Enum";
            else if (((Optional || Conditional) && UnwrappedTypeName == "String") || FullTypeName == "String")
                typeName = "StringList";
            else if (((Optional || Conditional) && UnwrappedTypeName == "Integer") || FullTypeName == "Integer")
                typeName = "IntegerList";
            else if (((Optional || Conditional) && UnwrappedTypeName == "Long") || FullTypeName == "Long")
                typeName = "LongList";
            else if (Optional || Conditional)
                typeName = UnwrappedTypeRef.Name;
            else
                typeName = FullTypeRef.Name;

            ParentController.CreateEditPlugin(this, typeName, Name, fastOpen);

            InvalidateCachedTypes();
        }

        internal override void CopyValue()
        {
            try
            {
                // base.GetValueAsUnwrappedData is called so the clipboard gets the plain value
                // rather than the variant table from the override above.
                var arg = Tuple.Create(base.GetValueAsUnwrappedData(), GetGarmetraType());
                var data = ParentController.OnRequestIoOperation(this, IoOperation.CopyValueToClipboard, arg) as IDataObject;
                if (data != null)
                {
                    Clipboard.SetDataObject(data);
                    Invalidate();
                }
            }
            catch (Exception ex)
            {
                // Any failure during the copy is shown to the user in a message box instead of
                // being thrown.
                MessageBox.Show(ParentController.Tr("Cannot copy value") + ": " + ex.Message, ParentController.Tr("Properties"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        internal override string GetToolTip(ColumnName selectedColumn)
        {
            string tooltip = "";

            // The value line is left out for connected rows, and the default line appears only
            // when there is default text.
            if (!Connected)
                tooltip += ParentController.Tr("Value") + ":      " + GetTooltipValue() + "\n";

            string defl_val = GetTooltipDefaultValue();
            if (!String.IsNullOrEmpty(defl_val))
                tooltip += ParentController.Tr("Default") + ":   " + defl_val + "\n";

            return tooltip;
        }
    }
}
