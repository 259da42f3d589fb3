using System;
using System.Collections.Generic;

namespace Garmetra
{
    /// All GARMETRA typed data are derived from Data class hierarchy.
    public abstract class Data :
        System.IEquatable<Data>
    {
        /** Type of this instance. It could be pseudo type `TypeRef` that refers to xml
            structure type. */
        protected Type type;

        /** Create default instance of a data class described by the type stored
            in typeName.
            @param typeName Unique type name that addresses type in type library.
        */
        internal Data(string typeName) {
            // The type is kept as a TypeRef by name; members that need bounds or items go through
            // GetRootType.
            type = new TypeRef(typeName);
        }

        /** Create default instance of a data class created from the type.
            @param type Type of `this` constructed instance.
        */
        internal Data(Type type) {
            this.type = type;
        }

        /** Assigns values of the `other` data instance to `this` if possible.
            This is a wrapper to `TryAssignFrom(Data other)` method.
            @param other Another Data instance that is used to assign values in
            `this`.
            @exception If casting of the `other` to `this` instance type is not implicit.
        */
        public void AssignFrom(Data other) {
            if (!TryAssignFrom(other)) {
                // other may be null here; string.Format renders the null name as empty text.
                throw new Error(string.Format(Message.MSG_BAD_ASSIGNEMT,
                    Type.Name, other?.Type.Name));
            }
        }

        /** Try to assign values of the `other` instance to `this` instance.
            Method does not throw exception but returns false if the static type of
            `other` cannot be casted to `this` static type.
            @param other Right side of the assignment operator.
            @returns True if assignment	succeeds else false.
        */
        public abstract bool TryAssignFrom(Data other);

        /** Creates deep copy of this instance. */
        public abstract Data Clone();

        /** Creates a deep copy of this instance with one exception. The child objects of the
        Ptr class does not cloned.
        @returns Object copy that can differ from the original on the values only.
        */
        public virtual Data CloneDepth()
        {
            // Default for leaf types; List, Blob, Conditional and Optional override it.
            return this.Clone();
        }

        /** Creates clone of an instance that is passed as argument. */
        public static Data Clone(Data data) {
            // A null argument yields null instead of throwing.
            return data != null ? data.Clone() : null;
        }

        /// The Setting is true if Hidden setting was set in XML type structure.
        public bool Hidden {
            // Read from the nominal Type, whereas Conditional and Optional read this setting from
            // the root type of their value.
            get { return Type.GetSetting(TypeSettings.HIDDEN_FIELDS); }
        }

        /** A type of this instance. */
        public Type Type {
            get { return type; }
            set { type = value; }
        }

        /// Reports the "unpacked" type.
        public virtual Type GetRootType() {
            // All shown subclasses use this implementation.
            return type.GetRootType();
        }

        /// The name of nominal type of this instance.
        public string TypeName {
            get { return type.Name; }
        }

        /// Synonym for `this is Nil`.
        public virtual Boolean IsNil {
            // Among the shown classes, only Null, Conditional and Optional override this; the
            // containers report true while holding a Null.
            get { return false; }
        }

        /// Checks if `this` object equals to `other`.
        public abstract bool Equals(Data other);

        /// Cast this instance to appropriate class.
        public virtual Bool asBool() {
            // Each subclass overrides only its own cast to return itself; every other cast throws
            // Error with MSG_CAST.
            throw new Error(Message.MSG_CAST);
        }
        
        /// Cast this instance to appropriate class.
        public virtual Int asInt() {
            throw new Error(Message.MSG_CAST);
        }

        /// Cast this instance to appropriate class.
        public virtual Long asLong() {
            throw new Error(Message.MSG_CAST);
        }

        /// Cast this instance to appropriate class.
        public virtual Float asFloat() {
            throw new Error(Message.MSG_CAST);
        }

        /// Cast this instance to appropriate class.
        public virtual Double asDouble() {
            throw new Error(Message.MSG_CAST);
        }

        /// Cast this instance to appropriate class.
        public virtual Float asReal() {
            throw new Error(Message.MSG_CAST);
        }

        /// Cast this instance to appropriate class.
        public virtual String asString() {
            throw new Error(Message.MSG_CAST);
        }

        /// Cast this instance to appropriate class.
        public virtual Blob asBlob() {
            throw new Error(Message.MSG_CAST);
        }

        /// Cast this instance to appropriate class.
        public virtual Enum asEnum() {
            throw new Error(Message.MSG_CAST);
        }

        /// Cast this instance to appropriate class.
        public virtual Struct asStruct() {
            throw new Error(Message.MSG_CAST);
        }

        /// Cast this instance to appropriate class.
        public virtual List asList() {
            throw new Error(Message.MSG_CAST);
        }

        /// Cast this instance to appropriate class.
        public virtual Ptr asPtr() {
            throw new Error(Message.MSG_CAST);
        }

        /// Cast this instance to appropriate class.
        public virtual Union asUnion() {
            throw new Error(Message.MSG_CAST);
        }

        /// Cast this instance to appropriate class.
        public virtual Null asNull() {
            throw new Error(Message.MSG_CAST);
        }

        /// Cast this instance to appropriate class.
        public virtual Conditional asConditional() {
            throw new Error(Message.MSG_CAST);
        }

        /// Cast this instance to appropriate class.
        public virtual Optional asOptional() {
            throw new Error(Message.MSG_CAST);
        }

        /// This type of data.
        public abstract TypeKind TypeKind { get; }
    }
}
