using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using ZENLEVIO.Forms;

namespace TallaRo.Data.Dialogs.DeepLearning.Windows
{
	/// <inheritdoc />
	public partial class ZillinExportWindow : Form
	{
		/// <summary>
		/// Name of the file that should be exported.
		/// </summary>
		public string FileName
		{
			get => jsonFile.FileName;
			set
			{
				jsonFile.FileName = value;
				// For an existing file, opening the folder is turned off, and image export is also
				// turned off when a "datasets" folder is next to the file, since that suggests an
				// earlier export.
				if (File.Exists(value))
				{
					openExplorer.Checked = false;
					if (Directory.Exists(Path.Combine(Path.GetDirectoryName(value), "datasets")))
					{
						exportImages.Checked = false;
					}
				}
			}
		}

		/// <summary>
		/// True if user decided to export images alongside annotations.
		/// </summary>
		public bool ExportImages => exportImages.Checked;

		/// <summary>
		/// Name of the dataset in zillin that should combined with exported annotations.
		/// </summary>
		public string DatasetName => datasetName.Text;

		/// <summary>
		/// Flag which indicates that directory with annotations should be opened in file explorer.
		/// </summary>
		public bool NavigateToFile => openExplorer.Checked;

		/// <summary>
		/// Email of the annotator.
		/// </summary>
		public string AnnotatorName => annotatorEmail.Text;

		/// <summary>
		/// Instance of the load file control.
		/// </summary>
		readonly ZENLEVIO.Controls.LoadFile jsonFile = new ZENLEVIO.Controls.LoadFile();

		/// <summary>
		/// Constructor.
		/// </summary>
		public ZillinExportWindow()
		{
			InitializeComponent();
			jsonFile.Filter = Translator.Tr("JSON file") + "(*.json)|*.json";
			jsonPanel.Controls.Add(jsonFile);
			jsonFile.Dock = DockStyle.Fill;
			Retranslate();
		}

		void Retranslate()
		{
			Text = Translator.Tr("Exporting data to Zillin") + "...";
			headerLabel.Text = Translator.Tr("In order to export data from editor please specify name of the datataset where images are stored.")
			                   + Environment.NewLine
			                   + Environment.NewLine
			                   + Translator.Tr("In case when no images are stored in Zillin, please create dataset before trying to import the JSON file.");
			cancelButton.Text = Translator.Tr("Cancel");
			okButton.Text = Translator.Tr("Export");
			datasetNameLabel.Text = Translator.Tr("Dataset name") + ":";
			exportImages.Text = Translator.Tr("Also export images to an output directory.");
			openExplorer.Text = Translator.Tr("Navigate to output file after exporting.");
			jsonFileLocationLabel.Text = Translator.Tr("JSON file location:");
		}

		private void cancelButton_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
		}

		/// <inheritdoc />
		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			// The dialog only refuses to close when a null or empty dataset name is confirmed with
			// OK; Cancel always closes. A name of only spaces passes this check.
			if (string.IsNullOrEmpty(DatasetName) && DialogResult == DialogResult.OK)
			{
				ZENLEVIO.Forms.MessageBox.Show(Translator.Tr("Provide dataset name before exporting data"),
					Translator.Tr("Images dataset name must be specified before exporting data"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
				// Cancelling the close keeps the dialog open so the user can enter the name.
				e.Cancel = true;
				return;
			}
			base.OnFormClosing(e);
		}

		private void okButton_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.OK;
		}

		/// <summary>
		/// A null, empty or whitespace-only name is invalid; any other text is accepted.
		/// </summary>
		private bool isNameValid(string name, out string error)
		{	
			error = "";
			if (string.IsNullOrWhiteSpace(name))
			{
				error = Translator.Tr("Empty dataset name");
				return false;
			}

			return true;
		}

		private void datasetName_Validating(object sender, CancelEventArgs e)
		{
			// The result only shows or clears the error icon and never cancels validation, so
			// focus can still leave the box.
			isNameValid(datasetName.Text, out var errorText);
			errorProvider1.SetError(datasetName, errorText);
		}
	}
}
