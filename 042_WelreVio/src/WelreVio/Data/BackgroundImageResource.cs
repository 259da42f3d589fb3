/*
 * Describes a background image choice for a port. Text fields identify it, and Image and
 * ProportionalImage hold the picture. Equality, hashing and the shared Empty entry all rest on
 * Caption and Identifier alone.
 */
using Garmetra;
using WelreVio.Data;
using WelreVio.Program;

namespace WelreVio.Data
{
    public class BackgroundImageResource : IDataResource
    {
        private Struct proportionalImage = null;

        public bool IsDefault { get; set; }
        public string Caption { get; set; }
        public string Details { get; set; }
        public string Identifier { get; set; }
        public Port Port { get; set; }
        public Struct Image { get; set; }
        /// <summary>
        /// Falls back to Image while no separate proportional image has been set, so assigning null
        /// restores the fallback.
        /// </summary>
        public Struct ProportionalImage { get { return proportionalImage ?? Image; } set { proportionalImage = value; } }
        /// <summary>
        /// An entry counts as ready once an image is present, and the empty entry counts as ready
        /// without one.
        /// </summary>
        public bool Calculated { get { return Image != null || IsEmpty; } }
        public DataResourceSourceType Source { get; set; }
        public AdditionalCoordinateSystem AdditionalCoordinateSystem { get; set; }
        public bool Enabled { get; set; }

        /// <summary>
        /// Uses the overloaded equality, so any resource whose caption and identifier both equal
        /// those of Empty is treated as empty, not just that one instance.
        /// </summary>
        public bool IsEmpty { get { return this == Empty; } }

        public static readonly BackgroundImageResource Empty = new BackgroundImageResource() { Caption = "No image", Identifier = "No image", Image = null, Enabled = true, Source = DataResourceSourceType.EmptyResource };

        public void SetDefault()
        {
            IsDefault = true;
        }

        public static bool operator ==(BackgroundImageResource bi1, BackgroundImageResource bi2)
        {
            // Casts to object so these null checks do not call this operator again.
            if ((object)bi1 == null && (object)bi2 == null) return true;
            if ((object)bi1 == null && (object)bi2 != null || (object)bi1 != null && (object)bi2 == null) return false;
            return bi1.Caption == bi2.Caption && bi1.Identifier == bi2.Identifier;
        }

        public static bool operator !=(BackgroundImageResource bi1, BackgroundImageResource bi2)
        {
            return !(bi1 == bi2);
        }

        public override int GetHashCode()
        {
            // Only caption and identifier are hashed, matching equality; null values hash as zero.
            return (Caption == null ? 0 : Caption.GetHashCode()) ^ (Identifier == null ? 0 : Identifier.GetHashCode());
        }

        public override bool Equals(object obj)
        {
            return obj is BackgroundImageResource && (BackgroundImageResource)obj == this;
        }

        public override string ToString()
        {
            return Caption;
        }
    }
}
