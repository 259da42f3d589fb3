/*
 * Shows a statistics dialog for an executed program, with tabs for per-filter timings, license
 * usage, filter and module usage, and project structure. The constructor takes the program model,
 * per-instance execution statistics and toolbox items. It fills the module tab and binds the
 * timing rows into the graph control and a sortable grid, then translates the captions.
 * Translation comes last because it addresses grid columns that data binding creates. On Load the
 * structure and license tabs receive RTF, built from a placeholder template and from HTML passed
 * through HtmlToRtfConverter. Both grids keep their rows in list fields that the header-click
 * handlers reorder and rebind.
 */
using WelreVio;
using WelreVio.Execution;
using WelreVio.Program;
using WelreVio.Repository;
using ZENLEVIO.Controls;
using ZENLEVIO.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;

namespace ZENLEVIO.Forms
{
	/// <summary>
	/// Dialog window with project execution statistics
	/// </summary>
	public sealed class StatisticsForm : Form
	{
		/// <summary>
		/// Pairs one instance's execution statistics with the instance itself; the index is
		/// computed once here and becomes the "#" column of the details grid.
		/// </summary>
		public class ItemStatistics
		{
			public int CurrentItemId { get; }
			public FilterInstanceExecutionStatistics Statistics { get; }
			public FilterInstance Instance { get; }

			public ItemStatistics(FilterInstanceExecutionStatistics statistics, FilterInstance instance)
			{
				this.Instance = instance;

				// FindInstanceIndex is evaluated at construction, so later changes to the
				// instance's position are not reflected in this row.
				this.CurrentItemId = instance.FindInstanceIndex();
				this.Statistics = statistics;
			}
		}

		private readonly ProgramModel model;

		/// <summary>
		/// Filters in toolbox. Collection is used to determine
		/// whether or not the filter used in project is in the toolbox.
		/// </summary>
		private readonly IEnumerable<IRepoItem> itemsInToolbox;

		/// <summary>
		/// Created in the constructor at two points above the default size, shared by every
		/// "unavailable" label, and disposed in Dispose.
		/// </summary>
		private readonly Font boldFont = null;

		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Panel clientPanel1;
		private System.Windows.Forms.Panel bottomPanel;
		private System.Windows.Forms.TabControl tabControl;
		private System.Windows.Forms.TabPage graphTab;
		private System.Windows.Forms.TabPage detailsTab;
		private System.Windows.Forms.TabPage filtersTab;
		private System.Windows.Forms.TabPage licensesTab;
		private System.Windows.Forms.RichTextBox licenseRichText;
		private ZENLEVIO.Controls.StatisticsControl statisticsControl1;
		private System.Windows.Forms.CheckBox cbAuto;
		private System.Windows.Forms.Panel graphPanel;
		private System.Windows.Forms.TabPage structureTab;
		private System.Windows.Forms.RichTextBox structure;
		private SortableDataGridView detailsGridView;
		private SortableDataGridView filtersGridView;
		private System.Windows.Forms.Button btnFlameGraph;
		private System.Windows.Forms.Label filtersLabel;


		/// <summary>
		/// One row of the details grid; times are stored already formatted as invariant "F3"
		/// strings, and the DisplayName attributes give the initial headers, of which Retranslate
		/// later replaces all but "#".
		/// </summary>
		private sealed class DetailsDataItem
		{
			[DisplayName("#")]
			public int FilterID { get; set; }

			[DisplayName("Filter Name")]
			public string FilterName { get; set; }
			public int Count { get; set; }
			[DisplayName("First [ms]")]
			public string First { get; set; }
			[DisplayName("Last [ms]")]
			public string Last { get; set; }
			[DisplayName("Min [ms]")]
			public string Min { get; set; }
			[DisplayName("Max [ms]")]
			public string Max { get; set; }
			[DisplayName("Avg [ms]")]
			public string Avg { get; set; }
			[DisplayName("Std [ms]")]
			public string Std { get; set; }

			/// <summary>
			/// Maps a clicked column index to a sort key, relying on the grid's generated columns
			/// following the SortedColumn order; time columns are parsed back to float so that
			/// "10.000" sorts after "9.000" instead of before it as text would.
			/// </summary>
			public static Func<DetailsDataItem, object> SortColumn(int column)
			{
				switch (column) {
					case (int) SortedColumn.FilterID: return p => p.FilterID;
					case (int) SortedColumn.FilterName: return p => p.FilterName;
					case (int) SortedColumn.Count: return p => p.Count;
					// Parsing with InvariantCulture matches the invariant formatting in
					// SetStatisticsData, so the decimal point round-trips regardless of the UI
					// culture.
					case (int) SortedColumn.First: return p => float.Parse(p.First, CultureInfo.InvariantCulture);
					case (int) SortedColumn.Last: return p => float.Parse(p.Last, CultureInfo.InvariantCulture);
					case (int) SortedColumn.Min: return p => float.Parse(p.Min, CultureInfo.InvariantCulture);
					case (int) SortedColumn.Max: return p => float.Parse(p.Max, CultureInfo.InvariantCulture);
					case (int) SortedColumn.Avg: return p => float.Parse(p.Avg, CultureInfo.InvariantCulture);
					case (int) SortedColumn.Std: return p => float.Parse(p.Std, CultureInfo.InvariantCulture);
					default: throw new ArgumentException("column");
				}
			}

		}

		/// <summary>
		/// One row of the Modules tab; properties are declared in the same order as the indices
		/// used by SortColumn and Retranslate.
		/// </summary>
		private sealed class FilterDataItem
		{
			[DisplayName("Filter Name")]
			public string FilterName { get; set; }

			[DisplayName("Module")]
			public string Module { get; set; }
			public int Count { get; set; }

			[DisplayName("Complexity Level")]
			public string Complexity { get; set; }

			[DisplayName("Used by")]
			public string UsedBy { get; set; }

			/// <summary>
			/// Index 3 sorts by the translated complexity text, so the order follows the words in
			/// the current language rather than the level itself.
			/// </summary>
			public static Func<FilterDataItem, object> SortColumn(int column)
			{
				switch (column) {
					case 0: return p => p.FilterName;
					case 1: return p => p.Module;
					case 2: return p => p.Count;
					case 3: return p => p.Complexity;
					case 4: return p => p.UsedBy;
					default: throw new ArgumentException("column");
				}
			}
		}

		/// <summary>
		/// Row shape for a per-module license table, with a matching column-to-key map in the same
		/// style as the other row classes.
		/// </summary>
		private sealed class LicenseModuleDataItem
		{
			[DisplayName("Module Name")]
			public string ModuleName { get; set; }
			public int Count { get; set; }
			public string Filters { get; set; }

			public static Func<LicenseModuleDataItem, object> SortColumn(int column)
			{
				switch (column)
				{
					case 0: return p => p.ModuleName;
					case 1: return p => p.Count;
					case 2: return p => p.Filters;
					default: throw new ArgumentException("column");
				}
			}
		}
		/// <summary>
		///		Columns used for sorting data in grid
		///
		///  __________________________________________________________________________________________________
		/// |_Filter_#__:_FilterName______________________:_Count:First:__Last:___Min:___Max:___Avg:___Std:___|
		/// 
		/// File column indexes are defined here for handling different sorting
		/// delegates
		/// </summary>
		private enum SortedColumn
		{
			FilterID,
			FilterName,
			Count,
			First,
			Last,
			Min,
			Max,
			Avg,
			Std
		}

		/// <summary>
		/// Order matters: InitializeComponent must create the controls before anything touches
		/// them, and Retranslate runs last because it sets headers on columns that exist only after
		/// both grids are bound.
		/// </summary>
		public StatisticsForm(ProgramModel model,
			List<ItemStatistics> data,
			IEnumerable<IRepoItem> itemsInToolbox,
			bool executedInDiagnosticMode,
			float missedTime)
		{
			InitializeComponent();
			// The form owns this font; it is handed to labels created later and released in
			// Dispose.
			boldFont = new Font(Font.FontFamily, DefaultFont.Size + 2, FontStyle.Bold);
			// Flame graph is only available on nightly builds
			if (Assembly.GetEntryAssembly().GetName().Version.Build >= 1000)
				this.btnFlameGraph.Visible = true;
			// These settings override the designer, which leaves MaximizeBox false.
			MinimumSize = new Size(300, 400);
			MaximizeBox = true;
			DialogResult = DialogResult.None;

			this.model = model;
			this.itemsInToolbox = itemsInToolbox;
			this.statisticsControl1.ExecutedInDiagnosticMode = executedInDiagnosticMode;
			FillStructureWindow();
			FillFiltersTab();
			SetStatisticsData(data, missedTime);

			// With no finished iteration, the grid and graph are hidden and each tab gets its own
			// label, since one control can only have one parent.
			if (!data.Any())
			{
				this.detailsGridView.Hide();
				this.graphPanel.Hide();
				this.graphTab.Controls.Add(this.MakeUnavailableLabel());
				this.detailsTab.Controls.Add(this.MakeUnavailableLabel());
			}

			Retranslate();
		}

		protected override void OnHelpRequested(HelpEventArgs hevent)
		{
			// Marking the event handled and opening the Statistics help page replaces the default
			// help behavior.
			hevent.Handled = true;
			TallaRoHelp.Show(@"user_interface/Statistics.html");
			base.OnHelpRequested(hevent);
		}

		/// <summary>
		/// Builds a new filled, centered bold label on every call so that each tab can own one.
		/// </summary>
		private Label MakeUnavailableLabel()
		{
			return new Label()
			{
				Text = Translator.Tr("Statistics are not available.\nAt least one iteration has to be finished."),
				Dock = DockStyle.Fill,
				AutoSize = false,
				TextAlign = ContentAlignment.MiddleCenter,
				Font = boldFont
			};
		}

		/// <summary>
		/// Pass-through to the graph control, which shows the program-level timing totals together
		/// with the HMI input, output and total times.
		/// </summary>
		public void SetTotalTime(ProgramExecutionStatistics stats, float hmiInputs, float hmiOutputs, double totalHMITime)
		{
			statisticsControl1.SetProgramExecutionTime(stats, hmiInputs, hmiOutputs, totalHMITime);
		}

		/// <summary>
		/// Column indices here must match the property order of FilterDataItem (0 to 4) and
		/// DetailsDataItem (1 to 8); column 0 of the details grid keeps its "#" header.
		/// </summary>
		private void Retranslate()
		{
			Text = Translator.Tr("Program Statistics");
			buttonOK.Text = Translator.Tr("OK");
			cbAuto.Text = Translator.Tr("Show this window automatically after program execution");
			graphTab.Text = Translator.Tr("Time");
			detailsTab.Text = Translator.Tr("Details");
			structureTab.Text = Translator.Tr("Structure");
			filtersLabel.Text = Translator.Tr("Filters used in this project") + ": ";
			filtersTab.Text = Translator.Tr("Modules");
			licensesTab.Text = Translator.Tr("Licensing");

			filtersGridView.Columns[0].HeaderText = Translator.Tr("Filter Name");
			filtersGridView.Columns[1].HeaderText = Translator.Tr("Module");
			filtersGridView.Columns[2].HeaderText = Translator.Tr("Count");
			filtersGridView.Columns[3].HeaderText = Translator.Tr("Complexity Level");
			filtersGridView.Columns[4].HeaderText = Translator.Tr("Used in");

			detailsGridView.Columns[1].HeaderText = Translator.Tr("Filter Name");
			detailsGridView.Columns[2].HeaderText = Translator.Tr("Count");
			detailsGridView.Columns[3].HeaderText = Translator.Tr("First") + " [ms]";
			detailsGridView.Columns[4].HeaderText = Translator.Tr("Last") + " [ms]";
			detailsGridView.Columns[5].HeaderText = Translator.Tr("Min") + " [ms]";
			detailsGridView.Columns[6].HeaderText = Translator.Tr("Max") + " [ms]";
			detailsGridView.Columns[7].HeaderText = Translator.Tr("Avg") + " [ms]";
			detailsGridView.Columns[8].HeaderText = Translator.Tr("Std") + " [ms]";
		}

		/// <summary>
		/// The designer gives buttonOK DialogResult.Cancel, and Escape maps to it through
		/// CancelButton; this override reports OK after the form closes, whichever way it was
		/// closed.
		/// </summary>
		protected override void OnClosed(EventArgs e)
		{
			DialogResult = DialogResult.OK;
			base.OnClosed(e);
		}

		private void buttonOK_Click(object sender, EventArgs e) => Close();

		/// <summary>
		/// Exposes the checkbox so the caller can read and store whether the dialog should reopen
		/// after each run.
		/// </summary>
		public bool IsAutoShown
		{
			get { return cbAuto.Checked; }
			set { cbAuto.Checked = value; }
		}

		/// <summary>
		/// Backing lists for the grids; the sort handlers replace them with reordered copies and
		/// rebind the grid to the new list.
		/// </summary>
		List<DetailsDataItem> detailsData = new List<DetailsDataItem>();
		List<FilterDataItem> filtersData = new List<FilterDataItem>();
		List<LicenseModuleDataItem> licensesData = new List<LicenseModuleDataItem>();

		private void btnFlameGraph_Click(object sender, EventArgs e)
		{
			SaveFlameGraph();
		}

		/// <summary>
		/// Reached from the button, which is visible only on the builds checked in the constructor,
		/// and from the '{' key in OnKeyPress.
		/// </summary>
		private void SaveFlameGraph()
		{
			var flameGraph = new FlameGraph();
			flameGraph.DumpStatisticsForFlameGraph(this.model);
		}

		/// <summary>
		/// Both rich text boxes take RTF, so the builders return complete RTF documents rather than
		/// plain text.
		/// </summary>
		private void StatisticsForm_Load(object sender, EventArgs e)
		{
			this.structure.Rtf = this.FillStructureWindow();
			this.licenseRichText.Rtf = this.FillLicenseSummary();
		}

		/// <summary>
		/// Works on a copy so the caller's list is untouched; e.g. ["FoundationBasic",
		/// "FoundationPro", "Vision"] becomes ["FoundationPro", "Vision"], while a list without
		/// "FoundationPro" comes back unchanged.
		/// </summary>
		private List<string> FilterModules(List<string> modules)
		{
			var result = modules.ToList();
			if (modules.Contains("FoundationPro")) 
			{
				result.Remove("FoundationBasic");
				result.Remove("FoundationLite");
			}

			return result;
		}

		/// <summary>
		/// Builds an HTML summary of threads running data analysis and the license modules in use,
		/// then converts it to RTF. An empty string is returned when there is no model.
		/// </summary>
		private string FillLicenseSummary()
		{
			if (this.model == null)
				return "";
			var b = new StringBuilder();
			b.Append("<body>");
			b.Append("<h2>" + Translator.Tr("License Summary") + "</h2>");
			int totalThreads = 0;
			// The "@count" token stays in the text until the end, where it is replaced by
			// totalThreads once every thread has been counted.
			b.Append("<p>" + Translator.Tr("This program uses data analysis in {0} threads.", "@count") + "</p>");
			b.Append("<br/>");

			// The first qualifying macrofilter opens the heading and ordered list, and a later
			// "!first" check closes the list only if it was opened.
			var first = true;
			foreach(var macrofilter in this.model.AllMacrofilters)
				if (macrofilter.IsWorkerTask && (!macrofilter.WorkerTaskDisabled || macrofilter.IsStart) && MacrofilterHelper.ComputeFactorUsage(macrofilter)) {
					if (first) {
						b.Append("<h3>" + Translator.Tr("Macrofilters using data analysis tools") + ":</h3>");
						b.Append("<ol>");
						first = false;
					}
					b.Append("<li>" + macrofilter.Name + "</li>");
					totalThreads++;
				}

			// Matching event handlers are collected separately and listed as one nested item,
			// adding a single thread in total however many handlers qualify.
			var sb = new StringBuilder();
			foreach(var macrofilter in this.model.AllMacrofilters)
				if (macrofilter.IsEventHandler) {
					if (first) {
						b.Append("<h3>" + Translator.Tr("Macrofilters using data analysis tools") + ":</h3>");
						b.Append("<ol>");
						first = false;
					}
					if (MacrofilterHelper.ComputeFactorUsage(macrofilter))
						sb.Append("<li>" + macrofilter.Name + "</li>");
				}
			if (sb.Length != 0) {
				b.Append("<li>" + Translator.Tr("Event handlers"));
				b.Append("<ul>");
				b.Append(sb.ToString());
				b.Append("</ul>");
				b.Append("</li>");
				totalThreads++;
			}

			if (!first)
				b.Append("</ol>");

			// Fill tables with modules
			var modulesToList = this.model.AllInstances
			.Where(i => i.FilterType is NativeFilterRepoItem)
			.Select(i => i.FilterType as NativeFilterRepoItem)
			.Distinct()
			.ToList()
			.SelectMany(i => i.LicenseModules)
			.Distinct()
			.ToList();
			
			if (modulesToList.Any())
			{
				// Sort modules
				modulesToList.Sort();
				// Remove Lite and Basic if FoundationPro is used
				
				b.Append("<br/>");
				b.Append("<h3>" + Translator.Tr("Modules used") + ":</h3>");
				b.Append("<ul>");
				foreach (var module in FilterModules(modulesToList))
				{
					b.Append("<li>" + module + "</li>");
				}
				b.Append("</ul>");
			}

			b.Append("</body>");
			
			var converter = new HtmlToRtfConverter();
			// Replacing "@count" after the whole document is built lets the intro paragraph state
			// the final thread total.
			var html = b.ToString().Replace("@count", totalThreads.ToString());
			var rtf = converter.Convert(html);
			return rtf;
		}

		private string ConvertToUnicode(string path)
		{
			var result = new StringBuilder(path.Length);
			foreach (var c in path.ToCharArray())
			{
				if (c > 128) result.Append(@"\u" + ((int)c) + "?");
				else result.Append(c);
			}
			return result.ToString();
		}

		/// <summary>
		/// RTF skeleton whose "#..." tokens FillStructureWindow replaces; the two-column tables use
		/// cell right edges at 3000 and 4000 twips, and no token is a prefix of another, so the
		/// replacements cannot collide.
		/// </summary>
		private static string RtfTemplate =
		@"{\rtf1\ansi\deff0{\fonttbl{\f0\fnil Calibri;}}
\viewkind4\uc1\pard\lang1045\f0\fs24 " +
@" \b\fs26 #title \b0\par
\fs22\par
 #m_c: #m_v \par
\par
\trowd\cellx3000\cellx4000\pard
\intbl  #inst_c:\cell  #inst_v\cell\row
\intbl  #f_c:\cell  #f_v\cell\row
\intbl  #c_c:\cell  #c_v\cell\row
\pard\par
\trowd\cellx3000\cellx4000\pard
\intbl  #fb_c:\cell  #fb_v\cell\row
\intbl  #fa_c:\cell  #fa_v\cell\row
\intbl  #fe_c:\cell  #fe_v\cell\row
\pard\par
#advanced
#expert
\b #nit_t:\b0  #nit_v\par
#missing
\par
}";

		/// <summary>
		/// Fills the template with counts over all macrofilters and returns the RTF. Labels pass
		/// through ConvertToUnicode because translations may contain non-ASCII text, while numbers
		/// need no escaping.
		/// </summary>
		private string FillStructureWindow()
		{
			if (this.model == null)
			{
				this.structure.Text = "";
				return "";
			}
			var structure = RtfTemplate;
			structure = structure.Replace("#title", ConvertToUnicode(Translator.Tr("Project structure statistics")));
			structure = structure.Replace("#m_c", ConvertToUnicode(Translator.Tr("Macrofilter count")));
			structure = structure.Replace("#m_v", this.model.AllMacrofilters.Count().ToString());
			// The set keeps each native instance once, while instanceCount counts every
			// enumeration; an instance reached from two macrofilters adds 2 to instanceCount but 1
			// to the set.
			HashSet<FilterInstance> instances = new HashSet<FilterInstance>();
			int instanceCount = 0;
			int connectionCount = 0;
			foreach(Macrofilter macrofilter in this.model.AllMacrofilters)
			{
				connectionCount += macrofilter.AllConnections.Count();
				foreach(FilterInstance instance in MacrofilterHelper.EnumerateInstances(macrofilter, false).Where(instance => instance.FilterType is NativeFilterRepoItem))
				{
					instances.Add(instance);
					instanceCount++;
				}
			}
			// The level and toolbox counts run over the distinct instance set, so they add up with
			// "Filter count" rather than with "Filter instance count".
			int custom = instances.Count(instance => !itemsInToolbox.Contains(instance.FilterType));
			int basicCount = instances.Count(i => i.FilterType.UserLevel == UserLevel.Basic);
			int advancedCount = instances.Count(i => i.FilterType.UserLevel == UserLevel.Advanced);
			int expertCount = instances.Count(i => i.FilterType.UserLevel == UserLevel.Expert);
			structure = structure.Replace("#inst_c", ConvertToUnicode(Translator.Tr("Filter instance count")));
			structure = structure.Replace("#inst_v", instanceCount.ToString());
			structure = structure.Replace("#f_c", ConvertToUnicode(Translator.Tr("Filter count")));
			structure = structure.Replace("#f_v", instances.Count.ToString());
			structure = structure.Replace("#c_c", ConvertToUnicode(Translator.Tr("Connection count")));
			structure = structure.Replace("#c_v", connectionCount.ToString());

			structure = structure.Replace("#fb_c", ConvertToUnicode(Translator.Tr("Basic filter count")));
			structure = structure.Replace("#fb_v", basicCount.ToString());

			structure = structure.Replace("#fa_c", ConvertToUnicode(Translator.Tr("Advanced filter count")));
			structure = structure.Replace("#fa_v", advancedCount.ToString());

			structure = structure.Replace("#fe_c", ConvertToUnicode(Translator.Tr("Expert filter count")));
			structure = structure.Replace("#fe_v", expertCount.ToString());

			// Sections for advanced and expert filters are emitted only when such filters exist;
			// otherwise the token is replaced with nothing.
			var advanced = "";
			if (advancedCount > 0) {
				advanced = GenerateFilterSection(instances, Translator.Tr("Advanced filters"), UserLevel.Advanced);
			}
			structure = structure.Replace("#advanced", advanced);

			var expert = "";
			if (expertCount > 0) {
				expert = GenerateFilterSection(instances, Translator.Tr("Expert filters"), UserLevel.Expert);
			}
			structure = structure.Replace("#expert", expert);

			structure = structure.Replace("#nit_t", ConvertToUnicode(Translator.Tr("Filters not in the Toolbox")));
			structure = structure.Replace("#nit_v", custom.ToString());



			var missing = "";
			//Custom filters.
			if (custom > 0)
			{
				// Instances of types missing from the toolbox are grouped by type name into
				// "Name(count)" entries ended by a single paragraph break.
				var customInstances = instances.Where(f => !itemsInToolbox.Contains(f.FilterType))
				.GroupBy(a => a.FilterType.Name)
				.Select(g => new { name = g.Key, count = g.Count() })
				.ToList();

				foreach (var instance in customInstances)
				{
					missing += GetFilterPart(instance.name, instance.count,
						instance.Equals(customInstances.Last()));
				}
				missing += "\\par" + System.Environment.NewLine;
			}

			structure = structure.Replace("#missing", missing);

			return structure;
		}

		/// <summary>
		/// Formats one list entry; e.g. ("Blur", 3, false) gives "Blur(3), " and ("Blur", 3, true)
		/// gives "Blur(3).".
		/// </summary>
		private string GetFilterPart(string name, int count, bool isLast)
		{
			return string.Format("{0}({1}){2}", name, count, isLast ? "." : ", ");
		}

		/// <summary>
		/// Emits a bold heading line, then the "Name(count)" entries for that level on one line,
		/// followed by two paragraph breaks.
		/// </summary>
		private string GenerateFilterSection(HashSet<FilterInstance> instances, string name, UserLevel level)
		{
			var str = "\\b " + ConvertToUnicode(name) + ": \\b0" + "\\par" + System.Environment.NewLine;
			var typeCount = instances.Where(f => f.FilterType.UserLevel == level)
				.GroupBy(a => a.FilterType.Name)
				.Select(g => new { name = g.Key, count = g.Count() })
				.ToList();
			foreach (var t in typeCount)
			{

				// Anonymous types compare by value, and GroupBy keys are unique, so only the final
				// group matches Last() and receives the closing period.
				str += GetFilterPart(t.name, t.count, t.Equals(typeCount.Last()));
			}
			str += "\\par\\par" + System.Environment.NewLine;
			return str;
		}

		/// <summary>
		/// Groups native instances by filter type for the counts, and maps each macrofilter to the
		/// types of its instances for the "Used in" column.
		/// </summary>
		private void FillFiltersTab()
		{
			Dictionary<NativeFilterRepoItem, List<FilterInstance>> instances = this.model.AllInstances
				.Where(i => i.FilterType is NativeFilterRepoItem)
				.GroupBy(k => k.FilterType as NativeFilterRepoItem, v => v)
				.ToDictionary(g => g.Key, v => v.ToList());

			// GroupBy on the macrofilter itself only de-duplicates it; the Select stays deferred,
			// so the types are projected again each time FillFiltersGrid tests a filter against
			// this map.
			var macros = this.model.AllMacrofilters
				.GroupBy(m => m, m => m)
				.ToDictionary(m => m.Key, m => MacrofilterHelper.EnumerateInstances(m.Key, false).Select(i => i.FilterType));
			FillFiltersGrid(instances, macros);

		}

		/// <summary>
		/// Rows are ordered by the comma-joined module list and, within each module group, by
		/// filter name; each row counts the type's instances in the whole model and lists every
		/// macrofilter containing it.
		/// </summary>
		private void FillFiltersGrid(Dictionary<NativeFilterRepoItem, List<FilterInstance>> instances, Dictionary<Macrofilter, IEnumerable<IRepoItem>> macros)
		{
			var groups = instances.Keys.GroupBy(k => string.Join(", ", k.LicenseModules));
			foreach (var moduleGroup in groups.OrderBy(g => g.Key))
			{
				foreach (var filter in moduleGroup.OrderBy(k => k.Name)) // Show them in alphabetical order
				{
					var macrofiltersUsingFilter = macros.Where(p => p.Value.Any(i => i == filter)).Select(p => p.Key.Name);
					var filterInfo = new FilterDataItem()
					{
						FilterName = filter.Name,
						Count = instances[filter].Count(),
						Complexity = filter.UserLevel.ToTranslatedString(),
						UsedBy = string.Join(", ", macrofiltersUsingFilter),
						Module = string.Join(", ", filter.LicenseModules),
					};
					filtersData.Add(filterInfo);
				}
			}

			filtersGridView.DataSource = filtersData;

			// Setup size
			if (filtersData.Any())
			{
				// Grows the grid to hold every row plus two more (header and slack), but never
				// below 190; e.g. 10 rows at 22 px give 264.
				filtersGridView.Height = Math.Max(190, (filtersData.Count + 2) * filtersGridView.RowTemplate.Height);
			}

			// Adjust each column width
			for (int i = 0; i < filtersGridView.Columns.Count; i++)
			{
				// Setup automatic width
				var column = filtersGridView.Columns[i];
				// Each column is first sized to its content; the fixed adjustments below then pad
				// the name and module columns, narrow the count column and let "Used in" fill the
				// rest.
				column.Width = column.GetPreferredWidth(DataGridViewAutoSizeColumnMode.AllCells, true);
			}
			// Add artificial padding
			filtersGridView.Columns[0].Width += 20;
			filtersGridView.Columns[1].Width += 20;
			filtersGridView.Columns[2].Width = 40;
			filtersGridView.Columns[4].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;

			// Display arrow in header
			filtersGridView.Columns[0].HeaderCell.SortGlyphDirection = SortOrder.Ascending;
		}
		/// <summary>
		/// The grid's OnColumnHeaderMouseClick updates IsAscending before raising this event, so
		/// the direction read here already reflects this click.
		/// </summary>
		private void filtersGridView_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
		{
			var sortColumn = FilterDataItem.SortColumn(e.ColumnIndex);
			filtersData = filtersGridView.IsAscending ? filtersData.OrderBy(sortColumn).ToList() : filtersData.OrderByDescending(sortColumn).ToList();

			filtersGridView.DataSource = filtersData;
		}

		/// <summary>
		/// Fill table with all execution statistics
		/// </summary>
		public void SetStatisticsData(List<ItemStatistics> data, float missedTime)
		{
			// The graph control receives the same list and the missed time before the table rows
			// are built.
			statisticsControl1.UpdateData(data, missedTime);


			string disabled = " (" + Translator.Tr("Disabled") + ")";
			for (int i = 0; i < data.Count; i++)
			{
				var stat = data[i].Statistics;
				string suffix = "";
				bool disabled1 = stat.Disabled;
				int c = stat.Count;
				string name = stat.Name ?? "";

				var item = new DetailsDataItem();
				item.FilterID = data[i].CurrentItemId;
				// A disabled filter is labelled "(Disabled)" and shown with count 0, which forces
				// every time column to "0.000" whatever was recorded.
				if (disabled1)
				{
					name += disabled;
					c = 0;
				}
				item.FilterName = name;
				item.Count = c;
				bool hasElements = c > 0;
				string noElementsString = "0.000";
				// Scales by 1000 for the [ms] columns and formats invariantly with three decimals;
				// e.g. 0.0123456 becomes "12.346".
				string FormatTime(float v)
				{
					if (!hasElements) return noElementsString;
					return (v * 1000f).ToString("F3", System.Globalization.CultureInfo.InvariantCulture);
				}
				item.First = FormatTime(stat.First);
				item.Last = FormatTime(stat.Last);
				item.Min = FormatTime(stat.Min);
				item.Max = FormatTime(stat.Max);
				item.Avg = FormatTime(stat.Avg);
				item.Std = FormatTime(stat.Std);
				detailsData.Add(item);
			}
			detailsGridView.DataSource = detailsData;
			AdjustGridWidth();
		}

		/// <summary>
		/// Same scheme as the filters grid, but the key comes from DetailsDataItem.SortColumn, so
		/// clicking an index outside SortedColumn throws ArgumentException.
		/// </summary>
		private void detailsGridView_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
		{
			var sortColumn = DetailsDataItem.SortColumn(e.ColumnIndex);
			detailsData = detailsGridView.IsAscending ? detailsData.OrderBy(sortColumn).ToList() : detailsData.OrderByDescending(sortColumn).ToList();
			
			detailsGridView.DataSource = detailsData;
		}

		/// <summary>
		/// Sizes the details columns by content, casting each index to SortedColumn, which assumes
		/// the generated columns follow the enum order.
		/// </summary>
		private void AdjustGridWidth()
		{
			var margin = 12; // Needed because of glyph and lack of header padding
			for (int i = 0; i < detailsGridView.Columns.Count; i++)
			{
				var column = detailsGridView.Columns[i];
				switch ((SortedColumn)i)
				{
					case SortedColumn.FilterName:
						column.Width = column.GetPreferredWidth(DataGridViewAutoSizeColumnMode.AllCells, true) + margin;
						break;
					case SortedColumn.FilterID:
						// Mono measures the column narrower than the margin; the width stays at least
						// the column's minimum, which the setter requires.
						column.Width = Math.Max(column.MinimumWidth, column.GetPreferredWidth(DataGridViewAutoSizeColumnMode.AllCells, true) - margin);
						column.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
						break;
					case SortedColumn.Count:
					case SortedColumn.First:
					case SortedColumn.Last:
					case SortedColumn.Min:
					case SortedColumn.Max:
					case SortedColumn.Avg:
						column.Width = column.GetPreferredWidth(DataGridViewAutoSizeColumnMode.AllCells, true);
						column.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
						break;
					// Setting the content width as the minimum and then Fill lets the last column
					// take the spare width without shrinking below its content.
					case SortedColumn.Std:
						// This one needs special treatment
						column.MinimumWidth = column.GetPreferredWidth(DataGridViewAutoSizeColumnMode.AllCells, true);
						column.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
						column.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
						break;
					default:
						break;
				}
			}
		}

		/// <summary>
		/// Keeps the sort state per grid: clicking the same header toggles the direction, a new
		/// header starts ascending, and the glyph is set after the click event has been handled.
		/// </summary>
		public class SortableDataGridView : DoubleBufferedDataGridView
		{
			public bool IsAscending { get; set; }

			public int LastSortedColumn { get; set; }

			protected override void OnColumnHeaderMouseClick(DataGridViewCellMouseEventArgs e)
			{
				var columnIndex = e.ColumnIndex;
				// With the initial state (column 0, descending), a first click on column 0 toggles
				// to ascending, and a first click on column 3 switches to it ascending.
				if (columnIndex == this.LastSortedColumn)
				{
					this.IsAscending = !this.IsAscending;
				}
				else
				{
					this.LastSortedColumn = columnIndex;
					this.IsAscending = true;
				}
				base.OnColumnHeaderMouseClick(e);
				this.Columns[columnIndex].HeaderCell.SortGlyphDirection = this.IsAscending ? SortOrder.Ascending : SortOrder.Descending;
			}
		}

		/// <summary>
		/// Typing '{' saves the flame graph even when its button is hidden.
		/// </summary>
		protected override void OnKeyPress(KeyPressEventArgs e)
		{

			if (e.KeyChar == '{')
				this.SaveFlameGraph();
			base.OnKeyPress(e);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			// The font is created outside the designer's components container, so it is disposed
			// here separately.
			boldFont?.Dispose();
			base.Dispose(disposing);
		}

		/// <summary>
		/// Designer layout: creates the controls, suspends layout while nesting the tab pages,
		/// grids and bottom button panel, wires the click and load handlers, then resumes layout.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StatisticsForm));
			this.panel1 = new System.Windows.Forms.Panel();
			this.bottomPanel = new System.Windows.Forms.Panel();
			this.buttonOK = new System.Windows.Forms.Button();
			this.cbAuto = new System.Windows.Forms.CheckBox();
			this.clientPanel1 = new System.Windows.Forms.Panel();
			this.tabControl = new System.Windows.Forms.TabControl();
			this.graphTab = new System.Windows.Forms.TabPage();
			this.graphPanel = new System.Windows.Forms.Panel();
			this.detailsTab = new System.Windows.Forms.TabPage();
			this.filtersTab = new System.Windows.Forms.TabPage();
			this.licensesTab = new System.Windows.Forms.TabPage();
			this.filtersLabel = new System.Windows.Forms.Label();
			this.detailsGridView = new SortableDataGridView();
			this.filtersGridView = new SortableDataGridView();
			this.structureTab = new System.Windows.Forms.TabPage();
			this.structure = new System.Windows.Forms.RichTextBox();
			this.licenseRichText = new System.Windows.Forms.RichTextBox();
			this.btnFlameGraph = new System.Windows.Forms.Button();
			this.statisticsControl1 = new ZENLEVIO.Controls.StatisticsControl();
			this.panel1.SuspendLayout();
			this.bottomPanel.SuspendLayout();
			this.clientPanel1.SuspendLayout();
			this.tabControl.SuspendLayout();
			this.graphTab.SuspendLayout();
			this.graphPanel.SuspendLayout();
			this.detailsTab.SuspendLayout();
			this.filtersTab.SuspendLayout();
			this.licensesTab.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.detailsGridView)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.filtersGridView)).BeginInit();
			this.structureTab.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.BackColor = System.Drawing.Color.Transparent;
			this.panel1.Controls.Add(this.bottomPanel);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panel1.Location = new System.Drawing.Point(0, 487);
			this.panel1.Margin = new System.Windows.Forms.Padding(0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(657, 35);
			this.panel1.TabIndex = 0;
			this.panel1.Tag = "XC";
			// 
			// bottomPanel
			// 
			this.bottomPanel.BackColor = System.Drawing.Color.Transparent;
			this.bottomPanel.Controls.Add(this.btnFlameGraph);
			this.bottomPanel.Controls.Add(this.buttonOK);
			this.bottomPanel.Controls.Add(this.cbAuto);
			this.bottomPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.bottomPanel.Location = new System.Drawing.Point(0, 0);
			this.bottomPanel.Name = "bottomPanel";
			this.bottomPanel.Size = new System.Drawing.Size(657, 35);
			this.bottomPanel.TabIndex = 2;
			this.bottomPanel.Tag = "XC";
			// 
			// buttonOK
			// 
			this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonOK.BackColor = System.Drawing.SystemColors.ButtonFace;
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonOK.Location = new System.Drawing.Point(560, 3);
			this.buttonOK.MinimumSize = new System.Drawing.Size(30, 15);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(94, 27);
			this.buttonOK.TabIndex = 0;
			this.buttonOK.Text = "OK";
			this.buttonOK.UseVisualStyleBackColor = false;
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// cbAuto
			// 
			this.cbAuto.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.cbAuto.ForeColor = System.Drawing.SystemColors.ControlText;
			this.cbAuto.Location = new System.Drawing.Point(12, 3);
			this.cbAuto.Name = "cbAuto";
			this.cbAuto.Size = new System.Drawing.Size(427, 27);
			this.cbAuto.TabIndex = 1;
			this.cbAuto.Text = "Show this window automatically after program execution";
			this.cbAuto.UseVisualStyleBackColor = true;
			// 
			// clientPanel1
			// 
			this.clientPanel1.Controls.Add(this.tabControl);
			this.clientPanel1.Controls.Add(this.panel1);
			this.clientPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.clientPanel1.Location = new System.Drawing.Point(0, 0);
			this.clientPanel1.Name = "clientPanel1";
			this.clientPanel1.Size = new System.Drawing.Size(657, 522);
			this.clientPanel1.TabIndex = 1;
			this.clientPanel1.Tag = "XC";
			// 
			// tabControl
			// 
			this.tabControl.Controls.Add(this.graphTab);
			this.tabControl.Controls.Add(this.detailsTab);
			this.tabControl.Controls.Add(this.licensesTab);
			this.tabControl.Controls.Add(this.filtersTab);
			this.tabControl.Controls.Add(this.structureTab);
			this.tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabControl.Location = new System.Drawing.Point(0, 0);
			this.tabControl.Name = "tabControl";
			this.tabControl.SelectedIndex = 0;
			this.tabControl.Size = new System.Drawing.Size(657, 487);
			this.tabControl.TabIndex = 1;
			// 
			// graphTab
			// 
			this.graphTab.AutoScroll = true;
			this.graphTab.Controls.Add(this.graphPanel);
			this.graphTab.Location = new System.Drawing.Point(4, 22);
			this.graphTab.Name = "graphTab";
			this.graphTab.Padding = new System.Windows.Forms.Padding(3);
			this.graphTab.Size = new System.Drawing.Size(649, 461);
			this.graphTab.TabIndex = 0;
			this.graphTab.Text = "Graph";
			this.graphTab.UseVisualStyleBackColor = true;
			// 
			// graphPanel
			// 
			this.graphPanel.AutoScroll = true;
			this.graphPanel.BackColor = System.Drawing.Color.Transparent;
			this.graphPanel.Controls.Add(this.statisticsControl1);
			this.graphPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.graphPanel.Location = new System.Drawing.Point(3, 3);
			this.graphPanel.Name = "graphPanel";
			this.graphPanel.Size = new System.Drawing.Size(643, 455);
			this.graphPanel.TabIndex = 1;
			this.graphPanel.Tag = "XC";
			// 
			// detailsTab
			// 
			this.detailsTab.Controls.Add(this.detailsGridView);
			this.detailsTab.Location = new System.Drawing.Point(4, 22);
			this.detailsTab.Name = "detailsTab";
			this.detailsTab.Padding = new System.Windows.Forms.Padding(3);
			this.detailsTab.Size = new System.Drawing.Size(649, 461);
			this.detailsTab.TabIndex = 1;
			this.detailsTab.Text = "Details";
			this.detailsTab.UseVisualStyleBackColor = true;
			// 
			// filtersTab
			// 
			this.filtersTab.AutoScroll = true;
			this.filtersTab.Controls.Add(this.filtersGridView);
			this.filtersTab.Controls.Add(this.filtersLabel);
			this.filtersTab.Location = new System.Drawing.Point(4, 22);
			this.filtersTab.Name = "filtersTab";
			this.filtersTab.Padding = new System.Windows.Forms.Padding(3);
			this.filtersTab.Size = new System.Drawing.Size(649, 461);
			this.filtersTab.TabIndex = 1;
			this.filtersTab.Text = "Filters";
			this.filtersTab.UseVisualStyleBackColor = true;
			// 
			// licensesTab
			// 
			this.licensesTab.Controls.Add(this.licenseRichText);
			this.licensesTab.AutoScroll = true;
			this.licensesTab.Location = new System.Drawing.Point(4, 22);
			this.licensesTab.Name = "filtersTab";
			this.licensesTab.Padding = new System.Windows.Forms.Padding(3);
			this.licensesTab.Size = new System.Drawing.Size(649, 461);
			this.licensesTab.TabIndex = 1;
			this.licensesTab.Text = "Licenses Summary";
			this.licensesTab.UseVisualStyleBackColor = true;
			// 
			// licenseRichText
			// 
			this.licenseRichText.BackColor = System.Drawing.SystemColors.Window;
			this.licenseRichText.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.licenseRichText.Dock = System.Windows.Forms.DockStyle.Fill;
			this.licenseRichText.Location = new System.Drawing.Point(3, 3);
			this.licenseRichText.Margin = new System.Windows.Forms.Padding(5);
			this.licenseRichText.Name = "structure";
			this.licenseRichText.ReadOnly = true;
			this.licenseRichText.Size = new System.Drawing.Size(643, 455);
			this.licenseRichText.TabIndex = 0;
			// 
			// detailsGridView
			// 
			this.detailsGridView.AllowUserToResizeRows = false;
			this.detailsGridView.BackgroundColor = System.Drawing.Color.White;
			this.detailsGridView.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.EnableAlwaysIncludeHeaderText;
			this.detailsGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.detailsGridView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.detailsGridView.Location = new System.Drawing.Point(3, 3);
			this.detailsGridView.Name = "detailsGridView";
			this.detailsGridView.ReadOnly = true;
			this.detailsGridView.RowHeadersVisible = false;
			this.detailsGridView.ShowEditingIcon = false;
			this.detailsGridView.Size = new System.Drawing.Size(550, 455);
			this.detailsGridView.TabIndex = 0;
			this.detailsGridView.ColumnHeaderMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.detailsGridView_ColumnHeaderMouseClick);
			// 
			// filtersGridView
			// 
			this.filtersGridView.AllowUserToResizeRows = false;
			this.filtersGridView.BackgroundColor = System.Drawing.Color.White;
			this.filtersGridView.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.EnableAlwaysIncludeHeaderText;
			this.filtersGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.filtersGridView.Location = new System.Drawing.Point(3, 3);
			this.filtersGridView.Name = "filtersGridView";
			this.filtersGridView.ReadOnly = true;
			this.filtersGridView.RowHeadersVisible = false;
			this.filtersGridView.ShowEditingIcon = false;
			this.filtersGridView.Size = new System.Drawing.Size(550, 190);
			this.filtersGridView.TabIndex = 0;
			this.filtersGridView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.filtersGridView.ColumnHeaderMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.filtersGridView_ColumnHeaderMouseClick);
			// 
			// filtersLabel
			// 
			this.filtersLabel.AutoSize = true;
			this.filtersLabel.Location = new System.Drawing.Point(3, 0);
			this.filtersLabel.Name = "label1";
			this.filtersLabel.Size = new System.Drawing.Size(35, 13);
			this.filtersLabel.TabIndex = 0;
			this.filtersLabel.Text = "Filters used in this project:";
			this.filtersLabel.Dock = System.Windows.Forms.DockStyle.Top;
			this.filtersLabel.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
			// 
			// structureTab
			// 
			this.structureTab.Controls.Add(this.structure);
			this.structureTab.Location = new System.Drawing.Point(4, 22);
			this.structureTab.Name = "structureTab";
			this.structureTab.Padding = new System.Windows.Forms.Padding(3);
			this.structureTab.Size = new System.Drawing.Size(649, 461);
			this.structureTab.TabIndex = 2;
			this.structureTab.Text = "Structure";
			this.structureTab.UseVisualStyleBackColor = true;
			// 
			// structure
			// 
			this.structure.BackColor = System.Drawing.SystemColors.Window;
			this.structure.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.structure.Dock = System.Windows.Forms.DockStyle.Fill;
			this.structure.Location = new System.Drawing.Point(3, 3);
			this.structure.Margin = new System.Windows.Forms.Padding(5);
			this.structure.Name = "structure";
			this.structure.ReadOnly = true;
			this.structure.Size = new System.Drawing.Size(643, 455);
			this.structure.TabIndex = 0;
			this.structure.Text = "";
			// 
			// btnFlameGraph
			// 
			this.btnFlameGraph.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnFlameGraph.BackColor = System.Drawing.SystemColors.ButtonFace;
			this.btnFlameGraph.Location = new System.Drawing.Point(445, 3);
			this.btnFlameGraph.Name = "btnFlameGraph";
			this.btnFlameGraph.Size = new System.Drawing.Size(109, 27);
			this.btnFlameGraph.TabIndex = 2;
			this.btnFlameGraph.Text = "&Save Statistics";
			this.btnFlameGraph.UseVisualStyleBackColor = false;
			this.btnFlameGraph.Visible = false;
			this.btnFlameGraph.Click += new System.EventHandler(this.btnFlameGraph_Click);
			// 
			// statisticsControl1
			// 
			this.statisticsControl1.BackColor = System.Drawing.Color.Transparent;
			this.statisticsControl1.ExecutedInDiagnosticMode = false;
			this.statisticsControl1.Location = new System.Drawing.Point(0, 0);
			this.statisticsControl1.MinimumSize = new System.Drawing.Size(481, 150);
			this.statisticsControl1.Name = "statisticsControl1";
			this.statisticsControl1.Size = new System.Drawing.Size(507, 395);
			this.statisticsControl1.TabIndex = 0;
			// 
			// StatisticsForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.buttonOK;
			this.ClientSize = new System.Drawing.Size(690, 542);
			this.Controls.Add(this.clientPanel1);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "StatisticsForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Load += new System.EventHandler(this.StatisticsForm_Load);
			this.panel1.ResumeLayout(false);
			this.bottomPanel.ResumeLayout(false);
			this.clientPanel1.ResumeLayout(false);
			this.tabControl.ResumeLayout(false);
			this.graphTab.ResumeLayout(false);
			this.graphPanel.ResumeLayout(false);
			this.detailsTab.ResumeLayout(false);
			this.filtersTab.ResumeLayout(false);
			this.licensesTab.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.detailsGridView)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.filtersGridView)).EndInit();
			this.structureTab.ResumeLayout(false);
			this.ResumeLayout(false);
		}
	}
}
