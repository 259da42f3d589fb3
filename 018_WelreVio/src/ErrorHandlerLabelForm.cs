/*
 * Shows a dialog for choosing the error-handler label of a variant of a task macrofilter, either
 * for a new variant (variant is null) or for an existing one. The constructor sets the title,
 * works out the starting value, hosts an inline "Enum" editor plugin in flowLayoutPanel1 and hooks
 * its EditChange event. Each edit re-runs SelectedItemChanged, which enables OK only for a label
 * the parent macrofilter can take. Callers read the choice through Label after the dialog closes.
 */
using System;
using System.Drawing;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms;
using Garmetra;
using TallaRo.Data.InlineEditors;
using WelreVio.Program;
using WelreVio.Data;
using ZENLEVIO.Common;
namespace WelreVio
{
    public partial class ErrorHandlerLabelForm : Form
    {
        private readonly PinDataType dataType;
        private readonly IEditPlugin plugin;
        private readonly Macrofilter parentMacro;
        /// <summary>
        /// Null in create mode; in edit mode holds the variant's current label, so choosing that
        /// same label again keeps OK enabled.
        /// </summary>
        private readonly VariantLabel? oldLabel;

        public VariantLabel Label
        {
            get
            {
                // A new VariantLabel is built from the editor's current data on every read, so the
                // value follows the editor at the moment of the call.
                return new VariantLabel(plugin.GetData(), dataType);
            }
        }

        /// <summary>
        /// Throws ArgumentException if no "Enum" inline editor that is also a Control can be found,
        /// if parentMacro is null, or if it is not a task macrofilter.
        /// </summary>
        public ErrorHandlerLabelForm(MacrofilterVariant variant, Macrofilter parentMacro)
        {
            InitializeComponent();

            dataType = Macrofilter.ErrorHandlerDataType;
            var enumType = dataType.ToGarmetraType();

            label1.Text = Translator.Tr("Error handler") + ":";
            
            this.cancelButton.Text = "&" + Translator.Tr("Cancel");

            Garmetra.Data initialData;
            if (variant != null)
            {
                Text = Translator.Tr("Edit Error Handler of ") + parentMacro.Name;
                this.oldLabel = variant.Label;
                try
                {
                    var oldData = variant.Label.ToGarmetra(dataType);
                    initialData = DataHelper.CreateDefaultFromRValue(dataType, oldData.asStruct());
                }
                catch (Exception)
                {
                    // Any failure converting the old label falls back to the enum type's default
                    // data, so the dialog still opens.
                    initialData = enumType.NewData();
                }
            }
            else
            {
                this.oldLabel = null;
                Text = Translator.Tr("Create New Error Handler of ") + parentMacro.Name;
                initialData = enumType.NewData();
            }

            // The plugin must implement both IEditPlugin and Control, because it is added to
            // flowLayoutPanel1 as a child control.
            plugin = DataHandlerManager.Instance.GetInlineEditor("Enum");
            var control = plugin as Control;
            if (plugin == null || control == null)
                throw new ArgumentException("Cannot find proper plugin.");

            this.flowLayoutPanel1.Controls.Add(control);
            control.Visible = true;
            control.Anchor = AnchorStyles.None;
            control.Size = new Size(203, 20);

            plugin.SetData(initialData);
            // The handler is attached only after the initial data is set; the button state for
            // that data comes from the explicit call at the end of the constructor.
            plugin.EditChange += plugin_EditChange;
            control.Select();

            this.parentMacro = parentMacro;

            if (parentMacro == null)
                throw new ArgumentException("Parent macrofilter cannot be null");

            if (parentMacro.Structure != MacroStructure.Task)
                throw new ArgumentException("Cannot add error handlers to non task macrofilter");

            SelectedItemChanged();
        }

        private void plugin_EditChange(object sender, EventArgs e)
        {
            SelectedItemChanged();
        }

        private void SelectedItemChanged()
        {
            // OK is enabled when the parent has no variant with this label, or when the label is
            // the one being edited. Editing a variant labelled X and leaving X selected gives
            // HasVariant true but Label == oldLabel, so OK stays on. In create mode oldLabel is
            // null, so any label already in use disables OK.
            acceptButton.Enabled = !parentMacro.HasVariant(Label) ||
                Label != null && Label == oldLabel;
        }

        /// <summary>
        /// The designer wires both HelpButtonClicked and HelpRequested to this handler.
        /// </summary>
        private void ErrorHandlerLabelForm_HelpRequested(object sender, EventArgs hlpevent)
        {
            TallaRoHelp.Show("programming_model/ErrorHandling.html");
        }
    }
}
