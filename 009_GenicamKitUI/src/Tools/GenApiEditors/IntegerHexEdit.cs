namespace GenicamKit.UI.Tools.GenApiEditors
{
	using System;
using System.Globalization;
using System.Windows.Forms;

	/// <summary>
	/// Integer parameter editing string control implementation class
	/// </summary>
	internal partial class IntegerHexEdit : UserControl, IEditor
	{
		/// <summary>
		/// Integer parameter
		/// </summary>
		private IntegerNode node;

		/// <summary>
		/// original value to restore
		/// </summary>
		private long originalValue;

		/// <summary>
		/// save widget state from LoadNode to disable-enable widgets only on state change
		/// </summary>
		private bool isWriteable;

		/// <summary>
		/// Constructor: calls InitializeComponent()
		/// </summary>
		public IntegerHexEdit()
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
			this.node = (IntegerNode)n;

			if (this.node.IsReadable())
			{
				this.originalValue = this.node.GetValue();
				// "X" writes negative values as 16 hex digits, for example -1 gives
				// FFFFFFFFFFFFFFFF. This fits MaxLength 16, and the HexNumber parse reads it back
				// as -1.
				this.textValue.Text = this.originalValue.ToString("X");
			}
			else
			{
				// For an unreadable node, Esc restores "0" rather than the empty text.
				this.originalValue = 0;
				this.textValue.Text = string.Empty;
			}

			if (!this.node.IsWriteable())
			{
				this.textValue.Enabled = false;
				this.textValue.ReadOnly = true;
				this.isWriteable = false;
			}
			else
			{
				this.textValue.Enabled = true;
				this.textValue.ReadOnly = false;
				this.isWriteable = true;
			}

			// Setting Text above raised TextChanged and may have enabled Save. It is disabled last
			// so a freshly loaded value is not treated as an edit.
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
		/// Error handler, when incorrect value was put to the field
		/// </summary>
		private void ValueTextError()
		{
			this.textValue.Select();
			this.textValue.SelectAll();
			System.Media.SystemSounds.Beep.Play();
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

				long v;
				// HexNumber takes digits only, with no "0x" prefix and no sign. Empty text fails
				// to parse and beeps.
				if (!long.TryParse(this.textValue.Text, NumberStyles.HexNumber, null, out v))
				{
					this.ValueTextError();
					return;
				}

				// check only the limit conditions, camera might report other than it should
				long min = this.node.GetMin();
				long max = this.node.GetMax();
				// Out of range: the text is replaced by the nearest limit and nothing is written.
				// The replacement re-enables Save, so the user must confirm again.
				if (v < min)
				{
					this.textValue.Text = min.ToString("X");
					this.ValueTextError();
					return;
				}
				else if (v > max)
				{
					this.textValue.Text = max.ToString("X");
					this.ValueTextError();
					return;
				}

				if (this.BeforeValueChange != null)
				{
					this.BeforeValueChange(this, EventArgs.Empty);
				}

				this.node.SetValue(v);

				// Reached only when SetValue does not throw. Otherwise the message is shown and
				// Save stays enabled for a retry.
				this.originalValue = v;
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
		/// Only hex characters are allowed
		/// </summary>
		private void textValue_KeyPress(object sender, KeyPressEventArgs e)
		{
			if (e.KeyChar == '\r')
			{
				if (this.btSave.Enabled)
				{
					this.btSave_Click(sender, EventArgs.Empty);
				}
				// Enter and Esc are consumed so they are never inserted into the text.
				e.Handled = true;
			}
			else if (e.KeyChar == (char)27)
			{
				this.textValue.Text = this.originalValue.ToString("X");
				// Setting Text just re-enabled Save through TextChanged, so it must be disabled
				// after, not before.
				this.btSave.Enabled = false;
				e.Handled = true;
			}
			else if (!char.IsControl(e.KeyChar) && !char.IsDigit(e.KeyChar) && (e.KeyChar < 'a' || e.KeyChar > 'f') && (e.KeyChar < 'A' || e.KeyChar > 'F'))
			{
				// Control keys such as Backspace pass. Pasted text bypasses KeyPress, which is why
				// the save path parses again.
				e.Handled = true;
			}
		}

		
		/// <summary>
		/// enables and disables btSave dependent on wheter value changed and writeable
		/// </summary>
		private void textValue_TextChanged(object sender, EventArgs e)
		{
			// Any edit enables Save on a writable node, even one back to the original text.
			if (this.btSave.Enabled != this.isWriteable)
			{
				this.btSave.Enabled = this.isWriteable;
			}
		}
	}
}
