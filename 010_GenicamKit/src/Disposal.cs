/*
 * Wraps native GenICam objects (node sets, GenTL system, interface and device modules, services,
 * GigE Vision devices, enumerators and services) in managed classes that control when each native
 * pointer is released. Each internal *Handle class holds one native pointer, and its Get throws
 * ObjectDisposedException once that pointer is null. Its finalizer and its Dispose both call free.
 * Each public owner (GenNodeSet, GenTLDevice, GevDevice and the rest) first disposes the node sets
 * it owns, then disposes its handle in a finally block. Nodes reach back through their parent
 * GenNodeSet so that any access after release throws rather than using a freed pointer. The second
 * namespace keeps a process-wide stack of handlers that run under a lock when the AppDomain
 * unloads or the process exits.
 */
namespace GenicamKit
{
    using System;
    using GenicamLib;
    using GenicamLib.GenApi;
    using System.Security;

    public partial class GenException : Exception
    {
        unsafe internal GenException(String message)
          : base(message)
        {
        }
    }

    public class GenApiException : GenException
    {
        /// <summary>
        /// The native GenApiError pointer is reinterpreted as GenError* so that the shared
        /// GenException constructor taking that pointer builds the message; the two error types
        /// must stay layout-compatible for this cast to hold.
        /// </summary>
        unsafe internal GenApiException(GenApiError* error)
          : base((GenError*)error)
        {
        }
    }

    public partial class GenTLException : GenException
    {
        /// <summary>
        /// Only a getter is exposed, so this code can be set only from inside GenTLException
        /// itself.
        /// </summary>
        private int m_TLErrorCode;

        public int TLErrorCode
        {
            get { return m_TLErrorCode; }
        }
    }

    public partial class GevException : GenException
    {
        /// <summary>
        /// Read-only to callers like TLErrorCode above; only GevException code can assign it.
        /// </summary>
        private int m_GevErrorCode;

        public int GevErrorCode
        {
            get { return m_GevErrorCode; }
        }
    }
}
namespace GenicamKit
{
    using System;
    using System.Collections;
    using System.Collections.Concurrent;
    using GenicamLib;
    using GenicamLib.GenApi;
    using GenicamLib.GenEncoding;
    using GenicamLib.GenTL;
    using GenicamLib.Gev;
    using System.Security;
    using System.Threading;
    using System.Collections.Generic;

    // Lightweight holder for a GenApi nodemap pointer: throws ObjectDisposedException when accessed after release
    unsafe internal partial class NodeSetHandle : IDisposable
    {
        /// <summary>
        /// Null means released. Every access goes through Get, which turns a null pointer into
        /// ObjectDisposedException.
        /// </summary>
        IGenNodeSet* m_ptr;

        internal IGenNodeSet* Get()
        {
            // The field is copied into a local once, so the null check and the returned value are
            // the same read.
            IGenNodeSet* p = m_ptr;
            if (p == null)
                throw new ObjectDisposedException(typeof(IGenNodeSet).ToString(), "Module is already released.");
            return p;
        }

        /// <summary>
        /// Same as Get, so pointer access through this member gets the same disposed check.
        /// </summary>
        internal IGenNodeSet* op_MemberSelection()
        {
            return Get();
        }

        /// <summary>
        /// Runs only if Dispose was never called, since Dispose suppresses finalization; the native
        /// object is still released on garbage collection.
        /// </summary>
        ~NodeSetHandle()
        {
            Dispose(false);
        }

        /// <summary>
        /// free is called on both the finalizer path (real false) and the Dispose path (real true);
        /// the flag does not change what is released.
        /// </summary>
        protected virtual void Dispose(Boolean real)
        {
            free();
        }

        public void Dispose()
        {
            Dispose(true);
            // Finalization is suppressed after release so the finalizer does not call free a
            // second time.
            GC.SuppressFinalize(this);
        }
    }



    public partial class GenNodeSet : IDisposable
    {
        /// <summary>
        /// Owned by this node set; disposing the GenNodeSet disposes it, and EnsureNotDisposed
        /// tests it.
        /// </summary>
        readonly NodeSetHandle m_NodeSet;

        /// <summary>
        /// PeekNode signals a missing node with null; GetNode turns that into an
        /// ApplicationException, so callers of GetNode never get null back.
        /// </summary>
        internal unsafe Node GetNode(SByte* name)
        {
            Node node = PeekNode(name);
            if (node == null)
            {
                // The native name is converted to a managed string only on the failure path, where
                // it is needed for the message.
                string strName = NativeHelper.GetString(name);
                throw new ApplicationException(string.Format("Node {0} is not present in device description.", strName));
            }
            return node;
        }

        /// <summary>
        /// The pointer from Get is discarded; the call is made only so that it throws
        /// ObjectDisposedException once the handle is released.
        /// </summary>
        internal unsafe void EnsureNotDisposed()
        {
            m_NodeSet.Get();
        }

        public void Flush()
        {
        }


        /// <summary>
        /// With real false nothing is done here; in that case NodeSetHandle's own finalizer
        /// releases the native node set.
        /// </summary>
        protected virtual void Dispose(Boolean real)
        {
            if (real)
            {
                try
                {

                }
                finally
                {
                    // In finally, so the handle is disposed even if the cleanup in the try block
                    // throws.
                    m_NodeSet.Dispose();
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }



    public partial class Node : IEquatable<Node>
    {
        /// <summary>
        /// Back-reference used only to check that the owning node set is still alive before native
        /// access.
        /// </summary>
        internal GenNodeSet m_Parent;
        /// <summary>
        /// The native node pointer is the node's identity: Equals and GetHashCode use it rather
        /// than names.
        /// </summary>
        internal unsafe INode* m_BaseNode;

        String m_Name;
        public String Name { get { return m_Name; } }

        String m_DisplayName;
        public String DisplayName { get { return m_DisplayName; } }

        String m_ToolTip;
        public String ToolTip { get { return m_ToolTip; } }

        String m_Description;

        /// <summary>
        /// Only the WriteThrough and WriteAround cache modes count as cacheable; any other mode
        /// returned by GetCacheMode gives false.
        /// </summary>
        public Boolean IsCacheable()
        {
            bool retVal;

            CacheMode strategy = GetCacheMode();
            retVal = strategy == CacheMode.WriteThrough || strategy == CacheMode.WriteAround;

            return retVal;
        }

        /// <summary>
        /// Built on first use of Selectors and then reused, so CreateSelectorsList runs at most
        /// once per wrapper unless an exception interrupts it.
        /// </summary>
        IList<Node> m_Selectors = null;
        public IList<Node> Selectors
        {
            get
            {
                // Checked before the cache test, so a released node set throws even when the list
                // was already built.
                m_Parent.EnsureNotDisposed();
                if (m_Selectors == null)
                {
                    m_Selectors = CreateSelectorsList();
                }
                return m_Selectors;
            }
        }

        /// <summary>
        /// Walks the selector graph recursively. For example, if A is selected by B and B by C,
        /// A.IsSelectedBy(C) finds C not among A's direct selectors, recurses into B, and returns
        /// true there.
        /// </summary>
        public Boolean IsSelectedBy(Node node)
        {
            // The direct check comes first, so the recursion is entered only when the node is not
            // an immediate selector.
            if (Selectors.Contains(node))
                return true;

            foreach (var sel in Selectors)
            {
                if (sel.IsSelectedBy(node))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// The "as" cast gives null for any non-Node argument, which the typed Equals then reports
        /// as false.
        /// </summary>
        public override Boolean Equals(object obj)
        {
            return Equals(obj as Node);
        }

        /// <summary>
        /// Two separate wrappers of the same native node compare equal, because only the pointers
        /// are compared.
        /// </summary>
        public virtual unsafe Boolean Equals(Node other)
        {
            if (other == null)
                return false;
            return m_BaseNode == other.m_BaseNode;
        }

        /// <summary>
        /// The pointer is narrowed to int; on 64-bit processes the high bits are dropped, but equal
        /// nodes still share a hash because they share the pointer.
        /// </summary>
        public override unsafe int GetHashCode()
        {
            return (int)m_BaseNode;
        }

        /// <summary>
        /// Lets node members run the parent's disposed check without reaching into the parent's
        /// handle.
        /// </summary>
        internal void EnsureNotDisposed()
        {
            m_Parent.EnsureNotDisposed();
        }
    }



    public sealed partial class CategoryNode : Node
    {
        private IList<String> m_Elements;
        public IList<String> Elements { get { return m_Elements; } }
    }

    public sealed partial class EnumerationNode : Node
    {
        public partial class Entry
        {
            String m_Name;
            public String Name { get { return m_Name; } }

            String m_DisplayName;
            public String DisplayName { get { return m_DisplayName; } }

            String m_Description;
            public String Description { get { return m_Description; } }

            String m_ToolTip;
            public String ToolTip { get { return m_ToolTip; } }

            long m_Value;
            public long Value { get { return m_Value; } }

            /// <summary>
            /// The display name is returned instead of the symbolic Name.
            /// </summary>
            public override string ToString()
            {
                return m_DisplayName;
            }
        }

        /// <summary>
        /// Typed native pointer for the enumeration feature itself, kept next to the base INode
        /// pointer held by Node.
        /// </summary>
        unsafe IEnumeration* m_Node;
    }


    unsafe internal partial class DeviceModuleHandle : IDisposable
    {
        /// <summary>
        /// Same released-means-null rule as NodeSetHandle: Get throws ObjectDisposedException once
        /// this is null.
        /// </summary>
        IGenDeviceModule* m_ptr;

        internal IGenDeviceModule* Get()
        {
            IGenDeviceModule* p = m_ptr;
            if (p == null)
                throw new ObjectDisposedException(typeof(IGenDeviceModule).ToString(), "Module is already released.");
            return p;
        }

        internal IGenDeviceModule* op_MemberSelection()
        {
            return Get();
        }

        ~DeviceModuleHandle()
        {
            Dispose(false);
        }

        protected virtual void Dispose(Boolean real)
        {
            free();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }


    public sealed partial class GenTLDevice : IGenTLModule, IDisposable
    {
        /// <summary>
        /// The native device module, disposed last in Dispose, after the three node sets below.
        /// </summary>
        private readonly DeviceModuleHandle m_Device;
        private GenNodeSet m_ModuleNodeSet;
        private GenNodeSet m_DeviceNodeSet;
        private GenNodeSet m_StreamNodeSet;
        private _type m_Encoding;

        /// <summary>
        /// Each set is disposed only if present and the field is then cleared, so a second call
        /// finds nulls and does nothing.
        /// </summary>
        private void ReleaseManagedObjects()
        {
            if (m_ModuleNodeSet != null)
                m_ModuleNodeSet.Dispose();
            m_ModuleNodeSet = null;

            if (m_DeviceNodeSet != null)
                m_DeviceNodeSet.Dispose();
            m_DeviceNodeSet = null;

            if (m_StreamNodeSet != null)
                m_StreamNodeSet.Dispose();
            m_StreamNodeSet = null;

        }

        /// <summary>
        /// Node sets are released before the device handle. The finally block still disposes the
        /// handle if a node set's Dispose throws.
        /// </summary>
        protected void Dispose(Boolean real)
        {
            if (real)
            {
                try
                {
                    ReleaseManagedObjects();
                }
                finally
                {
                    m_Device.Dispose();
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }



    unsafe internal partial class InterfaceModuleHandle : IDisposable
    {
        /// <summary>
        /// Native interface module pointer; Get throws ObjectDisposedException once it is null.
        /// </summary>
        IGenInterfaceModule* m_ptr;

        internal IGenInterfaceModule* Get()
        {
            IGenInterfaceModule* p = m_ptr;
            if (p == null)
                throw new ObjectDisposedException(typeof(IGenInterfaceModule).ToString(), "Module is already released.");
            return p;
        }

        internal IGenInterfaceModule* op_MemberSelection()
        {
            return Get();
        }

        ~InterfaceModuleHandle()
        {
            Dispose(false);
        }

        protected virtual void Dispose(Boolean real)
        {
            free();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }


    public sealed partial class GenTLInterface : IGenTLModule, IDisposable
    {
        private readonly InterfaceModuleHandle m_Interface;
        private GenNodeSet m_ModuleNodeSet;
        private _type m_Encoding;

        /// <summary>
        /// Disposes and clears the single module node set, so a repeated call is a no-op.
        /// </summary>
        private void ReleaseManagedObjects()
        {
            if (m_ModuleNodeSet != null)
                m_ModuleNodeSet.Dispose();
            m_ModuleNodeSet = null;
        }

        /// <summary>
        /// Same order as GenTLDevice: the node set first, then the interface handle inside finally.
        /// </summary>
        protected void Dispose(Boolean real)
        {
            if (real)
            {
                try
                {
                    ReleaseManagedObjects();
                }
                finally
                {
                    m_Interface.Dispose();
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

    }



    unsafe internal partial class SystemModuleHandle : IDisposable
    {
        /// <summary>
        /// Native system module pointer with the same null-after-release rule.
        /// </summary>
        IGenSystemModule* m_ptr;

        internal IGenSystemModule* Get()
        {
            IGenSystemModule* p = m_ptr;
            if (p == null)
                throw new ObjectDisposedException(typeof(IGenSystemModule).ToString(), "Module is already released.");
            return p;
        }

        internal IGenSystemModule* op_MemberSelection()
        {
            return Get();
        }

        ~SystemModuleHandle()
        {
            Dispose(false);
        }

        protected virtual void Dispose(Boolean real)
        {
            free();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }


    public sealed partial class GenTLSystem : IGenTLModule, IDisposable
    {
        private GenNodeSet m_ModuleNodeSet;
        private readonly SystemModuleHandle m_System;
        private _type m_Encoding;

        /// <summary>
        /// Clears the field after Dispose so a second release skips the node set.
        /// </summary>
        private void ReleaseManagedObjects()
        {
            if (m_ModuleNodeSet != null)
                m_ModuleNodeSet.Dispose();
            m_ModuleNodeSet = null;
        }

        /// <summary>
        /// Parameterless overload that forwards the fixed arguments true and -1 to the two-argument
        /// EnumInterfaces.
        /// </summary>
        public String[] EnumInterfaces()
        {
            return EnumInterfaces(true, -1);
        }

        /// <summary>
        /// Releases the node set first; the system handle is disposed in finally even if that step
        /// throws.
        /// </summary>
        protected void Dispose(Boolean real)
        {
            if (real)
            {
                try
                {
                    ReleaseManagedObjects();
                }
                finally
                {
                    m_System.Dispose();
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }


    unsafe internal partial class ServiceHandle : IDisposable
    {
        /// <summary>
        /// Native service pointer; Get refuses access once it is null.
        /// </summary>
        IGenService* m_ptr;

        internal IGenService* Get()
        {
            IGenService* p = m_ptr;
            if (p == null)
                throw new ObjectDisposedException(typeof(IGenService).ToString(), "Module is already released.");
            return p;
        }

        internal IGenService* op_MemberSelection()
        {
            return Get();
        }

        ~ServiceHandle()
        {
            Dispose(false);
        }

        protected virtual void Dispose(Boolean real)
        {
            free();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }


    public partial class GenService : IDisposable
    {
        private readonly ServiceHandle m_Service;

        public void Reset()
        {
        }


        /// <summary>
        /// The service handle is disposed in finally, so it is released even if the cleanup in the
        /// try block throws.
        /// </summary>
        protected virtual void Dispose(Boolean real)
        {
            if (real)
            {
                try
                {

                }
                finally
                {
                    m_Service.Dispose();
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }


    unsafe internal partial class GevDeviceHandle : IDisposable
    {
        /// <summary>
        /// Native GigE Vision device pointer with the same ObjectDisposedException guard.
        /// </summary>
        IGevDevice* m_ptr;

        internal IGevDevice* Get()
        {
            IGevDevice* p = m_ptr;
            if (p == null)
                throw new ObjectDisposedException(typeof(IGevDevice).ToString(), "Module is already released.");
            return p;
        }

        internal IGevDevice* op_MemberSelection()
        {
            return Get();
        }

        ~GevDeviceHandle()
        {
            Dispose(false);
        }

        protected virtual void Dispose(Boolean real)
        {
            free();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }


    public sealed partial class GevDevice : IDisposable
    {
        private readonly GevDeviceHandle m_Device;
        private GenNodeSet m_GenNodes = null;

        /// <summary>
        /// Unlike the GenTL wrappers, the field is cleared only inside the null check; the effect
        /// is the same, and a second call does nothing.
        /// </summary>
        private void ReleaseManagedObjects()
        {
            if (m_GenNodes != null)
            {
                m_GenNodes.Dispose();
                m_GenNodes = null;
            }
        }

        /// <summary>
        /// The node set is released before the device handle, which is disposed in finally.
        /// </summary>
        protected void Dispose(Boolean real)
        {
            if (real)
            {
                try
                {
                    ReleaseManagedObjects();
                }
                finally
                {
                    m_Device.Dispose();
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }


    /// <summary>
    /// Plain data record: the fields are internal, so code in this assembly fills them, and callers
    /// see them only through read-only properties.
    /// </summary>
    public class GevDeviceDescriptor
    {
        internal String m_LocalInterfaceDesc;
        public String LocalInterfaceDescription { get { return m_LocalInterfaceDesc; } }

        internal String m_LocalIpAddress;
        public String LocalIpAddress { get { return m_LocalIpAddress; } }

        internal String m_LocalSubnetMask;
        public String LocalSubnetMask { get { return m_LocalSubnetMask; } }

        internal uint m_LocalInterfaceMTU;
        public uint LocalInterfaceMTU { get { return m_LocalInterfaceMTU; } }

        internal uint m_LocalInterfaceSpeed;
        public uint LocalInterfaceSpeed { get { return m_LocalInterfaceSpeed; } }

        internal String m_SpecVersion;
        public String SpecVersion { get { return m_SpecVersion; } }

        internal GevDeviceClass m_Class;
        public GevDeviceClass DeviceClass { get { return m_Class; } }

        internal GevIpModes m_SupportedIpConfig;
        public GevIpModes SupportedIpConfig { get { return m_SupportedIpConfig; } }

        internal GevIpModes m_CurrentIpConfig;
        public GevIpModes CurrentIpConfig { get { return m_CurrentIpConfig; } }

        internal String m_IpAddress;
        public String IpAddress { get { return m_IpAddress; } }

        internal String m_SubnetMask;
        public String SubnetMask { get { return m_SubnetMask; } }

        internal String m_DefaultGateway;
        public String DefaultGateway { get { return m_DefaultGateway; } }

        internal String m_MacAddress;
        public String MacAddress { get { return m_MacAddress; } }

        internal String m_DeviceName;
        public String DeviceName { get { return m_DeviceName; } }

        internal String m_ManufacturerName;
        public String ManufacturerName { get { return m_ManufacturerName; } }

        internal String m_DeviceVersion;
        public String DeviceVersion { get { return m_DeviceVersion; } }

        internal String m_SerialNumber;
        public String SerialNumber { get { return m_SerialNumber; } }

        internal String m_UserId;
        public String UserId { get { return m_UserId; } }

        internal GevDeviceSubnetState m_SubnetState;
        public GevDeviceSubnetState SubnetState { get { return m_SubnetState; } }

        public GevDeviceDescriptor() { }
    }


    unsafe internal partial class GevEnumeratorHandle : IDisposable
    {
        /// <summary>
        /// Native enumerator pointer, guarded by Get like the other handles.
        /// </summary>
        IGevEnumerator* m_ptr;

        internal IGevEnumerator* Get()
        {
            IGevEnumerator* p = m_ptr;
            if (p == null)
                throw new ObjectDisposedException(typeof(IGevEnumerator).ToString(), "Module is already released.");
            return p;
        }

        internal IGevEnumerator* op_MemberSelection()
        {
            return Get();
        }

        ~GevEnumeratorHandle()
        {
            Dispose(false);
        }

        protected virtual void Dispose(Boolean real)
        {
            free();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }



    public sealed partial class GevEnumerator : IDisposable
    {
        private readonly GevEnumeratorHandle m_Enumerator;

        private String IpToString(uint ip)
        {
            return String.Format("{0}.{1}.{2}.{3}", ip >> 24, (ip >> 16) & 0xff, (ip >> 8) & 0xff, ip & 0xff);
        }

        public void Refresh()
        {
        }

        /// <summary>
        /// The enumerator handle is disposed in finally, so it is released even if the cleanup in
        /// the try block throws.
        /// </summary>
        protected void Dispose(Boolean real)
        {
            if (real)
            {
                try
                {

                }
                finally
                {
                    m_Enumerator.Dispose();
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }



    unsafe internal partial class GevServiceHandle : IDisposable
    {
        /// <summary>
        /// Native GigE Vision service pointer; Get throws once it is null.
        /// </summary>
        IGevService* m_ptr;

        internal IGevService* Get()
        {
            IGevService* p = m_ptr;
            if (p == null)
                throw new ObjectDisposedException(typeof(IGevService).ToString(), "Module is already released.");
            return p;
        }

        internal IGevService* op_MemberSelection()
        {
            return Get();
        }

        ~GevServiceHandle()
        {
            Dispose(false);
        }

        protected virtual void Dispose(Boolean real)
        {
            free();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }


    public partial class GevService : IDisposable
    {
        private readonly GevServiceHandle m_Service;

        /// <summary>
        /// Static, so it can be called without creating a service; the check is delegated entirely
        /// to NativeHelper.CheckUdpIsOpen.
        /// </summary>
        public static Boolean IsUdpOpen(String appPath)
        {
            return NativeHelper.CheckUdpIsOpen(appPath);
        }

        public void Validate()
        {
        }


        /// <summary>
        /// The service handle is released in finally, so disposal completes even if the try block
        /// throws.
        /// </summary>
        protected virtual void Dispose(Boolean real)
        {
            if (real)
            {
                try
                {

                }
                finally
                {
                    m_Service.Dispose();
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
namespace b
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Reflection;
    using System.Resources;
    using System.Runtime.CompilerServices;
    using System.Runtime.ConstrainedExecution;
    using System.Runtime.Serialization;
    using System.Security;
    using System.Security.Permissions;
    using System.Text;
    using System.Threading;

    /// <summary>
    /// Process-wide stack of EventHandlers that run together on domain unload or process exit.
    /// Stack enumeration is last-in first-out, so handlers run in reverse order of registration.
    /// </summary>
    internal class ModuleUninitializer : Stack
    {
        /// <summary>
        /// Registration takes the same lock as SingletonDomainUnload, so a handler cannot be pushed
        /// while the stack is being enumerated.
        /// </summary>
        [SecuritySafeCritical]
        internal void AddHandler(EventHandler handler)
        {
            // Monitor.Enter sets lockTaken to true only once the lock is actually held, so the
            // finally block exits the monitor only when it was entered.
            bool lockTaken = false;
            // Marks the following try block as a constrained execution region, so its finally
            // block is prepared ahead of time and the lock release is not held up by JIT work.
            RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
                RuntimeHelpers.PrepareConstrainedRegions();
                Monitor.Enter(@lock, ref lockTaken);
                RuntimeHelpers.PrepareDelegate(handler); // Reliability: make sure that handler won't get prepared in catch/finally block.
                Push(handler);
            }
            finally
            {
                if (lockTaken)
                    Monitor.Exit(@lock);
            }
        }

        /// <summary>
        /// Shared by AddHandler and SingletonDomainUnload to serialize pushes against the
        /// unload-time enumeration.
        /// </summary>
        static object @lock;
        /// <summary>
        /// The single instance; it is created by the static constructor, and creating it subscribes
        /// to the unload events.
        /// </summary>
        internal static ModuleUninitializer _ModuleUninitializer;

        #region constructor
        /// <summary>
        /// The lock is created before the instance, so it exists before any instance method can use
        /// it.
        /// </summary>
        [SecurityCritical]
        static ModuleUninitializer()
        {
            @lock = new Object();
            _ModuleUninitializer = new ModuleUninitializer();
        }

        // Don't allow any instance.
        [SecuritySafeCritical]
        private ModuleUninitializer()
        {
            // One delegate is subscribed to both DomainUnload and ProcessExit, so the same method
            // runs the stacked handlers for either event.
            EventHandler singletonDomainUnload = new EventHandler(SingletonDomainUnload);
            AppDomain.CurrentDomain.DomainUnload += singletonDomainUnload;
            AppDomain.CurrentDomain.ProcessExit += singletonDomainUnload;
        }

        /// <summary>
        /// PrePrepareMethod asks for this method to be prepared ahead of time, since it runs during
        /// shutdown.
        /// </summary>
        [SecurityCritical]
        [PrePrepareMethod]
        private void SingletonDomainUnload(Object source, EventArgs arguments)
        {
            bool lockTaken = false;
            RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
                RuntimeHelpers.PrepareConstrainedRegions();
                Monitor.Enter(@lock, ref lockTaken);
                // Handlers run in last-in first-out order. If one throws, the remaining handlers
                // are skipped, but the finally block still releases the lock.
                foreach (EventHandler handler in this)
                    handler(source, arguments);
            }
            finally
            {
                if (lockTaken)
                    Monitor.Exit(@lock);
            }
        }
        #endregion
    }


    /// <summary>
    /// Serializable, with the protected (SerializationInfo, StreamingContext) constructor that
    /// serialization needs to rebuild the exception.
    /// </summary>
    [Serializable]
    internal class OpenMPWithMultipleAppdomainsException : Exception
    {
        #region constructor
        protected OpenMPWithMultipleAppdomainsException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public OpenMPWithMultipleAppdomainsException()
        {
        }
        #endregion
    }
}
