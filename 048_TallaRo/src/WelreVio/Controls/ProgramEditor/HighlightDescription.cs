/*
 * Pairs a model element with a highlight type as a comparable value; Empty is never assigned, so
 * it is the default value with a null Element. Equality compares Element with object.Equals, which
 * accepts null, plus the type. The hash uses only the type, which stays consistent because equal
 * values share it.
 */
using WelreVio.Program;

namespace WelreVio.Controls.ProgramEditor
{
	public struct HighlightDescription : System.IEquatable<HighlightDescription>
	{
		public static HighlightDescription Empty { get; }
		public bool IsEmpty => HighlightType == HighlightType.None;
		public bool IsInvalid => HighlightType == HighlightType.Invalid;
		public ModelElementHost Element { get; }
		public HighlightType HighlightType { get; }

		public HighlightDescription(ModelElementHost element, HighlightType highlightType)
		{
			this.Element = element;
			this.HighlightType = highlightType;
		}

		public override string ToString()
		{
			return nameof(HighlightDescription);
		}

		public override int GetHashCode()
		{
			unchecked
			{
				return -7894132 ^ HighlightType.GetHashCode();
			}
		}

		public override bool Equals(object obj)
		{
			return obj is HighlightDescription && Equals((HighlightDescription)obj);
		}

		public bool Equals(HighlightDescription other)
		{
			return object.Equals(Element, other.Element) && HighlightType == other.HighlightType;
		}

		public static bool operator ==(HighlightDescription lhs, HighlightDescription rhs)
		{
			return lhs.Equals(rhs);
		}

		public static bool operator !=(HighlightDescription lhs, HighlightDescription rhs)
		{
			return !lhs.Equals(rhs);
		}
	}
}
