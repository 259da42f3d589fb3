/*
 * Dialog that shows a model's detail items grouped by category in a list view. The caller sets
 * Model and calls SetData before showing it. A third column for current values is added only when
 * at least one item has one, and AdjustColumnWidths splits the space between the columns again
 * whenever the list or the form is resized. The Save button writes the same grouping to a text
 * file.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace TallaRo.Data.Dialogs.DeepLearning
{
    /// <summary>
    /// Dialog that shows the properties of a given DL model file
    /// </summary>
    public class ModelDetailsView : Form, IModelDetailsView
    {
        /// <summary>
        /// Lower limit for the property column width; the designer code also uses it as the width
        /// of both buttons.
        /// </summary>
        private const int minWidth = 75;

        /// <summary>
        /// Half the list view width, recomputed on every form resize; the property column never
        /// grows past it.
        /// </summary>
        private int maxWidth;

        /// <summary>
        /// Running width of the property names measured in SetData, before it is clamped between
        /// minWidth and maxWidth.
        /// </summary>
        private int maxColumnWidth;

        #region Form Components

        private IContainer components;

        /// <summary>
        /// Tab control
        /// </summary>
        private TabControl tabControl1;
        private TabPage tabPageDetails;
        private Button buttonOK;
        private ListViewWithoutFlickering detailsListView;
        private ColumnHeader PropertyColumn;
        private ColumnHeader ValueColumn;
        private Button saveButton;

        #endregion

        /// <summary>
        /// Set to this instance in the constructor, so callers using the interface can reach the
        /// form itself.
        /// </summary>
        public Form Form { get; set; }
        /// <summary>
        /// Must be set before SetData, which reads its Items.
        /// </summary>
        public ModelDetailsData Model { get; set; }

        public ModelDetailsView()
        {
            InitializeComponent();

            Form = this;

            // Runs after InitializeComponent, so the translated texts replace the designer's fixed
            // strings.
            Retranslate();

            maxWidth = (int)(detailsListView.Width * 0.5);

            // The custom icon, when enabled, replaces the icon loaded from resources.
            if (DLSettings.Instance.UseCustomIcon) this.Icon = DLSettings.Instance.CustomIcon;
        }

        public void Retranslate()
        {
            Text = Translator.Tr("Model Properties");
            saveButton.Text = Translator.Tr("Save");

            tabPageDetails.Text = Translator.Tr("Details");

            PropertyColumn.Text = Translator.Tr("Property");
            ValueColumn.Text = Translator.Tr("Stored value");
        }

        /// <summary>
        /// Fills dialog window with the information included in model data
        /// </summary>
        public void SetData()
        {
            // Becomes true as soon as any item has a current value, which decides whether the
            // third column is added.
            bool isTrainable = false;

            // GroupBy keeps the groups in the order in which each category first appears in
            // Model.Items.
            foreach (var group in Model.Items.GroupBy(i => i.Category))
            {
                ListViewGroup lvgroup = new ListViewGroup(group.Key);
                detailsListView.Groups.Add(lvgroup);

                foreach (var item in group)
                {
                    ListViewItem lvi = new ListViewItem(item.Name, lvgroup);
                    //Calculating the width of the first column by its text
                    maxColumnWidth = Math.Max(TextRenderer.MeasureText(item.Name, Control.DefaultFont).Width, maxColumnWidth) + 1;

                    var subItem = new ListViewItem.ListViewSubItem(lvi, item.StoredValue);
                    lvi.SubItems.Add(subItem);

                    // Items without a current value get only two cells, which leaves the third
                    // column empty for them.
                    if (item.CurrentValue != null)
                    {
                        var sub2Item = new ListViewItem.ListViewSubItem(lvi, item.CurrentValue);
                        lvi.SubItems.Add(sub2Item);

                        if (!isTrainable) isTrainable = true;
                    }

                    detailsListView.Items.Add(lvi);
                }
            }

            detailsListView.Columns[0].Width = Math.Min(maxColumnWidth, maxWidth);

            if (isTrainable)
            {
                detailsListView.Columns.Add(Translator.Tr("Current value"));
                // -2 asks the list view to size the column to its header; AdjustColumnWidths below
                // then sets the final widths.
                detailsListView.Columns[2].Width = -2;
            }

            //Set width of columns
            AdjustColumnWidths();
        }

        /// <summary>
        /// Shows ModelDetailsView dialog
        /// </summary>
        /// <param name="owner"></param>
        /// <returns></returns>
        public System.Windows.Forms.DialogResult ShowDialog(IWin32Window owner)
        {
            return base.ShowDialog(owner);
        }

        /// <summary>
        /// Shows MessageBox dialog
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="title"></param>
        /// <param name="header"></param>
        /// <param name="message"></param>
        /// <param name="buttons"></param>
        /// <param name="icon"></param>
        /// <returns></returns>
        public DialogResult ShowMessageBox(IWin32Window owner, string title, string header, string message, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return ZENLEVIO.Forms.MessageBox.Show(owner, title, header, message, buttons, icon);
        }

        private void detailsListView_Resize(object sender, EventArgs e)
        {
            AdjustColumnWidths();
        }

        /// <summary>
        /// Example: with a list 560 wide, maxWidth is 280. A measured name width of 120 gives a
        /// property column of 120, leaving 560 - 120 - 21 = 419, which goes to the value column or
        /// is split 209 and 209 when there are three columns.
        /// </summary>
        private void AdjustColumnWidths()
        {
            PropertyColumn.Width = Math.Max(Math.Min(maxColumnWidth, maxWidth), minWidth);

            // Room reserved for the vertical scroll bar so the columns do not trigger a horizontal
            // one.
            const int scrollbarWidth = 21;
            int nonFirstColumnsWidth = detailsListView.Width - PropertyColumn.Width - scrollbarWidth;

            if (detailsListView.Columns.Count == 2)
            {
                ValueColumn.Width = nonFirstColumnsWidth;
            }
            else
            {
                ValueColumn.Width = nonFirstColumnsWidth / 2;
                detailsListView.Columns[2].Width = nonFirstColumnsWidth / 2;
            }
        }

        private void ModelDetailsView_Resize(object sender, EventArgs e)
        {
            maxWidth = (int)(detailsListView.Width * 0.5);
            AdjustColumnWidths();
        }

        private void saveButton_Click(object sender, EventArgs e)
        {
            using (var dialog = new SaveFileDialog())
            {
                dialog.Filter = Translator.Tr("Text Files") + "|*.txt";
                dialog.DefaultExt = "txt";
                dialog.AddExtension = true;

                // Cancelling the file dialog writes nothing.
                if (dialog.ShowDialog() != DialogResult.OK) return;

                var groups = Model.Items.GroupBy(i => i.Category);

                // Writes each category name and a blank line, then per item its name, the stored
                // value, the current value if present, and a blank line.
                using (StreamWriter writer = new StreamWriter(dialog.FileName))
                {
                    foreach (var group in groups)
                    {
                        writer.WriteLine(group.Key);
                        writer.WriteLine();
                        foreach (var item in group)
                        {
                            writer.WriteLine(item.Name);
                            writer.WriteLine("Stored: " + item.StoredValue);
                            if (item.CurrentValue != null) writer.WriteLine("Current: " + item.CurrentValue);
                            writer.WriteLine();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Disposes designer components before the base form releases its own resources.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ModelDetailsView));
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPageDetails = new System.Windows.Forms.TabPage();
            this.detailsListView = new ListViewWithoutFlickering();
            this.PropertyColumn = new System.Windows.Forms.ColumnHeader();
            this.ValueColumn = new System.Windows.Forms.ColumnHeader();
            this.buttonOK = new System.Windows.Forms.Button();
            this.saveButton = new System.Windows.Forms.Button();
            this.tabControl1.SuspendLayout();
            this.tabPageDetails.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl1
            // 
            this.tabControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControl1.Controls.Add(this.tabPageDetails);
            this.tabControl1.Location = new System.Drawing.Point(12, 12);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(566, 569);
            this.tabControl1.TabIndex = 0;
            // 
            // tabPageDetails
            // 
            this.tabPageDetails.Controls.Add(this.detailsListView);
            this.tabPageDetails.Location = new System.Drawing.Point(4, 22);
            this.tabPageDetails.Name = "tabPageDetails";
            this.tabPageDetails.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageDetails.Size = new System.Drawing.Size(558, 543);
            this.tabPageDetails.TabIndex = 0;
            this.tabPageDetails.Text = "Details";
            this.tabPageDetails.UseVisualStyleBackColor = true;
            // 
            // detailsListView
            // 
            this.detailsListView.Columns.AddRange(new ColumnHeader[] {
            this.PropertyColumn,
            this.ValueColumn});
            this.detailsListView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.detailsListView.FullRowSelect = true;
            this.detailsListView.Location = new System.Drawing.Point(3, 3);
            this.detailsListView.MultiSelect = false;
            this.detailsListView.Name = "detailsListView";
            this.detailsListView.Size = new System.Drawing.Size(452, 337);
            this.detailsListView.TabIndex = 0;
            this.detailsListView.UseCompatibleStateImageBehavior = false;
            this.detailsListView.View = System.Windows.Forms.View.Details;
            this.detailsListView.Resize += new System.EventHandler(this.detailsListView_Resize);
            // 
            // PropertyColumn
            // 
            this.PropertyColumn.Text = "Property";
            // 
            // ValueColumn
            // 
            this.ValueColumn.Text = "Value";
            this.ValueColumn.Width = 100;
            // 
            // buttonOK
            // 
            this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonOK.Location = new System.Drawing.Point(503, 587);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(minWidth, 23);
            this.buttonOK.TabIndex = 1;
            this.buttonOK.Text = "OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            // 
            // saveButton
            // 
            this.saveButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.saveButton.Location = new System.Drawing.Point(12, 587);
            this.saveButton.Name = "saveButton";
            this.saveButton.Size = new System.Drawing.Size(minWidth, 23);
            this.saveButton.TabIndex = 2;
            this.saveButton.Text = "Save";
            this.saveButton.UseVisualStyleBackColor = true;
            this.saveButton.Click += new System.EventHandler(this.saveButton_Click);
            // 
            // ModelDetailsView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonOK;
            this.ClientSize = new System.Drawing.Size(590, 622);
            this.Controls.Add(this.saveButton);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.tabControl1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(500, 432);
            this.Name = "ModelDetailsView";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "ModelProperties";
            this.Resize += new System.EventHandler(this.ModelDetailsView_Resize);
            this.tabControl1.ResumeLayout(false);
            this.tabPageDetails.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// ListViews will flicker with any redraw operation. This issue is resolved in vista with 
        /// double buffering but it still persists in XP. This class fixes this issue by filtering 
        /// out the WM_ERASEBKGND message.
        /// Source: http://www.codeproject.com/KB/vb/listview_flicker.aspx
        /// </summary>
        private class ListViewWithoutFlickering : ListView
        {
            /// <summary>
            /// List view that paints through a double buffer to reduce flicker when it redraws.
            /// </summary>
            public ListViewWithoutFlickering()
                : base()
            {
                SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint, true);
                DoubleBuffered = true;

                // Without this style, OnNotifyMessage below would not be called.
                SetStyle(ControlStyles.EnableNotifyMessage, true);
            }

            protected override void OnNotifyMessage(Message m)
            {
                //Filter out the WM_ERASEBKGND message
                if (m.Msg != 0x14)
                {
                    // All other messages go through the normal handling.
                    base.OnNotifyMessage(m);
                }
            }
        }
        #endregion
    }
}
