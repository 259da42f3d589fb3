/*
 * Shows a modal dialog that edits a C++ code generation settings object and the per-module
 * exclusion flags of a program model. The constructor copies the settings and module states into
 * the controls, and Translate fills in the text after InitializeComponent has built the controls.
 * The output path is kept relative to the working directory where possible. GetFullOutputDirPath
 * resolves it back to a full path, both for the folder browser and for detecting an existing
 * Visual Studio solution. Only the Close button writes values back, through SaveSettings; Cancel
 * and Generate leave both the settings and the model unchanged.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using ZENLEVIO.Common;
using System.IO;
using System.CodeDom.Compiler;
using WelreVio.Program;
using ZENLEVIO.Forms;
using System.ComponentModel;
using SWO = System.Windows.Forms;

namespace WelreVio
{
	/// <summary>
	/// Zawiera okienko dialogowe z opcjami generowania kodu C++.
	/// </summary>
	public class CodeGenTool : Form
	{
		/// <summary>
		/// Its modules are listed in listModules, and their ExcludeFromGeneratedCode flags are
		/// written back directly on Close.
		/// </summary>
		private ProgramModel model;
		/// <summary>
		/// Caller-owned object that SaveSettings updates in place, so the caller sees the changes
		/// after an OK result.
		/// </summary>
		private CodeGeneration.CodeGenSettings settings;
		/// <summary>
		/// Full path with no trailing separator, or null when none was given, in which case output
		/// paths are never relativized.
		/// </summary>
		private string workingDir;
		/// <summary>
		/// Mirrors the inverse of checkCreateSolution and is copied into
		/// settings.NoProjectGeneration on save.
		/// </summary>
		private bool noProjectGeneration;

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.TextBox textOutputDirectory;
		private System.Windows.Forms.Button buttonSelectDestinationDir;
		private System.Windows.Forms.Label lbOutputDir;
		private System.Windows.Forms.TextBox textNamespace;
		private System.Windows.Forms.Label lbNamespace;
		private System.Windows.Forms.CheckBox checkDiagnosticInstances;
		private System.Windows.Forms.ToolTip toolTip;
		private System.Windows.Forms.CheckedListBox listModules;
		private System.Windows.Forms.Button buttonGenerate;
		private System.Windows.Forms.Button buttonClose;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.CheckBox checkCreateSolution;
		private System.Windows.Forms.TabControl tabControl;
		private System.Windows.Forms.TabPage tabOutput;
		private System.Windows.Forms.TabPage tabOptions;
		private System.Windows.Forms.CheckBox checkMergeOptimization;
		private System.Windows.Forms.CheckBox checkInputsRangeCheck;
		private System.Windows.Forms.TabPage tabModules;
		private System.Windows.Forms.Label lbModules;
		private System.Windows.Forms.Label lbName;
		private System.Windows.Forms.TextBox textName;
		private System.Windows.Forms.CheckBox checkPersistantDynamicMem;
		private System.Windows.Forms.CheckBox checkErrorHandlers;
		private System.Windows.Forms.CheckBox checkFiltersReorder;
		private System.Windows.Forms.ComboBox comboVSVersion;

		/// <summary>
		/// Inicjuje obiekt generatora kodu dla programu o podanym modelu.
		/// </summary>
		/// <param name="model">Model programu.</param>
		/// <param name="settings">Ustawienia procesu generacji kodu.</param>
		/// <param name="workingDir">Bieżący katalog roboczy programu.</param>
		public CodeGenTool(ProgramModel model, CodeGeneration.CodeGenSettings settings, string workingDir)
		{
			// Both objects are dereferenced below, so a null value is rejected before any control
			// is created.
			if (model == null || settings == null)
				throw new ArgumentException();

			this.model = model;
			this.settings = settings;

			// Trimming the trailing separator lets the folder browser test a prefix with
			// workingDir + separator. For example, "C:\Proj\" is stored as "C:\Proj".
			if (string.IsNullOrWhiteSpace(workingDir))
				this.workingDir = null;
			else
				this.workingDir = Path.GetFullPath(workingDir.Trim()).TrimEnd(Path.DirectorySeparatorChar);

			// Translate and every later line use controls that InitializeComponent creates, so
			// this call must come first.
			InitializeComponent();
			Translate();

			comboVSVersion.Items.Add("Visual Studio 2015");
			comboVSVersion.Items.Add("Visual Studio 2017");
			comboVSVersion.Items.Add("Visual Studio 2019");
			// Preselects the third entry added above.
			comboVSVersion.SelectedIndex = 2;

			// An empty stored name falls back to the main module name, so the name box always
			// starts filled.
			if (string.IsNullOrEmpty(settings.ProgramName))
				textName.Text = model.MainModule.Name;
			else
				textName.Text = settings.ProgramName;

			textOutputDirectory.Text = settings.OutputPath ?? string.Empty;
			textNamespace.Text = settings.CodeNamespace ?? string.Empty;
			checkDiagnosticInstances.Checked = settings.GenerateDiagnosticInstances;
			checkInputsRangeCheck.Checked = settings.GenerateFunctionInputRangeCheck;
			checkErrorHandlers.Checked = settings.GenerateErrorHandlers;
			checkMergeOptimization.Checked = settings.EnableFunctionalBlockMergeOptimization;
			checkFiltersReorder.Checked = settings.AllowInstancesReordering;
			checkPersistantDynamicMem.Checked = settings.UsePersistantDynamicObjects;

			// The main module is added first and the other modules follow in name order.
			// SaveSettings relies only on each item being a ProgramModule, not on its position in
			// the list.
			listModules.Items.Add(model.MainModule, !model.MainModule.ExcludeFromGeneratedCode);

			foreach (var module in model.Modules.OrderBy(m => m.Name))
				listModules.Items.Add(module, !module.ExcludeFromGeneratedCode);

			// When settings disable project generation, the checkbox starts unchecked even if no
			// solution exists. Otherwise it starts checked only when the output directory holds no
			// .sln or .vcxproj file.
			if (settings.NoProjectGeneration)
			{
				this.checkCreateSolution.Checked = false;
				comboVSVersion.Enabled = false;
				this.noProjectGeneration = true;
			}
			else
			{
				comboVSVersion.Enabled = this.checkCreateSolution.Checked = !CheckSolutionExists(settings);
				this.noProjectGeneration = false;
			}
		}

		/// <summary>
		/// Tłumaczy okno dialogowe na właściwy język.
		/// </summary>
		private void Translate()
		{
			// Overwrites the "#" placeholder texts that InitializeComponent assigns.
			Text = ZENLEVIO.Common.Translator.Tr("Generate C++ Code");

			tabOutput.Text = ZENLEVIO.Common.Translator.Tr("Output");
			tabOptions.Text = ZENLEVIO.Common.Translator.Tr("Options");
			tabModules.Text = ZENLEVIO.Common.Translator.Tr("Modules");

			lbName.Text = ZENLEVIO.Common.Translator.Tr("Program name") + ":";
			lbOutputDir.Text = ZENLEVIO.Common.Translator.Tr("Output directory") + ":";
			lbNamespace.Text = ZENLEVIO.Common.Translator.Tr("Code namespace") + ":";

			checkCreateSolution.Text = ZENLEVIO.Common.Translator.Tr("Create sample Visual Studio solution for:");
			// The checkbox is AutoSize, so its width follows the translated label. The combo is
			// moved to stay 4 pixels to the right of it.
			comboVSVersion.Left = checkCreateSolution.Right + 4;

			checkDiagnosticInstances.Text = ZENLEVIO.Common.Translator.Tr("Include instances in diagnostic mode");
			checkInputsRangeCheck.Text = ZENLEVIO.Common.Translator.Tr("Generate macrofilter inputs range checks");
			checkErrorHandlers.Text = ZENLEVIO.Common.Translator.Tr("Generate error handlers");
			checkMergeOptimization.Text = ZENLEVIO.Common.Translator.Tr("Enable functional block merging");
			checkFiltersReorder.Text = ZENLEVIO.Common.Translator.Tr("Enable filters reordering");
			checkPersistantDynamicMem.Text = ZENLEVIO.Common.Translator.Tr("Maintain objects with dynamic resources across iterations");
			lbModules.Text = ZENLEVIO.Common.Translator.Tr("Select modules participating in generated code") + ":";

			buttonGenerate.Text = ZENLEVIO.Common.Translator.Tr("Generate");
			buttonClose.Text = ZENLEVIO.Common.Translator.Tr("Close");
			buttonCancel.Text = ZENLEVIO.Common.Translator.Tr("Cancel");
			toolTip.SetToolTip(textNamespace, ZENLEVIO.Common.Translator.Tr("Full C++ namespace with '::' delimiters into which the code will be generated. Leave empty to use the global namespace."));
			toolTip.SetToolTip(checkCreateSolution, ZENLEVIO.Common.Translator.Tr("When set creates a Visual Studio solution configured to compile the generated code with a sample usage code."));
			toolTip.SetToolTip(checkDiagnosticInstances, ZENLEVIO.Common.Translator.Tr("When set the filter instances processing diagnostic outputs data will be also generated into the code."));
		}


		/// <summary>
		/// Zwraca pełną ścieżkę do katalogu roboczego plików wynikowych generatora.
		/// </summary>
		private string GetFullOutputDirPath(string outputDir)
		{
			// Invalid path characters make the Path calls throw, and the raw text is then returned
			// unchanged.
			try
			{
				// Rooted paths, and any path when there is no working directory, pass through as
				// given. For example, ".\out" with workingDir "C:\Proj" becomes "C:\Proj\out".
				if (string.IsNullOrEmpty(workingDir) || Path.IsPathRooted(outputDir))
					return outputDir;
				return Path.GetFullPath(Path.Combine(workingDir, outputDir));
			}
			catch
			{
				return outputDir;
			}
		}

		/// <summary>
		/// Otwiera okno dialogowe wyboru katalogu wyjściowego.
		/// </summary>
		private void buttonSelectDestinationDir_Click(object sender, EventArgs e)
		{
			var dialog = new TallaRo.FolderBrowserDialog();
			dialog.Title = ZENLEVIO.Common.Translator.Tr("Select output directory to generate source code.");
				// The current entry is used as the starting folder only if it resolves to an
				// existing directory.
				if (!string.IsNullOrEmpty(textOutputDirectory.Text))
				{
					var currentPath = GetFullOutputDirPath(textOutputDirectory.Text);
					if (Directory.Exists(currentPath))
						dialog.SelectedPath = currentPath;
				}
			if (dialog.ShowDialog() == DialogResult.OK)
			{
				var productOutputDir = Path.GetFullPath(dialog.SelectedPath.Trim());
				if (!string.IsNullOrEmpty(workingDir))
				{
					// The comparison ignores case. Selecting the working directory itself gives
					// "."; selecting "C:\Proj\out\gen" under "C:\Proj" gives ".\out\gen". Any path
					// outside it stays absolute.
					if (productOutputDir.Equals(workingDir, StringComparison.CurrentCultureIgnoreCase))
						productOutputDir = ".";
					else
						if (productOutputDir.StartsWith(workingDir + Path.DirectorySeparatorChar, StringComparison.CurrentCultureIgnoreCase))
							productOutputDir = Path.Combine(".", productOutputDir.Substring(workingDir.Length + 1));
				}
				textOutputDirectory.Text = productOutputDir;
			}
		}

		/// <summary>
		/// Zapisuje opcje do podanego obiektu zawierającego ustawienia procesu generacji kodu.
		/// </summary>
		private void SaveSettings(CodeGeneration.CodeGenSettings settings)
		{
			// Values are trimmed before the empty checks below, so whitespace-only input is also
			// stored as null.
			settings.ProgramName = textName.Text.Trim();
			settings.OutputPath = textOutputDirectory.Text.Trim();
			settings.CodeNamespace = textNamespace.Text.Trim();
			settings.NoProjectGeneration = noProjectGeneration;
			settings.GenerateDiagnosticInstances = checkDiagnosticInstances.Checked;
			settings.GenerateFunctionInputRangeCheck = checkInputsRangeCheck.Checked;
			settings.GenerateErrorHandlers = checkErrorHandlers.Checked;
			settings.EnableFunctionalBlockMergeOptimization = checkMergeOptimization.Checked;
			settings.AllowInstancesReordering = checkFiltersReorder.Checked;
			settings.UsePersistantDynamicObjects = checkPersistantDynamicMem.Checked;
			if (settings.ProgramName == string.Empty)
				settings.ProgramName = null;
			if (settings.OutputPath == string.Empty)
				settings.OutputPath = null;
			if (settings.CodeNamespace == string.Empty)
				settings.CodeNamespace = null;
			// Checked items are included in generation, and unchecked items get
			// ExcludeFromGeneratedCode set to true.
			for (int i = 0; i < listModules.Items.Count; ++i)
			{
				var module = listModules.Items[i] as ProgramModule;
				if (module != null)
				{
					module.ExcludeFromGeneratedCode = !listModules.GetItemChecked(i);
				}
			}
		}

		/// <summary>
		/// Sprawdza czy w katalogu wyjściowym znajdują się pliki .sln lub .vcxproj.
		/// </summary>
		private bool CheckSolutionExists(CodeGeneration.CodeGenSettings settings)
		{
			// With no program name or output path, no existing solution is assumed.
			if (string.IsNullOrEmpty(settings.ProgramName))
				return false;
			if (string.IsNullOrEmpty(settings.OutputPath))
				return false;

			var outputPath = GetFullOutputDirPath(settings.OutputPath);
			if (!Directory.Exists(outputPath))
				return false;
			// MoveNext stops at the first match, so the directory is not listed in full.
			if (Directory.EnumerateFiles(outputPath, "*.sln").GetEnumerator().MoveNext())
				return true;
			if (Directory.EnumerateFiles(outputPath, "*.vcxproj").GetEnumerator().MoveNext())
				return true;
			return false;
		}

		/// <summary>
		/// Otwiera okno informacji pomocy dotyczącej generacji kodu C++.
		/// </summary>
		private void ShowHelp()
		{
			TallaRoHelp.Show("technical_issues/CppCodeGenerator.html");
		}

		/// <summary>
		/// Uruchamia okno pomocy.
		/// </summary>
		protected override void OnHelpRequested(HelpEventArgs hevent)
		{
			// Marking the event handled stops further default help processing after the topic is
			// shown.
			base.OnHelpRequested(hevent);
			ShowHelp();
			hevent.Handled = true;
		}

		/// <summary>
		/// Uruchamia okno pomocy.
		/// </summary>
		protected override void OnHelpButtonClicked(CancelEventArgs e)
		{
			// Cancelling stops the form from entering the question-mark help mode, so the help
			// topic opens at once instead.
			base.OnHelpButtonClicked(e);
			ShowHelp();
			e.Cancel = true;
		}

		/// <summary>
		/// Obsługuje zmianę opcji generacji solucji.
		/// </summary>
		private void checkCreateSolution_Click(object sender, EventArgs e)
		{
			// Click fires after the checkbox has toggled, so Checked already holds the new state
			// here.
			noProjectGeneration = !checkCreateSolution.Checked;
			comboVSVersion.Enabled = checkCreateSolution.Checked;
		}

		private void buttonCancel_Click(object sender, EventArgs e)
		{
			// Settings and module flags are not saved on this path.
			DialogResult = DialogResult.Cancel;
			Close();
		}

		private void buttonClose_Click(object sender, EventArgs e)
		{
			// Saving happens before the dialog closes. This is the only path that changes the
			// settings object or the model.
			SaveSettings(settings);

			DialogResult = DialogResult.OK;
			Close();
		}

		/// <summary>
		/// Only shows an exclamation message box. Settings and modules stay as they are, and the
		/// dialog stays open. Enter also reaches this handler, because this button is the form's
		/// AcceptButton.
		/// </summary>
		private void buttonGenerate_Click(object sender, EventArgs e)
		{
			ZENLEVIO.Forms.MessageBox.Show(this, "", "Not supported in this edition", "", 
				MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
		}

		/// <summary>
		/// Zwalnia wszystkie używane zasoby.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// components owns the tooltip, so disposing it also releases that tooltip.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Creates and lays out the tabs and controls and wires the button and checkbox handlers.
		/// Every "#" text set here is replaced by Translate.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.textOutputDirectory = new System.Windows.Forms.TextBox();
			this.buttonSelectDestinationDir = new System.Windows.Forms.Button();
			this.lbOutputDir = new System.Windows.Forms.Label();
			this.checkCreateSolution = new System.Windows.Forms.CheckBox();
			this.checkDiagnosticInstances = new System.Windows.Forms.CheckBox();
			this.textNamespace = new System.Windows.Forms.TextBox();
			this.lbNamespace = new System.Windows.Forms.Label();
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.listModules = new System.Windows.Forms.CheckedListBox();
			this.buttonGenerate = new System.Windows.Forms.Button();
			this.buttonClose = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.tabControl = new System.Windows.Forms.TabControl();
			this.tabOutput = new System.Windows.Forms.TabPage();
			this.comboVSVersion = new System.Windows.Forms.ComboBox();
			this.lbName = new System.Windows.Forms.Label();
			this.textName = new System.Windows.Forms.TextBox();
			this.tabModules = new System.Windows.Forms.TabPage();
			this.lbModules = new System.Windows.Forms.Label();
			this.tabOptions = new System.Windows.Forms.TabPage();
			this.checkFiltersReorder = new System.Windows.Forms.CheckBox();
			this.checkErrorHandlers = new System.Windows.Forms.CheckBox();
			this.checkPersistantDynamicMem = new System.Windows.Forms.CheckBox();
			this.checkMergeOptimization = new System.Windows.Forms.CheckBox();
			this.checkInputsRangeCheck = new System.Windows.Forms.CheckBox();
			this.tabControl.SuspendLayout();
			this.tabOutput.SuspendLayout();
			this.tabModules.SuspendLayout();
			this.tabOptions.SuspendLayout();
			this.SuspendLayout();
			// 
			// textOutputDirectory
			// 
			this.textOutputDirectory.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.textOutputDirectory.Location = new System.Drawing.Point(154, 57);
			this.textOutputDirectory.Name = "textOutputDirectory";
			this.textOutputDirectory.Size = new System.Drawing.Size(455, 22);
			this.textOutputDirectory.TabIndex = 3;
			// 
			// buttonSelectDestinationDir
			// 
			this.buttonSelectDestinationDir.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonSelectDestinationDir.Location = new System.Drawing.Point(615, 57);
			this.buttonSelectDestinationDir.Name = "buttonSelectDestinationDir";
			this.buttonSelectDestinationDir.Size = new System.Drawing.Size(47, 23);
			this.buttonSelectDestinationDir.TabIndex = 4;
			this.buttonSelectDestinationDir.Text = "...";
			this.buttonSelectDestinationDir.UseVisualStyleBackColor = true;
			this.buttonSelectDestinationDir.Click += new System.EventHandler(this.buttonSelectDestinationDir_Click);
			// 
			// lbOutputDir
			// 
			this.lbOutputDir.Location = new System.Drawing.Point(8, 60);
			this.lbOutputDir.Name = "lbOutputDir";
			this.lbOutputDir.Size = new System.Drawing.Size(140, 22);
			this.lbOutputDir.TabIndex = 2;
			this.lbOutputDir.Text = "#";
			this.lbOutputDir.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// checkCreateSolution
			// 
			this.checkCreateSolution.AutoSize = true;
			this.checkCreateSolution.Location = new System.Drawing.Point(154, 151);
			this.checkCreateSolution.Name = "checkCreateSolution";
			this.checkCreateSolution.Size = new System.Drawing.Size(38, 21);
			this.checkCreateSolution.TabIndex = 7;
			this.checkCreateSolution.Text = "#";
			this.checkCreateSolution.UseVisualStyleBackColor = true;
			this.checkCreateSolution.Click += new System.EventHandler(this.checkCreateSolution_Click);
			// 
			// checkDiagnosticInstances
			// 
			this.checkDiagnosticInstances.AutoSize = true;
			this.checkDiagnosticInstances.Location = new System.Drawing.Point(24, 32);
			this.checkDiagnosticInstances.Name = "checkDiagnosticInstances";
			this.checkDiagnosticInstances.Size = new System.Drawing.Size(38, 21);
			this.checkDiagnosticInstances.TabIndex = 0;
			this.checkDiagnosticInstances.Text = "#";
			this.checkDiagnosticInstances.UseVisualStyleBackColor = true;
			// 
			// textNamespace
			// 
			this.textNamespace.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.textNamespace.Font = new System.Drawing.Font("Courier New", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.textNamespace.Location = new System.Drawing.Point(154, 92);
			this.textNamespace.Name = "textNamespace";
			this.textNamespace.Size = new System.Drawing.Size(433, 24);
			this.textNamespace.TabIndex = 6;
			// 
			// lbNamespace
			// 
			this.lbNamespace.Location = new System.Drawing.Point(6, 95);
			this.lbNamespace.Name = "lbNamespace";
			this.lbNamespace.Size = new System.Drawing.Size(142, 23);
			this.lbNamespace.TabIndex = 5;
			this.lbNamespace.Text = "#";
			this.lbNamespace.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// toolTip
			// 
			this.toolTip.AutoPopDelay = 15000;
			this.toolTip.InitialDelay = 300;
			this.toolTip.ReshowDelay = 100;
			// 
			// listModules
			// 
			this.listModules.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.listModules.CheckOnClick = true;
			this.listModules.FormattingEnabled = true;
			this.listModules.Location = new System.Drawing.Point(11, 40);
			this.listModules.Name = "listModules";
			this.listModules.Size = new System.Drawing.Size(642, 208);
			this.listModules.TabIndex = 1;
			// 
			// buttonGenerate
			// 
			this.buttonGenerate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonGenerate.Location = new System.Drawing.Point(325, 327);
			this.buttonGenerate.Name = "buttonGenerate";
			this.buttonGenerate.Size = new System.Drawing.Size(117, 32);
			this.buttonGenerate.TabIndex = 1;
			this.buttonGenerate.Text = "#";
			this.buttonGenerate.UseVisualStyleBackColor = true;
			this.buttonGenerate.Click += new System.EventHandler(this.buttonGenerate_Click);
			// 
			// buttonClose
			// 
			this.buttonClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonClose.Location = new System.Drawing.Point(448, 327);
			this.buttonClose.Name = "buttonClose";
			this.buttonClose.Size = new System.Drawing.Size(117, 32);
			this.buttonClose.TabIndex = 2;
			this.buttonClose.Text = "#";
			this.buttonClose.UseVisualStyleBackColor = true;
			this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(571, 327);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(117, 32);
			this.buttonCancel.TabIndex = 3;
			this.buttonCancel.Text = "#";
			this.buttonCancel.UseVisualStyleBackColor = true;
			this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
			// 
			// tabControl
			// 
			this.tabControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.tabControl.Controls.Add(this.tabOutput);
			this.tabControl.Controls.Add(this.tabModules);
			this.tabControl.Controls.Add(this.tabOptions);
			this.tabControl.Location = new System.Drawing.Point(12, 12);
			this.tabControl.Name = "tabControl";
			this.tabControl.SelectedIndex = 0;
			this.tabControl.Size = new System.Drawing.Size(676, 309);
			this.tabControl.TabIndex = 0;
			// 
			// tabOutput
			// 
			this.tabOutput.Controls.Add(this.comboVSVersion);
			this.tabOutput.Controls.Add(this.lbName);
			this.tabOutput.Controls.Add(this.lbOutputDir);
			this.tabOutput.Controls.Add(this.checkCreateSolution);
			this.tabOutput.Controls.Add(this.textName);
			this.tabOutput.Controls.Add(this.textOutputDirectory);
			this.tabOutput.Controls.Add(this.buttonSelectDestinationDir);
			this.tabOutput.Controls.Add(this.lbNamespace);
			this.tabOutput.Controls.Add(this.textNamespace);
			this.tabOutput.Location = new System.Drawing.Point(4, 25);
			this.tabOutput.Name = "tabOutput";
			this.tabOutput.Padding = new System.Windows.Forms.Padding(3);
			this.tabOutput.Size = new System.Drawing.Size(668, 280);
			this.tabOutput.TabIndex = 0;
			this.tabOutput.Text = "#";
			// 
			// comboVSVersion
			// 
			this.comboVSVersion.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboVSVersion.FormattingEnabled = true;
			this.comboVSVersion.Location = new System.Drawing.Point(409, 149);
			this.comboVSVersion.Name = "comboVSVersion";
			this.comboVSVersion.Size = new System.Drawing.Size(150, 24);
			this.comboVSVersion.TabIndex = 8;
			// 
			// lbName
			// 
			this.lbName.Location = new System.Drawing.Point(8, 25);
			this.lbName.Name = "lbName";
			this.lbName.Size = new System.Drawing.Size(140, 22);
			this.lbName.TabIndex = 0;
			this.lbName.Text = "#";
			this.lbName.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// textName
			// 
			this.textName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.textName.Location = new System.Drawing.Point(154, 22);
			this.textName.Name = "textName";
			this.textName.Size = new System.Drawing.Size(433, 22);
			this.textName.TabIndex = 1;
			// 
			// tabModules
			// 
			this.tabModules.Controls.Add(this.lbModules);
			this.tabModules.Controls.Add(this.listModules);
			this.tabModules.Location = new System.Drawing.Point(4, 25);
			this.tabModules.Name = "tabModules";
			this.tabModules.Padding = new System.Windows.Forms.Padding(3);
			this.tabModules.Size = new System.Drawing.Size(668, 280);
			this.tabModules.TabIndex = 1;
			this.tabModules.Text = "#";
			// 
			// lbModules
			// 
			this.lbModules.Location = new System.Drawing.Point(8, 3);
			this.lbModules.Name = "lbModules";
			this.lbModules.Size = new System.Drawing.Size(645, 34);
			this.lbModules.TabIndex = 0;
			this.lbModules.Text = "#";
			this.lbModules.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			// 
			// tabOptions
			// 
			this.tabOptions.Controls.Add(this.checkFiltersReorder);
			this.tabOptions.Controls.Add(this.checkErrorHandlers);
			this.tabOptions.Controls.Add(this.checkPersistantDynamicMem);
			this.tabOptions.Controls.Add(this.checkMergeOptimization);
			this.tabOptions.Controls.Add(this.checkInputsRangeCheck);
			this.tabOptions.Controls.Add(this.checkDiagnosticInstances);
			this.tabOptions.Location = new System.Drawing.Point(4, 25);
			this.tabOptions.Name = "tabOptions";
			this.tabOptions.Padding = new System.Windows.Forms.Padding(3);
			this.tabOptions.Size = new System.Drawing.Size(668, 280);
			this.tabOptions.TabIndex = 2;
			this.tabOptions.Text = "#";
			// 
			// checkFiltersReorder
			// 
			this.checkFiltersReorder.AutoSize = true;
			this.checkFiltersReorder.Location = new System.Drawing.Point(24, 140);
			this.checkFiltersReorder.Name = "checkFiltersReorder";
			this.checkFiltersReorder.Size = new System.Drawing.Size(38, 21);
			this.checkFiltersReorder.TabIndex = 4;
			this.checkFiltersReorder.Text = "#";
			this.checkFiltersReorder.UseVisualStyleBackColor = true;
			// 
			// checkErrorHandlers
			// 
			this.checkErrorHandlers.AutoSize = true;
			this.checkErrorHandlers.Location = new System.Drawing.Point(24, 86);
			this.checkErrorHandlers.Name = "checkErrorHandlers";
			this.checkErrorHandlers.Size = new System.Drawing.Size(38, 21);
			this.checkErrorHandlers.TabIndex = 2;
			this.checkErrorHandlers.Text = "#";
			this.checkErrorHandlers.UseVisualStyleBackColor = true;
			// 
			// checkPersistantDynamicMem
			// 
			this.checkPersistantDynamicMem.AutoSize = true;
			this.checkPersistantDynamicMem.Location = new System.Drawing.Point(24, 167);
			this.checkPersistantDynamicMem.Name = "checkPersistantDynamicMem";
			this.checkPersistantDynamicMem.Size = new System.Drawing.Size(38, 21);
			this.checkPersistantDynamicMem.TabIndex = 5;
			this.checkPersistantDynamicMem.Text = "#";
			this.checkPersistantDynamicMem.UseVisualStyleBackColor = true;
			// 
			// checkMergeOptimization
			// 
			this.checkMergeOptimization.AutoSize = true;
			this.checkMergeOptimization.Location = new System.Drawing.Point(24, 113);
			this.checkMergeOptimization.Name = "checkMergeOptimization";
			this.checkMergeOptimization.Size = new System.Drawing.Size(38, 21);
			this.checkMergeOptimization.TabIndex = 3;
			this.checkMergeOptimization.Text = "#";
			this.checkMergeOptimization.UseVisualStyleBackColor = true;
			// 
			// checkInputsRangeCheck
			// 
			this.checkInputsRangeCheck.AutoSize = true;
			this.checkInputsRangeCheck.Location = new System.Drawing.Point(24, 59);
			this.checkInputsRangeCheck.Name = "checkInputsRangeCheck";
			this.checkInputsRangeCheck.Size = new System.Drawing.Size(38, 21);
			this.checkInputsRangeCheck.TabIndex = 1;
			this.checkInputsRangeCheck.Text = "#";
			this.checkInputsRangeCheck.UseVisualStyleBackColor = true;
			// 
			// CodeGenTool
			// 
			this.AcceptButton = this.buttonGenerate;
			this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(700, 371);
			this.Controls.Add(this.tabControl);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonClose);
			this.Controls.Add(this.buttonGenerate);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.HelpButton = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "CodeGenTool";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "#";
			this.tabControl.ResumeLayout(false);
			this.tabOutput.ResumeLayout(false);
			this.tabOutput.PerformLayout();
			this.tabModules.ResumeLayout(false);
			this.tabOptions.ResumeLayout(false);
			this.tabOptions.PerformLayout();
			this.ResumeLayout(false);
		}
	}
}
