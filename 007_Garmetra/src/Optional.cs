namespace Garmetra
{
    /// Optional class is nullable instance of the type
    /// described in the optional type.
    public class Optional : Data
    {
        /// Value managed by this optional object.
        private Data val;

        /** Create `AUTO` value of type.
         @param type Type of the Optional instance.
        */
        public Optional(Type type) : base(type) {
            val = new Null();
        }
        
        /** Create `AUTO` value of optional type described by type name.
         @param typeName Name of optional type.
        */
        public Optional(string typeName)
            : base(new OptionalType(typeName)) 
        {
            val = new Null();
        }

        internal Optional(Type type, Data value) : base(type) {
            // Cloned so the caller's instance is not shared with this container.
            this.val = value.Clone();
        }

        public override Data Clone() {
            return new Optional(type.Clone(), val.Clone());
        }
        public override Data CloneDepth() {
            return new Optional(type.Clone(), val.CloneDepth());
        }
        public override TypeKind TypeKind {
            get { return TypeKind.OPTIONAL; }
        }

        public override bool Equals(Data other) {
            if (other == null)
            {
                return false;
            }
            // Two Auto containers are equal because Null equals any NULL-kind value.
            return other.TypeKind == TypeKind.OPTIONAL &&
                other.asOptional().Value.Equals(Value);
        }

        /** @returns This object always */
        public override Optional asOptional() {
            return this;
        }

        /** Check if the optional container is auto i.e. holds Null data. */
        public override bool IsNil {
            get { return val.TypeKind == TypeKind.NULL; }
        }

        /** Container value.*/
        public Data Value {
            get { return val; }
            // Stored as given, without cloning it or checking it against the item type.
            set { val = value; }
        }


        /** If the optional container is empty it reports `AUTO` otherwise it reports a value it holds. */
        public override string ToString()
        {
            // The hidden setting is read from the held value's root type and masks the value as
            // "-".
            return IsNil ? 
                "Auto" : val.GetRootType().GetSetting(TypeSettings.HIDDEN_FIELDS) ?
                    "-" : val.ToString();
        }
        
        public override bool TryAssignFrom(Data other)
        {
            // A null reference or any nil source, such as a Null or an empty Conditional, resets
            // this container to Auto and succeeds.
            if (other == null || other.IsNil)
            {
                this.val = new Null();
                return true;
            }
            if (other.TypeKind == TypeKind.OPTIONAL)
            {
                // An optional source is unwrapped one level, so its inner value is converted, not
                // the container.
                other = other.asOptional().val;
            }            
            // Assigns into a fresh item instance so val is replaced only on success; a failed
            // assignment leaves the current value in place.
            Data tmp = this.GetRootType().asOptionalType().ItemType.NewData();
            if (tmp.TryAssignFrom(other)) {
                this.val = tmp;
                return true;
            }
            return false;
        }

        /** Sets `AUTO` value of `Value`. */
        public void AssignNilData()
        {
            this.val = new Null();
        }
        /** Assign default not `AUTO` value. */
        public void AssignDefaultNotNilData()
        {
            this.val = GetRootType().asOptionalType().ItemType.NewData();
        }
    }
}
