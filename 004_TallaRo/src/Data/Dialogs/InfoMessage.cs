/*
 * Shows a settable message beside an icon, capping the label's width at its panel's width minus
 * three on creation and on every resize, so long text wraps.
 */
using System.Windows.Forms;

namespace TallaRo.Data.Dialogs
{
	internal partial class InfoMessage : UserControl
	{
		public InfoMessage()
		{
			InitializeComponent();
			InfoLabel.MaximumSize = new System.Drawing.Size(textPanel.Width - 3, 0);
		}
		
		public string Message
		{
			get
			{
				return InfoLabel.Text;
			}
			set
			{
				InfoLabel.Text = value;
			}
		}
		private void mainPanel_SizeChanged(object sender, System.EventArgs e)
		{
			InfoLabel.MaximumSize = new System.Drawing.Size(textPanel.Width - 3, 0);
		}


	}
}
