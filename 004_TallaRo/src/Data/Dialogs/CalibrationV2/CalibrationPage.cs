/*
 * Lets the user edit camera calibration settings, writes them into or reads them from a
 * ParametersSet, and shows calibration results. The constructor wires the controls; after that,
 * changes to the board parameters, distortion type, focal length or camera type raise
 * OnParametersChanged. GetParameters and SetParameters convert between the combo-box indices and
 * the detector and estimator objects. Camera type index 0 is Pinhole and 1 is Telecentric.
 * ShowElementData stores the current element's board points, which CanvasOnPaint draws.
 * ShowCoveredRegion keeps its own copy of the covered-area bitmap. ShowErrors builds a fixed-width
 * text report of reprojection errors and model parameters with their standard deviations.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using TallaRo.Data.Dialogs.CalibrationV2.Controls;
using TallaRo.Data.Dialogs.CalibrationV2.Pages;
using BravaRex;
using ZENLEVIO.Common;
using LensDistortionModelType = BravaRex.LensDistortionModelType;
using Color = System.Drawing.Color;
using CultureInfo = System.Globalization.CultureInfo;

namespace TallaRo.Data.Dialogs.CalibrationV2
{
	class CalibrationPage : PageControl
	{
		/// <summary>
		/// The overlay is shown only while this toggle is checked; ShowCoveredRegion and
		/// SelectionManagerOnCurrentIndexChanged both read its Checked state.
		/// </summary>
		private readonly ToolStripButton coveredRegionButton;

		public CalibrationPage()
		{
			InitializeComponent();
			// Retranslate sets text on controls created by InitializeComponent, so it must run
			// after it.
			Retranslate();

			StatisticsVisible = true;
			cameraType.SelectedIndex = 0;
			// Index 0 selects Pinhole and Divisional, following the item order set in
			// InitializeComponent. The SelectedIndexChanged handler is attached only later, so
			// this assignment does not raise OnParametersChanged.
			distortionType.SelectedIndex = 0;

			canvas.Paint += CanvasOnPaint;

			coveredRegionButton = new ToolStripButton();
			coveredRegionButton.Image = Properties.Resources.covered;
			coveredRegionButton.Checked = true;
			coveredRegionButton.CheckOnClick = true;
			coveredRegionButton.Size = new System.Drawing.Size(30, 37);
			coveredRegionButton.Click += CoveredRegionButtonOnClick;
			coveredRegionButton.Text = Translator.Tr("Show/hide area covered by board points.");
			coveredRegionButton.TextImageRelation = TextImageRelation.ImageBeforeText;
			coveredRegionButton.DisplayStyle = ToolStripItemDisplayStyle.Image;

			toolStrip.Items.Add(coveredRegionButton);

			// Spacing is used only for telecentric cameras, and the default camera is pinhole, so
			// the spacing control starts hidden with a value of 1.
			spacingSize.Visible = false;
			spacingSize.CheckboxEnabled = false;
			spacingSize.Value = 1f;

			parameters.ParametersChanged += () => OnParametersChanged();
			distortionType.SelectedIndexChanged += (sender, args) => OnParametersChanged();

			imgTop.Visible = false;
			statusTop.Visible = false;
			statusDown.Text = Translator.Tr("Camera calibration model is not computed\nand it will not be used in further calibration steps.");
			generateButton.Text = Translator.Tr("Compute Camera Calibration Model");

			// SetParameters or a committed camera-type selection later decides whether the focal
			// length control is shown.
			focalLength.Visible = false;
			parameters.HideSpacingSelectors();
		}

		void Retranslate()
		{
			boardParametersLabel.Text = Translator.Tr("Board Parameters") + ":";
			cameraTypeLabel.Text = Translator.Tr("Type") + ":";
			cameraParametersLabel.Text = Translator.Tr("Camera Parameters") + ":";
			findChessboards.Text = Translator.Tr("Locate") + "...";
			focalLength.Text = Translator.Tr("Focal length") + " [px]:";
			spacingSize.Text = Translator.Tr("Grid spacing") + " [px]:";
			distortionTypeLabel.Text = Translator.Tr("Distortion type") + ":";
			tip.SetToolTip(generateButton, Translator.Tr("Estimate camera parameters using found board points."));

			string warningText =
				Translator.Tr("If focal length is set to auto, then the algorithm will try to estimate\nthis value from data if a slanted calibration grid is present\nin the dataset.") + "\n\n" +
				Translator.Tr("If no such grid is present, the focal length will remain unknown.") + "\n\n" +
				Translator.Tr("The focal length can be set manually, the value is given in pixels.") + "\n\n" +
				Translator.Tr("In order to calculate this value from camera and lens parameters\nthe following formula can be used:") + "\n\n" +
				Translator.Tr(" f_pix = f_lens / (pp*d),\n\n where: \n\n  f_pix - focal length measured in pixels,\n  f_lens - focal length of lens measured in millimeters,\n  pp - sensor pixel pitch measured in millimeters per pixel,\n  d - camera binning or/and image downscaling factor.");

			focalLength.WarningText = warningText;
			tip.SetToolTip(focalLength, warningText);
		}

		public event Action FindBoardsRequested;

		/// <summary>
		/// Board points of the shown element, or null when no element is shown; Reset also clears
		/// them.
		/// </summary>
		private Point2D[] points;

		void CoveredRegionButtonOnClick(object sender, EventArgs e)
		{
			overlay.Visible = coveredRegionButton.Checked;
			canvas.Invalidate();
		}

		void ReprojectionVectorsButtonOnClick(object sender, EventArgs e)
		{
			canvas.Invalidate();
		}

		protected virtual void CanvasOnPaint(object sender, PaintEventArgs e)
		{
			Graphics gr = e.Graphics;
			if (IsInDesignMode())
				return;

			if (points != null)
			{
				// The canvas transform is saved and reset so the points are drawn in device
				// pixels. It is then restored so other painting on this canvas still uses its
				// transform.
				System.Drawing.Drawing2D.Matrix mat = gr.Transform;
				gr.ResetTransform();
				foreach (Point2D point in points)
					DrawPoint(e.Graphics, point, false);
				gr.Transform = mat;
			}
		}

		public override void GetParameters(ref ParametersSet ps)
		{
			var detector = ps.CalibrationPointsDetector;
			// The detector is passed by ref so that parameters can replace it; the result is
			// written back to ps.
			parameters.GetParameters(ref detector);
			ps.CalibrationPointsDetector = detector;

			var camera = CameraType;
			// Only a pinhole estimator carries a focal length. Any camera type other than the two
			// handled here throws.
			switch (camera)
			{
				case CameraType.Pinhole:
					var pinhole = new PinholeEstimator();
					pinhole.FocalLength = focalLength.Value;
					ps.CameraParametersEstimator = pinhole;
					break;
				case CameraType.Telecentric:
					ps.CameraParametersEstimator = new TelecentricEstimator();
					break;
				default:
					throw new NotImplementedException();
			}

			// The cast assumes the distortion enum values follow the combo item order: Divisional,
			// Polynomial, Polynomial with Thin Prism.
			ps.CameraParametersEstimator.DistortionType = (LensDistortionModelType)distortionType.SelectedIndex;
			// This runs after the detector is stored in ps; since it is the same object, the
			// spacing also reaches ps.
			detector.SetSpacing(spacingSize.Value);
		}

		public override void SetParameters(ParametersSet ps)
		{
			var detector = ps.CalibrationPointsDetector;
			var estimator = ps.CameraParametersEstimator;

			parameters.SetParameters(detector);
			// If the index changes, this fires SelectedIndexChanged and so OnParametersChanged.
			distortionType.SelectedIndex = (int)estimator.DistortionType;
			spacingSize.Value = detector.GetSpacing();

			// Follows the same visibility rule as boardType_SelectionChangeCommitted: pinhole
			// shows focal length, telecentric shows spacing. An estimator of any other type leaves
			// the camera controls unchanged.
			switch (estimator)
			{
				case PinholeEstimator pinhole:
					CameraType = CameraType.Pinhole;
					spacingSize.Visible = false;
					focalLength.Value = pinhole.FocalLength;
					focalLength.Visible = true;
					parameters.LensType = LensType.Pinhole;
					break;
				case TelecentricEstimator _:
					CameraType = CameraType.Telecentric;
					focalLength.Visible = false;
					spacingSize.Visible = true;
					parameters.LensType = LensType.Telecentric;
					break;
			}
		}

		public override void ShowElementData(ElementData element, bool elementChanged)
		{
			base.ShowElementData(element, elementChanged);

			// A null element clears the drawn points and error segments, so the canvas shows
			// nothing stale.
			if (element == null)
			{
				points = null;
				segments = null;
			}
			else
			{
				points = element.BoardPoints;
				segments = element.ErrorSegments;
			}
		}

		public void UpdateStatus(bool isComputed)
		{
			if (isComputed)
			{
				imgBottom.Image = Properties.Resources.good_not_cut;
				statusDown.Text = Translator.Tr("Camera calibration model is computed.");
			}
			else
			{
				imgBottom.Image = Properties.Resources.not_set;
				statusDown.Text = Translator.Tr("Camera calibration model is not computed.");
			}
		}

		[Browsable(false)]
		public CameraType CameraType
		{
			get { return (CameraType)cameraType.SelectedIndex; }
			set { cameraType.SelectedIndex = (int)value; }
		}

		/// <summary>
		/// SelectionChangeCommitted fires only on user selection, not when CameraType is set in
		/// code. The index picks the visible control: 0 shows focal length, 1 shows spacing. The
		/// same index is cast to LensType.
		/// </summary>
		void boardType_SelectionChangeCommitted(object sender, EventArgs e)
		{
			OnParametersChanged();
			focalLength.Visible = cameraType.SelectedIndex == 0;
			spacingSize.Visible = cameraType.SelectedIndex == 1;
			parameters.LensType = (LensType)cameraType.SelectedIndex;
		}

		void findChessboards_Click(object sender, EventArgs e)
		{
			FindBoardsRequested?.Invoke();
		}

		public void ShowErrors(CalibrationErrors errors, AnyCameraModel model, LensDistortionModelType distortionType)
		{
			// A null model clears the report. A model with null errors leaves the report empty,
			// because nothing is appended to sb.
			if (model == null)
			{
				statisticsText.Clear();
			}
			else
			{
				StringBuilder sb = new StringBuilder();
				if (errors != null)
				{
					sb.AppendLine(Translator.Tr("Reprojection Error", Format(errors.RmsError)));
					sb.AppendLine("----------------------");
					sb.AppendLine(Translator.Tr("Average (RMS):  {0} [px]", Format(errors.RmsError)));
					sb.AppendLine(Translator.Tr("Maximal:        {0} [px]", Format(errors.RmsErrorMax)));
					sb.AppendLine();
					RenderParameters(model, errors.CameraModelStdDev.Value, sb, distortionType);
					sb.AppendLine();
					sb.AppendLine(Translator.Tr("Tip: Standard deviations of model parameters are calculated assuming that calibration grid points positions have a standard deviation of 0.1 px."));
				}
				statisticsText.Text = sb.ToString();
			}
		}

		/// <summary>
		/// l1 holds nominal values and l2 their standard deviations. Each row is the label padded
		/// to 15 characters followed by two scientific-notation columns, each right-aligned to at
		/// least 9 characters.
		/// </summary>
		static void AppendLensParameters(StringBuilder sb, LensDistortion l1, LensDistortion l2, LensDistortionModelType mode)
		{
			string Exp(double x)
			{
				return x.ToString("#0.0e0", CultureInfo.InvariantCulture).PadLeft(9).PadRight(8);
			}

			const int labelWidth = 15;
			sb.AppendLine();
			sb.AppendLine();
			sb.AppendLine(Translator.Tr("Lens Distortion"));
			sb.AppendLine("----------------------");

			string value = Translator.Tr("Value");
			// The word Value is placed after 16 leading spaces, and StdDev is right-aligned in the
			// next 11 characters.
			sb.AppendLine(value.PadLeft(labelWidth + value.Length + 1) + Translator.Tr("StdDev").PadLeft(11));

			// Divisional lists only K4. The other modes list K1, K2, P1, P2 and K3 to K6, and the
			// thin-prism mode adds S1 to S4.
			if(mode == LensDistortionModelType.Divisional)
			{
				sb.AppendLine("K4:".PadRight(labelWidth) + Exp(l1.K4) + Exp(l2.K4));
			}
			else
			{
				sb.AppendLine("K1:".PadRight(labelWidth) + Exp(l1.K1) + Exp(l2.K1));
				sb.AppendLine("K2:".PadRight(labelWidth) + Exp(l1.K2) + Exp(l2.K2));
				sb.AppendLine("P1:".PadRight(labelWidth) + Exp(l1.P1) + Exp(l2.P1));
				sb.AppendLine("P2:".PadRight(labelWidth) + Exp(l1.P2) + Exp(l2.P2));
				sb.AppendLine("K3:".PadRight(labelWidth) + Exp(l1.K3) + Exp(l2.K3));
				sb.AppendLine("K4:".PadRight(labelWidth) + Exp(l1.K4) + Exp(l2.K4));
				sb.AppendLine("K5:".PadRight(labelWidth) + Exp(l1.K5) + Exp(l2.K5));
				sb.AppendLine("K6:".PadRight(labelWidth) + Exp(l1.K6) + Exp(l2.K6));

				if(mode == LensDistortionModelType.PolynomialWithThinPrism)
				{
					sb.AppendLine("S1:".PadRight(labelWidth) + Exp(l1.S1) + Exp(l2.S1));
					sb.AppendLine("S2:".PadRight(labelWidth) + Exp(l1.S2) + Exp(l2.S2));
					sb.AppendLine("S3:".PadRight(labelWidth) + Exp(l1.S3) + Exp(l2.S3));
					sb.AppendLine("S4:".PadRight(labelWidth) + Exp(l1.S4) + Exp(l2.S4));
				}
			}
		}

		/// <summary>
		/// model holds nominal values and dev holds their standard deviations in the same model
		/// shape. The model Tag picks which section is written; any other tag writes only the
		/// heading and type.
		/// </summary>
		static void RenderParameters(AnyCameraModel model, AnyCameraModel dev, StringBuilder sb, LensDistortionModelType distortionType)
		{
			sb.AppendLine();

			sb.AppendLine(Translator.Tr("Camera Parameters"));
			sb.AppendLine("----------------------");

			sb.AppendLine(Translator.Tr("Type") + ": " + model.Tag);
			sb.AppendLine();

			string _fl_ = Translator.Tr("Focal Length") + ":",
				_dcx_ = Translator.Tr("Distort. Center X") + ":",
				_dcy_ = Translator.Tr("Distort. Center Y") + ":",
				_param_ = Translator.Tr("Value");

			if(model.Tag == AnyCameraModelType.PinholeCameraModel)
			{
				PinholeCameraModel pinNominal = model.PinholeCameraModel;
				PinholeCameraModel pinDev = dev.PinholeCameraModel;

				// A focal length with no value, as when it could not be estimated, is shown as a
				// dash.
				string flN = "-".PadLeft(8);
				if(pinNominal.BasicParams.FocalLength.HasValue)
					flN = Format(pinNominal.BasicParams.FocalLength.Value);

				string flD = "-".PadLeft(8);
				if(pinDev.BasicParams.FocalLength.HasValue)
					flD = Format(pinDev.BasicParams.FocalLength.Value);

				// The label column is one wider than the longest label. For example, "Distort.
				// Center X:" has 18 characters, so width is 19.
				int width = new[] { _fl_, _dcx_, _dcy_ }.Max(s => s.Length) + 1;
				sb.AppendLine(_param_.PadLeft(width + _param_.Length + 1) + Translator.Tr("StdDev").PadLeft(8));
				sb.AppendLine(_fl_.PadRight(width) + flN + flD);
				sb.AppendLine(_dcx_.PadRight(width) + Format(pinNominal.BasicParams.PrincipalPointX) + Format(pinDev.BasicParams.PrincipalPointX));
				sb.AppendLine(_dcy_.PadRight(width) + Format(pinNominal.BasicParams.PrincipalPointY) + Format(pinDev.BasicParams.PrincipalPointY));

				AppendLensParameters(sb, pinNominal.Distortion, pinDev.Distortion, distortionType);
			}
			else if (model.Tag == AnyCameraModelType.TelecentricCameraModel)
			{
				TelecentricCameraModel teleNominal = model.TelecentricCameraModel;
				TelecentricCameraModel teleDev = dev.TelecentricCameraModel;

				int width = new[] { _dcx_, _dcy_ }.Max(s => s.Length) + 1;

				sb.AppendLine(_param_.PadLeft(width + _param_.Length + 1) + Translator.Tr("StdDev").PadLeft(9));
				sb.AppendLine(_dcx_.PadRight(width) + Format(teleNominal.BasicParams.PrincipalPointX) + Format(teleDev.BasicParams.PrincipalPointX));
				sb.AppendLine(_dcy_.PadRight(width) + Format(teleNominal.BasicParams.PrincipalPointY) + Format(teleDev.BasicParams.PrincipalPointY));

				AppendLensParameters(sb, teleNominal.Distortion, teleDev.Distortion, distortionType);
			}
		}

		/// <summary>
		/// Two decimals in invariant culture, right-aligned to at least 7 characters. For example,
		/// 3.14159 becomes "   3.14".
		/// </summary>
		static string Format(double x)
		{
			return x.ToString("F2", CultureInfo.InvariantCulture).PadLeft(7).PadRight(6);
		}

		public override void Reset()
		{
			base.Reset();
			points = null;
		}

		/// <summary>
		/// The previous bitmap is disposed before it is replaced. A clone is stored, so the caller
		/// keeps ownership of the bitmap it passed. The overlay shows only when a bitmap exists,
		/// the toggle is checked and an element is selected.
		/// </summary>
		public void ShowCoveredRegion(System.Drawing.Image bitmap)
		{
			overlay.Bitmap?.Dispose();
			overlay.Visible = bitmap != null && coveredRegionButton.Checked &&
				IsElementSelected();

			if (bitmap == null)
				overlay.Bitmap = null;
			else
			{
				overlay.Bitmap = (Bitmap)bitmap.Clone();
			}
		}

		public PointsDetector GetCalibrationParameters()
		{
			PointsDetector detector = null;
			// Passing null relies on parameters creating a detector; SetSpacing is then called on
			// the result.
			parameters.GetParameters(ref detector);
			detector.SetSpacing(spacingSize.Value);
			return detector;
		}

		/// <summary>
		/// This handler and FocalLength_ValueChanged are both attached to focalLength.ValueChanged,
		/// so each value change calls OnParametersChanged once through each of them.
		/// </summary>
		void FocalLength_NumericEnabledChanged()
		{
			OnParametersChanged();
		}

		void FocalLength_ValueChanged()
		{
			OnParametersChanged();
		}

		public override bool OnComputeClicked()
		{
			bool result = base.OnComputeClicked();
			if (result)
			{
				// After a successful compute, the second tab is shown. SelectionLength 0 removes
				// text highlighting in the report.
				tabControl1.SelectedIndex = 1;
				statisticsText.SelectionLength = 0;
			}
			return result;
		}

		/// <summary>
		/// The new index is not used; only overlay visibility is recomputed from the current
		/// selection and the toggle.
		/// </summary>
		protected override void SelectionManagerOnCurrentIndexChanged(int index)
		{
			overlay.Visible = IsElementSelected() && coveredRegionButton.Checked;
		}

		private IContainer components;
		private ComboBox cameraType;
		private Label boardParametersLabel;
		private TextBox statisticsText;
		private Label cameraTypeLabel;
		private Label cameraParametersLabel;
		private Button findChessboards;
		private CalibrationParameters parameters;
		private ZENLEVIO.Controls.AdjustingComboBox distortionType;
		private Label distortionTypeLabel;
		/// <summary>
		/// focalLength and spacingSize share the same location, so they rely on only one of them
		/// being visible at a time.
		/// </summary>
		private OptionalNumericUpDown focalLength;
		private OptionalNumericUpDown spacingSize;

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// SetChildIndex(..., 0) moves each control to the front, so the last control passed there
		/// ends up frontmost.
		/// </summary>
		private void InitializeComponent()
		{
			this.boardParametersLabel = new Label();
			this.cameraType = new ComboBox();
			this.statisticsText = new TextBox();
			this.cameraTypeLabel = new Label();
			this.cameraParametersLabel = new Label();
			this.findChessboards = new Button();
			this.parameters = new CalibrationParameters();
			this.distortionTypeLabel = new Label();
			this.distortionType = new ZENLEVIO.Controls.AdjustingComboBox();
			this.focalLength = new OptionalNumericUpDown();
			this.spacingSize = new OptionalNumericUpDown();
			this.panel.SuspendLayout();
			this.tabControl1.SuspendLayout();
			this.parametersPage.SuspendLayout();
			this.statisticsTab.SuspendLayout();
			((ISupportInitialize)this.rightcontainer).BeginInit();
			this.rightcontainer.Panel2.SuspendLayout();
			this.rightcontainer.SuspendLayout();
			this.SuspendLayout();
			// 
			// tabControl1
			// 
			this.tabControl1.TabIndex = 0;
			// 
			// parametersPage
			// 
			this.parametersPage.Controls.Add(this.distortionType);
			this.parametersPage.Controls.Add(this.focalLength);
			this.parametersPage.Controls.Add(this.spacingSize);
			this.parametersPage.Controls.Add(this.distortionTypeLabel);
			this.parametersPage.Controls.Add(this.parameters);
			this.parametersPage.Controls.Add(this.findChessboards);
			this.parametersPage.Controls.Add(this.cameraParametersLabel);
			this.parametersPage.Controls.Add(this.cameraType);
			this.parametersPage.Controls.Add(this.cameraTypeLabel);
			this.parametersPage.Controls.Add(this.boardParametersLabel);
			this.parametersPage.Size = new System.Drawing.Size(238, 471);
			this.parametersPage.Controls.SetChildIndex(this.boardParametersLabel, 0);
			this.parametersPage.Controls.SetChildIndex(this.cameraTypeLabel, 0);
			this.parametersPage.Controls.SetChildIndex(this.cameraType, 0);
			this.parametersPage.Controls.SetChildIndex(this.cameraParametersLabel, 0);
			this.parametersPage.Controls.SetChildIndex(this.findChessboards, 0);
			this.parametersPage.Controls.SetChildIndex(this.parameters, 0);
			this.parametersPage.Controls.SetChildIndex(this.focalLength, 0);
			this.parametersPage.Controls.SetChildIndex(this.spacingSize, 0);
			this.parametersPage.Controls.SetChildIndex(this.resetButton, 0);
			this.parametersPage.Controls.SetChildIndex(this.generateButton, 0);
			this.parametersPage.Controls.SetChildIndex(this.distortionTypeLabel, 0);
			this.parametersPage.Controls.SetChildIndex(this.distortionType, 0);
			// 
			// statisticsTab
			// 
			this.statisticsTab.Controls.Add(this.statisticsText);
			this.statisticsTab.Size = new System.Drawing.Size(238, 471);
			// 
			// generateButton
			// 
			this.generateButton.TabIndex = 7;
			// 
			// resetButton
			// 
			this.resetButton.TabIndex = 8;
			// 
			// boardParametersLabel
			// 
			this.boardParametersLabel.AutoSize = true;
			this.boardParametersLabel.Location = new System.Drawing.Point(6, 17);
			this.boardParametersLabel.Name = "boardParametersLabel";
			this.boardParametersLabel.Size = new System.Drawing.Size(93, 13);
			this.boardParametersLabel.TabIndex = 0;
			this.boardParametersLabel.Text = "Board parameters:";
			// 
			// cameraType
			// 
			this.cameraType.DropDownStyle = ComboBoxStyle.DropDownList;
			this.cameraType.FormattingEnabled = true;
			this.cameraType.Items.AddRange(new object[] { "Pinhole", "Telecentric" });
			this.cameraType.Location = new System.Drawing.Point(130, 227);
			this.cameraType.Name = "cameraType";
			this.cameraType.Size = new System.Drawing.Size(98, 21);
			this.cameraType.TabIndex = 4;
			this.cameraType.SelectionChangeCommitted += new EventHandler(this.boardType_SelectionChangeCommitted);
			// 
			// statisticsText
			// 
			this.statisticsText.Dock = DockStyle.Fill;
			this.statisticsText.Font = new System.Drawing.Font("Consolas", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 238);
			this.statisticsText.Location = new System.Drawing.Point(3, 3);
			this.statisticsText.Multiline = true;
			this.statisticsText.Name = "statisticsText";
			this.statisticsText.ReadOnly = true;
			this.statisticsText.Size = new System.Drawing.Size(242, 449);
			this.statisticsText.ScrollBars = ScrollBars.Vertical;
			this.statisticsText.TabIndex = 0;
			// 
			// cameraTypeLabel
			// 
			this.cameraTypeLabel.AutoSize = true;
			this.cameraTypeLabel.Location = new System.Drawing.Point(89, 232);
			this.cameraTypeLabel.Name = "cameraTypeLabel";
			this.cameraTypeLabel.Size = new System.Drawing.Size(34, 13);
			this.cameraTypeLabel.TabIndex = 5;
			this.cameraTypeLabel.Text = "Type:";
			this.cameraTypeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// cameraParametersLabel
			// 
			this.cameraParametersLabel.AutoSize = true;
			this.cameraParametersLabel.Location = new System.Drawing.Point(5, 205);
			this.cameraParametersLabel.Name = "cameraParametersLabel";
			this.cameraParametersLabel.Size = new System.Drawing.Size(101, 13);
			this.cameraParametersLabel.TabIndex = 3;
			this.cameraParametersLabel.Text = "Camera parameters:";
			// 
			// findChessboards
			// 
			this.findChessboards.Location = new System.Drawing.Point(129, 171);
			this.findChessboards.Name = "findChessboards";
			this.findChessboards.Size = new System.Drawing.Size(100, 23);
			this.findChessboards.TabIndex = 2;
			this.findChessboards.Text = "Locate..";
			this.findChessboards.UseVisualStyleBackColor = true;
			this.findChessboards.Click += new EventHandler(this.findChessboards_Click);
			// 
			// parameters
			// 
			this.parameters.Location = new System.Drawing.Point(8, 33);
			this.parameters.Name = "parameters";
			this.parameters.Size = new System.Drawing.Size(226, 133);
			this.parameters.TabIndex = 1;
			// 
			// distortionTypeLabel
			// 
			this.distortionTypeLabel.Location = new System.Drawing.Point(13, 291);
			this.distortionTypeLabel.Name = "distortionTypeLabel";
			this.distortionTypeLabel.Size = new System.Drawing.Size(110, 13);
			this.distortionTypeLabel.TabIndex = 6;
			this.distortionTypeLabel.Text = "Distortion type:";
			this.distortionTypeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// focalLength
			// 
			this.focalLength.Location = new System.Drawing.Point(-8, 250);
			this.focalLength.Name = "focalLength";
			this.focalLength.NumericDecimalPlaces = 2;
			this.focalLength.InitalValue = 0.01F;
			this.focalLength.NumericIncrement = 0.001M;
			this.focalLength.NumericMaximum = 10000M;
			this.focalLength.NumericMinimum = 0.0001M;
			this.focalLength.Size = new System.Drawing.Size(237, 24);
			this.focalLength.TabIndex = 0;
			this.focalLength.ValueChanged += new Action(this.FocalLength_NumericEnabledChanged);
			this.focalLength.ValueChanged += new Action(this.FocalLength_ValueChanged);
			// 
			// spacingSize
			// 
			this.spacingSize.Location = new System.Drawing.Point(-8, 250);
			this.spacingSize.Name = "spacingSize";
			this.spacingSize.NumericDecimalPlaces = 2;
			this.spacingSize.InitalValue = 0.01F;
			this.spacingSize.NumericIncrement = 0.001M;
			this.spacingSize.NumericMaximum = 10000M;
			this.spacingSize.NumericMinimum = 0.0001M;
			this.spacingSize.Size = new System.Drawing.Size(237, 24);
			this.spacingSize.TabIndex = 0;
			// 
			// distortionType
			// 
			this.distortionType.DropDownStyle = ComboBoxStyle.DropDownList;
			this.distortionType.FormattingEnabled = true;
			this.distortionType.Items.AddRange(new object[] { "Divisional", "Polynomial", "Polynomial with Thin Prism" });
			this.distortionType.Location = new System.Drawing.Point(129, 286);
			this.distortionType.Name = "distortionType";
			this.distortionType.Size = new System.Drawing.Size(100, 21);
			this.distortionType.TabIndex = 7;
			// 
			// CalibrationPage
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Name = "CalibrationPage";
			this.panel.ResumeLayout(false);
			this.tabControl1.ResumeLayout(false);
			this.parametersPage.ResumeLayout(false);
			this.parametersPage.PerformLayout();
			this.statisticsTab.ResumeLayout(false);
			this.statisticsTab.PerformLayout();
			this.rightcontainer.Panel2.ResumeLayout(false);
			((ISupportInitialize)this.rightcontainer).EndInit();
			this.rightcontainer.ResumeLayout(false);
			this.ResumeLayout(false);
		}
	}
}
