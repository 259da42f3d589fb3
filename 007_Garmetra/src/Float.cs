using System;

namespace Garmetra
{
    /// Value type class for holding single precision real numbers.
    public class Float : Data
    {
        private float value = 0.0f;

        /// Gets or sets the value.
        public float Value {
            get { return this.value; }
            set {
                // Out-of-range values throw Error; TryAssignValue reports false instead.
                if (Min <= value && value <= Max) {
                    this.value = value;
                } else {
                    throw new Error("Value is out of range");
                }
            }
        }

        /// Sets the value if the number is in range min..max.
        public bool TryAssignValue(float v) {
            if (v < Min || v > Max) {
                return false;
            }
            value = v;
            return true;
        }

        /// Lower admissible bound for value.
        public float Min {
            get { return GetRootType().asFloatType().Min; }
        }

        /// Upper admissible bound for value
        public float Max {
            get { return GetRootType().asFloatType().Max; }
        }

        /// Variation step for float value;
        public float? Inc {
            get { return GetRootType().asFloatType().Inc; }
        }

        /// Create instance of type Float.
        /// @param value Float number to assign the created instance.
        public Float(float value) : base(new FloatType()) {
            Value = value;
        }

        /// Used internally to create instances of type Float.
        internal Float(Type type, float value) : base(type) {
            // Goes through the setter, so an initial value outside the type's bounds throws.
            Value = value;
        }

        public override TypeKind TypeKind {
            get { return TypeKind.FLOAT; }
        }

        public override bool Equals(Data other)
        {
            if (other == null)
                return false;
            // Exact comparison with no tolerance.
            return other.TypeKind == TypeKind.FLOAT &&
                other.asFloat().Value == Value;
        }
        
        public override Data Clone() {
            return new Float(Type.Clone(), value);
        }

        /// Cast this instance to the Float instance if it holds Float data.
        /// @return This if the instance contains Float data. 
        /// If types differ an exception will be thrown.
        public override Float asFloat() {
            return this;
        }

        /** Cast this instance to the Float instance if it holds Float data. */
        public override Float asReal() {
            return this;
        }

        /** Converts the float value of `this` into the `System.String` object. The
        format depends on the `Formatter.FloatFormat` static property. */
        public override string ToString() {
            return Formatter.Format(value);
        }

        public override bool TryAssignFrom(Data other) {
            if (other is Float)
            {
                return TryAssignValue(other.asFloat().Value);
            }
            else if (other is Double)
            {
                // The double is narrowed before the bound check; values beyond float range become
                // infinity, and precision is lost, e.g. 0.1 becomes 0.100000001.
                return TryAssignValue((float)other.asDouble().Value);
            }
            else if (other is Int)
            {
                // int to float rounds above 2^24, e.g. 16777217 becomes 16777216.
                return TryAssignValue(other.asInt().Value);
            }
            
            return false;
        }
    }
}
