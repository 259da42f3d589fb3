using System;

namespace Garmetra
{
    /// Container for generic integer values range of -2^31..2^31-1
    public class Int : Data
    {
        /** Holds the value.
        */
        private int value = 0;

        /// Gets or sets the value.
        public int Value {
            set {
                // Bounds come from the root type; out-of-range values throw, while TryAssignValue
                // returns false.
                if (Min <= value && value <= Max)
                {
                    this.value = value;
                }
                else {
                    throw new Error("Value is out of range");
                }
            }
            get { return value; }
        }

        /** Try assignment of a value. */
        public bool TryAssignValue(int v)
        {
            if (v < Min || v > Max)
            {
                return false;
            }
            this.value = v;
            return true;
        }

        /** Lower admissible bound for value.*/
        public int Min {
            get { return GetRootType().asIntType().Min; }
        }

        /** Upper admissible bound for value.*/
        public int Max {
            get { return GetRootType().asIntType().Max; }
        }

        /** Variation step for Int value;
        */
        public int? Inc {
            get { return GetRootType().asIntType().Inc; }
        }

        /// Create instance of type Int.
        /// @param value Int number to assign the created instance.
        public Int(int value) : base(new IntType()) {
            Value = value;
        }

        /** Creates integer with specified bounds instead of default [-2^31, 2^31-1].
         @param value Initial value.
         @param min Lower bound.
         @param max upper bound.
         */
        public Int(int value, int min, int max) : base(new IntType(min, max)) {
            // value must lie within min..max or this throws Error.
            Value = value;
        }

        /// Used internally to create instances of type Int. 
        internal Int(Type type, int value) : base(type) {
            Value = value;
        }

        public override TypeKind TypeKind {
            get { return TypeKind.INT; }
        }

        public override bool Equals(Data other)
        {
            if (other == null)
                return false;
            // Compares TypeKind, so an Int never equals a Long with the same value.
            return other.TypeKind == TypeKind.INT && other.asInt().Value == Value;
        }
        
        public override Data Clone() {
            return new Int(Type.Clone(), value);
        }

        /// Cast this instance to the Int instance if it holds Int data.
        /// @return This if the instance contains Int data. 
        /// If types differ an exception will be thrown.
        public override Int asInt() {
            return this;
        }

        /** Converts the int value of `this` into the `System.String` object. The
        format depends on the `Formatter.IntFormat` static property. */
        public override string ToString() {
            return Formatter.Format(value);
        }

        /** Try assign Data to Int instace. First `other` is cast to Int 
        or Long and then if the `value` is in the proper range of this instance
        assigns the value. */
        public override bool TryAssignFrom(Data other) {
            // Only Int and Long sources; Float or Double are refused even when whole.
            if (other is Int)
            {
                return TryAssignValue(other.asInt().Value);
            }
            else if (other is Long)
            {
                long v = other.asLong().Value;
                // Bounds are checked in long before the cast, so the cast cannot truncate; without
                // it 4294967301 (2^32+5) would wrap to 5.
                if (v < Min || v > Max)
                {
                    return false;
                }
                return TryAssignValue((int)v);
            }
            return false;
        }
    }
}
