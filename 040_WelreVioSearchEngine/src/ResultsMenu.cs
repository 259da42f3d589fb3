/*
 * Lays out a one-row bar with previous and next buttons, a strip of eight category toggle buttons,
 * and a search box with a clear button, and forwards what the user picks to an ISearchPresenter.
 * Each toggle click, text edit or clear reads the current state into a new FiltersParameters and
 * passes it to FilterResults. The presenter's ItemsChanged event drives the enabled state of the
 * navigation buttons. The strip drops button captions when it is too narrow to show them.
 */
using TallaRo.Controls;
using WelreVio.SearchEngine.Properties;
using ZENLEVIO.Common;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace WelreVio.SearchEngine
{
	using Resources = WelreVio.SearchEngine.Properties.Resources;
  internal class ResultsMenu : UserControl, ITranslatableControl
  {
    /// <summary>
    /// The getter builds a new snapshot from the eight toggles and the search text on every read.
    /// The setter writes the same values back into the controls.
    /// </summary>
    public FiltersParameters FiltersParameters
    {
      get
      {
        return new FiltersParameters
        {
          Filters = filtersBtn.CheckState == CheckState.Checked,
          Macros = macrosBtn.CheckState == CheckState.Checked,
          QueueParameters = queueParamBtn.CheckState == CheckState.Checked,
          GlobalParameters = globalParamBtn.CheckState == CheckState.Checked,
          Ports = portsBtn.CheckState == CheckState.Checked,
          UserTypes = userTypesBtn.CheckState == CheckState.Checked,
          Labeledobjs = labeledObjectsBtn.CheckState == CheckState.Checked,
          Registers = registersBtn.CheckState == CheckState.Checked,
          Phrase = searchBox.Text,
        };
      }
      // Setting CheckState from code raises no Click, so the toggles here do not filter. Assigning
      // Text raises TextChanged, and so PerformFilter, only when Phrase differs from the current
      // text.
      set
      {
        filtersBtn.CheckState = value.Filters ? CheckState.Checked
                                              : CheckState.Unchecked;
        macrosBtn.CheckState = value.Macros ? CheckState.Checked
                                            : CheckState.Unchecked;
        queueParamBtn.CheckState = value.QueueParameters ? CheckState.Checked
                                                         : CheckState.Unchecked;
        globalParamBtn.CheckState = value.GlobalParameters ? CheckState.Checked
                                                           : CheckState.Unchecked;
        portsBtn.CheckState = value.Ports ? CheckState.Checked
                                          : CheckState.Unchecked;
        userTypesBtn.CheckState = value.UserTypes ? CheckState.Checked
                                                  : CheckState.Unchecked;
        registersBtn.CheckState = value.Registers ? CheckState.Checked
                                                  : CheckState.Unchecked;
        labeledObjectsBtn.CheckState = value.Labeledobjs ? CheckState.Checked
                                                         : CheckState.Unchecked;
        searchBox.Text = value.Phrase;
      }
    }

    private readonly ISearchPresenter presenter;

    /// <summary>
    /// Width below which ToolStrip_Layout hides the button captions. If the buttons keep the sizes
    /// given in InitializeComponent, the widths sum to 639, so the threshold is 749.
    /// </summary>
    private readonly int allToolStripButtonsWidth;

    public ResultsMenu(ISearchPresenter presenter)
    {
      InitializeComponent();
      // Clears every toggle before the images, the presenter and the width threshold are set up.
      this.FiltersParameters = new FiltersParameters();
      previousBtn.Image = HighDPIHelper.ScaleImage(Resources.arrow_previous);
      nextBtn.Image = HighDPIHelper.ScaleImage(Resources.arrow_next);
      cancelBtn.Image = HighDPIHelper.ScaleImage(Resources.cancel);
      searchBox.Text = string.Empty;
      cancelBtn.Enabled = false;
      nextBtn.Enabled = false;
      previousBtn.Enabled = false;
      this.presenter = presenter;
      // The navigation buttons start disabled and are enabled only from this event.
      presenter.ItemsChanged += OnItemsChanged;
      allToolStripButtonsWidth = 110 +
                                 labeledObjectsBtn.Width +
                                 globalParamBtn.Width +
                                 queueParamBtn.Width +
                                 userTypesBtn.Width +
                                 registersBtn.Width +
                                 filtersBtn.Width +
                                 macrosBtn.Width +
                                 portsBtn.Width;
      Translator.RegisterTranslation(this);
    }

    /// <summary>
    /// Stepping needs somewhere to move, so next and previous are enabled together only when there
    /// are two or more items. With zero or one item both stay disabled.
    /// </summary>
    private void OnItemsChanged()
    {
      nextBtn.Enabled = previousBtn.Enabled = presenter.Items.Count > 1;
    }

    /// <summary>
    /// False asks the presenter for the previous item; NextBtn_Click passes true for the next one.
    /// </summary>
    private void PreviousBtn_Click(object sender, EventArgs e)
    {
      presenter.ChangeSelection(false);
    }

    private void NextBtn_Click(object sender, EventArgs e)
    {
      presenter.ChangeSelection(true);
    }

    private void SearchBox_TextChanged(object sender, EventArgs e)
    {
      PerformFilter();
    }

    /// <summary>
    /// Shared by all eight toggles. CheckOnClick has already flipped the clicked button, so the
    /// snapshot below sees its new state.
    /// </summary>
    private void FilterBtn_Click(object sender, EventArgs e)
    {
      PerformFilter();
    }

    private void CancelBtn_Click(object sender, EventArgs e)
    {
      // Clearing a non-empty box also raises TextChanged, which filters once before the explicit
      // call below.
      ResetSearchText();
      PerformFilter();
    }

    private void PerformFilter()
    {
      // Clear is only offered while there is text to remove.
      cancelBtn.Enabled = !String.IsNullOrEmpty(searchBox.Text);
      presenter.FilterResults(FiltersParameters);
    }

    /// <summary>
    /// The toolStrip sits in the 100 percent column, so its width follows the control's width. At
    /// the designed 531 pixels, which is under 749, every item shows only its image.
    /// </summary>
    private void ToolStrip_Layout(object sender, LayoutEventArgs e)
    {
      foreach (var item in toolStrip.Items)
      {
        ((ToolStripItem)item).DisplayStyle = toolStrip.Width < allToolStripButtonsWidth ? ToolStripItemDisplayStyle.Image
                                                                                        : ToolStripItemDisplayStyle.ImageAndText;
      }
    }

    /// <summary>
    /// Also reached by CancelBtn_Click.
    /// </summary>
    public void ResetSearchText()
    {
      searchBox.Text = string.Empty;
    }

    /// <summary>
    /// Captions and tooltips are reset from the untranslated source strings through Translator.Tr,
    /// for the registration made in the constructor.
    /// </summary>
    public void Retranslate()
    {
      toolTip.SetToolTip(nextBtn, Translator.Tr("Next"));
      toolTip.SetToolTip(previousBtn, Translator.Tr("Previous"));
      toolTip.SetToolTip(cancelBtn, Translator.Tr("Clear"));
      filtersBtn.Text = Translator.Tr("Filter Instances");
      macrosBtn.Text = Translator.Tr("Macrofilters");
      globalParamBtn.Text = Translator.Tr("Global Parameters");
      queueParamBtn.Text = Translator.Tr("Queues");
      portsBtn.Text = Translator.Tr("Ports");
      userTypesBtn.Text = Translator.Tr("User Types");
      registersBtn.Text = Translator.Tr("Registers");
      labeledObjectsBtn.Text = Translator.Tr("Labels");
      searchInResultsLabel.Text = Translator.Tr("Search in results:");
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }

      // These images come from HighDPIHelper.ScaleImage in the constructor, so they are released
      // here with the control.
      previousBtn?.Image?.Dispose();
      nextBtn?.Image?.Dispose();
      cancelBtn?.Image?.Dispose();

      base.Dispose(disposing);
    }

    #region Designer-generated code

    private System.ComponentModel.IContainer components = null;

    private System.Windows.Forms.TableLayoutPanel layoutPanel;
    private System.Windows.Forms.Button nextBtn;
    private System.Windows.Forms.Button previousBtn;
    private WelreVio.Controls.ToolStrip toolStrip;
    private System.Windows.Forms.ToolStripButton filtersBtn;
    private System.Windows.Forms.ToolStripButton macrosBtn;
    private System.Windows.Forms.ToolStripButton globalParamBtn;
    private System.Windows.Forms.ToolStripButton queueParamBtn;
    private System.Windows.Forms.ToolStripButton portsBtn;
    private System.Windows.Forms.ToolStripButton userTypesBtn;
    private System.Windows.Forms.ToolStripButton registersBtn;
    private System.Windows.Forms.ToolStripButton labeledObjectsBtn;
    private System.Windows.Forms.Label searchInResultsLabel;
    private System.Windows.Forms.TextBox searchBox;
    private System.Windows.Forms.Button cancelBtn;
    private System.Windows.Forms.ToolTip toolTip;

    /// <summary>
    /// Column 2 is the only percentage column and absorbs the spare width. The other five columns
    /// size to their content.
    /// </summary>
    private void InitializeComponent()
    {
      components = new System.ComponentModel.Container();
      this.layoutPanel = new System.Windows.Forms.TableLayoutPanel();
      this.previousBtn = new System.Windows.Forms.Button();
      this.nextBtn = new System.Windows.Forms.Button();
      this.toolStrip = new WelreVio.Controls.ToolStrip();
      this.filtersBtn = new System.Windows.Forms.ToolStripButton();
      this.macrosBtn = new System.Windows.Forms.ToolStripButton();
      this.globalParamBtn = new System.Windows.Forms.ToolStripButton();
      this.queueParamBtn = new System.Windows.Forms.ToolStripButton();
      this.portsBtn = new System.Windows.Forms.ToolStripButton();
      this.userTypesBtn = new System.Windows.Forms.ToolStripButton();
      this.registersBtn = new System.Windows.Forms.ToolStripButton();
      this.labeledObjectsBtn = new System.Windows.Forms.ToolStripButton();
      this.searchInResultsLabel = new System.Windows.Forms.Label();
      this.searchBox = new System.Windows.Forms.TextBox();
      this.cancelBtn = new System.Windows.Forms.Button();
      this.toolTip = new System.Windows.Forms.ToolTip(this.components);
      this.layoutPanel.SuspendLayout();
      this.toolStrip.SuspendLayout();
      this.SuspendLayout();
      // 
      // layoutPanel
      // 
      this.layoutPanel.AutoSize = true;
      this.layoutPanel.BackColor = System.Drawing.SystemColors.Control;
      this.layoutPanel.ColumnCount = 6;
      this.layoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      this.layoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      this.layoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.layoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      this.layoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      this.layoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      this.layoutPanel.Controls.Add(this.previousBtn, 0, 0);
      this.layoutPanel.Controls.Add(this.nextBtn, 1, 0);
      this.layoutPanel.Controls.Add(this.toolStrip, 2, 0);
      this.layoutPanel.Controls.Add(this.searchInResultsLabel, 3, 0);
      this.layoutPanel.Controls.Add(this.searchBox, 4, 0);
      this.layoutPanel.Controls.Add(this.cancelBtn, 5, 0);
      this.layoutPanel.Dock = System.Windows.Forms.DockStyle.Top;
      this.layoutPanel.GrowStyle = System.Windows.Forms.TableLayoutPanelGrowStyle.FixedSize;
      this.layoutPanel.Location = new System.Drawing.Point(0, 0);
      this.layoutPanel.Margin = new System.Windows.Forms.Padding(0, 0, 0, 3);
      this.layoutPanel.Name = "layoutPanel";
      this.layoutPanel.RowCount = 1;
      this.layoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.layoutPanel.Size = new System.Drawing.Size(850, 25);
      this.layoutPanel.TabIndex = 0;
      // 
      // previousBtn
      // 
      this.previousBtn.Location = new System.Drawing.Point(0, 1);
      this.previousBtn.Margin = new System.Windows.Forms.Padding(0, 1, 1, 0);
      this.previousBtn.Name = "previousBtn";
      this.previousBtn.Size = new System.Drawing.Size(27, 23);
      this.previousBtn.TabIndex = 0;
      this.previousBtn.UseVisualStyleBackColor = true;
      this.previousBtn.Click += new System.EventHandler(this.PreviousBtn_Click);
      // 
      // nextBtn
      // 
      this.nextBtn.Location = new System.Drawing.Point(28, 1);
      this.nextBtn.Margin = new System.Windows.Forms.Padding(0, 1, 1, 0);
      this.nextBtn.Name = "nextBtn";
      this.nextBtn.Size = new System.Drawing.Size(27, 23);
      this.nextBtn.TabIndex = 1;
      this.nextBtn.UseVisualStyleBackColor = true;
      this.nextBtn.Click += new System.EventHandler(this.NextBtn_Click);
      // 
      // toolStrip
      // 
      this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.filtersBtn,
            this.macrosBtn,
            this.queueParamBtn,
            this.globalParamBtn,
            this.registersBtn,
            this.userTypesBtn,
            this.portsBtn,
            this.labeledObjectsBtn});
      this.toolStrip.Location = new System.Drawing.Point(56, 0);
      this.toolStrip.Name = "toolStrip";
      this.toolStrip.Size = new System.Drawing.Size(531, 25);
      this.toolStrip.TabIndex = 2;
      this.toolStrip.Layout += new System.Windows.Forms.LayoutEventHandler(this.ToolStrip_Layout);
      // 
      // filtersBtn
      // 
      this.filtersBtn.CheckOnClick = true;
      this.filtersBtn.Image = global::WelreVio.SearchEngine.Properties.Resources.filter;
      this.filtersBtn.Margin = new System.Windows.Forms.Padding(1, 1, 1, 3);
      this.filtersBtn.Name = "filtersBtn";
      this.filtersBtn.Size = new System.Drawing.Size(105, 21);
      this.filtersBtn.Text = "Filter Instances";
      this.filtersBtn.Click += new System.EventHandler(this.FilterBtn_Click);
      // 
      // macrosBtn
      // 
      this.macrosBtn.CheckOnClick = true;
      this.macrosBtn.Image = global::WelreVio.SearchEngine.Properties.Resources.macrofilter;
      this.macrosBtn.Margin = new System.Windows.Forms.Padding(1, 1, 1, 3);
      this.macrosBtn.Name = "macrosBtn";
      this.macrosBtn.Size = new System.Drawing.Size(90, 21);
      this.macrosBtn.Text = "Macrofilters";
      this.macrosBtn.Click += new System.EventHandler(this.FilterBtn_Click);
      // 
      // globalParamBtn
      // 
      this.globalParamBtn.CheckOnClick = true;
      this.globalParamBtn.Image = global::WelreVio.SearchEngine.Properties.Resources.globalparameter;
      this.globalParamBtn.Margin = new System.Windows.Forms.Padding(1, 1, 1, 3);
      this.globalParamBtn.Name = "globalParamBtn";
      this.globalParamBtn.Size = new System.Drawing.Size(123, 21);
      this.globalParamBtn.Text = "Global Parameters";
      this.globalParamBtn.Click += new System.EventHandler(this.FilterBtn_Click);
      // 
      // queueParamBtn
      // 
      this.queueParamBtn.CheckOnClick = true;
      this.queueParamBtn.Image = global::WelreVio.SearchEngine.Properties.Resources.queueparameter;
      this.queueParamBtn.Margin = new System.Windows.Forms.Padding(1, 1, 1, 3);
      this.queueParamBtn.Name = "queueParamBtn";
      this.queueParamBtn.Size = new System.Drawing.Size(105, 21);
      this.queueParamBtn.Text = "Queues";
      this.queueParamBtn.Click += new System.EventHandler(this.FilterBtn_Click);
      // 
      // portsBtn
      // 
      this.portsBtn.CheckOnClick = true;
      this.portsBtn.Image = global::WelreVio.SearchEngine.Properties.Resources.port_in;
      this.portsBtn.Margin = new System.Windows.Forms.Padding(1, 1, 1, 3);
      this.portsBtn.Name = "portsBtn";
      this.portsBtn.Size = new System.Drawing.Size(54, 21);
      this.portsBtn.Text = "Ports";
      this.portsBtn.Click += new System.EventHandler(this.FilterBtn_Click);
      // 
      // userTypesBtn
      // 
      this.userTypesBtn.CheckOnClick = true;
      this.userTypesBtn.Image = global::WelreVio.SearchEngine.Properties.Resources.user_type;
      this.userTypesBtn.Margin = new System.Windows.Forms.Padding(1, 1, 1, 3);
      this.userTypesBtn.Name = "userTypesBtn";
      this.userTypesBtn.Size = new System.Drawing.Size(54, 21);
      this.userTypesBtn.Text = "User Types";
      this.userTypesBtn.Click += new System.EventHandler(this.FilterBtn_Click);
      // 
      // labeledObjectsBtn
      // 
      this.labeledObjectsBtn.CheckOnClick = true;
      this.labeledObjectsBtn.Image = global::WelreVio.SearchEngine.Properties.Resources.fiche;
      this.labeledObjectsBtn.Margin = new System.Windows.Forms.Padding(1, 1, 1, 3);
      this.labeledObjectsBtn.Name = "labeledObjectsBtn";
      this.labeledObjectsBtn.Size = new System.Drawing.Size(54, 21);
      this.labeledObjectsBtn.Text = "Labeles";
      this.labeledObjectsBtn.Click += new System.EventHandler(this.FilterBtn_Click);
      // 
      // registersBtn
      // 
      this.registersBtn.CheckOnClick = true;
      this.registersBtn.Image = global::WelreVio.SearchEngine.Properties.Resources.register;
      this.registersBtn.Margin = new System.Windows.Forms.Padding(1, 1, 1, 3);
      this.registersBtn.Name = "registersBtn";
      this.registersBtn.Size = new System.Drawing.Size(54, 21);
      this.registersBtn.Text = "Registers";
      this.registersBtn.Click += new System.EventHandler(this.FilterBtn_Click);
      // 
      // searchInResultsLabel
      // 
      this.searchInResultsLabel.AutoSize = true;
      this.searchInResultsLabel.Dock = System.Windows.Forms.DockStyle.Right;
      this.searchInResultsLabel.Location = new System.Drawing.Point(590, 1);
      this.searchInResultsLabel.Margin = new System.Windows.Forms.Padding(3, 1, 3, 0);
      this.searchInResultsLabel.Name = "searchInResultsLabel";
      this.searchInResultsLabel.Size = new System.Drawing.Size(88, 24);
      this.searchInResultsLabel.TabIndex = 4;
      this.searchInResultsLabel.Text = "Search in results:";
      this.searchInResultsLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      // 
      // searchBox
      // 
      this.searchBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.searchBox.Location = new System.Drawing.Point(681, 2);
      this.searchBox.Margin = new System.Windows.Forms.Padding(0, 2, 0, 1);
      this.searchBox.Name = "searchBox";
      this.searchBox.Size = new System.Drawing.Size(142, 20);
      this.searchBox.TabIndex = 5;
      this.searchBox.TextChanged += new System.EventHandler(this.SearchBox_TextChanged);
      // 
      // cancelBtn
      // 
      this.cancelBtn.FlatAppearance.BorderSize = 0;
      this.cancelBtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
      this.cancelBtn.Location = new System.Drawing.Point(823, 1);
      this.cancelBtn.Margin = new System.Windows.Forms.Padding(0, 1, 0, 0);
      this.cancelBtn.Name = "cancelBtn";
      this.cancelBtn.Size = new System.Drawing.Size(27, 23);
      this.cancelBtn.TabIndex = 6;
      this.cancelBtn.UseVisualStyleBackColor = true;
      this.cancelBtn.Click += new System.EventHandler(this.CancelBtn_Click);
      // 
      // toolTip
      // 
      this.toolTip.ShowAlways = true;
      // 
      // ResultsMenu
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.AutoSize = true;
      this.Controls.Add(this.layoutPanel);
      this.Margin = new System.Windows.Forms.Padding(0);
      this.Name = "ResultsMenu";
      this.Size = new System.Drawing.Size(850, 46);
      this.layoutPanel.ResumeLayout(false);
      this.layoutPanel.PerformLayout();
      this.toolStrip.ResumeLayout(false);
      this.toolStrip.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    #endregion Designer-generated code
  }
}
