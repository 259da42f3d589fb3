using System;
using System.Runtime.InteropServices;
using System.Diagnostics;

namespace BravaRex
{
    /// <summary>
    /// This data structure defines straight line in 2D space in equation form. The line is
    /// defined as A*x + B*y + C = 0.
    /// </summary>
    [DebuggerDisplay("A={CoefficientA}, B={CoefficientB}, C={CoefficientC}, Orientation={Orientation}")]
    public partial struct Line2D
    {
        private float m_a;

        private float m_b;

        private float m_c;

        /// <summary>
        /// Returns whether two lines are equal, with absolute precision.
        /// </summary>
        [return: MarshalAsAttribute(UnmanagedType.U1)]
        public static bool Equals(Line2D lhs, Line2D rhs)
        {
            return lhs.Equals(rhs);
        }

        /// <summary>
        /// Tests for equality with other line. Returns whether two lines are equal, with
        /// absolute precision.
        /// </summary>
        [return: MarshalAsAttribute(UnmanagedType.U1)]
        public bool Equals(Line2D other)
        {
            // float.Equals treats NaN as equal to NaN, unlike the == operator below, so two lines
            // with a NaN coefficient are equal here but not under ==.
            return
                m_a.Equals(other.m_a) &&
                m_b.Equals(other.m_b) &&
                m_c.Equals(other.m_c);
        }

        /// <summary>
        /// Tests for equality with other object. First checks if other object is
        /// <see cref="Line2D"/>. If so, it returns result of equality test with other line
        /// through <see cref="Equals(Line2D)"/>, otherwise it returns false. Returns
        /// whether two lines are equal, with absolute precision.
        /// </summary>
        [return: MarshalAsAttribute(UnmanagedType.U1)]
        public override bool Equals(Object obj)
        {
            if (obj == null)
            {
                return false;
            }
            Type thisType = this.GetType();
            Type thatType = obj.GetType();
            // The exact runtime type must match, so a boxed value of another type is never equal
            // even if it converts.
            if (thisType != thatType)
            {
                return false;
            }

            return Equals((Line2D)obj);
        }

        /// <summary>
        /// Computes and returns the hash of the object. See
        /// http://msdn.microsoft.com/en-us/library/system.object.gethashcode.aspx.
        /// </summary>
        public override int GetHashCode()
        {
            // XOR hashing makes permuted coefficients collide; for example, A=1,B=2,C=3 and
            // A=3,B=2,C=1 share a hash.
            return
                m_a.GetHashCode() ^
                (m_b.GetHashCode() ^ m_c.GetHashCode());
        }

        /// <summary>Return string representation of this instance.</summary>
        public override String ToString()
        {
            return String.Format("{0}, {1}, {2}", CoefficientA, CoefficientB, CoefficientC);
        }

        /// <summary>Line 2D coefficient for variable x.</summary>
        public float CoefficientA { get { return m_a; } set { m_a = value; } }

        /// <summary>Line 2D coefficient for variable y.</summary>
        public float CoefficientB { get { return m_b; } set { m_b = value; } }

        /// <summary>Line 2D constant term.</summary>
        public float CoefficientC { get { return m_c; } set { m_c = value; } }

        /// <summary>
        /// Returns whether two lines are equal, with absolute precision.
        /// </summary>
        [return: MarshalAsAttribute(UnmanagedType.U1)]
        public static bool operator == (Line2D lhs,
            Line2D rhs)
        {
            // Uses IEEE comparison: NaN never equals itself, and 0 equals -0, which differs from
            // Equals(Line2D).
            return
                lhs.m_a == rhs.m_a &&
                lhs.m_b == rhs.m_b &&
                lhs.m_c == rhs.m_c;
        }

        /// <summary>
        /// Returns whether two lines are not equal, with absolute precision.
        /// </summary>
        [return: MarshalAsAttribute(UnmanagedType.U1)]
        public static bool operator != (Line2D lhs,
            Line2D rhs)
        {
            return !(lhs == rhs);
        }

    };

    /// <summary>
    /// This data structure defines straight line in 3D space by a point
    /// (x, y, z) and a direction (deltaX, deltaY, deltaZ).
    /// </summary>
    [DebuggerDisplay("X={X}, Y={Y}, Z={Z}, DeltaX={DeltaX}, DeltaY={DeltaY}")]
    public partial class Line3D
    {
        private float m_x;

        private float m_y;

        private float m_z;

        private float m_deltaX;

        private float m_deltaY;

        private float m_deltaZ;

        /// <summary>
        /// Returns whether two instance objects are equal.
        /// </summary>
        [return: MarshalAsAttribute(UnmanagedType.U1)]
        public static bool Equals(Line3D lhs,
            Line3D rhs)
        {
            // Two null references are equal; a null left side with a non-null right side is not.
            return (lhs == null) ? (rhs == null) : lhs.Equals(rhs);
        }

        /// <summary>
        /// Tests for equality with other line. Returns whether two lines are equal, with
        /// absolute precision.
        /// </summary>
        [return: MarshalAsAttribute(UnmanagedType.U1)]
        public bool Equals(Line3D other)
        {
            if (other == null)
            {
                return false;
            }

            return
                m_x.Equals(other.m_x) &&
                (m_y.Equals(other.m_y) &&
                 (m_z.Equals(other.m_z) &&
                  (m_deltaX.Equals(other.m_deltaX) &&
                   (m_deltaY.Equals(other.m_deltaY) &&
                    m_deltaZ.Equals(other.m_deltaZ)))));
        }

        /// <summary>
        /// Tests for equality with other object. First checks if other object is
        /// <see cref="Line3D"/>. If so, it returns result of equality test with other line
        /// through <see cref="Equals(Line3D)"/>, otherwise it returns false. Returns
        /// whether two lines are equal, with absolute precision.
        /// </summary>
        [return: MarshalAsAttribute(UnmanagedType.U1)]
        public override bool Equals(Object obj)
        {
            if (obj == null)
            {
                return false;
            }
            Type thisType = GetType();
            Type thatType = obj.GetType();
            if (thisType != thatType)
            {
                return false;
            }

            return Equals((Line3D)obj);
        }

        /// <summary>
        /// Computes and returns the hash of the object. See
        /// http://msdn.microsoft.com/en-us/library/system.object.gethashcode.aspx.
        /// </summary>
        public override int GetHashCode()
        {
            // Every field is hashed, so the hash changes whenever a setter changes a field; an
            // instance used as a dictionary key must not be mutated.
            return
                m_x.GetHashCode() ^
                (m_y.GetHashCode() ^
                 (m_z.GetHashCode() ^
                  (m_deltaX.GetHashCode() ^
                   (m_deltaY.GetHashCode() ^
                    m_deltaZ.GetHashCode()))));
        }

        /// <summary>
        /// Direction component along x.
        /// </summary>
        public Single DeltaX { get { return m_deltaX; } set { m_deltaX = value; } }

        /// <summary>
        /// Direction component along y.
        /// </summary>
        public Single DeltaY { get { return m_deltaY; } set { m_deltaY = value; } }

        /// <summary>
        /// Direction component along z.
        /// </summary>
        public Single DeltaZ { get { return m_deltaZ; } set { m_deltaZ = value; } }

        /// <summary>
        /// x coordinate of the point.
        /// </summary>
        public Single X { get { return m_x; } set { m_x = value; } }

        /// <summary>
        /// y coordinate of the point.
        /// </summary>
        public Single Y { get { return m_y; } set { m_y = value; } }

        /// <summary>
        /// z coordinate of the point.
        /// </summary>
        public Single Z { get { return m_z; } set { m_z = value; } }

        /// <summary>
        /// Performs copy constructing on members of <paramref name="rhs"/> to this object.
        /// </summary>
        public void op_Assign(Line3D rhs)
        {
            // This copies field by field into an existing instance, so other references to this
            // object see the new values.
            m_x = rhs.m_x;
            m_y = rhs.m_y;
            m_z = rhs.m_z;
            m_deltaX = rhs.m_deltaX;
            m_deltaY = rhs.m_deltaY;
            m_deltaZ = rhs.m_deltaZ;
        }
    }

    /// <summary>
    /// This data structure defines a function given by two coefficients.
    /// </summary>
    [DebuggerDisplay("A={Slope}, B={Intercept}, IsDefault={IsDefault}")]
    public partial struct LinearFunction
    {
        private float m_a;

        private float m_b;

        /// <summary>
        /// Initializes the function with the given coefficients.
        /// </summary>
        public LinearFunction(float a, float b)
        {
            m_a = a;
            m_b = b;
        }

        /// <summary>
        /// Returns whether two functions are equal, with absolute precision.
        /// </summary>
        [return: MarshalAsAttribute(UnmanagedType.U1)]
        public static bool Equals(LinearFunction lhs,
            LinearFunction rhs)
        {
            return lhs.Equals(rhs);
        }

        /// <summary>
        /// Returns whether two functions are equal, with absolute precision.
        /// </summary>
        [return: MarshalAsAttribute(UnmanagedType.U1)]
        public bool Equals(LinearFunction other)
        {
            return
                m_a.Equals(other.m_a) &&
                (m_b.Equals(other.m_b));
        }

        /// <summary>
        /// Returns whether two instance objects are equal. First checks if other object is
        /// <see cref="LinearFunction"/>. If so, it returns result of equality test with
        /// other function through <see cref="Equals(LinearFunction)"/>, otherwise it
        /// returns false. Returns whether two functions are equal, with absolute
        /// precision.
        /// </summary>
        [return: MarshalAsAttribute(UnmanagedType.U1)]
        public override bool Equals(Object obj)
        {
            if (obj == null)
            {
                return false;
            }
            Type thisType = this.GetType();
            Type thatType = obj.GetType();
            if (thisType != thatType)
            {
                return false;
            }

            return this.Equals((LinearFunction)obj);
        }

        /// <summary>
        /// Computes and returns the hash of the object.
        /// </summary>
        public override int GetHashCode()
        {
            // Swapped coefficients collide; for example, (1, 2) and (2, 1) have the same hash.
            return
                m_a.GetHashCode() ^
                (m_b.GetHashCode());
        }

        /// <summary>Return string representation of this instance.</summary>
        public override String ToString()
        {
            return String.Format("{0}, {1}", Slope, Intercept);
        }

        /// <summary>
        /// First coefficient of the function.
        /// </summary>
        public float Slope { get { return m_a; } set { m_a = value; } }

        /// <summary>
        /// Second coefficient of the function.
        /// </summary>
        public float Intercept { get { return m_b; } set { m_b = value; } }

        /// <summary>
        /// Returns whether this function equals the default one.
        /// </summary>
        public bool IsDefault
        {
            [return: MarshalAsAttribute(UnmanagedType.U1)]
            get
            {
                // Default is declared outside this file; IsDefault compares exactly with no
                // tolerance.
                LinearFunction def = Default;
                return this.Equals(def);
            }
        }

        /// <summary>
        /// Returns whether two functions are equal, with absolute precision.
        /// </summary>
        [return: MarshalAsAttribute(UnmanagedType.U1)]
        public static bool operator ==(LinearFunction lhs,
            LinearFunction rhs)
        {
            // IEEE comparison here, so a NaN slope makes a function unequal to itself, while
            // Equals says it is equal.
            return
                lhs.m_a == rhs.m_a &&
                lhs.m_b == rhs.m_b;
        }

        /// <summary>
        /// Returns whether two functions are not equal, with absolute precision.
        /// </summary>
        [return: MarshalAsAttribute(UnmanagedType.U1)]
        public static bool operator !=(LinearFunction lhs,
            LinearFunction rhs)
        {
            return !(lhs == rhs);
        }
    }

    /// <summary>
    /// This data structure defines criterion for extended object location.
    /// </summary>
    [DebuggerDisplay("Radius={Radius}, Threshold={Threshold}, Fuzziness={Fuzziness}, IsDefault={IsDefault}")]
    public partial struct LocalBlindness
    {
        private Single? m_radius;

        private float m_threshold;

        private float m_fuzziness;

        /// <summary>
        /// Initializes the criterion with the given values.
        /// </summary>
        /// <param name="radius">Radius of the filter, or null.</param>
        /// <param name="threshold">Threshold for hypothesis probability estimation.</param>
        /// <param name="fuzziness">Fuzziness value.</param>
        public LocalBlindness(float? radius, float threshold, float fuzziness)
        {
            m_radius = radius;
            m_threshold = threshold;
            m_fuzziness = fuzziness;
        }

        /// <summary>
        /// Returns whether two instance objects are equal.
        /// </summary>
        [return: MarshalAsAttribute(UnmanagedType.U1)]
        public static bool Equals(LocalBlindness lhs,
            LocalBlindness rhs)
        {
            return lhs.Equals(rhs);
        }

        /// <summary>
        /// Returns whether two instance objects are equal.
        /// </summary>
        [return: MarshalAsAttribute(UnmanagedType.U1)]
        public bool Equals(LocalBlindness other)
        {
            // Nullable Equals treats two nulls as equal, and null never equals any radius value.
            return
                m_radius.Equals(other.m_radius) &&
                (m_threshold.Equals(other.m_threshold) &&
                 (m_fuzziness.Equals(other.m_fuzziness)));
        }

        /// <summary>
        /// Returns whether two instance objects are equal.
        /// </summary>
        [return: MarshalAsAttribute(UnmanagedType.U1)]
        public override bool Equals(Object obj)
        {
            if (obj == null)
            {
                return false;
            }
            Type thisType = this.GetType();
            Type thatType = obj.GetType();
            if (thisType != thatType)
            {
                return false;
            }

            return this.Equals((LocalBlindness)obj);
        }

        /// <summary>
        /// Computes and returns the hash of the object. See
        /// http://msdn.microsoft.com/en-us/library/system.object.gethashcode.aspx.
        /// </summary>
        public override int GetHashCode()
        {
            // A null radius hashes to 0, so XOR leaves only the threshold and fuzziness hashes.
            return
                m_radius.GetHashCode() ^
                (m_threshold.GetHashCode() ^
                 (m_fuzziness.GetHashCode()));
        }

        /// <summary>Return string representation of this instance.</summary>
        public override String ToString()
        {
            return String.Format("{0}, {1}, {2}", Radius, Threshold, Fuzziness);
        }

        /// <summary>
        /// Fuzziness value.
        /// </summary>
        public float Fuzziness
        {
            get { return m_fuzziness; }
            set { m_fuzziness = value; }
        }

        /// <summary>
        /// Returns whether this criterion equals the default one.
        /// </summary>
        public bool IsDefault
        {
            [return: MarshalAsAttribute(UnmanagedType.U1)]
            get
            {
                // A criterion counts as default only on exact equality of all three fields.
                LocalBlindness def = Default;
                return this.Equals(def);
            }
        }

        /// <summary>
        /// Radius of the filter, or null.
        /// </summary>
        public Single? Radius { get { return m_radius; } set { m_radius = value; } }

        /// <summary>
        /// Threshold for hypothesis probability estimation.
        /// </summary>
        public float Threshold { get { return m_threshold; } set { m_threshold = value; } }

        /// <summary>
        /// Returns whether two instance objects are equal.
        /// </summary>
        [return: MarshalAsAttribute(UnmanagedType.U1)]
        public static bool operator ==(LocalBlindness lhs,
            LocalBlindness rhs)
        {
            // The radius uses Equals, so null matches null, while threshold and fuzziness use IEEE
            // ==, where NaN never matches.
            return
                lhs.m_radius.Equals(rhs.m_radius) &&
                lhs.m_threshold == rhs.m_threshold &&
                lhs.m_fuzziness == rhs.m_fuzziness;
        }

        /// <summary>
        /// Returns whether two instance objects are non equal.
        /// </summary>
        [return: MarshalAsAttribute(UnmanagedType.U1)]
        public static bool operator !=(LocalBlindness lhs,
            LocalBlindness rhs)
        {
            return !(lhs == rhs);
        }
    }

    /// <summary>
    /// Data structure to ID for locating objects.
    /// </summary>
    [DebuggerDisplay("ModelDirectory={ModelDirectory}, TargetDevice={TargetDevice}")]
    public partial class LocateObjectsModelId
    {
        private String m_modelDirectory;

        private System.Nullable<DeviceType> m_targetDevice;

        /// <summary>
        /// Initializes the identifier with the given values.
        /// </summary>
        /// <param name="modelDirectory">
        /// <paramref name="modelDirectory"/> Model Directory.
        /// </param>
        /// <param name="targetDevice">
        /// <paramref name="targetDevice"/> Device to run with optimized algorithms.
        /// </param>
        public LocateObjectsModelId(System.String modelDirectory,
            System.Nullable<DeviceType> targetDevice)
        {
            m_modelDirectory = modelDirectory;
            m_targetDevice = targetDevice;
        }

        /// <summary>
        /// Returns whether two instance objects are equal.
        /// </summary>
        [return: MarshalAsAttribute(UnmanagedType.U1)]
        public static bool Equals(LocateObjectsModelId lhs,
            LocateObjectsModelId rhs)
        {
            return (lhs == null) ? (rhs == null) : lhs.Equals(rhs);
        }

        /// <summary>
        /// Returns whether two instance objects are equal.
        /// </summary>
        [return: MarshalAsAttribute(UnmanagedType.U1)]
        public bool Equals(LocateObjectsModelId other)
        {
            if (other == null)
            {
                return false;
            }

            // Null model directories compare without throwing; two nulls are equal.
            return
                string.Equals(m_modelDirectory, other.m_modelDirectory) &&
                m_targetDevice.Equals(other.m_targetDevice);
        }

        /// <summary>
        /// Returns whether two instance objects are equal.
        /// </summary>
        [return: MarshalAsAttribute(UnmanagedType.U1)]
        public override bool Equals(Object obj)
        {
            if (obj == null)
            {
                return false;
            }
            Type thisType = GetType();
            Type thatType = obj.GetType();
            if (thisType != thatType)
            {
                return false;
            }

            return Equals((LocateObjectsModelId)obj);
        }

        /// <summary>
        /// Computes and returns the hash of the object. See
        /// http://msdn.microsoft.com/en-us/library/system.object.gethashcode.aspx.
        /// </summary>
        public override int GetHashCode()
        {
            // A null model directory hashes as 0.
            return
                (m_modelDirectory == null ? 0 : m_modelDirectory.GetHashCode()) ^
                m_targetDevice.GetHashCode();
        }

        /// <summary>
        /// Model Directory.
        /// </summary>
        public String ModelDirectory { get { return m_modelDirectory; } set { m_modelDirectory = value; } }

        /// <summary>
        /// Device to run with optimized algorithms.
        /// </summary>
        public DeviceType? TargetDevice
        { set { m_targetDevice = value; } }

        /// <summary>
        /// Performs copy constructing on members of <paramref name="rhs"/> to this object.
        /// </summary>
        public void op_Assign(LocateObjectsModelId rhs)
        {
            m_modelDirectory = rhs.m_modelDirectory;
            m_targetDevice = rhs.m_targetDevice;
        }
    }

    /// <summary>
    /// Data structure to ID for locating points.
    /// </summary>
    [DebuggerDisplay("ModelDirectory={ModelDirectory}, TargetDevice={TargetDevice}")]
    public partial class LocatePointsModelId
    {
        private String m_modelDirectory;

        private System.Nullable<DeviceType> m_targetDevice;

        /// <summary>
        /// Initializes the identifier with the given values.
        /// </summary>
        /// <param name="modelDirectory">
        /// <paramref name="modelDirectory"/> Model Directory.
        /// </param>
        /// <param name="targetDevice">
        /// <paramref name="targetDevice"/> Device to run with optimized algorithms.
        /// </param>
        public LocatePointsModelId(System.String modelDirectory,
            System.Nullable<DeviceType> targetDevice)
        {
            m_modelDirectory = modelDirectory;
            m_targetDevice = targetDevice;
        }

        /// <summary>
        /// Returns whether two instance objects are equal.
        /// </summary>
        [return: MarshalAsAttribute(UnmanagedType.U1)]
        public static bool Equals(LocatePointsModelId lhs,
            LocatePointsModelId rhs)
        {
            return (lhs == null) ? (rhs == null) : lhs.Equals(rhs);
        }

        /// <summary>
        /// Returns whether two instance objects are equal.
        /// </summary>
        [return: MarshalAsAttribute(UnmanagedType.U1)]
        public bool Equals(LocatePointsModelId other)
        {
            if (other == null)
            {
                return false;
            }

            return
                string.Equals(m_modelDirectory, other.m_modelDirectory) &&
                m_targetDevice.Equals(other.m_targetDevice);
        }

        /// <summary>
        /// Returns whether two instance objects are equal.
        /// </summary>
        [return: MarshalAsAttribute(UnmanagedType.U1)]
        public override bool Equals(Object obj)
        {
            if (obj == null)
            {
                return false;
            }
            Type thisType = GetType();
            Type thatType = obj.GetType();
            if (thisType != thatType)
            {
                return false;
            }

            return Equals((LocatePointsModelId)obj);
        }

        /// <summary>
        /// Computes and returns the hash of the object. See
        /// http://msdn.microsoft.com/en-us/library/system.object.gethashcode.aspx.
        /// </summary>
        public override int GetHashCode()
        {
            return
                (m_modelDirectory == null ? 0 : m_modelDirectory.GetHashCode()) ^
                m_targetDevice.GetHashCode();
        }

        /// <summary>
        /// Model Directory.
        /// </summary>
        public String ModelDirectory { get { return m_modelDirectory; } set { m_modelDirectory = value; } }

        /// <summary>
        /// Device to run with optimized algorithms.
        /// </summary>
        public DeviceType? TargetDevice
        { set { m_targetDevice = value; } }

        /// <summary>
        /// Performs copy constructing on members of <paramref name="rhs"/> to this object.
        /// </summary>
        public void op_Assign(LocatePointsModelId rhs)
        {
            m_modelDirectory = rhs.m_modelDirectory;
            m_targetDevice = rhs.m_targetDevice;
        }
    }

    /// <summary>
    /// This data structure wraps a native matrix.
    /// </summary>
    [DebuggerDisplay("RowCount={RowCount}, ColCount={ColCount}, Empty={Empty}")]
    public partial class Matrix
        : NativeMatrixBase
    {
        /// <summary>
        /// An element; the native block holds the height and width as ints, then a pointer to
        /// the values stored row by row.
        /// </summary>
        public unsafe double this[int row, int column]
        {
            get
            {
                int* native = (int*)GetNativePtr();
                double result = (*(double**)(native + 2))[row * native[1] + column];
                System.GC.KeepAlive(this);
                return result;
            }
        }

        /// <summary>
        /// Performs copy constructing on members of <paramref name="rhs"/> to this object.
        /// </summary>
        public unsafe void op_Assign(Matrix rhs)
        {
            // Only the disposed state of this object is checked; rhs is checked by its own
            // accessors.
            AssertDisposed();
            // When rhs owns its data, the native values are copied into this object's buffer;
            // otherwise this object shares rhs's pointer without owning it.
            if (rhs.IsDataOwner)
            {
                selriren.Matrix* pRhs = rhs.GetNativeRef();
                Module1.AssignMatrixData((NativeAtl.NativeRecordA2*)GetNativeRef(),
                    (NativeAtl.NativeRecordA2*)pRhs);
            }
            else
            {
                // After this, the shared data must outlive this wrapper because rhs's owner frees
                // it, and any data this object owned before is freed.
                SetPtr(rhs.GetNativePtr(), false);
            }
        }
    }
}
