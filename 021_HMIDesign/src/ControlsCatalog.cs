/*
 * Toolbox tree that also serves as the designer's IToolboxService. Items hang under category
 * nodes, each level kept sorted by text. PerformSearch replaces the root with a flat list ranked
 * by MatchSearchItem, and OnDrawItemText highlights the query words. CancelSearch puts the
 * category nodes back from the categories dictionary, which keeps them and their children during a
 * search. A drag packs the ToolboxItem into a DataObject, which DeserializeToolboxItem and
 * IsToolboxItem later read back.
 */
using ZENLEVIO.Common;
using ZENLEVIO.Controls;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;

namespace HMI.Design {
	public class ControlsCatalog : FiltersTree, IToolboxService {
		/// <summary>
		/// Tree leaf that carries one ToolboxItem, taking its display name as text, its bitmap as
		/// image and its description as tip.
		/// </summary>
		private class CatalogItem : FiltersTreeItem {
			private ToolboxItem data;

			public CatalogItem(ToolboxItem toolboxItem) {
				base.Text = toolboxItem.DisplayName;
				base.Image = toolboxItem.Bitmap;
				this.Tip = toolboxItem.Description;
				this.data = toolboxItem;
			}

			public ToolboxItem Data {
				get {
					return this.data;
				}
			}
		}

		private const string DefaultCategory = "Unspecified";
		/// <summary>
		/// Keys ignore case, so "Buttons" and "buttons" share one node.
		/// </summary>
		private Dictionary<string, FiltersTreeItem> categories = new Dictionary<string, FiltersTreeItem>(StringComparer.InvariantCultureIgnoreCase);
		/// <summary>
		/// PerformSearch sets searchActive and searchTokens, CancelSearch resets them, and
		/// OnDrawItemText reads them to highlight matches.
		/// </summary>
		private bool searchActive;
		private string[] searchTokens;
		/// <summary>
		/// Created on first highlight and reused; Dispose releases it.
		/// </summary>
		private StringFormat textFormat;

		internal ControlsCatalog() {
			this.BackColor = SystemColors.Window;
		}

		protected override void Dispose(bool disposing) {
			if (disposing && this.textFormat != null) {
				this.textFormat.Dispose();
				this.textFormat = null;
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// A drag starts only with the left button on a toolbox entry, never on a category node.
		/// </summary>
		protected override void OnItemDragStart(MouseEventArgs e) {
			base.OnItemDragStart(e);
			if (e.Button != MouseButtons.Left) {
				return;
			}
			CatalogItem catalogItem = this.SelectedItem as CatalogItem;
			if (catalogItem == null || catalogItem.Data == null) {
				return;
			}
			DataObject dataObject = new DataObject();
			dataObject.SetData(typeof(ToolboxItem), catalogItem.Data);
			base.DoDragDrop(dataObject, DragDropEffects.Copy);
		}

		protected override void OnKeyDown(KeyEventArgs e) {
			if (e.KeyCode == Keys.Escape) {
				this.SelectedItems.Clear();
				e.Handled = true;
				e.SuppressKeyPress = true;
				return;
			}
			base.OnKeyDown(e);
		}
		/// <summary>
		/// Marking Escape as an input key lets it reach OnKeyDown, where it clears the selection.
		/// </summary>
		protected override void OnPreviewKeyDown(PreviewKeyDownEventArgs e) {
			base.OnPreviewKeyDown(e);
			if (e.KeyCode == Keys.Escape) {
				e.IsInputKey = true;
			}
		}

		/// <summary>
		/// Insertion by linear scan: the item goes before the first entry whose text sorts after
		/// it, by current culture ignoring case. Equal texts land after the existing ones.
		/// </summary>
		private void InsertToolBoxItem(FiltersTreeItemsCollection items, FiltersTreeItem item) {
			for (int i = 0; i < items.Count; i++) {
				if (String.Compare(item.Text, items[i].Text, StringComparison.CurrentCultureIgnoreCase) < 0) {
					items.Insert(i, item);
					return;
				}
			}
			items.Add(item);
		}

		/// <summary>
		/// A category node is created on first use and inserted in sorted position among the root
		/// nodes.
		/// </summary>
		public void AddToolboxItem(ToolboxItem toolboxItem, string category) {
			FiltersTreeItem parent;
			if (this.categories.ContainsKey(category)) {
				parent = this.categories[category];
			} else {
				parent = new FiltersTreeItem(category, true);
				this.categories.Add(category, parent);
				InsertToolBoxItem(base.Items, parent);
			}
			InsertToolBoxItem(parent.Items, new CatalogItem(toolboxItem));
		}

		public void AddToolboxItem(ToolboxItem toolboxItem) {
			this.AddToolboxItem(toolboxItem, DefaultCategory);
		}

		/// <summary>
		/// Makes two passes over the query: one counts runs of letters and digits, the other copies
		/// them out. "push-button 2" gives ["push", "button", "2"]. A blank query or one without
		/// such characters returns null.
		/// </summary>
		private static string[] SplitQueryString(string query) {
			if (string.IsNullOrWhiteSpace(query)) {
				return null;
			}
			int i = 0;
			int wordCount = 0;
			while (i < query.Length) {
				while (i < query.Length && !Char.IsLetterOrDigit(query, i)) {
					i++;
				}
				if (i >= query.Length) {
					break;
				}
				while (i < query.Length && Char.IsLetterOrDigit(query, i)) {
					i++;
				}
				wordCount++;
			}
			if (wordCount <= 0) {
				return null;
			}
			string[] array = new string[wordCount];
			i = 0;
			wordCount = 0;
			while (i < query.Length) {
				while (i < query.Length && !Char.IsLetterOrDigit(query, i)) {
					i++;
				}
				if (i >= query.Length) {
					break;
				}
				int wordStart = i;
				while (i < query.Length && Char.IsLetterOrDigit(query, i)) {
					i++;
				}
				array[wordCount++] = query.Substring(wordStart, i - wordStart);
			}
			return array;
		}

		/// <summary>
		/// Scores every case-insensitive occurrence of every word. Whole words score higher than
		/// word starts, and any other occurrence scores lowest. The total is then scaled by the
		/// square of the share of words found, so two words with one found divide the score by 4.
		/// For "Button" and ["but"]: word start at 0, not a word end, case differs, so 700; 700*3/6
		/// + 700 = 1050, times 1*1/1.
		/// </summary>
		private static int MatchSearchItem(string name, string[] words) {
			int score = 0;
			int matchedWords = 0;
			string[] array = words;
			for (int i = 0; i < array.Length; i++) {
				string value = array[i];
				int matchIndex = -1;
				bool found = false;
				while ((matchIndex = name.IndexOf(value, matchIndex + 1, StringComparison.InvariantCultureIgnoreCase)) >= 0) {
					found = true;
					// A word starts at the beginning, after whitespace or '_', or at a camel-case
					// or lower-to-digit boundary.
					bool startsWord = matchIndex == 0 || Char.IsWhiteSpace(name, matchIndex - 1) || name[matchIndex - 1] == '_' || (Char.IsUpper(name, matchIndex) && Char.IsLower(name, matchIndex - 1)) || (Char.IsDigit(name, matchIndex) && Char.IsLower(name, matchIndex - 1));
					// A word ends at the end, before whitespace or '_', where a digit follows a
					// non-digit, or before an upper-case letter followed by a lower-case one.
					bool endsWord = matchIndex + value.Length == name.Length || Char.IsWhiteSpace(name, matchIndex + value.Length) || name[matchIndex + value.Length] == '_' || (Char.IsDigit(name, matchIndex + value.Length) && !Char.IsDigit(name, matchIndex + value.Length - 1)) || (name.Length > matchIndex + value.Length + 1 && Char.IsUpper(name, matchIndex + value.Length) && Char.IsLower(name, matchIndex + value.Length + 1));
					// A case-sensitive search limited to value.Length characters from matchIndex
					// succeeds only if the text matches exactly there.
					int exactCase = (matchIndex != name.IndexOf(value, matchIndex, value.Length, StringComparison.InvariantCulture)) ? 0 : 1;
					int matchScore;
					if (startsWord && endsWord) {
						if (matchIndex == 0) {
							matchScore = 1000;
						} else {
							matchScore = 900;
						}
					} else if (startsWord) {
						if (matchIndex == 0) {
							matchScore = 700;
						} else {
							matchScore = 600;
						}
					} else {
						matchScore = 100;
					}
					if (exactCase > 0) {
						// An exact-case match gains half again, so 700 becomes 1050.
						matchScore += matchScore / 2;
					}
					// Each occurrence adds its base score plus that score weighted by how much of
					// the name the word covers.
					score += matchScore * value.Length / name.Length + matchScore;
				}
				if (found) {
					matchedWords++;
				}
			}
			if (score == 0) {
				return 0;
			}
			return score * matchedWords * matchedWords / (words.Length * words.Length);
		}

		/// <summary>
		/// Searches only the direct children of category nodes and lists matches by falling score,
		/// without categories. A query with no words leaves the list empty but still enters search
		/// mode, with no tokens to highlight.
		/// </summary>
		public void PerformSearch(string query) {
			List<KeyValuePair<int, ToolboxItem>> list = new List<KeyValuePair<int, ToolboxItem>>();
			string[] array = ControlsCatalog.SplitQueryString(query);
			if (array != null && array.Length != 0) {
				foreach (KeyValuePair<string, FiltersTreeItem> current in this.categories) {
					foreach (FiltersTreeItem treeItem in current.Value.Items) {
						CatalogItem catalogItem = treeItem as CatalogItem;
						if (catalogItem != null && catalogItem.Data != null) {
							int num = ControlsCatalog.MatchSearchItem(catalogItem.Data.DisplayName, array);
							if (num > 0) {
								list.Add(new KeyValuePair<int, ToolboxItem>(num, catalogItem.Data));
							}
						}
					}
				}
				list.Sort((KeyValuePair<int, ToolboxItem> a, KeyValuePair<int, ToolboxItem> b) => Math.Sign(b.Key - a.Key));
			}
			base.Items.Clear();
			foreach (KeyValuePair<int, ToolboxItem> match in list) {
				base.Items.Add(new CatalogItem(match.Value));
			}
			this.searchActive = true;
			this.searchTokens = array;
		}

		/// <summary>
		/// Only the root list was replaced by the search, so re-inserting the stored category nodes
		/// restores the full tree with its sorting.
		/// </summary>
		public void CancelSearch() {
			if (!this.searchActive) {
				return;
			}
			base.Items.Clear();
			foreach (KeyValuePair<string, FiltersTreeItem> current in this.categories) {
				this.InsertToolBoxItem(base.Items, current.Value);
			}
			this.searchActive = false;
			this.searchTokens = null;
		}

		/// <summary>
		/// Collects the range of every occurrence of each token and fills their measured bounds in
		/// yellow before the base draws the text. Hovered items are drawn without highlights. Items
		/// with no matches or more than 32 ranges are drawn plain, since GDI+ accepts at most 32
		/// measurable ranges.
		/// </summary>
		protected override void OnDrawItemText(FiltersTreeItem item, Graphics g, Rectangle rect, Font font, bool hovered) {
			if (this.searchActive && !hovered && this.searchTokens != null) {
				List<CharacterRange> list = new List<CharacterRange>();
				string text = item.Text;
				string[] array = this.searchTokens;
				for (int i = 0; i < array.Length; i++) {
					string value = array[i];
					int num = -1;
					while ((num = text.IndexOf(value, num + 1, StringComparison.InvariantCultureIgnoreCase)) >= 0) {
						list.Add(new CharacterRange(num, value.Length));
					}
				}
				if (list.Count > 0 && list.Count <= 32) {
					if (this.textFormat == null) {
						this.textFormat = new StringFormat {
							Alignment = StringAlignment.Near,
							LineAlignment = StringAlignment.Center,
							Trimming = StringTrimming.None,
							FormatFlags = (StringFormatFlags.FitBlackBox | StringFormatFlags.NoWrap | StringFormatFlags.LineLimit)
						};
					}
					this.textFormat.SetMeasurableCharacterRanges(list.ToArray());
					Region[] rangeRegions = g.MeasureCharacterRanges(text, font, rect, this.textFormat);
					for (int j = 0; j < rangeRegions.Length; j++) {
						Region region = rangeRegions[j];
						g.FillRectangle(Brushes.Yellow, region.GetBounds(g));
					}
				}
			}
			base.OnDrawItemText(item, g, rect, font, hovered);
		}

		/// <summary>
		/// Reads back the ToolboxItem that OnItemDragStart stored under its type; any other data
		/// gives null.
		/// </summary>
		public ToolboxItem DeserializeToolboxItem(object serializedObject) {
			IDataObject dataObject = serializedObject as IDataObject;
			if (dataObject != null) {
				if (dataObject.GetDataPresent(typeof(ToolboxItem))) {
					return (ToolboxItem)dataObject.GetData(typeof(ToolboxItem));
				}
			}
			return null;
		}

		/// <summary>
		/// Returns null while the catalog is hidden or when the selection is a category node.
		/// </summary>
		public ToolboxItem GetSelectedToolboxItem() {
			CatalogItem catalogItem = this.SelectedItem as CatalogItem;
			if (catalogItem == null || !base.Visible) {
				return null;
			}
			return catalogItem.Data;
		}

		/// <summary>
		/// Clearing the selection after a placement stops the next click from dropping the same
		/// item again.
		/// </summary>
		public void SelectedToolboxItemUsed() {
			this.SelectedItems.Clear();
		}

		public bool IsToolboxItem(object serializedObject) {
			IDataObject dataObject = serializedObject as IDataObject;
			return dataObject != null && dataObject.GetDataPresent(typeof(ToolboxItem));
		}

		/// <summary>
		/// Shows a crosshair only while a toolbox entry, not a category, is selected and the
		/// catalog is visible.
		/// </summary>
		public bool SetCursor() {
			if (this.SelectedItem != null && this.SelectedItem is CatalogItem && base.Visible) {
				Cursor.Current = Cursors.Cross;
				return true;
			} else{
				return false;
			}
		}

		public void AddCreator(ToolboxItemCreatorCallback creator, string format, System.ComponentModel.Design.IDesignerHost host) {
		}

		public void AddCreator(ToolboxItemCreatorCallback creator, string format) {
		}

		/// <summary>
		/// The host is ignored; the item is added like any other.
		/// </summary>
		public void AddLinkedToolboxItem(ToolboxItem toolboxItem, string category, System.ComponentModel.Design.IDesignerHost host) {
			this.AddToolboxItem(toolboxItem, category);
		}

		public void AddLinkedToolboxItem(ToolboxItem toolboxItem, System.ComponentModel.Design.IDesignerHost host) {
			this.AddToolboxItem(toolboxItem);
		}
		public CategoryNameCollection CategoryNames {
			get {
				return null;
			}
		}
		
		public ToolboxItem DeserializeToolboxItem(object serializedObject, System.ComponentModel.Design.IDesignerHost host) {
			return this.DeserializeToolboxItem(serializedObject);
		}

		public ToolboxItem GetSelectedToolboxItem(System.ComponentModel.Design.IDesignerHost host) {
			return this.GetSelectedToolboxItem();
		}

		public ToolboxItemCollection GetToolboxItems(string category, System.ComponentModel.Design.IDesignerHost host) {
			return null;
		}

		public ToolboxItemCollection GetToolboxItems(string category) {
			return null;
		}

		public ToolboxItemCollection GetToolboxItems(System.ComponentModel.Design.IDesignerHost host) {
			return null;
		}

		public ToolboxItemCollection GetToolboxItems() {
			return null;
		}

		public bool IsSupported(object serializedObject, System.Collections.ICollection filterAttributes) {
			return false;
		}
		
		public bool IsSupported(object serializedObject, System.ComponentModel.Design.IDesignerHost host) {
			return false;
		}

		public bool IsToolboxItem(object serializedObject, System.ComponentModel.Design.IDesignerHost host) {
			return this.IsToolboxItem(serializedObject);
		}

		public void RemoveCreator(string format, System.ComponentModel.Design.IDesignerHost host) {
		}

		public void RemoveCreator(string format) {
		}

		public void RemoveToolboxItem(ToolboxItem toolboxItem, string category) {
		}

		public void RemoveToolboxItem(ToolboxItem toolboxItem) {
			this.RemoveToolboxItem(toolboxItem, DefaultCategory);
		}

		public string SelectedCategory {
			get {
				return null;
			}
			set {
			}
		}

		public object SerializeToolboxItem(ToolboxItem toolboxItem) {
			return null;
		}

		public void SetSelectedToolboxItem(ToolboxItem toolboxItem) {
		}
	}
}
