/*
 * Shows a structure value as child rows that are built from a decoded Data copy of its RValue.
 * UnpackDataToChildren decodes Value through FullTypeRef into unpackedData, clears the children,
 * and rebuilds them only when the result is a struct, possibly wrapped as Optional or Conditional.
 * ChildrenToRValue goes the other way: it gathers the unwrapped data of each RValue child into a
 * new struct and writes it back into Value and LiteralUnion. UpdateControl runs ChildrenToRValue
 * before the base update, so edits in the children flow up. Every assignment path ends by decoding
 * again, so the children follow the new value.
 */
namespace ZENLEVIO.Controls.PropertyType
{
    using System.Diagnostics.CodeAnalysis;
    using Garmetra;

    /// <summary>
    /// Structure value.
    /// </summary>
    internal class ExternalStructure : Structure
    {
        private Data unpackedData;

        public ExternalStructure(
            PropertiesControl controller,
            string name,
            Garmetra.Type garmetraType,
            Struct value,
            BaseProperty parent,
            Data defaultData)
            : base(controller, name, garmetraType, value, parent, defaultData)
        {
        }

        private Struct UnpackedStructure
        {
            get
            {
                // A plain struct is used directly. A wrapped Optional or Conditional value is
                // unwrapped first.
                if (!Conditional && !Optional)
                {
                    return unpackedData.asStruct();
                }

                return Utilities.GetWrappedData(unpackedData).asStruct();
            }
        }

        private bool IsUnpackedStructure()
        {
            // Returns false for missing or nil data, and for any value whose unwrapped kind is not
            // STRUCT.
            if (unpackedData == null)
            {
                return false;
            }

            if (unpackedData.IsNil)
            {
                return false;
            }

            if (Utilities.IsWrappedType(unpackedData.Type))
            {
                return Utilities.GetWrappedData(unpackedData).TypeKind == TypeKind.STRUCT;
            }

            return unpackedData.TypeKind == TypeKind.STRUCT;
        }

        private void UnpackDataToChildren()
        {
            this.unpackedData = Garmetra.Type.CreateDataFromRValue(FullTypeRef, Value);

            // The children are cleared even when the result is not a struct, so a nil or
            // non-struct value shows no field rows.
            ClearChilds();

            if (!IsUnpackedStructure())
            {
                return;
            }

            CreateChildrenFromData();
        }

        [SuppressMessage("Microsoft.Usage", "CA2202:Do not dispose objects multiple times", Justification = "Derived from .net framework.")]
        private void CreateChildrenFromData()
        {
            // HIDDEN_FIELDS on the full type suppresses the child rows entirely.
            if (FullTypeRef.GetSetting(TypeSettings.HIDDEN_FIELDS))
            {
                return;
            }

            // Decodes lazily the first time the children are requested.
            if (unpackedData == null)
            {
                UnpackDataToChildren();
            }

            if (!this.IsUnpackedStructure())
            {
                return;
            }

            ClearChilds();

            if (unpackedData == null || unpackedData.IsNil)
            {
                return;
            }

            Struct str = this.UnpackedStructure;
            // Falls back to FullType when there is no unwrapped type, meaning the value is not
            // Optional or Conditional.
            Garmetra.Type unwrappedType = UnwrappedType ?? FullType;

            for (int i = 0; i < str.FieldCount; ++i)
            {
                Data data = str[i];
                string name = str.GetFieldName(i);
                Struct childValue = Garmetra.Type.WriteDataToRValue(data);

                // Field types are looked up by index, so the order of the data's fields must match
                // the order of the type's fields.
                Garmetra.Type fieldType = unwrappedType.asStructType().GetFieldType(i);

                // One Optional or Conditional field is enough to mark the structure as holding
                // nullable values.
                if (fieldType.GetRootType().Kind == TypeKind.OPTIONAL || fieldType.GetRootType().Kind == TypeKind.CONDITIONAL)
                {
                    HasNullableValues = true;
                }

                Data rvalueDefaultData = RValue.CreateDefaultData(fieldType);

                RValue child = RValue.CreateFromRValue(ParentController, name, fieldType, childValue, rvalueDefaultData, this);
                // ExternalBlob children also get the field data directly, so their decoded cache
                // is filled and packed back at once.
                if (child is ExternalBlob)
                {
                    child.SetValueFromData(data);
                }

                // HIDDEN_FIELDS on the unwrapped type still adds the children, but marks them
                // TypeHidden and makes them invisible.
                if (unwrappedType.GetSetting(TypeSettings.HIDDEN_FIELDS))
                {
                    child.SetState(ItemState.TypeHidden, true);
                    child.Visible = false;
                }

                string tip = str.GetFieldTip(i);

                if (tip != null)
                {
                    child.Tooltip = tip;
                }

                // Children inherit this row's hidden state.
                child.ValueHidden = this.ValueHidden;

                AddChild(child);
            }

            UpdateTextValue();
        }

        internal override void CreateStructChilds(Data defaultData)
        {
            CreateChildrenFromData();
        }

        public override void UpdateControl()
        {
            if (this.IsUnpackedStructure())
            {
                ChildrenToRValue();
            }

            base.UpdateControl();
        }

        private void ChildrenToRValue()
        {
            if (FullTypeRef.GetSetting(TypeSettings.HIDDEN_FIELDS))
            {
                return;
            }

            if (!this.IsUnpackedStructure())
            {
                return;
            }

            // A nil value is stored as Null. AssignRawData then decodes again, which leaves no
            // children.
            if (Value.IsNil || IsValueNil())
            {
                this.AssignRawData(Garmetra.Type.WriteDataToRValue(new Null()));
                return;
            }

            Garmetra.Type structRType = UnwrappedTypeRef ?? FullTypeRef;

            // The struct is created from the possibly wrapped reference type, while field types
            // come from its root struct type.
            Data structData = structRType.NewData();

            structRType = structRType.GetRootType();

            for (int i = 0; i < this.ChildCount; ++i)
            {
                // Child i fills field i. A child that is not an RValue leaves its field as it was
                // when the struct was created.
                RValue rvalue = GetChild(i) as RValue;

                if (rvalue != null)
                {
                    Data fieldData = structRType.asStructType().GetFieldType(i).NewData();
                    // A nil child keeps the freshly created default for its field.
                    if (!rvalue.IsValueNil())
                    {
                        fieldData.AssignFrom(rvalue.GetValueAsUnwrappedData());
                    }

                    structData.asStruct()[i] = fieldData;
                }
            }

            Struct str = Garmetra.Type.WriteDataToRValue(structData);

            Value.AssignFrom(str);

            this.LiteralUnion = Value["Literal"].asUnion();
        }

        /// <summary>
        /// Keeps Value, LiteralUnion and the children in step. Every assignment in this class goes
        /// through here or through AssignRValue.
        /// </summary>
        private void AssignRawData(Struct rValue)
        {
            Value.AssignFrom(rValue);
            this.LiteralUnion = Value["Literal"].asUnion();

            UnpackDataToChildren();
        }

        public override void SetDefaultData()
        {
            if (IsManualDefaultMode)
            {
                ParentController.RemoteSetDefaultData(this);
            }
            else
            {
                this.InvalidateCachedTypes();
                ParentController.SuspendRedrawing();

                this.AssignRawData(Garmetra.Type.WriteDataToRValue(DefaultData));

                UpdateControl();
                ParentController.UpdateData(GetRootProperty(), ChangeReason.DefaultValueSet, GetFullName());
                Invalidate();
                ParentController.ResumeRedrawing();
            }
        }

        public override void SetValueFromData(Data data)
        {
            this.InvalidateCachedTypes();
            // Decoding in AssignRawData replaces this right away with data read back from the
            // written RValue.
            this.unpackedData = data;

            this.AssignRawData(Garmetra.Type.WriteDataToRValue(data));

            // UpdateControl then rebuilds the value from the newly created children and writes it
            // back into Value.
            UpdateControl();
            Invalidate();
        }

        public override void AssignRValue(Struct rValue)
        {
            base.AssignRValue(rValue);
            UnpackDataToChildren();
        }
    }
}
