namespace GenicamKit
{
    using GenicamLib.GenApi;
    using GenicamLib.GenTL;
    using GenicamLib.Gev;

    // Each handle owns one native module pointer. free() clears the field before releasing, so a
    // Dispose after the release, or the finalizer after Dispose, finds nothing to release.

    unsafe internal partial class NodeSetHandle
    {
        internal NodeSetHandle(IGenNodeSet* ptr)
        {
            m_ptr = ptr;
        }

        void free()
        {
            IGenNodeSet* p = m_ptr;
            m_ptr = null;
            if (p != null)
                p->Release();
        }
    }

    unsafe internal partial class DeviceModuleHandle
    {
        internal DeviceModuleHandle(IGenDeviceModule* ptr)
        {
            m_ptr = ptr;
        }

        internal bool IsReleased
        {
            get { return m_ptr == null; }
        }

        void free()
        {
            IGenDeviceModule* p = m_ptr;
            m_ptr = null;
            if (p != null)
                p->Release();
        }
    }

    unsafe internal partial class InterfaceModuleHandle
    {
        internal InterfaceModuleHandle(IGenInterfaceModule* ptr)
        {
            m_ptr = ptr;
        }

        internal bool IsReleased
        {
            get { return m_ptr == null; }
        }

        void free()
        {
            IGenInterfaceModule* p = m_ptr;
            m_ptr = null;
            if (p != null)
                p->Release();
        }
    }

    unsafe internal partial class SystemModuleHandle
    {
        internal SystemModuleHandle(IGenSystemModule* ptr)
        {
            m_ptr = ptr;
        }

        internal bool IsReleased
        {
            get { return m_ptr == null; }
        }

        void free()
        {
            IGenSystemModule* p = m_ptr;
            m_ptr = null;
            if (p != null)
                p->Release();
        }
    }

    unsafe internal partial class ServiceHandle
    {
        internal ServiceHandle(IGenService* ptr)
        {
            m_ptr = ptr;
        }

        void free()
        {
            IGenService* p = m_ptr;
            m_ptr = null;
            if (p != null)
                p->Release();
        }
    }

    unsafe internal partial class GevDeviceHandle
    {
        internal GevDeviceHandle(IGevDevice* ptr)
        {
            m_ptr = ptr;
        }

        internal bool IsReleased
        {
            get { return m_ptr == null; }
        }

        void free()
        {
            IGevDevice* p = m_ptr;
            m_ptr = null;
            if (p != null)
                p->Release();
        }
    }

    unsafe internal partial class GevEnumeratorHandle
    {
        internal GevEnumeratorHandle(IGevEnumerator* ptr)
        {
            m_ptr = ptr;
        }

        void free()
        {
            IGevEnumerator* p = m_ptr;
            m_ptr = null;
            if (p != null)
                p->Release();
        }
    }

    unsafe internal partial class GevServiceHandle
    {
        internal GevServiceHandle(IGevService* ptr)
        {
            m_ptr = ptr;
        }

        void free()
        {
            IGevService* p = m_ptr;
            m_ptr = null;
            if (p != null)
                p->Release();
        }
    }
}
