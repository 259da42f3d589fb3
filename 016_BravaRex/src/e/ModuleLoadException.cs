/*
 * Defines exceptions for a C++ module that fails to load, together with a process-wide singleton
 * stack of handlers that run when the domain unloads or the process exits. The handler exception
 * carries a nested exception besides the inner one, keeps it through serialization and prints
 * both. The uninitializer builds itself in its static constructor and subscribes to DomainUnload
 * and ProcessExit. AddHandler pushes handlers under a shared lock, and on unload they run under
 * that same lock.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.Serialization;
using System.Security;
using System.Security.Permissions;
using System.Threading;

namespace e
{
    [Serializable]
    internal class ModuleLoadException : Exception
    {
        public const string Nested = "A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n";

        public ModuleLoadException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public ModuleLoadException(string message)
            : base(message)
        {
        }

        protected ModuleLoadException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }

    [Serializable]
    internal class ModuleLoadExceptionHandlerException : ModuleLoadException
    {
        /// <summary>
        /// Placeholders are filled by ToString: {0} is the runtime type, {1} the message, {2} the
        /// inner exception and {3} the nested exception.
        /// </summary>
        private const string formatString = "\n{0}: {1}\n--- Start of primary exception ---\n{2}\n--- End of primary exception ---\n\n--- Start of nested exception ---\n{3}\n--- End of nested exception ---\n";

        private Exception _NestedException;

        public Exception NestedException
        {
            get
            {
                return this._NestedException;
            }
            set
            {
                this._NestedException = value;
            }
        }

        public ModuleLoadExceptionHandlerException(string message, Exception innerException, Exception nestedException)
            : base(message, innerException)
        {
            this.NestedException = nestedException;
        }

        protected ModuleLoadExceptionHandlerException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Reads the key that GetObjectData writes, so the two key strings must stay identical.
            this.NestedException = (Exception)info.GetValue("NestedException", typeof(Exception));
        }

        public override string ToString()
        {
            // Each missing part becomes an empty string, so the start and end markers still print
            // around an empty section.
            object[] objArray1 = new object[] { this.GetType(), ((base.Message != null) ? base.Message : string.Empty), ((base.InnerException != null) ? base.InnerException.ToString() : string.Empty), ((this.NestedException != null) ? this.NestedException.ToString() : string.Empty) };
            return string.Format(formatString, objArray1);
        }

        [SecurityCritical]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The base call stores the standard exception fields before the nested exception is
            // added under its own key.
            base.GetObjectData(info, context);
            info.AddValue("NestedException", this.NestedException, typeof(Exception));
        }
    }

    internal class ModuleUninitializer : Stack
    {
        internal static ModuleUninitializer _ModuleUninitializer;

        /// <summary>
        /// Shared by AddHandler and SingletonDomainUnload so that no handler is pushed while the
        /// stack is being enumerated, which would make the Stack enumerator throw.
        /// </summary>
        private static object @lock;

        [SecuritySafeCritical]
        internal void AddHandler(EventHandler handler)
        {
            bool lockTaken = false;
            RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
                RuntimeHelpers.PrepareConstrainedRegions();
                // The ref lockTaken overload lets the finally block release the lock only if it
                // was actually acquired.
                Monitor.Enter(@lock, ref lockTaken);
                // Preparing the delegate now means it can run later during unload without further
                // JIT work.
                RuntimeHelpers.PrepareDelegate(handler);
                base.Push(handler);
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(@lock);
                }
            }
        }

        [SecurityCritical]
        static ModuleUninitializer()
        {
            // The lock is created before the instance, so it exists before any handler can be
            // registered.
            @lock = new object();
            _ModuleUninitializer = new ModuleUninitializer();
        }

        [SecuritySafeCritical]
        private ModuleUninitializer()
        {
            EventHandler value = new EventHandler(this.SingletonDomainUnload);
            // One delegate is subscribed to both events.
            AppDomain.CurrentDomain.DomainUnload += value;
            AppDomain.CurrentDomain.ProcessExit += value;
    }

        [PrePrepareMethod]
        [SecurityCritical]
        private void SingletonDomainUnload(object source, EventArgs arguments)
        {
            bool lockTaken = false;
            RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
                RuntimeHelpers.PrepareConstrainedRegions();
                Monitor.Enter(@lock, ref lockTaken);
                // Stack enumeration starts at the top, so the most recently added handler runs
                // first. Handlers are not popped.
                foreach (EventHandler current in this)
                {
                    // If a handler throws, the remaining handlers are skipped, but the finally
                    // block still releases the lock.
                    current(source, arguments);
                }
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(@lock);
                }
            }
        }
    }
}
