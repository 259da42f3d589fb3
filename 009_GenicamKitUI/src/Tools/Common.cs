using System;
using System.Drawing;
using System.Windows.Forms;

namespace GenicamKit.UI.Tools
{
	/// <summary>
	/// Contains common methods.
	/// </summary>
	static class Common
	{
		/// <summary>
		/// Configures the given text box as a box for entering IP addresses.
		/// </summary>
		public static void SetupIPTextBox(TextBox textBox)
		{
			// 238 is the GDI character set passed to the font; the fixed-width font lines up
			// address digits.
			textBox.Font = new Font(FontFamily.GenericMonospace, 9f, FontStyle.Regular, GraphicsUnit.Point, 238);
			textBox.MaxLength = 15;
			textBox.KeyPress += textIP_KeyPress;
		}

		/// <summary>
		/// Configures the given text box as a box for entering MAC addresses.
		/// </summary>
		public static void SetupMACTextBox(TextBox textBox)
		{
			textBox.Font = new Font(FontFamily.GenericMonospace, 9f, FontStyle.Regular, GraphicsUnit.Point, 238);
			// 17 characters fits six hex byte pairs with five separators.
			textBox.MaxLength = 17;
			textBox.KeyPress += textMAC_KeyPress;
		}

		/// <summary>
		/// Allows only characters valid in MAC address.
		/// </summary>
		static void textMAC_KeyPress(object sender, KeyPressEventArgs e)
		{
			// Other separator keys are turned into ':' before the check, so they are accepted.
			if (e.KeyChar == '/' || e.KeyChar == '\\' || e.KeyChar == ';' || e.KeyChar == ',')
			{
				e.KeyChar = ':';
			}

			// Control characters pass so Backspace and clipboard shortcuts still work; this
			// filters typing only, not the format.
			if (!(
				char.IsDigit(e.KeyChar) ||
				(e.KeyChar >= 'a' && e.KeyChar <= 'f') ||
				(e.KeyChar >= 'A' && e.KeyChar <= 'F') ||
				e.KeyChar == '-' || e.KeyChar == ':' ||
				char.IsControl(e.KeyChar)
			))
			{
				e.Handled = true;
			}
		}

		/// <summary>
		/// Allows only characters valid in IP addresses.
		/// </summary>
		static void textIP_KeyPress(object sender, KeyPressEventArgs e)
		{
			// ',', ';' and '/' are turned into '.' so they act as the octet separator.
			if (e.KeyChar == ',' || e.KeyChar == ';' || e.KeyChar == '/')
			{
				e.KeyChar = '.';
			}

			if (!(
				char.IsDigit(e.KeyChar) ||
				e.KeyChar == '.' ||
				char.IsControl(e.KeyChar)
			))
			{
				e.Handled = true;
			}
		}

		/// <summary>
		/// Creates an image depicting stylized dropdown arrow.
		/// </summary>
		public static Image CreateDropdownArrowImage()
		{
			var bitmap = new Bitmap(16, 5);

			using (var g = Graphics.FromImage(bitmap))
			{
				g.Clear(Color.Transparent);
				for (int i = 0; i < 5; ++i)
				{
					// Each row is two pixels shorter and one pixel lower, giving a downward
					// triangle 9 pixels wide and 5 tall in the left part of a 16-pixel image.
					g.FillRectangle(SystemBrushes.ControlText, i, i, 9 - i - i, 1);
				}
			}

			return bitmap;
		}

		/// <summary>
		/// Converts all characters disallowed by file system to underscore.
		/// </summary>
		public static string TextToSafeFileName(string text)
		{
			// The output has the same length as the input; each character is replaced, never
			// removed.
			var chars = new char[text.Length];
			char[] invalidChars = System.IO.Path.GetInvalidFileNameChars();

			for (int i = 0; i < text.Length; ++i)
			{
				char c = text[i];
				// Whitespace is replaced too, even though spaces are valid in file names.
				if (char.IsWhiteSpace(c) || char.IsControl(c))
				{
					c = '_';
				}
				else if (Array.IndexOf(invalidChars, c) > -1)
				{
					c = '_';
				}
				chars[i] = c;
			}
			
			return new string(chars);
		}
	}
}
