/*
 * Shows stored configuration files from one directory in a drop-down list and lets the user load,
 * save, save under a new name or delete them through an IStateManager taken from the HMI service
 * provider. GetBaseDir finds the directory and ReloadComboBox rebuilds the list from it.
 * UpdateButtons enables the four buttons from the isValid flag, the current selection and the
 * enable switches. Each button handler calls the manager with the scope from GetContainerRange,
 * then records the file and raises StateLoaded or StateSaved. Loads and saves made elsewhere
 * arrive through the manager events and are filtered by OnExternalStateChanged.
 * SetHMIServiceProvider must run first, since without a manager the base directory is null and the
 * box stays invalid.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using HMI.Properties;
using ZENLEVIO.Common;
using System.IO;
using System.Drawing.Drawing2D;

namespace HMI.Controls
{
    [Designer("HMI.Design.Designers.FixedHeightControlDesigner, HMI.Design, Culture=neutral, PublicKeyToken=19e70c3b485211e1")]
    [HMITranslatedDescription("Allows to save and load state of HMI application in manageable configurations list.")]
    [ToolboxBitmap(typeof(StateControlBox), "save_16.png")]
    public class StateControlBox : UserControl, IServiceConsumer, IValueSourceControl
    {
        /// <summary>
        /// Spacing and button sizes are computed once at type initialization; the layout code uses
        /// them directly as pixel values.
        /// </summary>
        private static readonly int controlHeightMargin = TallaRo.Controls.HighDPIHelper.Rescale(2);
        private static readonly int controlSidesMargin = TallaRo.Controls.HighDPIHelper.Rescale(3);
        private static readonly int buttonsBoxGap = TallaRo.Controls.HighDPIHelper.Rescale(4);
        private static readonly int buttonsGap = TallaRo.Controls.HighDPIHelper.Rescale(1);
        private static readonly int mediumButtonSize = TallaRo.Controls.HighDPIHelper.Rescale(36);
        private static readonly int largeButtonSize = TallaRo.Controls.HighDPIHelper.Rescale(48);

        /// <summary>
        /// Event data for StateLoaded and StateSaved. The file path is trimmed and null becomes
        /// empty. StateName strips folder and extension, so a path ending in "cfg\Night.avhconfig"
        /// gives "Night".
        /// </summary>
        public class StateEventArgs : EventArgs
        {
            public string StateFileName { get; }

            public StateEventArgs(string stateFileName)
            {
                StateFileName = (stateFileName ?? "").Trim();
            }

            public string StateName
            {
                get { return Path.GetFileNameWithoutExtension(StateFileName); }
            }
        }

        public delegate void StateEventHandler(object sender, StateEventArgs e);

        /// <summary>
        /// Raised after this box loads the selected file, and also after a load reported by the
        /// manager that covers this box's scope and matches a listed file.
        /// </summary>
        [HMITranslatedDescription("Occurs after the configuration of the HMI (or HMI region) has been loaded.")]
        [HMIPortProperty(HMIPortDirection.Out)]
        [Category("Action")]
        [HMIBrowsable(true)]
        public event StateEventHandler StateLoaded;

        [HMITranslatedDescription("Occurs after the configuration of the HMI (or HMI region) has been saved.")]
        [HMIPortProperty(HMIPortDirection.Out)]
        [Category("Action")]
        [HMIBrowsable(true)]
        public event StateEventHandler StateSaved;

        /// <summary>
        /// Raised by SetLastFileName only when the trimmed path really differs from the stored one.
        /// LastSetConfigurationNameChanged and IValueSourceControl.ValueChanged attach to this same
        /// delegate.
        /// </summary>
        [HMIPortProperty(HMIPortDirection.In)]
        [Category("Property Changed")]
        public event EventHandler LastSetConfigurationFileChanged;

        /// <summary>
        /// Small uses the combo height plus 2 pixels. Medium and Large use the rescaled 36 or 48,
        /// but never less than the combo height.
        /// </summary>
        public enum ControlBoxButtonsSize
        {
            Small,
            Medium,
            Large
        }

        /// <summary>
        /// Null until SetHMIServiceProvider finds an IStateManager; every path that reads or writes
        /// files checks it first.
        /// </summary>
        private IStateManager manager;
        private IServiceProvider hmiServiceProvider;
        private bool createSubdirectory;
        private StateDirectoryLocation baseDirectory = StateDirectoryLocation.ProjectDir;
        private string baseSubdirectory = String.Empty;
        private ControlBoxButtonsSize buttonsSize;
        /// <summary>
        /// InContainer limits loads and saves to the parent control; any other value passes a null
        /// container to the manager.
        /// </summary>
        private StateControlRange range;
        private bool loadOnChange;
        private bool enableLoading = true;
        private bool enableSaving = true;
        private bool confirmSave;
        /// <summary>
        /// Turns true after the first ReloadComboBox, even if that fill failed. Before that, the
        /// directory setters skip reloading and leave the work to OnLoad.
        /// </summary>
        private bool isLoaded;
        /// <summary>
        /// True when the base directory resolves and exists, or when it is missing but
        /// CreateSubdirectory lets a save create it. Most actions and UpdateButtons require it.
        /// </summary>
        private bool isValid;
        private string lastSetFileName = String.Empty;
        /// <summary>
        /// Stops SelectedIndexChanged from updating buttons or auto-loading while the code itself
        /// changes the selection.
        /// </summary>
        private bool suppressComboChange;
        /// <summary>
        /// Set around the manager calls this box makes, so that manager events raised during them
        /// are ignored here. The button handler then raises its own event instead.
        /// </summary>
        private bool isChangingState;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ComboBox comboStates;
        private Button btLoad;
        private Button btSave;
        private Button btSaveAs;
        private Button btDelete;
        private System.Windows.Forms.ToolTip toolTip;

        /// <summary>
        /// Tooltips are translated once here. Images start from the default Small size. MinimumSize
        /// is set on the base class because the override's setter discards every value.
        /// </summary>
        public StateControlBox()
        {
            InitializeComponent();

            toolTip.SetToolTip(btLoad, Translator.Tr("Load Configuration"));
            toolTip.SetToolTip(btSave, Translator.Tr("Save Configuration"));
            toolTip.SetToolTip(btSaveAs, Translator.Tr("Save Configuration As..."));
            toolTip.SetToolTip(btDelete, Translator.Tr("Remove Stored Configuration"));

            LoadButtonImages();

            base.MinimumSize = new Size(260, 20);
            UpdateHeight();
        }

        /// <summary>
        /// Takes the state manager from the provider and subscribes to its load and save events;
        /// with no manager the box never becomes valid. If this runs after OnLoad, the list stays
        /// empty until a directory property changes. The first fill found no manager, and the later
        /// refresh paths require isValid.
        /// </summary>
        public void SetHMIServiceProvider(IServiceProvider provider)
        {
            this.hmiServiceProvider = provider;
            this.manager = (IStateManager)provider.GetService(typeof(IStateManager));
            if (this.manager != null)
            {
                this.manager.StateLoaded += manager_StateLoaded;
                this.manager.StateSaved += manager_StateSaved;
            }
        }

        /// <summary>
        /// Fills the list on first load, unless an external state event or a setter already did.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (!this.isLoaded)
                ReloadComboBox();
        }

        /// <summary>
        /// Places the buttons right to left from the right edge, centred vertically, and gives the
        /// combo whatever width remains. For example, take width 280, side margin 3, button 23 and
        /// gaps of 1 and 4. Delete sits at 254, Save As at 230, Save at 206 and Load at 182, and
        /// the combo is 182 - 4 - 3 = 175 wide.
        /// </summary>
        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);

            comboStates.Location = new Point(
                controlSidesMargin,
                (ClientRectangle.Height - comboStates.Height) / 2);
            int buttonSize = GetButtonSizeValue();
            Size buttonBounds = new Size(buttonSize, buttonSize);
            int buttonTop = (ClientRectangle.Height - buttonSize) / 2;

            btLoad.Size = buttonBounds;
            btSave.Size = buttonBounds;
            btSaveAs.Size = buttonBounds;
            btDelete.Size = buttonBounds;

            btDelete.Location = new Point(ClientRectangle.Right - controlSidesMargin - buttonSize, buttonTop);
            btSaveAs.Location = new Point(btDelete.Left - buttonSize - buttonsGap, buttonTop);
            btSave.Location = new Point(btSaveAs.Left - buttonSize - buttonsGap, buttonTop);
            btLoad.Location = new Point(btSave.Left - buttonSize - buttonsGap, buttonTop);

            comboStates.Width = btLoad.Left - buttonsBoxGap - comboStates.Left;
        }

        /// <summary>
        /// Height is the taller of combo and button, plus a margin above and below. Layout is
        /// resumed without running, so callers that need new positions call PerformLayout
        /// afterwards.
        /// </summary>
        private void UpdateHeight()
        {
            SuspendLayout();
            try
            {
                Height =
                    Math.Max(comboStates.Height, GetButtonSizeValue()) +
                    2 * controlHeightMargin;
            }
            finally
            {
                ResumeLayout(false);
            }
        }

        /// <summary>
        /// For Small with a 21-pixel combo this gives 23. Medium and Large never shrink below the
        /// combo height, so a large font can make buttons bigger than the preset.
        /// </summary>
        private int GetButtonSizeValue()
        {
            switch (buttonsSize)
            {
                case ControlBoxButtonsSize.Medium:
                    return Math.Max(comboStates.Height, mediumButtonSize);

                case ControlBoxButtonsSize.Large:
                    return Math.Max(comboStates.Height, largeButtonSize);

                default:
                    return comboStates.Height + 2;
            }
        }

        /// <summary>
        /// Returns a new bitmap that the caller owns. The scaled copy from the Bitmap constructor
        /// is cleared to transparent and redrawn in SourceCopy mode, so source pixels, alpha
        /// included, replace the background instead of blending with it.
        /// </summary>
        private Image ResizeImage(Image image, int width, int height)
        {
            Bitmap result = new Bitmap(image, new Size(width, height));
            using (Graphics graphics = Graphics.FromImage(result))
            {
                graphics.Clear(Color.Transparent);
                graphics.CompositingMode = CompositingMode.SourceCopy;
                graphics.CompositingQuality = CompositingQuality.AssumeLinear;
                graphics.InterpolationMode = InterpolationMode.HighQualityBilinear;
                graphics.PixelOffsetMode = PixelOffsetMode.None;
                graphics.DrawImage(image, 0, 0, width, height);
                graphics.Flush();
            }
            return result;
        }

        /// <summary>
        /// Image size is the button size minus 5 pixels on each side. Below 22 the 16-pixel icons
        /// are used unscaled; otherwise the 48-pixel icons are scaled. A 23-pixel Small button
        /// gives 13, so the 16-pixel icons are used. A 36-pixel button gives 26, so the 48-pixel
        /// icons are scaled to 26.
        /// </summary>
        private void LoadButtonImages()
        {
            int imageSize = GetButtonSizeValue() - 2 * 5;
            if (imageSize < 22)
            {
                btLoad.Image = Resources.Import16;
                btSave.Image = Resources.Save16;
                btSaveAs.Image = Resources.SaveAs16;
                btDelete.Image = Resources.Delete16;
            }
            else
            {
                btLoad.Image = ResizeImage(Resources.Import48, imageSize, imageSize);
                btSave.Image = ResizeImage(Resources.Save48, imageSize, imageSize);
                btSaveAs.Image = ResizeImage(Resources.SaveAs48, imageSize, imageSize);
                btDelete.Image = ResizeImage(Resources.Delete48, imageSize, imageSize);
            }
        }

        /// <summary>
        /// Callers set the last file before raising this, so handlers can read
        /// LastSetConfigurationFile and LastSetConfigurationName.
        /// </summary>
        protected virtual void OnStateLoaded(string stateFileName)
        {
            if (StateLoaded != null)
                StateLoaded(this, new StateEventArgs(stateFileName));
        }

        protected virtual void OnStateSaved(string stateFileName)
        {
            if (StateSaved != null)
                StateSaved(this, new StateEventArgs(stateFileName));
        }

        protected virtual void OnLastSetConfigurationFileChanged()
        {
            if (LastSetConfigurationFileChanged != null)
                LastSetConfigurationFileChanged(this, EventArgs.Empty);
        }

        [HMIBrowsable(true)]
        [Browsable(true)]
        [Category("Appearance")]
        [HMIPortProperty(HMIPortDirection.In)]
        [HMITranslatedDescription("Sets one of the predefined sizes of buttons in control box.")]
        [DefaultValue(ControlBoxButtonsSize.Small)]
        public ControlBoxButtonsSize ButtonsSize
        {
            get
            {
                return buttonsSize;
            }
            set
            {
                // An equal value does nothing. A change redoes the height first, because layout
                // and icon size both read GetButtonSizeValue, then the layout, then the images.
                if (buttonsSize != value)
                {
                    buttonsSize = value;
                    UpdateHeight();
                    PerformLayout();
                    LoadButtonImages();
                }
            }
        }

        [HMIBrowsable(true)]
        [Browsable(true)]
        [Category("Behavior")]
        [HMIPortProperty(HMIPortDirection.In)]
        [HMITranslatedDescription("Defines if this state control box saves and restores state of all controls in application or only controls in same container.")]
        [DefaultValue(StateControlRange.Global)]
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

        [HMIBrowsable(true)]
        [Browsable(true)]
        [Category("Behavior")]
        [HMITranslatedDescription("When set to true enables loading stored state into application after selecting it in drop down list.")]
        [DefaultValue(false)]
        public bool AutoLoad
        {
            get
            {
                return loadOnChange;
            }
            set
            {
                loadOnChange = value;
            }
        }

        [HMIBrowsable(true)]
        [Browsable(true)]
        [Category("Behavior")]
        [HMITranslatedDescription("When set to false blocks this control from loading state into HMI application.")]
        [DefaultValue(true)]
        public bool EnableSaving
        {
            get
            {
                return enableSaving;
            }
            set
            {
                // In UpdateButtons this flag gates Save, Save As and Delete.
                if (enableSaving != value)
                {
                    enableSaving = value;
                    UpdateButtons();
                }
            }
        }

        [HMIBrowsable(true)]
        [Browsable(true)]
        [Category("Behavior")]
        [HMITranslatedDescription("When set to false blocks this control from saving state in HMI application.")]
        [DefaultValue(true)]
        public bool EnableLoading
        {
            get
            {
                return enableLoading;
            }
            set
            {
                // This flag gates the Load button, auto-load and btLoad_Click.
                if (enableLoading != value)
                {
                    enableLoading = value;
                    UpdateButtons();
                }
            }
        }

        [HMIBrowsable(true)]
        [Browsable(true)]
        [Category("Behavior")]
        [HMITranslatedDescription("When set to true shows confirmation message before overriding stored configuration by clicking on Save button.")]
        [DefaultValue(false)]
        public bool PromptBeforeSave
        {
            get
            {
                return confirmSave;
            }
            // Checked only by btSave_Click, and only when the target file already exists; Save As
            // always asks before overwriting.
            set
            {
                confirmSave = value;
            }
        }

        [HMIBrowsable(true)]
        [Browsable(true)]
        [Category("Behavior")]
        [DefaultValue(StateDirectoryLocation.ProjectDir)]
        [HMIPortProperty(HMIPortDirection.In)]
        [HMITranslatedDescription("Selects one of predefined location for base directory holding configuration files.")]
        public StateDirectoryLocation BaseDirectory
        {
            get
            {
                return baseDirectory;
            }
            set
            {
                // Before the first load the new location is only stored, and OnLoad fills the list
                // from it.
                if (baseDirectory != value)
                {
                    baseDirectory = value;
                    if (isLoaded)
                        ReloadComboBox();
                }
            }
        }

        [HMIBrowsable(true)]
        [Browsable(true)]
        [Category("Behavior")]
        [DefaultValue("")]
        [HMIPortProperty(HMIPortDirection.In)]
        [HMITranslatedDescription("Sub-path of subdirectory located in base directory or absolute directory path for holding configuration files.")]
        public string BaseSubdirectory
        {
            get
            {
                return baseSubdirectory;
            }
            set
            {
                // Null becomes empty and whitespace is trimmed; invalid path characters throw
                // before anything is stored. A rooted value replaces the base directory entirely
                // in GetBaseDir.
                value = (value ?? String.Empty).Trim();
                if (value.IndexOfAny(Path.GetInvalidPathChars()) >= 0)
                    throw new ArgumentException("Subdirectory path contains invalid characters.");
                if (value != baseSubdirectory)
                {
                    baseSubdirectory = value;
                    if (isLoaded)
                        ReloadComboBox();
                }
            }
        }

        [HMIBrowsable(true)]
        [Browsable(true)]
        [Category("Behavior")]
        [DefaultValue(false)]
        [HMIPortProperty(HMIPortDirection.In)]
        [HMITranslatedDescription("When set to true allows to create subdirectory (if not existing) for saving configuration file.")]
        public bool CreateSubdirectory
        {
            get
            {
                return createSubdirectory;
            }
            // Read by ReloadComboBox, where it lets a missing directory count as valid. It is also
            // passed to EnsureDirectoryExists before each save.
            set
            {
                createSubdirectory = value;
            }
        }

        [HMIBrowsable(false)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [HMIPortProperty(HMIPortDirection.Out)]
        [HMITranslatedDescription("Returns a path to a file that was most recently used to load or save the configuration in scope of this controller (actual controls configuration might not match with this file).")]
        public string LastSetConfigurationFile
        {
            // Set after this box loads or saves and after a matching external event. It is cleared
            // to empty when an external change leaves no matching list entry.
            get { return lastSetFileName; }
        }

        [HMIBrowsable(false)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [HMIPortProperty(HMIPortDirection.Out)]
        [HMITranslatedDescription("Returns a name of the configuration that was most recently used to load or save the configuration in scope of this controller (actual controls configuration might not match with this state).")]
        public string LastSetConfigurationName
        {
            // Empty when no file is set.
            get { return Path.GetFileNameWithoutExtension(lastSetFileName); }
        }

        [HMIPortProperty(HMIPortDirection.In)]
        [Category("Property Changed")]
        public event EventHandler LastSetConfigurationNameChanged
        {
            add { LastSetConfigurationFileChanged += value; }
            remove { LastSetConfigurationFileChanged -= value; }
        }

        /// <summary>
        /// Value consumers see the configuration name, and its change event is the shared
        /// file-changed event.
        /// </summary>
        string IValueSourceControl.GetValue()
        {
            return LastSetConfigurationName;
        }

        event EventHandler IValueSourceControl.ValueChanged
        {
            add { LastSetConfigurationNameChanged += value; }
            remove { LastSetConfigurationNameChanged -= value; }
        }

        /// <summary>
        /// A rooted BaseSubdirectory is used as is; otherwise it is appended to the directory
        /// StateControlCommon returns for BaseDirectory. A missing manager, a blank base directory
        /// or any exception gives null, which callers treat as nothing to do. The result is
        /// normalized with GetFullPath, because FindIndexOfFile compares it with a file's folder.
        /// </summary>
        private string GetBaseDir()
        {
            try
            {
                if (manager == null)
                    return null;

                if (!String.IsNullOrEmpty(baseSubdirectory) && Path.IsPathRooted(baseSubdirectory))
                    return Path.GetFullPath(baseSubdirectory);

                string result = StateControlCommon.GetDirectory(manager, baseDirectory);
                if (String.IsNullOrWhiteSpace(result))
                    return null;
                if (!String.IsNullOrEmpty(baseSubdirectory))
                    result = Path.Combine(result, baseSubdirectory);

                return Path.GetFullPath(result);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Lists names without extension from the top folder only, skips blank names and sorts with
        /// CurrentCultureIgnoreCase. ReloadComboBox and IsConfigListChanged both use it, so their
        /// item orders match. Callers check that the directory exists first.
        /// </summary>
        private List<string> GetConfigList(string dir)
        {
            List<string> result = new List<string>();
            foreach (string file in Directory.GetFiles(dir, "*.avhconfig", SearchOption.TopDirectoryOnly))
            {
                string n = Path.GetFileNameWithoutExtension(file);
                if (!String.IsNullOrWhiteSpace(n))
                    result.Add(n);
            }
            result.Sort(StringComparer.CurrentCultureIgnoreCase);
            return result;
        }

        /// <summary>
        /// Compares the files on disk with the combo items position by position to decide whether a
        /// rebuild is needed. An invalid state, no manager, disposal or design mode report no
        /// change, and a list never filled reports a change. A missing directory counts as a change
        /// only if items are shown. Items are compared case-sensitively, so a name that differs
        /// only in case also triggers a rebuild.
        /// </summary>
        private bool IsConfigListChanged()
        {
            if (!isValid || manager == null || IsDisposed || Disposing || DesignMode)
                return false;
            if (!isLoaded)
                return true;

            string baseDir = GetBaseDir();
            if (String.IsNullOrEmpty(baseDir) || !Directory.Exists(baseDir))
                return comboStates.Items.Count != 0;

            List<string> currentItems = GetConfigList(baseDir);
            if (currentItems.Count != comboStates.Items.Count)
                return true;

            for (int i = 0; i < currentItems.Count; i++)
                if (!currentItems[i].Equals(comboStates.Items[i]))
                    return true;

            return false;
        }

        /// <summary>
        /// Rebuilds the items from disk and restores the previous selection by name, ignoring case;
        /// if that name is gone, FindIndex gives -1 and the selection clears. A missing directory
        /// is valid only when CreateSubdirectory allows a save to create it. The selection change
        /// happens under suppressComboChange, so buttons are refreshed explicitly afterwards.
        /// </summary>
        private void ReloadComboBox()
        {
            if (IsDisposed || Disposing || DesignMode)
            {
                isValid = false;
                return;
            }

            string selectedName = comboStates.SelectedItem as string;

            comboStates.BeginUpdate();
            suppressComboChange = true;
            try
            {
                comboStates.Items.Clear();
                string baseDir = GetBaseDir();
                if (!String.IsNullOrEmpty(baseDir))
                {
                    if (Directory.Exists(baseDir))
                    {
                        List<string> items = GetConfigList(baseDir);
                        foreach (string n in items)
                            comboStates.Items.Add(n);
                        if (selectedName != null)
                            comboStates.SelectedIndex = items.FindIndex((item) => String.Equals(item, selectedName, StringComparison.OrdinalIgnoreCase));

                        isValid = true;
                    }
                    else
                        isValid = createSubdirectory;
                }
                else
                {
                    isValid = false;
                }
                UpdateButtons();
            }
            finally
            {
                comboStates.EndUpdate();
                suppressComboChange = false;
                // Set even when filling failed, so OnLoad and OnExternalStateChanged do not fill
                // again and the directory setters reload from now on.
                isLoaded = true;
            }
        }

        /// <summary>
        /// Load, Save and Delete need a valid directory and a selected item. Save As only needs a
        /// valid directory, since it asks for a new name. Each button is also gated by its enable
        /// flag.
        /// </summary>
        private void UpdateButtons()
        {
            if (IsDisposed || Disposing || DesignMode)
                return;

            bool validComboSelection = isValid && comboStates.Items.Count > 0 && comboStates.SelectedIndex >= 0;
            btLoad.Enabled = validComboSelection && enableLoading;
            btSave.Enabled = validComboSelection && enableSaving;
            btSaveAs.Enabled = isValid && enableSaving;
            btDelete.Enabled = validComboSelection && enableSaving;
        }

        /// <summary>
        /// Raises the change event only on a real difference, so setting the same file again raises
        /// nothing.
        /// </summary>
        private void SetLastFileName(string fileName)
        {
            fileName = (fileName ?? "").Trim();
            if (lastSetFileName != fileName)
            {
                lastSetFileName = fileName;
                OnLastSetConfigurationFileChanged();
            }
        }

        /// <summary>
        /// A user selection updates the buttons and, with AutoLoad and loading enabled, loads the
        /// selected file at once.
        /// </summary>
        private void comboStates_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (suppressComboChange)
                return;

            UpdateButtons();

            if (loadOnChange && enableLoading)
                if (comboStates.SelectedIndex > -1)
                    btLoad_Click(sender, EventArgs.Empty);
        }

        /// <summary>
        /// InContainer scopes to the parent, which is null if the box has no parent; any other
        /// range gives null.
        /// </summary>
        private Control GetContainerRange()
        {
            return range == StateControlRange.InContainer ? Parent : null;
        }

        /// <summary>
        /// A null container stands for the whole application and contains everything. Otherwise the
        /// loop walks up the parents of control, so a control does not count as parented by itself.
        /// </summary>
        private static bool IsControlParentedBy(Control control, Control container)
        {
            if (container == null)
                return true;

            while (control != null)
            {
                if (control.Parent == container)
                    return true;
                control = control.Parent;
            }
            return false;
        }

        /// <summary>
        /// Maps a file path to its list index. The file must end in .avhconfig and sit directly in
        /// the base directory, compared ignoring case. If the name is not listed, the list is
        /// rebuilt when the disk differs and searched again, so a file just created elsewhere is
        /// found. Returns -1 otherwise.
        /// </summary>
        private int FindIndexOfFile(string filePath)
        {
            if (String.IsNullOrEmpty(filePath) || !isValid)
                return -1;

            if (!String.Equals(Path.GetExtension(filePath), ".avhconfig", StringComparison.OrdinalIgnoreCase))
                return -1;

            string baseDir = GetBaseDir();
            if (String.IsNullOrEmpty(baseDir))
                return -1;

            string fileDir = Path.GetDirectoryName(filePath);
            if (!String.Equals(baseDir, fileDir, StringComparison.OrdinalIgnoreCase))
                return -1;

            string stateName = Path.GetFileNameWithoutExtension(filePath);
            for (int i = 0; i < comboStates.Items.Count; i++)
                if (String.Equals(comboStates.Items[i] as string, stateName, StringComparison.OrdinalIgnoreCase))
                    return i;

            if (IsConfigListChanged())
                ReloadComboBox();

            for (int i = 0; i < comboStates.Items.Count; i++)
                if (String.Equals(comboStates.Items[i] as string, stateName, StringComparison.OrdinalIgnoreCase))
                    return i;

            return -1;
        }

        /// <summary>
        /// Handles a load or save reported by the manager. If the event's container is this box's
        /// scope or encloses it, the file is looked up in the list. If it lies inside this box's
        /// scope, only part of the scope changed, so the selection clears; other scopes are
        /// ignored. A save with no matching entry changes nothing, while a load with none clears
        /// the selection and the last file. For example, a global box hearing that one panel was
        /// loaded gets -1 and clears.
        /// </summary>
        private void OnExternalStateChanged(string fileName, Control container, bool saved)
        {
            // Events caused by this box's own load or save are skipped, because the button handler
            // reports those itself.
            if (isChangingState || IsDisposed || Disposing)
                return;

            // The list may never have been filled if the event arrives before OnLoad.
            if (!isLoaded)
                ReloadComboBox();

            if (!isValid)
                return;

            int newIndex;
            Control rangeContainer = GetContainerRange();
            if (rangeContainer == container || IsControlParentedBy(rangeContainer, container))
                newIndex = FindIndexOfFile(fileName);
            else if (IsControlParentedBy(container, rangeContainer))
                newIndex = -1;
            else
                return;

            if (newIndex < 0 && saved)
                return;

            // The selection is set under suppressComboChange, so an external load does not trigger
            // AutoLoad again.
            if (comboStates.SelectedIndex != newIndex)
            {
                suppressComboChange = true;
                try
                {
                    comboStates.SelectedIndex = newIndex;
                    UpdateButtons();
                }
                finally
                {
                    suppressComboChange = false;
                }
            }

            if (newIndex >= 0)
            {
                SetLastFileName(fileName);
                if (saved)
                    OnStateSaved(fileName);
                else
                    OnStateLoaded(fileName);
            }
            else
            {
                SetLastFileName("");
            }
        }

        void manager_StateSaved(string fileName, Control container)
        {
            OnExternalStateChanged(fileName, container, true);
        }

        void manager_StateLoaded(string fileName, Control container)
        {
            OnExternalStateChanged(fileName, container, false);
        }

        /// <summary>
        /// Opening the drop-down rescans the directory, so files added or removed elsewhere show
        /// up.
        /// </summary>
        private void comboStates_DropDown(object sender, EventArgs e)
        {
            if (IsConfigListChanged())
                ReloadComboBox();
        }

        /// <summary>
        /// Loads the selected name from the base directory into the configured scope. On any
        /// exception the message is shown and the list is reloaded, since the file may be gone.
        /// Only on success are the last file and StateLoaded updated.
        /// </summary>
        private void btLoad_Click(object sender, EventArgs e)
        {
            if (!isValid || !enableLoading)
                return;

            string stateName = comboStates.SelectedItem as string;
            if (String.IsNullOrEmpty(stateName) || manager == null)
                return;

            string filePath;
            try
            {
                string dir = GetBaseDir();
                if (String.IsNullOrEmpty(dir))
                    return;

                filePath = Path.Combine(dir, stateName + ".avhconfig");
                isChangingState = true;
                try
                {
                    manager.LoadState(filePath, GetContainerRange());
                }
                finally
                {
                    isChangingState = false;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(TopLevelControl, ex.Message, Translator.Tr("Load failed"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                ReloadComboBox();
                return;
            }
            SetLastFileName(filePath);
            OnStateLoaded(filePath);
        }

        /// <summary>
        /// Overwrites the selected configuration, asking first only if PromptBeforeSave is set and
        /// the file exists. The directory goes to EnsureDirectoryExists with CreateSubdirectory
        /// before saving, because isValid can be true for a directory that does not exist yet.
        /// </summary>
        private void btSave_Click(object sender, EventArgs e)
        {
            if (!isValid || !enableSaving)
                return;

            string stateName = comboStates.SelectedItem as string;
            if (String.IsNullOrEmpty(stateName) || manager == null)
                return;

            string filePath;
            try
            {
                string dir = GetBaseDir();
                if (String.IsNullOrEmpty(dir))
                    return;

                filePath = Path.Combine(dir, stateName + ".avhconfig");
                if (confirmSave && File.Exists(filePath))
                {
                    DialogResult dr = MessageBox.Show(
                        TopLevelControl,
                        Translator.Tr("Are you sure you want to overwrite stored configuration?"),
                        Translator.Tr("Save"),
                        MessageBoxButtons.YesNo,
                        MessageBoxIcon.Warning);
                    if (dr != DialogResult.Yes)
                        return;
                }

                StateControlCommon.EnsureDirectoryExists(dir, createSubdirectory);
                isChangingState = true;
                try
                {
                    manager.SaveState(filePath, GetContainerRange());
                }
                finally
                {
                    isChangingState = false;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(TopLevelControl, ex.Message, Translator.Tr("Save failed"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                ReloadComboBox();
                return;
            }
            SetLastFileName(filePath);
            OnStateSaved(filePath);
        }

        /// <summary>
        /// Asks for a new name through the dialog and confirms any overwrite before saving. It then
        /// reloads so the new file appears and selects it without triggering AutoLoad. Buttons are
        /// refreshed afterwards, because the selection was made while change handling was
        /// suppressed.
        /// </summary>
        private void btSaveAs_Click(object sender, EventArgs e)
        {
            if (!isValid || manager == null || !enableSaving)
                return;
            
            string stateName, filePath;
            try
            {
                string dir = GetBaseDir();
                if (String.IsNullOrEmpty(dir))
                    return;

                using (StateControlBoxNameDialog dialog = new StateControlBoxNameDialog(hmiServiceProvider))
                {
                    if (dialog.ShowDialog(TopLevelControl) != DialogResult.OK)
                        return;

                    stateName = dialog.Value;
                }

                filePath = Path.Combine(dir, stateName + ".avhconfig");
                if (File.Exists(filePath))
                {
                    DialogResult dr = MessageBox.Show(
                        TopLevelControl,
                        Translator.Tr("Configuration with specified name already exists.\r\n\r\nDo you want to overwrite specified configuration?"),
                        Translator.Tr("Configuration exists"),
                        MessageBoxButtons.YesNo,
                        MessageBoxIcon.Warning);
                    if (dr != DialogResult.Yes)
                        return;
                }

                StateControlCommon.EnsureDirectoryExists(dir, createSubdirectory);
                isChangingState = true;
                try
                {
                    manager.SaveState(filePath, GetContainerRange());
                }
                finally
                {
                    isChangingState = false;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(TopLevelControl, ex.Message, Translator.Tr("Save failed"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                ReloadComboBox();
                return;
            }
            SetLastFileName(filePath);
            ReloadComboBox();

            suppressComboChange = true;
            try
            {
                comboStates.SelectedItem = stateName;
            }
            finally
            {
                suppressComboChange = false;
            }
            UpdateButtons();
            OnStateSaved(filePath);
        }

        /// <summary>
        /// Deletes the selected file after confirmation. A file that is already gone just refreshes
        /// the list, and a cancel returns without reloading. A deletion or a failure both end in a
        /// reload, so the removed or missing entry leaves the list.
        /// </summary>
        private void btDelete_Click(object sender, EventArgs e)
        {
            if (!isValid || !enableSaving)
                return;

            string stateName = comboStates.SelectedItem as string;
            if (String.IsNullOrEmpty(stateName) || manager == null)
                return;

            try
            {
                string dir = GetBaseDir();
                if (String.IsNullOrEmpty(dir))
                    return;

                string filePath = Path.Combine(dir, stateName + ".avhconfig");
                if (!File.Exists(filePath))
                {
                    ReloadComboBox();
                    return;
                }

                DialogResult dr = MessageBox.Show(
                    TopLevelControl,
                    String.Format(Translator.Tr("Are you sure you want to remove configuration \"{0}\"?"), stateName),
                    Translator.Tr("Remove configuration"),
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Warning);
                if (dr != DialogResult.Yes)
                    return;

                File.Delete(filePath);
            }
            catch (Exception ex)
            {
                MessageBox.Show(TopLevelControl, ex.Message, Translator.Tr("Remove failed"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            ReloadComboBox();
        }

        /// <summary>
        /// Values assigned from outside are dropped, so the minimum stays at what the constructor
        /// set and the designer never serializes it.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Size MinimumSize
        {
            get
            {
                return base.MinimumSize;
            }
            set
            {
            }
        }

        /// <summary>
        /// Hidden from both property browsers; getting and setting pass straight to the base
        /// control.
        /// </summary>
        [Browsable(false)]
        [HMIBrowsable(false)]
        public override bool AutoSize
        {
            get
            {
                return base.AutoSize;
            }
            set
            {
                base.AutoSize = value;
            }
        }

        /// <summary>
        /// Hidden from both property browsers; handlers are attached to the base Scroll event
        /// unchanged.
        /// </summary>
        [Browsable(false)]
        [HMIBrowsable(false)]
        public new event ScrollEventHandler Scroll
        {
            add { base.Scroll += value; }
            remove { base.Scroll -= value; }
        }

        /// <summary>
        /// The combo height follows the font and the button size derives from it, so height, layout
        /// and icons are all recomputed.
        /// </summary>
        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);

            UpdateHeight();
            PerformLayout();
            LoadButtonImages();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// OnLayout replaces the positions and sizes set here. The styles, tab order, tooltip
        /// delays and event wiring remain in effect.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.comboStates = new System.Windows.Forms.ComboBox();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.btDelete = new System.Windows.Forms.Button();
            this.btSaveAs = new System.Windows.Forms.Button();
            this.btSave = new System.Windows.Forms.Button();
            this.btLoad = new System.Windows.Forms.Button();
            this.SuspendLayout();

            this.comboStates.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboStates.FormattingEnabled = true;
            this.comboStates.Location = new System.Drawing.Point(3, 6);
            this.comboStates.Name = "comboStates";
            this.comboStates.Size = new System.Drawing.Size(176, 21);
            this.comboStates.TabIndex = 0;

            this.comboStates.DropDown += new System.EventHandler(this.comboStates_DropDown);
            this.comboStates.SelectedIndexChanged += new System.EventHandler(this.comboStates_SelectedIndexChanged);

            this.toolTip.AutoPopDelay = 5000;
            this.toolTip.InitialDelay = 250;
            this.toolTip.ReshowDelay = 100;

            this.btDelete.Location = new System.Drawing.Point(254, 4);
            this.btDelete.Name = "btDelete";
            this.btDelete.Size = new System.Drawing.Size(23, 23);
            this.btDelete.TabIndex = 4;
            this.btDelete.UseVisualStyleBackColor = true;

            this.btDelete.Click += new System.EventHandler(this.btDelete_Click);

            this.btSaveAs.Location = new System.Drawing.Point(231, 4);
            this.btSaveAs.Name = "btSaveAs";
            this.btSaveAs.Size = new System.Drawing.Size(23, 23);
            this.btSaveAs.TabIndex = 3;
            this.btSaveAs.UseVisualStyleBackColor = true;

            this.btSaveAs.Click += new System.EventHandler(this.btSaveAs_Click);

            this.btSave.Location = new System.Drawing.Point(208, 5);
            this.btSave.Name = "btSave";
            this.btSave.Size = new System.Drawing.Size(23, 23);
            this.btSave.TabIndex = 2;
            this.btSave.UseVisualStyleBackColor = true;

            this.btSave.Click += new System.EventHandler(this.btSave_Click);

            this.btLoad.Location = new System.Drawing.Point(185, 5);
            this.btLoad.Name = "btLoad";
            this.btLoad.Size = new System.Drawing.Size(23, 23);
            this.btLoad.TabIndex = 1;
            this.btLoad.UseVisualStyleBackColor = true;

            this.btLoad.Click += new System.EventHandler(this.btLoad_Click);

            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btDelete);
            this.Controls.Add(this.btSaveAs);
            this.Controls.Add(this.btSave);
            this.Controls.Add(this.btLoad);
            this.Controls.Add(this.comboStates);
            this.Name = "StateControlBox";
            this.Size = new System.Drawing.Size(280, 26);
            this.ResumeLayout(false);
        }
    }
}
