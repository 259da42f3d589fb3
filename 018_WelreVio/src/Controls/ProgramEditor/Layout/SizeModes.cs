/*
 * Defines two small value types for layout. SizeMode pairs a DimensionMode for width with one for
 * height. SizeConstraint holds an optional width and height, where null shows as "Auto" in the
 * debugger. Both compare by value through Equals and the == operators. ToString returns only the
 * type name, so the debugger view comes from DebuggerDisplay.
 */
using System.Diagnostics;
using System.Drawing;

namespace WelreVio.Controls.ProgramEditor.Layout {
	[DebuggerDisplay("Width={Width}, Height={Height}")]
	struct SizeMode : System.IEquatable<SizeMode> {
		public DimensionMode Width { get; }
		public DimensionMode Height { get; }

		public bool IsFixed => Width == DimensionMode.Fixed && Height == DimensionMode.Fixed;
		/// <summary>
		/// Also true when both axes are fixed.
		/// </summary>
		public bool IsPartiallyFixed => Width == DimensionMode.Fixed || Height == DimensionMode.Fixed;

		public SizeMode(DimensionMode width, DimensionMode height) {
			this.Width = width;
			this.Height = height;
		}

		public SizeMode(DimensionMode mode) {
			Width = Height = mode;
		}

		public bool Equals(SizeMode other) {
			return this.Width == other.Width && this.Height == other.Height;
		}

		public override bool Equals(object obj) => obj is SizeMode mode && Equals(mode);
		/// <summary>
		/// XOR of the two hashes means that any mode with equal axes, such as Fixed, hashes to 0.
		/// </summary>
		public override int GetHashCode() => Width.GetHashCode() ^ Height.GetHashCode();

		public override string ToString() => nameof(SizeMode);

		public static SizeMode Fixed { get; } = new SizeMode(DimensionMode.Fixed);
		public static SizeMode FitContent { get; } = new SizeMode(DimensionMode.Shrink);
		public static SizeMode Filled { get; } = new SizeMode(DimensionMode.Fill);

		public static bool operator ==(SizeMode m1, SizeMode m2) => m1.Equals(m2);
		public static bool operator !=(SizeMode m1, SizeMode m2) => !m1.Equals(m2);
	}

	[DebuggerDisplay("{DebugString,nq}")]
	struct SizeConstraint : System.IEquatable<SizeConstraint> {
		/// <summary>
		/// The default value has both dimensions null, so IsEmpty is true.
		/// </summary>
		public static SizeConstraint Empty { get; }

		public int? Width { get; }
		public int? Height { get; }

		public bool IsEmpty => Width == null && Height == null;
		public bool IsFull => Width != null && Height != null;

		public SizeConstraint(int? width, int? height) {
			Width = width;
			Height = height;
		}

		public bool Equals(SizeConstraint other) {
			return Width == other.Width && Height == other.Height;
		}

		public override bool Equals(object obj) => obj is SizeConstraint other && Equals(other);
		public override int GetHashCode() => Width.GetHashCode() ^ Height.GetHashCode();

		string GetDimensionCaption(int? value) => value == null ? "Auto" : value.Value.ToString();

		/// <summary>
		/// A width of 200 with no height shows as "{200,Auto}", and a fully empty constraint shows
		/// as "Auto".
		/// </summary>
		string DebugString => IsEmpty ? "Auto" : $"{{{GetDimensionCaption(Width)},{GetDimensionCaption(Height)}}}";

		public override string ToString() => nameof(SizeConstraint);

		public static SizeConstraint GetWidthConstraint(int width) => new SizeConstraint(width, null);
		public static SizeConstraint GetHeightConstraint(int height) => new SizeConstraint(null, height);
		public static SizeConstraint GetFullConstraint(int width, int height) => new SizeConstraint(width, height);

		public static SizeConstraint GetFullConstraint(Size size) => new SizeConstraint(size.Width, size.Height);
	}
}
