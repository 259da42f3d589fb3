/*
 * A ToolStrip drop-down button that hosts an ArrayManager list in its drop-down and passes that
 * list's events, selection and locked index through to callers. The ArrayManager property finds
 * the list again by reading the first drop-down item, so every forwarder depends on the
 * constructor having added that item. The button text follows the selection count, and the
 * drop-down is resized to the list's preferred size, capped in height. Callers adding many items
 * call SuspendItemsUpdate, then AddItem repeatedly, then ResumeItemsUpdate, which resizes and
 * refreshes the text once the list reports the batch finished.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TallaRo.Data.Dialogs;

namespace TallaRo.Controls
{
	internal class ArrayManagerDropDownButton : ToolStripDropDownButton
	{
		/// <summary>
		/// The hosted strip item that wraps the list; it is disposed together with the drop-down in
		/// Dispose.
		/// </summary>
		private readonly ArrayManagerStripItem item;
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		private ArrayManager ArrayManager
		{
			get
			{
				// Returns null while the drop-down has no items; the event and property forwarders
				// below dereference it without a check, so they rely on the constructor's
				// Items.Add having run.
				return DropDown.Items.Count > 0 ? ((DropDown.Items[0] as ToolStripControlHost).Control as ArrayManager) : null;
			}
		}
		/// <summary>
		/// Hides the base event with new; handlers are attached directly to the inner list control
		/// instead of being stored on this button.
		/// </summary>
		public new event EventHandler<FormatEventArgs> ItemTextNeeded
		{
			add
			{
				ArrayManager.ItemTextNeeded += value;
			}
			remove
			{
				ArrayManager.ItemTextNeeded -= value;
			}
		}
		public new event EventHandler<ItemCheckEventArgs> ItemCheckChanged
		{
			add
			{
				ArrayManager.ItemCheckChanged += value;
			}
			remove
			{
				ArrayManager.ItemCheckChanged -= value;
			}
		}
		public event EventHandler<ItemIndexEventArgs> ItemRemoved
		{
			add
			{
				this.ArrayManager.ItemRemoved += value;
			}
			remove
			{
				this.ArrayManager.ItemRemoved -= value;
			}
		}
		/// <summary>
		/// Raised by OnSelectionChanged only after UpdateText has refreshed the button text, with
		/// this button as sender.
		/// </summary>
		public event EventHandler SelectionChanged;

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IEnumerable<object> SelectedObjects
		{
			get
			{
				return this.ArrayManager.SelectedObjects;
			}
			set
			{
				this.ArrayManager.SelectedObjects = value;
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int SelectedIndex
		{
			get { return this.ArrayManager.SelectedIndex; }
		}
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int LockedItemIndex
		{
			get
			{
				return this.ArrayManager.LockedItemIndex;
			}
			set
			{
				this.ArrayManager.LockedItemIndex = value;
			}
		}
		public ArrayManagerDropDownButton()
		{
			// Handlers are wired before the item joins the drop-down, and the item must be in
			// DropDown.Items before UpdateText runs, because UpdateText reaches the list through
			// the ArrayManager property.
			item = new ArrayManagerStripItem();
			var arrayManager = item.ArrayManager;
            arrayManager.ItemClicked += ArrayManager_ItemClickedChanged;
            arrayManager.SelectionChanged += ArrayManager_SelectionChanged;
            arrayManager.ScrollbarVisibleChanged += ArrayManager_ScrollbarVisibleChanged;
			arrayManager.ItemRemoved += ArrayManager_ItemRemoved;
			DropDown = new ToolStripDropDown();
			DropDown.SuspendLayout();
			DropDown.Items.Add(item);
			DropDown.Padding = new System.Windows.Forms.Padding(0);
			UpdateText();
			DropDown.ResumeLayout(false);
			DropDown.PerformLayout();
			DropDown.Visible = true;
			DropDown.Close();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				item?.Dispose();
                DropDown?.Dispose();
			}

			base.Dispose(disposing);
		}

		private void UpdateText()
		{
			// With one selected item the text is that item's SelectedText; with two or more it is
			// the translated "Complex"; with none it is the translated "None".
			switch (ArrayManager.SelectionSize)
			{
				case 0:
					Text = Translator.Tr("None");
					break;
				case 1:
					Text = ArrayManager.SelectedText;
					break;
				default:
					Text = Translator.Tr("Complex");
					break;
			}
		}

		private void ArrayManager_ItemRemoved(object sender, ItemIndexEventArgs e)
		{
			// The drop-down closes when a removal leaves exactly one item in the list.
			if (ArrayManager.ItemCount == 1)
				DropDown.Close();
		}

        private void ArrayManager_ScrollbarVisibleChanged(object sender, EventArgs e)
        {
            ResizeDropDown();
        }

        private void ArrayManager_SelectionChanged(object sender, EventArgs e)
		{
			UpdateText();
			OnSelectionChanged();
		}

		private void ArrayManager_ItemClickedChanged(object sender, EventArgs e)
		{
            // Every item click closes the drop-down, so a single click acts as the pick.
            DropDown.Close();
        }

		internal void AddItem(object obj, bool isSelected, bool? isChecked)
		{
			ArrayManager.AddItem(obj, isSelected, isChecked);
		}

		protected override void OnDropDownOpened(EventArgs e)
		{
			// The list is sized before the drop-down finishes opening, then focused so keyboard
			// input goes to it.
			ResizeDropDown();
			ArrayManager.Focus();
			base.OnDropDownOpened(e);
		}

		/// <summary>
		/// Also runs when the list's scrollbar appears or disappears. Height is capped at 15 item
		/// heights: with 20-pixel items and a preferred height of 500 the list gets 300, and when
		/// the list then reports a visible scrollbar its width grows by one scrollbar width.
		/// </summary>
		private void ResizeDropDown()
		{
			if (ArrayManager == null)
			{
				return;
			}
			ArrayManager.UpdateSize();
			var size = ArrayManager.PreferredSize;
			size.Width = size.Width;
			size.Height = Math.Min(15 * ArrayManager.GetItemHeight(), size.Height);
			ArrayManager.Size = size;
			if (ArrayManager.HasScrollBarVisible)
				ArrayManager.Width += SystemInformation.VerticalScrollBarWidth;
		}

		internal void SuspendItemsUpdate()
		{
			// Suspends both the list's item updates and its layout; each call needs a matching
			// ResumeItemsUpdate.
			ArrayManager.SuspendItemsUpdate();
			ArrayManager.SuspendLayout();
		}

		/// <summary>
		/// Resize, text update and the layout pass run only when ArrayManager reports the update as
		/// finished, so nested suspends pay for layout once.
		/// </summary>
		internal void ResumeItemsUpdate()
		{
			if (ArrayManager.ResumeItemsUpdate())
			{
				ResizeDropDown();
                UpdateText();
				ArrayManager.ResumeLayout();
			}
			else
			{
				// The update is still nested, so layout resumes without running a layout pass.
				ArrayManager.ResumeLayout(false);
			}
		}

		internal void ClearItems()
		{
			ArrayManager.Clear();
		}

		private void OnSelectionChanged()
		{
			// Copies the delegate to a local first, so an unsubscribe between the null check and
			// the call cannot leave a null to invoke.
			var evt = SelectionChanged;
			if (evt != null)
				evt(this, EventArgs.Empty);
		}
	}
}
