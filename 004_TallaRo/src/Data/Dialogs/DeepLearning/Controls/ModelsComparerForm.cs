/*
 * Builds a modal window that lays out a side-by-side table of trained models, one column per
 * model, with rows gathered from each model's result properties, field visualizers and parsed
 * training details. Setting Models sorts the list and rebuilds the whole table: BuildReport
 * collects values into a RowDictionary keyed by row name and group, then each group gets a
 * collapsible CategoryPanel header followed by its value rows. Each value row is compared against
 * a chosen reference cell to show better, worse, equal or warning icons. After layout, every cell
 * is cached in tableControls so mouse moves can highlight a whole row and category panels can hide
 * their row range. In selector mode, a button row under the table lets the user pick a model,
 * whose name is returned through SelectedModel.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using System;
using System.ComponentModel;
using System.Text;
using TallaRo.Controls;
using TallaRo.Data.Dialogs.DeepLearning.Config;
using TallaRo.Data.Dialogs.Properties;
using TallaRo.Colors;
using ZENLEVIO.Controls;

namespace TallaRo.Data.Dialogs.DeepLearning.Controls
{
	public sealed partial class ModelsComparerForm : Form, IModelsComparerForm
	{
		/// <summary>
		/// Series colors for the cumulative ROC chart; the series counter wraps with a modulo, so a
		/// ninth model gets the first color again.
		/// </summary>
		private static readonly Color[] ModelColors = new[]
		{
			Color.DarkOrange, Color.DarkMagenta, Color.DarkGreen, Color.DarkSlateBlue, Color.DarkRed, Color.DarkCyan,
			Color.DarkBlue, Color.DarkGreen
		};
		/// <summary>
		/// Translated category titles whose panels are collapsed once the report is built;
		/// BuildReport adds either the all-images or the test-images title depending on whether any
		/// test elements exist.
		/// </summary>
		private readonly List<string> categoriesHiddenByDefault;

		private readonly string modelDetailsLabel;
		/// <summary>
		/// Replaced by a newly sorted list inside CreateReport, so the getter returns the sorted
		/// order rather than the caller's list.
		/// </summary>
		private IList<ModelDescription> models;
		/// <summary>
		/// Derived from the form font after InitializeComponent and disposed in Dispose after the
		/// base call.
		/// </summary>
		private readonly Font boldFont;

		/// <summary>
		/// Stores states of all controls existing on the table to colorize them on hover.
		/// </summary>
		private readonly List<ControlState> tableControls = new List<ControlState>();

		/// <summary>
		/// Row index currently painted with the hover color; -1 stands for no row, since no cell is
		/// cached with that row.
		/// </summary>
		private int? currentHighlightedLine;
		private bool selectorMode;
		/// <summary>
		/// Declared alongside the column modifier, but ColorizeControl applies only the column
		/// modifier.
		/// </summary>
		private const float AlternateRowColorModifier = 0.97f;
		private const float AlternateColumnColorModifier = 1.05f;
		/// <summary>
		/// Left indent in pixels for captions and headers; the top-left header rescales it for DPI
		/// while CreateCaptionLabel applies it unscaled.
		/// </summary>
		private const int IntendSize = 25;


		/// <summary>
		/// Created on the designer's component container, so it is disposed together with it.
		/// </summary>
		private readonly ToolTip tooltip;


		/// <summary>
		/// Models list. Setter re-creates the report table.
		/// </summary>
		public IList<ModelDescription> Models
		{
			get => models;
			set
			{
				// The report reads selectorMode for sorting, headers and reference cells, so
				// SelectorMode has to be set before Models for the table to reflect it.
				models = value;
				CreateReport();
			}
		}

		public bool SelectorMode
		{
			get => selectorMode;
			set
			{
				// Only the title and panel visibility follow; a table built earlier keeps the
				// ordering and icons of the earlier mode.
				selectorMode = value;
				Retranslate();
				UpdateSelector();
			}
		}
		public string SelectedModel { get; set; }
		public ModelsComparerForm()
		{
			// The translated label is needed before InitializeComponent because the
			// hidden-by-default list starts with it.
			modelDetailsLabel = Translator.Tr("Model details");
			categoriesHiddenByDefault = new List<string> {modelDetailsLabel};

			InitializeComponent();

			DoubleBuffered = true;

			// Needs Font, which is valid only after InitializeComponent has set up the form.
			boldFont = new Font(Font, FontStyle.Bold);

			// Hover on the containers themselves finds no cached cell, so Control_MouseMove clears
			// the highlight there.
			reportTable.MouseMove += Control_MouseMove;
			reportPanel.MouseMove += Control_MouseMove;
			selectorTablePanel.MouseMove += Control_MouseMove;
			selectorLabel.MouseMove += Control_MouseMove;
			selectorTable.MouseMove += Control_MouseMove;

			// Syncs panel visibility with the default false mode: selector row hidden, OK bar
			// shown.
			UpdateSelector();
			tooltip = new ToolTip(components);
			ValueIsBetter = Translator.Tr("This value is better than in the compared model");
			ValueIsWorse = Translator.Tr("This value is worse than in the compared model");
			ValueIsEqual = Translator.Tr("This value is equal int the compared model");
			ValueIsDifferent = Translator.Tr("This value is different from the compared model, which may make other statistics unreliable.");

			Retranslate();
		}

		private void Retranslate()
		{
			if (selectorMode)
			{
				Text = Translator.Tr("Selecting models");
				return;
			}

			Text = Translator.Tr("Comparing models");
		}

		private void UpdateSelector()
		{
			selectorTablePanel.Visible = selectorMode;
			bottomPanel.Visible = !selectorMode;
		}

		private static string TranslateModelName(ModelDescription model, bool selectorMode)
		{
			// Selector mode labels the current model as new and the others as old; comparison mode
			// marks only the current one, leaving other versions plain, e.g. version 3 shows as "3
			// (current)".
			var textToFormat = "";
			if (selectorMode)
			{
				textToFormat = (model.IsCurrent ? Translator.Tr("{0} (new)") : Translator.Tr("{0} (old)"));
			}
			else
			{
				textToFormat = (model.IsCurrent ? Translator.Tr("{0} (current)") : "{0}");
			}

			return string.Format(textToFormat, model.Version);
		}

		private void CreateReport()
		{
			if (selectorMode)
			{
				// Sort key 0 for old models and 1 for the current model, so old models come first
				// and the current one takes the last column; OrderBy keeps the original order
				// among equal keys.
				models = models.OrderBy(m => (m.IsCurrent ? 1 : 0)).ToList();
			}
			else
			{
				models = models.OrderBy(m => m.Name).ToList();
			}

			reportTable.SuspendLayout();

			var categories = new RowDictionary();
			BuildReport(categories);

			CreateTopHeader();

			// One extra table row is reserved per distinct group for its CategoryPanel header.
			var testRowsCount = categories.Select(c => c.Group).Distinct().Count();

			reportTable.ColumnCount = models.Count + 1;
			reportTable.RowCount = categories.Count + 2 + testRowsCount;

			// Row 0 holds the version header from CreateTopHeader, so group content starts at row
			// 1.
			var rowIndex = 1;

			foreach (var l in categories.GroupBy(c => c.Group))
			{
				var panel = new CategoryPanel();
				panel.Height = HighDPIHelper.Rescale(17);
				panel.Dock = DockStyle.Fill;
				panel.Text = l.Key;
				panel.Font = boldFont;
				panel.OpenChanged += CategoryPanelOpenChanged;
				panel.BackColor = RGBColor.Blend(panel.BackColor, SystemColors.ControlDarkDark, 0.7f);

				reportTable.Controls.Add(panel, 0, rowIndex);
				reportTable.SetColumnSpan(panel, reportTable.ColumnCount);
				rowIndex++;
				// StartId is the first value row of this group; for groups of three and two rows
				// the first header sits at row 1 with rows 2 to 4, and the second header at row 5
				// with rows 6 and 7.
				panel.StartId = rowIndex;

				// Position within the group, passed to ColorizeControl as its row, so striping
				// restarts at every group.
				var modelIndex = 0;
				foreach (var i in l)
				{
					var element = i.Elements.FirstOrDefault();
					if (element == null)
					{
						// A row without elements still consumes its table row so indices stay
						// aligned with the reserved count.
						rowIndex++;
						modelIndex++;
						continue;
					}

					if (element is RowElement)
					{
						CreateBasicReportLine(i, rowIndex, modelIndex);
					}

					if (element is CumulativeRowElement)
					{
						CreateCumulativeLine(i, rowIndex, modelIndex);
					}

					rowIndex++;
					modelIndex++;
				}

				// rowIndex already points past the last value row, hence the minus one.
				panel.EndId = rowIndex - 1;
			}

			reportTable.RowStyles.Clear();

			// Replaces all row styles with AutoSize ones so a hidden row collapses, and clears the
			// designer's column styles before FitReportColumns adds new ones.
			FitReportRows();

			// Must run before FitReportColumns, which sizes the first column from the cached cells
			// in column 0.
			BuildControlsCache();

			// E.g. with three models each value column gets 33.3 percent after the fixed caption
			// column.
			FitReportColumns();


			reportTable.Padding = new Padding(0);
			reportTable.Height = reportTable.PreferredSize.Height + 20;

			reportTable.ResumeLayout();
			reportTable.PerformLayout();

			// Gives each column, caption included, at least 220 scaled pixels: two models need 660
			// pixels at 100 percent scaling.
			MinimumSize = new Size((models.Count + 1) * HighDPIHelper.Rescale(220), HighDPIHelper.Rescale(300));
			InitSelectorButtons();
			// Collapsing has to wait until the cache exists, since setting Open raises
			// OpenChanged, whose handler hides rows found in tableControls.
			foreach (var control in tableControls)
			{
				if (control.Control is CategoryPanel categoryPanel && categoriesHiddenByDefault.Contains(categoryPanel.Text))
				{
					categoryPanel.Open = false;
				}
			}
		}

		private void CreateTopHeader()
		{
			var topLeftHeader = new Label();
			topLeftHeader.Text = Translator.Tr("Version");
			topLeftHeader.Dock = DockStyle.Fill;
			topLeftHeader.TextAlign = ContentAlignment.MiddleLeft;
			topLeftHeader.Padding = new Padding(HighDPIHelper.Rescale(IntendSize), 0, 0, 0);
			topLeftHeader.Margin = Padding.Empty;
			ColorizeControl(topLeftHeader, 0, 0);

			reportTable.Controls.Add(topLeftHeader, 0, 0);

			for (var i = 0; i < models.Count; i++)
			{
				var model = models[i];

				var modelHeader = new Label();
				modelHeader.Font = boldFont;
				modelHeader.Text = TranslateModelName(model, selectorMode);
				modelHeader.Dock = DockStyle.Fill;
				modelHeader.TextAlign = ContentAlignment.MiddleLeft;
				modelHeader.Padding = new Padding(HighDPIHelper.Rescale(20), 0, 0, 0);
				modelHeader.Margin = Padding.Empty;
				ColorizeControl(modelHeader, i + 1, 0);
				reportTable.Controls.Add(modelHeader, i + 1, 0);
			}
		}

		/// <summary>
		/// Toggles visibility of every cached cell, child labels included, whose row falls in the
		/// panel's StartId to EndId range; AutoSize rows then shrink to nothing when hidden.
		/// </summary>
		private void CategoryPanelOpenChanged(object sender, EventArgs args)
		{
			var panel = (CategoryPanel) sender;

			var controls = tableControls.Where(tc => tc.Y >= panel.StartId && tc.Y <= panel.EndId).ToList();

			// Layout is suspended on the form and the table so the many visibility changes lead to
			// a single relayout.
			SuspendLayout();
			reportTable.SuspendLayout();

			foreach (var control in controls)
			{
				control.Control.Visible = panel.Open;
			}

			reportTable.ResumeLayout();
			reportTable.PerformLayout();
			ResumeLayout();
			PerformLayout();
		}

		private void BuildReport(RowDictionary categories)
		{
			// Decides which image-count category starts collapsed: without any test-set element
			// across all models the test category is hidden, otherwise the all-images one.
			if (models.Where(m => m.Results?.Elements != null).SelectMany(m => m.Results.Elements)
			          .Count(e => e.TypeOfSet == TypeOfSet.Test) == 0)
			{
				categoriesHiddenByDefault.Add(Translator.Tr("Test images"));
			}
			else
			{
				categoriesHiddenByDefault.Add(Translator.Tr("All images"));
			}

			foreach (var model in models)
			{
				// Models without results add no rows, so their columns stay empty and are filled
				// by blank labels later.
				var type = model.Results?.GetType();
				if (type == null)
					continue;

				var img = model.Results.Elements.Count(e => e.TypeOfSet == TypeOfSet.Test);
				var all = model.Results.Elements.Count;

				// Image counts use DifferentAreWarning, so a model evaluated on a different number
				// of images gets a warning icon next to its count.
				categories.AddRow(model, all, Translator.Tr("All images"), Translator.Tr("General"),
					ComparisionMethod.DifferentAreWarning);
				categories.AddRow(model, img, Translator.Tr("Test Images"), Translator.Tr("General"),
					ComparisionMethod.DifferentAreWarning);


				// Every public property of the runtime results type becomes a row unless it is
				// marked Browsable(false).
				var properties = type.GetProperties();
				foreach (var p in properties)
				{
					var attrs = p.GetCustomAttributes(true);
					var browsable = attrs.OfType<BrowsableAttribute>().FirstOrDefault();
					if (browsable != null && !browsable.Browsable)
					{
						continue;
					}

					var label = p.Name;
					var description = attrs.OfType<DescriptionAttribute>().FirstOrDefault();
					if (description != null)
					{
						label = Translator.Tr(description.Description);
					}

					object property = null;
					try
					{
						// A getter that throws leaves the value null, which displays as a dash and
						// skips comparison icons.
						property = p.GetValue(model.Results);
					}
					catch
					{
						// ignored
					}


					var method = ComparisionMethod.None;
					var methodAttr = attrs.OfType<ComparisionMethodAttribute>().FirstOrDefault();
					if (methodAttr != null)
					{
						method = methodAttr.Value;
					}

					var categoryName = Translator.Tr("General");
					var categoryAttr = attrs.OfType<CategoryAttribute>().FirstOrDefault();
					if (categoryAttr != null)
					{
						categoryName = Translator.Tr(categoryAttr.Category);
					}

					// Rows with the same label and category across models merge into one report
					// line, one element per model.
					categories.AddRow(model, property, label, categoryName, method);
				}

				if (model.Results?.FieldVisualizers != null)
				{
					foreach (var visualizer in model.Results?.FieldVisualizers)
					{
						if (!visualizer.IsCumulative)
						{
							var fvCatName = (string.IsNullOrEmpty(visualizer.Group)
								? Translator.Tr("Visualizer")
								: Translator.Tr(visualizer.Group));

							// The visualizer object itself is the row value; CreateRowControl
							// turns it into a chart instead of text.
							categories.AddRow(model, visualizer, visualizer.Title, fvCatName, ComparisionMethod.None);
						}
						else
						{
							categories.AddVisualizer(model, visualizer);
						}
					}
				}


				// Both XML strings must be present; LoadXml throws on malformed input and nothing
				// here catches it, so the exception leaves the Models setter.
				if (!string.IsNullOrEmpty(model.TrainingParameters) && !string.IsNullOrEmpty(model.PluginConfig))
				{
					var doc = new XmlDocument();
					doc.LoadXml(model.TrainingParameters);

					var trainingConfigDoc = new XmlDocument();
					trainingConfigDoc.LoadXml(model.PluginConfig);

					var config = Encoding.UTF8.GetBytes(model.PluginConfig);
					var mode = TrainingConfig.ReadModeFromXml(trainingConfigDoc);
					using (var failConfig = TrainingConfig.DeserializeConfig(config, mode, null))
					{
						failConfig.ConvertKeysToReferences();

						var summary = ServiceDetailsParser.Parse(doc, failConfig);
						var keys = new List<string>();

						foreach (var item in summary.Items)
						{
							var name = item.Name;
							// A display name already used for this model falls back to the
							// internal name so the two details do not merge into one row.
							if (keys.Contains(name))
							{
								name = item.InternalName;
							}

							// These two details are skipped before being recorded in keys, so they
							// never take part in the duplicate check.
							if (item.InternalName == "modelPath" || item.InternalName == "serviceVersion")
							{
								continue;
							}

							categories.AddRow(model, item.StoredValue, Translator.Tr(name), modelDetailsLabel,
								ComparisionMethod.None);
							keys.Add(name);
						}
					}
				}
			}
		}


		/// <summary>
		/// Mirrors the report's column widths so each select button sits under its model's column;
		/// column 0 stays empty under the captions.
		/// </summary>
		private void InitSelectorButtons()
		{
			selectorTable.RowCount = 2;
			selectorTable.ColumnCount = reportTable.ColumnCount;


			selectorTable.ColumnStyles.Clear();
			selectorTable.RowStyles.Clear();


			selectorTable.RowStyles.Add(new RowStyle(SizeType.Absolute, 35));
			selectorTable.RowStyles.Add(new RowStyle(SizeType.Absolute, 5));

			foreach (ColumnStyle item in reportTable.ColumnStyles)
			{
				selectorTable.ColumnStyles.Add(new ColumnStyle(item.SizeType, item.Width));
			}


			for (var modelIdx = 0; modelIdx < models.Count; modelIdx++)
			{
				var m = models[modelIdx];
				var btn = new Button();
				btn.Dock = DockStyle.Fill;
				if (m.IsCurrent)
				{
					btn.Text = Translator.Tr("Select new model");
				}
				else
				{
					btn.Text = Translator.Tr("Select old model");
				}

				btn.Height = HighDPIHelper.Rescale(IntendSize);
				btn.UseVisualStyleBackColor = true;
				// The model name travels in Tag and becomes SelectedModel when the button is
				// clicked.
				btn.Tag = m.Name;
				btn.Click += Button_Click;


				selectorTable.Controls.Add(btn, modelIdx + 1, 0);
			}
		}

		/// <summary>
		/// Records each table cell with its column, row and current color, which already includes
		/// the striping, so HighlightLine can restore it later.
		/// </summary>
		private void BuildControlsCache()
		{
			foreach (Control c in reportTable.Controls)
			{
				var x = reportTable.GetColumn(c);
				var y = reportTable.GetRow(c);
				var defaultColor = c.BackColor;

				var state = new ControlState(c, defaultColor, x, y, true);
				tableControls.Add(state);
				c.MouseMove += Control_MouseMove;

				// Children such as caption labels inherit the parent's coordinates but are marked
				// non-top, so hovering them highlights the row while only the top-level cell is
				// recolored.
				foreach (Control item in c.Controls)
				{
					state = new ControlState(item, defaultColor, x, y, false);
					tableControls.Add(state);
					item.MouseMove += Control_MouseMove;
				}
			}
		}

		private void FitReportColumns()
		{
			var controlStyle = new ColumnStyle();
			controlStyle.SizeType = SizeType.Absolute;
			var labelSize = HighDPIHelper.Rescale(150);

			var controlsInFirstColumn = tableControls.Where(ts => ts.X == 0).ToList();
			if (controlsInFirstColumn.Any())
			{
				// Widest caption plus the indent, but never below 150 scaled pixels.
				labelSize = Math.Max(labelSize,
					controlsInFirstColumn.Max(ts => ts.Control.PreferredSize.Width + IntendSize));
			}

			controlStyle.Width = labelSize;

			reportTable.ColumnStyles.Add(controlStyle);

			for (var i = 1; i < reportTable.ColumnCount; i++)
			{
				var style = new ColumnStyle();
				style.SizeType = SizeType.Percent;
				style.Width = 100f / models.Count;

				reportTable.ColumnStyles.Add(style);
			}
		}

		private void FitReportRows()
		{
			for (var i = 0; i < reportTable.RowCount; i++)
			{
				var style = new RowStyle();
				style.SizeType = SizeType.AutoSize;

				reportTable.RowStyles.Add(style);
			}

			reportTable.ColumnStyles.Clear();
		}

		/// <summary>
		/// Draws one chart spanning every model column for a visualizer that combines all models.
		/// </summary>
		private void CreateCumulativeLine(ReportRowIdentifier row, int i, int categoryId)
		{
			// Only models that contributed this visualizer are passed on as chart series.
			var sources = row.Elements.OfType<CumulativeRowElement>().Select(cre => cre.Model).ToList();

			var caption = CreateCaptionLabel(row.Name);
			ColorizeControl(caption, 0, categoryId);
			reportTable.Controls.Add(caption, 0, i);

			var visualizerControl = CreateCumulativeVisualizer(row.Name, selectorMode, sources);

			reportTable.SetColumnSpan(visualizerControl, models.Count);
			reportTable.Controls.Add(visualizerControl, 1, i);
		}

		/// <summary>
		/// Places one row of values: the caption in column 0, then each model's value in that
		/// model's column, with a reference cell chosen for comparison icons.
		/// </summary>
		private void CreateBasicReportLine(ReportRowIdentifier list, int rowId, int categoryId)
		{
			var caption = CreateCaptionLabel(list.Name);
			ColorizeControl(caption, 0, categoryId);
			reportTable.Controls.Add(caption, 0, rowId);

			RowElement defaultItem = null;
			if (selectorMode)
			{
				// In selector mode the first old model's value is the reference, so the current
				// model is shown as better or worse than it.
				defaultItem = list.Elements.OfType<RowElement>().FirstOrDefault(re => !re.Model.IsCurrent);
			}
			else
			{
				var elements = list.Elements.OfType<RowElement>().ToList();
				if (elements.Any(e => e.Value != null))
				{
					var type = elements[0].Method;
					var allMatch = elements.All(r => r.Method == type);
					if (allMatch)
					{
						var rowElements = elements
							.Where(e => e.Value != null)
							.Where(it => CanConvertToDouble(it.Value, out _))
							.Select(it => new {value = Convert.ToDouble(it.Value), it = it})
							.OrderBy(p => p.value)
							.ToList();

						if (rowElements.Count == 1)
						{
							// A single numeric value has nothing to compare against, so no icons
							// appear.
							defaultItem = null;
						}
						else if (type == ComparisionMethod.LargestIsBetter)
						{
							defaultItem = rowElements.Last().it;
						}
						else if (type == ComparisionMethod.SmallestIsBetter)
						{
							defaultItem = rowElements[0].it;
						}
						else
						{
							defaultItem = elements[0];
						}
					}
					else
					{
						defaultItem = elements[0];
					}
				}
			}

			var foundSources = new List<int>();

			// Keeps at most one element per model column; extra elements from repeated names
			// within one model are dropped.
			if (list.Elements.Count > models.Count)
				list.Elements = list.Elements.Take(models.Count).ToList();

			foreach (var testItem in list.Elements.OfType<RowElement>())
			{
				// The model's position in the sorted list gives the column, offset by one for the
				// caption column.
				var i = models.IndexOf(testItem.Model);
				foundSources.Add(i);
				var element = CreateRowControl(testItem, defaultItem);
				reportTable.Controls.Add(element, 1 + i, rowId);
				ColorizeControl(element, i + 1, categoryId);
			}

			// Columns with no value for this row get an empty label so every cell can be striped
			// and hovered.
			for (var i = 0; i < models.Count; i++)
			{
				if (foundSources.Contains(i))
					continue;
				var element = new Label();
				element.Dock = DockStyle.Fill;
				element.Margin = Padding.Empty;
				element.Padding = Padding.Empty;
				reportTable.Controls.Add(element, 1 + i, rowId);
				ColorizeControl(element, i + 1, categoryId);
			}
		}

		/// <summary>
		/// Only even rows are changed, passing the background color to Scale with the 1.05 modifier
		/// to make alternating stripes.
		/// </summary>
		private static void ColorizeControl(Control control, int column, int row)
		{
			if (row % 2 == 0)
			{
				control.BackColor = control.BackColor.Scale(AlternateColumnColorModifier);
			}
		}

		private void HighlightLine(int line)
		{
			// Repeated moves within the same row do nothing, avoiding needless repaints.
			if (line == currentHighlightedLine)
				return;

			if (currentHighlightedLine != null)
			{
				var lastHighlight = (int) currentHighlightedLine;
				foreach (var control in tableControls.Where(cs => cs.Y == lastHighlight))
				{
					if (!control.IsTop)
						continue;
					control.Control.BackColor = control.DefaultColor;
				}
			}

			foreach (var control in tableControls.Where(cs => cs.Y == line))
			{
				if (!control.IsTop)
					continue;
				// Hover color is the cell's stored default blended with yellow by a factor of 0.9.
				control.Control.BackColor = RGBColor.Blend(control.DefaultColor, Color.Yellow, 0.9f);
			}

			currentHighlightedLine = line;
		}

		/// <summary>
		/// Uses the first source's visualizer with the given title; only a visualizer named
		/// cumulative_roc gets a chart, otherwise an empty panel is returned.
		/// </summary>
		private static Control CreateCumulativeVisualizer(string name, bool selectorMode, List<ModelDescription> sources)
		{
			var fvs = sources.First().Results.FieldVisualizers
			                 .FirstOrDefault(fv => fv.Title == name);

			var p = new Panel();

			p.Dock = DockStyle.Fill;

			if (fvs?.Name == "cumulative_roc")
			{
				p.Height = HighDPIHelper.Rescale(350);
				var rocDiagram = new ROCGraph();
				rocDiagram.SuspendLayout();

				rocDiagram.Height = HighDPIHelper.Rescale(350);
				rocDiagram.Width = HighDPIHelper.Rescale(300);

				rocDiagram.BeginUpdate();
				var series = 0;
				foreach (var model in sources)
				{
					var data = model.Results;
					// The first visualizer parameter names the results property holding that
					// model's ROC points; models lacking it add no series and do not advance the
					// color index.
					var points = (List<RocPoint>) data.GetType().GetProperty(fvs.Parameters[0])?.GetValue(data);

					if (points != null)
					{
						rocDiagram.AddSeries(new RocSeries
						{
							Color = ModelColors[series % ModelColors.Length],
							Name = TranslateModelName(model, selectorMode),
							Points = points
						});
						series++;
					}
				}

				rocDiagram.EndUpdate();
				rocDiagram.Mode = ROCGraph.ROCMode.TPR_Precision;

				p.Controls.Add(rocDiagram);
				rocDiagram.ResumeLayout();

				// Recenters the chart horizontally whenever the panel lays out, e.g. a 300-wide
				// chart in a 900-wide panel gets Left 300.
				p.Layout += (_, __) =>
				{
					rocDiagram.Left = p.Width / 2 - rocDiagram.Width / 2;
					rocDiagram.PerformLayout();
				};
			}

			p.Margin = Padding.Empty;
			p.Padding = Padding.Empty;

			return p;
		}

		private static Control CreateCaptionLabel(string name)
		{
			var p = new Panel();
			var label = new Label();

			label.Text = name;
			label.Dock = DockStyle.Fill;
			label.Padding = new Padding(IntendSize, 0, 0, 0);
			label.Margin = Padding.Empty;
			label.TextAlign = ContentAlignment.MiddleLeft;

			p.Controls.Add(label);
			p.Dock = DockStyle.Fill;

			// Ten extra pixels of height keep caption rows from sitting flush against each other
			// under AutoSize rows.
			p.Height = label.PreferredHeight + 10;
			p.Width = label.PreferredWidth;
			p.Margin = Padding.Empty;
			p.Padding = Padding.Empty;
			return p;
		}

		private Control CreateRowControl(RowElement model, RowElement defaultItem)
		{
			// The reference element itself gets no icon in selector mode; in comparison mode it
			// compares with itself and shows the equal icon under LargestIsBetter or
			// SmallestIsBetter.
			object referenceValue = defaultItem?.Value;
			if (ReferenceEquals(defaultItem, model) && selectorMode)
			{
				referenceValue = null;
			}

			if (model?.Value is FieldVisualizer fieldVisualizer)
			{
				var p = new Panel();
				// Only visualizers named Roc get a chart; any other non-cumulative visualizer
				// shows an empty cell.
				if (fieldVisualizer.Name == "Roc")
				{
					CreateRocDiagram(model, fieldVisualizer, p);
				}

				return p;
			}

			return CreateTextLabel(model, referenceValue);
		}

		/// <summary>
		/// Any conversion exception means the value is not numeric and is left out of the ranking.
		/// </summary>
		private bool CanConvertToDouble(object o, out double value)
		{
			value = 0;
			try
			{
				value = Convert.ToDouble(o);
				return true;
			}
			catch
			{
				return false;
			}
		}

		private Control CreateTextLabel(RowElement model, object referenceValue)
		{
			var p = new Panel();
			var text = new Label();

			// Null values show as a dash; floats and doubles use three decimals, e.g. 0.12345
			// becomes 0.123.
			var str = (model.Value?.ToString() ?? "-");

			switch (model.Value)
			{
				case float f:
					str = f.ToString("F3");
					break;
				case double d:
					str = d.ToString("F3");
					break;
			}


			text.Text = str;
			text.Dock = DockStyle.Fill;
			text.Padding = Padding.Empty;
			text.Margin = Padding.Empty;
			text.TextAlign = ContentAlignment.MiddleLeft;
			text.Height = HighDPIHelper.Rescale(20);

			p.Controls.Add(text);

			if (model.Method != ComparisionMethod.None && model.Value != null && referenceValue != null)
			{
				var image = new PictureBox();
				image.Dock = DockStyle.Left;
				image.BackgroundImageLayout = ImageLayout.Zoom;
				image.Height = image.Width = HighDPIHelper.Rescale(20);

				double reference = Convert.ToDouble(referenceValue);
				double value = Convert.ToDouble(model.Value);

				if (model.Method == ComparisionMethod.LargestIsBetter)
				{
					if (reference > value)
					{
						image.BackgroundImage = Resources.score_down;
						tooltip.SetToolTip(image, ValueIsWorse);
					}
					else if (Math.Abs(reference - value) < 4e-323)
					{
						image.BackgroundImage = Resources.score_equal;
						tooltip.SetToolTip(image, ValueIsEqual);
					}
					else
					{
						image.BackgroundImage = Resources.score_up;
						tooltip.SetToolTip(image, ValueIsBetter);
					}


					p.Controls.Add(image);
				}


				if (model.Method == ComparisionMethod.SmallestIsBetter)
				{
					if (reference < value)
					{
						image.BackgroundImage = Resources.score_down;
						tooltip.SetToolTip(image, ValueIsWorse);
					}
					else if (Math.Abs(reference - value) < 4e-323)
					{
						image.BackgroundImage = Resources.score_equal;
						tooltip.SetToolTip(image, ValueIsEqual);
					}
					else
					{
						image.BackgroundImage = Resources.score_up;
						tooltip.SetToolTip(image, ValueIsBetter);
					}

					p.Controls.Add(image);
				}

				// Here an icon is added only when the values differ, e.g. 100 images against a
				// reference of 120 shows the warning; equal values show nothing.
				if (model.Method == ComparisionMethod.DifferentAreWarning)
				{
					if (Math.Abs(reference - value) > 4e-323)
					{
						image.BackgroundImage = Resources.score_warning;
						tooltip.SetToolTip(image, ValueIsDifferent);
						p.Controls.Add(image);
					}
				}
			}

			p.Dock = DockStyle.Fill;
			p.Height = HighDPIHelper.Rescale(20);
			p.MinimumSize = new Size(30, 20);
			p.Padding = Padding.Empty;
			p.Margin = Padding.Empty;

			return p;
		}

		/// <summary>
		/// The first two visualizer parameters name the results properties with all-image and
		/// test-image ROC points; a missing property or null list just omits that series.
		/// </summary>
		private static void CreateRocDiagram(RowElement model, FieldVisualizer visualizer, Panel panel)
		{
			var data = model.Model.Results;
			var type = data.GetType();
			var pointsProp = type.GetProperty(visualizer.Parameters[0]);
			var testPointsProp = type.GetProperty(visualizer.Parameters[1]);

			var points = (List<RocPoint>) pointsProp?.GetValue(data);
			var testPoints = (List<RocPoint>) testPointsProp?.GetValue(data);

			var rocDiagram = new ROCGraph();
			rocDiagram.Height = HighDPIHelper.Rescale(200);
			rocDiagram.Width = HighDPIHelper.Rescale(200);

			rocDiagram.BeginUpdate();
			rocDiagram.Mode = ROCGraph.ROCMode.TPR_Precision;

			if (points != null)
			{
				rocDiagram.AddSeries(new RocSeries
				{
					Color = Color.DarkGreen,
					Name = Translator.Tr("All images"),
					Points = points
				});
			}

			if (testPoints != null)
			{
				rocDiagram.AddSeries(new RocSeries
				{
					Color = Color.DarkBlue,
					Name = Translator.Tr("Test images"),
					Points = testPoints
				});
			}

			rocDiagram.EndUpdate();

			panel.Dock = DockStyle.Fill;
			panel.MinimumSize = new Size(100, HighDPIHelper.Rescale(256));
			panel.Controls.Add(rocDiagram);
			panel.Padding = Padding.Empty;
			panel.Margin = Padding.Empty;
		}


		private void Button_Click(object sender, EventArgs e)
		{
			var tag = ((Control) sender).Tag as string;
			SelectedModel = tag;
			// Setting DialogResult closes the modal dialog and returns OK to the ShowDialog
			// caller.
			DialogResult = DialogResult.OK;
		}

		private void Control_MouseMove(object sender, MouseEventArgs e)
		{
			// Sender controls not in the cache, such as the containers, clear the highlight.
			var ctrl = tableControls.FirstOrDefault(cs => cs.Control == sender);
			if (ctrl == null)
			{
				HighlightLine(-1);
				return;
			}

			// The version header row is never highlighted, and the previous highlight stays.
			if (ctrl.Y == 0)
				return;
			HighlightLine(ctrl.Y);
		}

		private void OkButton_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.OK;
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);
			// Leaving the form clears any row highlight.
			HighlightLine(-1);
		}

		/// <summary>
		/// Header row of a group that draws a plus or minus icon with the group name and toggles
		/// its rows on click.
		/// </summary>
		private sealed class CategoryPanel : Panel
		{
			public bool Open
			{
				get => open;
				set
				{
					// Raises OpenChanged only on an actual change, so setting the same value twice
					// does not re-hide rows.
					if (value == open)
						return;
					open = value;
					Invalidate();
					OpenChanged?.Invoke(this, EventArgs.Empty);
				}
			}

			public event EventHandler OpenChanged;
			private bool open = true;

			private readonly int tickSize = HighDPIHelper.Rescale(15);

			public CategoryPanel()
			{
				Cursor = Cursors.Hand;
				BackColor = SystemColors.Control;
				Padding = Padding.Empty;
				Margin = Padding.Empty;
				DoubleBuffered = true;
			}

			protected override void OnPaint(PaintEventArgs e)
			{
				base.OnPaint(e);

				var img = open ? Resources.minus : Resources.plus;
				var size = HighDPIHelper.Rescale(img.Size);

				// Centers the icon inside the tickSize-wide area: with tickSize 15 and a 9-pixel
				// icon, left is 7 minus 4, giving 3.
				var left = tickSize / 2 - size.Width / 2;
				var top = Height / 2 - size.Height / 2;

				e.Graphics.DrawImage(img, new Rectangle(left, top, size.Width, size.Height));

				var textSize = e.Graphics.MeasureString(Text, Font);

				using (var format = new StringFormat())
				{
					format.LineAlignment = StringAlignment.Center;
					e.Graphics.DrawString(Text, Font, Brushes.Black,
						new RectangleF(left + size.Width + 3, 0, textSize.Width + 10, Height), format);
				}
			}

			public int StartId { get; set; }
			public int EndId { get; set; }

			protected override void OnClick(EventArgs e)
			{
				// Clicking flips open directly and raises OpenChanged every time, without the
				// equality check of the setter.
				open = !open;
				Invalidate();

				OpenChanged?.Invoke(this, EventArgs.Empty);
				base.OnClick(e);
			}
		}

		/// <summary>
		/// One model's value in a report line, with the comparison rule taken from the property's
		/// attribute.
		/// </summary>
		private class RowElement : IRowElement
		{
			public ModelDescription Model { get; }
			public object Value { get; }
			public ComparisionMethod Method { get; }

			public RowElement(ModelDescription model, object value, ComparisionMethod method)
			{
				Model = model;
				Value = value;
				Method = method;
			}
		}

		/// <summary>
		/// Marks that a model contributes to a cumulative visualizer row; it carries no value of
		/// its own.
		/// </summary>
		private class CumulativeRowElement : IRowElement
		{
			public ModelDescription Model { get; }

			public CumulativeRowElement(ModelDescription model)
			{
				Model = model;
			}
		}

		/// <summary>
		/// Cached cell with its table coordinates and the background color to restore after
		/// highlighting.
		/// </summary>
		private class ControlState
		{
			public Control Control { get; }
			public Color DefaultColor { get; }
			public int X { get; }
			public int Y { get; }
			public bool IsTop { get; }

			public ControlState(Control control, Color defaultColor, int x, int y, bool isTop)
			{
				Control = control;
				DefaultColor = defaultColor;
				X = x;
				Y = y;
				IsTop = isTop;
			}
		}

		private class ReportRowIdentifier
		{
			public List<IRowElement> Elements { get; set; } = new List<IRowElement>();
			public string Name { get; set; }
			public string Group { get; set; }
		}

		/// <summary>
		/// Ordered list of report lines; lines keep the order in which a name and group pair was
		/// first seen, and GroupBy in CreateReport keeps that first-seen order for groups.
		/// </summary>
		private class RowDictionary : List<ReportRowIdentifier>
		{
			public void AddRow(ModelDescription model, object value, string name, string group, ComparisionMethod method)
			{
				var row = new RowElement(model, value, method);
				// Linear search by name and group, so lookup cost grows with the number of rows
				// already added.
				var d = this.FirstOrDefault(rri => rri.Name == name && rri.Group == group);
				if (d != null)
				{
					d.Elements.Add(row);
				}
				else
				{
					var newRow = new ReportRowIdentifier {Name = name, Group = @group};
					newRow.Elements.Add(row);
					Add(newRow);
				}
			}

			public void AddVisualizer(ModelDescription model, FieldVisualizer visualizer)
			{
				// Uses the same group rule as the non-cumulative path, so both kinds of
				// visualizers from one group share a category.
				var category = string.IsNullOrEmpty(visualizer.Group) ? Translator.Tr("Visualizer") : Translator.Tr(visualizer.Group);
				var row = new CumulativeRowElement(model);
				var d = this.FirstOrDefault(rri => rri.Name == visualizer.Title && rri.Group == category);
				if (d != null)
				{
					
					d.Elements.Add(row);
				}
				else
				{
					var newRow = new ReportRowIdentifier { Name = visualizer.Title, Group = category };
					newRow.Elements = new List<IRowElement> {row};
					Add(newRow);
				}
			}
		}
	}
}
