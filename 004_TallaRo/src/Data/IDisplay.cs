/*
 * Display surface contract for shape editors. It converts points between view, screen and shape
 * space, optionally under a given coordinate system, and exposes scale and snapping settings. It
 * also shares the pens, brush and arrow caps used to draw shapes, and raises events when the
 * coordinate system or the scale changes.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using WelreVio.Data;

namespace TallaRo.Data
{
    public interface IDisplay
    {
        event EventHandler CoordinateSystemChanged;
        event EventHandler ScaleChanged;

        float Scale { get; set; }
        float PointNeighbourhood { get; }
        bool LargerEditorPointSnapSize { get; set; }
        CoordinateSystemResource CoordinateSystem { get; }
        AdditionalCoordinateSystem AdditionalCoordinateSystem { get; }
        float AdditionalAverageScale { get; }
        Rectangle ClientRectangle { get; }

        PointF ViewToShapeSpace(Point viewPoint);
        Point ShapeSpaceToView(PointF shapeSpacePoint);
        Point ShapeSpaceToView(PointF shapeSpacePoint, CoordinateSystemResource coordinateSystem);
        /// <summary>
        /// The array overloads return PointF rather than Point, so their results keep fractional
        /// coordinates.
        /// </summary>
        PointF[] ShapeSpaceToView(PointF[] shapeSpacePoints);
        PointF[] ShapeSpaceToView(PointF[] shapeSpacePoints, CoordinateSystemResource coordinateSystem);
        Point ScreenToView(Point screenLocation);
        void Invalidate();

        Pen ShapePen { get; }
        Pen ShadowPen { get; }
        Pen DashedPen { get; }
        Brush ShapeBrush { get; }
        AdjustableArrowCap ArrowCap { get; }
        AdjustableArrowCap ShadowArrowCap { get; }
        AdjustableArrowCap TinyArrowCap { get; }
        AdjustableArrowCap TinyShadowArrowCap { get; }
    }
}
