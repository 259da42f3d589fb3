/*
 * Builds a fixed-height picker from a read-only text box and a "..." button, as a base for
 * path-selection controls. A button click calls the abstract OnBrowseClick. There a derived
 * control shows its own dialog and writes the chosen path back through PathText. LayoutControl
 * locks the control's height to the text box's preferred height and sizes the button from that
 * height. It runs again after every layout pass and font change. TryGetFullPath lets derived
 * controls seed a dialog from a stored path without throwing on bad input.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Windows.Forms;
using System.Drawing;

namespace HMI.Controls
{
	[Designer("HMI.Design.Designers.FixedHeightControlDesigner, HMI.Design, Culture=neutral, PublicKeyToken=19e70c3b485211e1")]
	[VirtualKeyboardVisibility(VirtualKeyboardControlVisibility.Off)]
	public abstract class BaseFilesystemPicker : System.Windows.Forms.UserControl
	{
		TextBox textBox;
		Button button;

		protected abstract void OnBrowseClick();

		public BaseFilesystemPicker()
		{
			SetStyle(System.Windows.Forms.ControlStyles.FixedHeight, true);
			textBox = new TextBox();
			textBox.ReadOnly = true;
			textBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			button = new Button();
			button.Text = "...";
			button.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			button.Click += button_Click;
			// LayoutControl must run after both children exist, because the MinimumSize and
			// MaximumSize setters it triggers read textBox.Height.
			LayoutControl();
			SuspendLayout();
			Controls.Add(textBox);
			Controls.Add(button);
			ResumeLayout();
		}

		protected override Size DefaultSize
		{
			get
			{
				// The base Control constructor reads DefaultSize before this constructor assigns
				// textBox, so the null check falls back to 26.
				return new Size(200, textBox != null ? textBox.PreferredHeight : 26);
			}
		}

		void LayoutControl()
		{
			int width = Width;
			int height = textBox.PreferredHeight;
			// The button is 9/5 of the height, using integer division: a height of 20 gives a
			// button width of 36.
			int buttonWidth = height * 9 / 5;
			SuspendLayout();
			// A width of 0 leaves the width unconstrained. The overridden setters below replace
			// the height with textBox.Height in any case.
			MinimumSize = MaximumSize = new Size(0, height);
			Size = new Size(width, height);
			// This leaves a 1-pixel gap: with a width of 200 and a 36-wide button, the text box is
			// 163 wide and the button starts at x = 164.
			textBox.Width = width - buttonWidth - 1;
			textBox.Location = new Point(0, 0);
			button.Size = new Size(buttonWidth, height);
			button.Location = new Point(width - buttonWidth, 0);
			ResumeLayout(false);
		}

		protected override void OnLayout(LayoutEventArgs e)
		{
			base.OnLayout(e);
			LayoutControl();
		}

		protected override void OnFontChanged(EventArgs e)
		{
			base.OnFontChanged(e);
			LayoutControl();
		}

		void button_Click(object sender, EventArgs e)
		{
			OnBrowseClick();
		}


		[HMIBrowsable(false)]
		public override Image BackgroundImage
		{
			get
			{
				return base.BackgroundImage;
			}
			set
			{
				base.BackgroundImage = value;
			}
		}


		[HMIBrowsable(false)]
		public override ImageLayout BackgroundImageLayout
		{
			get
			{
				return base.BackgroundImageLayout;
			}
			set
			{
				base.BackgroundImageLayout = value;
			}
		}


		public override Size MaximumSize
		{
			get
			{
				return base.MaximumSize;
			}
			set
			{
				// The requested height is ignored; the height always follows the text box.
				base.MaximumSize = new Size(value.Width, textBox.Height);
			}
		}

		/// <summary>
		/// Height is always derived, so the designer writes this property only when a width limit
		/// is set.
		/// </summary>
		bool ShouldSerializeMaximumSize()
		{
			return MaximumSize.Width != 0;
		}

		public override Size MinimumSize
		{
			get
			{
				return base.MinimumSize;
			}
			set
			{
				base.MinimumSize = new Size(value.Width, textBox.Height);
			}
		}

		bool ShouldSerializeMinimumSize()
		{
			return MinimumSize.Width != 0;
		}

		protected string PathText
		{
			get
			{
				return textBox.Text;
			}
			set
			{
				textBox.Text = value ?? string.Empty;
				// Places the caret after the last character of the new text.
				textBox.Select(textBox.Text.Length, 0);
			}
		}

		/// <summary>
		/// Returns an empty string for null or whitespace input and for any path that
		/// Path.GetFullPath rejects. Relative paths resolve against the process's current
		/// directory.
		/// </summary>
		protected static string TryGetFullPath(string path)
		{
			if (string.IsNullOrWhiteSpace(path))
			{
				return string.Empty;
			}
			try
			{
				return Path.GetFullPath(path);
			}
			catch
			{
				return string.Empty;
			}
		}
	}
}
