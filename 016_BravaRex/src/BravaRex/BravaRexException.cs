/*
 * Defines an exception hierarchy in which BravaRexException derives from System.Exception and
 * seven subclasses derive from it. Each class has one constructor taking a message and one taking
 * a message plus an inner exception, and both pass straight to the base. One catch of
 * BravaRexException therefore catches every one of them. No class adds state or behavior, so the
 * type alone carries the error category.
 */
using System;
using BravaRex;

namespace BravaRex
{
    public class BravaRexException : Exception
    {
        public BravaRexException(string message, Exception innerException)
        : base(message, innerException)
        {}

        public BravaRexException(string message)
        : base(message)
        {}
    }

    public class RuntimeException : BravaRexException
    {
        public RuntimeException(string message, Exception innerException)
        : base(message, innerException)
        {}

        public RuntimeException(string message)
        : base(message)
        {}
    }

    /// <summary>
    /// Within namespace BravaRex, an unqualified IOException names this class, not the framework's
    /// System.IO.IOException.
    /// </summary>
    public class IOException : BravaRexException
    {
        public IOException(string message, Exception innerException)
        : base(message, innerException)
        {}

        public IOException(string message)
        : base(message)
        {}
    }

    /// <summary>
    /// Types of the enclosing namespace win over using directives, so inside BravaRex an
    /// unqualified SystemException means this class, and catching it does not catch
    /// System.SystemException.
    /// </summary>
    public class SystemException : BravaRexException
    {
        public SystemException(string message, Exception innerException)
        : base(message, innerException)
        {}

        public SystemException(string message)
        : base(message)
        {}
    }

    public class DomainException : BravaRexException
    {
        public DomainException(string message, Exception innerException)
        : base(message, innerException)
        {}

        public DomainException(string message)
        : base(message)
        {}
    }

    public class FatalException : BravaRexException
    {
        public FatalException(string message, Exception innerException)
        : base(message, innerException)
        {}

        public FatalException(string message)
        : base(message)
        {}
    }

    public class LicenseException : BravaRexException
    {
        public LicenseException(string message, Exception innerException)
        : base(message, innerException)
        {}

        public LicenseException(string message)
        : base(message)
        {}
    }

    public class AssertionException : BravaRexException
    {
        public AssertionException(string message, Exception innerException)
        : base(message, innerException)
        {}

        public AssertionException(string message)
        : base(message)
        {}
    }
}
