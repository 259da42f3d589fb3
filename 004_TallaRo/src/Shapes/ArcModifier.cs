/*
 * Edits an existing arc through three handles, two ends and a middle one, and through bend and
 * circle toolbar toggles that switch Arc.Mode. UpdateControllers derives the handles from the arc
 * whenever the shape or its data changes, and SetCurrentController goes the other way, writing a
 * dragged handle back into the arc. In circle mode the middle handle sets the radius and the end
 * handles set the angles; in bend mode the whole handle array is handed to Arc.Unmap. During that
 * Unmap the handles are locked, so any UpdateControllers call made meanwhile leaves the array
 * being read untouched.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TallaRo.Data;
using WelreVio.Data;

namespace TallaRo.Shapes
{
 internal class ArcModifier : ShapeModifier
 {
  /// <summary>
  /// Handle positions in shape space: index 0 is the start, 1 the middle, 2 the end.
  /// </summary>
  private readonly PointF[] controllers;

  /// <summary>
  /// While true, UpdateControllers returns without touching the handles.
  /// </summary>
  private bool areControllersLocked;

  private readonly ToolStripButton bendButton;

  private readonly ToolStripButton circleButton;

  public override bool SupportsShape(IShape shape)
  {
   // A null shape is accepted; otherwise the shape must be an Arc or a compound shape holding at
   // least one Arc.
   if (shape == null) return true;
   if (!(shape is Arc))
   {
    return shape is ICompoundShape && (shape as ICompoundShape).InnerShapes.Any(s => s is Arc);
   }
   return true;
  }

  public override PointF[] Controllers
  {
   get
   {
    return controllers;
   }
  }

  private Arc Arc
  {
   get
   {
    return Shape as Arc;
   }
  }

  public ArcMode Mode
  {
   get
   {
    return Arc.Mode;
   }
   set
   {
    if (Arc.Mode != value)
    {
     Arc.Mode = value;
     OnModeChanged();
    }
   }
  }

  public ArcModifier(IDisplay display, ShapesManager shapesManager)
    : base(display, shapesManager)
  {
   controllers = new PointF[3];
   bendButton = new ToolStripButton("BendButton", Data.Dialogs.Properties.Resources.ArcBendBase);
   bendButton.Checked = Mode == ArcMode.Bend;
   bendButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
   bendButton.Click += delegate (object s, EventArgs e)
   {
    Mode = ArcMode.Bend;
   };
   bendButton.ToolTipText = Data.Dialogs.Translator.Tr("Edits an arc by bending a segment ");
   bendButton.ImageScaling = ToolStripItemImageScaling.SizeToFit;
   bendButton.Tag = "ArcModifier";
   circleButton = new ToolStripButton("CircleButton", Data.Dialogs.Properties.Resources.ArcCircleBase);
   circleButton.Checked = Mode == ArcMode.Circle;
   circleButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
   circleButton.Click += delegate (object s, EventArgs e)
   {
    Mode = ArcMode.Circle;
   };
   circleButton.ToolTipText = Data.Dialogs.Translator.Tr("Edits an arc by defining an angle on a circle's perimeter");
   circleButton.ImageScaling = ToolStripItemImageScaling.SizeToFit;
   circleButton.Tag = "ArcModifier";
  }

  public override Cursor GetCursorAt(PointF location)
  {
   if (GetControllerIndexAtLocation(location) != -1)
   {
    // Hand cursor over any handle, arrow elsewhere.
    return TallaRo.Studio.Cursors.Hand;
   }
   return Cursors.Arrow;
  }

  protected override void OnCurrentShapeModified()
  {
   UpdateControllers();
   base.OnCurrentShapeModified();
  }

  protected override void OnShapeChanged()
  {
   if (Arc != null)
   {
    Mode = Arc.Mode;
   }
   UpdateControllers();
   UpdateGUI();
   base.OnShapeChanged();
  }

  private void UpdateGUI()
  {
   bendButton.Checked = Mode == ArcMode.Bend;
   circleButton.Checked = Mode == ArcMode.Circle;
  }

  private void OnModeChanged()
  {
   UpdateGUI();
  }

  public override bool ContainsPoint(PointF location)
  {
   return base.ContainsPoint(location);
  }

  public override void SetCurrentController(PointF value)
  {
   // The handle is stored before the arc is updated, so UpdateAngles and Unmap see the new
   // position.
   controllers[CurrentControllerIndex] = value;
   if (Arc != null && Arc.Mode == ArcMode.Circle)
   {
    switch (CurrentControllerIndex)
    {
     case 1:
      // Middle handle in circle mode: the radius becomes its distance from the centre while the
      // angles stay unchanged.
      Arc.Radius = (float)Geometry.PointToPointDistance(value, Arc.Center);
      return;
     default:
      {
       Arc.SuspendChangeEvents();
       Arc.IsSnappedToFullAngle = false;
       float prevSweep = Arc.SweepAngle;
       // FindAndSnapAngle returns radians, converted here to degrees; change events stay suspended
       // until the sweep and the snap flag agree.
       Arc.UpdateAngles(CurrentControllerIndex, (float)(Geometry.FindAndSnapAngle(Arc.Center, value) / Math.PI * 180.0), controllers);
       // A sweep change of more than 350 degrees in one step is treated as a wrap across the
       // start, so the arc is pinned to a full turn, e.g. 355 followed by 2 becomes 360.
       if (Math.Abs(prevSweep - Arc.SweepAngle) > 350f)
       {
        Arc.SweepAngle = Arc.SweepAngle < 0f ? -360 : 360;
        Arc.IsSnappedToFullAngle = true;
       }
       Arc.ResumeChangeEvents(true);
       return;
      }
    }
   }
   else
   {
    // Reached with no arc or in bend mode; UpdateShape acts only in bend mode.
    UpdateShape();
   }
  }

  public override PointF Move(PointF offset)
  {
   return Move(Shape, offset);
  }

  public override PointF Move(IShape shape, PointF offset)
  {
   // Only an Arc is moved, by shifting its centre; the offset is returned unchanged in every case.
   Arc arc = shape as Arc;
   if (arc != null)
   {
    arc.Center = new PointF(arc.Center.X + offset.X, arc.Center.Y + offset.Y);
   }
   return offset;
  }

  private void LockControllers()
  {
   areControllersLocked = true;
  }

  private void UnlockControllers()
  {
   areControllersLocked = false;
  }

  private void UpdateControllers()
  {
   if (areControllersLocked)
   {
    return;
   }
   if (Arc == null)
   {
    // With no arc all handles collapse to the origin.
    for (int i = 0; i < controllers.Length; i++)
    {
     controllers[i] = PointF.Empty;
    }
    return;
   }
   // A mapped arc shows its two anchors, with the middle handle at their midpoint rather than on
   // the curve.
   if ((Arc.State & ShapeState.Mapped) > ShapeState.None)
   {
    controllers[0] = Arc.Anchors[0];
    controllers[1] = new PointF((Arc.Anchors[0].X + Arc.Anchors[1].X) / 2f, (Arc.Anchors[0].Y + Arc.Anchors[1].Y) / 2f);
    controllers[2] = Arc.Anchors[1];
   }
   else
   {
    // Otherwise the handles lie on the circle at the start angle, the end angle and halfway along
    // the sweep, all in degrees, e.g. centre (0, 0), radius 10, start 90 gives about (0, 10).
    controllers[0] = new PointF((float)(Arc.Center.X + (double)Arc.Radius * Math.Cos(Arc.StartAngle * Math.PI / 180.0)), (float)(Arc.Center.Y + (double)Arc.Radius * Math.Sin(Arc.StartAngle * Math.PI / 180.0)));
    controllers[2] = new PointF((float)(Arc.Center.X + (double)Arc.Radius * Math.Cos(Arc.EndAngle * Math.PI / 180.0)), (float)(Arc.Center.Y + (double)Arc.Radius * Math.Sin(Arc.EndAngle * Math.PI / 180.0)));
    float a = Arc.StartAngle + Arc.SweepAngle * 0.5f;
    // Folds the middle angle into range with one modulo or one added turn, e.g. 350 + 40/2 = 370
    // becomes 10, and -40 becomes 320.
    a = ((a >= 0f) ? (a %= 360f) : (a + 360f));
    controllers[1] = new PointF((float)(Arc.Center.X + (double)Arc.Radius * Math.Cos(a * Math.PI / 180.0)), (float)(Arc.Center.Y + (double)Arc.Radius * Math.Sin(a * Math.PI / 180.0)));
   }
  }

  private void UpdateShape()
  {
   if (Arc != null && Arc.Mode == ArcMode.Bend)
   {
    LockControllers();
    Arc.Unmap(controllers);
    UnlockControllers();
   }
  }

  public override IEnumerable<ToolStripItem> GetToolStripItems()
  {
   yield return bendButton;
   yield return circleButton;
  }
 }
}
