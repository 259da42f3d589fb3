using System;
using System.Collections.Generic;
using System.Collections;

namespace Garmetra
{
    /// List can store one, two and multidimensional collections.
    public class List : Data,
        IEnumerable<Data>
    {
        

        /// Container for items of multidimensional array.
        private System.Collections.Generic.List<Data> items;

        /** Creates instance of List.
        @param type Type of a list instance.
        @exception Throws Error if the type is not ListType type.
        */
        public List(Type type) : base(type)
        {
            this.items = new System.Collections.Generic.List<Data>();
        }

        /** Creates instance of List with preallocated items container.
        @param type Type of a list instance.
        @param initialCapacity preallocated number of items container.
        @exception Throws Error if the type is not ListType type.
        */
        public List(Type type, int initialCapacity) : base(type)
        {
            this.items = new System.Collections.Generic.List<Data>(initialCapacity);
        }

        /** Creates instance of List that can store list of values of type with ItemTypeName.
        @param ItemTypeName Names of stored items.
        */
        public List(string itemTypeName) : base(new ListType(itemTypeName))
        {
            this.items = new System.Collections.Generic.List<Data>();
        }

        /** Creates instance of List with preallocated item container that can store list of values of type with ItemTypeName.
        @param ItemTypeName Names of stored items.
        */
        public List(string itemTypeName, int initialCapacity) : base(new ListType(itemTypeName))
        {
            this.items = new System.Collections.Generic.List<Data>(initialCapacity);
        }

        /** Used in the cloning process.
        @param type Type of this object.
        @param data Targeting data object to pattern the data.
        */
        internal List(Type type, List data) : base(type)
        {
            int len = data.Count;
            this.items = new System.Collections.Generic.List<Data>(len);
            for (int i = 0; i < len; i++)
            {
                // Item-wise Clone, so each item is copied rather than shared.
                this.items.Add(data[i].Clone());
            }
        }

        public override TypeKind TypeKind {
            get { return TypeKind.LIST; }
        }

        /** If this and other lists have the same number of items and all the
        items are equal then true is returned. */
        public override bool Equals(Data other) {
            if (other == null)
                return false;

            if (other.TypeKind == TypeKind.LIST) {
                List b = other.asList();
                if (this.items.Count != b.items.Count)
                    return false;
                // Order matters; the same items in another order are unequal.
                for (int i = 0; i < this.items.Count; ++i) {
                    if (!this.items[i].Equals(b.items[i])) {
                        return false;
                    }
                }
                return true;
            }
            return false;
        }

        /** Dynamic cast to List data.
        @returns this 
        */
        public override List asList() {
            return this;
        }

        public override Data CloneDepth() {
            // Shares this.Type, unlike Clone, which clones it; the items container from the
            // constructor is replaced to preset its capacity.
            List o = new List(this.Type);
            o.items = new System.Collections.Generic.List<Data>(this.Count);
            for (int i = 0; i < this.Count; i++) {
                o.Add(this.items[i].CloneDepth());
            }
            return o;
        }


        public override Data Clone() {
            return new List(Type.Clone(), this);
        }


        /** Returns the List size.
         */
        public int Count {
            get {
                return items.Count;
            }
        }

        /** Reports the type of the list items. */
        public Type ItemType {
            get {                
                return this.GetRootType().asListType().ItemsType; 
            }
        }

        /** Reports the type name of the list items. */
        public string ItemTypeName {
            get {
                return this.ItemType.Name;
            }
        }

        /** The GARMETRA data operator [] to access the item at the `index` position.
        @index Item position number that starts from 0.
        @returns Data item at the position `index`.
        @exception Throws the index exception if the `index` exceeds the bounds of the list.
        */
        public Data this[int index] {
            get
            {                
                // Throws Error with MSG_INDEX rather than the container's own exception.
                if (0 <= index && index < items.Count)
                {
                    return items[index];
                }
                else {
                    throw new Error(Message.MSG_INDEX);
                }
            }
        }

        /** Adds item instance to the list.
        @data piece of GARMETRA data to add the list.
        */
        public void Add(Data data) {
            // Stores the reference as given, without checking it against the item type.
            items.Add(data);
        }

        /** Creates new item containing default value of this list Item type and appends it to the end of the list. */
        public void Add() {
            // The item type is resolved through the root type.
            items.Add(Type.GetRootType().asListType().ItemsType.NewData());
        }

        /** Clears this array of the items. */
        public void Clear() {
            items.Clear();
        }

        /** Removes instance of Data type located at index position that starts from 0.
         @param index Placement of item in the collection.    
        */
        public void Remove(Int32 index) {
            if (0 <= index && index < items.Count)
            {
                items.RemoveAt(index);
            }
            else {
                throw new Error(Message.MSG_INDEX);
            }
        }

        /** Insert `data` to the list at position `index`.
        @data Data instance.
        @index Position number located at the list that starts from 0.
        */
        public void Insert(int index, Data data)
        {
            // An index equal to Count is accepted and appends.
            if (0 <= index && index <= items.Count)
            {
                items.Insert(index, data);
            }
            else
            {
                throw new Error(Message.MSG_INDEX);
            }
        }

        /** Resize List.
        @count Number of items in the list.
        @exception Throws Error if this instance is not an ListType type.
        */
        public void Resize(int count) {
            // Growth appends default items of the item type; shrinking drops items from the end,
            // so Resize(0) empties the list.
            while (items.Count < count)
            {
                items.Add(Type.GetRootType().asListType().ItemsType.NewData());
            }
            while (items.Count > count)
            {
                items.RemoveAt(items.Count - 1);
            }
        }


        /** Converts this object into the string representation. */
        public override string ToString() {
            int v = items.Count;
            if (v > 0) {
                System.Text.StringBuilder s = new System.Text.StringBuilder("{");
                int n = 0;
                for (int i = 0; i < v; ++i) {
                    // n grows for every item, so a separator precedes each item after the first;
                    // e.g. items 1, a hidden item and 3 print as "{1;-;3}".
                    if (n > 0) {
                        s.Append(';');
                    }
                    if (!items[i].Hidden)
                    {
                        ++n;
                        s.Append(items[i].ToString());
                    }
                    else {
                        ++n;
                        s.Append('-');
                    }
                }
                s.Append('}');

                return s.ToString();
            }
            else {
                // An empty list prints "Empty array", not "{}".
                return "Empty array";
            }
        }

        public override bool TryAssignFrom(Data other) {
            if (other is List) {
                List o = other.asList();
                Type type = this.ItemType;
                // Builds into a temporary list so a failing item leaves this list unchanged; each
                // item is converted into a fresh instance of this list's item type, so source
                // items are never shared.
                var tmp = new System.Collections.Generic.List<Data>(o.Count);
                for (int i = 0; i < o.Count; ++i)
                {
                    Data d = type.NewData();
                    if (!d.TryAssignFrom(o[i])) {
                        return false;
                    }
                    tmp.Add(d);
                }
                this.items = tmp;

                return true;
            }
            return false; 
        }

        /** Enables `foreach` on this instance. */
        public IEnumerator<Data> GetEnumerator()
        {
            // Changing the list during foreach makes the enumerator throw on its next step, as
            // List<T> does.
            return items.GetEnumerator();
        }

        /** 
         * Provides enumeration on the underlying container
         */
        IEnumerator IEnumerable.GetEnumerator()
        {
            return items.GetEnumerator();
        }
    }
}
