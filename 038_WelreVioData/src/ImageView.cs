/*
 * Shows one background item, built from an Image or SpatialMap port, with any number of primitive
 * ports drawn over it, and passes mouse and key input to the current tool of a toolset that every
 * ImageView shares. Port data comes in through OnPortAdded, UpdateData and UpdatePortType, which
 * fill items via UpdateItemData and then, when CanUpdate holds, run the same refresh chain:
 * UpdateArrayHandling, UpdateBoundingBox, UpdatePrimitiveColors, UpdateTextInformation and
 * Invalidate. UpdateBoundingBox produces dataBoundingBox, which UpdateContent feeds into the
 * shared PreviewTransform according to the zoom mode. OnPaint then draws the background, the
 * primitives in list order and the tool overlay. Failures while computing or drawing are stored in
 * a data-error pair and a state-error pair, and while either is set the paint shows an error
 * message instead of content. The nested item classes own native buffers and cached bitmaps and
 * are disposed together with the view.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using PortDetails = WelreVio.Data.PortDetails;
using PortEventArgs = WelreVio.Data.PortEventArgs;
using InstancedPort = WelreVio.Program.InstancedPort;
using Port = WelreVio.Program.Port;
using ContextMenuStrip = WelreVio.Controls.ContextMenuStrip;
using System.Diagnostics;
using TallaRo.Data.Visualization;
using ZENLEVIO.Common;
using ZENLEVIO.Forms;
using WelreVio;
using WelreVio.Data.Properties;

namespace WelreVio.Data {
	using Resources = Properties.Resources;

	/// <summary>
	/// Data view used to display image data and image primitives.
	/// </summary>
	public class ImageView : DataViewBase, ITranslatableControl {
		#region Support checking

		/// <summary>
		/// Core type names reported as Secondary. They are matched before the array rank test in
		/// GetPortSupportLevel, so scalars and arrays of rank 1 or 2 of these types are all
		/// accepted.
		/// </summary>
		private static readonly string[] secondaryTypes = new string[] {
		"AnnotatedPoint2D" ,
		"Arc2D" ,
		"ArcFittingField" ,
		"Box" ,
		"Circle2D" ,
		"CircleFittingField" ,
		"CoordinateSystem2D" ,
		"ClassifiedRectangle",
		"Edge1D" ,
		"Ellipse2D" ,
		"Gap1D" ,
		"ImageFormat" ,
		"LabeledPoint2D" ,
		"Line2D" ,
		"LinearFunction" ,
		"Location" ,
		"OcrResult" ,
		"PassFailStatus" ,
		"Path" ,
		"PathFittingField" ,
		"Point2D" ,
		"Rectangle2D" ,
		"Region" ,
		"Ridge1D" ,
		"Ring2D" ,
		"Segment2D" ,
		"SegmentFittingField" ,
		"SegmentScanField" ,
		"ShapeRegion" ,
		"ShapeRegionDeprecated" ,
		"StringLabel" ,
		"Stripe1D"
		};

		/// <summary>
		/// Core type names reported as Tertiary. Like secondaryTypes, they are accepted at any rank
		/// up to 2.
		/// </summary>
		private static readonly string[] tertiaryTypes = new string[] {
		"Heatmap"
		};


		/// <summary>
		/// Returns support level for data type of given port.
		/// </summary>
		public static PortSupportType GetPortSupportLevel(Port port) {
			// Invalid and generic types are rejected before any name lookup, so GetCoreTypeName is
			// only called on concrete types.
			if (!port.DataType.IsValid || port.DataType.IsGeneric)
				return PortSupportType.None;

			// Rank 3 and above is rejected for every type. Ranks 0 to 2 continue to the name
			// checks.
			if (port.DataType.ArrayRank > 2)
				return PortSupportType.None;

			string typeName = port.DataType.GetCoreTypeName();

			// The primitive and heatmap names are checked before the rank-1 limit below. For
			// example, a rank-2 array of Point2D returns Secondary, but a rank-2 array of Image
			// reaches the rank check and returns None.
			if (Array.Exists(secondaryTypes, t => t == typeName))
				return PortSupportType.Secondary;
			if (Array.Exists(tertiaryTypes, t => t == typeName))
				return PortSupportType.Tertiary;

			// support for 1-dimensional arrays of data supported by view
			if (port.DataType.ArrayRank > 1)
				return PortSupportType.None;

			// Only these two names become Main, which matches the two cases that AddPortItem turns
			// into a background item.
			if (typeName == "Image" || typeName == "SpatialMap")
				return PortSupportType.Main;

			return PortSupportType.None;
		}
		#endregion

		/// <summary>
		/// Action that can be performed on preview.
		/// </summary>
		private enum Action {
			None ,
			Move ,
			ZoomIn ,
			ZoomOut ,
			ColorPick ,
			Measurement
		}

		/// <summary>
		/// Zoom mode.
		/// </summary>
		private enum ZoomMode {
			/// <summary>
			/// Used for a newly added main port and by AdjustToWindow. InvalidateTransform calls
			/// SetFillWindow, and UpdateContentRectangle clamps the content size to the scrollable
			/// area.
			/// </summary>
			FillWindow ,
			/// <summary>
			/// Set by AdjustToOriginalView or a loaded view state. UpdateContentRectangle then uses
			/// the unscaled data bounds as the content rectangle.
			/// </summary>
			OriginalSize ,
			/// <summary>
			/// Entered by any zoom, move or scrollbar scroll. InvalidateTransform restores the
			/// saved manual translation and only pulls it back into range with EnsurePreviewInBox.
			/// </summary>
			Manual
		}

		private PreviewTransform CurrentTransform { get { return currentTransform; } }

		/// <summary>
		/// The same instance is handed to ViewStateDetails in InitializeComponents, so the details
		/// panel and the view read one shared transform. Replacing this object would leave the
		/// panel showing stale scale data.
		/// </summary>
		private PreviewTransform currentTransform = new PreviewTransform();

		/// <summary>
		/// Bounding box of displayed data
		/// </summary>
		private RectangleF dataBoundingBox;

		/// <summary>
		/// Display rectangle of content points in coordinate system of view's window
		/// </summary>
		private Rectangle contentRect;



		/// <summary>
		/// Current view zoom mode.
		/// </summary>
		private ZoomMode currentZoomMode;

		/// <summary>
		/// Size of window after last update of scrollable area
		/// </summary>
		private Size previousWindowSize = new Size();

		/// <summary>
		/// The last error message
		/// </summary>
		private string lastError = "";

		/// <summary>
		/// Pen used to display selection box around selected item
		/// </summary>
		private Pen selectionPen = null;

		/// <summary>
		/// Pen used to display selection box around selected item (background)
		/// </summary>
		private Pen selectionBgPen = null;

		/// <summary>
		/// Color used to display view information.
		/// </summary>
		private Color infoTextColor = Color.LightGreen;

		/// <summary>
		/// Color used to display information background.
		/// </summary>
		private Color infoBackgroundColor = Color.FromArgb(110, 0, 0, 0);

		/// <summary>
		/// Indicates that exception was thrown while updating data
		/// </summary>
		private bool isInDataError = false;
		/// <summary>
		/// Exception that was thrown while updating data
		/// </summary>
		private Exception dataErrorException = null;

		/// <summary>
		/// Indicates that exception was thrown while updating internal state.
		/// </summary>
		private bool isInStateError = false;
		/// <summary>
		/// Exception that was thrown while updating internal state.
		/// </summary>
		private Exception stateErrorException = null;

		/// <summary>
		/// Error strip width for dead area showed for invalid preview.
		/// </summary>
		private const int stripWidth = 25;
		/// <summary>
		/// Error strip height for dead area showed for invalid preview.
		/// </summary>
		private const int stripHeight = 25;

		/// <summary>
		/// Maximal allowed size of image preview bitmap
		/// </summary>
		private const int maxBitmapSize = 100000000;



		/// <summary>
		/// Port and data of image or spatial map not handled as a primitive.
		/// </summary>
		private BaseImageItem backgroundItem = null;

		/// <summary>
		/// Currently selected port.
		/// </summary>
		private InstancedPort selectedPort;

		/// <summary>
		/// Port and drawing data pair for all image primitives.
		/// </summary>
		private List<PrimitiveItem> primitiveItems = new List<PrimitiveItem>();


		/// <summary>
		/// Registers tools available for image views.
		/// </summary>
		static ImageView() {
			// Runs once per process. Every ImageView shares the one toolset instance, so tool
			// selection changes all views, and each view subscribes to CurrentToolChanged in
			// SubscribeToToolset.
			DataViewToolset<ImageView>.Instance.RegisterTool(new ImageViewTools.ArrowTool());
			DataViewToolset<ImageView>.Instance.RegisterTool(new ImageViewTools.ZoomTool());
			DataViewToolset<ImageView>.Instance.RegisterTool(new ImageViewTools.ColorPicker());
			DataViewToolset<ImageView>.Instance.RegisterTool(new ImageViewTools.SelectorTool());
			DataViewToolset<ImageView>.Instance.RegisterTool(new ImageViewTools.PreviewLengthMeasurement());
			DataViewToolset<ImageView>.Instance.RegisterTool(new ImageViewTools.PreviewAngleMeasurement());
			DataViewToolset<ImageView>.Instance.RegisterTool(new ImageViewTools.PreviewProfileMeasurement());
			DataViewToolset<ImageView>.Instance.RegisterTool(new ImageViewTools.Profile2DMeasurement());
			DataViewToolset<ImageView>.Instance.RegisterTool(new ImageViewTools.WindowFitter());
			DataViewToolset<ImageView>.Instance.RegisterTool(new ImageViewTools.OriginalViewFitter());
			DataViewToolset<ImageView>.Instance.RegisterTool(new ViewInfoOptionTool());
			DataViewToolset<ImageView>.Instance.RegisterTool(new ImageViewTools.IndexesOptionTool());
			DataViewToolset<ImageView>.Instance.RegisterTool(new ViewColorSynchronizationOptionTool());
			DataViewToolset<ImageView>.Instance.RegisterTool(new ImageViewTools.PostProcessingSelector());
			// Makes the first tool in the toolset's list current, so a view that opens before any
			// tool is picked still has an active tool.
			DataViewToolset<ImageView>.Instance.CurrentTool = DataViewToolset<ImageView>.Instance.Tools.First();
		}

		private ColorSource primitiveColors = new ColorSource();

		/// <summary>
		/// Creates new ImageView object.
		/// </summary>
		public ImageView() {
			ShowViewInfo = true;

			// Registers the view as an ITranslatableControl. Retranslate then refreshes scale
			// text, port info and measurement panels.
			Translator.RegisterTranslation(this);

			// Records the starting size so the first manual-mode pass of UpdateContent measures
			// resizes against it.
			previousWindowSize = ClientRectangle.Size;

			UserTranslation = true;

			// These handlers hang off a settings object that outlives the view, so the matching
			// removals in Dispose are needed to release the view.
			DRAMEVANSettings.Instance.Options.PreviewsSettings.DisplayRegionBorderChanged += DisplaySettingsChanged;
			DRAMEVANSettings.Instance.Options.PreviewsSettings.DisplaySelectionBoxChanged += DisplaySettingsChanged;
			DRAMEVANSettings.Instance.Options.PreviewsSettings.SynchronizeWithEditorColorsChanged += DisplaySettingsChanged;

			// Subscribing only covers later tool changes. The call below syncs the cursor,
			// measurement panels and selection with a tool that was already current before this
			// view existed.
			SubscribeToToolset();

			if (CurrentManualTool != null) {
				DataViewToolset_CurrentToolChanged(this, EventArgs.Empty);
			}

			// Stores the Stopwatch tick rate that OnPaint uses to turn measured paint ticks into
			// seconds.
			QueryPerformanceFrequency(out frequency);

			// Copies the editor-colour synchronisation setting into primitiveColors. Colours are
			// only recomputed when the mode actually differs.
			ResetPalette();
		}

		/// <summary>
		/// Creates the three fixed details panels and the array navigation menu, and hooks their
		/// events. The controls are added in menu, view, port, colour order, but LayoutDetails
		/// positions the panels itself from ScrollableArea.Top.
		/// </summary>
		protected override void InitializeComponents() {
			SuspendLayout();

			base.InitializeComponents();

			portDetails = new WelreVio.Data.PortDetails(this);
			// The panel receives currentTransform itself rather than a copy of its values.
			viewDetails = new WelreVio.Data.ViewStateDetails(currentTransform, this);
			colorDetails = new WelreVio.Data.ColorDetails(this);
			measurementDetails = new List<NamedDetails>();
			arrayHandlingMenu1 = new WelreVio.Controls.ArrayHandlingMenu();

			// 
			// viewDetails
			// 
			viewDetails.Visible = true;
			viewDetails.Anchor = AnchorStyles.Top | AnchorStyles.Left;
			viewDetails.VisibleChanged += details_VisibleChanged;
			// 
			// portDetails
			// 
			portDetails.Visible = true;
			portDetails.Anchor = AnchorStyles.Top | AnchorStyles.Left;
			portDetails.VisibleChanged += details_VisibleChanged;
			portDetails.RemoveRequested += portDetails_RemoveRequested;
			portDetails.ArrayHandlingClicked += portDetails_ArrayHandlingClicked;
			portDetails.VisibilityToggled += portDetails_VisibilityToggled;
			portDetails.PortSelectRequested += portDetails_PortSelectRequested;
			portDetails.PreferredSizeChanged += details_PreferredSizeChanged;
			portDetails.PortNavigationRequested += portDetails_PortNavigationRequested;
			portDetails.PortMoveRequested += portDetails_PortMoveRequested;
			portDetails.BeforePortToolTipShown += portDetails_BeforePortToolTipShown;
			// 
			// colorDetails
			// 
			colorDetails.Visible = false;
			colorDetails.Anchor = AnchorStyles.Top | AnchorStyles.Left;
			colorDetails.VisibleChanged += details_VisibleChanged;
			colorDetails.PreferredSizeChanged += details_PreferredSizeChanged;
			// 
			// arrayHandlingMenu1
			// 
			this.arrayHandlingMenu1.AutoSize = true;
			this.arrayHandlingMenu1.Cursor = Cursors.Arrow;
			this.arrayHandlingMenu1.Dock = DockStyle.Top;
			this.arrayHandlingMenu1.Location = new System.Drawing.Point(0, 0);
			// The menu height is 23 logical pixels scaled by the DPI factor. ComputeScrollableArea
			// later reserves exactly this height.
			this.arrayHandlingMenu1.Size = new System.Drawing.Size(320, (int)(23 * TallaRo.Controls.HighDPIHelper.RelativeDPI));
			this.arrayHandlingMenu1.TabIndex = 0;
			this.arrayHandlingMenu1.Visible = false;
			// Page changes from the menu reach arrayHandlingMenu1_PageNumberChanged, which moves
			// currentArrayIndex and pushes it to the items.
			this.arrayHandlingMenu1.IndexChanged += new EventHandler(arrayHandlingMenu1_PageNumberChanged);
			this.BackColor = Color.FromArgb(30, 30, 30);
			this.Controls.Add(this.arrayHandlingMenu1);
			this.Controls.Add(viewDetails);
			this.Controls.Add(portDetails);
			this.Controls.Add(colorDetails);
			ResumeLayout(false);
			PerformLayout();

		}

		private WelreVio.Controls.ArrayHandlingMenu arrayHandlingMenu1;
		private PortDetails portDetails;
		private ViewStateDetails viewDetails;
		private ColorDetails colorDetails;
		private List<NamedDetails> measurementDetails;
		private int detailsLayoutSuspensionCounter = 0;
		private bool detailsLayoutRequested = false;

		/// <summary>
		/// Moves the primitive layer onto the slot of the target layer. The target index is read
		/// before removal, so in [A,B,C] moving A onto C gives [B,C,A], and moving C onto A gives
		/// [C,A,B].
		/// </summary>
		void portDetails_PortMoveRequested(object sender, PortMoveEventArgs e) {
			var moving = FindPrimitiveItem(e.MovingPort);
			var target = FindPrimitiveItem(e.TargetPort);
			if (moving != null && target != null) {
				int targetIndex = primitiveItems.IndexOf(target);
				primitiveItems.Remove(moving);
				primitiveItems.Insert(targetIndex, moving);
				UpdatePrimitiveColors();
				UpdateTextInformation();
				Invalidate();
				e.Canceled = false;
			} else {
				// Canceled is set when either port is not a primitive, for example the background
				// port, so a move involving the background is refused.
				e.Canceled = true;
			}
		}

		void portDetails_PortNavigationRequested(object sender, PortEventArgs e) {
			SetSelectedPort(e.Port);
			OnPortNavigationRequested(e);
		}

		void portDetails_PortSelectRequested(object sender, PortEventArgs e) {
			SetSelectedPort(e.Port);
		}

		void portDetails_ArrayHandlingClicked(object sender, PortEventArgs e) {
			TogglePortArrayHandling(e.Port);
		}

		/// <summary>
		/// Visibility is toggled in place. The bounding box is then rebuilt because hidden items
		/// are left out of dataBoundingBox, which may change the fill-window zoom.
		/// </summary>
		void portDetails_VisibilityToggled(object sender, PortEventArgs e) {
			var item = FindItem(e.Port);
			if (item != null) {
				item.Visible = !item.Visible;
				UpdateBoundingBox();
				Invalidate();
			}
		}

		void portDetails_RemoveRequested(object sender, PortEventArgs e) {
			RemovePort(e.Port);
		}

		void details_VisibleChanged(object sender, EventArgs e) {
			LayoutDetails();
		}

		void details_PreferredSizeChanged(object sender, EventArgs e) {
			LayoutDetails();
		}

		/// <summary>
		/// Builds the port tooltip from the shared preview format. A primitive port adds its
		/// extended info on a new line, the background port adds its size and type info, and the
		/// text form is stored in ToolTipText.
		/// </summary>
		void portDetails_BeforePortToolTipShown(object sender, PortToolTipEvenArgs e) {
			e.Document = TallaRo.Drawing.ToolTipDocumentFactory.CreatePortDocument(
				e.Port.OriginalPort, TallaRo.Drawing.ToolTipDocumentFactory.PreviewPortDocumentFormat, null, (_) => e.Port);
			PrimitiveItem primitiveItem = FindPrimitiveItem(e.Port);
			if (primitiveItem != null) {
				if (primitiveItem.Primitive != null) {
					string additionalInfo = primitiveItem.Primitive.GetExtendedInfo();
					if (!string.IsNullOrWhiteSpace(additionalInfo)) {
						e.Document.FeedLine().AddText(additionalInfo);
					}
				}
			}
			// HasBackground must be checked first, because backgroundItem is null when no main
			// port is shown.
			if (HasBackground && backgroundItem.Port == e.Port) {
				e.Document.FeedLine().AddText(" " + backgroundItem.Info);
			}
			e.ToolTipText = e.Document.ToString();
		}

		private void navigateMenuItem_Click(object sender, EventArgs e) {
			if (selectedPort != null) {
				OnPortNavigationRequested(new PortEventArgs(selectedPort));
			}
		}

		private void EnableArrayHandlingMenuItem_Click(object sender, EventArgs e) {
			TogglePortArrayHandling(selectedPort);
		}

		/// <summary>
		/// This path starts from the context menu rather than the details panel, so the panel's
		/// visibility mark is updated here explicitly.
		/// </summary>
		private void hidePrimitiveMenuItem_Click(object sender, EventArgs e) {
			if (selectedPort != null) {
				BaseImageViewItem selected = FindItem(selectedPort);
				if (selected != null) {
					selected.Visible = false;
					portDetails.SetPortVisible(selectedPort, false);
					UpdateBoundingBox();
					Invalidate();
				}
			}
		}

		/// <summary>
		/// DrawPrimitives paints in list order, so the last index is the top layer, and
		/// GetPrimitiveAt searches from the end so that layer is hit first.
		/// </summary>
		private void bringToFrontMenuItem_Click(object sender, EventArgs e) {
			if (selectedPort != null) {
				SetPrimitiveItemIndex(selectedPort, primitiveItems.Count - 1);
			}
		}

		/// <summary>
		/// Index 0 is painted first, so it ends up beneath every other primitive.
		/// </summary>
		private void sendToBackMenuItem_Click(object sender, EventArgs e) {
			if (selectedPort != null) {
				SetPrimitiveItemIndex(selectedPort, 0);
			}
		}

		private void removeMenuItem_Click(object sender, EventArgs e) {
			if (selectedPort != null) {
				RemovePort(selectedPort);
			}
		}

		/// <summary>
		/// Prepare canvas transform to draw content
		/// </summary>
		private void InvalidateTransform() {
			// Recomputes scale and translation from dataBoundingBox and the scrollable size for
			// the current zoom mode.
			try {
				switch (currentZoomMode) {
				case ZoomMode.FillWindow:
					currentTransform.SetFillWindow(
						dataBoundingBox, ScrollableArea.Width, ScrollableArea.Height);
					break;
				case ZoomMode.OriginalSize:
					currentTransform.SetOriginalSize(
						dataBoundingBox, ScrollableArea.Width, ScrollableArea.Height);
					break;
				default:
					currentTransform.RestoreManualTranslation();
					currentTransform.EnsurePreviewInBox(
						dataBoundingBox, ScrollableArea.Width, ScrollableArea.Height);
					break;
				}
			} catch (OverflowException x) {
				// Only overflow is caught here. It turns into a state error that makes DrawView
				// paint the error message. Any other exception reaches the caller.
				isInStateError = true;
				stateErrorException = x;

				Invalidate();
			}
		}

		/// <summary>
		/// While array navigation is shown, the menu's height is cut from the top of the base area.
		/// For example, a 300 px tall area with a 23 px menu starts 23 px lower and is 277 px tall.
		/// Math.Max keeps the height from going negative in very small windows.
		/// </summary>
		protected override Rectangle ComputeScrollableArea() {
			var rectangle = base.ComputeScrollableArea();
			return new Rectangle(rectangle.Left, rectangle.Top + (arrayHandlingEnabled? arrayHandlingMenu1.Height : 0),
				rectangle.Width, Math.Max(0, rectangle.Height - (arrayHandlingEnabled? arrayHandlingMenu1.Height : 0)));
		}

		/// <summary>
		/// Transforms point from control space into canvas space
		/// </summary>
		/// <param name="p">Point in control space coordinates</param>
		/// <returns>Point in canvas space coordinates</returns>
		private Point ControlToCanvas(Point p) {
			// Canvas coordinates start at the scrollable area's corner, which matches the
			// translation that OnPaint applies before drawing.
			p.Y -= ScrollableArea.Top;
			p.X -= ScrollableArea.Left;
			return p;
		}

		/// <summary>
		/// Transforms point from control space into image space
		/// </summary>
		/// <param name="p">Point in control space coordinates</param>
		/// <returns>Point in image space coordinates</returns>
		public PointF PointToImageSpace(Point p) {
			// Goes from control to canvas space, then inverts the transform. The result is
			// fractional, so callers such as DoColorPick floor it to get a pixel index.
			return currentTransform.ReverseTransform(ControlToCanvas(p));
		}

		/// <summary>
		/// Transforms point from image space into control space
		/// </summary>
		/// <param name="p">Point in image space coordinates</param>
		/// <returns>Point in control space coordinates</returns>
		public Point PointToControlSpace(PointF p) {
			// Inverse of PointToImageSpace, except that the transformed point is already integer,
			// so sub-pixel precision is lost.
			var point = currentTransform.Transform(p);
			return new Point(point.X + ScrollableArea.X, point.Y + ScrollableArea.Y);
		}

		/// <summary>
		/// Zooms to rectangle given in control space
		/// </summary>
		/// <param name="rect">Rectangle to zoom to</param>
		/// <param name="zoomDirection">Kind of zoom</param>
		/// <returns>False if the rectangle is empty</returns>
		internal bool ZoomToRectangle(Rectangle rect, ZoomDirection zoomDirection) {
			// A zero or negative size returns false before any state changes, so a click without
			// dragging leaves the zoom as it was.
			if (rect.Width <= 0 || rect.Height <= 0)
				return false;

			try {
				rect.Location = ControlToCanvas(rect.Location);

				double zoomX;
				double zoomY;
				// Zooming in: the ratio of client size to the selected
				// rectangle multiplies the current scale. For example, a 200 px wide selection in
				// an 800 px client at scale 1 gives 4.
				if (ZoomDirection.In == zoomDirection) {
					zoomX = ClientSize.Width / (double)rect.Size.Width * currentTransform.Scale;
					zoomY = ClientSize.Height / (double)rect.Size.Height * currentTransform.Scale;
				} else {
					// Zooming out divides the current scale by the client-to-rectangle ratio, and
					// that ratio is an integer quotient here. For example, an 800 px client and a
					// 300 px rectangle give 2, so scale 1 becomes 0.5.
					zoomX = currentTransform.Scale / (ClientSize.Width / rect.Width);
					zoomY = currentTransform.Scale / (ClientSize.Height / rect.Height);
				}

				ResetStateError();
				currentZoomMode = ZoomMode.Manual;
				// The smaller factor is used so the whole selected rectangle fits in both
				// directions.
				currentTransform.ZoomToRectangle(Math.Min(zoomX, zoomY), rect);
				// Saved before UpdateContent because the Manual branch of InvalidateTransform
				// restores the saved translation. Without this save the zoom would jump back to
				// the old position.
				currentTransform.SaveManualTranslation();

				UpdateContent();
				// Saved again to keep whatever EnsurePreviewInBox corrected during UpdateContent.
				currentTransform.SaveManualTranslation();
				Invalidate();

				return true;
			} catch (Exception x) {
				// Records the failure so the next paint shows the error, then rethrows. Zoom, by
				// contrast, swallows the exception and returns false.
				isInStateError = true;
				stateErrorException = x;
				Invalidate();
				throw;
			}
		}

		/// <summary>
		/// Zooms in or out the view.
		/// </summary>
		/// <param name="location">Point to zoom in or out.</param>
		/// <param name="direction">Kind of zoom.</param>
		/// <returns>False if the new scale is too big or too small.
		/// Otherwise returns true.</returns>
		internal bool Zoom(Point location, ZoomDirection direction) {
			// Same sequence as ZoomToRectangle, but the transform zooms about the given canvas
			// point.
			try {
				location = ControlToCanvas(location);

				ResetStateError();
				currentZoomMode = ZoomMode.Manual;
				// In zooms in and anything else zooms out, in the same
				// way as in ZoomToRectangle.
				if (direction == ZoomDirection.In) {
					currentTransform.ZoomIn(location);
				} else {
					currentTransform.ZoomOut(location);
				}
				currentTransform.SaveManualTranslation();

				UpdateContent();
				currentTransform.SaveManualTranslation();
				Invalidate();
				// Forces an immediate repaint so repeated wheel zooms show each step.
				Update();
				return true;
			} catch (Exception x) {
				isInStateError = true;
				stateErrorException = x;
				Invalidate();
				return false;
			}
		}

		/// <summary>
		/// Moves visible area of view by provided vector.
		/// </summary>
		/// <param name="x">Horizontal move.</param>
		/// <param name="y">Vertical move.</param>
		/// <returns>False if the new translation is too big. Otherwise returns true.</returns>
		public bool MoveView(int x, int y) {
			// Without any scrollbar the content fits the window, so there is nothing to move and
			// the call reports false.
			if (!VerticalScrollBar.Enabled && !HorizontalScrollBar.Enabled)
				return false;

			// Movement along an axis without a scrollbar is dropped. For example, MoveView(10, 5)
			// with only the horizontal bar enabled moves by (10, 0).
			if (x != 0 && !HorizontalScrollBar.Enabled)
				x = 0;

			if (y != 0 && !VerticalScrollBar.Enabled)
				y = 0;

			try {
				currentZoomMode = ZoomMode.Manual;

				// The Save, InvalidateTransform, Save order matches the zoom methods: the first
				// save lets the restore keep the move, and the second keeps any clamping.
				currentTransform.Move(x, y);
				currentTransform.SaveManualTranslation();
				InvalidateTransform();
				currentTransform.SaveManualTranslation();

				// The scroll position mirrors the negated translation, which is the same sign
				// convention OnScrollBarsScroll uses to read it back.
				AutoScrollPosition = new Point(
					-currentTransform.Translation.X,
					-currentTransform.Translation.Y);

				Invalidate();
				Update();

				return true;

			} catch (Exception x2) {
				isInStateError = true;
				stateErrorException = x2;

				Invalidate();
				return false;
			}
		}

		/// <summary>
		/// Update content after device context or zoom mode change
		/// </summary>
		private void UpdateContent() {
			// do not update content until paint event
			if (ClientRectangle.Size.IsEmpty ||
				dataBoundingBox.IsEmpty)
				return;

			// Showing or hiding scrollbars changes ScrollableArea, which in turn changes the
			// fill-window transform. Up to three passes (iterations 0 to 2) are made until the
			// area stops changing.
			for (int iteration = 0; iteration <= 2; iteration++) {
				Rectangle oldArea = ScrollableArea;

				// always invalidate transform first
				// mainly to mark invalid size for processing
				InvalidateTransform();
				if (isInStateError)
					return;

				// update contentRect and internal data
				UpdateContentRectangle();

				if (currentZoomMode == ZoomMode.Manual) {
					// determine how the preview position 
					// should be changed not to move the content
					// when window is resized
					int xDelta = (Size.Width - previousWindowSize.Width) / 2;
					int yDelta = (Size.Height - previousWindowSize.Height) / 2;

					if (xDelta != 0 || yDelta != 0) {
						currentTransform.Move(xDelta, yDelta);
					}

					// Only twice the applied delta is added, so an odd remainder carries into the
					// next call. A 201 px growth moves 100 px and leaves 1 px pending.
					previousWindowSize.Width += xDelta * 2;
					previousWindowSize.Height += yDelta * 2;
				} else {
					// The fitted modes recompute placement from scratch, so only the size is
					// recorded here for a later switch to manual mode.
					previousWindowSize = ClientSize;
				}

				// update scrollable area state
				UpdateScrollbars();
				if (oldArea == ScrollableArea) {
					// scrollable area is not changed - OK
					break;
				}

				// otherwise perform content update again
				// because of new amount of needed free space
			}

			// invalidate transform second time
			// to correct transform after scrollable
			// area stabilization
			InvalidateTransform();

			// update scroll coordinates after transform update
			AutoScrollPosition = new Point(
				-currentTransform.Translation.X ,
				-currentTransform.Translation.Y );
		}

		protected override void OnLayout(LayoutEventArgs levent) {
			base.OnLayout(levent);

			UpdateScrollableArea();
			UpdateContent();

			// The warning icon sits in the top-right corner of the scrollable area, inset by 3
			// logical pixels, with the icon resource scaled by DPI. The mouse handlers hit-test
			// against this rectangle.
			warningRectangle = new Rectangle(
				ScrollableArea.Right - (int)(Resources.WarningIcon.Width * TallaRo.Controls.HighDPIHelper.RelativeDPI) - (int)(3 * TallaRo.Controls.HighDPIHelper.RelativeDPI),
				ScrollableArea.Top + (int)(3 * TallaRo.Controls.HighDPIHelper.RelativeDPI),
				(int)(Resources.WarningIcon.Width * TallaRo.Controls.HighDPIHelper.RelativeDPI),
				(int)(Resources.WarningIcon.Height * TallaRo.Controls.HighDPIHelper.RelativeDPI));
		}

		/// <summary>
		/// Releases the toolset and settings subscriptions first so no shared event reaches a
		/// half-disposed view, then disposes owned items, pens, the palette, the menu, the tooltip
		/// and the dialog.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if (disposing) {
				UnsubscribeFromToolset();

				DRAMEVANSettings.Instance.Options.PreviewsSettings.DisplayRegionBorderChanged -= DisplaySettingsChanged;
				DRAMEVANSettings.Instance.Options.PreviewsSettings.DisplaySelectionBoxChanged -= DisplaySettingsChanged;
				DRAMEVANSettings.Instance.Options.PreviewsSettings.SynchronizeWithEditorColorsChanged -= DisplaySettingsChanged;

				if (backgroundItem != null) {
					backgroundItem.Dispose();
					backgroundItem = null;
				}

				if (selectionPen != null) {
					selectionPen.Dispose();
					selectionPen = null;
				}
				if (selectionBgPen != null) {
					selectionBgPen.Dispose();
					selectionBgPen = null;
				}

				foreach (PrimitiveItem pd in primitiveItems) {
					pd.Dispose();
				}

				primitiveItems.Clear();

				primitiveColors.Dispose();

				if (contextMenuStrip != null) {
					contextMenuStrip.Dispose();
					contextMenuStrip = null;
				}

				if (performanceTooltip != null) {
					performanceTooltip.Dispose();
					performanceTooltip = null;
				}

				if (saveFileDialog != null) {
					saveFileDialog.Dispose();
					saveFileDialog = null;
				}
			}

			base.Dispose(disposing);
		}

		public override PortSupportType GetViewPortSupportLevel(InstancedPort port) {
			return GetPortSupportLevel(port.OriginalPort);
		}

		/// <summary>
		/// True when the background is missing or empty and every primitive is empty. With no
		/// primitives at all, All returns true.
		/// </summary>
		public bool IsDataEmpty {
			get {
				if (backgroundItem == null || backgroundItem.IsEmpty)
					return primitiveItems.All(viewData => viewData.IsEmpty);
				return false;
			}
		}

		public bool HasBackground {
			get { return backgroundItem != null; }
		}

		public bool HasNonEmptyBackground {
			get { return backgroundItem != null && !backgroundItem.IsEmpty; }
		}

		/// <summary>
		/// Also tells the palette there is no background image, which affects how primitive colours
		/// are picked.
		/// </summary>
		private void RemoveBackground() {
			if (HasBackground) {
				backgroundItem.Dispose();
				backgroundItem = null;
				primitiveColors.HasBackgroundImage = false;
			}
		}

		private void ResetPalette() {
			if (primitiveColors.SynchronizedMode != DRAMEVANSettings.Instance.Options.PreviewsSettings.SynchronizeWithEditorColors) {
				primitiveColors.SynchronizedMode = DRAMEVANSettings.Instance.Options.PreviewsSettings.SynchronizeWithEditorColors;
				UpdatePrimitiveColors();
			}
		}

		/// <summary>
		/// Only one background may exist, and callers remove the old one first (OnPortAdded does
		/// this). The background is put in slot 0 of the port panel, while primitives are added to
		/// the end of both lists and therefore painted on top.
		/// </summary>
		private BaseImageViewItem AddPortItem(InstancedPort port) {
			if (IsMainType(port)) {
				if (HasBackground)
					throw new InvalidOperationException("Adding main image port to view that already contains background image.");

				switch (port.DataType.GetCoreTypeName()) {
				case "Image":
					backgroundItem = new ImageItem(port);
					break;
				case "SpatialMap":
					backgroundItem = new SpatialMapItem(port);
					break;
				default:
					throw new InvalidOperationException("Invalid data type of ImageView main data type item.");
				}

				// Slot 0 keeps the background first in the panel, matching the Ports enumeration
				// order.
				portDetails.InsertPort(0, port);
				return backgroundItem;
			} else {
				PrimitiveItem pd = new PrimitiveItem(port, this);
				primitiveItems.Add(pd);
				portDetails.AddPort(port);
				return pd;
			}
		}

		/// <summary>
		/// Removed primitives are disposed inside the RemoveAll predicate so their native data is
		/// released as they leave the list.
		/// </summary>
		private void RemovePortItem(InstancedPort port) {
			if (HasBackground && backgroundItem.Port == port) {
				RemoveBackground();
			} else {
				primitiveItems.RemoveAll(item => {
					if (item.Port == port) {
						item.Dispose();
						return true;
					} else {
						return false;
					}
				});
			}
			portDetails.RemovePort(port);
		}

		/// <summary>
		/// Moves a primitive to the given draw position. Out-of-range indices, or a port already at
		/// that index, leave the order alone.
		/// </summary>
		private void SetPrimitiveItemIndex(InstancedPort port, int index) {
			if (port == null || index < 0 || index >= primitiveItems.Count)
				return;
			if (primitiveItems[index].Port == port)
				return;

			PrimitiveItem itemToMove = FindPrimitiveItem(selectedPort);
			if (itemToMove == null)
				return;

			primitiveItems.Remove(itemToMove);
			primitiveItems.Insert(index, itemToMove);

			// The panel lists the background first, so primitive index 0 maps to panel row 1 when
			// a background exists.
			portDetails.SetPortIndex(itemToMove.Port, HasBackground ? index + 1 : index);

			if (CanUpdate) {
				UpdatePrimitiveColors();
				UpdateTextInformation();
				Invalidate();
			}
		}

		/// <summary>
		/// Only primitives holding a BaseArrayPrimitive can switch navigation. Other ports are
		/// ignored.
		/// </summary>
		private void TogglePortArrayHandling(InstancedPort port) {
			if (port == null)
				return;

			PrimitiveItem primitiveItem = FindPrimitiveItem(port);
			if (primitiveItem == null)
				return;

			var arrayPrimitive = primitiveItem.Primitive as ImagePrimitives.BaseArrayPrimitive;

			if (arrayPrimitive == null)
				return;

			arrayPrimitive.EnableArrayHandling = !arrayPrimitive.EnableArrayHandling;

			if (arrayPrimitive.EnableArrayHandling) {
				// A newly enabled primitive is pinned to the current page so it shows the same
				// element as the other navigated layers.
				arrayPrimitive.FixedIndex = currentArrayIndex;
			}

			if (CanUpdate) {
				UpdateArrayHandling();
				UpdateBoundingBox();
				UpdatePrimitiveColors();
				UpdateTextInformation();
				LayoutDetails();
				Invalidate();
			}
		}

		/// <summary>
		/// Port events stay suspended while the item is created and filled, and are resumed without
		/// raising them once the base handler has run.
		/// </summary>
		protected override void OnPortAdded(PortModifiedEventArgs e) {
			SuspendPortEvents();

			// PostProcessingMethod is stored on the background ImageItem. It is captured here and
			// reapplied so a replaced background keeps the previous method instead of starting
			// from the new item's default.
			var currentPostProcessingMethod = PostProcessingMethod;
			
			// A new main port replaces any existing background and resets the zoom to fit the new
			// content.
			if (IsMainType(e.Port)) {
				if (HasBackground)
					RemovePort(backgroundItem.Port);
				currentZoomMode = ZoomMode.FillWindow;
			}

			ResetDataError();

			var item = AddPortItem(e.Port);
			// Reports whether the data stream could be locked within the 50 timeout used by
			// UpdateItemData.
			e.IsDataUpdated = UpdateItemData(item);

			PostProcessingMethod = currentPostProcessingMethod;

			if (CanUpdate) {
				UpdateArrayHandling();
				UpdateBoundingBox();
				UpdatePrimitiveColors();
				UpdateTextInformation();
				LayoutDetails();
				Invalidate();
			}
			base.OnPortAdded(e);
			ResumePortEvents(false);
		}

		/// <summary>
		/// The selection is cleared if it pointed at the removed port, so later menu actions don't
		/// use a port that is no longer shown.
		/// </summary>
		protected override void OnPortRemoved(PortRemovedEventArgs e) {
			RemovePortItem(e.Port);
			if (selectedPort == e.Port)
				selectedPort = null;

			if (CanUpdate) {
				UpdateArrayHandling();
				UpdateBoundingBox();
				UpdatePrimitiveColors();
				UpdateTextInformation();
				LayoutDetails();
				Invalidate();
			}
			base.OnPortRemoved(e);
		}

		/// <summary>
		/// Each suspension adds one to the details layout counter, so panel layout requests are
		/// collected until resume.
		/// </summary>
		protected override void OnUpdateSuspended() {
			SuspendDetailsLayout();
			base.OnUpdateSuspended();
		}

		/// <summary>
		/// Runs the full refresh chain once for everything that changed during the suspension, then
		/// lets any pending panel layout run.
		/// </summary>
		protected override void OnUpdateResumed() {
			UpdateArrayHandling();
			UpdateBoundingBox();
			UpdatePrimitiveColors();
			UpdateTextInformation();
			Invalidate();
			LayoutDetails();
			ResumeDetailsLayout();

			base.OnUpdateResumed();
		}

		/// <summary>
		/// Translates item state into flags: Hidden for an invisible item and ArrayNavigation for
		/// an array primitive with navigation on. Unknown ports give None.
		/// </summary>
		public override PortViewFlags GetPortFlags(InstancedPort port) {
			PortViewFlags flags = PortViewFlags.None;
			var item = FindItem(port);
			if (item != null) {
				if (!item.Visible)
					flags |= PortViewFlags.Hidden;
				if (item is PrimitiveItem) {
					var array = ((PrimitiveItem) item).Primitive as ImagePrimitives.BaseArrayPrimitive;
					if (array != null && array.EnableArrayHandling)
						flags |= PortViewFlags.ArrayNavigation;
				}
			}
			return flags;
		}

		/// <summary>
		/// Applies the flags back to the item and the port panel. The ArrayNavigation bit only
		/// affects primitives that hold an array.
		/// </summary>
		public override void SetPortFlags(InstancedPort port, PortViewFlags value) {
			var item = FindItem(port);
			if (item == null)
				return;
			// The item is visible exactly when the Hidden bit is clear.
			item.Visible = ((value & PortViewFlags.Hidden) == PortViewFlags.None);
			portDetails.SetPortVisible(port, item.Visible);
			if (item is PrimitiveItem) {
				var array = ((PrimitiveItem) item).Primitive as ImagePrimitives.BaseArrayPrimitive;
				if (array != null) {
					array.EnableArrayHandling = ((value & PortViewFlags.ArrayNavigation) != PortViewFlags.None);
				}
			}

			if (CanUpdate) {
				UpdateBoundingBox();
				UpdateTextInformation();
				Invalidate();
			}
		}

		/// <summary>
		/// Clears the pending flag first, so a deferred page change is applied only once.
		/// </summary>
		private void UpdatePrimitivesArrayIndex() {
			arrayIndexChangePending = false;
			if (!arrayHandlingEnabled) {
				return;
			}

			// The background setter clamps the index and reloads the port data for the new
			// element.
			if (HasBackground && backgroundItem.HasItemsArray) {
				backgroundItem.CurrentArrayItem = currentArrayIndex;
			}

			foreach (var primitiveItem in primitiveItems) {
				var primitive = primitiveItem.Primitive as ImagePrimitives.BaseArrayPrimitive;
				if (primitive != null && primitive.EnableArrayHandling) {
					primitive.FixedIndex = currentArrayIndex;
				}
			}
		}

		/// <summary>
		/// Works out whether navigation is needed and how many pages there are, then shows or hides
		/// the menu and clamps currentArrayIndex to the page range.
		/// </summary>
		private void UpdateArrayHandling() {
			bool isArrayEnabled = false;
			bool isPageChanged = false;
			var itemsCount = 0;
			foreach (var primitiveItem in primitiveItems) {
				var primitive = primitiveItem.Primitive as ImagePrimitives.BaseArrayPrimitive;
				if (primitive != null && primitive.EnableArrayHandling) {
					isArrayEnabled = true;
					// Among primitives the largest element count sets the page count. For example,
					// arrays of 5 and 8 elements give 8 pages.
					itemsCount = Math.Max(itemsCount, primitive.Count);
					if (primitive.FixedIndex != currentArrayIndex) {
						isPageChanged = true;
					}
				}
			}

			// An array background overrides the primitive count rather than joining the maximum.
			// With arrays of 5 and 8 and a 3-image background, the menu shows 3 pages.
			if (backgroundItem != null && backgroundItem.HasItemsArray) {
				isArrayEnabled = true;
				itemsCount = backgroundItem.ArrayItemsCount;
				if (backgroundItem.CurrentArrayItem != currentArrayIndex) {
					isPageChanged = true;
				}
			}

			// An index beyond the range, such as one left over after the data shrank, forces the
			// clamping below.
			if (isArrayEnabled && currentArrayIndex >= itemsCount) {
				isPageChanged = true;
			}

			if (isArrayEnabled && arrayHandlingEnabled && arrayHandlingMenu1.Count != itemsCount) {
				isPageChanged = true;
			}

			if (((isArrayEnabled != arrayHandlingEnabled) || isPageChanged)) {
				arrayHandlingEnabled = isArrayEnabled;
				if (arrayHandlingEnabled) {
					// For example, index 7 with 3 pages becomes 2, and the initial -1 becomes 0.
					// With zero pages the index becomes -1.
					if (currentArrayIndex >= itemsCount) {
						currentArrayIndex = itemsCount - 1;
					} else if (currentArrayIndex < 0) {
						currentArrayIndex = 0;
					}
					arrayHandlingMenu1.Visible = true;
					arrayHandlingMenu1.Count = itemsCount;
					arrayHandlingMenu1.CurrentPage = currentArrayIndex;
					// While a page change waits for the background to reload, the index is not
					// pushed yet. UpdateItemData applies it once that reload finishes.
					if (!arrayIndexChangePending) {
						UpdatePrimitivesArrayIndex();
					}
				} else {
					// The menu is re-enabled because a deferred change may have disabled it, and
					// -1 marks that no page is selected.
					arrayHandlingMenu1.Visible = false;
					arrayHandlingMenu1.Enabled = true;
					arrayIndexChangePending = false;
					currentArrayIndex = -1;
				}
			}
		}

		/// <summary>
		/// A state error takes priority over a data error, which takes priority over lastError.
		/// </summary>
		public string LastErrorMessage {
			get {
				if (isInStateError && stateErrorException != null)
					return stateErrorException.Message;
				if (isInDataError && dataErrorException != null)
					return dataErrorException.Message;
				return lastError;
			}
		}

		private PrimitiveItem FindPrimitiveItem(Program.InstancedPort port) {
			foreach (var item in primitiveItems) {
				if (item.Port == port) {
					return item;
				}
			}
			return null;
		}

		private BaseImageViewItem FindItem(Program.InstancedPort port) {
			if (backgroundItem != null && backgroundItem.Port == port) {
				return backgroundItem;
			}
			return FindPrimitiveItem(port);
		}

		/// <summary>
		/// Exposes the array menu as child 0, followed by the visible details panels in Details
		/// order.
		/// </summary>
		private class ImageViewAccessibleObject : ControlAccessibleObject {

			private ImageView ImageViewControl {
				get { return Owner as ImageView; }
			}

			public string Info {
				get {
					if (!ImageViewControl.ShowViewInfo)
						return String.Empty;
					return ImageViewControl.GetInfoString();
				}
			}

			public ImageViewAccessibleObject(ImageView owner) : base(owner) {
			}

			/// <summary>
			/// The count includes the menu even when it is hidden, plus only the visible panels, so
			/// GetChild indices line up with this count.
			/// </summary>
			public override int GetChildCount() {
				return 1 + ImageViewControl.Details.Where(d => d.Visible).Count();
			}

			public override AccessibleObject GetChild(int index) {
				if (index >= 0 && index < GetChildCount()) {
					if (index == 0)
						return ImageViewControl.arrayHandlingMenu1.AccessibilityObject;
					else
						return ImageViewControl.Details.Where(d => d.Visible).ElementAt(index - 1).AccessibilityObject;
				}
				return null;
			}
		}

		/// <summary>
		/// Common base for the background and primitive items. It holds the port, which must not be
		/// null, and a visibility flag that painting, hit testing and bounding boxes respect.
		/// </summary>
		abstract class BaseImageViewItem : IDisposable {
			public abstract string Info { get; }
			public abstract bool IsEmpty { get; }

			InstancedPort port;

			public InstancedPort Port { get { return port; } }

			public bool Visible = true;

			protected BaseImageViewItem(InstancedPort port) {
				if (port == null) throw new ArgumentNullException("port");
				this.port = port;
			}

			public abstract void SetData(PortStreamRef data);
			public abstract void Dispose();
		}

		/// <summary>
		/// Base for background items painted from an image buffer. It keeps a cached GDI bitmap
		/// that is rebuilt whenever its required size changes or Invalidate drops it.
		/// </summary>
		abstract class BaseImageItem : BaseImageViewItem {
			protected Bitmap bitmap = null;

			public abstract bool HasItemsArray { get; }
			public abstract int ArrayItemsCount { get; }
			public abstract int CurrentArrayItem { get; set; }

			public abstract RectangleF GetBoundingBox();

			public abstract void Paint(Graphics g, PreviewTransform transform, bool highQuality);

			public BaseImageItem(InstancedPort port) : base(port) {}

			protected void DisposeBitmap() {
				if (bitmap != null) {
					bitmap.Dispose();
					bitmap = null;
				}
			}

			/// <summary>
			/// Dropping the bitmap forces the next paint to rebuild it, for example after a quality
			/// change.
			/// </summary>
			public void Invalidate() {
				DisposeBitmap();
			}

			/// <summary>
			/// Paints the buffer scaled by the transform, converting it to a bitmap no larger than
			/// needed at the current zoom.
			/// </summary>
			protected void PaintInternal(Graphics g, PreviewTransform transform, BravaRex.Image imageBuffer, bool highQuality) {
				if (imageBuffer == null || !imageBuffer.Valid)
					return;

				// This is the size in view pixels. Below 2 px in either direction nothing is
				// painted.
				int viewWidth = (int) Math.Floor(imageBuffer.Width * transform.Scale);
				int viewHeight = (int)Math.Floor(imageBuffer.Height * transform.Scale);
				if (viewWidth < 2 || viewHeight < 2)
					return;

				// Depths the preview can't convert are shown as a black rectangle of the scaled
				// size.
				if (!imageBuffer.ValidPreviewDepth) {
					g.FillRectangle(Brushes.Black, transform.Translation.X, transform.Translation.Y, viewWidth, viewHeight);
					return;
				}

				int bmpWidth, bmpHeight;
				// High quality at a scale above 0.5 keeps full resolution. Otherwise the bitmap is
				// reduced to the view size, so a 4000x3000 image at scale 0.25 becomes 1000x750.
				if (highQuality && transform.Scale > 0.5) {
					bmpWidth = imageBuffer.Width;
					bmpHeight = imageBuffer.Height;
				} else {
					bmpWidth = Math.Min(imageBuffer.Width, viewWidth);
					bmpHeight = Math.Min(imageBuffer.Height, viewHeight);
				}

				// The bitmap area is limited to maxBitmapSize pixels by scaling both sides by the
				// square root of the excess. For example, 20000x10000 is twice the limit, so each
				// side shrinks by 1/sqrt(2) to about 14142x7071.
				if (bmpHeight * bmpWidth > maxBitmapSize) {
					double scaleCorrection = 1.0 / Math.Sqrt((double)bmpHeight * bmpWidth / maxBitmapSize);
					bmpWidth = (int)(bmpWidth * scaleCorrection);
					bmpHeight = (int)(bmpHeight * scaleCorrection);
				}

				// The cached bitmap is reused only when its size matches exactly, so panning does
				// not rebuild it.
				if (bitmap != null) {
					if (bitmap.Width != bmpWidth || bitmap.Height != bmpHeight) {
						DisposeBitmap();
					}
				}

				if (bitmap == null) {
					bitmap = imageBuffer.CreateBitmap(bmpWidth, bmpHeight, highQuality);
				}

				// A failed conversion throws, and DrawView catches it and turns it into a state
				// error.
				if (bitmap == null)
					throw new ApplicationException("Bad image preview buffer state");

				// interpolation mode for drawing bitmap
				if (!highQuality) {
					g.InterpolationMode = InterpolationMode.NearestNeighbor;
				} else {
					if (viewWidth == bitmap.Width) {
						// no zoom, no filtering needed
						g.InterpolationMode = InterpolationMode.NearestNeighbor;
					} else {
						// Integer ratio of view to bitmap width. Enlargement of 2 or more uses
						// nearest neighbour to keep pixels sharp, so 3000 over 1000 gives 3 and
						// nearest neighbour, while 1500 over 1000 gives 1 and bilinear.
						if (viewWidth / bitmap.Width >= 2) {
							g.InterpolationMode = InterpolationMode.NearestNeighbor;
						} else {
							g.InterpolationMode = InterpolationMode.Bilinear;
						}
					}
				}
				g.PixelOffsetMode = PixelOffsetMode.HighQuality;

				transform.MainImageSize = new Size(imageBuffer.Width, imageBuffer.Height);
				// The bitmap is drawn over the full image rectangle, so a reduced bitmap is
				// stretched back to the image's own width and height.
				transform.DrawImage(g, bitmap, 0, 0, imageBuffer.Width, imageBuffer.Height);
			}

			/// <summary>
			/// Checks whether image data is valid.
			/// </summary>
			protected static bool VerifyImageData(int width, int height, int pitch, int depth, BravaRex.PlainType type, int dataSize) {
				try {
					// Depth must be 1 to 4 channels. Negative sizes are rejected.
					if (width < 0 || height < 0 || pitch < 0 || depth < 1 || depth > 4 || dataSize < 0)
						return false;

					int typeSize;
					switch (type) {
					case BravaRex.PlainType.Int8: typeSize = 1; break;
					case BravaRex.PlainType.UInt8: typeSize = 1; break;
					case BravaRex.PlainType.Int16: typeSize = 2; break;
					case BravaRex.PlainType.UInt16: typeSize = 2; break;
					case BravaRex.PlainType.Int32: typeSize = 4; break;
					case BravaRex.PlainType.Real: typeSize = 4; break;
					default:
						return false;
					}

					// checked turns overflow into an exception, which the catch below turns into
					// false.
					int pixelSize = checked(width * depth * typeSize);
					// The row pitch must hold one row and may exceed it by at most 128 bytes, and
					// all rows must fit in the data. For example, width 640, depth 3, UInt8 needs
					// pitch 1920 to 2048, and at height 480 and pitch 1920 the data must hold
					// 921600 bytes.
					if (checked(pixelSize > pitch || (pitch - pixelSize) > 128 || pitch * height > dataSize))
						return false;

					return true;
				} catch {
					return false;
				}
			}
		}

		/// <summary>
		/// Background built from Image data. The original buffer holds the port's image, and
		/// postprocessedBuffer, when present, is what gets painted, while pixel picks, profiles and
		/// saves read the original.
		/// </summary>
		class ImageItem : BaseImageItem, IDisposable {
			int currentImageId = 0;
			bool disposed = false;

			BravaRex.Image originalBuffer;
			BravaRex.Image postprocessedBuffer;

			string info = null;
			/// <summary>
			/// Guards the buffers and cached bitmap between data updates and painting, pixel reads,
			/// profile creation and saving.
			/// </summary>
			object imageLock = new object();
			int imageCount;
			bool hasImageList;

			PostProcessingMethod postProcessingMethod;
			BravaRex.ColorizeImageState colorizeState = null;

			public ImageItem(InstancedPort port)
				: base(port) 
			{
				// The buffer object exists for the item's whole life and is reset in place.
				// IsEmpty checks for null only after Dispose.
				originalBuffer = new BravaRex.Image();
				postprocessedBuffer = null;
			}

			public int Depth {
				get { return (originalBuffer == null) ? 0 : originalBuffer.Depth; }
			}

			public BravaRex.PlainType Type {
				get { return (originalBuffer == null) ? BravaRex.PlainType.UInt8 : originalBuffer.Type; }
			}

			public override int ArrayItemsCount {
				get { return imageCount; }
			}

			public override bool HasItemsArray {
				get { return hasImageList; }
			}

			public override void SetData(PortStreamRef data) {
				OnDataChanged(data);
			}

			public override int CurrentArrayItem {
				get { return currentImageId; }
				set {
					// Clamps into 0 to count minus one, so an empty list yields 0, then reloads
					// the port data only when the index really changed.
					value = Math.Max(0, Math.Min(ArrayItemsCount - 1, value));
					if (currentImageId != value) {
						currentImageId = value;

						TryForceDataUpdate();
					}
				}
			}

			public override string Info {
				get { return info ?? Translator.Tr("(No image)"); }
			}

			/// <summary>
			/// Empty covers a disposed or invalid buffer as well as one that was never filled.
			/// </summary>
			public override bool IsEmpty {
				get {
					lock (imageLock) {
						return originalBuffer == null || originalBuffer.IsDisposed || !originalBuffer.Valid;
					}
				}
			}

			public override RectangleF GetBoundingBox() {
				lock (imageLock) {
					if (originalBuffer != null && originalBuffer.Valid) {
						return new RectangleF(0, 0, originalBuffer.Width, originalBuffer.Height);
					}
				}
				return RectangleF.Empty;
			}

			/// <summary>
			/// Runs under the image lock, so a paint never sees half-updated buffers. The cached
			/// bitmap is dropped first because its contents belong to the old data.
			/// </summary>
			void OnDataChanged(PortStreamRef data) {
				lock (imageLock) {
					DisposeBitmap();

					// Missing data, an empty stream or a NULL-kind type clears the image and any
					// post-processed copy, and the info text shows no data.
					if (data == null || data.IsEmpty || data.Type.Kind == Garmetra.TypeKind.NULL) {
						originalBuffer.Reset();
						hasImageList = false;
						info = Translator.Tr("(No data)");
						if (postprocessedBuffer != null) {
							postprocessedBuffer.Dispose();
							postprocessedBuffer = null;
						}
						return;
					}

					UpdateImage(data.GarmetraData);

					ApplyPostProcessing();
				}
			}

			/// <summary>
			/// Rereads the port after an element change. It returns false when the stream can't be
			/// locked within the timeout value of 150, and the old image stays until the next
			/// update.
			/// </summary>
			bool TryForceDataUpdate() {
				using (PortStreamRef streamRef = Port.LockDataStream(150)) {
					if (streamRef != null) {
						OnDataChanged(streamRef);
						return true;
					}
				}
				return false;
			}

			/// <summary>
			/// Unwraps the data into one image buffer. arrayRank counts list levels already
			/// entered, and only one list level is navigable.
			/// </summary>
			private void UpdateImage(Garmetra.Data imageData, int arrayRank = 0) {
				if (imageData == null || imageData.IsNil) {
					originalBuffer.Reset();
					info = "(Nil)";
					hasImageList = (arrayRank > 0);
					return;
				}

				// A conditional or optional wrapper is unwrapped once before the type checks
				// below.
				if (imageData.TypeKind == Garmetra.TypeKind.CONDITIONAL) {
					imageData = imageData.asConditional().Value;
				} else if (imageData.TypeKind == Garmetra.TypeKind.OPTIONAL) {
					imageData = imageData.asOptional().Value;
				}

				// A list at the top level selects element currentImageId and recurses with rank 1.
				// A list found inside a list is reported as a hidden multidimensional array.
				if (imageData.TypeKind == Garmetra.TypeKind.LIST) {
					if (arrayRank >= 1) {
						originalBuffer.Reset();
						info = "(" + Translator.Tr("Multidimensional image array") + ") [" + Translator.TrContext("hidden", "image array") + "]";
						hasImageList = false;
						return;
					}

					Garmetra.List imageList = imageData.asList();
					// Clamps the current element when the list shrank. For example, index 4 with a
					// 3-element list becomes 2.
					currentImageId = Math.Max(0, Math.Min(imageList.Count - 1, currentImageId));
					imageCount = imageList.Count;

					if (imageList.Count > 0) {
						UpdateImage(imageList[currentImageId], arrayRank + 1);
					} else {
						originalBuffer.Reset();
						info = Translator.Tr("(Empty array)");
						hasImageList = true;
					}
					return;
				}

				// hasImageList reports that the image came from a list, even when the element
				// turns out not to be an image.
				hasImageList = (arrayRank > 0);
				if (imageData.TypeKind != Garmetra.TypeKind.STRUCT || imageData.TypeName != "Image") {
					originalBuffer.Reset();
					info = Translator.Tr("(No image)");
					return;
				}

				Garmetra.Struct image = imageData.asStruct();

				int srcWidth = image["Width"].asInt().Value;
				int srcHeight = image["Height"].asInt().Value;
				int srcPitch = image["Pitch"].asInt().Value;
				BravaRex.PlainType srcType = (BravaRex.PlainType) image["Type"].asEnum().Selected;
				int srcDepth = image["Depth"].asInt().Value;
				Garmetra.Blob srcData = image["Data"].asBlob();

				if (!VerifyImageData(srcWidth, srcHeight, srcPitch, srcDepth, srcType, srcData.Size)) {
					originalBuffer.Reset();
					info = Translator.Tr("(Invalid image)");
					return;
				}

				// The blob either holds a managed array or points at native memory, and the
				// matching Reset overload is chosen.
				if (srcData.Pointer == IntPtr.Zero) {
					originalBuffer.Reset(srcWidth, srcHeight, srcPitch, srcType, srcDepth, srcData.Data);
				} else {
					originalBuffer.Reset(srcWidth, srcHeight, srcPitch, srcType, srcDepth, srcData.Pointer);
				}

				// The info reads as width x height, then depth x type, for example "640x480
				// 3xUInt8", with a warning appended when the preview can't show it properly.
				if (originalBuffer.Valid) {
					info = string.Format("{0}x{1} {2}x{3}", originalBuffer.Width, originalBuffer.Height, originalBuffer.Depth, originalBuffer.Type);

					if (!originalBuffer.ValidPreviewDepth) {
						info += " " + Translator.Tr("(Image depth not valid for preview!)");
					} else if (originalBuffer.Width * originalBuffer.Height > maxBitmapSize) {
						info += " " + Translator.Tr("(Image too big!)");
					}
				} else {
					if (originalBuffer.Width == 0 && originalBuffer.Height == 0 && originalBuffer.Data == IntPtr.Zero) {
						info = Translator.Tr("(Empty image)");
					} else {
						info = Translator.Tr("(Unable to display image!)");
					}
				}
			}

			/// <summary>
			/// Rebuilds the post-processed copy from the original. With no method, or an invalid
			/// original, the copy is released and Paint falls back to the original.
			/// </summary>
			void ApplyPostProcessing() {
				if (postProcessingMethod == PostProcessingMethod.None || !originalBuffer.Valid) {
					if (postprocessedBuffer != null) {
						postprocessedBuffer.Dispose();
						postprocessedBuffer = null;
					}
					return;
				}
				if (postprocessedBuffer == null)
					postprocessedBuffer = new BravaRex.Image();
				info = string.Format("{0}x{1} {2}x{3}", originalBuffer.Width, originalBuffer.Height, originalBuffer.Depth, originalBuffer.Type);
				try {
					PostProcessingHelper.ApplyPostProcessingToImage(originalBuffer, postProcessingMethod, postprocessedBuffer);
				} catch (Exception e) {
					// On failure the copy is released, so the original is painted, and the error
					// text is appended to the info.
					if (postprocessedBuffer != null) {
						postprocessedBuffer.Dispose();
						postprocessedBuffer = null;
					}
					info += " (" + Translator.Tr("Post-processing error: {0}", e.Message) + ")";
				}
			}

			public override void Paint(Graphics g, PreviewTransform transform, bool highQuality) {
				// we lock only paint method and SetData, while UpdateData uses SetData;
				// this prevents performance hampering of displaying ports
				lock (imageLock)
					PaintInternal(g, transform, (postprocessedBuffer ?? originalBuffer), highQuality);
			}

			/// <summary>
			/// Reads from the original buffer, so picked values ignore post-processing. Coordinates
			/// outside the image return false with a default pixel.
			/// </summary>
			public bool TryGetPixel(int x, int y, out BravaRex.Pixel color) {
				lock (imageLock) {
					if (!originalBuffer.Valid || x < 0 || y < 0 || x >= originalBuffer.Width || y >= originalBuffer.Height) {
						color = new BravaRex.Pixel();
						return false;
					}
					
					color = originalBuffer.GetPixel(x, y);
					return true;
				}
			}

			public float[][] CreateImageProfile(Point p1, Point p2) {
				lock (imageLock) {
					// check if length of the segment is not too large
					double length = Math.Sqrt((p2.X - p1.X) * (long)(p2.X - p1.X) + (p2.Y - p1.Y) * (long)(p2.Y - p1.Y));
					if (length > 20000) {
						ZENLEVIO.Forms.MessageBox.Show(Translator.Tr("Segment selected for profile generation is too long."), "", MessageBoxButtons.OK, MessageBoxIcon.Error);
						return null;
					}

					if (originalBuffer == null || !originalBuffer.Valid)
						return null;

					// One profile array per channel, filled by sampling that channel along the
					// segment with nearest-neighbour interpolation.
					float[][] data = new float[originalBuffer.Depth][];

					using (BravaRex.Path scanPath = new BravaRex.Path(new BravaRex.Segment2D(p1.X, p1.Y, p2.X, p2.Y)))
					using (BravaRex.Path path = new BravaRex.Path())
					using (BravaRex.Image channelData = new BravaRex.Image())
					using (BravaRex.Profile profile = new BravaRex.Profile())
					using (BravaRex.ScanMapState scan = new BravaRex.ScanMapState()) {
						for (int channel = 0; channel < originalBuffer.Depth; channel++) {
							// SelectChannel reuses channelData for each channel, and
							// profile.ToArray copies the values out before the next channel
							// overwrites them.
							BravaRexKit.AVL.SelectChannel(originalBuffer, channel, channelData);
							BravaRexKit.AVL.ImageProfileAlongPath(scan, channelData, scanPath, 1,
								new BravaRex.SamplingParams(BravaRex.InterpolationMethod.NearestNeighbour, 1f, null), 0, default(BravaRex.AccumulationMode), profile, path);
							data[channel] = profile.ToArray();
						}
					}

					return data;
				}
			}

			public void SaveToFile(string fileName) {
				lock (imageLock) {
					if (originalBuffer == null || !originalBuffer.Valid)
						return;
					originalBuffer.Save(fileName);
				}
			}

			/// <summary>
			/// The disposed flag makes repeated calls do nothing.
			/// </summary>
			public override void Dispose() {
				if (!disposed) {
					DisposeBitmap();
					if (postprocessedBuffer != null) {
						postprocessedBuffer.Dispose();
						postprocessedBuffer = null;
					}
					if (originalBuffer != null) {
						originalBuffer.Dispose();
						originalBuffer = null;
					}
					if (colorizeState != null) {
						colorizeState.Dispose();
						colorizeState = null;
					}
					disposed = true;
					GC.SuppressFinalize(this);
				}
			}

			/// <summary>
			/// An unchanged method returns early. Otherwise the copy is rebuilt and the cached
			/// bitmap dropped, so the next paint shows the new result.
			/// </summary>
			internal void SetPostProcessingMethod(PostProcessingMethod method) {
				if (postProcessingMethod == method)
					return;
				postProcessingMethod = method;
				ApplyPostProcessing();
				Invalidate();
			}
			internal PostProcessingMethod GetPostProcessingMethod() {
				return postProcessingMethod;
			}
		}

		/// <summary>
		/// Background built from SpatialMap data. The map is visualised into imageBuffer for
		/// painting, and TryProbeOffset reads the map for the colour picker.
		/// </summary>
		class SpatialMapItem : BaseImageItem, IDisposable {
			BravaRex.SpatialMap map;
			BravaRex.Image imageBuffer;

			string info = null;
			int itemsCount;
			int currentItemId;
			bool hasArray;

			public SpatialMapItem(InstancedPort port) : base(port) {
				// Both native objects live for the item's lifetime and are reset rather than
				// recreated on each update.
				map = new BravaRex.SpatialMap();
				imageBuffer = new BravaRex.Image();
			}

			public override void Dispose() {
				DisposeBitmap();

				if (map != null)
					map.Dispose();
				if (imageBuffer != null)
					imageBuffer.Dispose();
			}

			public override int ArrayItemsCount {
				get { return itemsCount; }
			}

			public override bool HasItemsArray {
				get { return hasArray; }
			}

			public override void SetData(PortStreamRef data) {
				OnDataChanged(data);
			}

			public override int CurrentArrayItem {
				get {
					return currentItemId; 
				}
				set {
					// Same clamping and reload as ImageItem.CurrentArrayItem, with the same
					// timeout value of 150.
					value = Math.Max(0, Math.Min(itemsCount - 1, value));
					if (currentItemId != value) {
						currentItemId = value;

						using (PortStreamRef streamRef = Port.LockDataStream(150)) {
							if (streamRef != null) {
								OnDataChanged(streamRef);
							}
						}
					}
				}
			}

			public override string Info {
				get { return info ?? Translator.Tr("(No data)"); }
			}

			public override bool IsEmpty {
				get { return map == null || map.IsEmpty || map.IsDisposed; }
			}

			public override RectangleF GetBoundingBox() {
				if (map == null || map.IsEmpty)
					return RectangleF.Empty;
				return new RectangleF(0, 0, map.Width, map.Height);
			}

			void ResetMap() {
				map.Reset();
				imageBuffer.Reset();
			}

			/// <summary>
			/// Any exception from decoding is logged and turns into an empty map with an
			/// update-error info, so a bad map does not take down painting.
			/// </summary>
			void OnDataChanged(PortStreamRef data) {
				DisposeBitmap();

				if (data == null || data.IsEmpty || data.Type.Kind == Garmetra.TypeKind.NULL) {
					ResetMap();
					hasArray = false;
					info = Translator.Tr("(No data)");
					return;
				}

				// Only the decoding step is guarded. The empty-data case above is handled without
				// an exception.
				try {
					UpdateMap(data.GarmetraData);
				} catch (Exception x) {
					ResetMap();
					hasArray = false;
					info = Translator.Tr("(Update error)");
					Log.Error("SpatialMap update error: " + x.Message);
				}
			}

			/// <summary>
			/// Mirrors UpdateImage: one optional or conditional unwrap, one navigable list level,
			/// then a SpatialMap struct.
			/// </summary>
			void UpdateMap(Garmetra.Data mapData, int arrayRank = 0) {
				if (mapData == null || mapData.IsNil) {
					ResetMap();
					info = "(Nil)";
					hasArray = (arrayRank > 0);
					return;
				}

				if (mapData.TypeKind == Garmetra.TypeKind.CONDITIONAL) {
					mapData = mapData.asConditional().Value;
				} else if (mapData.TypeKind == Garmetra.TypeKind.OPTIONAL) {
					mapData = mapData.asOptional().Value;
				}

				// A nested list clears the map and reports no data instead of a multidimensional
				// message.
				if (mapData.TypeKind == Garmetra.TypeKind.LIST) {
					if (arrayRank >= 1) {
						ResetMap();
						info = Translator.Tr("(No data)");
						hasArray = false;
						return;
					}

					Garmetra.List mapList = mapData.asList();
					currentItemId = Math.Max(0, Math.Min(mapList.Count - 1, currentItemId));
					itemsCount = mapList.Count;

					if (mapList.Count > 0) {
						UpdateMap(mapList[currentItemId], arrayRank + 1);
					} else {
						ResetMap();
						info = Translator.Tr("(Empty array)");
						hasArray = true;
					}
					return;
				}

				hasArray = (arrayRank > 0);
				if (mapData.TypeKind != Garmetra.TypeKind.STRUCT || mapData.TypeName != "SpatialMap") {
					ResetMap();
					info = Translator.Tr("(No data)");
					return;
				}

				Garmetra.Struct spatialMap = mapData.asStruct();

				int imageWidth = spatialMap["ImageWidth"].asInt().Value;
				int imageHeight = spatialMap["ImageHeight"].asInt().Value;
				int imagePitch = spatialMap["ImagePitch"].asInt().Value;
				BravaRex.PlainType imageType = (BravaRex.PlainType) spatialMap["ImageType"].asEnum().Selected;
				int imageDepth = spatialMap["ImageDepth"].asInt().Value;

				int width = spatialMap["Width"].asInt().Value;
				int height = spatialMap["Height"].asInt().Value;
				BravaRex.InterpolationMethod interpolationMethod = (BravaRex.InterpolationMethod) spatialMap["Interpolation"].asEnum().Selected;

				Garmetra.Blob offsets = spatialMap["Offsets"].asBlob();
				Garmetra.Blob weights = spatialMap["Weights"].asBlob();

				// The data size passed in is imagePitch * imageHeight, so this call checks the
				// image format fields themselves, together with non-negative map dimensions.
				if (!VerifyImageData(imageWidth, imageHeight, imagePitch, imageDepth, imageType, imagePitch * imageHeight) || width < 0 || height < 0) {
					ResetMap();
					info = Translator.Tr("(Invalid data)");
					return;
				}

				BravaRex.ImageFormat imageFormat = new BravaRex.ImageFormat(imageWidth, imageHeight, imageType, imageDepth, 16);

				// Managed arrays are used when neither blob has a native pointer, and native
				// pointers when offsets has one. A weights pointer without an offsets pointer is
				// treated as invalid data.
				if (offsets.Pointer == IntPtr.Zero && weights.Pointer == IntPtr.Zero) {
					map.Reset(imageFormat, imagePitch, width, height, interpolationMethod, offsets.Data, weights.Data);
				} else if (offsets.Pointer != IntPtr.Zero) {
					map.Reset(imageFormat, imagePitch, width, height, interpolationMethod, offsets.Pointer, weights.Pointer);
				} else {
					ResetMap();
					info = Translator.Tr("(Invalid data)");
					return;
				}

				// A reset that leaves the map empty is reported as an empty map when a dimension
				// is zero, and otherwise as invalid data.
				if (map.IsEmpty) {
					if (map.Width == 0 || map.Height == 0) {
						info = Translator.Tr("(Empty map)");
					} else {
						info = Translator.Tr("(Invalid data)");
					}
					imageBuffer.Reset();
				} else {
					// Renders the map into imageBuffer, which PaintInternal then draws like an
					// ordinary image.
					BravaRexKit.AVL.VisualizeSpatialMap(map, imageBuffer);

					if (imageBuffer.Valid) {
						info = string.Format("{0}x{1} {2}x{3}", imageBuffer.Width, imageBuffer.Height, imageBuffer.Depth, imageBuffer.Type);
					} else {
						info = Translator.Tr("(Invalid data)");
					}
				}
			}

			public override void Paint(Graphics g, PreviewTransform transform, bool highQuality) {
				if (map == null || map.IsEmpty)
					return;

				PaintInternal(g, transform, imageBuffer, highQuality);
			}

			/// <summary>
			/// Returns the stored offset for a map cell. Positions outside the map, or an empty
			/// map, give false and an empty size.
			/// </summary>
			public bool TryProbeOffset(int x, int y, out SizeF offset) {
				if (map == null || map.IsEmpty || x < 0 || y < 0 || x >= map.Width || y >= map.Height) {
					offset = SizeF.Empty;
					return false;
				} else {
					return map.TryProbePointOffset(x, y, out offset);
				}
			}
		}


		/// <summary>
		/// Holds a primitive port and its drawable. LayerColorIndex is -1 when the layer has no
		/// legend colour, and LayerColoringEnabled marks the one coloured array drawn with mixed
		/// colours. Both are assigned by UpdatePrimitiveColors.
		/// </summary>
		class PrimitiveItem : BaseImageViewItem {
			public int LayerColorIndex;
			public bool LayerColoringEnabled;

			ImageView parentView = null;
			ImagePrimitives.BasePrimitive primitive = null;

			public ImagePrimitives.BasePrimitive Primitive {
				get { return primitive; }
			}

			public override string Info {
				get {
					if (primitive != null && primitive.HasNilData)
						return "(Nil)";
					if (primitive == null || primitive.HasNoData)
						return Translator.Tr("(No data)");
					return primitive.GetInfo();
				}
			}

			public override bool IsEmpty {
				get { return primitive == null || IsInvalid; }
			}

			public bool IsInvalid {
				get { return primitive is ImagePrimitives.InvalidPrimitive; }
			}

			/// <summary>
			/// True for a coloured primitives array shown whole, or one that still has a nested
			/// coloured array while navigation shows a single element.
			/// </summary>
			public bool IsColoredArray {
				get {
					var array = primitive as ImagePrimitives.ColoredPrimitivesArray;
					if (array != null) {
						return !array.EnableArrayHandling || array.HasNestedColoredArray;
					} else {
						return false;
					}
				}
			}

			public PrimitiveItem(InstancedPort port, ImageView parentView)
				: base(port) {
				this.parentView = parentView;
			}

			/// <summary>
			/// Reads the serialized header to find the outer element count. List gives its stored
			/// count, optional and conditional give 0 when absent and otherwise recurse, type
			/// references resolve to their root, and any other kind counts as 1.
			/// </summary>
			private int FindElementCount(Garmetra.Reader reader, Garmetra.Type type) {
				switch (type.Kind) {
				case Garmetra.TypeKind.LIST:
					return reader.ReadI32();
				case Garmetra.TypeKind.OPTIONAL: {
						if (!reader.ReadBool())
							return 0;
						return FindElementCount(reader, type.asOptionalType().ItemType);
					}
				case Garmetra.TypeKind.CONDITIONAL: {
						if (!reader.ReadBool())
							return 0;
						return FindElementCount(reader, type.asConditionalType().ItemType);
					}
				case Garmetra.TypeKind.TYPEREF:
				case Garmetra.TypeKind.TYPEDEF:
					return FindElementCount(reader, type.GetRootType());
				default:
					return 1;
				}
			}

			/// <summary>
			/// Limits primitive data to 10000 outer elements. Empty data passes, and only the
			/// outermost list is counted.
			/// </summary>
			private unsafe bool IsDataSizeValid(PortStreamRef data) {
				if (data == null || data.IsEmpty)
					return true;

				// Managed data is pinned with fixed so the reader can walk it through a raw
				// pointer. Native data is read in place.
				if (data.Ptr == IntPtr.Zero) {
					const int cutOffSize = int.MaxValue;
					byte[] garmetraData = data.DataBuffer;
					fixed (byte* garmetraDataPtr = garmetraData)
					{
						Garmetra.Reader reader = new Garmetra.Reader(garmetraDataPtr, cutOffSize);
						return (FindElementCount(reader, data.Type) <= 10000);
					}
				} else {
					Garmetra.Reader reader = new Garmetra.Reader((byte*)data.Ptr, int.MaxValue);
					return (FindElementCount(reader, data.Type) <= 10000);
				}
			}

			public override void SetData(PortStreamRef data) {
				// An existing primitive that accepts the new data is kept, which avoids rebuilding
				// on every update of the same type.
				if (primitive != null && primitive.SetData(data))
					return;

				if (primitive != null) {
					primitive.Dispose();
					primitive = null;
				}

				// Without data, a primitive is still built from the port's declared type so the
				// layer stays listed. A port with an invalid type gets an InvalidPrimitive.
				if (data == null || data.IsEmpty || data.Type.Kind == Garmetra.TypeKind.NULL) {
					if (Port.IsValid && Port.DataType.IsValid) {
						primitive = ImagePrimitives.PrimitiveFactory.CreatePrimitive(Port.DataType.ToGarmetraType());
					} else {
						primitive = new ImagePrimitives.InvalidPrimitive(Translator.Tr("Invalid port"));
					}
				} else if (!IsDataSizeValid(data)) {
					// Oversized data becomes an InvalidPrimitive, which makes
					// ContainsInvalidPrimitives true and switches the whole view to the error
					// message.
					primitive = new ImagePrimitives.InvalidPrimitive(Translator.Tr("Data too big ({0})", data.Type.Name));
				} else {
					primitive = ImagePrimitives.PrimitiveFactory.CreatePrimitive(data);
				}

				// A null result from the factory is also turned into an InvalidPrimitive, named
				// after the port type.
				if (primitive == null) {
					primitive = new ImagePrimitives.InvalidPrimitive("(" + Port.DataType.GetTypeName() + ")");
				}
			}

			/// <summary>
			/// Drops the primitive and its colour so the next SetData builds a primitive for the
			/// port's new type. UpdatePortType uses this.
			/// </summary>
			public void Reset() {
				if (primitive != null) {
					primitive.Dispose();
					primitive = null;
				}
				LayerColorIndex = -1;
				LayerColoringEnabled = false;
			}

			public override void Dispose() {
				if (primitive != null) {
					primitive.Dispose();
					primitive = null;
				}
			}
		}


		#region User input
		/// <summary>
		/// Combines the view panel text and the port panel text, one per line. The accessible
		/// object exposes it as Info.
		/// </summary>
		public string GetInfoString() {
			StringBuilder sb = new StringBuilder();

			sb.AppendLine(viewDetails.Text);
			sb.AppendLine(portDetails.Text);

			return sb.ToString();
		}

		/// <summary>
		/// Draws the checkerboard, then a centred orange message whose first line names the kind of
		/// error and whose second line gives a likely cause.
		/// </summary>
		private void DrawPreviewErrorMessage(Graphics g) {
			DrawBackground(g, stripWidth, stripHeight);

			// compose final text
			StringBuilder sb = new StringBuilder();

			if (isInDataError) {
				sb.AppendLine(Translator.Tr("Unable to display current data."));
			} else if (isInStateError) {
				sb.AppendLine(Translator.Tr("Unable to display data in current state."));
			} else {
				sb.AppendLine(Translator.Tr("Unable to display data."));
			}

			// A data exception is preferred over a state exception. OverflowException derives from
			// ArithmeticException, so both give the coordinates message.
			var originalError = dataErrorException ?? stateErrorException;
			if (originalError != null) {
				// When no exception is stored, the message of the first invalid primitive explains
				// the error state.
				if( originalError is OutOfMemoryException) {
					sb.Append(Translator.Tr("Preview dimensions might be too big."));
				} else if (originalError is OverflowException || originalError is ArithmeticException) {
					sb.Append(Translator.Tr("Primitive coordinates or values might be too big."));
				} else {
					sb.AppendFormat(Translator.Tr("And error \"{0}\" occurred."), originalError.Message);
				}
			} else if (ContainsInvalidPrimitives) {
				ImagePrimitives.InvalidPrimitive invalid = primitiveItems.First(i => i.IsInvalid).Primitive as ImagePrimitives.InvalidPrimitive;
				if (invalid != null) {
					sb.Append(invalid.ErrorMessage);
				}
			} else {
				sb.Append(Translator.Tr("Unexpected error occurred."));
			}

			string text = sb.ToString();

			StringFormat format = new StringFormat();
			format.Alignment = StringAlignment.Center;
			format.LineAlignment = StringAlignment.Center;

			g.SmoothingMode = SmoothingMode.None;
			g.PixelOffsetMode = PixelOffsetMode.None;
			g.CompositingQuality = CompositingQuality.HighSpeed;
			g.InterpolationMode = InterpolationMode.NearestNeighbor;

			using (Font font = new Font(this.Font.FontFamily, 14, FontStyle.Bold)) {
				// Measures the text wrapped to the client width, centres it, and pads the black
				// box 8 px horizontally and 6 px vertically.
				SizeF size = g.MeasureString(text, font, ClientRectangle.Width, format);
				RectangleF rect = new RectangleF(
					(ClientRectangle.Width - size.Width) / 2,
					(ClientRectangle.Height - size.Height) / 2,
					size.Width, size.Height);
				rect.Inflate(8, 6);
				g.FillRectangle(Brushes.Black, rect);
				g.DrawString(text, font, Brushes.Orange, rect, format);
			}
		}
		#endregion

		/// <summary>
		/// Adjusts image size to window size.
		/// </summary>
		public void AdjustToWindow() {
			// Switches to fill-window zoom and clears a state error, so a failed manual zoom can
			// be recovered from.
			currentZoomMode = ZoomMode.FillWindow;
			ResetStateError();

			if (CanUpdate) {
				UpdateBoundingBox();
				Invalidate();
			}
		}

		/// <summary>
		/// Adjusts image size to image size.
		/// </summary>
		public void AdjustToOriginalView() {
			// Same as AdjustToWindow but for original size. Data errors are not cleared here.
			currentZoomMode = ZoomMode.OriginalSize;
			ResetStateError();

			if (CanUpdate) {
				UpdateBoundingBox();
				Invalidate();
			}
		}

		/// <summary>
		/// Shows or hides both info panels together and re-stacks the visible panels.
		/// </summary>
		protected override void OnShowViewInfoChanged() {
			viewDetails.Visible = portDetails.Visible = ShowViewInfo;
			if (CanUpdate) {
				LayoutDetails();
			}
			base.OnShowViewInfoChanged();
		}

		/// <summary>
		/// Profiles are only available for Image backgrounds. Spatial maps and views without a
		/// background return null.
		/// </summary>
		public float[][] CreateImageProfile(Point p1, Point p2) {
			var image = backgroundItem as ImageItem;
			if (image != null) {
				return image.CreateImageProfile(p1, p2);
			} else {
				return null;
			}
		}

		protected override void OnMouseWheel(MouseEventArgs e) {
			if (CurrentManualTool != null) {
				CurrentManualTool.MouseWheel(this, e);
			}
			base.OnMouseWheel(e);
		}

		protected override void OnMouseDown(MouseEventArgs e) {
			// While the performance warning is shown, presses on its icon are kept from the tool,
			// because OnMouseClick opens the quality menu there.
			if (!performanceHintEnabled || !warningRectangle.Contains(e.Location)) {
				if (CurrentManualTool != null) {
					CurrentManualTool.MouseDown(this, e);
				}
			}
			base.OnMouseDown(e);
		}

		protected override void OnMouseUp(MouseEventArgs e) {
			if (!performanceHintEnabled || !warningRectangle.Contains(e.Location)) {
				if (CurrentManualTool != null) {
					CurrentManualTool.MouseUp(this, e);
				}
			}
			base.OnMouseUp(e);
		}

		protected override void OnMouseMove(MouseEventArgs e) {
			try {
				// Updates the position readout with truncated image coordinates. An overflow while
				// converting shows a message instead.
				Point p0 = ControlToCanvas(e.Location);

				this.viewDetails.Position = string.Format(
					"{0}, {1}",
					(int) currentTransform.ReverseTransformX(p0.X),
					(int) currentTransform.ReverseTransformY(p0.Y));
			}
			catch (OverflowException) {
				this.viewDetails.Position = Translator.Tr("Coordinates too large");
			}

			if (CurrentManualTool != null) {
				CurrentManualTool.MouseMove(this, e);
			}
			// The icon counts as hovered only when no button is held, so drags across it don't
			// raise the tooltip.
			IsWarningIconHovered = performanceHintEnabled &&
				((e.Button == MouseButtons.None) &&
				 warningRectangle.Contains(e.Location));
			base.OnMouseMove(e);
		}

		protected override void OnMouseCaptureChanged(EventArgs e) {
			base.OnMouseCaptureChanged(e);
			// When capture is lost, for example to another window, the tool is told so it can end
			// a drag.
			if (!Capture && CurrentManualTool != null) {
				CurrentManualTool.MouseLost(this, e);
			}
		}

		/// <summary>
		/// The previous menu is disposed before a new one is built, so only one menu exists at a
		/// time.
		/// </summary>
		private void ShowPerformanceContextMenu(Point location) {
			if (contextMenuStrip != null) {
				contextMenuStrip.Dispose();
				contextMenuStrip = null;
			}

			contextMenuStrip = new ContextMenuStrip();

			contextMenuStrip.Items.Add(new QualityChangeMenuItem(Translator.Tr("Fast"), PreviewQualityLevel.Fast));
			contextMenuStrip.Items.Add(new QualityChangeMenuItem(Translator.Tr("Balanced"), PreviewQualityLevel.Balanced));
			contextMenuStrip.Items.Add(new QualityChangeMenuItem(Translator.Tr("High Quality"), PreviewQualityLevel.High));
			contextMenuStrip.Items.Add(new ToolStripSeparator());

			contextMenuStrip.Items.Add(new ToolStripMenuItem(Translator.Tr("Zoom to Original Size"), Resources.view_adjust_to_original_16px,
				new EventHandler(zoomToOriginalMenuItem_Click)));

			contextMenuStrip.Show(this, location);
		}

		/// <summary>
		/// Builds the right-click menu. Layer actions appear only when the arrow tool is current
		/// and a primitive lies under the cursor, and that primitive becomes the selection.
		/// </summary>
		private void ShowContextMenu(Point location) {
			if (contextMenuStrip != null) {
				contextMenuStrip.Dispose();
				contextMenuStrip = null;
			}

			contextMenuStrip = new ContextMenuStrip();

			Point p0 = ControlToCanvas(location);
			PrimitiveItem pdAt = GetPrimitiveAt(p0.X, p0.Y);
			// pdAt is the topmost visible primitive hit within 5 screen pixels.
			if (pdAt != null && DataViewToolset<ImageView>.Instance.CurrentTool is ImageViewTools.ArrowTool) {
				InstancedPort port = pdAt.Port;
				int index = primitiveItems.IndexOf(pdAt);
				SetSelectedPort(port);
				var navigateMenuItem = new ToolStripMenuItem(
					Translator.Tr("Show Preview Source"),
					null , new EventHandler(navigateMenuItem_Click));
				navigateMenuItem.Font = new Font(navigateMenuItem.Font, FontStyle.Bold);
				contextMenuStrip.Items.Add(navigateMenuItem);

				var arrayPrimitive = pdAt.Primitive as ImagePrimitives.BaseArrayPrimitive;
				if (arrayPrimitive != null) {
					var EnableArrayHandlingMenuItem = new ToolStripMenuItem();
					EnableArrayHandlingMenuItem.Text = Translator.Tr("Use Array Navigation");
					EnableArrayHandlingMenuItem.Checked = arrayPrimitive.EnableArrayHandling;
					EnableArrayHandlingMenuItem.Click += new EventHandler(EnableArrayHandlingMenuItem_Click);
					contextMenuStrip.Items.Add(EnableArrayHandlingMenuItem);
				}

				contextMenuStrip.Items.Add(new ToolStripMenuItem(
					Translator.Tr("Hide Layer"),
					null , new EventHandler(hidePrimitiveMenuItem_Click)));

				var bringToFrontMenuItem = new ToolStripMenuItem(
					Translator.Tr("Bring to Front") ,
					Resources.BringToFront , new EventHandler(bringToFrontMenuItem_Click));
				// The item is disabled when the layer is already last, which is the top, or first,
				// which is the bottom.
				bringToFrontMenuItem.Enabled = (index < primitiveItems.Count - 1);
				contextMenuStrip.Items.Add(bringToFrontMenuItem);
				var sendToBackMenuItem = new ToolStripMenuItem(
					Translator.Tr("Send to Back") ,
					Resources.SendToBack , new EventHandler(sendToBackMenuItem_Click));
				sendToBackMenuItem.Enabled = (index > 0);
				contextMenuStrip.Items.Add(sendToBackMenuItem);

				contextMenuStrip.Items.Add(new ToolStripMenuItem(
					Translator.Tr("Remove from View") ,
					Resources.Remove , new EventHandler(removeMenuItem_Click)));
				contextMenuStrip.Items.Add(new ToolStripSeparator());
			}

			ToolStripMenuItem saveImageMenu = new ToolStripMenuItem(Translator.Tr("Save Image As..."), null,
				new EventHandler(saveImageAsToolStripMenuItem_Click));
			ToolStripMenuItem saveViewMenu = new ToolStripMenuItem(Translator.Tr("Save View As..."), null,
				new EventHandler(saveViewAsToolStripMenuItem_Click));
			ToolStripMenuItem copyMenu = new ToolStripMenuItem(Translator.Tr("Copy View As Image"), null, 
				new EventHandler(copyToClipboardMenuItem_Click));
			// Saving and copying need something visible: a shown, non-empty background or at least
			// one shown, non-empty primitive.
			bool backgroundAvailable = HasBackground && !backgroundItem.IsEmpty && backgroundItem.Visible;
			bool viewIsNotEmpty = primitiveItems.Any(item => !item.IsEmpty && item.Visible);

			// Saving the raw image is only possible for Image backgrounds, not spatial maps.
			saveImageMenu.Enabled = backgroundAvailable && backgroundItem is ImageItem;
			saveViewMenu.Enabled = backgroundAvailable || viewIsNotEmpty;
			copyMenu.Enabled = backgroundAvailable || viewIsNotEmpty;

			contextMenuStrip.Items.Add(saveImageMenu);
			contextMenuStrip.Items.Add(saveViewMenu);
			contextMenuStrip.Items.Add(new ToolStripSeparator());
			contextMenuStrip.Items.Add(copyMenu);
			contextMenuStrip.Items.Add(new ToolStripSeparator());
			contextMenuStrip.Items.Add(new ToolStripMenuItem(Translator.Tr("Zoom to Fit"), Resources.view_adjust_to_window_16px, 
				new EventHandler(zoomToFitMenuItem_Click)));
			contextMenuStrip.Items.Add(new ToolStripMenuItem(Translator.Tr("Zoom to Original Size"), Resources.view_adjust_to_original_16px,
				new EventHandler(zoomToOriginalMenuItem_Click)));
			contextMenuStrip.Items.Add(new ToolStripSeparator());

			var showInfoMenu = new ToolStripMenuItem(Translator.Tr("Show Information"),
				Resources.view_info_16px,
				new EventHandler(showInfoMenuItem_Click));
			showInfoMenu.Checked = ShowViewInfo;
			contextMenuStrip.Items.Add(showInfoMenu);
			var showIndicesMenu = new ToolStripMenuItem(Translator.Tr("Show Array Indices"),
				Resources.view_indexes_16px,
				new EventHandler(showIndicesMenuItem_Click));
			// Shows the tilde key that OnKeyDown uses to toggle the info panels.
			showInfoMenu.ShortcutKeyDisplayString = "~";
			showIndicesMenu.Checked = IsIndexingEnabled;
			contextMenuStrip.Items.Add(showIndicesMenu);
			contextMenuStrip.Items.Add(new ToolStripMenuItem(Translator.Tr("Synchronize Colors with Program Editor"), Resources.view_synchronize_colors_16px,
				new EventHandler(SynchronizeColorsWithProgramEditor_Click)) { Checked = DRAMEVANSettings.Instance.Options.PreviewsSettings.SynchronizeWithEditorColors, CheckOnClick = true});
			

			contextMenuStrip.Show(this, location);
		}

		protected override void OnMouseClick(MouseEventArgs e) {
			// Either button on the visible warning icon opens the quality menu, and a right click
			// elsewhere opens the context menu. Both return without calling base.OnMouseClick.
			if (performanceHintEnabled && warningRectangle.Contains(e.Location)) {
				if (e.Button == MouseButtons.Right || e.Button == MouseButtons.Left) {
					ShowPerformanceContextMenu(e.Location);
					return;
				}
			} else if (e.Button == MouseButtons.Right) {
				ShowContextMenu(e.Location);
				return;
			}
			base.OnMouseClick(e);
		}

		protected override void OnMouseDoubleClick(MouseEventArgs e) {
			if (CurrentManualTool != null) {
				CurrentManualTool.MouseDoubleClick(this, e);
			}
			base.OnMouseDoubleClick(e);
		}

		/// <summary>
		/// The current tool sees the key first, and a key it handles goes no further.
		/// </summary>
		protected override void OnKeyDown(KeyEventArgs e) {
			if (CurrentManualTool != null) {
				CurrentManualTool.KeyDown(this, e);
				if (e.Handled)
					return;
			}

			// Tilde with no modifiers toggles the info panels and refreshes the shared preview
			// toolbar.
			if (e.KeyCode == Keys.Oemtilde && e.Modifiers == 0) {
				ShowViewInfo = !ShowViewInfo;
				PreviewToolStripManager.UpdateToolStrip(this);
				e.Handled = true;
				return;
			} else if (e.KeyCode == Keys.Escape) {
				if (selectedPort != null) {
					SetSelectedPort(null);
					e.Handled = true;
					return;
				}
			} else {
				base.OnKeyDown(e);
			}
		}

		protected override void OnKeyUp(KeyEventArgs e) {
			if (CurrentManualTool != null) {
				CurrentManualTool.KeyUp(this, e);
			}
			base.OnKeyUp(e);
		}

		void arrayHandlingMenu1_PageNumberChanged(object sender, EventArgs e) {
			// Ignores notifications that match the current index, such as those caused by
			// UpdateArrayHandling setting CurrentPage.
			if (arrayHandlingMenu1.CurrentPage == currentArrayIndex) {
				return;
			}

			currentArrayIndex = arrayHandlingMenu1.CurrentPage;

			// In execution mode with an array background, the menu is disabled and the change
			// waits for the next background reload, which UpdateItemData uses to apply the index
			// and re-enable the menu.
			if (ExecutionMode && HasBackground && backgroundItem.HasItemsArray) {
				arrayHandlingMenu1.Enabled = false;
				arrayIndexChangePending = true;
			} else {
				UpdatePrimitivesArrayIndex();
				UpdateTextInformation();
				UpdateBoundingBox();
				Invalidate(false);
			}
		}
		#region Saving
		/// <summary>
		/// imageOnly saves the background image's own data, otherwise it saves a render of the
		/// visible view. The file write runs on a worker thread while a wait dialog is shown.
		/// </summary>
		private void SaveView(bool imageOnly) {
			ImageItem imageItem = backgroundItem as ImageItem;
			if (imageOnly) {
				if (imageItem == null || imageItem.IsEmpty)
					return;
			}

			// The dialog is created once and kept, so the next save starts from the previous
			// folder and name.
			if (saveFileDialog == null) {
				saveFileDialog = new SaveFileDialog();
				saveFileDialog.OverwritePrompt = true;
			} else {
				// When the previously saved file exists, a new name is proposed by incrementing
				// the number at the end of its base name.
				if (!String.IsNullOrEmpty(saveFileDialog.FileName)) {
					if (System.IO.File.Exists(saveFileDialog.FileName)) {
						string name = saveFileDialog.FileName;
						string ext = System.IO.Path.GetExtension(name);
						if (!String.IsNullOrEmpty(ext)) {
							name = name.Substring(0, name.Length - ext.Length);
						}

						// At most 8 trailing digits are taken as the counter.
						int numDigits = 0;
						while (numDigits < name.Length && numDigits < 8 && Char.IsDigit(name, name.Length - 1 - numDigits)) {
							numDigits++;
						}

						if (numDigits > 0) {
							int num;
							if (!Int32.TryParse(name.Substring(name.Length - numDigits), out num)) {
								num = 1;
							}
							name = name.Substring(0, name.Length - numDigits);
							string newFileName;
							int triesCount = 0;
							// Zero padding to the original digit count is kept. For example, after
							// shot007.png the loop checks shot007.png, finds it exists, and
							// proposes shot008.png. Beyond about 1000 attempts the old name is
							// left as is.
							do {
								if (triesCount++ > 1000) {
									newFileName = null;
									break;
								}
								string numberStr = num.ToString();
								num++;
								if (numberStr.Length < numDigits) {
									numberStr = new string('0', numDigits - numberStr.Length) + numberStr;
								}
								newFileName = name + numberStr + ext;
							} while (System.IO.File.Exists(newFileName));
							if (!String.IsNullOrEmpty(newFileName)) {
								saveFileDialog.FileName = newFileName;
							}
						}
					}
					if (!String.IsNullOrEmpty(saveFileDialog.FileName)) {
						// The dialog gets the folder as its starting directory and the bare file
						// name.
						saveFileDialog.InitialDirectory = System.IO.Path.GetDirectoryName(saveFileDialog.FileName);
						saveFileDialog.FileName = System.IO.Path.GetFileName(saveFileDialog.FileName);
					}
				}
			}

			string filters = String.Empty;
			string allExtensions = String.Empty;
			// Raster formats are offered for view renders and for 8 or 16-bit unsigned images. The
			// avdata format is offered only for raw image saves, and TIFF for views and for Int32
			// or Real images.
			if (!imageOnly || imageItem.Type == BravaRex.PlainType.UInt8 ||
				imageItem.Type == BravaRex.PlainType.UInt16) {
				filters += Translator.Tr("PNG files") + "|*.png|";
				filters += Translator.Tr("BMP files") + "|*.bmp|";
				filters += Translator.Tr("JPEG files") + "|*.jpg;*.jpeg|";
				allExtensions += "*.png;*.bmp;*.jpg;*.jpeg;";
			}

			if (imageOnly) {
				filters += Translator.Tr("TallaRo data object") + "|*.avdata|";
				allExtensions += "*.avdata;";
			}

			if (!imageOnly || imageItem.Type == BravaRex.PlainType.Int32 || imageItem.Type == BravaRex.PlainType.Real) {
				filters += Translator.Tr("TIFF files") + "|*.tiff|";
				allExtensions += "*.tiff;";
			}

			filters += Translator.Tr("All supported media files") + "|" + allExtensions.TrimEnd(';');

			// The filter index is reset only when the filter list changes, so the format picked
			// last time stays selected otherwise.
			if (saveFileDialog.Filter != filters) {
				saveFileDialog.Filter = filters;
				saveFileDialog.FilterIndex = 0;
			}

			if (saveFileDialog.ShowDialog() != DialogResult.OK)
				return;

			string fileName = saveFileDialog.FileName;

			using (WaitForm waitForm = new WaitForm("WelreVio", Translator.Tr("Saving image..."))) {

				Exception exception = null;
				// The view is rendered on the calling thread before the worker starts. A render
				// failure is kept and reported after the dialog closes.
				Image viewImage = null;
				if (!imageOnly) {
					try {
						viewImage = DrawViewToImage();
					} catch (Exception x) {
						exception = x;
					}
				}
				// The worker chooses the GDI+ format from the extension, with PNG for unknown
				// ones, and disposes the rendered image after saving.
				Thread saveThread = new Thread(() => {
					try {
						if (imageOnly) {
							imageItem.SaveToFile(fileName);
						} else {
							System.Drawing.Imaging.ImageFormat format;
							switch (System.IO.Path.GetExtension(fileName).ToLower()) {
							case ".png": format = System.Drawing.Imaging.ImageFormat.Png; break;
							case ".jpeg":
							case ".jpg": format = System.Drawing.Imaging.ImageFormat.Jpeg; break;
							case ".bmp": format = System.Drawing.Imaging.ImageFormat.Bmp; break;
							case ".gif": format = System.Drawing.Imaging.ImageFormat.Gif; break;
							case ".tiff": format = System.Drawing.Imaging.ImageFormat.Tiff; break;
							default: format = System.Drawing.Imaging.ImageFormat.Png; break;
							}

							using (Image bitmap = viewImage) {
								if (bitmap != null) {
									bitmap.Save(fileName, format);
								}
							}
						}
					} catch (Exception x) {
						exception = x;
					} finally {
						// Waits until the dialog is actually showing before closing it, so the
						// Close can't arrive before ShowDialog.
						waitForm.WaitForDialogShow();
						waitForm.Close();
					}
				});

				saveThread.Start();
				waitForm.ShowDialog(this);
				// The exception captured by the worker is read only after ShowDialog returns, once
				// the worker has closed the dialog.
				if (exception != null) {
					ZENLEVIO.Forms.MessageBox.Show(this, string.Empty, "Cannot save image to file",
						exception.Message, MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
		}

		private void saveImageAsToolStripMenuItem_Click(object sender, EventArgs e) {
			SaveView(true);
		}

		private void saveViewAsToolStripMenuItem_Click(object sender, EventArgs e) {
			SaveView(false);
		}

		private void copyToClipboardMenuItem_Click(object sender, EventArgs e) {
			// The translation is saved and restored in finally, so whatever the render does to the
			// transform does not change the on-screen view.
			Point translation = currentTransform.Translation;
			try {
				Image image = DrawViewToImage();
				if (image != null) {
					Clipboard.SetImage(image);
				}
			} catch (Exception x) {
				ZENLEVIO.Forms.MessageBox.Show(null, string.Empty, "Cannot copy image",
					x.Message, MessageBoxButtons.OK, MessageBoxIcon.Error);
			} finally {
				currentTransform.Translation = translation;
			}
		}

		/// <summary>
		/// Renders the view into a 24-bit bitmap cropped to the part of the data bounds visible in
		/// the scrollable area. It returns null when nothing of the data is on screen.
		/// </summary>
		private Image DrawViewToImage() {
			Rectangle windowRectangle = new Rectangle(Point.Empty, ScrollableArea.Size);
			Rectangle imageRectangle = new Rectangle(
				currentTransform.TransformX(dataBoundingBox.Left),
				currentTransform.TransformY(dataBoundingBox.Top),
				currentTransform.TransformWidth(dataBoundingBox.Width),
				currentTransform.TransformWidth(dataBoundingBox.Height));


			// Both rectangles are in canvas coordinates, so the intersection is the visible part
			// of the content.
			Rectangle targetRectangle = Rectangle.Intersect(windowRectangle, imageRectangle);

			if (targetRectangle.IsEmpty)
				return null;

			int imageWidth = targetRectangle.Width;
			int imageHeight = targetRectangle.Height;

			Bitmap resultImage = new Bitmap(imageWidth, imageHeight,
				System.Drawing.Imaging.PixelFormat.Format24bppRgb);

			using (Graphics g = Graphics.FromImage(resultImage)) {
				g.PageUnit = GraphicsUnit.Pixel;
				// Shifts drawing so the crop's top-left corner lands at the bitmap origin.
				g.TranslateTransform(-targetRectangle.Left, -targetRectangle.Top);
				DrawView(g);
				var currentTool = CurrentManualTool;
				if (currentTool != null) {
					// move top part of transform down to correct tool drawing shift (a dirty hack)
					if (this.ScrollableArea.Top != 0) {
						g.TranslateTransform(0, -this.ScrollableArea.Top);
					}
					currentTool.Paint(this, g);
				}
				g.Flush();
			}

			return resultImage;
		}
		#endregion

		private void zoomToOriginalMenuItem_Click(object sender, EventArgs e) {
			AdjustToOriginalView();
		}

		private void zoomToFitMenuItem_Click(object sender, EventArgs e) {
			AdjustToWindow();
		}

		private void SynchronizeColorsWithProgramEditor_Click(object sender, EventArgs e) {
			// Changing the shared setting raises SynchronizeWithEditorColorsChanged, which every
			// subscribed view handles in DisplaySettingsChanged.
			DRAMEVANSettings.Instance.Options.PreviewsSettings.SynchronizeWithEditorColors = (sender as ToolStripMenuItem).Checked;
		}

		private void showIndicesMenuItem_Click(object sender, EventArgs e) {
			IsIndexingEnabled = !IsIndexingEnabled;
			PreviewToolStripManager.UpdateToolStrip(this);
		}

		private void showInfoMenuItem_Click(object sender, EventArgs e) {
			ShowViewInfo = !ShowViewInfo;
			PreviewToolStripManager.UpdateToolStrip(this);
		}

		private void DisplaySettingsChanged(object sender, EventArgs e) {
			ResetPalette();
			UpdateTextInformation();
			Invalidate();
		}

		/// <summary>
		/// The bitmap size depends on the quality level, so the cached background bitmap is
		/// dropped.
		/// </summary>
		protected override void OnQualityChanged() {
			base.OnQualityChanged();
			if (HasBackground) {
				backgroundItem.Invalidate();
				Invalidate();
			}
		}

		/// <summary>
		/// A scrollbar drag switches to manual zoom and takes the translation from the scroll
		/// position, keeping the current value on an axis whose bar is disabled.
		/// </summary>
		protected override void OnScrollBarsScroll() {
			currentZoomMode = ZoomMode.Manual;
			// The scroll position is the negated translation, the same convention MoveView and
			// UpdateContent use when writing it.
			currentTransform.Translation = new Point(
				HorizontalScrollBar.Enabled ? -AutoScrollPosition.X : currentTransform.Translation.X,
				VerticalScrollBar.Enabled ? -AutoScrollPosition.Y : currentTransform.Translation.Y);
			currentTransform.SaveManualTranslation();
			InvalidateTransform();
			currentTransform.SaveManualTranslation();
			base.OnScrollBarsScroll();
		}

		/// <summary>
		/// High quality repaints child controls too and paints at once. Other levels only mark the
		/// view itself dirty.
		/// </summary>
		protected override void OnAutoScrollPositionChanged() {
			if (CanUpdate && IsHandleCreated) {
				if (Quality == PreviewQualityLevel.High) {
					Invalidate(true);
					Update();
				} else {
					Invalidate(false);
				}
			}
		}

		#region Painting
		/// <summary>
		/// Clips to the scrollable area and shifts drawing down by its top, so DrawView works in
		/// canvas coordinates below the array menu.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e) {
			base.OnPaint(e);
			e.Graphics.PageUnit = GraphicsUnit.Pixel;
			// The clip keeps content out of the array menu strip.
			e.Graphics.SetClip(ScrollableArea, CombineMode.Intersect);

			// move graphics down if view has info about position etc.
			if (this.ScrollableArea.Top != 0) {
				e.Graphics.TranslateTransform(0, this.ScrollableArea.Top);
			}

			ulong startTime;
			QueryPerformanceCounter(out startTime);
			DrawView(e.Graphics);

			// paint manual tool (as an overlay on whole control, over any view info)
			e.Graphics.ResetTransform();
			// The tool draws after ResetTransform, in control coordinates, so its overlay can
			// cover the info panels area.
			var currentTool = CurrentManualTool;
			if (currentTool != null) {
				currentTool.Paint(this, e.Graphics);
			}

			// Paint times are measured only at High quality, or Balanced with primitives, and only
			// for full repaints. The slowest paint is tracked and compared once per second.
			if (Quality == PreviewQualityLevel.High
				|| (Quality == PreviewQualityLevel.Balanced && primitiveItems.Count > 0)) {
				// only check performance if whole view is painted
				if (e.ClipRectangle.Contains(ScrollableArea)) {
					ulong currentTime;
					QueryPerformanceCounter(out currentTime);
					currentTime -= startTime;

					if (currentTime > performanceHintMaxPaintTime) {
						performanceHintMaxPaintTime = currentTime;
					}

					// The unsigned subtraction stays correct when TickCount wraps around.
					uint currentTickCount = (uint) Environment.TickCount;
					uint timeSinceLastCheckInMs = unchecked(currentTickCount - performanceHintEnabledLastCheckTime);
					if (timeSinceLastCheckInMs >= 1000) {
						double maxTimeInSeconds;

						// When the background updates often, the limit is half the average
						// interval between updates, clamped to 0.03 to 0.7 s. For example, 10
						// updates in 1000 ms give 0.05 s.
						if (HasBackground && imageUpdateCounter > 0) {
							double hintThreshold = (double)timeSinceLastCheckInMs / imageUpdateCounter / 1000.0 / 2.0;
							maxTimeInSeconds = Math.Min(0.7, Math.Max(0.03, hintThreshold));
							imageUpdateCounter = 0;
						} else {
							maxTimeInSeconds = 0.7;
						}

						// hysterezis for paint time threshold
						maxTimeInSeconds = (performanceHintEnabled) ? (maxTimeInSeconds * 0.9) : (maxTimeInSeconds * 1.1);
						// Hysteresis makes the icon stay on while paints take over 0.9 times the
						// limit and come on only above 1.1 times it. A 0.05 s limit gives 0.045 s
						// and 0.055 s.
						double timeUsed = ((double)performanceHintMaxPaintTime) / frequency;
						
						// Stopwatch ticks divided by the tick rate give seconds, compared with the
						// limit.
						performanceHintEnabled = (timeUsed > maxTimeInSeconds);

						performanceHintMaxPaintTime = 0;

						performanceHintEnabledLastCheckTime = currentTickCount;
					}
				}
			} else {
				performanceHintEnabled = false;
			}

			if (performanceHintEnabled) {
				e.Graphics.DrawImage(Resources.WarningIcon, warningRectangle);
			}

			e.Graphics.Flush();
		}

		/// <summary>
		/// While any error flag is set, or an invalid primitive is present, only the error message
		/// is drawn.
		/// </summary>
		private void DrawView(Graphics g) {
			if (IsInErrorState) {
				DrawPreviewErrorMessage(g);
				return;
			}

			g.SmoothingMode = SmoothingMode.None;
			g.PixelOffsetMode = PixelOffsetMode.None;
			g.CompositingQuality = CompositingQuality.HighSpeed;
			g.InterpolationMode = InterpolationMode.NearestNeighbor;

			// Uses the data bounds as the main image size. A background image replaces it with its
			// buffer size inside PaintInternal.
			currentTransform.MainImageSize = new Size((int) dataBoundingBox.Width , (int) dataBoundingBox.Height);

			DrawBackground(g, stripWidth, stripHeight);

			try {
				if (HasBackground && backgroundItem.Visible) {
					// The palette learns whether a real image lies beneath the primitives before
					// they are drawn.
					primitiveColors.HasBackgroundImage = !backgroundItem.IsEmpty;
					backgroundItem.Paint(g, currentTransform, Quality == PreviewQualityLevel.High);
				} else  {
					primitiveColors.HasBackgroundImage = false;
				}

				g.InterpolationMode = InterpolationMode.NearestNeighbor;
				g.PixelOffsetMode = PixelOffsetMode.None;
				// Fast quality draws primitives without anti-aliasing.
				g.SmoothingMode = (Quality == PreviewQualityLevel.Fast) ? SmoothingMode.HighSpeed : SmoothingMode.AntiAlias;
				DrawPrimitives(g);

			} catch (Exception x) {
				isInStateError = true;
				stateErrorException = x;
				DrawPreviewErrorMessage(g);
			}
		}

		/// <summary>
		/// Assigns legend colours. Labelled ports can take pinned editor colours, other layers take
		/// palette colours in list order, and a single coloured array takes the next colour in
		/// mixed mode.
		/// </summary>
		private void UpdatePrimitiveColors() {
			// True only when exactly one coloured array exists. With two or more, each is coloured
			// as an ordinary layer.
			bool hasColoredArray = (1 == primitiveItems.Count(pi => pi.IsColoredArray));

			primitiveColors.UnpinAll();
			primitiveColors.Reset();

			// immediately return if there is only one primitive item
			if (!HasBackground && !hasColoredArray && primitiveItems.Count == 1) {
				// A lone primitive without a background or coloured array gets no legend colour.
				primitiveItems[0].LayerColorIndex = -1;
				primitiveItems[0].LayerColoringEnabled = false;
				return;
			}

			PrimitiveItem coloredItem = null;
			List<PrimitiveItem> noncoloredItems = new List<PrimitiveItem>(primitiveItems);
			Program.ILabelablePort labelSource;
			// With editor sync on, a port carrying a label keeps the editor's colour index, pinned
			// so the palette's sequence skips it.
			foreach (PrimitiveItem item in primitiveItems) {
				if (hasColoredArray && item.IsColoredArray) {
					coloredItem = item;
					noncoloredItems.Remove(item);
				}
				else if (DRAMEVANSettings.Instance.Options.PreviewsSettings.SynchronizeWithEditorColors && DataSourceColorProvider != null && DataSourceHelper.HasLabel(item.Port.OriginalPort, out labelSource)) {
					item.LayerColorIndex = DataSourceColorProvider.GetLabelColorIndex(labelSource);
					primitiveColors.PinColorIndex(item.Port.OriginalPort, item.LayerColorIndex);
					item.LayerColoringEnabled = false;
					noncoloredItems.Remove(item);
				}
			}

			// The remaining layers take consecutive palette colours in draw order.
			foreach (PrimitiveItem item in noncoloredItems) {
				item.LayerColorIndex = primitiveColors.CurrentColorIndex;
				item.LayerColoringEnabled = false;
				primitiveColors.MoveToNextColor();
			}

			// The coloured array gets the colour after all the others, with mixed colouring
			// enabled, which the legend shows as Mix.
			if (hasColoredArray && coloredItem != null) {
				coloredItem.LayerColorIndex = primitiveColors.CurrentColorIndex;
				coloredItem.LayerColoringEnabled = true;
			}
		}

		/// <summary>
		/// Paints primitives in list order, so later layers cover earlier ones. When a selection
		/// exists, the other layers are drawn with their dimmed flag set.
		/// </summary>
		private void DrawPrimitives(Graphics g) {
			PrimitiveItem selectedPrimitiveItem = null;
			foreach (PrimitiveItem primitiveItem in primitiveItems) {
				if (!primitiveItem.Visible || primitiveItem.Primitive == null)
					continue;
				
				// The selected layer is drawn with its highlight flag and remembered for the
				// selection box.
				if (selectedPort != null && selectedPort == primitiveItem.Port) {
					primitiveColors.Reset(primitiveItem.LayerColorIndex,
						primitiveItem.LayerColoringEnabled ,
						false ,
						true);
					selectedPrimitiveItem = primitiveItem;
				} else {
					primitiveColors.Reset(primitiveItem.LayerColorIndex ,
						primitiveItem.LayerColoringEnabled,
						selectedPort != null, false);
				}

				primitiveItem.Primitive.DrawPrimitive(g, primitiveColors, currentTransform);
			}

			// show selection border
			if (selectedPrimitiveItem != null &&
				selectedPrimitiveItem.Primitive.Mode == ImagePrimitives.BasePrimitive.PrimitiveMode.PrimitiveLike &&
				DRAMEVANSettings.Instance.Options.PreviewsSettings.DisplaySelectionBox) {
				// The dashed box is drawn only for PrimitiveLike primitives and when the settings
				// ask for it.
				RectangleF boundingBox = selectedPrimitiveItem.Primitive.GetBoundingBox();

				// transform to control coordinates
				if (!boundingBox.IsEmpty) {
					Rectangle r = new Rectangle(
						currentTransform.TransformX(boundingBox.X),
						currentTransform.TransformY(boundingBox.Y),
						currentTransform.TransformWidth(boundingBox.Width),
						currentTransform.TransformWidth(boundingBox.Height)
					);

					// ensure that bounding rectangle has enough size
					int ensureSizeX = r.Width > 10? 0 : (10 - r.Width) / 2;
					int ensureSizeY = r.Height > 10 ? 0 : (10 - r.Height) / 2;

					// Small boxes are grown to about 10 px and then given 3 px of margin. A 4 px
					// box grows by 3 plus 3 on each side to 16 px.
					r.Inflate(ensureSizeX + 3, ensureSizeY + 3);

					// The pens are created on first use and kept until Dispose.
					if (selectionBgPen == null) {
						selectionBgPen = new Pen(Color.FromArgb(128, 0, 0, 0), 3f);
						selectionBgPen.DashPattern = new float[] { 2f, 1f };
						selectionBgPen.DashStyle = DashStyle.Custom;
						selectionBgPen.DashOffset = 0.25f;
					}
					if (selectionPen == null) {
						selectionPen = new Pen(Color.White, 1.5f);
						selectionPen.DashPattern = new float[] { 3f, 3f };
						selectionPen.DashStyle = DashStyle.Custom;
					}

					g.SmoothingMode = SmoothingMode.AntiAlias;
					g.DrawRectangle(selectionBgPen, r);
					g.DrawRectangle(selectionPen, r);
				}
			}
		}

		/// <summary>
		/// Fills uncovered canvas with a staggered checkerboard of strips of the given size.
		/// Nothing is drawn when the background image covers the whole visible clip.
		/// </summary>
		private void DrawBackground(Graphics g, int stripWidth , int stripHeight) {
			Rectangle bounds;
			if (HasBackground && backgroundItem.Visible && !backgroundItem.IsEmpty) {
				// The image bounds are converted to canvas space, and squares lying entirely
				// inside them are skipped below.
				RectangleF boundingBox = backgroundItem.GetBoundingBox();
				bounds = new Rectangle(
					currentTransform.TransformX(boundingBox.X),
					currentTransform.TransformY(boundingBox.Y),
					currentTransform.TransformWidth(boundingBox.Width),
					currentTransform.TransformWidth(boundingBox.Height));

				// if image is visible enough not to see "dead pixel" effect - exit dead
				if (bounds.Contains(Rectangle.Ceiling(g.VisibleClipBounds)))
					return;
			} else {
				bounds = Rectangle.Empty;
			}

			// The same dark grey as BackColor, so the squares alternate between two greys.
			g.Clear(Color.FromArgb(30, 30, 30));
			using (Brush brush = new SolidBrush(Color.FromArgb(70, 70, 70))) {
				// The width is counted in pairs of squares. A clip right edge of 300 with width 25
				// gives 6 pairs, filled at x 0, 50 to 250 on even rows and 25 to 275 on odd rows.
				int halfStripsInWidth = (int) Math.Ceiling(g.VisibleClipBounds.Right / stripWidth / 2);
				int stripsInHeight = (int) Math.Ceiling(g.VisibleClipBounds.Bottom / stripHeight);
				int stripsCount = halfStripsInWidth * stripsInHeight;
				int currPosX = 0, currPosY = 0;
				bool offsetFlag = false;

				for (int i = 0; i < stripsCount; ++i) {
					Rectangle rect = new Rectangle(
						currPosX * 2 * stripWidth + (offsetFlag ? stripWidth : 0),
						currPosY * stripHeight,
						stripWidth, stripHeight);
					if (++currPosX >= halfStripsInWidth) {
						++currPosY;
						currPosX = 0;
						offsetFlag = !offsetFlag;
					}
					// Squares outside the visible clip are skipped, which keeps small repaints
					// cheap.
					if (!bounds.Contains(rect))
						if (g.VisibleClipBounds.IntersectsWith(rect))
							g.FillRectangle(brush, rect);
				}
			}
		}

		protected override AccessibleObject CreateAccessibilityInstance() {
			return new ImageViewAccessibleObject(this);
		}
		#endregion

		#region View state informations

		/// <summary>
		/// The background comes first, then primitives in draw order, matching the order of the
		/// port panel.
		/// </summary>
		public override IEnumerable<InstancedPort> Ports {
			get {
				if (backgroundItem != null)
					yield return backgroundItem.Port;
				foreach (var item in primitiveItems)
					yield return item.Port;
			}
		}

		/// <summary>
		/// Counts the background as one port when present.
		/// </summary>
		public override int PortCount {
			get { return primitiveItems.Count + (backgroundItem == null ? 0 : 1); }
		}

		public override Rectangle ContentRectangle {
			get { return contentRect; }
		}

		/// <summary>
		/// Updates item data and handles errors. 
		/// </summary>
		/// <param name="item">updated item</param>
		private bool UpdateItemData(BaseImageViewItem item) {
			// A stream not obtained within the timeout value of 50 returns false, and the item
			// keeps its previous data.
			using (PortStreamRef streamRef = item.Port.LockDataStream(50)) {
				if (streamRef == null)
					return false;

				item.SetData(streamRef);
			}
			// A deferred page change is applied once the background has reloaded, and the menu
			// becomes usable again.
			if (arrayIndexChangePending && backgroundItem == item) {
				UpdatePrimitivesArrayIndex();
				arrayHandlingMenu1.Enabled = true;
			}
			return true;
		}

		/// <summary>
		/// A null predicate updates every port. The refresh chain runs only if at least one item
		/// got new data.
		/// </summary>
		public override bool UpdateData(Func<InstancedPort, bool> predicate) {
			bool updated = false;

			SuspendPortEvents();
			try {
				if (HasBackground) {
					if (predicate == null || predicate(backgroundItem.Port)) {
						if(UpdateItemData(backgroundItem))
							updated = true;
						// Counts each background update attempt, whether or not it succeeded.
						// OnPaint uses this count to set the slowness limit.
						++imageUpdateCounter;
					}
				}

				foreach (PrimitiveItem pd in primitiveItems) {
					if (predicate == null || predicate(pd.Port)) {
						if (UpdateItemData(pd))
							updated = true;
					}
				}
			} finally {
				ResumePortEvents(false);
			}

			// Successful data clears earlier errors so the view can recover from an error message.
			if (updated) {
				ResetDataError();
				if (CanUpdate) {
					UpdateArrayHandling();
					UpdateBoundingBox();
					UpdatePrimitiveColors();
					UpdateTextInformation();
					Invalidate();
				}
			}

			return updated;
		}

		/// <summary>
		/// Rebuilds a port's item after its type changed. Unsupported types are removed, and a port
		/// moving between main and primitive roles switches item kind.
		/// </summary>
		public override void UpdatePortType(InstancedPort port) {
			var item = FindItem(port);
			if (item == null)
				return;

			ResetDataError();

			SuspendPortEvents();
			try {
				// IsPortSupported is assumed to follow GetViewPortSupportLevel, so None removes
				// the port from the view.
				if (!IsPortSupported(port)) {
					RemovePort(port);
				} else if (item != backgroundItem && IsMainType(port)) {
					// A primitive that becomes a main type while another background exists is
					// removed. Otherwise it is recreated as the background.
					if (HasBackground) {
						RemovePort(item.Port);
					} else {
						RemovePortItem(port);
						item = AddPortItem(port);
						UpdateItemData(item);
					}
				} else {
					// A background that stopped being a main type becomes the first primitive, at
					// the bottom of the draw order.
					if (item == backgroundItem && !IsMainType(port)) {
						RemoveBackground();
						PrimitiveItem pd = new PrimitiveItem(port, this);
						primitiveItems.Insert(0, pd);
						UpdateItemData(pd);
					} else {
						// A primitive keeping its role is reset, so SetData builds a primitive of
						// the new type instead of trying to reuse the old one.
						PrimitiveItem primitiveItem = item as PrimitiveItem;
						if (primitiveItem != null)
							primitiveItem.Reset();
						UpdateItemData(item);
					}
				}
			} finally {
				ResumePortEvents(false);
			}
			
			if (CanUpdate) {
				UpdateArrayHandling();
				UpdateBoundingBox();
				UpdatePrimitiveColors();
				UpdateTextInformation();
				LayoutDetails();
				Invalidate();
			}
		}

		public override void UpdatePortName(InstancedPort port) {
			this.UpdateTextInformation();
			base.UpdatePortName(port);
		}

		/// <summary>
		/// Clears data only for ports without a static value, so constant inputs stay visible
		/// across resets.
		/// </summary>
		public override void Reset() {
			if (backgroundItem != null && !backgroundItem.Port.HasStaticValue) {
				backgroundItem.SetData(null);
			}

			foreach (var item in primitiveItems) {
				if (!item.Port.HasStaticValue)
					item.SetData(null);
			}

			ResetDataError();

			if (CanUpdate) {
				UpdateBoundingBox();
				UpdateTextInformation();
				Invalidate();
			}
		}

		/// <summary>
		/// Fill-window is the default and writes no ViewMode element. Manual saves scale and manual
		/// translation using the invariant culture.
		/// </summary>
		public override void SaveViewState(XmlElement node) {
			if (currentZoomMode == ZoomMode.OriginalSize) {
				XmlElement modeElement = node.OwnerDocument.CreateElement("ViewMode");
				modeElement.SetAttribute("Mode", "OriginalSize");
				node.AppendChild(modeElement);
			} else if (currentZoomMode == ZoomMode.Manual) {
				XmlElement modeElement = node.OwnerDocument.CreateElement("ViewMode");
				modeElement.SetAttribute("Mode", "Manual");
				modeElement.SetAttribute("Scale", currentTransform.Scale.ToString(CultureInfo.InvariantCulture));
				modeElement.SetAttribute("X", currentTransform.ManualTranslation.X.ToString(CultureInfo.InvariantCulture));
				modeElement.SetAttribute("Y", currentTransform.ManualTranslation.Y.ToString(CultureInfo.InvariantCulture));
				node.AppendChild(modeElement);
			}

			// Options are written only when they differ from hidden indices, shown info and
			// expanded panels.
			if (!ShowViewInfo || IsIndexingEnabled || portDetails.Collapsed) {
				XmlElement optionsElement = node.OwnerDocument.CreateElement("ViewOptions");
				optionsElement.SetAttribute("ShowInfo", ShowViewInfo.ToString());
				optionsElement.SetAttribute("CollapseInfo", portDetails.Collapsed.ToString());
				optionsElement.SetAttribute("ShowIndices", IsIndexingEnabled.ToString());
				node.AppendChild(optionsElement);
			}

			// Post-processing is saved by enum name, and only when a method is active.
			if (PostProcessingMethod != PostProcessingMethod.None) {
				XmlElement postProcessingElement = node.OwnerDocument.CreateElement("PostProcessing");
				postProcessingElement.SetAttribute("Method", PostProcessingMethod.ToString());
				node.AppendChild(postProcessingElement);
			}
		}

		/// <summary>
		/// Restores what SaveViewState wrote. Missing elements leave the current settings as they
		/// are.
		/// </summary>
		public override void LoadViewState(XmlElement node) {
			XmlElement modeElement = node["ViewMode"];
			if (modeElement != null) {
				string mode = modeElement.GetAttribute("Mode");
				if (mode == "OriginalSize") {
					currentZoomMode = ZoomMode.OriginalSize;
				} else if (mode == "Manual") {
					string scaleText = modeElement.GetAttribute("Scale");
					string xText = modeElement.GetAttribute("X");
					string yText = modeElement.GetAttribute("Y");
					double scale;
					int x, y;
					// Manual mode is applied only when scale, X and Y are all present and parse.
					// Otherwise the zoom mode is unchanged.
					if (!string.IsNullOrEmpty(scaleText) && !string.IsNullOrEmpty(xText) && !string.IsNullOrEmpty(yText)
						&& double.TryParse(scaleText, NumberStyles.Float, CultureInfo.InvariantCulture, out scale)
						&& int.TryParse(xText, NumberStyles.Integer, CultureInfo.InvariantCulture, out x)
						&& int.TryParse(yText, NumberStyles.Integer, CultureInfo.InvariantCulture, out y)) {
						currentTransform.SetScale(scale);
						currentTransform.ManualTranslation = new Point(x, y);
						currentZoomMode = ZoomMode.Manual;
					}
				}
				// Applies the restored mode at once. UpdateContent does nothing until the view has
				// a size and data bounds.
				UpdateContent();
			}

			XmlElement optionsElement = node["ViewOptions"];
			if (optionsElement != null) {
				string text = optionsElement.GetAttribute("ShowInfo");
				bool flag;
				if (!string.IsNullOrEmpty(text) && bool.TryParse(text, out flag)) {
					ShowViewInfo = flag;
				}
				text = optionsElement.GetAttribute("CollapseInfo");
				if (!string.IsNullOrEmpty(text) && bool.TryParse(text, out flag)) {
					portDetails.Collapsed = flag;
				}
				text = optionsElement.GetAttribute("ShowIndices");
				if (!string.IsNullOrEmpty(text) && bool.TryParse(text, out flag)) {
					IsIndexingEnabled = flag;
				}
			}

			XmlElement postProcessingElement = node["PostProcessing"];
			if (postProcessingElement != null) {
				PostProcessingMethod method;
				// An unknown method name resets post-processing to None.
				if (Enum.TryParse(postProcessingElement.GetAttribute("Method"), out method)) {
					PostProcessingMethod = method;
				} else {
					PostProcessingMethod = PostProcessingMethod.None;
				}
			}
		}

		/// <summary>
		/// Returns to the defaults: info hidden, panels expanded, indices off, fill-window zoom and
		/// no post-processing.
		/// </summary>
		public override void ResetViewState() {
			viewDetails.Position = string.Empty;
			ShowViewInfo = false;
			portDetails.Collapsed = false;
			IsIndexingEnabled = false;
			AdjustToWindow();
			PostProcessingMethod = PostProcessingMethod.None;
		}

		/// <summary>
		/// Raises the change handler only on a real change, so the tooltip is not reset on every
		/// mouse move.
		/// </summary>
		private bool IsWarningIconHovered {
			get { return isWarningIconHovered; }
			set {
				if (isWarningIconHovered != value) {
					isWarningIconHovered = value;
					OnIsWarningIconHoveredChanged();
				}
			}
		}

		private bool isWarningIconHovered = false;

		/// <summary>
		/// Creates the tooltip on first hover, then sets or removes its text as the hover state
		/// changes.
		/// </summary>
		private void OnIsWarningIconHoveredChanged() {
			if (performanceTooltip == null) {
				performanceTooltip = new ToolTip();
			}
			if (IsWarningIconHovered) {
				performanceTooltip.SetToolTip(this,
					Translator.Tr("This preview runs very slow. Click here to change the rendering quality."));
			} else {
				performanceTooltip.RemoveAll();
			}
		}

		/// <summary>
		/// True when no edge is infinite or NaN. Primitives with such bounds are left out of the
		/// data bounds.
		/// </summary>
		private bool IsRectDefined(RectangleF rect) {
			return !(float.IsInfinity(rect.Left) || float.IsNaN(rect.Left) ||
					 float.IsInfinity(rect.Top) || float.IsNaN(rect.Top) ||
					 float.IsInfinity(rect.Right) || float.IsNaN(rect.Right) ||
					 float.IsInfinity(rect.Bottom) || float.IsNaN(rect.Bottom));
		}

		/// <summary>
		/// Combines the visible item bounds into dataBoundingBox and recomputes the transform. Any
		/// exception is stored as a data error.
		/// </summary>
		private void UpdateBoundingBox() {
			try {
				RectangleF imageRectangle = RectangleF.Empty;

				// A hidden background contributes nothing, so fitting to window then uses only the
				// primitives.
				if (HasBackground && backgroundItem.Visible) {
					imageRectangle = backgroundItem.GetBoundingBox();
				}

				RectangleF primitivesRectangle = RectangleF.Empty;
				foreach (PrimitiveItem pd in primitiveItems) {
					if (pd.Visible && pd.Primitive != null) {
						RectangleF boundingBox = pd.Primitive.GetBoundingBox();

						if (!boundingBox.IsEmpty && IsRectDefined(boundingBox)) {
							// ImageLike primitives join the image rectangle without extra margin.
							// Other primitives are gathered separately.
							if (pd.Primitive.Mode == ImagePrimitives.BasePrimitive.PrimitiveMode.ImageLike) {
								if (imageRectangle.IsEmpty) {
									imageRectangle = boundingBox;
								} else {
									imageRectangle = RectangleF.Union(imageRectangle, boundingBox);
								}
							} else {
								if (primitivesRectangle.IsEmpty) {
									primitivesRectangle = boundingBox;
								} else {
									primitivesRectangle = RectangleF.Union(primitivesRectangle, boundingBox);
								}
							}
						}
					}
				}

				// dynamic adaptation of preview area - find maximal rectangle and 
				// enlarge it by 5% for scroll barrier purpose
				if (primitivesRectangle.IsEmpty) {
					// Without ordinary primitives, the bounds are exactly the image area.
					dataBoundingBox = imageRectangle;
				} else {
					// Primitive bounds grow by 5% of the combined size on each side. For an image
					// of 1000x800, that is 50 px horizontally and 40 px vertically, so shapes at
					// the edge are not flush with the window.
					RectangleF commonrect = RectangleF.Union(imageRectangle, primitivesRectangle);
					float extendX = commonrect.Width * 0.05f;
					float extendY = commonrect.Height * 0.05f;
					primitivesRectangle.Inflate(extendX, extendY);
					dataBoundingBox = RectangleF.Union(imageRectangle, primitivesRectangle);
				}

				// With nothing to show, a fixed area from -128 to 1920 on both axes is used, so
				// the transform still has a finite size.
				if (dataBoundingBox.IsEmpty) {
					dataBoundingBox = new RectangleF(-128, -128, 2048, 2048);
				}

				UpdateContent();
			} catch (Exception x) {
				// The error is stored silently. The next paint shows it through IsInErrorState.
				isInDataError = true;
				dataErrorException = x;
				return;
			}
		}

		/// <summary>
		/// Update contentRect and content primitives.
		/// </summary>
		private void UpdateContentRectangle() {
			// Computes the content rectangle in canvas pixels. checked makes overflowing values
			// throw, and the throw becomes a state error.
			try {
				// Original size uses the unscaled data bounds.
				if (currentZoomMode == ZoomMode.OriginalSize) {
					contentRect = checked(new Rectangle(
						(int)dataBoundingBox.Left, (int)dataBoundingBox.Top,
						(int)dataBoundingBox.Width, (int)dataBoundingBox.Height));
				} else {
					contentRect = checked(new Rectangle(
						currentTransform.TransformWidth(dataBoundingBox.Left),
						currentTransform.TransformWidth(dataBoundingBox.Top),
						(int)Math.Ceiling(currentTransform.Scale * dataBoundingBox.Width),
						(int)Math.Ceiling(currentTransform.Scale * dataBoundingBox.Height)
					));

					// prevent too low values
					if (currentZoomMode == ZoomMode.FillWindow) {
						// Fill-window content is clamped to the scrollable area so rounding up
						// can't make scrollbars appear.
						if (contentRect.Width > ScrollableArea.Width) {
							contentRect.Width = ScrollableArea.Width;
						}
						if (contentRect.Height > ScrollableArea.Height) {
							contentRect.Height = ScrollableArea.Height;
						}
					}
				}

			} catch (Exception x) {
				isInStateError = true;
				stateErrorException = x;
				Invalidate();
				return;
			}
		}
		#endregion

		#region Selection
		/// <summary>
		/// Gets data of primitive element at the location.
		/// </summary>
		/// <param name="x">x coordinate</param>
		/// <param name="y">y coordinate</param>
		/// <returns>Instance of PrimitiveData or null if not found</returns>
		private PrimitiveItem GetPrimitiveAt(int x, int y) {
			// Five screen pixels converted to image units, so the hit tolerance stays the same on
			// screen. At scale 2 it is 2.5.
			double tolerance = 5 / currentTransform.Scale;
			double rx = currentTransform.ReverseTransformX(x);
			double ry = currentTransform.ReverseTransformY(y);

			// Searches from the last layer, so the topmost hit wins, matching the draw order.
			for (int index = primitiveItems.Count - 1; index >= 0; index--) {
				PrimitiveItem pd = primitiveItems[index];
				if (!pd.IsEmpty && pd.Visible && !pd.Primitive.HasNoData
						&& pd.Primitive.HitTest(rx, ry, tolerance)) {
					return pd;
				}
			}

			return null;
		}
		/// <summary>
		/// Selects the primitive item at the location.
		/// </summary>
		/// <param name="location">Mouse location.</param>
		/// <returns>True if primitive item was found.</returns>
		public bool SelectPrimitiveAt(Point location) {
			// Selecting empty space clears the selection. The result tells the caller whether a
			// layer was hit.
			location = ControlToCanvas(location);
			PrimitiveItem pd = GetPrimitiveAt(location.X, location.Y);
			SetSelectedPort(pd == null? null : pd.Port);

			return pd != null;
		}

		/// <summary>
		/// Navigates to source program of the primitive item at the location.
		/// </summary>
		/// <param name="location">Mouse location.</param>
		public void NavigateToPrimitiveAt(Point location) {
			// Does nothing when no layer is under the point. Otherwise the layer is selected and
			// navigation to its source is requested.
			location = ControlToCanvas(location);

			PrimitiveItem pd = GetPrimitiveAt(location.X, location.Y);
			if (pd == null)
				return;

			SetSelectedPort(pd.Port);
			OnPortNavigationRequested(new PortEventArgs(pd.Port));
		}

		/// <summary>
		/// Changes the selected port.
		/// </summary>
		/// <param name="port">Port to select.</param>
		private void SetSelectedPort(InstancedPort port) {
			// An unchanged selection returns early, which avoids redundant repaints during mouse
			// moves.
			if (selectedPort == port)
				return;

			selectedPort = port;
			portDetails.SetSelectedPort(port);

			UpdateTextInformation();
			Invalidate();
		}
		#endregion

		#region Details

		/// <summary>
		/// Any invalid primitive puts the whole view in error state, even when no exception is
		/// stored.
		/// </summary>
		public bool IsInErrorState {
			get { return isInDataError || isInStateError || ContainsInvalidPrimitives; }
		}

		/// <summary>
		/// Used by IsInErrorState and by the error message to pick the first invalid layer.
		/// </summary>
		private bool ContainsInvalidPrimitives {
			get {
				return primitiveItems.Any(p => p.IsInvalid);
			}
		}

		/// <summary>
		/// Resets data error state.
		/// </summary>
		private void ResetDataError() {
			// Clearing data errors also clears state errors, so new data gets a fresh try at the
			// current zoom.
			isInDataError = false;
			dataErrorException = null;

			ResetStateError();
		}

		private void ResetStateError() {
			isInStateError = false;
			stateErrorException = null;
		}

		/// <summary>
		/// This order is the top-to-bottom order that LayoutDetails stacks the panels in.
		/// </summary>
		internal IEnumerable<ViewDetails> Details {
			get {
				yield return viewDetails;
				yield return portDetails;
				yield return colorDetails;
				foreach (var details in measurementDetails)
					yield return details;
			}
		}

		/// <summary>
		/// Only the panels the tools fill, which HideMeasurementDetails hides on a tool change.
		/// </summary>
		internal IEnumerable<ViewDetails> ToolDetails {
			get {
				yield return colorDetails;
				foreach (var details in measurementDetails)
					yield return details;
			}
		}

		/// <summary>
		/// Hides the tool panels in one layout pass and lets a measuring tool drop its current
		/// measurement.
		/// </summary>
		public void HideMeasurementDetails() {
			SuspendLayout();
			SuspendDetailsLayout();
			foreach(var details in ToolDetails)
				details.Visible = false;

			// Only measuring tools keep a measurement that has to be invalidated.
			if (CurrentManualTool is IDataViewMeasurementTool)
				((IDataViewMeasurementTool) CurrentManualTool).InvalidateMeasurement(this);
			ResumeDetailsLayout();
			ResumeLayout(false);
			PerformLayout();
		}

		/// <summary>
		/// Nested suspensions are counted, and layout runs once at the outermost resume.
		/// </summary>
		private void SuspendDetailsLayout() {
			detailsLayoutSuspensionCounter++;
		}

		/// <summary>
		/// The counter is clamped at 0 so an extra resume cannot drive it negative.
		/// </summary>
		private void ResumeDetailsLayout() {
			if (--detailsLayoutSuspensionCounter <= 0) {
				detailsLayoutSuspensionCounter = 0;
				if (detailsLayoutRequested) {
					LayoutDetails();
				}
			}
		}

		/// <summary>
		/// Stacks the visible panels from the top of the scrollable area with 1 px gaps and gives
		/// them all the widest preferred width. While suspended, it only records that layout is
		/// needed.
		/// </summary>
		private void LayoutDetails() {
			if (detailsLayoutSuspensionCounter > 0) {
				detailsLayoutRequested = true;
				return;
			}

			SuspendLayout();
			SuspendDetailsLayout();
			// The panels start below the array menu when it is shown.
			int layoutY = ScrollableArea.Top;
			int maxWidth = 0;
			foreach (var details in Details) {
				if (details.Visible) {
					var size = details.GetPreferredSize();
					details.Location = new Point(0, layoutY);
					maxWidth = Math.Max(maxWidth, size.Width);
					details.Height = size.Height;
					layoutY += size.Height + 1;
				}
			}
			// A second pass is needed because the common width is known only after every preferred
			// size has been measured.
			foreach (var details in Details) {
				if (details.Visible) {
					details.Width = maxWidth + details.Padding.Horizontal;
					details.PerformLayout();
				}
			}
			// Requests raised by the panels during this pass are cleared here, so they don't
			// trigger another pass.
			detailsLayoutRequested = false;
			ResumeDetailsLayout();
			ResumeLayout();
		}

		/// <summary>
		/// Shows a named value in a measurement panel. Panels are keyed by caption and reused, and
		/// copyHandler is attached only when the panel is first created.
		/// </summary>
		internal void DisplayMeasurementValue(string caption, string value, EventHandler<ToolCopyEventArgs> copyHandler = null) {
			SuspendDetailsLayout();
			NamedDetails valueDetails;
			try {
				// Matching by caption means two measurements with the same caption share one
				// panel.
				valueDetails = measurementDetails.FirstOrDefault(d => d.Caption == caption);
				if (valueDetails == null) {
					valueDetails = new NamedDetails(this);
					valueDetails.Caption = caption;
					valueDetails.Anchor = AnchorStyles.Top | AnchorStyles.Left;
					valueDetails.VisibleChanged += new EventHandler(details_VisibleChanged);
					valueDetails.PreferredSizeChanged += new EventHandler(details_PreferredSizeChanged);
					if (copyHandler != null) {
						valueDetails.Copied += copyHandler;
					}
					Controls.Add(valueDetails);
					measurementDetails.Add(valueDetails);
					LayoutDetails();
				} else {
					valueDetails.Visible = true;
				}
				valueDetails.Value = value;
			} finally {
				ResumeDetailsLayout();

			}
			// Repaints the panel at once so values keep up with a dragged measurement.
			valueDetails.Update();
		}

		/// <summary>
		/// In error state the readout is cleared. Otherwise the value at the floored image
		/// coordinate is shown.
		/// </summary>
		public void DoColorPick(Point location) {
			if (IsInErrorState) {
				colorDetails.ResetValue();
				return;
			}

			location = ControlToCanvas(location);

			// find pixel coordinates where we clicked
			int x = (int) Math.Floor(currentTransform.ReverseTransformX(location.X));
			int y = (int) Math.Floor(currentTransform.ReverseTransformY(location.Y));

			// Image backgrounds give the original pixel and its format, flagged when
			// post-processing is on. Spatial maps give the stored offset. Anything else clears the
			// readout.
			var imageItem = backgroundItem as ImageItem;
			if (imageItem != null) {
				BravaRex.Pixel color;
				if (imageItem.TryGetPixel(x, y, out color)) {
					colorDetails.SetValue(color, imageItem.Depth, imageItem.Type, this.PostProcessingMethod != PostProcessingMethod.None);
				} else {
					colorDetails.ResetValue();
				}
			} else {
				var spatialItem = backgroundItem as SpatialMapItem;
				SizeF offset;
				if (spatialItem != null && spatialItem.TryProbeOffset(x, y, out offset)) {
					colorDetails.SetValue(offset);
				} else {
					colorDetails.ResetValue();
				}
			}

			colorDetails.Visible = true;
		}

		/// <summary>
		/// Uses the data source label when the port has one, otherwise the port name, then appends
		/// the item info after a space.
		/// </summary>
		private string CreatePortInfo(InstancedPort port, string primitiveInfo) {
			var labelable = DataSourceHelper.GetLabelSource(port.OriginalPort);
			var text = (labelable != null && labelable.HasLabel) ? labelable.DataSourceLabel : port.Name;
			if (primitiveInfo != null) {
				text = string.Format("{0} {1}", text, primitiveInfo);
			}
			return text;
		}

		/// <summary>
		/// Sends name, info and legend state for every port to the port panel, with layout deferred
		/// until all rows are set.
		/// </summary>
		private void UpdateTextInformation() {
			SuspendDetailsLayout();
			if (HasBackground) {
				portDetails.SetPortInfo(backgroundItem.Port, CreatePortInfo(backgroundItem.Port, backgroundItem.Info),
					PortDetails.LegendColor.None, Color.Empty, false, false, backgroundItem.HasItemsArray);
			}
			foreach (var pd in primitiveItems) {
				PortDetails.LegendColor legendColor;
				Color colorValue;
				// -1 means no legend swatch, layer colouring shows a mixed swatch, and otherwise
				// the solid palette colour is used, dimmed or highlighted like the drawing.
				if (pd.LayerColorIndex < 0) {
					legendColor = PortDetails.LegendColor.None;
					colorValue = Color.Empty;
				} else if (pd.LayerColoringEnabled) {
					legendColor = PortDetails.LegendColor.Mix;
					colorValue = Color.Empty;
				} else {
					legendColor = PortDetails.LegendColor.Solid;
					colorValue = primitiveColors.GetColorByIndex(pd.LayerColorIndex, selectedPort != null,
						(selectedPort != null && pd.Port == selectedPort));
				}
				// The panel row's array flags come from whether the primitive is an array and
				// whether navigation is on for it.
				var arrayValue = pd.Primitive as ImagePrimitives.BaseArrayPrimitive;
				portDetails.SetPortInfo(pd.Port, CreatePortInfo(pd.Port, pd.Info),
					legendColor, colorValue, true, arrayValue != null, arrayValue != null && arrayValue.EnableArrayHandling);
			}
			ResumeDetailsLayout();
		}

		/// <summary>
		/// Refreshes translated texts. Invalid primitives carry translated messages, so their data
		/// is reloaded.
		/// </summary>
		public void Retranslate() {
			SuspendDetailsLayout();
			viewDetails.UpdateScaleText();
			UpdateTextInformation();
			// UpdateData is called only when an invalid primitive exists, so its message is
			// rebuilt in the new language.
			if (primitiveItems.Any(pi => pi.IsInvalid))
				UpdateData();
			// Measurement panels are keyed by translated captions, so they are discarded and
			// recreated by the tools on the next measurement.
			if (measurementDetails != null && measurementDetails.Count > 0) {
				foreach (var details in measurementDetails) {
					Controls.Remove(details);
					details.Dispose();
				}
				measurementDetails.Clear();
				LayoutDetails();
			}
			ResumeDetailsLayout();
			Invalidate();
		}
		#endregion

		/// <summary>
		/// Warning icon state: whether it is shown, the tick count of the last check, and the
		/// slowest paint since that check, in Stopwatch ticks.
		/// </summary>
		bool performanceHintEnabled = false;
		uint performanceHintEnabledLastCheckTime = 0;
		ulong performanceHintMaxPaintTime = 0;

		/// <summary>
		/// Stopwatch ticks per second, set in the constructor.
		/// </summary>
		private ulong frequency;

		// The performance counter through Stopwatch (which reads QueryPerformanceCounter on
		// Windows), so the view also starts where kernel32 is not there.
		private static bool QueryPerformanceCounter(out ulong lpPerformanceCount) { lpPerformanceCount = (ulong)Stopwatch.GetTimestamp(); return true; }

		private static bool QueryPerformanceFrequency(out ulong lpFrequency) { lpFrequency = (ulong)Stopwatch.Frequency; return true; }

		/// <summary>
		/// Indicates number of visible image updates to calculate average image item update time
		/// </summary>
		uint imageUpdateCounter;

		/// <summary>
		/// Context menu displayed on user request.
		/// </summary>
		private ContextMenuStrip contextMenuStrip;

		/// <summary>
		/// Tooltip with performance hint that is shown when mouse hovers the warning icon.
		/// </summary>
		private ToolTip performanceTooltip;

		/// <summary>
		/// Dialog where user agree on saving image.
		/// </summary>
		private SaveFileDialog saveFileDialog;

		/// <summary>
		/// Rectangle of warning icon that shows that this view is not perfectly responsive (training data too big, computer too slow).
		/// </summary>
		private Rectangle warningRectangle;

		/// <summary>
		/// Read from the global settings, so every view uses the same quality level.
		/// </summary>
		private PreviewQualityLevel Quality { get { return DRAMEVANSettings.Instance.Options.PreviewsSettings.PreviewQuality; } }

		/// <summary>
		/// Current index of image list item for ImageViews.
		/// </summary>
		private int currentArrayIndex = -1;

		private bool isIndexingEnabled = false;
		private bool arrayHandlingEnabled = false;
		/// <summary>
		/// Set when a page change waits for the background to reload in execution mode, and cleared
		/// by UpdatePrimitivesArrayIndex.
		/// </summary>
		private bool arrayIndexChangePending = false;

		/// <summary>
		/// Passes the flag to the palette, which draws element indices, and repaints only the view
		/// itself.
		/// </summary>
		public bool IsIndexingEnabled {
			get { return isIndexingEnabled; }
			set {
				if (isIndexingEnabled != value) {
					isIndexingEnabled = value;
					primitiveColors.ShowIndices = value;
					if (CanUpdate)
						Invalidate(false);
				}
			}
		}

		/// <summary>
		/// Only Image backgrounds carry post-processing. Other views report None.
		/// </summary>
		internal PostProcessingMethod PostProcessingMethod {
			get {
				var image = backgroundItem as ImageItem;
				if (image != null)
					return image.GetPostProcessingMethod();
				else
					return PostProcessingMethod.None;
			}
			// Ignored without an Image background, which is why OnPortAdded reapplies the method
			// after adding a new one.
			set {
				var image = backgroundItem as ImageItem;
				if (image != null) {
					image.SetPostProcessingMethod(value);
					if (CanUpdate) {
						UpdateTextInformation();
						Invalidate();
					}
				}
			}
		}

		/// <summary>
		/// Cursor changes are followed for every manual tool, not just the current one, and the
		/// handler reads the current tool's cursor.
		/// </summary>
		private void SubscribeToToolset() {
			DataViewToolset<ImageView>.Instance.CurrentToolChanged += DataViewToolset_CurrentToolChanged;
			foreach (var tool in DataViewToolset<ImageView>.Instance.Tools.OfType<IDataViewManualTool>()) {
				tool.CursorChanged += currentTool_CursorChanged;
			}
		}

		private void UnsubscribeFromToolset() {
			DataViewToolset<ImageView>.Instance.CurrentToolChanged -= DataViewToolset_CurrentToolChanged;
			foreach (var tool in DataViewToolset<ImageView>.Instance.Tools.OfType<IDataViewManualTool>()) {
				tool.CursorChanged -= currentTool_CursorChanged;
			}
		}

		/// <summary>
		/// Non-manual tools, or no tool, give the arrow cursor.
		/// </summary>
		private void currentTool_CursorChanged(object sender, EventArgs e) {
			Cursor = CurrentManualTool != null ? CurrentManualTool.Cursor : Cursors.Arrow;
		}

		/// <summary>
		/// A tool change hides the previous tool's panels and clears the selection in every view.
		/// </summary>
		private void DataViewToolset_CurrentToolChanged(object sender, EventArgs e) {
			currentTool_CursorChanged(sender, e);
			HideMeasurementDetails();
			SetSelectedPort(null);
			Invalidate();
		}

		/// <summary>
		/// Null when the current tool only toggles options, so input handlers skip the forwarding.
		/// </summary>
		private IDataViewManualTool CurrentManualTool {
			get { return DataViewToolset<ImageView>.Instance.CurrentTool as IDataViewManualTool; }
		}
	}
}
