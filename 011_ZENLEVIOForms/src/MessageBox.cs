/*
 * Shows a modal dialog built from a MessageBoxParameters object: title, header, message, details,
 * icon, button set, and an optional checkbox, input box and help links. ShowCustom creates the
 * form; its constructor fills in and shows only the controls that have content. The private
 * ShowDialog then picks an owner, presets the result to the cancel button's result, and blocks
 * until the dialog closes. Clicking a button stores that button's DialogResult and closes the
 * form. Afterwards ShowCustom writes the checkbox state and input text back into the same
 * parameters object, so callers read them from there. The Show overloads only fill in parameters
 * and call ShowCustom.
 */
using TallaRo.Controls;
using WelreVio.Controls;
using ZENLEVIO.Common;
using ZENLEVIO.Forms.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace ZENLEVIO.Forms
{
    public class MessageBox : Form
    {
        /// <summary>
        /// Pairs a caption with the handler that runs when the matching link label in the Help
        /// group is clicked.
        /// </summary>
        public class Link
        {
            public string Text { get; set; }
            public EventHandler Handler { get; set; }

            public Link() { }

            public Link(string text, EventHandler handler)
            {
                Text = text;
                Handler = handler;
            }
        }

        /// <summary>
        /// Kept as given. ShowCustom changes this same instance once the dialog closes.
        /// </summary>
        public MessageBoxParameters Parameters { get; private set; }
        /// <summary>
        /// The value ShowDialog returns. It is preset from the cancel button and overwritten by
        /// Button_Click, so closing through the title bar returns the preset value.
        /// </summary>
        private DialogResult messageBoxResult;
        /// <summary>
        /// Holds only the buttons SetButtons configured, in left-to-right order. It is searched for
        /// the AcceptingButton/CancellingButton overrides and listed in the clipboard text.
        /// </summary>
        private List<Button> buttons = new List<Button>();

        /// <summary>
        /// Captions come straight from the Custom*Text parameters, so those must already hold the
        /// wording to display.
        /// </summary>
        private void ConfigureButton(Button button, DialogResult result, string text)
        {
            button.Visible = true;
            button.DialogResult = result;
            button.Text = text;
            buttons.Add(button);
        }

        /// <summary>
        /// Maps the button set onto button1..button3 from left to right and picks the default
        /// accept and cancel buttons. AbortRetryIgnore sets no CancelButton, so ShowDialog disables
        /// the close box. Unknown values fall to the OK case, where the single button is both
        /// accept and cancel.
        /// </summary>
        private void SetButtons(MessageBoxParameters p)
        {
            switch (p.Buttons)
            {
                case MessageBoxButtons.AbortRetryIgnore:
                    ConfigureButton(button1, DialogResult.Abort, p.CustomAbortText);
                    ConfigureButton(button2, DialogResult.Retry, p.CustomRetryText);
                    ConfigureButton(button3, DialogResult.Ignore, p.CustomIgnoreText);
                    AcceptButton = button2;
                    break;
                case MessageBoxButtons.OKCancel:
                    ConfigureButton(button1, DialogResult.OK, p.CustomOKText);
                    ConfigureButton(button2, DialogResult.Cancel, p.CustomCancelText);
                    AcceptButton = button1;
                    CancelButton = button2;
                    break;
                case MessageBoxButtons.RetryCancel:
                    ConfigureButton(button1, DialogResult.Retry, p.CustomRetryText);
                    ConfigureButton(button2, DialogResult.Cancel, p.CustomCancelText);
                    AcceptButton = button1;
                    CancelButton = button2;
                    break;
                case MessageBoxButtons.YesNo:
                    ConfigureButton(button1, DialogResult.Yes, p.CustomYesText);
                    ConfigureButton(button2, DialogResult.No, p.CustomNoText);
                    AcceptButton = button1;
                    CancelButton = button2;
                    break;
                case MessageBoxButtons.YesNoCancel:
                    ConfigureButton(button1, DialogResult.Yes, p.CustomYesText);
                    ConfigureButton(button2, DialogResult.No, p.CustomNoText);
                    ConfigureButton(button3, DialogResult.Cancel, p.CustomCancelText);
                    AcceptButton = button1;
                    CancelButton = button3;
                    break;
                case MessageBoxButtons.OK:
                default:
                    ConfigureButton(button1, DialogResult.OK, p.CustomOKText);
                    AcceptButton = button1;
                    CancelButton = button1;
                    break;
            }
        }

        /// <summary>
        /// Hand, Question and Exclamation have their own images; Asterisk and any other value get
        /// the information image. The image built here is disposed in Dispose.
        /// </summary>
        private void SetIcon(MessageBoxIcon icon)
        {
            switch (icon)
            {
                case MessageBoxIcon.Hand:
                    iconPictureBox.Image = HighDPIHelper.SelectAndScaleImage(Resources.critical, Resources.critical_256px);
                    break;
                case MessageBoxIcon.Question:
                    iconPictureBox.Image = HighDPIHelper.SelectAndScaleImage(Resources.question, Resources.question_256px);
                    break;
                case MessageBoxIcon.Exclamation:
                    iconPictureBox.Image = HighDPIHelper.SelectAndScaleImage(Resources.warning, Resources.warning_256px);
                    break;
                case MessageBoxIcon.Asterisk:
                default:
                    iconPictureBox.Image = HighDPIHelper.SelectAndScaleImage(Resources.information, Resources.information_256px);
                    break;
            }
        }

        /// <summary>
        /// InitializeComponent must run before any control is touched. SetButtons must run before
        /// the accept/cancel overrides further down, because they search the list it fills.
        /// </summary>
        private MessageBox(MessageBoxParameters parameters)
        {
            Parameters = parameters;
            InitializeComponent();

            // Initialize texts
            detailsToggleButton.Text = ZENLEVIO.Common.Translator.Tr("Details");
            linksGroupBox.Text = ZENLEVIO.Common.Translator.Tr("Help");

            // Limit maximum size to current screen with.
            // 'window height' = 'flow layout panel height' + 'form border size'
            // We want to know a maximum 'flow layout panel height', so we subtract the 'form border size'.
            flowLayoutPanel.MaximumSize = new Size(0, Screen.FromControl(this).WorkingArea.Height - (this.Size.Height - this.ClientSize.Height));            

            // Fill fields
            if (!string.IsNullOrEmpty(parameters.Title))
                this.Text = parameters.Title;
            else
                this.Text = Application.ProductName.Replace("TallaRo Executor", "Executor");

            // Details go into the collapsible text box at the bottom, which the Details toggle
            // reveals.
            if (!string.IsNullOrEmpty(parameters.Details))
            {
                detailsTextBox.Text = parameters.Details;
                detailsToggleButton.Visible = true;
            }

            headerLabel.Text = parameters.Header;
            if (!string.IsNullOrEmpty(parameters.Message))
            {
                messageLabel.Text = parameters.Message;
                messageLabel.Visible = true;

                // If the text is huge, show more details
                if (string.IsNullOrEmpty(detailsTextBox.Text) && parameters.Message.Length > 800)
                {
                    // A message over 800 characters with no Details is split: a 1000-character
                    // message shows its first 800 characters plus "..." in the label, and all 1000
                    // under Details.
                    detailsTextBox.Text = parameters.Message;
                    detailsToggleButton.Visible = true;
                    messageLabel.Text = parameters.Message.Substring(0, 800) + "...";
                }
            }

            SetIcon(parameters.Icon);
            // Runs after the details handling, so the Details toggle may already be visible
            // whatever buttons follow.
            SetButtons(parameters);

            // Tick checkbox and make it visible if developer needs to configure this behaviour
            if (!string.IsNullOrEmpty(parameters.CheckboxText))
            {
                checkBox.Text = parameters.CheckboxText;
                checkBox.Checked = parameters.CheckboxChecked;
                checkBox.Visible = true;
            }

            // Add buttons of links, if there are any
            if (parameters.Links != null)
            {
                foreach (var l in parameters.Links)
                {
                    // C# foreach gives each iteration a fresh l, so every label calls its own
                    // link's handler.
                    System.Windows.Forms.LinkLabel lab = new WelreVio.Controls.LinkLabel();
                    lab.Text = l.Text;
                    lab.LinkClicked += (s, e) => l.Handler(s, e);
                    lab.AutoSize = true;
                    // The rescaled 440 width keeps long link texts wrapping inside the 450-wide
                    // group box.
                    lab.MaximumSize = HighDPIHelper.Rescale(new Size(440, 0));
                    lab.Margin = new Padding(3);
                    lab.Font = new Font("Segoe UI", 9f);
                    linksPanel.Controls.Add(lab);
                }

                // An empty list leaves the Help group hidden; a null list skips this whole block.
                linksGroupBox.Visible = parameters.Links.Count > 0;
            }

            inlineDetailsTextBox.Text = parameters.InlineDetails;
            // Both extra detail areas are shown only when their text is non-empty.
            inlineDetailsTextBox.Visible = !string.IsNullOrEmpty(parameters.InlineDetails);
            additionalDetailsLabel.Text = parameters.AdditionalDetails;
            additionalDetailsLabel.Visible = !string.IsNullOrEmpty(parameters.AdditionalDetails);

            // Make a textbox for user to enter text visible if InputText is not null
            if (parameters.InputText != null)
            {
                // An empty string still shows the box; only null hides it.
                inputTextBox.Text = parameters.InputText;
                inputTextBox.Visible = true;
            }

            // Buttons setup
            if (parameters.AcceptingButton != DialogResult.None)
            {
                // Takes the first configured button with that result. If none matches, this sets
                // AcceptButton to null and discards the default chosen by SetButtons; the cancel
                // override below behaves the same way.
                var acceptButton = buttons.FirstOrDefault(b => b.DialogResult == parameters.AcceptingButton);
                AcceptButton = acceptButton;
            }

            if (parameters.CancellingButton != DialogResult.None)
            {
                var cancelButton = buttons.FirstOrDefault(b => b.DialogResult == parameters.CancellingButton);
                CancelButton = cancelButton;
            }

            // Halves the centering offset. For example, a 151-high panel and a 101-high table give
            // (75 − 50) / 2 = 12, so the table sits 12 pixels from the top.
            mainMessageTableLayoutPanel.Location = new Point(0, (centeringPanel.Height / 2 - mainMessageTableLayoutPanel.Height / 2) / 2);
        }

        /// <summary>
        /// Shared by all three buttons; the result is the DialogResult that ConfigureButton gave
        /// the sender.
        /// </summary>
        private void Button_Click(object sender, EventArgs e)
        {
            var b = (Button)sender;
            messageBoxResult = b.DialogResult;
            Close();
        }

        /// <summary>
        /// Hides Form.ShowDialog so that callers get messageBoxResult. The active form is used as
        /// owner only when it belongs to this thread; with no owner at all, the dialog appears in
        /// the taskbar.
        /// </summary>
        private DialogResult ShowDialog(IWin32Window owner)
        {
            // If owner is not specified, stay where you were, and show up in taskbar.
            if (owner == null)
            {
                var activeForm = Form.ActiveForm;
                if (activeForm != null && !activeForm.InvokeRequired)
                    owner = activeForm;
            }

            if (owner == null)
                this.ShowInTaskbar = true;

            // Preset so that a close that does not go through a button reports the cancel choice.
            if(CancelButton != null)
                messageBoxResult = CancelButton.DialogResult;

            // This is critical situation. Don't allow user to close it in any way.
            ControlBox = CancelButton != null;

            // The base return value is ignored; messageBoxResult is what counts.
            base.ShowDialog(owner);
            return messageBoxResult;
        }

        /// <summary>
        /// An input box gets its text selected so the user can type over it; otherwise the accept
        /// button gets focus.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            var acceptButton = AcceptButton as Button;
            if (inputTextBox.Visible)
                inputTextBox.SelectAll();
            else if (acceptButton != null)
                acceptButton.Focus();

            base.OnShown(e);
        }

        /// <summary>
        /// Relaying out the outer panel lets the auto-sized form grow or shrink with the details
        /// box.
        /// </summary>
        private void DetailsToggleButton_CheckedChanged(object sender, EventArgs e)
        {
            detailsTextBox.Visible = detailsToggleButton.Checked;
            flowLayoutPanel.PerformLayout();
        }

        /// <summary>
        /// Collects title, header, message, input as "[text]", checkbox as "[x] " or "[ ] " plus
        /// its caption, the extra details, the link texts, the buttons as "[OK] [Cancel]", and the
        /// details. Empty parts are dropped and the rest are joined by "\n---\n". A long message
        /// appears truncated from the label and again in full from the details box.
        /// </summary>
        private string BuildClipboardText()
        {
            var result = new List<string>();
            result.Add(this.Text);
            result.Add(headerLabel.Text);
            result.Add(messageLabel.Text);
            if (inputTextBox.Visible)
                result.Add("[" + inputTextBox.Text + "]");
            if (checkBox.Visible)
                result.Add((checkBox.Checked ? "[x] " : "[ ] ") + checkBox.Text);
            result.Add(additionalDetailsLabel.Text);
            result.Add(inlineDetailsTextBox.Text);

            foreach (var l in linksPanel.Controls.OfType<System.Windows.Forms.LinkLabel>())
                result.Add(l.Text);

            result.Add(string.Join(" ", buttons.Select(b => "[" + b.Text + "]")));
            result.Add(detailsTextBox.Text);

            return string.Join("\n---\n", result.Where(i => !string.IsNullOrEmpty(i)));
        }

        private void MessageBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Reacts only to Control+C with no other modifier. KeyPreview lets the form see the
            // key before the focused control.
            if (e.KeyCode == Keys.C && e.Modifiers == Keys.Control)
            {
                var text = BuildClipboardText();
                // Clipboard errors are swallowed; the key is still marked handled.
                try { Clipboard.SetText(text); } catch { }
                e.Handled = true;
            }
        }

        #region Static methods

        public static DialogResult Show(string header, string message, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return ShowCustom(new MessageBoxParameters
            {
                Header = header,
                Message = message,
                Buttons = buttons,
                Icon = icon,
            });
        }

        public static DialogResult Show(IWin32Window owner, string title, string header, string message, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return ShowCustom(new MessageBoxParameters
            {
                Owner = owner,
                Title = title,
                Header = header,
                Message = message,
                Buttons = buttons,
                Icon = icon,
            });
        }

        public static DialogResult Show(IWin32Window owner, string title, string header, string message, string details, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return ShowCustom(new MessageBoxParameters
            {
                Owner = owner,
                Title = title,
                Header = header,
                Message = message,
                Details = details,
                Buttons = buttons,
                Icon = icon,
            });
        }

        public static DialogResult ShowCustom(MessageBoxParameters parameters)
        {
            var m = new MessageBox(parameters);
            var result = m.ShowDialog(parameters.Owner);
            // Written back after the dialog closes. The hidden input box still has text, so
            // InputText comes back as the box's text even when it was passed in as null.
            parameters.CheckboxChecked = m.checkBox?.Checked ?? false;
            parameters.InputText = m.inputTextBox.Text;
            return result;
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // Disposes the image SetIcon created, which the designer container does not own.
            iconPictureBox?.Image?.Dispose();
            base.Dispose(disposing);
        }

        #region InitializeComponent

        private IContainer components;
        private FlowLayoutPanel flowLayoutPanel;
        private Panel centeringPanel;
        private TableLayoutPanel mainMessageTableLayoutPanel;
        private PictureBox iconPictureBox;
        private Label headerLabel;
        private FlowLayoutPanel messageBodyFlowLayoutPanel;
        private Label messageLabel;
        private TextBox inputTextBox;
        private CheckBox checkBox;
        private Label additionalDetailsLabel;
        private TextBox inlineDetailsTextBox;
        private GroupBox linksGroupBox;
        private FlowLayoutPanel linksPanel;
        private Panel buttonsPanel;
        private CheckBox detailsToggleButton;
        private FlowLayoutPanel buttonsFlowLayoutPanel;
        private Button button1;
        private Button button2;
        private Button button3;
        private TextBox detailsTextBox;

        /// <summary>
        /// Builds a top-down stack of a white centering panel, a grey button bar and a hidden
        /// details box. Most content is 450 wide inside a 530-wide dialog that sizes itself to its
        /// visible controls.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ZENLEVIO.Forms.MessageBox));
            flowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            centeringPanel = new System.Windows.Forms.Panel();
            mainMessageTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            iconPictureBox = new System.Windows.Forms.PictureBox();
            headerLabel = new System.Windows.Forms.Label();
            messageBodyFlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            messageLabel = new System.Windows.Forms.Label();
            inputTextBox = new System.Windows.Forms.TextBox();
            checkBox = new System.Windows.Forms.CheckBox();
            additionalDetailsLabel = new System.Windows.Forms.Label();
            inlineDetailsTextBox = new System.Windows.Forms.TextBox();
            linksGroupBox = new System.Windows.Forms.GroupBox();
            linksPanel = new System.Windows.Forms.FlowLayoutPanel();
            buttonsPanel = new System.Windows.Forms.Panel();
            detailsToggleButton = new System.Windows.Forms.CheckBox();
            buttonsFlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            button1 = new System.Windows.Forms.Button();
            button2 = new System.Windows.Forms.Button();
            button3 = new System.Windows.Forms.Button();
            detailsTextBox = new System.Windows.Forms.TextBox();
            ((System.ComponentModel.ISupportInitialize)(iconPictureBox)).BeginInit();
            flowLayoutPanel.SuspendLayout();
            centeringPanel.SuspendLayout();
            mainMessageTableLayoutPanel.SuspendLayout();
            messageBodyFlowLayoutPanel.SuspendLayout();
            linksGroupBox.SuspendLayout();
            linksPanel.SuspendLayout();
            buttonsPanel.SuspendLayout();
            buttonsFlowLayoutPanel.SuspendLayout();
            SuspendLayout();
            // 
            // flowLayoutPanel
            // 
            flowLayoutPanel.AutoSize = true;
            flowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            flowLayoutPanel.AutoScroll = true;
            flowLayoutPanel.WrapContents = false;
            flowLayoutPanel.Name = "flowLayoutPanel";
            flowLayoutPanel.BackColor = System.Drawing.Color.White;
            flowLayoutPanel.Controls.Add(centeringPanel);
            flowLayoutPanel.Controls.Add(buttonsPanel);
            flowLayoutPanel.Controls.Add(detailsTextBox);
            flowLayoutPanel.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            flowLayoutPanel.Padding = System.Windows.Forms.Padding.Empty;
            flowLayoutPanel.Margin = System.Windows.Forms.Padding.Empty;
            // 
            // centeringPanel
            //
            centeringPanel.AutoSize = true;
            centeringPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            centeringPanel.Name = "centeringPanel";
            centeringPanel.BackColor = System.Drawing.Color.White;
            centeringPanel.Controls.Add(mainMessageTableLayoutPanel);
            centeringPanel.MinimumSize = new System.Drawing.Size(530, 151);
            centeringPanel.Padding = System.Windows.Forms.Padding.Empty;
            centeringPanel.Margin = System.Windows.Forms.Padding.Empty;
            // 
            // mainMessageTableLayoutPanel
            // 
            mainMessageTableLayoutPanel.AutoSize = true;
            mainMessageTableLayoutPanel.BackColor = System.Drawing.Color.White;
            mainMessageTableLayoutPanel.ColumnCount = 2;
            mainMessageTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(System.Windows.Forms.SizeType.Absolute, 70F));
            mainMessageTableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            mainMessageTableLayoutPanel.Controls.Add(iconPictureBox, 0, 0);
            mainMessageTableLayoutPanel.Controls.Add(headerLabel, 1, 0);
            mainMessageTableLayoutPanel.Controls.Add(messageBodyFlowLayoutPanel, 1, 1);
            mainMessageTableLayoutPanel.MaximumSize = new System.Drawing.Size(530, 0);
            mainMessageTableLayoutPanel.Name = "mainMessageTableLayoutPanel";
            mainMessageTableLayoutPanel.Padding = new System.Windows.Forms.Padding(3);
            mainMessageTableLayoutPanel.Margin = System.Windows.Forms.Padding.Empty;
            mainMessageTableLayoutPanel.RowCount = 2;
            mainMessageTableLayoutPanel.RowStyles.Add(new RowStyle());
            mainMessageTableLayoutPanel.RowStyles.Add(new RowStyle());
            mainMessageTableLayoutPanel.Tag = "XC";
            // 
            // iconPictureBox
            // 
            iconPictureBox.Dock = System.Windows.Forms.DockStyle.Fill;
            iconPictureBox.Name = "iconPictureBox";
            iconPictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            iconPictureBox.Padding = new System.Windows.Forms.Padding(5, 0, 0, 0);
            // 
            // headerLabel
            // 
            headerLabel.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            headerLabel.AutoSize = true;
            headerLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            headerLabel.ForeColor = System.Drawing.Color.Gray;
            headerLabel.Name = "headerLabel";
            headerLabel.MaximumSize = new System.Drawing.Size(450, 0);
            // 
            // messageBodyFlowLayoutPanel
            // 
            messageBodyFlowLayoutPanel.AutoSize = true;
            messageBodyFlowLayoutPanel.Name = "messageBodyFlowLayoutPanel";
            messageBodyFlowLayoutPanel.BackColor = System.Drawing.Color.White;
            messageBodyFlowLayoutPanel.Controls.Add(messageLabel);
            messageBodyFlowLayoutPanel.Controls.Add(inputTextBox);
            messageBodyFlowLayoutPanel.Controls.Add(checkBox);
            messageBodyFlowLayoutPanel.Controls.Add(additionalDetailsLabel);
            messageBodyFlowLayoutPanel.Controls.Add(inlineDetailsTextBox);
            messageBodyFlowLayoutPanel.Controls.Add(linksGroupBox);
            messageBodyFlowLayoutPanel.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            messageBodyFlowLayoutPanel.Padding = System.Windows.Forms.Padding.Empty;
            messageBodyFlowLayoutPanel.Margin = System.Windows.Forms.Padding.Empty;
            // 
            // messageLabel
            // 
            messageLabel.AutoSize = true;
            messageLabel.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            messageLabel.ForeColor = System.Drawing.Color.DimGray;
            messageLabel.Margin = new System.Windows.Forms.Padding(3);
            messageLabel.MaximumSize = new System.Drawing.Size(450, 0);
            messageLabel.Name = "messageLabel";
            messageLabel.Visible = false;
            // 
            // inputTextBox
            // 
            inputTextBox.BackColor = System.Drawing.SystemColors.ControlLight;
            inputTextBox.Name = "inputTextBox";
            inputTextBox.Size = new System.Drawing.Size(450, 20);
            inputTextBox.Visible = false;
            // 
            // checkbox
            // 
            checkBox.Name = "checkBox";
            checkBox.AutoSize = false;
            checkBox.AutoEllipsis = true;
            checkBox.Size = new System.Drawing.Size(450, 20);
            checkBox.ForeColor = System.Drawing.Color.DimGray;
            checkBox.Visible = false;
            //
            // additionalDetailsLabel
            // 
            additionalDetailsLabel.AutoSize = true;
            additionalDetailsLabel.Font = new System.Drawing.Font("Segoe UI", 8F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            additionalDetailsLabel.ForeColor = System.Drawing.Color.DimGray;
            additionalDetailsLabel.MaximumSize = new System.Drawing.Size(450, 0);
            additionalDetailsLabel.Name = "additionalDetailsLabel";
            additionalDetailsLabel.Visible = false;
            // 
            // inlineDetailsTextBox
            // 
            inlineDetailsTextBox.BackColor = System.Drawing.SystemColors.ControlLight;
            inlineDetailsTextBox.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            inlineDetailsTextBox.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            inlineDetailsTextBox.Multiline = true;
            inlineDetailsTextBox.Name = "inlineDetailsTextBox";
            inlineDetailsTextBox.ReadOnly = true;
            inlineDetailsTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            inlineDetailsTextBox.Size = new System.Drawing.Size(450, 78);
            inlineDetailsTextBox.Visible = false;
            // 
            // linksGroupBox
            // 
            linksGroupBox.AutoSize = true;
            linksGroupBox.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            linksGroupBox.Controls.Add(this.linksPanel);
            linksGroupBox.Name = "linksGroupBox";
            linksGroupBox.Padding = new System.Windows.Forms.Padding(3, 3, 3, 0);
            linksGroupBox.MinimumSize = new System.Drawing.Size(450, 0);
            linksGroupBox.MaximumSize = new System.Drawing.Size(450, 0);
            linksGroupBox.Visible = false;
            linksGroupBox.Font = new System.Drawing.Font("Segoe UI", 9F);
            // 
            // linksPanel
            // 
            linksPanel.AutoSize = true;
            linksPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            linksPanel.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            linksPanel.Location = new System.Drawing.Point(3, 25);
            linksPanel.Margin = new System.Windows.Forms.Padding(0);
            linksPanel.Name = "linksPanel";
            // 
            // buttonsPanel
            // 
            buttonsPanel.BackColor = System.Drawing.SystemColors.ControlDark;
            buttonsPanel.Controls.Add(detailsToggleButton);
            buttonsPanel.Controls.Add(buttonsFlowLayoutPanel);
            buttonsPanel.Name = "buttonsPanel";
            buttonsPanel.Size = new System.Drawing.Size(530, 60);
            buttonsPanel.Margin = System.Windows.Forms.Padding.Empty;
            // 
            // detailsToggleButton
            // 
            detailsToggleButton.Name = "detailsToggleButton";
            detailsToggleButton.AutoSize = true;
            detailsToggleButton.Location = new System.Drawing.Point(10, 18);
            detailsToggleButton.Size = new System.Drawing.Size(75, 23);
            detailsToggleButton.MinimumSize = new System.Drawing.Size(75, 23);
            detailsToggleButton.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            detailsToggleButton.BackColor = System.Drawing.SystemColors.ButtonFace;
            detailsToggleButton.Appearance = System.Windows.Forms.Appearance.Button;
            detailsToggleButton.Visible = false;
            detailsToggleButton.CheckedChanged += DetailsToggleButton_CheckedChanged;
            // 
            // buttonsFlowLayoutPanel
            // 
            buttonsFlowLayoutPanel.Anchor = AnchorStyles.Right | AnchorStyles.Top;
            buttonsFlowLayoutPanel.AutoSize = true;
            buttonsFlowLayoutPanel.Location = new System.Drawing.Point(527, 15);
            buttonsFlowLayoutPanel.Name = "buttonsFlowLayoutPanel";
            buttonsFlowLayoutPanel.Size = new System.Drawing.Size(0, 0);
            buttonsFlowLayoutPanel.Tag = "XC";
            buttonsFlowLayoutPanel.Controls.Add(button1);
            buttonsFlowLayoutPanel.Controls.Add(button2);
            buttonsFlowLayoutPanel.Controls.Add(button3);
            // 
            // button1
            // 
            button1.Name = "button1";
            button1.BackColor = System.Drawing.SystemColors.ButtonFace;
            button1.Visible = false;
            button1.AutoSize = true;
            button1.Size = new System.Drawing.Size(75, 23);
            button1.Click += Button_Click;
            // 
            // button2
            //
            button2.Name = "button2";
            button2.BackColor = System.Drawing.SystemColors.ButtonFace;
            button2.Visible = false;
            button2.AutoSize = true;
            button2.Size = new System.Drawing.Size(75, 23);
            button2.Click += Button_Click;
            // 
            // button3
            // 
            button3.Name = "button3";
            button3.BackColor = System.Drawing.SystemColors.ButtonFace;
            button3.Visible = false;
            button3.AutoSize = true;
            button3.Size = new System.Drawing.Size(75, 23);
            button3.Click += Button_Click;
            // 
            // detailsTextBox
            // 
            detailsTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            detailsTextBox.Size = new System.Drawing.Size(524, 200);
            detailsTextBox.Margin = new System.Windows.Forms.Padding(3);
            detailsTextBox.Padding = new System.Windows.Forms.Padding(0);
            detailsTextBox.Visible = false;
            detailsTextBox.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            detailsTextBox.ForeColor = System.Drawing.Color.DimGray;
            detailsTextBox.Name = "detailsTextBox";
            detailsTextBox.ReadOnly = true;
            detailsTextBox.Multiline = true;
            detailsTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            // 
            // MessageBox
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            AutoSize = true;
            AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            ClientSize = new System.Drawing.Size(530, 286);
            Controls.Add(this.flowLayoutPanel);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            KeyPreview = true;
            MaximizeBox = false;
            MinimizeBox = false;
            MinimumSize = new System.Drawing.Size(530, 0);
            Name = "MessageBox";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            KeyDown += MessageBox_KeyDown;
            ((System.ComponentModel.ISupportInitialize)(iconPictureBox)).EndInit();
            buttonsFlowLayoutPanel.ResumeLayout(false);
            buttonsFlowLayoutPanel.PerformLayout();
            buttonsPanel.ResumeLayout(false);
            buttonsPanel.PerformLayout();
            linksPanel.ResumeLayout(false);
            linksPanel.PerformLayout();
            linksGroupBox.ResumeLayout(false);
            linksGroupBox.PerformLayout();
            messageBodyFlowLayoutPanel.ResumeLayout(false);
            messageBodyFlowLayoutPanel.PerformLayout();
            mainMessageTableLayoutPanel.ResumeLayout(false);
            mainMessageTableLayoutPanel.PerformLayout();
            centeringPanel.ResumeLayout(false);
            centeringPanel.PerformLayout();
            flowLayoutPanel.ResumeLayout(false);
            flowLayoutPanel.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
        #endregion
    }
}
