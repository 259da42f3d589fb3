/*
 * A first-run wizard that collects three choices from the user: the interface language, a primary
 * device type (PC or tablet) and a feature complexity level. The Previous and Next buttons move
 * between hidden tab pages, and UpdateButtons enables Finish only on the last page. A language
 * choice is written to the shared settings at once and the dialog retranslates itself in place.
 * The complexity level and the tablet choice are kept in fields and exposed through the UserLevel
 * and IsTabletOption properties for the caller.
 */
using AVSSettings = WelreVio.DRAMEVANSettings;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TallaRo.Controls;
using WelreVio.Properties;
using ZENLEVIO.Common;
using ZENLEVIO.Common.Languages;

namespace WelreVio.Dialogs
{
	public partial class FirstRunWizardDlg : Form
	{
		/// <summary>
		/// Starts as Advanced to match the radio button the constructor checks. The complexity
		/// handlers and the UserLevel setter keep it in step with the checked button.
		/// </summary>
		private UserLevel userLevel = UserLevel.Advanced;
		/// <summary>
		/// Language symbol in the form returned by Translator.GetSymbolByName. It is compared with
		/// the stored setting to find the initial choice.
		/// </summary>
		private string language;
		/// <summary>
		/// False by default, which matches the PC radio button that the designer code checks.
		/// </summary>
		private bool isTabletOption;
		/// <summary>
		/// Stays null when the combo box path is taken.
		/// </summary>
		private List<RadioButton> languageRadioButtons; // in case there are fewer than 10 languages and GUI with RadioButtons is used

		public FirstRunWizardDlg()
		{
			InitializeComponent();

			radioButtonAdvanced.Enabled = true;
			radioButtonAdvanced.Checked = true;

			// These scaled images are disposed in Dispose.
			radioButtonBasic.Image = HighDPIHelper.ScaleImage(Properties.Resources.user_green);
			radioButtonAdvanced.Image = HighDPIHelper.ScaleImage(Properties.Resources.user_blue);
			radioButtonExpert.Image = HighDPIHelper.ScaleImage(Properties.Resources.user);

			// Starts on the first page. UpdateButtons must run here so that Previous and Finish
			// start disabled.
			tabControl1.SelectedIndex = 0;
			UpdateButtons();

			language = AVSSettings.Instance.Language;

			// With fewer than ten languages, the combo box is hidden and one radio button per
			// language is stacked in its place. Otherwise the combo box lists the languages.
			if (Translator.LoadedLanguages.Count() < 10)
			{
				langCombo.Hide();
				languageRadioButtons = new List<RadioButton>();
				var left = langCombo.Left;
				var top = langCombo.Top;
				foreach (var lang in Translator.LoadedLanguages)
				{
					var rb = new RadioButton();
					rb.AutoSize = true;
					rb.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 238);
					rb.Text = Translator.GetLanguageFormat(Translator.GetSymbolByName(lang.LanguageName));
					rb.Name = lang.LanguageName;
					// Checked is set before the handler is attached on the following lines, so
					// preselecting the current language neither writes the setting nor
					// retranslates.
					rb.Checked = language == Translator.GetSymbolByName(lang.LanguageName);
					rb.Location = new Point(left, top);
					rb.CheckedChanged += LanguageRadioButtonOnCheckedChanged;
					// Each button is placed 5 pixels below the bottom of the previous one,
					// starting at the combo box's top.
					top += 5 + rb.Height;

					languageRadioButtons.Add(rb);
					// All of these buttons share tabPageLanguage as their parent, so checking one
					// unchecks the others.
					tabPageLanguage.Controls.Add(rb);
				}
			}
			else
			{
				// The combo box holds Lang objects. This handler changes only the displayed text,
				// so SelectedItem can still be cast back to Lang.
				langCombo.Format += (sender, args) =>
				{
					var lang = (Lang)args.ListItem;
					args.Value = Translator.GetLanguageFormat(Translator.GetSymbolByName(lang.LanguageName));
				};
				langCombo.FormattingEnabled = true;
				foreach (var lang in Translator.LoadedLanguages)
					langCombo.Items.Add(lang);

				// When no loaded language matches the current setting, nothing is selected. The
				// handler is attached after this so the initial selection
				// does not count as a change.
				langCombo.SelectedItem = Translator.LoadedLanguages.FirstOrDefault(x => language == Translator.GetSymbolByName(x.LanguageName));
				langCombo.SelectedIndexChanged += langCombo_SelectedIndexChanged;
			}

			// Applies the translations of the language that was current when the dialog opened.
			Retranslate();
		}

		/// <summary>
		/// Sets every visible string from the translator's current language. It runs from the
		/// constructor and again after each language switch.
		/// </summary>
		public void Retranslate()
		{
			Text = Translator.Tr("First Run");

			buttonPrevious.Text = Translator.TrContext("Previous", "First Run wizard");
			buttonNext.Text = Translator.TrContext("Next", "First Run wizard");
			buttonFinish.Text = Translator.TrContext("Finish", "First Run wizard");

			//tabPageLanguage
			labelLanguage.Text = Translator.Tr("User Interface Language");
			// The arrow character joins two separately translated fragments.
			labelLanguageInfo.Text = Translator.Tr("Please, select language of WelreVio. You can change this decision later in Tools") + "\u2192" + Translator.Tr("Settings... window.");
			var sz = labelLanguageInfo.Font.Size;
			// A new font is created on each call; it keeps the current size but fixes the family.
			labelLanguageInfo.Font = new Font("Microsoft Sans Serif", sz);

			labelSelectLanguage.Text = Translator.Tr("Interface language:");

			//tabPageComplexity
			labelComplexity.Text = Translator.Tr("Feature Complexity Level");
			labelComplexityInfo.Text = Translator.Tr("Please select feature complexity level to adjust the settings of WelreVio. You can change your choice any time in future.");

			labelExpertInfo.Text = UserLevel.Expert.GetTranslatedDescription(false);
			labelAdvancedInfo.Text = UserLevel.Advanced.GetTranslatedDescription(false);
			labelBasicInfo.Text = UserLevel.Basic.GetTranslatedDescription(false);

			radioButtonBasic.Text = UserLevel.Basic.ToTranslatedStringFull();
			radioButtonAdvanced.Text = UserLevel.Advanced.ToTranslatedStringFull();
			radioButtonExpert.Text = UserLevel.Expert.ToTranslatedStringFull();

			//tabPageUserInterface
			labelUserInterface.Text = Translator.Tr("User Interface Adjustments");
			labelUserInterfaceInfo.Text = Translator.Tr("Please select your primary user interface to adjust visual settings. You can change your choice any time in the future.");

			radioButtonPC.Text = Translator.Tr("PC / desktop computer / laptop");
			labelPCInfo.Text = Translator.Tr("Standard font size for desktop computer, block quick commands are visible after selecting a block, standard snap size for editor points.");

			radioButtonTablet.Text = Translator.Tr("Tablet / touchscreen device");
			labelTabletInfo.Text = Translator.Tr("Larger font size and icons, block quick commands are always visible, larger snap size for editor points.");
		}

		private void buttonNext_Click(object sender, EventArgs e)
		{
			if (tabControl1.SelectedIndex < tabControl1.TabCount - 1)
				tabControl1.SelectedIndex += 1;
			UpdateButtons();
		}

		private void buttonPrevious_Click(object sender, EventArgs e)
		{
			if (tabControl1.SelectedIndex > 0)
				tabControl1.SelectedIndex -= 1;
			UpdateButtons();
		}

		/// <summary>
		/// With three pages, index 0 enables only Next, index 1 enables Previous and Next, and
		/// index 2 enables Previous and Finish.
		/// </summary>
		private void UpdateButtons()
		{
			buttonPrevious.Enabled = tabControl1.SelectedIndex > 0;
			buttonNext.Enabled = tabControl1.SelectedIndex < tabControl1.TabCount - 1;
			buttonFinish.Enabled = tabControl1.SelectedIndex == tabControl1.TabCount - 1;
		}

		/// <summary>
		/// Assigns the language to the shared settings immediately rather than on Finish, so the
		/// choice stands even if the dialog is closed with Escape. The thread UI culture is updated
		/// before Retranslate reads the new strings.
		/// </summary>
		private void OnSelectedLanguageChanged()
		{
			AVSSettings.Instance.Language = language;
			Translator.SetCurrentThreadUICulture();
			Retranslate();
		}

		/// <summary>
		/// Escape closes the dialog. Returning true stops further processing of the key, so it does
		/// not reach the CancelButton, which is the Finish button.
		/// </summary>
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			if (keyData == Keys.Escape)
			{
				Close();
				return true;
			}

			return base.ProcessCmdKey(ref msg, keyData);
		}

		/// <summary>
		/// The setter checks the matching button. That button's CheckedChanged handler then assigns
		/// the same value again.
		/// </summary>
		public UserLevel UserLevel
		{
			get { return userLevel; }
			set
			{
				userLevel = value;
				radioButtonBasic.Checked = userLevel == UserLevel.Basic;
				radioButtonAdvanced.Checked = userLevel == UserLevel.Advanced;
				radioButtonExpert.Checked = userLevel == UserLevel.Expert;
			}
		}

		/// <summary>
		/// Read by the caller after the dialog closes. It is changed only by the PC and Tablet
		/// handlers.
		/// </summary>
		public bool IsTabletOption
		{
			get { return isTabletOption; }
		}

		/// <summary>
		/// In these handlers only the newly checked button acts, because CheckedChanged also fires
		/// on the button that becomes unchecked.
		/// </summary>
		private void radioButtonBasic_CheckedChanged(object sender, EventArgs e)
		{
			if (radioButtonBasic.Checked)
				userLevel = UserLevel.Basic;
		}

		private void radioButtonAdvanced_CheckedChanged(object sender, EventArgs e)
		{
			if (radioButtonAdvanced.Checked)
				userLevel = UserLevel.Advanced;
		}

		private void radioButtonExpert_CheckedChanged(object sender, EventArgs e)
		{
			if (radioButtonExpert.Checked)
				userLevel = UserLevel.Expert;
		}

		private void radioButtonPC_CheckedChanged(object sender, EventArgs e)
		{
			if (radioButtonPC.Checked)
				isTabletOption = false;
		}

		private void radioButtonTablet_CheckedChanged(object sender, EventArgs e)
		{
			if (radioButtonTablet.Checked)
				isTabletOption = true;

		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
				components.Dispose();

			// Disposes the scaled images the constructor assigned to the complexity buttons.
			radioButtonBasic.Image?.Dispose();
			radioButtonAdvanced.Image?.Dispose();
			radioButtonExpert.Image?.Dispose();

			base.Dispose(disposing);
		}

		private void langCombo_SelectedIndexChanged(object sender, EventArgs e)
		{
			// A null selection is ignored, so the setting is not overwritten.
			if (langCombo.SelectedItem == null)
				return;
			language = Translator.GetSymbolByName(((Lang)langCombo.SelectedItem).LanguageName);
			OnSelectedLanguageChanged();
		}

		/// <summary>
		/// Both the unchecked and the newly checked buttons raise CheckedChanged. Only a sender
		/// that is now checked updates the language, and its Name holds the language name that is
		/// looked up to get the symbol.
		/// </summary>
		private void LanguageRadioButtonOnCheckedChanged(object sender, EventArgs eventArgs)
		{
			foreach (var rb in languageRadioButtons)
			{
				if (rb == sender && rb.Checked)
				{
					language = Translator.GetSymbolByName(rb.Name);
					OnSelectedLanguageChanged();
					break;
				}
			}
		}

		#region Windows Form Designer generated code

		private IContainer components;
		private Button buttonPrevious;
		private Button buttonNext;
		private TabControl tabControl1;
		private TabPage tabPageLanguage;
		private TabPage tabPageComplexity;
		private Panel panel1;
		private Label labelLanguageInfo;
		private Button buttonFinish;
		private Label labelSelectLanguage;
		private ComboBox langCombo;
		private Label labelLanguage;
		private Label labelExpertInfo;
		private RadioButton radioButtonExpert;
		private Label labelAdvancedInfo;
		private RadioButton radioButtonAdvanced;
		private Label labelBasicInfo;
		private RadioButton radioButtonBasic;
		private Label labelComplexityInfo;
		private Label labelComplexity;
		private TabPage tabPageUserInterface;
		private Label labelUserInterface;
		private Label labelPCInfo;
		private RadioButton radioButtonPC;
		private Label labelTabletInfo;
		private RadioButton radioButtonTablet;
		private Label labelUserInterfaceInfo;

		/// <summary>
		/// Pages are added in the order Language, User Interface, Complexity, which sets the
		/// wizard's step order. An ItemSize height of 1 with Fixed size mode leaves only a
		/// one-pixel tab strip, so pages change through the buttons. Finish is both the
		/// AcceptButton and the CancelButton, with DialogResult OK.
		/// </summary>
		private void InitializeComponent()
		{
			var resources = new ComponentResourceManager(typeof(FirstRunWizardDlg));
			this.buttonPrevious = new Button();
			this.buttonNext = new Button();
			this.tabControl1 = new TabControl();
			this.tabPageLanguage = new TabPage();
			this.labelLanguage = new Label();
			this.langCombo = new ComboBox();
			this.labelSelectLanguage = new Label();
			this.labelLanguageInfo = new Label();
			this.tabPageComplexity = new TabPage();
			this.labelComplexity = new Label();
			this.labelBasicInfo = new Label();
			this.radioButtonBasic = new RadioButton();
			this.labelAdvancedInfo = new Label();
			this.radioButtonAdvanced = new RadioButton();
			this.labelExpertInfo = new Label();
			this.radioButtonExpert = new RadioButton();
			this.labelComplexityInfo = new Label();
			this.tabPageUserInterface = new TabPage();
			this.labelUserInterface = new Label();
			this.labelPCInfo = new Label();
			this.radioButtonPC = new RadioButton();
			this.labelTabletInfo = new Label();
			this.radioButtonTablet = new RadioButton();
			this.labelUserInterfaceInfo = new Label();
			this.panel1 = new Panel();
			this.buttonFinish = new Button();
			this.tabControl1.SuspendLayout();
			this.tabPageLanguage.SuspendLayout();
			this.tabPageComplexity.SuspendLayout();
			this.tabPageUserInterface.SuspendLayout();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// buttonPrevious
			// 
			this.buttonPrevious.Anchor = AnchorStyles.Right;
			this.buttonPrevious.Location = new Point(304, 7);
			this.buttonPrevious.Name = "buttonPrevious";
			this.buttonPrevious.Size = new Size(75, 23);
			this.buttonPrevious.TabIndex = 1;
			this.buttonPrevious.Text = "Previous";
			this.buttonPrevious.UseVisualStyleBackColor = true;
			this.buttonPrevious.Click += new EventHandler(this.buttonPrevious_Click);
			// 
			// buttonNext
			// 
			this.buttonNext.Anchor = AnchorStyles.Right;
			this.buttonNext.Location = new Point(385, 7);
			this.buttonNext.Name = "buttonNext";
			this.buttonNext.Size = new Size(75, 23);
			this.buttonNext.TabIndex = 2;
			this.buttonNext.Text = "Next";
			this.buttonNext.UseVisualStyleBackColor = true;
			this.buttonNext.Click += new EventHandler(this.buttonNext_Click);
			// 
			// tabControl1
			// 
			this.tabControl1.Appearance = TabAppearance.FlatButtons;
			this.tabControl1.Controls.Add(this.tabPageLanguage);
			this.tabControl1.Controls.Add(this.tabPageUserInterface);
			this.tabControl1.Controls.Add(this.tabPageComplexity);
			this.tabControl1.Dock = DockStyle.Fill;
			this.tabControl1.ItemSize = new Size(0, 1);
			this.tabControl1.Location = new Point(0, 0);
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.Size = new Size(545, 392);
			this.tabControl1.SizeMode = TabSizeMode.Fixed;
			this.tabControl1.TabIndex = 4;
			// 
			// tabPageLanguage
			// 
			this.tabPageLanguage.Controls.Add(this.labelLanguage);
			this.tabPageLanguage.Controls.Add(this.langCombo);
			this.tabPageLanguage.Controls.Add(this.labelSelectLanguage);
			this.tabPageLanguage.Controls.Add(this.labelLanguageInfo);
			this.tabPageLanguage.Location = new Point(4, 5);
			this.tabPageLanguage.Name = "tabPageLanguage";
			this.tabPageLanguage.Padding = new Padding(3);
			this.tabPageLanguage.Size = new Size(537, 383);
			this.tabPageLanguage.TabIndex = 0;
			this.tabPageLanguage.Text = "tabPage1";
			this.tabPageLanguage.UseVisualStyleBackColor = true;
			// 
			// labelLanguage
			// 
			this.labelLanguage.AutoSize = true;
			this.labelLanguage.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 238);
			this.labelLanguage.Location = new Point(8, 4);
			this.labelLanguage.Name = "labelLanguage";
			this.labelLanguage.Size = new Size(28, 13);
			this.labelLanguage.TabIndex = 3;
			this.labelLanguage.Text = "title";
			// 
			// langCombo
			// 
			this.langCombo.DropDownStyle = ComboBoxStyle.DropDownList;
			this.langCombo.FormattingEnabled = true;
			this.langCombo.Location = new Point(11, 107);
			this.langCombo.Name = "langCombo";
			this.langCombo.Size = new Size(121, 21);
			this.langCombo.TabIndex = 0;
			this.langCombo.SelectedIndexChanged += new EventHandler(this.langCombo_SelectedIndexChanged);
			// 
			// labelSelectLanguage
			// 
			this.labelSelectLanguage.AutoSize = true;
			this.labelSelectLanguage.Location = new Point(8, 80);
			this.labelSelectLanguage.Name = "labelSelectLanguage";
			this.labelSelectLanguage.Size = new Size(99, 13);
			this.labelSelectLanguage.TabIndex = 1;
			this.labelSelectLanguage.Text = "Interface language:";
			// 
			// labelLanguageInfo
			// 
			this.labelLanguageInfo.Location = new Point(8, 31);
			this.labelLanguageInfo.Name = "labelLanguageInfo";
			this.labelLanguageInfo.Size = new Size(432, 49);
			this.labelLanguageInfo.TabIndex = 0;
			this.labelLanguageInfo.Text = "Please, select language of WelreVio. You can change this decision later in Tools \\u2190 Settings... windows.";
			// 
			// tabPageComplexity
			// 
			this.tabPageComplexity.Controls.Add(this.labelComplexity);
			this.tabPageComplexity.Controls.Add(this.labelBasicInfo);
			this.tabPageComplexity.Controls.Add(this.radioButtonBasic);
			this.tabPageComplexity.Controls.Add(this.labelAdvancedInfo);
			this.tabPageComplexity.Controls.Add(this.radioButtonAdvanced);
			this.tabPageComplexity.Controls.Add(this.labelExpertInfo);
			this.tabPageComplexity.Controls.Add(this.radioButtonExpert);
			this.tabPageComplexity.Controls.Add(this.labelComplexityInfo);
			this.tabPageComplexity.Location = new Point(4, 5);
			this.tabPageComplexity.Name = "tabPageComplexity";
			this.tabPageComplexity.Padding = new Padding(3);
			this.tabPageComplexity.Size = new Size(537, 383);
			this.tabPageComplexity.TabIndex = 1;
			this.tabPageComplexity.Text = "tabPage2";
			this.tabPageComplexity.UseVisualStyleBackColor = true;
			// 
			// labelComplexity
			// 
			this.labelComplexity.AutoSize = true;
			this.labelComplexity.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 238);
			this.labelComplexity.Location = new Point(8, 4);
			this.labelComplexity.Name = "labelComplexity";
			this.labelComplexity.Size = new Size(28, 13);
			this.labelComplexity.TabIndex = 14;
			this.labelComplexity.Text = "title";
			// 
			// labelBasicInfo
			// 
			this.labelBasicInfo.Location = new Point(50, 116);
			this.labelBasicInfo.Name = "labelBasicInfo";
			this.labelBasicInfo.Size = new Size(415, 45);
			this.labelBasicInfo.TabIndex = 9;
			this.labelBasicInfo.Text = "level description";
			// 
			// radioButtonBasic
			// 
			this.radioButtonBasic.AutoSize = true;
			this.radioButtonBasic.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 238);
			this.radioButtonBasic.Location = new Point(23, 92);
			this.radioButtonBasic.Name = "radioButtonBasic";
			this.radioButtonBasic.Size = new Size(72, 17);
			this.radioButtonBasic.TabIndex = 0;
			this.radioButtonBasic.TabStop = true;
			this.radioButtonBasic.Text = "Basic";
			this.radioButtonBasic.TextImageRelation = TextImageRelation.TextBeforeImage;
			this.radioButtonBasic.UseVisualStyleBackColor = true;
			this.radioButtonBasic.CheckedChanged += new EventHandler(this.radioButtonBasic_CheckedChanged);
			// 
			// labelAdvancedInfo
			// 
			this.labelAdvancedInfo.Location = new Point(50, 188);
			this.labelAdvancedInfo.Name = "labelAdvancedInfo";
			this.labelAdvancedInfo.Size = new Size(415, 45);
			this.labelAdvancedInfo.TabIndex = 11;
			this.labelAdvancedInfo.Text = "level description";
			// 
			// radioButtonAdvanced
			// 
			this.radioButtonAdvanced.AutoSize = true;
			this.radioButtonAdvanced.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 238);
			this.radioButtonAdvanced.Location = new Point(23, 164);
			this.radioButtonAdvanced.Name = "radioButtonAdvanced";
			this.radioButtonAdvanced.Size = new Size(98, 17);
			this.radioButtonAdvanced.TabIndex = 0;
			this.radioButtonAdvanced.Text = "Advanced";
			this.radioButtonAdvanced.TextImageRelation = TextImageRelation.TextBeforeImage;
			this.radioButtonAdvanced.UseVisualStyleBackColor = true;
			this.radioButtonAdvanced.CheckedChanged += new EventHandler(this.radioButtonAdvanced_CheckedChanged);
			// 
			// labelExpertInfo
			// 
			this.labelExpertInfo.Location = new Point(50, 260);
			this.labelExpertInfo.Name = "labelExpertInfo";
			this.labelExpertInfo.Size = new Size(415, 45);
			this.labelExpertInfo.TabIndex = 13;
			this.labelExpertInfo.Text = "level description";
			// 
			// radioButtonExpert
			// 
			this.radioButtonExpert.AutoSize = true;
			this.radioButtonExpert.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 238);
			this.radioButtonExpert.Location = new Point(23, 236);
			this.radioButtonExpert.Name = "radioButtonExpert";
			this.radioButtonExpert.Size = new Size(77, 17);
			this.radioButtonExpert.TabIndex = 0;
			this.radioButtonExpert.Text = "Expert";
			this.radioButtonExpert.TextImageRelation = TextImageRelation.TextBeforeImage;
			this.radioButtonExpert.UseVisualStyleBackColor = true;
			this.radioButtonExpert.CheckedChanged += new EventHandler(this.radioButtonExpert_CheckedChanged);
			// 
			// labelComplexityInfo
			// 
			this.labelComplexityInfo.Location = new Point(8, 31);
			this.labelComplexityInfo.Name = "labelComplexityInfo";
			this.labelComplexityInfo.Size = new Size(415, 45);
			this.labelComplexityInfo.TabIndex = 7;
			this.labelComplexityInfo.Text = "Please select your proficiency level to adjust the settings of WelreVio for your needs. Later you can change your choice anytime in future.";
			// 
			// tabPageUserInterface
			// 
			this.tabPageUserInterface.Controls.Add(this.labelUserInterface);
			this.tabPageUserInterface.Controls.Add(this.labelPCInfo);
			this.tabPageUserInterface.Controls.Add(this.radioButtonPC);
			this.tabPageUserInterface.Controls.Add(this.labelTabletInfo);
			this.tabPageUserInterface.Controls.Add(this.radioButtonTablet);
			this.tabPageUserInterface.Controls.Add(this.labelUserInterfaceInfo);
			this.tabPageUserInterface.Location = new Point(4, 5);
			this.tabPageUserInterface.Name = "tabPageUserInterface";
			this.tabPageUserInterface.Size = new Size(537, 383);
			this.tabPageUserInterface.TabIndex = 2;
			this.tabPageUserInterface.Text = "tabPage3";
			this.tabPageUserInterface.UseVisualStyleBackColor = true;
			// 
			// labelUserInterface
			// 
			this.labelUserInterface.AutoSize = true;
			this.labelUserInterface.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 238);
			this.labelUserInterface.Location = new Point(8, 4);
			this.labelUserInterface.Name = "labelUserInterface";
			this.labelUserInterface.Size = new Size(28, 13);
			this.labelUserInterface.TabIndex = 22;
			this.labelUserInterface.Text = "title";
			// 
			// labelPCInfo
			// 
			this.labelPCInfo.Location = new Point(50, 116);
			this.labelPCInfo.Name = "labelPCInfo";
			this.labelPCInfo.Size = new Size(415, 45);
			this.labelPCInfo.TabIndex = 19;
			this.labelPCInfo.Text = "description";
			// 
			// radioButtonPC
			// 
			this.radioButtonPC.AutoSize = true;
			this.radioButtonPC.Checked = true;
			this.radioButtonPC.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 238);
			this.radioButtonPC.Location = new Point(23, 92);
			this.radioButtonPC.Name = "radioButtonPC";
			this.radioButtonPC.Size = new Size(156, 17);
			this.radioButtonPC.TabIndex = 0;
			this.radioButtonPC.TabStop = true;
			this.radioButtonPC.Text = "PC / desktop computer";
			this.radioButtonPC.UseVisualStyleBackColor = true;
			this.radioButtonPC.CheckedChanged += new EventHandler(this.radioButtonPC_CheckedChanged);
			// 
			// labelTabletInfo
			// 
			this.labelTabletInfo.Location = new Point(50, 188);
			this.labelTabletInfo.Name = "labelTabletInfo";
			this.labelTabletInfo.Size = new Size(415, 45);
			this.labelTabletInfo.TabIndex = 20;
			this.labelTabletInfo.Text = "description";
			// 
			// radioButtonTablet
			// 
			this.radioButtonTablet.AutoSize = true;
			this.radioButtonTablet.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 238);
			this.radioButtonTablet.Location = new Point(23, 164);
			this.radioButtonTablet.Name = "radioButtonTablet";
			this.radioButtonTablet.Size = new Size(187, 17);
			this.radioButtonTablet.TabIndex = 0;
			this.radioButtonTablet.Text = "Tablet / touchscreen device";
			this.radioButtonTablet.UseVisualStyleBackColor = true;
			this.radioButtonTablet.CheckedChanged += new EventHandler(this.radioButtonTablet_CheckedChanged);
			// 
			// labelUserInterfaceInfo
			// 
			this.labelUserInterfaceInfo.Location = new Point(8, 31);
			this.labelUserInterfaceInfo.Name = "labelUserInterfaceInfo";
			this.labelUserInterfaceInfo.Size = new Size(415, 45);
			this.labelUserInterfaceInfo.TabIndex = 18;
			this.labelUserInterfaceInfo.Text = "Please select your primary user interface to adjust visual settings. You can change your choice anytime in the future.";
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.buttonFinish);
			this.panel1.Controls.Add(this.buttonPrevious);
			this.panel1.Controls.Add(this.buttonNext);
			this.panel1.Dock = DockStyle.Bottom;
			this.panel1.Location = new Point(0, 359);
			this.panel1.Name = "panel1";
			this.panel1.Size = new Size(545, 33);
			this.panel1.TabIndex = 5;
			// 
			// buttonFinish
			// 
			this.buttonFinish.Anchor = AnchorStyles.Right;
			this.buttonFinish.DialogResult = DialogResult.OK;
			this.buttonFinish.Location = new Point(466, 7);
			this.buttonFinish.Name = "buttonFinish";
			this.buttonFinish.Size = new Size(75, 23);
			this.buttonFinish.TabIndex = 3;
			this.buttonFinish.Text = "Finish";
			this.buttonFinish.UseVisualStyleBackColor = true;
			// 
			// FirstRunWizardDlg
			// 
			this.AcceptButton = this.buttonFinish;
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.CancelButton = this.buttonFinish;
			this.ClientSize = new Size(545, 392);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.tabControl1);
			this.Icon = (Icon)resources.GetObject("$this.Icon");
			this.MaximizeBox = false;
			this.MaximumSize = new Size(561, 431);
			this.MinimizeBox = false;
			this.MinimumSize = new Size(561, 431);
			this.Name = "FirstRunWizardDlg";
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "First Run";
			this.tabControl1.ResumeLayout(false);
			this.tabPageLanguage.ResumeLayout(false);
			this.tabPageLanguage.PerformLayout();
			this.tabPageComplexity.ResumeLayout(false);
			this.tabPageComplexity.PerformLayout();
			this.tabPageUserInterface.ResumeLayout(false);
			this.tabPageUserInterface.PerformLayout();
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		#endregion
	}
}
