using System;

namespace Garmetra
{
    /// String is variable size of UTF-8 sequence of 8-bit coded characters.
    public class String : Data {
        private string value = "";

        /// Gets or sets the value.
        public string Value {
            get { return value; }
            // null is stored as given; a fresh instance starts as an empty string.
            set { this.value = value; }
        }

        /// Create empty sting instance.
        public String() : base(new StringType()) {
        }

        /// Create empty sting instance of the `type`.
        public String(Type type) : base(type) {
        }

        /** Create instance of String.
        @param value Initial value of the String instance.
        */
        public String(string value) : base(new StringType()) {
            this.value = value;
        }

        /** Used in other classes.
        @param type Type of this instance.
        @param value Initial string value.
        */
        public String(Type type, string value) : base(type) {
            this.value = value;
        }

        /// The kind of this type is TypeKind.STRING.
        public override TypeKind TypeKind {
            get { return TypeKind.STRING; }
        }

        public override bool Equals(Data other)
        {
            if (other == null)
                return false;
            // Ordinal, case-sensitive comparison.
            return other.TypeKind == TypeKind.STRING && other.asString().Value == Value;
        }

        /// <inheritdoc cref="Data.asString()"/>
        public override String asString() {
            return this;
        }

        /// <inheritdoc cref="Data.Clone()"/>
        public override Data Clone() {
            return new String(Type.Clone(), value);
        }

        public override string ToString() {
            // Returns the raw value without quotes.
            return value;
        }

        /// Assign value from another isntance of the String.
        public override bool TryAssignFrom(Data other) {
            // Only String sources; numbers are not converted to text.
            if (other is String) {
                Value = other.asString().Value;
                return true;
            }
            return false;
        }
    }
}
