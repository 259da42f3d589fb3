using System;

namespace Garmetra
{
    /// Container of generic long values, in the range of -2^63..2^63-1.
    public class Long : Data
    {
        /** Holds the value.
        */
        private long value = 0;

        /// Gets or sets the value.
        public long Value {
            set {
                // Out-of-range values throw Error; TryAssignValue reports false instead.
                if (Min <= value && value <= Max)
                {
                    this.value = value;
                }
                else
                {
                    throw new Error("Value is out of range");
                }
            }
            get { return value; }
        }

        /// Sets the value if the number is in range min..max.
        public bool TryAssignValue(long v)
        {
            if (v < Min || v > Max)
            {
                return false;
            }
            this.value = v;
            return true;
        }

        /// Lower admissible bound for value.
        public long Min {
            get { return GetRootType().asLongType().Min; }
        }

        /// Upper admissible bound for value
        public long Max {
            get { return GetRootType().asLongType().Max; }
        }

        /// Variation step for long value;
        public long? Inc {
            get { return GetRootType().asLongType().Inc; }
        }

        /// Create instance of type Long.
        /// @param value Long number to assign the created instance.
        public Long(long value) : base(new LongType()) {
            Value = value;
        }

        /// Used internally to create instances of type Long. 
        public Long(Type type, long value) : base(type) {
            // Goes through the setter, so an initial value outside the type's bounds throws.
            Value = value;
        }

        public override TypeKind TypeKind {
            get { return TypeKind.LONG; }
        }

        public override bool Equals(Data other)
        {
            if (other == null)
                return false;
            // Compares TypeKind, so a Long never equals an Int with the same value.
            return other.TypeKind == TypeKind.LONG && 
                other.asLong().Value == Value;
        }
        
        public override Data Clone() {
            // The type is cloned so the copy does not share its type object.
            return new Long(this.Type.Clone(), Value);
        }

        /// Cast this instance to the Long instance if it holds Long data.
        /// @return This if the instance contains Long data. 
        /// If types differ an exception will be thrown.
        public override Long asLong() {
            return this;
        }

        /** Converts the long value of `this` into the `System.String` object. 
        The format depends on the `Formatter.LongFormat` static property. */
        public override string ToString() {
            return Formatter.Format(this.value);
        }

        public override bool TryAssignFrom(Data other) {
            // Int widens without loss; Float and Double are refused.
            if (other is Long)
            {
                return TryAssignValue(other.asLong().Value);
            }
            else if (other is Int)
            {
                return TryAssignValue(other.asInt().Value);
            }
            return false;
        }
    }
}
