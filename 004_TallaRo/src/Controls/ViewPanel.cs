using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using TallaRo.Data;
using TallaRo.Data.Dialogs;
using TallaRo.Data.Dialogs.Tools;
using WelreVio.Data;
using ZENLEVIO.Common;
using ZoomDirection = TallaRo.Data.Dialogs.ZoomDirection;

namespace TallaRo.Controls
{
    /// <summary>
    /// Editing canvas of the data dialogs: shows a background image and region layers under a zoom
    /// and pan view, feeds mouse and key input to the current tool, and keeps the undo history of
    /// its layers. Shape space is image pixels; Center is the shape point shown at the middle of
    /// the control.
    /// </summary>
    public class ViewPanel : UserControl, IDisplay
    {
        private BravaRex.Image image;
        private Bitmap imageBitmap;
        private PostProcessingMethod postProcessingMethod = PostProcessingMethod.None;
        private float scale = 1f;
        private PointF center;
        private ITool currentTool;
        private CoordinateSystemResource coordinateSystem = CoordinateSystemResource.GetAbsoluteSystem();
        private readonly AdditionalCoordinateSystem additionalCoordinateSystem = new AdditionalCoordinateSystem();
        private readonly List<RegionShape> layers = new List<RegionShape>();
        private readonly List<RegionShape> undoableLayers = new List<RegionShape>();
        private RegionShape currentLayer;
        private Size regionFrameSize;
        private string backgroundInfo;

        /// <summary>
        /// Undo history: each entry is the state after a change; undoIndex points at the current one.
        /// </summary>
        private readonly List<object> undoStates = new List<object>();
        private int undoIndex = -1;
        private int undoSuspended;

        private readonly Pen shapePen = new Pen(Color.Lime, 1f);
        private readonly Pen shadowPen = new Pen(Color.Black, 3f);
        private readonly Pen dashedPen = new Pen(Color.White, 1f) { DashStyle = DashStyle.Dash };
        private readonly Brush shapeBrush = new SolidBrush(Color.FromArgb(64, Color.Lime));
        private readonly AdjustableArrowCap arrowCap = new AdjustableArrowCap(4, 6);
        private readonly AdjustableArrowCap shadowArrowCap = new AdjustableArrowCap(3, 4);
        private readonly AdjustableArrowCap tinyArrowCap = new AdjustableArrowCap(2, 3);
        private readonly AdjustableArrowCap tinyShadowArrowCap = new AdjustableArrowCap(1.5f, 2);

        public ViewPanel()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint | ControlStyles.Selectable, true);
            BackColor = Color.FromArgb(64, 64, 64);
            DrawRegionFrame = true;
            DrawBackgroundFrame = true;
        }

        public event EventHandler ScaleChanged;
        public event EventHandler CoordinateSystemChanged;
        public event EventHandler CurrentToolChanged;
        public event EventHandler CanUndoChanged;
        public event EventHandler CanRedoChanged;
        public event EventHandler LayerUndo;
        public event EventHandler LayerRedo;
        public event EventHandler BeforeLayerRedo;
        public event Action<CommitSource> ChangesCommitted;
        public event MouseUpChain MouseUpChain;

        /// <summary>
        /// The background image. The panel does not own it: callers dispose the one they replace.
        /// </summary>
        public BravaRex.Image Image
        {
            get { return image; }
            set
            {
                image = value;
                UpdateImageBitmap();
            }
        }

        public PostProcessingMethod PostProcessingMethod
        {
            get { return postProcessingMethod; }
            set
            {
                postProcessingMethod = value;
                UpdateImageBitmap();
            }
        }

        private void UpdateImageBitmap()
        {
            imageBitmap?.Dispose();
            imageBitmap = null;
            if (image != null && image.Valid)
            {
                imageBitmap = postProcessingMethod == PostProcessingMethod.None
                    ? image.CreateBitmap()
                    : PostProcessingHelper.ApplyPostProcessingToImageAsBitmap(image, postProcessingMethod);
            }
            Invalidate();
        }

        public new float Scale
        {
            get { return scale; }
            set
            {
                if (value <= 0 || value == scale)
                    return;
                scale = value;
                Invalidate();
                ScaleChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public PointF Center
        {
            get { return center; }
            set
            {
                center = value;
                Invalidate();
            }
        }

        public ITool CurrentTool
        {
            get { return currentTool; }
            set
            {
                if (currentTool == value)
                    return;
                currentTool = value;
                ResetCursor();
                Invalidate();
                CurrentToolChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public CoordinateSystemResource CoordinateSystem
        {
            get { return coordinateSystem; }
            set
            {
                coordinateSystem = value ?? CoordinateSystemResource.GetAbsoluteSystem();
                Invalidate();
                CoordinateSystemChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public AdditionalCoordinateSystem AdditionalCoordinateSystem
        {
            get { return additionalCoordinateSystem; }
        }

        public float AdditionalAverageScale
        {
            get { return (float)((additionalCoordinateSystem.xScale + additionalCoordinateSystem.yScale) / 2); }
        }

        public bool LargerEditorPointSnapSize { get; set; }

        /// <summary>
        /// Six control pixels (twelve with the larger snap size) in shape space.
        /// </summary>
        public float PointNeighbourhood
        {
            get { return (LargerEditorPointSnapSize ? 12f : 6f) / (scale * coordinateSystem.Scale); }
        }

        public bool CoordinateSystemVisible { get; set; }
        public bool GridEnabled { get; set; }
        public bool DrawBackgroundGrid { get; set; }
        public bool DrawRegionFrame { get; set; }
        public bool DrawBackgroundFrame { get; set; }

        /// <summary>
        /// A note drawn over the view, e.g. why the background is missing; null draws none.
        /// </summary>
        public string BackgroundInfo
        {
            get { return backgroundInfo; }
            set
            {
                backgroundInfo = value;
                Invalidate();
            }
        }

        public bool IsMouseOverControl
        {
            get { return ClientRectangle.Contains(PointToClient(Control.MousePosition)); }
        }

        #region Layers

        public RegionShape CurrentLayer
        {
            get { return currentLayer; }
            set
            {
                currentLayer = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Size of the region layers; setting it resizes every layer.
        /// </summary>
        public Size RegionFrameSize
        {
            get { return currentLayer != null ? currentLayer.Size : regionFrameSize; }
            set
            {
                regionFrameSize = value;
                foreach (var layer in layers)
                    layer.Size = value;
                Invalidate();
            }
        }

        /// <summary>
        /// An undoable layer is part of the undo history, which starts afresh with it.
        /// </summary>
        public void AddLayer(RegionShape layer, bool undoable)
        {
            layers.Add(layer);
            layer.SizeChanged += Layer_SizeChanged;
            if (currentLayer == null)
                currentLayer = layer;
            if (undoable)
            {
                undoableLayers.Add(layer);
                ResetUndo();
            }
            Invalidate();
        }

        public void RemoveAllLayers()
        {
            foreach (var layer in layers)
                layer.SizeChanged -= Layer_SizeChanged;
            layers.Clear();
            undoableLayers.Clear();
            currentLayer = null;
            ResetUndo();
            Invalidate();
        }

        private void Layer_SizeChanged(object sender, EventArgs e)
        {
            Invalidate();
        }

        /// <summary>
        /// Empties the current layer as one undoable change.
        /// </summary>
        public void Clear()
        {
            if (currentLayer == null)
                return;
            currentLayer.Clear();
            PushUndoableChange();
            OnChangesCommitted(CommitSource.Tool);
            Invalidate();
        }

        public void OnChangesCommitted(CommitSource source)
        {
            Invalidate();
            ChangesCommitted?.Invoke(source);
        }

        #endregion

        #region Undo

        public bool CanUndo
        {
            get { return undoIndex > 0; }
        }

        public bool CanRedo
        {
            get { return undoIndex < undoStates.Count - 1; }
        }

        public void SuspendUndoChanges()
        {
            undoSuspended++;
        }

        public void ResumeUndoChanges(bool pushLastChange)
        {
            if (undoSuspended > 0)
                undoSuspended--;
            if (pushLastChange)
                PushUndoableChange();
        }

        /// <summary>
        /// Records the present state of the undoable layers.
        /// </summary>
        public void PushUndoableChange()
        {
            PushState(undoableLayers.Select(l => l.ExportData()).ToList());
        }

        /// <summary>
        /// Records a step: an external one restores its own state when undone to or redone to,
        /// a region step is the current layer's region.
        /// </summary>
        internal void PushUndoableChange(IUndoStep step)
        {
            PushState(step);
        }

        private void PushState(object state)
        {
            if (undoSuspended > 0)
                return;
            bool couldUndo = CanUndo, couldRedo = CanRedo;
            undoStates.RemoveRange(undoIndex + 1, undoStates.Count - undoIndex - 1);
            undoStates.Add(state);
            undoIndex = undoStates.Count - 1;
            RaiseUndoRedoChanged(couldUndo, couldRedo);
        }

        public void ResetUndo()
        {
            bool couldUndo = CanUndo, couldRedo = CanRedo;
            undoStates.Clear();
            undoIndex = -1;
            undoStates.Add(undoableLayers.Select(l => l.ExportData()).ToList());
            undoIndex = 0;
            RaiseUndoRedoChanged(couldUndo, couldRedo);
        }

        public void Undo()
        {
            if (!CanUndo)
                return;
            bool couldUndo = CanUndo, couldRedo = CanRedo;
            undoIndex--;
            RestoreState(undoStates[undoIndex]);
            LayerUndo?.Invoke(this, EventArgs.Empty);
            RaiseUndoRedoChanged(couldUndo, couldRedo);
        }

        public void Redo()
        {
            if (!CanRedo)
                return;
            bool couldUndo = CanUndo, couldRedo = CanRedo;
            BeforeLayerRedo?.Invoke(this, EventArgs.Empty);
            undoIndex++;
            RestoreState(undoStates[undoIndex]);
            LayerRedo?.Invoke(this, EventArgs.Empty);
            RaiseUndoRedoChanged(couldUndo, couldRedo);
        }

        private void RestoreState(object state)
        {
            SuspendUndoChanges();
            try
            {
                if (state is IExternalUndoStep step)
                {
                    step.Execute(this);
                }
                else if (state is RegionUndoStep regionStep)
                {
                    currentLayer?.Import(regionStep.Region);
                    OnChangesCommitted(CommitSource.UndoRedo);
                }
                else
                {
                    var regions = (List<Garmetra.Data>)state;
                    for (int i = 0; i < regions.Count && i < undoableLayers.Count; i++)
                        undoableLayers[i].Import(regions[i]);
                    OnChangesCommitted(CommitSource.UndoRedo);
                }
            }
            finally
            {
                ResumeUndoChanges(false);
            }
            Invalidate();
        }

        private void RaiseUndoRedoChanged(bool couldUndo, bool couldRedo)
        {
            if (couldUndo != CanUndo)
                CanUndoChanged?.Invoke(this, EventArgs.Empty);
            if (couldRedo != CanRedo)
                CanRedoChanged?.Invoke(this, EventArgs.Empty);
        }

        #endregion

        #region View transform

        /// <summary>
        /// Shape (image) space to control pixels.
        /// </summary>
        public Matrix GetViewTransformMatrix()
        {
            var m = new Matrix();
            m.Translate(ClientSize.Width / 2f, ClientSize.Height / 2f);
            m.Scale(scale, scale);
            m.Translate(-center.X, -center.Y);
            return m;
        }

        /// <summary>
        /// Space of the given coordinate system, with the additional system, to control pixels.
        /// </summary>
        public Matrix GetSystemAdditionalViewTransformMatrix(CoordinateSystemResource system)
        {
            var m = GetViewTransformMatrix();
            if (system != null)
            {
                using (var systemMatrix = system.GetTransformMatrix())
                    m.Multiply(systemMatrix);
            }
            using (var additional = additionalCoordinateSystem.GetTransformMatrix())
            {
                additional.Invert();
                m.Multiply(additional);
            }
            return m;
        }

        public Matrix GetCurrentSystemAdditionalViewTransformMatrix()
        {
            return GetSystemAdditionalViewTransformMatrix(coordinateSystem);
        }

        public PointF ShapeToControl(PointF point)
        {
            return new PointF((point.X - center.X) * scale + ClientSize.Width / 2f, (point.Y - center.Y) * scale + ClientSize.Height / 2f);
        }

        public PointF ShapeToControl(float x, float y)
        {
            return ShapeToControl(new PointF(x, y));
        }

        /// <summary>
        /// The image point under a control point: whole pixels unless subpixel, and held inside
        /// the region frame unless outsideAllowed.
        /// </summary>
        public PointF GetNativePoint(Point location, bool subpixel = false, bool outsideAllowed = false)
        {
            return GetNativePoint(location.X, location.Y, subpixel, outsideAllowed);
        }

        public PointF GetNativePoint(int x, int y, bool subpixel = false, bool outsideAllowed = false)
        {
            float nx = (x - ClientSize.Width / 2f) / scale + center.X;
            float ny = (y - ClientSize.Height / 2f) / scale + center.Y;
            if (!subpixel)
            {
                nx = (float)Math.Floor(nx);
                ny = (float)Math.Floor(ny);
            }
            Size frame = RegionFrameSize;
            if (!outsideAllowed && frame.Width > 0 && frame.Height > 0)
            {
                nx = Math.Max(0, Math.Min(frame.Width - 1, nx));
                ny = Math.Max(0, Math.Min(frame.Height - 1, ny));
            }
            return new PointF(nx, ny);
        }

        public PointF ViewToShapeSpace(Point viewPoint)
        {
            var points = new[] { new PointF(viewPoint.X, viewPoint.Y) };
            using (var m = GetCurrentSystemAdditionalViewTransformMatrix())
            {
                m.Invert();
                m.TransformPoints(points);
            }
            return points[0];
        }

        public Point ShapeSpaceToView(PointF shapeSpacePoint)
        {
            return ShapeSpaceToView(shapeSpacePoint, coordinateSystem);
        }

        public Point ShapeSpaceToView(PointF shapeSpacePoint, CoordinateSystemResource system)
        {
            return Point.Round(ShapeSpaceToView(new[] { shapeSpacePoint }, system)[0]);
        }

        public PointF[] ShapeSpaceToView(PointF[] shapeSpacePoints)
        {
            return ShapeSpaceToView(shapeSpacePoints, coordinateSystem);
        }

        public PointF[] ShapeSpaceToView(PointF[] shapeSpacePoints, CoordinateSystemResource system)
        {
            var points = (PointF[])shapeSpacePoints.Clone();
            if (points.Length == 0)
                return points;
            using (var m = GetSystemAdditionalViewTransformMatrix(system))
                m.TransformPoints(points);
            return points;
        }

        public Point ScreenToView(Point screenLocation)
        {
            return PointToClient(screenLocation);
        }

        #endregion

        #region Zoom

        public void Zoom(ZoomDirection direction, float factor)
        {
            Scale = direction == ZoomDirection.In ? scale * (1f + 0.25f * factor) : scale / (1f + 0.25f * factor);
        }

        /// <summary>
        /// Zooms keeping the image point under location in place.
        /// </summary>
        public void ZoomToPoint(Point location, ZoomDirection direction, float factor)
        {
            PointF before = GetNativePoint(location, true, true);
            Zoom(direction, factor);
            PointF after = GetNativePoint(location, true, true);
            Center = new PointF(center.X + before.X - after.X, center.Y + before.Y - after.Y);
        }

        public void AdjustToRect(RectangleF rect, float margin)
        {
            if (rect.Width <= 0 || rect.Height <= 0 || ClientSize.Width <= 0 || ClientSize.Height <= 0)
            {
                AdjustToNothing();
                return;
            }
            float fit = Math.Min(ClientSize.Width / rect.Width, ClientSize.Height / rect.Height);
            Scale = fit * (1f - margin);
            Center = new PointF(rect.X + rect.Width / 2f, rect.Y + rect.Height / 2f);
        }

        public void AdjustToImage()
        {
            if (image != null && image.Valid)
                AdjustToRect(new RectangleF(0, 0, image.Width, image.Height), 0.05f);
            else
                AdjustToRegion();
        }

        public void AdjustToRegion()
        {
            Size frame = RegionFrameSize;
            AdjustToRect(new RectangleF(0, 0, frame.Width, frame.Height), 0.05f);
        }

        public void AdjustToContent()
        {
            Size frame = RegionFrameSize;
            int width = frame.Width, height = frame.Height;
            if (image != null && image.Valid)
            {
                width = Math.Max(width, image.Width);
                height = Math.Max(height, image.Height);
            }
            AdjustToRect(new RectangleF(0, 0, width, height), 0.05f);
        }

        /// <summary>
        /// Scale 1 with the shape origin at the top left corner.
        /// </summary>
        public void AdjustToNothing()
        {
            Scale = 1f;
            Center = new PointF(ClientSize.Width / 2f, ClientSize.Height / 2f);
        }

        #endregion

        #region Input

        public IEnumerable<ToolStripItem> GetContextMenuItems(Point location)
        {
            return currentTool?.GetContextMenuItems(location) ?? Enumerable.Empty<ToolStripItem>();
        }

        public override void ResetCursor()
        {
            Cursor = currentTool?.Cursor ?? Cursors.Default;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            currentTool?.OnMouseDown(e);
            Invalidate();
            base.OnMouseDown(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            currentTool?.OnMouseMove(e);
            Invalidate();
            base.OnMouseMove(e);
        }

        /// <summary>
        /// The MouseUpChain handlers go first; one that sets handled keeps the event from the
        /// rest and from the tool.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            bool handled = false;
            if (MouseUpChain != null)
            {
                foreach (MouseUpChain handler in MouseUpChain.GetInvocationList())
                {
                    handler(this, e, ref handled);
                    if (handled)
                        break;
                }
            }
            if (!handled)
                currentTool?.OnMouseUp(e);
            Invalidate();
            base.OnMouseUp(e);
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            currentTool?.OnMouseDoubleClick(e);
            Invalidate();
            base.OnMouseDoubleClick(e);
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            if (currentTool == null || !currentTool.OnMouseWheel(e))
                ZoomToPoint(e.Location, e.Delta > 0 ? ZoomDirection.In : ZoomDirection.Out, Math.Abs(e.Delta) / 120f);
            base.OnMouseWheel(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            Invalidate();
            base.OnMouseLeave(e);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            currentTool?.OnKeyDown(e);
            Invalidate();
            base.OnKeyDown(e);
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            currentTool?.OnKeyUp(e);
            Invalidate();
            base.OnKeyUp(e);
        }

        protected override bool IsInputKey(Keys keyData)
        {
            return true;
        }

        #endregion

        #region Painting

        /// <summary>
        /// Image, layers and frames are drawn in shape space, then the Paint handlers in control
        /// space, then the tool in shape space and the background note on top.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            using (var view = GetViewTransformMatrix())
            {
                g.Transform = view;
                g.InterpolationMode = scale >= 1 ? InterpolationMode.NearestNeighbor : InterpolationMode.HighQualityBilinear;
                g.PixelOffsetMode = PixelOffsetMode.Half;

                Size frame = RegionFrameSize;
                var content = new Rectangle(0, 0, Math.Max(frame.Width, imageBitmap?.Width ?? 0), Math.Max(frame.Height, imageBitmap?.Height ?? 0));
                if (DrawBackgroundGrid && !content.IsEmpty)
                    PaintChecks(g, content);
                if (imageBitmap != null)
                    g.DrawImage(imageBitmap, 0, 0, imageBitmap.Width, imageBitmap.Height);
                foreach (var layer in layers)
                {
                    if (!layer.Visible || layer.Bitmap == null)
                        continue;
                    Bitmap source = scale < 0.25f && layer.Mipmap != null ? layer.Mipmap : layer.Bitmap;
                    g.DrawImage(source, new Rectangle(0, 0, layer.Width, layer.Height), 0, 0, source.Width, source.Height, GraphicsUnit.Pixel, layer.LayerAttributes);
                }
                g.PixelOffsetMode = PixelOffsetMode.Default;
                if (GridEnabled && scale >= 8 && !content.IsEmpty)
                    PaintPixelGrid(g, content);
                using (var pen = new Pen(Color.Silver, 0))
                {
                    if (DrawBackgroundFrame && imageBitmap != null)
                        g.DrawRectangle(pen, 0, 0, imageBitmap.Width, imageBitmap.Height);
                    pen.Color = Color.Orange;
                    if (DrawRegionFrame && frame.Width > 0 && frame.Height > 0)
                        g.DrawRectangle(pen, 0, 0, frame.Width, frame.Height);
                }
                g.ResetTransform();
                if (CoordinateSystemVisible && coordinateSystem != null && coordinateSystem.Calculated)
                    DrawCoordinatesSystem(g, coordinateSystem, false);

                base.OnPaint(e);

                if (currentTool != null)
                {
                    g.Transform = view;
                    currentTool.Draw(g);
                    g.ResetTransform();
                }
            }
            if (!string.IsNullOrEmpty(backgroundInfo))
                TextRenderer.DrawText(g, backgroundInfo, Font, ClientRectangle, Color.White, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.WordBreak);
        }

        private void PaintChecks(Graphics g, Rectangle content)
        {
            float cell = 8f / scale;
            using (var light = new SolidBrush(Color.FromArgb(204, 204, 204)))
            {
                g.FillRectangle(Brushes.White, content);
                for (float y = 0; y < content.Height; y += cell)
                    for (float x = ((int)(y / cell) % 2) * cell; x < content.Width; x += 2 * cell)
                        g.FillRectangle(light, x, y, Math.Min(cell, content.Width - x), Math.Min(cell, content.Height - y));
            }
        }

        private void PaintPixelGrid(Graphics g, Rectangle content)
        {
            PointF topLeft = GetNativePoint(0, 0, false, true);
            PointF bottomRight = GetNativePoint(ClientSize.Width, ClientSize.Height, false, true);
            using (var pen = new Pen(Color.FromArgb(64, Color.Gray), 0))
            {
                for (float x = Math.Max(0, topLeft.X); x <= Math.Min(content.Width, bottomRight.X + 1); x++)
                    g.DrawLine(pen, x, 0, x, content.Height);
                for (float y = Math.Max(0, topLeft.Y); y <= Math.Min(content.Height, bottomRight.Y + 1); y++)
                    g.DrawLine(pen, 0, y, content.Width, y);
            }
        }

        /// <summary>
        /// Draws the axes of a coordinate system in control space, 40 pixels long; highlighted
        /// ones are drawn thicker.
        /// </summary>
        public void DrawCoordinatesSystem(Graphics graphics, CoordinateSystemResource system, bool highlighted)
        {
            float length = 40f / (scale * system.Scale);
            PointF[] axes = ShapeSpaceToView(new[] { new PointF(0, 0), new PointF(length, 0), new PointF(0, length) }, system);
            GraphicsState state = graphics.Save();
            graphics.ResetTransform();
            graphics.SmoothingMode = SmoothingMode.AntiAlias;
            using (var pen = new Pen(Color.Red, highlighted ? 3f : 1.5f) { CustomEndCap = arrowCap })
            {
                graphics.DrawLine(pen, axes[0], axes[1]);
                pen.Color = Color.LimeGreen;
                graphics.DrawLine(pen, axes[0], axes[2]);
            }
            graphics.Restore(state);
        }

        #endregion

        #region IDisplay pens

        public Pen ShapePen { get { return shapePen; } }
        public Pen ShadowPen { get { return shadowPen; } }
        public Pen DashedPen { get { return dashedPen; } }
        public Brush ShapeBrush { get { return shapeBrush; } }
        public AdjustableArrowCap ArrowCap { get { return arrowCap; } }
        public AdjustableArrowCap ShadowArrowCap { get { return shadowArrowCap; } }
        public AdjustableArrowCap TinyArrowCap { get { return tinyArrowCap; } }
        public AdjustableArrowCap TinyShadowArrowCap { get { return tinyShadowArrowCap; } }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                imageBitmap?.Dispose();
                shapePen.Dispose();
                shadowPen.Dispose();
                dashedPen.Dispose();
                shapeBrush.Dispose();
                arrowCap.Dispose();
                shadowArrowCap.Dispose();
                tinyArrowCap.Dispose();
                tinyShadowArrowCap.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
