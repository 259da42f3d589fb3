/*
 * Defines value types for geometry (vectors, planes, circles, rectangles), for classification
 * results and for model identifiers, plus handle classes that wrap pointers to native
 * circle-fitting and colorization objects. The value types compare field by field. Operator ==
 * uses float ==, while Equals uses float.Equals and string.Equals, and GetHashCode XORs the field
 * hashes, so composite types reuse the equality of the types they contain. The handle classes keep
 * a raw pointer, a disposed flag and an ownership flag. In NativeHandle, native memory is released
 * only when the handle owns it, and every pointer accessor throws once the handle is disposed.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.Collections;
using System.Collections.Generic;

namespace BravaRex
{
	/// <summary>
	/// Represents a vector in 3D space.
	/// </summary>
	[System.Diagnostics.DebuggerDisplay("DeltaX={DeltaX}, DeltaY={DeltaY}, DeltaZ={DeltaZ}, Length={Length}, Length2={Length2}")]
	public partial struct Vector3D
	{
		/// <summary>
		/// Each int is converted to float, so magnitudes beyond 2^24 can round; for example,
		/// 16777217 is stored as 16777216.
		/// </summary>
		public Vector3D(int deltaX, int deltaY, int deltaZ)
		{
			m_deltaX = deltaX;
			m_deltaY = deltaY;
			m_deltaZ = deltaZ;
		}

		public Vector3D(float deltaX, float deltaY, float deltaZ)
		{
			m_deltaX = deltaX;
			m_deltaY = deltaY;
			m_deltaZ = deltaZ;
		}

		public float DeltaX
		{
			get
			{
				return m_deltaX;
			}
			set
			{
				m_deltaX = value;
			}
		}

		public float DeltaY
		{
			get
			{
				return m_deltaY;
			}
			set
			{
				m_deltaY = value;
			}
		}

		public float DeltaZ
		{
			get
			{
				return m_deltaZ;
			}
			set
			{
				m_deltaZ = value;
			}
		}

		/// <summary>
		/// Uses float ==, so a NaN component makes two vectors unequal here, while Equals(Vector3D)
		/// reports them equal because float.Equals treats NaN as equal to NaN.
		/// </summary>
		public static bool operator == (Vector3D lhs, Vector3D rhs)
		{
			return lhs.m_deltaX == rhs.m_deltaX && lhs.m_deltaY == rhs.m_deltaY && lhs.m_deltaZ == rhs.m_deltaZ;
		}

		public static bool operator != (Vector3D lhs, Vector3D rhs)
		{
			return !(lhs == rhs);
		}

		/// <summary>
		/// Both arguments are values, so no null case arises; it defers to the instance
		/// Equals(Vector3D).
		/// </summary>
		public static bool Equals (Vector3D lhs, Vector3D rhs)
		{
			return lhs.Equals(rhs);
		}

		[return: MarshalAs(UnmanagedType.I1)]
		public override bool Equals (object obj)
		{
			if (obj == null) return false;

			// The exact runtime-type check runs before the unboxing cast, so a boxed value of any
			// other type returns false instead of throwing InvalidCastException.
			Type type = obj.GetType();
			if (this.GetType() != type) return false;

			return this.Equals((Vector3D)obj);
		}

		public override int GetHashCode ()
		{
			// The XOR ignores order and cancels equal pairs: (1, 2, 3) and (3, 2, 1) hash alike,
			// and (5, 5, 0) hashes like (0, 0, 0). This is allowed because Equals still compares
			// each component.
			return m_deltaX.GetHashCode() ^ m_deltaY.GetHashCode() ^ m_deltaZ.GetHashCode();
		}

		public override string ToString ()
		{
			// Formats with the current culture, so in a culture whose decimal separator is a
			// comma, 2.5 prints as "2,5" inside the comma-separated list.
			return string.Format(
				"{0}, {1}, {2}",
				DeltaX,
				DeltaY,
				DeltaZ);
		}
		#region private implementations

		/// <summary>
		/// Every constructor stores float components; a default Vector3D has all three at 0.
		/// </summary>
		private float m_deltaX;
		private float m_deltaY;
		private float m_deltaZ;

		/// <summary>
		/// The Equals overloads and the static Equals all end here; it uses float.Equals per
		/// component, which differs from operator == only for NaN.
		/// </summary>
		public bool Equals (Vector3D other)
		{
			return m_deltaX.Equals(other.m_deltaX) && m_deltaY.Equals(other.m_deltaY) && m_deltaZ.Equals(other.m_deltaZ);
		}

		#endregion
	}

	/// <summary>
	/// Represents a plane in 3D space.
	/// </summary>
	[System.Diagnostics.DebuggerDisplay("A={CoefficientA}, B={CoefficientB}, C={CoefficientC}, D={CoefficientD}")]
	public partial struct Plane3D
	{
		/// <summary>
		/// The coefficients are never normalized, so (1, 0, 0, 2) and (2, 0, 0, 4) compare unequal
		/// even though one is a scalar multiple of the other.
		/// </summary>
		public float CoefficientA
		{
			get
			{
				return m_a;
			}
			set
			{
				m_a = value;
			}
		}

		public float CoefficientB
		{
			get
			{
				return m_b;
			}
			set
			{
				m_b = value;
			}
		}

		public float CoefficientC
		{
			get
			{
				return m_c;
			}
			set
			{
				m_c = value;
			}
		}

		public float CoefficientD
		{
			get
			{
				return m_d;
			}
			set
			{
				m_d = value;
			}
		}

		/// <summary>
		/// Follows the same float == rule as Vector3D: NaN coefficients make this false even where
		/// Equals returns true.
		/// </summary>
		public static bool operator == (Plane3D lhs, Plane3D rhs)
		{
			return lhs.m_a == rhs.m_a && lhs.m_b == rhs.m_b && lhs.m_c == rhs.m_c && lhs.m_d == rhs.m_d;
		}

		public static bool operator != (Plane3D lhs, Plane3D rhs)
		{
			return !(lhs == rhs);
		}

		public static bool Equals (Plane3D lhs, Plane3D rhs)
		{
			return lhs.Equals(rhs);
		}

		[return: MarshalAs(UnmanagedType.I1)]
		public override bool Equals (object obj)
		{
			if (obj == null) return false;

			Type type = obj.GetType();
			if (this.GetType() != type) return false;

			return this.Equals((Plane3D)obj);
		}

		public override int GetHashCode ()
		{
			// Swapping coefficients leaves this hash unchanged; equal planes still hash alike
			// because the same four fields are combined.
			return m_a.GetHashCode() ^ m_b.GetHashCode() ^ m_c.GetHashCode() ^ m_d.GetHashCode();
		}

		public override string ToString ()
		{
			return string.Format(
				"{0}, {1}, {2}, {3}",
				CoefficientA,
				CoefficientB,
				CoefficientC,
				CoefficientD);
		}
		#region private implementations

		/// <summary>
		/// A default Plane3D has all four coefficients at 0.
		/// </summary>
		private float m_a;
		private float m_b;
		private float m_c;
		private float m_d;

		public bool Equals (Plane3D other)
		{
			return m_a.Equals(other.m_a) && m_b.Equals(other.m_b) && m_c.Equals(other.m_c) && m_d.Equals(other.m_d);
		}

		#endregion
	}

	/// <summary>
	/// Represents a circle in 3D space.
	/// </summary>
	[System.Diagnostics.DebuggerDisplay("Radius={Radius}, X={X}, Y={Y}, Z={Z}")]
	public partial class Circle3D
	{
		/// <summary>
		/// Copies the center, plane and radius from rhs into this existing instance, leaving rhs
		/// unchanged. rhs must be non-null, or the field reads throw NullReferenceException.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		public void op_Assign(Circle3D rhs)
		{
			m_center = rhs.m_center;
			m_plane = rhs.m_plane;
			m_radius = rhs.m_radius;
		}

		public Point3D Center
		{
			get
			{
				return m_center;
			}
			set
			{
				m_center = value;
			}
		}

		public Plane3D Plane
		{
			get
			{
				return m_plane;
			}
			set
			{
				m_plane = value;
			}
		}

		public float Radius
		{
			get
			{
				return m_radius;
			}
			set
			{
				m_radius = value;
			}
		}

		/// <summary>
		/// X, Y and Z are read-only views of the center and change only when Center is assigned.
		/// </summary>
		public float X
		{
			get
			{
				return m_center.X;
			}
		}

		public float Y
		{
			get
			{
				return m_center.Y;
			}
		}

		public float Z
		{
			get
			{
				return m_center.Z;
			}
		}

		/// <summary>
		/// Two null references are equal and a null and a non-null are not; otherwise the instance
		/// Equals(Circle3D) decides.
		/// </summary>
		public static bool Equals (Circle3D lhs, Circle3D rhs)
		{
			return lhs == null ? rhs == null : lhs.Equals(rhs);
		}

		[return: MarshalAs(UnmanagedType.I1)]
		public bool Equals (Circle3D other)
		{
			// The null check comes first so the field reads below cannot throw. The plane is
			// compared through Plane3D.Equals, so NaN coefficients match.
			if (other == null) return false;

			return m_center.Equals(other.m_center) && m_plane.Equals(other.m_plane) && m_radius.Equals(other.m_radius);
		}

		[return: MarshalAs(UnmanagedType.I1)]
		public override bool Equals (object obj)
		{
			if (obj == null) return false;

			Type type = obj.GetType();
			// Requires the exact runtime type, so an object of any other type, including a derived
			// one, returns false.
			if (this.GetType() != type) return false;

			return this.Equals((Circle3D)obj);
		}

		public override int GetHashCode ()
		{
			// Reads mutable fields, so changing Center, Plane or Radius after adding a circle to a
			// hash-based collection leaves its entry under the old hash.
			return m_center.GetHashCode() ^ m_plane.GetHashCode() ^ m_radius.GetHashCode();
		}

		#region private implementations

		private Point3D m_center;
		private Plane3D m_plane;
		private float m_radius;

		#endregion
	}

	/// <summary>
	/// Represents a 2D rectangle.
	/// </summary>
	[System.Diagnostics.DebuggerDisplay("Angle={Angle}, Width={Width}, Height={Height}, X={X}, Y={Y}")]
	public partial struct Rectangle2D
	{
		public float Height
		{
			get
			{
				return m_height;
			}
			set
			{
				m_height = value;
			}
		}

		/// <summary>
		/// True only when origin, angle, width and height all match Default's, compared through
		/// Equals.
		/// </summary>
		public bool IsDefault
		{
			[return: MarshalAs(UnmanagedType.I1)]
			get
			{
				Rectangle2D rhs = Default;
				return this.Equals(rhs);
			}
		}


		public Point2D Origin
		{
			get
			{
				return m_origin;
			}
			set
			{
				m_origin = value;
			}
		}

		public float Width
		{
			get
			{
				return m_width;
			}
			set
			{
				m_width = value;
			}
		}

		/// <summary>
		/// X and Y come from Origin; to change them, assign a new Origin.
		/// </summary>
		public float X
		{
			get
			{
				return m_origin.X;
			}
		}

		public float Y
		{
			get
			{
				return m_origin.Y;
			}
		}

		public static bool operator == (Rectangle2D lhs, Rectangle2D rhs)
		{
			// Compares the origin with Point2D's == operator and the floats with ==, whereas
			// Equals uses Equals for each field; the two can differ for NaN values.
			return (lhs.m_origin == rhs.m_origin) && (lhs.m_angle == rhs.m_angle) && (lhs.m_width == rhs.m_width) && (lhs.m_height == rhs.m_height);
		}

		[return: MarshalAs(UnmanagedType.I1)]
		public static bool operator != (Rectangle2D lhs, Rectangle2D rhs)
		{
			return !(lhs == rhs);
		}

		public float Angle
		{
			get
			{
				return m_angle;
			}
			set
			{
				m_angle = value;
			}
		}

		public static bool Equals (Rectangle2D lhs, Rectangle2D rhs)
		{
			return lhs.Equals(rhs);
		}

		[return: MarshalAs(UnmanagedType.I1)]
		public override bool Equals (object obj)
		{
			if (obj == null) return false;

			Type type = obj.GetType();
			if (this.GetType() != type) return false;

			return this.Equals((Rectangle2D)obj);
		}

		public override int GetHashCode ()
		{
			// Width and height cancel when equal, so 10x10 and 20x20 squares with the same origin
			// and angle share a hash.
			return m_angle.GetHashCode() ^ m_width.GetHashCode() ^ m_height.GetHashCode() ^ m_origin.GetHashCode();
		}

		public override string ToString ()
		{
			// Prints Origin in its own format first, then angle, width and height, then X and Y
			// again, so the origin coordinates appear twice.
			return string.Format(
				"{0}, {1}, {2}, {3}, {4}, {5}",
				Origin,
				Angle,
				Width,
				Height,
				X,
				Y);
		}
		#region private implementations

		/// <summary>
		/// A default Rectangle2D has a default Point2D origin and zero angle, width and height.
		/// </summary>
		private Point2D m_origin;
		private float m_angle;
		private float m_width;
		private float m_height;

		public bool Equals (Rectangle2D other)
		{
			return m_origin.Equals(other.m_origin) && m_angle.Equals(other.m_angle) && m_width.Equals(other.m_width) && m_height.Equals(other.m_height);
		}

		#endregion
	}

	/// <summary>
	/// Holds the name of a class and related confidence value.
	/// </summary>
	[System.Diagnostics.DebuggerDisplay("ClassName={ClassName}, Confidence={Confidence}, IsDefault={IsDefault}")]
	public partial struct ClassConfidence
	{
		/// <summary>
		/// Stores the name as given; a null name is accepted, and Equals, == and GetHashCode all
		/// handle it.
		/// </summary>
		public ClassConfidence(string className, float confidence)
		{
			m_className = className;
			m_confidence = confidence;
		}

		public string ClassName
		{
			get
			{
				return m_className;
			}
			set
			{
				m_className = value;
			}
		}

		public float Confidence
		{
			get
			{
				return m_confidence;
			}
			set
			{
				m_confidence = value;
			}
		}

		public bool IsDefault
		{
			[return: MarshalAs(UnmanagedType.I1)]
			get
			{
				// Equals compares with string.Equals and float.Equals, so a NaN confidence can
				// still match Default.
				ClassConfidence rhs = Default;
				return this.Equals(rhs);
			}
		}

		public static bool operator == (ClassConfidence lhs, ClassConfidence rhs)
		{
			// Class names are compared by string value. Two null names count as equal here,
			// as they do in Equals.
			return (lhs.m_className == rhs.m_className) && (lhs.m_confidence == rhs.m_confidence);
		}

		[return: MarshalAs(UnmanagedType.I1)]
		public static bool operator != (ClassConfidence lhs, ClassConfidence rhs)
		{
			return !(lhs == rhs);
		}

		public static bool Equals (ClassConfidence lhs, ClassConfidence rhs)
		{
			return lhs.Equals(rhs);
		}

		[return: MarshalAs(UnmanagedType.I1)]
		public override bool Equals (object obj)
		{
			if (obj == null) return false;

			Type type = obj.GetType();
			if (this.GetType() != type) return false;

			return this.Equals((ClassConfidence)obj);
		}

		public override int GetHashCode ()
		{
			// A null class name, for example in a default-constructed instance, hashes as 0.
			return (m_className == null ? 0 : m_className.GetHashCode()) ^ m_confidence.GetHashCode();
		}

		public override string ToString ()
		{
			return string.Format(
				"{0}, {1}",
				ClassName,
				Confidence);
		}
		#region private implementations

		private string m_className;
		private float m_confidence;

		public bool Equals (ClassConfidence other)
		{
			// The static string Equals is used, so null class names compare without throwing.
			return string.Equals(m_className, other.m_className) && m_confidence.Equals(other.m_confidence);
		}

		#endregion
	}

	/// <summary>
	/// Holds the name of a class and associated rectangle.
	/// </summary>
	[System.Diagnostics.DebuggerDisplay("ClassName={ClassName}, Score={Score}")]
	public partial class ClassifiedRectangle
	{
		/// <summary>
		/// Copies the rectangle value, the class-name reference and the score from rhs; rhs must be
		/// non-null.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		public void op_Assign(ClassifiedRectangle rhs)
		{
			m_rectangle = rhs.m_rectangle;
			m_className = rhs.m_className;
			m_score = rhs.m_score;
		}

		/// <summary>
		/// Performs no checks: a null class name or any score, negative or NaN, is stored as given.
		/// </summary>
		public ClassifiedRectangle(Rectangle2D rectangle, string className, float score)
		{
			m_rectangle = rectangle;
			m_className = className;
			m_score = score;
		}

		public string ClassName
		{
			get
			{
				return m_className;
			}
			set
			{
				m_className = value;
			}
		}

		public Rectangle2D Rectangle
		{
			get
			{
				return m_rectangle;
			}
			set
			{
				m_rectangle = value;
			}
		}

		public float Score
		{
			get
			{
				return m_score;
			}
			set
			{
				m_score = value;
			}
		}

		public static bool Equals (ClassifiedRectangle lhs, ClassifiedRectangle rhs)
		{
			// Null equals only null; otherwise the instance Equals(ClassifiedRectangle) decides.
			return lhs == null ? rhs == null : lhs.Equals(rhs);
		}

		[return: MarshalAs(UnmanagedType.I1)]
		public bool Equals (ClassifiedRectangle other)
		{
			if (other == null) return false;

			// Null class names compare without throwing; two nulls are equal.
			return m_rectangle.Equals(other.m_rectangle) && string.Equals(m_className, other.m_className) && m_score.Equals(other.m_score);
		}

		[return: MarshalAs(UnmanagedType.I1)]
		public override bool Equals (object obj)
		{
			if (obj == null) return false;

			Type type = obj.GetType();
			if (this.GetType() != type) return false;

			return this.Equals((ClassifiedRectangle)obj);
		}

		public override int GetHashCode ()
		{
			// A null class name hashes as 0.
			return m_rectangle.GetHashCode() ^ (m_className == null ? 0 : m_className.GetHashCode()) ^ m_score.GetHashCode();
		}

		#region private implementations

		private Rectangle2D m_rectangle;
		private string m_className;
		private float m_score;

		#endregion
	}

	/// <summary>
	/// Holds a circular axis and the width of the field around it.
	/// </summary>
	[System.Diagnostics.DebuggerDisplay("Width={Width}, IsDefault={IsDefault}")]
	public partial struct CircleFittingField
	{
		/// <summary>
		/// Width is stored without a sign or range check.
		/// </summary>
		public CircleFittingField(Circle2D axis, float width)
		{
			m_axis = axis;
			m_width = width;
		}

		public Circle2D Axis
		{
			get
			{
				return m_axis;
			}
			set
			{
				m_axis = value;
			}
		}

		public bool IsDefault
		{
			[return: MarshalAs(UnmanagedType.I1)]
			get
			{
				// True only when both the axis and the width equal Default's under Equals.
				CircleFittingField rhs = Default;
				return this.Equals(rhs);
			}
		}

		public float Width
		{
			get
			{
				return m_width;
			}
			set
			{
				m_width = value;
			}
		}

		public static bool operator == (CircleFittingField lhs, CircleFittingField rhs)
		{
			// Compares the axis with Circle2D's == operator and the width with float ==, while
			// Equals uses Circle2D.Equals and float.Equals.
			return (lhs.m_axis == rhs.m_axis) && (lhs.m_width == rhs.m_width);
		}

		[return: MarshalAs(UnmanagedType.I1)]
		public static bool operator != (CircleFittingField lhs, CircleFittingField rhs)
		{
			return !(lhs == rhs);
		}

		public static bool Equals (CircleFittingField lhs, CircleFittingField rhs)
		{
			return lhs.Equals(rhs);
		}

		[return: MarshalAs(UnmanagedType.I1)]
		public override bool Equals (object obj)
		{
			if (obj == null) return false;

			Type type = obj.GetType();
			if (this.GetType() != type) return false;

			return this.Equals((CircleFittingField)obj);
		}

		public override int GetHashCode ()
		{
			// Equal fields give equal hashes, because the same two values are combined here that
			// Equals compares.
			return m_axis.GetHashCode() ^ m_width.GetHashCode();
		}

		public override string ToString ()
		{
			return string.Format(
				"{0}, {1}",
				Axis,
				Width);
		}
		#region private implementations

		private Circle2D m_axis;
		private float m_width;

		public bool Equals (CircleFittingField other)
		{
			return m_axis.Equals(other.m_axis) && m_width.Equals(other.m_width);
		}

		#endregion
	}

	/// <summary>
	/// Holds a model directory and target device.
	/// </summary>
	[System.Diagnostics.DebuggerDisplay("ModelDirectory={ModelDirectory}, TargetDevice={TargetDevice}")]
	public partial class ClassifyObjectModelId
	{
		/// <summary>
		/// A null targetDevice is allowed and stays without a value; Equals and GetHashCode both
		/// accept it.
		/// </summary>
		public ClassifyObjectModelId(string modelDirectory, DeviceType? targetDevice)
		{
			m_modelDirectory = modelDirectory;
			m_targetDevice = targetDevice;
		}

		public string ModelDirectory
		{
			get
			{
				return m_modelDirectory;
			}
			set
			{
				m_modelDirectory = value;
			}
		}

		public DeviceType? TargetDevice
		{
			get
			{
				return m_targetDevice;
			}
			set
			{
				m_targetDevice = value;
			}
		}

		[System.Runtime.CompilerServices.SpecialName]
		public void op_Assign(ClassifyObjectModelId rhs)
		{
			// Copies the directory reference and the nullable device from rhs; rhs must be
			// non-null.
			m_modelDirectory = rhs.m_modelDirectory;
			m_targetDevice = rhs.m_targetDevice;
		}

		public static bool Equals (ClassifyObjectModelId lhs, ClassifyObjectModelId rhs)
		{
			// Null equals only null; otherwise the instance Equals(ClassifyObjectModelId) decides.
			return lhs == null ? rhs == null : lhs.Equals(rhs);
		}

		[return: MarshalAs(UnmanagedType.I1)]
		public bool Equals (ClassifyObjectModelId other)
		{
			if (other == null) return false;

			// Null model directories compare without throwing. For nullable devices, null equals
			// null.
			return string.Equals(m_modelDirectory, other.m_modelDirectory) && m_targetDevice.Equals(other.m_targetDevice);
		}

		[return: MarshalAs(UnmanagedType.I1)]
		public override bool Equals (object obj)
		{
			if (obj == null) return false;

			Type type = obj.GetType();
			if (this.GetType() != type) return false;

			return this.Equals((ClassifyObjectModelId)obj);
		}

		public override int GetHashCode ()
		{
			// A null model directory and a null device both hash to 0.
			return (m_modelDirectory == null ? 0 : m_modelDirectory.GetHashCode()) ^ m_targetDevice.GetHashCode();
		}

		#region private implementations

		private string m_modelDirectory;
		private DeviceType? m_targetDevice;

		#endregion
	}

	/// <summary>
	/// Owns a native circle fitting map.
	/// </summary>
	public abstract class NativeHandle : System.IDisposable
	{
		/// <summary>
		/// Reinterprets the IntPtr as a map pointer without checks. ownData decides whether this
		/// handle destroys and frees the map on Dispose or when SetPtr replaces it.
		/// </summary>
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public unsafe NativeHandle(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool ownData)
		{
			this.ptr = (selriren.CircleFittingMap*)ptr.ToPointer();
			disposed = false;
			isDataOwner = ownData;
		}

		/// <summary>
		/// Always takes ownership, so the map is destroyed and freed when this handle is disposed.
		/// </summary>
		internal unsafe NativeHandle(selriren.CircleFittingMap* own)
		{
			ptr = own;
			disposed = false;
			isDataOwner = true;
		}

		internal unsafe NativeHandle(selriren.CircleFittingMap* own, [MarshalAs(UnmanagedType.U1)] bool isDataOwner)
		{
			ptr = own;
			disposed = false;
			this.isDataOwner = isDataOwner;
		}

		internal bool IsDataOwner
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return isDataOwner;
			}
		}

		/// <summary>
		/// Throws ObjectDisposedException after Dispose(true); otherwise it returns the raw
		/// pointer, which is null after deallocation or SetPtr(null, ...).
		/// </summary>
		internal unsafe selriren.CircleFittingMap* GetNativePtr()
		{
			AssertDisposed();
			return ptr;
		}

		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		internal unsafe selriren.CircleFittingMap* GetNativeRef()
		{
			AssertDisposed();
			return ptr;
		}

		#region private members for shared_ptr-typed handles

		/// <summary>
		/// ptr may be null, disposed is set only by Dispose(true), and isDataOwner decides whether
		/// this handle frees ptr.
		/// </summary>
		private unsafe selriren.CircleFittingMap* ptr;
		private bool disposed;
		private bool isDataOwner;

		/// <summary>
		/// Destroys and frees only a non-null, owned map, then clears ptr in every case. A second
		/// call therefore does nothing, and a non-owning handle simply forgets its pointer.
		/// </summary>
		private unsafe void DeallocateNativeObject()
		{
			selriren.CircleFittingMap* old_ptr = ptr;
			if (old_ptr != null && isDataOwner)
			{
				// The map is destructed through its FittingMap form before its memory is released,
				// so the destructor runs on still-allocated memory.
				Module1.DestructFittingMap((selriren.FittingMap*)old_ptr);
				Module1.delete(old_ptr, 24ul);
			}
			ptr = null;
		}

		/// <summary>
		/// Every pointer accessor and SetPtr call this first; it throws with the runtime type's
		/// name once Dispose(true) has run.
		/// </summary>
		protected void AssertDisposed ()
		{
			if (disposed)
				throw new ObjectDisposedException(this.GetType().Name);
		}

		#endregion

		#region private members for struct-typed handles

		/// <summary>
		/// Frees the old map only if this handle owned it and it differs from new_ptr. For example,
		/// an owning handle holding A, given SetPtr(B, false), destroys A and keeps B without
		/// owning it; SetPtr(A, true) while holding A frees nothing.
		/// </summary>
		internal unsafe void SetPtr(selriren.CircleFittingMap* new_ptr, [MarshalAs(UnmanagedType.U1)] bool owner)
		{
			AssertDisposed();

			selriren.CircleFittingMap* old_ptr = ptr;
			ptr = new_ptr;
			if (isDataOwner && (old_ptr != new_ptr))
			{
				if (old_ptr != null)
				{
					Module1.DestructFittingMap((selriren.FittingMap*)old_ptr);
					Module1.delete(old_ptr, 24ul);
				}
			}

			// Ownership is updated even when the pointer is unchanged, so SetPtr(ptr, false) gives
			// up ownership without freeing anything.
			isDataOwner = owner;
		}
		#endregion

		#region IDisposable Members

		[HandleProcessCorruptedStateExceptions()]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			// The disposing path sets disposed before deallocating, so accessors throw afterwards
			// even if deallocation throws. The other path frees memory without setting the flag.
			if (disposing)
			{
				disposed = true;
				DeallocateNativeObject();
			}
			else
			{
				DeallocateNativeObject();
			}
		}

		/// <summary>
		/// A second call is harmless: DeallocateNativeObject finds ptr null and frees nothing.
		/// SuppressFinalize runs only after the native memory is released.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		#endregion

		#region IHandle Members

		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public unsafe IntPtr Handle
		{
			get
			{
				// Returns the raw pointer as an IntPtr for interop, with the same disposed check
				// as GetNativePtr.
				AssertDisposed();
				return (IntPtr)ptr;
			}
		}

		#endregion

		#region IDisposed Members

		/// <summary>
		/// Unlike the pointer accessors, reading this never throws.
		/// </summary>
		public bool IsDisposed
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get { return this.disposed; }
		}

		#endregion
	}

	/// <summary>
	/// Adds no behavior: each constructor forwards unchanged to NativeHandle, so its ownership
	/// rules apply.
	/// </summary>
	public abstract class NativeHandleWrapper : NativeHandle
	{
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public NativeHandleWrapper(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool ownData)
			: base(ptr, ownData)
		{
		}

		internal unsafe NativeHandleWrapper(selriren.CircleFittingMap* own, [MarshalAs(UnmanagedType.U1)] bool isDataOwner)
			: base(own, isDataOwner)
		{
		}

		internal unsafe NativeHandleWrapper(selriren.CircleFittingMap* own)
			: base(own)
		{
		}
	}

	/// <summary>
	/// Holds a map used for fitting circles.
	/// </summary>
	public partial class CircleFittingMap : NativeHandleWrapper
	{
		/// <summary>
		/// Disposed together with the native handle, but only on the disposing path.
		/// </summary>
		private readonly FittingMap m_fittingMap;

		public void ReservedHook()
		{
		}

		[HandleProcessCorruptedStateExceptions()]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				// base.Dispose(true) runs inside try so that m_fittingMap is still disposed in
				// finally if releasing the native map throws.
				try
				{
					base.Dispose(true);
				}
				finally
				{
					((System.IDisposable)m_fittingMap).Dispose();
				}
			}
			else
			{
				// Only native memory is released here. Under the dispose pattern, m_fittingMap, a
				// managed object, is left alone outside an explicit Dispose.
				base.Dispose(false);
			}
		}
	}

	/// <summary>
	/// Owns a native image colorization state.
	/// </summary>
	public abstract partial class NativeStateHandle : System.IDisposable
	{
		/// <summary>
		/// Follows the same ownership pattern as NativeHandle, for a colorization-state pointer;
		/// ownData decides whether this handle is responsible for releasing it.
		/// </summary>
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public unsafe NativeStateHandle(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool ownData)
		{
			this.ptr = (selriren.ColorizeImageState*)ptr.ToPointer();
			disposed = false;
			isDataOwner = ownData;
		}

		internal unsafe NativeStateHandle(selriren.ColorizeImageState* own)
		{
			ptr = own;
			disposed = false;
			isDataOwner = true;
		}

		internal unsafe NativeStateHandle(selriren.ColorizeImageState* own, [MarshalAs(UnmanagedType.U1)] bool isDataOwner)
		{
			ptr = own;
			disposed = false;
			this.isDataOwner = isDataOwner;
		}

		internal bool IsDataOwner
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return isDataOwner;
			}
		}

		/// <summary>
		/// Throws ObjectDisposedException after Dispose(true); otherwise it returns the raw state
		/// pointer.
		/// </summary>
		internal unsafe selriren.ColorizeImageState* GetNativePtr()
		{
			AssertDisposed();
			return ptr;
		}

		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		internal unsafe selriren.ColorizeImageState* GetNativeRef()
		{
			AssertDisposed();
			return ptr;
		}

		#region private members for shared_ptr-typed handles

		/// <summary>
		/// disposed is set only by Dispose(true), and isDataOwner records whether this handle is
		/// responsible for the state.
		/// </summary>
		private unsafe selriren.ColorizeImageState* ptr;
		private bool disposed;
		private bool isDataOwner;

		protected void AssertDisposed ()
		{
			if (disposed)
				throw new ObjectDisposedException(this.GetType().Name);
		}

		#endregion

		#region IDisposable Members

		[HandleProcessCorruptedStateExceptions()]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			// disposed is set before DeallocateNativeObject, so the accessors throw afterwards
			// even if deallocation throws.
			if (disposing)
			{
				disposed = true;
				DeallocateNativeObject();
			}
			else
			{
				DeallocateNativeObject();
			}
		}

		/// <summary>
		/// Releases the native state before SuppressFinalize.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		#endregion

		#region IHandle Members

		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public unsafe IntPtr Handle
		{
			get
			{
				AssertDisposed();
				return (IntPtr)ptr;
			}
		}

		#endregion

		#region IDisposed Members

		/// <summary>
		/// Never throws, so callers can check it before touching Handle.
		/// </summary>
		public bool IsDisposed
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get { return this.disposed; }
		}

		#endregion
	}

	/// <summary>
	/// Adds no behavior: each constructor forwards unchanged to NativeStateHandle.
	/// </summary>
	public abstract class NativeStateWrapper : NativeStateHandle
	{
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public NativeStateWrapper(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool ownData)
			: base(ptr, ownData)
		{
		}

		internal unsafe NativeStateWrapper(selriren.ColorizeImageState* own, [MarshalAs(UnmanagedType.U1)] bool isDataOwner)
			: base(own, isDataOwner)
		{
		}

		internal unsafe NativeStateWrapper(selriren.ColorizeImageState* own)
			: base(own)
		{
		}
	}

	/// <summary>
	/// Holds min, max, and negate settings of image colorization.
	/// </summary>
	[System.Diagnostics.DebuggerDisplay("MaxValue={MaxValue}, MinValue={MinValue}, Negate={Negate}")]
	public partial class ColorizeImageState : NativeStateWrapper
	{
		private IList<byte> m_indices;

		[System.Runtime.CompilerServices.SpecialName]
		public unsafe void op_Assign(ColorizeImageState rhs)
		{
			// Assigning into a disposed state throws here, before rhs is touched; a disposed rhs
			// throws in its own GetNativeRef or GetNativePtr.
			AssertDisposed();
			// If rhs owns its data, the native assignment copies its settings into the object this
			// handle already points to, so the two stay separate. Otherwise this handle is pointed
			// at rhs's native object with owner set to false.
			if (rhs.IsDataOwner)
				Module1.selriren__ColorizeImageState_operator__assignref(GetNativeRef(), rhs.GetNativeRef());
			else
				SetPtr(rhs.GetNativePtr(), false);
		}
	}
}
