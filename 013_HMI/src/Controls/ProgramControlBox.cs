/*
 * Composite control with two image buttons side by side: one asks the program control service to
 * start the program and the other to iterate it. The service comes from SetHMIServiceProvider, and
 * until it is found, clicks do nothing. Once subscribed, each ProgramStateChanged event enables or
 * disables the buttons from the event's CanStart and CanIterate flags. OnLayout splits the client
 * area evenly between the two buttons, and the MinimumSize override keeps the control from
 * shrinking below 60 by 35.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using TallaRo.Controls;

namespace HMI.Controls
{
  [HMITranslatedDescription("Allows the user to control the program execution with a set of buttons.")]
  [ToolboxBitmap(typeof(ProgramControlBox),"ControlButton.png")]
  class ProgramControlBox : UserControl, IServiceConsumer
  {
    Button buttonStart;
    Button buttonIterate;
    IProgramControlService programControlService;
    /// <summary>
    /// These are the floors for MinimumSize: the setter clamps each dimension against them, and
    /// ResetMinimumSize restores them.
    /// </summary>
    int minimumWidth = 60;
    int minimumHeight = 35;


    public ProgramControlBox() : base()
    {
      buttonStart = new Button();
      buttonStart.Text = String.Empty;
      buttonStart.UseVisualStyleBackColor = true;
      buttonStart.TabIndex = 0;
      buttonStart.ImageAlign = ContentAlignment.MiddleCenter;
      buttonStart.TextImageRelation = TextImageRelation.Overlay;
      buttonStart.Image = HighDPIHelper.ScaleImage(Properties.Resources.ProgramStart);
      buttonStart.Click += new EventHandler(buttonStart_Click);

      buttonIterate = new Button();
      buttonIterate.Text = String.Empty;
      buttonIterate.UseVisualStyleBackColor = true;
      buttonIterate.TabIndex = 1;
      buttonIterate.ImageAlign = ContentAlignment.MiddleCenter;
      buttonIterate.TextImageRelation = TextImageRelation.Overlay;
      buttonIterate.Image = HighDPIHelper.ScaleImage(Properties.Resources.ProgramIterate);
      buttonIterate.Click += new EventHandler(buttonIterate_Click);
      
      // Layout is suspended while the minimum size is set and both children are added, so a single
      // layout pass at the end sizes and places both buttons.
      SuspendLayout();
      MinimumSize = new Size(minimumWidth, minimumHeight);
      Controls.Add(buttonStart);
      Controls.Add(buttonIterate);
      ResumeLayout(false);
      PerformLayout();
    }
    protected override void Dispose(bool disposing)
    {
      // The button images come from the DPI scaling helper and are disposed together with the
      // control; the null-conditional access tolerates a missing button or image.
      buttonStart?.Image?.Dispose();
      buttonIterate?.Image?.Dispose();
      base.Dispose(disposing);
    }
    protected override Size DefaultSize
    {
      get
      {
        return new Size(97, 46);
      }
    }
    protected override void OnLayout(LayoutEventArgs e)
    {
      // The width left after both buttons' horizontal margins is halved. With the default 97x46
      // size and 3-pixel margins, 97-12 gives 85, so each button is 42 wide and 40 high, and one
      // pixel is left over.
      int width = ClientRectangle.Width - (buttonStart.Margin.Horizontal + buttonIterate.Margin.Horizontal);
      buttonStart.Size = new Size(width / 2, ClientRectangle.Height - buttonStart.Margin.Vertical);
      buttonIterate.Size = new Size(width / 2, ClientRectangle.Height - buttonStart.Margin.Vertical);
      buttonStart.Location = new Point(buttonStart.Margin.Left, buttonStart.Margin.Top);
      // The iterate button starts after the start button's right edge plus both facing margins, so
      // the gap between the buttons is the sum of the two margins.
      buttonIterate.Location = new Point(buttonStart.Right + buttonStart.Margin.Right + buttonIterate.Margin.Left, buttonIterate.Margin.Top);
      base.OnLayout(e);
    }
    public override Size MinimumSize
    {
      get
      {
        return base.MinimumSize;
      }
      set
      {
        // Each dimension is clamped on its own, e.g. setting 40x50 stores 60x50.
        base.MinimumSize = new Size(Math.Max(minimumWidth, value.Width), Math.Max(minimumHeight, value.Height));
      }
    }
    /// <summary>
    /// The designer writes MinimumSize only when either dimension differs from the 60x35 floor.
    /// </summary>
    bool ShouldSerializeMinimumSize()
    {
      if (MinimumSize.Width == minimumWidth)
        return MinimumSize.Height != minimumHeight;
      return true;
    }
    void ResetMinimumSize()
    {
      MinimumSize = new Size(minimumWidth, minimumHeight);
    }
    #region IServiceConsumer Members

    public void SetHMIServiceProvider(IServiceProvider provider)
    {
      programControlService = (IProgramControlService)provider.GetService(typeof(IProgramControlService));
      // Without the service the event is not subscribed, so both buttons keep their current
      // enabled state.
      if(programControlService != null)
        programControlService.ProgramStateChanged += new ProgramStateChangedEventHandler(programControlService_ProgramStateChanged);
    }

    #endregion

    void programControlService_ProgramStateChanged(object sender, ProgramStateChangedEventArgs e)
    {
      buttonStart.Enabled = e.CanStart;
      buttonIterate.Enabled = e.CanIterate;
    }

    void buttonIterate_Click(object sender, EventArgs e)
    {
      if(programControlService != null)
        programControlService.IterateProgram();
    }

    void buttonStart_Click(object sender, EventArgs e)
    {
      if(programControlService != null)
        programControlService.StartProgram();
    }
  }
}
