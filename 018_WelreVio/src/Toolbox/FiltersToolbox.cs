/*
 * Builds a toolbox list from an XML description. LoadFromXml keeps categories and groups whose
 * Editions is empty or contains "OpenCV" and resolves entries against the repository by filter or
 * group name. It turns each toolbox group into a filter element, or into a command element for a
 * single-command subgroup, and appends a hidden recommendations group last. Search scores
 * elements, fills that group and shows only it; DisableSearch brings the others back. Reload saves
 * the collapsed state and selection, rebuilds, then reapplies them; translation and visualization
 * changes rebuild through Retranslate.
 */
using AVSSettings = WelreVio.DRAMEVANSettings;
using TallaRo;
using WelreVio.Repository;
using ZENLEVIO.Common;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace WelreVio.Toolbox
{
	/// <summary>
	/// Provides a side window with available native filters grouped into various categories.
	/// </summary>
	public class FiltersToolbox : ListView, ITranslatableControl
	{	
		public IEnumerable<IRepoItem> AvailableFilters
		{
			get { return filters; }
		}

		/// <summary>
		/// Kept so the parameterless Reload can rebuild from the same source; that Reload does
		/// nothing until both are set.
		/// </summary>
		string xmlPath;
		IRepository repository;
		readonly List<IRepoItem> filters = new List<IRepoItem>();
		/// <summary>
		/// Holds only filter elements built from item sets; command elements go into their group
		/// alone, so Search never scores them.
		/// </summary>
		readonly List<FilterListViewElement> elements = new List<FilterListViewElement>();
		FilterListViewGroup resultsGroup;

		/// <summary>
		/// Named collection of repository items that forms one sub-group of a toolbox element.
		/// </summary>
		public class ElementsSet : IRepoItemsSet
		{
			public void Add(IRepoItem item)
			{
				items.Add(item);
			}

			public IList<IRepoItem> Elements
			{
				// Builds a new list on every access by filtering the stored objects with OfType;
				// DefaultItem is its first entry, or null when empty.
				get { return items.OfType<IRepoItem>().ToList(); }
			}

			readonly List<object> items = new List<object>();
			readonly string groupName;
			public IRepoItem DefaultItem
			{
				get { return Elements.FirstOrDefault(); }
			}

			public string GroupName
			{
				get { return groupName; }
			}

			public ElementsSet(string name)
			{
				groupName = name;
			}
		}

		/// <summary>
		/// Initializes a new instance of FiltersToolbox.
		/// </summary>
		public FiltersToolbox()
		{
			Translator.RegisterTranslation(this);
            AVSSettings.Instance.Options.ProgramVisualizationChanged += (sender, args) => Retranslate();
		}

		/// <summary>
		/// Created once and shared by all instances.
		/// </summary>
		static readonly XmlSerializer serializer = new XmlSerializer(typeof (ToolboxDescription), new XmlAttributeOverrides());

		void LoadFromXml(string path, IRepository repo, bool smallMode = false)
		{
			// Everything is cleared before the file checks, so a missing or unreadable file leaves
			// an empty toolbox, and the early returns skip creating the recommendations group.
			filters.Clear();
			elements.Clear();
			xmlPath = path;
			Clear();

			if (!File.Exists(path))
				return;

			ToolboxDescription toolboxDescription;
			if (!DeserializeToolbox(path, out toolboxDescription))
				return;

		    // Editions is tested as a substring: a category or group is kept when Editions is
		    // empty or contains this text anywhere.
		    const string currentEdition = "OpenCV";

            foreach (var category in toolboxDescription.Categories.Where(c => string.IsNullOrEmpty(c.Editions) || c.Editions.Contains(currentEdition)))
			{
				var group = new FilterListViewGroup(this, Translator.Tr(category.Name), Translator.Tr(category.Tip), smallMode);

				foreach (var toolboxGroup in category.Groups.Where(c => string.IsNullOrEmpty(c.Editions) || c.Editions.Contains(currentEdition)))
				{
					var allItemSets = new List<IRepoItemsSet>();
					bool allLite = true;
					bool anyNativeItem = false;

					foreach (ToolboxDescription.SubGroup item in toolboxGroup.SubGroups)
					{
					    // A subgroup with exactly one item that has a Command becomes a command
					    // button using the toolbox group's name, image, tip and tags; it is
					    // neither added to elements nor counted in allItemSets.
					    if (item.Items.Count == 1 && item.Items.All(i => !string.IsNullOrEmpty(i.Command)))
					    {
					        // command toolbox button
					        var img = LoadImage(toolboxGroup.Image);
					        var ctags = toolboxGroup.Tags?.Split(' ');
                            group.AddItem(new CommandListViewElement(this, Translator.Tr(toolboxGroup.Name), item.Items[0].Command, img, Translator.Tr(toolboxGroup.Tip), smallMode, ctags));
					        continue;
					    }

				        // Named after the subgroup, falling back to the toolbox group name when
				        // the subgroup has no name.
				        var groupToAdd = new ElementsSet(string.IsNullOrEmpty(item.Name) ? Translator.Tr(toolboxGroup.Name) : Translator.Tr(item.Name));

						foreach (var toolboxElement in item.Items)
						{
						    if (!string.IsNullOrEmpty(toolboxElement.Filter))
						    {
						        var filter = repo.FindItem(toolboxElement.Filter);
						        if (filter != null)
						        {
						            // A filter is shown when its UserLevel is at most the current
						            // level, or when the current level is None.
						            if (filter.UserLevel <= AVSSettings.Instance.UserLevel || AVSSettings.Instance.UserLevel == UserLevel.None)
						            {
						                groupToAdd.Add(filter);
						                filters.Add(filter);
						            }

						            // Native filters count toward the lite flags even when the
						            // user level hides them. allLite starts true and is ANDed per
						            // native filter, while anyNativeItem stops a group with no
						            // native filter from being marked lite by that vacuous true.
						            NativeFilterRepoItem native;
						            if ((native = filter as NativeFilterRepoItem) != null)
						            {
						                allLite &= native.IsDisabledInLite;
						                anyNativeItem = true;
						            }
						        }
						        else
						        {
						            Log.Instance.WriteMessage(LogLevel.Info, string.Format("Missing filter: {0}", toolboxElement.Filter));
						        }
						    }
						    else if (!string.IsNullOrEmpty(toolboxElement.Group))
						    {
						        int added = 0;
						        // Takes every repository item whose group name matches, sorted by
						        // its Group.Order value.
						        var subgroupItems = repo.Items.Where(i => i.Group.Name == toolboxElement.Group).ToList();
						        subgroupItems.Sort((a, b) => a.Group.Order.CompareTo(b.Group.Order));

                                var nativeFiltersInGroup = subgroupItems.OfType<NativeFilterRepoItem>();
						        // All() is true and Any() false on an empty match, so a group with
						        // no native filters leaves both flags as they were.
						        allLite &= nativeFiltersInGroup.All(i => i.IsDisabledInLite);
						        anyNativeItem |= nativeFiltersInGroup.Any();

						        foreach (var filter in subgroupItems.Where(filter => filter.UserLevel <= AVSSettings.Instance.UserLevel || AVSSettings.Instance.UserLevel == UserLevel.None))
						        {
						            groupToAdd.Add(filter);
						            filters.Add(filter);
						            added++;
						        }

						        // Logs only when nothing matched the group name, not when every
						        // match was hidden by the user level.
						        if (subgroupItems.Count == 0)
						        {
						            Log.Instance.WriteMessage(LogLevel.Info, string.Format("No elements were added from group: {0}", toolboxElement.Group));
						        }
						    }
						}

						// Empty sets are dropped; a toolbox group whose sets are all empty gets no
						// element.
						if (groupToAdd.Elements.Count > 0)
							allItemSets.Add(groupToAdd);
					}

					if (allItemSets.Count == 0)
						continue;

					int columns;
					// A missing or non-numeric Columns value falls back to 4.
					if (!int.TryParse(toolboxGroup.Columns, out columns))
						columns = 4;

					// Tags split on single spaces; null when absent, which Search treats as no
					// tags.
					var tags = toolboxGroup.Tags?.Split(' ');

				    var tip = Translator.Tr(toolboxGroup.Tip);
				    // With no tip of its own, a group that holds exactly one filter uses that
				    // filter's tip.
				    if (allItemSets.Count == 1 && allItemSets[0].Elements.Count == 1 && string.IsNullOrEmpty(tip))
				    {
				        tip = allItemSets[0].Elements[0].Tip;
				    }

					var element = new FilterListViewElement(this, Translator.Tr(toolboxGroup.Name), tip,
					                                        LoadImage(toolboxGroup.Image), allItemSets, smallMode, allLite && anyNativeItem, tags, columns);
					group.AddItem(element);

					elements.Add(element);
				}

			    if (smallMode)
			        group.Collapsed = false;
				// Categories with no elements are not added to the list.
				if (group.Elements.Count > 0)
					AddGroup(group).Collapsed = !category.AutoOpen;
			}

			if (smallMode)
				AlwaysVisibleScrollBar = false;

			// Created hidden, expanded and always open, after all categories; Search makes it the
			// only visible group.
			resultsGroup = new FilterListViewGroup(this, Translator.Tr("Toolbox Recommendations"), "", smallMode) {Visible = false, Collapsed = false, AlwaysOpen = true};
			AddGroup(resultsGroup);
		}

		internal int Search(string searchText)
		{
			resultsGroup.Elements.Clear();

            // Scores are summed per element across tag, name and set-name matches.
            var dict = new Dictionary<FilterListViewElement /* element */, float /* score */>();
            void AddScore(FilterListViewElement element, float score)
            {
                if (dict.TryGetValue(element, out var existing))
                {
                    dict[element] = existing + score;
                }
                else
                {
                    dict[element] = score;
                }
            }

            foreach (var element in elements)
            {
                foreach (var tag in element.Tags ?? Enumerable.Empty<string>())
                {
                    // Each tag that contains the text (case-insensitively) adds 2.5, plus any
                    // integer after the last colon; "bl" against the tag "blur:3" adds 5.5.
                    float score = 2.5f;
                    if (tag.IndexOf(searchText, StringComparison.OrdinalIgnoreCase) != -1)
                    {
                        int idx = tag.LastIndexOf(":");
                        if (idx != -1 && int.TryParse(tag.Substring(idx + 1), out int add))
                            score += add;

                        AddScore(element, score);
                    }
                }

                // A match in the element name adds 1.0.
                if (element.Name.IndexOf(searchText, StringComparison.OrdinalIgnoreCase) != -1)
                {
                    AddScore(element, 1.0f);
                }

                foreach (var itemSet in element.ItemSet.Items)
                {
                    // A set-name match adds 0.5 only when the text is over 30% of the name's
                    // length: "th" against "Threshold" is 2/9, about 0.22, and is skipped;
                    // "thresh" is 6/9, about 0.67, and counts.
                    if (itemSet.GroupName.IndexOf(searchText, StringComparison.OrdinalIgnoreCase) != -1 && ((float)searchText.Length / itemSet.GroupName.Length) > 0.3f)
                    {
                        AddScore(element, 0.5f);
                    }
                }
			}

            var list = dict.ToList();
            // Sorts by score, highest first.
            list.Sort((a, b) => b.Value.CompareTo(a.Value));

            // no results, leave empty :)
            if (list.Count == 0)
                return 0;

            // get maximum column count
            int maxColumn = 0;
            // The number of result slots is the largest GridPoint.X among non-empty groups plus
            // one; with a largest X of 3, up to the top 4 entries are considered.
            maxColumn = Groups.Where(g => g.Elements.Any()).Aggregate(maxColumn, (current, group) => Math.Max(current, group.Elements.Max(e => e.GridPoint.X)));

            for (int i = 0; i < Math.Min(maxColumn + 1, list.Count); i++)
            {
				// Entries below 1.0 are skipped, so an element found only through set names needs
				// at least two such matches to appear.
				if (list[i].Value >= 1.0f)
                	resultsGroup.AddItem(list[i].Key);
            }

			// Repaint is paused while visibility and background change, so the list realigns once.
			DisableRepaint();
			BackColor = System.Drawing.SystemColors.Control;

				foreach (ListViewGroup group in groups)
					group.Visible = group == resultsGroup;

				RealignElements();
			EnableRepaint();

			// A result of zero from the early return leaves all groups visible. If every top entry
			// fell below 1.0, an empty recommendations group is shown alone.
			return resultsGroup.ItemsCount;
		}

		internal void DisableSearch()
		{
			DisableRepaint();
			// Restores the window background and shows every group except the recommendations
			// group.
			BackColor = System.Drawing.SystemColors.Window;

				foreach (ListViewGroup group in groups)
					group.Visible = group != resultsGroup;

			EnableRepaint();
		}

		/// <summary>
		/// Any exception from opening or parsing the file is logged and yields false with an empty
		/// description.
		/// </summary>
		bool DeserializeToolbox(string path, out ToolboxDescription description)
		{
			try
			{
				using (var reader = new StreamReader(path))
				{
					description = (ToolboxDescription)serializer.Deserialize(reader);
					reader.Close();
				}
			}
			catch (Exception ex)
			{
				Log.Instance.WriteMessage(LogLevel.Error, "Unable to load the toolbox description. " + ex.Message);
				description = new ToolboxDescription();
				return false;
			}

			return true;
		}

		static Image LoadImage(string name)
		{
			if (string.IsNullOrEmpty(name))
				return null;

            // Icons are looked up in a Filters folder under the application base directory; a
            // missing file is logged and returns null, which small view paints as a red crossed
            // box.
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Filters", name);
		    if (File.Exists(path))
            {
				return Image.FromFile(path);
			}
            Log.Instance.WriteMessage(LogLevel.Info, string.Format("Missing image icon {0} in toolbox.", name));
		    return null;
		}

		/// <summary>
		/// Reloads the toolbox with new settings.
		/// </summary>
		public void Reload(IRepository repo, string xmlFileName, bool smallIcons)
		{
			// Stored before loading, so the parameterless Reload can use them even if this load
			// fails.
			repository = repo;
			xmlPath = xmlFileName;

			this.DisableRepaint();

			try
			{
				// Records each current group's Collapsed value by group name and the name of the
				// first selected element found.
				var expandedGroups = new Dictionary<string, bool>();

				string selected = null;
				foreach (ListViewGroup group in Groups)
				{
				    if (selected == null)
				    {
				        var maybeSelected = group.Elements.FirstOrDefault(e => e.Selected);
				        if (maybeSelected != null)
				        {
				            selected = maybeSelected.Name;
				        }
				    }

				    expandedGroups[group.Name] = group.Collapsed;
				}

			    // After the rebuild, groups are matched by name, so a group whose translated name
			    // changes loses its saved state.
			    LoadFromXml(xmlFileName, repo, smallIcons);

				foreach (var group in Groups)
				{
					if (expandedGroups.ContainsKey(group.Name))
						group.Collapsed = expandedGroups[group.Name];

				    // SelectByName is tried group by group until one finds the element; selected
				    // is then cleared so later groups are not asked.
				    if (selected != null && group.SelectByName(selected, false) != null)
				        selected = null;
				}
			}
			finally
			{
				// Runs even if loading throws, so repaint is always re-enabled.
				this.EnableRepaint();
			}
		}

		public void Reload()
		{
			// Uses the current small-icon setting each time.
			if (repository != null && !String.IsNullOrEmpty(xmlPath))
				Reload(repository, xmlPath, AVSSettings.Instance.Options.ToolboxSettings.SmallIcons);
		}

        public void Retranslate()
        {
            Reload();
        }
	}
}
