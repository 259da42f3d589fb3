/*
 * Edits the 64-bit DLL path, 32-bit DLL path and Visual Studio solution path of a user filter
 * library. The constructors fill the three file pickers, then Init reorders the layout panels and
 * hides the 32-bit panel until Advanced is toggled. Each picker's change event refreshes its
 * relative/absolute buttons against the directory of the current program file. When there is no
 * such path, the conversion buttons do nothing and info icons show a tip. Only a confirmed OK sets
 * DialogResult, and the caller then reads Dll32Path, Dll64Path and SlnPath.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using ZENLEVIO.Controls;
using System.IO;

using ZENLEVIO.Common;
using ZENLEVIO.Forms;

namespace WelreVio {
	public partial class EditUserFiltersLibraryDlg : Form, ITranslatableControl {

		/// <summary>
		/// Init assigns FileName on each picker, and the change handlers wired in
		/// InitializeComponent read programFileDirectory, so the provider is stored first.
		/// </summary>
		public EditUserFiltersLibraryDlg(UserFiltersLibraryInfo libInfo, ICurrentProgramFilePathProvider programFilePathProvider, bool editingDllPathEnabled) {
			this.programFilePathProvider = programFilePathProvider;
			InitializeComponent();

			var dll32Path = string.Empty;
			var dll64Path = string.Empty;
			if (!string.IsNullOrEmpty(libInfo.InfoFromAvproj.Path32))
				dll32Path = libInfo.InfoFromAvproj.Path32;
			// The 64-bit path falls back to the library's full path. For example, an empty Path64
			// with LibraryFullPath "C:\lib\f.dll" puts "C:\lib\f.dll" in the 64-bit picker. The
			// 32-bit path falls back to an empty string instead.
			if (string.IsNullOrEmpty(libInfo.InfoFromAvproj.Path64))
				dll64Path = libInfo.LibraryFullPath;
			else
				dll64Path = libInfo.InfoFromAvproj.Path64;
			Init(dll32Path, dll64Path, libInfo.InfoFromAvproj.Solution, editingDllPathEnabled);

		}

		public EditUserFiltersLibraryDlg(string dll32Path, string dll64Path, ICurrentProgramFilePathProvider programFilePathProvider, bool editingDllPathEnabled) {
			this.programFilePathProvider = programFilePathProvider;
			InitializeComponent();
			// No solution path is known here, so the solution picker starts with null.
			Init(dll32Path, dll64Path, null, editingDllPathEnabled);
		}

		/// <summary>
		/// The 32-bit picker is always editable, but the 64-bit picker is read-only unless
		/// editingDllPathEnabled is true.
		/// </summary>
		void Init(string dll32Path, string dll64Path, string solution, bool editingDllPathEnabled) {
			loadFileDll32Path.FileName = dll32Path;
			loadFileDll64Path.FileName = dll64Path;
			loadFileSolutionPath.FileName = solution;
			Translator.RegisterTranslation(this);
			showTip();

			// The flow panel stacks its children top-down in Controls order. Clearing and
			// re-adding puts the 64-bit and solution rows first and the hidden 32-bit row after
			// them.
			flowLayoutPanel1.Controls.Clear();
			loadFileDll32Path.ReadOnly = false;
			loadFileDll64Path.ReadOnly = !editingDllPathEnabled;
			panelDll32.Visible = false;
			flowLayoutPanel1.Controls.Add(panelDll64);
			flowLayoutPanel1.Controls.Add(panelSolution);
			flowLayoutPanel1.Controls.Add(panelDll32);
			flowLayoutPanel1.Controls.Add(panelNote);
			flowLayoutPanel1.Controls.Add(panelBottomButtons);
			// Gives the 32-bit panel a tab position that matches its new place in the flow.
			panelDll32.TabIndex = 3;
		}

		/// <summary>
		/// Resets every user-visible string in the current language. The Advanced button is reset
		/// to the collapsed arrow, and showTip reapplies the tooltip text.
		/// </summary>
		public void Retranslate() {
			labelDllPath32.Text = Translator.Tr("Filters DLL path (32-bit):");
			labelDllPath64.Text = Translator.Tr("Filters DLL path (64-bit):");
			labelSolutionPath.Text = Translator.Tr("Visual Studio solution path:");
			cancelButton.Text = Translator.Tr("Cancel");
			okButton.Text = Translator.Tr("OK");
			loadFileDll32Path.Filter = Translator.Tr("User Filter Libraries (*.dll)|*.dll");
			loadFileDll64Path.Filter = Translator.Tr("User Filter Libraries (*.dll)|*.dll");
			loadFileSolutionPath.Filter = Translator.Tr("Visual Studio Solutions (*.sln)|*.sln");
			buttonMakeDll32PathAbsolute.Text = Translator.Tr("Make Path Absolute");
			buttonMakeDll64PathAbsolute.Text = Translator.Tr("Make Path Absolute");
			buttonMakeDll32PathRelative.Text = Translator.Tr("Make Path Relative");
			buttonMakeDll64PathRelative.Text = Translator.Tr("Make Path Relative");
			buttonMakeSolutionPathAbsolute.Text = Translator.Tr("Make Path Absolute");
			buttonMakeSolutionPathRelative.Text = Translator.Tr("Make Path Relative");
			Text = Translator.Tr("User Filter Library");
			labelNote.Text = Translator.Tr(
				"NOTE: Local user filter libraries can be defined for two editions of WelreVio (32- and 64-bit) to make the project more portable and easier to deploy. However, only one DLL containing user filters will be used at a time.")
				+ " "
				+ Translator.Tr("This edition of WelreVio is 64-bit, so 64-bit DLL will be loaded.");
			advancedButton.Text = string.Format(Translator.Tr("Advanced Options {0}"), '»');
			showTip();
		}

		/// <summary>
		/// These fields stay null until the OK handler runs.
		/// </summary>
		public string Dll32Path { get { return dll32Path; } }
		public string Dll64Path { get { return dll64Path; } }
		public string SlnPath { get { return slnPath; } }

		#region Attributes
		private string dll32Path;
		private string dll64Path;
		private string slnPath;
		private readonly ICurrentProgramFilePathProvider programFilePathProvider;
		#endregion

		#region Properties
		/// <summary>
		/// Gives the folder of the current program file, or null when there is no provider or no
		/// saved path. A null result makes every absolute/relative conversion a no-op.
		/// </summary>
		string programFileDirectory {
			get {
				if (programFilePathProvider == null)
					return null;
				var path = programFilePathProvider.CurrentProgramFilePath;
				if (path != null)
					return Path.GetDirectoryName(path);
				return null;
			}
		}
		#endregion

		#region Buttons

		private void okButton_Click(object sender, EventArgs e) {
			dll32Path = loadFileDll32Path.FileName;
			dll64Path = loadFileDll64Path.FileName;
			// An empty solution field becomes null, which also skips the solution existence check
			// below.
			if (loadFileSolutionPath.FileName.Length > 0)
				slnPath = loadFileSolutionPath.FileName;
			else
				slnPath = null;

			string dll64AbsolutePath;
			// A relative path is resolved against the program folder. For example, "lib\f.dll"
			// with program "C:\p\a.avproj" gives "C:\p\lib\f.dll". Without a program folder, the
			// path is checked as typed.
			if (Path.IsPathRooted(dll64Path) || programFileDirectory == null)
				dll64AbsolutePath = dll64Path;
			else
				dll64AbsolutePath = Path.Combine(programFileDirectory, dll64Path);

			// The dialog proceeds without asking when the file exists, when the 64-bit picker is
			// disabled (not merely read-only), or when the path is empty.
			if (File.Exists(dll64AbsolutePath)
				|| !this.loadFileDll64Path.Enabled
				|| string.IsNullOrEmpty(dll64AbsolutePath))
			{
				// ok
			}
			else {
				string tit, cap;
				cap = string.Format(Translator.Tr("Specified DLL file '{0}' does not exist."), dll64AbsolutePath);
				tit = Translator.Tr("Are you sure to use path to non-existing file?");
				// Any answer other than Yes keeps the dialog open. The public fields were already
				// overwritten above.
				if (ZENLEVIO.Forms.MessageBox.Show(this, "", tit, cap, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes) {
					return;
				}
			}

			// Same check as for the DLL, but here an empty path is impossible because empty was
			// turned into null.
			if (slnPath != null) {
				string solAbsolutePath;
				if (Path.IsPathRooted(slnPath) || programFileDirectory == null)
					solAbsolutePath = slnPath;
				else
					solAbsolutePath = Path.Combine(programFileDirectory, slnPath);

				if (File.Exists(solAbsolutePath)) {
					// ok
				}
				else {
					string tit, cap;
					cap = string.Format(Translator.Tr("Specified Solution file '{0}' does not exist."), solAbsolutePath);
					tit = Translator.Tr("Are you sure to use path to non-existing file?");
					if (ZENLEVIO.Forms.MessageBox.Show(this, "", tit, cap, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes) {
						return;
					}
				}
			}

			// The OK button has no DialogResult of its own, so this assignment is what closes the
			// modal dialog.
			DialogResult = DialogResult.OK;
		}

		#endregion

		/// <summary>
		/// Keeps the 32-bit relative/absolute buttons' enabled state in step with the current path
		/// and program folder.
		/// </summary>
		private void loadFileDll32Path_FileNameChanged(object sender, EventArgs e) {
			SelectingFileForm.UpdateButtonsState(loadFileDll32Path.FileName, buttonMakeDll32PathRelative, buttonMakeDll32PathAbsolute, programFileDirectory);
		}

		private void loadFileDll64Path_FileNameChanged(object sender, EventArgs e) {
			SelectingFileForm.UpdateButtonsState(loadFileDll64Path.FileName, buttonMakeDll64PathRelative, buttonMakeDll64PathAbsolute, programFileDirectory);
		}

		private void loadFileSolutionPath_FileNameChanged(object sender, EventArgs e) {
			SelectingFileForm.UpdateButtonsState(loadFileSolutionPath.FileName, buttonMakeSolutionPathRelative, buttonMakeSolutionPathAbsolute, programFileDirectory);
		}

		/// <summary>
		/// Rewrites the path as absolute against the program folder, then returns focus to the
		/// picker.
		/// </summary>
		private void buttonMakeDll32PathAbsolute_Click(object sender, EventArgs e) {
			if (programFileDirectory == null)
				return;
			loadFileDll32Path.FileName = SelectingFileForm.CreateAbsolutePath(loadFileDll32Path.FileName, programFileDirectory);
			loadFileDll32Path.Focus();
		}

		private void buttonMakeDll64PathAbsolute_Click(object sender, EventArgs e) {
			if (programFileDirectory == null)
				return;
			loadFileDll64Path.FileName = SelectingFileForm.CreateAbsolutePath(loadFileDll64Path.FileName, programFileDirectory);
			loadFileDll64Path.Focus();
		}

		private void buttonMakeSolutionPathAbsolute_Click(object sender, EventArgs e) {
			if (programFileDirectory == null)
				return;
			loadFileSolutionPath.FileName = SelectingFileForm.CreateAbsolutePath(loadFileSolutionPath.FileName, programFileDirectory);
			loadFileSolutionPath.Focus();
		}

		/// <summary>
		/// Rewrites the path relative to the program folder, passing true through to
		/// CreateRelativePath unchanged.
		/// </summary>
		private void buttonMakeDll32PathRelative_Click(object sender, EventArgs e) {
			if (programFileDirectory == null)
				return;
			loadFileDll32Path.FileName = SelectingFileForm.CreateRelativePath(loadFileDll32Path.FileName, true, programFileDirectory);
			loadFileDll32Path.Focus();
		}

		private void buttonMakeDll64PathRelative_Click(object sender, EventArgs e) {
			if (programFileDirectory == null)
				return;
			loadFileDll64Path.FileName = SelectingFileForm.CreateRelativePath(loadFileDll64Path.FileName, true, programFileDirectory);
			loadFileDll64Path.Focus();
		}

		private void buttonMakeSolutionPathRelative_Click(object sender, EventArgs e) {
			if (programFileDirectory == null)
				return;
			loadFileSolutionPath.FileName = SelectingFileForm.CreateRelativePath(loadFileSolutionPath.FileName, true, programFileDirectory);
			loadFileSolutionPath.Focus();
		}

		#region tip
		/// <summary>
		/// One ToolTip instance serves all three info icons.
		/// </summary>
		private readonly ToolTip tip = new ToolTip();

		void showTip() {
			// The icons appear only when no program file path exists, which is the situation in
			// which the conversion buttons cannot work.
			infoBox1.Visible = infoBox2.Visible = infoBox3.Visible =
				programFilePathProvider == null || programFilePathProvider.CurrentProgramFilePath == null;

			tip.SetToolTip(infoBox1, SelectingFileForm.ButtonsDisabledTip);
			tip.SetToolTip(infoBox2, SelectingFileForm.ButtonsDisabledTip);
			tip.SetToolTip(infoBox3, SelectingFileForm.ButtonsDisabledTip);
		}
		#endregion

		/// <summary>
		/// Shows or hides the 32-bit row and the note together. The dialog auto-sizes with
		/// GrowAndShrink, so it resizes to fit, and the arrow shows « while the panels are
		/// expanded.
		/// </summary>
		private void advancedButton_Click(object sender, EventArgs e) {
			bool show = !panelDll32.Visible;
			panelDll32.Visible = show;
			panelNote.Visible = show;
			advancedButton.Text = string.Format(Translator.Tr("Advanced Options {0}"), show ? '«' : '»');
		}
	}
}
