/*
 * Models coordinate systems attached to ports. The collection resource stores items that may be
 * systems or nested lists, and flattens them on demand. Each system resource reads its offset,
 * angle and scale from a struct and turns them into a drawing matrix. The identifier "Absolute"
 * marks a grid system that needs no transform and yields the identity. AdditionalCoordinateSystem
 * is a separate offset-and-scale pair with its own matrix.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WelreVio.Data;
using Garmetra;
using System.Drawing.Drawing2D;
using WelreVio.Program;

namespace WelreVio.Data
{
    public class CoordinateSystemCollectionResource : IDataResource
    {
        /// <summary>
        /// Holds CoordinateSystemResource objects, List&lt;object&gt; instances that may nest
        /// further, or other objects, which enumeration skips.
        /// </summary>
        List<object> items;

        public CoordinateSystemCollectionResource()
        {
            items = new List<object>();
        }

        public IEnumerable<CoordinateSystemResource> CoordinateSystems { get { return GetSystems(items).OfType<CoordinateSystemResource>(); } }

        /// <summary>
        /// Walks depth first in insertion order: a system yields itself, a list yields the systems
        /// of each of its entries recursively, and other objects yield nothing.
        /// </summary>
        private IEnumerable<object> GetSystems(object item)
        {
            if (item is CoordinateSystemResource)
                yield return item as CoordinateSystemResource;
            if(item is List<object>)
            {
                foreach (var subItem in item as List<object>)
                {
                    foreach (var it in GetSystems(subItem))
                    {
                        yield return it;
                    }
                }
            }
        }

        #region IDataResource Members

        public bool IsDefault { get; set; }

        public string Caption { get; set; }

        public string Details { get; set; }

        public string Identifier { get; set; }

        public Port Port { get; set; }

        public bool HasDefaultSystem
        {
            get { return CoordinateSystems.Any(cs => cs.IsDefault); }
        }

        public DataResourceSourceType Source { get; set; }

        /// <summary>
        /// Always reports itself as calculated, whatever its items.
        /// </summary>
        public bool Calculated { get { return true; } }

        public bool Enabled { get; set; }

        #endregion

        public void Add(object item)
        {
            items.Add(item);
        }
    }

    public class CoordinateSystemResource : IDataResource
    {
        #region IDataResource Members

        public bool IsDefault { get; set; }

        public bool IsAlignment { get; set; }
        public string Caption { get; set; }

        public string Details { get; set; }

        public string Identifier { get; set; }

        public Port Port { get; set; }

        public Garmetra.Struct Transform { get; set; }

        public DataResourceSourceType Source { get; set; }

        /// <summary>
        /// The absolute grid system counts as calculated even with a null transform.
        /// </summary>
        public bool Calculated { get { return Transform != null || IsGridSystem; } }

        public bool Enabled { get; set; }
        #endregion

        public float X
        {
            get
            {
                if (IsGridSystem || !Calculated)
                    return 0;

                // A struct of type "Vector2D" stores the offset directly as DeltaX and DeltaY,
                // while any other transform type is read from its Origin struct.
                if (Transform.TypeName == "Vector2D")
                    return Transform["DeltaX"].asReal().Value;
                else
                    return Transform["Origin"].asStruct()["X"].asReal().Value;
            }
        }

        public float Y
        {
            get
            {
                if (IsGridSystem || !Calculated)
                    return 0;

                if (Transform.TypeName == "Vector2D")
                    return Transform["DeltaY"].asReal().Value;
                else
                    return Transform["Origin"].asStruct()["Y"].asReal().Value;
            }
        }

        public float Angle
        {
            get
            {
                if (!IsGridSystem && Calculated)
                {
                    // A missing Angle field means no rotation.
                    if (Transform.HasField("Angle"))
                        return Transform["Angle"].asReal().Value;
                }

                return 0;
            }
        }

        public float Scale
        {
            get
            {
                if (!IsGridSystem && Calculated)
                {
                    // A missing Scale field falls back to a factor of 1.
                    if (Transform.HasField("Scale"))
                        return Transform["Scale"].asReal().Value;
                }

                return 1;
            }
        }

        public System.Drawing.Drawing2D.Matrix GetTransformMatrix()
        {
            // Each call prepends, so a point is rotated first, then scaled, then translated. With
            // X=10, Y=20, Scale=2 and Angle=90, the point (1,0) becomes (0,1), then (0,2), then
            // (10,22). For the grid system this is the identity.
            Matrix m = new Matrix();

            m.Translate(X, Y);
            m.Scale(Scale, Scale);
            m.Rotate(Angle);

            return m;
        }

        /// <summary>
        /// Builds a new grid system on each call. Its identifier makes IsGridSystem true, so the
        /// null transform still counts as calculated.
        /// </summary>
        public static CoordinateSystemResource GetAbsoluteSystem()
        {
            return new CoordinateSystemResource()
            {
                Caption = "Absolute",
                Identifier = "Absolute",
                Transform = null,
                Enabled = true,
            };
        }

        public bool IsGridSystem { get { return Identifier == "Absolute"; } }

        public void SetDefault()
        {
            IsDefault = true;
        }

        public static bool operator ==(CoordinateSystemResource bi1, CoordinateSystemResource bi2)
        {
            if ((object)bi1 == null && (object)bi2 == null) return true;
            if ((object)bi1 == null && (object)bi2 != null || (object)bi1 != null && (object)bi2 == null) return false;
            // Transforms are compared only when the left operand has one. If its Transform is
            // null, caption and identifier alone decide.
            return bi1.Caption == bi2.Caption && bi1.Identifier == bi2.Identifier && (bi1.Transform == null || bi1.Transform.Equals(bi2.Transform));
        }

        public static bool operator !=(CoordinateSystemResource bi1, CoordinateSystemResource bi2)
        {
            return !(bi1 == bi2);
        }

        public override int GetHashCode()
        {
            // Built from the caption and identifier only, so equal resources hash the same.
            return (Caption == null ? 0 : Caption.GetHashCode()) ^ (Identifier == null ? 0 : Identifier.GetHashCode());
        }

        public override bool Equals(object obj)
        {
            return obj is CoordinateSystemResource && (CoordinateSystemResource)obj == this;
        }

        public override string ToString()
        {
            return Caption;
        }
    }

    /// <summary>
    /// Offset and per-axis scale pair, kept apart from CoordinateSystemResource, that maps values
    /// back by removing the offset and dividing by the scale.
    /// </summary>
    public class AdditionalCoordinateSystem
    {
        public double xOffset = 0;
        public double yOffset = 0;
        public double xScale = 1;
        public double yScale = 1;

        public AdditionalCoordinateSystem() { }
        public AdditionalCoordinateSystem(double xOffset, double xScale, double yOffset, double yScale)
        {
            this.xOffset = xOffset;
            this.xScale = xScale;
            this.yOffset = yOffset;
            this.yScale = yScale;
        }
        /// <summary>
        /// Because of the prepended order, a point is first shifted by the negated offsets and then
        /// divided by the scales. With xOffset=100 and xScale=2, x=300 becomes 200 and then 100.
        /// </summary>
        public Matrix GetTransformMatrix()
        {
            Matrix m = new Matrix();

            m.Scale(1f / (float)xScale, 1f / (float)yScale);
            m.Translate((float)-xOffset, (float)-yOffset);
            return m;
        }
    }
}
