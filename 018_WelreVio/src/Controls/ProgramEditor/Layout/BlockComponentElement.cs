/*
 * Wraps a block component as a layout element. Its bounds, shrunk by the padding, are pushed to
 * the component's Align. Changes through Size, Location or SetBounds align immediately unless
 * layout is suspended. While suspended, a pending flag is set, and the alignment runs once
 * ResumeLayout(true) brings the counter back to zero. GetPreferredSize measures the component
 * inside the padding, then pins fixed dimensions to the current size.
 */
using WelreVio.Program;
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;

namespace WelreVio.Controls.ProgramEditor.Layout
{
	[DebuggerDisplay("{Name,nq}")]
	class BlockComponentElement<T> : ILayoutElement where T : IBlockComponent
	{
		private Rectangle rectangle = Rectangle.Empty;
		private Padding padding = new Padding();
		private int suspensionCounter = 0;
		private T component;
		private bool pendingLayouts = false;

		public SizeConstraint MaxSize { get; set; }
		public Padding Padding
		{
			get { return this.padding; }
			set
			{
				if (!this.padding.Equals(value))
				{
					this.padding = value;
				}
			}
		}

		public T Component
		{
			get { return this.component; }
			set
			{
				this.component = value;
				// Takes over the component's current bounds without calling Align; a null
				// component resets the bounds to empty.
				this.rectangle = this.component?.Bounds ?? Rectangle.Empty;
				if (this.component != null)
				{
					// Connectors and labels supply their own Name, and other components use
					// ToString. A null component leaves the previous Name in place.
					switch (this.component)
					{
						case IPortConnector upc: this.Name = upc.Name; break;
						case IBlockLabel ul: this.Name = ul.Name; break;
						default:
							this.Name = this.component?.ToString();
							break;
					}
				}
			}
		}

		public SizeMode SizeMode { get; set; }

		public string Name { get; set; } = typeof(T).Name;

		public Size Size
		{
			get { return this.rectangle.Size; }
			set
			{
				// With no component, size and location changes are silently ignored.
				if (this.Component == null) return;
				if (value != this.rectangle.Size)
					this.SetBounds(new Rectangle(this.rectangle.Location, value));
			}
		}

		public Point Location
		{
			get { return this.rectangle.Location; }
			set
			{
				if (this.Component == null) return;
				if (value != this.rectangle.Location)
					this.SetBounds(new Rectangle(value, this.rectangle.Size));
			}
		}

		private Rectangle GetInnerRect(Rectangle outerRect)
		{
			// Example: bounds (10,20,100,50) with padding 5 on every side give an inner rectangle
			// of (15,25,90,40).
			return new Rectangle(outerRect.Location.X + this.Padding.Left, outerRect.Location.Y + this.Padding.Top,
				outerRect.Width - this.Padding.Horizontal, outerRect.Height - this.Padding.Vertical);
		}

		public void SetBounds(Rectangle rectangle)
		{
			if (this.rectangle != rectangle)
			{
				this.rectangle = rectangle;
				this.Layout();
			}
		}

		private void Layout()
		{
			if (this.suspensionCounter == 0)
			{
				this.Component?.Align(this.GetInnerRect(this.rectangle));
				this.pendingLayouts = false;
			}
			else
			{
				this.pendingLayouts = true;
			}
		}

		void ILayoutElement.SuspendLayout()
		{
			this.suspensionCounter++;
		}

		void ILayoutElement.ResumeLayout(bool performLayout)
		{
			// Extra resumes are ignored, so the counter never goes below zero. ResumeLayout(false)
			// keeps the pending flag set for a later Layout.
			if (this.suspensionCounter == 0) return;
			this.suspensionCounter--;
			if (this.pendingLayouts && performLayout && this.suspensionCounter == 0)
			{
				this.Layout();
			}
		}

		public Size GetPreferredSize(Size preferredSize)
		{
			if (this.SizeMode.IsFixed)
				return this.Size;

			if (this.Component != null)
			{
				// Example: offered 100x40 with horizontal padding 10 and vertical padding 6, the
				// component is asked for 90x34, and padding is added back to its answer.
				Size fixedInsideSize = this.Component.GetSize(new Size(
					preferredSize.Width - this.Padding.Horizontal,
					preferredSize.Height - this.Padding.Vertical));
				fixedInsideSize.Width += this.Padding.Horizontal;
				fixedInsideSize.Height += this.Padding.Vertical;

				if (this.SizeMode.Height == DimensionMode.Fixed)
				{
					fixedInsideSize.Height = this.Size.Height;
				}
				if (this.SizeMode.Width == DimensionMode.Fixed)
				{
					fixedInsideSize.Width = this.Size.Width;
				}
				return fixedInsideSize;
			}
			// Without a component the preferred size is empty, unless both dimensions are fixed.
			return Size.Empty;
		}
	}
}
