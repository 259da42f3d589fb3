/*
 * Shows a dialog listing model descriptions with their scores and file sizes, next to a column
 * chart of the all-images and test-set scores by version. SetModels stores the list and UpdateList
 * rebuilds both views from it. Column header clicks change the shared `order` field and rebuild
 * the list. The context menu raises ModelRemoveRequested and ModelChangeRequested to the owner, or
 * opens a comparer form for up to four selected models.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using TallaRo.Controls;
using TallaRo.Data.Dialogs.DeepLearning.Controls;
using TallaRo.Data.Dialogs.Properties;

namespace TallaRo.Data.Dialogs.DeepLearning.Windows
{
  public class ModelSelectorWindow : Form, IModelSelectorWindow
  {
    /// <summary>
    /// Holds the list passed to SetModels; the removal and sorting handlers modify and re-render
    /// this same list.
    /// </summary>
    private List<ModelDescription> models;
    /// <summary>
    /// A bold copy of the form font, shared by every row whose model is current; Dispose releases
    /// it.
    /// </summary>
    internal Font boldFont;

    public event ModelRemoveRequestDelegate ModelRemoveRequested;

    public event Action<string> ModelChangeRequested;

    /// <summary>
    /// Reads the live selection each time it is enumerated, so it reflects any selection change
    /// made after an earlier read.
    /// </summary>
    private IEnumerable<ModelListViewItem> SelectedItems
    {
      get { return modelListView.SelectedItems.OfType<ModelListViewItem>(); }
    }

    /// <summary>
    /// One row per model, in column order version, all-images score, test score and size; the
    /// scores show three decimals, or "-" when the model has no Results.
    /// </summary>
    internal sealed class ModelListViewItem : ListViewItem
    {
      public ModelDescription Model { get; set; }

      public ModelListViewItem(ModelSelectorWindow parent, ModelDescription model)
      {
        Model = model;
        var allScore = model.Results?.GetAllImagesScore();
        var testScore = model.Results?.GetTestSetScore();
        var size = model.Size;
        SubItems.Add(allScore?.ToString("F3") ?? "-");
        SubItems.Add(testScore?.ToString("F3") ?? "-");
        var fileSize = new FileSize(size);
        SubItems.Add(fileSize.ToShortString());
        Text = model.Version.ToString();
        ToolTipText = model.Name;
        if (model.IsCurrent)
        {
          Font = parent.boldFont;
        }
      }
    }

    /// <summary>
    /// Each sort key has a Reverse twin: Sorter compares both members of a pair the same way, and
    /// UpdateList flips the sorted list for the Reverse members.
    /// </summary>
    public enum Sorting
    {
      Name,
      NameReverse,
      Size,
      SizeReverse,
      All,
      AllReverse,
      Test,
      TestReverse
    }

    public ModelSelectorWindow()
    {
      InitializeComponent();
      // Must come after InitializeComponent, which sets the form font; ModelListViewItem reads
      // this field when it builds rows.
      boldFont = new Font(Font, FontStyle.Bold);
      menuStrip.Opening += MenuStripOnOpening;
      scoresChart.Paint += ScoresChartOnPaint;
      // Overwrites the designer's fixed English captions with translated text.
      Retranslate();
      // Designer widths are in unscaled pixels; rescaling them here keeps the columns
      // proportionate on high-DPI screens.
      versionColumn.Width = HighDPIHelper.Rescale(90);
      scoreColumn.Width = HighDPIHelper.Rescale(70);
      testColumn.Width = HighDPIHelper.Rescale(64);
      sizeColumn.Width = HighDPIHelper.Rescale(100);
    }

    /// <summary>
    /// When there are no models, draws a centred "No data" message over the empty chart.
    /// </summary>
    private void ScoresChartOnPaint(object sender, PaintEventArgs e)
    {
      if (this.models.Any())
      {
        return;
      }

      using (var format = new StringFormat())
      {
        format.Alignment = StringAlignment.Center;
        format.LineAlignment = StringAlignment.Center;
        var containerRect = new Rectangle(Point.Empty, scoresChart.Size);
        e.Graphics.DrawString(Translator.Tr("No data"), Control.DefaultFont, Brushes.Black, containerRect, format);
      }
    }

    internal sealed class ModelListView : ListView
    {
      public ModelListView()
      {
        // Double buffering reduces flicker when UpdateList clears the items and adds them again.
        DoubleBuffered = true;
      }
    }

    private void Retranslate()
    {
      switchMenuItem.Text = Translator.Tr("Switch to this model") + "...";
      versionColumn.Text = Translator.Tr("Version");
      scoreColumn.Text = Translator.Tr("Score");
      testColumn.Text = Translator.Tr("Test");
      sizeColumn.Text = Translator.Tr("Size");
      closeButton.Text = Translator.Tr("Close");
      compareMenuItem.Text = Translator.Tr("Compare models") + "...";
      Text = Translator.Tr("Models History");
    }
    public void SetModels(List<ModelDescription> newModels)
    {
      models = newModels;
      UpdateList(models);
    }

    /// <summary>
    /// Updates the menu each time it opens. Remove needs at least one selection and uses the plural
    /// caption for two or more. Switch needs exactly one selection that is not the current model.
    /// Compare is enabled for up to four, and CompareModels ignores an empty selection.
    /// </summary>
    private void MenuStripOnOpening(object sender, CancelEventArgs e)
    {
      var count = SelectedItems.Count();
      removeMenuItem.Enabled = count > 0;
      if (count <= 1)
      {
        removeMenuItem.Text = Translator.Tr("Remove model");
      }
      else
      {
        removeMenuItem.Text = Translator.Tr("Remove models");
      }

      var flag = false;
      if (count == 1)
      {
        var modelDescription = SelectedItems.First().Model;
        flag = modelDescription.IsCurrent;
      }

      switchMenuItem.Enabled = count == 1 && !flag;
      compareMenuItem.Enabled = count <= 4;
    }

    private void RemoveMenuItem_Click(object sender, EventArgs e)
    {
      var selected = SelectedItems.Select(m => m.Model).ToList();
      if (!selected.Any())
      {
        return;
      }

      // Handlers receive the model names and set the ref flag to true to confirm; while the flag
      // stays false, the list and the rows stay as they are.
      var paths = selected.Select(m => m.Name).ToList();
      var flag = false;
      ModelRemoveRequested?.Invoke(paths, ref flag);
      if (!flag)
      {
        return;
      }

      modelListView.SuspendLayout();
      foreach (var modelListViewItem in SelectedItems)
      {
        modelListView.Items.Remove(modelListViewItem);
      }

      modelListView.ResumeLayout();
      // Removes the deleted models from the stored list so later re-sorts and the chart no longer
      // show them.
      models.RemoveAll(m => selected.Contains(m));
      UpdateList(models);
    }

    private void SwitchMenuItem_Click(object sender, EventArgs e)
    {
      var list = SelectedItems.Select(m => m.Model.Name).ToList();
      if (list.Any())
      {
        // Setting DialogResult closes the modal dialog; the owner gets the chosen name through the
        // event.
        DialogResult = DialogResult.OK;
        ModelChangeRequested?.Invoke(list.First());
      }
    }

    private void CompareMenuItem_Click(object sender, EventArgs e)
    {
      CompareModels();
    }

    /// <summary>
    /// Needs one to four selected rows. When only one row is selected and other models exist, it
    /// also selects the last row in display order that is not already selected. Example: with rows
    /// v1, v2, v3 and only v1 selected, v3 is added. The selection is then read again with the
    /// current model placed first.
    /// </summary>
    private void CompareModels()
    {
      var array = SelectedItems.ToArray();
      if (!array.Any())
      {
        return;
      }

      if (array.Length > 4)
      {
        return;
      }

      if (array.Length == 1 && models.Count > 1)
      {
        modelListView.Items.OfType<ModelListViewItem>().Except(array).Reverse().ToList().First().Selected = true;
      }

      var list = (from m in SelectedItems
        select m.Model
        into m
        orderby m.IsCurrent ? 0 : 1
        select m).ToList();
      if (!list.Any())
      {
        return;
      }

      // The comparer is shown modally and disposed when it closes.
      using (var modelsComparerForm = new ModelsComparerForm())
      {
        modelsComparerForm.Models = list;
        modelsComparerForm.ShowDialog();
      }
    }
    /// <summary>
    /// Sorts a copy, so the caller's list order is left as it was. The chart always plots in
    /// ascending version order, whatever the list sort is.
    /// </summary>
    internal void UpdateList(List<ModelDescription> modelsList)
    {
      modelListView.Items.Clear();
      var list = modelsList.ToList();
      list.Sort(Sorter);
      if (order == Sorting.AllReverse || order == Sorting.NameReverse || order == Sorting.TestReverse ||
          order == Sorting.SizeReverse)
      {
        list.Reverse();
      }

      foreach (var model in list)
      {
        modelListView.Items.Add(new ModelListViewItem(this, model));
      }

      scoresChart.Series.Clear();
      if (!modelsList.Any())
      {
        return;
      }
      scoresChart.ChartAreas[0].AxisX.Title = Translator.Tr("Model Version");
      // The backslash escapes the percent sign, so it is shown as a literal suffix and does not
      // scale the value by 100; the axis is fixed to 0–100.
      scoresChart.ChartAreas[0].AxisY.LabelStyle.Format = "#\\%";
      scoresChart.ChartAreas[0].AxisY.Title = Translator.Tr("Score");
      scoresChart.ChartAreas[0].AxisY.Maximum = 100.0;
      scoresChart.ChartAreas[0].AxisY.Minimum = 0.0;
      scoresChart.ChartAreas[0].AxisX.LineColor = Color.LightGray;
      scoresChart.ChartAreas[0].AxisY.LineColor = Color.LightGray;
      scoresChart.ChartAreas[0].AxisY.MajorGrid.LineColor = Color.LightGray;
      scoresChart.ChartAreas[0].AxisX.MajorGrid.LineColor = Color.LightGray;
      scoresChart.ChartAreas[0].AxisX.Minimum = 1.0;
      var series1 = scoresChart.Series.Add(Translator.Tr("All Images"));
      series1.ChartType = SeriesChartType.Column;
      var series2 = scoresChart.Series.Add(Translator.Tr("Test Set"));
      series2.ChartType = SeriesChartType.Column;
      foreach (var modelDescription in modelsList.OrderBy(m => m.Version))
      {
        // Models without Results get no chart points, but they still appear in the list.
        if (modelDescription.Results != null)
        {
          series1.Points.AddXY(modelDescription.Version, modelDescription.Results.GetAllImagesScore());
          series2.Points.AddXY(modelDescription.Version, modelDescription.Results.GetTestSetScore());
        }
      }

      if (modelsList.Any())
      {
        // Starting the axis one below the lowest version keeps the first columns off the axis
        // edge. Example: versions 3, 4 and 5 give a minimum of 2.
        scoresChart.ChartAreas[0].AxisX.Minimum = modelsList.Select(ml => ml.Version).Min() - 1;
      }

      scoresChart.Legends[0].Docking = Docking.Bottom;
    }

    /// <summary>
    /// Compares by the key that `order` selects. A missing Results counts as a score of 0.0, so
    /// those models sort as the lowest scores.
    /// </summary>
    private int Sorter(ModelDescription m, ModelDescription n)
    {
      switch (order)
      {
        case Sorting.Name:
        case Sorting.NameReverse:
          return m.Name.CompareTo(n.Name);
        case Sorting.Size:
        case Sorting.SizeReverse:
          return m.Size.CompareTo(n.Size);
        case Sorting.All:
        case Sorting.AllReverse:
          var allImagesScore1 = m.Results?.GetAllImagesScore() ?? 0.0;
          var allImagesScore2 = n.Results?.GetAllImagesScore() ?? 0.0;
          return allImagesScore1.CompareTo(allImagesScore2);
        case Sorting.Test:
        case Sorting.TestReverse:
          var testScore1 = m.Results?.GetTestSetScore() ?? 0.0;
          var testScore2 = n.Results?.GetTestSetScore() ?? 0.0;
          return testScore1.CompareTo(testScore2);
        default:
          return 0;
      }
    }

    /// <summary>
    /// Starts as ascending by name; modelListView_ColumnClick changes it.
    /// </summary>
    private Sorting order = Sorting.Name;

    private void button1_Click(object sender, EventArgs e)
    {
      DialogResult = DialogResult.OK;
    }

    /// <summary>
    /// Opens the context menu on right-click; MenuStripOnOpening then sets which items are enabled.
    /// </summary>
    private void modelListView_MouseUp(object sender, MouseEventArgs e)
    {
      if (e.Button == MouseButtons.Right)
      {
        menuStrip.Show(this, e.Location);
      }
    }

    /// <summary>
    /// Clicking the header that is already sorting toggles between ascending and reverse; clicking
    /// another header starts ascending. Column 0 sorts by Name, column 1 by all-images score,
    /// column 2 by test score and column 3 by size. Example: from Name, clicking column 1 gives
    /// All, then AllReverse, then All.
    /// </summary>
    private void modelListView_ColumnClick(object sender, ColumnClickEventArgs e)
    {
      if (e.Column == 0)
      {
        if (order == Sorting.Name)
        {
          order = Sorting.NameReverse;
        }
        else
        {
          order = Sorting.Name;
        }
      }

      if (e.Column == 1)
      {
        if (order == Sorting.All)
        {
          order = Sorting.AllReverse;
        }
        else
        {
          order = Sorting.All;
        }
      }

      if (e.Column == 2)
      {
        if (order == Sorting.Test)
        {
          order = Sorting.TestReverse;
        }
        else
        {
          order = Sorting.Test;
        }
      }

      if (e.Column == 3)
      {
        if (order == Sorting.Size)
        {
          order = Sorting.SizeReverse;
        }
        else
        {
          order = Sorting.Size;
        }
      }

      UpdateList(models);
    }

    /// <summary>
    /// Also disposes boldFont, which the constructor creates and the designer container does not
    /// track.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }
      if (disposing)
      {
        boldFont?.Dispose();
      }
      base.Dispose(disposing);
    }

    private IContainer components;
    private ModelListView modelListView;
    private ColumnHeader versionColumn;
    private ColumnHeader scoreColumn;
    private ColumnHeader testColumn;
    private ColumnHeader sizeColumn;
    private Button closeButton;
    private ContextMenuStrip menuStrip;
    private ToolStripMenuItem removeMenuItem;
    private ToolStripSeparator separator;
    private ToolStripMenuItem switchMenuItem;
    private ToolStripMenuItem compareMenuItem;
    private Chart scoresChart;

    /// <summary>
    /// Builds the designer layout. The placeholder series added here is removed the first time
    /// UpdateList clears the chart series.
    /// </summary>
    private void InitializeComponent()
    {
      components = new Container();
      var chartArea = new ChartArea();
      var legend = new Legend();
      var series = new Series();
      var resources = new ComponentResourceManager(typeof (ModelSelectorWindow));
      modelListView = new ModelListView();
      versionColumn = new ColumnHeader();
      scoreColumn = new ColumnHeader();
      testColumn = new ColumnHeader();
      sizeColumn = new ColumnHeader();
      closeButton = new Button();
      menuStrip = new ContextMenuStrip(components);
      removeMenuItem = new ToolStripMenuItem();
      compareMenuItem = new ToolStripMenuItem();
      separator = new ToolStripSeparator();
      switchMenuItem = new ToolStripMenuItem();
      scoresChart = new Chart();
      menuStrip.SuspendLayout();
      ((ISupportInitialize) (scoresChart)).BeginInit();
      SuspendLayout();
      modelListView.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
      modelListView.Columns.AddRange(new[]
      {
        versionColumn,
        scoreColumn,
        testColumn,
        sizeColumn
      });
      modelListView.FullRowSelect = true;
      modelListView.GridLines = true;
      modelListView.HideSelection = false;
      modelListView.Location = new Point(12, 12);
      modelListView.Name = "modelListView";
      modelListView.Size = new Size(333, 278);
      modelListView.TabIndex = 3;
      modelListView.UseCompatibleStateImageBehavior = false;
      modelListView.View = View.Details;
      modelListView.ColumnClick += modelListView_ColumnClick;
      modelListView.MouseUp += modelListView_MouseUp;
      versionColumn.Text = "Version";
      versionColumn.Width = 90;
      scoreColumn.Text = "Score";
      scoreColumn.Width = 70;
      testColumn.Text = "Test";
      testColumn.Width = 64;
      sizeColumn.Text = "Size";
      sizeColumn.Width = 100;
      closeButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
      closeButton.Location = new Point(624, 303);
      closeButton.Name = "closeButton";
      closeButton.Size = new Size(91, 23);
      closeButton.TabIndex = 4;
      closeButton.Text = "Close";
      closeButton.UseVisualStyleBackColor = true;
      closeButton.Click += button1_Click;
      menuStrip.Items.AddRange(new ToolStripItem[]
      {
        removeMenuItem,
        compareMenuItem,
        separator,
        switchMenuItem
      });
      menuStrip.Name = "menuStrip";
      menuStrip.Size = new Size(192, 76);
      removeMenuItem.Image = Resources.del_24;
      removeMenuItem.Name = "removeMenuItem";
      removeMenuItem.Size = new Size(191, 22);
      removeMenuItem.Text = "Remove models";
      removeMenuItem.Click += RemoveMenuItem_Click;
      compareMenuItem.Name = "compareMenuItem";
      compareMenuItem.Size = new Size(191, 22);
      compareMenuItem.Text = "Compare models..";
      compareMenuItem.Click += CompareMenuItem_Click;
      separator.Name = "separator";
      separator.Size = new Size(188, 6);
      switchMenuItem.Image = Resources.file_open_22px;
      switchMenuItem.Name = "switchMenuItem";
      switchMenuItem.Size = new Size(191, 22);
      switchMenuItem.Text = "Switch to this model...";
      switchMenuItem.Click += SwitchMenuItem_Click;
      scoresChart.Anchor = AnchorStyles.Top | AnchorStyles.Right;
      chartArea.Name = "ChartArea1";
      scoresChart.ChartAreas.Add(chartArea);
      legend.Name = "Legend1";
      scoresChart.Legends.Add(legend);
      scoresChart.Location = new Point(351, 12);
      scoresChart.Name = "scoresChart";
      series.ChartArea = "ChartArea1";
      series.Legend = "Legend1";
      series.Name = "Series1";
      scoresChart.Series.Add(series);
      scoresChart.Size = new Size(364, 278);
      scoresChart.TabIndex = 5;
      scoresChart.Text = "chart1";
      AutoScaleDimensions = new SizeF(6f, 13f);
      AutoScaleMode = AutoScaleMode.Font;
      ClientSize = new Size(727, 338);
      Controls.Add(scoresChart);
      Controls.Add(closeButton);
      Controls.Add(modelListView);
      Icon = (Icon) resources.GetObject("$this.Icon");
      MinimumSize = new Size(700, 375);
      MinimizeBox = false;
      Name = "ModelSelectorWindow";
      StartPosition = FormStartPosition.CenterParent;
      Text = "Models History";
      menuStrip.ResumeLayout(false);
      ((ISupportInitialize) (scoresChart)).EndInit();
      ResumeLayout(false);
    }
    /// <summary>
    /// Explicit interface implementation that lets callers open the dialog through
    /// IModelSelectorWindow and pass the parent window.
    /// </summary>
    DialogResult IModelSelectorWindow.ShowDialog(IWin32Window parent)
    {
      return ShowDialog(parent);
    }
  }
}
