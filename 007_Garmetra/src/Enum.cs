using System;

namespace Garmetra
{    
    /** Enum class that holds the selected member of the enumeration. */
    public class Enum : Data
    {
        /** Selected item value. */
        int selected;

        /** Finds the item value for the item at position `index`.
        @param index Item position. */
        public int this[int index] {
            get { return GetRootType().asEnumType().GetItemValue(index); }
        }

        /** Finds the item value for the identifier `ident` of the item name
        in the enumeration. 
        @param ident Item name */        
        public int this[string ident] {
            get { return GetRootType().asEnumType().GetItemValue(ident); }
        }

        /** Reports the number of enumeration items. */
        public int ItemCount {
            get { return GetRootType().asEnumType().ItemCount; }
        }

        /** Gets or sets selected item by its index. */
        public int Selected {
            // selected is an item position, not an item value, and the setter does not check it
            // against ItemCount.
            get { return selected; }
            set { selected = value; }
        }

        /** Gets or sets selected item by its name.
         @param ident Name of the selected item.
         @exception Throws exception if there is no an item named `ident`.
        */
        public string SelectedIdent {
            get { return GetRootType().asEnumType().GetItemIdent(selected); }
            set {
                int i = GetRootType().asEnumType().IndexOf(value);
                if (i < 0)
                {
                    throw new Error(
                        string.Format(
                            "Enumeration has no item named \"{0}\".",
                            value));
                }
                else
                {
                    this.Selected = i;
                }
            }
        }

        /** Gets selected enumeration item value. */
        public int SelectedValue {
            // E.g. items A=5 and B=7 with selected 1 give 7.
            get { return GetRootType().asEnumType().GetItemValue(selected); }
        }

        /** Finds the item name at position `index`. 
        @param index Item position.
        @return Item name.
        */
        public string GetItemIdent(Int32 index)
        {
            return GetRootType().asEnumType().GetItemIdent(index);
        }
        
        /** Finds the item value at position `index`. 
        @param index Item position.
        @return Item value.
        */
        public int GetItemValue(Int32 index)
        {
            return GetRootType().asEnumType().GetItemValue(index);
        }

        /** Find the item value from its name or returns -1 if such item does not exist. 
        @param name Item identifier or name.
        @return Item value if `name` is one of the item names else -1.
        */
        public int GetItemValue(string name)
        {
            return GetRootType().asEnumType().GetItemValue(name);
        }

        /// Adds item to enumeration with no elaborate value (i.e. number).
        public void AddItem(string ident)
        {
            // Adds to the nominal Type, while the lookups above read the root type.
            Type.asEnumType().AddItem(ident);
        }

        /** Create instance of type Enum. */
        public Enum() : base(new EnumType())
        {
            this.selected = 0;
        }

        /** Cloning constructor. 
        @param type actual type of instance to create.
        @param data source Enum instance to clone.
        */
        public Enum(Type type, Enum data): base(type)
        {
            // Copies the position only; the type passed in decides which item it names.
            this.selected = data.selected;
        }
        
        /** Create instance of type Enum. 
        @param type enumeration type. */
        public Enum(Type type) : base(type)
        {
            this.selected = 0; 
        }

        /** Create instance of type Enum. 
        @param type enumeration type.
        @param value enumeration item name. */
        public Enum(Type type, string value) : base(type)
        {
            // IndexOf gives a negative result for an unknown name, as the SelectedIdent setter
            // relies on, so selected can become -1 here, which ToString reports as "<incorrect>".
            this.selected = GetRootType().asEnumType().IndexOf(value);
        }

        public override TypeKind TypeKind {
            get { return TypeKind.ENUM; }
        }

        public override bool Equals(Data other)
        {
            if (other == null)
                return false;
            // Compares positions only, so enums of different types with the same position are
            // equal even when their names differ.
            return other.TypeKind == TypeKind.ENUM && 
                other.asEnum().Selected == Selected;
        }

        public override Data Clone() {
            return new Enum(Type.Clone(), this);
        }

        /** Reports the name of selected item or information "<incorrect>". */
        public override string ToString() {
            if (0 <= selected && selected < ItemCount) {
                return SelectedIdent;
            }
            else {
                return "<incorrect>";
            }
        }

        public override Enum asEnum() {
            return this;
        }

        public override bool TryAssignFrom(Data other) {
            string ident;
            if (other is Enum)
            {
                ident = other.asEnum().SelectedIdent;
            }
            else if (other is String)
            {
                ident = other.asString().Value;
            }
            else {
                return false;
            }
            // Matching is by item name, so an Enum of another type maps to this type's position of
            // the same name, and a String source is taken as a name.
            int s = GetRootType().asEnumType().IndexOf(ident);
            if (s >= 0 && s < ItemCount)
            {
                this.Selected = s;
                return true;
            }
            return false;
        }
    }
}
