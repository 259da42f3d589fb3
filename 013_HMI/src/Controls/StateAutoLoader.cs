/*
 * Invisible control that loads and saves HMI control state through the state manager, either
 * automatically on program events or on demand through trigger ports. SetHMIServiceProvider
 * fetches the manager and subscribes to ProgramEvent. An Opened event loads state when
 * AutoLoadOnOpen is set, and a Closing event saves it when AutoSaveOnClose is set. Writing true to
 * the Load or Save port does the same immediately. The file name is built from BaseDirectory and
 * FilePath by a shared helper, and ControlRange decides whether the parent container limits which
 * controls take part.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.IO;

namespace HMI.Controls
{
  [HMITranslatedDescription("Allows to automatically load HMI controls state from file on application open and to save state on application close.")]
  [ToolboxBitmap(typeof(StateAutoLoader), "save_16.png")]
  [Designer("HMI.Design.Designers.InvisibleControlDesigner, HMI.Design, Culture=neutral, PublicKeyToken=19e70c3b485211e1")]
  class StateAutoLoader : Control, IServiceConsumer
  {
    /// <summary>
    /// The state manager taken from the provider; LoadState and SaveState both pass it to the file
    /// name helper and then call it to load or save.
    /// </summary>
    private IStateManager manager;
    private StateDirectoryLocation baseDirectory = StateDirectoryLocation.ProjectDir;
    private string filePath = string.Empty;
    private bool createSubdirectory = false;
    private bool autoLoad = true;
    private bool autoSave = false;
    private StateControlRange range;

    public StateAutoLoader()
    {
      // The control is hidden at construction. The Visible override below only hides the property
      // from the designer and does not block later changes.
      Visible = false;
    }

    protected override Size DefaultSize
    {
      get
      {
        return new Size(32, 32);
      }
    }

    /// <summary>
    /// Only the size bits are masked out of specified, so the location still scales with the form
    /// while the size stays as set.
    /// </summary>
    protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
    {
      /* do not scale the size automatically */
      base.ScaleControl(factor, specified & ~BoundsSpecified.Size);
    }


    #region IServiceConsumer Members

    public void SetHMIServiceProvider(IServiceProvider provider)
    {
      // The manager is stored as returned. If the program control service is missing, no automatic
      // load or save happens, but the Load and Save ports still work.
      manager = (IStateManager)provider.GetService(typeof(IStateManager));
      IProgramControlService pcs = (IProgramControlService)provider.GetService(typeof(IProgramControlService));
      if(pcs != null)
        pcs.ProgramEvent += new ProgramEventHandler(ProgramEvent);
    } 
    #endregion

    #region properties
    /// <summary>
    /// Defining if this state controller saves and restores the state of all controls in application or only controls in same container
    /// </summary>
    [Browsable(true), HMIBrowsable(true), Category("Behavior"), HMIPortProperty(HMIPortDirection.Write), DefaultValue(StateControlRange.Global)]
    [HMITranslatedDescription("Defines if this state controller saves and restores the state of all controls in application or only controls in same container.")]
    public StateControlRange ControlRange
    {
      get
      {
        return range;
      }
      set
      {
        range = value;
      }
    }

    /// <summary>
    /// Extended default locations for base directory
    /// </summary>
    [Browsable(true), HMIBrowsable(true), Category("Behavior"), DefaultValue(StateDirectoryLocation.ProjectDir)]
    [HMIPortProperty(HMIPortDirection.Write)]
    [HMITranslatedDescription("Selects one of predefined locations for the base directory holding configuration files.")]
    public StateDirectoryLocation BaseDirectory
    {
      get
      {
        return baseDirectory;
      }
      set
      {
        baseDirectory = value;
      }
    }

    /// <summary>
    /// File path of the configuration file
    /// </summary>
    [Browsable(true), HMIBrowsable(true), Category("Behavior"), DefaultValue(""), HMIPortProperty(HMIPortDirection.WriteUseEditor)]
    [HMITranslatedDescription("Path of configuration file to load/store configuration from, absolute or relative to base directory.")]
    public string FilePath
    {
      get
      {
        return filePath;
      }
      set
      {
        // Null becomes empty and surrounding whitespace is removed, e.g. "  cfg.xml " is stored as
        // "cfg.xml".
        filePath = (value ?? string.Empty).Trim();
      }
    }

    /// <summary>
    /// Defines if a subdirectory should be created
    /// </summary>
    [Browsable(true), HMIBrowsable(true), Category("Behavior"), DefaultValue(false), HMIPortProperty(HMIPortDirection.Write)]
    [HMITranslatedDescription("When set to true allows to create a subdirectory (if not existing) for saving the configuration file.")]
    public bool CreateSubdirectory
    {
      get
      {
        return createSubdirectory;
      }
      set
      {
        createSubdirectory = value;
      }
    }

    /// <summary>
    /// Defines if state should be automatically loaded during HMI app opening
    /// </summary>
    [Browsable(true), HMIBrowsable(true), Category("Behavior"), DefaultValue(true), HMIPortProperty(HMIPortDirection.Write)]
    [HMITranslatedDescription("When set to true enables state to be automatically loaded after HMI application is opened.")]
    public bool AutoLoadOnOpen
    {
      get
      {
        return autoLoad;
      }
      set
      {
        autoLoad = value;
      }
    }

    /// <summary>
    /// Defines if state should be automatically saved during HMI app closing
    /// </summary>
    [Browsable(true), HMIBrowsable(true), Category("Behavior"), DefaultValue(false), HMIPortProperty(HMIPortDirection.Write)]
    [HMITranslatedDescription("When set to true enables state to be automatically saved before HMI application is closed.")]
    public bool AutoSaveOnClose
    {
      get
      {
        return autoSave;
      }
      set
      {
        autoSave = value;
      }
    }
    #endregion
    #region ports

    /// <summary>
    /// <c>Write-only</c> port for controlling the loading of the state
    /// </summary>
    [Browsable(false), HMIPortProperty(HMIPortDirection.WriteTrigger)]
    [HMITranslatedDescription("When written with true causes the control to load application state.")]
    public bool Load
    {
      get
      {
        // Reads always return false, so the port acts as a trigger: only writing true does
        // anything.
        return false;
      }
      set
      {
        // Writing true loads at once regardless of AutoLoadOnOpen, and a failure reaches the
        // writer as InvalidOperationException.
        if(value)
          LoadState();
      }
    }

    /// <summary>
    /// <c>Write-only</c> port for controlling the saving of the state
    /// </summary>
    [Browsable(false), HMIPortProperty(HMIPortDirection.WriteTrigger)]
    [HMITranslatedDescription("When written with true causes the control to save application state.")]
    public bool Save
    {
      get
      {
        return false;
      }
      set
      {
        // Writing true saves at once regardless of AutoSaveOnClose; writing false is ignored.
        if(value)
          SaveState();
      }
    }
    #endregion

    #region hidden properties

    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public new bool Visible
    {
      get
      {
        return base.Visible;
      }
      set
      {
        base.Visible = value;
      }
    }

    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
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
    /// <summary>
    /// Dock, BackgroundImage, BackgroundImageLayout and Font drop every assignment, so these keep
    /// their base values from both code and the designer.
    /// </summary>
    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public override DockStyle Dock
    {
      get
      {
        return base.Dock;
      }
      set
      {
        // ignore assignments
      }
    }

    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public override Image BackgroundImage
    {
      get
      {
        return base.BackgroundImage;
      }
      set
      {
        // ignore assignments
      }
    }

    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public override ImageLayout BackgroundImageLayout
    {
      get
      {
        return base.BackgroundImageLayout;
      }
      set
      {
        // ignore assignments
      }
    }

    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public override Font Font
    {
      get
      {
        return base.Font;
      }
      set
      {
        // ignore assignments
      }
    }

    /// <summary>
    /// Size is hidden from the designer but still passes writes through to the base control.
    /// </summary>
    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public new Size Size
    {
      get
      {
        return base.Size;
      }
      set
      {
        base.Size = value;
      }
    }
    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public override string Text
    {
      get
      {
        return base.Text;
      }
      set
      {
        base.Text = value;
      }
    }
    #endregion

    #region private methods
    private Control GetContainerRange()
    {
      // InContainer limits the operation to Parent, which is null while the control is not placed
      // in a container; any other range passes null.
      if(range == StateControlRange.InContainer)
        return Parent;
      return null;
    }

    private void LoadState()
    {
      try
      {
        // The file is loaded only if it exists, so a missing file is skipped without an error.
        string fileName=StateControlCommon.GetStateFileName(manager, baseDirectory, filePath);
        if(File.Exists(fileName))
          manager.LoadState(fileName, GetContainerRange());
      }  
      catch(Exception x)
      {
        // Any failure, including one from the name helper, is rethrown with the control's name and
        // a translated message. Only the original message text is kept, not the original exception
        // as inner exception.
        throw new InvalidOperationException(String.Format("{0}: {1}. {2}",Name, ZENLEVIO.Common.Translator.Tr("Unable to load HMI application configuration."), x.Message));
      }
    }

    private void SaveState()
    {
      try
      {
        string fileName = StateControlCommon.GetStateFileName(manager, baseDirectory, filePath);
        // The target directory is ensured before saving, and CreateSubdirectory is passed on to
        // decide whether a missing subdirectory is created.
        StateControlCommon.EnsureBaseDirExists(fileName, createSubdirectory);
        manager.SaveState(fileName, GetContainerRange());
      }
      catch(Exception x)
      {
        throw new InvalidOperationException(String.Format("{0}: {1}. {2}", Name, ZENLEVIO.Common.Translator.Tr("Unable to save HMI application configuration."), x.Message));
      }
    }
    #endregion

    #region event handling 
    /// <summary>
    /// Exceptions from LoadState or SaveState are caught and logged here, so a failed automatic
    /// load or save does not escape the program event. Event types other than Opened and Closing
    /// are ignored.
    /// </summary>
    private void ProgramEvent(object sender, ProgramEventArgs e)
    {
      try
      {
        switch(e.EventType)
        {
          case ProgramEventType.Opened:
            if(autoLoad)
              LoadState();
            break;
          case ProgramEventType.Closing:
            if(autoSave)
              SaveState();
            break;
        }
      }
      catch(Exception x)
      {
        HMILogger.LogError("Program event problem: " + x.Message);
      }
    }
    #endregion
  }
}
