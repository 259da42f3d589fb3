/*
 * Provides a toolbar zoom combo box whose text shows a whole percentage, while Value exposes the
 * same scale as a fraction (100 % is 1). Typed text is committed by Enter, by leaving the control,
 * by a list selection or by a mouse wheel step. Each of these goes through OnTextAccepted, which
 * parses the number, raises ValueChanged, rewrites the text as "N %" and saves it as the revert
 * text. Escape and failed parses restore that revert text. Setting Value from code reformats the
 * text without raising ValueChanged.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TallaRo.Data.Dialogs
{
	/// <summary>
	/// Represents a combo box with scale in percent.
	/// </summary>
	internal class ScaleComboBox : ToolStripComboBox
	{
		#region Members

		/// <summary>
		/// Value backup.
		/// </summary>
		private string backupValue = string.Empty;
		private bool isTextAccepted;
		/// <summary>
		/// Current scale in percent; the Value getter divides it by 100 and the setter multiplies
		/// by 100.
		/// </summary>
		private float value = 100;

		#endregion

		#region Events

		/// <summary>
		/// Invoked when a scale has changed.
		/// </summary>
		public event EventHandler ValueChanged;

		#endregion

		#region Properties

		/// <summary>
		/// Value.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public float Value
		{
			get { return value / 100; }
			set
			{
				// The 0.001 tolerance on percent values skips rewrites caused by float rounding,
				// and an empty Text forces the first rewrite.
				if (Math.Abs(value * 100 - this.value) > 0.001 || string.IsNullOrEmpty(Text))
				{
					// Update only if changed.
					this.value = value * 100;
					OnTextAccepted(false);
				}
			}
		}

		/// <summary>
		/// Text in combo.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new string Text
		{
			get { return base.Text; }
			set { base.Text = value; }
		}

		/// <summary>
		/// Gets combo box items.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public new ComboBox.ObjectCollection Items => base.Items;

		#endregion

		#region Constructor

		public ScaleComboBox()
		{
			ComboBox.Tag = "XC";
			ComboBox.Items.AddRange(new object[]
			{
				10,
				25,
				50,
				100,
				200,
				500,
				750,
				1000
			});
			ComboBox.Format += ComboBox_Format;
			ComboBox.MouseWheel += ComboBox_MouseWheel;
			ComboBox.DrawItem += ComboBox_DrawItem;
			// Owner drawing lets ComboBox_DrawItem render each list entry with the "N %" text that
			// ComboBox_Format produces.
			ComboBox.DrawMode = DrawMode.OwnerDrawFixed;
			ComboBox.SelectedIndexChanged += ComboBox_SelectedIndexChanged;
			ComboBox.FormattingEnabled = true;
		}

		private void ComboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			OnTextAccepted();
		}

		private void ComboBox_DrawItem(object sender, DrawItemEventArgs e)
		{
			e.DrawBackground();
			TextRenderer.DrawText(e.Graphics, ComboBox.GetItemText(ComboBox.Items[e.Index]), Font, e.Bounds, e.ForeColor, Color.Transparent);
		}

		#endregion

		private void ComboBox_MouseWheel(object sender, MouseEventArgs e)
		{
			// Setting SelectedIndex raises SelectedIndexChanged, which then commits the new scale
			// and notifies listeners.
			SelectedIndex = GetNextIndex(e.Delta > 0);
		}

		private void ComboBox_Format(object sender, ListControlConvertEventArgs e)
		{
			e.Value = string.Format("{0} %", (int)e.Value);
		}

		protected override bool ProcessCmdKey(ref Message m, Keys keyData)
		{
			if (keyData == Keys.Return)
			{
				OnTextAccepted();
				DroppedDown = false;
				return true;
			}
			if (keyData == Keys.Escape)
			{
				// Revert.
				DroppedDown = false;
				// After reverting, the Escape key is still passed to the base class, whereas
				// Return is consumed.
				Text = backupValue;
			}
			return base.ProcessCmdKey(ref m, keyData);
		}

		/// <summary>
		/// Processes changes.
		/// </summary>
		private void OnTextAccepted(bool parseAndNotify = true)
		{
			isTextAccepted = true;
			if (parseAndNotify)
			{
				int newValue;
				// Accepts "200 %", "200%" or "200". Decimals or other text fail and restore the
				// last accepted text without raising ValueChanged.
				if (!int.TryParse(Text.Replace("%", "").Trim(), out newValue))
				{
					// Int not found, set back text.
					Text = backupValue;
					return;
				}
				value = newValue;
				ValueChanged?.Invoke(this, EventArgs.Empty);
			}
			Text = string.Format("{0} %", (int)value);
			Select(Text.Length, 0);
			backupValue = Text;
		}

		protected override void OnTextChanged(EventArgs e)
		{
			base.OnTextChanged(e);
			isTextAccepted = false;
			// Seeds the revert text with the first text the control receives, before any value has
			// been accepted.
			if (string.IsNullOrEmpty(backupValue))
			{
				backupValue = Text;
			}
		}

		protected override void OnLeave(EventArgs e)
		{
			base.OnLeave(e);
			if (!isTextAccepted)
			{
				OnTextAccepted();
			}
		}

		/// <summary>
		/// Gets next zoom index.
		/// </summary>
		/// <param name="up">true for zoom in, false for zoom out.</param>
		private int GetNextIndex(bool up)
		{
			// Scanning toward the far end, maxIndex keeps the last item not past value. At 100
			// going up, the scan stops at index 3 and returns 4 (200); going down, it returns 2
			// (50). The loop never inspects the end item, and the result is clamped to the list
			// bounds.
			int index1 = up ? 0 : ComboBox.Items.Count - 1;
			int index2 = ComboBox.Items.Count - 1 - index1;
			int increment = up ? 1 : -1;
			int maxIndex = up ? -1 : ComboBox.Items.Count;
			for (int i = index1; i != index2; i += increment)
			{
				int item = (int)ComboBox.Items[i];
				if ((up && item > value) || (!up && item < value))
				{
					break;
				}
				maxIndex = i;
			}
			return up ? Math.Min(ComboBox.Items.Count - 1, maxIndex + 1) : Math.Max(0, maxIndex - 1);
		}
	}
}
