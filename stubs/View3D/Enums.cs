// Stand-in for the 3D preview renderer's enumerations (the DirectX renderer is not available here).
// Callers use several generations of names; the later names are aliases of the earlier ones.
namespace View3D
{
    public enum View3DGridDisplayMode
    {
        None, XY, XZ, YZ,
        GridNone = None, GridXY = XY, GridXZ = XZ, GridYZ = YZ,
        Horizontal = XY, Vertical = XZ, Side = YZ
    }

    public enum View3DProjectionMode
    {
        Perspective, Up, Back, Left,
        ProjectionPerspective = Perspective, ProjectionUp = Up, ProjectionBack = Back, ProjectionLeft = Left,
        OrthographicFront = Back, OrthographicSide = Left
    }

    public enum View3DWorldOrientation
    {
        RH_YUp, RH_ZUp, LH_YUp, LH_ZUp,
        RightHandYUp = RH_YUp, RightHandZUp = RH_ZUp, LeftHandYUp = LH_YUp, LeftHandZUp = LH_ZUp,
        Left = RH_YUp, Front = RH_ZUp, Right = LH_YUp, Back = LH_ZUp
    }

    public enum View3DColoringMode
    {
        Solid, ColoringX, ColoringY, ColoringZ, Height, ColorCameraRGB, ColorCameraBGR
    }

    public enum Primitive3DType
    {
        None,
        PointArray, PointCloudStreamSingle, PointProbeStreamSingle,
        PathSingle, PathArray,
        RegionSingle2D, RegionArray2D,
        SegmentSingle, SegmentArray, SegmentSingle2D, SegmentArray2D,
        CircleSingle, CircleArray,
        SphereSingle, SphereArray,
        BoxSingle, BoxArray,
        LineSingle, LineArray,
        TriMesh2DStreamSingle, TriMesh2DStreamArray,
        RegionArray = RegionArray2D, Segment2DArray = SegmentArray2D
    }
}
