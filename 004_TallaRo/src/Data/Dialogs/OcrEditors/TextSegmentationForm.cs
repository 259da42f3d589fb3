using System;
using System.Collections.Generic;
using System.Windows.Forms;
using WelreVio.Data;

namespace TallaRo.Data.Dialogs.OcrEditors
{
    /// <summary>
    /// Editor of a TextSegmentation value: its settings in a property grid, and the quick setup
    /// that fills them from three common choices.
    /// </summary>
    public class TextSegmentationForm : Form, IPluginForm<TextSegmentationForm.Configuration>
    {
        [Serializable]
        public class Configuration : IPluginConfiguration
        {
            public void Verify()
            {
            }
        }

        private BravaRex.TextSegmentation segmentation;
        private readonly PropertyGrid settingsGrid = new PropertyGrid { Dock = DockStyle.Fill };
        private readonly Button quickSetupButton = new Button { AutoSize = true };
        private readonly Button okButton = new Button { DialogResult = DialogResult.OK };
        private readonly Button cancelButton = new Button { DialogResult = DialogResult.Cancel };

        public TextSegmentationForm()
        {
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true, FlowDirection = FlowDirection.RightToLeft };
            buttons.Controls.AddRange(new Control[] { cancelButton, okButton, quickSetupButton });
            Controls.Add(settingsGrid);
            Controls.Add(buttons);
            AcceptButton = okButton;
            CancelButton = cancelButton;
            StartPosition = FormStartPosition.CenterParent;
            Width = 420;
            Height = 520;
            quickSetupButton.Text = PluginHelper.Tr("Quick setup...");
            okButton.Text = PluginHelper.Tr("OK");
            cancelButton.Text = PluginHelper.Tr("Cancel");
            quickSetupButton.Click += quickSetupButton_Click;
        }

        private void quickSetupButton_Click(object sender, EventArgs e)
        {
            using (var quickSetup = new SegmentationQuickSetup())
            {
                // The quick setup reports Yes for OK.
                if (quickSetup.ShowDialog(this) != DialogResult.Yes)
                    return;
                segmentation = quickSetup.TextSegmentation;
                settingsGrid.SelectedObject = segmentation;
            }
        }

        #region IPluginForm<Configuration> Members

        public Configuration Config { get; set; }

        public string ConfigPath { get; set; }

        public void SetWindowTitle(string s)
        {
            Text = PluginHelper.Tr("Text Segmentation") + " - " + s;
        }

        public void SetPluginData(Garmetra.Data data)
        {
            segmentation = BravaRex.Garmetra.Convert.ToTextSegmentation(data, true);
            settingsGrid.SelectedObject = segmentation;
        }

        public Garmetra.Data GetPluginData()
        {
            return BravaRex.Garmetra.Convert.ToGarmetra(segmentation, true);
        }

        public void SetResources(List<IDataResource> resources)
        {
        }

        public List<IDataResource> GetResources()
        {
            return new List<IDataResource>();
        }

        public void ApplySettings()
        {
        }

        public void StoreSettings()
        {
        }

        public string GenerateNewFileName()
        {
            return PluginHelper.GenerateNewFileName("TextSegmentation");
        }

        public Configuration CreateConfig()
        {
            return new Configuration();
        }

        public void BeforeShow()
        {
        }

        #endregion
    }
}
