/*
 * A WinForms editor for labeling objects with rectangles in deep-learning samples, which also
 * shows predictions and training labels over the image. ShowElementStatistics rebuilds three shape
 * lists: user labels, trained labels and scored predictions. It registers all of them with the
 * shared shapesManager and sets which ones are hidden or frozen on each tab. The add, edit and
 * remove tools never change shapes directly; they raise the base editor's add, update and remove
 * requests with a RectangleObject or RectangleObjectData. New statistics are then expected to come
 * back through ShowElementStatistics. While a rectangle is selected, template paths from
 * TemplateEdgesRequested are scaled into it and drawn as a ghost during canvas painting.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using TallaRo.Colors;
using TallaRo.Controls;
using TallaRo.Data.Dialogs.DeepLearning.Config;
using TallaRo.Data.Dialogs.Properties;
using TallaRo.Data.Dialogs.ShapesEditor.Tools;
using TallaRo.Data.Dialogs.Tools;
using TallaRo.Shapes;
using TallaRo.Studio;
using WelreVio.Controls;
using BravaRex;
using WelreVio.Data;
using BravaRexKit;
using Rectangle = TallaRo.Shapes.Rectangle;
using Path = BravaRex.Path;
using Point = System.Drawing.Point;
using ToolStripMenuItem = System.Windows.Forms.ToolStripMenuItem;
using ZENLEVIO.Common;
using ZENLEVIO.Controls;

namespace TallaRo.Data.Dialogs.DeepLearning
{
  internal sealed class RectangleLocalizationEditor : ObjectLocationBaseEditor, IRectangleLocalizationEditor, ISamplesEditor,
    IEditorWithInstances, IEditorWithClassSelection, IClassManager
  {
    /// <summary>
    /// A canvas rectangle tied to one RectangleObject, carrying its class, its role and an optional
    /// score. The role decides how it is drawn and whether the tools may act on it.
    /// </summary>
    internal class EditorRectangle : Rectangle
    {
      /// <summary>
      /// The role of a rectangle: a user label (Actual), a model result (Predicted) or a label used
      /// in training (Trained).
      /// </summary>
      public enum SetType
      {
        Actual,
        Predicted,
        Trained
      }

      [Browsable(false)]
      public SetType Type { get; set; }

      [Browsable(false)]
      public TrainingClass Class { get; set; }

      [Browsable(false)]
      public RectangleObject RectangleObject { get; set; }

      /// <summary>
      /// Set only for predictions, already multiplied by 100, so 0.8734 is stored as 87.34.
      /// </summary>
      [Browsable(false)]
      public float? Score { get; set; }

      /// <summary>
      /// Set and cleared only by RectangleRemovalTool, to lighten the rectangle the cursor is near.
      /// </summary>
      [Browsable(false)]
      public bool Hovered { get; set; }

      public EditorRectangle(IDisplay display) : base(display)
      {
      }

      /// <summary>
      /// Starts from the class colour, darkens it with black for predictions, then lightens it with
      /// white for selection and again for hover. The shape is stroked twice, first with a 3-pixel
      /// darker pen and then with a 2-pixel pen, so a dark rim stays around the line. Labels are
      /// drawn after the transform is reset, so they are placed in view pixels and keep their size
      /// at any zoom.
      /// </summary>
      public override void Paint(PaintEventArgs e, CoordinateSystemResource system)
      {
        var color = Class.AsColor;
        if (Type == SetType.Predicted)
          color = color.Blend(Color.Black, 0.70f);
        if (Selected)
          color = color.Blend(Color.White, 0.6f);
        if (Hovered)
          color = color.Blend(Color.White, 0.6f);

        var outlineColor = color.Blend(Color.Black, 0.6f);
        using var pen = new Pen(color, 2);
        using var penOutline = new Pen(outlineColor, 3);
        Paint(e, penOutline, system);
        Paint(e, pen, system);
        var state = e.Graphics.Save();
        e.Graphics.ResetTransform();
        // Predictions get their score text at the top-left corner of their bounding box in view
        // space, for example "87.34%" on a translucent black box. A null Score skips the text.
        if (Type == SetType.Predicted)
        {
          AVL.RectangleBoundingBox(RectangleObject.Rectangle, out var bbox);
          var textPosition = Display.ShapeSpaceToView(new PointF(bbox.X, bbox.Y));
          var text = Score?.ToString("F2", CultureInfo.InvariantCulture);
          if (text != null)
          {
            text += "%";
            var size = e.Graphics.MeasureString(text, SystemFonts.DefaultFont);
            using var backgroundBrush = new SolidBrush(Color.Black.SetTransparency(90));
            e.Graphics.FillRectangle(backgroundBrush, textPosition.X, textPosition.Y, size.Width, size.Height);
            using var brush = new SolidBrush(Class.AsColor);
            e.Graphics.DrawString(text, SystemFonts.DefaultFont, brush, textPosition);
          }
        }
        else if (Type == SetType.Actual)
        {
          // User labels get a 4×4 pixel dot at their centre instead of a score.
          AVL.RectangleCharacteristicPoint(RectangleObject.Rectangle, Anchor2D.MiddleCenter, out var point);
          var p = Display.ShapeSpaceToView(point.ToPointF());
          using var brush = new SolidBrush(color.Blend(Color.Transparent, 0.7f));
          e.Graphics.FillEllipse(brush, p.X - 2, p.Y - 2, 4, 4);
        }
        // Restores the transform that was cleared above, so later painting is not drawn in raw
        // view pixels.
        e.Graphics.Restore(state);
      }

      /// <summary>
      /// The distance test is strict: a point exactly at range does not count. Both values are in
      /// native image units.
      /// </summary>
      public bool IsInRange(PointF nativePoint, float range)
      {
        AVL.PointToRectangleDistance(nativePoint.ToPoint2D(), Rectangle2D, 1, true, out var dist, out _);
        return dist < range;
      }
    }

    /// <summary>
    /// A tool that removes user-labelled rectangles on a left click near them and highlights the
    /// one that would be removed. It only raises ShapeRemoved; the editor does the actual removal.
    /// </summary>
    internal class RectangleRemovalTool : ToolBase
    {
      private readonly ShapesManager manager;

      public event Action<IShape> ShapeRemoved;

      public override string Description => "Removes region under the cursor.".Tr();

      public override Cursor DefaultCursor => Studio.Cursors.Delete;

      public RectangleRemovalTool(ViewPanel viewPanel, ShapesManager manager) : base(viewPanel)
      {
        this.manager = manager;
      }

      protected override void OnActivate()
      {
        base.OnActivate();
        // Clears any selection left by another tool, so only the hover highlight marks the target.
        manager.ClearSelection();
      }

      public override bool OnMouseUp(MouseEventArgs e)
      {
        if (e.Button != MouseButtons.Left)
          return base.OnMouseUp(e);
        var current = viewPanel.GetNativePoint(e.Location);
        // The native distance between view pixels (0,0) and (1,0) is the size of one screen pixel
        // in image units. 20 * unit therefore gives a fixed 20-pixel pick radius at any zoom; at
        // 2x zoom unit is 0.5 and the radius is 10 image units.
        var point0 = viewPanel.GetNativePoint(0, 0);
        var point1 = viewPanel.GetNativePoint(1, 0);
        var unit = Geometry.PointToPointDistance(point0, point1);
        // Only Actual rectangles can be picked. When several are within range, the first one in
        // the manager's order wins.
        var shape = manager.Shapes.OfType<EditorRectangle>()
          .FirstOrDefault(s => s.Type == EditorRectangle.SetType.Actual && s.IsInRange(current, 20 * unit));
        if (shape != null)
          ShapeRemoved?.Invoke(shape);
        return base.OnMouseUp(e);
      }

      public override bool OnMouseMove(MouseEventArgs e)
      {
        var current = viewPanel.GetNativePoint(e.Location);
        var point0 = viewPanel.GetNativePoint(0, 0);
        var point1 = viewPanel.GetNativePoint(1, 0);
        var unit = Geometry.PointToPointDistance(point0, point1);

        var shapeUnderCursor = manager.Shapes.OfType<EditorRectangle>()
          .FirstOrDefault(s => s.Type == EditorRectangle.SetType.Actual && s.IsInRange(current, 20 * unit));

        // Keeps at most one Hovered rectangle. The highlight is cleared when the cursor leaves
        // every rectangle and moved when it enters a different one. A repaint is requested only
        // when the state changes.
        var hoveredShape = manager.Shapes.OfType<EditorRectangle>().FirstOrDefault(s => s.Hovered);
        if (hoveredShape != null && shapeUnderCursor == null)
        {
          hoveredShape.Hovered = false;
          viewPanel.Invalidate();
        }
        else if (!ReferenceEquals(hoveredShape, shapeUnderCursor))
        {
          // Not null here: had shapeUnderCursor been null, either the branch above ran or both
          // references are null and so equal.
          shapeUnderCursor!.Hovered = true;
          if (hoveredShape != null)
            hoveredShape.Hovered = false;
          viewPanel.Invalidate();
        }

        return base.OnMouseMove(e);
      }

      protected override void Dispose(bool disposing)
      {
      }
    }

    /// <summary>
    /// The selection-and-modify tool for labels. It adds the editor's per-rectangle menu items and
    /// reports shapes deleted with the Delete key.
    /// </summary>
    internal class RectangleEditingTool : CommitingChangesModifierTool
    {
      public event Func<EditorRectangle, IEnumerable<ToolStripItem>> ContextMenuOpened;
      public event Action<List<IShape>> ShapesRemoved;

      public RectangleEditingTool(IDisplay display, ShapesManager shapesManager, ICollection<IShapeModifier> supportedModifiers) : base(display, shapesManager, supportedModifiers)
      {
      }

      /// <summary>
      /// Items are produced lazily: the rectangle items come first, then the base tool's items.
      /// </summary>
      public override IEnumerable<ToolStripItem> GetContextMenuItems(Point location)
      {
        foreach (var item in GetRectangleEditTools())
          yield return item;
        foreach (var item in base.GetContextMenuItems(location))
          yield return item;
      }

      /// <summary>
      /// Only Actual rectangles get these items, and only the first selected one is passed to
      /// ContextMenuOpened. An empty selection or no subscriber gives no items.
      /// </summary>
      public IEnumerable<ToolStripItem> GetRectangleEditTools()
      {
        var shape = shapesManager.SelectedShapes.OfType<EditorRectangle>()
          .Where(er => er.Type == EditorRectangle.SetType.Actual).ToArray();
        if (!shape.Any())
          yield break;

        var tools = ContextMenuOpened?.Invoke(shape[0]);
        if (tools == null)
          yield break;

        foreach (var toolStripItem in tools)
          yield return toolStripItem;
      }
      
      public override void OnKeyDown(KeyEventArgs e)
      {
        var keyData = e.KeyData;
        if (keyData == Keys.Delete)
        {
          // The selection is copied before removal, so the list handed to ShapesRemoved stays
          // valid after the manager changes. Keys other than Delete are ignored.
          var shapes = shapesManager.SelectedShapes.ToList();
          shapesManager.RemoveShapes(shapes);
          ShapesRemoved?.Invoke(shapes);
        }
      }
    }

    /// <summary>
    /// The editing tool used right after a rectangle is created. A press on empty canvas hands
    /// control to CreatorTool, so the user can draw the next rectangle without switching tools.
    /// </summary>
    internal class RectangleCreatingEditingTool : RectangleEditingTool
    {
      public override Cursor DefaultCursor => System.Windows.Forms.Cursors.Cross;
      public override bool MultipleSelect => false;

      public ShapeConfiguratorTool CreatorTool { get; set; }

      public RectangleCreatingEditingTool(IDisplay display, ShapesManager shapesManager,
        ICollection<IShapeModifier> supportedModifiers) : base(display, shapesManager, supportedModifiers)
      {
      }

      public override bool OnMouseMove(MouseEventArgs e)
      {
        // With no button held and nothing editable under the cursor, the cross cursor is shown and
        // the base hover handling is skipped.
        if (!IsObjectUnderCursor(e) && e.Button == MouseButtons.None)
        {
          Cursor = DefaultCursor;
          return false;
        }

        return base.OnMouseMove(e);
      }

      /// <summary>
      /// Returns true when a modifier handle under the point asks for a cursor other than the
      /// cross. Over a shape body it returns true only if some Actual rectangle containing the
      /// point is already selected. Hovering an unselected rectangle gives false, so a press there
      /// starts a new rectangle.
      /// </summary>
      private bool IsObjectUnderCursor(MouseEventArgs e)
      {
        var pt = display.ViewToShapeSpace(e.Location);
        var modifierAtLocation = GetModifierAtLocation(pt);
        var shouldCommitConfigurator = false;
        if (modifierAtLocation != null)
            shouldCommitConfigurator = modifierAtLocation.GetCursorAt(pt) != DefaultCursor;
        else if (FindHoveredShape(pt) != null)
        {
          shouldCommitConfigurator = true;
          if (!shapesManager.Shapes.OfType<EditorRectangle>().Where(s => s.Type == EditorRectangle.SetType.Actual)
            .Where(s => s.ContainsPoint(pt)).Any(s => s.Selected))
            shouldCommitConfigurator = false;
        }

        return shouldCommitConfigurator;
      }

      public override bool OnMouseDown(MouseEventArgs e)
      {
        // The order matters: the current tool is deactivated and the selection cleared before
        // CreatorTool becomes the current tool. The same mouse-down is then forwarded, so the drag
        // begun by this press draws the new rectangle.
        if (IsObjectUnderCursor(e))
          return base.OnMouseDown(e);
        ((ViewPanel) display).CurrentTool.Deactivate();
        shapesManager.ClearSelection();
        CreatorTool.Activate();
        ((ViewPanel) display).CurrentTool = CreatorTool;
        CreatorTool.OnMouseDown(e);
        return true;
      }
    }

    private TallaRo.Data.Dialogs.Tools.ToolButton addRectangleToolButton;
    private TallaRo.Data.Dialogs.Tools.ToolButton removeRectangleToolButton;
    private TallaRo.Data.Dialogs.Tools.ToolButton rectangleSelectorToolButton;
    private ShapeConfiguratorTool configuratorTool;
    private RectangleRemovalTool rectangleRemovalTool;
    private RectangleEditingTool shapeModifierTool;
    private RectangleCreatingEditingTool rectangleCreatingEditingTool;
    private ToolStripButton showTrainedObjects;
    private ToolStripButton showTemplateGhost;

    /// <summary>
    /// The size of the frame the template paths were given in, taken from the last
    /// TemplateEdgesRequested reply. It is used to scale those paths into the selected rectangle.
    /// </summary>
    public SizeF PathsSize { get; set; }
    /// <summary>
    /// These three lists own the rectangles ShowElementStatistics puts into shapesManager. They
    /// must be removed from the manager before the lists are cleared.
    /// </summary>
    private List<EditorRectangle> actualObjects = new List<EditorRectangle>();
    private List<EditorRectangle> trainedObjects = new List<EditorRectangle>();
    private List<EditorRectangle> predictedObjects = new List<EditorRectangle>();
    /// <summary>
    /// Template edge paths for the ghost overlay. The list is replaced and the old one disposed by
    /// UpdateTemplatePaths, and it is null while the ghost is turned off.
    /// </summary>
    public SafeList<Path> PreviewPaths = new SafeList<Path>();

    public RectangleLocalizationEditor()
    {
      // Designer controls must exist before the Prepare methods reuse and move them. The buttons
      // those methods create are then named in InitAccessibleNames.
      InitializeComponent();
      PrepareTopTools();
      PrepareEditorTools();
      PrepareViewTools();
      UndoToolsVisible = false;
      PrepareThreeTabs("Labeling Rectangles".Tr(), Resources.label_classes, Tab.Work);
      // Moves mapPanel out of its tab page and drops the tab control. headerStrip is taken off and
      // added again after mapPanel so the header keeps its strip and the map panel fills the rest
      // of the side panel.
      mapPanel.Parent.Controls.Remove(mapPanel);
      tabControl1.Parent.Controls.Remove(tabControl1);
      pointsPanel.Dock = DockStyle.None;
      mapPanel.Dock = DockStyle.None;
      classificationPanel.Controls.Remove(headerStrip);
      classificationPanel.Controls.Add(mapPanel);
      classificationPanel.Controls.Add(headerStrip);
      pointsPanel.Dock = DockStyle.Fill;
      mapPanel.Dock = DockStyle.Fill;
      mapPanel.PerformLayout();
      predictionsGrid.PerformLayout();
      mapPanel.BringToFront();
      UsesClassSelectorPanel = true;
      canvas.Paint += CanvasOnPaint;
      Retranslate();
      InitAccessibleNames();
      InitAutoLabelButton(Tab.Work);
    }

    private void InitAccessibleNames()
    {
      this.AccessibleName = "#RectangleLocalizationEditor_Editor";
      showTrainedObjects.AccessibleName = "#RectangleLocalizationEditor_ShowTrainedObjectsButton";
      predictionsGrid.AccessibleName = "#RectangleLocalizationEditor_PredictionGrid";
      rectangleSelectorToolButton.AccessibleName = "#RectangleLocalizationEditor_RectangleSelectorButton";
      addRectangleToolButton.AccessibleName = "#RectangleLocalizationEditor_AddRectangleButton";
      removeRectangleToolButton.AccessibleName = "#RectangleLocalizationEditor_RemoveRectangleButton";
    }

    private void PrepareViewTools()
    {
      showTrainedObjects = new ToolStripButton();
      showTrainedObjects.Text = "Labels".Tr();
      showTrainedObjects.CheckOnClick = true;
      showTrainedObjects.Image = Resources.heatmap_contour;
      showTrainedObjects.ToolTipText = "Show rectangles used for training.".Tr();
      showTrainedObjects.Visible = false;
      showTrainedObjects.Click += (o, a) =>
      {
        UpdateObjectsVisibility(CurrentTab);
        canvas.Invalidate();
      };

      showTemplateGhost = new ToolStripButton();
      showTemplateGhost.Text = "Show template".Tr();
      showTemplateGhost.CheckOnClick = true;
      showTemplateGhost.Checked = true;
      showTemplateGhost.Image = Resources.ghost_contour;
      showTemplateGhost.ToolTipText = "Show first marked objects edges as template.".Tr();
      showTemplateGhost.Visible = true;
      showTemplateGhost.Click += (sender, args) =>
      {
        canvas.Invalidate();
      };

      // Both buttons are inserted at the same index, so the template button ends up directly after
      // the preprocessing button, followed by the labels button.
      var preprocessingIndex = toolStrip.Items.IndexOf(topShowPreprocessing) + 1;
      toolStrip.Items.Insert(preprocessingIndex, showTrainedObjects);
      toolStrip.Items.Insert(preprocessingIndex, showTemplateGhost);
      
      VisibilityManager.AddItem(showTrainedObjects, Tab.Results, false);
      VisibilityManager.AddItem(showTemplateGhost, Tab.Work, false);
    }
    
    /// <summary>
    /// Draws the template ghost over the rectangle being edited when the toggle is on. Each
    /// template path is scaled from PathsSize to the rectangle's width and height, then aligned to
    /// a frame at the rectangle's top-left corner that follows its rotation. For example, with
    /// PathsSize 100×50 and a 200×100 rectangle, the point (10,5) becomes (20,10) from that corner.
    /// Any exception while drawing is caught, so base painting still completes.
    /// </summary>
    protected override void CanvasOnPaint(object sender, PaintEventArgs paintEventArgs)
    {
      base.CanvasOnPaint(sender, paintEventArgs);
      try
      {
        EditorRectangle er = null;
        if (canvas.CurrentTool is RectangleCreatingEditingTool rcet)
        {
          er = rcet.CreatorTool.Shape as EditorRectangle;
          if(er == null)
            er = shapesManager.SelectedShapes.OfType<EditorRectangle>().FirstOrDefault();
        }

        if (canvas.CurrentTool is RectangleEditingTool ret)
          er = shapesManager.SelectedShapes.OfType<EditorRectangle>().FirstOrDefault();

        if (er != null && showTemplateGhost.Checked)
        {
          using var path = new Path();
          CoordinateSystem2D system2D;
          foreach (Path previewPath in PreviewPaths)
          {
            AVL.CreateCoordinateSystemFromRectangle(er.Rectangle2D, Anchor2D.TopLeft, 0, 1, 1, out system2D);
            var rect = er.Rectangle2D;
            var scaleX = rect.Width / PathsSize.Width;
            var scaleY = rect.Height / PathsSize.Height;
            using var scaledPath = new Path(previewPath.Closed);
            for (var pointIndex = 0; pointIndex < previewPath.Size; pointIndex++)
              scaledPath.Add(new Point2D(previewPath[pointIndex].X * scaleX, previewPath[pointIndex].Y * scaleY ));
            // AlignPath writes into the one output path, which is reused for each template path
            // and drawn right away.
            AVL.AlignPath(scaledPath, system2D, false, path);
            DrawPath(paintEventArgs.Graphics, path, 1.0f, 1.0f,
              Color.Yellow.SetTransparency(80),
              Color.Goldenrod.SetTransparency(80));
          }
        }
      }
      catch
      {
      }
    }

    /// <summary>
    /// Looks the object up by reference among the user labels; an unknown object leaves the
    /// selection and tool unchanged.
    /// </summary>
    public void SelectObject(TrainingObject trainingObject)
    {
      var actualObject = actualObjects.FirstOrDefault(ao => ao.RectangleObject == trainingObject);
      if (actualObject == null)
        return;

      actualObject.Selected = true;
      ToolsManager.ActivateTool(shapeModifierTool);
    }

    /// <summary>
    /// Replaces every shape on the canvas with the labels, trained objects and predictions in the
    /// statistics, and fills the precision grid. Off the Work tab, the current tool is deactivated
    /// unless it is the removal or rectangle-creation tool.
    /// </summary>
    public void ShowElementStatistics(ElementStatistics elementStatistics)
    {
      var stats = (RectangleLocalizationElementStatistics) elementStatistics;

      if (CurrentTab != Tab.Work && !(canvas.CurrentTool is RectangleRemovalTool) && !(canvas.CurrentTool is ShapeConfiguratorTool))
        DeactivateCurrentTool();

      shapesManager.ClearSelection();
      predictionsGrid.ShowStatistics(stats, stats.Classes.Select(ci => ci.Name).ToList());
      // The rebuild is placed between the suspend and resume calls for shape-set events and undo
      // changes, so it acts as one batch.
      shapesManager.SuspendShapeSetEvents();
      shapesManager.SuspendUndoChanges();
      shapesManager.RemoveShapes(actualObjects);
      shapesManager.RemoveShapes(predictedObjects);
      shapesManager.RemoveShapes(trainedObjects);
      actualObjects.Clear();
      predictedObjects.Clear();
      trainedObjects.Clear();
      foreach (var s in stats.Masks.OfType<RectangleObject>())
      {
        var newShape = CreateEditorRectangle(s);
        newShape.Type = EditorRectangle.SetType.Actual;
        actualObjects.Add(newShape);
        shapesManager.AddShape(newShape);
      }
      foreach (var s in stats.Trained)
      {
        var newShape = CreateEditorRectangle(s);
        newShape.Type = EditorRectangle.SetType.Trained;
        trainedObjects.Add(newShape);
        shapesManager.AddShape(newShape);
      }
      foreach (var s in stats.Results.OfType<RectangleObject>())
      {
        var newShape = CreateEditorRectangle(s);
        newShape.Type = EditorRectangle.SetType.Predicted;
        // Scores are kept as percentages for the label drawn in Paint, for example 0.5 becomes 50.
        newShape.Score = s.Score * 100;
        predictedObjects.Add(newShape);
        shapesManager.AddShape(newShape);
      }
    
      UpdateObjectsVisibility(CurrentTab);
      shapesManager.ResumeShapeSetEvents(false);
      shapesManager.ResumeUndoChanges(true);
      canvas.Invalidate();
    }

    private EditorRectangle CreateEditorRectangle(RectangleObject rectangleData)
    {
      var newShape = new EditorRectangle(canvas);
      newShape.Import(rectangleData.Rectangle);
      newShape.RectangleObject = rectangleData;
      newShape.Class = rectangleData.Class;
      // Reports the object to the base editor only when the rectangle becomes selected, not when
      // it is deselected.
      newShape.SelectedChanged += (obj, args) =>
                                  {
                                    if (newShape.Selected)
                                      OnSelectedObjectChanged(newShape.RectangleObject);
                                  };
      return newShape;
    }

    /// <summary>
    /// Nothing to show for this editor; the call is accepted and ignored.
    /// </summary>
    public void ShowSpecificSettings(AlgorithmSpecificSettings settings)
    {
    }

    public void UpdateGeneralStatistics(GeneralStatistics statistics)
    {
    }

    /// <summary>
    /// A handler is expected to fill the Paths and Size of the PathsSizePair it receives for the
    /// given RectangleObject.
    /// </summary>
    [DefaultValue(false)]
    [Browsable(false)]
    public event Action<PathsSizePair> TemplateEdgesRequested;

    private void Retranslate()
    {
      toolTip1.SetToolTip(helpBox,
        "Average Precision is a measure of how the instances found after\n a training match the instances marked by a user (Ground Truth).".Tr());
      mapLabel.Text = "Training Average Precision".Tr() + ":";
      label.Text = "Selected Rectangles".Tr() + ":";
    }

    /// <summary>
    /// Removes the painting tools the base panel offers and moves the remaining buttons up 56
    /// pixels to close the gap. It then builds the rectangle tools. The add button and
    /// RectangleCreatingEditingTool each own a separate ShapeConfiguratorTool, but both report to
    /// OnConfiguratorToolOnFinished.
    /// </summary>
    private void PrepareEditorTools()
    {
      toolsPanel.SuspendLayout();
      colorSwitch.Visible = false;
      editToolButton.Top -= 56;
      panToolButton.Top -= 56;
      zoomToolButton.Top -= 56;
      toolsPanel.Controls.Remove(freeHandPolygonToolButton);
      toolsPanel.Controls.Remove(brushToolButton);
      toolsPanel.Controls.Remove(eraserToolButton);
      toolsPanel.Controls.Remove(polygonToolButton);
      toolsPanel.Controls.Remove(ellipseToolButton);
      toolsPanel.Controls.Remove(rectToolButton);
      toolsPanel.Controls.Remove(bucketFillToolButton);

      configuratorTool = new ShapeConfiguratorTool(() => new TallaRo.Shapes.Rectangle(canvas), canvas,
        "Creating a new rectangle".Tr(), 2, 2);
      configuratorTool.Finished += OnConfiguratorToolOnFinished;

      var modifierTool = new BoundingBoxModifierWithoutTools(canvas, shapesManager);
      shapeModifierTool = new RectangleEditingTool(canvas, shapesManager, new[] {modifierTool});
      shapeModifierTool.ContextMenuOpened += ShapeModifierTool_ContextMenuOpened;
      // The ghost paths are fetched again whenever an editing tool is activated, so they follow
      // the current selection.
      shapeModifierTool.Activated += (sender, args) =>
      {
        UpdateTemplatePaths();
      };
      // Changes made through the modifier's property menu are sent as an update request, the same
      // way as a drag commit.
      modifierTool.PropertyContextMenuValueChanged += (sender, args) => { OnShapeModifierToolOnChangeCommitted(); };
      shapeModifierTool.ShapesRemoved += list =>
                                         {
                                           foreach (var item in list.OfType<EditorRectangle>())
                                             RemoveRectangle(item);
                                           ResetToolToDefault();
                                         };

      SetDefaultTool(shapeModifierTool);
      editToolButton.Tool = shapeModifierTool;
      shapeModifierTool.ChangeCommitted += OnShapeModifierToolOnChangeCommitted;

      addRectangleToolButton = new TallaRo.Data.Dialogs.Tools.ToolButton();
      addRectangleToolButton.Appearance = Appearance.Button;
      addRectangleToolButton.Image = HighDPIHelper.ScaleImage(Resources.rectangle_add);
      addRectangleToolButton.Size = panToolButton.Size;
      addRectangleToolButton.Top = zoomToolButton.Bottom + 6;
      addRectangleToolButton.Left = zoomToolButton.Left;
      addRectangleToolButton.Tool = configuratorTool;
      toolsPanel.Controls.Add(addRectangleToolButton);
      InitToolButton(addRectangleToolButton);

      var modifierToolCreation = new BoundingBoxModifierWithoutTools(canvas, shapesManager);
      rectangleCreatingEditingTool = new RectangleCreatingEditingTool(canvas, shapesManager, new[] {modifierToolCreation});
      rectangleCreatingEditingTool.ContextMenuOpened += ShapeModifierTool_ContextMenuOpened;
      modifierToolCreation.PropertyContextMenuValueChanged +=
        (sender, args) => { OnShapeModifierToolOnChangeCommitted(); };
      InitTool(rectangleCreatingEditingTool);
      rectangleCreatingEditingTool.CreatorTool = new ShapeConfiguratorTool(() => new TallaRo.Shapes.Rectangle(canvas), canvas,
        "Creating a new rectangle".Tr(), 2, 2);
      rectangleCreatingEditingTool.ChangeCommitted += OnShapeModifierToolOnChangeCommitted;
      rectangleCreatingEditingTool.CreatorTool.Finished += OnConfiguratorToolOnFinished;
      rectangleCreatingEditingTool.Activated += (sender, args) =>
      {
        UpdateTemplatePaths();
      };
      rectangleCreatingEditingTool.ShapesRemoved += list =>
      {
        foreach (var item in list.OfType<EditorRectangle>())
          RemoveRectangle(item);
        ResetToolToDefault();
      };

      rectangleRemovalTool = new RectangleRemovalTool(canvas, shapesManager);
      rectangleRemovalTool.ShapeRemoved += RectangleRemovalToolOnShapeRemoved;

      removeRectangleToolButton = new TallaRo.Data.Dialogs.Tools.ToolButton();
      removeRectangleToolButton.Appearance = Appearance.Button;
      removeRectangleToolButton.Image = HighDPIHelper.ScaleImage(Resources.rectangle_remove);
      removeRectangleToolButton.Size = panToolButton.Size;
      removeRectangleToolButton.Top = addRectangleToolButton.Bottom + 6;
      removeRectangleToolButton.Left = zoomToolButton.Left;
      removeRectangleToolButton.Tool = rectangleRemovalTool;
      toolsPanel.Controls.Add(removeRectangleToolButton);
      InitToolButton(removeRectangleToolButton);

      // This arrow button replaces editToolButton at the same place and drives the same
      // shapeModifierTool.
      rectangleSelectorToolButton = new TallaRo.Data.Dialogs.Tools.ToolButton();
      rectangleSelectorToolButton.Size = editToolButton.Size;
      rectangleSelectorToolButton.Appearance = Appearance.Button;
      rectangleSelectorToolButton.Location = editToolButton.Location;
      rectangleSelectorToolButton.Tool = shapeModifierTool;
      rectangleSelectorToolButton.Image = HighDPIHelper.ScaleImage(Resources.Arrow);
      toolsPanel.Controls.Remove(editToolButton);
      InitToolButton(rectangleSelectorToolButton);
      toolsPanel.Controls.Add(rectangleSelectorToolButton);
      roiSelectorButton.Location = rectangleSelectorToolButton.Location;
      roiSelectorButton.Size = editToolButton.Size;
      toolsPanel.ResumeLayout();
    }

    /// <summary>
    /// Turning the ghost off disposes the paths and sets the list to null. With no EditorRectangle
    /// selected, the list is left empty. Otherwise TemplateEdgesRequested is raised and the reply
    /// replaces the paths and PathsSize, even when no handler filled it.
    /// </summary>
    private void UpdateTemplatePaths()
    {
      if (!showTemplateGhost.Checked)
      {
        PreviewPaths?.Dispose();
        PreviewPaths = null;
        return;
      }
      
      var er = shapesManager.SelectedShapes.FirstOrDefault() as EditorRectangle;
      if (er == null)
      {
        PreviewPaths?.Dispose();
        PreviewPaths = new SafeList<Path>();
      }
      if (er == null)
        return;
      var pathsRequest = new PathsSizePair();
      pathsRequest.Paths = new SafeList<Path>();
      pathsRequest.RectangleObject = er.RectangleObject;
      TemplateEdgesRequested?.Invoke(pathsRequest);
      PreviewPaths?.Dispose();
      PreviewPaths = pathsRequest.Paths;
      PathsSize = pathsRequest.Size;
    }

    /// <summary>
    /// Removal goes through the base editor's request; the canvas shape itself is removed when
    /// statistics are shown again.
    /// </summary>
    private void RemoveRectangle(EditorRectangle item)
    {
      OnRemoveSelectedObjectRequested(item.RectangleObject);
      shapesManager.ClearSelection();
    }

    private IEnumerable<ToolStripItem> ShapeModifierTool_ContextMenuOpened(EditorRectangle currentItem)
    {
      var deleteItem = new ToolStripMenuItem("Delete".Tr());
      deleteItem.Click += (s, a) => RemoveRectangle(currentItem);
      deleteItem.Image = Resources.delete;
      yield return deleteItem;
      // The menu always has two items: Delete for this rectangle and the change-class item.
      yield return CreateChangeClassToolStripMenuItem();
    }

    /// <summary>
    /// Sends the geometry of the first selected rectangle as an update of its RectangleObject. The
    /// temporary data is disposed once the request returns. Without a selected EditorRectangle
    /// nothing is sent.
    /// </summary>
    private void OnShapeModifierToolOnChangeCommitted()
    {
      var shape = shapesManager.SelectedShapes.FirstOrDefault() as EditorRectangle;
      if (shape == null)
        return;
      using (var newFeatures = new RectangleObjectData(shape.Rectangle2D))
        OnObjectUpdateRequested(newFeatures, shape.RectangleObject);
    }

    /// <summary>
    /// Tool changes stay blocked while the new rectangle is being requested and are enabled again
    /// even if the request throws. After a successful request, the creator is reset and control
    /// passes to RectangleCreatingEditingTool, so the new rectangle can be adjusted or another one
    /// drawn.
    /// </summary>
    private void OnConfiguratorToolOnFinished(object s, EventArgs e)
    {
      var tool = (ShapeConfiguratorTool) s;
      try
      {
        ToolsManager.DisableToolChange();
        using (var newFeatures = new RectangleObjectData(((TallaRo.Shapes.Rectangle) tool.Shape).Rectangle2D))
          OnAddNewObjectRequested(newFeatures);
      }
      finally
      {
        ToolsManager.EnableToolChange();
      }
      tool.Reset();
      ToolsManager.DeactivateTool(tool);
      canvas.CurrentTool = rectangleCreatingEditingTool;
      ToolsManager.ActivateTool(rectangleCreatingEditingTool);
    }

    private void RectangleRemovalToolOnShapeRemoved(IShape obj)
    {
      if (!(obj is EditorRectangle rectangle))
        return;
      try
      {
        ToolsManager.DisableToolChange();
        OnRemoveSelectedObjectRequested(rectangle.RectangleObject);
        shapesManager.ClearSelection();
      }
      finally
      {
        ToolsManager.EnableToolChange();
      }
      // Reactivates the removal tool so the user can keep removing rectangles.
      ToolsManager.ActivateTool(rectangleRemovalTool);
    }

    protected override void UpdateToolsPanelState()
    {
      toolsPanel.Enabled = IsAnyElementSelected;
      // These buttons are null until PrepareEditorTools runs, hence the checks. Adding, removing
      // and selecting rectangles are allowed only on the Work tab.
      if (rectangleSelectorToolButton != null)
        rectangleSelectorToolButton.Enabled = shapesManager.Shapes.Any() && CurrentTab == Tab.Work;
      if (removeRectangleToolButton != null)
        removeRectangleToolButton.Enabled = IsAnyElementSelected && CurrentTab == Tab.Work;
      if (addRectangleToolButton != null)
        addRectangleToolButton.Enabled = IsAnyElementSelected && CurrentTab == Tab.Work;
      if (showTrainedObjects != null)
        showTrainedObjects.Enabled = IsAnyElementSelected;
      panToolButton.Enabled = IsAnyElementSelected;
      zoomToolButton.Enabled = IsAnyElementSelected;
      base.UpdateToolsPanelState();
    }

    protected override void OnTabChanged(Tab newTab)
    {
      ClearHistory();
      UpdateObjectsVisibility(newTab);
      predictionsGrid.Enabled = newTab == Tab.Results;
      resultsLabel.Text = "Results Analysis".Tr();
      // The selection is kept only when switching to the ROI tab.
      if(newTab != Tab.Roi)
        shapesManager.ClearSelection();
      UpdateToolsPanelState();
    }

    /// <summary>
    /// On Results only the predictions are visible, plus the trained labels when the Labels toggle
    /// is on; user labels are hidden. On other tabs the user labels are visible, editable on Work
    /// and frozen on ROI. Predictions and trained labels are always frozen.
    /// </summary>
    private void UpdateObjectsVisibility(Tab newTab)
    {
      foreach (var shape in predictedObjects)
      {
        shape.Hidden = newTab != Tab.Results;
        shape.Frozen = true;
      }

      foreach (var shape in actualObjects)
      {
        shape.Hidden = newTab == Tab.Results;
        shape.Frozen = newTab == Tab.Roi;
      }

      foreach (var shape in trainedObjects)
      {
        shape.Hidden = CurrentTab != Tab.Results || !showTrainedObjects.Checked;
        shape.Frozen = true;
      }
    }

    /// <summary>
    /// The shapes leave the manager, but the three lists keep their references until
    /// ShowElementStatistics clears them.
    /// </summary>
    protected override void ClearEditor()
    {
      base.ClearEditor();
      ResetToolToDefault();
      shapesManager.RemoveShapes(predictedObjects);
      shapesManager.RemoveShapes(actualObjects);
      shapesManager.RemoveShapes(trainedObjects);
    }

    protected override void classSelector_ClassChanged(string name, Color color)
    {
      OnSelectedClassChanged(name);
    }

    protected override void classSelector_ClassesEditorButtonPressed(object sender, EventArgs e)
    {
      // The default tool is restored before the classes editor opens, so no rectangle stays in the
      // middle of an edit.
      ResetToolToDefault();
      OnClassesEditorButtonPressed(this, EventArgs.Empty);
    }

    public override void OnElementChanged()
    {
      base.OnElementChanged();
      autoLabelButton.Enabled = IsAnyElementSelected;
    }

    protected override void Dispose(bool disposing)
    {
      if (components != null)
        components.Dispose();
      if (shapeModifierTool != null)
        shapeModifierTool.Dispose();
      if (rectangleRemovalTool != null)
        rectangleRemovalTool.Dispose();
      // The creator tool belongs to the creating tool only, so it is disposed here before its
      // owner.
      if (rectangleCreatingEditingTool != null)
      {
        if (rectangleCreatingEditingTool.CreatorTool != null)
          rectangleCreatingEditingTool.CreatorTool.Dispose();
        rectangleCreatingEditingTool.Dispose();
      }

      if (rectangleSelectorToolButton != null)
        rectangleSelectorToolButton.Dispose();
      if (configuratorTool != null)
        configuratorTool.Dispose();
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    /// <summary>
    ///   Required method for Designer support - do not modify
    ///   the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      components = new System.ComponentModel.Container();
      tabControl1 = new System.Windows.Forms.TabControl();
      tabPage1 = new System.Windows.Forms.TabPage();
      pointsPanel = new System.Windows.Forms.Panel();
      label = new System.Windows.Forms.Label();
      tabPage2 = new System.Windows.Forms.TabPage();
      mapPanel = new System.Windows.Forms.Panel();
      helpBox = new System.Windows.Forms.PictureBox();
      predictionsGrid = new DeepLearning.Controls.MeanAveragePresenter();
      mapLabel = new System.Windows.Forms.Label();
      toolTip1 = new System.Windows.Forms.ToolTip(components);
      toolsContainer.ContentPanel.SuspendLayout();
      toolsContainer.SuspendLayout();
      toolsPanel.SuspendLayout();
      canvasHolder.SuspendLayout();
      leftPanel.SuspendLayout();
      tabControl1.SuspendLayout();
      tabPage1.SuspendLayout();
      pointsPanel.SuspendLayout();
      tabPage2.SuspendLayout();
      mapPanel.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize) (helpBox)).BeginInit();
      SuspendLayout();
      // 
      // toolsContainer.ContentPanel
      // 
      toolsContainer.ContentPanel.Size = new System.Drawing.Size(1022, 602);
      toolsContainer.Size = new System.Drawing.Size(1022, 690);
      // 
      // canvasHolder
      // 
      canvasHolder.Size = new System.Drawing.Size(968, 602);
      // 
      // canvas
      // 
      canvas.Size = new System.Drawing.Size(958, 592);
      // 
      // leftPanel
      // 
      leftPanel.Size = new System.Drawing.Size(54, 602);
      // 
      // classificationPanel
      // 
      classificationPanel.Controls.Add(tabControl1);
      classificationPanel.Controls.Add(headerStrip);
      classificationPanel.Dock = System.Windows.Forms.DockStyle.Right;
      classificationPanel.Location = new System.Drawing.Point(1022, 0);
      classificationPanel.Name = "classificationPanel";
      classificationPanel.Size = new System.Drawing.Size(220, 660);
      classificationPanel.TabIndex = 3;
      // 
      // tabControl1
      // 
      tabControl1.Controls.Add(tabPage1);
      tabControl1.Controls.Add(tabPage2);
      tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
      tabControl1.Location = new System.Drawing.Point(0, 40);
      tabControl1.Margin = new System.Windows.Forms.Padding(0);
      tabControl1.Name = "tabControl1";
      tabControl1.SelectedIndex = 0;
      tabControl1.Size = new System.Drawing.Size(220, 620);
      tabControl1.TabIndex = 11;
      // 
      // tabPage1
      // 
      tabPage1.Controls.Add(pointsPanel);
      tabPage1.Location = new System.Drawing.Point(4, 22);
      tabPage1.Name = "tabPage1";
      tabPage1.Padding = new System.Windows.Forms.Padding(3);
      tabPage1.Size = new System.Drawing.Size(212, 594);
      tabPage1.TabIndex = 0;
      tabPage1.Text = "Points&&Roi";
      tabPage1.UseVisualStyleBackColor = true;
      // 
      // label
      // 
      label.Location = new System.Drawing.Point(5, 4);
      label.Name = "label";
      label.Size = new System.Drawing.Size(100, 18);
      label.TabIndex = 0;
      label.Text = "Selected Rectangles:";
      // 
      // tabPage2
      // 
      tabPage2.Controls.Add(mapPanel);
      tabPage2.Location = new System.Drawing.Point(4, 22);
      tabPage2.Name = "tabPage2";
      tabPage2.Padding = new System.Windows.Forms.Padding(3);
      tabPage2.Size = new System.Drawing.Size(212, 594);
      tabPage2.TabIndex = 1;
      tabPage2.Text = "Results";
      tabPage2.UseVisualStyleBackColor = true;
      // 
      // mapPanel
      // 
      mapPanel.Controls.Add(helpBox);
      mapPanel.Controls.Add(predictionsGrid);
      mapPanel.Controls.Add(mapLabel);
      mapPanel.Dock = System.Windows.Forms.DockStyle.Fill;
      mapPanel.Location = new System.Drawing.Point(3, 3);
      mapPanel.Name = "mapPanel";
      mapPanel.Size = new System.Drawing.Size(206, 588);
      mapPanel.TabIndex = 9;
      // 
      // helpBox
      // 
      helpBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
      helpBox.Image = Resources.help_16px;
      helpBox.Location = new System.Drawing.Point(182, 4);
      helpBox.Name = "helpBox";
      helpBox.Size = new System.Drawing.Size(16, 16);
      helpBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
      helpBox.TabIndex = 9;
      helpBox.TabStop = false;
      // 
      // predictionsGrid
      // 
      predictionsGrid.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
      predictionsGrid.Enabled = false;
      predictionsGrid.Location = new System.Drawing.Point(3, 27);
      predictionsGrid.Name = "predictionsGrid";
      predictionsGrid.Size = new System.Drawing.Size(198, 262);
      predictionsGrid.TabIndex = 3;
      // 
      // mapLabel
      // 
      mapLabel.Location = new System.Drawing.Point(3, 6);
      mapLabel.Name = "mapLabel";
      mapLabel.Size = new System.Drawing.Size(143, 18);
      mapLabel.TabIndex = 8;
      mapLabel.Text = "Training Average Precision:";
      // 
      // RectangleLocalizationEditor
      // 
      AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      Name = "RectangleLocalizationEditor";
      Size = new System.Drawing.Size(1242, 690);
      toolsContainer.ContentPanel.ResumeLayout(false);
      toolsContainer.ResumeLayout(false);
      toolsContainer.PerformLayout();
      toolsPanel.ResumeLayout(false);
      canvasHolder.ResumeLayout(false);
      leftPanel.ResumeLayout(false);
      tabControl1.ResumeLayout(false);
      tabPage1.ResumeLayout(false);
      pointsPanel.ResumeLayout(false);
      pointsPanel.PerformLayout();
      tabPage2.ResumeLayout(false);
      mapPanel.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize) (helpBox)).EndInit();
      ResumeLayout(false);
    }

    #endregion

    private System.Windows.Forms.Panel pointsPanel;
    private System.Windows.Forms.Label label;
    private System.Windows.Forms.ToolTip toolTip1;
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.TabControl tabControl1;
    private System.Windows.Forms.TabPage tabPage1;
    private System.Windows.Forms.TabPage tabPage2;
    private System.Windows.Forms.Panel mapPanel;
    private System.Windows.Forms.PictureBox helpBox;
    /// <summary>
    /// Filled by ShowStatistics with per-class precision; OnTabChanged enables it only on the
    /// Results tab.
    /// </summary>
    private DeepLearning.Controls.MeanAveragePresenter predictionsGrid;
    private System.Windows.Forms.Label mapLabel;
    
    /// <summary>
    /// The explicit interface members forward to the control's own Invalidate and Focus.
    /// </summary>
    void ISamplesEditor.Invalidate()
    {
      Invalidate();
    }

    bool ISamplesEditor.Focus()
    {
      return Focus();
    }
  }
}
