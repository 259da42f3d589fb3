using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace BravaRex
{

/// <summary>
/// This class represents the format of an output surface.
/// </summary>
[DebuggerDisplay("XScale={XScale}, YScale={YScale}, ZScale={ZScale}, ZOffset={ZOffset}")]
public partial class OutputSurfaceFormat
{

	/// <summary>
	/// Every field takes part in Equals and GetHashCode, so a field added here must be added to
	/// both or equal objects could hash differently.
	/// </summary>
	private double m_xScale;
	private double m_yScale;
	private double m_zScale;
	private double m_zOffset;
	private PlainType m_pointType;
	private SurfaceMultipointHeight m_multipointHeight;

	/// <summary>
	/// The constructor. Passing the values needed to initialize this class.
	/// </summary>
	public OutputSurfaceFormat(double xScale, double yScale, double zScale, double zOffset, PlainType pointType, SurfaceMultipointHeight multipointHeight)
	{
		this.m_xScale = xScale;
		this.m_yScale = yScale;
		this.m_zScale = zScale;
		this.m_zOffset = zOffset;
		this.m_pointType = pointType;
		this.m_multipointHeight = multipointHeight;
	}

	/// <summary>
	/// Two null references compare equal, and a null left side never throws.
	/// </summary>
	public static bool Equals(OutputSurfaceFormat lhs, OutputSurfaceFormat rhs)
	{
		return lhs==null ? rhs==null : lhs.Equals(rhs);
	}

	public bool Equals(OutputSurfaceFormat other)
	{
		if (other == null)
			return false;

		// double.Equals treats NaN as equal to NaN, unlike ==, so a format with a NaN scale still
		// equals itself.
		return this.m_xScale.Equals(other.m_xScale)
			&& this.m_yScale.Equals(other.m_yScale)
			&& this.m_zScale.Equals(other.m_zScale)
			&& this.m_zOffset.Equals(other.m_zOffset)
			&& this.m_pointType.Equals(other.m_pointType)
			&& this.m_multipointHeight.Equals(other.m_multipointHeight);
	}

	/// <summary>
	/// Only the exact runtime type matches, so an instance of a derived class never equals a base
	/// instance even when every field agrees.
	/// </summary>
	public override bool Equals(object obj)
	{
		if (obj == null)
			return false;

		Type objType = obj.GetType();
		if (this.GetType() != objType)
			return false;

		OutputSurfaceFormat other = (OutputSurfaceFormat)obj;
		return this.Equals(other);
	}

	/// <summary>
	/// XOR of the field hashes is order-blind, so formats with XScale and YScale swapped get the
	/// same hash; Equals still tells them apart.
	/// </summary>
	public override int GetHashCode()
	{
		return
			this.m_xScale.GetHashCode()
			^ this.m_yScale.GetHashCode()
			^ this.m_zScale.GetHashCode()
			^ this.m_zOffset.GetHashCode()
			^ this.m_pointType.GetHashCode()
			^ this.m_multipointHeight.GetHashCode();
	}

	/// <summary>
	/// The multipoint height.
	/// </summary>
	public SurfaceMultipointHeight MultipointHeight { get { return m_multipointHeight; } set { m_multipointHeight = value; } }

	/// <summary>
	/// The type.
	/// </summary>
	public PlainType PointType { get { return m_pointType; } set { m_pointType = value; } }

	/// <summary>
	/// The coordinate scale in x.
	/// </summary>
	public double XScale { get { return m_xScale; } set { m_xScale = value; } }

	/// <summary>
	/// The coordinate scale in y.
	/// </summary>
	public double YScale { get { return m_yScale; } set { m_yScale = value; } }

	/// <summary>
	/// The coordinate offset in z.
	/// </summary>
	public double ZOffset { get { return m_zOffset; } set { m_zOffset = value; } }

	/// <summary>
	/// The coordinate scale in z.
	/// </summary>
	public double ZScale { get { return m_zScale; } set { m_zScale = value; } }

	/// <summary>
	/// Copies every field into this instance, so holders of this reference see the change; rhs must
	/// not be null.
	/// </summary>
	[SpecialName]
	public void op_Assign(OutputSurfaceFormat rhs)
	{
		this.m_xScale = rhs.m_xScale;
		this.m_yScale = rhs.m_yScale;
		this.m_zScale = rhs.m_zScale;
		this.m_zOffset = rhs.m_zOffset;
		this.m_pointType = rhs.m_pointType;
		this.m_multipointHeight = rhs.m_multipointHeight;
	}
};

} // namespace BravaRex
