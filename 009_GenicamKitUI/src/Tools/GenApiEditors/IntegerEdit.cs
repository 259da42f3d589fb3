namespace GenicamKit.UI.Tools.GenApiEditors
{
	using System;
using System.Linq;

	/// <summary>
	/// Integer Value Edit control notifies that we have to save it
	/// </summary>
	internal partial class IntegerEdit : ValueEdit, IEditor
	{
		/// <summary>
		/// Integer Parameter
		/// </summary>
		private IntegerNode node;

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
			// A node of any other type throws InvalidCastException here.
			this.node = (IntegerNode)n;

			this.Increment = this.node.GetInc();
			this.ReadOnly = !this.node.IsWriteable();

			long min = this.node.GetMin();
			long max = this.node.GetMax();

			// IP setting node might be unreadable, but writeable
			// so, if node is not readable that means that we cannot init edit with value
			// so we call other Init() function
			// Init(decimal, decimal, ...) - does not cause to value be set
			if (this.node.IsReadable())
			{
				// Precision 0 rounds the limits to whole numbers and makes ValueEdit refuse the
				// decimal separator key.
				this.Init(this.node.GetValue(), min, max, this.node.GetUnit(), 0);
			}
			else
			{
				this.Init(min, max, this.node.GetUnit(), 0);
			}

			// preserve step according to minimum
			this.PreserveIncrement = this.node.HasMin() && (this.Increment > 1);
		}

		/// <summary>
		/// Close editor, save what's to save
		/// </summary>
		public void BeforeClose()
		{
			this.ForceSave();
		}

		/// <summary>
		/// Override from ValueEdit
		/// Provides correct saving for the type
		/// </summary>
		protected override void OnSave(decimal value)
		{
			if (this.node != null && this.node.IsWriteable())
			{
				if (this.BeforeValueChange != null)
				{
					this.BeforeValueChange(this, EventArgs.Empty);
				}

				// ValueEdit has already kept v within the long limits, so the cast fits.
				this.node.SetValue((long)value);

				if (this.ValueChanged != null)
				{
					this.ValueChanged(this, EventArgs.Empty);
				}
			}
		}
	}
}
