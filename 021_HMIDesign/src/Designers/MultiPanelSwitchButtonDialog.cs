/*
 * Shows a modal dialog listing every MultiPanelPage in the button's design container and writes
 * the chosen page to the button's TargetPage. The constructor fills and sorts the combo box and
 * preselects the current target. OK is enabled only while a page is selected; it sets the property
 * through its PropertyDescriptor rather than directly, so the change goes through the designer's
 * property handling, then closes.
 */
namespace HMI.Design.Designers
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel.Design;
	using System.Drawing;
	using System.Windows.Forms;

	using ZENLEVIO.Common;

	using HMI.Controls;
	using Label = System.Windows.Forms.Label;
	using ComboBox = System.Windows.Forms.ComboBox;

	class MultiPanelSwitchButtonDialog: Form
	{
		private MultiPanelSwitchButton button;

		private System.ComponentModel.IContainer components = null;
		private Label lbPage;
		private ComboBox comboPages;
		private Button btCancel;
		private Button btOk;
		private GroupBox groupBox;

		/// <summary>
		/// Wraps a page so the combo box displays its Name.
		/// </summary>
		private class PageItem
		{
			public readonly MultiPanelPage Page;

			public PageItem(MultiPanelPage page)
			{
				this.Page = page;
			}

			public override string ToString()
			{
				return Page.Name;
			}
		}

		/// <summary>
		/// Pages without a parent come first, ordered by name; siblings follow their order in the
		/// parent's Controls; pages under different parents are ordered by parent name.
		/// </summary>
		private class PagesSorter: IComparer<MultiPanelPage>
		{
			public int Compare(MultiPanelPage x, MultiPanelPage y)
			{
				if(x.Parent == null || y.Parent == null)
				{
					if(x.Parent == null && y.Parent == null)
					{
						return string.Compare(x.Name, y.Name);
					}
					else if(x.Parent == null)
						return -1;
					else
						return 1;
				}

				if(x.Parent == y.Parent)
				{
					int x_index = x.Parent.Controls.IndexOf(x);
					int y_index = y.Parent.Controls.IndexOf(y);

					if(x_index < y_index) return -1;
					else if(x_index == y_index) return 0;
					else return 1;
				}
				else
				{
					return string.Compare(x.Parent.Name, y.Parent.Name);
				}
			}
		}

		public MultiPanelSwitchButtonDialog(MultiPanelSwitchButton button)
		{
			InitializeComponent();

			lbPage.Text = Translator.Tr("Page:");
			btOk.Text = Translator.Tr("Ok");
			btCancel.Text = Translator.Tr("Cancel");

			// The label is AutoSize, so translation can widen it; the combo starts 4 pixels to its
			// right and keeps its right edge. If the label ends at 40, the combo spans 44 to 286,
			// 242 wide.
			int shift = lbPage.Right + 4;
			comboPages.Bounds = new Rectangle(
				shift, comboPages.Top,
				comboPages.Right - shift, comboPages.Height);

			this.button = button;

			// An unsited button has no designer host, so the list stays empty and OK stays
			// disabled.
			if(button.Site != null)
			{
				IDesignerHost host = (IDesignerHost)button.Site.GetService(typeof(IDesignerHost));

				comboPages.BeginUpdate();

				comboPages.Items.Clear();
				int item_index = -1;

				List<MultiPanelPage> pages = new List<MultiPanelPage>();
				foreach(object obj in host.Container.Components)
				{
					MultiPanelPage page = obj as MultiPanelPage;
					if(page != null)
					{
						pages.Add(page);
					}
				}
				pages.Sort(new PagesSorter());

				foreach(MultiPanelPage page in pages)
				{
					int idx = comboPages.Items.Add(new PageItem(page));

					if(button.TargetPage == page)
						item_index = idx;
				}

				comboPages.EndUpdate();

				if(item_index >= 0)
				{
					comboPages.SelectedIndex = item_index;
				}
			}

			UpdateButtons();
		}

		private void comboPages_SelectedIndexChanged(object sender, EventArgs e)
		{
			UpdateButtons();
		}

		private void UpdateButtons()
		{
			btOk.Enabled =
				comboPages.SelectedIndex >= 0;
		}

		private void btOk_Click(object sender, EventArgs e)
		{
			if(this.button == null || this.button.Site == null)
				return;

			PageItem selected_page = comboPages.SelectedItem as PageItem;

			if(selected_page == null || selected_page.Page == null)
				return;

			// Skips the assignment when the selected page is already the target.
			if(this.button.TargetPage != selected_page.Page)
			{
				System.ComponentModel.TypeDescriptor.GetProperties(this.button)["TargetPage"].SetValue(
					this.button, selected_page.Page);
			}

			this.Close();
		}

		protected override void Dispose(bool disposing)
		{
			if(disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Placeholder texts such as # are replaced with translations in the constructor.
		/// </summary>
		private void InitializeComponent()
		{
			this.lbPage = new Label();
			this.comboPages = new ComboBox();
			this.btCancel = new Button();
			this.btOk = new Button();
			this.groupBox = new GroupBox();
			this.groupBox.SuspendLayout();
			this.SuspendLayout();
			//
			// lbPage
			//
			this.lbPage.AutoSize = true;
			this.lbPage.Location = new Point(10, 26);
			this.lbPage.Margin = new Padding(2, 0, 2, 0);
			this.lbPage.Name = "lbPage";
			this.lbPage.Size = new Size(17, 13);
			this.lbPage.TabIndex = 2;
			this.lbPage.Text = "#:";
			//
			// comboPages
			//
			this.comboPages.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.comboPages.DropDownStyle = ComboBoxStyle.DropDownList;
			this.comboPages.FormattingEnabled = true;
			this.comboPages.Location = new Point(31, 23);
			this.comboPages.Margin = new Padding(2);
			this.comboPages.Name = "comboPages";
			this.comboPages.Size = new Size(255, 21);
			this.comboPages.TabIndex = 3;
			this.comboPages.SelectedIndexChanged += new EventHandler(this.comboPages_SelectedIndexChanged);
			//
			// btCancel
			//
			this.btCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.btCancel.DialogResult = DialogResult.Cancel;
			this.btCancel.Location = new Point(213, 78);
			this.btCancel.Margin = new Padding(2);
			this.btCancel.Name = "btCancel";
			this.btCancel.Size = new Size(90, 23);
			this.btCancel.TabIndex = 2;
			this.btCancel.Text = "#";
			this.btCancel.UseVisualStyleBackColor = true;
			//
			// btOk
			//
			this.btOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.btOk.Location = new Point(119, 78);
			this.btOk.Margin = new Padding(2);
			this.btOk.Name = "btOk";
			this.btOk.Size = new Size(90, 23);
			this.btOk.TabIndex = 1;
			this.btOk.Text = "#";
			this.btOk.UseVisualStyleBackColor = true;
			this.btOk.Click += new EventHandler(this.btOk_Click);
			//
			// groupBox
			//
			this.groupBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.groupBox.Controls.Add(this.lbPage);
			this.groupBox.Controls.Add(this.comboPages);
			this.groupBox.Location = new Point(11, 11);
			this.groupBox.Margin = new Padding(2);
			this.groupBox.Name = "groupBox";
			this.groupBox.Padding = new Padding(2);
			this.groupBox.Size = new Size(292, 60);
			this.groupBox.TabIndex = 0;
			this.groupBox.TabStop = false;
			//
			// MultiPanelSwitchButtonDialog
			//
			this.AcceptButton = this.btOk;
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.CancelButton = this.btCancel;
			this.ClientSize = new Size(314, 112);
			this.Controls.Add(this.groupBox);
			this.Controls.Add(this.btOk);
			this.Controls.Add(this.btCancel);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.Margin = new Padding(2);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new Size(180, 140);
			this.Name = "MultiPanelSwitchButtonDialog";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "SwitchButton";
			this.groupBox.ResumeLayout(false);
			this.groupBox.PerformLayout();
			this.ResumeLayout(false);
		}
	}
}
