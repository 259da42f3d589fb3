/*
 * Presents a list-typed value as an editable array of child rows and keeps two forms of it in
 * sync. One form is Value, the serialized struct with its "Literal" union, and the other is
 * unpackedData, the decoded Data. RValueToChildren decodes Value and builds one child row per list
 * element, and ChildrenToRValue goes the other way, building a list from the child RValues and
 * writing it back into Value. Edits such as insert, remove, restore or default end in update,
 * which notifies the controller at the root property. Element names are positional "[i]" strings
 * and are renumbered after each insert or removal.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace ZENLEVIO.Controls.PropertyType
{
    internal class ExternalArray : Array
    {
        /// <summary>
        /// Decoded form of Value. It is null before the first decode and is checked for list kind
        /// before any child is built from it.
        /// </summary>
        private Garmetra.Data unpackedData;
        /// <summary>
        /// Data cached per name through StoreData and RestoreData. It is cleared after each insert
        /// or removal because names are positional and would then point at other elements.
        /// </summary>
        private readonly Dictionary<string, Garmetra.Data> storedData = new Dictionary<string, Garmetra.Data>();

        public ExternalArray(PropertiesControl controller, string name, Garmetra.Type type, Garmetra.Struct value, BaseProperty parent, Garmetra.Data defaultValue)
            : base(controller, name, type, value, parent, defaultValue)
        {
        }

        /// <summary>
        /// Order matters: Value must hold the new struct before LiteralUnion is read from its
        /// "Literal" field, and both must be set before children are rebuilt from Value.
        /// </summary>
        private void assignRawData(Garmetra.Struct rValue)
        {
            Value.AssignFrom(rValue);
            LiteralUnion = Value["Literal"].asUnion();
            RValueToChildren();
        }

        private void update(ChangeReason reason, string name)
        {
            // UpdateControl runs first so the children are folded back into Value before the
            // controller is told about the change at the root property.
            UpdateControl();
            ParentController.UpdateData(GetRootProperty(), reason, name);
            Invalidate();
        }

        /// <summary>
        /// Returns false for null or nil data. A wrapped type is unwrapped once before the kind
        /// check, so an optional list still counts as a list.
        /// </summary>
        private bool isUnpackedDataList()
        {
            if (unpackedData == null)
                return false;

            if (unpackedData.IsNil)
                return false;

            if (Utilities.IsWrappedType(unpackedData.Type))
                return Utilities.GetWrappedData(unpackedData).TypeKind == Garmetra.TypeKind.LIST;

            return unpackedData.TypeKind == Garmetra.TypeKind.LIST;
        }

        /// <summary>
        /// Optional and conditional values hold the list inside a wrapper, so it is unwrapped
        /// first.
        /// </summary>
        private Garmetra.List unpackedList => (Conditional || Optional) ? Utilities.GetWrappedData(unpackedData).asList() : unpackedData.asList();

        private void UnpackedListToChildren()
        {
            if (unpackedData == null)
            {
                RValueToChildren();
            }

            if (!isUnpackedDataList())
                return;

            ClearChilds();

            if (unpackedData == null || unpackedData.IsNil || arrayItemType == null)
                return;

            Garmetra.List list = unpackedList;
            // Each element becomes a child named by its index, so the third element is "[2]", with
            // the per-index default from GetDefaultDataForField.
            for (int i = 0; i < list.Count; i++)
            {
                Garmetra.Struct rvalue = Garmetra.Type.WriteDataToRValue(list[i]);
                Garmetra.Data data = GetDefaultDataForField(i);

                AddElementToArray(rvalue, "[" + i + "]", data, Type.Auto);
            }
            CreatePanelButton();
        }

        protected override void CreateArrayChildren()
        {
            UnpackedListToChildren();
        }

        /// <summary>
        /// Reverse of RValueToChildren. Unlike assignRawData it does not rebuild children, so the
        /// existing rows stay in place.
        /// </summary>
        private void ChildrenToRValue()
        {
            if (!isUnpackedDataList())
                return;

            // A nil array is stored as an explicit Null value rather than an empty list.
            if (Value.IsNil || IsValueNil())
            {
                assignRawData(Garmetra.Type.WriteDataToRValue(new Garmetra.Null()));
                return;
            }

            var list = new Garmetra.List(UnwrappedType ?? FullType);

            // Children that are not RValue are skipped. A nil child still adds a fresh default
            // item, so list positions match child positions.
            for (int i = 0; i < ChildCount; i++)
            {
                RValue rValue = GetChild(i) as RValue;

                if (rValue != null)
                {
                    var item = list.ItemType.NewData();

                    if (!rValue.IsValueNil())
                        item.AssignFrom(rValue.GetValueAsUnwrappedData());

                    list.Add(item);
                }
            }

            Garmetra.Struct result = Garmetra.Type.WriteDataToRValue(list);
            Value.AssignFrom(result);
            LiteralUnion = Value["Literal"].asUnion();
        }

        private void RValueToChildren()
        {
            // Decodes Value with the full type and drops the old rows; only list data gets new
            // rows.
            unpackedData = Garmetra.Type.CreateDataFromRValue(FullTypeRef, Value);
            ClearChilds();

            if (!isUnpackedDataList())
                return;

            CreateArrayChildren();
        }

        public override void SetValueFromData(Garmetra.Data data)
        {
            // Cached types are dropped first because the new data may carry a different type.
            InvalidateCachedTypes();
            unpackedData = data;
            assignRawData(Garmetra.Type.WriteDataToRValue(data));
            update(ChangeReason.PluginChanged, GetFullName());
        }

        public override void UpdateControl()
        {
            if (isUnpackedDataList())
                ChildrenToRValue();

            base.UpdateControl();
        }

        private void removeItem(object data)
        {
            // data is the child row passed in by the context menu; anything that is not an RValue
            // child of this array is ignored.
            var remRv = data as RValue;

            if (remRv == null)
                return;

            if (!HasChild(remRv))
                return;

            InvalidateCachedTypes();
            // The full name is read before removal, because afterwards the row is gone and the
            // remaining rows are renamed.
            string oldFullName = null;
            int index = GetChildIndex(remRv);

            RValue rValue = GetChild(index) as RValue;
            if (rValue != null)
                oldFullName = rValue.GetFullName();

            ParentController.SuspendRedrawing();
            RemoveChild(rValue);
            ChildrenToRValue();

            storedData.Clear();

            // The loop stops before the last child, the same slot OnAddClick uses as the append
            // position, so that child keeps its name.
            for (int i = 0; i < ChildCount - 1; i++)
            {
                RValue child = GetChild(i) as RValue;

                child?.SetName("[" + i.ToString() + "]");
            }

            update(ChangeReason.ValueRemoved, oldFullName);
            ParentController.ResumeRedrawing();
        }

        protected override void OnAddClick(object sender) {
            // The add event can come from another row; only this array's own click appends an
            // element.
            if (sender != this)
                return;
            InvalidateCachedTypes();
            insertNewElemenet(ChildCount - 1);
        }

        /// <summary>
        /// elementId is both the insert position and the new name. For example, 2 inserts "[2]",
        /// and the renumbering loop turns the former "[2]" into "[3]".
        /// </summary>
        private void insertNewElemenet(int elementId)
        {
            ParentController.SuspendRedrawing();
            InvalidateCachedTypes();

            var rv = arrayItemType.NewData();
            var prop = CreateFromRValue(ParentController, "[" + elementId + "]", arrayItemType, Garmetra.Type.WriteDataToRValue(rv), rv, this);

            InsertChild(elementId, prop);
            ChildrenToRValue();

            RValue child = GetChild(elementId) as RValue;
            if (child != null)
                update(ChangeReason.ValueInserted, child.GetFullName());

            storedData.Clear();

            for (int i = 0; i < ChildCount - 1; i++)
            {
                RValue child2 = GetChild(i) as RValue;

                child2?.SetName("[" + i + "]");
            }

            ParentController.ResumeRedrawing();
        }

        private void insertBefore(object data)
        {
            RValue insRv = data as RValue;
            if (insRv == null)
                return;
            InvalidateCachedTypes();

            int index = GetChildIndex(insRv);

            // GetChildIndex gives -1 for a row it cannot find, in which case nothing is inserted.
            if (index != -1)
                insertNewElemenet(index);
        }

        public override IEnumerable<ContextMenuItem> GetMenuItemsFromParent(RowPresenter child)
        {
            if (!HasChild(child))
                yield break;
            yield return new ContextMenuItem(ParentController.Tr("Remove Item"), removeItem, child);
            yield return new ContextMenuItem(ParentController.Tr("Insert New Item"), insertBefore, child);
            // A plain "-" entry acts as a separator after the two actions.
            yield return new ContextMenuItem("-");
        }

        public override void RestoreFromNil()
        {
            // Chooses the value to restore in this order: the controller's restored value, then
            // storedValue, then DefaultData.
            var rForkData = ParentController.GetRestoredValue(this);
            var restoredValue = Garmetra.Type.WriteDataToRValue(DefaultData);

            if (rForkData != null)
                restoredValue = Garmetra.Type.WriteDataToRValue(rForkData);
            else if (storedValue != null)
                restoredValue = storedValue.asStruct();

            ParentController.SuspendRedrawing();
            assignRawData(restoredValue);
            update(ChangeReason.RestoreFromNil, GetFullName());
            ParentController.ResumeRedrawing();
        }

        public override void SetDefaultData()
        {
            // In manual default mode the controller performs the reset instead of this row.
            if (IsManualDefaultMode)
            {
                ParentController.RemoteSetDefaultData(this);
                return;
            }

            InvalidateCachedTypes();
            ParentController.SuspendRedrawing();
            assignRawData(Garmetra.Type.WriteDataToRValue(DefaultData));
            update(ChangeReason.DefaultValueSet, GetFullName());
            ParentController.ResumeRedrawing();
        }

        public override void AssignRValue(Garmetra.Struct rValue)
        {
            base.AssignRValue(rValue);
            RValueToChildren();
        }

        public override Garmetra.Data RestoreData(string name)
        {
            Garmetra.Data data;
            // TryGetValue leaves data null for an unknown name, so callers get null.
            storedData.TryGetValue(name, out data);
            InvalidateCachedTypes();

            return data;
        }

        public override void StoreData(string name, Garmetra.Data data)
        {
            storedData[name] = data;
        }

        public override string GetValueAsString()
        {
            if (IsValueNil())
            {
                // A nil conditional shows "Nil" and a nil optional shows "Auto"; conditional wins
                // when both flags are set. Any other nil value falls through to the checks below.
                if (Conditional)
                    return "Nil";
                else if (Optional)
                    return "Auto";
            }
            if (arrayItemType == null)
                return "-";
            return base.GetValueAsString();
        }
    }
}
