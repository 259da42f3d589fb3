namespace GenicamKit.UI.Tools.GenApiEditors
{
	using System;
using System.Threading;
using System.Windows.Forms;

	/// <summary>
	/// User control showing value edit string, value unit label and increment buttons
	/// </summary>
	internal abstract partial class ValueEdit : UserControl
	{
		/// <summary>
		/// Minimum allowed value
		/// </summary>
		private decimal min = decimal.MinValue;

		/// <summary>
		/// Maximum allowed value
		/// </summary>
		private decimal max = decimal.MaxValue;

		/// <summary>
		/// Enabling state of write operations
		/// </summary>
		private bool isWriteable = true;

		/// <summary>
		/// indicates when Increment is zero, have local var to avoid compare with each call
		/// </summary>
		private bool hasIncrement;

		/// <summary>
		/// original value of the field, from which it should be restored on input errors
		/// </summary>
		private decimal originalValue;

		/// <summary>
		/// Increment for the value increment and decrement buttons
		/// </summary>
		private decimal increment;

		/// <summary>
		/// Do not allow to enter values other that preserving step
		///
		/// Should be used only after Min property is set!
		/// </summary>
		private bool preserveIncrement;

		/// <summary>
		/// Precision value
		/// </summary>
		private int precision;

		/// <summary>
		/// Constructor: calls InitializeComponent()
		/// </summary>
		public ValueEdit()
		{
			this.InitializeComponent();
		}

		/// <summary>
		/// OnLayout Override to resize textField and Show/Hide/Resize other fields;
		/// </summary>
		/// <param name="e">
		/// LayoutEventArgs from base OnLayout
		/// </param>
		protected override void OnLayout(LayoutEventArgs e)
		{
			base.OnLayout(e);

			int textWidth;
			if (this.lbUnit.Visible)
			{
				// The 20 px right margin mirrors the 20 px left offset of the designer controls.
				this.lbUnit.Left = this.ClientRectangle.Right - 20 - this.lbUnit.Width;
				textWidth = this.lbUnit.Left - this.textValue.Left - this.lbUnit.Margin.Left;
			}
			else
			{
				// Without a unit, the text box spans the width less 20 px on each side.
				textWidth = this.ClientRectangle.Width - 2 * 20;
			}

			// A very narrow control gives zero or negative width, so the last width is kept.
			if (textWidth > 0)
			{
				this.textValue.Width = textWidth;
			}

			// Plus and minus are hidden once the right-anchored Save button would come within 2 px
			// of them.
			bool showIncrement = (this.btSave.Left - 2) > this.btMinus.Right;
			if (this.btPlus.Visible != showIncrement)
			{
				this.btPlus.Visible = showIncrement;
				this.btMinus.Visible = showIncrement;
			}
		}

		/// <summary>
		/// saving function - need to be overriden
		/// </summary>
		/// <param name="value">value to be saved</param>
		protected abstract void OnSave(decimal value);

		/// <summary>
		/// value field control
		/// </summary>
		protected decimal Value
		{
			get
			{
				decimal result;
				// Parsed with the current culture. Unparsable text reads as 0, so plus and minus
				// then step from 0.
				if (!decimal.TryParse(this.textValue.Text, out result))
				{
					result = 0;
				}
				return result;
			}

			set
			{
				// Clamps to [min, max] and becomes the Esc restore point. With limits 0..100,
				// setting 105 shows 100.
				this.originalValue = Math.Max(Math.Min(value, this.max), this.min);
				this.textValue.Text = this.originalValue.ToString();
			}
		}

		/// <summary>
		/// Initialize text field value limit, unit text
		/// Call this in LoadNode to init editor with the parameters
		/// </summary>
		/// <param name="min">Minimal value</param>
		/// <param name="max">Maximum value</param>
		/// <param name="unit">Unit string to show</param>
		/// <param name="precision">minimum and maximum value precision (in signs after .)</param>
		protected void Init(decimal min, decimal max, string unit, int precision)
		{
			// Limits are rounded to the display precision. For example, max 10.456 with precision
			// 1 becomes 10.5.
			this.min = decimal.Round(min, precision);
			this.max = decimal.Round(max, precision);
			this.precision = precision;

			if (string.IsNullOrEmpty(unit))
			{
				this.lbUnit.Text = string.Empty;
				this.lbUnit.Visible = false;
			}
			else
			{
				this.lbUnit.Text = unit;
				this.lbUnit.Visible = true;
			}

			// Without an initial value the field counts as unsaved, so Save is enabled whenever
			// writable.
			this.btSave.Enabled = this.isWriteable;
		}

		/// <summary>
		/// Initialize text field value limit, unit text, current value
		/// Call this in LoadNode to init editor with the parameters
		/// </summary>
		/// <param name="value">initial value</param>
		/// <param name="min">Minimal value</param>
		/// <param name="max">Maximum value</param>
		/// <param name="unit">Unit string to show</param>
		/// <param name="precision">minimum and maximum value precision (in signs after .)</param>
		protected void Init(decimal value, decimal min, decimal max, string unit, int precision)
		{
			// Limits are stored first so the value is clamped against them. Save is then disabled,
			// because the Value setter's TextChanged enabled it.
			this.Init(min, max, unit, precision);
			this.Value = decimal.Round(value, precision);
			this.btSave.Enabled = false;
		}

		/// <summary>
		/// Value increment value for the up and down buttons
		/// </summary>
		protected decimal Increment
		{
			get 
			{
				return this.increment;
			}

			set
			{
				this.increment = value;
				// These buttons are enabled regardless of ReadOnly, so Increment must be set
				// before ReadOnly.
				this.hasIncrement = value != decimal.Zero;
				this.btPlus.Enabled = this.hasIncrement;
				this.btMinus.Enabled = this.hasIncrement;
			}
		}

		/// <summary>
		/// Should save value will be check against steps. so steps would be saved.
		/// </summary>
		/// <remarks>
		/// Min property of ValueEdit should be set
		/// </remarks>
		protected bool PreserveIncrement
		{
			get
			{
				return this.preserveIncrement;
			}

			set
			{
				this.preserveIncrement = value;
			}
		}

		/// <summary>
		/// Set read only mode
		/// </summary>
		protected bool ReadOnly
		{
			get
			{
				return !this.isWriteable;
			}

			set
			{
				this.isWriteable = !value;
				this.textValue.ReadOnly = value;

				this.btPlus.Enabled = this.hasIncrement && !value;
				this.btMinus.Enabled = this.hasIncrement && !value;
				this.btSave.Enabled = !value;
			}
		}

		/// <summary>
		/// Textbox key allow processing
		/// Esc - dirty changes clearing
		/// CR - save
		/// 
		/// for all the rest - check symbol
		/// </summary>
		private void textValue_KeyPress(object sender, KeyPressEventArgs e)
		{
			// Enter press - save changes
			if (e.KeyChar == '\r')
			{
				// Handled first so the carriage return is never inserted, even when Save is
				// disabled.
				e.Handled = true;
				if (this.btSave.Enabled)
				{
					this.btSave_Click(sender, EventArgs.Empty);
				}
			}

			// Escape press - avoid changes
			else if (e.KeyChar == (char)27)
			{
				this.textValue.Text = this.originalValue.ToString();
				// Setting Text re-enabled Save through TextChanged, so it is disabled after.
				this.btSave.Enabled = false;
				e.Handled = true;
			}

			// Sign press
			else if (e.KeyChar == '-')
			{            
				// A minus is accepted only when min is negative, the caret is at position 0, and
				// no leading minus would remain. For "-5" with nothing selected it is refused;
				// with the "-" selected it replaces it.
				if (!(this.min < 0
					&& this.textValue.SelectionStart == 0
					&& (this.textValue.Text.Length <= 0
						|| this.textValue.Text[0] != '-'
						|| this.textValue.SelectionLength >= 1)))
				{
					e.Handled = true;
					return;
				}
			}
			else if (e.KeyChar == '.' || e.KeyChar == ',')
			{
				// Both '.' and ',' map to the culture's first separator character. It is refused
				// at precision 0, or when a separator already exists outside the selection.
				char dot = Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator[0];
				if (this.precision <= 0 || TextBoxContainsNotSelected(this.textValue, dot))
				{
					e.Handled = true;
					return;
				}
				else
				{
					e.KeyChar = dot;
					return;
				}
			}

			// Control press overflow test
			else
			{
				// Digits and control keys such as Backspace pass. Pasted text bypasses this, so
				// btSave_Click parses again.
				if (!(char.IsDigit(e.KeyChar) || char.IsControl(e.KeyChar)))
				{
					e.Handled = true;
				}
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
		/// Save changes, used when exitting edition page
		/// </summary>
		protected void ForceSave()
		{
			if (this.isWriteable && this.btSave.Enabled)
			{
				this.btSave_Click(null, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Value save method
		/// </summary>
		private void btSave_Click(object sender, EventArgs e)
		{
			// sender is null when called from ForceSave.
			if (!this.isWriteable)
			{
				this.btSave.Enabled = false;
				return;
			}

			decimal v;
			if (!decimal.TryParse(this.textValue.Text, out v))
			{
				this.ValueTextError();
				return;
			}

			// check for the limits
			if (v < this.min)
			{
				// Out of range: the text becomes the limit and nothing is saved. The text change
				// re-enables Save, so the user must confirm.
				this.textValue.Text = this.min.ToString();
				this.ValueTextError();
				return;
			}
			else if (v > this.max)
			{
				this.textValue.Text = this.max.ToString();
				this.ValueTextError();
				return;
			}

			// check for increment steps
			if (this.preserveIncrement)
			{
				// Snaps down to a step counted from min. With min 0, step 4 and v 10: 10/4 = 2.5,
				// truncated to 2, so s = 8. The text becomes 8 and nothing is saved.
				decimal s = (long)decimal.Truncate((v - this.min) / this.increment) * this.increment + this.min;
				if (v != s)
				{
					this.textValue.Text = s.ToString();
					this.ValueTextError();
					return;
				}
			}

			try
			{
				// If OnSave throws, originalValue and Save stay unchanged, so Esc still restores
				// the last saved value.
				this.OnSave(v);

				this.originalValue = v;
				this.btSave.Enabled = false;
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, "Value save error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Plus button click - add increment
		/// </summary>
		private void btPlus_Click(object sender, EventArgs e)
		{
			if (!this.hasIncrement)
			{
				return;
			}
			decimal v = this.Value;
			if (v < this.max)
			{
				// The Value setter clamps the result, e.g. max 100, value 98 and step 5 give 100.
				// It is saved at once, without pressing Save.
				this.Value = v + this.increment;
				this.btSave_Click(sender, e);
			}
		}

		/// <summary>
		/// Minus button click - add decrement
		/// </summary>
		private void btMinus_Click(object sender, EventArgs e)
		{
			if (!this.hasIncrement)
			{
				return;
			}
			decimal v = this.Value;
			if (v > this.min)
			{
				this.Value = v - this.increment;
				this.btSave_Click(sender, e);
			}
		}

		/// <summary>
		/// enables and disables btSave dependent on wheter value changed and writeable
		/// </summary>
		private void textValue_TextChanged(object sender, EventArgs e)
		{
			// Save is enabled on any edit. The text is not compared with originalValue.
			if (this.btSave.Enabled != this.isWriteable)
			{
				this.btSave.Enabled = this.isWriteable;
			}
		}

		/// <summary>
		/// Check textBox for charachter within specified selection
		/// </summary>
		/// <param name="textBox">text box to check</param>
		/// <param name="ch">character to find</param>
		/// <returns>true if charachert was present not only within selection</returns>
		private static bool TextBoxContainsNotSelected(TextBox textBox, char ch)
		{
			int len = textBox.Text.Length;
			for (int i = 0; i < len; i++)
			{
				if (textBox.Text[i] == ch)
				{
					// A match inside the selection does not count, since typing replaces it. For
					// "1.5" with ".5" selected this returns false.
					if (i < textBox.SelectionStart || i >= textBox.SelectionStart + textBox.SelectionLength)
					{
						return true;
					}
				}
			}

			return false;
		}
	}
}
