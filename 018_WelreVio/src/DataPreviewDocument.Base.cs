using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using HMI.Design;
using WelreVio.Data;
using WelreVio.Program;
using ZENLEVIO.Common;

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
		/// <summary>
		/// Tooltip of the document tab; null lets the tab name the previewed ports.
		/// </summary>
		protected string toolTipText;
		private string comment = string.Empty;
		private bool updateSuspended;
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

		public IDataView View
		{
			get { return dataView; }
		}

		public IEnumerable<InstancedPort> PreviewedPorts
		{
			get { return dataView != null ? dataView.Ports : Enumerable.Empty<InstancedPort>(); }
		}

		/// <summary>
		/// Stops the view from redrawing on data changes until ResumeUpdate; a view embedded in the
		/// meantime starts suspended too.
		/// </summary>
		public void SuspendUpdate()
		{
			if (updateSuspended)
				return;
			updateSuspended = true;
			if (dataView != null)
				dataView.SuspendUpdate();
		}

		public void ResumeUpdate()
		{
			if (!updateSuspended)
				return;
			updateSuspended = false;
			if (dataView != null)
				dataView.ResumeUpdate();
		}

		public void UpdateView()
		{
			if (dataView != null)
				dataView.UpdateData();
		}

		/// <summary>
		/// Updates the data of the view's ports that match; true when any was updated.
		/// </summary>
		public bool UpdateViewOfPin(Func<InstancedPort, bool> predicate)
		{
			return dataView != null && dataView.UpdateData(predicate);
		}

		public void Reset()
		{
			if (dataView != null)
				dataView.Reset();
		}

		/// <summary>
		/// Removes from the view every previewed port that shows the given program port.
		/// </summary>
		public void RemoveViewsOfPort(Port port)
		{
			foreach (InstancedPort previewed in PreviewedPorts.Where(p => p.OriginalPort == port).ToList())
				RemoveViewsOfPort(previewed);
		}

		public void RemoveViewsOfPort(InstancedPort port)
		{
			if (dataView != null)
				dataView.RemovePort(port);
		}

		public string GetComment()
		{
			return comment;
		}

		public void SetComment(string text)
		{
			comment = text ?? string.Empty;
			if (dataView != null)
				dataView.Comment = comment;
		}

		public void EditComment()
		{
			using (NameEditDialog dialog = new NameEditDialog())
			{
				dialog.Text = Translator.Tr("Comment");
				dialog.Prompt = Translator.Tr("Comment:");
				dialog.AllowEmptyName = true;
				dialog.Value = comment;
				if (dialog.ShowDialog(this) == DialogResult.OK)
					SetComment(dialog.Value);
			}
		}

		/// <summary>
		/// Shows newView in the document with the document's comment.
		/// </summary>
		protected void EmbedViewInDocument(IDataView newView)
		{
			ReplaceViewInDocument(newView);
			if (newView != null)
				newView.Comment = comment;
		}

		protected void RemoveViewFromDocument()
		{
			ReplaceViewInDocument(null);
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
			if (dataView != null && updateSuspended)
				dataView.ResumeUpdate();
			dataView = newView;
			if (dataView != null)
			{
				if (updateSuspended)
					dataView.SuspendUpdate();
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
