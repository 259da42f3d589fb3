using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using WelreVio.Program;

namespace WelreVio.Dialogs
{
	/// <summary>
	/// List of macrofilter structures to choose from, shown as large icons in the order given,
	/// with one item selected at a time.
	/// </summary>
	internal class StructuresListView : ListView
	{
		public class ListItem
		{
			public Image Image { get; set; }
			public ProgramMacrofilterType MacroType { get; set; }
			public string Text { get; set; }
			public string ToolTipText { get; set; }
		}

		readonly ImageList images = new ImageList { ColorDepth = ColorDepth.Depth32Bit, ImageSize = new Size(48, 48) };

		public event EventHandler SelectedItemChanged;

		public StructuresListView()
		{
			View = View.LargeIcon;
			MultiSelect = false;
			HideSelection = false;
			ShowItemToolTips = true;
			LargeImageList = images;
		}

		public int ItemImageHeight
		{
			get { return images.ImageSize.Height; }
		}

		public void AddItems(IEnumerable<ListItem> items)
		{
			foreach (var item in items)
			{
				images.Images.Add(item.Image);
				Items.Add(new ListViewItem(item.Text, images.Images.Count - 1) { Tag = item, ToolTipText = item.ToolTipText });
			}
		}

		public ListItem FindItem(ProgramMacrofilterType macroType)
		{
			return Items.Cast<ListViewItem>().Select(i => (ListItem)i.Tag).FirstOrDefault(i => i.MacroType == macroType);
		}

		public ListItem SelectedItem
		{
			get { return SelectedItems.Count > 0 ? (ListItem)SelectedItems[0].Tag : null; }
			set
			{
				foreach (ListViewItem item in Items)
					item.Selected = item.Tag == value;
			}
		}

		protected override void OnSelectedIndexChanged(EventArgs e)
		{
			base.OnSelectedIndexChanged(e);
			SelectedItemChanged?.Invoke(this, EventArgs.Empty);
		}
	}
}
