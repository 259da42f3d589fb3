/*
 * Drives the interactive creation of an arc from mouse input in one of two modes, bend or circle,
 * and shows matching status text and toolbar toggles. Creation runs as press, drag and release to
 * place the first two points, then a move with no button held to place the third point, then a
 * left click to accept it. Flags set in MouseDown, MouseMove and MouseUp gate
 * IsConfigurationComplete, and Reset clears them whenever the mode changes. In bend mode the third
 * point is placed last but is reported in the middle of Controllers.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using TallaRo.Data;
using WelreVio.Data;

namespace TallaRo.Shapes
{
 internal class ArcConfigurator : ShapeConfigurator
 {
	 /// <summary>
	 /// Screen position of the cursor at the first press in bend mode; MouseUp uses it to centre
	 /// the cursor between the two anchors.
	 /// </summary>
	 private PointF screenStartPosition;

	 /// <summary>
	 /// Set once the cursor has moved with no button held while the third point is current; until
	 /// then configuration cannot complete.
	 /// </summary>
	 private bool hasArcBeenBendedOrAngled;

	 /// <summary>
	 /// True between the press and the release of the accepting click on the third point.
	 /// </summary>
	 private bool isAcceptingBendingOrAngle;

	 private readonly ToolStripButton bendButton;

	 private readonly ToolStripButton circleButton;

  private string currentStatus;

  public event EventHandler ModeChanged;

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

  protected override bool IsConfigurationComplete
  {
   get
   {
    // Completes only after the third point has been moved and its accepting click has been
    // released, on top of whatever the base class requires.
    return base.IsConfigurationComplete && hasArcBeenBendedOrAngled && !isAcceptingBendingOrAngle;
   }
  }

  internal override List<PointF> Controllers
  {
   get
   {
    // The base order is first anchor, second anchor, bend point; in bend mode it becomes anchor,
    // bend, anchor, e.g. [A, B, C] becomes [A, C, B].
    if (Mode == ArcMode.Bend && base.Controllers != null && base.Controllers.Count == 3)
    {
     return new List<PointF>
					{
						base.Controllers[0],
						base.Controllers[2],
						base.Controllers[1]
					};
    }
    return base.Controllers;
   }
  }

  public ArcConfigurator(IDisplay display)
    : base(display, 3, 3)
  {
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

  private void UpdateGUI()
  {
   bendButton.Checked = Mode == ArcMode.Bend;
   circleButton.Checked = Mode == ArcMode.Circle;
  }

  protected override void OnShapeChanged()
  {
   base.OnShapeChanged();
   UpdateGUI();
  }

  private void OnModeChanged()
  {
   // Reset runs first so points placed under the previous mode are dropped before the buttons and
   // listeners see the new mode.
   Reset();
   UpdateGUI();
   if (ModeChanged != null)
   {
    ModeChanged(this, EventArgs.Empty);
   }
  }

  public override IEnumerable<ToolStripItem> GetToolStripItems()
  {
   yield return bendButton;
   yield return circleButton;
  }

  public override void Reset()
  {
   currentStatus = ((Mode == ArcMode.Bend) ? Data.Dialogs.Translator.Tr("Drag to define outer arc anchors.") : Data.Dialogs.Translator.Tr("Drag to define arc radius and start angle."));
   hasArcBeenBendedOrAngled = false;
   isAcceptingBendingOrAngle = false;
   base.Reset();
  }

  protected override string GetCurrentStatus()
  {
   return currentStatus;
  }

  public override bool MouseDown(MouseEventArgs e)
  {
   if (e.Button == MouseButtons.Left)
   {
    // A value of -1 means no point is placed yet, so this press starts the drag.
    switch (CurrentContollerId)
    {
     case -1:
      if (Mode == ArcMode.Bend)
      {
       screenStartPosition = Cursor.Position;
      }
      currentStatus = ((Mode == ArcMode.Bend) ? Data.Dialogs.Translator.Tr("Release to accept second arc anchor.") : Data.Dialogs.Translator.Tr("Release to accept arc radius and start angle."));
      break;
     case 2:
      // The press on the third point only arms acceptance and is not passed to the base class;
      // MouseUp finishes the shape on release.
      isAcceptingBendingOrAngle = true;
      return true;
    }
   }
   return base.MouseDown(e);
  }

  public override bool MouseMove(MouseEventArgs e)
  {
   if (e.Button == MouseButtons.None && CurrentContollerId == 2)
   {
    hasArcBeenBendedOrAngled = true;
   }
   return base.MouseMove(e);
  }

  public override bool MouseUp(MouseEventArgs e)
  {
   // The base handler runs first, so the checks below see the controller id as it is after the
   // release.
   bool result = base.MouseUp(e);
   if (e.Button == MouseButtons.Left && CurrentContollerId == 2)
   {
    if (isAcceptingBendingOrAngle)
    {
     isAcceptingBendingOrAngle = false;
     TryToFinish(true);
    }
    else if (Mode == ArcMode.Bend)
    {
     // Moves the screen cursor to the midpoint of the drag, e.g. start (100, 200) and release
     // (300, 400) give (200, 300), and places the bend point there before the user starts bending.
     Cursor.Position = new System.Drawing.Point((int)(screenStartPosition.X + Cursor.Position.X) / 2, (int)(screenStartPosition.Y + Cursor.Position.Y) / 2);
     SetController(Display.ViewToShapeSpace(Display.ScreenToView(Cursor.Position)));
     currentStatus = Data.Dialogs.Translator.Tr("Click to define arc bend.");
     return true;
    }
    currentStatus = Data.Dialogs.Translator.Tr("Click to accept the sweep angle.");
   }
   return result;
  }
 }
}
