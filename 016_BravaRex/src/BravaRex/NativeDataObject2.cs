using System;
using System.ComponentModel;

namespace BravaRex;
/// <summary>
/// Intermediate base class for the .NET wrapper of a native edge golden template
/// </summary>
public abstract class NativeDataObject2 : NativeObject4
{
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="ptr">
    /// Native pointer
    /// </param>
    /// <param name="ownData">
    /// True if the current instance owns the native object; false otherwise
    /// </param>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public NativeDataObject2(IntPtr ptr, bool ownData)
        : base(ptr, ownData)
    {
    }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="own">
    /// Native pointer
    /// </param>
    /// <param name="isDataOwner">
    /// True if the current instance owns the native object; false otherwise
    /// </param>
    internal unsafe NativeDataObject2(selriren.EdgeGoldenTemplate* own, bool isDataOwner)
        : base(own, isDataOwner)
    {
    }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="own">
    /// Assigns ownership of the data represented by the specified native pointer.
    /// </param>
    internal unsafe NativeDataObject2(selriren.EdgeGoldenTemplate* own)
        : base(own)
    {
    }
}
