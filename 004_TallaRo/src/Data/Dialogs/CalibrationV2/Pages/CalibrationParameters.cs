/*
 * Edits the settings for a calibration points detector: a combo box chooses chessboard or circles,
 * and only the matching panel of numeric inputs is shown, because both panels sit at the same
 * spot. GetParameters reads the controls into a new ChessboardDetector or CirclesDetector, and
 * SetParameters writes a detector's values back into the controls. User edits go through
 * parameterChanged, which raises ParametersChanged and re-syncs the visible panel. SetParameters
 * sets notifyEventChangedDisabled around its writes, so loading a detector does not raise the
 * event. Host code can also restrict the spacing inputs through LensType, CanSpacingBeOptional and
 * HideSpacingSelectors.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using BravaRex;
using ZENLEVIO.Controls;
using Size = System.Drawing.Size;

namespace TallaRo.Data.Dialogs.CalibrationV2.Pages
{
	public class CalibrationParameters : UserControl
  {
    public event Action ParametersChanged;

    /// <summary>
    /// Casts the combo index straight to the enum, so the item order added in the constructor must
    /// match the enum's values. The setter swaps panels itself, because assigning SelectedIndex in
    /// code does not raise SelectionChangeCommitted.
    /// </summary>
    [Browsable(false), DefaultValue(BoardType.Chessboard)]
    BoardType BoardType
    {
      get { return (BoardType) boardType.SelectedIndex; }
      set
      {
        boardType.SelectedIndex = (int) value;
        BringParametersPanelToFront();
      }
    }

    /// <summary>
    /// The designer range for width and height is 4 to 200, and NumericUpDown throws
    /// ArgumentOutOfRangeException when a value outside it is assigned.
    /// </summary>
    [Browsable(false), DefaultValue(4)]
    int ChessBoardWidth
    {
      get => (int) chessBoardWidth.Value;
      set => chessBoardWidth.Value = value;
    }


    [Browsable(false), DefaultValue(4)]
    int ChessBoardHeight
    {
      get => (int) chessBoardHeight.Value;
      set => chessBoardHeight.Value = value;
    }

    /// <summary>
    /// Nullable value that GetParameters hands to ChessboardDetector.WorldSquareSize as is.
    /// </summary>
    [Browsable(false), DefaultValue(1f)]
    public float? ChessWorldSquareSize
    {
      get => chessWorldSquareSize.Value;
      set => chessWorldSquareSize.Value = value;
    }

    [Browsable(false), DefaultValue(1f)]
    public float? CirclesCircleSpacing
    {
      get => circlesCircleSpacing.Value;
      set => circlesCircleSpacing.Value = value;
    }

    /// <summary>
    /// Converted between float and the control's decimal. Assigned values must lie in the designer
    /// range of 1 to 20000 (0.1 to 20000 for the threshold), or the setter throws.
    /// </summary>
    [Browsable(false), DefaultValue(1f)]
    float CirclesRadius
    {
      get => (float) circlesRadius.Value;
      set => circlesRadius.Value = (decimal) value;
    }

    [Browsable(false), DefaultValue(1f)]
    float CirclesThreshold
    {
      get => (float) circlesThreshold.Value;
      set => circlesThreshold.Value = (decimal) value;
    }
    
    /// <summary>
    /// Write-only and inverted: true turns the checkbox of both spacing controls off, and false
    /// turns it on.
    /// </summary>
    [Browsable(false), DefaultValue(true)]
    public bool CanSpacingBeOptional
    {
      set
      {
        chessWorldSquareSize.CheckboxEnabled = !value;
        circlesCircleSpacing.CheckboxEnabled = !value;
      }
    }

    /// <summary>
    /// Moves the threshold input and its label up by the spacing control's height to close the gap.
    /// Calling it a second time would shift them up again.
    /// </summary>
    internal void HideSpacingSelectors()
    {
      chessWorldSquareSize.Visible = false;
      circlesThreshold.Top -= circlesCircleSpacing.Height;
      circlesThresholdLabel.Top -= circlesCircleSpacing.Height;
      circlesCircleSpacing.Visible = false;
    }

    [Browsable(false), DefaultValue(true)]
    public bool IsChessSpacingOptional
    {
      get => chessWorldSquareSize.NumericEnabled;
      set => chessWorldSquareSize.NumericEnabled = value;
    }

    [Browsable(false), DefaultValue(true)]
    public bool IsCircleSpacingOptional
    {
      get => circlesCircleSpacing.NumericEnabled;
      set => circlesCircleSpacing.NumericEnabled = value;
    }

    /// <summary>
    /// Write-only: Telecentric enables the two spacing inputs, and every other lens type disables
    /// them.
    /// </summary>
    [Browsable(false)]
    public LensType LensType
    {
      set
      {
        var optEnabled = value == LensType.Telecentric;
        chessWorldSquareSize.Enabled = optEnabled;
        circlesCircleSpacing.Enabled = optEnabled;
      }
    }

    /// <summary>
    /// True only while SetParameters writes values, so the ValueChanged handlers fired by those
    /// writes do not raise ParametersChanged.
    /// </summary>
    private bool notifyEventChangedDisabled = false;

    private System.ComponentModel.IContainer components;
    public System.Windows.Forms.Label chessBoardWidthLabel;
    public System.Windows.Forms.Label chessBoardHeightLabel;
    public System.Windows.Forms.NumericUpDown chessBoardWidth;
    public System.Windows.Forms.NumericUpDown chessBoardHeight;
    public System.Windows.Forms.NumericUpDown circlesRadius;
    public System.Windows.Forms.Label circlesRadiusLabel;
    private System.Windows.Forms.Panel chessBoardPanel;
    private System.Windows.Forms.Panel circlesPanel;
    public System.Windows.Forms.NumericUpDown circlesThreshold;
    public System.Windows.Forms.Label circlesThresholdLabel;
    private ZENLEVIO.Controls.ComboBoxWithImages boardType;
    private System.Windows.Forms.ToolTip tip;
    private TallaRo.Data.Dialogs.CalibrationV2.Controls.OptionalNumericUpDown chessWorldSquareSize;
    private TallaRo.Data.Dialogs.CalibrationV2.Controls.OptionalNumericUpDown circlesCircleSpacing;

    /// <summary>
    /// Retranslate runs after InitializeComponent, so the translated texts replace the designer
    /// ones. Both panels are moved to (2, 52) so that they overlap, and BringParametersPanelToFront
    /// picks the one to show. Handlers are attached after the initial values are set, so this setup
    /// does not raise ParametersChanged.
    /// </summary>
    public CalibrationParameters()
    {
      InitializeComponent();
      Retranslate();
      boardType.ItemHeight = TallaRo.Controls.HighDPIHelper.Rescale(40);
      boardType.Add(Properties.Resources.chess_icon, Translator.Tr("Chessboard"), Translator.Tr("Do not perform lens calibration."));
      boardType.Add(Properties.Resources.grid_icon, Translator.Tr("Circles"), Translator.Tr("Most common calibration method."));
      boardType.SelectedIndex = 0;
      boardType.DrawOnlyTitle = true;
      circlesPanel.Location = new Point(2, 52);
      chessBoardPanel.Location = new Point(2, 52);
      BringParametersPanelToFront();

      boardType.SelectionChangeCommitted += parameterChanged;
      chessBoardWidth.ValueChanged += parameterChanged;
      chessBoardHeight.ValueChanged += parameterChanged;
      // The optional controls' ValueChanged passes no arguments, so these lambdas forward to the
      // shared handler with this as the sender.
      chessWorldSquareSize.ValueChanged += () => parameterChanged(this, null);
      circlesCircleSpacing.ValueChanged += () => parameterChanged(this, null);
      circlesRadius.ValueChanged += parameterChanged;
      circlesThreshold.ValueChanged += parameterChanged;

      chessBoardWidth.KeyDown += NumericUpDownOnKeyDown;
      chessBoardHeight.KeyDown += NumericUpDownOnKeyDown;
      chessWorldSquareSize.KeyDown += NumericUpDownOnKeyDown;
      circlesCircleSpacing.KeyDown += NumericUpDownOnKeyDown;
      circlesRadius.KeyDown += NumericUpDownOnKeyDown;
      circlesThreshold.KeyDown += NumericUpDownOnKeyDown;

      chessBoardWidthLabel.Location = new Point(-1, 3);
      chessBoardWidthLabel.Size = new Size(115, 20);
      chessBoardHeightLabel.Location = new Point(-2, 26);
      chessBoardHeightLabel.Size = new Size(115, 20);

      circlesRadiusLabel.Location = new Point(-3, 3);
      circlesRadiusLabel.Size = new Size(115, 20);
      circlesThresholdLabel.Location = new Point(-2, 49);
      circlesThresholdLabel.Size = new Size(115, 20);     
    }

    /// <summary>
    /// Marks Return as handled and suppresses its key press in every numeric input.
    /// </summary>
    void NumericUpDownOnKeyDown(object sender, KeyEventArgs e)
    {
      if (e.KeyCode == Keys.Return)
        e.SuppressKeyPress = true;
    }

    void Retranslate()
    {
      chessBoardWidthLabel.Text = Translator.Tr("Width")+":";
      chessWorldSquareSize.Text = Translator.Tr("Square size") + " [mm]:";
      circlesCircleSpacing.Text = Translator.Tr("Circle spacing") + " [mm]:";
      chessBoardHeightLabel.Text = Translator.Tr("Height") + ":";
      // Both spacing controls get the same multi-line hint as their WarningText.
      var optionalSpacingHintText = Translator.Tr("The algorithm will estimate the grid spacing if world coordinates are\nspecified for at least two points.") + "\n\n" +
                                    Translator.Tr("Otherwise, the specified value will be used.") + "\n\n" +
                                    Translator.Tr("If there is no world points specified and grid spacing is unspecified,\nthe value of 1 mm will be assumed.");
      chessWorldSquareSize.WarningText = optionalSpacingHintText;
      circlesCircleSpacing.WarningText = optionalSpacingHintText;
      circlesRadiusLabel.Text = Translator.Tr("Circle radius") + " [px]:";
      circlesThresholdLabel.Text = Translator.Tr("Threshold") + ":";
    }

    /// <summary>
    /// Shared by every input. The panel swap runs even while notification is suppressed.
    /// </summary>
    void parameterChanged(object sender, EventArgs e)
    {
      if (!notifyEventChangedDisabled)
        ParametersChanged?.Invoke();
      BringParametersPanelToFront();
    }

    /// <summary>
    /// Any other BoardType value, such as -1 when nothing is selected, leaves both panels as they
    /// are.
    /// </summary>
    void BringParametersPanelToFront()
    {
      switch (BoardType)
      {
        case BoardType.Chessboard:
          chessBoardPanel.Visible = true;
          chessBoardPanel.BringToFront();
          circlesPanel.Visible = false;
          break;
        case BoardType.Circles:
          circlesPanel.Visible = true;
          circlesPanel.BringToFront();
          chessBoardPanel.Visible = false;
          break;
      }
    }

    /// <summary>
    /// Replaces detector with a newly built instance instead of editing the one passed in. For
    /// example, a chessboard with width 7 and height 5 gives BoardSize (7, 5). A combo index other
    /// than chessboard or circles reaches the default branch and throws
    /// InvalidEnumArgumentException.
    /// </summary>
    public void GetParameters(ref PointsDetector detector)
    {
      var detType = BoardType;
      switch (detType)
      {
        case BoardType.Chessboard:
          var chessDetector = new ChessboardDetector();
          chessDetector.BoardSize = new BravaRex.Size(ChessBoardWidth, ChessBoardHeight);
          chessDetector.WorldSquareSize = ChessWorldSquareSize;
          detector = chessDetector;
          break;
        case BoardType.Circles:
          var circlesDetector = new CirclesDetector();
          circlesDetector.WorldCircleSpacing = CirclesCircleSpacing;
          circlesDetector.CircleRadius = CirclesRadius;
          circlesDetector.CircleDetectionThreshold = CirclesThreshold;
          detector = circlesDetector;
          break;
        default:
          throw new InvalidEnumArgumentException();
      }
    }

    /// <summary>
    /// A spacing that is null or exactly 1f leaves its control untouched, so the previous value and
    /// enabled state stay. For example, WorldSquareSize 25 shows 25 and enables the number, while 1
    /// changes nothing. Other detector types change no controls. For circles, the radius and
    /// threshold are always written and must fit the controls' ranges.
    /// </summary>
    public void SetParameters(PointsDetector pointsDetector)
    {
      notifyEventChangedDisabled = true;
      switch (pointsDetector)
      {
        case ChessboardDetector chessDetector:
          BoardType = BoardType.Chessboard;
          ChessBoardWidth = chessDetector.BoardSize.Width;
          ChessBoardHeight = chessDetector.BoardSize.Height;
          if (chessDetector.WorldSquareSize.HasValue && chessDetector.WorldSquareSize != 1f)
          {
            ChessWorldSquareSize = chessDetector.WorldSquareSize;
            chessWorldSquareSize.NumericEnabled = true;
          }

          break;
        case CirclesDetector circlesDetector:
          BoardType = BoardType.Circles;
          if (circlesDetector.WorldCircleSpacing.HasValue)
          {
            if (circlesDetector.WorldCircleSpacing != 1f)
            {
              CirclesCircleSpacing = circlesDetector.WorldCircleSpacing;
              circlesCircleSpacing.NumericEnabled = true;
            }
          }
          CirclesRadius = circlesDetector.CircleRadius;
          CirclesThreshold = circlesDetector.CircleDetectionThreshold;
          break;
      }
      notifyEventChangedDisabled = false;
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
        components.Dispose();
      base.Dispose(disposing);
    }

    /// <summary>
    /// Designer layout with these ranges: width and height 4 to 200, radius 1 to 20000 with two
    /// decimals, threshold 0.1 to 20000 starting at 20, and spacing 0.001 to 20000. The constructor
    /// overrides circlesPanel's position set here.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      this.chessBoardWidthLabel = new System.Windows.Forms.Label();
      this.chessBoardHeightLabel = new System.Windows.Forms.Label();
      this.chessBoardWidth = new System.Windows.Forms.NumericUpDown();
      this.chessBoardHeight = new System.Windows.Forms.NumericUpDown();
      this.circlesRadius = new System.Windows.Forms.NumericUpDown();
      this.circlesRadiusLabel = new System.Windows.Forms.Label();
      this.chessBoardPanel = new System.Windows.Forms.Panel();
      this.chessWorldSquareSize = new TallaRo.Data.Dialogs.CalibrationV2.Controls.OptionalNumericUpDown();
      this.circlesPanel = new System.Windows.Forms.Panel();
      this.circlesCircleSpacing = new TallaRo.Data.Dialogs.CalibrationV2.Controls.OptionalNumericUpDown();
      this.circlesThreshold = new System.Windows.Forms.NumericUpDown();
      this.circlesThresholdLabel = new System.Windows.Forms.Label();
      this.tip = new System.Windows.Forms.ToolTip(this.components);
      this.boardType = new ZENLEVIO.Controls.ComboBoxWithImages();
      ((System.ComponentModel.ISupportInitialize)(this.chessBoardWidth)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.chessBoardHeight)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.circlesRadius)).BeginInit();
      this.chessBoardPanel.SuspendLayout();
      this.circlesPanel.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.circlesThreshold)).BeginInit();
      this.SuspendLayout();
      // 
      // chessBoardWidthLabel
      // 
      this.chessBoardWidthLabel.Location = new System.Drawing.Point(-1, 3);
      this.chessBoardWidthLabel.Name = "chessBoardWidthLabel";
      this.chessBoardWidthLabel.Size = new System.Drawing.Size(115, 20);
      this.chessBoardWidthLabel.TabIndex = 0;
      this.chessBoardWidthLabel.Text = "Width:";
      this.chessBoardWidthLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
      // 
      // chessBoardHeightLabel
      // 
      this.chessBoardHeightLabel.Location = new System.Drawing.Point(-2, 26);
      this.chessBoardHeightLabel.Name = "chessBoardHeightLabel";
      this.chessBoardHeightLabel.Size = new System.Drawing.Size(115, 20);
      this.chessBoardHeightLabel.TabIndex = 2;
      this.chessBoardHeightLabel.Text = "Height:";
      this.chessBoardHeightLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
      // 
      // chessBoardWidth
      // 
      this.chessBoardWidth.Location = new System.Drawing.Point(119, 3);
      this.chessBoardWidth.Margin = new System.Windows.Forms.Padding(2);
      this.chessBoardWidth.Maximum = new decimal(new int[] { 200, 0, 0, 0 });
      this.chessBoardWidth.Minimum = new decimal(new int[] { 4, 0, 0, 0 });
      this.chessBoardWidth.Name = "chessBoardWidth";
      this.chessBoardWidth.Size = new System.Drawing.Size(98, 20);
      this.chessBoardWidth.TabIndex = 1;
      this.chessBoardWidth.Value = new decimal(new int[] { 4, 0, 0, 0 });
      // 
      // chessBoardHeight
      // 
      this.chessBoardHeight.Location = new System.Drawing.Point(119, 26);
      this.chessBoardHeight.Margin = new System.Windows.Forms.Padding(2);
      this.chessBoardHeight.Maximum = new decimal(new int[] { 200, 0, 0, 0 });
      this.chessBoardHeight.Minimum = new decimal(new int[] { 4, 0, 0, 0 });
      this.chessBoardHeight.Name = "chessBoardHeight";
      this.chessBoardHeight.Size = new System.Drawing.Size(98, 20);
      this.chessBoardHeight.TabIndex = 3;
      this.chessBoardHeight.Value = new decimal(new int[] { 4, 0, 0, 0 });
      // 
      // circlesRadius
      // 
      this.circlesRadius.DecimalPlaces = 2;
      this.circlesRadius.Location = new System.Drawing.Point(119, 3);
      this.circlesRadius.Margin = new System.Windows.Forms.Padding(2);
      this.circlesRadius.Maximum = new decimal(new int[] { 20000, 0, 0, 0 });
      this.circlesRadius.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
      this.circlesRadius.Name = "circlesRadius";
      this.circlesRadius.Size = new System.Drawing.Size(98, 20);
      this.circlesRadius.TabIndex = 1;
      this.circlesRadius.Value = new decimal(new int[] { 1, 0, 0, 0 });
      // 
      // circlesRadiusLabel
      // 
      this.circlesRadiusLabel.Location = new System.Drawing.Point(-3, 3);
      this.circlesRadiusLabel.Name = "circlesRadiusLabel";
      this.circlesRadiusLabel.Size = new System.Drawing.Size(115, 20);
      this.circlesRadiusLabel.TabIndex = 1;
      this.circlesRadiusLabel.Text = "Circle radius [px]:";
      this.circlesRadiusLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
      // 
      // chessBoardPanel
      // 
      this.chessBoardPanel.Controls.Add(this.chessBoardHeightLabel);
      this.chessBoardPanel.Controls.Add(this.chessBoardWidthLabel);
      this.chessBoardPanel.Controls.Add(this.chessBoardHeight);
      this.chessBoardPanel.Controls.Add(this.chessBoardWidth);
      this.chessBoardPanel.Controls.Add(this.chessWorldSquareSize);
      this.chessBoardPanel.Location = new System.Drawing.Point(0, 52);
      this.chessBoardPanel.Name = "chessBoardPanel";
      this.chessBoardPanel.Size = new System.Drawing.Size(226, 80);
      this.chessBoardPanel.TabIndex = 18;
      // 
      // chessWorldSquareSize
      // 
      this.chessWorldSquareSize.Location = new System.Drawing.Point(-15, 49);
      this.chessWorldSquareSize.Name = "chessWorldSquareSize";
      this.chessWorldSquareSize.NumericIncrement = decimal.One;
      this.chessWorldSquareSize.NumericMaximum = new decimal(20000);
      this.chessWorldSquareSize.NumericMinimum = new decimal(1, 0, 0, false, 3);
      this.chessWorldSquareSize.Size = new System.Drawing.Size(232, 20);
      this.chessWorldSquareSize.TabIndex = 21;
      // 
      // circlesPanel
      // 
      this.circlesPanel.Controls.Add(this.circlesCircleSpacing);
      this.circlesPanel.Controls.Add(this.circlesThreshold);
      this.circlesPanel.Controls.Add(this.circlesThresholdLabel);
      this.circlesPanel.Controls.Add(this.circlesRadiusLabel);
      this.circlesPanel.Controls.Add(this.circlesRadius);
      this.circlesPanel.Location = new System.Drawing.Point(3, 245);
      this.circlesPanel.Name = "circlesPanel";
      this.circlesPanel.Size = new System.Drawing.Size(227, 82);
      this.circlesPanel.TabIndex = 20;
      // 
      // circlesCircleSpacing
      // 
      this.circlesCircleSpacing.Location = new System.Drawing.Point(0, 26);
      this.circlesCircleSpacing.Name = "circlesCircleSpacing";
      this.circlesCircleSpacing.NumericIncrement = decimal.One;
      this.circlesCircleSpacing.NumericMaximum = new decimal(20000);
      this.circlesCircleSpacing.NumericMinimum = new decimal(1, 0, 0, false, 3);
      this.circlesCircleSpacing.Size = new System.Drawing.Size(217, 20);
      this.circlesCircleSpacing.TabIndex = 22;
      // 
      // circlesThreshold
      // 
      this.circlesThreshold.DecimalPlaces = 2;
      this.circlesThreshold.Location = new System.Drawing.Point(119, 51);
      this.circlesThreshold.Margin = new System.Windows.Forms.Padding(2);
      this.circlesThreshold.Maximum = new decimal(new int[] { 20000, 0, 0, 0 });
      this.circlesThreshold.Minimum = new decimal(new int[] { 1, 0, 0, 65536 });
      this.circlesThreshold.Name = "circlesThreshold";
      this.circlesThreshold.Size = new System.Drawing.Size(98, 20);
      this.circlesThreshold.TabIndex = 5;
      this.circlesThreshold.Value = new decimal(new int[] { 20, 0, 0, 0 });
      // 
      // circlesThresholdLabel
      // 
      this.circlesThresholdLabel.Location = new System.Drawing.Point(-2, 49);
      this.circlesThresholdLabel.Name = "circlesThresholdLabel";
      this.circlesThresholdLabel.Size = new System.Drawing.Size(115, 20);
      this.circlesThresholdLabel.TabIndex = 4;
      this.circlesThresholdLabel.Text = "Threshold:";
      this.circlesThresholdLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
      // 
      // boardType
      // 
      this.boardType.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
      this.boardType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.boardType.FormattingEnabled = true;
      this.boardType.Location = new System.Drawing.Point(9, 5);
      this.boardType.Name = "boardType";
      this.boardType.Size = new System.Drawing.Size(210, 46);
      this.boardType.TabIndex = 0;
      // 
      // CalibrationParameters
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.boardType);
      this.Controls.Add(this.chessBoardPanel);
      this.Controls.Add(this.circlesPanel);
      this.Name = "CalibrationParameters";
      this.Size = new System.Drawing.Size(234, 331);
      ((System.ComponentModel.ISupportInitialize)(this.chessBoardWidth)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.chessBoardHeight)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.circlesRadius)).EndInit();
      this.chessBoardPanel.ResumeLayout(false);
      this.circlesPanel.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.circlesThreshold)).EndInit();
      this.ResumeLayout(false);
    }
  }
}
