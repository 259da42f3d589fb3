/*
 * A paging bar for array values, with first, previous, next and last buttons, a numeric text box
 * and an "Array size" label. Every way of navigating sets CurrentPage: button clicks, arrow and
 * paging keys, and pressing Enter in or leaving the text box. The CurrentPage setter clamps the
 * value, rewrites the text box and raises IndexChanged only when the page really changes.
 * CurrentPage stays -1 until Count is above zero, and lowering Count pulls the page back into
 * range. Texts go through Translator, and Retranslate refreshes them.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using WelreVio.Data.Properties;
using TallaRo.Controls;
using ZENLEVIO.Common;
using System.ComponentModel.Design.Serialization;

namespace WelreVio.Controls
{
	/// <summary>
	/// Handle for moving between pages of array values selection.
	/// </summary>
	public class ArrayHandlingMenu : Control, ITranslatableControl
	{
		public event EventHandler IndexChanged;
		private int currentPage = -1;
		private int count = 0;
		[Browsable(true)]
		[Category("Navigation")]
		[DefaultValue(-1)]
		public int CurrentPage {
			get { return currentPage; }
			set {
				// The value is clamped to the range 0 to Count-1. When Count is 0 this gives -1,
				// not 0.
				value = Math.Min(count - 1, Math.Max(0, value));
				if (currentPage != value) {
					currentPage = value;
					UpdateTextValue();
					if (IndexChanged != null) {
						IndexChanged(this, new EventArgs());
					}
				}
			}
		}
		[Browsable(true)]
		[Category("Navigation")]
		[DefaultValue(0)]
		public int Count {
			get { return count; }
			set {
				value = Math.Max(0, value);
				if (count != value) {
					count = value;
					// When Count shrinks, say from 10 to 4 with page 7, the page becomes 3 and
					// IndexChanged fires. With Count 0 it becomes -1.
					if (CurrentPage >= count)
						CurrentPage = count - 1;
					UpdateCountTextValue();
					UpdateTextValue();
				}
			}
		}

		/// <summary>
		/// This hides the base property, so code holding a plain Control reference sets
		/// base.Enabled directly. On enabling, the tool strip gets focus before the control is
		/// enabled.
		/// </summary>
		public new bool Enabled {
			get { return base.Enabled; }
			set {
				if (base.Enabled != value) {
					if (value)
						toolStrip1.Focus();
					base.Enabled = value;
				}
			}
		}
		
		#region System Components
		private ToolStrip toolStrip1;
		private ToolStripButton toolStripFirstPageButton;
		private ToolStripButton toolStripPreviousPageButton;
		private ToolStripTextBox toolStripTextBox1;
		private ToolStripLabel toolStripLabel1;
		private ToolStripButton toolStripNextPageButton;
		private ToolStripButton toolStripLastPageButton;
		#endregion
		/// <summary>
		/// The label and text box are filled right after registration, so a new control shows size
		/// 0 and an empty box, because the page is -1.
		/// </summary>
		public ArrayHandlingMenu() {
			InitializeComponent();
			Translator.RegisterTranslation(this);
			UpdateCountTextValue();
			UpdateTextValue();
		}

		private void InitializeComponent() {
			this.toolStrip1 = new ToolStrip();
			this.toolStripFirstPageButton = new System.Windows.Forms.ToolStripButton();
			this.toolStripPreviousPageButton = new System.Windows.Forms.ToolStripButton();
			this.toolStripTextBox1 = new System.Windows.Forms.ToolStripTextBox();
			this.toolStripLabel1 = new System.Windows.Forms.ToolStripLabel();
			this.toolStripNextPageButton = new System.Windows.Forms.ToolStripButton();
			this.toolStripLastPageButton = new System.Windows.Forms.ToolStripButton();
			this.toolStrip1.SuspendLayout();
			this.SuspendLayout();
			// 
			// toolStrip1
			// 
			this.toolStrip1.Dock = System.Windows.Forms.DockStyle.None;
			this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.toolStrip1.ImageScalingSize = new System.Drawing.Size((int)(16F * HighDPIHelper.RelativeDPI), (int)(16F * HighDPIHelper.RelativeDPI));
			this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[]
            {this.toolStripFirstPageButton,
            this.toolStripPreviousPageButton,
            this.toolStripTextBox1,
            this.toolStripNextPageButton,
            this.toolStripLastPageButton,
            this.toolStripLabel1});
			this.toolStrip1.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.Flow;
			this.toolStrip1.Location = new System.Drawing.Point(0, 0);
			this.toolStrip1.Name = "toolStrip1";
			this.toolStrip1.Padding = new System.Windows.Forms.Padding(0);
			this.toolStrip1.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.toolStrip1.Size = new System.Drawing.Size(244, 23);
			this.toolStrip1.Stretch = true;
			this.toolStrip1.TabIndex = 0;
			this.toolStrip1.Text = "toolStrip1";
			this.toolStrip1.MouseClick += new System.Windows.Forms.MouseEventHandler(this.toolStrip1_MouseClick);
			// 
			// toolStripFirstPageButton
			// 
			this.toolStripFirstPageButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolStripFirstPageButton.Image = global::WelreVio.Data.Properties.Resources.first_16;
			this.toolStripFirstPageButton.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripFirstPageButton.Name = "toolStripFirstPageButton";
			this.toolStripFirstPageButton.Size = new System.Drawing.Size(23, 20);
			this.toolStripFirstPageButton.Text = "First Page";
			this.toolStripFirstPageButton.ToolTipText = "First Page";
			this.toolStripFirstPageButton.Click += new System.EventHandler(this.toolStripFirstPageButton_Click);
			// 
			// toolStripPreviousPageButton
			// 
			this.toolStripPreviousPageButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolStripPreviousPageButton.Image = global::WelreVio.Data.Properties.Resources.prev_16;
			this.toolStripPreviousPageButton.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripPreviousPageButton.Name = "toolStripPreviousPageButton";
			this.toolStripPreviousPageButton.Size = new System.Drawing.Size(23, 20);
			this.toolStripPreviousPageButton.Text = "Previous Page";
			this.toolStripPreviousPageButton.Click += new System.EventHandler(this.toolStripPreviousPageButton_Click);
			// 
			// toolStripTextBox1
			// 
			this.toolStripTextBox1.MaxLength = 5;
			this.toolStripTextBox1.Name = "toolStripTextBox1";
			this.toolStripTextBox1.Size = new System.Drawing.Size(50, 21);
			this.toolStripTextBox1.TextBoxTextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.toolStripTextBox1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.toolStripTextBox1_KeyDown);
			this.toolStripTextBox1.Leave += new System.EventHandler(this.toolStripTextBox1_Leave);
			this.toolStripTextBox1.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.toolStripTextBox1_KeyPress);
			// 
			// toolStripLabel1
			// 
			this.toolStripLabel1.Font = new System.Drawing.Font("Tahoma", 8.25F);
			this.toolStripLabel1.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.toolStripLabel1.Margin = new System.Windows.Forms.Padding(0, 3, 0, 2);
			this.toolStripLabel1.Name = "toolStripLabel1";
			this.toolStripLabel1.Size = new System.Drawing.Size(69, 13);
			this.toolStripLabel1.Text = "Array size: N";
			// 
			// toolStripNextPageButton
			// 
			this.toolStripNextPageButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolStripNextPageButton.Image = global::WelreVio.Data.Properties.Resources.next_16;
			this.toolStripNextPageButton.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripNextPageButton.Name = "toolStripNextPageButton";
			this.toolStripNextPageButton.Size = new System.Drawing.Size(23, 20);
			this.toolStripNextPageButton.Text = "Next Page";
			this.toolStripNextPageButton.Click += new System.EventHandler(this.toolStripNextPageButton_Click);
			// 
			// toolStripLastPageButton
			// 
			this.toolStripLastPageButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolStripLastPageButton.Image = global::WelreVio.Data.Properties.Resources.last_16;
			this.toolStripLastPageButton.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripLastPageButton.Name = "toolStripLastPageButton";
			this.toolStripLastPageButton.Size = new System.Drawing.Size(23, 20);
			this.toolStripLastPageButton.Text = "Last Page";
			this.toolStripLastPageButton.Click += new System.EventHandler(this.toolStripLastPageButton_Click);
			// 
			// ArrayHandlingMenu
			// 
			this.SetAutoSizeMode(AutoSizeMode.GrowAndShrink);
			this.Controls.Add(this.toolStrip1);
			this.Cursor = System.Windows.Forms.Cursors.Arrow;
			this.Name = "ArrayHandlingMenu";
			this.Size = new System.Drawing.Size(360, 24);
			this.Resize += new System.EventHandler(this.ArrayHandlingMenu_Resize);
			this.toolStrip1.ResumeLayout(false);
			this.toolStrip1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#region Tool strip message handling
		private void toolStripFirstPageButton_Click(object sender, EventArgs e) {
			CurrentPage = 0;
		}

		private void toolStripPreviousPageButton_Click(object sender, EventArgs e) {
			// From page 0 this asks for -1. The setter clamps it back to 0, so nothing changes and
			// no event fires.
			CurrentPage--;
		}

		private void toolStripNextPageButton_Click(object sender, EventArgs e) {
			CurrentPage++;
		}

		private void toolStripLastPageButton_Click(object sender, EventArgs e) {
			CurrentPage = Count - 1;
		}

		/// <summary>
		/// Left and Right stay with the text box for moving the caret. Every other key except Enter
		/// goes to HandleKey, so Up, Down, Home and End navigate even while the user is typing.
		/// </summary>
		private void toolStripTextBox1_KeyDown(object sender, KeyEventArgs e) {
			if (e.KeyCode == Keys.Return) {
				AcceptTextValue();
			} else if (e.KeyCode != Keys.Left && e.KeyCode != Keys.Right) {
				HandleKey(e);
			}
		}

		/// <summary>
		/// While enabled, only digits and control characters reach the box, so a minus sign cannot
		/// be typed. Enter is always swallowed.
		/// </summary>
		private void toolStripTextBox1_KeyPress(object sender, KeyPressEventArgs e) {
			//prevent "Enter" beeping
			e.Handled = (e.KeyChar == '\r') || (Enabled && !(char.IsDigit(e.KeyChar) || char.IsControl(e.KeyChar)));
		}

		private void toolStripTextBox1_Leave(object sender, EventArgs e) {
			AcceptTextValue();
		}
		#endregion
		#region Updating
		private void UpdateCountTextValue() {
			toolStripLabel1.Text = string.Format(Translator.Tr("Array size: {0}"), count >= 0 ? count.ToString() : "-");
		}

		private void UpdateTextValue() {
			if (currentPage >= 0 && currentPage < count) {
				toolStripTextBox1.Text = Convert.ToString(currentPage);
			} else {
				toolStripTextBox1.Text = string.Empty;
			}
		}

		private void AcceptTextValue() {
			int newIndex;
			// Text that does not parse, such as an empty box, is replaced by the current page. A
			// parsed number is clamped: with Count 20 and page 3, typing 99999 moves to page 19.
			if (int.TryParse(toolStripTextBox1.Text, out newIndex)) {
				CurrentPage = newIndex;
			} else {
				UpdateTextValue();
			}
		}

		private void ArrayHandlingMenu_Resize(object sender, EventArgs e) {
			// This centres the strip by padding both sides with half the spare width. The current
			// left padding is added back because the strip's width already includes it. Example:
			// width 360, strip 244 and padding 0 give 58 on each side.
			int padding = (Width - toolStrip1.Width) / 2 + toolStrip1.Padding.Left;
			toolStrip1.Padding = new Padding(padding, 0, padding, 0);
		}
		#endregion
		#region Keys handling

		protected override void OnKeyDown(KeyEventArgs e) {
			HandleKey(e);
		}

		private void HandleKey(KeyEventArgs e) {
			switch (e.KeyCode) {
			case Keys.Left:
			case Keys.Down:
				CurrentPage--;
				break;
			case Keys.Up:
			case Keys.Right:
				CurrentPage++;
				break;
			// Keys.Next (Page Down) goes back 10 pages and Keys.Prior (Page Up) goes forward 10,
			// the same direction as Up moving to the next page.
			case Keys.Next:
				CurrentPage -= 10;
				break;
			case Keys.Prior:
				CurrentPage += 10;
				break;
			case Keys.Home:
				CurrentPage = 0;
				break;
			case Keys.End:
				CurrentPage = Count - 1;
				break;
			}
		}

		#endregion

		/// <summary>
		/// A click on the strip focuses the control itself, so OnKeyDown then receives the
		/// navigation keys.
		/// </summary>
		private void toolStrip1_MouseClick(object sender, MouseEventArgs e) {
			Focus();
		}

		protected override void WndProc(ref Message m) {
			if (m.Msg == 0x87) {// WM_GETDLGCODE
				m.Result = new IntPtr(4); //DLGC_WANTALLKEYS
			} else {
				base.WndProc(ref m);
			}
		}
		
		#region ITranslatableControl Members

		/// <summary>
		/// This refreshes the button texts and the size label. The page box holds only digits and
		/// needs no translation.
		/// </summary>
		public void Retranslate() {
			toolStripFirstPageButton.ToolTipText = Translator.Tr("First Element");
			toolStripPreviousPageButton.Text = Translator.Tr("Previous Element");
			toolStripNextPageButton.Text = Translator.Tr("Next Element");
			toolStripLastPageButton.Text = Translator.Tr("Last Element");
			UpdateCountTextValue();
		}
		#endregion
	}
}
