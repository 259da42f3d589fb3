/*
 * Draws a breadcrumb-style tab strip and title for a multi-stage calibration dialog, and tracks
 * which stage tab is current. The mode set through Mode decides whether the strip is shown, which
 * tabs exist and where navigation stops. NextTab, PreviousTab and button clicks all go through the
 * CurrentTab setter, which restyles the buttons and raises one of three page-selected events. The
 * buttons are plain flat controls; the tab shapes, status icons and arrows are painted on panel1
 * by its Paint handler. That handler reads currentTab, hoveredButton and the statuses set by
 * SetStatus, and hover and status changes invalidate panel1 so it repaints.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using TallaRo.Controls;
using TallaRo.Data;
using TallaRo.Data.Dialogs.Properties;

namespace TallaRo.Data.Dialogs.CalibrationV2
{
    public class BreadcrumbsMenu : UserControl
    {
        /// <summary>
        /// Panel with double buffering switched on, used as panel1 so the custom tab painting is
        /// drawn off-screen before it is shown.
        /// </summary>
        public sealed class DoubleBufferedPanel : Panel
        {
            public DoubleBufferedPanel()
            {
                DoubleBuffered = true;
            }
        }

        /// <summary>
        /// Current plugin mode, written only by SetMode and read by the enable properties, NextTab
        /// and the Paint handler.
        /// </summary>
        private PluginType mode;
        /// <summary>
        /// Each page event is raised by the CurrentTab setter only when the tab actually changes to
        /// that page; assigning the tab that is already current raises nothing.
        /// </summary>
        public event Action SelectedCalibrationPage;
        public event Action SelectedWorldTransformPage;
        public event Action SelectedSpatialMapPage;

        /// <summary>
        /// Outline pen for tabs that are not current, a slightly darker shade of ControlLightLight;
        /// it is created in the constructor and disposed in Dispose.
        /// </summary>
        private readonly Pen tabPen;


        /// <summary>
        /// NextTab and PreviousTab use the numeric values as tab indices, so the first three must
        /// stay 0, 1, 2 in workflow order; None only marks that no button is hovered and has no
        /// button of its own.
        /// </summary>
        public enum CurrentTabType
        {
            Calibration = 0,
            WorldTransform = 1,
            SpatialMapGeneration = 2,

            None = 3
        }

        /// <summary>
        /// The three stage buttons in workflow order, each carrying its CurrentTabType in Tag;
        /// filled in the constructor after InitializeComponent, which is why Paint checks it for
        /// null.
        /// </summary>
        private Button[] buttons;
        private CurrentTabType currentTab;
        /// <summary>
        /// Tab under the mouse, or None; Paint gives this tab the same darker fill as the current
        /// tab.
        /// </summary>
        private CurrentTabType hoveredButton = CurrentTabType.None;


        /// <summary>
        /// Setting a new value restyles the buttons, stores it and raises the matching page event;
        /// the setter is private, so tabs change only through clicks, NextTab or PreviousTab.
        /// </summary>
        public CurrentTabType CurrentTab
        {
            get { return currentTab; }
            private set
            {
                if (value == currentTab)
                    return;
                // Must run before currentTab is overwritten, because UpdateButtonsState uses the
                // old value to find the button that goes back to the light color.
                this.UpdateButtonsState(value);
                this.currentTab = value;
                // Events fire after the field is stored, so handlers that read CurrentTab already
                // see the new tab.
                if (this.currentTab == CurrentTabType.Calibration && this.SelectedCalibrationPage != null)
                    this.SelectedCalibrationPage();
                if (this.currentTab == CurrentTabType.WorldTransform && this.SelectedWorldTransformPage != null)
                    this.SelectedWorldTransformPage();
                if (this.currentTab == CurrentTabType.SpatialMapGeneration && this.SelectedSpatialMapPage != null)
                    this.SelectedSpatialMapPage();
            }
        }

        public PluginType Mode
        {
            get { return mode;}
            set
            {
                this.SetMode(value);
            }
        }


        /// <summary>
        /// Per-stage status flag, drawn as the good icon when true and not_set when false; the
        /// constructor adds all three stage keys because Paint indexes it by each button's tag
        /// without checking.
        /// </summary>
        private readonly Dictionary<CurrentTabType, bool> statuses = new Dictionary<CurrentTabType, bool>();


        /// <summary>
        /// True only on the last tab the mode allows: Calibration for AnyCameraModel,
        /// WorldTransform for RectificationTransform, SpatialMapGeneration for RectificationMap;
        /// any other mode throws.
        /// </summary>
        public bool IsOkButtonEnabled
        {
            get
            {
                switch (mode)
                {
                    case PluginType.AnyCameraModel:
                        return this.currentTab == CurrentTabType.Calibration;
                    case PluginType.RectificationTransform:
                        return this.currentTab == CurrentTabType.WorldTransform;
                    case PluginType.RectificationMap:
                        return this.currentTab == CurrentTabType.SpatialMapGeneration;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        /// <summary>
        /// True while a later tab exists in this mode; never true for AnyCameraModel, which has
        /// only the Calibration tab.
        /// </summary>
        public bool IsNextButtonEnabled
        {
            get
            {
                switch (mode)
                {
                    case PluginType.AnyCameraModel:
                        return false;
                    case PluginType.RectificationTransform:
                        return this.currentTab != CurrentTabType.WorldTransform;
                    case PluginType.RectificationMap:
                        return this.currentTab != CurrentTabType.SpatialMapGeneration;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        /// <summary>
        /// Calibration is the first tab in every mode, so going back is possible from any other
        /// tab.
        /// </summary>
        public bool IsPreviousButtonEnabled
        {
            get
            {
                return this.currentTab != CurrentTabType.Calibration;
            }
        }

        /// <summary>
        /// The old current button returns to ControlLightLight and the new one gets Control; if old
        /// and new are the same, the second check runs last and the button keeps Control.
        /// </summary>
        private void UpdateButtonsState(CurrentTabType newValue)
        {
            foreach (var button in this.buttons)
            {
                if (this.currentTab == (CurrentTabType)button.Tag)
                {
                    button.BackColor = SystemColors.ControlLightLight;
                }
                if (newValue == (CurrentTabType)button.Tag)
                {
                    button.BackColor = SystemColors.Control;
                }
            }
        }

        /// <summary>
        /// Side length of the square status and arrow icons, 16 pixels rescaled for the screen DPI.
        /// </summary>
        private int iconSize = HighDPIHelper.Rescale(16);

        /// <summary>
        /// Builds the designer controls, applies translated captions, seeds the status table, tags
        /// and lays out the buttons, then selects the Calibration tab.
        /// </summary>
        public BreadcrumbsMenu()
        {
            // Each channel is about 80% of ControlLightLight, giving a faint outline on the light
            // background; a channel of 255 becomes 204 for red and green and 198 for blue.
            Color penColor = Color.FromArgb(
                (int)(SystemColors.ControlLightLight.R * 0.8f),
                (int)(SystemColors.ControlLightLight.G * 0.8f),
                (int)(SystemColors.ControlLightLight.B * 0.78));

            tabPen = new Pen(penColor);
            DoubleBuffered = true;
            InitializeComponent();
            Retranslate();
            // All stages start as not set; SetStatus replaces these flags later.
            statuses[CurrentTabType.Calibration] = false;
            statuses[CurrentTabType.WorldTransform] = false;
            statuses[CurrentTabType.SpatialMapGeneration] = false;
            buttons = new Button[]
            {
                calibrationButton, 
                worldTransform,
                spatialGeneration
            };
            // Tags link each button to its tab; the click, hover and paint code all cast Tag back
            // to CurrentTabType.
            calibrationButton.Tag = CurrentTabType.Calibration;
            worldTransform.Tag = CurrentTabType.WorldTransform;
            spatialGeneration.Tag = CurrentTabType.SpatialMapGeneration;

            // Places the buttons left to right starting at 34, each one 44 past the previous
            // button's right edge; with unscaled values and the designer width 122, the second
            // button starts at 34 + 122 + 44 = 200. The gap holds the arrow after a tab and the
            // 20-pixel icon margin GetButtonRect adds before the next one.
            int currentLeft = HighDPIHelper.Rescale(34);
            foreach (Button button in buttons)
            {
                // Hover, press and checked colors all match the selected-tab color and borders are
                // removed, so the buttons blend into the tab shapes painted behind them.
                button.FlatAppearance.MouseOverBackColor = SystemColors.Control;
                button.FlatAppearance.MouseDownBackColor = SystemColors.Control;
                button.FlatAppearance.CheckedBackColor = SystemColors.Control;
                button.FlatAppearance.BorderSize = 0;
                button.Left = currentLeft;
                button.Top = HighDPIHelper.Rescale(3);
                currentLeft += button.Width + HighDPIHelper.Rescale(44);
            }
            this.CurrentTab = CurrentTabType.Calibration;
        }

        /// <summary>
        /// Replaces the designer captions of the three buttons with translated text.
        /// </summary>
        private void Retranslate()
        {
            this.calibrationButton.Text = Translator.Tr("Camera Calibration");
            this.worldTransform.Text = Translator.Tr("World to Image Transform");
            this.spatialGeneration.Text = Translator.Tr("Rectification Map Generation");
        }

        /// <summary>
        /// Sets visibility and title for the mode: AnyCameraModel hides the whole control,
        /// RectificationTransform shows it without the third button, and RectificationMap shows it.
        /// Any other value only stores the mode, after which the enable properties and NextTab
        /// throw.
        /// </summary>
        private void SetMode(PluginType value)
        {
            switch (value)
            {
                case PluginType.AnyCameraModel:
                    this.Visible = false;
                    title.Text = Translator.Tr("Computing Camera Parameters");
                    break;
                case PluginType.RectificationTransform:
                    this.Visible = true;
                    title.Text = Translator.Tr("Computing Image to World Transform");
                    this.spatialGeneration.Visible = false;
                    break;
                case PluginType.RectificationMap:
                    title.Text = Translator.Tr("Computing Rectification Map");
                    this.Visible = true;
                    break;
            }
            this.mode = value;
        }

        /// <summary>
        /// All three click handlers go through the CurrentTab setter, so clicking the tab that is
        /// already current has no effect.
        /// </summary>
        private void calibrationButton_Click(object sender, EventArgs e)
        {
            this.CurrentTab = CurrentTabType.Calibration;
        }

        private void worldTransform_Click(object sender, EventArgs e)
        {
            this.CurrentTab = CurrentTabType.WorldTransform;
        }

        private void spatialGeneration_Click(object sender, EventArgs e)
        {
            this.CurrentTab = CurrentTabType.SpatialMapGeneration;
        }

        /// <summary>
        /// Moves one tab forward, clamped to the last tab of the mode; in RectificationTransform on
        /// WorldTransform (1), Min(2, 1) gives 1, the setter sees no change and no event fires.
        /// </summary>
        public void NextTab()
        {
            int maxValue = 0;
            int currentIndex = (int)this.CurrentTab;
            switch (mode)
            {
                case PluginType.AnyCameraModel:
                    maxValue = 0;
                    break;
                case PluginType.RectificationTransform:
                    maxValue = 1;
                    break;
                case PluginType.RectificationMap:
                    maxValue = 2;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
            this.CurrentTab = (CurrentTabType)Math.Min(currentIndex + 1, maxValue);
        }

        /// <summary>
        /// Moves one tab back, clamped at Calibration (0); on Calibration, Max(-1, 0) gives 0 and
        /// nothing happens.
        /// </summary>
        public void PreviousTab()
        {
            this.CurrentTab = (CurrentTabType)Math.Max((int)this.CurrentTab - 1, 0);
        }

        #region Drawing

        /// <summary>
        /// Paints panel1 in layers: each visible tab's fill, outline and status icon, then the
        /// strip below the buttons and its top line, then an opening under the current tab, then
        /// the arrows between tabs. The order matters because each later step paints over the
        /// earlier ones.
        /// </summary>
        private void BreadcrumbsMenu_Paint(object sender, PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.FillRectangle(SystemBrushes.ControlLightLight, this.Bounds);


            // The calibration button supplies the bottom edge and height for every tab, since the
            // layout puts all buttons in one row with the same height.
            int bottomPointY = this.calibrationButton.Bottom;
            int buttonHeight = this.calibrationButton.Height;

            if (this.buttons != null)
            {
                foreach (Button button in this.buttons)
                {
                    // Hidden buttons, such as the third one in RectificationTransform mode, get no
                    // tab shape or icon.
                    if (button.Visible == false)
                        continue;
                    Rectangle rect = GetButtonRect(button);
                    CurrentTabType buttonType = (CurrentTabType)button.Tag;
                    Brush backgroundBrush = SystemBrushes.ControlLightLight;
                    // The current and hovered tabs share the darker Control fill, but only the
                    // current tab gets the shadow outline.
                    if (this.CurrentTab == buttonType || hoveredButton == buttonType)
                        backgroundBrush = SystemBrushes.Control;
                    g.FillRectangle(backgroundBrush, rect);
                    if (this.currentTab == buttonType)
                        g.DrawRectangle(SystemPens.ButtonShadow, rect);
                    else
                        g.DrawRectangle(this.tabPen, rect);

                    Bitmap resource = Resources.not_set;
                    if (this.statuses[buttonType])
                        resource = Resources.good;
                    // Centers the icon vertically in the tab; with a height of 30 and an icon size
                    // of 16, offsetY is 7. The icon sits 4 pixels inside the left edge, in the
                    // margin GetButtonRect adds.
                    int offsetY = (buttonHeight - this.iconSize) / 2;
                    g.DrawImage(resource, new Rectangle(rect.X + HighDPIHelper.Rescale(4), rect.Y + offsetY,
                        iconSize, iconSize));
                }
            }


            //dol
            g.FillRectangle(SystemBrushes.Control, new Rectangle(0, bottomPointY, this.Width, this.Height - bottomPointY));
            // Shadow line along the top of the lower strip, separating the tabs from the area
            // beneath.
            g.DrawLine(SystemPens.ButtonShadow, 0, bottomPointY, this.Width, bottomPointY);


            // Redraws the part of the line under the current tab in the strip color, so that tab
            // looks open into the area below; the loop stops at the first match.
            if (this.buttons != null)
            {
                foreach (Button button in this.buttons)
                {
                    CurrentTabType tabType = (CurrentTabType)button.Tag;
                    if (this.CurrentTab != tabType)
                        continue;
                    Rectangle rect = GetButtonRect(button);
                    g.DrawLine(SystemPens.Control, rect.Left, bottomPointY, rect.Right, bottomPointY);
                    break;
                }
            }

            // The arrow after the calibration tab is always drawn; the one after WorldTransform is
            // drawn only in RectificationMap mode, where a third tab follows.
            var offsetY2 = (buttonHeight - iconSize) / 2;
            Rectangle rect2 = GetButtonRect(this.calibrationButton);
            g.DrawImage(Resources.next, new Rectangle(rect2.Right + HighDPIHelper.Rescale(4), rect2.Y + offsetY2,
                iconSize, iconSize));

            if (mode == PluginType.RectificationMap)
            {
                rect2 = GetButtonRect(this.worldTransform);
                g.DrawImage(Resources.next, new Rectangle(rect2.Right + HighDPIHelper.Rescale(4), rect2.Y + offsetY2,
                    iconSize, iconSize));
            }
        }

        /// <summary>
        /// Tab shape around a button, with 20 extra on the left for the status icon, 1 above, and
        /// the right edge 1 past the button; unscaled, a button at Left 34, Top 3, size 122 by 30
        /// gives X 14, Y 2, width 143, height 31.
        /// </summary>
        private static Rectangle GetButtonRect(Button button)
        {
            return new Rectangle(
                button.Left - HighDPIHelper.Rescale(20),
                button.Top - HighDPIHelper.Rescale(1),
                button.Width + HighDPIHelper.Rescale(21),
                button.Height + HighDPIHelper.Rescale(1));
        }

        /// <summary>
        /// MouseEnter handler shared by all three buttons; it stores the entered button's tag and
        /// repaints panel1 to show the hover fill.
        /// </summary>
        private void calibrationButton_MouseEnter(object sender, EventArgs e)
        {
            this.hoveredButton = (CurrentTabType)((Control)sender).Tag;
            this.panel1.Invalidate();
        }
        /// <summary>
        /// MouseLeave handler shared by all three buttons; it clears the hover and repaints.
        /// </summary>
        private void calibrationButton_MouseLeave(object sender, EventArgs e)
        {
            this.hoveredButton = CurrentTabType.None;
            this.panel1.Invalidate();
        }

        #endregion

        /// <summary>
        /// Replaces all three stage flags at once and repaints so the icons update.
        /// </summary>
        public void SetStatus(bool calibration, bool transform, bool spatialMap)
        {
            this.statuses[CurrentTabType.Calibration] = calibration;
            this.statuses[CurrentTabType.WorldTransform] = transform;
            this.statuses[CurrentTabType.SpatialMapGeneration] = spatialMap;
            this.panel1.Invalidate();
        }

        /// <summary>
        /// tabPen is released only on an explicit Dispose, together with the designer components.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if (disposing)
                tabPen.Dispose();
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            calibrationButton = new System.Windows.Forms.Button();
            worldTransform = new System.Windows.Forms.Button();
            spatialGeneration = new System.Windows.Forms.Button();
            title = new System.Windows.Forms.Label();
            panel1 = new DoubleBufferedPanel();
            panel1.SuspendLayout();
            SuspendLayout();
            // 
            // calibrationButton
            // 
            calibrationButton.BackColor = System.Drawing.SystemColors.ControlLightLight;
            calibrationButton.FlatAppearance.BorderSize = 0;
            calibrationButton.FlatAppearance.CheckedBackColor = System.Drawing.SystemColors.Control;
            calibrationButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            calibrationButton.Location = new System.Drawing.Point(12, 6);
            calibrationButton.Name = "calibrationButton";
            calibrationButton.Size = new System.Drawing.Size(122, 30);
            calibrationButton.TabIndex = 3;
            calibrationButton.Text = "Camera calibration";
            calibrationButton.UseVisualStyleBackColor = false;
            calibrationButton.Click += calibrationButton_Click;
            calibrationButton.MouseEnter += calibrationButton_MouseEnter;
            calibrationButton.MouseLeave += calibrationButton_MouseLeave;
            // 
            // worldTransform
            // 
            worldTransform.BackColor = System.Drawing.SystemColors.ControlLightLight;
            worldTransform.FlatAppearance.BorderSize = 0;
            worldTransform.FlatAppearance.CheckedBackColor = System.Drawing.SystemColors.Control;
            worldTransform.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            worldTransform.Location = new System.Drawing.Point(120, 6);
            worldTransform.Name = "worldTransform";
            worldTransform.Size = new System.Drawing.Size(144, 30);
            worldTransform.TabIndex = 4;
            worldTransform.Text = "World To Image Transform";
            worldTransform.UseVisualStyleBackColor = false;
            worldTransform.Click += worldTransform_Click;
            worldTransform.MouseEnter += calibrationButton_MouseEnter;
            worldTransform.MouseLeave += calibrationButton_MouseLeave;
            // 
            // spatialGeneration
            // 
            spatialGeneration.BackColor = System.Drawing.SystemColors.ControlLightLight;
            spatialGeneration.FlatAppearance.BorderSize = 0;
            spatialGeneration.FlatAppearance.CheckedBackColor = System.Drawing.SystemColors.Control;
            spatialGeneration.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            spatialGeneration.Location = new System.Drawing.Point(270, 6);
            spatialGeneration.Name = "spatialGeneration";
            spatialGeneration.Size = new System.Drawing.Size(167, 30);
            spatialGeneration.TabIndex = 5;
            spatialGeneration.Text = "Rectification Map Generation";
            spatialGeneration.UseVisualStyleBackColor = false;
            spatialGeneration.Click += spatialGeneration_Click;
            spatialGeneration.MouseEnter += calibrationButton_MouseEnter;
            spatialGeneration.MouseLeave += calibrationButton_MouseLeave;
            // 
            // title
            // 
            title.BackColor = System.Drawing.SystemColors.ControlLightLight;
            title.Dock = System.Windows.Forms.DockStyle.Fill;
            title.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 238);
            title.Location = new System.Drawing.Point(0, 0);
            title.MinimumSize = new System.Drawing.Size(0, 32);
            title.Name = "title";
            title.Size = new System.Drawing.Size(604, 32);
            title.TabIndex = 0;
            title.Text = "Camera Calibration";
            // 
            // panel1
            // 
            panel1.Controls.Add(calibrationButton);
            panel1.Controls.Add(spatialGeneration);
            panel1.Controls.Add(worldTransform);
            panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            panel1.Location = new System.Drawing.Point(0, 32);
            panel1.Name = "panel1";
            panel1.Size = new System.Drawing.Size(604, 41);
            panel1.TabIndex = 6;
            panel1.Paint += BreadcrumbsMenu_Paint;
            // 
            // BreadcrumbsMenu
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(title);
            Controls.Add(panel1);
            Name = "BreadcrumbsMenu";
            Size = new System.Drawing.Size(604, 73);
            panel1.ResumeLayout(false);
            ResumeLayout(false);

        }

        /// <summary>
        /// panel1 hosts the three buttons and is the surface on which the tab strip is painted.
        /// </summary>
        private Label title;
        private DoubleBufferedPanel panel1;
        private System.Windows.Forms.Button calibrationButton;
        private System.Windows.Forms.Button worldTransform;
        private System.Windows.Forms.Button spatialGeneration;

        #endregion
    }
}
