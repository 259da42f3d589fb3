/*
 * Shows a call-signature tip for an editor control: character, key, mouse and caret events from
 * the owner control decide when to ask the intellisense service for signatures at the caret. The
 * tip opens on an activator character, is refreshed on later characters and caret moves, and is
 * hidden by Escape, a mouse click or an empty result. The signatures go into a borderless TipForm
 * placed just above the text where the call begins. Inside it, a SignatureSelector keeps the "n of
 * m" index. A SignatureViewer draws the chosen signature with the current argument, and the
 * selector's change event keeps the viewer in step with that index.
 */
using TallaRo.Controls;
using TallaRo.Drawing;
using WelreVio.Expressions;
using ZENLEVIO.Common;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;

namespace WelreVio.Controls
{
	/// <summary>
	/// Represents a tooltip control displaying symbol signature under cursor.
	/// </summary>
	internal class CallTip : IDisposable
	{
		/// <summary>
		/// Represents an indication of activation capabilities.
		/// </summary>
		/// <remarks>
		/// This enumeration type is a "flag enum" (it's defined with <see cref="FlagsAttribute"/>),
		/// so it can be combined using bitwise conjunction (e.g. <see cref="TipContextActivatorType.Activator"/> | <see cref="TipContextActivatorType.Deactivator"/>) or tested bitwise (e.g. <c>(value &amp; TipContextActivatorType.ArgumentChanger) == TipContextActivatorType.ArgumentChanger</c>).
		/// </remarks>
		[Flags]
		public enum TipContextActivatorType
		{
			/// <summary>
			/// No capabilities at the indicated position.
			/// </summary>
			None = 0,

			/// <summary>
			/// Current context symbol tip is influenced by a character at indicated position.
			/// </summary>
			Activator = 1,

			/// <summary>
			/// Current context symbol tip signature argument is influenced by a character at indicated position.
			/// </summary>
			ArgumentChanger = 2,

			/// <summary>
			/// Currently shown tip is deactivated by a character at indicated position.
			/// </summary>
			Deactivator = 4
		}

		/// <summary>
		/// Supplies the text, caret position, events and screen coordinates of characters; the
		/// intellisense service turns text plus position into signatures, the argument index and
		/// the start of the call.
		/// </summary>
		private readonly IAutoCompleteOwnerControl ownerControl;
		private readonly IIntellisense intellisense;

		private readonly TipForm form;
		private int openIndex;

		/// <summary>
		/// Lets Dispose run its unsubscribing only once.
		/// </summary>
		private bool disposed;

		public bool Visible
		{
			get
			{
				return this.form != null && this.form.Visible;
			}
		}

		public void Hide()
		{
			this.form?.Hide();
		}

		public CallTip(IAutoCompleteOwnerControl ownerControl, IIntellisense intellisense)
		{
			this.ownerControl = ownerControl;

			this.ownerControl.CharAdded += OwnerControl_CharAdded;

			this.ownerControl.KeyDown += OwnerControl_KeyDown;
			this.ownerControl.KeyUp += OwnerControl_KeyUp;
			this.ownerControl.MouseDown += OwnerControl_MouseDown;
			this.ownerControl.CurrentPositionChanged += OwnerControl_CurrentPositionChanged;

			this.ownerControl.GetControl().PreviewKeyDown += CallTip_PreviewKeyDown;
			// The tip gets the editor control so that clicks on the tip can hand focus back to it.
			this.form = new TipForm(this.ownerControl.GetControl());
			this.intellisense = intellisense;
		}

		private void OwnerControl_MouseDown(object sender, MouseEventArgs e)
		{
			if (this.form.Visible)
			{
				this.form.Hide();
			}
		}

		private void CallTip_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
		{
			// this is for allow user to select text that is under tooltip,
			// so users can read an entire tooltip and does not stop text selection
			if (e.Control && e.KeyData == (Keys.LButton | Keys.ShiftKey | Keys.Control))
			{
				if (this.form.Visible)
				{
					this.form.Opacity = 0.2d;
				}
			}
		}

		private void OwnerControl_KeyUp(object sender, KeyEventArgs e)
		{
			if (this.form.Visible)
			{
				this.form.Opacity = 1d;
			}
		}

		/// <summary>
		/// Up/Down are taken only if no earlier KeyDown handler has handled them. Escape also
		/// suppresses the key press so the editor never receives the character.
		/// </summary>
		private void OwnerControl_KeyDown(object sender, KeyEventArgs e)
		{
			switch (e.KeyData)
			{
				// if the tooltip is visible, we stop propagation of these keys to allow user to use navigation keys
				// for navigation in tooltip's signatures
				case Keys.Up:
					if (this.form.Visible && !e.Handled)
					{
						this.form.ShowPreviousSignature();
						e.Handled = true;
					}
					break;

				case Keys.Down:
					if (this.form.Visible && !e.Handled)
					{
						this.form.ShowNextSignature();
						e.Handled = true;
					}
					break;
				case Keys.Escape:

					// we need to take care about Escape key too
					if (this.form.Visible)
					{
						this.form.Hide();
						e.Handled = true;
						e.SuppressKeyPress = true;
					}
					break;
			}
		}

		/// <summary>
		/// Caret moves only refresh an open tip; opening happens solely through
		/// OwnerControl_CharAdded.
		/// </summary>
		private void OwnerControl_CurrentPositionChanged(object sender, EventArgs e)
		{
			if (this.form.Visible)
			{
				this.UpdateSignatures(this.ownerControl.CursorPosition);
			}
		}

		/// <summary>
		/// Requests signatures at the position and then shows or hides the form. While it is
		/// visible, it switches to a signature long enough for the current argument, sets the
		/// highlighted argument and moves the form above the call.
		/// </summary>
		private void UpdateSignatures(int position)
		{
			this.form.Signatures = this.intellisense.GetSignatureTips(this.ownerControl.Text, position).ToList();
			// Show can give the form focus, so focus is returned to the editor to keep typing
			// going there.
			if (this.form.Signatures.Any() && !this.form.Visible)
			{
				this.openIndex = position;
				this.form.Show(this.ownerControl.GetControl());
				this.form.Opacity = 1d;
				ownerControl.GetControl().Focus();
			}
			else if (!this.form.Signatures.Any() && this.form.Visible)
			{
				this.form.Hide();
			}

			if (this.form.Visible)
			{
				int argIndex = this.intellisense.GetSignatureArgumentIndexAt(this.ownerControl.Text, position);

				if (this.form.SignatureViewer.Signature.Arguments != null)
				{
					// Example: the shown signature has 2 arguments and argIndex is 2 (the third).
					// Since 2 < 3, the overload with the fewest arguments among those with at
					// least 3 is picked. If none qualifies, IndexOf normally yields -1, which the
					// selector setter wraps to the last signature.
					if (this.form.SignatureViewer.Signature.Arguments.Count() < argIndex + 1)
					{
						var best = this.form.Signatures
						.Where(s => s.Arguments != null)
						.Where(s => s.Arguments.Count() >= argIndex + 1)
						.OrderBy(s => s.Arguments.Count())
						.FirstOrDefault(); ;
						// Changing the index raises CurrentSignatureIndexChanged, which replaces
						// the viewer's Signature before the argument index is applied below.
						this.form.SignatureSelector.CurrentSignatureIndex = this.form.Signatures.ToList().IndexOf(best);
					}
				}

				this.form.SignatureViewer.CurrentArgumentIndex = argIndex;

				// The point starts at the screen location of the call's first character. It is
				// raised by the form height so the tip sits above the line, and shifted left by
				// the viewer's offset so the signature text, not the selector, lines up with the
				// code.
				Point p = this.ownerControl.GetCharacterScreenLocation(this.intellisense.GetSignatureBegin(this.ownerControl.Text, position));
				p.Y -= this.form.Height;
				p.X -= this.form.SignatureViewer.Left;
				this.form.Location = p;
			}
		}

		/// <summary>
		/// The position is the index of the added character, and position + 1 is the caret just
		/// after it. The bounds check keeps Text[position] in range; while the tip is open, any
		/// character refreshes it.
		/// </summary>
		private void OwnerControl_CharAdded(int position)
		{
			if (this.form.Visible
				|| position >= 0 && position < this.ownerControl.Text.Length && this.intellisense.IsCallTipsActivator(this.ownerControl.Text[position]))
			{
				this.UpdateSignatures(position + 1);
			}
		}

		public void Dispose()
		{
			this.Dispose(true);
		}

		/// <summary>
		/// Detaches every handler the constructor attached, then disposes the form; disposed is set
		/// even when disposing is false.
		/// </summary>
		private void Dispose(bool disposing)
		{
			if (disposed == false && disposing == true)
			{
				this.ownerControl.CharAdded -= OwnerControl_CharAdded;
				this.ownerControl.KeyDown -= OwnerControl_KeyDown;
				this.ownerControl.KeyUp -= OwnerControl_KeyUp;
				this.ownerControl.MouseDown -= OwnerControl_MouseDown;
				this.ownerControl.CurrentPositionChanged -= OwnerControl_CurrentPositionChanged;
				this.ownerControl.GetControl().PreviewKeyDown -= CallTip_PreviewKeyDown;
				this.form.Dispose();
			}

			disposed = true;
		}

		/// <summary>
		/// A single-row table holds the selector in column 0 and the viewer in column 1, and the
		/// borderless form auto-sizes around it.
		/// </summary>
		private class TipForm : Form
		{
			private readonly TableLayoutPanel tablePanel = new TableLayoutPanel();
			public SignatureViewer SignatureViewer { get; } = new SignatureViewer();
			public SignatureSelector SignatureSelector { get; } = new SignatureSelector();

			private List<CallSignature> signatures;

			private readonly Control tippedControl;

			public TipForm(Control tippedControl)
			{
				this.tippedControl = tippedControl;

				this.InitializeComponent();
				// A non-selectable tip does not take focus away from the editor.
				this.SetStyle(ControlStyles.Selectable, false);
				this.SetStyle(ControlStyles.ResizeRedraw, true);
			}

			public IEnumerable<CallSignature> Signatures
			{
				get
				{
					return this.signatures;
				}

				// Equal sequences are ignored, so repeated queries on each caret move keep the
				// overload chosen with Up/Down. Null is stored as an empty list, and only a real
				// change resets the view.
				set
				{
					if (this.signatures == null && value == null)
					{
						return;
					}

					if (this.signatures != null && value != null && this.signatures.SequenceEqual(value))
					{
						return;
					}

					this.signatures = value != null ? value.ToList() : new List<CallSignature>();
					this.OnSignaturesChanged();
				}
			}

			public void ShowPreviousSignature()
			{
				this.SignatureSelector.CurrentSignatureIndex--;
			}

			public void ShowNextSignature()
			{
				this.SignatureSelector.CurrentSignatureIndex++;
			}

			/// <summary>
			/// ElementAtOrDefault returns the default value instead of throwing when the index is
			/// out of range, for example with an empty list.
			/// </summary>
			private void SignatureSelector_CurrentSignatureIndexChanged(object sender, EventArgs e)
			{
				this.SignatureViewer.Signature = this.signatures.ElementAtOrDefault(this.SignatureSelector.CurrentSignatureIndex);
				this.Invalidate();
			}

			/// <summary>
			/// Setting SignatureCount resets the selector index to 0 without raising its event, so
			/// the viewer is set to the first signature here directly.
			/// </summary>
			private void OnSignaturesChanged()
			{
				this.SuspendLayout();
				this.SignatureSelector.SignatureCount = this.signatures.Count;
				this.SignatureViewer.Signature = this.signatures.FirstOrDefault();
				this.Invalidate();
				this.ResumeLayout();
				this.PerformLayout();
			}

			/// <summary>
			/// The viewer's width is capped at 500 pixels, which Measure uses as its wrapping
			/// width; the form grows and shrinks with its content.
			/// </summary>
			private void InitializeComponent()
			{
				this.SuspendLayout();

				this.SignatureViewer.MaximumSize = new Size(500, 0);
				this.SignatureViewer.Visible = true;
				this.SignatureViewer.Click += Signature_Click;
				this.SignatureViewer.DoubleClick += Signature_Click;

				this.SignatureSelector.Dock = DockStyle.Bottom;
				this.SignatureSelector.CurrentSignatureIndexChanged += this.SignatureSelector_CurrentSignatureIndexChanged;
				this.SignatureSelector.Click += Signature_Click;
				this.SignatureSelector.DoubleClick += Signature_Click;

				this.tablePanel.SuspendLayout();
				this.tablePanel.Margin = Padding.Empty;
				this.tablePanel.RowCount = 1;
				this.tablePanel.ColumnCount = 2;
				this.tablePanel.Dock = DockStyle.Fill;
				this.tablePanel.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
				this.tablePanel.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
				this.tablePanel.RowStyles.Add(new RowStyle(SizeType.AutoSize));
				this.tablePanel.AutoSize = true;
				this.tablePanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
				this.tablePanel.Controls.Add(this.SignatureSelector, 0, 0);
				this.tablePanel.Controls.Add(this.SignatureViewer, 1, 0);

				this.Controls.Add(this.tablePanel);

				this.FormBorderStyle = FormBorderStyle.None;
				this.AutoSize = true;
				this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
				this.MinimumSize = new Size(100, this.Font.Height);
				this.BackColor = Color.White;
				this.Padding = new Padding(3);
				this.ShowInTaskbar = false;
				this.StartPosition = FormStartPosition.Manual;

				this.tablePanel.ResumeLayout(false);
				this.tablePanel.PerformLayout();
				this.ResumeLayout(false);
				this.PerformLayout();
			}

			/// <summary>
			/// Clicking anywhere on the tip sends focus back to the editor.
			/// </summary>
			private void Signature_Click(object sender, EventArgs e)
			{
				this.tippedControl.Focus();
			}

			/// <summary>
			/// One is subtracted from width and height because DrawRectangle includes the right and
			/// bottom edges, which would otherwise fall outside the form.
			/// </summary>
			protected override void OnPaint(PaintEventArgs e)
			{
				e.Graphics.FillRectangle(Brushes.White, this.ClientRectangle);
				e.Graphics.DrawRectangle(Pens.Black, 0, 0, this.Width - 1, this.Height - 1);
			}
		}

		/// <summary>
		/// Shows "n of m" between an up triangle on the left and a down triangle on the right; a
		/// click in the left or right square of side Height steps backward or forward.
		/// </summary>
		private class SignatureSelector : Control
		{
			public event EventHandler CurrentSignatureIndexChanged;

			private int signatureCount;
			private int currentSignatureIndex;

			public string Status
			{
				get
				{
					// The text is one-based: index 0 of 3 reads "1 of 3".
					return Translator.Tr("{0} of {1}", this.currentSignatureIndex + 1, this.signatureCount);
				}
			}

			public int SignatureCount
			{
				get { return this.signatureCount; }
				set
				{
					if (this.signatureCount != value)
					{
						this.signatureCount = value;
						this.currentSignatureIndex = 0;
						this.OnSignatureCountChanged();
					}
				}
			}

			public int CurrentSignatureIndex
			{
				get { return this.currentSignatureIndex; }
				set
				{
					// Out-of-range values wrap around: with 3 signatures, setting -1 gives 2 and
					// setting 3 gives 0.
					if (this.currentSignatureIndex != value)
					{
						this.currentSignatureIndex = value;
						if (this.currentSignatureIndex < 0)
						{
							this.currentSignatureIndex = this.signatureCount - 1;
						}
						else if (this.currentSignatureIndex >= this.signatureCount)
						{
							this.currentSignatureIndex = 0;
						}

						this.OnCurrentSignatureIndexChanged();
					}
				}
			}

			private void OnCurrentSignatureIndexChanged()
			{
				this.UpdateSize();
				this.CurrentSignatureIndexChanged?.Invoke(this, EventArgs.Empty);
			}

			private void OnSignatureCountChanged()
			{
				this.UpdateSize();
			}

			private void UpdateSize()
			{
				Size textSize = Size.Empty;
				// With one signature or none, the size stays empty, so the selector takes no room.
				// Otherwise the three extra heights leave space for both triangles around the
				// text.
				if (this.SignatureCount > 1)
				{
					using (Graphics g = this.CreateGraphics())
					{
						textSize = TextRenderer.MeasureText(g, this.Status, this.Font, new Size(Int32.MaxValue, Int32.MaxValue), TextFormatFlags.NoClipping | TextFormatFlags.NoPadding);
						textSize.Width += 3 * textSize.Height;
					}
				}

				this.Size = textSize;
			}

			protected override void OnMouseDown(MouseEventArgs e)
			{
				int mouseX = e.X;
				// The two click zones match the Height-wide squares in which OnPaint draws the
				// triangles.
				if (mouseX < this.Height)
				{
					this.CurrentSignatureIndex--;
				}
				else if (mouseX > this.Width - this.Height)
				{
					this.CurrentSignatureIndex++;
				}

				base.OnMouseDown(e);
			}

			protected override void OnPaint(PaintEventArgs e)
			{
				base.OnPaint(e);
				if (this.SignatureCount > 0)
				{
					TextRenderer.DrawText(e.Graphics, this.Status, this.Font, this.ClientRectangle, SystemColors.ControlText, TextFormatFlags.HorizontalCenter | TextFormatFlags.NoClipping | TextFormatFlags.VerticalCenter | TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.PreserveGraphicsTranslateTransform | TextFormatFlags.NoPadding);

					// The value 0.866 is sin 60°, so k is the side of an equilateral triangle
					// whose height is Height - 2t. For a height of 16, t = 4 and k ≈ 9.24, which
					// fits inside the 16-pixel end zone.
					int t = this.Height / 4;
					float k = (this.Height - t - t) / (float)0.866;
					e.Graphics.SmoothingMode = SmoothingMode.HighQuality;
					e.Graphics.FillPolygon(SystemBrushes.ControlText, new PointF[] { new PointF(t, this.Height - t), new PointF(t + k, this.Height - t), new PointF(t + k / 2, t) });
					e.Graphics.FillPolygon(SystemBrushes.ControlText, new PointF[] { new PointF(this.Width - t - k, t), new PointF(this.Width - t, t), new PointF(this.Width - t - k / 2, this.Height - t) });
				}
			}

			public SignatureSelector()
			{
				this.SetStyle(ControlStyles.Selectable, false);
				this.SetStyle(ControlStyles.ResizeRedraw, true);
				this.DoubleBuffered = true;
			}
		}

		/// <summary>
		/// Draws the selected signature as a tooltip document with the current argument, sizing
		/// itself to the measured text.
		/// </summary>
		private class SignatureViewer : Control
		{
			private CallSignature signature;
			private int currentArgumentIndex;

			public CallSignature Signature
			{
				get { return this.signature; }
				set
				{
					if (!this.signature.Equals(value))
					{
						this.signature = value;
						this.OnSignatureChanged();
					}
				}
			}

			public int CurrentArgumentIndex
			{
				get { return this.currentArgumentIndex; }
				set
				{
					if (this.currentArgumentIndex != value)
					{
						this.currentArgumentIndex = value;
						this.OnCurrentArgumentIndexChanged();
					}
				}
			}

			/// <summary>
			/// A changed argument changes the highlighted text, so the viewer is both resized and
			/// repainted.
			/// </summary>
			private void OnCurrentArgumentIndexChanged()
			{
				this.Size = this.GetDescriptionSize();
				this.Invalidate();
			}

			private void OnSignatureChanged()
			{
				this.Size = this.GetDescriptionSize();
			}

			/// <summary>
			/// The prefix key depends on whether the signature's tag marks a constructor or another
			/// function; tags that are not IdentifierInfo get an empty key.
			/// </summary>
			private ToolTipDocument GetDescription()
			{
				string prefixKey;
				if (this.Signature.Tag is IdentifierInfo identifierInfo)
				{
					// and then we just need to know exactly is it constructor or function
					if (identifierInfo.Type == IdentifierType.Constructor)
					{
						prefixKey = "intellisense_constructor";
					}
					else
					{
						prefixKey = "intellisense_function";
					}
				}
				else
				{
					prefixKey = string.Empty;
				}

				return this.Signature.CreateTipDocument(prefixKey, this.CurrentArgumentIndex);
			}

			protected override void OnPaint(PaintEventArgs e)
			{
				base.OnPaint(e);

				// Measuring and drawing both build the document from the current Signature and
				// argument index, so the measured size matches what is painted.
				ToolTipRenderer.Draw(e.Graphics, this.GetDescription(), this.Font, new Rectangle(Point.Empty, this.ClientRectangle.Size), false);
			}

			private Size GetDescriptionSize()
			{
				Size size;
				using (Graphics g = this.CreateGraphics())
				{
					size = ToolTipRenderer.Measure(g, this.GetDescription(), this.Font, this.MaximumSize.Width, false);
				}

				return size;
			}

			public SignatureViewer()
			{
				this.SetStyle(ControlStyles.Selectable, false);
				this.SetStyle(ControlStyles.ResizeRedraw, true);
				this.DoubleBuffered = true;
			}
		}
	}
}
