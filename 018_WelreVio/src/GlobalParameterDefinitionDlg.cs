/*
 * Defines either a global parameter or a queue, depending on editMode, by collecting a name,
 * access level, module, data type, initial value and, for queues, a maximum size. Two public
 * constructors chain into the general one, which builds the controls; the constructor that takes a
 * type and data then adjusts the result, either unwrapping nillable data or replacing the type
 * combo box with a typeSelector. CurrentDataType and DefaultData are the shared state: every type
 * or size change goes through refreshProperties, which converts DefaultData to the current type
 * and rebuilds the initial-value grid. Plugin and editor edits are stored in portClone, which
 * ApplyAttributes copies to a destination, while ImageProvider exposes portClone as the selected
 * port until the form closes.
 */
using AVSSettings = WelreVio.DRAMEVANSettings;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ZENLEVIO.Common;
using WelreVio.Controls;
using WelreVio.Program;
using WelreVio.Repository;
using WelreVio.Source.Tools;
using WelreVio.Properties;
using ZENLEVIO.Controls;
using WelreVio.Data;
using TallaRo.Data.Dialogs;
using TallaRo.Data.InlineEditors;
using Garmetra;
using ZENLEVIO.Controls.PropertyType;
using Translator = ZENLEVIO.Common.Translator;
using String = System.String;

namespace WelreVio
{
    public partial class GlobalParameterDefinitionDlg : Form, ITranslatableControl
    {
        /// <summary>
        /// Working set of port attributes: filled from the constructor's attribute container, read
        /// when a plugin or editor opens, written when it closes, and copied out by
        /// ApplyAttributes.
        /// </summary>
        private readonly TemporaryPortAttributes portClone = new TemporaryPortAttributes();

        private ToolTip nameWarningToolTip = new ToolTip();

        /// <summary>
        /// Initial value for the definition. refreshProperties replaces it whenever it is null, nil
        /// or of another type, and propertiesDataValueChanged rebuilds it from the grid.
        /// </summary>
        public Garmetra.Data DefaultData { get; private set; }
        /// <summary>
        /// Null while the chosen type is invalid or not yet chosen, which keeps OK disabled. In
        /// queue mode this is the array of the item type, not the item type itself.
        /// </summary>
        public PinDataType CurrentDataType { get; private set; }

        public string GlobalParameterName
        {
            get { return nameTextBox.Text; }
        }

        public GlobalParameterAccess Access
        {
            get
            {
                // Index 0 is Public; any other index, including -1, gives Private. Retranslate
                // keeps the items in this order.
                return (accessComboBox.SelectedIndex == 0)
                           ? GlobalParameterAccess.Public
                           : GlobalParameterAccess.Private;
            }
        }

        public ProgramModule Module
        {
            // Returns null when nothing is selected.
            get { return (ProgramModule) selectingModuleComboBox.SelectedItem; }
        }

        /// <summary>
        /// The designer limits the value to 1..1000, so the cast to int cannot overflow.
        /// </summary>
        public int MaxQueueSize 
        {
            get { return (int)nudMaxQueueSize.Value; }
        }

        /// <summary>
        /// Set once in the general constructor; it chooses captions, the array wrapping of queue
        /// types, the grid factory and the help topic.
        /// </summary>
        private readonly EditMode editMode;

        /// <summary>
        /// Set only when the provider is an EditorResourceService; otherwise SelectedPort is never
        /// set or cleared.
        /// </summary>
        EditorResourceService ImageProvider;

        /// <summary>
        /// Global parameter from a given name, type and value. The chained call passes no item and
        /// no type, so it generates a unique name and leaves CurrentDataType null; this body then
        /// overrides the name, type and data.
        /// </summary>
        public GlobalParameterDefinitionDlg(ProgramModel programModel, ProgramModule defaultModule,
            IEditorResourcesProvider imagesProvider, IPortAttributesContainer attributes, 
            string name, PinDataType type, Garmetra.Data defaultData)
            : this(programModel, defaultModule, null, attributes, imagesProvider, 1, EditMode.GlobalParameter)
        {
            //default parameter definition
            propertiesControl.ImageProvider = imagesProvider;

            // Reselects defaultModule after the general constructor forced MainModule; the combo
            // box stays disabled.
            selectingModuleComboBox.SelectedItem = defaultModule;

            //nazwa
            if (name != null)
                nameTextBox.Text = name;

            // Without both a type and data, CurrentDataType stays null and OK stays disabled until
            // the user picks a type.
            if (type != null && defaultData != null)
            {
                // Nillable type with a real value: the inner value is kept. If the type is
                // nillable but neither optional nor conditional, DefaultData stays null and
                // refreshProperties creates a fresh default.
                if (type.IsNillable && !defaultData.IsNil)
                {
                    if (type.IsOptional)
                    {
                        //unwrap optional
                        if (defaultData.TypeKind == TypeKind.OPTIONAL)
                            DefaultData = defaultData.asOptional().Value.Clone();
                        else
                            DefaultData = defaultData.Clone();
                    } else if (type.IsConditional)
                    {
                        //unwrap conditional
                        if (defaultData.TypeKind == TypeKind.CONDITIONAL)
                            DefaultData = defaultData.asConditional().Value.Clone();
                        else
                            DefaultData = defaultData.Clone();
                    }

                    // The grid and combo box work on the unwrapped basic type, so the user edits
                    // the inner value.
                    CurrentDataType = type.GetBasicType();
                    typeComboBox.Text = CurrentDataType.GetTypeName();
                }
                else
                {
                    // Non-nillable type or nil data: the value is kept as is and the type is
                    // chosen through typeSelector instead of the combo box.
                    DefaultData = defaultData.Clone();
                    CurrentDataType = type.GetNonRangedType();
                    typeComboBox.Visible = false;
                    typeComboBoxWarning1.Visible = false;
                    
                    // Advanced users get all filters in the selector.
                    bool allFilters = AVSSettings.Instance.UserLevel == UserLevel.Advanced;
                    // When the original type is an array, only array candidates pass the
                    // predicate; otherwise every candidate passes.
                    typeSelector.InitType(type, type,allFilters,mode=> !type.IsArray || mode.IsArray);
                    // Fits the top panel to the selector plus an 8-pixel margin; the form sizes
                    // itself with GrowAndShrink.
                    basicsPanel.Height = typeSelector.Bottom + 8;
                    typeSelector.Visible = true;
                    typeSelector.TypeSelected += TypeSelector_TypeSelected;
                }
            }

            // Run again because the general constructor evaluated these before this body changed
            // the name, type and data.
            refreshOkButtonEnabling();
            refreshProperties();
            nameTextBox.Select();
        }

        /// <summary>
        /// Queue definition with a maximum size of 10 and no attributes. No type is passed, so the
        /// user must pick an item type before OK is enabled.
        /// </summary>
        public GlobalParameterDefinitionDlg(ProgramModel programModel, ProgramModule defaultModule, IEditorResourcesProvider imagesProvider)
            : this(programModel, defaultModule, null, null, imagesProvider, 10, EditMode.Queue)
        {
            //Queue definition
            propertiesControl.ImageProvider = imagesProvider;

            selectingModuleComboBox.SelectedItem = defaultModule;

            refreshOkButtonEnabling();
            refreshProperties();
            nameTextBox.Select();
        }

        /// <summary>
        /// General constructor shared by both modes. item, when given, switches to editing an
        /// existing definition. maxQueueSize must lie within 1..1000, otherwise NumericUpDown
        /// throws.
        /// </summary>
        public GlobalParameterDefinitionDlg(ProgramModel programModel, ProgramModule defaultModule, GlobalParameterBase item,
            IPortAttributesContainer attributeContainer,
            IEditorResourcesProvider imagesProvider, int maxQueueSize, EditMode mode, PinDataType type = null)
        {
            // Must come first, because every following line uses the designer's controls.
            InitializeComponent();
            editMode = mode;

            propertiesControl.HideColumn(ColumnName.Tip);
            // This may raise ValueChanged; the handler does nothing here because DefaultData and
            // CurrentDataType are still null.
            nudMaxQueueSize.Value = maxQueueSize;

            // The warning control uses TargetName to name the kind of item in its messages.
            if (editMode == EditMode.GlobalParameter)
                typeComboBoxWarning1.TargetName = Translator.Tr("a Global Parameter");
            else
            {
                // Only queue mode shows the maximum-size row.
                typeComboBoxWarning1.TargetName = Translator.Tr("a Queue");
                lblMaxSize.Visible = true;
                nudMaxQueueSize.Visible = true;
            }

            // MainModule goes first so it is always present even when no other modules are loaded
            // and unlocked.
            selectingModuleComboBox.Items.Add(programModel.MainModule);
            accessComboBox.SelectedIndex = 0;

            foreach (ProgramModule module in programModel.LoadedAndUnlockedModules)
                selectingModuleComboBox.Items.Add(module);

            // Picks the default module only if it is loaded.
            if ((defaultModule != null) && defaultModule.IsLoaded)
                selectingModuleComboBox.SelectedItem = defaultModule;
            else
                selectingModuleComboBox.SelectedItem = programModel.MainModule;

            // Overrides the previous choice: new definitions are placed in MainModule, and the
            // combo box cannot be changed. The edit branch below and the first public constructor
            // reselect a module in code.
            selectingModuleComboBox.Enabled = false;
            selectingModuleComboBox.SelectedItem = programModel.MainModule;

            // typ
            typeComboBox.PopulateTypes(
                programModel.GetUsedTypeNames(true), PinDataTypesHelper.GetPossiblePortTypeNames(false), 
                UserTypeRepository.GetUserTypeNames(), null);

            // Editing: a queue shows its item type in the combo box, while CurrentDataType keeps
            // the full array type from the item.
            if (item != null)
            {
                //edycja
                if (editMode == EditMode.GlobalParameter)
                {
                    typeComboBox.Text = item.DataType.GetTypeName();
                }
                else
                {
                    //queue
                    typeComboBox.Text = item.DataType.GetArrayItemType().GetTypeName();
                }
                nameTextBox.Text = item.Identifier;
                selectingModuleComboBox.SelectedItem = item.ParentModule;
                CurrentDataType = item.DataType;
                // DefaultData is taken as a clone of the item's value, not the item's own
                // instance.
                DefaultData = item.DefaultData.Clone();

                // Maps access to the combo box indexes used by the Access property.
                GlobalParameterAccess glAccess = item.Access;

                //public ?
                if (glAccess == GlobalParameterAccess.Public)
                    accessComboBox.SelectedIndex = 0;
                else
                    accessComboBox.SelectedIndex = 1;
            }
            else
            {
                // nowa zmienna globalna
                //nazwa
                string paramType = editMode == EditMode.GlobalParameter ? "GlobalParameter" : "Queue";
                // Generates a unique name using the "GlobalParameter" or "Queue" kind chosen
                // above.
                nameTextBox.Text = programModel.GetNewUniqueGlobalParameterName(true, "", paramType);
                if (type != null)
                {
                    // passed type
                    if (editMode == EditMode.GlobalParameter)
                    {
                        typeComboBox.Text = type.GetTypeName();
                        CurrentDataType = type;
                    }
                    else
                    {
                        // queue
                        typeComboBox.Text = type.GetTypeName();
                        // For a queue the combo box shows the item type, but the stored type is
                        // the array of it.
                        CurrentDataType = type.MakeArrayType();
                    }
                }
            }

            // Runs after the name and type are final so the OK state and grid match them.
            refreshOkButtonEnabling();
            refreshProperties();
            propertiesControl.ImageProvider = imagesProvider;

            Translator.RegisterTranslation(this);

            this.propertiesControl.EditorOpened += EditorOpened;
            this.propertiesControl.EditorClosed += EditorClosed;
            this.propertiesControl.PluginOpened += PluginOpened;
            this.propertiesControl.PluginClosed += PluginClosed;

            // Attributes are copied only after the grid is built; when no container is given,
            // portClone starts empty.
            if (attributeContainer != null)
                portClone.CopyAttributesFrom(attributeContainer);
            // Publishing portClone lets the provider's editors see the attributes being edited;
            // FormClosed clears it again.
            ImageProvider = imagesProvider as EditorResourceService;
            if (ImageProvider != null)
                ImageProvider.SelectedPort = portClone;
        }

        /// <summary>
        /// Mirrors the selector's choice into the combo box text.
        /// </summary>
        private void TypeSelector_TypeSelected(object sender, EventArgs e)
        {
            typeComboBox.Text = typeSelector.GetSelectedType().GetTypeName();
        }

        /// <summary>
        /// Plugins that are not attribute containers are ignored.
        /// </summary>
        private void PluginOpened(object sender, string name, IEditPlugin plugin)
        {
            IAttributeContainer attribs = plugin as IAttributeContainer;
            if (attribs == null)
                return;
            SendDataToPlugin(attribs, name);
        }

        private void PluginClosed(object sender, string name, IEditPlugin plugin)
        {
            IAttributeContainer attribs = plugin as IAttributeContainer;
            if (attribs == null)
                return;
            GetDataFromPlugin(attribs, name);
        }

        private void EditorOpened(object sender, string name, IDataDialog dialog)
        {
            IAttributeContainer attribs = dialog as IAttributeContainer;
            if (attribs == null)
                return;
            SendDataToPlugin(attribs, name);
        }

        private void EditorClosed(object sender, string name, IDataDialog dialog)
        {
            IAttributeContainer attribs = dialog as IAttributeContainer;
            if (attribs == null)
                return;
            GetDataFromPlugin(attribs, name);
        }

        /// <summary>
        /// Sends the stored plugin configuration to an opening editor or plugin. When the name has
        /// a child part (Item2 of SplitName), the child attributes with that name are used instead
        /// of portClone itself. Nothing is sent when no child matches or no configuration is
        /// stored.
        /// </summary>
        private void SendDataToPlugin(IAttributeContainer containter, string name)
        {
            IPortAttributesContainer attributes = portClone;
            if (attributes == null)
                return;
            var nameParts = PortChildrenData.SplitName(name);
            if (!string.IsNullOrEmpty(nameParts.Item2))
                attributes = portClone.ChildrenAttributes.FirstOrDefault(c => c.Name == nameParts.Item2);
            if (attributes == null || attributes.PluginConfig == null)
                return;
            containter.SetAttribute(attributes.PluginConfig.Type.Name, attributes.PluginConfig.Value, attributes.PluginConfig.AdditionalData);
        }

        /// <summary>
        /// Stores each attribute returned by a closing editor or plugin as a plugin configuration.
        /// With no child part, portClone.PluginConfig is overwritten for each attribute, so the
        /// last one remains. With a child part, the child entry is found or created and added to
        /// ChildrenAttributes, and its configuration is overwritten in the same way.
        /// </summary>
        private void GetDataFromPlugin(IAttributeContainer containter, string name)
        {
            var nameParts = PortChildrenData.SplitName(name);
            var attributesList = containter.Attributes();
            if (attributesList == null)
                return;
            foreach (Tuple<string, string, byte[]> attribute in attributesList)
            {
                IPortAttributesContainer attributes = portClone;
                if (attributes == null)
                    return;
                if (!string.IsNullOrEmpty(nameParts.Item2))
                    attributes = portClone.ChildrenAttributes.FirstOrDefault(c => c.Name == nameParts.Item2);
                else
                {
                    portClone.PluginConfig = new WelreVio.Program.Attribute(new AttributeType(attribute.Item1), name, attribute.Item2, attribute.Item3);
                    continue;
                }
                if (attributes == null)
                {
                    PortChildrenData data = new PortChildrenData(nameParts.Item2, portClone);
                    portClone.ChildrenAttributes.Add(data);
                    attributes = data;
                }
                attributes.PluginConfig = new WelreVio.Program.Attribute(new AttributeType(attribute.Item1), name, attribute.Item2, attribute.Item3);
            }
        }

        /// <summary>
        /// Refreshes state with OK button.
        /// </summary>
        private void refreshOkButtonEnabling()
        {
            // OK needs a type, a valid identifier and a selected module. The grid shares this
            // state, so the initial value cannot be edited while the definition is incomplete.
            string validIdentifierMessage;
            okButton.Enabled = (CurrentDataType != null) &&
                               DataHelper.IsValidIdentifier(nameTextBox.Text, out validIdentifierMessage) &&
                               (selectingModuleComboBox.SelectedItem is ProgramModule);
            propertiesControl.Enabled = okButton.Enabled;
        }

        /// <summary>
        /// Brings DefaultData in line with CurrentDataType, then rebuilds the grid with a single
        /// "Initial Value" property. It returns without change while no type is chosen.
        /// </summary>
        private void refreshProperties()
        {
            if (CurrentDataType == null)
                return;

            string type = CurrentDataType.GetTypeName();

            // Null or nil data is replaced by the type's fresh default.
            if (DefaultData == null || DefaultData.IsNil)
            {
                DefaultData = CurrentDataType.ToGarmetraType().NewData();
            }
            else if (DefaultData.Type.Name != type)
            {
                //update data
                Garmetra.Data newData = CurrentDataType.ToGarmetraType().NewData();
                //wrapped to wrapped
                if (DataHelper.IsWrappedType(DefaultData.Type))
                {
                    // Old value wrapped around inner type T. If the new type is T itself, the
                    // inner value is copied. If the new type wraps another type whose name equals
                    // T's name, the inner value is copied again.
                    Garmetra.Type defType = DataHelper.GetWrappedType(DefaultData.Type);
                    if (defType.Name == type)
                    {
                        //wrapped <- wrapped
                        newData.AssignFrom(DataHelper.GetWrappedData(DefaultData));
                    }

                    // wrapped -> new wrapped
                    if (DataHelper.IsWrappedType(CurrentDataType.ToGarmetraType()))
                    {
                        Garmetra.Type newType = DataHelper.GetWrappedType(CurrentDataType.ToGarmetraType());
                        if (defType.Name == newType.Name)
                        {
                            newData.AssignFrom(DataHelper.GetWrappedData(DefaultData));
                        }
                    }

                }
                else
                {
                    // Unwrapped old value: conversion is attempted and its result is not checked.
                    newData.TryAssignFrom(DefaultData);
                }


                DefaultData = newData;
            }
            // Redrawing is paused while the grid is rebuilt; the finally block resumes it even if
            // building the property throws.
            this.propertiesControl.SuspendRedrawing();
            try
            {
                propertiesControl.ClearProperties(true);
                // The grid factories take the value as a struct, not as Data.
                Garmetra.Struct obj = Garmetra.Type.WriteDataToRValue(DefaultData);
                ZENLEVIO.Controls.PropertyType.RValue value;
                // Queue mode passes the current maximum size to the queue factory.
                if (this.editMode == EditMode.GlobalParameter)
                    value = ZENLEVIO.Controls.PropertiesFactory.Produce(propertiesControl, Translator.Tr("Initial Value"), CurrentDataType.ToGarmetraType(), obj, null);
                else value = ZENLEVIO.Controls.PropertiesFactory.ProduceQueue(propertiesControl, Translator.Tr("Initial Value"), CurrentDataType.ToGarmetraType(), obj, null, (int)nudMaxQueueSize.Value);
                value.Expand();
                propertiesControl.AddProperty(value);
            }
            finally
            {
                this.propertiesControl.ResumeRedrawing();
            }
        }

        /// <summary>
        /// Recomputes CurrentDataType from the combo box (as an array in queue mode), or null when
        /// invalid. The grid is rebuilt for a valid type, cleared for a type whose IsValid is
        /// false, and left disabled when null. Attributes are notified only when the type differs
        /// from the previous one.
        /// </summary>
        private void typeComboBox_TypeChanged(object sender, EventArgs e)
        {
            PinDataType previousType = CurrentDataType;
            //typ danych
            if (typeComboBox.IsTypeValid)
            {
                if (editMode == EditMode.GlobalParameter)
                {
                	CurrentDataType = typeComboBox.Type;
                }
                else
                {
                    CurrentDataType = typeComboBox.Type.MakeArrayType();
                }
            }
            else
            {
                CurrentDataType = null;
            }

            refreshOkButtonEnabling();

            if (CurrentDataType != null)
            {
                if (CurrentDataType.IsValid)
                    refreshProperties();
                else propertiesControl.ClearProperties(true);
            }

            if (previousType != CurrentDataType && portClone!=null)
            {
                PortAttributesContainer.AttributeTypeChanged(portClone);
            }
        }

        /// <summary>
        /// Clearing the items loses the selection, so the index is saved first and restored unless
        /// it was -1.
        /// </summary>
        public void Retranslate()
        {
            int accessIndex = accessComboBox.SelectedIndex;
            accessComboBox.Items.Clear();
            accessComboBox.Items.Add(Translator.Tr("Public"));
            accessComboBox.Items.Add(Translator.Tr("Private"));
            if (accessIndex != -1)
                accessComboBox.SelectedIndex = accessIndex;

            moduleLabel.Text = String.Format("{0}:", Translator.Tr("Module"));
            typeLabel.Text = String.Format("{0}:", Translator.Tr("Type"));
            nameLabel.Text = String.Format("{0}:", Translator.Tr("Name"));
            accessLabel.Text = String.Format("{0}:", Translator.Tr("Access"));

            lblMaxSize.Text = String.Format("{0}:", Translator.Tr("Max Size"));
            cancelButton.Text = Translator.Tr("Cancel");
            okButton.Text = Translator.Tr("OK");

            // In queue mode the type caption is overwritten with "Item Type", so this must follow
            // the general label assignments above.
            if (editMode == EditMode.GlobalParameter)
                Text = string.Format("{0}", Translator.Tr("Creating Global Parameter"));
            else
            {
                Text = string.Format("{0}", Translator.Tr("Creating Queue"));
                typeLabel.Text = String.Format("{0}:", Translator.Tr("Item Type"));
            }
        }

        /// <summary>
        /// Clicking empty panel space moves focus to OK.
        /// </summary>
        private void clientPanelClick(object sender, EventArgs e)
        {
            okButton.Focus();
        }

        /// <summary>
        /// Shows the warning icon with a tooltip that combines the kind-specific message,
        /// containing the typed name, with the validator's reason. It also refreshes OK because the
        /// name is one of its conditions.
        /// </summary>
        private void nameTextBox_TextChanged(object sender, EventArgs e)
        {
            string validIdentifierMessage;
            if (!DataHelper.IsValidIdentifier(nameTextBox.Text, out validIdentifierMessage))
            {
                string toolTipBaseString;
                if (editMode == EditMode.GlobalParameter)
                    toolTipBaseString = Translator.Tr("'{0}' is not a valid name for a Global Parameter.");
                else
                    toolTipBaseString = Translator.Tr("'{0}' is not a valid name for a Queue.");
                toolTipBaseString += "\n" + validIdentifierMessage;
                nameWarningToolTip.SetToolTip(nameWarningPictureBox, String.Format(toolTipBaseString, nameTextBox.Text));
                nameWarningPictureBox.Visible = true;
            }
            else
            {
                nameWarningPictureBox.Visible = false;
            }

            refreshOkButtonEnabling();
        }

        /// <summary>
        /// Copies the attributes edited in this dialog onto a caller's container, for example after
        /// OK.
        /// </summary>
        internal void ApplyAttributes(IPortAttributesContainer destination)
        {
            destination.CopyAttributesFrom(portClone);
        }

        /// <summary>
        /// Handles both HelpButtonClicked and HelpRequested; the EventArgs parameter accepts both
        /// event argument types. Each mode opens its own help topic.
        /// </summary>
        private void GlobalParameterDefinitionDlg_HelpRequested(object sender, EventArgs hlpevent)
        {
            switch (this.editMode)
            {
                case EditMode.GlobalParameter:
                    TallaRoHelp.Show(HelpTools.GetUrlForFilterKind(FilterKind.ParameterAccessBlock));
                    break;
                case EditMode.Queue:
                    TallaRoHelp.Show(HelpTools.GetUrlForFilterKind(FilterKind.QueueAccessBlock));
                    break;
            }
        }

        /// <summary>
        /// Removes portClone from the provider so the provider no longer holds this dialog's
        /// attributes.
        /// </summary>
        private void GlobalParameterDefinitionDlg_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (ImageProvider != null && ImageProvider.SelectedPort != null)
            {
                ImageProvider.SelectedPort = null;
            }
        }

        /// <summary>
        /// Every grid edit rebuilds DefaultData from the edited value and updates the port
        /// attributes.
        /// </summary>
        private void propertiesDataValueChanged(object sender, ZENLEVIO.Controls.PropertyChangedArgs e)
        {
            DefaultData = DataHelper.CreateDefaultFromRValue(CurrentDataType, e.Value);
            MainWindow.UpdateAttributesOnPropertyChange(this.portClone, e.Reason, e.AffectedPortName);
        }

        /// <summary>
        /// Adds a complexity resource built from the current user level to the provider's resources
        /// for the input.
        /// </summary>
        private void propertiesRequestPortResources(object sender, string inputName, out List<IDataResource> resources, out IEditorState state)
        {
            state = this.propertiesControl.ImageProvider.GetEditorState(inputName);
            resources = this.propertiesControl.ImageProvider.GetResources(inputName);
            var complexityResource = new ComplexityLevelResource((int)AVSSettings.Instance.UserLevel,true);
            resources.Add(complexityResource);
        }

        /// <summary>
        /// Delegates file and other IO requests from the grid to the main window.
        /// </summary>
        internal object propertiesRequestIoOperations(object sender, string inputName, IoOperation type, object data)
        {
            return MainWindow.ProcessPropertiesIOperations(type, data);
        }

        /// <summary>
        /// A list value is trimmed from its end to the new limit; for example, 12 items with a
        /// maximum of 10 lose indexes 11 and 10. Any other kind of value is dropped, so
        /// refreshProperties creates a fresh default. The grid is then rebuilt with the new limit.
        /// </summary>
        private void NudMaxQueueSize_ValueChanged(object sender, EventArgs e)
        {
            if(DefaultData != null)
            {
                if(DefaultData.TypeKind == TypeKind.LIST)
                {
                    // trim queue if current data is greater than max queue size
                    var lst = DefaultData.asList();
                    while(lst.Count > nudMaxQueueSize.Value)
                    {
                        lst.Remove(lst.Count - 1);
                    }
                }
                else
                {
                    DefaultData = null;
                }
            }
            refreshProperties();
        }
    }
}
