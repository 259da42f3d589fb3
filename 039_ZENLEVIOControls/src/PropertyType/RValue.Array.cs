/*
 * Shows a Garmetra list value as an expandable property row. Each element is a child row named
 * "[i]", followed by one trailing Panel child that holds the "Add New Item" button. Add, insert
 * and remove first change the list inside LiteralUnion.Value, then rebuild or extend the child
 * rows and report the change to ParentController.UpdateData with a ChangeReason and the affected
 * row's full name. MaximalLength caps the element count: adding is refused at the cap, and
 * incoming data is trimmed to it. Redrawing is suspended around each change so the rows update in
 * one repaint.
 */
using System;
using System.Collections.Generic;
using Garmetra;

namespace ZENLEVIO.Controls.PropertyType
{
    public class Array : RValue
    {
        protected Panel addButton;
        protected readonly Garmetra.Type arrayItemType;

        /// <summary>
        /// ChildCount includes the add-button row, so ChildCount - 1 is the element count. Example:
        /// three elements plus the button give 4 children, and with maximalLength 3 the check 3
        /// &lt; 3 fails.
        /// </summary>
        protected bool CanAddNewElement => ChildCount - 1 < maximalLength;

        /// <summary>
        /// Minimum value is 1. There is no maximum limit.
        /// </summary>
        public int MaximalLength
        {
            get => maximalLength;
            // Existing elements above a new, smaller limit are not removed here; the refresh only
            // updates the add button's enabled state and the layout.
            set
            {
                if (value < 1)
                    throw new Exception("Invalid maximal length.");

                maximalLength = value;

                UpdateControl();
                Invalidate();
            }
        }
        protected int maximalLength = int.MaxValue;

        /// <summary>
        /// The item type comes from the unwrapped type when the list sits inside a conditional or
        /// optional, otherwise from the full type.
        /// </summary>
        public Array(PropertiesControl controller, string name, Garmetra.Type garmetraType, Garmetra.Struct value, BaseProperty parent, Data defaultData)
            : base(controller, name, garmetraType, value, parent)
        {
            // Assign array item type.
            if (UnwrappedType != null && UnwrappedType.Kind == TypeKind.LIST)
                arrayItemType = UnwrappedType.asListType().ItemsType;
            else if (FullType.Kind == TypeKind.LIST)
                arrayItemType = FullType.asListType().ItemsType;

            // If neither type is a list, the row is left without element rows or an add button.
            if (arrayItemType == null)
                return;

            // Defaults are applied before the rows are built so GetDefaultDataForField can read
            // them per index.
            if (defaultData != null)
                SetDefaultData(defaultData);

            CreateArrayChildren();
        }

        /// <summary>
        /// Builds a parentless array from existing list data; the list's own Type serves as the
        /// property type.
        /// </summary>
        public Array(PropertiesControl controller, string name, Garmetra.List dataList)
            : base(controller, name, dataList.Type, null, null)
        {
            // Assign array item type.
            if (UnwrappedType != null && UnwrappedType.Kind == TypeKind.LIST)
                arrayItemType = UnwrappedType.asListType().ItemsType;
            else if (FullType.Kind == TypeKind.LIST)
                arrayItemType = FullType.asListType().ItemsType;

            SetValueFromData(dataList);

            CreateArrayChildren();
        }

        /// <summary>
        /// The try/finally keeps redraw suspension balanced even if creating or adding the button
        /// throws.
        /// </summary>
        protected void CreatePanelButton()
        {
            ParentController.SuspendRedrawing();

            try
            {
                addButton = new Panel(this, ParentController);

                // Copies the array's custom background so the button row matches its siblings.
                if (HasState(ItemState.CustomBackColor))
                    addButton.SetCustomBackColor(CustomBackBrush);

                addButton.AddButton(ParentController.Tr("Add New Item"), ColumnName.Value, OnAddClick, this);
                AddChild(addButton);
            }
            finally
            {
                ParentController.ResumeRedrawing();
            }
        }

        /// <summary>
        /// Creates a fresh default value of the element type and converts it to the Struct form
        /// that the list stores.
        /// </summary>
        protected Struct CreateNewElement()
        {
            InvalidateCachedTypes();
            return Garmetra.Type.WriteDataToRValue(arrayItemType.NewData());
        }

        protected virtual void OnAddClick(object sender)
        {
            // The button passes this array as sender, so clicks routed from any other row are
            // ignored.
            if (!(sender is Array) || sender != this)
                return;

            if (IsReadonly)
                return;

            if (!CanAddNewElement)
                return;

            ParentController.SuspendRedrawing();

            try
            {
                InvalidateCachedTypes();
                // The new element is appended to the underlying data first; the row for it is
                // built from that same Struct.
                var arrayValue = LiteralUnion.Value.asList();
                var newElement = CreateNewElement();
                arrayValue.Add(newElement);

                // Removing the button first makes ChildCount equal the new element's index.
                // Example: two elements plus the button, after the append and removal ChildCount
                // is 2, so the row is "[2]" and uses default index 2. Adding the button again
                // keeps it last.
                RemoveChild(addButton);
                var defaultData = GetDefaultDataForField(ChildCount);
                var item = AddElementToArray(newElement, $"[{ChildCount}]", defaultData, Type.Auto);
                AddChild(addButton);

                UpdateControl();
                ParentController.UpdateData(GetRootProperty(), ChangeReason.ValueAdded, item.GetFullName());
                ParentController.ShowSelectedItem();

                Invalidate();
            }
            finally
            {
                ParentController.ResumeRedrawing();
            }
        }

        /// <summary>
        /// Type.Auto lets CreateFromRValue pick the row kind from the value; any other type forces
        /// that row kind through CreateFromType.
        /// </summary>
        protected RValue AddElementToArray(Struct rval, string propertyName, Data defaultData, Type type)
        {
            ParentController.SuspendRedrawing();
            try
            {
                RValue element;
                if (type == Type.Auto)
                    element = CreateFromRValue(ParentController, propertyName, arrayItemType, rval, defaultData, this);
                else
                    element = CreateFromType(type, ParentController, propertyName, arrayItemType, rval, defaultData, this);

                // Each element inherits the array's value-hiding setting and custom background.
                element.ValueHidden = ValueHidden;

                if (HasState(ItemState.CustomBackColor))
                    element.SetCustomBackColor(CustomBackBrush);

                AddChild(element);
                return element;
            }
            finally
            {
                ParentController.ResumeRedrawing();
            }
        }

        /// <summary>
        /// Returns the i-th element of the array's default list, unwrapping a conditional or
        /// optional default. It falls back to a fresh default for the element type when there is no
        /// default, it is nil, it is not list-like, or i is past its end. Example: a default list
        /// of 2 items and i = 3 gives the fresh default.
        /// </summary>
        protected Data GetDefaultDataForField(int i)
        {
            if (DefaultData == null)
                return CreateDefaultData(arrayItemType);

            if (DefaultData.IsNil)
                return CreateDefaultData(arrayItemType);

            List defaultList = null;

            switch (DefaultData.TypeKind)
            {
                case TypeKind.LIST: defaultList = DefaultData.asList(); break;
                case TypeKind.CONDITIONAL: defaultList = DefaultData.asConditional().Value.asList(); break;
                case TypeKind.OPTIONAL: defaultList = DefaultData.asOptional().Value.asList(); break;
            }

            if (defaultList == null)
                return CreateDefaultData(arrayItemType);

            if (i >= defaultList.Count)
                return CreateDefaultData(arrayItemType);

            return defaultList[i];
        }

        /// <summary>
        /// Throws away all rows, including the old button, and builds one row per list element. A
        /// nil or non-list literal yields only the button row, which always comes last.
        /// </summary>
        protected virtual void CreateArrayChildren()
        {
            ClearChilds();
            if (LiteralUnion.Value.TypeKind == TypeKind.LIST)
            {
                List arrayValue = LiteralUnion.Value.asList();
                for (int i = 0; i < arrayValue.Count; ++i)
                {
                    Struct arrayElement = arrayValue[i].asStruct();
                    AddElementToArray(arrayElement, "[" + i + "]", GetDefaultDataForField(i), Type.Auto);
                }
            }

            CreatePanelButton();
            addButton.Enabled = CanAddNewElement;
        }

        /// <summary>
        /// If this array owns the open plugin, or is an ancestor of its owner, the plugin is
        /// released before the rows it may belong to are cleared.
        /// </summary>
        private void RebuildItems()
        {
            for (var it = ParentController.PluginOwner as BaseProperty; it != null; it = it.Parent)
            {
                if (it == this)
                {
                    ParentController.ReleasePlugin(false);
                    break;
                }
            }
            CreateArrayChildren();
            ParentController.InvalidateLayout();
        }

        private void InsertBefore(object data)
        {
            if (!CanAddNewElement)
                return;

            if (!(data is RValue item))
                return;

            if (!HasChild(item))
                return;

            // The new element takes the chosen row's index, so that row and those after it shift
            // one place down.
            int index = GetChildIndex(item);
            InvalidateCachedTypes();
            LiteralUnion.Value.asList().Insert(index, CreateNewElement());

            ParentController.SuspendRedrawing();
            RebuildItems();
            UpdateControl();

            // After the rebuild, the row at index is the inserted element; it is selected and its
            // name is reported.
            var newItem = GetChild(index) as RValue;
            string fullname = "";
            if(newItem != null)
                fullname = newItem.GetFullName();

            ParentController.SelectItem(GetChild(index));
            ParentController.UpdateData(GetRootProperty(), ChangeReason.ValueInserted, fullname);
            ParentController.ResumeRedrawing();
        }

        private void RemoveItem(object data)
        {
            if (!(data is RValue item))
                return;

            if (!HasChild(item))
                return;

            InvalidateCachedTypes();
            var index = GetChildIndex(item);
            // Removal is by index in the data list; the rows are then rebuilt from the shortened
            // list.
            LiteralUnion.Value.asList().Remove(index);

            ParentController.SuspendRedrawing();
            RebuildItems();
            UpdateControl();
            ParentController.UpdateData(GetRootProperty(), ChangeReason.ValueRemoved, item.GetFullName());
            // Selects whatever now sits at the removed index: the following element, or the
            // add-button row when the last element was removed.
            ParentController.SelectItem(GetChild(index));
            ParentController.ResumeRedrawing();
        }
        /// <summary>
        /// Also refreshes the add button, since the element count or MaximalLength may have
        /// changed.
        /// </summary>
        public override void UpdateControl()
        {
            base.UpdateControl();
            ParentController.InvalidateLayout();
            InvalidateCachedTypes();
            addButton.Enabled = CanAddNewElement;
        }

        /// <summary>
        /// Context menu for one element row. Nothing is offered for non-list values, rows that are
        /// not children of this array, or read-only arrays. Insert appears only below the cap, and
        /// a separator line ends the group.
        /// </summary>
        public override IEnumerable<ContextMenuItem> GetMenuItemsFromParent(RowPresenter child)
        {
            if (LiteralUnion.Value.TypeKind != TypeKind.LIST || !HasChild(child))
                yield break;

            if (IsReadonly)
                yield break;

            yield return new ContextMenuItem(ParentController.Tr("Remove Item"), RemoveItem, child);

            if (CanAddNewElement)
                yield return new ContextMenuItem(ParentController.Tr("Insert New Item"), InsertBefore, child);

            yield return new ContextMenuItem("-");
        }

        /// <summary>
        /// Pushes each element's Struct into the row at the same index without rebuilding, which
        /// relies on rows 0 to Count-1 matching the list order.
        /// </summary>
        public override void UpdateChilds()
        {
            if (LiteralUnion.Value.TypeKind != TypeKind.LIST)
                return;
            var arrayValue = LiteralUnion.Value.asList();
            for (int i = 0; i < arrayValue.Count; ++i)
            {
                Struct arrayElement = arrayValue[i].asStruct();
                GetChild(i).UpdateValue(arrayElement);
            }
        }

        /// <summary>
        /// Clears every row, including the add button, before the base class marks the value nil.
        /// </summary>
        public override void SetNil()
        {
            InvalidateCachedTypes();
            ClearChilds();
            base.SetNil();
        }

        /// <summary>
        /// Trims the incoming list from the end in place to fit MaximalLength. Example: limit 3 and
        /// 5 items removes indices 4 and then 3.
        /// </summary>
        public override void SetValueFromData(Data rawData)
        {
            var arr = rawData;
            if (arr != null && arr.TypeKind == TypeKind.LIST)
            {
                var list = arr.asList();
                while (list.Count > maximalLength)
                    list.Remove(list.Count - 1);
            }

            InvalidateCachedTypes();

            ParentController.SuspendRedrawing();
            base.SetValueFromData(arr);
            var rvalParent = Parent as RValue;
            // When the new literal is external data and this row is not already an ExternalArray,
            // the row is replaced by one built again from the same value. This happens only when
            // the parent is an RValue or there is no parent; otherwise the rows are rebuilt in
            // place.
            if (!(this is ExternalArray) && LiteralUnion.TypeName == "ExternalData" && (rvalParent != null || Parent == null))
            {
                var changedProperty = RValue.CreateFromRValue(ParentController, Name, FullTypeRef, Value, DefaultData, rvalParent);
                ParentController.ReplaceProperty(this, changedProperty);
                changedProperty.Tooltip = Tooltip;
            }
            else
            {
                RebuildItems();
            }

            addButton.Enabled = CanAddNewElement;
            ParentController.ResumeRedrawing();
        }

        /// <summary>
        /// Picks the value to restore in this order: a value supplied by the controller, the value
        /// saved in storedValue, the default data, or for a conditional or optional with no usable
        /// default, fresh data of the full type.
        /// </summary>
        public override void RestoreFromNil()
        {
            InvalidateCachedTypes();

            ParentController.SuspendRedrawing();

            try
            {
                var valueToBeSet = ParentController.GetRestoredValue(this);

                if (valueToBeSet == null)
                {
                    if(storedValue != null)
                    {
                        // The saved value is copied back directly and the literal view refreshed,
                        // bypassing SetValueFromData; storedValue is then cleared so it is used
                        // once.
                        Value.AssignFrom(storedValue);
                        LiteralUnion = Value["Literal"].asUnion();
                        storedValue = null;
                    }
                    else if (storedValue == null)
                    {
                        if ((DefaultData == null || DefaultData.IsNil) && (Conditional || Optional))
                        {
                            // Because type info from DefaultData may be inaccurate
                            // (for example if Conditional or Optional data isn't nil),
                            // we need to clean default data's type by producing a new
                            // data from full type.
                            var defData = FullType.NewData();
                            defData.AssignFrom(UnwrappedType.NewData());
                            valueToBeSet = defData;
                        }
                        else
                            valueToBeSet = DefaultData;
                    }
                }

                if(valueToBeSet != null)
                    SetValueFromData(valueToBeSet);

                UpdateControl();
                CreateArrayChildren();

                // A restored array with no editor or plugin opens so its elements become visible.
                if (!HasEditor && !HasPlugin && Expandable)
                    Expanded = true;

                ParentController.UpdateData(GetRootProperty(), ChangeReason.RestoreFromNil, GetFullName());
                Invalidate();
            }
            finally
            {
                ParentController.ResumeRedrawing();
            }
        }

        internal override void OnClick(System.Windows.Forms.MouseEventArgs e)
        {
            if (ParentController.Manager.GetColumnName(e.X) == ColumnName.Value && IsValueNil() && !IsReadonly && !IsDisabled)
            {
                // Manual default mode or a missing or nil default restores through the normal path;
                // otherwise the default data is applied directly.
                if (IsManualDefaultMode || DefaultData == null || DefaultData.IsNil)
                    RestoreFromNil();
                else
                    SetDefaultData();

                Expand();
                if (HasEditor)
                    OpenEditor();
                else if (HasPlugin)
                    OpenPlugin(false);
            }
            else
                base.OnClick(e);
        }

        /// <summary>
        /// While the Value column of an editable row is hovered, a nil optional or conditional
        /// array shows a click hint instead of its value text.
        /// </summary>
        public override string GetColumnValueText()
        {
            if (HasState(ItemState.Hover) && ParentController.SelectedColumn == ColumnName.Value && !IsReadonly)
            {
                if (IsValueNil() && Optional)
                    return ParentController.Tr("Auto (Click to edit)");
                if (IsValueNil() && Conditional)
                    return ParentController.Tr("Nil (Click to edit)");
            }
            return base.GetColumnValueText();
        }

        public override string GetValueAsString()
        {
            if (IsValueNil())
            {
                if (Conditional)
                    return "Nil";
                if (Optional)
                    return "Auto";
            }

            // Fewer than two children means only the button row exists. Otherwise the button is
            // left out of the count: four children show "Size: 3".
            if (ChildCount < 2)
                return ParentController.Tr("Empty");

            return ParentController.Tr("Size") + ": " + (ChildCount - 1);
        }

        public override void UpdateValue(object data)
        {
            if (!(data is Struct value))
                return;

            // Equal values are skipped unless the row is in Partial state, which always takes the
            // incoming value.
            if (!HasState(ItemState.Partial) && Value.Equals(value))
                return;

            // This code catches the case when *this, while having plugin opened, is updated
            // by main visitor (instead of being updated by its plugin fields).
            if(ParentController.PluginOwner == this)
            {
                var currentValue = Garmetra.Type.CreateDataFromRValue(FullTypeRef, value);
                ParentController.SetPluginValue(currentValue);
            }

            // In Partial state the incoming Struct reference is stored; otherwise its contents are
            // copied into the existing Value.
            if(HasState(ItemState.Partial))
                Value = value;
            else
                Value.AssignFrom(value);

            LiteralUnion = Value["Literal"].asUnion();
            UpdateControl();

            /* if the array size has changed, rebuild it. */
            var newSize = -1;
            if (LiteralUnion.Value != null && LiteralUnion.Value.TypeKind == TypeKind.LIST)
                newSize = LiteralUnion.Value.asList().Count;

            // A non-list literal gives size -1, which always triggers a rebuild, as does a
            // mismatch between element rows and list length.
            if (newSize < 0 || Items == null || Items.Count - 1 != newSize)
                RebuildItems();

            UpdateChilds();
            Invalidate();
        }

        /// <summary>
        /// Rows are recreated first so the base class resets the new children, not the discarded
        /// ones.
        /// </summary>
        public override void UpdateChildsToDefaults()
        {
            CreateArrayChildren();
            base.UpdateChildsToDefaults();
        }
        protected override System.Drawing.Font GetFontStyle(ColumnName columnName)
        {
            if (columnName != ColumnName.Value || Connected)
                return ParentController.Font;
            else if (Connected)
                return ParentController.BoldFont;

            // Bold marks a value that differs from its default. In manual mode the
            // IsManuallyDefault flag decides; otherwise IsDefaultValue decides, and a nil value
            // equal to the type's default stays in the regular font.
            if (IsManualDefaultMode)
            {
                if (!IsManuallyDefault)
                    return ParentController.BoldFont;
            }
            else
            {
                if (IsDefaultValueOfType && IsValueNil()) return ParentController.Font;
                if (!IsDefaultValue) return ParentController.BoldFont;
            }

            return ParentController.Font;
        }
    }
}
