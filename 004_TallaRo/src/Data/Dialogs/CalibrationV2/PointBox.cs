/*
 * Edits an optional 2D point as text such as "(1.50; 2.00)". Setting Value stores the point and
 * rewrites the text. When focus leaves or Return or Escape is pressed, the text is parsed with
 * either of two regexes. If both numbers parse, point is updated and PointChanged is raised. If no
 * regex matches on focus loss, the focus change is cancelled. In every case the text is rewritten
 * from the stored point, so input that does not parse reverts.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using BravaRex;

namespace TallaRo.Data.Dialogs.CalibrationV2
{
	class PointBox : TextBox
	{
		Point2D? point;

		public event Action PointChanged;
		private readonly Regex regex;
		private readonly Regex regex2;
		private bool disableNotification;

		public PointBox()
		{
			// The current culture's currency decimal separator is placed in a character class, and
			// float.TryParse below also uses the current culture.
			string decimalSeparator = CultureInfo.CurrentCulture.NumberFormat.CurrencyDecimalSeparator;
			string floatPattern = "(-?[0-9]+[" + decimalSeparator + "]?[0-9]*" + ")";
			// regex requires surrounding parentheses. regex2 accepts a bare "x; y", and because it
			// is unanchored it can match inside longer text.
			regex = new Regex(@"\(" + floatPattern + @"\s*;\s*" + floatPattern + @"\)", RegexOptions.Compiled);
			regex2 = new Regex(floatPattern + @"\s*;\s*" + floatPattern, RegexOptions.Compiled);
		}

		[DefaultValue(null), Browsable(false)]
		public Point2D? Value
		{
			get { return point; }
			set
			{
				point = value;
				ShowValue(value);
			}
		}

		void ShowValue(Point2D? value)
		{
			// A null value displays a default Point2D, while point itself stays null.
			var p = value ?? new Point2D();
			try
			{
				// The flag stays set while Text is assigned, and Validate checks it before raising
				// PointChanged. The finally block clears it even if the assignment throws.
				disableNotification = true;
				Text = $"({p.X:F2}; {p.Y:F2})";
			}
			finally
			{
				disableNotification = false;
			}
		}

		bool Validate()
		{
			Match match = regex.Match(Text);
			if (!match.Success)
				match = regex2.Match(Text);
			if (match.Success)
			{
				var gpX = match.Groups[1];
				var gpY = match.Groups[2];
				float x, y;
				// If the text matches but a number fails to parse, point is kept and true is still
				// returned. PointChanged fires even when the new point equals the old one.
				if (float.TryParse(gpX.Value, out x) && float.TryParse(gpY.Value, out y))
				{
					point = new Point2D(x, y);
					if (!disableNotification)
						PointChanged?.Invoke();
				}
				return true;
			}
			return false;
		}

		protected override void OnValidating(CancelEventArgs e)
		{
			base.OnValidating(e);
			if (!Validate())
				e.Cancel = true;
			ShowValue(point);
		}

		protected override bool ProcessCmdKey(ref Message m, Keys keyData)
		{
			// Return and Escape do the same thing: validate, rewrite the text, and consume the
			// key.
			if (keyData == Keys.Return || keyData == Keys.Escape)
			{
				Validate();
				ShowValue(point);
				return true;
			}

			return base.ProcessCmdKey(ref m, keyData);
		}
	}
}
