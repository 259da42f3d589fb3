namespace Garmetra {
    /// Value type class for holding real numbers.
    public class Double : Data
    {
        private double value = 0.0;

        /// Gets or sets the value.
        public double Value {
            get { return value; }
            set {
                // Bounds are read from the root type on each call; out-of-range values throw
                // Error, while TryAssignValue reports false instead.
                if (Min <= value && value <= Max) {
                    this.value = value;
                } else {
                    throw new Error("Value is out of range");
                }
            }
        }

        /// Sets the value if the number is in range min..max.
        public bool TryAssignValue(double v)
        {
            if (v < Min || v > Max)
            {
                return false;
            }
            this.value = v;
            return true;
        }

        /// Lower admissible bound for value.
        public double Min {
            get { return GetRootType().asDoubleType().Min; }
        }

        /// Upper admissible bound for value
        public double Max {
            get { return GetRootType().asDoubleType().Max; }
        }

        /// Variation step for double value;
        public double? Inc {
            get { return GetRootType().asDoubleType().Inc; }
        }

        /// Create instance of type Double.
        /// @param value Double number to assign the created instance.
        public Double(double value) : base(new DoubleType()) {
            // Goes through the setter, so an initial value outside the type's bounds throws.
            Value = value;
        }

        /// Used internally to create instances of type Double. 
        internal Double(Type type, double value) : base(type) {
            Value = value;
        }

        public override TypeKind TypeKind {
            get { return TypeKind.DOUBLE; }
        }

        public override bool Equals(Data other)
        {
            if (other == null)
                return false;
            // Exact comparison with no tolerance, so values differing in the last bit are unequal.
            return other.TypeKind == TypeKind.DOUBLE &&
                other.asDouble().Value == Value;
        }
        
        public override Data Clone() {
            // The field was already range-checked when it was set.
            return new Double(this.Type.Clone(), value);
        }

        /// Cast this instance to the Double instance if it holds Double data.
        /// @return This if the instance contains Double data. 
        /// If types differ an exception will be thrown.
        public override Double asDouble() {
            return this;
        }

        /** Converts the double value of `this` into the `System.String`
        object. The format depends on the `Formatter.DoubleFormat` 
        static property. */
        public override string ToString() {
            return Formatter.Format(value);
        }

        public override bool TryAssignFrom(Data other) {
            // Float and Int widen to double without loss; Long, String and other kinds are
            // refused.
            if (other is Float)
            {
                return TryAssignValue(other.asFloat().Value);
            }
            else if (other is Double)
            {
                return TryAssignValue(other.asDouble().Value);
            }
            else if (other is Int)
            {
                return TryAssignValue(other.asInt().Value);
            }
            
            return false;
        }
    }
}
