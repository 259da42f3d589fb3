/*
 * Single button whose ButtonMode selects the program control command it sends: Start calls
 * StartProgram and Iterate calls IterateProgram. After SetHMIServiceProvider finds the program
 * control service, each ProgramStateChanged event sets Enabled from CanStart or CanIterate,
 * depending on the current mode. Any other mode value disables the button. Clicks are ignored
 * while no service is available.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using HMI;

namespace HMI.Controls
{
  [HMITranslatedDescription("Allows the user to control the program execution by giving commands like Start, Stop, Pause and Iterate")]
  [ToolboxBitmap(typeof(Button))]
  class ProgramControlButton : Button, IServiceConsumer
  {
    public enum Mode
    {
      Start,
      Iterate
    };

    #region fields
    IProgramControlService programService;
    Mode buttonMode;
    #endregion fields

    protected override Size DefaultSize
    {
      get
      {
        return new Size(120, 28);
      }
    }
    [Browsable(true), HMIBrowsable(true), Category("Behavior"), DefaultValue(Mode.Start)]
    [HMITranslatedDescription("Specifies program control action on button click.")]
    public Mode ButtonMode
    {
      get
      {
        return buttonMode;
      }
      set
      {
        buttonMode = value;
      }
    }
    /// <summary>
    /// Enabled is hidden from the property grid and from designer serialization; at run time it is
    /// set by the service's state events.
    /// </summary>
    [Browsable(false), HMIBrowsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public new bool Enabled
    {
      get
      {
        return base.Enabled;
      }
      set
      {
        base.Enabled = value;
      }
    }

    #region IServiceConsumer Members

    public void SetHMIServiceProvider(IServiceProvider provider)
    {
      programService = (IProgramControlService)provider.GetService(typeof(IProgramControlService));
      if(programService != null)
        programService.ProgramStateChanged+=new ProgramStateChangedEventHandler(programService_ProgramStateChanged);
    }

    void programService_ProgramStateChanged(object sender, ProgramStateChangedEventArgs e)
    {
      // The mode is read when the event arrives, so a ButtonMode change affects the enabled state
      // only from the next state change.
      switch(buttonMode)
      {
        case Mode.Start:
          Enabled = e.CanStart;
          break;
        case Mode.Iterate:
          Enabled = e.CanIterate;
          break;
        default:
          Enabled = false;
          break;
      }
    }

    #endregion
    protected override void OnClick(EventArgs e)
    {
      // Base OnClick is not called here, so handlers attached to the Click event are not raised by
      // this button.
      if(programService == null)
        return;
      switch(buttonMode)
      {
        case Mode.Start:
          programService.StartProgram();
          break;
        case Mode.Iterate:
          programService.IterateProgram();
          break;
        default:
          break; // do nothing
      }
    }
  }
}
