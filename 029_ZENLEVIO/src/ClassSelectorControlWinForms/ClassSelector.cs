/*
 * Shows a set of colored options as a row of owner-drawn push buttons inside a flow panel, and
 * they act as one radio group: checking an item unchecks every other ClassSelectorItem under the
 * same parent. An item's CheckedChanged reaches the control's handler, which sets SelectedOption;
 * that records the choice, relays out the panel and raises OptionChanged. Items that do not fit
 * the panel width are hidden, and a "..." button then lists them in a context menu whose entries
 * check the hidden item directly. PossibleOptions must be assigned before SelectedOption, because
 * SelectedOption looks its value up in that list.
 */
using TallaRo.Colors;
using TallaRo.Controls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Text;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace ClassSelectorControlWinForms
{
	public class ClassSelectorItem : Control
	{
		public string ItemName { get; set; }
		public Color ItemColor { get; set; }
		/// <summary>
		/// Setting true unchecks all sibling items first, so when CheckedChanged fires at most one
		/// item per parent is checked. Assigning the current value does nothing and raises no
		/// event.
		/// </summary>
		public bool Checked
		{
			get
			{
				return selected;
			}
			set
			{
				if (value == selected)
					return;
				if (value)
				{
					// This needs a Parent, so an item can only be checked after it has been added
					// to a container. Each sibling that changes raises its own CheckedChanged with
					// false.
					foreach (var item in (Parent.Controls).OfType<ClassSelectorItem>())
					{
						if (item != this)
						{
							item.Checked = false;
						}
					}
				}
				selected = value;
				Invalidate();
				CheckedChanged?.Invoke(this, EventArgs.Empty);
			}
		}

		public event EventHandler CheckedChanged;

		public ClassSelectorItem(string name, Color color, int? index)
		{
			ItemName = name;
			ItemColor = color;
			this.index = index;
			this.DoubleBuffered = true;
		}

		private bool hover;
		private bool selected;
		private int? index;
		protected override void OnMouseEnter(EventArgs e)
		{
			base.OnMouseEnter(e);
			hover = true;
			Invalidate();
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);
			hover = false;
			Invalidate();
		}

		/// <summary>
		/// A click only ever checks the item, so the mouse cannot uncheck it.
		/// </summary>
		protected override void OnMouseClick(MouseEventArgs e)
		{
			Checked = true;
			Invalidate();
			base.OnMouseClick(e);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			var g = e.Graphics;

			// Clear the background.
			g.Clear(BackColor);

			var state = PushButtonState.Normal;

			if (!Enabled)
				state = PushButtonState.Disabled;
			else if (selected)
				state = PushButtonState.Pressed;
			else if (hover)
				state = PushButtonState.Hot;

			// draw standard Windows button background
			ButtonRenderer.DrawButton(g, new Rectangle(0, 0, Width, Height), state);

			// The swatch is a square inset 5 pixels and sized from the height: for a height of 27,
			// rightmost is 22 and the square spans 5 to 22.
			int margins = 5;
			int rightmost = Height - margins;
			var TrianglePoints = new Point[]
			{
				new Point(margins, margins),
				new Point(rightmost, margins),
				new Point(rightmost, rightmost),
				new Point(margins, rightmost),
			};

			Color color = ItemColor;
			if (!Enabled)
			{
				color = RGBColor.Blend(ItemColor, Color.DarkGray, 0.5f);
			}
			using (var brush = new SolidBrush(color))
			{
				g.FillPolygon(brush, TrianglePoints);
				g.DrawPolygon(Pens.Black, TrianglePoints);
				using (var stringFormat = new StringFormat())
				{
					stringFormat.FormatFlags = StringFormat.GenericDefault.FormatFlags | StringFormatFlags.LineLimit;
					stringFormat.LineAlignment = StringAlignment.Center;
					stringFormat.Trimming = StringTrimming.EllipsisCharacter;
					// With HotkeyPrefix.Show the "&" put before the index is not drawn and the
					// digit after it is underlined instead, so index 3 draws "3: Name" with the 3
					// underlined.
					stringFormat.HotkeyPrefix = HotkeyPrefix.Show;

					int rightShift = 3;
					var rect = new RectangleF(rightmost + rightShift, margins, Width - rightmost - margins - rightShift, Height - 2 * margins + 1);
					var brushString = Brushes.Black;
					if (!Enabled)
					{
						brushString = Brushes.DarkGray;
					}
					string indexStr = "";
					if (index.HasValue)
					{
						indexStr = "&" + index.Value.ToString() + ": ";
					}
					g.DrawString(indexStr + ItemName, Control.DefaultFont, brushString, rect, stringFormat);
				}
			}
		}
	}

	public class ClassSelectorControl : Control
	{
		private readonly ToolTip toolTip;
		private readonly FlowLayoutPanel panel;
		private ClassSelectorItem selectedOption;
		private List<ClassSelectorItem> possibleOptions;
		private Size buttonSize = new Size(27, 27);

		private ContextMenuStrip menu;
		private Button threeDotButton;

		public event Action<ClassSelectorItem> OptionChanged;

		/// <summary>
		/// This size is read when items are created and on each overflow check, so changing it does
		/// not resize items already added.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DefaultValue(typeof(Size), "27, 27")]
		public Size ButtonsSize
		{
			get
			{
				return buttonSize;
			}
			set
			{
				buttonSize = value;
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public List<ClassSelectorItem> PossibleOptions
		{
			get
			{
				return possibleOptions;
			}
			set
			{
				if (value == null || !value.Any())
				{
					throw new ArgumentException("The optionsList must not be null either empty.");
				}
				SetPossibleOptions(value);
				Invalidate();
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ClassSelectorItem SelectedOption
		{
			get { return selectedOption; }
			set
			{
				if (!possibleOptions.Contains(value))
				{
					throw new ArgumentException("The selectedOption must belong to the given list.");
				}
				if (value == null)
				{
					return;
				}
				// When the value is set in code, OptionChanged fires and then value.Checked = true
				// unchecks the siblings and raises CheckedChanged. Its handler sets SelectedOption
				// again with the same item, so fireEvent is false and the event is not raised
				// twice. After a click the item is already checked, so only the event fires.
				bool fireEvent = (value != selectedOption);
				RefreshSelection(value);
				if (fireEvent)
				{
					OptionChanged?.Invoke(value);
					if (!value.Checked)
						value.Checked = true;
				}
			}
		}

		public ClassSelectorControl()
		{
			panel = new FlowLayoutPanel();
			panel.Dock = DockStyle.Fill;
			Controls.Add(panel);

			ButtonsSize = new Size(27, 27);

			toolTip = new ToolTip();

			threeDotButton = new Button
			{
				AutoSize = false,
				Location = new Point(0, 0),
				MinimumSize = new Size(2, 2),
				TabStop = true,
				Padding = new Padding(0, 1, 0, 0),
				Dock = DockStyle.Top,
				Margin = new Padding(3, 1, 1, 1),
				Text = "...",
				Visible = false
			};
			threeDotButton.Click += ThreeDotButton_Click;

			menu = new ContextMenuStrip();
		}

		/// <summary>
		/// The menu is rebuilt on every click. Old entries lose their handler and have their swatch
		/// bitmaps disposed. Then one entry is added for each hidden item, copying its checked
		/// state and filled with its color at the entry's height.
		/// </summary>
		private void ThreeDotButton_Click(object sender, EventArgs e)
		{
			foreach (var menuItem in menu.Items.OfType<System.Windows.Forms.ToolStripMenuItem>())
			{
				menuItem.Click -= MenuItem_Click;
				if (menuItem.Image != null)
				{
					menuItem.Image.Dispose();
				}
			}
			menu.Items.Clear();
			foreach (var item in panel.Controls.OfType<ClassSelectorItem>())
			{
				if (!item.Visible)
				{
					var menuItem = new System.Windows.Forms.ToolStripMenuItem(item.ItemName);
					menuItem.Tag = item;
					menuItem.Click += MenuItem_Click;
					menuItem.Checked = item.Checked;
					menuItem.Image = new Bitmap(menuItem.Height, menuItem.Height);
					menuItem.ImageScaling = ToolStripItemImageScaling.SizeToFit;
					using (Graphics graphics = System.Drawing.Graphics.FromImage(menuItem.Image))
					{
						graphics.Clear(item.ItemColor);
					}
					menu.Items.Add(menuItem);
				}
			}
			var location = threeDotButton.Location;
			location.Offset(0, threeDotButton.Height);
			menu.Show(this, location);
		}

		/// <summary>
		/// Checking the tagged item takes the same sibling-unchecking and SelectedOption path as a
		/// click on it.
		/// </summary>
		private void MenuItem_Click(object sender, EventArgs e)
		{
			((sender as System.Windows.Forms.ToolStripItem).Tag as ClassSelectorItem).Checked = true;
		}

		private void RefreshSelection(ClassSelectorItem value)
		{
			panel.SuspendLayout();
			this.SuspendLayout();
			selectedOption = value;
			panel.ResumeLayout(true);
			this.ResumeLayout(true);
			Invalidate();
		}

		/// <summary>
		/// The panel contents are replaced by the given items in list order. The overflow button is
		/// added last so it flows after them, and then the code decides which items fit.
		/// </summary>
		private void SetPossibleOptions(List<ClassSelectorItem> value)
		{
			panel.SuspendLayout();
			this.SuspendLayout();
			panel.Controls.Clear();
			possibleOptions = value;
			possibleOptions.ForEach(option =>
			{
				panel.Controls.Add(CreateRadioButton(option));
			});
			panel.Controls.Add(threeDotButton);
			threeDotButton.Size = new Size(25.Rescale(), ButtonsSize.Height.Rescale());
			UpdateThreeDotsButton();
			panel.ResumeLayout(true);
			this.ResumeLayout(true);
		}

		/// <summary>
		/// The passed item itself is configured and returned, not a copy, so the caller's list and
		/// the panel hold the same instances.
		/// </summary>
		private ClassSelectorItem CreateRadioButton(ClassSelectorItem option)
		{
			ClassSelectorItem button = option;
			button.AutoSize = false;
			button.Location = new Point(0, 0);
			button.Name = option.ItemName + option.ItemColor.ToString();
			button.Size = ButtonsSize.Rescale();
			button.MinimumSize = new Size(2, 2);
			button.TabIndex = possibleOptions.IndexOf(option);
			button.TabStop = true;
			button.Padding = new Padding(0, 0, 0, 0);
			button.Dock = DockStyle.Top;
			button.Margin = new Padding(3, 2, 1, 1);
			button.CheckedChanged += Button_CheckedChanged;
			toolTip.SetToolTip(button, option.ItemName);
			return button;
		}

		/// <summary>
		/// The handler reacts only when an item becomes checked. The false notifications from
		/// unchecked siblings are ignored.
		/// </summary>
		private void Button_CheckedChanged(object sender, EventArgs e)
		{
			ClassSelectorItem btn = sender as ClassSelectorItem;
			if (btn == null)
			{
				return;
			}
			if (btn.Checked == true)
			{
				SelectedOption = btn;
			}
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			UpdateThreeDotsButton();
		}

		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);
			UpdateThreeDotsButton();
		}

		/// <summary>
		/// Each item takes its rescaled width plus the 3 + 1 of its left and right margins. An item
		/// stays visible while the running total fits in the panel width minus the overflow button
		/// and its own 4 pixels of margin. Example at a Rescale factor of 1, with 27-pixel items, a
		/// 200-pixel panel and a 25-pixel button: the limit is 171, five items use 155 and a sixth
		/// would reach 186, so every item from the sixth on is hidden. The button shows only when
		/// some item is hidden and the control is visible.
		/// </summary>
		private void UpdateThreeDotsButton()
		{
			int currentWidth = 0;
			bool threeDotButtonVisible = false;
			foreach (var item in panel.Controls.OfType<ClassSelectorItem>())
			{
				currentWidth += buttonSize.Width.Rescale() + 3 + 1;
				item.Visible = currentWidth <= panel.Width - threeDotButton.Width - 3 - 1;
				if (!item.Visible && Visible)
					threeDotButtonVisible = true;
			}
			threeDotButton.Visible = threeDotButtonVisible;
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
			toolTip?.Dispose();
		}
	}
}
