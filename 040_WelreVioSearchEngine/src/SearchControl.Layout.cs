/*
 * Builds the control tree: a one-column table with the auto-sized results menu on top and a
 * filling content panel below, which holds the results list and the open-search link label, both
 * docked to fill.
 */
using TallaRo.Controls;
using WelreVio.Controls;

namespace WelreVio.SearchEngine
{
  using System.Windows.Forms;
  using System.Drawing;

  public partial class SearchControl 
  {
    private System.ComponentModel.IContainer components = null;
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private Panel contentPanel;
    private ResultsList resultsPanel;
    private WelreVio.Controls.LinkLabel openSearchLinkLabel;
    private TableLayoutPanel layoutPanel;
    private ResultsMenu resultsMenu;
    private SearchForm searchForm;

    private void InitializeComponent(ISearchPresenter presenter)
    {
      this.layoutPanel = new System.Windows.Forms.TableLayoutPanel();
      this.resultsMenu = new ResultsMenu(presenter);
      this.openSearchLinkLabel = new WelreVio.Controls.LinkLabel();
      this.contentPanel = new System.Windows.Forms.Panel();
      this.resultsPanel = new ResultsList(presenter);
      this.layoutPanel.SuspendLayout();
      this.SuspendLayout();

      this.layoutPanel.ColumnCount = 1;
      this.layoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
      this.layoutPanel.Controls.Add(this.resultsMenu, 0, 0);
      this.layoutPanel.Controls.Add(this.contentPanel, 0, 1);
      this.layoutPanel.Dock = DockStyle.Fill;
      this.layoutPanel.Location = new Point(0, 0);
      this.layoutPanel.Name = "layoutPanel";
      this.layoutPanel.RowCount = 2;
      this.layoutPanel.RowStyles.Add(new RowStyle(SizeType.AutoSize));
      this.layoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
      this.layoutPanel.Size = new Size(609, 202);

      this.contentPanel.Controls.Add(resultsPanel);
      this.contentPanel.Controls.Add(this.openSearchLinkLabel);
      this.contentPanel.Name = "contentPanel";
      this.contentPanel.Dock = DockStyle.Fill;
      this.contentPanel.Margin = new Padding(0);
      this.contentPanel.TabIndex = 0;

      this.resultsMenu.Dock = DockStyle.Fill;
      this.resultsMenu.Location = new Point(0, 0);
      this.resultsMenu.Name = "resultsMenu";
      this.resultsMenu.Margin = new Padding(0);
      this.resultsMenu.Size = new Size(603, 61);
      this.resultsMenu.AutoSize = true;
      this.resultsMenu.TabIndex = 1;

      this.resultsPanel.Location = new Point(0, 0);
      this.resultsPanel.Name = "resultsPanel";
      this.resultsPanel.Dock = DockStyle.Fill;
      this.resultsPanel.Margin = new Padding(0);
      this.resultsPanel.TabIndex = 0;

      this.openSearchLinkLabel.AutoSize = false;
      this.openSearchLinkLabel.Dock = DockStyle.Fill;
      this.openSearchLinkLabel.Text = "Open Search window...";
      this.openSearchLinkLabel.Location = new Point(0, 0);
      this.openSearchLinkLabel.Name = "openSearchLinkLabel";
      this.openSearchLinkLabel.Size = new Size(603, 61);
      this.openSearchLinkLabel.TabIndex = 0;
      this.openSearchLinkLabel.TabStop = true;
      this.openSearchLinkLabel.TextAlign = ContentAlignment.MiddleCenter;
      this.openSearchLinkLabel.LinkBehavior = LinkBehavior.HoverUnderline;
      this.openSearchLinkLabel.ActiveLinkColor = SystemColors.GrayText;
      this.openSearchLinkLabel.Click += OpenSearchLinkLabel_Click;

        this.AutoScaleDimensions = new SizeF(6F, 13F);
      this.AutoScaleMode = AutoScaleMode.Font;
      this.Controls.Add(layoutPanel);
      this.Name = "ResultsView";
      this.layoutPanel.ResumeLayout(false);
      this.ResumeLayout(false);
    }
  }
}
