/*
 * Context menu for one legend entry of a 3D view. The caller sets ItemPort to the entry's port
 * before showing it. The menu then offers to show the port's preview source, hide or show the
 * port, or remove it from the view, and it refuses to open while no port is set.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ZENLEVIO.Common;
using WelreVio.Controls;
using WelreVio.Program;
using WelreVio.Data;
using ToolStripMenuItem = System.Windows.Forms.ToolStripMenuItem;

namespace WelreVio.Data.View3D
{
	class View3DLegendItemContextMenu : WelreVio.Controls.ContextMenuStrip
	{
		private View3D parent;
		private InstancedPort itemPort;

		private ToolStripMenuItem showSourceMenuItem;
		private ToolStripMenuItem hideMenuItem;

		private ToolStripMenuItem removeMenuItem;

		#region Constructor

		public View3DLegendItemContextMenu(View3D parent)
		{
			// The view is required up front because OnOpening and every handler call into it.
			if (null == parent) { throw new ArgumentNullException("parent"); }
			this.parent = parent;
			this.itemPort = null;

			this.showSourceMenuItem = new ToolStripMenuItem(Translator.Tr("Show Preview Source"));
			this.showSourceMenuItem.Font = new System.Drawing.Font(this.showSourceMenuItem.Font, System.Drawing.FontStyle.Bold);
			this.showSourceMenuItem.Click += new EventHandler(this.ShowSourceMenuItem_Click);

			// Left empty here; OnOpening sets the text to Show or Hide from the port's current
			// state each time the menu opens.
			this.hideMenuItem = new ToolStripMenuItem(String.Empty);
			this.hideMenuItem.Click += new EventHandler(HideMenuItem_Click);

			this.removeMenuItem = new ToolStripMenuItem(Translator.Tr("Remove from View"), Properties.Resources.Remove);
			this.removeMenuItem.Click += new EventHandler(RemoveMenuItem_Click);

			this.Items.Add(this.showSourceMenuItem);
			this.Items.Add(this.hideMenuItem);
			this.Items.Add(new ToolStripSeparator());
			this.Items.Add(this.removeMenuItem);
		}

		#endregion

		#region ItemPort property

		public InstancedPort ItemPort
		{
			get { return itemPort; }
			set { itemPort = value; }
		}

		#endregion

		#region Overrides

		protected override void OnOpening(System.ComponentModel.CancelEventArgs e)
		{
			// Cancelling here means the menu only appears once ItemPort has been set.
			if (null == itemPort)
			{
				// Prohibit opening the context menu.
				e.Cancel = true;
			}
			else
			{
				// Set item labels.
				this.hideMenuItem.Text = this.parent.IsPortHidden(this.itemPort) ? Translator.Tr("Show") : Translator.Tr("Hide");
				// Open the context menu.
				base.OnOpening(e);
			}
		}

		#endregion

		#region Context Menu Items' Event Handlers

		private void RemoveMenuItem_Click(object sender, EventArgs e)
		{
			// The handlers check itemPort again because the property can be set to null after the
			// menu has opened; with a null port a click does nothing.
			if (null != itemPort)
			{
				parent.RemovePort(itemPort);
			}
		}

		private void ShowSourceMenuItem_Click(object sender, EventArgs e)
		{
			if (null != itemPort)
			{
				parent.NavigateToPort(itemPort);
			}
		}

		private void HideMenuItem_Click(object sender, EventArgs e)
		{
			if (null != itemPort)
			{
				// The hidden state is read again at click time rather than taken from the label,
				// so even if the state changed since opening, the click still inverts it.
				parent.SetPortHidden(itemPort, !this.parent.IsPortHidden(this.itemPort));        
			}
		}
      
      #endregion
   }
}
