/*
 * Holds one translation entry: source text, an optional addon context, the translated text, a
 * fuzzy flag and a non-serialized identifier descriptor. Identity rests only on Source and Addon.
 * ==, !=, Equals and GetHashCode all ignore the translation, fuzzy flag and descriptor, which
 * matches the (source, addon) key used by Dict.
 */
using System;
using System.Xml.Serialization;

namespace ZENLEVIO.Common.Languages
{
    [Serializable]
    [System.Diagnostics.DebuggerDisplay("{source}: {translation} '{addon}'")]
    public class LangItem
    {
        /// <summary>
        /// Pairs an identifier with a comment; both are plain public fields with no checks.
        /// </summary>
        public class IdentifierDescriptor
        {
            public string Identifier;
            public string Comment;

            public IdentifierDescriptor(string identifier, string comment)
            {
                Identifier = identifier;
                Comment = comment;
            }
        }

        /// <summary>
        /// Fields start as empty strings, so an item built with the parameterless constructor
        /// compares and hashes like one whose Source and Addon are both empty.
        /// </summary>
        string source = "";
        string addon = "";
        string translation = "";
        bool isFuzzy = false;

        /// <summary>
        /// Marked NonSerialized, so this is null after binary deserialization; being readonly, it
        /// can only be set through the two longest constructors.
        /// </summary>
        [NonSerialized]
        readonly IdentifierDescriptor identifier;


        public string Source
        {
            set { source = value; }
            get { return source; }
        }

        public string Addon
        {
            set { addon = value; }
            get { return addon; }
        }

        public string Translation
        {
            set { translation = value; }
            get { return translation; }
        }

        public bool IsFuzzy
        {
            set { isFuzzy = value; }
            get { return isFuzzy; }
        }

        public IdentifierDescriptor Identifier()
        {
            return identifier;
        }

        public LangItem()
        { }

        public LangItem(string source)
        {
            this.source = source;
        }

        public LangItem(string source, string addon)
        {
            this.source = source;
            this.addon = addon;
        }

        public LangItem(string source, string addon, string translation)
        {
            this.source = source;
            this.addon = addon;
            this.translation = translation;
        }

        public LangItem(string source, string addon, string translation, IdentifierDescriptor identifier)
        {
            this.source = source;
            this.addon = addon;
            this.translation = translation;
            this.identifier = identifier;
        }

        public LangItem(string source, string addon, string translation, IdentifierDescriptor identifier, bool isFuzzy)
        {
            this.source = source;
            this.addon = addon;
            this.translation = translation;
            this.identifier = identifier;
            this.isFuzzy = isFuzzy;
        }




        /// <summary>
        /// True when no addon context is set; addon must not be null here, since Length is read
        /// directly.
        /// </summary>
        public bool IsSimple()
        {
            return addon.Length == 0;
        }


        /// <summary>
        /// Two nulls are equal and one null is not; otherwise string equality is checked on Source,
        /// then Addon, so items with the same pair but different translations still compare equal.
        /// </summary>
        public static bool operator ==(LangItem item1, LangItem item2)
        {
            // If both are null, return true.
            if (ReferenceEquals(item2, null) && ReferenceEquals(item1, null))
            {
                return true;
            }

            // If one is null, but not both, return false.
            if (ReferenceEquals(item1, null) || ReferenceEquals(item2, null))
            {
                return false;
            }

            if (item1.Source != item2.Source)
            {
                return false;
            }

            if (item1.Addon != item2.Addon)
            {
                return false;
            }
            return true;
        }


        /// <summary>
        /// Kept as the exact negation of ==, with the same null handling.
        /// </summary>
        public static bool operator !=(LangItem item1, LangItem item2)
        {
            // If both are null, return false.
            if (ReferenceEquals(item2, null) && ReferenceEquals(item1, null))
            {
                return false;
            }

            // If one is null, but not both, return true.
            if (ReferenceEquals(item1, null) || ReferenceEquals(item2, null))
            {
                return true;
            }

            if (item1.Source == item2.Source && item1.Addon == item2.Addon)
                return false;
            return true;
        }


        /// <summary>
        /// Any non-LangItem object, including null, is unequal; for a LangItem this defers to ==.
        /// </summary>
        public override bool Equals(Object obj)
        {
            if (obj is LangItem)
                return (this == (LangItem)obj);
            return false;
        }

        /// <summary>
        /// ToString method, returns text for layout
        /// </summary>
        public override string ToString()
        {
            return translation;
        }

        /// <summary>
        /// Hash is based on Source and Addon, consistent with ==.
        /// </summary>
        public override Int32 GetHashCode()
        {
            // Null fields hash as empty strings, and unchecked lets the multiply wrap instead of
            // throwing in a checked build. Items equal under == share Source and Addon, so they
            // always share a hash.
            return unchecked(((source ?? "").GetHashCode() * 397) ^ (addon ?? "").GetHashCode());
        }
    }


}
