namespace GenicamKit.UI.Tools.GenApiEditors
{
	using System;
using System.Windows.Forms;

	/// <summary>
	/// String parameter editing control implementation class
	/// </summary>
	internal partial class StringEdit : UserControl, IEditor
	{
		/// <summary>
		/// String parameter
		/// </summary>
		private StringNode node;

		/// <summary>
		/// original value to restore
		/// </summary>
		private string originalValue = string.Empty;

		/// <summary>
		/// save widget state from LoadNode to disable-enable widgets only on state change
		/// </summary>
		private bool isWriteable;

		/// <summary>
		/// Constructor: calls InitializeComponent()
		/// </summary>
		public StringEdit()
		{
			this.InitializeComponent();
		}

		/// <summary>
		/// Occurs after new value assignment
		/// 
		/// <para>
		/// If new value rejected by camera original field will restored and no event will raised.
		/// </para>
		/// </summary>
		public event EventHandler ValueChanged;

		/// <summary>
		/// III-rd part of contract, control has to notify about nearest value change,
		/// and main form can relate post-efect to this event
		/// </summary>
		/// <remarks>
		/// Events are raised even when value is not assigned but only changed
		/// </remarks>
		public event EventHandler BeforeValueChange;

		/// <summary>
		/// Edited Node
		/// </summary>
		public Node Node
		{
			get
			{
				return this.node;
			}
		}

		/// <summary>
		/// Load node with values to be edited
		/// </summary>
		public void LoadNode(Node n)
		{
			this.node = (StringNode)n;

			// MaxLength limits typing only. A longer device value assigned below is still shown in
			// full.
			this.textBox.MaxLength = this.node.GetMaxLength();

			// Reset so that an unreadable node does not keep the previous node's text.
			this.originalValue = string.Empty;

			if (this.node.IsReadable())
			{
				this.originalValue = this.node.GetValue();
			}

			this.textBox.Text = this.originalValue;

			if (!this.node.IsWriteable())
			{
				// The box stays enabled but read-only, so the value can still be selected and
				// copied.
				this.textBox.Enabled = true;
				this.textBox.ReadOnly = true;
				this.isWriteable = false;
			}
			else
			{
				this.textBox.Enabled = true;
				this.textBox.ReadOnly = false;
				this.isWriteable = true;
			}

			// The Text assignment above raised TextChanged while isWriteable still held the
			// previous node's state. Save is disabled last so the loaded text is not treated as an
			// edit.
			this.btSave.Enabled = false;
		}

		/// <summary>
		/// Close editor, save what's to save
		/// </summary>
		public void BeforeClose()
		{
			if (this.btSave.Enabled)
			{
				this.btSave_Click(null, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Value save method
		/// </summary>
		private void btSave_Click(object sender, EventArgs e)
		{
			try
			{
				if (this.node == null || !this.node.IsWriteable())
				{
					return;
				}

				// There is no comparison with originalValue: saving unchanged text still writes it
				// and raises both events.
				if (this.BeforeValueChange != null)
				{
					this.BeforeValueChange(this, EventArgs.Empty);
				}

				this.node.SetValue(this.textBox.Text);

				// Updated only after the device accepts the text. On an exception, Save stays
				// enabled.
				this.originalValue = this.textBox.Text;
				this.btSave.Enabled = false;

				if (this.ValueChanged != null)
				{
					this.ValueChanged(this, EventArgs.Empty);
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, "Value save error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Keys processing
		/// CR - save
		/// Esc - clear changes
		/// others - ok
		/// </summary>
		private void textBox_KeyPress(object sender, KeyPressEventArgs e)
		{
			if (e.KeyChar == '\r')
			{
				if (this.btSave.Enabled)
				{
					this.btSave_Click(sender, EventArgs.Empty);
				}
				e.Handled = true;
			}
			else if (e.KeyChar == (char)27)
			{
				this.textBox.Text = this.originalValue;
				// Setting Text re-enabled Save through TextChanged, so it is disabled afterwards.
				this.btSave.Enabled = false;
				e.Handled = true;
			}
		}

		/// <summary>
		/// enables and disables btSave dependent on wheter value changed and writeable
		/// </summary>
		private void textBox_TextChanged(object sender, EventArgs e)
		{
			if (this.btSave.Enabled != this.isWriteable)
			{
				this.btSave.Enabled = this.isWriteable;
			}
		}
	}
}
