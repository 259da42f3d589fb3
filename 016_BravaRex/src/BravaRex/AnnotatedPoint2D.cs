/*
 * Pairs a Point2D position with a second Point2D that carries extra per-point data, and compares
 * both parts as one value. Equals and Equals(object) go through Point2D.Equals, while == goes
 * through Point2D's ==, so the two can disagree when a coordinate is NaN. Point and Annotation are
 * plain get/set over the fields, and as a struct a change affects only the copy it is made on.
 */
using System;
using System.Diagnostics;

namespace BravaRex
{
    /// <summary>
    /// A value containing a point in 2D space (Point2D) and additional point information of some kind (e.g. point quality measure).
    /// </summary>
    [DebuggerDisplay("IsDefault={IsDefault}")]
    public partial struct AnnotatedPoint2D
    {
        private Point2D m_point;
        private Point2D m_annotation;
        public AnnotatedPoint2D(Point2D point, Point2D annotation)
        {
            this.m_point = point;
            this.m_annotation = annotation;
        }
                
        #region  Equality
        static public bool Equals(AnnotatedPoint2D lhs, AnnotatedPoint2D rhs)
        {
            return lhs.Equals(rhs);
        }
        /// <summary>
        /// The point is compared first, and the annotation only when the points match. NaN
        /// coordinates count as equal here because float.Equals treats NaN as equal to itself.
        /// </summary>
        public bool Equals(AnnotatedPoint2D other)
        {
            return (
                m_point.Equals(other.m_point) && 
                m_annotation.Equals(other.m_annotation) );
        }
        /// <summary>
        /// The exact type check admits only a boxed AnnotatedPoint2D, so the cast cannot throw.
        /// </summary>
        override public bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            if (this.GetType() != obj.GetType())
            {
                return false;
            }
 
            return (this.Equals( (AnnotatedPoint2D) obj));
        }
        override public int GetHashCode()
        {
            // XOR ignores order, so swapping the point and the annotation gives the same hash.
            return (m_point.GetHashCode() ^ m_annotation.GetHashCode() );
        }
        /// <summary>
        /// Rests on float == inside Point2D, so a NaN coordinate makes this false even where Equals
        /// returns true.
        /// </summary>
        static public bool operator ==(AnnotatedPoint2D lhs, AnnotatedPoint2D rhs)
        {
            return ((lhs.m_point == rhs.m_point) && 
                    (lhs.m_annotation == rhs.m_annotation) );
        }
        static public bool operator !=(AnnotatedPoint2D lhs, AnnotatedPoint2D rhs)
        {
            return !(lhs == rhs);
        }
        #endregion // Equality
        #region Object Overrides
        override public string ToString()
        {
            return string.Format("{0}, {1}",  m_point, m_annotation);
        }
        #endregion // Object Overrides
        #region Setters
        public Point2D Annotation
        {
            get
            {
            	return m_annotation;
            }
            set
            {
                m_annotation = value; 
            }
        }
        #endregion // Setters

        /// <summary>
        /// Compares with Equals, not ==, against the Default value fetched on each read.
        /// </summary>
        public bool IsDefault
        {
            get
            {
                AnnotatedPoint2D def = Default;
                return this.Equals(def);
            }
        }
        #region Setters
        public Point2D Point
        {
            get
            {
            	return m_point;
            }
            set
            {
                m_point = value; 
            }
        }
        #endregion // Setters
    }

}
