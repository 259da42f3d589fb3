/*
 * Holds the settings for a stripe scan: interpolation method, smoothing standard deviation,
 * minimum magnitude, optional maximum inner-edge magnitude, polarity, minimum width and optional
 * maximum width. All seven fields take part in Equals and in the XOR hash, and op_Assign copies
 * all seven, so a field added later must appear in each.
 */
using System;
using System.Diagnostics;

namespace BravaRex
{
	[DebuggerDisplay("SmoothingStdDev={SmoothingStdDev}, MinMagnitude={MinMagnitude}, MaxInnerEdgeMagnitude={MaxInnerEdgeMagnitude}, MinStripeWidth={MinStripeWidth}, MaxStripeWidth={MaxStripeWidth}")]
	public partial class StripeScanParams
	{
		private ProfileInterpolationMethod m_profileInterpolation;
		private float m_smoothingStdDev;
		private float m_minMagnitude;
		private float? m_maxInnerEdgeMagnitude;
		private Polarity m_stripePolarity;
		private float m_minStripeWidth;
		private float? m_maxStripeWidth;

		public static bool Equals(StripeScanParams lhs, StripeScanParams rhs)
		{
			// Two nulls are equal; a null and an instance are not.
			return lhs is null ? rhs is null : lhs.Equals(rhs);
		}

		public bool Equals(StripeScanParams other)
		{
			// Nullable fields match when both lack a value or both hold equal values; float Equals
			// also treats NaN as equal to NaN.
			return other != null && m_profileInterpolation.Equals(other.m_profileInterpolation) && m_smoothingStdDev.Equals(other.m_smoothingStdDev) && m_minMagnitude.Equals(other.m_minMagnitude) && m_maxInnerEdgeMagnitude.Equals(other.m_maxInnerEdgeMagnitude) && m_stripePolarity.Equals(other.m_stripePolarity) && m_minStripeWidth.Equals(other.m_minStripeWidth) && m_maxStripeWidth.Equals(other.m_maxStripeWidth);
		}

		public override bool Equals(object obj)
		{
			if (obj is null)
				return false;
			// The exact runtime type is required, so subclasses never equal this type.
			if (GetType() != obj.GetType())
				return false;
			return Equals((StripeScanParams)obj);
		}

		public override int GetHashCode()
		{
			// An empty optional adds 0. A nullable with a value hashes like its float, so
			// MinStripeWidth 5 and MaxStripeWidth 5 cancel each other in the XOR.
			return m_smoothingStdDev.GetHashCode() ^ m_minMagnitude.GetHashCode() ^ m_minStripeWidth.GetHashCode() ^ m_maxInnerEdgeMagnitude.GetHashCode()
				^ m_maxStripeWidth.GetHashCode() ^ m_stripePolarity.GetHashCode() ^ m_profileInterpolation.GetHashCode();
		}

		/// <summary>
		/// Arguments are stored unchanged; no range, and no order between minimum and maximum
		/// width, is enforced here.
		/// </summary>
		public StripeScanParams(ProfileInterpolationMethod profileInterpolation, float smoothingStdDev, float minMagnitude, float? maxInnerEdgeMagnitude, Polarity stripePolarity, float minStripeWidth, float? maxStripeWidth)
		{
			m_profileInterpolation = profileInterpolation;
			m_smoothingStdDev = smoothingStdDev;
			m_minMagnitude = minMagnitude;
			m_maxInnerEdgeMagnitude = maxInnerEdgeMagnitude;
			m_stripePolarity = stripePolarity;
			m_minStripeWidth = minStripeWidth;
			m_maxStripeWidth = maxStripeWidth;
		}

		public void op_Assign(StripeScanParams rhs)
		{
			// rhs must not be null.
			m_profileInterpolation = rhs.m_profileInterpolation;
			m_smoothingStdDev = rhs.m_smoothingStdDev;
			m_minMagnitude = rhs.m_minMagnitude;
			m_maxInnerEdgeMagnitude = rhs.m_maxInnerEdgeMagnitude;
			m_stripePolarity = rhs.m_stripePolarity;
			m_minStripeWidth = rhs.m_minStripeWidth;
			m_maxStripeWidth = rhs.m_maxStripeWidth;
		}

		/// <summary>
		/// Setters store any value, including null for the two optional fields.
		/// </summary>
		public float? MaxInnerEdgeMagnitude
		{
			get { return m_maxInnerEdgeMagnitude; }
			set { m_maxInnerEdgeMagnitude = value; }
		}

		public float? MaxStripeWidth
		{
			get { return m_maxStripeWidth; }
			set { m_maxStripeWidth = value; }
		}

		public float MinMagnitude
		{
			get { return m_minMagnitude; }
			set { m_minMagnitude = value; }
		}

		public float MinStripeWidth
		{
			get { return m_minStripeWidth; }
			set { m_minStripeWidth = value; }
		}

		public ProfileInterpolationMethod ProfileInterpolation
		{
			get { return m_profileInterpolation; }
			set { m_profileInterpolation = value; }
		}

		public float SmoothingStdDev
		{
			get { return m_smoothingStdDev; }
			set { m_smoothingStdDev = value; }
		}

		public Polarity StripePolarity
		{
			get { return m_stripePolarity; }
			set { m_stripePolarity = value; }
		}
	}
}
