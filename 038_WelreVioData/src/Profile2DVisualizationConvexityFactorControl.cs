using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace WelreVio.Data
{
	/// <summary>
	/// Vertical track bar with a vertical caption (Text) choosing the convexity factor of the
	/// profile 2D view, in tenths of the visualizer's factor. It reports its value the way
	/// Profile2DVisualizationSettingsControl reports rotation: while dragging, then once more on
	/// mouse up with MouseButtonIsDown false.
	/// </summary>
	public class Profile2DVisualizationConvexityFactorControl : UserControl
	{
		public class MouseButtonInfoEventArgs : EventArgs
		{
			public bool MouseButtonIsDown;
		}

		private readonly TrackBar trackBar;
		private readonly VerticalLabel label;

		public Profile2DVisualizationConvexityFactorControl()
		{
			label = new VerticalLabel { Dock = DockStyle.Left, Width = 20 };
			trackBar = new TrackBar
			{
				Orientation = Orientation.Vertical,
				Minimum = 0,
				Maximum = 50,
				TickFrequency = 5,
				Dock = DockStyle.Fill
			};
			trackBar.Scroll += (sender, e) => OnValueChanged(MouseButtons.HasFlag(MouseButtons.Left));
			trackBar.MouseUp += (sender, e) => OnValueChanged(false);
			Controls.Add(trackBar);
			Controls.Add(label);
			Width = 65;
		}

		public event EventHandler<MouseButtonInfoEventArgs> ValueChanged;

		public int Value
		{
			get { return trackBar.Value; }
			set { trackBar.Value = Math.Max(trackBar.Minimum, Math.Min(trackBar.Maximum, value)); }
		}

		[Browsable(true)]
		public override string Text
		{
			get { return label.Text; }
			set { label.Text = value; label.Invalidate(); }
		}

		private void OnValueChanged(bool mouseButtonIsDown)
		{
			if (ValueChanged != null)
				ValueChanged(this, new MouseButtonInfoEventArgs { MouseButtonIsDown = mouseButtonIsDown });
		}
	}
}
