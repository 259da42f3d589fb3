/*
 * Shows a header with a title, a model name and a total size, plus a button that raises
 * OpenVersionDetailsRequested. UpdateLabels fills the name and size labels, and the constructor
 * builds the layout before translating the title.
 */
using System;
using System.Windows.Forms;

namespace TallaRo.Data.Dialogs.DeepLearning.Controls
{
    public sealed partial class ModelManagerControl : UserControl
    {
        public event Action OpenVersionDetailsRequested;

        public void UpdateLabels(string modelName, TallaRo.FileSize modelSize)
        {
            nameLabel.Text = modelName;
            sizeLable.Text = Translator.Tr("Total size {0}", modelSize.ToShortString());
        }

        public ModelManagerControl()
        {
            InitializeComponent();
            // Must run after InitializeComponent, because titleLabel exists only once the layout
            // is built.
            Retranslate();
        }

        void Retranslate()
        {
            titleLabel.Text = Translator.Tr("Model History");
        }

        private void manageButton_Click(object sender, EventArgs e)
        {
            OpenVersionDetailsRequested?.Invoke();
        }
    }
}
