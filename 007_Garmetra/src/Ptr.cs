namespace Garmetra
{
    /** Ptr class describes a pointer. There is a possibility to
        declare a pointer to a potentially foreign function and an opaque data.
        The foreign function pointer has an arity 2 and accepts two arguments. The first
        argument is the opaque data of the Ptr and the second is a void*
        pointer. The foreign function is declared as 

        @code
        #include <garmetra.hpp>
        void handler(garmetra::void_t pdata, garmetra::void_t pfcn) {
            Ptr* pdata_ = pdata;
            void (*handler_)(float) = pfcn;
            // an invocation of the foreign function
            handler_(data_->value);
        }
        @endcode

        When an xml desription of the data originates in the MATLAB environment
        only opaque data could be described by a @ref Ptr.
    */
    public class Ptr : Data
    {
        /// Pointer at c++ object that desribes some data.
        private System.IntPtr ptr;

        /// Pointer at the function that GARMETRA uses to create the Data from the c++ object.
        private System.IntPtr func;

        /// Gets or sets the pointer value.
        public System.IntPtr Value {
            get { return ptr; }
            // Setting Value leaves func unchanged.
            set { this.ptr = value; }
        }

        /// Gets the pointer at the conversion function.
        public System.IntPtr Func {
            get { return func; }
        }

        /** The default constructor that creates object of generic Ptr type that does
            not point at GARMETRA typed data. */
        public Ptr() : base(new PtrType()) {
            this.ptr = System.IntPtr.Zero;
            this.func = System.IntPtr.Zero;
        }

        public Ptr(System.IntPtr ptr, System.IntPtr func) : base(new PtrType()) {
            this.ptr = ptr;
            this.func = func;
        }

        /// <summary>
        /// The type argument is cloned, so the caller's type object is not shared.
        /// </summary>
        public Ptr(Type type, System.IntPtr ptr, System.IntPtr func) : base(type.Clone()) {
            this.ptr = ptr;
            this.func = func;
        }

        public override TypeKind TypeKind {
            get { return TypeKind.PTR; }
        }

        public override bool Equals(Data other)
        {
            if (other == null)
                return false;
            // Only the data pointer is compared; func is ignored.
            return other.TypeKind == TypeKind.PTR && other.asPtr().Value == Value;
        }

        /** @returns Reference to this instance ie. there is no any type cast.
        */
        public override Ptr asPtr() {
            return this;
        }

        public override bool TryAssignFrom(Data other) {
            // Always false, so AssignFrom on a Ptr always throws.
            return false;
        }

        public override Data Clone() {
            // Copies the addresses only, so both instances refer to the same native object and
            // function.
            return new Ptr(Type.Clone(), ptr, func);
        }

        public override string ToString() {
            // IntPtr.ToString prints the address as a decimal number.
            return ptr.ToString();
        }
    }
}
