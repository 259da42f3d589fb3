using System;

namespace Garmetra {
    /// Represents NIL.
    public class Null : Data {
        /// Creates NIL
        public Null() : base(new NullType()) {
        }

        /// Creates NIL that described by specific instance of type. Used internally.
        internal Null(Type type) : base(type) {
        }

        public override TypeKind TypeKind {
            get { return TypeKind.NULL; }
        }

        public override bool Equals(Data other)
        {
            // Any NULL-kind value is equal, whatever its type object.
            return other == null ? false : other.TypeKind == TypeKind.NULL;
        }
        
        public override Data Clone() {
            return new Null(this.Type.Clone());
        }

        /** Returns the string NIL but it does not have any sense in the implementation.
        It is devised to fill gaps in the other members and potential support for logging.
        */
        public override string ToString() {
            return "Null";
        }

        /** @returns This instance */
        public override Null asNull() {
            return this;
        }

        /** @returns Always true */
        public override bool TryAssignFrom(Data other) {
            // Accepts any source, including null, and changes nothing.
            return true;
        }

        /** @returns Always true */
        public override bool IsNil {
            // Conditional and Optional test their value's TypeKind for NULL rather than calling
            // this.
            get { return true; }
        }
    }
}
