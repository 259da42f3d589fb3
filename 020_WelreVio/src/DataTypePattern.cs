using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace WelreVio
{
    /// <summary>
    /// Represents a datatype pattern.
    /// The pattern can match datatypes that are with no strict root.
    /// </summary>
    public struct DataTypePattern : IEquatable<DataTypePattern>, IEnumerable<DataTypePatternSegment>
    {
        private class DataTypePatternSegmentEnumerator : IEnumerator<DataTypePatternSegment>
        {
            /// <summary>
            /// Each segment occupies two bits, with index 0 in the lowest pair; this reads the pair
            /// at the current shift, which is only valid after MoveNext has returned true.
            /// </summary>
            public DataTypePatternSegment Current => (DataTypePatternSegment)(Byte)((Buffer >> shift) & 0b11);
            object IEnumerator.Current => Current;

            private Int32 Buffer { get; }
            private Byte MaxShift { get; }
            public Int32 Size { get; }
            private SByte shift;

            public void Dispose() { }

            public Boolean MoveNext()
            {
                shift += 2;
                return shift < MaxShift;
            }

            public void Reset()
            {
                // Starts one step before the first pair so that the first MoveNext lands on shift
                // 0.
                shift = -2;
            }

            public DataTypePatternSegmentEnumerator(Int32 buffer)
            {
                Buffer = buffer;
                Byte tmp = 0;
                Byte shiftCount = 0;
                // Counts segments up to the first zero pair, so a zero value marks the end of the
                // pattern and no stored segment can be zero. For example, a buffer with three
                // non-zero pairs gives Size 3 and MaxShift 6.
                for (; tmp < 32; tmp += 2)
                {
                    if (((buffer >> tmp) & 0b11) == 0)
                    {
                        break;
                    }
                    shiftCount++;
                }
                MaxShift = tmp;
                Size = shiftCount;
                Reset();
            }
        }

        /// <summary>
        /// Sixteen two-bit segments fill all 32 bits of the Int32 buffer.
        /// </summary>
        private const Byte MaxSegmentCount = 16;

        /// <summary>
        /// Gets an empty pattern object.
        /// </summary>
        public static DataTypePattern Empty { get; }

        /// <summary>
        /// Gets whether the pattern is a pattern that matches anything (not even empty data type).
        /// </summary>
        public Boolean IsEmpty => Buffer == 0;

        /// <summary>
        /// Gets the buffer base pattern object.
        /// </summary>
        private Int32 Buffer { get; }

        /// <summary>
        /// Gets the size of the data type pattern (without the root type).
        /// </summary>
        public Byte Size { get; }

        /// <summary>
        /// Gets the rank of the array.
        /// </summary>
        public Int32 ArrayRank
        {
            get
            {
                Int32 rank = 0;
                for (Int32 i = 0; i < Size; i++)
                {
                    if (this[i] == DataTypePatternSegment.Array)
                    {
                        rank++;
                    }
                }
                return rank;
            }
        }

        /// <summary>
        /// Gets the Nth element of this pattern.
        /// </summary>
        /// <exception cref="IndexOutOfRangeException">Thrown when the provided index is out of range.</exception>
        public DataTypePatternSegment this[Int32 index]
        {
            get
            {
                if (index < 0 || index >= Size)
                {
                    throw new IndexOutOfRangeException();
                }
                // Shifts by twice the index, so index 2 reads bits 4 and 5.
                return (DataTypePatternSegment)(Byte)((Buffer >> (index << 1)) & 0b11);
            }
        }

        private static void ValidateSegments(IEnumerator<DataTypePatternSegment> segments)
        {
            Int32 counter = 0;
            DataTypePatternSegment lastSegment = DataTypePatternSegment.Root;
            while (segments.MoveNext())
            {
                // Throws on the seventeenth segment, so the check runs before the counter is
                // advanced.
                if (counter >= MaxSegmentCount)
                {
                    throw new ArgumentException($"Too large segment collection. Maximum allowed segment count: {MaxSegmentCount}.", nameof(segments));
                }
                // Root is only accepted as the very first segment.
                if (segments.Current == DataTypePatternSegment.Root && counter > 0)
                {
                    throw new ArgumentException("Root segment may only be defined at the beginning of the pattern.");
                }
                // Two nilability markers in a row are rejected, so "?*" or "**" cannot be built,
                // while "?Array*" can.
                if (segments.Current == DataTypePatternSegment.Conditional || segments.Current == DataTypePatternSegment.Optional)
                {
                    if (lastSegment == DataTypePatternSegment.Conditional || lastSegment == DataTypePatternSegment.Optional)
                    {
                        throw new ArgumentException("Nilability segments cannot stand next to each other.");
                    }
                }
                counter++;
                lastSegment = segments.Current;
            }
        }

        /// <summary>
        /// Initializes a new data type pattern instance.
        /// </summary>
        public DataTypePattern(params DataTypePatternSegment[] segments)
        {
            // Rejects more than one root anywhere in the input, not only roots that follow other
            // segments.
            if (segments.Where(s => s == DataTypePatternSegment.Root).Count() > 1)
            {
                throw new ArgumentException("Cannot define pattern with multiple root segments.");
            }

            // A single leading root is dropped, and it is never stored in the buffer. The sequence
            // is enumerated twice, once for validation and once for packing.
            IEnumerable<DataTypePatternSegment> segs = segments.SkipWhile(s => s == DataTypePatternSegment.Root);

            using(var enumerator = segs.GetEnumerator())
            {
                ValidateSegments(enumerator);
            }

            Int32 buffer = 0x0;
            Byte counter = 0;
            foreach (DataTypePatternSegment segment in segs)
            {
                // Packing relies on no stored segment having value zero, since a zero pair would
                // end enumeration early and make Size disagree with the counter.
                buffer |= ((Byte)segment) << (counter * 2);
                counter++;
            }
            Buffer = buffer;
            Size = counter;
        }

        /// <summary>
        /// Initializes a new data type pattern instance.
        /// </summary>
        private DataTypePattern(Int32 buffer)
        {
            Buffer = buffer;
            // A zero buffer is the empty pattern, so validation is skipped.
            if (buffer == 0)
            {
                Size = 0;
            } 
            else
            {
                using (DataTypePatternSegmentEnumerator enumerator = new DataTypePatternSegmentEnumerator(buffer))
                {
                    ValidateSegments(enumerator);
                    Size = (Byte)enumerator.Size;
                }
            }
        }

        /// <summary>
        /// Parses a text representation of a pattern and returns a new data type pattern instance.
        /// </summary>
        /// <exception cref="FormatException">Thrown when the string is in incorrect format.</exception>
        public static DataTypePattern Parse(String text)
        {
            // Null, empty or whitespace-only text all yield Empty. Any other whitespace, including
            // spaces around markers, is reported as an unexpected character.
            if (String.IsNullOrWhiteSpace(text))
            {
                return Empty;
            }

            List<DataTypePatternSegment> segments = new List<DataTypePatternSegment>();
            Int32 counter = 0;

            while (counter < text.Length)
            {
                switch (text[counter])
                {
                    case '?':
                        segments.Add(DataTypePatternSegment.Conditional);
                        counter++;
                        break;
                    case '*':
                        segments.Add(DataTypePatternSegment.Optional);
                        counter++;
                        break;
                    case 'A':
                    case 'a':
                        // "Array" is matched without regard to case, for example "aRRay". Text
                        // that is too short or does not match throws instead of reading past the
                        // end.
                        if (counter + 5 > text.Length || !"Array".Equals(text.Substring(counter, 5), StringComparison.InvariantCultureIgnoreCase))
                        {
                            throw new FormatException($"'{text}' is not a valid pattern text.");
                        }
                        segments.Add(DataTypePatternSegment.Array);
                        counter += 5;
                        break;
                    default:
                        throw new FormatException($"Unexpected characted in pattern text at position {counter}.");
                }
            }
            // The constructor still enforces the maximum length and the nilability adjacency rules
            // on parsed text.
            return new DataTypePattern(segments.ToArray());
        }

        /// <summary>
        /// Returns a new pattern with the specified segment appended at the end of the original one.
        /// </summary>
        /// <exception cref="ArgumentException">Thrown when the specified segment is a root segment.</exception>
        /// <exception cref="InvalidOperationException">Thrown when the maximum pattern length has been reached.</exception>
        public DataTypePattern Append(DataTypePatternSegment segment)
        {
            if (Size >= MaxSegmentCount)
            {
                throw new InvalidOperationException("Current pattern is already at its maximum size.");
            }
            if (segment == DataTypePatternSegment.Root)
            {
                throw new ArgumentException("Cannot append a root segment.");
            }

            var copy = Buffer;
            // Places the new segment just above the highest occupied pair. For example, Size 2
            // puts it at bits 4 and 5.
            copy |= ((Byte)segment) << (Size << 1);
            // This constructor re-validates the result, so appending '*' after '?' throws there.
            return new DataTypePattern(copy);
        }

        /// <summary>
        /// Returns a new pattern with the specified collection of segments appended at the end of the original one.
        /// </summary>
        public DataTypePattern Append(IEnumerable<DataTypePatternSegment> segments)
        {
            // Collapses one duplicate nilability marker at the join, so "Array?" plus "?Array"
            // gives "Array?Array" instead of throwing. A '?' followed by '*' is not collapsed and
            // will still throw.
            if (EndsWith(DataTypePatternSegment.Conditional) && segments.FirstOrDefault() == DataTypePatternSegment.Conditional 
                || EndsWith(DataTypePatternSegment.Optional) && segments.FirstOrDefault() == DataTypePatternSegment.Optional)
            {
                segments = segments.Skip(1);
            }

            DataTypePattern pattern = this;
            foreach (DataTypePatternSegment segment in segments)
            {
                pattern = pattern.Append(segment);
            }
            return pattern;
        }

        /// <summary>
        /// Returns a new pattern with the first pattern segment removed.
        /// </summary>
        public DataTypePattern TrimStart()
        {
            if (IsEmpty)
            {
                return this;
            }
            // Dropping the lowest pair shifts every remaining segment down one index.
            return new DataTypePattern(Buffer >> 2);
        }

        /// <summary>
        /// Returns a new pattern with the specified number of first pattern segments removed.
        /// </summary>
        public DataTypePattern TrimStart(Int32 count)
        {
            // Trimming as many segments as the pattern holds, or more, gives Empty. A negative
            // count is not guarded here.
            if (IsEmpty || count >= Size)
            {
                return Empty;
            }
            return new DataTypePattern(Buffer >> (count << 1));
        }

        /// <summary>
        /// Returns a new pattern with the specified collection of segments trimmed from the start of the pattern.
        /// The new pattern is the result of segment-by-segment comparison of the original pattern and the specified collection.
        /// The trimming stops when a difference is found.
        /// </summary>
        /// <exception cref="ArgumentNullException">Thrown when the specified collection is null.</exception>
        public DataTypePattern TrimStart(IEnumerable<DataTypePatternSegment> segments)
        {
            if (segments == null)
            {
                throw new ArgumentNullException(nameof(segments));
            }

            if (IsEmpty || !segments.Any())
            {
                return this;
            }

            // Counts only the matching leading prefix, so trimming stops at the first segment that
            // differs.
            Int32 count = 0;
            using (var collection1 = segments.GetEnumerator())
            using (var collection2 = this.GetEnumerator())
            {
                while (collection1.MoveNext() && collection2.MoveNext())
                {
                    if (collection1.Current != collection2.Current)
                    {
                        break;
                    }
                    count++;
                }
            }
            return TrimStart(count);
        }

        /// <summary>
        /// Returns a new pattern with the last pattern segment removed.
        /// </summary>
        public DataTypePattern TrimEnd()
        {
            if (IsEmpty)
            {
                return this;
            }
            // Clears the highest occupied pair; for Size 3 the mask covers bits 4 and 5.
            return new DataTypePattern(Buffer & ~(0b11 << ((Size - 1) << 1)));
        }

        /// <summary>
        /// Returns a new pattern with the specified number of last pattern segments removed.
        /// </summary>
        /// <exception cref="ArgumentOutOfRangeException">
        /// Thrown when the number is less than zero.
        /// </exception>
        public DataTypePattern TrimEnd(Int32 count)
        {
            if (count < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(count), "Cannot trim the negative count of segments.");
            }

            if (IsEmpty || count == 0)
            {
                return this;
            }
            if (count >= Size)
            {
                return Empty;
            }

            Int32 trimmer = 0;
            for (Int32 i = 0; i < count; i++)
            {
                // Builds a mask over the top count pairs. For example, Size 4 with count 2 clears
                // bits 4 through 7.
                trimmer |= 0b11 << ((Size - 1 - i) << 1);
            }
            return new DataTypePattern(Buffer & ~trimmer);
        }

        /// <summary>
        /// Returns a new pattern with a collection of segments matching the specified collection removed.
        /// </summary>
        /// <exception cref="ArgumentNullException">Thrown when the specified sequence is null.</exception>
        public DataTypePattern TrimEnd(params DataTypePatternSegment[] segments)
        {
            return TrimEnd(segments.AsEnumerable());
        }

        /// <summary>
        /// Returns a new pattern with the specified collection of segments matching the specified sequence removed.
        /// The new pattern is the result of segment-by-segment comparison of the original pattern and the specified sequence.
        /// The trimming stops when a difference is found.
        /// </summary>
        /// <exception cref="ArgumentNullException">Thrown when the specified collection is null.</exception>
        public DataTypePattern TrimEnd(IEnumerable<DataTypePatternSegment> segments)
        {
            if (segments == null)
            {
                throw new ArgumentNullException(nameof(segments));
            }

            if (IsEmpty || !segments.Any())
            {
                return this;
            }

            Int32 count = 0;
            // Both sides are reversed so the comparison walks from the last segment backwards and
            // stops at the first difference.
            using (var collection1 = segments.Reverse().GetEnumerator())
            using (var collection2 = this.Reverse().GetEnumerator())
            {
                while (collection1.MoveNext() && collection2.MoveNext())
                {
                    if (collection1.Current != collection2.Current)
                    {
                        break;
                    }
                    count++;
                }
            }
            return TrimEnd(count);
        }

        /// <summary>
        /// Returns a new pattern with the last segment removed if it is of the specified kind.
        /// </summary>
        public DataTypePattern TrimEnd(DataTypePatternSegment segment)
        {
            if (IsEmpty || !EndsWith(segment))
            {
                return this;
            }
            return TrimEnd();
        }

        /// <summary>
        /// Returns a new pattern with the last segments removed if it is either <see cref="DataTypePatternSegment.Optional"/> or <see cref="DataTypePatternSegment.Conditional"/>.
        /// </summary>
        public DataTypePattern TrimNullability()
        {
            // Removes a trailing '?' first and then a trailing '*', so "Array*?" would lose both
            // markers. That pattern cannot be built, though, because the two markers are adjacent.
            return TrimEnd(DataTypePatternSegment.Conditional).TrimEnd(DataTypePatternSegment.Optional);
        }

        /// <summary>
        /// Returns a new pattern with up to two last segments removed if it is either [x]?, [x]?, [x]*, [x]? or <see cref="DataTypePatternSegment.Array"/>.
        /// </summary>
        public DataTypePattern TrimArray()
        {
            return TrimArray(1);
        }

        /// <summary>
        /// Returns a new pattern with up to two last segments removed if they are either [x]?, [x]?, [x]*, [x]? or <see cref="DataTypePatternSegment.Array"/>.
        /// </summary>
        public DataTypePattern TrimArray(Int32 count)
        {
            DataTypePattern result = this;
            while (!result.IsEmpty)
            {
                if (count <= 0)
                {
                    break;
                }

                // Each iteration removes one array level together with a nilability marker that
                // directly follows it. The loop stops at any other ending.
                if (result.EndsWith(DataTypePatternSegment.Array))
                {
                    result = result.TrimEnd();
                }
                else if (result.EndsWith(DataTypePatternSegment.Array, DataTypePatternSegment.Optional)
                    || result.EndsWith(DataTypePatternSegment.Array, DataTypePatternSegment.Conditional))
                {
                    result = result.TrimEnd(2);
                }
                else
                {
                    break;
                }
                count--;
            }
            return result;
        }

        /// <summary>
        /// Calculates the reverse difference between two patterns.
        /// The result holds pattern segments of the second operand that follow the longest common segment sequence present on ends of both operands.
        /// Thus, for patterns X and P, Complement(X, P) returns a pattern Q, such that P = X + Q.
        /// </summary>
        public static DataTypePattern Complement(DataTypePattern basePattern, DataTypePattern tailPattern)
        {
            if (basePattern.IsEmpty)
            {
                return tailPattern;
            }
            if (tailPattern.IsEmpty)
            {
                return Empty;
            }

            Int32 buffer = 0;
            Int32 count = 0;
            // Walks the tail pattern from its end and collects segments until the remaining prefix
            // equals the base pattern. Shifting left puts the earlier segments into higher pairs,
            // which reverses their order in the buffer.
            foreach (DataTypePatternSegment segment in tailPattern.Reverse())
            {
                if (tailPattern.TrimEnd(count) == basePattern)
                {
                    break;
                }
                buffer = (buffer << 2) | (Byte)segment;
                count++;
            }
            return new DataTypePattern(buffer);
        }

        /// <summary>
        /// Calculates the longest common segment sequence present on ends of both operands.
        /// </summary>
        public static DataTypePattern Tail(DataTypePattern p1, DataTypePattern p2)
        {
            if (p1.IsEmpty || p2.IsEmpty)
            {
                return Empty;
            }

            List<DataTypePatternSegment> tailBuffer = new List<DataTypePatternSegment>();
            using (var e1 = p1.Reverse().GetEnumerator())
            using (var e2 = p2.Reverse().GetEnumerator())
            {
                while (e1.MoveNext() && e2.MoveNext())
                {
                    if (e1.Current != e2.Current)
                    {
                        break;
                    }
                    // Inserting at the front keeps the common suffix in its original order.
                    tailBuffer.Insert(0, e1.Current);
                }
            }
            return new DataTypePattern(tailBuffer.ToArray());
        }

        /// <summary>
        /// Checks if the pattern starts with the segment with the same type.
        /// </summary>
        public Boolean StartsWith(DataTypePatternSegment segment)
        {
            return !IsEmpty && segment == this[0];
        }

        /// <summary>
        /// Checks if the pattern ends with the segment with the same type.
        /// </summary>
        public Boolean EndsWith(DataTypePatternSegment segment)
        {
            return !IsEmpty && segment == this[Size - 1];
        }

        /// <summary>
        /// Checks if the pattern ends with the sequence with same types.
        /// </summary>
        public Boolean EndsWith(params DataTypePatternSegment[] segments)
        {
            return EndsWith(segments.AsEnumerable());
        }

        /// <summary>
        /// Checks if the pattern ends with the sequence with same types.
        /// </summary>
        public Boolean EndsWith(IEnumerable<DataTypePatternSegment> segments)
        {
            if (IsEmpty)
            {
                // An empty pattern only ends with an empty sequence.
                return !segments.Any();
            }

            Int32 counter = 0;
            foreach (DataTypePatternSegment segment in segments.Reverse())
            {
                if (counter >= this.Size)
                {
                    return false;
                }
                if (this[this.Size - 1 - counter] != segment)
                {
                    return false;
                }
                counter++;
            }
            return true;
        }

        public override Boolean Equals(Object obj)
        {
            return obj is DataTypePattern pattern ? Equals(pattern) : false;
        }

        /// <summary>
        /// Checks if two patterns are equal.
        /// </summary>
        public Boolean Equals(DataTypePattern other)
        {
            // Equality compares the packed buffers, so two patterns are equal exactly when their
            // segment sequences are the same.
            return Buffer == other.Buffer;
        }

        public override Int32 GetHashCode()
        {
            unchecked
            {
                // The mixing constant keeps the hash of a pattern different from the hash of its
                // raw buffer.
                return 0x40A5BE ^ Buffer.GetHashCode();
            }
        }

        /// <summary>
        /// Checks if two patterns are equal.
        /// </summary>
        public static Boolean operator ==(DataTypePattern lhs, DataTypePattern rhs) => lhs.Equals(rhs);

        /// <summary>
        /// Checks if two patterns are not equal.
        /// </summary>
        public static Boolean operator !=(DataTypePattern lhs, DataTypePattern rhs) => !lhs.Equals(rhs);

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public IEnumerator<DataTypePatternSegment> GetEnumerator()
        {
            return new DataTypePatternSegmentEnumerator(Buffer);
        }

        /// <summary>
        /// Returns a text description of the data pattern.
        /// </summary>
        public override String ToString()
        {
            StringBuilder sb = new StringBuilder();
            for (Int32 i = 0; i < this.Size; i++)
            {
                // Root is never stored in the buffer, so no case for it is needed.
                switch (this[i])
                {
                    case DataTypePatternSegment.Array:
                        sb.Append("Array");
                        continue;
                    case DataTypePatternSegment.Optional:
                        sb.Append("*");
                        continue;
                    case DataTypePatternSegment.Conditional:
                        sb.Append("?");
                        continue;
                }
            }
            return sb.ToString();
        }

        public String ToMarkersText()
        {
            StringBuilder sb = new StringBuilder();
            for (Int32 i = 0; i < this.Size; i++)
            {
                switch (this[i])
                {
                    case DataTypePatternSegment.Array:
                        sb.Append("[ ]");
                        continue;
                    case DataTypePatternSegment.Optional:
                        sb.Append("*");
                        continue;
                    case DataTypePatternSegment.Conditional:
                        sb.Append("?");
                        continue;
                }
            }
            return sb.ToString();
        }
    }
}
