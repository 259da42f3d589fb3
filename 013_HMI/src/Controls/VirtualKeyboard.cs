using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using HMI;
using HMI.VirtualKeyboard;

namespace HMI.Controls
{
  /// <summary>
  /// Provides ability for creation of software keyboard the HMI screens.
  /// HMI services are available after HMI initialization and ready to use in control constructors.
  /// </summary>
  [HMITranslatedDescriptionAttribute("Enables showing of automatic on-screen virtual keyboard for editing content of HMI controls.")]
  [HMISingletonComponent()]
  [ProvideProperty("VirtualKeyboard", typeof(Control))]
  [ToolboxBitmap(typeof(VirtualKeyboard), "KeyboardListener.png")]
  public class VirtualKeyboard : Component, IServiceConsumer, ISupportInitialize, IExtenderProvider
  {
    /// <summary>
    /// Determines the size of virtual keyboard window
    /// </summary>
    public enum KeyboardSize
    {
      /// <summary>
      /// Small size of keyboard.
      /// </summary>
      Small,
      /// <summary>
      /// Normal keyboard size.
      /// </summary>
      Normal,
      /// <summary>
      /// Medium keyboard size.
      /// </summary>
      Medium,
      /// <summary>
      /// Big keyboard size.
      /// </summary>
      Big
    }
    /// <summary>
    /// Decides the mode or keyboard visibility
    /// </summary>
    public enum KeyboardShowBehavior
    {
      /// <summary>
      /// Virtual keyboard is only invoked on mouse click action on HMI control.
      /// </summary>
      OnClick,
      /// <summary>
      /// Virtual keyboard is invoked both on mouse click action on HMI control and
      /// when control receives input focus.
      /// </summary>
      OnClickOrFocus
    }
    /// <summary>
    /// Sets visiblity preset of the virtual keyboard on per-control level
    /// </summary>
    public enum KeyboardVisibilityPreset
    {
      /// <summary>
      /// Virtual keyboard is shown in accordance with general settings from <see cref="VirtualKeyboard"/>.
      /// </summary>
      Default,
      /// <summary>
      /// Virtual keyboard is never shown for this control.
      /// </summary>
      Hidden
    }


    #region private fields

    #region settings fields
    /// <summary>
    /// Decides initial size of virtual keyboard window
    /// </summary>
    private KeyboardSize keyboardSize = KeyboardSize.Normal;
    /// <summary>
    /// Decides if the numpad keyboard is shown instead of getting the full keyboard when editing numeric values
    /// </summary>
    private bool enableNumPadOnlyKeyboard = true;
    /// <summary>
    /// Determines when the keyboard automatically gets visible
    /// </summary>
    private KeyboardShowBehavior showBehavior = KeyboardShowBehavior.OnClick;
    /// <summary>
    /// Determines if the virtual keyboard service is enabled
    /// </summary>
    private bool enabled = true;


    #endregion

    /// <summary>
    /// List  of controls with explicit preset for hidden visibility.
    /// </summary>
    private HashSet<Control> hiddenControls = new HashSet<Control> ();
    /// <summary>
    /// The initialized service object for managing the virtual keyboard.
    /// </summary>
    private VirtualKeyboardService service;
    #endregion

    #region public properties

    /// <summary>
    /// Sets initial keyboard size.
    /// </summary>
    [HMITranslatedDescriptionAttribute("Specifies initial preset size of keyboard window.")]
    [Browsable(true), HMIBrowsable(true)]
    [Category("Behavior")]
    [DefaultValue(KeyboardSize.Normal)]
    [HMIPortProperty(HMIPortDirection.Parameter)]
    public KeyboardSize InitialKeyboardSize
    {
      get { return this.keyboardSize; }
      set
      {
        // The size is read only in EndInit, so a change after initialization does not resize the
        // current keyboard.
        this.keyboardSize = value;
      }
    }
    /// <summary>
    /// Sets automatic keyboard show behavior:
    /// OnClick = 0,
    /// OnClickOrFocus = 1
    /// </summary>
    [HMITranslatedDescriptionAttribute("Specifies on what actions on the HMI controls the keyboard is automatically shown.")]
    [Browsable(true), HMIBrowsable(true)]
    [Category("Behavior")]
    [DefaultValue(KeyboardShowBehavior.OnClick)]
    [HMIPortProperty(HMIPortDirection.Parameter)]
    public KeyboardShowBehavior AutoShowBehavior
    {
      get { return this.showBehavior; }
      set
      {
        this.showBehavior = value;
        // Before initialization the value is only stored; EndInit later applies it to the manager.
        if (this.service != null && this.service.IsInitialized)
          this.service.Manager.ShowOnFocus = this.showBehavior == KeyboardShowBehavior.OnClickOrFocus;
      }
    }

    /// <summary>
    /// Determines, if the small keyboard with numeric keypad only is shown when editing numeric value
    /// </summary>
    [HMITranslatedDescriptionAttribute("When set to True enabled showing of small num pad only keyboard for controls editing numerical values.")]
    [Browsable(true), HMIBrowsable(true)]
    [Category("Behavior")]
    [DefaultValue(true)]
    [HMIPortProperty(HMIPortDirection.Parameter)]
    public bool EnableNumPadOnlyKeyboard
    {
      get { return this.enableNumPadOnlyKeyboard; }
      set
      {
        this.enableNumPadOnlyKeyboard = value;
        // Pushed only once the service is initialized; otherwise EndInit applies it.
        if (this.service != null && this.service.IsInitialized)
          this.service.Manager.EnableNumPadOnlyKeyboard = this.enableNumPadOnlyKeyboard;
      }
    }
    /// <summary>
    /// Enables or disables showing of the virtual keyboard
    /// </summary>
    [HMITranslatedDescriptionAttribute("Enables or disables showing of the virtual keyboard.")]
    [Browsable(true), HMIBrowsable(true)]
    [Category("Behavior")]
    [DefaultValue(true)]
    [HMIPortProperty(HMIPortDirection.Trigger)]
    public bool Enabled
    {
      get { return this.enabled; }
      set
      {
        // Unlike the other settings, an unchanged value is not sent to the manager again.
        if (this.enabled != value)
        {
          this.enabled = value;
          if (this.service != null && this.service.IsInitialized)
            this.service.Manager.Enabled = this.enabled;
        }
      }
    }

    #endregion
    #region getter/setter methods
    /// <summary>
    /// Gets or sets the visibility of virtual keyboard when selecting this control or one of its
    /// child controls.
    /// </summary>
    [HMITranslatedDescriptionAttribute("Gets or sets the visibility of virtual keyboard when selecting this control or one of its child controls.")]
    [Browsable(true), HMIBrowsable(true)]
    [Category("Behavior")]
    [DefaultValue(KeyboardVisibilityPreset.Default)]
    [HMIPortProperty(HMIPortDirection.Parameter)]
    public KeyboardVisibilityPreset GetVirtualKeyboard(Control control)
    {
      // A null control always reads as Default.
      if (control == null)
				return KeyboardVisibilityPreset.Default;
			// Membership in hiddenControls is the only way a control reads as Hidden.
			if(hiddenControls.Contains(control))
				return KeyboardVisibilityPreset.Hidden;
			return KeyboardVisibilityPreset.Default;
    }

    /// <summary>
    /// <see cref="GetVirtualKeyboard"/>.
    /// </summary>
    /// <param name="control"></param>
    /// <param name="value"></param>
    public void SetVirtualKeyboard(Control control, KeyboardVisibilityPreset value)
    {
      // A null control is ignored, leaving the set unchanged.
      if (control == null)
				return;
			// HashSet ignores repeated Hidden settings, and removing a control that is not in the
			// set does nothing. This is the same set instance that EndInit passes to Initialize.
			if(value == KeyboardVisibilityPreset.Hidden)
				hiddenControls.Add(control);
			else
				hiddenControls.Remove(control);
    }
    #endregion
    #region IServiceConsumer methods
    /// <summary>
    /// See <see cref="IServiceConsumer.SetHMIServiceProvider"/>.
    /// </summary>
    /// <param name="provider"></param>
    public void SetHMIServiceProvider(IServiceProvider provider)
    {
      // Null when no VirtualKeyboardService is registered, which makes EndInit return early. A
      // service of another type throws InvalidCastException.
      this.service =  (VirtualKeyboardService)provider.GetService(typeof(VirtualKeyboardService));
    }

    #endregion
    /// <summary>
    /// <see cref="IExtenderProvider"/> implementation.
    /// </summary>
    /// <param name="extendee"></param>
    /// <returns></returns>
    public bool CanExtend(object extendee)
    {
      // Only Controls receive the VirtualKeyboard extender property.
      return extendee is Control;
    }

    /// <summary>
    /// Empty implementation of <see cref="ISupportInitialize"/> interface.
    /// </summary>
    public void BeginInit()
    {
    }

    /// <summary>
    /// Initializes <see cref="VirtualKeyboardService"/> 
    /// with settings from the current keyboard setting object.
    /// </summary>
    public void EndInit()
    {
      // Without a service, settings stay stored here and nothing is applied.
      if (this.service == null)
        return;
      int keyboardHeight;
      // Heights are Small 80, Normal 100, Medium 120 and Big 150. Normal and any undefined enum
      // value fall to the default of 100.
      switch(this.keyboardSize)
      {
        case KeyboardSize.Small :
          keyboardHeight = 80;
          break;
        case KeyboardSize.Medium :
          keyboardHeight = 120;
          break;
        case KeyboardSize.Big :
          keyboardHeight = 150;
          break;
        default:
          keyboardHeight = 100;
          break;
      }
      // Must come before any Manager access; the property setters also touch Manager only once
      // IsInitialized is true.
      this.service.Initialize(keyboardHeight, this.hiddenControls);
      // apply current settings to the keyboard manager
      this.service.Manager.EnableNumPadOnlyKeyboard = this.enableNumPadOnlyKeyboard;
      this.service.Manager.ShowOnFocus = this.showBehavior == KeyboardShowBehavior.OnClickOrFocus;
      // Applies the stored Enabled value, including a false set before initialization.
      this.service.Manager.Enabled = this.enabled;
    }
  }
}
