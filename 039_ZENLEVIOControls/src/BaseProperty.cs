using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace ZENLEVIO.Controls {
    /// <summary>
    /// Base of every row in the grid: keeps state flags, the child list and layout position.
    /// </summary>
    public abstract class BaseProperty {
        private ItemState state;
        private Boolean expanded;
        private string tip;
        protected List<BaseProperty> Items;
        private BaseProperty parent;
        private PropertiesControl parentController;

        /// <summary>
        /// Flags combine freely; HasState needs all given bits to be set.
        /// </summary>
        [System.Flags]
        public enum ItemState {
            None = 0,
            /// <summary>
            /// Invert color scheme, in contrary to selected state
            /// </summary>
            Highlight           = 1 << 0,
            /// <summary>
            /// Invert color scheme for property with focus
            /// </summary>
            Selected            = 1 << 1,
            HiddenValue         = 1 << 2,
            /// <summary>
            /// Mouse is over this property
            /// </summary>
            Hover               = 1 << 3,
            /// <summary>
            /// It is possible to select this property
            /// </summary>
            Selectable          = 1 << 4,
            /// <summary>
            /// Drawer a bit different if value is partial to hide this mark on target editor
            /// </summary>
            Partial             = 1 << 5,
            /// <summary>
            /// Directly connected with instance alias
            /// </summary>
            Connected           = 1 << 6,
            /// <summary>
            /// Hide type details on header
            /// </summary>
            TypeHidden          = 1 << 7,
            /// <summary>
            /// Search for objects with the same state,
            /// as ForkSelector or EnableManualInput
            /// </summary>
            ForkSelector        = 1 << 8,
            /// <summary>
            /// Will use custom background color
            /// </summary>
            CustomBackColor     = 1 << 9,
            /// <summary>
            /// Show this type on menu to allow to hide it
            /// </summary>
            Hideable            = 1 << 10,
            /// <summary>
            /// For structures always expanded, but ignore selected state
            /// </summary>
            AlwaysExpanded      = 1 << 11,
            ImportDisabled      = 1 << 12,
            ManualNotify        = 1 << 13,
            /// <summary>
            /// Not a element of parent - merge with parent
            /// </summary>
            Groupped            = 1 << 14,
            /// <summary>
            /// For case, where intermediate objects is sausage,
            /// but all child have normal behaviour
            /// </summary>
            IgnoreIntermediateNotify         = 1 << 15,
            /// <summary>
            /// Disabled can change. Current state is configured by the system and can be locked.
            /// </summary>
            Disabled            = 1 << 16,
            /// <summary>
            /// Disabled toggle is shown.
            /// </summary>
            CanBeDisabled       = 1 << 17,
            /// <summary>
            /// When manual default mode is enabled, only default values are allowed to send.
            /// </summary>
            ManualDefaultMode   = 1 << 18,
            /// <summary>
            /// When manual default mode is enabled,
            /// this flag indicates, the default value should be sent.
            /// </summary>
            ManuallyDefault     = 1 << 19,
            /// <summary>
            /// Flag indicate, that control received list contains multiple values
            /// </summary>
            VariousValues       = 1 << 20,
            /// <summary>
            /// Values can be dropped on this property
            /// </summary>
            ALLOW_DROP_HERE     = 1 << 21,
            /// <summary>
            /// Mark the value as the default one
            /// </summary>
            MARK_DEFAULT        = 1 << 22,
            /// <summary>
            /// Property belongs to a port that is not used
            /// </summary>
            UNUSED              = 1 << 23,
            /// <summary>
            /// Property is shown with a warning
            /// </summary>
            WARNING             = 1 << 24,
            /// <summary>
            /// Property is built for an input that the instance does not hold itself
            /// </summary>
            IsVirtual           = 1 << 25,
        }

        /// <summary>
        /// Accessibility wrapper for a row; children are built once at construction and do not
        /// follow later child changes.
        /// </summary>
        public class BasePropertyAccessibleObject : AccessibleObject {
            public BaseProperty Property { get { return property; } }

            public System.Collections.ObjectModel.ReadOnlyCollection<AccessibleObject> AccessibilityChildObjects {
                get {
                    return children.AsReadOnly();
                }
            }
            private BaseProperty property;
            private List<AccessibleObject> children;

            public BasePropertyAccessibleObject(BaseProperty property) {
                this.property = property;
                this.children = GetChildAccessibleObjects();
            }

            protected virtual List<AccessibleObject> GetChildAccessibleObjects() {
                List<AccessibleObject> children = new List<AccessibleObject>();
                for(int i = 0; i < property.ChildCount; i++) {
                    // Recurses through the whole subtree, so building the root's object creates
                    // objects for every row.
                    children.Add(property.GetChild(i).CreateAccessibleObject());
                }
                return children;
            }

            public override string Name {
                get {
                    if(property is PropertyType.RowPresenter typedProperty) {
                        return typedProperty.Name;
                    } else {
                        return property.GetType().Name;
                    }
                }
            }

            public override string Value {
                get {
                    if(property is PropertyType.RowPresenter typedProperty) {
                        return typedProperty.GetColumnValueText();
                    } else {
                        return "No value attribute of type " + property.GetType();
                    }
                }
            }

            public override Rectangle Bounds {
                get {
                    // Screen position of the row's top, then shifted by the scroll offset; width
                    // and height come from the column manager.
                    Point location = property.ParentController.PointToScreen(new Point(0, property.Top));
                    Point scroll = property.ParentController.ScrollOffset;
                    return new Rectangle(
                        location.X - scroll.X,
                        location.Y - scroll.Y,
                        property.ParentController.Manager.LineWidth,
                        property.ParentController.Manager.LineHeight
                    );
                }
            }

            public override AccessibleStates State {
                get {
                    AccessibleStates result = AccessibleStates.None;
                    if(!property.Visible) {
                        result |= AccessibleStates.Invisible;
                    }
                    if(property.Expanded) {
                        result |= AccessibleStates.Expanded;
                    } else {
                        result |= AccessibleStates.Collapsed;
                    }
                    return result;
                }
            }

            public override AccessibleObject GetChild(int index) {
                return children[index];
            }

            public override AccessibleRole Role {
                get { return AccessibleRole.PropertyPage; }
            }

            public override int GetChildCount() {
                return children.Count;
            }

            public override AccessibleObject HitTest(int x, int y) {
                // Compares the screen point with Bounds, which are screen based.
                if(!Bounds.Contains(new Point(x, y))) {
                    return null;
                }
                return this;
            }
        }

        virtual internal AccessibleObject CreateAccessibleObject() {
            return new BasePropertyAccessibleObject(this);
        }

        public PropertiesControl ParentController {
            get {
                return this.parentController;
            }
            private set {
                this.parentController = value;
            }
        }

        virtual internal Brush CustomBackBrush { get; set; }

        /// <summary>
        /// Depth in the tree: 0 for a root, 1 for its direct child.
        /// </summary>
        public int IntendLevel {
            get {
                if(Parent != null) {
                    return Parent.IntendLevel + 1;
                } else {
                    return 0;
                }
            }
        }

        public Int32 Top { get; protected set; }

        public Int32 Height { get; protected set; }

        public Object Tag { get; set; }

        /// <summary>
        /// Rows with children cannot expand while type details are hidden or the row is connected.
        /// </summary>
        public Boolean Expandable {
            get {
                return (Items != null) && !TypeDetailsHidden && !Connected;
            }
        }

        public Boolean TypeDetailsHidden {
            get {
                return HasState(ItemState.TypeHidden);
            }
            protected set {
                SetState(ItemState.TypeHidden, value);
            }
        }

        public Boolean ValueHidden {
            get {
                return HasState(ItemState.HiddenValue);
            }
            set {
                SetState(ItemState.HiddenValue, value);
            }
        }

        public Boolean Connected {
            get {
                return HasState(ItemState.Connected);
            }
            set {
                SetState(ItemState.Connected, value);
            }
        }

        public Boolean AlwaysExpanded {
            get {
                return HasState(ItemState.AlwaysExpanded);
            }
            set {
                SetState(ItemState.AlwaysExpanded, value);
            }
        }

        internal Boolean ForkSelector {
            get {
                return HasState(ItemState.ForkSelector);
            }
            set {
                SetState(ItemState.ForkSelector, value);
            }
        }

        ///<summary>Return true if item is disabled, or properties are locked, and editing name is impossible</summary>
        public Boolean IsDisabled {
            get {
                // Various values lock the row the same as Disabled; a frozen row also counts.
                return ((state & (ItemState.Disabled | ItemState.VariousValues)) != 0) || IsFrozen;
            }
        }

        public Boolean IsHovered {
            get {
                return ((state & ItemState.Hover) != 0);
            }
        }

        public Boolean IsManualDefaultMode {
            get {
                return HasState(ItemState.ManualDefaultMode);
            }
            set {
                // Changes spread to the whole subtree, and only when the value actually differs.
                if(IsManualDefaultMode != value) {
                    SetState(ItemState.ManualDefaultMode, value);
                    if(Items != null) {
                        foreach(BaseProperty child in Items) {
                            child.IsManualDefaultMode = value;
                        }
                    }
                }
            }
        }

        public Boolean IsManuallyDefault {
            get {
                if(!IsManualDefaultMode) {
                    return false;
                }
                // Partial rows like single bits have no own flag, so the parent's flag is used.
                if(HasState(ItemState.Partial) && (parent != null)) {
                    //For example bits. Real value is in parent. Single bit have no manual flag.
                    return parent.IsManuallyDefault;
                } else {
                    return HasState(ItemState.ManuallyDefault);
                }
            }
            set {
                SetState(ItemState.ManuallyDefault, value);
            }
        }

        public virtual Boolean IsDefaultValue => false;

        public virtual Boolean IsDefaultValueOfType => false;

        public virtual String Tooltip {
            get {
                return tip;
            }
            set {
                tip = value;
            }
        }

        public BaseProperty Parent {
            get {
                return parent;
            }
            private set {
                parent = value;
            }
        }

        public virtual Boolean Expanded {
            get {
                // A disabled row always reports collapsed, even if expanded or AlwaysExpanded is
                // set.
                return (expanded||AlwaysExpanded) && (!IsDisabled);
            }
            internal set {
                expanded = value;
            }
        }

        public Boolean IsFrozen { get; set; }
        public Boolean ShowValueInFrozenState { get; set; }

        protected BaseProperty(PropertiesControl controller, BaseProperty parent) {
            this.ParentController = controller;
            this.Parent = parent;
            this.Visible = true;
        }

        /// <summary>Returns true if point x,y is on item area</summary>
        protected Boolean InItemRegion(int x, int y) {
            // Top and bottom edges both count as inside, so a row Height tall covers Height plus 1
            // pixels.
            if((y < Top) || (y > (Top + Height))) {
                return false;
            }
            return true;
        }

        /// <summary>Add flag value to instance</summary>
        public void SetState(ItemState newState, Boolean value = true) {
            if(value) {
                state = state | newState;
            } else {
                state = state & (~newState);
            }
        }

        /// <summary>Returns true if item has all given flags</summary>
        public Boolean HasState(ItemState flag) {
            // Passing None always returns true.
            return state.HasFlag(flag);
        }

        internal virtual void OnClick(MouseEventArgs e) {
        }

        internal virtual void OnDoubleClick(MouseEventArgs e) {
        }

        internal virtual void OnPropertySelectChanged(Boolean newState) {
            SetState(ItemState.Selected, newState);
        }

        internal virtual void OnPropertyHoverChanged(Boolean newState) {
            SetState(ItemState.Hover, newState);
        }

        public BaseProperty GetRootProperty() {
            // Groupped rows stop the climb and count as roots of their own.
            if((Parent != null) && !this.HasState(ItemState.Groupped)) {
                return Parent.GetRootProperty();
            }
            return this;
        }

        /// <summary>Returns count of all child properties</summary>
        public int ChildCount {
            get {
                if(Items == null) {
                    return 0;
                }
                return Items.Count;
            }
        }

        /// <summary>Add child as last in this group membership</summary>
        /// <param name="newItem">Item to add</param>
        public virtual void AddChild(BaseProperty newItem) {
            if(Items == null) {
                Items = new System.Collections.Generic.List<BaseProperty>();
            }
            Items.Add(newItem);
        }

        /// <summary>Add child at given position</summary>
        /// <param name="position">Child index in item list, starting with 0; positions past the end append</param>
        /// <param name="newItem">Item to add</param>
        public virtual void InsertChild(int position, BaseProperty newItem) {
            // Negative position throws; positions past the end append instead of failing.
            if(position < 0) {
                throw new System.IndexOutOfRangeException();
            }
            if(Items == null) {
                Items = new System.Collections.Generic.List<BaseProperty>();
            }
            if(position > Items.Count) {
                Items.Add(newItem);
            } else {
                Items.Insert(position, newItem);
            }
        }

        /// <summary>Get child by index</summary>
        /// <param name="no">index in properties list</param>
        /// <returns>Requested property</returns>
        public BaseProperty GetChild(int no) {
            if(Items == null) {
                return null;
            }
            // Index equal to Count passes this check and then throws from the list itself.
            if(Items.Count < no) {
                throw new System.IndexOutOfRangeException();
            }
            return Items[no];
        }

        public void SetChild(int no, BaseProperty prop) {
            if(Items == null) {
                return;
            }
            if(Items.Count < no) {
                throw new System.IndexOutOfRangeException();
            }
            this.Items[no] = prop;
        }

        /// <summary>Clear child list</summary>
        public void ClearChilds() {
            if(Items == null) {
                return;
            }
            // Only children that implement IDisposable are disposed before the list is cleared.
            foreach(var item in Items.OfType<IDisposable>()) {
                item.Dispose();
            }
            Items.Clear();
        }

        /// <summary>Remove child from this item</summary>
        /// <param name="child">Child to remove</param>
        public void RemoveChild(BaseProperty child) {
            if(Items != null) {
                Items.Remove(child);
            }
        }

        /// <summary>Check if this property has given child</summary>
        public Boolean HasChild(BaseProperty child) {
            return (Items != null) && (Items.Contains(child));
        }

        public int GetChildIndex(BaseProperty child) {
            if(Items != null) {
                return Items.IndexOf(child);
            }
            return -1;
        }

        /// <summary>
        /// Set custom background and apply to itself, and all child elements
        /// </summary>
        /// <param name="customBrush">Value to use, if state is changed to CustomBackColor</param>
        public void SetCustomBackColor(Brush customBrush) {
            // Brush and flag are applied to the whole subtree, not only to this row.
            CustomBackBrush = customBrush;
            SetState(ItemState.CustomBackColor);
            for(int i = 0; i < ChildCount; i++) {
                GetChild(i).SetCustomBackColor(customBrush);
            }
        }

        /// <summary>Gets font color for property subitem</summary>
        /// <param name="columnName"></param>
        protected virtual Color GetFontColor(ColumnName columnName) {
            // Hover and selection win over disabled or frozen grey text.
            if(HasState(ItemState.Hover)) {
                return SystemColors.HighlightText;
            } else if(HasState(ItemState.Selected)) {
                return SystemColors.HighlightText;
            } else if(!ParentController.Enabled || IsFrozen) {
                return SystemColors.GrayText;
            }
            return ParentController.ForeColor;
        }

        /// <summary>Gets background color for property subitem</summary>
        protected virtual Brush GetBackColorBrush() {
            // Priority: selected, hover, custom colour, odd row highlight, partial depth bands,
            // then plain background.
            if(HasState(ItemState.Selected)) {
                return SystemBrushes.Highlight;
            } else if(HasState(ItemState.Hover)) {
                return SystemBrushes.HotTrack;
            } else if(HasState(ItemState.CustomBackColor)) {
                return CustomBackBrush;
            } else if((!HasState(ItemState.Partial)) && HasState(ItemState.Highlight) && ParentController.HighlightOddRows) {
                return ParentController.HighlightBrush;
            } else if(HasState(ItemState.Partial) && ParentController.HighlightOddPartial) {
                // Partial rows alternate by depth, so odd levels use the second brush and even
                // levels the first.
                if(IntendLevel % 2 != 0) {
                    return ParentController.SecondBackgroundBrush;
                }
                return ParentController.FirstBackgroundBrush;
            }
            return ParentController.BackgroundBrush;
        }

        public virtual void UpdateValue(Object newValue) { }

        public void UpdateVariousValuesState(bool value) {
            if(HasState(ItemState.VariousValues) != value) {
                // Leaving the various values state collapses an expandable row before the flag
                // clears.
                if(!value && Expandable) {
                    this.Expanded = false;
                }
                this.SetState(ItemState.VariousValues, value);
                this.Invalidate();
            }
        }

        internal virtual string GetToolTip(ColumnName selectedColumn) {
            return Tooltip;
}

        public Boolean Visible { get; internal set; }

        public virtual Boolean IsReadonly {
            get {
                return false;
        }
            set { }
        }

        abstract public void DrawRow(Point offset, Graphics context);

        abstract public BaseProperty GetItemAtXY(int x, int y);

        abstract public int ComputeLayout(int topPosition);

        abstract public void Invalidate();

        abstract public void UpdateControl();

        internal virtual void Retranslate() { }
        #region Column bounds and position helpers

        /// <summary>
        /// Calculate relative rectangle for named column.
        /// </summary>
        /// <param name="name">Column name</param>
        /// <returns>Computed rectangle</returns>
        public Rectangle ColumnBound(ColumnName name) {
            // Column positions come from the shared manager, so every row has the same column
            // layout and line height.
            ColumnManager.ColumnSettings setting = ParentController.Manager[name];
            return new Rectangle(setting.Left, Top, setting.Width, ParentController.Manager.LineHeight);
        }

        public Rectangle ColumnBound(int index) {
            ColumnManager.ColumnSettings setting = ParentController.Manager[index];
            return new Rectangle(setting.Left, Top, setting.Width, ParentController.Manager.LineHeight);
        }

        public Rectangle Bounds {
            get {
                return new Rectangle(0, Top, ParentController.Manager.LineWidth, ParentController.Manager.LineHeight);
            }
        }
        #endregion

        virtual public void OnMouseOver(ColumnName column, ref bool revertCursor, ref bool suppressCursorChange, ref Cursor newCursor) {
            // Frozen rows ask the caller to restore and then keep the default cursor.
            if (IsFrozen) {
                revertCursor = true;
                suppressCursorChange = true;
            }
        }
    }
}
