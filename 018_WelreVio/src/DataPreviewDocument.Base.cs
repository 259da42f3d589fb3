using System.Drawing;
using System.Windows.Forms;
using WelreVio.Data;

namespace WelreVio
{
	/// <summary>
	/// Base of the auto and manual preview documents: holds the one data view shown in the
	/// document, or an empty tip when there is none.
	/// </summary>
	abstract class DataPreviewDocument : BasePreviewDocument
	{
		protected readonly DataPreviewsPanel parentPanel;
		protected IDataView dataView;
		private readonly Label emptyTip = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter };
		private bool executionMode;

		protected DataPreviewDocument(DataPreviewsPanel parentPanel)
		{
			this.parentPanel = parentPanel;
			Controls.Add(emptyTip);
		}

		public bool IsEmpty
		{
			get { return dataView == null || dataView.IsEmpty; }
		}

		public bool ExecutionMode
		{
			get { return executionMode; }
			set
			{
				executionMode = value;
				if (dataView != null)
					dataView.ExecutionMode = value;
			}
		}

		public void UpdateViewQuality()
		{
			if (dataView != null)
				dataView.Quality = DRAMEVANSettings.Instance.Options.PreviewsSettings.PreviewQuality;
		}

		/// <summary>
		/// Puts newView (or the empty tip when null) in place of the current view.
		/// </summary>
		protected void ReplaceViewInDocument(IDataView newView)
		{
			SuspendLayout();
			if (dataView is Control oldControl)
				Controls.Remove(oldControl);
			dataView = newView;
			if (dataView != null)
			{
				dataView.ExecutionMode = executionMode;
				dataView.Quality = DRAMEVANSettings.Instance.Options.PreviewsSettings.PreviewQuality;
			}
			if (dataView is Control newControl)
			{
				newControl.Dock = DockStyle.Fill;
				Controls.Add(newControl);
			}
			emptyTip.Visible = dataView == null;
			ResumeLayout();
		}

		/// <summary>
		/// Brings the document back to its empty look: the tip shown, not highlighted.
		/// </summary>
		protected void ResetControls()
		{
			emptyTip.Visible = true;
			SetEmptyTipHighlighted(false);
		}

		protected void SetEmptyTipText(string text, string subText)
		{
			emptyTip.Text = string.IsNullOrEmpty(subText) ? text : text + "\n" + subText;
		}

		protected void SetEmptyTipHighlighted(bool highlighted)
		{
			emptyTip.ForeColor = highlighted ? SystemColors.Highlight : SystemColors.GrayText;
		}

		/// <summary>
		/// A new kind of view needs its own tool strip: when this is the panel's current
		/// document, select it again so the panel shows the tool strip anew.
		/// </summary>
		protected void OnDataViewTypeChanged()
		{
			if (parentPanel.CurrentDocument == this)
			{
				parentPanel.CurrentDocument = null;
				parentPanel.CurrentDocument = this;
			}
		}
	}
}
