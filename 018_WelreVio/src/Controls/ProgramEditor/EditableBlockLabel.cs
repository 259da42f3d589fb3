using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using TallaRo.Controls;
using TallaRo.Controls.Drawing;
using WelreVio.Program;

namespace WelreVio.Controls.ProgramEditor
{
	/// <summary>
	/// Default label of filter block
	/// </summary>
	internal class EditableBlockLabel : IBlockLabel
	{
		/// <summary>
		/// Name of the label
		/// </summary>
		public string Name => this.Control?.Text ?? string.Empty;

		/// <summary>
		/// <see cref="IBlockComponent.Control"/>
		/// </summary>
		public Control Control => EditorSession?.Control;

		/// <summary>
		/// Current bounds
		/// </summary>
		public Rectangle Bounds { get; set; }

		/// <summary>
		/// Parent view
		/// </summary>
		public IProgramView View { get; }

		/// <summary>
		/// Edit session
		/// </summary>
		public IValueSession<string> EditorSession { get; set; }

		/// <summary>
		/// If true, the control is visible
		/// </summary>
		public bool Visible
		{
			get
			{
				// Visibility is reported from whether an edit session control exists, not from the
				// control's own Visible flag, so setting false does not make this getter return
				// false.
				return EditorSession?.Control != null;
			}
			set
			{
				if (this.Control != null)
				{
					this.Control.Visible = value;
				}
			}
		}

		/// <summary>
		/// Text color
		/// </summary>
		public Color ForeColor
		{
			get
			{
				// Both the session and its control are null-checked here; either being null falls
				// back to black.
				return EditorSession?.Control?.ForeColor ?? Color.Black;
			}
			set
			{
				if (this.Control != null)
				{
					this.Control.ForeColor = value;
				}
			}
		}

		/// <summary>
		/// Queried to check whether the block name is valid
		/// (the width is clamped when it returns false)
		/// </summary>
		public event Func<bool> IsBlockNameValid;

		/// <summary>
		/// <see cref="IBlockComponent.PerformLayout"/>
		/// </summary>
		public void PerformLayout()
		{
			Align(Bounds);
		}

		/// <summary>
		/// <see cref="IBlockLabel.UpdateExecutionResults(InstanceExecutionResult)"/>
		/// </summary>
		void IBlockLabel.UpdateExecutionResults(InstanceExecutionResult results)
		{
			// ignore
		}

		/// <summary>
		/// Align inner controls
		/// </summary>
		public void Align(Rectangle rectangle)
		{
			this.Bounds = rectangle;

			// Layout of the whole canvas is held while the box is resized, and resumed with a
			// forced layout pass afterwards.
			View.Canvas.GetControl().SuspendLayout();

			// Inside a session host only the size is taken, which leaves the position to the host;
			// elsewhere the box is placed at the rectangle directly.
			if (this.Control?.Parent is SessionControlHost)
			{
				this.Control.Size = rectangle.Size;
			}
			else
			{
				this.Control?.SetBounds(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
			}

			View.Canvas.GetControl().ResumeLayout(true);
		}

		/// <summary>
		/// <see cref="IBlockComponent.GetHeight(int)"/>
		/// </summary>
		public int GetHeight(int width)
		{
			if (Control == null)
			{
				return 0;
			}

			// One text line plus vertical padding; the width argument is ignored, so the label
			// never wraps.
			return Control.Padding.Vertical + Control.Font.Height;
		}

		/// <summary>
		/// <see cref="IBlockLabel.GetMinimumWidth"/>
		/// </summary>
		public int GetMinimumWidth()
		{
			return Block.MinimumWidth;
		}

		/// <summary>
		/// <see cref="IBlockComponent.GetSize(BlockCompression)"/>
		/// </summary>
		public Size GetSize(BlockCompression compression)
		{
			if (Control == null)
			{
				return Size.Empty;
			}

			// Measured unbounded in both directions, so the width is the full single-line width of
			// the name.
			var size = SciTextRenderer.MeasureText(Name, EditorFonts.Expression, new Size(int.MaxValue, int.MaxValue), Padding.Empty);

			// Only an invalid name is clamped: at least the block minimum, at most 800 rescaled
			// for DPI. A valid name keeps its measured width.
			if (IsBlockNameValid?.Invoke() == false)
			{
				size.Width = Math.Min(HighDPIHelper.Rescale(800), Math.Max(this.GetMinimumWidth(), size.Width));
			}

			return size;
		}

		/// <summary>
		/// <see cref="IBlockComponent.GetSize(Size)"/>
		/// </summary>
		Size IBlockComponent.GetSize(Size preferredSize)
		{
			return GetSize(BlockCompression.Name);
		}

		public void Paint(PaintEventArgs args)
		{
		}

		/// <summary>
		/// Associated view
		/// </summary>
		public EditableBlockLabel(IProgramView view)
		{
			View = view;
		}
	}
}
