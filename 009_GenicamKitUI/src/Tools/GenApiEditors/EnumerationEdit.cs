namespace GenicamKit.UI.Tools.GenApiEditors
{
	using System;
using System.Windows.Forms;

	/// <summary>
	/// Isp single enumeration editor control
	/// </summary>
	internal partial class EnumerationEdit : UserControl, IEditor
	{
		/// <summary>
		/// Enumeration parameter
		/// </summary>
		private EnumerationNode enumeration;

		/// <summary>
		/// original value
		/// </summary>
		private long? originalValue;

		/// <summary>
		/// Constructor: calls InitializeComponent()
		/// </summary>
		public EnumerationEdit()
		{
			// Items and selection stay empty until LoadNode is called.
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
				return this.enumeration;
			}
		}

		/// <summary>
		/// Load node with values to be edited
		/// </summary>
		public void LoadNode(Node node)
		{
			this.enumeration = (EnumerationNode)node;
			this.comboBox.Items.Clear();

			// might just open nonreadable device so node invokes exception at read
			this.originalValue = this.enumeration.IsReadable() ? this.enumeration.GetIntValue() : null;

			// Entries keep the order the node returns them. Only the entry equal to the read value
			// is selected, so an unreadable node leaves nothing selected.
			foreach (EnumerationNode.Entry entry in this.enumeration.GetAvailableEntries())
			{
				int index = this.comboBox.Items.Add(entry);
				// HasValue is needed because GetValueOrDefault gives 0 for null, which would match
				// an entry whose value is 0.
				if (entry.Value == this.originalValue.GetValueOrDefault() && this.originalValue.HasValue)
				{
					// Selecting raises SelectedIndexChanged. originalValue is already set at this
					// point, so the handler sees no change and writes nothing.
					this.comboBox.SelectedIndex = index;
				}
			}

			// if it is not writeable combo box should be disabled!
			this.comboBox.Enabled = this.enumeration.IsWriteable();
		}

		/// <summary>
		/// Close editor, save what's to save
		/// </summary>
		public void BeforeClose()
		{
		}

		/// <summary>
		/// Combo box changed event - value changed
		/// - save it to the camera
		/// </summary>
		private void ComboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			EnumerationNode.Entry entry = this.comboBox.SelectedItem as EnumerationNode.Entry;
			if (this.enumeration == null || entry == null)
			{
				return;
			}

			try
			{
				if (this.enumeration.IsWriteable())
				{
					// When no value could be read, any choice counts as a change and is written.
					if (entry.Value != this.originalValue.GetValueOrDefault() || !this.originalValue.HasValue)
					{
						if (this.BeforeValueChange != null)
						{
							this.BeforeValueChange(this, EventArgs.Empty);
						}
						this.enumeration.SetIntValue(entry.Value);
						// Updated only after SetIntValue returns. If it throws, the old value is
						// kept and ValueChanged is not raised.
						this.originalValue = entry.Value;
						if (this.ValueChanged != null)
						{
							this.ValueChanged(this, EventArgs.Empty);
						}
					}
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, "Value save error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}
	}
}
