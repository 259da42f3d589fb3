/*
 * Dialog that asks the user to pick a new directory for each group of missing files. Assigning
 * Directories builds one row per group: a numbered label listing the files, with the full list in
 * a tooltip; a label showing the previous directory; and a directory-mode picker prefilled with
 * that directory. The pickers are stored in selectors in the same order as the groups, so Paths
 * returns the chosen directories in that order. OK and Cancel only set DialogResult, and the
 * interface ShowDialog forwards to the form's modal ShowDialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using TallaRo.Controls;

namespace TallaRo.Data.Dialogs.DeepLearning.Windows
{
	/// <inheritdoc />
	public partial class MultiplePathSelectorWindow: Form, IMultiplePathSelectorWindow
	{
		/// <summary>
		/// Represents list of files along with directory where one should search the files.
		/// </summary>
		public class FilenameListPair
		{
			/// <summary>
			/// Directory where search for files.
			/// </summary>
			public string Directory { get; }
			
			/// <summary>
			/// List of filenames that are stored withing selected directory.
			/// </summary>
			public string[] Files { get; }
			
			/// <summary>
			/// Constructor.
			/// </summary>
			/// <param name="directory"><see cref="Directory"/>Directory where search for files.</param>
			/// <param name="files"><see cref="Files"/>List of files.</param>
			public FilenameListPair(string directory, string[] files)
			{
				Directory = directory;
				Files = files;
			}
		}

		/// <summary>
		/// List of path groups that should be selected.
		/// </summary>
		public List<FilenameListPair> Directories
		{
			// Assigning the list builds the picker rows at once, so it has to be set before the
			// dialog is shown; there is no getter.
			set {
				directories = value;
				UpdateList();
			}
		}

		/// <summary>
		/// Selected paths.
		/// </summary>
		public List<string> Paths=>selectors.Select(s=>s.FileName).ToList();
		
		/// <summary>
		/// List of paths.
		/// </summary>
		List<FilenameListPair> directories;

		/// <summary>
		/// Instances of selection controls.
		/// </summary>
		readonly List<ZENLEVIO.Controls.AdvancedLoadFile> selectors = new List<ZENLEVIO.Controls.AdvancedLoadFile>();

		public MultiplePathSelectorWindow()
		{
			InitializeComponent();
			Retranslate();
		}


		/// <summary>
		/// Called after InitializeComponent, so the translated texts replace the designer defaults.
		/// </summary>
		private void Retranslate()
		{
			Text = Translator.Tr("Fix missing image paths");
			okButton.Text = Translator.Tr("OK");
			cancelButton.Text = Translator.Tr("Cancel");
			
			descriptionLabel.Text = Translator.Tr("Select missing directories");
			description2Label.Text = Translator.Tr("To fix missing files in editor please select directories which contains following files:");
		}
		
		void UpdateList()
		{
			PerformLayout();
			directoriesPanel.SuspendLayout();

			for (int i = 0; i < directories.Count; ++i)
			{
				var entry = directories[i];

				var panel = new Panel();
				panel.SuspendLayout();
				panel.Dock = DockStyle.Top;
				panel.Padding = new Padding(20, HighDPIHelper.Rescale(10), 5, HighDPIHelper.Rescale(10));
				panel.AutoSize = true;

				// The full file list is tried first; it is shortened only when the text exceeds
				// 200 characters and there are more than three files. For example, 10 long names
				// become the first three plus "7 other".
				string text = Translator.Tr("Select directory which contains files: {0}.", string.Join(",", entry.Files));

				if (text.Length > 200 && entry.Files.Length > 3)
				{
					text = Translator.Tr("Select directory which contains files: {0} and  {1} other.", string.Join(",", entry.Files.Take(3)), entry.Files.Length - 3);
				}
				
				var label = new Label();
				// The 1-based number matches the group's position in Directories and in Paths.
				label.Text = $"{i + 1}. " + text;
				label.Dock = DockStyle.Top;
				label.AutoEllipsis = true;
				label.Height = label.PreferredHeight;
				toolTip.SetToolTip(label, string.Join(Environment.NewLine, entry.Files));

				var prevPathLabel = new Label();
				prevPathLabel.AutoSize = false;
				prevPathLabel.Text = Translator.Tr("Previous directory: {0}", entry.Directory);
				prevPathLabel.Dock = DockStyle.Top;
				prevPathLabel.AutoEllipsis = true;
				// Adds a rescaled 10 pixels to the preferred height to give the middle-left
				// aligned text vertical room.
				prevPathLabel.Height = prevPathLabel.PreferredHeight + HighDPIHelper.Rescale(10);
				prevPathLabel.Margin = new Padding(5, HighDPIHelper.Rescale(10), 5, HighDPIHelper.Rescale(5));
				prevPathLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
				toolTip.SetToolTip(prevPathLabel, entry.Directory);

				var fileLoader = new ZENLEVIO.Controls.AdvancedLoadFile();
				fileLoader.Dock = DockStyle.Top;
				fileLoader.LoaderMode = ZENLEVIO.Controls.LoadFile.Mode.DirectoryMode;
				// An untouched picker keeps the previous directory, so Paths returns the old
				// directory for that group.
				fileLoader.FileName = entry.Directory;
				fileLoader.Margin = new Padding(5, HighDPIHelper.Rescale(5), 5, HighDPIHelper.Rescale(20));
				fileLoader.Size = new System.Drawing.Size(439, 55);
				// Scales the fixed 439x55 design size by the relative DPI factor.
				fileLoader.Scale(new System.Drawing.SizeF(HighDPIHelper.RelativeDPI, HighDPIHelper.RelativeDPI));

				// With top docking, the control added last docks topmost, so the file label ends
				// up above the previous-directory label and the picker.
				panel.Controls.Add(fileLoader);
				panel.Controls.Add(prevPathLabel);
				panel.Controls.Add(label);
				directoriesPanel.Controls.Add(panel);
				// Moving each new panel to the front of the z-order makes it dock after the
				// earlier ones, so the rows appear top to bottom in list order.
				directoriesPanel.Controls.SetChildIndex(panel, 0);
				selectors.Add(fileLoader);
				panel.ResumeLayout(false);
			}

			directoriesPanel.ResumeLayout(false);
			ResumeLayout(false);
			PerformLayout();
		}

		private void okButton_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.OK;
		}

		private void cancelButton_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
		}

		DialogResult IMultiplePathSelectorWindow.ShowDialog(IWin32Window parent)
		{
			return ShowDialog(parent);
		}
	}
}
