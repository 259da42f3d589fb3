/*
 * Lets the user choose how the output rectification image is sized: default settings, custom pixel
 * parameters (center, width, height, scale), or a world-unit bounding box with scale. A radio
 * button sets SelectedSource, which moves and shows the matching panel and, unless a configuration
 * is being loaded, refills the other modes' fields from defaults supplied by the
 * DefaultParametersRequested handler. GetParameters turns the chosen mode into an
 * OutputConfiguration, and SetParameters loads one back into the controls. Edits report changes
 * through NotifyParametersChanged, unless defaults are being written. They also rebuild the
 * boundary paths that the RequestUnmapSourcePixels handler fills and CanvasOnPaint draws over the
 * original image.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using TallaRo.Data.Dialogs.CalibrationV2.Controls;
using TallaRo.Data.Dialogs.Properties;
using TallaRo.Shapes;
using BravaRex;
using Path = BravaRex.Path;
using ZENLEVIO.Forms;
using Point = TallaRo.Shapes.Point;
using Rectangle = System.Drawing.Rectangle;
using MessageBox = ZENLEVIO.Forms.MessageBox;

namespace TallaRo.Data.Dialogs.CalibrationV2.Pages
{
	internal partial class SpatialMapPage : PageControl
	{
		/// <summary>
		/// Draggable point on the canvas that mirrors imageCenter in both directions; it is shown
		/// only in Pixels mode.
		/// </summary>
		private readonly Point centerPointShape;
		private RectificationTransform rectificationTransform;
		/// <summary>
		/// Owned by this page: filled by the RequestUnmapSourcePixels handler, disposed before each
		/// refill and on Dispose.
		/// </summary>
		private List<Path> boundaryPaths;

		/// <summary>
		/// True only inside SetParameters, so UpdatePanelVisibility keeps the loaded values instead
		/// of overwriting them with defaults.
		/// </summary>
		private bool loadingParametersFromConfig;
		/// <summary>
		/// True while SetDefaultValues writes into controls, so each ValueChanged it triggers does
		/// not report a parameter change.
		/// </summary>
		private bool settingDefaults;

		private SourceType selectedSource;

		private bool IsTransformComputed => rectificationTransform != null;

		/// <summary>
		/// The handler sets the bool to true to stop the compute in OnComputeClicked.
		/// </summary>
		public event RefAction<bool> ModelSizeNotificationRequested;
		/// <summary>
		/// The handler fills the reference; leaving it null means no defaults can be computed.
		/// </summary>
		public event RefAction<SpatialMapDefaultParameters> DefaultParametersRequested;
		public event Action<List<Path>> RequestUnmapSourcePixels;

		/// <summary>
		/// Every assignment re-lays out the panels and commits the change.
		/// </summary>
		private SourceType SelectedSource
		{
			get => selectedSource;
			set {
				selectedSource = value;
				UpdatePanelVisibility(true);
			}
		}

		/// <summary>
		/// Design-time Top positions; UpdatePanelVisibility offsets from these, so repeated calls
		/// do not keep shifting the controls.
		/// </summary>
		private readonly int checkBaseTop;
		private readonly int panelBaseTop;

		public SpatialMapPage()
		{
			InitializeComponent();
			// SourceChanged reads these tags back to map a checked button to its mode.
			this.useDefault.Tag = SourceType.Default;
			this.usePixels.Tag  = SourceType.Pixels;
			this.useWorldUnits.Tag = SourceType.World;

			Retranslate();

			// Moves the base page's canvas into the Original Image tab, so the tab control
			// replaces it in the panel.
			canvas.Parent.Controls.Remove(canvas);
			tabOriginalImage.Controls.Add(canvas);

			previewPanel.DrawBackgroundGrid = true;
			previewPanel.CoordinateSystemVisible = false;
			previewPanel.GridEnabled = false;
			previewPanel.Paint += PreviewPanelOnPaint;
			previewPanel.MouseMove += canvas_MouseMove;
			previewPanel.DrawRegionFrame = false;
			previewPanel.DrawBackgroundFrame = false;
			canvas.Paint += CanvasOnPaint;

			this.statusTop.Text = Translator.Tr("World Transform is not computed and will not be used in computing rectification map.");
			this.statusDown.Text = Translator.Tr("Rectification map is not computed.");
			this.errorSegmentsButton.Visible = false;

			this.centerPointShape = new Point(this.canvas);
			this.manager.AddShape(this.centerPointShape);
			this.centerPointShape.Changed += CenterPointShapeOnChanged;

			this.centerPointShape.Hidden = true;

			// The arrow button's Tag holds the tool, and the tool's cursor is copied to the canvas
			// whenever it changes.
			var modifierTool =
				new NotDeletableModifierTool(canvas, manager, new JointsModifier(canvas, manager));
			this.arrowToolButton.Tag = modifierTool;

			modifierTool.CursorChanged += (sender, args) =>
			{
				canvas.Cursor = modifierTool.Cursor;
			};
			canvas.CurrentTool = (Tools.ITool)arrowToolButton.Tag;

			// Read after InitializeComponent, so these are the designer positions.
			checkBaseTop = this.useWorldUnits.Top;
			panelBaseTop = this.realValuesPanel.Top;

		}

		/// <summary>
		/// Paints through canvas_Paint, then, when the preview has no valid image, overlays a
		/// translucent fill and a centered message.
		/// </summary>
		private void PreviewPanelOnPaint(object sender, PaintEventArgs e)
		{
			canvas_Paint(sender,e);

			if (!(previewPanel.Image?.Valid ?? false))
			{
				// Drops any transform left on the Graphics, so the rectangle covers the whole
				// panel in control pixels.
				e.Graphics.ResetTransform();
				var drawningRectangle = new Rectangle(0, 0, previewPanel.Width, previewPanel.Height);
				using (var backgroundBrush = new SolidBrush(Color.FromArgb(80, SystemColors.ControlLight)))
				e.Graphics.FillRectangle(backgroundBrush, drawningRectangle);

				using (var font = new Font(Control.DefaultFont.FontFamily, Control.DefaultFont.Size + 4,
					FontStyle.Bold))
				using (var stringFormat = new StringFormat())
				{
					stringFormat.Alignment = StringAlignment.Center;
					stringFormat.LineAlignment = StringAlignment.Center;
					e.Graphics.DrawString(Translator.Tr("Preview is unavailable because no Rectification Map was computed."), font, Brushes.White,
						drawningRectangle, stringFormat);
				}
			}
		}

		private void NotifyParametersChanged()
		{
			if (settingDefaults)
			{
				return;
			}

			OnParametersChanged();
		}

		private void CanvasOnPaint(object sender, PaintEventArgs e)
		{
			if (boundaryPaths == null || !boundaryPaths.Any())
			{
				return;
			}

			foreach (var boundaryPath in boundaryPaths)
			{
				DrawPath(e.Graphics, boundaryPath);
			}
		}

		/// <summary>
		/// Dragging the point copies its coordinates into imageCenter, reports the change and
		/// rebuilds the boundary.
		/// </summary>
		private void CenterPointShapeOnChanged(object sender, EventArgs e)
		{
			var center = new Point2D(centerPointShape.X, centerPointShape.Y);
			imageCenter.Value =  center;
			NotifyParametersChanged();
			UpdateUnmapSourceBoundary();
		}

		/// <summary>
		/// Reverse direction of CenterPointShapeOnChanged; does nothing while imageCenter holds no
		/// value.
		/// </summary>
		private void UpdatePointShape()
		{
			if (!imageCenter.Value.HasValue)
			{
				return;
			}

			Point2D center = imageCenter.Value.Value;
			var point = new Point2D(center.X, center.Y);
			this.centerPointShape.Import(point);
		}

		private void Retranslate()
		{
			this.tip.SetToolTip(this.generateButton , Translator.Tr("Compute a rectification map using world to image transform and camera calibration model."));
			this.tabOriginalImage.Text = Translator.Tr("Original image");
			this.tabPreviewImage.Text = Translator.Tr("Output preview");
			this.useDefault.Text = Translator.Tr("Default image settings");
			this.usePixels.Text = Translator.Tr("Custom image parameters");
			this.worldScaleLabel.Text = Translator.Tr("World scale") + " [px/mm]:";
			this.realImageScaleLabel.Text = Translator.Tr("World scale") + " [px/mm]:";
			this.titleLabel.Text = Translator.Tr("Output image parameters") + ":";
			this.generateButton.Text = Translator.Tr("Generate Rectification Map");
			this.defaultLink.Text = Translator.Tr("Set Default");
			this.defaultLink2.Text = Translator.Tr("Set Default");
			this.imageCenterLabel.Text = Translator.Tr("Center point") + " [px]:";
			this.heightLabel.Text = Translator.Tr("Output height") + " [px]:";
			this.widthLabel.Text = Translator.Tr("Output width") + " [px]:";

			this.leftLabel.Text = Translator.Tr("Left bound") +" [mm]:";
			this.topLabel.Text = Translator.Tr("Top bound") + " [mm]:";
			this.bottomLabel.Text = Translator.Tr("Bottom bound") + " [mm]:";
			this.rightLabel.Text = Translator.Tr("Right bound") + " [mm]:";
			this.useWorldUnits.Text = Translator.Tr("World bounding box");

			this.invertYAxisCheckBox.Text = Translator.Tr("Inverted world Y axis");
			tip.SetToolTip(this.invertYAxisCheckBox, Translator.Tr("Set to true if world coordinate system has right-handed orientation, also known as mathematical or standard."));
		}

		/// <summary>
		/// Example with the designer sizes: customPanel is 122 high, so in World mode
		/// realValuesPanel moves from 229 to 107, and in Default or World mode useWorldUnits moves
		/// from 207 to 85, filling the gap left by the hidden custom panel.
		/// </summary>
		private void UpdatePanelVisibility(bool commit)
		{
			WinTools.SuspendDrawing(this.parametersPage);
			try
			{
				var isPixelsSelected = this.selectedSource == SourceType.Pixels;
				var isWorldSelected = this.selectedSource == SourceType.World;
				var isDefaultSelected = this.selectedSource == SourceType.Default;

				this.realValuesPanel.Top = panelBaseTop - (isWorldSelected ? this.customPanel.Height : 0);
				this.useWorldUnits.Top = checkBaseTop - (!isPixelsSelected ? this.customPanel.Height : 0);

				this.customPanel.Enabled = isPixelsSelected;
				this.customPanel.Visible = isPixelsSelected;
				this.centerPointShape.Hidden = !isPixelsSelected;

				// The fields of the modes not selected are reset to defaults, and Default mode
				// refreshes both sets, so switching modes starts from fresh defaults.
				if (!this.loadingParametersFromConfig)
				{
					if (isPixelsSelected || isDefaultSelected)
					{
						SetDefaultValues(SourceType.World);
					}

					if (isWorldSelected || isDefaultSelected)
					{
						SetDefaultValues(SourceType.Pixels);
					}
				}

				this.realValuesPanel.Enabled = isWorldSelected;
				this.realValuesPanel.Visible = isWorldSelected;
				this.previewPanel.Invalidate();
				this.canvas.Invalidate();

				// SetParameters passes false so that loading a configuration is not reported as a
				// user change.
				if (commit)
				{
					NotifyParametersChanged();
				}
			}
			finally
			{
				WinTools.ResumeDrawing(this.parametersPage);
			}
		}

		/// <summary>
		/// CheckedChanged fires for the button being unchecked too, so only the newly checked one
		/// sets the mode. The view returns to the original image, where the boundary is drawn.
		/// </summary>
		private void SourceChanged(object sender, EventArgs e)
		{
			if (!(sender is RadioButton rButton))
			{
				return;
			}

			if (rButton.Checked)
			{
				SelectedSource = (SourceType)rButton.Tag;
				this.viewTabs.SelectedIndex = 0;
				UpdateUnmapSourceBoundary();
			}
		}

		/// <summary>
		/// Stores the transform, whose null-ness drives IsTransformComputed, and sets the three
		/// status icons and texts.
		/// </summary>
		public void UpdateStatus(RectificationTransform transform, bool isSpatialMapComputed, bool isCalibrationPerformed)
		{
			this.rectificationTransform = transform;
			if (!IsTransformComputed)
			{
				this.imgTop.Image = Resources.not_set;
				this.statusTop.Text = Translator.Tr("World transform is not computed and it will not be used to compute a rectification map.");
			}
			else
			{
				this.imgTop.Image = Resources.good_not_cut;
				this.statusTop.Text = Translator.Tr("World transform is computed.");
			}

			if (!isSpatialMapComputed)
			{
				this.imgBottom.Image = Resources.not_set;
				this.statusDown.Text = Translator.Tr("Rectification map is not computed.");
			}
			else
			{
				this.imgBottom.Image = Resources.good_not_cut;
				this.statusDown.Text = Translator.Tr("Rectification map is computed.");
			}

			if (!isCalibrationPerformed)
			{
				this.calibrationImage.Image = Resources.not_set;
				this.calibrationLabel.Text = Translator.Tr("Camera parameters are not computed.");
			}
			else
			{
				this.calibrationImage.Image = Resources.good_not_cut;
				this.calibrationLabel.Text = Translator.Tr("Camera parameters are computed.");
			}
		}

		/// <summary>
		/// An empty imageCenter becomes a default Point2D. InvertYAxis is applied to whichever
		/// configuration is built.
		/// </summary>
		public override void GetParameters(ref ParametersSet ps)
		{
			base.GetParameters(ref ps);

			SpatialMapGenerator.OutputConfiguration cfg;
			switch (this.selectedSource)
			{
				case SourceType.Default:
					cfg = new SpatialMapGenerator.DefaultOutputConfiguration();
					break;
				case SourceType.Pixels:
					cfg = new SpatialMapGenerator.PixelsOutputConfiguration()
					{
						CenterPoint = imageCenter.Value ?? new Point2D() ,
						WorldScale = (float) imageScale.Value,
						OutputHeight = (int) imageHeight.Value,
						OutputWidth = (int) imageWidth.Value,
					};
					break;
				case SourceType.World:
					cfg = new SpatialMapGenerator.RealSizesConfiguration()
					{
						Top = (float) topValue.Value,
						Bottom = (float) bottomValue.Value,
						Left = (float) leftValue.Value,
						Right = (float) rightValue.Value,
						Scale = (float) realImageScale.Value
					};
					break;
				default:
					throw new InvalidOperationException();
			}

			cfg.InvertYAxis = invertYAxisCheckBox.Checked;
			ps.SpatialMapOutputConfiguration = cfg;
		}

		/// <summary>
		/// Checking a radio button here runs SourceChanged and UpdatePanelVisibility(true), which
		/// skips defaults because of the loading flag. The finally block clears the flag and
		/// re-lays out the panels without committing.
		/// </summary>
		public override void SetParameters(ParametersSet ps)
		{
			try
			{
				this.loadingParametersFromConfig = true;
				base.SetParameters(ps);
				var cfg = ps.SpatialMapOutputConfiguration;
				switch (cfg)
				{
					case SpatialMapGenerator.DefaultOutputConfiguration _:
					{
						this.useDefault.Checked = true;
						break;
					}
					case SpatialMapGenerator.PixelsOutputConfiguration pixelsCfg:
					{
						this.usePixels.Checked = true;
						// These assign NumericUpDown.Value directly, which throws when a stored
						// value lies outside the control's Minimum and Maximum; SetDefaultValues
						// clamps instead.
						this.imageWidth.Value = pixelsCfg.OutputWidth;
						this.imageHeight.Value = pixelsCfg.OutputHeight;
						this.imageScale.Value = (decimal) pixelsCfg.WorldScale;
						this.imageCenter.Value = pixelsCfg.CenterPoint;
						break;
					}
					case SpatialMapGenerator.RealSizesConfiguration realSizesCfg:
					{
						this.useWorldUnits.Checked = true;
						topValue.Value = (decimal) realSizesCfg.Top;
						bottomValue.Value = (decimal) realSizesCfg.Bottom;
						leftValue.Value = (decimal) realSizesCfg.Left;
						rightValue.Value = (decimal) realSizesCfg.Right;
						realImageScale.Value = (decimal) realSizesCfg.Scale;
						break;
					}
				}

				this.invertYAxisCheckBox.Checked = cfg.InvertYAxis;
				UpdatePointShape();
				UpdateUnmapSourceBoundary();
			}
			finally
			{
				this.loadingParametersFromConfig = false;
				UpdatePanelVisibility(false);
			}
		}

		public override void ShowElementData(ElementData element, bool elementChanged)
		{
			base.ShowElementData(element, elementChanged);
			// Releases the previous preview image before it is replaced.
			this.previewPanel.Image?.Dispose();

			if (element?.RemappedImage != null)
			{
				using (var img = new BravaRex.Image((Bitmap) element.RemappedImage))
				{
					this.previewPanel.Image = img;
				}
			}
			else
			{
				this.previewPanel.Image = null;
			}

			previewPanel.AdjustToImage();
			previewPanel.Invalidate();
			// In Default mode both value sets are refreshed, so they follow the newly shown
			// element.
			if (this.selectedSource == SourceType.Default)
			{
				SetDefaultValues(SourceType.World);
				SetDefaultValues(SourceType.Pixels);
			}
			UpdateUnmapSourceBoundary();
		}

		public override void Reset()
		{
			base.Reset();
			this.previewPanel.Image?.Dispose();
			this.previewPanel.Image = null;
		}

		/// <summary>
		/// Shared ValueChanged handler for all numeric fields: reports the change, shows the
		/// original image and rebuilds the boundary.
		/// </summary>
		private void ParameterChanged(object sender, EventArgs e)
		{
			NotifyParametersChanged();
			this.viewTabs.SelectedIndex = 0;
			UpdateUnmapSourceBoundary();
		}

		/// <summary>
		/// If no handler is attached, the list stays empty and CanvasOnPaint draws nothing.
		/// </summary>
		private void UpdateUnmapSourceBoundary()
		{
			if (boundaryPaths == null)
			{
				boundaryPaths = new List<Path>();
			}
			else
			{
				foreach (var boundaryPath in boundaryPaths)
				{
					boundaryPath.Dispose();
				}

				boundaryPaths.Clear();
			}


			RequestUnmapSourcePixels?.Invoke(boundaryPaths);
			this.canvas.Invalidate();
		}

		/// <summary>
		/// Switches to the preview tab only after a successful compute.
		/// </summary>
		public void UpdateStateAfterComputing(bool result)
		{
			if (result)
			{
				this.viewTabs.SelectedIndex = 1;
			}
		}

		/// <summary>
		/// A handler that sets shouldCancel makes this return false without calling the base
		/// compute.
		/// </summary>
		public override bool OnComputeClicked()
		{
			var shouldCancel = false;
			ModelSizeNotificationRequested?.Invoke(ref shouldCancel);
			if (shouldCancel)
			{
				return false;
			}
			return base.OnComputeClicked();
		}

		private void imageCenter_PointChanged()
		{
			UpdatePointShape();
			UpdateUnmapSourceBoundary();
		}

		/// <summary>
		/// Applies defaults to the current mode only, with a warning when none are available.
		/// </summary>
		private void defaultLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			SetDefaultValues(this.selectedSource, true);
			UpdateUnmapSourceBoundary();
		}

		/// <summary>
		/// Without defaults the method returns silently unless showError is true, which only the
		/// Set Default links pass.
		/// </summary>
		private void SetDefaultValues(SourceType type, bool showError = false)
		{
			SpatialMapDefaultParameters defaultParameters = null;
			DefaultParametersRequested?.Invoke(ref defaultParameters);
			if (defaultParameters == null)
			{
				if (!showError)
				{
					return;
				}

				MessageBox.ShowCustom(new MessageBoxParameters
				{
					Title = Translator.Tr("Calibration Editor"),
					Header = Translator.Tr("No image selected"),
					Message = Translator.Tr("Please select an image to compute default values"),
					Icon = MessageBoxIcon.Warning
				});

				return;
			}

			try
			{
				settingDefaults = true;
				if (type == SourceType.Pixels)
				{
					// The same default Scale fills imageScale here and realImageScale in World
					// mode. The center goes through the point shape, whose Changed handler copies
					// it into imageCenter.
					this.imageScale.SetValueWithClamp(defaultParameters.Scale);
					this.centerPointShape.Import(defaultParameters.CenterPoint);
					this.imageWidth.SetValueWithClamp(defaultParameters.Width);
					this.imageHeight.SetValueWithClamp(defaultParameters.Height);
				}

				if (type == SourceType.World)
				{
					this.topValue.SetValueWithClamp(defaultParameters.Top);
					this.bottomValue.SetValueWithClamp(defaultParameters.Bottom);
					this.rightValue.SetValueWithClamp(defaultParameters.Right);
					this.leftValue.SetValueWithClamp(defaultParameters.Left);
					this.realImageScale.SetValueWithClamp(defaultParameters.Scale);
				}
			}
			finally
			{
				// Cleared in finally, so a failing write cannot leave change notifications
				// switched off.
				settingDefaults = false;
			}
		}

		protected override void SelectionManagerOnCurrentIndexChanged(int index)
		{
			// Generate stays disabled until an element is selected.
			this.generateButton.Enabled = IsElementSelected();
		}

		private void invertYAxisCheckBoxeChanged(object sender, EventArgs e)
		{
			NotifyParametersChanged();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
				// The preview image and boundary paths are released only in this branch, when
				// components is not null.
				this.previewPanel.Image?.Dispose();
				if (boundaryPaths != null)
				{
					foreach (var boundaryPath in boundaryPaths)
					{
						boundaryPath.Dispose();
					}
				}
			}
			base.Dispose(disposing);
		}
	}
}
