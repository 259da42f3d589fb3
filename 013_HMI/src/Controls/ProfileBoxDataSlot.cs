using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace HMI.Controls
{
	/// <summary>
	/// Profile box: the data types of its inputs and limits. The control's own part is not held
	/// by any part of the studio.
	/// </summary>
	public partial class ProfileBox
	{
		public interface IPoint2DDataHandler { void SetData(float x, float y); }
		public interface IScalarFloatDataHandler { void SetData(float value); }
		public interface IFloatRangeDataHandler { void SetData(float begin, float end); }
		public interface ICircle2DDataHandler { void SetData(float x, float y, float radius); }
		public interface ISegment2DDataHandler { void SetData(float x1, float y1, float x2, float y2); }

		/// <summary>
		/// What a profile box data slot holds.
		/// </summary>
		public enum ProfileBoxDataKind
		{
			None,
			Profile,
			Overflow,
			ScalarValue,
			Point2D,
			DomainScalarValue,
			DomainRangeValue,
			Circle2D,
			Segment2D,
		}

		/// <summary>
		/// One input of a profile box: a profile (values over a domain with offset and scale), a
		/// scalar level, or shapes drawn over the profile (points, domain positions or ranges,
		/// circles, segments), single or in arrays. Overflow marks data too large to show.
		/// </summary>
		public class ProfileBoxDataSlot
		{
			private ProfileBoxDataKind kind;
			private bool isArray;
			private float[] profile;
			private float xOffset;
			private float xScale = 1.0f;
			private readonly List<float[]> items = new List<float[]>();

			public ProfileBoxDataKind Kind { get { return kind; } }
			public bool IsArray { get { return isArray; } }
			public float[] Profile { get { return profile; } }
			public float XOffset { get { return xOffset; } }
			public float XScale { get { return xScale; } }

			/// <summary>
			/// Values of the shapes held, one array of numbers a shape (x, y for a point, ...).
			/// </summary>
			public IList<float[]> Items { get { return items; } }

			/// <summary>
			/// Raised after every change of the slot, so its box redraws.
			/// </summary>
			public event EventHandler Changed;

			private void Set(ProfileBoxDataKind kind, bool isArray)
			{
				this.kind = kind;
				this.isArray = isArray;
				profile = null;
				xOffset = 0.0f;
				xScale = 1.0f;
				items.Clear();
			}

			private void OnChanged()
			{
				Changed?.Invoke(this, EventArgs.Empty);
			}

			public void SetData(IntPtr data, int count, float xOffset, float xScale)
			{
				var values = new float[count];
				Marshal.Copy(data, values, 0, count);
				SetData(values, xOffset, xScale);
			}

			public void SetData(float[] data, float xOffset, float xScale)
			{
				Set(data == null ? ProfileBoxDataKind.None : ProfileBoxDataKind.Profile, false);
				profile = data;
				this.xOffset = xOffset;
				this.xScale = xScale;
				OnChanged();
			}

			public void SetData(float[] data)
			{
				SetData(data, 0.0f, 1.0f);
			}

			public void SetOverflow()
			{
				Set(ProfileBoxDataKind.Overflow, false);
				OnChanged();
			}

			private void SetSingle(ProfileBoxDataKind kind, params float[] values)
			{
				Set(kind, false);
				items.Add(values);
				OnChanged();
			}

			public void SetScalarValue(double value) { SetSingle(ProfileBoxDataKind.ScalarValue, (float)value); }
			public void SetPoint2D(float x, float y) { SetSingle(ProfileBoxDataKind.Point2D, x, y); }
			public void SetDomainScalarValue(float value) { SetSingle(ProfileBoxDataKind.DomainScalarValue, value); }
			public void SetDomainRangeValue(float begin, float end) { SetSingle(ProfileBoxDataKind.DomainRangeValue, begin, end); }
			public void SetCircle2D(float x, float y, float radius) { SetSingle(ProfileBoxDataKind.Circle2D, x, y, radius); }
			public void SetSegment2D(float x1, float y1, float x2, float y2) { SetSingle(ProfileBoxDataKind.Segment2D, x1, y1, x2, y2); }

			/// <summary>
			/// Fills an array of count shapes; the callback writes shape i through the handler.
			/// </summary>
			private void SetArray<T>(ProfileBoxDataKind kind, int count, Action<int, T> fill) where T : class
			{
				Set(kind, true);
				for (int i = 0; i < count; i++)
				{
					var handler = new ItemHandler();
					fill(i, handler as T);
					items.Add(handler.Values);
				}
				OnChanged();
			}

			public void SetPoint2DArray(int count, Action<int, IPoint2DDataHandler> fill) { SetArray(ProfileBoxDataKind.Point2D, count, fill); }
			public void SetDomainScalarValuesArray(int count, Action<int, IScalarFloatDataHandler> fill) { SetArray(ProfileBoxDataKind.DomainScalarValue, count, fill); }
			public void SetDomainRangeValuesArray(int count, Action<int, IFloatRangeDataHandler> fill) { SetArray(ProfileBoxDataKind.DomainRangeValue, count, fill); }
			public void SetCircle2DArray(int count, Action<int, ICircle2DDataHandler> fill) { SetArray(ProfileBoxDataKind.Circle2D, count, fill); }
			public void SetSegment2DArray(int count, Action<int, ISegment2DDataHandler> fill) { SetArray(ProfileBoxDataKind.Segment2D, count, fill); }

			private sealed class ItemHandler : IPoint2DDataHandler, IScalarFloatDataHandler, IFloatRangeDataHandler, ICircle2DDataHandler, ISegment2DDataHandler
			{
				public float[] Values = new float[0];

				public void SetData(float value) { Values = new[] { value }; }
				public void SetData(float x, float y) { Values = new[] { x, y }; }
				public void SetData(float x, float y, float radius) { Values = new[] { x, y, radius }; }
				public void SetData(float x1, float y1, float x2, float y2) { Values = new[] { x1, y1, x2, y2 }; }
			}
		}

		/// <summary>
		/// A limit line drawn across the profile at a value, in its colour.
		/// </summary>
		public class ProfileBoxLimit
		{
			[GarmetraType("Real")]
			public float Value { get; set; }

			public System.Drawing.Color Color { get; set; } = System.Drawing.Color.Red;
		}

		public class ProfileBoxLimitsCollection : GenericListBase<ProfileBoxLimit>
		{
		}
	}
}
