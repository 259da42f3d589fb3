using System;
using System.Windows.Forms;

namespace WelreVio
{
    /// <summary>
    /// Stand-in for the project updater window: no project converter is present, so the project is
    /// taken as it is and the window closes with OK, naming the original file as the updated one.
    /// </summary>
    internal class UpdateForm : Form
    {
        public string UpdatedProjectFileName { get; private set; }

        public void BeginUpdateProject(string fileName)
        {
            UpdatedProjectFileName = fileName;
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            DialogResult = UpdatedProjectFileName != null ? DialogResult.OK : DialogResult.Cancel;
        }
    }
}
