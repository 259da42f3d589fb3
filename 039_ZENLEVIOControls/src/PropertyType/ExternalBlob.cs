/*
 * Edits a value whose literal is an "ExternalData" struct holding a binary "Content" blob of
 * serialized data. The decoded form is cached in unpackedData. packData writes it back into the
 * Content field of the union at Value[1] and refreshes LiteralUnion. The display and
 * unwrapped-data getters use unpackedData when it is set and otherwise fall back to the raw
 * literal. RestoreFromNil and SetDefaultData rebuild Value, re-read LiteralUnion from the
 * "Literal" field, then call UpdateControl and notify the controller, all between SuspendRedrawing
 * and ResumeRedrawing.
 */
namespace ZENLEVIO.Controls.PropertyType
{
    using Garmetra;

    internal class ExternalBlob : RValue
    {
        private Data unpackedData;

        public ExternalBlob(PropertiesControl controller, string name, Garmetra.Type type, Struct value, BaseProperty parent)
            : base(controller, name, type, value, parent)
        {
        }

        private void packData()
        {
            // With nothing decoded there is nothing to write back, so the literal is left as it
            // is.
            if (unpackedData == null)
            {
                return;
            }

            Value[1].asUnion().Value.asStruct().SetField("Content", this.unpackedData);
            // The union is read again so that LiteralUnion reflects the newly set Content field.
            LiteralUnion = Value[1].asUnion();
        }

        private unsafe Data unpackData()
        {
            // A null literal is returned unchanged. Any type other than ExternalData gives null
            // below.
            if (LiteralUnion.Value.TypeKind == TypeKind.NULL)
            {
                return LiteralUnion.Value;
            }

            if (LiteralUnion.Value.TypeName != "ExternalData")
            {
                return null;
            }

            Blob data = LiteralUnion.Value.asStruct()["Content"].asBlob();

            Data newData;
            // A non-empty blob is deserialized. Optional or Conditional properties read it with
            // the unwrapped type, and all others with the full type. An empty blob yields fresh
            // default data of the full type.
            if (data.Size > 0)
            {
                // fixed pins the byte array, so the pointer handed to Reader stays valid while it
                // reads.
                fixed (byte* buffer = data.Data)
                {
                    Reader reader = new Reader(buffer, data.Data.Length);

                    if (Optional || Conditional)
                    {
                        newData = UnwrappedType.ReadDataFromBinary(reader, UnwrappedTypeRef);
                    }
                    else
                    {
                        newData = FullType.ReadDataFromBinary(reader, FullTypeRef);
                    }
                }
            }
            else
            {
                newData = FullType.NewData();
            }

            return newData;
        }

        public override string GetValueAsString()
        {
            if (this.unpackedData != null)
            {
                return this.unpackedData.ToString();
            }

            return LiteralUnion.Value.ToString();
        }

        public override Data GetValueAsUnwrappedData()
        {
            if (this.unpackedData != null)
            {
                return this.unpackedData;
            }

            return base.GetValueAsUnwrappedData();
        }

        public override void SetValueFromData(Data data)
        {
            // The new data is cached first so that packData has something to write into the
            // literal.
            this.unpackedData = data;

            this.packData();
            Invalidate();
        }

        public override void UpdateControl()
        {
            // Packing before the base update means the base sees the current blob content.
            this.packData();
            base.UpdateControl();
        }

        public override void RestoreFromNil()
        {
            ParentController.SuspendRedrawing();
            InvalidateCachedTypes();
            // Clears the cache so the getters fall back to the rebuilt literal.
            this.unpackedData = null;

            Data value = ParentController.GetRestoredValue(this);

            // Order of sources: the controller's restored value, then a storedValue (used once and
            // then cleared), then DefaultData.
            if (value != null)
            {
                Value.AssignFrom(Garmetra.Type.WriteDataToRValue(value));
            }
            else if (storedValue != null)
            {
                Value.AssignFrom(storedValue);
                storedValue = null;
            }
            else if (storedValue == null)
            {
                Value.AssignFrom(Garmetra.Type.WriteDataToRValue(DefaultData));
            }

            this.LiteralUnion = Value["Literal"].asUnion();

            this.unpackData();

            UpdateControl();
            ParentController.UpdateData(GetRootProperty(), ChangeReason.RestoreFromNil, GetFullName());
            Invalidate();
            ParentController.ResumeRedrawing();
        }

        public override void SetDefaultData()
        {
            // In manual default mode the controller decides the default, and this object does
            // nothing locally.
            if (IsManualDefaultMode)
            {
                ParentController.RemoteSetDefaultData(this);
            }
            else
            {
                this.InvalidateCachedTypes();

                ParentController.SuspendRedrawing();

                Value.AssignFrom(Garmetra.Type.WriteDataToRValue(DefaultData));
                LiteralUnion = Value["Literal"].asUnion();

                this.unpackData();

                UpdateControl();
                ParentController.UpdateData(GetRootProperty(), ChangeReason.DefaultValueSet, GetFullName());
                Invalidate();
                ParentController.ResumeRedrawing();
            }
        }
    }
}
