using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using System.Text;

namespace WelreVio.Program
{
  /// <summary>
  /// A complex name of membership in structures, such as a property name of a program port, or a
  /// qualified name of a type member. Comprises of non-empty string segments separated by '.'.
  /// </summary>
  public struct PortPropertyName : IEquatable<PortPropertyName>, IEquatable<string>, IEnumerable<string>, IComparable<PortPropertyName>
  {
    /// <summary>
    /// Null for the default struct value and for Empty; every member treats null and an empty list
    /// alike as an empty name.
    /// </summary>
    private readonly List<string> segments;

    /// <summary>
    /// Gets a value indicating whether this Name is member of its structure, i.e. has no segments.
    /// </summary>
    public bool IsEmpty => (this.segments == null) || !this.segments.Any();

    /// <summary>
    /// Gets an empty name. Such name means membership in no structures; e.g. it is not a member of a port's property.
    /// </summary>
    public static PortPropertyName Empty { get; } = new PortPropertyName();

    /// <summary>
    /// Gets number of segments of the name.
    /// </summary>
    public int Size => this.segments?.Count ?? 0;

    /// <summary>
    /// Initializes a new instance of the <see cref="PortPropertyName"/> struct.
    /// </summary>
    /// <param name="segments">List of segments of the coordinate.</param>
    public PortPropertyName([NotNull] IEnumerable<string> segments)
    {
      // Each segment must be a non-empty simple name without '.', so ToString and Parse
      // round-trip, e.g. {"Pixel", "X"} gives "Pixel.X".
      if (segments.Any(string.IsNullOrEmpty) || segments.Any(s => s.Contains('.')))
      {
        throw new ArgumentException("Invalid name segments containing either an empty string " +
                                    "or complex segment with access qualifiers ('.').", nameof(segments));
      }

      this.segments = new List<string>(segments);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PortPropertyName"/> struct.
    /// </summary>
    /// <param name="text">The text.</param>
    private PortPropertyName(string text)
    {
      // Skips validation; only Parse calls this, with a non-empty text that has no '.'.
      this.segments = new List<string>() { text };
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PortPropertyName"/> struct.
    /// </summary>
    /// <param name="segments">The text.</param>
    private PortPropertyName(params string[] segments)
    {
      // Skips validation; callers pass segments taken from an existing valid name.
      this.segments = new List<string>(segments);
    }

    /// <summary>
    /// Parses a name from the given text.
    /// </summary>
    /// <param name="text">The text to parse from.</param>
    /// <returns>A name constructed from the given text.</returns>
    public static PortPropertyName Parse(string text)
    {
      // Null and "" both give Empty rather than a one-segment name.
      if (string.IsNullOrEmpty(text))
      {
        return Empty;
      }

      if (text.Contains('.'))
      {
        // Empty pieces are dropped, so "Pixel..X" and ".Pixel.X." both parse to the two segments
        // Pixel and X.
        return new PortPropertyName(text.Split('.').Where(segment => !string.IsNullOrEmpty(segment)));
      }

      return new PortPropertyName(text);
    }

    /// <summary>
    /// Check if current name is equal to the given one.
    /// </summary>
    /// <param name="obj">Name to compare.</param>
    /// <returns><c>True</c> if the names are equal. <c>False</c> otherwise</returns>
    public override bool Equals(object obj)
    {
      if (obj is PortPropertyName asoObjectName)
      {
        return this.Equals(asoObjectName);
      }

      return false;
    }

    /// <summary>
    /// Check if current name is equal to the given one.
    /// </summary>
    /// <param name="text">Name to compare.</param>
    /// <returns><c>True</c> if the names are equal. <c>False</c> otherwise</returns>
    public bool Equals(string text)
    {
      // Compares the dotted text, so a name equals "Pixel.X" when it has the segments Pixel and X.
      return string.Equals(this.ToString(), text);
    }

    /// <summary>
    /// Check if current name is equal to the given one.
    /// </summary>
    /// <param name="other">Name to compare.</param>
    /// <returns><c>True</c> if the names are equal. <c>False</c> otherwise</returns>
    public bool Equals(PortPropertyName other)
    {
      // A null segment list and an empty non-null list count as equal here, as IsEmpty treats both
      // as empty.
      return (this.IsEmpty && other.IsEmpty) ||
             (this.segments != null && other.segments != null &&
              this.segments.SequenceEqual(other.segments));
    }

    /// <summary>
    /// Check if given names are equal.
    /// </summary>
    /// <param name="n1">Name to compare.</param>
    /// <param name="n2">Name to compare.</param>
    /// <returns><c>True</c> if the names are equal. <c>False</c> otherwise</returns>
    public static bool operator ==(PortPropertyName n1, PortPropertyName n2)
    {
      return n1.Equals(n2);
    }

    /// <summary>
    /// Check if given names are not equal.
    /// </summary>
    /// <param name="n1">Name to compare.</param>
    /// <param name="n2">Name to compare.</param>
    /// <returns><c>True</c> if the names are not equal. <c>False</c> otherwise</returns>
    public static bool operator !=(PortPropertyName n1, PortPropertyName n2)
    {
      return !n1.Equals(n2);
    }

    /// <summary>
    /// Gets hash code of name.
    /// </summary>
    /// <returns>A 32bit based hash code.</returns>
    public override int GetHashCode()
    {
      // Hashes only the first segment, so "Pixel.X" and "Pixel.Y" collide; this keeps equal names
      // on equal hashes.
      return this.segments?.FirstOrDefault()?.GetHashCode() ?? 0;
    }

    /// <summary>
    /// Compares two names lexicographically.
    /// </summary>
    /// <param name="other">The other name to compare with.</param>
    /// <returns>A -1, 0, or 1, depending on whether this name is less than, is equal to, or greater than the other name.</returns>
    public int CompareTo(PortPropertyName other)
    {
      var comparison = 0;
      // Stops at the first differing segment or at the end of the shorter name.
      for (var i = 0; i < this.Size && i < other.Size && comparison == 0; i++)
      {
        comparison = this.segments[i].CompareTo(other.segments[i]);
      }

      if (0 != comparison)
      {
        return comparison;
      }

      // On a shared prefix the shorter name sorts first, e.g. "Pixel" before "Pixel.X".
      if (this.Size < other.Size)
      {
        return -1;
      }

      return this.Size == other.Size ? 0 : 1;
    }

    /// <summary>
    /// Returns text representation of the name.
    /// </summary>
    /// <returns>A textual representation of this name.</returns>
    public override string ToString()
    {
      // Also covers the default struct whose segment list is null, before Count is read.
      if(this.IsEmpty)
      {
        return string.Empty;
      }

      var size = this.segments.Count;
      switch (size)
      {
        case 0:
          {
            return string.Empty;
          }

        case 1:
          {
            return this.segments.First();
          }

        case 2:
          {
            return this.segments.First() + "." + this.segments.Last();
          }

        default:
          {
            var nameBuilder = new StringBuilder(this.segments.First());
            foreach (var segment in this.segments.Skip(1))
            {
              nameBuilder.Append(".");
              nameBuilder.Append(segment);
            }

            return nameBuilder.ToString();
          }
      }
    }

    /// <summary>
    /// Gets name of ancestor of the current name - i.e. a name where last simple name has been removed.
    /// </summary>
    /// <returns>A structure's part of this name.</returns>
    public PortPropertyName GetAncestorName()
    {
      // Drops the last segment, e.g. "A.B.C" gives "A.B"; one segment or none gives Empty.
      switch (this.Size)
      {
        case 0:
        case 1:
          {
            return Empty;
          }

        case 2:
          {
            return new PortPropertyName(this.segments.First());
          }

        case 3:
          {
            return new PortPropertyName(this.segments.First(), this.segments[1]);
          }

        default:
          {
            return new PortPropertyName(this.segments.Take(this.segments.Count - 1));
          }
      }
    }

    /// <summary>
    /// Trims the name by a given number of leading segments.
    /// </summary>
    /// <param name="count">Number of leading segments to remove.</param>
    /// <returns>Name with trimmed leading segments.</returns>
    public PortPropertyName TrimStart(int count)
    {
      // Negative counts throw; a count of zero returns this name unchanged.
      if (count < 0)
      {
        throw new ArgumentOutOfRangeException("Cannot trim the name by the negative segment count.");
      }

      if (count == 0)
      {
        return this;
      }

      // Trimming all segments or more gives Empty instead of throwing, e.g. "A.B".TrimStart(5) is
      // Empty.
      if (count >= this.Size)
      {
        return Empty;
      }

      return new PortPropertyName(this.segments.Skip(count));
    }

    /// <summary>
    /// Trims the name by a given number of trailing segments.
    /// </summary>
    /// <param name="count">Number of trailing segments to remove.</param>
    /// <returns>Name with trimmed trailing segments.</returns>
    public PortPropertyName TrimEnd(int count)
    {
      if (count < 0)
      {
        throw new ArgumentOutOfRangeException("Cannot trim the name by the negative segment count.");
      }

      if (count == 0)
      {
        return this;
      }

      // Trimming all segments or more gives Empty, e.g. "A.B".TrimEnd(2) is Empty.
      if (count >= this.Size)
      {
        return Empty;
      }

      return new PortPropertyName(this.segments.Take(this.Size - count));
    }

    /// <summary>
    /// Removes the given name as a prefix from this name. If the prefix is not part of the name - gets this name.
    /// </summary>
    /// <param name="name">Prefix to be removed.</param>
    /// <returns>A name without the given prefix.</returns>
    public PortPropertyName TrimStart(PortPropertyName name)
    {
      // Removes the prefix only when it matches whole segments, e.g. "A.B.C" minus "A.B" is "C",
      // while "AB.C" minus "A" stays unchanged.
      if (this.StartsWith(name))
      {
        return this.TrimStart(name.Size);
      }

      return this;
    }

    /// <summary>
    /// Removes the given name as a prefix from this name. If the prefix is not part of the name - gets this name.
    /// </summary>
    /// <param name="name">Prefix to be removed.</param>
    /// <returns>A name without the given prefix.</returns>
    public PortPropertyName TrimEnd(PortPropertyName name)
    {
      if (this.EndsWith(name))
      {
        return this.TrimEnd(name.Size);
      }

      return this;
    }

    /// <summary>
    /// Concatenates two names.
    /// </summary>
    /// <param name="n1">First name.</param>
    /// <param name="n2">Second name.</param>
    /// <returns>Concatenated names.</returns>
    public static PortPropertyName operator +(PortPropertyName n1, PortPropertyName n2)
    {
      // Goes through the validating constructor; both operands enumerate as empty when they hold
      // no segments.
      return new PortPropertyName(n1.Concat(n2));
    }

    /// <summary>
    /// Concatenates the name with a string being its name compoment.
    /// </summary>
    /// <param name="n1">The name.</param>
    /// <param name="n2">The name component to add, possibly qualified (for example: "X" or "Pixel.X").</param>
    /// <returns>Extended name.</returns>
    public static PortPropertyName operator +(PortPropertyName n1, string n2)
    {
      // A null or empty string adds nothing, and a dotted string adds several segments, e.g. "A" +
      // "Pixel.X" gives "A.Pixel.X".
      if (!string.IsNullOrEmpty(n2))
      {
        return new PortPropertyName(n1.Concat(Parse(n2)));
      }

      return n1;
    }

    /// <summary>
    /// Concatenates the name with a string being its name compoment.
    /// </summary>
    /// <param name="n1">The name.</param>
    /// <param name="n2">The name component to add, possibly qualified (for example: "X" or "Pixel.X").</param>
    /// <returns>Extended name.</returns>
    public static PortPropertyName operator +(string n1, PortPropertyName n2)
    {
      if (!string.IsNullOrEmpty(n1))
      {
        return new PortPropertyName(Parse(n1).Concat(n2));
      }

      return n2;
    }

    /// <summary>
    /// The added segments are validated, so an empty or dotted segment throws ArgumentException.
    /// </summary>
    public static PortPropertyName operator +(PortPropertyName n1, IEnumerable<string> segments)
    {
      return new PortPropertyName(n1.Concat(segments));
    }

    /// <summary>
    /// Returns an enumerator that iterates through the name's segments.
    /// </summary>
    /// <returns>An IEnumerator&lt;System.String&gt; for this name.</returns>
    public IEnumerator<string> GetEnumerator()
    {
      // The default struct has no list, so a fresh empty enumerator is returned instead of null.
      return (this.segments?.GetEnumerator()) ?? new List<string>().GetEnumerator();
    }

    [PublicAPI]
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
      return this.GetEnumerator();
    }

    /// <summary>
    /// Converts the given name to a string.
    /// </summary>
    /// <param name="name">The name to convert.</param>
    /// <returns>A string representation of this name.</returns>
    public static explicit operator string(PortPropertyName name)
    {
      return name.ToString();
    }

    /// <summary>
    /// Converts the given string to a name.
    /// </summary>
    /// <param name="name">The string to convert.</param>
    /// <returns>A coordinate constructed from the string.</returns>
    public static implicit operator PortPropertyName(string name)
    {
      return PortPropertyName.Parse(name);
    }

    /// <summary>
    /// Checks whether the given string is the last segment of this coordinate.
    /// </summary>
    /// <param name="propertyName">The property name, possibly concatenated (f.e.: "Pixel.X")</param>
    /// <returns>
    /// <c>true</c> if the given string is the last segment of this coordinate; otherwise, <c>false</c>.
    /// </returns>
    public bool EndsWith(string propertyName)
    {
      // An empty suffix always matches, even on an empty name.
      if (string.IsNullOrEmpty(propertyName))
      {
        return true;
      }

      if (this.IsEmpty)
      {
        return false;
      }

      // A dotted suffix is matched segment by segment, e.g. "A.Pixel.X" ends with "Pixel.X".
      if (propertyName.Contains('.'))
      {
        return EndsWith(Parse(propertyName));
      }

      return string.Equals(this.Last(), propertyName);
    }

    /// <summary>
    /// Checks whether the given name is a suffix of this name.
    /// </summary>
    /// <param name="name">The name to check.</param>
    /// <returns>
    /// <c>true</c> if the given name is a suffix of this name; otherwise, <c>false</c>.
    /// </returns>
    public bool EndsWith(PortPropertyName name)
    {
      if (name.IsEmpty)
      {
        return true;
      }

      if (this.Size < name.Size)
      {
        return false;
      }

      // Compares the trailing name.Size segments, e.g. for "A.B.C" and "B.C" it skips 1 and
      // compares B, C.
      return this.segments.Skip(this.Size - name.Size).SequenceEqual(name);
    }

    /// <summary>
    /// Checks whether the given name is a prefix of this name.
    /// </summary>
    /// <param name="name">The name to check.</param>
    /// <returns>
    /// <c>true</c> if the given name is a prefix of this name; otherwise, <c>false</c>.
    /// </returns>
    public bool StartsWith(PortPropertyName name)
    {
      if (name.IsEmpty)
      {
        return true;
      }

      if (this.Size < name.Size)
      {
        return false;
      }

      // Compares the leading name.Size segments in order.
      return this.segments.Take(name.Size).SequenceEqual(name);
    }
  }
}
