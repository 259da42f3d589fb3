namespace GenicamKit.UI.Tools.GenApiEditors
{
	using System;
using System.Linq;

	/// <summary>
	/// Float editor class
	/// 	- wraps off ValueEdit, provides modification of the entry
	/// </summary>
	internal partial class FloatEdit : ValueEdit, IEditor
	{
		/// <summary>
		/// Float parameter
		/// </summary>
		private FloatNode node;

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
		/// Save double as a decimal, saturate to decimal.MinValue or decimal.MaxValue if anything happen.
		/// </summary>
		/// <param name="value">value to save as decimal</param>
		/// <returns>value or saturated to decimal range value returned</returns>
		private decimal ToDecimalSaturate(double value)
		{
			// The comparison is done in double because casting an out-of-range double to decimal
			// throws OverflowException. For example, 1e30 becomes decimal.MaxValue (about 7.9e28).
			if (value <= (double)decimal.MinValue)
			{
				return decimal.MinValue;
			}
			else if (value >= (double)decimal.MaxValue)
			{
				return decimal.MaxValue;
			}

			// casting from ordinary double might cause lost digits, but it is rare case
			return (decimal)value;
		}

		/// <summary>
		/// Load node with values to be edited
		/// </summary>
		public void LoadNode(Node n)
		{
			this.node = (FloatNode)n;

			// A zero increment disables the plus and minus buttons in ValueEdit.
			this.Increment = this.node.HasInc() ? (decimal)this.node.GetInc() : 0;
			// Must come before Init, because the value-less Init enables Save from the writable
			// state.
			this.ReadOnly = !this.node.IsWriteable();

			decimal min = this.ToDecimalSaturate(this.node.GetMin());
			decimal max = this.ToDecimalSaturate(this.node.GetMax());

			// IP setting node might be unreadable, but writeable
			// so, if node is not readable that means that we cannot init edit with value
			// so we call other Init() function
			// Init(decimal, decimal, ...) - does not cause to value be set
			if (this.node.IsReadable())
			{
				// Init with a value clamps it into [min, max] and leaves Save disabled. The other
				// Init leaves the text as it is and enables Save when writable.
				this.Init(this.ToDecimalSaturate(this.node.GetValue()), min, max, this.node.GetUnit(), (int)this.node.GetDisplayPrecision());
			}
			else
			{
				this.Init(min, max, this.node.GetUnit(), (int)this.node.GetDisplayPrecision());
			}
		}

		/// <summary>
		/// Close editor, save what's to save
		/// </summary>
		public void BeforeClose()
		{
			// Writes only a pending edit, that is, when Save is still enabled.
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
				// Digits beyond double precision can be lost in this conversion.
				this.node.SetValue((double)value);

				if (this.ValueChanged != null)
				{
					this.ValueChanged(this, EventArgs.Empty);
				}
			}
		}
	}
}
