using System.Runtime.InteropServices;

namespace BravaRex
{
    // Release and pointer-replacement members of the native handle classes.

    public abstract partial class NativeScanMapStateHandle
    {
        private unsafe void FreeNativePtr()
        {
            if (ptr != null && isDataOwner)
            {
                Module1.DestructScanMapState(ptr);
                Module1.delete(ptr, 16UL);
            }
            ptr = null;
        }
    }

    public abstract partial class NativeObjectBase4
    {
        private unsafe void cef()
        {
            if (ptr != null && isDataOwner)
            {
                Module1.DestructImageValueCoordinateTransform(ptr);
                Module1.delete(ptr, 8UL);
            }
            ptr = null;
        }
    }

    public abstract partial class NativeStateHandle
    {
        private unsafe void DeallocateNativeObject()
        {
            if (ptr != null && isDataOwner)
            {
                Module1.DestructColorizeImageState(ptr);
                Module1.delete(ptr, 8UL);
            }
            ptr = null;
        }
    }

    public abstract partial class NativePointPlotResource
    {
        internal unsafe void SetPtr(selriren.GoPointPlot* new_ptr, [MarshalAs(UnmanagedType.U1)] bool owner)
        {
            AssertDisposed();
            selriren.GoPointPlot* old_ptr = ptr;
            ptr = new_ptr;
            if (isDataOwner && old_ptr != new_ptr && old_ptr != null)
            {
                Module1.DestructGoPointPlot(old_ptr);
                Module1.delete(old_ptr, 8UL);
            }
            isDataOwner = owner;
        }
    }

    public abstract partial class CharacterSampleHandleBase
    {
        private unsafe void m_Dispose()
        {
            if (ptr != null && isDataOwner)
            {
                Module1.DestructCharacterSample(ptr);
                Module1.delete(ptr, 8UL);
            }
            ptr = null;
        }
    }

    public abstract partial class RegionHandleBase
    {
        private unsafe void m_Dispose()
        {
            if (ptr != null && isDataOwner)
            {
                Module1.DestructRegion(ptr);
                Module1.delete(ptr, 24UL);
            }
            ptr = null;
        }
    }

    public abstract partial class NativeBarcodeGradesBase
    {
        private unsafe void ReleaseNativeData()
        {
            if (ptr != null && isDataOwner)
            {
                Module1.DestructBarcodeGrades(ptr);
                Module1.delete(ptr, 8UL);
            }
            ptr = null;
        }
    }

    public abstract partial class NativeHandleBase5
    {
        private unsafe void DisposeNativeReferencedData()
        {
            if (ptr != null && isDataOwner)
            {
                Module1.DestructPointCloudCoordinateTransform(ptr);
                Module1.delete(ptr, 104UL);
            }
            ptr = null;
        }
    }

    public abstract partial class NativePointPlotResource
    {
        private unsafe void ccp()
        {
            if (ptr != null && isDataOwner)
            {
                Module1.DestructGoPointPlot(ptr);
                Module1.delete(ptr, 8UL);
            }
            ptr = null;
        }
    }

    public abstract partial class NativeProfileResource
    {
        private unsafe void ccw()
        {
            if (ptr != null && isDataOwner)
            {
                Module1.DestructGoProfile(ptr);
                Module1.delete(ptr, 8UL);
            }
            ptr = null;
        }
    }

    public abstract partial class NativeResource3
    {
        private unsafe void FreeNativeResources()
        {
            if (ptr != null && isDataOwner)
            {
                Module1.DestructQRCode(ptr);
                Module1.delete(ptr, 72UL);
            }
            ptr = null;
        }
    }

    public abstract partial class NativeHandleBase5
    {
        internal unsafe void SetPtr(selriren.PointCloudCoordinateTransform* new_ptr, [MarshalAs(UnmanagedType.U1)] bool owner)
        {
            AssertDisposed();
            selriren.PointCloudCoordinateTransform* old_ptr = ptr;
            ptr = new_ptr;
            if (isDataOwner && old_ptr != new_ptr && old_ptr != null)
            {
                Module1.DestructPointCloudCoordinateTransform(old_ptr);
                Module1.delete(old_ptr, 104UL);
            }
            isDataOwner = owner;
        }
    }

    public abstract partial class ProfileBase
    {
        internal unsafe void SetPtr(selriren.Profile* new_ptr, [MarshalAs(UnmanagedType.U1)] bool owner)
        {
            AssertDisposed();
            selriren.Profile* old_ptr = ptr;
            ptr = new_ptr;
            if (isDataOwner && old_ptr != new_ptr && old_ptr != null)
            {
                Module1.DestructProfile(old_ptr);
                Module1.delete(old_ptr, 24UL);
            }
            isDataOwner = owner;
        }
    }

    public abstract partial class ProfileBase
    {
        private unsafe void DisposeNativeReferencedData()
        {
            if (ptr != null && isDataOwner)
            {
                Module1.DestructProfile(ptr);
                Module1.delete(ptr, 24UL);
            }
            ptr = null;
        }
    }

    public abstract partial class NativeResource3
    {
        internal unsafe void SetPtr(selriren.QRCode* new_ptr, [MarshalAs(UnmanagedType.U1)] bool owner)
        {
            AssertDisposed();
            selriren.QRCode* old_ptr = ptr;
            ptr = new_ptr;
            if (isDataOwner && old_ptr != new_ptr && old_ptr != null)
            {
                Module1.DestructQRCode(old_ptr);
                Module1.delete(old_ptr, 72UL);
            }
            isDataOwner = owner;
        }
    }

    public abstract partial class RegionHandleBase
    {
        internal unsafe void SetPtr(selriren.Region* new_ptr, [MarshalAs(UnmanagedType.U1)] bool owner)
        {
            AssertDisposed();
            selriren.Region* old_ptr = ptr;
            ptr = new_ptr;
            if (isDataOwner && old_ptr != new_ptr && old_ptr != null)
            {
                Module1.DestructRegion(old_ptr);
                Module1.delete(old_ptr, 24UL);
            }
            isDataOwner = owner;
        }
    }

    public abstract partial class NativeObjectBase4
    {
        internal unsafe void SetPtr(selriren.ImageValueCoordinateTransform* new_ptr, [MarshalAs(UnmanagedType.U1)] bool owner)
        {
            AssertDisposed();
            selriren.ImageValueCoordinateTransform* old_ptr = ptr;
            ptr = new_ptr;
            if (isDataOwner && old_ptr != new_ptr && old_ptr != null)
            {
                Module1.DestructImageValueCoordinateTransform(old_ptr);
                Module1.delete(old_ptr, 8UL);
            }
            isDataOwner = owner;
        }
    }

    public abstract partial class NativeStateHandle
    {
        internal unsafe void SetPtr(selriren.ColorizeImageState* new_ptr, [MarshalAs(UnmanagedType.U1)] bool owner)
        {
            AssertDisposed();
            selriren.ColorizeImageState* old_ptr = ptr;
            ptr = new_ptr;
            if (isDataOwner && old_ptr != new_ptr && old_ptr != null)
            {
                Module1.DestructColorizeImageState(old_ptr);
                Module1.delete(old_ptr, 8UL);
            }
            isDataOwner = owner;
        }
    }

    public abstract partial class CharacterSampleHandleBase
    {
        internal unsafe void SetPtr(selriren.CharacterSample* new_ptr, [MarshalAs(UnmanagedType.U1)] bool owner)
        {
            AssertDisposed();
            selriren.CharacterSample* old_ptr = ptr;
            ptr = new_ptr;
            if (isDataOwner && old_ptr != new_ptr && old_ptr != null)
            {
                Module1.DestructCharacterSample(old_ptr);
                Module1.delete(old_ptr, 8UL);
            }
            isDataOwner = owner;
        }
    }

    public abstract partial class NativeBarcodeGradesBase
    {
        internal unsafe void SetPtr(selriren.BarcodeGrades* new_ptr, [MarshalAs(UnmanagedType.U1)] bool owner)
        {
            AssertDisposed();
            selriren.BarcodeGrades* old_ptr = ptr;
            ptr = new_ptr;
            if (isDataOwner && old_ptr != new_ptr && old_ptr != null)
            {
                Module1.DestructBarcodeGrades(old_ptr);
                Module1.delete(old_ptr, 8UL);
            }
            isDataOwner = owner;
        }
    }

    public abstract partial class TensorFormatHandleBase
    {
        internal unsafe void SetPtr(selriren.TensorFormat* new_ptr, [MarshalAs(UnmanagedType.U1)] bool owner)
        {
            AssertDisposed();
            selriren.TensorFormat* old_ptr = ptr;
            ptr = new_ptr;
            if (isDataOwner && old_ptr != new_ptr && old_ptr != null)
            {
                Module1.DestructTensorFormat(old_ptr);
                Module1.delete(old_ptr, 40UL);
            }
            isDataOwner = owner;
        }

        private unsafe void FreeNative()
        {
            if (ptr != null && isDataOwner)
            {
                Module1.DestructTensorFormat(ptr);
                Module1.delete(ptr, 40UL);
            }
            ptr = null;
        }
    }

    public abstract partial class PathFittingMapNativeBase
    {
        private unsafe void ReleaseNative()
        {
            if (ptr != null && isDataOwner)
            {
                Module1.DestructPathFittingMap(ptr);
                Module1.delete(ptr, 8UL);
            }
            ptr = null;
        }
    }
}
