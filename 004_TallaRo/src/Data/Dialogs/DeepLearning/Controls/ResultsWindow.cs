using System.Windows.Forms;

namespace TallaRo.Data.Dialogs.DeepLearning.Controls
{
    /// <summary>
    /// The anomaly results table: labelled good and bad images (rows) against how they were judged,
    /// good, weak or bad (columns), with the totals and the accuracy. UpdateValues shows the values
    /// set last.
    /// </summary>
    public class ResultsWindow : UserControl
    {
        private readonly TableLayoutPanel table = new TableLayoutPanel();
        private readonly Label[,] cells = new Label[5, 5];

        public ResultsWindow()
        {
            table.AutoSize = true;
            table.Dock = DockStyle.Fill;
            table.ColumnCount = 5;
            table.RowCount = 5;
            for (int row = 0; row < 5; row++)
                for (int column = 0; column < 5; column++)
                {
                    cells[row, column] = new Label { AutoSize = true, Anchor = AnchorStyles.Left };
                    table.Controls.Add(cells[row, column], column, row);
                }
            cells[0, 1].Text = Translator.Tr("Good");
            cells[0, 2].Text = Translator.Tr("Weak");
            cells[0, 3].Text = Translator.Tr("Bad");
            cells[0, 4].Text = Translator.Tr("All");
            cells[1, 0].Text = Translator.Tr("Labeled good");
            cells[2, 0].Text = Translator.Tr("Labeled bad");
            cells[3, 0].Text = Translator.Tr("All images");
            cells[4, 0].Text = Translator.Tr("Accuracy");
            Controls.Add(table);
        }

        public int GoodGood { get; set; }
        public int GoodWeak { get; set; }
        public int GoodBad { get; set; }
        public int BadGood { get; set; }
        public int BadWeak { get; set; }
        public int BadBad { get; set; }
        public int AllImages { get; set; }
        public int LabeledGood { get; set; }
        public int LabeledBad { get; set; }
        public double? Accuracy { get; set; }

        public void UpdateValues()
        {
            cells[1, 1].Text = GoodGood.ToString();
            cells[1, 2].Text = GoodWeak.ToString();
            cells[1, 3].Text = GoodBad.ToString();
            cells[1, 4].Text = LabeledGood.ToString();
            cells[2, 1].Text = BadGood.ToString();
            cells[2, 2].Text = BadWeak.ToString();
            cells[2, 3].Text = BadBad.ToString();
            cells[2, 4].Text = LabeledBad.ToString();
            cells[3, 4].Text = AllImages.ToString();
            cells[4, 4].Text = Accuracy.HasValue ? Accuracy.Value.ToString("P1") : "-";
        }
    }
}
