/*
 * Provides a calibration editor page where the user gathers image-to-world point pairs in one of
 * three modes: points typed into a spreadsheet, labeled calibration grids (possibly several per
 * element), or one located grid plus a separately placed origin and X-axis segment. Each tab of
 * the multi-grid view is an ElementGrid that pairs its table rows with point shapes on the canvas
 * and owns one bounding rectangle in the shared ROI manager. Detection, default origin and the
 * transform itself come from the host through events, and the results return through ShowPoints,
 * ShowErrors and SetTransform. Three EventHandlerService instances carry point-list, parameter and
 * rows-added notifications, and most handlers that change state wrap their work in
 * BeginTransaction/EndTransaction on them. The flags pointsListChanged, isLocated and isComputed
 * record whether displayed points are stale, whether detection has succeeded and whether a
 * computed result is current.
 */
using TallaRo.Controls;
using TallaRo.Data.Dialogs.CalibrationV2.Controls;
using TallaRo.Data.Dialogs.Properties;
using TallaRo.Data.Dialogs.Tools;
using TallaRo.Drawing;
using TallaRo.Shapes;
using BravaRex;
using ZENLEVIO.Forms;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using IElement = TallaRo.Data.Dialogs.IElement;
using Rectangle = TallaRo.Shapes.Rectangle;
using Point = TallaRo.Shapes.Point;
using Line = TallaRo.Shapes.Segment;

namespace TallaRo.Data.Dialogs.CalibrationV2.Pages
{
  /// <summary>
  /// Page for one calibration step, built on PageControl, which supplies the canvas, the manager,
  /// the tool buttons and the compute flow used here.
  /// </summary>
  class WorldTransformPage : PageControl
  {
    /// <summary>
    /// Declared with new, so it hides a base member of the same name. It is raised only from
    /// OnPointListChanged, the handler subscribed to pointListChangedService.
    /// </summary>
    public new event Action PointListChanged;
    // This event is raised when a user requests a board detection.
    // Return value is null when user presses Cancel.
    public new event Func<bool, bool?> FindBoardRequested_Multigrid;
    /// <summary>
    /// Arguments are the selected tab index and whether to ask the user about replacing points;
    /// Locate maps null to Canceled, true to Found and false to NotFound.
    /// </summary>
    public event Func<int, bool, bool?> FindBoardRequested;
    /// <summary>
    /// The handler receives a grid index and a Segment2D by reference; CalculateDefaultOrigin reads
    /// the filled segment back as the default origin and X-axis point.
    /// </summary>
    public event RequestCalculateDefaultOriginDelegate RequestCalculateDefaultOrigin;
    public event Action InverseAxisChanged;
    public event Action BoardThicknessChanged;
    /// <summary>
    /// Result of Locate. A call through ?. on an event with no subscribers yields null, so a
    /// missing handler counts as Canceled, not NotFound.
    /// </summary>
    private enum LocateResult
    {
      Found,
      NotFound,
      Canceled
    }

    /// <summary>
    /// The getter reads the mode field, while the setter only ticks the radio button, so setting it
    /// does not change the mode by itself.
    /// </summary>
    private bool UseUserProvidedPoints
    {
      get => mode == TransformEstimationMode.Manual;
      set => useManuallyProvidedPoints.Checked = value;
    }
    private bool UseOffgridOrigin
    {
      get => mode == TransformEstimationMode.OffgridOrigin;
      set => useOffgridOrigin.Checked = value;
    }
    private bool UseLabeledGrid
    {
      get => mode == TransformEstimationMode.LabeledGrid;
      set => useLabeledGrid.Checked = value;
    }
    /// <summary>
    /// Assigning mode first means the radio-button changes below, which can raise CheckedChanged
    /// and reach SwitchGridModeEvent, already see the new mode through the Use* getters.
    /// isCancelling is cleared only after the buttons are set, so handlers run during the
    /// assignment still see it.
    /// </summary>
    private TransformEstimationMode Mode
    {
      get => mode;
      set
      {
        mode = value;
        switch (mode)
        {
        case TransformEstimationMode.Manual:
          UseUserProvidedPoints = true;
          isCancelling = false;
          break;
        case TransformEstimationMode.LabeledGrid:
          UseUserProvidedPoints = false;
          useCalibrationPoints.Checked = true;
          UseLabeledGrid = true;
          isCancelling = false;
          break;
        case TransformEstimationMode.OffgridOrigin:
          UseUserProvidedPoints = false;
          useCalibrationPoints.Checked = true;
          UseOffgridOrigin = true;
          isCancelling = false;
          break;
        }
      }
    }
    /// <summary>
    /// Origin-to-X-axis segment on the main canvas manager; only the offgrid mode shows it and
    /// copies its ends into the parameter set.
    /// </summary>
    private readonly Line segment;
    private TransformEstimationMode mode;
    private bool initialized;
    /// <summary>
    /// Set by CheckForResettingData when the user refuses the reset, so SwitchGridMode skips
    /// re-prompting while the radio buttons are put back.
    /// </summary>
    private bool isCancelling;
    /// <summary>
    /// When true, ShowPoints leaves the World X/Y cells empty; located but not yet computed grids
    /// in labeled and offgrid modes use this.
    /// </summary>
    private bool suppressDrawingWorldPoints;
    /// <summary>
    /// ShowPoints does nothing while this is false, so every path that changes points must set it
    /// before the next ShowPoints call to get a rebuild.
    /// </summary>
    private bool pointsListChanged;
    /// <summary>
    /// True after a successful Locate or when loaded grids contain points; OnComputeClicked offers
    /// to locate first when it is false outside manual mode.
    /// </summary>
    private bool isLocated;
    /// <summary>
    /// Guards ParametersChanged_IfNotComputed so a parameter-changed notification is raised only
    /// once per computed result.
    /// </summary>
    private bool isComputed;
    /// <summary>
    /// Set by the Locate button, then used and cleared in ShowPoints in offgrid mode to place the
    /// default segment.
    /// </summary>
    private bool recalculateOrigin; // flag to see if origin should be recalculated
    /// <summary>
    /// Default origin and X-axis point from the host, filled by CalculateDefaultOrigin and restored
    /// by ResetOrigin.
    /// </summary>
    private PointF defaultPoint1;
    private PointF defaultPoint2;
    /// <summary>
    /// Holds one bounding rectangle per ElementGrid; the point shapes of each grid live in that
    /// grid's own PointsManager.
    /// </summary>
    private readonly ShapesManager roiManager;
    private readonly ToolStripButton snapToCorner;
    private readonly ToolStripButton snapVectorToGrid;
    private readonly ToolStripButton roiSelectionToolButton;
    /// <summary>
    /// Set while the tab handler changes the current element, so the element-change handler does
    /// not switch tabs back in response.
    /// </summary>
    private bool suppressElementChange;
    private readonly NotDeletableModifierTool segmentEditingTool;
    private readonly NotDeletableModifierTool roiEditingTool;
    /// <summary>
    /// True only when the button is both enabled and checked; SwitchSegments enables it in manual
    /// mode alone.
    /// </summary>
    private bool UseSnappingToCorner
    {
      get
      {
        return snapToCorner.Enabled && snapToCorner.Checked;
      }
    }

    /// <summary>
    /// Enabled only in offgrid mode by SwitchSegments, so segment ends snap to grid points only
    /// there.
    /// </summary>
    private bool UseVectorSnapping
    {
      get
      {
        return snapVectorToGrid.Enabled && snapVectorToGrid.Checked;
      }
    }

    /// <summary>
    /// Carries parameter-changed notifications to OnParametersChanged.
    /// </summary>
    private readonly EventHandlerService parameterChangedService
      = new EventHandlerService();
    /// <summary>
    /// Carries point-list notifications to OnPointListChanged and from there to the public
    /// PointListChanged event.
    /// </summary>
    private readonly EventHandlerService pointListChangedService
      = new EventHandlerService();
    /// <summary>
    /// Carries rows-added notifications from the multi-grid to OnGridOnRowsAdded, so ShowPoints can
    /// call DismissEvents on them while it rebuilds grids.
    /// </summary>
    private readonly EventHandlerService rowsAddedChangedService
      = new EventHandlerService();

    public WorldTransformPage()
    {
      InitializeComponent();
      Retranslate();
      // Splitter distance and the scroll height are given in 96-DPI units and rescaled for the
      // current display.
      rightcontainer.SplitterDistance = 
        HighDPIHelper.Rescale(140);
      UpdateAutoScrollbars(tabControl1.TabPages[0].ClientSize.Height +
        HighDPIHelper.Rescale(83));

      // The parent is captured before removal, because canvas.Parent is no longer the container
      // once the canvas is removed.
      Control parent = canvas.Parent;
      canvas.Parent.Controls.Remove(canvas);
      parent.Controls.Remove(toolStrip);
      parent.Controls.Remove(bottomPanel);
      // Re-adding in this order puts the canvas first in the collection and the tool strip last;
      // WinForms docks the last controls first, so the fill-docked canvas gets only the space left
      // by the tool strip and the bottom panel.
      parent.Controls.Add(canvas);
      parent.Controls.Add(bottomPanel);
      parent.Controls.Add(toolStrip);
      canvas.Dock = DockStyle.Fill;

      // Starts disabled; SwitchSegments enables it only in labeled and offgrid modes, where grids
      // have bounding rectangles to edit.
      roiSelectionToolButton = new ToolStripButton
      {
        CheckOnClick = true,
        DisplayStyle = ToolStripItemDisplayStyle.Image,
        Enabled = false,
        Image = Resources.rectangle_tool,
        Name = "rectangleToolButton",
        Size = new System.Drawing.Size(30, 37),
        Text = Translator.Tr("Tool for resizing and relocating grid's bounding box")
      };
      roiSelectionToolButton.Click += toolClicked;
      // Runs on both check and uncheck, and selects the bounding rectangle of the selected grid
      // only when that grid has one.
      roiSelectionToolButton.CheckedChanged += (s, e) =>
      {
        if (multiGrid.SelectedGrid is ElementGrid {RoiShape: { }} egr)
        {
          egr.RoiShape.Selected = true;
        }
      };

      // Undo is suspended on the main manager before the segment is added, so placing the segment
      // is not an undoable step.
      segment = new Line(canvas);
      segment.Changed += OnSegmentOnChanged;
      manager.SuspendUndoChanges();
      manager.AddShape(segment);

      roiManager = new ShapesManager(canvas);
      roiManager.SuspendUndoChanges();
      // The ROI button goes in at toolbar index 2 and its Tag carries the tool, the same way
      // arrowToolButton.Tag supplies canvas.CurrentTool.
      toolStrip.Items.Insert(2, roiSelectionToolButton);
      tools.Add(roiSelectionToolButton);
      roiEditingTool = new NotDeletableModifierTool(canvas, roiManager, 
        new BoundingBoxModifier(canvas, roiManager));
      roiSelectionToolButton.Tag = roiEditingTool;

      roiEditingTool.CursorChanged += (sender, args) =>
      {
        canvas.Cursor = roiEditingTool.Cursor;
      };

      // pendingRoiChanges is set by any Changed event of a grid's RoiShape, so only a commit that
      // follows a real change runs RoiOnChanged. The flag is cleared first so a second commit
      // without edits does nothing.
      roiEditingTool.ChangeCommitted += () =>
      {
        if (!pendingRoiChanges)
          return;
        pendingRoiChanges = false;
        pointListChangedService.BeginTransaction();
        parameterChangedService.BeginTransaction();
        RoiOnChanged();
        pointListChangedService.EndTransaction();
        parameterChangedService.EndTransaction();
      };

      segmentEditingTool = new NotDeletableModifierTool(canvas, manager,
        new JointsModifier(canvas, manager));
      segmentEditingTool.CursorChanged += (sender, args) =>
      {
        canvas.Cursor = segmentEditingTool.Cursor;
      };
      arrowToolButton.Tag = segmentEditingTool;
      // CurrentTool is taken from the arrow button's Tag here, while it still holds
      // segmentEditingTool; CreateEmptyGrid later replaces that Tag with the first grid's point
      // tool.
      ResetShapesManagers();
      canvas.CurrentTool = (ITool)arrowToolButton.Tag;
      generateButton.Text = Translator.Tr("Compute World Transform");
      // Hidden at start; ShowElementData and Locate reveal it only in offgrid mode.
      segment.Hidden = true;
      parameters.ParametersChanged += ParametersOnParametersChanged;

      // Both snap buttons start checked, but each takes effect only while SwitchSegments also
      // leaves it enabled.
      snapToCorner = new ToolStripButton
      {
        Image = Resources.snap_to_grid,
        Checked = true,
        CheckOnClick = true,
        Size = new System.Drawing.Size(30, 37),
        Text = Translator.Tr("Snaps selected points to the nearest grid point."),
        TextImageRelation = TextImageRelation.ImageBeforeText,
        DisplayStyle = ToolStripItemDisplayStyle.Image
      };
      toolStrip.Items.Add(snapToCorner);
      snapVectorToGrid = new ToolStripButton
      {
        Image = Resources.snap_vec,
        Checked = true,
        CheckOnClick = true,
        Size = new System.Drawing.Size(30, 37),
        Text = Translator.Tr("Snaps origin to the nearest grid point."),
        TextImageRelation = TextImageRelation.ImageBeforeText,
        DisplayStyle = ToolStripItemDisplayStyle.Image
      };
      toolStrip.Items.Add(snapVectorToGrid);

      // A null box value, such as unparsable text, leaves the segment unchanged; a valid value
      // moves its start and reaches OnSegmentOnChanged through segment.Changed.
      originBox.PointChanged += () =>
      {
        var val = originBox.Value;
        if (val == null)
        {
          return;
        }
        segment.Point1 = val.Value.ToPointF();
      };

      worldAxisBox.PointChanged += () =>
      {
        var val = worldAxisBox.Value;
        if (val == null)
        {
          return;
        }
        segment.Point2 = new PointF(val.Value.X, val.Value.Y);
      };
      // Vector snapping stays off until SwitchSegments enters offgrid mode.
      snapVectorToGrid.Enabled = false;
      canvas.KeyUp += (s, e) =>
      {
        if (e.KeyCode == Keys.Delete)
        {
          // Deleting rows makes the multi-grid raise its row-deleted events, whose handlers below
          // remove the matching shapes.
          multiGrid.SelectedGrid?.DeleteSelectedRows();
        }
      };

      multiGrid.GridRowSelectionChanged += () => canvas.Invalidate();
      multiGrid.TabSelectedIndexChanged += MultiGridOnTabSelectedIndexChanged;
      multiGrid.RowsDeleted += MultiGridOnRowsDeleted;
      multiGrid.AllRowsDeleted += MultiGridOnAllRowsDeleted;
      multiGrid.TabAdded += MultiGridOnTabAdded;
      multiGrid.TabDeleted += MultiGridOnTabDeleted;
      multiGrid.GridOnCellEndEdit += MultiGridOnGridOnCellEndEdit;
      // Routed through the service rather than handled directly, so ShowPoints can call
      // DismissEvents on rows it adds itself and already gives shapes.
      multiGrid.GridOnRowsAdded += (grid) =>
      {
        rowsAddedChangedService.NotifyEvent();
      };
      
      // Gives the page one grid from the start, so code reading multiGrid.Grids[0] or SelectedGrid
      // has something to read.
      CreateEmptyGrid();

      // The handlers are attached last, after the first grid exists, so service notifications
      // raised during setup do not reach them.
      parameterChangedService.Event += OnParametersChanged;
      pointListChangedService.Event += OnPointListChanged;
      rowsAddedChangedService.Event += OnGridOnRowsAdded;
    }

    /// <summary>
    /// Disposes the buttons and tools created in the constructor, plus the multi-grid, which
    /// disposes each grid's point tool through ElementGrid.Dispose.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      roiSelectionToolButton?.Dispose();
      snapVectorToGrid?.Dispose();
      snapToCorner?.Dispose();
      segmentEditingTool?.Dispose();
      roiEditingTool?.Dispose();
      multiGrid?.Dispose();
      base.Dispose(disposing);
    }

    private void Retranslate()
    {
      selectedPointsLabel.Text = Translator.Tr("Selected Points") + ":";
      findChessboardsLabel.Text = Translator.Tr("Find points using calibration board") + ":";
      findChessboardsButton.Text = Translator.Tr("Locate") + "...";

      axisLabel.Text = Translator.Tr("X-axis point") + ":";
      originLabel.Text = Translator.Tr("Origin") + ":";

      referenceLabel.Text = Translator.Tr("Points source") + ":";
      useCalibrationPoints.Text = Translator.Tr("Calibration grid");
      useManuallyProvidedPoints.Text = Translator.Tr("Enter points manually");
      useLabeledGrid.Text = Translator.Tr("Labeled grid");
      useOffgridOrigin.Text = Translator.Tr("Offgrid origin");
      tip.SetToolTip(generateButton, Translator.Tr("Compute image to world transform based on provided points."));
      resetLink.Text = Translator.Tr("Set Default");
      invertYAxisCheckBox.Text = Translator.Tr("Inverted world Y axis");
      tip.SetToolTip(invertYAxisCheckBox, Translator.Tr("Set to true if world coordinate system has right-handed orientation, also known as mathematical or standard."));
      boardThicknessLabel.Text = Translator.Tr("Grid Thickness") + " [mm]:";
      tip.SetToolTip(boardThicknessImage, Translator.Tr("Distance between the surface of the calibration\n" +
        "grid and the working surface. It can be negative\n" +
        "when the calibration grid is under the working\n" +
        "surface. Requires the camera focal length to be calibrated."));
      UpdateGridTip();
    }

    /// <summary>
    /// Modes are tested as offgrid, manual, labeled; if none matches, the tip text keeps its
    /// current value.
    /// </summary>
    private void UpdateGridTip()
    {
      if (UseOffgridOrigin)
      {
        tipLabel.Text = Translator.Tr("Use this mode when the world plane origin and axes are placed off grid. ") +
                        Environment.NewLine +
                        Environment.NewLine +
                        Translator.Tr("In table columns World X, World Y represents points in the grid space in mm and they will be filled automatically after locating grid.") +
                        Environment.NewLine +
                        Environment.NewLine +
                        Translator.Tr("Grid lies on the world plane, however the world plane origin and axes are defined separately.");
        return;
      }
      if (UseUserProvidedPoints)
      {
        tipLabel.Text = Translator.Tr("Use the spreadsheet to manually enter calibration points.") +
                        Environment.NewLine +
                        Environment.NewLine +
                        Translator.Tr("In table columns World X, World Y represents points in the world space in mm.") +
                        Environment.NewLine +
                        Environment.NewLine +
                        Translator.Tr("Tip: Double click on the image to add a new point to the spreadsheet.");
        return;
      }
      if (UseLabeledGrid)
      {
        tipLabel.Text = Translator.Tr("Use the spreadsheet to manually enter coordinates in world plane.") +
                        Environment.NewLine +
                        Translator.Tr("Empty points will be calculated automatically based on entered points before computing. ") +
                        Translator.Tr("If there aren't any entered points, default points locations will be accepted.") +
                        Environment.NewLine +
                        Environment.NewLine +
                        Translator.Tr("In table columns World X, World Y represents points in the world space in mm.");
        return;
      }
    }

    /// <summary>
    /// A grid with no element and no saved rectangle gets a full-image default rectangle, and its
    /// point tool becomes what the arrow button activates.
    /// </summary>
    private ElementGrid CreateEmptyGrid()
    {
      ElementGrid newGrid = CreateGrid(null, null);
      arrowToolButton.Tag = newGrid.PointSelectionTool;
      return newGrid;
    }

    /// <summary>
    /// One tab of the multi-grid; it ties the table rows to the point shapes by index, so row i and
    /// shape i must stay in step.
    /// </summary>
    private class ElementGrid : TallaRo.Data.Dialogs.CalibrationV2.Controls.MultiTabGridView.GridHandler
    {
      public event Func<ElementGrid, bool> RemovalValidationRequested;
      public IElement Element { get; internal set; }
      public Rectangle RoiShape { get; internal set; }
      public ShapesManager PointsManager { get; internal set; }
      public NotDeletableModifierTool PointSelectionTool { get; set; }
      public JointsModifier PointsModifier { get; set; }
      public List<Segment2D> ErrorSegments { get; internal set; }
      /// <summary>
      /// With no validator attached a grid cannot be removed; CreateGrid's validator allows it only
      /// when another grid shares the same non-null element.
      /// </summary>
      public override bool CanBeRemoved => RemovalValidationRequested?.Invoke(this) ?? false;
      public int Order { get; set; }
      /// <summary>
      /// Compared against the row count in OnGridOnRowsAdded to find rows that have no shape yet.
      /// </summary>
      public int ShapePointsCount
      {
        get { return PointsManager.Shapes.Count(); }
      }

      public override int AddNewPoint(TallaRo.Data.Dialogs.CalibrationV2.Controls.MultiTabGridView.GridPoint point)
      {
        return base.AddNewPoint(point);
      }

      public override void Dispose()
      {
        PointSelectionTool?.Dispose();
        base.Dispose();
      }

      /// <summary>
      /// Order is set by UpdateGridNames just before multiGrid.SortPages, which arranges the tabs
      /// in this order.
      /// </summary>
      public override int CompareTo(object obj)
      {
        ElementGrid g = (ElementGrid)obj;
        return Order.CompareTo(g.Order);
      }

      /// <summary>
      /// Builds the saved form of this tab: one TransformEstimationPoint per row, with a null
      /// Source stored as 0, plus the element and the ROI rectangle.
      /// </summary>
      public TransformEstimationGrid CreateTransformGrid(bool useUserProvidedPoints)
      {
        List<TallaRo.Data.Dialogs.CalibrationV2.Controls.MultiTabGridView.GridPoint> newGridPoints = GetGridPoints(useUserProvidedPoints);
        List<TransformEstimationPoint> points = new List<TransformEstimationPoint>();
        foreach (TallaRo.Data.Dialogs.CalibrationV2.Controls.MultiTabGridView.GridPoint point in newGridPoints)
        {
          TransformEstimationPoint p =
            new TransformEstimationPoint(point.ImagePoint, point.WorldPoint.Value, point.Source ?? 0);
          points.Add(p);
        }

        return new TransformEstimationGrid(points)
        {
          Element = this.Element,
          BoundingRectangle = this.RoiShape.Rectangle2D
        };
      }
    }

    #region Multigrid
    /// <summary>
    /// Drawing is suspended for the whole update, and the finally block resumes it on both the
    /// offgrid path and the early return.
    /// </summary>
    public void OnElementsAdded()
    {
      multiGrid.SuspendDrawing();
      try
      {
        // In offgrid mode the only grid's bounding box is reset to the full image, or to 400 by
        // 400 when no image is loaded.
        if (this.UseOffgridOrigin)
        {
          ElementGrid g = (ElementGrid)multiGrid.Grids[0];
          int width = this.canvas.Image?.Width ?? 400;
          int height = this.canvas.Image?.Height ?? 400;
          g.RoiShape.Import(new BravaRex.Rectangle2D(0, 0, 0, width, height));
        }

        if (!this.UseLabeledGrid)
        {
          return;
        }

        // In labeled mode every element in the transform set that has no grid yet gets one;
        // elements that already have grids are left as they are.
        var elements = elementsProvider.GetElements()
          .OfType<CalibrationElement>()
          .Where(e => e.InTransformSet)
          .ToArray();


        var newGrids = new List<ElementGrid>();
        foreach (CalibrationElement element in elements)
        {
          if (!multiGrid.Grids.OfType<ElementGrid>().Any(g => g.Element == element))
          {
            ElementGrid elementGrid = CreateGrid(element, null);
            newGrids.Add(elementGrid);
          }
        }
        UpdateGridNames();
        if (newGrids.Any())
        {
          // Only the last new grid is shown, so adding several elements leaves the most recent one
          // selected.
          newGrids.Last().Show();
        }
      }
      finally
      {
        multiGrid.ResumeDrawing();
      }
    }

    /// <summary>
    /// Only labeled mode keeps grids per element, so the other modes ignore element removal.
    /// </summary>
    public void OnElementsRemoved(IEnumerable<IElement> elements)
    {
      if (!this.UseLabeledGrid)
      {
        return;
      }
      multiGrid.SuspendDrawing();
      try
      {
        parameterChangedService.BeginTransaction();
        foreach (IElement element in elements)
        {
          // ToArray takes a snapshot because DeleteGrid changes the collection being filtered;
          // each removed grid's rectangle leaves the ROI manager first.
          foreach (ElementGrid grid in multiGrid.Grids.OfType<ElementGrid>().Where(g => g.Element == element).ToArray())
          {
            if (this.roiManager.Shapes.Contains(grid.RoiShape))
            {
              roiManager.RemoveShape(grid.RoiShape);
            }
            this.multiGrid.DeleteGrid(grid);
          }
        }
        UpdateGridNames();
      }
      finally
      {
        multiGrid.ResumeDrawing();
      }
      // Setting pointsListChanged makes the next ShowPoints rebuild from the host's grids; the
      // parameter transaction ends after the drawing has resumed.
      pointsListChanged = true;
      pointListChangedService.NotifyEvent();
      parameterChangedService.EndTransaction();
    }

    /// <summary>
    /// Rebuilds every tab and shape from the host's grids, but only when pointsListChanged is set.
    /// A non-null empty list also returns early, while a null list goes to the else branch, which
    /// leaves one empty grid.
    /// </summary>
    public void ShowPoints(List<TransformEstimationGrid> grids)
    {
      rowsAddedChangedService.BeginTransaction();
      parameterChangedService.BeginTransaction();
      try
      {
        multiGrid.SuspendDrawing();
        if (grids?.Count == 0 || !pointsListChanged)
          return;

        this.roiManager.Clear();
        int? selectedIdx = null;
        // The selected tab is kept only when the tab count will not change; for example, if two
        // grids come back for two existing tabs with tab 1 selected, tab 1 is shown again.
        if (grids?.Count == multiGrid.Grids.Count)
        {
          selectedIdx = multiGrid.SelectedTabIndex;
        }

        // ignoreIndexChanged keeps MultiGridOnTabSelectedIndexChanged from acting on tabs that
        // ClearGrids removes.
        ignoreIndexChanged = true;
        this.multiGrid.ClearGrids();
        ignoreIndexChanged = false;
        if (grids != null && grids.Count > 0)
        {
          foreach (TransformEstimationGrid grid in grids)
          {
            IElement element = grid.Element;
            ElementGrid egrid = CreateGrid(element, grid);
            foreach (TransformEstimationPoint point in grid.TransformPoints)
            {
              var gridPoint = new TallaRo.Data.Dialogs.CalibrationV2.Controls.MultiTabGridView.GridPoint()
              {
                ImagePoint = point.ImagePoint,
              };
              // World coordinates are left empty after a locate in labeled and offgrid modes,
              // until compute clears suppressDrawingWorldPoints.
              if (!suppressDrawingWorldPoints)
              {
                gridPoint.WorldPoint = point.WorldPoint;
              }

              // Only labeled grids keep the point tag as the row's Source; in other modes Source
              // stays unset, which CreateTransformGrid stores as 0.
              if (this.UseLabeledGrid)
              {
                gridPoint.Source = point.Tag;
              }
              egrid.AddNewPoint(gridPoint);
              // Each row gets its shape in the same order, which keeps row i paired with shape i.
              CreatePointShape(point.ImagePoint, egrid);
            }
          }
          if (this.UseLabeledGrid)
          {
            if (selectedIdx.HasValue && selectedIdx != -1)
            {
              multiGrid.Grids[selectedIdx.Value].Show();
            }
            else
            {
              // With no tab to keep, the tab of the element currently selected in the element list
              // is shown, if such a tab exists.
              int idx = multiGrid.Grids.OfType<ElementGrid>().ToList().FindIndex(e => e.Element == selectionManager.CurrentElement);
              if (idx != -1)
              {
                multiGrid.Grids[idx].Show();
              }
            }
          }

          // The default origin is placed only after a Locate click in offgrid mode, and only once,
          // because the flag is cleared here.
          if (this.UseOffgridOrigin && this.recalculateOrigin)
          {
            CalculateDefaultOrigin(0);
            recalculateOrigin = false;
          }
          // With more than one rectangle, only the selected grid's rectangle can be edited.
          if (roiManager.Shapes.Count() > 1)
          {
            foreach (ElementGrid egrid in multiGrid.Grids.OfType<ElementGrid>())
            {
              egrid.RoiShape.Frozen = !(egrid == multiGrid.SelectedGrid);
            }
          }
          
          if (multiGrid.Grids.Any())
          {
            ElementGrid grid = null;
            // Offgrid mode uses the segment tool on the arrow button and selects the grid's
            // rectangle; manual mode uses the first grid's point tool, and labeled mode uses the
            // selected grid's point tool.
            if (this.UseOffgridOrigin)
            {
              if (multiGrid.Grids[0] is ElementGrid roiGrid)
              {
                arrowToolButton.Tag = segmentEditingTool;
                if (arrowToolButton.Checked)
                {
                  canvas.CurrentTool = segmentEditingTool;
                }
                roiGrid.RoiShape.Selected = true;
              }
            }
            else if (UseUserProvidedPoints)
            {
              if (multiGrid.Grids[0] is ElementGrid egrid)
              {
                grid = egrid;
              }
            }
            else if (this.UseLabeledGrid)
            {
              if (multiGrid.SelectedGrid is ElementGrid egrid)
              {
                grid = egrid;
                if (roiSelectionToolButton.Checked)
                {
                  egrid.RoiShape.Selected = true;
                }
              }
            }

            if (grid != null)
            {
              arrowToolButton.Tag = grid.PointSelectionTool;
              if (arrowToolButton.Checked)
                canvas.CurrentTool = grid.PointSelectionTool;
            }
          }
          
          // Cleared only on the path that rebuilt grids, so a later call with the same data does
          // nothing until something sets the flag again.
          pointsListChanged = false;
        }
        else
        {
          this.multiGrid.ClearGrids();
          CreateEmptyGrid();
          ResetShapesManagers();
        }
        UpdateGridNames();
      }
      finally
      {
        // The finally block always runs, including after the early return, so drawing resumes and
        // the rows-added notifications from the rebuild are dismissed before their transaction
        // ends.
        multiGrid.ResumeDrawingAndInvalidate();
        parameterChangedService.EndTransaction();
        rowsAddedChangedService.DismissEvents();
        rowsAddedChangedService.EndTransaction();
      }
    }
    
    /// <summary>
    /// Stores the host's default segment and moves the drawn segment there; each assignment raises
    /// segment.Changed and so updates the origin boxes.
    /// </summary>
    private void CalculateDefaultOrigin(int index)
    {
      BravaRex.Segment2D v = default;
      RequestCalculateDefaultOrigin(index, ref v);
      defaultPoint1 = new PointF(v.Point1.X, v.Point1.Y);
      defaultPoint2 = new PointF(v.Point2.X, v.Point2.Y);
      segment.Point1 = defaultPoint1;
      segment.Point2 = defaultPoint2;
    }

    /// <summary>
    /// A non-null result fills the error columns and the statistics text and sets isComputed; null
    /// clears them and sets isComputed to false.
    /// </summary>
    public void ShowErrors(TransformEstimationErrors errors)
    {
      if (errors != null)
      {

        // Two decimals in invariant culture, padded on the left to six characters, so 1.5 becomes
        // "  1.50" and the columns line up.
        string Format(double x) => x.ToString("F2", System.Globalization.CultureInfo.InvariantCulture).PadLeft(6);

        // Outside labeled mode only the first grid and the first error list are used.
        if (!UseLabeledGrid)
        {
          ElementGrid egrid = (ElementGrid)multiGrid.Grids[0];

          egrid.ErrorSegments = errors.Segments[0];
          egrid.UpdateErrorColumn(errors.Segments[0]);

          var sb = new StringBuilder();
          sb.AppendLine(Translator.Tr("Reprojection Error"));
          sb.AppendLine("----------------------");
          sb.AppendLine(Translator.Tr("Average (RMS):  {0} [px]", Format(errors.RMS)));
          sb.AppendLine(Translator.Tr("Minimal:        {0} [px]", Format(errors.RMSMin)));
          sb.AppendLine(Translator.Tr("Maximal:        {0} [px]", Format(errors.RMSMax)));
          sb.AppendLine();
          statisticsText.Text = sb.ToString();
        }
        else
        {
          // In labeled mode error lists and grids are paired by index, so the host must return
          // them in tab order.
          for (int i = 0; i < errors.Segments.Count; i++)
          {
            ElementGrid egrid = (ElementGrid)multiGrid.Grids[i];
            egrid.UpdateErrorColumn(errors.Segments[i]);
            egrid.ErrorSegments = errors.Segments[i];
          }

          var sb = new StringBuilder();
          sb.AppendLine(Translator.Tr("Total Reprojection Error"));
          sb.AppendLine("----------------------");
          sb.AppendLine(Translator.Tr("Image (RMS):  {0} [px]", Format(errors.ImageRMS)));
          sb.AppendLine(Translator.Tr("World (RMS):  {0} [mm]", Format(errors.WorldRMS)));
          sb.AppendLine();
          sb.AppendLine(Translator.Tr("Grids Statistics"));
          sb.AppendLine("----------------------");

          if (errors.ComputedGridSpacing != null)
          {
            sb.AppendLine(Translator.Tr("Computed Grid Spacing:{0} [mm]", Format(errors.ComputedGridSpacing.Value)));
          }
          else
          {
            sb.AppendLine(Translator.Tr("Grid spacing unknown. Assuming 1 [mm]."));
          }
          sb.AppendLine();
          // Rotation, translation and maximum error lists are read at the same index as the grids,
          // one block per grid, headed by the grid's tab name.
          for (int i = 0; i < errors.GridRotations.Count; i++)
          {
            ElementGrid egrid = (ElementGrid)multiGrid.Grids[i];
            sb.AppendLine("[" + egrid.Text + "]");
            sb.AppendLine(Translator.Tr("Rotation:             {0} [deg]", Format(errors.GridRotations[i])));
            sb.AppendLine(Translator.Tr("Translation:"));
            sb.AppendLine(Translator.Tr("          X:          {0} [mm]", Format(errors.GridTranslations[i].DeltaX)));
            sb.AppendLine(Translator.Tr("          Y:          {0} [mm]", Format(errors.GridTranslations[i].DeltaY)));
            sb.AppendLine(Translator.Tr("Max Repr. Error:      {0} [px]", Format(errors.MaxReprojectionErrors[i])));
            sb.AppendLine();
          }

          statisticsText.Text = sb.ToString();
        }
        isComputed = true;
      }
      else
      {
        foreach (ElementGrid egrid in multiGrid.Grids.OfType<ElementGrid>())
        {
          egrid.ResetErrorColumn();
          egrid.ErrorSegments?.Clear();
        }
        statisticsText.Clear();
        isComputed = false;
        // Leaves the statistics tab, now empty, and shows the parameters tab.
        if (tabControl1.SelectedIndex == 1)
          tabControl1.SelectedIndex = 0;
      }
      
      
    }

    public void UpdateStatus(bool isCalibrationComputed, bool isWorldPlaneComputed, PluginType isStandalonePlugin)
    {
      if (!isCalibrationComputed)
      {
        imgTop.Image = Resources.not_set;
        statusTop.Text = Translator.Tr("Camera parameters were not computed and it will not be used to compute world transform.");
      }
      else
      {
        imgTop.Image = Resources.good_not_cut;
        statusTop.Text = Translator.Tr("Camera parameters are computed.");
      }
      if (!isWorldPlaneComputed)
      {
        imgBottom.Image = Resources.not_set;
        statusDown.Text = Translator.Tr("World transform is not computed.");
      }
      else
      {
        imgBottom.Image = Resources.good_not_cut;
        statusDown.Text = Translator.Tr("World transform is computed.");
      }
    }

    /// <summary>
    /// The measure tool always receives the transform, null included; only a homography adds text,
    /// and it is appended after ShowErrors text, not replacing it.
    /// </summary>
    public void SetTransform(RectificationTransform newTransform)
    {
      // Each cell is printed with two decimals and padded to nine characters, so 1.5 becomes five
      // spaces followed by "1.50".
      string GetMatrixViewElement(int x, int y)
      {
        return newTransform.Homography.Value[x, y].ToString("F2", System.Globalization.CultureInfo.InvariantCulture).PadLeft(9).PadRight(9);
      }
      measureTool.Transform = newTransform;
      if (newTransform != null && newTransform.Homography.HasValue)
      {
        var sb = new StringBuilder();
        sb.AppendLine(Translator.Tr("Homography Matrix"));
        sb.AppendLine("----------------------");
        sb.AppendLine(GetMatrixViewElement(0, 0) + " " + GetMatrixViewElement(0, 1) + " " + GetMatrixViewElement(0, 2));
        sb.AppendLine(GetMatrixViewElement(1, 0) + " " + GetMatrixViewElement(1, 1) + " " + GetMatrixViewElement(1, 2));
        sb.AppendLine(GetMatrixViewElement(2, 0) + " " + GetMatrixViewElement(2, 1) + " " + GetMatrixViewElement(2, 2));
        sb.AppendLine();
        statisticsText.Text += sb.ToString();
      }
    }

    public void SetCalibrationParameters(PointsDetector newParameters)
    {
      parameters.SetParameters(newParameters);
    }

    #endregion

    /// <summary>
    /// Loads mode, detector settings, segment and flags from a saved set. DismissEvents is called
    /// on both services before their transactions end.
    /// </summary>
    public override void SetParameters(ParametersSet ps)
    {
      try
      {
        parameterChangedService.BeginTransaction();
        pointListChangedService.BeginTransaction();

        this.parameters.SetParameters(ps.TransformEstimationBoardDetector);
        // Assigning Mode sets the radio buttons, which can reach SwitchGridModeEvent while this
        // load is still in progress.
        this.Mode = ps.TransformEstimationMode;
        if (UseUserProvidedPoints)
        {
          // Manual mode puts the segment back on the stored defaults.
          ResetOrigin(true);
        }
        else if (UseOffgridOrigin)
        {
          this.segment.Point1 = ps.Origin.Value.ToPointF();
          this.segment.Point2 = ps.WorldAxisX.Value.ToPointF();
          this.originPanel.Enabled = true;
          this.recalculateOrigin = false;
          // Empty first grid means points were never located, so world cells are hidden until a
          // compute fills them.
          this.suppressDrawingWorldPoints = !ps.TransformEstimationGrids[0].TransformPoints.Any();
        }
        else if (UseLabeledGrid)
        {
          this.suppressDrawingWorldPoints = !ps.TransformEstimationGrids[0].TransformPoints.Any();
          this.invertYAxisCheckBox.Checked = ps.TransformInvertedWorldY;
        }
        boardThicknessNumeric.Value = (decimal)ps.BoardThickness;
        this.initialized = true;
        // Forces the next ShowPoints to rebuild the tabs from the loaded grids.
        pointsListChanged = true;
        // Loaded data counts as located when any grid has at least one point; a null grid list
        // counts as not located.
        isLocated = ps.TransformEstimationGrids?.Any(g => g.TransformPoints.Length > 0) ?? false;
      }
      finally
      {
        parameterChangedService.DismissEvents();
        parameterChangedService.EndTransaction();
        pointListChangedService.DismissEvents();
        pointListChangedService.EndTransaction();
      }
    }

    /// <summary>
    /// Writes page state back to the set: detector settings, Y inversion, thickness in mm as float,
    /// one saved grid per tab in tab order, and the segment ends only in offgrid mode.
    /// </summary>
    public override void GetParameters(ref ParametersSet ps)
    {
      base.GetParameters(ref ps);
      var detector = ps.TransformEstimationBoardDetector;
      this.parameters.GetParameters(ref detector);
      ps.TransformEstimationBoardDetector = detector;
      ps.TransformInvertedWorldY = this.invertYAxisCheckBox.Checked;
      ps.BoardThickness = (float)boardThicknessNumeric.Value;
      
      List<TransformEstimationGrid> gridsToSet = new List<TransformEstimationGrid>();
      foreach (ElementGrid egrid in multiGrid.Grids.OfType<ElementGrid>())
      {
        bool useProvided = this.UseUserProvidedPoints;
        var tmpList = egrid.CreateTransformGrid(useProvided);
        gridsToSet.Add(tmpList);
      }
      ps.TransformEstimationGrids = gridsToSet;

      if (this.UseOffgridOrigin)
      {
        ps.Origin = new BravaRex.Point2D(segment.Point1.X, segment.Point1.Y);
        ps.WorldAxisX = new BravaRex.Point2D(segment.Point2.X, segment.Point2.Y);
      }
      ps.TransformEstimationMode = this.Mode;
    }

    /// <summary>
    /// The segment is shown only in offgrid mode with an image, and is deselected when hidden so it
    /// cannot be dragged while invisible.
    /// </summary>
    public override void ShowElementData(ElementData element, bool elementChanged)
    {
      base.ShowElementData(element, elementChanged);
      bool hasImage = element?.Image != null;
      segment.Hidden = !hasImage || UseUserProvidedPoints || UseLabeledGrid;
      if (segment.Hidden && segment.Selected)
      {
        segment.Selected = false;
      }
    }

    /// <summary>
    /// Detached during the update because the assignments below raise Changed again; the finally
    /// block reattaches it even when an exception is thrown.
    /// </summary>
    private void OnSegmentOnChanged(object sender, EventArgs args)
    {
      try
      {
        segment.Changed -= OnSegmentOnChanged;
        segment.Point1 = new PointF(
          segment.Point1.X.ClampPointValues(),
          segment.Point1.Y.ClampPointValues());
        segment.Point2 = new PointF(
          segment.Point2.X.ClampPointValues(),
          segment.Point2.Y.ClampPointValues());

        // Distances are measured in control coordinates, so the 5-pixel snap radius is the same on
        // screen at any zoom. Each end snaps to the first grid point found within range, and only
        // once.
        if (UseVectorSnapping)
        {
          var controlPoint1 = canvas.ShapeToControl(segment.Point1);
          var controlPoint2 = canvas.ShapeToControl(segment.Point2);
          bool set1 = false;
          bool set2 = false;
          var points = this.multiGrid.SelectedGrid.GetGridPoints(false);
          for (int i = 0; i < points.Count; i++)
          {
            float x = points[i].ImagePoint.X;
            float y = points[i].ImagePoint.Y;
            PointF point = new PointF(x, y);
            PointF cp = canvas.ShapeToControl(point);
            if (!set1 && controlPoint1.PointToPointDistance(cp) < 5f)
            {
              segment.Point1 = new PointF(x, y);
              set1 = true;
            }
            if (!set2 && controlPoint2.PointToPointDistance(cp) < 5f)
            {
              segment.Point2 = new PointF(x, y);
              set2 = true;
            }
          }
        }
        // The origin boxes always mirror the final, clamped and snapped segment.
        originBox.Value = new BravaRex.Point2D(segment.Point1.X, segment.Point1.Y);
        worldAxisBox.Value = new BravaRex.Point2D(segment.Point2.X, segment.Point2.Y);

        parameterChangedService.NotifyEvent();
      }
      finally
      {
        segment.Changed += OnSegmentOnChanged;
      }
    }

    private void ParametersOnParametersChanged()
    {
      ParametersChanged_IfNotComputed();
    }

    /// <summary>
    /// With no element selected, the ROI selection is cleared and nothing is drawn, including the
    /// base painting.
    /// </summary>
    protected override void canvas_Paint(object sender, PaintEventArgs e)
    {
     
      if (!IsElementSelected())
      {
        roiManager.ClearSelection();
        return;
      }
      
      // The graphics transform is saved, reset to identity for the overlays drawn here, and
      // restored before base.canvas_Paint runs.
      System.Drawing.Drawing2D.Matrix currentTransform = e.Graphics.Transform;
      ElementGrid grid = multiGrid.SelectedGrid as ElementGrid;
      e.Graphics.ResetTransform();
      if (grid != null)
      {
        // && binds tighter than ||, so labeled mode draws points only for the current element's
        // grid, while other modes always draw them.
        if (this.UseLabeledGrid && grid.Element == selectionManager.CurrentElement || !UseLabeledGrid)
        {
          var points = grid.GetDrawingPoints(this.UseLabeledGrid);
          int i = 0;
          var ps = grid.PointsManager;
          var list = ps.Shapes.ToList();
          foreach (var p in points)
          {
            // Selected points use the orange pen over the labeled or light pen, and drawing points
            // without a matching shape are skipped.
            Pen pen = p.Labeled ? labeledPen : lightPen;
            pen = p.Selected ? orangePen : pen;

            if (i < ps.Shapes.Count())
            {
              list[i].Paint(e, pen);
            }
            i++;
          }
          DrawSegments(grid.ErrorSegments, e);
        }
      }

      // Manual mode has no bounding rectangles. Otherwise rectangles of the current element are
      // drawn, or all in offgrid mode, with the selected grid in red and the rest in dark red.
      if (!this.UseUserProvidedPoints)
      {
        using (var pen = new Pen(Color.Red, HighDPIHelper.Rescale(2)))
        using (var dp = new Pen(Color.DarkRed, HighDPIHelper.Rescale(2)))
        {
          foreach (ElementGrid egrid in multiGrid.Grids.OfType<ElementGrid>())
          {
            if (this.Mode == TransformEstimationMode.OffgridOrigin || egrid.Element == selectionManager.CurrentElement)
            {
              Pen p = pen;
              if (grid != egrid)
              {
                p = dp;
              }
              egrid.RoiShape.Paint(e, p);
            }
          }
        }
      }

      e.Graphics.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
      e.Graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.High;

      // The segment is extended to a full line clipped to the canvas; the dark copy one pixel to
      // the right works as a shadow under the violet line. An exception from trimming skips the
      // line for this paint.
      if (this.UseOffgridOrigin)
      {
        var p1 = canvas.ShapeToControl(this.segment.Point1.X.ClampPointValues(), this.segment.Point1.Y.ClampPointValues());
        var p2 = canvas.ShapeToControl(this.segment.Point2.X.ClampPointValues(), this.segment.Point2.Y.ClampPointValues());
        BravaRex.Line2D line = default;
        BravaRexKit.AVL.LineThroughPoints(new BravaRex.Point2D(p1.X, p1.Y), new BravaRex.Point2D(p2.X, p2.Y),
          ref line);
        try
        {
          BravaRexKit.AVL.TrimLine(
            line,
            new BravaRex.Box(0, 0, canvas.Width, canvas.Height),
            out Segment2D? segment);
          if (segment != null && !this.segment.Hidden)
          {
            BravaRex.Segment2D s2 = segment.Value;
            e.Graphics.DrawLine(darkVioletPen, s2.X1 + 1, s2.Y1, s2.X2 + 1, s2.Y2);
            e.Graphics.DrawLine(violetPen, s2.X1, s2.Y1, s2.X2, s2.Y2);
          }
        }
        catch {}
      }

      e.Graphics.Transform = currentTransform;
      base.canvas_Paint(sender, e);
    }

    /// <summary>
    /// Enables compute whenever an element is selected, but switches tabs only for elements in the
    /// transform set, and not while the tab handler is setting the element itself.
    /// </summary>
    protected override void SelectionManagerOnCurrentIndexChanged(int index)
    {
      generateButton.Enabled = IsElementSelected();
      multiGrid.IsCreatingTabsAllowed = IsElementSelected() && this.UseLabeledGrid;
      if (!GetElementsIndexes(el => ((CalibrationElement)el).InTransformSet).Contains(index))
        return;
      if (suppressElementChange)
        return;
      roiManager.ClearSelection();
      if (multiGrid.Grids.Any())
      {
        var element = elementsProvider.GetElements()[index];
        var grid = (ElementGrid)multiGrid.Grids.OfType<ElementGrid>().FirstOrDefault(e => e.Element == element);
        if (grid != null)
        {
          multiGrid.ShowGrid(grid);
          if (this.roiSelectionToolButton.Checked)
          {
            grid.RoiShape.Selected = true;
          }
        }
      }
    }

    /// <summary>
    /// recalculateOrigin tells ShowPoints to place the default segment after this locate; a cancel
    /// keeps the grid's points, while NotFound clears them.
    /// </summary>
    private void findChessboards_Click(object sender, EventArgs e)
    {
      this.recalculateOrigin = true;
      if (Locate(askUserAboutReplace: true) == LocateResult.NotFound)
      {
        multiGrid.SelectedGrid?.Clear();
      }
    }
    
    private void CreatePointShape(BravaRex.Point2D point, ElementGrid grid)
    {
      var s = new Shapes.Point(canvas)
      {
        X = point.X,
        Y = point.Y,
      };
      // Only manual points can be moved (see AllowMoving in CreateGrid), so only they report moves
      // back to the table.
      if (UseUserProvidedPoints)
      {
        s.Changed += PointOnChanged;
      }
      grid.PointsManager.AddShape(s);
    }

    /// <summary>
    /// Adds a manual point on left double-click, unless the grid already has a point at that spot.
    /// </summary>
    private void canvas_MouseDoubleClick(object sender, MouseEventArgs e)
    {
      if (e.Button != MouseButtons.Left)
        return;

      if (!IsElementSelected() || !UseUserProvidedPoints)
        return;
      ElementGrid grid = multiGrid.SelectedGrid as ElementGrid;
      if (grid == null)
        return;

      PointF p = canvas.GetNativePoint(e.Location, true, true);
      if (grid.ContainsPoint(p))
      {
        return;
      }

      // The image-space distance for 4 screen pixels sets the corner search size, at least 2: at
      // 2x zoom it is 2, at 0.5x zoom 4 screen pixels span 8 image pixels, so the size is 8.
      PointF p2 = canvas.GetNativePoint(e.X + 4, e.Y, true, true);
      if (UseSnappingToCorner && (canvas.Image?.Valid ?? false))
      {
        using (var image = new BravaRex.Image(canvas.Image))
        {
          BravaRex.Point2D point = new BravaRex.Point2D(p.X, p.Y);
          int rectSize = (int)Math.Max(2.0, Math.Abs(p.X - p2.X));
          BravaRex.Point2D result = default;
          BravaRexKit.AVL.FindBestCornerPoint_Internal(image, rectSize, point, ref result);
          p = new PointF(result.X, result.Y);
        }
      }

      // The new row starts with world point (0, 0), and editing opens on column 2 so the user can
      // type the world coordinates at once.
      var newGridPoint = new TallaRo.Data.Dialogs.CalibrationV2.Controls.MultiTabGridView.GridPoint()
      {
        ImagePoint = new BravaRex.Point2D(p.X, p.Y),
        WorldPoint = new BravaRex.Point2D()
      };
      int idx = grid.AddNewPoint(newGridPoint);
      
      canvas.Invalidate();
      grid.StartEditing(idx, 2);
      CreatePointShape(new BravaRex.Point2D(p.X, p.Y), grid);
    }

    /// <summary>
    /// Finds the moved shape's index and updates the row with the same index, then clears the
    /// errors because any computed result is now stale.
    /// </summary>
    private void PointOnChanged(object sender, EventArgs e)
    {
      if (!IsElementSelected())
        return;
      var grid = (ElementGrid)multiGrid.SelectedGrid;
      ShapesManager shapes = grid.PointsManager;
      Shapes.Point p = sender as Shapes.Point;
      for (int i = 0; i < shapes.Shapes.Count(); i++)
      {
        if (shapes.Shapes.ElementAt(i).Equals(p))
        {
          grid.UpdateImagePoint(i, new BravaRex.Point2D(p.X, p.Y));
          break;
        }
      }
      pointsListChanged = true;
      this.pointListChangedService.NotifyEvent();
      ShowErrors(null);
    }

    /// <summary>
    /// In labeled and offgrid modes, moving a bounding box invalidates the located points, so every
    /// grid is cleared and must be located again.
    /// </summary>
    private void RoiOnChanged()
    {
      ParametersChanged_IfNotComputed();
      if (this.UseLabeledGrid || this.UseOffgridOrigin)
      {
        isLocated = false;
        foreach (var grid in multiGrid.Grids)
        {
          grid.Clear();
        }
        ShowErrors(null);
        this.pointListChangedService.NotifyEvent();
      }
    }

    private void SwitchGridModeEvent(object sender, EventArgs e)
    {
      parameterChangedService.BeginTransaction();
      try
      {
        this.SwitchGridMode();
        // After a mode switch, the compute state is dropped only when the point list was marked as
        // changed.
        if (pointsListChanged)
          ParametersChanged_IfNotComputed();
      }
      finally
      {
        parameterChangedService.EndTransaction();
      }
    }

    /// <summary>
    /// Forces the segment back to the host's defaults, even if the user moved it.
    /// </summary>
    private void resetLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      ResetOrigin(force: true);
      AdjustToContentAndImage();
    }

    private void OnPointListChanged()
    {
      PointListChanged?.Invoke();
    }

    /// <summary>
    /// Outside manual mode, if points are not located the user is asked to locate first; the
    /// message depends on whether any grid has fewer than four points.
    /// </summary>
    public override bool OnComputeClicked()
    {
      if (!isLocated && !UseUserProvidedPoints)
      {
        bool notFound = multiGrid.Grids.Any(g => g.PointsCount < 4);
        string message = "";
        if (notFound)
        {
          message = Translator.Tr("There are no located points in at least one grid.");
        }
        else
        {
          message = Translator.Tr("The points detection parameters have been changed.");
        }

        var confirmation = ZENLEVIO.Forms.MessageBox.ShowCustom(new MessageBoxParameters()
        {
          Owner = this,
          Title = Translator.Tr("Calibration Editor"),
          Header = Translator.Tr("Do you want to locate points before computing World Transform?"),
          Message = message,
          Buttons = MessageBoxButtons.OKCancel,
          Icon = MessageBoxIcon.Question,
          CustomOKText = Translator.Tr("&Locate")
        });
        if (confirmation == DialogResult.OK)
        {
          // Locate runs without the replace question, and any result other than Found stops the
          // compute and returns false.
          if (Locate(askUserAboutReplace: false) != LocateResult.Found)
            return false;
        }
        else
        {
          return false;
        }
      }
      bool result = false;
      // In labeled mode, grids with invalid entries block the compute with an error message, and
      // the method returns false.
      if (this.UseLabeledGrid && multiGrid.ContainsInvalidEntries())
      {
        ZENLEVIO.Forms.MessageBox.Show(this, Translator.Tr("Calibration Editor"), Translator.Tr("Empty grids detected"),
          Translator.Tr("In order for calibration to complete, all grids must contain at least four image points."),
          MessageBoxButtons.OK, MessageBoxIcon.Error);
      }
      else
      {
        if (this.UseLabeledGrid || this.UseOffgridOrigin)
        {
          suppressDrawingWorldPoints = false;
        }
        // Marking the list changed lets the ShowPoints after compute show the world points, now
        // that the suppress flag is cleared.
        pointsListChanged = true;
        var selectedIndex = multiGrid.SelectedTabIndex;
        isComputed = true;
        this.recalculateOrigin = false;
        result = base.OnComputeClicked();
        if (result)
        {
          this.tabControl1.SelectedIndex = 1;
          statisticsText.SelectionLength = 0;
        }

        // The selected tab is restored because the compute may change which tab is selected.
        this.multiGrid.SelectedTabIndex = selectedIndex;
      }

      return result;
    }

    /// <summary>
    /// Adds a tab for the current element, then clicks the ROI tool so the user can place its box
    /// at once.
    /// </summary>
    private void MultiGridOnTabAdded()
    {
      ignoreIndexChanged = true;
      parameterChangedService.BeginTransaction();
      multiGrid.SuspendDrawing();
      try
      {
        CreateGrid(selectionManager.CurrentElement, null);
        UpdateGridNames();
        isLocated = false;
        this.roiSelectionToolButton.PerformClick();
        canvas.Invalidate();
        ParametersChanged_IfNotComputed();
        this.pointListChangedService.NotifyEvent();
        // The transaction and ignoreIndexChanged end before the new tab is shown, so the tab
        // handler runs for it.
        parameterChangedService.EndTransaction();
        ignoreIndexChanged = false;
        multiGrid.Grids.Last().Show();
      }
      finally
      {
        multiGrid.ResumeDrawing();
      }
    }

    /// <summary>
    /// Outside labeled mode every tab is named "Grid". Labeled tabs group by element in first-seen
    /// order: grids for A, B, A become "Grid 1.1", "Grid 1.2", "Grid 2.1" with orders 0, 2, 1, so
    /// sorting puts both A tabs first.
    /// </summary>
    private void UpdateGridNames()
    {
      if (this.Mode != TransformEstimationMode.LabeledGrid)
      {
        for (int i = 0; i < multiGrid.Grids.Count; i++)
        {
          var grid = (ElementGrid)multiGrid.Grids[i];
          grid.Text = Translator.Tr("Grid");
          grid.Order = i;
        }
      }
      else
      {
        var elements = multiGrid.Grids.OfType<ElementGrid>().GroupBy(b => b.Element);
        int k = 0;
        int index = 0;
        foreach (var el in elements)
        {
          int iter = 0;
          foreach (var grid in el)
          {
            grid.Text = $"Grid {k + 1}.{iter + 1}";
            iter++;
            grid.Order = index;
            index++;
          }

          k++;
        }
        multiGrid.SortPages();
      }
    }

    /// <summary>
    /// Set while tabs are cleared or added, so MultiGridOnTabSelectedIndexChanged ignores the
    /// selection changes this causes.
    /// </summary>
    bool ignoreIndexChanged;

    /// <summary>
    /// Removes the deleted tab's rectangle, renames the remaining labeled tabs and marks the points
    /// as not located.
    /// </summary>
    private void MultiGridOnTabDeleted(TallaRo.Data.Dialogs.CalibrationV2.Controls.MultiTabGridView.GridHandler gridHandler)
    {
      parameterChangedService.BeginTransaction();
      pointListChangedService.BeginTransaction();
      try
      {
        var currentGrid = (ElementGrid)gridHandler;
        roiManager.RemoveShape(currentGrid.RoiShape);
        if (UseLabeledGrid)
        {
          UpdateGridNames();
        }  
        isLocated = false;
        canvas.Invalidate();
        pointListChangedService.NotifyEvent();
        ParametersChanged_IfNotComputed();
      }
      finally
      {
        pointListChangedService.EndTransaction();
        parameterChangedService.EndTransaction();
      }
      
    }

    /// <summary>
    /// Removes the shapes at the deleted row indexes, in the order given, to keep rows and shapes
    /// paired.
    /// </summary>
    private void MultiGridOnRowsDeleted(TallaRo.Data.Dialogs.CalibrationV2.Controls.MultiTabGridView.GridHandler removedGrid, IEnumerable<int> indexes)
    {

      ElementGrid grid = removedGrid as ElementGrid;
      if (grid == null)
      {
        return;
      }
      pointListChangedService.NotifyEvent();
      foreach (int i in indexes)
      {
        grid.PointsManager.RemoveAt(i);
      }
      canvas.Invalidate();
      ParametersChanged_IfNotComputed();
    }

    /// <summary>
    /// Adds shapes only for rows beyond the current shape count: with 3 shapes and 5 rows, rows 3
    /// and 4 get shapes.
    /// </summary>
    private void OnGridOnRowsAdded()
    {
      ElementGrid grid = (ElementGrid)multiGrid.SelectedGrid;
      var points = grid.GetGridPoints(this.UseUserProvidedPoints);
      for (int i = grid.ShapePointsCount; i < points.Count; i++)
      {
        CreatePointShape(new BravaRex.Point2D(points[i].ImagePoint.X, points[i].ImagePoint.Y), grid);
      }
    }

    /// <summary>
    /// After a cell edit, the image point of each row is imported into the shape with the same
    /// index, and the errors are cleared.
    /// </summary>
    private void MultiGridOnGridOnCellEndEdit(TallaRo.Data.Dialogs.CalibrationV2.Controls.MultiTabGridView.GridHandler grid)
    {
      pointsListChanged = true;
      
      
      canvas.Invalidate();
      pointListChangedService.NotifyEvent();

      var selectedGrid = (ElementGrid) multiGrid.SelectedGrid;
      var points = selectedGrid.GetGridPoints(this.UseUserProvidedPoints);
      var currentShapes = selectedGrid.PointsManager.Shapes.ToList();
      for (int i = 0; i < points.Count; i++)
      {
        var point = points[i];
        ((Point)currentShapes[i]).Import(point.ImagePoint);
      }
      ShowErrors(null);
    }

    /// <summary>
    /// Clears all of the grid's shapes and error segments so nothing stale is drawn.
    /// </summary>
    private void MultiGridOnAllRowsDeleted(TallaRo.Data.Dialogs.CalibrationV2.Controls.MultiTabGridView.GridHandler deletedGrid)
    {
      pointListChangedService.NotifyEvent();

      ElementGrid grid = deletedGrid as ElementGrid;
      if (grid == null)
      {
        return;
      }
      grid.PointsManager.Clear();
      if (grid.ErrorSegments != null)
      {
        grid.ErrorSegments.Clear();
      }
      canvas.Invalidate();
      ParametersChanged_IfNotComputed();
    }

    /// <summary>
    /// Set by a rectangle Changed event and consumed by roiEditingTool.ChangeCommitted, so a drag
    /// is handled once when it is committed.
    /// </summary>
    bool pendingRoiChanges;

    void MarkPendingRoiChanges(object sender, EventArgs e)
    {
      pendingRoiChanges = true;
    }

    /// <summary>
    /// Makes only the new tab's rectangle editable, moves the arrow tool to that grid in labeled
    /// mode, and selects the tab's element.
    /// </summary>
    private void MultiGridOnTabSelectedIndexChanged(TallaRo.Data.Dialogs.CalibrationV2.Controls.MultiTabGridView.GridHandler gridHandler)
    {
      if (ignoreIndexChanged)
        return;
      ElementGrid grid = gridHandler as ElementGrid;
      if (grid == null)
        return;
      
      foreach (var shape in this.roiManager.Shapes)
      {
        shape.Frozen = shape != grid.RoiShape;
        if (this.roiSelectionToolButton.Checked)
        {
          shape.Selected = shape == grid.RoiShape;
        }
      }
      
      if (UseLabeledGrid)
      {
        arrowToolButton.Tag = grid.PointSelectionTool;
      }
      if (arrowToolButton.Checked)
      {
        canvas.CurrentTool = (ITool)arrowToolButton.Tag;
      }

      try
      {
        // suppressElementChange is held while the element is set, so the element handler does not
        // switch tabs back; the finally block clears it.
        suppressElementChange = true;
        if (selectionManager.CurrentElement != grid.Element)
        {
          selectionManager.CurrentElement = grid.Element;
        }
      }
      finally
      {
        suppressElementChange = false;
      }
      canvas.Invalidate();
    }
    #region Offgrid Origin

    private void invertYAxisCheckBox_CheckedChanged(object sender, EventArgs args)
    {
      InverseAxisChanged?.Invoke();
    }

    private void BoardThicknessNumeric_ValueChanged(object sender, EventArgs args)
    {
      BoardThicknessChanged?.Invoke();
    }

    #endregion

    #region Private
    /// <summary>
    /// Rebuilds the page for the mode whose radio button is checked, after the user agrees to drop
    /// the current points.
    /// </summary>
    private void SwitchGridMode()
    {
      parameterChangedService.BeginTransaction();
      try
      {
        if (!isCancelling && CheckForResettingData())
        {
          if (useManuallyProvidedPoints.Checked)
          {
            this.Mode = TransformEstimationMode.Manual;

            // Manual mode starts with one empty grid and activates the arrow tool with that grid's
            // point tool.
            this.SwitchSegments();
            this.roiManager.Clear();
            this.multiGrid.ClearGrids();
            this.CreateEmptyGrid();
            UpdateGridNames();
            arrowToolButton.Tag = (multiGrid.Grids[0] as ElementGrid).PointSelectionTool;
            arrowToolButton.PerformClick();
          }
          else if (useOffgridOrigin.Checked)
          {
            this.Mode = TransformEstimationMode.OffgridOrigin;
            this.SwitchSegments();
            originPanel.Enabled = false;
            // The segment is zeroed so ResetOrigin later treats it as unset; the origin panel
            // stays disabled until a successful Locate enables it.
            this.segment.Point1 = new PointF();
            this.segment.Point2 = new PointF();

            this.roiManager.Clear();
            this.multiGrid.ClearGrids();
            CreateEmptyGrid();
            UpdateGridNames();
            arrowToolButton.Tag = segmentEditingTool;
            roiSelectionToolButton.PerformClick();
          }
          else if (useLabeledGrid.Checked)
          {
            this.Mode = TransformEstimationMode.LabeledGrid;
            this.SwitchSegments();
            // Labeled mode gets one grid per element in the transform set, and the first grid of
            // the current element is shown.
            List<CalibrationElement> elements = elementsProvider.GetElements()
                .OfType<CalibrationElement>()
                .Where(e => e.InTransformSet).ToList();

            this.roiManager.Clear();
            this.multiGrid.ClearGrids();
            ElementGrid grid = null;
            multiGrid.SuspendDrawing();
            try
            {
              foreach (CalibrationElement element in elements)
              {
                ElementGrid newGrid = CreateGrid(element, null);
                if (element == selectionManager.CurrentElement && grid == null)
                {
                  grid = newGrid;
                }
              }
              UpdateGridNames();
              if (grid != null)
              {
                arrowToolButton.Tag = grid.PointSelectionTool;
                grid.Show();
              }
            }
            finally
            {
              multiGrid.ResumeDrawing();
            }
            arrowToolButton.PerformClick();
          }
          UpdateGridTip();
          isLocated = false;
        }
        else
        {
          // On refusal, reassigning the unchanged mode puts the radio buttons back; the
          // CheckedChanged calls this causes run while isCancelling is still true, so they do not
          // prompt again.
          this.Mode = this.mode;
        }
        this.multiGrid.UpdateLayout();
        canvas.Invalidate();
      }
      finally
      {
        parameterChangedService.EndTransaction();
      }
      // Raised after the transaction closes, so listeners see the rebuilt grids.
      pointListChangedService.NotifyEvent();
    }

    /// <summary>
    /// Sets which controls are visible, enabled and editable for the current mode.
    /// </summary>
    private void SwitchSegments()
    {
      invertYAxisCheckBox.Visible = this.UseLabeledGrid;
      originPanel.Visible = this.UseOffgridOrigin;
      panel2.Enabled = !this.UseUserProvidedPoints;

      if (UseOffgridOrigin)
      {
        // Offgrid mode sets both spacing values to 1 and makes spacing optional for the detector.
        parameters.CirclesCircleSpacing = 1;
        parameters.ChessWorldSquareSize = 1;
      }
      parameters.CanSpacingBeOptional = UseOffgridOrigin;
      radioButtonsPanel.Enabled = !this.UseUserProvidedPoints;
      segment.Hidden = true;
      segment.Selected = false;
      snapToCorner.Enabled = UseUserProvidedPoints;
      snapVectorToGrid.Enabled = UseOffgridOrigin;
      suppressDrawingWorldPoints = UseLabeledGrid || UseOffgridOrigin;
      multiGrid.AllowUserToAddRows = UseUserProvidedPoints;
      multiGrid.IsCreatingTabsAllowed = UseLabeledGrid && FilteredElementsCount() > 0;
      multiGrid.IsOnlyPartiallyEditable = UseLabeledGrid;
      multiGrid.IsReadonly = UseOffgridOrigin;
      roiSelectionToolButton.Enabled = UseLabeledGrid || UseOffgridOrigin;
    }

    /// <summary>
    /// No prompt is needed before SetParameters has run or while the selected grid is empty;
    /// otherwise the user must confirm the reset.
    /// </summary>
    private bool CheckForResettingData()
    {
      if (!initialized || multiGrid.SelectedGrid == null || multiGrid.SelectedGrid.IsEmpty)
        return true;
      bool result = ZENLEVIO.Forms.MessageBox.ShowCustom(new MessageBoxParameters()
      {
        Header = Translator.Tr("Are you sure to reset location data?"),
        Message = Translator.Tr("In order to keep all modes consistent, points locations and bounding rectangles " +
          "must be reset after changing this setting.") + " " +
          Translator.Tr("This will result in clearing image and world points coordinates as well as error values."),
        Buttons = MessageBoxButtons.OKCancel,
        Icon = MessageBoxIcon.Warning,
        CustomOKText = Translator.Tr("Reset data")
      }) == DialogResult.OK;
      // A refusal sets isCancelling for the revert in SwitchGridMode; consent marks the point list
      // as changed.
      isCancelling = !result;
      pointsListChanged = result;
      return result;
    }

    /// <summary>
    /// Without force, the defaults apply only while both ends are still at (0, 0), so a segment the
    /// user placed is kept.
    /// </summary>
    private void ResetOrigin(bool force = false)
    {
      if (force
          || segment.Point1 == new PointF() && segment.Point2 == new PointF())
      {
        segment.Point1 = defaultPoint1;
        segment.Point2 = defaultPoint2;
      }
    }

    
    /// <summary>
    /// Full-image rectangle, or 400 by 400 at the origin when the canvas has no image.
    /// </summary>
    private Rectangle CreateDefaultRectangle()
    {
      int width = this.canvas.Image?.Width ?? 400;
      int height = this.canvas.Image?.Height ?? 400;
      return new Rectangle(this.canvas)
      {
        X = 0,
        Y = 0,
        Width = width,
        Height = height,
      };
    }

    /// <summary>
    /// A saved bounding rectangle is reused when the saved grid has one; otherwise the full-image
    /// default is used. The rectangle joins the shared ROI manager and marks pending changes on
    /// every Changed event.
    /// </summary>
    private ElementGrid CreateGrid(
      IElement element,
      TransformEstimationGrid grid)
    {

      ElementGrid newGrid = new ElementGrid();
      newGrid.RemovalValidationRequested += g =>
      {
        if (g.Element == null)
          return false;
        return multiGrid.Grids.OfType<ElementGrid>().Count(ge => ge.Element == g.Element) > 1;
      };
      newGrid.Element = element;
      newGrid.PointsManager = new ShapesManager(canvas);
      newGrid.PointsManager.SuspendUndoChanges();
      multiGrid.CreateGrid(newGrid);
      if (grid is {BoundingRectangle: { }})
      {
        newGrid.RoiShape = grid.GetBoundingRectangleShape(canvas);
      }
      else
      {
        newGrid.RoiShape = CreateDefaultRectangle();
      }
      newGrid.RoiShape.Changed += MarkPendingRoiChanges;
      
      roiManager.AddShape(newGrid.RoiShape);

      // Points can be dragged only in manual mode; located grids are read-only on the canvas.
      bool allowMoving = Mode == TransformEstimationMode.Manual;
      newGrid.PointsModifier = new JointsModifier(canvas, newGrid.PointsManager) {AllowMoving = allowMoving};
      newGrid.PointSelectionTool = new NotDeletableModifierTool(canvas, newGrid.PointsManager, newGrid.PointsModifier);
      newGrid.PointSelectionTool.CursorChanged += (sender, args) => { canvas.Cursor = newGrid.PointSelectionTool.Cursor;};
      // Canvas selection is passed to the table as one flag per shape, in shape order, which works
      // because shape i belongs to row i.
      newGrid.PointsManager.SelectionChanged += (sender, args) =>
      {
        ShapesManager sm = sender as ShapesManager;
        if (sm != null)
        {
          var selectedList = sm.Shapes.Select(s => s.Selected).ToList();
          newGrid.SelectGridRows(selectedList);
        }
      };

      return newGrid;
    }

    /// <summary>
    /// Clears all bounding rectangles and, when the arrow button is checked, clicks it.
    /// </summary>
    void ResetShapesManagers()
    {
      roiManager.Clear();
      if (arrowToolButton.Checked)
      {
        arrowToolButton.PerformClick();
      }
    }

    /// <summary>
    /// Labeled mode locates all grids through one request; other modes locate only the selected
    /// tab.
    /// </summary>
    private LocateResult Locate(bool askUserAboutReplace)
    {
      int currentId = multiGrid.SelectedTabIndex;
      bool? result = false;
      if (this.UseLabeledGrid)
      {
        result = this.FindBoardRequested_Multigrid?.Invoke(askUserAboutReplace);
        if (result == null)
        {
          return LocateResult.Canceled;
        }
        // A located result counts as new points and drops any computed result.
        this.suppressDrawingWorldPoints = UseLabeledGrid || UseOffgridOrigin;
        pointsListChanged = true;
        isComputed = false;
      }
      else
      {
        result = this.FindBoardRequested?.Invoke(multiGrid.SelectedTabIndex, askUserAboutReplace);
        if (result == null)
        {
          return LocateResult.Canceled;
        }
        this.suppressDrawingWorldPoints = UseLabeledGrid || UseOffgridOrigin;
        pointsListChanged = true;
        isComputed = false;
        if (UseOffgridOrigin)
        {
          if (result == true)
          {
            // CalculateDefaultOrigin overwrites the segment, so the user's placement is saved and
            // restored; ResetOrigin then applies the defaults only when that placement was still
            // (0, 0) to (0, 0).
            PointF placedPoint1 = segment.Point1;
            PointF placedPoint2 = segment.Point2;
            CalculateDefaultOrigin(multiGrid.SelectedTabIndex);
            segment.Point1 = placedPoint1;
            segment.Point2 = placedPoint2;
            ResetOrigin();
            this.originPanel.Enabled = true;
            this.segment.Hidden = false;
          }
        }
      }

      // The selected tab is restored because the locate request may change it.
      this.isLocated = result == true;
      multiGrid.SelectedTabIndex = currentId;
      return result == true ? LocateResult.Found : LocateResult.NotFound;
    }

    /// <summary>
    /// Only a computed result turns into "not computed" with a notification; later calls do nothing
    /// until a new compute.
    /// </summary>
    private void ParametersChanged_IfNotComputed()
    {
      if (isComputed)
      {
        isComputed = false;
        parameterChangedService.NotifyEvent();
      }
    }

    #endregion

    /// <summary>
    /// Only a reset of the transform image set marks the points as not located, not computed and
    /// stale.
    /// </summary>
    public override void ResetModel(ImageSetType type)
    {
      if (type == ImageSetType.Transform)
      {
        isLocated = false;
        isComputed = false;
        pointsListChanged = true;
      }
    }

    #region Component Designer generated code

    private System.Windows.Forms.Panel bottomPanel;
    private System.Windows.Forms.Label selectedPointsLabel;
    private System.Windows.Forms.Panel boardPanel;
    /// <summary>
    /// Board detector settings; GetParameters copies them into TransformEstimationBoardDetector,
    /// and their change event reaches ParametersOnParametersChanged.
    /// </summary>
    private CalibrationParameters parameters;
    /// <summary>
    /// Holds the origin and X-axis boxes and the default link; only offgrid mode shows it.
    /// </summary>
    private System.Windows.Forms.Panel originPanel;
    private PointBox worldAxisBox;
    private System.Windows.Forms.Label axisLabel;
    private PointBox originBox;
    private System.Windows.Forms.Label originLabel;
    private System.Windows.Forms.Label referenceLabel;
    private System.Windows.Forms.Label findChessboardsLabel;
    private System.Windows.Forms.Button findChessboardsButton;
    private System.Windows.Forms.Panel panel1;
    private System.Windows.Forms.Label tipLabel;
    private System.Windows.Forms.RadioButton useCalibrationPoints;
    private System.Windows.Forms.RadioButton useManuallyProvidedPoints;
    private System.Windows.Forms.Panel radioButtonsPanel;
    private System.Windows.Forms.RadioButton useOffgridOrigin;
    private System.Windows.Forms.RadioButton useLabeledGrid;
    /// <summary>
    /// Holds the detector and origin panels; SwitchSegments disables it in manual mode.
    /// </summary>
    private System.Windows.Forms.Panel panel2;
    private System.Windows.Forms.LinkLabel resetLink;
    /// <summary>
    /// Read-only monospaced text where ShowErrors writes statistics and SetTransform appends the
    /// matrix.
    /// </summary>
    private System.Windows.Forms.TextBox statisticsText;
    private TallaRo.Data.Dialogs.CalibrationV2.Controls.MultiTabGridView multiGrid;
    private System.Windows.Forms.CheckBox invertYAxisCheckBox;
    /// <summary>
    /// Thickness in mm with two decimals; GetParameters casts it to float, and SetParameters casts
    /// the saved value back to decimal.
    /// </summary>
    private System.Windows.Forms.NumericUpDown boardThicknessNumeric;
    private System.Windows.Forms.Label boardThicknessLabel;
    private System.Windows.Forms.PictureBox boardThicknessImage;

    /// <summary>
    /// Builds and places the child controls. Only the manual and labeled radio buttons are wired to
    /// SwitchGridModeEvent; both start checked because they sit in different containers, and the
    /// offgrid button shares a panel with the labeled one.
    /// </summary>
    private void InitializeComponent()
    {
      this.bottomPanel = new System.Windows.Forms.Panel();
      this.tipLabel = new System.Windows.Forms.Label();
      this.panel1 = new System.Windows.Forms.Panel();
      this.multiGrid = new TallaRo.Data.Dialogs.CalibrationV2.Controls.MultiTabGridView();
      this.selectedPointsLabel = new System.Windows.Forms.Label();
      this.boardPanel = new System.Windows.Forms.Panel();
      this.findChessboardsButton = new System.Windows.Forms.Button();
      this.findChessboardsLabel = new System.Windows.Forms.Label();
      this.invertYAxisCheckBox = new System.Windows.Forms.CheckBox();
      this.boardThicknessNumeric = new System.Windows.Forms.NumericUpDown();
      this.boardThicknessLabel = new System.Windows.Forms.Label();
      this.boardThicknessImage = new System.Windows.Forms.PictureBox();
      this.parameters = new CalibrationParameters();
      this.originPanel = new System.Windows.Forms.Panel();
      this.worldAxisBox = new PointBox();
      this.axisLabel = new System.Windows.Forms.Label();
      this.originBox = new PointBox();
      this.originLabel = new System.Windows.Forms.Label();
      this.resetLink = new WelreVio.Controls.LinkLabel();
      this.referenceLabel = new System.Windows.Forms.Label();
      this.useManuallyProvidedPoints = new System.Windows.Forms.RadioButton();
      this.useCalibrationPoints = new System.Windows.Forms.RadioButton();
      this.radioButtonsPanel = new System.Windows.Forms.Panel();
      this.useOffgridOrigin = new System.Windows.Forms.RadioButton();
      this.useLabeledGrid = new System.Windows.Forms.RadioButton();
      this.panel2 = new System.Windows.Forms.Panel();
      this.statisticsText = new System.Windows.Forms.TextBox();
      this.panel.SuspendLayout();
      this.tabControl1.SuspendLayout();
      this.parametersPage.SuspendLayout();
      this.statisticsTab.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.rightcontainer)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.boardThicknessNumeric)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.boardThicknessImage)).BeginInit();
      this.rightcontainer.Panel2.SuspendLayout();
      this.rightcontainer.SuspendLayout();
      this.bottomPanel.SuspendLayout();
      this.panel1.SuspendLayout();
      this.boardPanel.SuspendLayout();
      this.originPanel.SuspendLayout();
      this.radioButtonsPanel.SuspendLayout();
      this.panel2.SuspendLayout();
      this.SuspendLayout();
      // 
      // panel
      // 
      this.panel.Controls.Add(this.bottomPanel);
      this.panel.Controls.SetChildIndex(this.canvas, 0);
      this.panel.Controls.SetChildIndex(this.bottomPanel, 0);
      // 
      // canvas
      // 
      this.canvas.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.canvas_MouseDoubleClick);
      // 
      // parametersPage
      // 
      this.parametersPage.Controls.Add(this.radioButtonsPanel);
      this.parametersPage.Controls.Add(this.useCalibrationPoints);
      this.parametersPage.Controls.Add(this.useManuallyProvidedPoints);
      this.parametersPage.Controls.Add(this.referenceLabel);
      this.parametersPage.Controls.Add(this.panel2);
      this.parametersPage.Controls.Add(this.boardThicknessNumeric);
      this.parametersPage.Controls.Add(this.boardThicknessLabel);
      this.parametersPage.Controls.Add(this.boardThicknessImage);
      this.parametersPage.Size = new System.Drawing.Size(238, 471);
      this.parametersPage.Controls.SetChildIndex(this.resetButton, 0);
      this.parametersPage.Controls.SetChildIndex(this.panel2, 0);
      this.parametersPage.Controls.SetChildIndex(this.referenceLabel, 0);
      this.parametersPage.Controls.SetChildIndex(this.generateButton, 0);
      this.parametersPage.Controls.SetChildIndex(this.useManuallyProvidedPoints, 0);
      this.parametersPage.Controls.SetChildIndex(this.useCalibrationPoints, 0);
      this.parametersPage.Controls.SetChildIndex(this.radioButtonsPanel, 0);
      this.parametersPage.Controls.SetChildIndex(this.boardThicknessNumeric, 0);
      this.parametersPage.Controls.SetChildIndex(this.boardThicknessLabel, 0);
      this.parametersPage.Controls.SetChildIndex(this.boardThicknessImage, 0);
      // 
      // statisticsTab
      // 
      this.statisticsTab.Controls.Add(this.statisticsText);
      this.statisticsTab.Size = new System.Drawing.Size(238, 471);
      // 
      // generateButton
      // 
      this.generateButton.TabIndex = 0;
      // 
      // resetButton
      // 
      this.resetButton.TabIndex = 1;
      // 
      // bottomPanel
      // 
      this.bottomPanel.Controls.Add(this.tipLabel);
      this.bottomPanel.Controls.Add(this.panel1);
      this.bottomPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
      this.bottomPanel.Location = new System.Drawing.Point(0, 583);
      this.bottomPanel.Name = "bottomPanel";
      this.bottomPanel.Size = new System.Drawing.Size(856, 166);
      this.bottomPanel.TabIndex = 0;
      // 
      // tipLabel
      // 
      this.tipLabel.Dock = System.Windows.Forms.DockStyle.Fill;
      this.tipLabel.Location = new System.Drawing.Point(612, 0);
      this.tipLabel.Name = "tipLabel";
      this.tipLabel.Padding = new System.Windows.Forms.Padding(5, 20, 5, 20);
      this.tipLabel.Size = new System.Drawing.Size(244, 166);
      this.tipLabel.TabIndex = 0;
      // 
      // panel1
      // 
      this.panel1.Controls.Add(this.multiGrid);
      this.panel1.Controls.Add(this.selectedPointsLabel);
      this.panel1.Dock = System.Windows.Forms.DockStyle.Left;
      this.panel1.Location = new System.Drawing.Point(0, 0);
      this.panel1.Name = "panel1";
      this.panel1.Size = new System.Drawing.Size(612, 166);
      this.panel1.TabIndex = 1;
      // 
      // multiGrid
      // 
      this.multiGrid.AllowUserToAddRows = true;
      this.multiGrid.IsCreatingTabsAllowed = false;
      this.multiGrid.IsOnlyPartiallyEditable = false;
      this.multiGrid.IsReadonly = false;
      this.multiGrid.Location = new System.Drawing.Point(3, 20);
      this.multiGrid.Name = "multiGrid";
      this.multiGrid.Size = new System.Drawing.Size(602, 140);
      this.multiGrid.TabIndex = 0;
      // 
      // selectedPointsLabel
      // 
      this.selectedPointsLabel.AutoSize = true;
      this.selectedPointsLabel.Location = new System.Drawing.Point(27, 3);
      this.selectedPointsLabel.Name = "selectedPointsLabel";
      this.selectedPointsLabel.Size = new System.Drawing.Size(84, 13);
      this.selectedPointsLabel.TabIndex = 0;
      this.selectedPointsLabel.Text = "Selected Points:";
      // 
      // boardPanel
      // 
      this.boardPanel.Controls.Add(this.findChessboardsButton);
      this.boardPanel.Controls.Add(this.findChessboardsLabel);
      this.boardPanel.Controls.Add(this.invertYAxisCheckBox);
      this.boardPanel.Controls.Add(this.parameters);
      this.boardPanel.Location = new System.Drawing.Point(0, 5);
      this.boardPanel.Name = "boardPanel";
      this.boardPanel.Size = new System.Drawing.Size(222, 223);
      this.boardPanel.TabIndex = 5;
      // 
      // findChessboardsButton
      // 
      this.findChessboardsButton.Location = new System.Drawing.Point(118, 160);
      this.findChessboardsButton.Name = "findChessboardsButton";
      this.findChessboardsButton.Size = new System.Drawing.Size(100, 23);
      this.findChessboardsButton.TabIndex = 2;
      this.findChessboardsButton.Text = "Locate...";
      this.findChessboardsButton.UseVisualStyleBackColor = true;
      this.findChessboardsButton.Click += new System.EventHandler(this.findChessboards_Click);
      // 
      // findChessboardsLabel
      // 
      this.findChessboardsLabel.AutoSize = true;
      this.findChessboardsLabel.Location = new System.Drawing.Point(12, 8);
      this.findChessboardsLabel.Name = "findChessboardsLabel";
      this.findChessboardsLabel.Size = new System.Drawing.Size(164, 13);
      this.findChessboardsLabel.TabIndex = 0;
      this.findChessboardsLabel.Text = "Find points using clibration board:";
      // 
      // invertYAxisCheckBox
      // 
      this.invertYAxisCheckBox.AutoSize = false;
      this.invertYAxisCheckBox.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
      this.invertYAxisCheckBox.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
      this.invertYAxisCheckBox.Location = new System.Drawing.Point(56, 188);
      this.invertYAxisCheckBox.Name = "invertYAxisCheckBox";
      this.invertYAxisCheckBox.Size = new System.Drawing.Size(162, 17);
      this.invertYAxisCheckBox.TabIndex = 3;
      this.invertYAxisCheckBox.Text = "Invert world Y axis";
      this.invertYAxisCheckBox.Visible = false;
      this.invertYAxisCheckBox.CheckedChanged += new System.EventHandler(this.invertYAxisCheckBox_CheckedChanged);
      // 
      // boardThicknessNumeric
      // 
      this.boardThicknessNumeric.AutoSize = false;
      this.boardThicknessNumeric.Location = new System.Drawing.Point(147, 380);
      this.boardThicknessNumeric.Name = "boardThickness";
      this.boardThicknessNumeric.Size = new System.Drawing.Size(78, 22);
      this.boardThicknessNumeric.TabIndex = 3;
      this.boardThicknessNumeric.ValueChanged += new System.EventHandler(this.BoardThicknessNumeric_ValueChanged);
      this.boardThicknessNumeric.Minimum = new decimal(new int[] { -1, -1, -1, -2147483648 });
      this.boardThicknessNumeric.Increment = new decimal(new int[] { 1, 0, 0, 131072 });
      this.boardThicknessNumeric.DecimalPlaces = 2;
      // 
      // boardThicknessLabel
      // 
      this.boardThicknessLabel.AutoSize = false;
      this.boardThicknessLabel.Location = new System.Drawing.Point(4, 377);
      this.boardThicknessLabel.Name = "boardThickness";
      this.boardThicknessLabel.Size = new System.Drawing.Size(121, 22);
      this.boardThicknessLabel.TabIndex = 3;
      this.boardThicknessLabel.Text = "Grid Thickness [mm]:";
      this.boardThicknessLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
      // 
      // boardThicknessImage
      // 
      this.boardThicknessImage.Image = Resources.help_16px;
      this.boardThicknessImage.Location = new System.Drawing.Point(125, 380);
      this.boardThicknessImage.MinimumSize = new System.Drawing.Size(16, 16);
      this.boardThicknessImage.Name = "boardThicknessImage";
      this.boardThicknessImage.Padding = new System.Windows.Forms.Padding(3);
      this.boardThicknessImage.Size = new System.Drawing.Size(16, 16);
      this.boardThicknessImage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
      this.boardThicknessImage.TabIndex = 11;
      this.boardThicknessImage.TabStop = false;
      this.boardThicknessImage.Visible = true;
      // 
      // parameters
      // 
      this.parameters.Location = new System.Drawing.Point(-1, 23);
      this.parameters.Name = "parameters";
      this.parameters.Size = new System.Drawing.Size(224, 170);
      this.parameters.TabIndex = 1;
      // 
      // originPanel
      // 
      this.originPanel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
      this.originPanel.Controls.Add(this.worldAxisBox);
      this.originPanel.Controls.Add(this.axisLabel);
      this.originPanel.Controls.Add(this.originBox);
      this.originPanel.Controls.Add(this.originLabel);
      this.originPanel.Controls.Add(this.resetLink);
      this.originPanel.Enabled = false;
      this.originPanel.Location = new System.Drawing.Point(0, 188);
      this.originPanel.Name = "originPanel";
      this.originPanel.Size = new System.Drawing.Size(230, 80);
      this.originPanel.TabIndex = 6;
      this.originPanel.Visible = false;
      // 
      // worldAxisBox
      // 
      this.worldAxisBox.Location = new System.Drawing.Point(120, 36);
      this.worldAxisBox.Name = "worldAxisBox";
      this.worldAxisBox.Size = new System.Drawing.Size(98, 20);
      this.worldAxisBox.TabIndex = 3;
      this.worldAxisBox.Text = "(0.0, 0.0)";
      // 
      // axisLabel
      // 
      this.axisLabel.Location = new System.Drawing.Point(19, 39);
      this.axisLabel.Name = "axisLabel";
      this.axisLabel.Size = new System.Drawing.Size(95, 13);
      this.axisLabel.TabIndex = 2;
      this.axisLabel.Text = "X axis Point:";
      this.axisLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
      // 
      // originBox
      // 
      this.originBox.Location = new System.Drawing.Point(120, 10);
      this.originBox.Name = "originBox";
      this.originBox.Size = new System.Drawing.Size(98, 20);
      this.originBox.TabIndex = 1;
      this.originBox.Text = "(0.0, 0.0)";
      // 
      // originLabel
      // 
      this.originLabel.Location = new System.Drawing.Point(37, 13);
      this.originLabel.Name = "originLabel";
      this.originLabel.Size = new System.Drawing.Size(77, 13);
      this.originLabel.TabIndex = 0;
      this.originLabel.Text = "Origin:";
      this.originLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
      // 
      // resetLink
      // 
      this.resetLink.Location = new System.Drawing.Point(40, 59);
      this.resetLink.Name = "resetLink";
      this.resetLink.Size = new System.Drawing.Size(178, 13);
      this.resetLink.TabIndex = 4;
      this.resetLink.TabStop = true;
      this.resetLink.Text = "Set default";
      this.resetLink.TextAlign = System.Drawing.ContentAlignment.TopRight;
      this.resetLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.resetLink_LinkClicked);
      // 
      // referenceLabel
      // 
      this.referenceLabel.AutoSize = true;
      this.referenceLabel.Location = new System.Drawing.Point(14, 12);
      this.referenceLabel.Name = "referenceLabel";
      this.referenceLabel.Size = new System.Drawing.Size(116, 13);
      this.referenceLabel.TabIndex = 0;
      this.referenceLabel.Text = "World Plane reference:";
      // 
      // useManuallyProvidedPoints
      // 
      this.useManuallyProvidedPoints.AutoSize = true;
      this.useManuallyProvidedPoints.Checked = true;
      this.useManuallyProvidedPoints.Location = new System.Drawing.Point(23, 32);
      this.useManuallyProvidedPoints.Name = "useManuallyProvidedPoints";
      this.useManuallyProvidedPoints.Size = new System.Drawing.Size(125, 17);
      this.useManuallyProvidedPoints.TabIndex = 1;
      this.useManuallyProvidedPoints.TabStop = true;
      this.useManuallyProvidedPoints.Text = "Enter points manually";
      this.useManuallyProvidedPoints.UseVisualStyleBackColor = true;
      this.useManuallyProvidedPoints.CheckedChanged += new System.EventHandler(this.SwitchGridModeEvent);
      // 
      // useCalibrationPoints
      // 
      this.useCalibrationPoints.AutoSize = true;
      this.useCalibrationPoints.Location = new System.Drawing.Point(23, 56);
      this.useCalibrationPoints.Name = "useCalibrationPoints";
      this.useCalibrationPoints.Size = new System.Drawing.Size(94, 17);
      this.useCalibrationPoints.TabIndex = 2;
      this.useCalibrationPoints.Text = "Calibration grid";
      this.useCalibrationPoints.UseVisualStyleBackColor = true;
      // 
      // radioButtonsPanel
      // 
      this.radioButtonsPanel.Controls.Add(this.useOffgridOrigin);
      this.radioButtonsPanel.Controls.Add(this.useLabeledGrid);
      this.radioButtonsPanel.Enabled = false;
      this.radioButtonsPanel.Location = new System.Drawing.Point(23, 74);
      this.radioButtonsPanel.Name = "radioButtonsPanel";
      this.radioButtonsPanel.Size = new System.Drawing.Size(107, 38);
      this.radioButtonsPanel.TabIndex = 6;
      // 
      // useOffgridOrigin
      // 
      this.useOffgridOrigin.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
      this.useOffgridOrigin.AutoSize = true;
      this.useOffgridOrigin.Location = new System.Drawing.Point(21, 20);
      this.useOffgridOrigin.Name = "useOffgridOrigin";
      this.useOffgridOrigin.Size = new System.Drawing.Size(86, 17);
      this.useOffgridOrigin.TabIndex = 3;
      this.useOffgridOrigin.Text = "Offgrid Origin";
      this.useOffgridOrigin.UseVisualStyleBackColor = true;
      // 
      // useLabeledGrid
      // 
      this.useLabeledGrid.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
      this.useLabeledGrid.AutoSize = true;
      this.useLabeledGrid.Checked = true;
      this.useLabeledGrid.Location = new System.Drawing.Point(21, 0);
      this.useLabeledGrid.Name = "useLabeledGrid";
      this.useLabeledGrid.Size = new System.Drawing.Size(85, 17);
      this.useLabeledGrid.TabIndex = 3;
      this.useLabeledGrid.Text = "Labeled Grid";
      this.useLabeledGrid.UseVisualStyleBackColor = true;
      this.useLabeledGrid.CheckedChanged += new System.EventHandler(this.SwitchGridModeEvent);
      // 
      // panel2
      // 
      this.panel2.Controls.Add(this.originPanel);
      this.panel2.Controls.Add(this.boardPanel);
      this.panel2.Enabled = false;
      this.panel2.Location = new System.Drawing.Point(8, 109);
      this.panel2.Name = "panel2";
      this.panel2.Size = new System.Drawing.Size(221, 265);
      this.panel2.TabIndex = 3;
      // 
      // statisticsText
      // 
      this.statisticsText.Dock = System.Windows.Forms.DockStyle.Fill;
      this.statisticsText.Font = new System.Drawing.Font("Consolas", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
      this.statisticsText.Location = new System.Drawing.Point(3, 3);
      this.statisticsText.Multiline = true;
      this.statisticsText.Name = "statisticsText";
      this.statisticsText.ReadOnly = true;
      this.statisticsText.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
      this.statisticsText.Size = new System.Drawing.Size(242, 449);
      this.statisticsText.TabIndex = 1;
      // 
      // WorldTransformPage
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.Name = "WorldTransformPage";
      this.panel.ResumeLayout(false);
      this.tabControl1.ResumeLayout(false);
      this.parametersPage.ResumeLayout(false);
      this.parametersPage.PerformLayout();
      this.statisticsTab.ResumeLayout(false);
      this.statisticsTab.PerformLayout();
      this.rightcontainer.Panel2.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.rightcontainer)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.boardThicknessNumeric)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.boardThicknessImage)).EndInit();
      this.rightcontainer.ResumeLayout(false);
      this.bottomPanel.ResumeLayout(false);
      this.panel1.ResumeLayout(false);
      this.panel1.PerformLayout();
      this.boardPanel.ResumeLayout(false);
      this.boardPanel.PerformLayout();
      this.originPanel.ResumeLayout(false);
      this.originPanel.PerformLayout();
      this.radioButtonsPanel.ResumeLayout(false);
      this.radioButtonsPanel.PerformLayout();
      this.panel2.ResumeLayout(false);
      this.ResumeLayout(false);
    }

    #endregion
  }
}
