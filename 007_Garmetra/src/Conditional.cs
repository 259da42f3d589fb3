namespace Garmetra
{
    /// Conditional class is nullable instance of the type
    /// described in the conditional type.
    public class Conditional : Data
    {
        /// Value managed by this conditional object.
        private Data val;

        /// Create `NIL` value of type.
        /// @param type Type of the Conditional instance.
        public Conditional(Type type) : base(type) {
            val = new Null();
        }
        
        /// Create `NIL` value of conditional type described by type name.
        /// @param typeName Name of conditional type i.e. `conditional<type>`.
        public Conditional(string typeName) 
            : base(new ConditionalType(typeName)) 
        {
            val = new Null();
        }

        internal Conditional(Type type, Data value) : base(type) {
            // Cloned so the caller's instance is not shared with this container.
            this.val = value.Clone();
        }

        public override Data Clone() {
            return new Conditional(type.Clone(), val.Clone());
        }
        public override Data CloneDepth() {
            return new Conditional(type.Clone(), val.CloneDepth());
        }
        public override TypeKind TypeKind {
            get { return TypeKind.CONDITIONAL; }
        }

        public override bool Equals(Data other) {
            if (other == null)
                return false;
            // Two Nil containers are equal because Null equals any NULL-kind value.
            return other.TypeKind == TypeKind.CONDITIONAL &&
                    other.asConditional().Value.Equals(this.Value);
        }

        /** @returns This object always */
        public override Conditional asConditional() {
            return this;
        }

        /** Check if the conditional container is empty i.e. holds NIL data. */
        public override bool IsNil {
            get { return val.TypeKind == TypeKind.NULL; }
        }

        /** Holds the container value.*/
        public Data Value {
            get { return val; }
            // Stored as given, without cloning it or checking it against the item type.
            set { val = value; }
        }

        /** If the conditional container is empty it reports `NIL` otherwise
        it reports a value it holds. */
        public override string ToString()
        {
            // The hidden setting is read from the held value's root type and masks the value as
            // "-".
            return IsNil ? 
                "Nil" : val.GetRootType().GetSetting(TypeSettings.HIDDEN_FIELDS) ?
                    "-" : val.ToString();
        }

        public override bool TryAssignFrom(Data other)
        {
                        
            // A null reference or any nil source, such as a Null or an empty Optional, clears this
            // container to Nil and succeeds.
            if (other == null || other.IsNil) {
                this.val = new Null();
                return true;
            }
            if (other.TypeKind == TypeKind.CONDITIONAL) {
                // A conditional source is unwrapped one level, so its inner value is converted,
                // not the container.
                other = other.asConditional().val;
            }            
            // Assigns into a fresh item instance so val is replaced only on success; a failed
            // assignment leaves the current value in place.
            Data tmp = GetRootType().asConditionalType().ItemType.NewData();
            if (tmp.TryAssignFrom(other)) {
                this.val = tmp;
                return true;
            }
            return false;
        }

        /** Assigns `NIL` as value of this instance. */
        public void AssignNilData()
        {
            val = new Null();
        }
        /** Assigns default not `NIL` value as value of this instance. */
        public void AssignDefaultNotNilData()
        {
            val = GetRootType().asConditionalType().ItemType.NewData();
        }
    }
}
