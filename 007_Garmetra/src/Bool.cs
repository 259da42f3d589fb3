namespace Garmetra
{
    
    /// Holds a boolean value.
    public class Bool : Data
    {
        /// Container for the field value 
        private bool value;

        /// Gets or sets the bool value.
        public bool Value {
            get { return value; }
            set { this.value = value; }
        }

        /// Creates instance of Bool.
        /// @param value Initial value of the Bool instance.
        public Bool(bool value) : base(new BoolType()) {
            this.value = value;
        }

        /// Used in other classes.
        /// @param type Type of this instance.
        /// @param value True for the TRUE value or False for FALSE.
        internal Bool(Type type, bool value) : base(type) {
            this.value = value;
        }

        public override TypeKind TypeKind {
            get { return TypeKind.BOOL; }
        }

        public override bool Equals(Data other)
        {
            if (other == null)
                return false;
            // Compares TypeKind, not the type object, so Bools of different named types with the
            // same value are equal.
            return other.TypeKind == TypeKind.BOOL &&
                other.asBool().Value == Value;
        }
        
        /// <inheritdoc cref="Data.asBool()"/>
        public override Bool asBool() {
            return this;
        }
        
        public override Data Clone() {
            // The type is cloned so the copy does not share its type object.
            return new Bool(Type.Clone(), value);
        }

        /** Reports `True` or `False` */
        public override string ToString() {
            if (value) {
                return "True";
            } else {
                return "False";
            }
        }

        /** Assign value of `other` Bool to this instance. */
        public override bool TryAssignFrom(Data other)
        {
            // Only Bool sources are accepted; Int or String values are not converted.
            if (other is Bool)
            {
                this.Value = other.asBool().Value;
                return true;
            }
            return false;
        }
    }
}
