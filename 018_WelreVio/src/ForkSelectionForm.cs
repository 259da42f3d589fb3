/*
 * A dialog for choosing the port that decides which variant of a macrofilter runs. The caller
 * either picks an existing fork-capable input or register, or describes a new port by its kind,
 * name and data type. Most radio buttons and edit boxes feed into RefreshAcceptButtonEnabled,
 * which keeps OK disabled until the current mode has a usable choice. acceptButton_Click then
 * checks the choice again and closes with DialogResult.OK. Callers read the outcome through
 * PortUsage, NewPortType, NewPortName, NewPortDataType and ExistingForkPort.
 */
using WelreVio.Controls;
using ZENLEVIO.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace WelreVio
{
    public partial class ForkSelectionForm : Form
    {
        #region Constants

        /// <summary>
        /// The three types offered as quick radio buttons; also passed to the type combo box and
        /// used by SetNewPortDataTypeImpl to map a type onto a radio.
        /// </summary>
        private static readonly string[] CommonForkTypes = { "Integer", "Bool", "String" };

        /// <summary>
        /// Base name for a new port; the Macrofilter constructor appends 1, 2, … to it until the
        /// name is free.
        /// </summary>
        private const string defaultInputPortName = "inName";

        #endregion Constants

        #region Types

        public enum ForkPortUsage
        {
            New,
            Existing
        }

        public enum PortType
        {
            Input,
            Register,
            None
        }

        #endregion Types

        #region Properties

        #region PortUsage

        /// <summary>
        /// Derived only from existingPortRadioButton, so any state other than Existing reads as
        /// New.
        /// </summary>
        public ForkPortUsage PortUsage
        {
            get
            {
                return existingPortRadioButton.Checked ? ForkPortUsage.Existing : ForkPortUsage.New;
            }

            set
            {
                // Besides checking the radio, each branch moves focus to the control that mode
                // uses.
                if (value == ForkPortUsage.Existing)
                {
                    existingPortRadioButton.Checked = true;
                    forkComboBox1.Select();
                }
                else
                {
                    newPortRadioButton.Checked = true;
                    portNameTextBox.Select();
                }
            }
        }

        #endregion PortUsage

        #region NewPortType

        public PortType NewPortType
        {
            get
            {
                // In New mode this returns Register whenever inputRadioButton is unchecked;
                // Existing mode always gives None.
                if (PortUsage == ForkPortUsage.New)
                {
                    return inputRadioButton.Checked ? PortType.Input : PortType.Register;
                }

                return PortType.None;
            }

            set
            {
                switch (value)
                {
                    case PortType.Input:
                        inputRadioButton.Checked = true;
                        break;

                    case PortType.Register:
                        registerRadioButton.Checked = true;
                        break;

                    // Setting None (or any other value) switches the dialog to existing-port mode
                    // rather than clearing the kind radios.
                    default:
                        existingPortRadioButton.Checked = true;
                        break;
                }
            }
        }

        #endregion NewPortType

        #region NewPortName

        public string NewPortName
        {
            get
            {
                return portNameTextBox.Text;
            }

            set
            {
                portNameTextBox.Text = value;
            }
        }

        #endregion NewPortName

        #region NewPortDataType

        public PinDataType NewPortDataType
        {
            get
            {
                return GetNewPortDataTypeImpl();
            }

            set
            {
                SetNewPortDataTypeImpl(value);
            }
        }

        #endregion NewPortDataType

        #region ExistingForkPort

        public Program.IForkablePort ExistingForkPort
        {
            get
            {
                // Null in New mode, even if the combo still holds a selection.
                return existingPortRadioButton.Checked ? forkComboBox1.SelectedPort : null;
            }
        }

        #endregion ExistingForkPort

        #region Header

        public string Header
        {
            get
            {
                return headerLabel.Text;
            }

            set
            {
                headerLabel.Text = value;
                // An empty or null header also hides its panel, so the dialog shrinks in the flow
                // layout.
                headerPanel.Visible = !string.IsNullOrEmpty(value);
            }
        }

        #endregion Header

        #endregion Properties

        #region Constructor

        /// <summary>
        /// Shared setup: the other constructors chain to this one and then decide the port mode.
        /// </summary>
        public ForkSelectionForm( Program.ProgramModel programModel )
        {
            InitializeComponent();

            typeComboBox.AllowNillableTypes = true;
            // The lambda is the validity test for the type list: it accepts a name only if it
            // parses into a PinDataType that DataHelper allows for forks, and any exception while
            // constructing the type counts as invalid.
            typeComboBox.PopulateTypes(
                programModel.GetUsedTypeNames(true),
                PinDataTypesHelper.GetPossiblePortTypeNames( true ),
                Repository.UserTypeRepository.GetUserTypeNames(),
                CommonForkTypes,
                ( string typeName ) =>
                {
                    try
                    {
                        return DataHelper.IsForkDataTypeValid( new PinDataType( typeName ) );
                    }
                    catch { return false; }
                }
            );

            // Runs after InitializeComponent, so translated texts replace the designer's texts.
            Translate();

            portNameTextBox.Focus();
            // Setting the text fires portNameTextBox_TextChanged, which computes the first
            // OK-button state.
            portNameTextBox.Text = defaultInputPortName;
        }

        public ForkSelectionForm( Program.Macrofilter macrofilter )
            : this( macrofilter.ParentProgram )
        {
            // Inputs go first and registers after them, each filtered to data types valid for a
            // fork.
            var forkablePorts = new List<Program.IForkablePort>();

            forkablePorts.AddRange( macrofilter.Inputs.Where( input => DataHelper.IsForkDataTypeValid( input.DataType ) ) );
            forkablePorts.AddRange( macrofilter.Registers.Where( register => DataHelper.IsForkDataTypeValid( register.DataType ) ) );

            if( forkablePorts != null &&
                forkablePorts.Count > 0)
            {
                // The macrofilter's current Fork is passed along with the list, and existing mode
                // is shown whenever at least one port qualifies.
                forkComboBox1.PopulatePortsList(forkablePorts, macrofilter.Fork);
                SetAvailablePortMode(ForkPortUsage.Existing);
            }
            else
            {
                SetAvailablePortMode( ForkPortUsage.New );
            }

            // Finds a free name by numbering: if "inName" and "inName1" are both in use, the loop
            // ends at "inName2".
            var tempPortName = defaultInputPortName;
            var i = 1;
            while( macrofilter.IsMacroPortNameInUse( tempPortName ) )
            {
                tempPortName = string.Format( "{0}{1}", defaultInputPortName, i );
                i++;
            }
            portNameTextBox.Text = tempPortName;
        }

        public ForkSelectionForm( Program.ProgramModel programModel, IEnumerable<Program.IForkablePort> forkPorts )
            : this( programModel )
        {
            // A null or empty sequence falls back to new-port mode and keeps the existing-ports
            // panel hidden.
            if( forkPorts != null &&
                forkPorts.Any() )
            {
                forkComboBox1.PopulatePortsList( forkPorts, null );
                SetAvailablePortMode( ForkPortUsage.Existing );
            }
            else
            {
                SetAvailablePortMode( ForkPortUsage.New );
            }
        }

        #endregion Constructor

        #region Event handlers

        void forkComboBox1_SelectedItemChanged( object sender, EventArgs e )
        {
            // Picking a port switches to existing mode; if the radio was unchecked, this already
            // triggers a refresh through usageRadioCheckChanged.
            existingPortRadioButton.Checked = true;
            RefreshAcceptButtonEnabled();
        }

        #endregion Event handlers

        #region Methods

        private void SetAvailablePortMode( ForkPortUsage mode )
        {
            if( mode == ForkPortUsage.Existing )
            {
                // With the existing-ports panel shown, the new-port panel loses its right padding.
                // When that panel is hidden again, the 30-pixel padding returns.
                newPortPanel.Padding = new Padding(0);
                existingPortsPanel.Visible = true;
                // Goes through the PortUsage setter, which also checks the radio and moves focus.
                this.PortUsage = ForkPortUsage.Existing;
            }
            else
            {
                existingPortsPanel.Visible = false;
                newPortPanel.Padding = new Padding( 0, 0, 30, 0 );
                this.PortUsage = ForkPortUsage.New;
            }
        }

        #region Translator

        private void Translate()
        {
            Text = "###";
            messageLabel.Text = Translator.Tr( "The value appearing on the forking port will decide, which variant of the macrofilter will be executed." );
            // Set through the Header property, so the header panel that the designer hides becomes
            // visible.
            Header = Translator.Tr( "Define forking port" );

            acceptButton.Text = Translator.Tr( "OK" );
            cancelButton.Text = Translator.Tr( "Cancel" );
            nameLabel.Text = Translator.Tr( "Name" ) + ":";
            typeLabel.Text = Translator.Tr( "Port type" ) + ":";
            dataTypeLabel.Text = Translator.Tr( "Data type" ) + ":";
            inputRadioButton.Text = Translator.Tr( "Macrofilter input" );
            registerRadioButton.Text = Translator.Tr( "Macrofilter register" );
            forkComboBox1.DefaultText = Translator.Tr( "Select port..." );
            typeComboBoxWarning1.TargetName = Translator.Tr("a Forking Port");
            newPortRadioButton.Text = Translator.Tr( "Create new port:" );
            existingPortRadioButton.Text = Translator.Tr( "Select existing port:" );
            boolTypeHintLabel.Text = Translator.Tr( "Used in 'if-then-else' conditional statement" );
            switchTypeHintLabel.Text = Translator.Tr("Equivalent of 'switch-case' statement");
            otherTypeRadioButton.Text = Translator.Tr( "Other type" );
        }

        #endregion Translator

        #region Event handlers

        /// <summary>
        /// Wired to both the input and register radios, so it runs for the button being unchecked
        /// and for the one being checked. Only the checked one rewrites the name.
        /// </summary>
        private void radioButton_CheckedChanged( object sender, EventArgs e )
        {
            // Choosing a port kind always means creating a new port, so usage switches to New.
            newPortRadioButton.Checked = true;

            if( ( sender as RadioButton ).Checked )
            {
                if ( sender == inputRadioButton )
                {
                    // Swaps the prefix: "regName" becomes "inName". A name without a prefix, e.g.
                    // "count", becomes "incount".
                    NewPortName = string.Format( "in{0}", NewPortName.StartsWith( "reg" ) ? NewPortName.Substring( 3 ) : NewPortName );
                }
                else if ( sender == registerRadioButton )
                {
                    // "inName" becomes "regName"; only a leading "in" is stripped before "reg" is
                    // added.
                    NewPortName = string.Format( "reg{0}", NewPortName.StartsWith( "in" ) ? NewPortName.Substring( 2 ) : NewPortName );
                }
            }
        }

        private void portNameTextBox_Enter( object sender, EventArgs e )
        {
            // Selects only the part after the prefix, so typing replaces "Name" in "inName" but
            // keeps "in". A text of exactly "in" selects nothing.
            if (portNameTextBox.Text.StartsWith("in"))
            {
                portNameTextBox.Select(2, portNameTextBox.Text.Length - 2);
            }
            else if (portNameTextBox.Text.StartsWith("reg"))
            {
                portNameTextBox.Select(3, portNameTextBox.Text.Length - 3);
            }
            else
            {
                portNameTextBox.SelectAll();
            }
        }

        private void portNameTextBox_KeyDown( object sender, KeyEventArgs e )
        {
            // Enter either confirms (same checks as clicking OK) or, while OK is disabled, moves
            // on to the type box.
            if( e.KeyData == Keys.Return )
            {
                if( acceptButton.Enabled )
                {
                    acceptButton_Click( sender, EventArgs.Empty );
                }
                else
                {
                    typeComboBox.Focus();
                }
            }
        }

        private void portNameTextBox_KeyPress( object sender, KeyPressEventArgs e )
        {
            if( e.KeyChar == '\r' )
            {
                // Marks the carriage-return character as handled, so the text box does not process
                // Enter a second time after KeyDown has acted on it.
                e.Handled = true;
            }
        }

        private void portNameTextBox_TextChanged( object sender, EventArgs e )
        {
            RefreshAcceptButtonEnabled();
        }

        private void typeComboBox_TypeChanged( object sender, EventArgs e )
        {
            // Editing the type implies creating a new port, so usage switches to New before the
            // refresh.
            newPortRadioButton.Checked = true;
            RefreshAcceptButtonEnabled();
        }

        private void typeComboBox_KeyDown( object sender, KeyEventArgs e )
        {
            if( e.KeyData == Keys.Return
                && acceptButton.Enabled )
            {
                acceptButton_Click( sender, EventArgs.Empty );
            }
        }
        #endregion Event handlers

        /// <summary>
        /// Also called directly from the Enter-key handlers. It repeats the type check that
        /// RefreshAcceptButtonEnabled makes, adds a name check, and returns without closing if
        /// either fails.
        /// </summary>
        private void acceptButton_Click(object sender, EventArgs e)
        {
            if( PortUsage == ForkPortUsage.New )
            {
                // Verify correctness of port type
                bool isTypeValid = false;
                // A quick type radio is valid by definition; otherwise the combo must hold a
                // parseable type that is also fork-valid.
                if( boolRadioButton.Checked || integerRadioButton.Checked || stringRadioButton.Checked )
                {
                    isTypeValid = true;
                }
                else
                {
                    isTypeValid = typeComboBox.IsTypeValid && DataHelper.IsForkDataTypeValid( typeComboBox.Type );
                }

                if( !isTypeValid )
                {
                    return;
                }

                string errorString = default( string );
                // The naming rule depends on the port kind: registers and inputs are checked by
                // different MacrofilterHelper methods, which supply the error text for the warning
                // box.
                var nameIsValid = NewPortType == PortType.Register ? Program.MacrofilterHelper.IsRegisterNameValid( portNameTextBox.Text, out errorString ) : Program.MacrofilterHelper.IsInputNameValid( portNameTextBox.Text, out errorString );
                if( nameIsValid == false )
                {
                    portNameTextBox.Select();
                    ZENLEVIO.Forms.MessageBox.Show( Translator.Tr( "Specified fork port name is invalid" ), errorString, MessageBoxButtons.OK, MessageBoxIcon.Warning );
                    return;
                }
            }
            else
            {
                // In existing mode the dialog only closes when a port is actually selected.
                if (forkComboBox1.SelectedPort == null)

                {
                    return;
                }
            }
            DialogResult = DialogResult.OK;
            Close();
        }

        private void DisableOptions()
        {
            // Only the controls of the chosen mode stay enabled: the whole new-port panel, or the
            // fork combo box.
            newPortPanel.Enabled = newPortRadioButton.Checked;
            forkComboBox1.Enabled = existingPortRadioButton.Checked;
        }

        /// <summary>
        /// Recomputes OK from the current mode and, in New mode, also enables the type box only
        /// when no quick type radio is checked. Initially no type radio is checked, so the combo
        /// decides validity.
        /// </summary>
        private void RefreshAcceptButtonEnabled()
        {
            if( PortUsage == ForkPortUsage.Existing )
            {
                acceptButton.Enabled = forkComboBox1.SelectedPort != null;
            }
            else
            {
                bool isTypeValid = false;
                if( boolRadioButton.Checked || integerRadioButton.Checked || stringRadioButton.Checked )
                {
                    isTypeValid = true;
                    typeComboBox.Enabled = false;
                }
                else
                {
                    typeComboBox.Enabled = true;
                    isTypeValid = typeComboBox.IsTypeValid && DataHelper.IsForkDataTypeValid( typeComboBox.Type );
                }
                // New mode also needs a non-empty name; the stricter name rules are only checked
                // on accept.
                acceptButton.Enabled = isTypeValid && !string.IsNullOrEmpty( portNameTextBox.Text );
                // A refresh in New mode puts focus back in the name box, unless the type box holds it.
                if( !typeComboBox.ContainsFocus )
                    portNameTextBox.Focus();
            }
        }

        /// <summary>
        /// Each of the two usage radios fires this when its state flips, so one switch runs it
        /// twice.
        /// </summary>
        private void usageRadioCheckChanged( object sender, EventArgs e )
        {
            RefreshAcceptButtonEnabled();
            DisableOptions();
        }

        private PinDataType GetNewPortDataTypeImpl()
        {
            // Returns null when no type radio is checked, which is the designer's starting state.
            if (otherTypeRadioButton.Checked)
            {
                return typeComboBox.Type;
            }
            else if (boolRadioButton.Checked)
            {
                return new PinDataType( "Bool" );
            }
            else if (integerRadioButton.Checked)
            {
                return new PinDataType( "Integer" );
            }
            else if (stringRadioButton.Checked)
            {
                return new PinDataType( "String" );
            }

            return null;
        }

        private void SetNewPortDataTypeImpl(PinDataType val)
        {
            if( val != null )
            {
                // A type that matches a quick type checks that type's radio and disables the
                // combo. Any other type, or null, selects Other and writes the name, or an empty
                // string, into the combo.
                var typeName = val.GetTypeName();
                if( CommonForkTypes.Contains( typeName ) )
                {
                    otherTypeRadioButton.Checked = false;
                    typeComboBox.Enabled = false;

                    switch( typeName )
                    {
                        case "Bool":
                            boolRadioButton.Checked = true;
                            break;

                        case "Integer":
                            integerRadioButton.Checked = true;
                            break;

                        case "String":
                            stringRadioButton.Checked = true;
                            break;

                        default:
                            otherTypeRadioButton.Checked = true;
                            typeComboBox.Enabled = true;
                            break;
                    }
                }
                else
                {
                    otherTypeRadioButton.Checked = true;
                    typeComboBox.Enabled = true;
                    typeComboBox.Text = typeName;
                }
            }
            else
            {
                otherTypeRadioButton.Checked = true;
                typeComboBox.Enabled = true;
                typeComboBox.Text = "";
            }
        }

        /// <summary>
        /// Shared by all four type radios. Checking one runs this for both the old radio and the
        /// new one.
        /// </summary>
        private void typeRadioCheckChanged( object sender, EventArgs e )
        {
            RefreshAcceptButtonEnabled();
        }

        private void typeComboBox_Enter( object sender, EventArgs e )
        {
            // Focusing the combo selects Other, which through typeRadioCheckChanged re-enables it
            // and refreshes OK.
            otherTypeRadioButton.Checked = true;
        }

        #endregion Methods
    }
}
