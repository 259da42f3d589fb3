using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.ComponentModel;
using ZENLEVIO.Common;

namespace WelreVio
{
    /// <summary>
    /// Settings form.
    /// </summary>
    public partial class SettingsForm : Form, ITranslatableControl
    {
        #region Private classes

        /// <summary>
        /// A structure that binds a control with a setting value.
        /// </summary>
        private class SettingControlBinding
        {
            /// <summary>
            /// Descriptor of a property of the object that is associated to the control.
            /// </summary>
            public PropertyInfo PropertyInfo;
            /// <summary>
            /// A settings instance that owns the property.
            /// </summary>
            public object SettingsObject;
            /// <summary>
            /// The associated settings control.
            /// </summary>
            public Control Control;
            /// <summary>
            /// Setting tooltip.
            /// </summary>
            public string ToolTip;
            /// <summary>
            /// true if the setting is execution-sensitive.
            /// </summary>
            public bool IsExecutionSensitive
            {
                get
                {
                    // Evaluated on each access by reflection, with no caching.
                    return Attribute.GetCustomAttributes(PropertyInfo).Any(a => a is ExecutionSensitiveSettingAttribute);
                }
            }
        }
        /// <summary>
        /// Description of a settings section.
        /// </summary>
        private class SectionDesc
        {
            /// <summary>
            /// Settings group name (displayed in tree view)
            /// </summary>
            public readonly string Name;
            /// <summary>
            /// List of <see cref="System.Windows.Forms.GroupBox"/> instances placed in the section panel.
            /// </summary>
            public readonly List<GroupBox> GroupBoxes = new List<GroupBox>();
            /// <summary>
            /// List of controls associated with the section.
            /// </summary>
            public readonly List<SettingControlBinding> Settings = new List<SettingControlBinding>();

            public SectionDesc(string name)
            {
                Name = name;
            }
        }

        #endregion

        #region Private fields

        /// <summary>
        /// Settings.
        /// </summary>
        private readonly DRAMEVANSettings settings;
        /// <summary>
        /// Sections descriptions.
        /// </summary>
        private readonly List<SectionDesc> sections = new List<SectionDesc>();
        /// <summary>
        /// Currently active section name.
        /// </summary>
        private string activeSectionName = string.Empty;
        /// <summary>
        /// Indicates that the settings window should be reset (e.g. children controls should be regenerated) after end of update.
        /// </summary>
        private bool postponedWindowReset;
        /// <summary>
        /// Indicates that the controls are being updated by the SettingsForm class.
        /// </summary>
        private bool updatingControls;
        /// <summary>
        /// Indicates that some source of data associated with the dialog is being updated
        /// so that the dialog needs to refresh itself to reflect the change.
        /// </summary>
        private int updateLevel;
        /// <summary>
        /// Indicates whether the dialog should be shown in "execution-sensitive" mode.
        /// </summary>
        private bool executionSensitiveOptionsEnabled = true;

        #endregion

        #region Private properties

        /// <summary>
        /// Indicates whether the dialog should be shown in "execution-sensitive" mode.
        /// </summary>
        public bool ExecutionSensitiveOptionsEnabled
        {
            get
            {
                return this.executionSensitiveOptionsEnabled;
            }
            set
            {
                if (this.executionSensitiveOptionsEnabled != value)
                {
                    this.executionSensitiveOptionsEnabled = value;
                    
                    this.OnExecutionSensitiveOptionsEnabledChanged();
                }
            }
        }

        /// <summary>
        /// A view at the list of setting bindings.
        /// </summary>
        private IEnumerable<SettingControlBinding> SettingBindings
        {
            get
            {
                return this.sections.SelectMany(section => section.Settings);
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SettingsForm"/> class.
        /// </summary>
        /// <param name="activeSection">Name of currently selected sections.</param>
        public SettingsForm(string activeSection)
        {
            this.InitializeComponent();
            Translator.RegisterTranslation(this);
            this.EnsureWindowInScreen();
            this.settings = DRAMEVANSettings.Instance;
            this.ResetSettingsWindow();
            this.SelectSection(activeSection);
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Toggling Enabled can reach change handlers and rebuilds; bracketing with an update
        /// postpones any rebuild until the loop over bindings ends.
        /// </summary>
        private void OnExecutionSensitiveOptionsEnabledChanged()
        {
            this.BeginUpdate();

            try
            {
                foreach (var binding in this.SettingBindings)
                {
                    if (binding.IsExecutionSensitive)
                    {
                        // Only the Enabled state is switched; controls already disabled by edition
                        // are turned on again here when the option is enabled.
                        binding.Control.Enabled = this.ExecutionSensitiveOptionsEnabled;
                    }
                }
            }
            finally
            {
                this.EndUpdate();
            }
        }

        /// <summary>
        /// Ensures that the window fits to the screen.
        /// </summary>
        private void EnsureWindowInScreen()
        {
            this.SuspendLayout();

            // Only when the screen is smaller than the minimum size is the minimum lowered, to at
            // most three quarters of the working area, so the form can still shrink to fit. For
            // example, a 600-pixel-wide work area gives a minimum width of no more than 450.
            if (Screen.PrimaryScreen.WorkingArea.Width < this.MinimumSize.Width ||
                Screen.PrimaryScreen.WorkingArea.Height < this.MinimumSize.Height)
            {
                this.MinimumSize = new System.Drawing.Size(
                    (int)Math.Min(this.Width, Screen.PrimaryScreen.WorkingArea.Width * 0.75f),
                    (int)Math.Min(this.Height, Screen.PrimaryScreen.WorkingArea.Height * 0.75f));
            }

            // The size is then capped at the working area; the minimum set above never exceeds it,
            // so the cap cannot be undone by MinimumSize.
            this.Width = Math.Min(this.Width, Screen.PrimaryScreen.WorkingArea.Width);
            this.Height = Math.Min(this.Height, Screen.PrimaryScreen.WorkingArea.Height);

            this.ResumeLayout(true);
        }

        /// <summary>
        /// Fills the settings window with controls reflecting editable properties of the settings instance.
        /// </summary>
        private void ResetSettingsWindow()
        {
            // While an update is open the rebuild is only recorded, so controls are not torn down
            // under a loop that is still walking the bindings; EndUpdate runs it once the
            // outermost update closes.
            if (this.updateLevel > 0)
            {
                this.postponedWindowReset = true;
                return;
            }

            // Setting controls from settings below raises their change events; this flag makes
            // settingControl_Change ignore them, so the rebuild does not mark the dialog as
            // changed.
            this.updatingControls = true;

            // Remove all controls from the settings window
            this.sectionsTree.Nodes.Clear();
            this.currentSettingsPanel.Controls.Clear();

            // Dispose of all controls, which are not shown in the dialog currently. 
            foreach (var section in this.sections)
            {
                foreach (SettingControlBinding setting in section.Settings)
                {
                    if (setting.Control != null)
                    {
                        setting.Control.Dispose();
                    }
                }
            }

            // Remove all descriptions
            this.sections.Clear();

            if (this.settings != null)
            {
                // Fill the settings window with controls
                this.AddSettings(this.settings);

                // Fill the tree with settings sections
                foreach (var section in this.sections)
                {
                    this.sectionsTree.Nodes.Add(new TreeNode(Translator.Tr(section.Name)) { Tag = section });
                }

                // Fill the controls with setting values
                foreach (SettingControlBinding setting in this.SettingBindings)
                {
                    // Values are pushed only after every section is built, so bindings that share
                    // one property all start from the same stored value.
                    this.SetControlValue(setting.Control, setting.PropertyInfo.GetValue(setting.SettingsObject, null));

                    if (!this.ExecutionSensitiveOptionsEnabled && setting.IsExecutionSensitive)
                    {
                        setting.Control.Enabled = false;
                    }
                }

                // Align all controls to have edit boxes aligned
                AlignControls();

                // Select a section after reset
                SelectSection(this.activeSectionName);
            }

            // A freshly built window shows stored values, so there is nothing to apply until a
            // control is edited.
            this.applyButton.Enabled = false;

            this.updatingControls = false;
        }

        /// <summary>
        /// Aligns all editor controls.
        /// </summary>
        private void AlignControls()
        {
            foreach (var section in this.sections)
            {
                // Width is computed per section, so edit boxes line up within a section but not
                // across sections; a section with no ISettingsControl keeps width 0 and changes
                // nothing.
                int width = 0;
                
                foreach (SettingControlBinding setting in section.Settings)
                {
                    if (setting.Control is ISettingsControl && ((ISettingsControl)setting.Control).LabelColumnWidth > width)
                    {
                        width = ((ISettingsControl)setting.Control).LabelColumnWidth;
                    }
                }

                foreach (SettingControlBinding setting in section.Settings)
                {
                    if (setting.Control is ISettingsControl)
                    {
                        ((ISettingsControl)setting.Control).LabelColumnWidth = width;
                    }
                }
            }
        }

        /// <summary>
        /// Selects given section of the settings window.
        /// </summary>
        /// <param name="sectionName">Section name.</param>
        private void SelectSection(string sectionName)
        {
            this.activeSectionName = sectionName;

            if (this.sectionsTree.Nodes.Count > 0)
            {
                if (!string.IsNullOrEmpty(sectionName))
                {
                    foreach (TreeNode node in this.sectionsTree.Nodes)
                    {
                        // Node text is the translated section name, so the match is against
                        // translated text.
                        if (node.Text == sectionName)
                        {
                            this.sectionsTree.SelectedNode = node;
                            return;
                        }
                    }
                }

                // An empty name or one not found falls back to the first section; the name is kept
                // even so, and reused after the next rebuild.
                this.sectionsTree.SelectedNode = this.sectionsTree.Nodes[0];
            }
        }

        /// <summary>
        /// Appends a setting control to the settings window.
        /// </summary>
        /// <param name="setting">Setting instance.</param>
        /// <param name="propertyInfo">Reflection information about the property.</param>
        /// <param name="controlAttr">Control settings.</param>
        private void AddSettingsControl(object setting, PropertyInfo propertyInfo, SettingsControlAttribute controlAttr)
        {
            Control control = (Control)controlAttr.ControlType.GetConstructor(Type.EmptyTypes).Invoke(null);
            control.Padding = new Padding(3);
            control.Text = Translator.Tr(controlAttr.Name);
            control.AutoSize = true;
            
            // Bind the displayed property with the corresponding control

            SettingControlBinding binding = new SettingControlBinding();
            binding.PropertyInfo = propertyInfo;
            binding.SettingsObject = setting;
            binding.ToolTip = controlAttr.ToolTip;
            binding.Control = control;

            control.Tag = binding;

            if (control is ButtonedSettingControl && controlAttr is ButtonedSettingsControlAttribute)
            {
                ButtonedSettingControl buttonedControl = control as ButtonedSettingControl;
                ButtonedSettingsControlAttribute buttonedControlAttr = controlAttr as ButtonedSettingsControlAttribute;

                buttonedControl.ButtonCaption = Translator.Tr(buttonedControlAttr.ButtonCaption);
                
                if (!string.IsNullOrEmpty(buttonedControlAttr.ClickHandlerName))
                {
                    // The handler is looked up as a public field of type EventHandler on the
                    // settings object; a missing name or a field of another type is ignored and
                    // the button gets no handler.
                    FieldInfo clickHandlerField = setting.GetType().GetField(buttonedControlAttr.ClickHandlerName);

                    if (clickHandlerField != null && clickHandlerField.FieldType == typeof(EventHandler))
                    {
                        buttonedControl.ButtonClicked += (EventHandler)clickHandlerField.GetValue(setting);
                    }
                }
            }

            // Display a notification if the setting is not available in the current DRAMEVAN Studio edition.
            var editionName = "OpenCV";
            // The edition is fixed here; a setting is disabled when its DisabledEditions flags
            // include OpenCV, for example a mask of Smart | OpenCV = 10 gives 10 & 8 = 8, which is
            // non-zero.
            var edition = SettingExclusion.OpenCV;
            if ((controlAttr.DisabledEditions & edition) != 0)
            {
                control.Enabled = false;
                control.Text += " " + Translator.Tr("(Disabled in {0} edition)", editionName);
            }

            // Initialize editor controls
            foreach (SettingsControlPropertyAttribute attr in propertyInfo.GetCustomAttributes().OfType<SettingsControlPropertyAttribute>())
            {
                PropertyInfo editorPropertyInfo = control.GetType().GetProperty(attr.PropertyName);
                // A value is assigned only when the editor has the named property and the property
                // type accepts the value's type; anything else is skipped silently.
                if (editorPropertyInfo != null && editorPropertyInfo.PropertyType.IsAssignableFrom(attr.PropertyValue.GetType()))
                    editorPropertyInfo.SetValue(control, attr.PropertyValue, null);
            }

            // Register events
            if (control.Enabled)
            {
                if (control is ISettingsControl)
                    ((ISettingsControl)control).ValueChanged += this.settingControl_Change;
                else
                    control.Click += this.settingControl_Change;
            }

            // Get the right section item to which the control belongs

            SectionDesc sectionDesc = this.sections.Find(s => s.Name == controlAttr.Section);
            
            if (sectionDesc == null)
            {
                this.sections.Add(sectionDesc = new SectionDesc(controlAttr.Section));
            }

            sectionDesc.Settings.Add(binding);

            // Get the right group box for the control

            GroupBox groupBox = sectionDesc.GroupBoxes.Find(g => g.Name == controlAttr.Group);

            if (groupBox == null)
            {
                groupBox = new GroupBox
                {
                    Name = controlAttr.Group,
                    Text = Translator.Tr(controlAttr.Group),
                    AutoSize = true,
                    Dock = DockStyle.Top,
                    Padding = new Padding(5)
                };

                FlowLayoutPanel controlsHolder = new FlowLayoutPanel
                {
                    FlowDirection = FlowDirection.TopDown,
                    AutoSize = true,
                    Padding = new Padding(0, 0, 0, 5),
                    Dock = DockStyle.Fill
                };

                groupBox.Controls.Add(controlsHolder);

                // The "General" group is always placed at the bottom of the section
                if (controlAttr.Group == "General")
                {
                    sectionDesc.GroupBoxes.Add(groupBox);
                }
                else
                {
                    // Every other group is inserted at the front, so non-General groups appear in
                    // reverse order of discovery. With Dock = Top the last added control docks
                    // topmost, so list order and screen order are inverted.
                    sectionDesc.GroupBoxes.Insert(0, groupBox);
                }
            }

            // Controls go into the FlowLayoutPanel that is always the group box's first child,
            // added when the box is created.
            groupBox.Controls[0].Controls.Add(control);
        }

        /// <summary>
        /// Adds mutable settings generation from a specified settings class instance.
        /// </summary>
        /// <param name="setting">Settings class instance.</param>
        private void AddSettings(object setting)
        {
            // Properties marked with DebugSettingAttribute are skipped entirely, including nested
            // containers; containers recurse so their properties appear alongside top-level ones.
            foreach (PropertyInfo propertyInfo in setting.GetType().GetProperties())
            {
                DebugSettingAttribute debugAttr = propertyInfo.GetCustomAttribute<DebugSettingAttribute>();
                if (debugAttr != null)
                    continue;

                ModifiableSettingsContainer modContainerAttr = propertyInfo.PropertyType.GetCustomAttribute(typeof(ModifiableSettingsContainer)) as ModifiableSettingsContainer;
                if (modContainerAttr != null) // a container of editable settings
                {
                    // A null container value would make the recursive call fail on GetType.
                    AddSettings(propertyInfo.GetValue(setting, null));
                }
                else
                {
                    IEnumerable<Attribute> customAttrs = propertyInfo.GetCustomAttributes();

                    foreach (Attribute customAttr in customAttrs)
                    {
                        SettingsControlAttribute controlAttr = customAttr as SettingsControlAttribute;
                        if (controlAttr != null)
                        {
                            this.AddSettingsControl(setting, propertyInfo, controlAttr);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Callback for a setting control state (or value) change.
        /// </summary>
        /// <param name="sender">Setting control instance.</param>
        /// <param name="e">Ignored.</param>
        private void settingControl_Change(object sender, EventArgs e)
        {
            if (this.updatingControls)
                return;

            Control control = sender as Control;
            if (control == null)
                return;

            SettingControlBinding binding = control.Tag as SettingControlBinding;
            if (binding == null)
                return;

            // Enable / disable the Apply button
            bool hasChanges = false;

            // Copying the value into sibling controls raises their own change events; the flag
            // stops those from re-entering this handler recursively.
            this.updatingControls = true;
            try
            {
                foreach (SettingControlBinding s in this.SettingBindings)
                {
                    // Disabled controls are skipped here and in UpdateSettings, so options locked
                    // by edition or running state never count as changes and are never written.
                    if (s.Control.Enabled)
                    {
                        // The same property can be shown by several controls; the edited one is
                        // copied into the others so they never disagree when UpdateSettings writes
                        // them back in turn.
                        if (s != binding && s.PropertyInfo == binding.PropertyInfo && s.SettingsObject == binding.SettingsObject)
                        {
                            this.SetControlValue(s.Control, this.GetControlValue(binding.Control));
                        }
                        // Apply stays enabled if any enabled control differs from its stored
                        // value, not just the one just edited, so undoing one edit keeps Apply on
                        // while others remain.
                        if (!CheckValuesEqual(s.PropertyInfo.GetValue(s.SettingsObject, null), this.GetControlValue(s.Control)))
                            hasChanges = true;
                    }
                }
            }
            finally
            {
                this.updatingControls = false;
            }

            this.applyButton.Enabled = hasChanges;
        }

        /// <summary>
        /// Callback for node selection in sections tree.
        /// </summary>
        /// <param name="sender">Sections tree control.</param>
        /// <param name="e">Selection event args.</param>
        private void sectionsTree_AfterSelect(object sender, TreeViewEventArgs e)
        {
            this.currentSettingsPanel.SuspendLayout();
            this.currentSettingsPanel.Controls.Clear();

            // Clear tooltips
            settingsToolTip.RemoveAll();

            // Populate current settings panel with controls related to the settings
            SectionDesc sectionDesc = this.sectionsTree.SelectedNode.Tag as SectionDesc;
            if (sectionDesc != null)
            {
                foreach (GroupBox groupBox in sectionDesc.GroupBoxes)
                {
                    this.currentSettingsPanel.Controls.Add(groupBox);
                }

                foreach (SettingControlBinding binding in sectionDesc.Settings)
                {
                    if (!string.IsNullOrEmpty(binding.ToolTip))
                    {
                        // Setup control tooltip
                        if (binding.Control is ISettingsControl)
                        {
                            ((ISettingsControl)binding.Control).SetToolTip(settingsToolTip, binding.ToolTip);
                        }
                        else
                        {
                            settingsToolTip.SetToolTip(binding.Control, binding.ToolTip);
                        }
                    }
                }
            }

            this.currentSettingsPanel.ResumeLayout();
        }

        /// <summary>
        /// Retrieves the value from settings control.
        /// </summary>
        /// <param name="control">Control.</param>
        /// <returns>Control value.</returns>
        private object GetControlValue(Control control)
        {
            if (control == null)
            {
                throw new ArgumentNullException("control");
            }
            else if (control is CheckBox)
            {
                return ((CheckBox)control).Checked;
            }
            else if (control is ISettingsControl)
            {
                return ((ISettingsControl)control).Value;
            }
            else
            {
                throw new NotSupportedException(String.Format("Control of type \"{0}\" is not supported for settings dialog.", control.GetType()));
            }
        }

        /// <summary>
        /// Sets the value in settings control.
        /// </summary>
        /// <param name="control">Control.</param>
        /// <param name="value">Value.</param>
        private void SetControlValue(Control control, object value)
        {
            if (control == null)
            {
                throw new ArgumentNullException("control");
            }
            else if (control is CheckBox && value is bool)
            {
                var checkBox = (CheckBox)control;
                
                // Assigning only on a real difference avoids raising change events for values that
                // did not change.
                if (checkBox.Checked != (bool)value)
                {
                    checkBox.Checked = (bool)value;
                }

                return;
            }
            else if (control is ISettingsControl)
            {
                if (!CheckValuesEqual(((ISettingsControl)control).Value, value))
                {
                    ((ISettingsControl)control).Value = value;
                }

                return;
            }
            else
            {
                throw new NotSupportedException(String.Format("Control of type \"{0}\" is not supported for settings dialog.", control.GetType()));
            }
        }

        /// <summary>
        /// Begins an update of data presented in the dialog.
        /// "Update" in this context means that the dialog should be ignoring any change events for a while.
        /// </summary>
        private void BeginUpdate()
        {
            this.updateLevel++;
        }

        /// <summary>
        /// Ends an update of data presented in the dialog.
        /// </summary>
        private void EndUpdate()
        {
            // Nested Begin/EndUpdate pairs only count down; the postponed reset runs when the
            // count reaches zero. Clamping to zero keeps an extra EndUpdate from leaving the
            // counter negative, which would otherwise let ResetSettingsWindow run in the middle of
            // a later update.
            if (--this.updateLevel <= 0)
            {
                this.updateLevel = 0;

                if (this.postponedWindowReset)
                {
                    this.postponedWindowReset = false;
                    this.ResetSettingsWindow();
                }
            }
        }

        /// <summary>
        /// Updates settings with values from the dialog.
        /// </summary>
        private void UpdateSettings()
        {
            this.BeginUpdate();
            try
            {
                foreach (SettingControlBinding binding in this.SettingBindings.Where(b => b.Control != null && b.Control.Enabled))
                {
                    binding.PropertyInfo.SetValue(binding.SettingsObject, this.GetControlValue(binding.Control), null);
                }
            }
            finally
            {
                this.EndUpdate();
            }
        }

        /// <summary>
        /// Compares the values taking care of null values.
        /// </summary>
        /// <param name="a">The first value.</param>
        /// <param name="b">The second value.</param>
        /// <returns>The comparison result</returns>
        private static bool CheckValuesEqual(object a, object b)
        {
            // Reference equality covers two nulls and the same boxed instance; otherwise Equals
            // compares values, so two boxed equal values match.
            if (a == b)
                return true;

            if (a == null || b == null)
                return false;

            return a.Equals(b);
        }

		/// <summary>
		/// Callback for changing settings and closing the dialog.
		/// </summary>
		/// <param name="sender">Control which raised the event.</param>
		/// <param name="e">Event args.</param>
		private void apply_Ok_Click(object sender, EventArgs e)
        {
            this.UpdateSettings();

            this.applyButton.Enabled = false;
            this.okButton.Focus();

            // Values are written into the settings object first, then persisted, so a save always
            // reflects what the dialog just applied.
            DRAMEVANSettings.Save();
        }

        /// <summary>
        /// Callback for saving the last displayed settings section.
        /// </summary>
        /// <param name="sender">The senber.</param>
        /// <param name="e">Event args.</param>
        private void SettingsForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // SelectedNode is null when no section exists, which would throw here.
            this.settings.LastSettingsSection = this.sectionsTree.SelectedNode.Text;
            Translator.UnregisterTranslation(this);
        }

        /// <summary>
        /// Callback for reseting the current section of settings dialog.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">Event args.</param>
        private void resetButton_Click(object sender, EventArgs e)
        {
            if (this.ResetRequested != null)
            {
                this.ResetRequested(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// The event raised when window reset process is initiated by the user.
        /// </summary>
        public event EventHandler ResetRequested;

        /// <summary>
        /// Processes the "Enter" and "Escape" key in the window.
        /// </summary>
        /// <param name="msg">The processed message.</param>
        /// <param name="keyData">The key in the message.</param>
        /// <returns>true if the key has been processed</returns>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            switch (keyData)
            {
            case Keys.Enter:
                // Enter applies the dialog values and closes without saving to storage, unlike OK,
                // which also calls Save.
                this.UpdateSettings();
                this.Close();
                return true;

            // Escape closes without writing any control values back.
            case Keys.Escape:
                this.Close();
                return true;
            }

            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Retranslates the dialog content.
        /// </summary>
        public void Retranslate()
        {
            this.Text = Translator.Tr("Settings");
            this.okButton.Text = Translator.Tr("OK");
            this.cancelButton.Text = Translator.Tr("Cancel");
            this.applyButton.Text = Translator.Tr("Apply");
            this.resetButton.Text = Translator.Tr("Reset Environment");

            this.ResetSettingsWindow();
        }

        /// <summary>
        /// Callback for changing the background color of the section tree when
        /// a global color scheme is changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">Event args.</param>
        private void SettingsForm_SystemColorsChanged(object sender, EventArgs e)
        {
            this.sectionsTree.BackColor = System.Drawing.SystemColors.Window;
        }

        /// <summary>
        /// Opens the help webpage on help button or F1 pressed.
        /// </summary>
        /// <param name="sender">Ignored.</param>
        /// <param name="hlpevent">Event args.</param>
        private void SettingsForm_HelpRequested(object sender, EventArgs hlpevent)
        {
            TallaRoHelp.Show("getting_started/Settings.html");

            // The same handler serves F1 and the help button; only the help-button event carries
            // CancelEventArgs, and cancelling it stops the default help-cursor mode.
            var cancelArgs = hlpevent as CancelEventArgs;

            if (cancelArgs != null)
                cancelArgs.Cancel = true;
        }
        #endregion
    }
}
