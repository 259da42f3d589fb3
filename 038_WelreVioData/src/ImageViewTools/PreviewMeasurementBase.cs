using WelreVio.Program;
using Garmetra;
using ZENLEVIO.Common;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
namespace WelreVio.Data.ImageViewTools
{
  /// <summary>
  /// Base for click-to-measure preview tools. Each view keeps its own points, but the drag and edit
  /// flags are shared, so only one view can be edited at a time.
  /// </summary>
  internal abstract class PreviewMeasurementBase : ImageViewBasePanTool, IDataViewMeasurementTool, IDataViewManualTool, IDataViewSelectableTool, IDataViewTool, IDataViewStateTool
  {
        /// <summary>
        /// Per-view point buffer. Points has a fixed length of maxPointCount, and only the first
        /// PointCount entries are valid.
        /// </summary>
        protected class DataViewStateObject
        {
            /// <summary>
            /// The image view this object is attached to.
            /// </summary>
            public IDataView View { get; private set; }

            /// <summary>
            /// Array of points.
            /// </summary>
            public PointF[] Points { get; private set; }

            /// <summary>
            /// Gets or sets the point count.
            /// </summary>
            /// <value>
            /// The point count.
            /// </value>
            public int PointCount { get; set; }

            public DataViewStateObject(IDataView view, int maxPointCount)
            {
                View = view;
                Points = new PointF[maxPointCount];
                PointCount = 0;
            }
        }

    private const int crossSize = 10;
    protected Pen linePen;
    protected Pen dashedPen;
    protected Pen lineBackgroundPen;
    protected Pen dashedBackgroundPen;

    /// <summary>
    /// The maximum point count of the measurement.
    /// </summary>
    private readonly int maxPointCount;

    /// <summary>
    /// Are we currently editing the path?
    /// </summary>
    private bool editingPath;

    /// <summary>
    /// The point being dragged.
    /// </summary>
    private int draggingPoint = -1;

    /// <summary>
    /// Offset between the cursor and the dragged point.
    /// </summary>
    private Point draggingOffset;

    /// <summary>
    /// Where was the dragging point before dragging?
    /// </summary>
    private PointF draggingPointPrevPos;

    /// <summary>
    /// The invalidation rectangle.
    /// </summary>
    private Rectangle invalidationRectangle = Rectangle.Empty;

    /// <summary>
    /// Stores view-specific state information for this tool.
    /// </summary>
    private Dictionary<IDataView, DataViewStateObject> viewStates = new Dictionary<IDataView, DataViewStateObject>();

    protected const int paintRectangleMargin = 3;

    /// <summary>
    /// Returns the measured values for the view. Callers read only element 0, so the array must
    /// never be empty.
    /// </summary>
    protected abstract decimal[] GetValues(IDataView view);

    protected PreviewMeasurementBase(int maxPoints)
    {
      maxPointCount = maxPoints;

      // Two passes are drawn: a thick half-transparent black pen first, then a thin white pen on
      // top, so lines stay visible on both light and dark images.
      linePen = new Pen(Color.FromArgb(255, 255, 255, 255), 1.0f);
      dashedPen = new Pen(Color.FromArgb(192, 255, 255, 255), 1.0f);
      dashedPen.DashPattern = new float[] { 3, 3 };

      lineBackgroundPen = new Pen(Color.FromArgb(128, 0, 0, 0), 3);
      dashedBackgroundPen = new Pen(Color.FromArgb(128, 0, 0, 0), 2);

      Cursor = Cursors.Cross;
    }

    #region DataViewStateObject

    protected virtual DataViewStateObject CreateViewStateObject(IDataView view)
    {
      return new DataViewStateObject(view, maxPointCount);
    }

    /// <summary>
    /// Gets the view state for given view.
    /// </summary>
    /// <param name="view">The view.</param>
    /// <returns></returns>
    protected DataViewStateObject GetViewState(IDataView view)
    {
      DataViewStateObject state;
      // Creates the state on first use, so any view that is painted or clicked gets a buffer
      // without needing to be registered.
      if (!viewStates.TryGetValue(view, out state))
      {
        state = CreateViewStateObject(view);
        viewStates.Add(view, state);
      }
      return state;
    }

    public void RemoveViewState(IDataView view)
    {
      DataViewStateObject state;
      if (viewStates.TryGetValue(view, out state))
      {
        if (state is IDisposable)
          ((IDisposable)state).Dispose();
        viewStates.Remove(view);
      }
    }

    #endregion

    #region Dispose

    /// <summary>
    /// Releases unmanaged and - optionally - managed resources.
    /// </summary>
    /// <param name="disposing">
    /// <c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.
    /// </param>
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        // State objects are disposed only if a subclass made them IDisposable; the base class
        // never does.
        foreach (var pair in viewStates.Values)
        {
          if (pair is IDisposable)
            ((IDisposable)pair).Dispose();
        }
        viewStates.Clear();

        if (linePen != null)
        {
          linePen.Dispose();
          linePen = null;
        }
        if (dashedPen != null)
        {
          dashedPen.Dispose();
          dashedPen = null;
        }
        if (lineBackgroundPen != null)
        {
          lineBackgroundPen.Dispose();
          lineBackgroundPen = null;
        }
        if (dashedBackgroundPen != null)
        {
          dashedBackgroundPen.Dispose();
          dashedBackgroundPen = null;
        }
      }
      base.Dispose(disposing);
    }

    #endregion

    #region Tool interface implementation

    #region Mouse events

    /// <summary>
    /// Mouse button pressed.
    /// </summary>
    /// <param name="sender">
    /// The tool owner.
    /// </param>
    /// <param name="e">
    /// Mouse event parameters.
    /// </param>
    public override void MouseDown(IDataView sender, MouseEventArgs e)
    {
      if (e.Button == MouseButtons.Left)
      {
        ImageView imgView = sender as ImageView;
        if (imgView == null)
          return;

        // Invalidates the old area before the points change, so the previous drawing is erased.
        InvalidateMeasurement(imgView);

        DataViewStateObject viewState = GetViewState(sender);

        draggingPoint = -1;
        for (int i = 0; i < viewState.PointCount; i++)
        {
          // Hit test in control space, so the grab area stays plus or minus crossSize pixels at
          // any zoom. The lowest index wins when crosses overlap.
          Vector2D offset = new Vector2D(imgView.PointToControlSpace(viewState.Points[i]), e.Location);
          if (Math.Abs(offset.X) <= crossSize && Math.Abs(offset.Y) <= crossSize)
          {
            editingPath = true;
            draggingPoint = i;
            // Keeps the cursor-to-point offset so the point does not jump under the cursor while
            // it is dragged.
            draggingOffset = new Point((int)offset.X, (int)offset.Y);
            draggingPointPrevPos = viewState.Points[i];
            return;
          }
        }
        // A click after the measurement is complete starts a new one from scratch.
        if (viewState.PointCount >= maxPointCount)
          viewState.PointCount = 0;

        viewState.Points[viewState.PointCount++] = imgView.PointToImageSpace(e.Location);

        // add second dragging point at the same location, in order to have latest point dragging
        if (viewState.PointCount == 1 && viewState.PointCount < maxPointCount)
        {
          viewState.Points[1] = viewState.Points[0];
          viewState.PointCount = 2;
        }

        editingPath = true;

        return;
      }
      base.MouseDown(sender, e);
    }

    /// <summary>
    /// Mouse cursor moved.
    /// </summary>
    /// <param name="sender">
    /// The tool owner.
    /// </param>
    /// <param name="e">
    /// Mouse event parameters.
    /// </param>
    public override void MouseMove(IDataView sender, MouseEventArgs e)
    {
      if (e.Button == MouseButtons.Left && editingPath)
      {
        ImageView imgView = sender as ImageView;
        if (imgView == null)
          return;

        DataViewStateObject viewState = GetViewState(sender);

        if (draggingPoint > -1)
        {
          viewState.Points[draggingPoint] = imgView.PointToImageSpace(
            new Point(e.X - draggingOffset.X, e.Y - draggingOffset.Y));

          if ((Control.ModifierKeys & Keys.Control) != 0)
            SnapPoint(draggingPoint, viewState);
        }
        else
        {
          // Without a hit point, the last point added follows the cursor as the rubber-band end.
          if (viewState.PointCount <= maxPointCount && viewState.PointCount > 0)
          {
            viewState.Points[viewState.PointCount - 1] = imgView.PointToImageSpace(e.Location);
            if ((Control.ModifierKeys & Keys.Control) != 0)
              SnapPoint(viewState.PointCount - 1, viewState);
          }
        }

        InvalidateMeasurement(imgView);
        return;
      }
      base.MouseMove(sender, e);
    }

    /// <summary>
    /// Mouse button released.
    /// </summary>
    /// <param name="sender">
    /// The tool owner.
    /// </param>
    /// <param name="e">
    /// Mouse event parameters.
    /// </param>
    public override void MouseUp(IDataView sender, MouseEventArgs e)
    {
      if (e.Button == MouseButtons.Left)
      {
        // stop editing
        if (editingPath)
        {
          ImageView imgView = sender as ImageView;
          if (imgView == null)
            return;

          DataViewStateObject viewState = GetViewState(sender);

          // Applies the release position, including any Ctrl snap, before the path is tested or
          // finished.
          MouseMove(sender, e);

          // take the same point - clear the path
          if (draggingPoint == -1 && viewState.PointCount == 2)
          {
            Point p1 = imgView.PointToControlSpace(viewState.Points[0]);
            Point p2 = imgView.PointToControlSpace(viewState.Points[1]);
            if (p1.X == p2.X && p1.Y == p2.Y)
            {
              viewState.PointCount = 0;
              editingPath = false;
              return;
            }
          }

          draggingPoint = -1;
          editingPath = false;

          // OnMeasurementFinished runs only once all points exist. Releasing mid-path keeps
          // editing off until the next click.
          if (viewState.PointCount == maxPointCount)
          {
            // all needed points has been entered
            OnMeasurementFinished(imgView);
          }
        }
      }
      else
      {
        base.MouseUp(sender, e);
        // The base pan tool may change the cursor, so it is set back to the cross after other
        // buttons.
        Cursor = Cursors.Cross;
      }
    }

    /// <summary>
    /// Pointer goes outside the control.
    /// </summary>
    /// <param name="sender">
    /// The tool owner.
    /// </param>
    /// <param name="e">
    /// Event arguments.
    /// </param>
    public override void MouseLost(IDataView sender, EventArgs e)
    {
      ImageView imgView = sender as ImageView;
      // Leaving the control cancels any edit in progress, just as Escape does.
      if (imgView != null)
        CancelOperation(imgView);

      base.MouseLost(sender, e);
      Cursor = Cursors.Cross;
    }

    /// <summary>
    /// Key pressed.
    /// </summary>
    /// <param name="sender">The view.</param>
    /// <param name="keyData">Key data.</param>
    public override void KeyDown(IDataView sender, KeyEventArgs keyData)
    {
      if (keyData.KeyCode == Keys.Escape && editingPath)
      {
        ImageView imgView = sender as ImageView;
        if (imgView != null)
        {
          // interrupt drawing
          CancelOperation(imgView);
          keyData.Handled = true;
          return;
        }
      }
      base.KeyDown(sender, keyData);
    }

    /// <summary>
    /// Cancels operation.
    /// </summary>
    /// <param name="view"></param>
    private void CancelOperation(ImageView view)
    {
      // cancel any operation
      if (editingPath)
      {
        DataViewStateObject viewState = GetViewState(view);

        // While drawing, the last point is the one following the cursor, so it is dropped. With 2
        // or fewer points, nothing useful would be left, so everything is cleared.
        if (draggingPoint < 0)
        {
          // only drawing was editing
          if (viewState.PointCount > 2)
            viewState.PointCount -= 1; // delete the moving point
          else
            viewState.PointCount = 0;
        }
        else
        {
          // reset dragging point position
          viewState.Points[draggingPoint] = draggingPointPrevPos;
        }

        InvalidateMeasurement(view);
        draggingPoint = -1;
        editingPath = false;
      }
    }

    #endregion

    /// <summary>
    /// With Ctrl held, snaps the point at index to a neighbour. A lone point only rounds to whole
    /// pixels. A middle point takes whichever of its two neighbour snaps moves it less.
    /// </summary>
    protected virtual void SnapPoint(int index, DataViewStateObject viewState)
    {
      if (viewState.PointCount < 2)
      {
        viewState.Points[index].X = (float)Math.Round(viewState.Points[index].X);
        viewState.Points[index].Y = (float)Math.Round(viewState.Points[index].Y);
      }
      else if (index == 0)
      {
        viewState.Points[0] = FindSnapPoint(viewState.Points[0], viewState.Points[1]);
      }
      else if (index == viewState.PointCount - 1)
      {
        viewState.Points[index] = FindSnapPoint(viewState.Points[index], viewState.Points[index - 1]);
      }
      else
      {
        PointF p1 = FindSnapPoint(viewState.Points[index], viewState.Points[index + 1]);
        PointF p2 = FindSnapPoint(viewState.Points[index], viewState.Points[index - 1]);

        double dist1 = Math.Pow(p1.X - viewState.Points[index].X, 2) + Math.Pow(p1.Y - viewState.Points[index].Y, 2);
        double dist2 = Math.Pow(p2.X - viewState.Points[index].X, 2) + Math.Pow(p2.Y - viewState.Points[index].Y, 2);

        viewState.Points[index] = dist1 < dist2 ? p1 : p2;
      }
    }

    /// <summary>
    /// Snaps point to horizontal, vertical or 45 degrees relative to relative. Example: relative
    /// (0,0), point (10,3) gives (10,0) since 3*2&lt;=10. Point (10,7) gives (10,10), the diagonal
    /// at the larger extent.
    /// </summary>
    protected virtual PointF FindSnapPoint(PointF point, PointF relative)
    {
      float dx = Math.Abs(relative.X - point.X);
      float dy = Math.Abs(relative.Y - point.Y);
      // Already on an axis; snapping would not move the point.
      if (dx == 0 || dy == 0)
        return point; // no snapping needed

      if (dx * 2 <= dy)
        return new PointF(relative.X, point.Y); // up or down
      if (dy * 2 <= dx)
        return new PointF(point.X, relative.Y); // left or right
      if (dx > dy)
        return new PointF(point.X, relative.Y + Math.Sign(point.Y - relative.Y) * dx); // half x, all y
      return new PointF(relative.X + Math.Sign(point.X - relative.X) * dy, point.Y); // all x, half y
    }

    #endregion

    #region Drawing functions

    public virtual void InvalidateMeasurement(ImageView view)
    {
      if (view == null || view.IsInErrorState)
        return;

      // Coordinates far outside the view can overflow the rectangle maths. The repaint is then
      // skipped rather than failing the mouse handler.
      try
      {
        view.Invalidate(GetInvalidationRectangle(view), false);
      }
      catch (OverflowException)
      {
      }
    }

    protected virtual void OnMeasurementFinished(ImageView view)
    {
    }

    /// <summary>
    /// Get the measurement area that needs to be invalidated.
    /// </summary>
    /// <param name="view">
    /// View that owns this measurement.
    /// </param>
    /// <returns>
    /// Rectangle defining the area that needs to be repainted after the measurement has changed.
    /// </returns>
    public Rectangle GetInvalidationRectangle(ImageView view)
    {
      DataViewStateObject viewState = GetViewState(view);
      if (viewState.PointCount < 1)
        return invalidationRectangle;

      // Union with the last painted area, so the old position is cleared as well as the new one
      // drawn.
      return Rectangle.Union(invalidationRectangle, CalcPaintRectangle(view, viewState));
    }

    protected virtual Rectangle CalcPaintRectangle(ImageView view, DataViewStateObject viewState)
    {
      Point p;

      // Caller must ensure PointCount is at least 1; Points[0] is read here without a check.
      p = view.PointToControlSpace(viewState.Points[0]);
      int xMax = p.X;
      int xMin = p.X;
      int yMax = p.Y;
      int yMin = p.Y;

      for (int i = 1; i < viewState.PointCount; i++)
      {
        p = view.PointToControlSpace(viewState.Points[i]);

        // Else-if works because min and max start at the same first point, so no single point can
        // set both.
        if (p.X > xMax)
          xMax = p.X;
        else if (p.X < xMin)
          xMin = p.X;

        if (p.Y > yMax)
          yMax = p.Y;
        else if (p.Y < yMin)
          yMin = p.Y;
      }

      // make the regions larger
      xMin -= crossSize + paintRectangleMargin;
      xMax += crossSize + paintRectangleMargin;
      yMin -= crossSize + paintRectangleMargin;
      yMax += crossSize + paintRectangleMargin;

      return Rectangle.FromLTRB(xMin, yMin, xMax, yMax);
    }

    /// <summary>
    /// Draw tool - called after drawing an image.
    /// </summary>
    /// <param name="sender">
    /// Tool owner.
    /// </param>
    /// <param name="g">
    /// Graphics object to be drawn on.
    /// </param>
    public override void Paint(IDataView sender, Graphics g)
    {
      ImageView imgView = sender as ImageView;
      if (imgView == null)
        return;

      DataViewStateObject viewState = GetViewState(sender);

      if (viewState.PointCount == 0)
      {
        // No points means nothing is drawn, so the next invalidation needs no old area.
        invalidationRectangle = Rectangle.Empty;
        return;
      }

      // Saves the graphics state so the antialias setting does not reach the view's later drawing.
      GraphicsState origGraphicsState = g.Save();
      g.SmoothingMode = SmoothingMode.AntiAlias;

      DrawPreview(g, imgView, lineBackgroundPen, dashedBackgroundPen, viewState);
      DrawPreview(g, imgView, linePen, dashedPen, viewState);

      g.Restore(origGraphicsState);

      // Remembers the painted area so the next invalidation can erase it.
      invalidationRectangle = CalcPaintRectangle(imgView, viewState);
    }

    protected virtual void DrawPreview(Graphics g, ImageView view, Pen pen, Pen dashedPen, DataViewStateObject viewState)
    {
      if (viewState.PointCount > 0)
      {
        Point p = view.PointToControlSpace(viewState.Points[0]);
        DrawCross(g, p, pen);

        for (int i = 1; i < viewState.PointCount; i++)
        {
          Point p1 = view.PointToControlSpace(viewState.Points[i]);
          g.DrawLine(pen, p, p1);
          DrawCross(g, p1, pen);

          p = p1;
        }
      }
    }

    protected void DrawCross(Graphics g, Point p, Pen pen)
    {
      g.DrawLine(pen, p.X - crossSize, p.Y, p.X + crossSize, p.Y);
      g.DrawLine(pen, p.X, p.Y - crossSize, p.X, p.Y + crossSize);
    }

    #endregion
  }
}
