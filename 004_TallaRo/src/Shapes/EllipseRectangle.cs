/*
 * Draws an ellipse inside a rotatable rectangle, like Ellipse, but stores and exchanges it as a
 * Rectangle2D, with the corner, angle and size copied directly and no centre conversion. The fill
 * brush is optional and is set only through the two-argument constructor.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Garmetra;
using BravaRex.Garmetra;
using TallaRo.Studio;
using TallaRo.Data;
using WelreVio.Data;
using BravaRex;

namespace TallaRo.Shapes
{
 public class EllipseRectangle : Rectangle
 {
  private readonly Brush fillBrush;

  public override string Name
  {
   get
   {
    return "Ellipse";
   }
  }

  public override void Paint(PaintEventArgs e, Pen pen, CoordinateSystemResource system)
  {
   if (Hidden)
   {
    return;
   }
   BeginPaint(e);
   System.Drawing.Point point = Display.ShapeSpaceToView(new PointF(X, Y), system);
   float width = Width * Display.Scale * Display.CoordinateSystem.Scale;
   float height = Height * Display.Scale * Display.CoordinateSystem.Scale;
   e.Graphics.TranslateTransform(point.X, point.Y);
   // Rotation pivots on the projected corner, combining the coordinate system angle with the
   // shape's own.
   e.Graphics.RotateTransform(Display.CoordinateSystem.Angle + Angle);
   e.Graphics.TranslateTransform(-point.X, -point.Y);
   e.Graphics.DrawEllipse(pen, point.X, point.Y, width, height);
   if (fillBrush != null)
   {
    e.Graphics.FillEllipse(fillBrush, point.X, point.Y, width, height);
   }
   EndPaint(e);
  }

  public EllipseRectangle(IDisplay display)
    : base(display)
  {
  }

  public EllipseRectangle(IDisplay display, Brush brush)
    : base(display)
  {
   fillBrush = brush;
  }

  public override Garmetra.Data Export()
  {
   // Writes the corner as Origin together with Angle, Width and Height, the same fields Import
   // reads back through ToRectangle2D.
   Garmetra.Data data = Garmetra.Type.Env.NewData("Rectangle2D");
   Garmetra.Struct @struct = data.asStruct();
   @struct["Origin"].asStruct()["X"].asReal().Value = X;
   @struct["Origin"].asStruct()["Y"].asReal().Value = Y;
   @struct["Angle"].asReal().Value = Angle;
   @struct["Width"].asReal().Value = Width;
   @struct["Height"].asReal().Value = Height;
   return @struct;
  }

  public override void Import(Garmetra.Data data)
  {
   Rectangle2D rectangle2D = BravaRex.Garmetra.Convert.ToRectangle2D(data, false);
   X = rectangle2D.X;
   Y = rectangle2D.Y;
   Angle = rectangle2D.Angle;
   Width = rectangle2D.Width;
   Height = rectangle2D.Height;
  }
 }
}
