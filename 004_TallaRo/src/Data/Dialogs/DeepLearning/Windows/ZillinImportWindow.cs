using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace TallaRo.Data.Dialogs.DeepLearning.Windows
{
	/// <summary>
	/// The import wizard for Zillin annotations. Its steps: the JSON file and the images folder,
	/// the data sets, the folder of each data set, the question (only with a question selector)
	/// and a summary. Next moves on only when the step's Validate event leaves Value true.
	/// </summary>
	public class ZillinImportWindow : Form, IZillinImportDialog
	{
		public event ValidateResult ValidateStep1_Paths;
		public event ValidateResult ValidateStep2_Datasets;
		public event ValidateResult ValidateStep4_QuestionSelector;
		public event ValidateResult ValidateStep3_Directories;
		public event Action InitStep3_Directories;
		public event Action InitStep4_QuestionSelector;
		public event Action InitSummary;
		public event ValidateResult CanFinish;
		public event Func<string, string, string> ValidateStep3_DirectorySelected;

		private readonly TextBox jsonPath = new TextBox { Dock = DockStyle.Top };
		private readonly TextBox imagesPath = new TextBox { Dock = DockStyle.Top };
		private readonly CheckBox useExistingSettings = new CheckBox { Dock = DockStyle.Top, Text = Translator.Tr("Use existing settings") };
		private readonly CheckedListBox dataSets = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true };
		private readonly ListView directories = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true };
		private readonly ComboBox questions = new ComboBox { Dock = DockStyle.Top, DropDownStyle = ComboBoxStyle.DropDownList };
		private readonly TextBox summary = new TextBox { Dock = DockStyle.Fill, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both };
		private readonly Button back = new Button { Text = Translator.Tr("< Back") };
		private readonly Button next = new Button { Text = Translator.Tr("Next >") };
		private readonly Button finish = new Button { Text = Translator.Tr("Finish") };
		private readonly Button cancel = new Button { Text = Translator.Tr("Cancel"), DialogResult = DialogResult.Cancel };
		private readonly List<Panel> steps = new List<Panel>();
		private List<DirectoryClassPair> directoryPairs = new List<DirectoryClassPair>();
		private int step;

		public ZillinImportWindow()
		{
			Text = Translator.Tr("Import from Zillin");
			Size = new Size(600, 420);
			StartPosition = FormStartPosition.CenterParent;
			CancelButton = cancel;

			steps.Add(Step(imagesPath, Caption("Images folder:"), jsonPath, Caption("Zillin JSON file:"), useExistingSettings));
			steps.Add(Step(dataSets, Caption("Data sets to import:")));
			directories.Columns.Add(Translator.Tr("Data set"), 150);
			directories.Columns.Add(Translator.Tr("Folder"), 300);
			directories.Columns.Add(Translator.Tr("Status"), 100);
			directories.DoubleClick += (s, e) => BrowseDirectory();
			steps.Add(Step(directories, Caption("Folder of each data set (double-click to change):")));
			steps.Add(Step(questions, Caption("Question:")));
			steps.Add(Step(summary));

			var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 35 };
			buttons.Controls.AddRange(new Control[] { cancel, finish, next, back });
			Controls.Add(buttons);
			foreach (var panel in steps)
				Controls.Add(panel);

			back.Click += (s, e) => ShowStep(step == 4 && !HasQuestionSelector ? 2 : step - 1);
			next.Click += (s, e) => Next();
			finish.Click += (s, e) => { DialogResult = DialogResult.OK; };
			ShowStep(0);
		}

		public string JsonPath { get => jsonPath.Text; set => jsonPath.Text = value; }

		public IEnumerable<string> DataSets
		{
			set
			{
				dataSets.Items.Clear();
				foreach (var name in value)
					dataSets.Items.Add(name, true);
			}
		}

		public IEnumerable<string> SelectedDataSets => dataSets.CheckedItems.Cast<string>().ToList();

		public List<string> AvailableQuestions
		{
			set
			{
				questions.Items.Clear();
				questions.Items.AddRange(value.Cast<object>().ToArray());
				if (questions.Items.Count > 0)
					questions.SelectedIndex = 0;
			}
		}

		public string Summary { set => summary.Text = value; }

		public string ImagesPath => imagesPath.Text;

		public string SelectedQuestion => questions.SelectedItem as string;

		public bool HasQuestionSelector { get; set; }

		public bool UseExistingSettings => useExistingSettings.Checked;

		public List<DirectoryClassPair> Directories
		{
			get => directoryPairs;
			set
			{
				directoryPairs = value;
				directories.Items.Clear();
				foreach (var pair in value)
				{
					var item = new ListViewItem(new[] { pair.ClassName, pair.Path, Status(pair) }) { Tag = pair };
					directories.Items.Add(item);
				}
			}
		}

		public bool DataSetsReadonly { set => dataSets.Enabled = !value; }

		private static Label Caption(string text) => new Label { Dock = DockStyle.Top, Text = Translator.Tr(text), Height = 20 };

		private static Panel Step(params Control[] controls)
		{
			var panel = new Panel { Dock = DockStyle.Fill, Padding = new Padding(8) };
			panel.Controls.AddRange(controls);
			return panel;
		}

		private string Status(DirectoryClassPair pair) => ValidateStep3_DirectorySelected?.Invoke(pair.Path, pair.ClassName) ?? "";

		private void BrowseDirectory()
		{
			if (directories.SelectedItems.Count == 0)
				return;
			var item = directories.SelectedItems[0];
			var pair = (DirectoryClassPair)item.Tag;
			using (var dialog = new FolderBrowserDialog { SelectedPath = pair.Path })
			{
				if (dialog.ShowDialog(this) != DialogResult.OK)
					return;
				pair.Path = dialog.SelectedPath;
				item.SubItems[1].Text = pair.Path;
				item.SubItems[2].Text = Status(pair);
			}
		}

		private static bool IsValid(ValidateResult handler)
		{
			var result = new ValidationResult { Value = true };
			handler?.Invoke(result);
			return result.Value;
		}

		private void Next()
		{
			switch (step)
			{
				case 0:
					if (IsValid(ValidateStep1_Paths))
						ShowStep(1);
					break;
				case 1:
					if (!IsValid(ValidateStep2_Datasets))
						break;
					InitStep3_Directories?.Invoke();
					ShowStep(2);
					break;
				case 2:
					if (!IsValid(ValidateStep3_Directories))
						break;
					if (HasQuestionSelector)
					{
						InitStep4_QuestionSelector?.Invoke();
						ShowStep(3);
						break;
					}
					InitSummary?.Invoke();
					ShowStep(4);
					break;
				case 3:
					if (!IsValid(ValidateStep4_QuestionSelector))
						break;
					InitSummary?.Invoke();
					ShowStep(4);
					break;
			}
		}

		private void ShowStep(int index)
		{
			step = index;
			for (int i = 0; i < steps.Count; i++)
				steps[i].Visible = i == index;
			back.Enabled = index > 0;
			next.Enabled = index < steps.Count - 1;
			finish.Enabled = index == steps.Count - 1 && IsValid(CanFinish);
		}
	}
}
