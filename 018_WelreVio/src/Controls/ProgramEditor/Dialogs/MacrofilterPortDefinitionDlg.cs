/*
 * Edits one macrofilter port (an input, output, diagnostic output or register) by collecting its
 * name, data type, optional numeric range, tooltip and default or initial value. For registers of
 * VariantStep macrofilters it also collects the variants that set the register. The constructor
 * picks which panels show for the port type, and internal and public members let the caller seed
 * the type and default value and read back DataType, PortName, Tooltip, DefaultValue,
 * DefaultSourceInput and VariantsModifingRegister. Each type change goes through
 * TypeComboBox_TypeChanged into currentType, which drives the range editor, the inputs offered as
 * default sources and the constant-value editor. Range checkboxes and spinners are folded back
 * into a type string by GeneratePinDataFromDialog, and plugin attributes gathered on portClone
 * reach a real port only through ApplyAttributestoPort.
 */
using AVSSettings = WelreVio.DRAMEVANSettings;
namespace WelreVio.Controls.ProgramEditor.Dialogs
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Windows.Forms;
    using System.Windows.Forms.VisualStyles;
    using ZENLEVIO.Common;
    using ZENLEVIO.Controls;
    using ZENLEVIO.Forms;
    using MessageBox = ZENLEVIO.Forms.MessageBox;

    /// <summary>
    /// Dialog box responsible for defining a new inputs/register/outputs for a macrofilter.
    /// </summary>
    internal sealed class MacrofilterPortDefinitionDlg : Form
    {
        /// <summary>
        /// Types for which a range can be declared.
        /// </summary>
        private readonly string[] rangedTypesInteger = new[] { "Integer", "Long" };

        /// <summary>
        /// Types for which a range can be declared.
        /// </summary>
        private readonly string[] rangedTypesReal = new[] { "Real", "Double" };

        /// <summary>
        /// A maximum amount of characters used in a tooltip.
        /// </summary>
        private readonly int toolTipCharacterLimit = 300;

        /// <summary>
        /// A program modifier.
        /// </summary>
        private readonly ProgramModifier programModifier;

        /// <summary>
        /// Type of a port in default configuration.
        /// </summary>
        private PinDataType defaultFullType;

        /// <summary>
        /// Simple type of a port in default configuration.
        /// </summary>
        private PinDataType defaultType;

        /// <summary>
        /// Type of a modified port.
        /// </summary>
        private readonly PortType portType;

        /// <summary>
        /// A macrofilter for which the box works.
        /// </summary>
        private readonly Program.Macrofilter macrofilter;

        /// <summary>
        /// Indicates type currently selected.
        /// </summary>
        private PinDataType currentType;

        /// <summary>
        /// Current value of the default value property control.
        /// </summary>
        private Garmetra.Data propertiesValue;

        /// <summary>
        /// List of commonly available types.
        /// </summary>
        private readonly IEnumerable<string> commonTypes;

        /// <summary>
        /// List of types defined in userlib.
        /// </summary>
        private readonly IEnumerable<string> garmetraTypes;

        /// <summary>
        /// List of types defined in usertypes.
        /// </summary>
        private readonly IEnumerable<string> userTypes;

        /// <summary>
        /// Stores the old value of the max limit for the range, when it is disabled.
        /// </summary>
        private decimal savedMax;

        /// <summary>
        /// Stores the old value of the min limit for the range, when it is disabled.
        /// </summary>
        private decimal savedMin;

        /// <summary>
        /// Stores the old value of the increment for the range, when it is disabled.
        /// </summary>
        private decimal savedStep = new decimal(10, 0, 0, false, 1);

        /// <summary>
        /// Stored range type.
        /// </summary>
        private string valueStored;

        /// <summary>
        /// Whether it checkbox change is represented as program action.
        /// </summary>
        private bool disabledManuallychange;

        /// <summary>
        /// Port clone for attributes modifying
        /// </summary>
        private readonly Program.TemporaryPortAttributes portClone;

        /// <summary>
        /// Program problem visualizer.
        /// </summary>
        private readonly IProgramProblemVisualizer problemVisualizer;

        /// <summary>
        /// Image provider.
        /// </summary>
        private readonly EditorResourceService imagesProvider;
        /// <summary>
        /// Saved range state as (checkbox checked, value) pairs: index 0 is the lower limit, 1 the
        /// upper limit and 2 the step. StoreRange fills all three slots and RestoreRange reads
        /// them. The slots are null until the first StoreRange call, and RestoreRange reads them
        /// only once valueStored is set, which only StoreRange does.
        /// </summary>
        private readonly Tuple<bool, decimal>[] states = new Tuple<bool, decimal>[3];

        /// <summary>
        /// Designer container. It owns toolTip1 and is disposed in Dispose; the control fields
        /// below are created by InitializeComponent.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.Panel basicsPanel;
        private System.Windows.Forms.Panel defaultsPanel;
        private System.Windows.Forms.Panel fromInputPanel;
        private System.Windows.Forms.ComboBox inputsComboBox;
        private System.Windows.Forms.RadioButton defaultFromMacroInputRB;
        private System.Windows.Forms.Panel constantValuePanel;
        private System.Windows.Forms.RadioButton defaultConstantRB;
        private System.Windows.Forms.Panel noDefaultValuePanel;
        private System.Windows.Forms.RadioButton defaultNullRB;
        private System.Windows.Forms.TextBox tooltipTextBox;
        private System.Windows.Forms.Label tooltipLabel;
        private System.Windows.Forms.Label defaultValueLabel;
        private System.Windows.Forms.TextBox nameTextBox;
        private System.Windows.Forms.Label typeLabel;
        private System.Windows.Forms.Label nameLabel;
        private WelreVio.Controls.TypeComboBox typeComboBox;
        private System.Windows.Forms.Button okButton;
        private System.Windows.Forms.Button defaultsButton;
        private System.Windows.Forms.Panel borderPanel;
        private ZENLEVIO.Controls.PropertiesControl defaultValuePropertiesControl;
        /// <summary>
        /// Lower-limit spinner. Like limitMaxValue and limitStepValue, its bounds, decimal places
        /// and increment are reset by PrepareControlFormats for the selected Integer, Long, Real or
        /// Double type, and its Value is read and written through MinValue.
        /// </summary>
        private System.Windows.Forms.NumericUpDown limitMinValue;
        private System.Windows.Forms.CheckBox limitMinCheck;
        private System.Windows.Forms.NumericUpDown limitMaxValue;
        private System.Windows.Forms.CheckBox limitStepCheck;
        private System.Windows.Forms.NumericUpDown limitStepValue;
        private System.Windows.Forms.Label limitLabel;
        private System.Windows.Forms.CheckBox limitMaxCheck;
        private WelreVio.Controls.CheckListBox checkListBoxSetInVariants;
        private System.Windows.Forms.Label labelSetInVaraints;
        private System.Windows.Forms.Panel panelSetInVariants;
        private WelreVio.Controls.TypeComboBoxWarning typeComboBoxWarning1;
        private System.Windows.Forms.Panel buttonsPanel;
        private System.Windows.Forms.Panel defaultsContainer;
        private System.Windows.Forms.Panel rangesPanel;
        private System.Windows.Forms.Panel tooltipPanel;
        private WelreVio.Controls.TypeSelector typeSelector;
        private System.Windows.Forms.ToolTip toolTip1;

        /// <summary>
        /// InitializeComponent runs first because every later step touches its controls. The
        /// attribute clone is made before imagesProvider receives it as SelectedPort, so editors
        /// opened from the properties control see the clone; FormClosed clears that link. Panels
        /// are then shown or hidden by port type: outputs, diagnostic outputs and registers hide
        /// the range panel, and outputs show default-value controls only in a VariantStep
        /// macrofilter. ResetRangeEditor runs last to blank the spinners.
        /// </summary>
        internal MacrofilterPortDefinitionDlg(
            ProgramModifier programModifier,
            IEnumerable<string> commonTypes,
            IEnumerable<string> garmetraTypes,
            IEnumerable<string> userTypes,
            string caption,
            Program.Macrofilter macrofilter,
            PortType portType,
            Data.IEditorResourcesProvider imagesProvider,
            string portName,
            IProgramProblemVisualizer problemVisualizer,
            Program.IPortAttributesContainer attributesSource = null)
        {
            this.programModifier = programModifier;

            this.portType = portType;
            this.macrofilter = macrofilter;
            this.problemVisualizer = problemVisualizer;
            this.InitializeComponent();

            this.defaultValuePropertiesControl.HideColumn(ColumnName.PropertyType);
            this.Text = caption;

            // Creates copy of all types (Sorting will modify order)
            this.commonTypes = commonTypes;
            this.garmetraTypes = garmetraTypes;
            this.userTypes = userTypes;

            // Each PopulateTypes call gets new List copies of the three type sequences, here and
            // again in the PortName setter.
            this.typeComboBox.PopulateTypes(this.commonTypes.ToList(), this.garmetraTypes.ToList(), this.userTypes.ToList());
            this.defaultValuePropertiesControl.ImageProvider = imagesProvider;
            // portClone starts empty and copies the attributes of attributesSource when one is
            // given. Plugin edits go to this copy until ApplyAttributestoPort copies them onto a
            // real port.
            this.portClone = new Program.TemporaryPortAttributes();
            if (attributesSource != null)
            {
                this.portClone.CopyAttributesFrom(attributesSource);
            }

            // Only an EditorResourceService provider gets the clone as SelectedPort. Any other
            // provider still serves the properties control through the ImageProvider assigned
            // above.
            this.imagesProvider = imagesProvider as EditorResourceService;
            if (this.imagesProvider != null)
            {
                this.imagesProvider.SelectedPort = this.portClone;
            }

            // currentType is still null here, so this call just empties the inputs combo and
            // disables the "value from macrofilter input" radio until a type is chosen.
            this.RecreateInputsComboBoxItems();
            this.Retranslate();

            // Becomes true only for a register of a VariantStep macrofilter, and then decides
            // between filling the set-in-variants list and hiding its panel.
            bool noDefaultValue = false;
            this.noDefaultValuePanel.Visible = true;
            // For outputs, IsDefaultValueAllowed is true only in a VariantStep macrofilter, so
            // elsewhere their whole default-value area is hidden. Registers show the "value from
            // macrofilter input" option and inputs hide it.
            switch (portType)
            {
                case PortType.Input:
                    this.fromInputPanel.Visible = false;
                    this.typeComboBoxWarning1.TargetName = Translator.Tr("a Macrofilter Input");
                    break;
                case PortType.Output:
                case PortType.DiagnosticOutput:
                    this.fromInputPanel.Visible = this.IsDefaultValueAllowed;
                    this.defaultValueLabel.Visible = this.IsDefaultValueAllowed;
                    this.defaultsPanel.Visible = this.IsDefaultValueAllowed;
                    this.rangesPanel.Visible = false;
                    this.typeComboBoxWarning1.TargetName = Translator.Tr("a Macrofilter Output");
                    break;
                case PortType.Register:
                    noDefaultValue = macrofilter.Structure == Program.MacroStructure.VariantStep;
                    this.rangesPanel.Visible = false;
                    this.fromInputPanel.Visible = true;
                    this.typeComboBoxWarning1.TargetName = Translator.Tr("a Macrofilter Register");
                    break;
            }

            // Set after the switch because the setter may rebuild the type list when the name is
            // that of the fork port.
            this.PortName = portName;
            if (!noDefaultValue)
            {
                this.panelSetInVariants.Visible = false;
            }
            else
            {
                // PopulateSetInVariantsList throws unless the name set just above starts with
                // "reg".
                this.PopulateSetInVariantsList();
            }

            // Opening an editor or plugin for the default value pushes the stored plugin
            // configuration into it, and closing it pulls the configuration back into portClone.
            this.defaultValuePropertiesControl.EditorOpened += this.EditionStarted;
            this.defaultValuePropertiesControl.EditorClosed += this.EditionEnded;
            this.defaultValuePropertiesControl.PluginOpened += this.EditionStarted;
            this.defaultValuePropertiesControl.PluginClosed += this.EditionEnded;

            this.ResetRangeEditor();

            // hide tooltip for demo
            if (AVSSettings.Instance.UserLevel == UserLevel.None)
            {
                this.tooltipPanel.Visible = false;
            }
        }

        /// <summary>
        /// Only dialogs or plugins that implement IAttributeContainer exchange configuration; any
        /// other object passed here is ignored.
        /// </summary>
        private void EditionStarted(object sender, string name, object dialogOrPlugin)
        {
            var container = dialogOrPlugin as Data.IAttributeContainer;
            if (container == null)
            {
                return;
            }

            this.SendConfigToPlugin(container, name);
        }

        private void EditionEnded(object sender, string name, object dialogOrPlugin)
        {
            var container = dialogOrPlugin as Data.IAttributeContainer;
            if (container == null)
            {
                return;
            }

            this.GetConfigFromPlugin(container, name);
        }

        /// <summary>
        /// Chooses the attribute holder by the split name: with an empty second part it is
        /// portClone itself, otherwise the child entry whose Name matches that part. Nothing is
        /// sent when no such child exists or the holder has no PluginConfig. Otherwise the config's
        /// type name, value and additional data are handed to the container.
        /// </summary>
        private void SendConfigToPlugin(Data.IAttributeContainer container, string name)
        {
            Program.IPortAttributesContainer port = this.portClone;
            if (port == null)
            {
                return;
            }

            Tuple<string, string> nameParts = Program.PortChildrenData.SplitName(name);
            if (!string.IsNullOrEmpty(nameParts.Item2))
            {
                port = this.portClone.ChildrenAttributes.FirstOrDefault(c => c.Name == nameParts.Item2);
            }

            if (port == null || port.PluginConfig == null)
            {
                return;
            }

            container.SetAttribute(port.PluginConfig.Type.Name, port.PluginConfig.Value, port.PluginConfig.AdditionalData);
        }

        /// <summary>
        /// Reads each attribute tuple from the closed editor as (type name, value, additional data)
        /// and stores it as PluginConfig: on portClone itself when the name has no second part,
        /// otherwise on the matching child. Each tuple overwrites PluginConfig on the same target,
        /// so with several tuples the last one is kept. An empty sequence changes nothing and a
        /// null one returns at once.
        /// </summary>
        private void GetConfigFromPlugin(Data.IAttributeContainer container, string name)
        {
            Tuple<string, string> nameParts = Program.PortChildrenData.SplitName(name);

            var attrs = container.Attributes();
            if (attrs == null)
            {
                return;
            }

            foreach (var data in attrs)
            {
                Program.IPortAttributesContainer port = this.portClone;
                if (port == null)
                {
                    return;
                }

                if (!string.IsNullOrEmpty(nameParts.Item2))
                {
                    port = this.portClone.ChildrenAttributes.FirstOrDefault(c => c.Name == nameParts.Item2);
                }
                else
                {
                    port.PluginConfig = new Program.Attribute(new Program.AttributeType(data.Item1), name, data.Item2, data.Item3);
                    continue;
                }

                if (port == null)
                {
                    // A child entry missing from ChildrenAttributes is created and added on first
                    // use, so the next tuple for the same name finds it.
                    var newPort = new Program.PortChildrenData(nameParts.Item2, this.portClone);
                    this.portClone.ChildrenAttributes.Add(newPort);
                    port = newPort;
                }

                port.PluginConfig = new Program.Attribute(new Program.AttributeType(data.Item1), name, data.Item2, data.Item3);
            }
        }

        /// <summary>
        /// Copies the clone's attributes onto the given port; this is how attribute edits made in
        /// the dialog leave it.
        /// </summary>
        public void ApplyAttributestoPort(Program.IPortAttributesContainer port)
        {
            port.CopyAttributesFrom(this.portClone);
        }

        /// <summary>
        /// Lists every variant of the macrofilter with a check state derived from that variant's
        /// register end port. The end port name is the register name with its "reg" prefix replaced
        /// by "next". Item updates are suspended while the list is rebuilt and resumed at the end.
        /// </summary>
        private void PopulateSetInVariantsList()
        {
            if (!this.PortName.StartsWith("reg"))
            {
                throw new ArgumentException("Only registers supported");
            }

            this.checkListBoxSetInVariants.SuspendItemsUpdate();
            this.checkListBoxSetInVariants.Clear();
            // For example, a register named "regCount" is matched with end ports named
            // "nextCount".
            string endPortName = "next" + this.PortName.Substring(3);
            foreach (var variant in this.macrofilter.Variants)
            {
                this.checkListBoxSetInVariants.AddItem(variant, null, true, o => (o as Program.MacrofilterVariant).Name);
                var endPort = variant.RegisterEndPorts.FirstOrDefault(ep => ep.Name == endPortName);

                // The item is checked and editable when the variant has no such end port or a
                // visible unconnected one. It is checked and disabled when the end port is visible
                // and connected, and unchecked when the end port is hidden.
                CheckBoxState itemState;
                if (endPort == null)
                {
                    itemState = CheckBoxState.CheckedNormal;
                }
                else if (!endPort.IsHidden)
                {
                    if (endPort.IsConnected)
                    {
                        itemState = CheckBoxState.CheckedDisabled;
                    }
                    else
                    {
                        itemState = CheckBoxState.CheckedNormal;
                    }
                }
                else
                {
                    itemState = CheckBoxState.UncheckedNormal;
                }

                // ItemCount - 1 addresses the item added at the top of this iteration.
                this.checkListBoxSetInVariants.CheckItem(this.checkListBoxSetInVariants.ItemCount - 1, itemState);
            }

            this.checkListBoxSetInVariants.ResumeItemsUpdate();
        }

        /// <summary>
        /// Copies the selector's choice into the combo box text, which SelectedType, DataType and
        /// GeneratePinDataFromDialog read.
        /// </summary>
        private void typeSelector_TypeSelected(object sender, EventArgs e)
        {
            this.typeComboBox.Text = this.typeSelector.GetSelectedType().GetTypeName();
        }

        /// <summary>
        /// Gets selected port type.
        /// </summary>
        private PinDataType SelectedPinType => this.typeComboBox.Type;

        /// <summary>
        /// Indicates wheter this port is allowed to have a default value.
        /// </summary>
        private bool IsDefaultValueAllowed => this.macrofilter.Structure == Program.MacroStructure.VariantStep ||
                                              (this.portType != PortType.Output && this.portType != PortType.DiagnosticOutput);

        /// <summary>
        /// Chooses "No default value" option.
        /// </summary>
        internal void SetNoDefaultValue()
        {
            // Goes through the DefaultValue setter, so it does nothing when default values are not
            // allowed and otherwise checks the "no default" radio.
            this.DefaultValue = null;
        }

        /// <summary>
        /// Retranslates all controls.
        /// </summary>
        private void Retranslate()
        {
            // Register labels say "initial value" instead of "default value". The step and "From"
            // texts use TrContext to give the translator a disambiguating context.
            this.nameLabel.Text = Translator.Tr("Name") + ":";
            this.typeLabel.Text = Translator.Tr("Type") + ":";
            this.tooltipLabel.Text = Translator.Tr("Tooltip") + ":";
            this.defaultValueLabel.Text = (this.portType == PortType.Register) ? Translator.Tr("Initial value") + ":" : Translator.Tr("Default value") + ":";
            this.labelSetInVaraints.Text = Translator.Tr("Set in variants") + ":";
            this.defaultNullRB.Text = (this.portType == PortType.Register) ? Translator.Tr("No initial value") : Translator.Tr("No default value");
            this.defaultConstantRB.Text = Translator.Tr("Constant value") + ":";
            this.defaultFromMacroInputRB.Text = Translator.Tr("Value from macrofilter input") + ":";
            this.limitStepCheck.Text = Translator.TrContext("Step", "context of incrementation step, not a Step macro") + ":";
            this.limitMinCheck.Text = Translator.TrContext("From", "context of value, not of location") + ":";
            this.limitMaxCheck.Text = Translator.Tr("To") + ":";
            this.limitLabel.Text = Translator.Tr("Range");
            this.cancelButton.Text = Translator.Tr("&Cancel");
            this.defaultsButton.Text = Translator.Tr("Defaults");
        }

        /// <summary>
        /// Input ports first have the type change validated against the input found by the current
        /// name, or null when none matches, and the dialog stays open if validation returns false.
        /// Reading DataType here may itself show a message box when the type cannot be built. The
        /// dialog closes with OK only when the tooltip fits the limit.
        /// </summary>
        private void btnOk_Click(object sender, EventArgs e)
        {
            // if this is an input, check if we allow this type transformation
            if (this.portType == PortType.Input)
            {
                Program.MacrofilterInput modifiedInput = this.macrofilter.Inputs.FirstOrDefault(i => i.Name.Equals(this.PortName));
                if (!this.programModifier.ValidateMacrofilterInputDataTypeChange(modifiedInput, this.DataType))
                {
                    return;
                }
            }

            // For example, a 301-character tooltip shows the warning and keeps the dialog open,
            // while exactly 300 characters passes.
            if (this.tooltipTextBox.Text.Length > this.toolTipCharacterLimit)
            {
                MessageBox.Show(
                    Translator.Tr("Tooltip too long"),
                    Translator.Tr("Tooltip cannot exceed {0} characters.", this.toolTipCharacterLimit),
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
            }
            else
            {
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
        }

        /// <summary>
        /// Gets selected port type.
        /// </summary>
        internal string SelectedType
        {
            // Reading this property has a side effect: an invalid type name shows a warning box
            // and yields null.
            get
            {
                if (this.typeComboBox.IsTypeValid)
                {
                    return this.typeComboBox.Text;
                }

                MessageBox.Show(
                    this,
                    string.Empty,
                    Translator.Tr("Incorrect type"),
                    Translator.Tr("Type {0} is not a valid type.", this.typeComboBox.Text),
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);

                return null;
            }

            set
            {
                this.typeComboBox.Text = value;
            }
        }

        /// <summary>
        /// Sets up inputs that can be chosen for default value.
        /// </summary>
        public void InitSelectedType(PinDataType type, PinDataType fullDataType = null)
        {
            // A non-null type fills the combo text, shows the Defaults button, resets the saved
            // range values and loads the type's range into the range editor; a null type leaves
            // the combo empty. A full data type swaps the combo for typeSelector and resizes
            // basicsPanel to end just below it. Both types are kept so defaultsButton_Click can
            // restore them.
            if (type != null)
            {
                this.SelectedType = type.GetTypeName();
                this.defaultsButton.Visible = true;

                this.ResetSavedValue();

                this.LoadType(type);
            }
            else
            {
                this.SelectedType = string.Empty;
            }

            if (fullDataType != null)
            {
                this.typeComboBox.Visible = false;
                this.typeComboBoxWarning1.Visible = false;
                bool avlUserLevel = AVSSettings.Instance.UserLevel == UserLevel.None;
                this.typeSelector.InitType(fullDataType, type, avlUserLevel, null);
                this.typeSelector.Visible = true;
                // The panel height is the selector's bottom edge plus an 8-pixel margin rescaled
                // for the current DPI.
                this.basicsPanel.Height = this.typeSelector.Bottom + TallaRo.Controls.HighDPIHelper.Rescale(8);
            }

            this.defaultFullType = fullDataType;
            this.defaultType = type;
        }

        /// <summary>
        /// Gets selected port type, null if invalid.
        /// </summary>
        internal PinDataType DataType
        {
            // Returns the combo's type combined with the range settings. An invalid type name
            // gives null without a message, while any exception thrown while building the ranged
            // type shows an error box and also gives null.
            get
            {
                if (!this.typeComboBox.IsTypeValid)
                {
                    return null;
                }

                try
                {
                    return this.GeneratePinDataFromDialog();
                }
                catch (Exception)
                {
                    MessageBox.Show(this, string.Empty, Translator.Tr("Incorrect type"), Translator.Tr("Type {0} is not a valid type.", this.typeComboBox.Text), MessageBoxButtons.OK, MessageBoxIcon.Error);
                }

                return null;
            }
        }

        /// <summary>
        /// Gets or sets entered port name.
        /// </summary>
        internal string PortName
        {
            get
            {
                return this.nameTextBox.Text;
            }

            // Besides setting the text, this handles the fork port of a VariantStep macrofilter.
            // Its type list is rebuilt with nillable types allowed and filtered through
            // IsForkDataTypeValid, and a name that PinDataType cannot parse counts as invalid.
            // Other names leave the type list as it is.
            private set
            {
                this.nameTextBox.Text = value;
                if (this.macrofilter.Structure == Program.MacroStructure.VariantStep && this.macrofilter.Fork.Name == value)
                {
                    this.typeComboBox.AllowNillableTypes = true;
                    this.typeComboBox.PopulateTypes(this.commonTypes.ToList(), this.garmetraTypes.ToList(), this.userTypes.ToList(), typeName =>
                    {
                        try
                        {
                            return DataHelper.IsForkDataTypeValid(new PinDataType(typeName));
                        }
                        catch
                        {
                            return false;
                        }
                    });
                }
            }
        }

        /// <summary>
        /// Gets or sets entered port tooltip.
        /// </summary>
        internal string Tooltip
        {
            get
            {
                return this.tooltipTextBox.Text;
            }

            set
            {
                this.tooltipTextBox.Text = value;
            }
        }

        /// <summary>
        /// Gets or sets selected port default value or null if none is selected.
        /// </summary>
        internal Program.VariantableStartPort DefaultSourceInput
        {
            // Yields the selected start port only while the "value from macrofilter input" radio
            // is checked; a selection alone is not enough.
            get
            {
                Program.VariantableStartPort portRes = this.inputsComboBox.SelectedItem as Program.VariantableStartPort;
                if (this.DefaultValueType == DefaultValueType.FromInput && portRes != null)
                {
                    return portRes;
                }

                return null;
            }

            // Ignored when default values are not allowed. The port is accepted only if it belongs
            // to this macrofilter and is listed in the inputs combo, which
            // RecreateInputsComboBoxItems fills with inputs of the current type; the combo's type
            // is set to the port's type before that check. Any other port falls back to no default
            // and logs an error.
            set
            {
                if (!this.IsDefaultValueAllowed)
                {
                    return;
                }

                bool succeeded = false;

                if (value.ParentMacro == this.macrofilter)
                {
                    this.typeComboBox.Text = value.DataType.GetTypeName();
                    if (this.inputsComboBox.Items.Contains(value))
                    {
                        this.defaultFromMacroInputRB.Checked = true;
                        this.inputsComboBox.SelectedItem = value;
                        succeeded = true;
                    }
                }

                if (!succeeded)
                {
                    this.DefaultValue = null;
                    string portKind = this.portType == PortType.Register ? Translator.Tr("register") : Translator.Tr("output");
                    string message = Translator.Tr("Invalid port as an {0}'s default value source", portKind);
                    Log.Instance.WriteMessage(TallaRo.LogLevel.Error, message, null);
                }
            }
        }

        /// <summary>
        /// Gets or sets selected port default value as constant.
        /// </summary>
        internal Garmetra.Data DefaultValue
        {
            // Returns the edited constant only while the constant radio is checked.
            get
            {
                if (this.DefaultValueType != DefaultValueType.Constant)
                {
                    return null;
                }

                return this.propertiesValue;
            }

            // Ignored when default values are not allowed, matching the hidden or disabled default
            // controls.
            set
            {
                if (!this.IsDefaultValueAllowed)
                {
                    return;
                }

                // Both null and an Garmetra.Null value mean "no default".
                if (value == null || (value is Garmetra.Null))
                {
                    this.defaultNullRB.Checked = true;
                    return;
                }

                this.defaultConstantRB.Checked = true;
                // Stored before the refresh, which converts the value to currentType when the type
                // names differ.
                this.propertiesValue = value;
                this.RefreshPropertiesControl();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether parameter-related controls should
        /// display without messages.
        /// </summary>
        internal bool InvalidDefaultValue { private get; set; }

        /// <summary>
        /// Gets type of default value chosen by user.
        /// </summary>
        private DefaultValueType DefaultValueType
        {
            // The constant radio is checked first, then the input radio; when neither is checked
            // the result is None.
            get
            {
                if (this.defaultConstantRB.Checked)
                {
                    return DefaultValueType.Constant;
                }

                if (this.defaultFromMacroInputRB.Checked)
                {
                    return DefaultValueType.FromInput;
                }

                return DefaultValueType.None;
            }
        }

        /// <summary>
        /// Gets selected variants in which the register is changed.
        /// </summary>
        public IEnumerable<Program.MacrofilterVariant> VariantsModifingRegister
        {
            // The items are the MacrofilterVariant objects added by PopulateSetInVariantsList,
            // which runs only for registers of VariantStep macrofilters.
            get
            {
                return this.checkListBoxSetInVariants.CheckedObjects.Cast<Program.MacrofilterVariant>();
            }
        }

        /// <summary>
        /// Range values saved during setup are reset when the dialog appears. InvalidDefaultValue
        /// is consumed once: when it is set, it is cleared and the focus is left as it is.
        /// Otherwise the name box gets focus with its port-kind prefix left unselected.
        /// </summary>
        private void MacrofilterPortDefinitionDlg_Shown(object sender, EventArgs e)
        {
            this.ResetSavedValue();

            if (this.InvalidDefaultValue)
            {
                this.InvalidDefaultValue = false;
            }
            else
            {
                this.nameTextBox.Focus();

                // all names have at least 3 chars
                if (this.nameTextBox.Text.StartsWith("in"))
                {
                    // For example, "inValue" is selected from index 2 for 5 characters, so typing
                    // replaces "Value" and keeps "in".
                    this.nameTextBox.Select(2, this.nameTextBox.Text.Length - 2);
                }
                else if (this.nameTextBox.Text.StartsWith("out") || this.nameTextBox.Text.StartsWith("reg"))
                {
                    this.nameTextBox.Select(3, this.nameTextBox.Text.Length - 3);
                }
                else if (this.nameTextBox.Text.StartsWith("diag"))
                {
                    this.nameTextBox.Select(4, this.nameTextBox.Text.Length - 4);
                }
            }
        }

        /// <summary>
        /// Uses the decimal constructor with a scale of 1: a magnitude of 0 gives 0.0 for both
        /// limits and 10 gives 1.0 for the step.
        /// </summary>
        private void ResetSavedValue()
        {
            this.savedMax = new decimal(0, 0, 0, false, 1);
            this.savedMin = new decimal(0, 0, 0, false, 1);
            this.savedStep = new decimal(10, 0, 0, false, 1);
        }

        /// <summary>
        /// Makes propertiesValue match currentType and rebuilds the single "Value" row from it. A
        /// missing or nil value becomes fresh data of the type. A value of another type name is
        /// moved into fresh data, unwrapping wrapped data when its inner type matches and otherwise
        /// trying a plain assignment. Redrawing is suspended for the rebuild and resumed in the
        /// finally block even if building the row throws.
        /// </summary>
        private void RefreshPropertiesControl()
        {
            if (this.currentType == null)
            {
                return;
            }

            if (!this.currentType.IsValid)
            {
                this.defaultValuePropertiesControl.ClearProperties(true);
                return;
            }

            try
            {
                this.defaultValuePropertiesControl.SuspendRedrawing();

                string typeName = this.currentType.GetTypeName();

                if (this.propertiesValue == null || this.propertiesValue.IsNil)
                {
                    this.propertiesValue = this.currentType.ToGarmetraType().NewData();
                }
                else if (this.propertiesValue.Type.Name != typeName)
                {
                    var newVal = this.currentType.ToGarmetraType().NewData();

                    // for wrapping data
                    if (DataHelper.IsWrappedType(this.propertiesValue.Type))
                    {
                        var wrappedType = DataHelper.GetWrappedType(this.propertiesValue.Type);
                        if (wrappedType.Name == typeName)
                        {
                            newVal.AssignFrom(DataHelper.GetWrappedData(this.propertiesValue));
                        }

                        // This second check copies the inner data when the old and new types are
                        // both wrapped and wrap a type of the same name.
                        if (DataHelper.IsWrappedType(this.currentType.ToGarmetraType()))
                        {
                            var newType = DataHelper.GetWrappedType(this.currentType.ToGarmetraType());
                            if (wrappedType.Name == newType.Name)
                            {
                                newVal.AssignFrom(DataHelper.GetWrappedData(this.propertiesValue));
                            }
                        }
                    }
                    else
                    {
                        newVal.TryAssignFrom(this.propertiesValue);
                    }

                    this.propertiesValue = newVal;
                }

                this.defaultValuePropertiesControl.FinishChanges();

                this.defaultValuePropertiesControl.ClearProperties(true);

                // The value is written as an RValue and passed with the type to PropertiesFactory,
                // which produces the row added to the cleared control.
                var data = Garmetra.Type.WriteDataToRValue(this.propertiesValue);
                var p = PropertiesFactory.Produce(this.defaultValuePropertiesControl, Translator.Tr("Value"), this.currentType.ToGarmetraType(), data);
                this.defaultValuePropertiesControl.AddProperty(p);
            }
            finally
            {
                this.defaultValuePropertiesControl.ResumeRedrawing();
            }
        }

        /// <summary>
        /// Ensures that OK button can be used only when correct values are filled in.
        /// </summary>
        private void RefreshOkButtonEnabling()
        {
            // OK needs a usable type and, when default values are allowed, one of the radios;
            // "value from macrofilter input" counts only with an input selected. The constant
            // editor and the inputs combo are enabled only while their own radio is checked. For
            // example, a register with the input radio checked but no input chosen keeps OK
            // disabled.
            this.okButton.Enabled = this.currentType != null &&
                                    (!this.IsDefaultValueAllowed ||
                                    (this.defaultNullRB.Checked ||
                                    this.defaultConstantRB.Checked ||
                                    (this.defaultFromMacroInputRB.Checked && this.inputsComboBox.SelectedItem != null)));
            this.defaultValuePropertiesControl.Enabled = this.defaultConstantRB.Checked;
            this.inputsComboBox.Enabled = this.defaultFromMacroInputRB.Checked;
        }

        /// <summary>
        /// Records the new type and updates what depends on it. Non-input ports rebuild the inputs
        /// offered as default sources. Input ports turn the range editor on for Integer, Long, Real
        /// and Double and off otherwise, passing the previous type so its range can be stored. An
        /// invalid type clears currentType and disables the range editor and constant panel, and
        /// portClone is told about the change only when a previous type existed and the new one
        /// differs.
        /// </summary>
        private void TypeComboBox_TypeChanged(object sender, EventArgs e)
        {
            var oldtype = this.currentType;
            this.currentType = this.typeComboBox.Type;

            if (this.currentType != null)
            {
                if (this.portType != PortType.Input) // update allowed inputs
                {
                    this.RecreateInputsComboBoxItems();
                }
                else
                {
                    if (this.IsRangedType(this.currentType))
                    {
                        this.EnableRangeEditor(this.currentType);
                    }
                    else
                    {
                        this.DisableRangeEditor(oldtype);
                    }
                }
            }
            else
            {
                this.StoreRange(this.currentType);

                // nullify type if incorrect
                this.currentType = null;
                this.DisableRangeEditor(null);
            }

            this.RefreshOkButtonEnabling();

            // enable/disable values types depending on whether data type is OK
            this.constantValuePanel.Enabled = this.currentType != null;

            if (this.currentType != null)
            {
                this.RefreshPropertiesControl();
            }

            if (oldtype != this.currentType && this.portClone != null && oldtype != null)
            {
                Program.PortAttributesContainer.AttributeTypeChanged(this.portClone);
            }
        }

        /// <summary>
        /// Restores the types given to InitSelectedType, preferring the simple type over the full
        /// one. It then resets typeSelector, reloads the range from the simple type and clears the
        /// default value.
        /// </summary>
        private void defaultsButton_Click(object sender, EventArgs e)
        {
            if (this.defaultType != null)
            {
                this.SelectedType = this.defaultType.GetTypeName();
            }
            else if (this.defaultFullType != null)
            {
                this.SelectedType = this.defaultFullType.GetTypeName();
            }

            this.typeSelector.SetDefault();

            if (this.defaultType != null)
            {
                this.LoadType(this.defaultType);
            }

            this.SetNoDefaultValue();
        }

        /// <summary>
        /// Enter in the type box moves on to the tooltip box.
        /// </summary>
        private void typeComboBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyData == Keys.Return)
            {
                this.tooltipTextBox.Focus();
            }
        }

        /// <summary>
        /// Enter in the name box focuses OK when it is enabled, otherwise the type box.
        /// </summary>
        private void nameTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                if (this.okButton.Enabled)
                {
                    this.okButton.Select();
                }
                else
                {
                    this.typeComboBox.Focus();
                }
            }
        }

        /// <summary>
        /// Restricts names to letters, digits and underscores, while backspace (character 8) and
        /// other control characters pass so editing keys still work. Enter is marked handled so it
        /// is not inserted; the KeyDown handler moves the focus for it. For example, a space or '-'
        /// is rejected.
        /// </summary>
        private void nameTextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            char keypressed = e.KeyChar;
            if (keypressed == '\r')
            {
                e.Handled = true;
            }
            else if (!char.IsLetterOrDigit(keypressed) && (keypressed != '_') && (keypressed != 8) && !char.IsControl(keypressed))
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Enter in the tooltip box focuses OK when it is enabled, otherwise the default-value
        /// editor.
        /// </summary>
        private void tooltipTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                if (this.okButton.Enabled)
                {
                    this.okButton.Select();
                }
                else
                {
                    this.defaultValuePropertiesControl.Focus();
                }
            }
        }

        /// <summary>
        /// Offers only the macrofilter's default source inputs whose type equals currentType under
        /// full-expression equality; with no type the list stays empty. The input radio is enabled
        /// only when something is listed and default values are allowed. A checked radio that
        /// becomes disabled falls back to "no default", an unchecked but enabled radio with a
        /// selection gets checked, and a selection no longer in the list is cleared.
        /// </summary>
        private void RecreateInputsComboBoxItems()
        {
            this.inputsComboBox.Items.Clear();

            if (this.currentType != null)
            {
                foreach (Program.VariantableStartPort inpt in this.macrofilter.DefaultSourceInputs)
                {
                    if (this.currentType.Equals(inpt.DataType, PinDataType.TypeEquality.FullExpresionEquality))
                    {
                        this.inputsComboBox.Items.Add(inpt);
                    }
                }
            }

            this.defaultFromMacroInputRB.Enabled = this.inputsComboBox.Items.Count > 0 && this.IsDefaultValueAllowed;
            this.inputsComboBox.Enabled = this.inputsComboBox.Items.Count > 0;
            if (this.defaultFromMacroInputRB.Checked && !this.defaultFromMacroInputRB.Enabled)
            {
                this.defaultNullRB.Checked = true;
            }
            else if (!this.defaultFromMacroInputRB.Checked && this.defaultFromMacroInputRB.Enabled && this.inputsComboBox.SelectedItem != null)
            {
                this.defaultFromMacroInputRB.Checked = true;
            }

            this.inputsComboBox.Enabled = this.inputsComboBox.Items.Count > 0;
            if (this.inputsComboBox.SelectedItem == null || !this.inputsComboBox.Items.Contains(this.inputsComboBox.SelectedItem))
            {
                this.inputsComboBox.SelectedItem = null;
            }

            this.RefreshOkButtonEnabling();
        }

        /// <summary>
        /// Picking an input also checks the input radio, so the selection counts toward enabling
        /// OK.
        /// </summary>
        private void inputsComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.inputsComboBox.SelectedItem is Program.VariantableStartPort)
            {
                this.defaultFromMacroInputRB.Checked = true;
            }

            this.RefreshOkButtonEnabling();
        }

        /// <summary>
        /// Runs for both checking and unchecking of each of the three radios, and each run rebuilds
        /// currentType from the dialog and replaces the constant with fresh data of that type. The
        /// radios sit in separate panels and Windows Forms groups radio buttons per container, so
        /// UncheckRadios keeps them exclusive by hand. Unchecking the input radio also clears the
        /// combo selection.
        /// </summary>
        private void RadioCheckChanged(object sender, EventArgs e)
        {
            var radioSender = sender as RadioButton;
            this.PrepareNewValueForPropertiesControl();

            if (radioSender != null && radioSender.Checked)
            {
                this.UncheckRadios(radioSender);
            }
            else if (sender == this.defaultFromMacroInputRB)
            {
                this.inputsComboBox.SelectedIndex = -1;
            }

            this.RefreshOkButtonEnabling();
        }

        /// <summary>
        /// Clears all radio buttons other than the passed one.
        /// </summary>
        private void UncheckRadios(RadioButton exception)
        {
            if (this.defaultNullRB != exception)
            {
                this.defaultNullRB.Checked = false;
            }

            if (this.defaultConstantRB != exception)
            {
                this.defaultConstantRB.Checked = false;
            }

            if (this.defaultFromMacroInputRB != exception)
            {
                this.defaultFromMacroInputRB.Checked = false;
            }
        }

        /// <summary>
        /// Shows each listed start port by its Name instead of the object's default string.
        /// </summary>
        private void inputsComboBox_Format(object sender, ListControlConvertEventArgs e)
        {
            var inputPort = e.ListItem as Program.VariantableStartPort;
            if (inputPort != null)
            {
                e.Value = inputPort.Name;
            }
        }

        /// <summary>
        /// Returns a control, which in given direction would gain a focus, or null, if such control does not exist.
        /// </summary>
        /// <param name="direction">The direction of a search along tab order.</param>
        /// <returns>A control that first receives a focus when pressing up or down arrow, or null.</returns>
        private Control GetControl(ControlSearchDirection direction)
        {
            // The three default-value radios in screen order. GetControl finds the focused one and
            // walks from it in the given direction, skipping hidden ones. Reaching either end, or
            // having none of them focused, returns null so the key is handled normally; for
            // example, with the input panel hidden for an input port, Down from the constant radio
            // returns null.
            Control[] focusCtrls = new Control[]
            {
                this.defaultNullRB,
                this.defaultConstantRB,
                this.defaultFromMacroInputRB,
            };

            int index = -1;
            for (int i = 0; i < focusCtrls.Length && index == -1; ++i)
            {
                if (focusCtrls[i].Visible && focusCtrls[i].Focused)
                {
                    index = i;
                }
            }

            if (index != -1)
            {
                if (direction == ControlSearchDirection.Next)
                {
                    while (++index < focusCtrls.Length && (!focusCtrls[index].Visible || focusCtrls[index].Focused)) // NOSONAR
                    {
                        // do nothing.
                    }
                }
                else
                {
                    while (--index >= 0 && (!focusCtrls[index].Visible || focusCtrls[index].Focused)) // NOSONAR
                    {
                        // do nothing.
                    }
                }

                if (index >= 0 && index < focusCtrls.Length)
                {
                    return focusCtrls[index]; // move the focus
                }
            }

            return null;
        }

        /// <summary>
        /// Up and Down move between the default-value radios one step at a time and are consumed
        /// when a target exists. Ctrl+Enter gives OK the focus without clicking it when OK is
        /// enabled, and the key then still goes to base processing.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData == Keys.Down || keyData == Keys.Up)
            {
                // null, constant, from inputsCombo
                var focusTargetCtrl = this.GetControl(keyData == Keys.Up ? ControlSearchDirection.Previous : ControlSearchDirection.Next);
                if (focusTargetCtrl != null)
                {
                    focusTargetCtrl.Focus(); // move the focus by only one
                    return true;
                }
            }
            else if (keyData == (Keys.Control | Keys.Enter))
            {
                // pressing Ctrl+Enter - select dialog result = OK
                if (this.okButton.Enabled)
                {
                    this.okButton.Select();
                } // otherwise ignore key.
            }

            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// An edit in the properties control checks the constant radio first. If that radio was not
        /// checked, its handler runs now and replaces propertiesValue with fresh data, so the
        /// edited value must be assigned afterwards to survive.
        /// </summary>
        private void defaultValuePropertiesControl_DataChange(object sender, PropertyChangedArgs e)
        {
            this.defaultConstantRB.Checked = true;

            Garmetra.Data newValue = DataHelper.CreateDefaultFromRValue(this.currentType, e.Value);
            this.propertiesValue = newValue;

            if (this.portClone != null)
            {
                // The clone's attributes are updated with the change reason and the affected port
                // name reported by the control.
                MainWindow.UpdateAttributesOnPropertyChange(this.portClone, e.Reason, e.AffectedPortName);
            }
        }

        /// <summary>
        /// Setting a value outside the spinner's Minimum..Maximum makes NumericUpDown throw
        /// ArgumentOutOfRangeException, and the catch falls back to Minimum. For example, 0 with
        /// the Real step minimum of 0.01 becomes 0.01.
        /// </summary>
        private decimal StepValue
        {
            get
            {
                return this.limitStepValue.Value;
            }

            set
            {
                try
                {
                    this.limitStepValue.Value = value;
                }
                catch (Exception)
                {
                    this.limitStepValue.Value = this.limitStepValue.Minimum;
                }
            }
        }

        /// <summary>
        /// Same fallback as StepValue: an out-of-range value becomes the spinner's Minimum, so with
        /// Integer bounds 5000000000 ends up as -2147483648, not the maximum.
        /// </summary>
        private decimal MaxValue
        {
            get
            {
                return this.limitMaxValue.Value;
            }

            set
            {
                try
                {
                    this.limitMaxValue.Value = value;
                }
                catch (Exception)
                {
                    this.limitMaxValue.Value = this.limitMaxValue.Minimum;
                }
            }
        }

        /// <summary>
        /// Same fallback to Minimum as MaxValue.
        /// </summary>
        private decimal MinValue
        {
            get
            {
                return this.limitMinValue.Value;
            }

            set
            {
                try
                {
                    this.limitMinValue.Value = value;
                }
                catch (Exception)
                {
                    this.limitMinValue.Value = this.limitMinValue.Minimum;
                }
            }
        }

        /// <summary>
        /// Compares the basic type name against both lists, so only Integer, Long, Real and Double
        /// qualify.
        /// </summary>
        private bool IsRangedType(PinDataType type)
        {
            return this.IsRangedInteger(type) || this.IsRangedReal(type);
        }

        private bool IsRangedInteger(PinDataType type)
        {
            string typeName = type.GetBasicTypeName();
            return this.rangedTypesInteger.Any(rti => rti == typeName);
        }

        private bool IsRangedReal(PinDataType type)
        {
            string typeName = type.GetBasicTypeName();
            return this.rangedTypesReal.Any(rti => rti == typeName);
        }

        /// <summary>
        /// Clears the spinner texts and opens all limit bounds to the full decimal range. The step
        /// keeps a minimum of 0.01, the same as set for Real types.
        /// </summary>
        private void ResetRangeEditor()
        {
            this.limitMinValue.Text = string.Empty;
            this.limitMaxValue.Text = string.Empty;
            this.limitStepValue.Text = string.Empty;
            this.limitMaxValue.Maximum = decimal.MaxValue;
            this.limitMaxValue.Minimum = decimal.MinValue;
            this.limitMinValue.Maximum = decimal.MaxValue;
            this.limitMinValue.Minimum = decimal.MinValue;
            this.limitStepValue.Maximum = decimal.MaxValue;
            this.limitStepValue.Minimum = new decimal(1, 0, 0, false, 2);
        }

        /// <summary>
        /// Non-ranged types are ignored. disabledManuallychange is raised while formats are set and
        /// the stored range is restored, so the checkbox and value handlers fired by those changes
        /// return early instead of clearing the default value. The finally block lowers it even if
        /// either step throws.
        /// </summary>
        private void EnableRangeEditor(PinDataType type)
        {
            if (!this.IsRangedType(type))
            {
                return;
            }
            else
            {
                this.limitMaxCheck.Enabled = true;
                this.limitMinCheck.Enabled = true;
                this.limitStepCheck.Enabled = true;
                this.rangesPanel.Enabled = true;
                try
                {
                    this.disabledManuallychange = true;
                    this.PrepareControlFormats(type);
                    this.RestoreRange(type);
                }
                finally
                {
                    this.disabledManuallychange = false;
                }
            }
        }

        /// <summary>
        /// StoreRange must come first, because DisableRangeOptions unchecks the boxes and zeroes
        /// the values it would record.
        /// </summary>
        private void DisableRangeEditor(PinDataType type)
        {
            this.StoreRange(type);
            this.rangesPanel.Enabled = false;
            this.limitMaxCheck.Enabled = false;
            this.limitMinCheck.Enabled = false;
            this.limitStepCheck.Enabled = false;
            this.DisableRangeOptions();
        }

        /// <summary>
        /// Unchecks and disables every range control, sets the step to 1 and both limits to 0, then
        /// blanks the texts so the spinners appear empty.
        /// </summary>
        private void DisableRangeOptions()
        {
            this.limitMinCheck.Enabled = this.limitMaxCheck.Enabled = false;
            this.limitMinValue.Enabled = this.limitMaxValue.Enabled = false;
            this.limitStepCheck.Enabled = false;
            this.limitStepValue.Enabled = false;
            this.limitMaxCheck.Checked = this.limitMinCheck.Checked = false;
            this.limitStepCheck.Checked = false;
            this.StepValue = decimal.One;
            this.MaxValue = decimal.Zero;
            this.MinValue = decimal.Zero;
            this.limitStepValue.Text = this.limitMaxValue.Text = this.limitMinValue.Text = string.Empty;
        }

        /// <summary>
        /// Non-ranged types only uncheck the boxes. A ranged type checks each limit that is not
        /// infinite, and the step when an increment exists. EnableRangeEditor then sets the spinner
        /// bounds and formats for the type before the limits are written, so values up to the
        /// type's bounds are accepted, and without an increment the step spinner gets the type's
        /// default step.
        /// </summary>
        private void LoadType(PinDataType type)
        {
            if (!type.IsRanged)
            {
                this.limitMinCheck.Checked = false;
                this.limitMaxCheck.Checked = false;
                this.limitStepCheck.Checked = false;
            }
            else
            {
                this.limitMinCheck.Enabled = true;
                this.limitMaxCheck.Enabled = true;
                this.limitMinValue.Enabled = !type.IsRangeStartInfinity();
                this.limitMaxValue.Enabled = !type.IsRangeEndInfinity();
                this.limitMinCheck.Checked = !type.IsRangeStartInfinity();
                this.limitMaxCheck.Checked = !type.IsRangeEndInfinity();
                this.limitStepCheck.Checked = this.limitStepValue.Enabled = type.HasRangeIncrement();
                this.EnableRangeEditor(type);
                if (!type.IsRangeStartInfinity())
                {
                    this.MinValue = type.GetRangeStartAsDecimal();
                }

                if (!type.IsRangeEndInfinity())
                {
                    this.MaxValue = type.GetRangeEndAsDecimal();
                }

                if (!type.HasRangeIncrement())
                {
                    this.StepValue = type.GetDefaultStepValue();
                }
                else
                {
                    this.StepValue = type.GetRangeIncrementAsDecimal();
                }
            }
        }

        /// <summary>
        /// Also resets the saved range values. Real and Double get two decimal places, 0.01
        /// increments, a 0.01 step minimum, full decimal limits and a saved step of 0.1. Integer
        /// and Long get whole numbers, increments of 1, a step minimum of 1 and a saved step of
        /// 1.0, with limits bounded by int or long respectively.
        /// </summary>
        private void PrepareControlFormats(PinDataType type)
        {
            this.ResetSavedValue();
            PinDataType basicType = type.GetBasicType();

            if (this.IsRangedReal(basicType))
            {
                // ////////////// REAL - set formats
                this.limitMaxValue.DecimalPlaces = 2;
                this.limitMinValue.DecimalPlaces = 2;
                this.limitMaxValue.Increment = new decimal(1, 0, 0, false, 2);
                this.limitMinValue.Increment = new decimal(1, 0, 0, false, 2);
                this.limitStepValue.Minimum = new decimal(1, 0, 0, false, 2);
                this.limitStepValue.Increment = new decimal(1, 0, 0, false, 2);
                this.limitStepValue.DecimalPlaces = 2;

                // ////////////// REAL - set maximum values
                this.limitMaxValue.Maximum = decimal.MaxValue;
                this.limitMinValue.Maximum = decimal.MaxValue;
                this.limitStepValue.Maximum = decimal.MaxValue;
                this.limitMaxValue.Minimum = decimal.MinValue;
                this.limitMinValue.Minimum = decimal.MinValue;

                // ////////////// REAL - restore default values
                this.savedStep = new decimal(1, 0, 0, false, 1);
                return;
            }
            else if (this.IsRangedInteger(basicType))
            {
                // ////////////// Integers - set formats
                this.limitMaxValue.DecimalPlaces = 0;
                this.limitMinValue.DecimalPlaces = 0;
                this.limitMaxValue.Increment = decimal.One;
                this.limitMinValue.Increment = decimal.One;
                this.limitStepValue.Minimum = decimal.One;
                this.limitStepValue.Increment = decimal.One;
                this.limitStepValue.DecimalPlaces = 0;

                // ////////////// Integers - restore default values
                this.savedStep = new decimal(10, 0, 0, false, 1);

                if (basicType.GetBasicTypeName() == "Integer")
                {
                    // ////////////// INTEGER - set maximum values
                    this.limitMaxValue.Maximum = int.MaxValue;
                    this.limitMinValue.Maximum = int.MaxValue;
                    this.limitStepValue.Maximum = int.MaxValue;
                    this.limitMaxValue.Minimum = int.MinValue;
                    this.limitMinValue.Minimum = int.MinValue;
                }
                else
                {
                    // ////////////// LONG INT - set maximum values
                    this.limitMaxValue.Maximum = long.MaxValue;
                    this.limitMinValue.Maximum = long.MaxValue;
                    this.limitStepValue.Maximum = long.MaxValue;
                    this.limitMaxValue.Minimum = long.MinValue;
                    this.limitMinValue.Minimum = long.MinValue;
                }
            }
        }

        /// <summary>
        /// Unchecking blanks the upper limit, remembers its value, clears the default value and
        /// regenerates the type. Checking brings the remembered value back and runs the usual
        /// limit-change handling. The handler does nothing while disabledManuallychange is raised.
        /// </summary>
        private void limitMaxCheck_CheckedChanged(object sender, EventArgs e)
        {
            if (this.disabledManuallychange)
            {
                return;
            }

            this.limitMaxValue.Enabled = this.limitMaxCheck.Checked;
            if (!this.limitMaxValue.Enabled)
            {
                this.limitMaxValue.Text = string.Empty;
                this.savedMax = this.MaxValue;
                this.SetNoDefaultValue();
                this.PrepareNewValueForPropertiesControl();
            }
            else
            {
                this.MaxValue = this.savedMax;
                this.limitMaxValue.Text = this.MaxValue.ToString(CultureInfo.InvariantCulture);
                this.LimitValueChanged(sender, e);
            }
        }

        /// <summary>
        /// Mirrors the upper-limit handler for the lower limit and savedMin.
        /// </summary>
        private void limitMinCheck_CheckedChanged(object sender, EventArgs e)
        {
            if (this.disabledManuallychange)
            {
                return;
            }

            this.limitMinValue.Enabled = this.limitMinCheck.Checked;
            if (!this.limitMinValue.Enabled)
            {
                this.limitMinValue.Text = string.Empty;
                this.savedMin = this.MinValue;
                this.SetNoDefaultValue();
                this.PrepareNewValueForPropertiesControl();
            }
            else
            {
                this.MinValue = this.savedMin;
                this.limitMinValue.Text = this.MinValue.ToString(CultureInfo.InvariantCulture);
                this.LimitValueChanged(sender, e);
            }
        }

        /// <summary>
        /// Works like the limit checkboxes, but a restored step is clamped into the spinner's
        /// bounds first. For example, a saved step of 0.1 on an Integer type, whose step minimum is
        /// 1, comes back as 1.
        /// </summary>
        private void limitStep_CheckedChanged(object sender, EventArgs e)
        {
            if (this.disabledManuallychange)
            {
                return;
            }

            this.limitStepValue.Enabled = this.limitStepCheck.Checked;
            if (!this.limitStepValue.Enabled)
            {
                this.limitStepValue.Text = string.Empty;
                this.savedStep = this.StepValue;
                this.SetNoDefaultValue();
                this.PrepareNewValueForPropertiesControl();
            }
            else
            {
                this.StepValue = Math.Min(this.limitStepValue.Maximum, Math.Max(this.limitStepValue.Minimum, this.savedStep));
                this.limitStepValue.Text = this.limitStepValue.Value.ToString(CultureInfo.InvariantCulture);
                this.LimitValueChanged(sender, e);
            }
        }

        /// <summary>
        /// Any range change clears the default value. While the range panel is enabled and both
        /// limits are checked, an upper limit below the lower one is raised to it, so From 10 To 5
        /// becomes From 10 To 10. A checked step is clamped and becomes the arrow increment of both
        /// limit spinners, so a step of 5 moves them by 5.
        /// </summary>
        private void LimitValueChanged(object sender, EventArgs e)
        {
            if (this.disabledManuallychange)
            {
                return;
            }

            this.SetNoDefaultValue();

            if (this.limitMinCheck.Checked && this.rangesPanel.Enabled && this.MaxValue < this.MinValue && this.limitMaxCheck.Checked)
            {
                this.MaxValue = this.MinValue;
            }

            if (this.limitStepCheck.Checked)
            {
                this.StepValue = Math.Max(this.limitStepValue.Minimum, Math.Min(this.limitStepValue.Maximum, this.StepValue));
                this.limitMaxValue.Increment = this.limitMinValue.Increment = Math.Max(decimal.Zero, this.StepValue);
            }

            this.PrepareNewValueForPropertiesControl();
        }

        /// <summary>
        /// Rebuilds currentType from the combo type plus the range settings and replaces the
        /// constant with fresh data of that type before refreshing the editor, so any constant
        /// entered earlier is dropped. With no valid combo type, currentType keeps its value.
        /// </summary>
        private void PrepareNewValueForPropertiesControl()
        {
            if (this.SelectedPinType != null)
            {
                this.currentType = this.GeneratePinDataFromDialog();
            }

            if (this.currentType != null)
            {
                this.propertiesValue = this.currentType.ToGarmetraType().NewData();
            }

            this.RefreshPropertiesControl();
        }

        /// <summary>
        /// Does nothing for a null or non-ranged type. The basic type name is recorded only when a
        /// range box is checked, but all three slots are overwritten on each call.
        /// </summary>
        private void StoreRange(PinDataType type)
        {
            if (type == null || !this.IsRangedType(type))
            {
                return;
            }

            if (this.limitMinCheck.Checked || this.limitMaxCheck.Checked || this.limitStepCheck.Checked)
            {
                this.valueStored = type.GetBasicTypeName();
            }

            this.states[0] = new Tuple<bool, decimal>(this.limitMinCheck.Checked, this.MinValue);
            this.states[1] = new Tuple<bool, decimal>(this.limitMaxCheck.Checked, this.MaxValue);
            this.states[2] = new Tuple<bool, decimal>(this.limitStepCheck.Checked, this.StepValue);
        }

        /// <summary>
        /// Nothing happens until a range has been stored. Saved limits are always taken over and
        /// each checked limit is reapplied; the step is restored only when the basic type name
        /// matches the stored one. For example, a range stored on Integer and restored on Long
        /// brings back both limits but not the step.
        /// </summary>
        private void RestoreRange(PinDataType type)
        {
            if (this.valueStored == null)
            {
                return;
            }

            System.Diagnostics.Debug.Assert(this.states != null, "states cannot be null");

            bool restoreStep = type.GetBasicTypeName() == this.valueStored;
            this.savedMax = this.states[1].Item2;
            this.savedMin = this.states[0].Item2;
            if (restoreStep)
            {
                this.savedStep = this.states[2].Item2;
            }

            if (this.states[0].Item1)
            {
                this.limitMinCheck.Checked = true;
                this.MinValue = this.states[0].Item2;
                this.limitMinValue.Enabled = true;
            }

            if (this.states[1].Item1)
            {
                this.limitMaxCheck.Checked = true;
                this.MaxValue = this.states[1].Item2;
                this.limitMaxValue.Enabled = true;
            }

            if (this.states[2].Item1 & restoreStep)
            {
                this.limitStepCheck.Checked = true;
                this.StepValue = this.states[2].Item2;
                this.limitMaxValue.Increment = this.states[2].Item2;
                this.limitMinValue.Increment = this.states[2].Item2;
                this.limitStepValue.Enabled = true;
            }
        }

        /// <summary>
        /// Turns the combo type and range controls into a new PinDataType; with no box checked, or
        /// for a non-ranged type, the type is returned unchanged. Limits are clamped to the type's
        /// range, integer limits are truncated, and the clamped values are written back to the
        /// spinners; unchecked ends become -INF or INF. For example, Integer with From 0 checked,
        /// To unchecked and Step 2 checked yields "Integer&lt;0,INF,2&gt;".
        /// </summary>
        private PinDataType GeneratePinDataFromDialog()
        {
            PinDataType type = this.typeComboBox.Type;

            if (type == null)
            {
                return null;
            }

            if (!this.limitMinCheck.Checked && !this.limitMaxCheck.Checked && !this.limitStepCheck.Checked)
            {
                return type;
            }

            string typeName = type.GetBasicTypeName();
            decimal maxValue;
            decimal minValue;

            if (this.IsRangedReal(type))
            {
                maxValue = Math.Max(decimal.MinValue, Math.Min(this.MaxValue, decimal.MaxValue));
                minValue = Math.Min(decimal.MaxValue, Math.Max(this.MinValue, decimal.MinValue));
            }
            else if (this.IsRangedInteger(type))
            {
                if (typeName == "Integer")
                {
                    // For example, an Integer upper limit of 3000000000 becomes 2147483647.
                    maxValue = Math.Max(Convert.ToDecimal(int.MinValue), Math.Min(this.MaxValue, int.MaxValue));
                    minValue = Math.Min(Convert.ToDecimal(int.MaxValue), Math.Max(this.MinValue, int.MinValue));
                }
                else
                {
                    maxValue = Math.Max(Convert.ToDecimal(long.MinValue), Math.Min(this.MaxValue, long.MaxValue));
                    minValue = Math.Min(Convert.ToDecimal(long.MaxValue), Math.Max(this.MinValue, long.MinValue));
                }

                // Truncation drops fractions toward zero: 2.7 becomes 2 and -2.7 becomes -2.
                maxValue = Math.Truncate(maxValue);
                minValue = Math.Truncate(minValue);
            }
            else
            {
                return type;
            }

            // A fixed "." separator keeps the type string independent of the current culture.
            var floatingPointNumbersFormatInfo = new NumberFormatInfo { NumberDecimalSeparator = "." };
            string maxValueAsString = maxValue.ToString(floatingPointNumbersFormatInfo);
            string minValueAsString = minValue.ToString(floatingPointNumbersFormatInfo);

            // Writing the clamped values back keeps the spinners consistent with the generated
            // type.
            this.MinValue = minValue;
            this.MaxValue = maxValue;

            if (!this.limitMinCheck.Checked)
            {
                minValueAsString = "-INF";
            }

            if (!this.limitMaxCheck.Checked)
            {
                maxValueAsString = "INF";
            }

            string step = string.Empty;
            if (this.limitStepCheck.Checked)
            {
                decimal stepValue = this.StepValue;
                if (this.IsRangedInteger(type))
                {
                    if (typeName == "Integer")
                    {
                        stepValue = Math.Min(stepValue, int.MaxValue);
                    }
                    else
                    {
                        stepValue = Math.Min(stepValue, long.MaxValue);
                    }

                    // Integer steps are capped at the type maximum, raised to at least 1 and
                    // truncated, so 0.5 becomes 1.
                    stepValue = Math.Truncate(Math.Max(decimal.One, stepValue));
                }

                step = "," + stepValue.ToString(floatingPointNumbersFormatInfo);
            }

            string nillable = string.Empty;
            // A nillable type keeps its marker after the range: "?" when it is also conditional,
            // "*" otherwise.
            if (type.IsNillable)
            {
                if (type.IsConditional)
                {
                    nillable = "?";
                }
                else
                {
                    nillable = "*";
                }
            }

            return new PinDataType(string.Format("{0}<{1},{2}{3}>{4}", typeName, minValueAsString, maxValueAsString, step, nillable));
        }

        /// <summary>
        /// Opens the help page for the port type, and other port types get the general ports page.
        /// Both the title-bar help button and F1 end up here.
        /// </summary>
        private void MacrofilterPortDefinitionDlg_HelpRequested(object sender, EventArgs hlpevent)
        {
            switch (this.portType)
            {
                case PortType.Input:
                    TallaRoHelp.Show("programming_model/Macrofilters.html#Inputs");
                    break;
                case PortType.Output:
                    TallaRoHelp.Show("programming_model/Macrofilters.html#Outputs");
                    break;
                case PortType.Register:
                    TallaRoHelp.Show("programming_model/Macrofilters.html#Registers");
                    break;
                case PortType.DiagnosticOutput:
                    TallaRoHelp.Show("user_interface/DiagnosticMode.html");
                    break;
                default:
                    TallaRoHelp.Show("programming_model/Macrofilters.html#Ports");
                    break;
            }
        }

        /// <summary>
        /// Drops the provider's reference to this dialog's clone once the dialog closes.
        /// </summary>
        private void MacrofilterPortDefinitionDlg_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (this.imagesProvider != null && this.imagesProvider.SelectedPort != null)
            {
                this.imagesProvider.SelectedPort = null;
            }
        }

        /// <summary>
        /// Gets the editor state and resources for the named input from the properties control's
        /// provider, then appends the current user level as a complexity level resource.
        /// </summary>
        private void RequestPortResources(object sender, string inputname, out List<Data.IDataResource> resources, out Data.IEditorState state)
        {
            state = this.defaultValuePropertiesControl.ImageProvider.GetEditorState(inputname);
            resources = this.defaultValuePropertiesControl.ImageProvider.GetResources(inputname);

            var userLevel = new Data.ComplexityLevelResource((int)AVSSettings.Instance.UserLevel, true);
            resources.Add(userLevel);
        }

        /// <summary>
        /// Passes IO requests from the properties control to MainWindow unchanged.
        /// </summary>
        internal object RequestIoOperations(object sender, string inputName, IoOperation type, object data)
        {
            return MainWindow.ProcessPropertiesIOperations(type, data);
        }

        /// <summary>
        /// Supplies the accessible object defined below.
        /// </summary>
        protected override AccessibleObject CreateAccessibilityInstance()
        {
            return new MacrofilterPortDefinitionDlgAccessibleObject(this);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: creates the controls, nests the panels and wires every event handler
        /// used above. OK starts disabled until RefreshOkButtonEnabling enables it, "no default"
        /// starts checked, and the range checkboxes and spinners start disabled.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.okButton = new System.Windows.Forms.Button();
            this.defaultsButton = new System.Windows.Forms.Button();
            this.nameLabel = new System.Windows.Forms.Label();
            this.typeLabel = new System.Windows.Forms.Label();
            this.nameTextBox = new System.Windows.Forms.TextBox();
            this.defaultValueLabel = new System.Windows.Forms.Label();
            this.tooltipLabel = new System.Windows.Forms.Label();
            this.tooltipTextBox = new System.Windows.Forms.TextBox();
            this.defaultsPanel = new System.Windows.Forms.Panel();
            this.fromInputPanel = new System.Windows.Forms.Panel();
            this.inputsComboBox = new System.Windows.Forms.ComboBox();
            this.defaultFromMacroInputRB = new System.Windows.Forms.RadioButton();
            this.constantValuePanel = new System.Windows.Forms.Panel();
            this.borderPanel = new System.Windows.Forms.Panel();
            this.defaultValuePropertiesControl = new ZENLEVIO.Controls.PropertiesControl();
            this.defaultConstantRB = new System.Windows.Forms.RadioButton();
            this.noDefaultValuePanel = new System.Windows.Forms.Panel();
            this.defaultNullRB = new System.Windows.Forms.RadioButton();
            this.basicsPanel = new System.Windows.Forms.Panel();
            this.typeComboBoxWarning1 = new WelreVio.Controls.TypeComboBoxWarning();
            this.typeComboBox = new WelreVio.Controls.TypeComboBox();
            this.limitLabel = new System.Windows.Forms.Label();
            this.limitMaxCheck = new System.Windows.Forms.CheckBox();
            this.limitStepCheck = new System.Windows.Forms.CheckBox();
            this.limitStepValue = new System.Windows.Forms.NumericUpDown();
            this.limitMaxValue = new System.Windows.Forms.NumericUpDown();
            this.limitMinValue = new System.Windows.Forms.NumericUpDown();
            this.limitMinCheck = new System.Windows.Forms.CheckBox();
            this.panelSetInVariants = new System.Windows.Forms.Panel();
            this.labelSetInVaraints = new System.Windows.Forms.Label();
            this.checkListBoxSetInVariants = new WelreVio.Controls.CheckListBox();
            this.cancelButton = new System.Windows.Forms.Button();
            this.buttonsPanel = new System.Windows.Forms.Panel();
            this.defaultsContainer = new System.Windows.Forms.Panel();
            this.rangesPanel = new System.Windows.Forms.Panel();
            this.tooltipPanel = new System.Windows.Forms.Panel();
            this.typeSelector = new WelreVio.Controls.TypeSelector();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.defaultsPanel.SuspendLayout();
            this.fromInputPanel.SuspendLayout();
            this.constantValuePanel.SuspendLayout();
            this.borderPanel.SuspendLayout();
            this.noDefaultValuePanel.SuspendLayout();
            this.basicsPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)this.limitStepValue).BeginInit();
            ((System.ComponentModel.ISupportInitialize)this.limitMaxValue).BeginInit();
            ((System.ComponentModel.ISupportInitialize)this.limitMinValue).BeginInit();
            this.panelSetInVariants.SuspendLayout();
            this.buttonsPanel.SuspendLayout();
            this.defaultsContainer.SuspendLayout();
            this.rangesPanel.SuspendLayout();
            this.tooltipPanel.SuspendLayout();
            this.SuspendLayout();

            // okButton
            this.okButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.okButton.BackColor = System.Drawing.SystemColors.Control;
            this.okButton.Enabled = false;
            this.okButton.Location = new System.Drawing.Point(339, 10);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(75, 23);
            this.okButton.TabIndex = 3;
            this.okButton.Text = "&OK";
            this.okButton.UseVisualStyleBackColor = false;
            this.okButton.Click += new System.EventHandler(this.btnOk_Click);

            // defaultsButton
            this.defaultsButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.defaultsButton.Location = new System.Drawing.Point(12, 9);
            this.defaultsButton.Name = "defaultsButton";
            this.defaultsButton.Size = new System.Drawing.Size(75, 23);
            this.defaultsButton.TabIndex = 0;
            this.defaultsButton.Text = "Defaults";
            this.defaultsButton.UseVisualStyleBackColor = true;
            this.defaultsButton.Visible = false;
            this.defaultsButton.Click += new System.EventHandler(this.defaultsButton_Click);

            // nameLabel
            this.nameLabel.AutoSize = true;
            this.nameLabel.BackColor = System.Drawing.Color.Transparent;
            this.nameLabel.Location = new System.Drawing.Point(15, 15);
            this.nameLabel.Name = "nameLabel";
            this.nameLabel.Size = new System.Drawing.Size(38, 13);
            this.nameLabel.TabIndex = 0;
            this.nameLabel.Text = "Name:";

            // typeLabel
            this.typeLabel.AutoSize = true;
            this.typeLabel.BackColor = System.Drawing.Color.Transparent;
            this.typeLabel.Location = new System.Drawing.Point(15, 55);
            this.typeLabel.Name = "typeLabel";
            this.typeLabel.Size = new System.Drawing.Size(34, 13);
            this.typeLabel.TabIndex = 2;
            this.typeLabel.Text = "Type:";

            // nameTextBox
            this.nameTextBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.nameTextBox.Location = new System.Drawing.Point(149, 12);
            this.nameTextBox.Name = "nameTextBox";
            this.nameTextBox.Size = new System.Drawing.Size(341, 20);
            this.nameTextBox.TabIndex = 1;
            this.nameTextBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.nameTextBox_KeyDown);
            this.nameTextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.nameTextBox_KeyPress);

            // defaultValueLabel
            this.defaultValueLabel.AutoSize = true;
            this.defaultValueLabel.BackColor = System.Drawing.Color.Transparent;
            this.defaultValueLabel.Dock = System.Windows.Forms.DockStyle.Left;
            this.defaultValueLabel.Location = new System.Drawing.Point(15, 10);
            this.defaultValueLabel.Name = "defaultValueLabel";
            this.defaultValueLabel.Padding = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this.defaultValueLabel.Size = new System.Drawing.Size(73, 16);
            this.defaultValueLabel.TabIndex = 9;
            this.defaultValueLabel.Text = "Default value:";

            // tooltipLabel
            this.tooltipLabel.AutoSize = true;
            this.tooltipLabel.BackColor = System.Drawing.Color.Transparent;
            this.tooltipLabel.Dock = System.Windows.Forms.DockStyle.Left;
            this.tooltipLabel.Location = new System.Drawing.Point(15, 10);
            this.tooltipLabel.Name = "tooltipLabel";
            this.tooltipLabel.Size = new System.Drawing.Size(42, 13);
            this.tooltipLabel.TabIndex = 8;
            this.tooltipLabel.Text = "Tooltip:";

            // tooltipTextBox
            this.tooltipTextBox.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.tooltipTextBox.Location = new System.Drawing.Point(149, 7);
            this.tooltipTextBox.Name = "tooltipTextBox";
            this.tooltipTextBox.Size = new System.Drawing.Size(341, 20);
            this.tooltipTextBox.TabIndex = 2;
            this.tooltipTextBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tooltipTextBox_KeyDown);

            // defaultsPanel
            this.defaultsPanel.AutoSize = true;
            this.defaultsPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.defaultsPanel.BackColor = System.Drawing.Color.Transparent;
            this.defaultsPanel.Controls.Add(this.fromInputPanel);
            this.defaultsPanel.Controls.Add(this.constantValuePanel);
            this.defaultsPanel.Controls.Add(this.noDefaultValuePanel);
            this.defaultsPanel.Location = new System.Drawing.Point(143, 6);
            this.defaultsPanel.MinimumSize = new System.Drawing.Size(352, 0);
            this.defaultsPanel.Name = "defaultsPanel";
            this.defaultsPanel.Size = new System.Drawing.Size(352, 255);
            this.defaultsPanel.TabIndex = 3;

            // fromInputPanel
            this.fromInputPanel.AutoSize = true;
            this.fromInputPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.fromInputPanel.BackColor = System.Drawing.Color.Transparent;
            this.fromInputPanel.Controls.Add(this.inputsComboBox);
            this.fromInputPanel.Controls.Add(this.defaultFromMacroInputRB);
            this.fromInputPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.fromInputPanel.Location = new System.Drawing.Point(0, 195);
            this.fromInputPanel.MinimumSize = new System.Drawing.Size(335, 60);
            this.fromInputPanel.Name = "fromInputPanel";
            this.fromInputPanel.Padding = new System.Windows.Forms.Padding(5);
            this.fromInputPanel.Size = new System.Drawing.Size(352, 60);
            this.fromInputPanel.TabIndex = 3;

            // inputsComboBox
            this.inputsComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.inputsComboBox.Enabled = false;
            this.inputsComboBox.FormattingEnabled = true;
            this.inputsComboBox.Location = new System.Drawing.Point(23, 26);
            this.inputsComboBox.Name = "inputsComboBox";
            this.inputsComboBox.Size = new System.Drawing.Size(312, 21);
            this.inputsComboBox.TabIndex = 1;
            this.inputsComboBox.SelectedIndexChanged += new System.EventHandler(this.inputsComboBox_SelectedIndexChanged);
            this.inputsComboBox.Format += new System.Windows.Forms.ListControlConvertEventHandler(this.inputsComboBox_Format);

            // defaultFromMacroInputRB
            this.defaultFromMacroInputRB.AutoSize = true;
            this.defaultFromMacroInputRB.BackColor = System.Drawing.Color.Transparent;
            this.defaultFromMacroInputRB.Dock = System.Windows.Forms.DockStyle.Top;
            this.defaultFromMacroInputRB.Enabled = false;
            this.defaultFromMacroInputRB.Location = new System.Drawing.Point(5, 5);
            this.defaultFromMacroInputRB.Name = "defaultFromMacroInputRB";
            this.defaultFromMacroInputRB.Size = new System.Drawing.Size(342, 17);
            this.defaultFromMacroInputRB.TabIndex = 0;
            this.defaultFromMacroInputRB.TabStop = true;
            this.defaultFromMacroInputRB.Text = "Value from macrofilter input:";
            this.defaultFromMacroInputRB.UseVisualStyleBackColor = false;
            this.defaultFromMacroInputRB.CheckedChanged += new System.EventHandler(this.RadioCheckChanged);

            // constantValuePanel
            this.constantValuePanel.AutoSize = true;
            this.constantValuePanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.constantValuePanel.BackColor = System.Drawing.Color.Transparent;
            this.constantValuePanel.Controls.Add(this.borderPanel);
            this.constantValuePanel.Controls.Add(this.defaultConstantRB);
            this.constantValuePanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.constantValuePanel.Enabled = false;
            this.constantValuePanel.Location = new System.Drawing.Point(0, 27);
            this.constantValuePanel.MinimumSize = new System.Drawing.Size(335, 57);
            this.constantValuePanel.Name = "constantValuePanel";
            this.constantValuePanel.Padding = new System.Windows.Forms.Padding(5);
            this.constantValuePanel.Size = new System.Drawing.Size(352, 168);
            this.constantValuePanel.TabIndex = 2;

            // borderPanel
            this.borderPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.borderPanel.Controls.Add(this.defaultValuePropertiesControl);
            this.borderPanel.Location = new System.Drawing.Point(23, 27);
            this.borderPanel.Name = "borderPanel";
            this.borderPanel.Padding = new System.Windows.Forms.Padding(1);
            this.borderPanel.Size = new System.Drawing.Size(321, 133);
            this.borderPanel.TabIndex = 0;

            // defaultValuePropertiesControl
            this.defaultValuePropertiesControl.AllowDrop = true;
            this.defaultValuePropertiesControl.BackColor = System.Drawing.SystemColors.Window;
            this.defaultValuePropertiesControl.ContextMenuDisabled = false;
            this.defaultValuePropertiesControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.defaultValuePropertiesControl.DetailedTypeInfoInHelp = false;
            this.defaultValuePropertiesControl.HeaderVisible = false;
            this.defaultValuePropertiesControl.HidingDisabled = true;
            this.defaultValuePropertiesControl.HighlightOddRows = false;
            this.defaultValuePropertiesControl.ImageProvider = null;
            this.defaultValuePropertiesControl.Location = new System.Drawing.Point(1, 1);
            this.defaultValuePropertiesControl.Margin = new System.Windows.Forms.Padding(4);
            this.defaultValuePropertiesControl.Name = "defaultValuePropertiesControl";
            this.defaultValuePropertiesControl.HelpButtonVisible = false;
            this.defaultValuePropertiesControl.SimpleTooltips = false;
            this.defaultValuePropertiesControl.Size = new System.Drawing.Size(317, 129);
            this.defaultValuePropertiesControl.TabIndex = 1;
            this.defaultValuePropertiesControl.PropertyChanged += new ZENLEVIO.Controls.PropertyChangedHandler(this.defaultValuePropertiesControl_DataChange);
            this.defaultValuePropertiesControl.RequestResources += new ZENLEVIO.Controls.RequestResourcesEventHandler(this.RequestPortResources);
            this.defaultValuePropertiesControl.RequestIoOperation += new ZENLEVIO.Controls.RequestIoOperationEventHandler(this.RequestIoOperations);

            // defaultConstantRB
            this.defaultConstantRB.AutoSize = true;
            this.defaultConstantRB.BackColor = System.Drawing.Color.Transparent;
            this.defaultConstantRB.Dock = System.Windows.Forms.DockStyle.Top;
            this.defaultConstantRB.Location = new System.Drawing.Point(5, 5);
            this.defaultConstantRB.Name = "defaultConstantRB";
            this.defaultConstantRB.Size = new System.Drawing.Size(342, 17);
            this.defaultConstantRB.TabIndex = 0;
            this.defaultConstantRB.TabStop = true;
            this.defaultConstantRB.Text = "Constant value:";
            this.defaultConstantRB.UseVisualStyleBackColor = false;
            this.defaultConstantRB.CheckedChanged += new System.EventHandler(this.RadioCheckChanged);

            // noDefaultValuePanel
            this.noDefaultValuePanel.AutoSize = true;
            this.noDefaultValuePanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.noDefaultValuePanel.Controls.Add(this.defaultNullRB);
            this.noDefaultValuePanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.noDefaultValuePanel.Location = new System.Drawing.Point(0, 0);
            this.noDefaultValuePanel.MinimumSize = new System.Drawing.Size(335, 22);
            this.noDefaultValuePanel.Name = "noDefaultValuePanel";
            this.noDefaultValuePanel.Padding = new System.Windows.Forms.Padding(5);
            this.noDefaultValuePanel.Size = new System.Drawing.Size(352, 27);
            this.noDefaultValuePanel.TabIndex = 1;

            // defaultNullRB
            this.defaultNullRB.AutoSize = true;
            this.defaultNullRB.BackColor = System.Drawing.Color.Transparent;
            this.defaultNullRB.Checked = true;
            this.defaultNullRB.Dock = System.Windows.Forms.DockStyle.Top;
            this.defaultNullRB.Location = new System.Drawing.Point(5, 5);
            this.defaultNullRB.Name = "defaultNullRB";
            this.defaultNullRB.Size = new System.Drawing.Size(342, 17);
            this.defaultNullRB.TabIndex = 0;
            this.defaultNullRB.TabStop = true;
            this.defaultNullRB.Text = "No default value";
            this.defaultNullRB.UseVisualStyleBackColor = false;
            this.defaultNullRB.CheckedChanged += new System.EventHandler(this.RadioCheckChanged);

            // basicsPanel
            this.basicsPanel.Controls.Add(this.nameLabel);
            this.basicsPanel.Controls.Add(this.nameTextBox);
            this.basicsPanel.Controls.Add(this.typeLabel);
            this.basicsPanel.Controls.Add(this.typeComboBoxWarning1);
            this.basicsPanel.Controls.Add(this.typeComboBox);
            this.basicsPanel.Controls.Add(this.typeSelector);
            this.basicsPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.basicsPanel.Location = new System.Drawing.Point(0, 15);
            this.basicsPanel.Name = "basicsPanel";
            this.basicsPanel.Padding = new System.Windows.Forms.Padding(15);
            this.basicsPanel.Size = new System.Drawing.Size(504, 78);
            this.basicsPanel.TabIndex = 0;

            // typeComboBoxWarning1
            this.typeComboBoxWarning1.Location = new System.Drawing.Point(120, 49);
            this.typeComboBoxWarning1.Name = "typeComboBoxWarning1";
            this.typeComboBoxWarning1.Size = new System.Drawing.Size(23, 23);
            this.typeComboBoxWarning1.TabIndex = 3;
            this.typeComboBoxWarning1.TargetName = null;
            this.typeComboBoxWarning1.Visible = false;

            // typeComboBox
            this.typeComboBox.AllowDrop = true;
            this.typeComboBox.AllowUnusedTypes = false;
            this.typeComboBox.BackColor = System.Drawing.SystemColors.Window;
            this.typeComboBox.Cursor = System.Windows.Forms.Cursors.IBeam;
            this.typeComboBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.typeComboBoxWarning1.SetHasWarningIcon(this.typeComboBox, true);
            this.typeComboBox.Location = new System.Drawing.Point(149, 51);
            this.typeComboBox.Name = "typeComboBox";
            this.typeComboBox.Padding = new System.Windows.Forms.Padding(2);
            this.typeComboBox.Size = new System.Drawing.Size(341, 21);
            this.typeComboBox.TabIndex = 4;
            this.typeComboBox.TypeChanged += new System.EventHandler(this.TypeComboBox_TypeChanged);
            this.typeComboBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.typeComboBox_KeyDown);

            // typeSelector
            this.typeSelector.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.typeSelector.Location = new System.Drawing.Point(149, 51);
            this.typeSelector.Name = "typeSelector";
            this.typeSelector.Size = new System.Drawing.Size(341, 21);
            this.typeSelector.TabIndex = 5;
            this.typeSelector.Visible = false;
            this.typeSelector.TypeSelected += new System.EventHandler(this.typeSelector_TypeSelected);

            // limitLabel
            this.limitLabel.AutoSize = true;
            this.limitLabel.BackColor = System.Drawing.Color.Transparent;
            this.limitLabel.Dock = System.Windows.Forms.DockStyle.Left;
            this.limitLabel.Location = new System.Drawing.Point(15, 10);
            this.limitLabel.Name = "limitLabel";
            this.limitLabel.Size = new System.Drawing.Size(42, 13);
            this.limitLabel.TabIndex = 7;
            this.limitLabel.Text = "Range:";

            // limitMaxCheck
            this.limitMaxCheck.Enabled = false;
            this.limitMaxCheck.Location = new System.Drawing.Point(263, 9);
            this.limitMaxCheck.Name = "limitMaxCheck";
            this.limitMaxCheck.Size = new System.Drawing.Size(47, 17);
            this.limitMaxCheck.TabIndex = 2;
            this.limitMaxCheck.Text = "To";
            this.limitMaxCheck.UseVisualStyleBackColor = false;
            this.limitMaxCheck.CheckedChanged += new System.EventHandler(this.limitMaxCheck_CheckedChanged);

            // limitStepCheck
            this.limitStepCheck.Enabled = false;
            this.limitStepCheck.Location = new System.Drawing.Point(388, 9);
            this.limitStepCheck.Name = "limitStepCheck";
            this.limitStepCheck.Size = new System.Drawing.Size(54, 17);
            this.limitStepCheck.TabIndex = 4;
            this.limitStepCheck.Text = "Step";
            this.limitStepCheck.UseVisualStyleBackColor = false;
            this.limitStepCheck.CheckedChanged += new System.EventHandler(this.limitStep_CheckedChanged);

            // limitStepValue
            this.limitStepValue.Enabled = false;
            this.limitStepValue.Location = new System.Drawing.Point(445, 8);
            this.limitStepValue.Maximum = new decimal(new int[] { 2147483647, 0, 0, 0 });
            this.limitStepValue.Minimum = new decimal(new int[] { 1, 0, 0, 262144 });
            this.limitStepValue.Name = "limitStepValue";
            this.limitStepValue.Size = new System.Drawing.Size(45, 20);
            this.limitStepValue.TabIndex = 5;
            this.limitStepValue.Value = new decimal(new int[] { 1, 0, 0, 0 });
            this.limitStepValue.ValueChanged += new System.EventHandler(this.LimitValueChanged);

            // limitMaxValue
            this.limitMaxValue.Enabled = false;
            this.limitMaxValue.Location = new System.Drawing.Point(316, 8);
            this.limitMaxValue.Maximum = new decimal(new int[] { 2147483647, 0, 0, 0 });
            this.limitMaxValue.Minimum = new decimal(new int[] { -2147483648, 0, 0, -2147483648 });
            this.limitMaxValue.Name = "limitMaxValue";
            this.limitMaxValue.Size = new System.Drawing.Size(60, 20);
            this.limitMaxValue.TabIndex = 3;
            this.limitMaxValue.ValueChanged += new System.EventHandler(this.LimitValueChanged);

            // limitMinValue
            this.limitMinValue.Enabled = false;
            this.limitMinValue.Location = new System.Drawing.Point(200, 8);
            this.limitMinValue.Maximum = new decimal(new int[] { 2147483647, 0, 0, 0 });
            this.limitMinValue.Minimum = new decimal(new int[] { -2147483648, 0, 0, -2147483648 });
            this.limitMinValue.Name = "limitMinValue";
            this.limitMinValue.Size = new System.Drawing.Size(60, 20);
            this.limitMinValue.TabIndex = 1;
            this.limitMinValue.ValueChanged += new System.EventHandler(this.LimitValueChanged);

            // limitMinCheck
            this.limitMinCheck.Enabled = false;
            this.limitMinCheck.Location = new System.Drawing.Point(149, 9);
            this.limitMinCheck.Margin = new System.Windows.Forms.Padding(0);
            this.limitMinCheck.Name = "limitMinCheck";
            this.limitMinCheck.Size = new System.Drawing.Size(49, 17);
            this.limitMinCheck.TabIndex = 0;
            this.limitMinCheck.Text = "From";
            this.limitMinCheck.UseVisualStyleBackColor = false;
            this.limitMinCheck.CheckedChanged += new System.EventHandler(this.limitMinCheck_CheckedChanged);

            // panelSetInVariants
            this.panelSetInVariants.BackColor = System.Drawing.Color.Transparent;
            this.panelSetInVariants.Controls.Add(this.labelSetInVaraints);
            this.panelSetInVariants.Controls.Add(this.checkListBoxSetInVariants);
            this.panelSetInVariants.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelSetInVariants.Location = new System.Drawing.Point(0, 523);
            this.panelSetInVariants.Name = "panelSetInVariants";
            this.panelSetInVariants.Padding = new System.Windows.Forms.Padding(15, 10, 10, 10);
            this.panelSetInVariants.Size = new System.Drawing.Size(504, 130);
            this.panelSetInVariants.TabIndex = 12;

            // labelSetInVaraints
            this.labelSetInVaraints.AutoSize = true;
            this.labelSetInVaraints.BackColor = System.Drawing.Color.Transparent;
            this.labelSetInVaraints.Dock = System.Windows.Forms.DockStyle.Left;
            this.labelSetInVaraints.Location = new System.Drawing.Point(15, 10);
            this.labelSetInVaraints.Name = "labelSetInVaraints";
            this.labelSetInVaraints.Size = new System.Drawing.Size(77, 13);
            this.labelSetInVaraints.TabIndex = 11;
            this.labelSetInVaraints.Text = "Set in variants:";

            // checkListBoxSetInVariants
            this.checkListBoxSetInVariants.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.checkListBoxSetInVariants.BackColor = System.Drawing.SystemColors.Window;
            this.checkListBoxSetInVariants.Border = System.Windows.Forms.Border3DStyle.Bump;
            this.checkListBoxSetInVariants.Location = new System.Drawing.Point(149, 11);
            this.checkListBoxSetInVariants.Name = "checkListBoxSetInVariants";
            this.checkListBoxSetInVariants.Size = new System.Drawing.Size(341, 107);
            this.checkListBoxSetInVariants.SortCategories = false;
            this.checkListBoxSetInVariants.SortItemsInCategories = false;
            this.checkListBoxSetInVariants.TabIndex = 10;

            // cancelButton
            this.cancelButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.cancelButton.BackColor = System.Drawing.SystemColors.Control;
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(420, 10);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.TabIndex = 4;
            this.cancelButton.Text = "&Cancel";
            this.cancelButton.UseVisualStyleBackColor = false;

            // buttonsPanel
            this.buttonsPanel.BackColor = System.Drawing.Color.Transparent;
            this.buttonsPanel.Controls.Add(this.cancelButton);
            this.buttonsPanel.Controls.Add(this.okButton);
            this.buttonsPanel.Controls.Add(this.defaultsButton);
            this.buttonsPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.buttonsPanel.Location = new System.Drawing.Point(0, 623);
            this.buttonsPanel.Name = "buttonsPanel";
            this.buttonsPanel.Padding = new System.Windows.Forms.Padding(5);
            this.buttonsPanel.Size = new System.Drawing.Size(504, 41);
            this.buttonsPanel.TabIndex = 14;

            // defaultsContainer
            this.defaultsContainer.AutoSize = true;
            this.defaultsContainer.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.defaultsContainer.BackColor = System.Drawing.Color.Transparent;
            this.defaultsContainer.Controls.Add(this.defaultValueLabel);
            this.defaultsContainer.Controls.Add(this.defaultsPanel);
            this.defaultsContainer.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.defaultsContainer.Location = new System.Drawing.Point(0, 249);
            this.defaultsContainer.Name = "defaultsContainer";
            this.defaultsContainer.Padding = new System.Windows.Forms.Padding(15, 10, 10, 10);
            this.defaultsContainer.Size = new System.Drawing.Size(504, 274);
            this.defaultsContainer.TabIndex = 14;

            // rangesPanel
            this.rangesPanel.Controls.Add(this.limitMaxCheck);
            this.rangesPanel.Controls.Add(this.limitStepCheck);
            this.rangesPanel.Controls.Add(this.limitLabel);
            this.rangesPanel.Controls.Add(this.limitStepValue);
            this.rangesPanel.Controls.Add(this.limitMaxValue);
            this.rangesPanel.Controls.Add(this.limitMinCheck);
            this.rangesPanel.Controls.Add(this.limitMinValue);
            this.rangesPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.rangesPanel.Location = new System.Drawing.Point(0, 179);
            this.rangesPanel.Name = "rangesPanel";
            this.rangesPanel.Padding = new System.Windows.Forms.Padding(15, 10, 10, 10);
            this.rangesPanel.Size = new System.Drawing.Size(504, 35);
            this.rangesPanel.TabIndex = 15;

            // tooltipPanel
            this.tooltipPanel.Controls.Add(this.tooltipTextBox);
            this.tooltipPanel.Controls.Add(this.tooltipLabel);
            this.tooltipPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.tooltipPanel.Location = new System.Drawing.Point(0, 214);
            this.tooltipPanel.MinimumSize = new System.Drawing.Size(504, 35);
            this.tooltipPanel.Name = "tooltipPanel";
            this.tooltipPanel.Padding = new System.Windows.Forms.Padding(15, 10, 10, 10);
            this.tooltipPanel.Size = new System.Drawing.Size(504, 35);
            this.tooltipPanel.TabIndex = 16;

            // MacrofilterPortDefinitionDlg
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(504, 664);
            this.Controls.Add(this.basicsPanel);
            this.Controls.Add(this.rangesPanel);
            this.Controls.Add(this.tooltipPanel);
            this.Controls.Add(this.defaultsContainer);
            this.Controls.Add(this.panelSetInVariants);
            this.Controls.Add(this.buttonsPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.HelpButton = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(530, 29);
            this.Name = "MacrofilterPortDefinitionDlg";
            this.Padding = new System.Windows.Forms.Padding(0, 15, 0, 0);
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "<initial caption>";
            this.HelpButtonClicked += new System.ComponentModel.CancelEventHandler(this.MacrofilterPortDefinitionDlg_HelpRequested);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.MacrofilterPortDefinitionDlg_FormClosed);
            this.Shown += new System.EventHandler(this.MacrofilterPortDefinitionDlg_Shown);
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.MacrofilterPortDefinitionDlg_HelpRequested);
            this.defaultsPanel.ResumeLayout(false);
            this.defaultsPanel.PerformLayout();
            this.fromInputPanel.ResumeLayout(false);
            this.fromInputPanel.PerformLayout();
            this.constantValuePanel.ResumeLayout(false);
            this.constantValuePanel.PerformLayout();
            this.borderPanel.ResumeLayout(false);
            this.noDefaultValuePanel.ResumeLayout(false);
            this.noDefaultValuePanel.PerformLayout();
            this.basicsPanel.ResumeLayout(false);
            this.basicsPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)this.limitStepValue).EndInit();
            ((System.ComponentModel.ISupportInitialize)this.limitMaxValue).EndInit();
            ((System.ComponentModel.ISupportInitialize)this.limitMinValue).EndInit();
            this.panelSetInVariants.ResumeLayout(false);
            this.panelSetInVariants.PerformLayout();
            this.buttonsPanel.ResumeLayout(false);
            this.defaultsContainer.ResumeLayout(false);
            this.defaultsContainer.PerformLayout();
            this.rangesPanel.ResumeLayout(false);
            this.rangesPanel.PerformLayout();
            this.tooltipPanel.ResumeLayout(false);
            this.tooltipPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Accessibility object for the dialog; it exposes the dialog and its typeSelector to
        /// derived classes through protected members.
        /// </summary>
        internal class MacrofilterPortDefinitionDlgAccessibleObject : Control.ControlAccessibleObject
        {
            /// <summary>
            /// Casted object of parent.
            /// </summary>
            protected MacrofilterPortDefinitionDlg Object { get; private set; }

            protected WelreVio.Controls.TypeSelector TypeSelector
            {
                get
                {
                    return this.Object.typeSelector;
                }
            }

            /// <summary>
            /// Keeps the dialog reference that the TypeSelector property reads.
            /// </summary>
            public MacrofilterPortDefinitionDlgAccessibleObject(MacrofilterPortDefinitionDlg obj)
                : base(obj)
            {
                this.Object = obj;
            }
        }

        /// <summary>
        /// Direction for GetControl: the Up key maps to Previous and Down to Next.
        /// </summary>
        private enum ControlSearchDirection
        {
            Next,
            Previous,
        }
    }
}
