using System;
using System.Drawing;
using System.Security.Permissions;
using System.Runtime.InteropServices;

namespace VideoBoxBase
{
  using global::VideoBoxBase.Native;

  /// <summary>
  /// This class implements a wrapper around the Base2DPrimitive class, which is the
  /// superclass to all primitive classes, eg. Line2DPrimitive, Circle2DPrimitive, etc.
  /// </summary>
  /// <remarks>
  /// <para>
  /// This class may only be instantiated by the parent VideoBox2D class. As the VideoBox2D
  /// class picks instantiated, new graphical primitives from a linked list member,
  /// <see cref="VideoBoxPrimitive.m_pPrimitive" />.
  /// </para>
  /// </remarks>
  public partial class
  VideoBoxPrimitive : IDisposable
  {
    /// <summary>
    /// The maximum number of items that an AddXYZ method (eg. <see cref="AddCircle" />) will
    /// hold.
    /// </summary>
    public static int MaxArrayItems = 50000;
    
    /// <summary>
    /// Constructs the VideoBoxPrimitive object.
    /// </summary>
    /// <param name="parent">The parent window holding the graphics of the primitive.</param>
    /// <param name="zOrder">A z-sorting index.</param>
    public unsafe
    VideoBoxPrimitive(
      VideoBoxBase parent,
      int zOrder)
    {
      // A primitive cannot exist without a parent control, because every change to it is drawn
      // through that parent.
      if ( parent == null )
        throw new ArgumentNullException( "parent" );

      // The native primitive starts null and is only attached later. Until then, reset and release
      // calls do nothing.
      m_Parent          = parent;
      m_pPrimitive      = null;
      m_Color           = Color.White;
      m_ZOrder          = zOrder;
      // Default outline width of 2 for new primitives.
      m_LineWidth       = 2.0f;
      m_SegmentArrows   = false;
    }

    /// <summary>
    /// Constructs the VideoBoxPrimitive object.
    /// </summary>
    /// <param name="parent">The parent window holding the graphics of the primitive.</param>
    public VideoBoxPrimitive( VideoBoxBase parent )
      : this( parent, int.MaxValue )
    {
    }

    /// <summary>
    /// Release has to run before the parent is cleared, because removing the native primitive goes
    /// through the parent.
    /// </summary>
    void
    ReleaseManaged()
    {
      ReleasePrimitive();
      m_Parent = null;
    }

    /// <summary>
    /// Resets the primitive state to the parameters defined at construction time.
    /// </summary>
    /// <remarks>
    /// <para>  
    /// Described in details, this function results in the following sequence of resets:
    /// 
    /// <list type="number">
    ///   <item><see cref="Base2DPrimitive.Reset" /> - Reset the colour, the line width,
    ///   <see cref="Base2DPrimitive.CoordinateSystem" />, and XOR mode.</item>
    /// 
    ///   <item><see cref="Path2DPrimitive.ResetPaths" /> - If this primitive is a Path2DPrimitive,
    ///   remove the self-contained paths, otherwise do nothing.</item>
    /// 
    ///   <item>... -  Additional subclass behaviour</item>
    /// </list>
    /// 
    /// </para>
    /// </remarks>
    public unsafe void
    ResetPrimitive()
    {
      // The field is copied to a local so the null check and the use see the same pointer.
      Base2DPrimitive* pPrimitive = m_pPrimitive;

      if ( pPrimitive != null )
      {
        Module1.cer( pPrimitive );

        // Parent is null after disposal; in that case the reset still applies, but nothing is
        // repainted.
        VideoBoxBase parent = m_Parent;
        if ( parent != null )
          parent.Invalidate();
      }
    }

    /// <summary>
    /// Remove the primitive from the renderer.
    /// </summary>
    /// <remarks>
    /// This function also removes any parameter associated to the primitive, such as
    /// colour and thickness. It is advised to cease using the primitive after calling
    /// the function so its resources are put back to the system.
    /// </remarks>
    public unsafe void
    ReleasePrimitive()
    {
      // Calling this again does nothing, because the pointer is set to null after the first
      // removal.
      Base2DPrimitive* pPrimitive = m_pPrimitive;

      if ( pPrimitive != null )
      {
        VideoBoxBase parent = m_Parent;
        if ( parent != null )
        {
          // The parent owns the native primitive and frees it. If the parent is already gone, only
          // the reference is dropped here.
          parent.RemovePrimitive( pPrimitive );
        }

        m_pPrimitive = null;
      }
    }

    /// <summary>
    /// Disposes-off the resources associated to the primitive.
    /// </summary>
    public void
    Dispose()
    {
      // Finalization is suppressed after deterministic disposal, because nothing is left for the
      // finalizer to do.
      Dispose( true );
      GC.SuppressFinalize( this );
    }

    /// <summary>
    /// Set the path associated to the primitive.
    /// </summary>
    /// <remarks>
    /// <para>On a closed path the curve is closed, ie the last point connects to the first point.</para>
    /// <para>On a 16 bit image and 16 bit path primitive this function paints the
    /// attached path values attached to the <see cref="VideoBoxPath" />. The color attribute has no effect.</para>
    /// </remarks>
    /// <param name="data">The data representing the path as an array of floats.</param>
    /// <param name="dataSize">
    /// The size (in bytes) of the data, which must be 4 times the desired number of points.
    /// </param>
    /// <param name="closed">True if ends are connected (closed path), false otherwise (open path).</param>
    public unsafe void
    SetPath(
      IntPtr data,
      int dataSize,
      [MarshalAs( UnmanagedType.U1 )]bool closed)
    {
      // The byte count must be 4 times the number of floats. For example, 10 floats need 40 bytes.
      SetPath( data.ToPointer(), dataSize, closed );
    }

    /// <summary>
    /// Set the heatmap data to the primitive drawn in the video box.
    /// </summary>
    /// <remarks>
    /// This function can only be called on primitives of type <see cref="HeatmapPrimitive" />, created using
    /// the <see cref="VideoBoxBase.AddHeatmap" /> method.
    /// </remarks>
    /// <param name="width">The width of the image in pixels.</param>
    /// <param name="height">The height of the image in pixels.</param>
    /// <param name="depth">The depth of the image (1).</param>
    /// <param name="type">The integer type of the image. See <see cref="ImagePixelType" /> for
    /// a list of available types (ImageFlags.Float8/16/32/64 not supported).</param>
    /// <param name="pitch">The pitch of the image, eg. the number of bytes per line of pixels.</param>
    /// <param name="data">Raw constant pointer to a buffer of image data.</param>
    /// <param name="minThreshold">The minimum intensity of the heatmap.</param>
    /// <param name="midThreshold">The medium intensity of the heatmap.</param>
    /// <param name="maxThreshold">The highest intensity of the heatmap.</param>
    public unsafe void
    SetHeatmap(
      int width,
      int height,
      int depth,
      ImagePixelType type,
      int pitch,
      IntPtr data,
      int minThreshold,
      int midThreshold,
      int maxThreshold)
    {
      // The buffer is read during this call, so it must stay valid until the call returns.
      SetHeatmap( width, height, depth, type, pitch, data.ToPointer(), minThreshold, midThreshold, maxThreshold );
    }

    /// <summary>
    /// Gets or sets the color associated to this primitive.
    /// </summary>
    public Color
    Color
    {
      // The getter returns the cached managed value, not a value read back from native state.
      get { return m_Color; }
      set
      {
        // When the colour is unchanged, both the native call and the repaint are skipped.
        if ( m_Color != value )
        {
          // Unsafe operation, but the destruction wouldn't happen till late on, and the
          // worst the primitive will render is of a different color. In fact, the problem
          // should never happen, user can't possibly destroy the parent and continue using
          // the primitive afterwards because the primitive returns void on all of its methods.
          SetColor( value );

          // Parent is copied to a local so the null check and the call use the same reference.
          VideoBoxBase parent = m_Parent;
          if ( parent != null )
            parent.Invalidate();
        }
      }
    }

    /// <summary>
    /// Gets the line width for the outline of the primitive.
    /// </summary>
    public float
    LineWidth
    {
      get { return m_LineWidth; }
    }

    /// <summary>
    /// Gets a value that indicates whether a set of segments should be drawn with arrowheads.
    /// </summary>
    public bool
    SegmentArrows
    {
      // The bool is marshalled as one byte, like the other bool members.
      [return: MarshalAs( UnmanagedType.U1 )]
      get { return m_SegmentArrows; }
    }

    /// <summary>
    /// Specific version of the Dispose pattern. The normal Dispose functionality is
    /// present but the unmanaged graphics objects are our own.
    /// </summary>
    /// <remarks>
    /// Don't use it unless you are attempting to replicate this class.
    /// </remarks>
    /// <param name="disposing">If set to true, we are being called from the Dispose() method
    /// via implicit user interface, if false, we are being called from the non-deterministic garbage
    /// collector.</param>
    protected virtual void
    Dispose(
      [MarshalAs( UnmanagedType.U1 )]bool disposing)
    {
      //
      // NOTE: This is a two-phase destructor, we should be able to call it from both the
      //       deterministic Dispose() function as well as the non-deterministic part of
      //       the object, the GC thread.
      // 
      if ( disposing )
      {
        // Only the explicit path releases the primitive. On the finalizer path the parent may
        // already be collected, so the native primitive is left for the parent to free.
        ReleasePrimitive();
        m_Parent = null;
      }
    }

    /// <summary>
    /// Each accessor casts the result of GetPrimitive for one primitive type to the matching native
    /// struct pointer.
    /// </summary>
    unsafe BoxPrimitive*                GetBoxPrimitive()              { return (BoxPrimitive*)            GetPrimitive( PrimitiveType2D.Box ); }
    unsafe Circle2DPrimitive*           GetCirclePrimitive()           { return (Circle2DPrimitive*)       GetPrimitive( PrimitiveType2D.Circle ); }
    unsafe Ellipse2DPrimitive*          GetEllipsePrimitive()          { return (Ellipse2DPrimitive*)      GetPrimitive( PrimitiveType2D.Ellipse ); }
    unsafe Ring2DPrimitive*             GetRingPrimitive()             { return (Ring2DPrimitive*)         GetPrimitive( PrimitiveType2D.Ring ); }
    unsafe Arc2DPrimitive*              GetArcPrimitive()              { return (Arc2DPrimitive*)          GetPrimitive( PrimitiveType2D.Arc ); }
    unsafe Rectangle2DPrimitive*        GetRectanglePrimitive()        { return (Rectangle2DPrimitive*)    GetPrimitive( PrimitiveType2D.Rectangle ); }
    unsafe ShapeRegion2DPrimitive*      GetShapeRegionPrimitive()      { return (ShapeRegion2DPrimitive*)  GetPrimitive( PrimitiveType2D.ShapeRegion ); }
    unsafe CoordinateSystem2DPrimitive* GetCoordinateSystemPrimitive() { return (CoordinateSystem2DPrimitive*)GetPrimitive( PrimitiveType2D.CoordinateSystem ); }
    unsafe Segment2DPrimitive*          GetSegmentPrimitive()          { return (Segment2DPrimitive*)      GetPrimitive( PrimitiveType2D.Segment ); }
    unsafe Point2DPrimitive*            GetPointPrimitive()            { return (Point2DPrimitive*)        GetPrimitive( PrimitiveType2D.Point ); }
    unsafe Line2DPrimitive*             GetLinePrimitive()             { return (Line2DPrimitive*)         GetPrimitive( PrimitiveType2D.Line ); }
    unsafe Region2DPrimitive*           GetRegionPrimitive()           { return (Region2DPrimitive*)       GetPrimitive( PrimitiveType2D.Region ); }
    unsafe Path2DPrimitive*             GetPathPrimitive()             { return (Path2DPrimitive*)         GetPrimitive( PrimitiveType2D.Path ); }
    unsafe StringLabel2DPrimitive*      GetStringLabelPrimitive()      { return (StringLabel2DPrimitive*)  GetPrimitive( PrimitiveType2D.StringLabel ); }
    unsafe HeatmapPrimitive*            GetHeatmapPrimitive()          { return (HeatmapPrimitive*)        GetPrimitive( PrimitiveType2D.Heatmap ); }
    /// <summary>
    /// Does nothing when the primitive is detached from its parent.
    /// </summary>
    protected void InvalidateParent() { VideoBoxBase p = m_Parent; if ( p != null ) p.Invalidate(); }

    private VideoBoxBase         m_Parent;          //!< Containing video control
    /// <summary>
    /// This pointer is owned by the parent's renderer, not by this object.
    /// </summary>
    private unsafe Base2DPrimitive*  m_pPrimitive;  //!< The native primitive held by this managed class
    private Color                m_Color;           //!< Colour of the primitive
    private int                  m_ZOrder;          //!< The z-sorting index
    private float                m_LineWidth;       //!< The line width
    private bool                 m_SegmentArrows;   //!< True if the segment to be drawn has arrows attached to them
  }
}
