using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace HMI.Controls
{
	/// <summary>
	/// Chart of a profile (values over a domain) with shapes and limit lines drawn over it. The
	/// first slot holding a profile sets the chart's domain and value range.
	/// </summary>
	[HMITranslatedDescription("Displays a profile with shapes and limits drawn over it.")]
	public partial class ProfileBox : Control
	{
		private readonly ProfileBoxDataSlot[] slots = new ProfileBoxDataSlot[4];
		private readonly ProfileBoxLimitsCollection limits = new ProfileBoxLimitsCollection();

		public ProfileBox()
		{
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
			Size = new Size(240, 120);
			for (int i = 0; i < slots.Length; i++)
			{
				slots[i] = new ProfileBoxDataSlot();
				slots[i].Changed += (s, e) => Invalidate();
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[HMIPortProperty(HMIPortDirection.Input, SortingOrder = 11)]
		public ProfileBoxDataSlot Data1 { get { return slots[0]; } }

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[HMIPortProperty(HMIPortDirection.Input, SortingOrder = 21)]
		public ProfileBoxDataSlot Data2 { get { return slots[1]; } }

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[HMIPortProperty(HMIPortDirection.Input, SortingOrder = 31)]
		public ProfileBoxDataSlot Data3 { get { return slots[2]; } }

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[HMIPortProperty(HMIPortDirection.Input, SortingOrder = 41)]
		public ProfileBoxDataSlot Data4 { get { return slots[3]; } }

		[Browsable(true), HMIBrowsable(true), Category("Appearance")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[HMITranslatedDescription("Limit lines drawn across the profile.")]
		public ProfileBoxLimitsCollection Limits { get { return limits; } }

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			var profile = slots.FirstOrDefault(s => s.Kind == ProfileBoxDataKind.Profile && s.Profile.Length > 0);
			if (profile == null)
				return;
			float x0 = profile.XOffset, x1 = profile.XOffset + profile.XScale * Math.Max(1, profile.Profile.Length - 1);
			float y0 = profile.Profile.Min(), y1 = profile.Profile.Max();
			if (x1 == x0) x1 = x0 + 1;
			if (y1 == y0) y1 = y0 + 1;
			Func<float, float> X = x => (x - x0) * (ClientSize.Width - 1) / (x1 - x0);
			Func<float, float> Y = y => (ClientSize.Height - 1) - (y - y0) * (ClientSize.Height - 1) / (y1 - y0);

			foreach (var limit in limits)
				using (var pen = new Pen(limit.Color))
					e.Graphics.DrawLine(pen, 0, Y(limit.Value), ClientSize.Width, Y(limit.Value));

			using (var pen = new Pen(ForeColor))
			{
				foreach (var slot in slots)
				{
					if (slot.Kind == ProfileBoxDataKind.Profile && slot.Profile.Length > 1)
						e.Graphics.DrawLines(pen, slot.Profile.Select((v, i) => new PointF(X(slot.XOffset + i * slot.XScale), Y(v))).ToArray());
					foreach (var v in slot.Items)
					{
						switch (slot.Kind)
						{
							case ProfileBoxDataKind.ScalarValue: e.Graphics.DrawLine(pen, 0, Y(v[0]), ClientSize.Width, Y(v[0])); break;
							case ProfileBoxDataKind.DomainScalarValue: e.Graphics.DrawLine(pen, X(v[0]), 0, X(v[0]), ClientSize.Height); break;
							case ProfileBoxDataKind.DomainRangeValue: e.Graphics.DrawRectangle(pen, Math.Min(X(v[0]), X(v[1])), 0, Math.Abs(X(v[1]) - X(v[0])), ClientSize.Height - 1); break;
							case ProfileBoxDataKind.Point2D: e.Graphics.DrawEllipse(pen, X(v[0]) - 2, Y(v[1]) - 2, 4, 4); break;
							case ProfileBoxDataKind.Circle2D: e.Graphics.DrawEllipse(pen, X(v[0] - v[2]), Y(v[1] + v[2]), X(v[0] + v[2]) - X(v[0] - v[2]), Y(v[1] - v[2]) - Y(v[1] + v[2])); break;
							case ProfileBoxDataKind.Segment2D: e.Graphics.DrawLine(pen, X(v[0]), Y(v[1]), X(v[2]), Y(v[3])); break;
						}
					}
				}
			}
		}
	}
}
