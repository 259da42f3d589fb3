using System;
using WelreVio.Expressions;
using ZENLEVIO.Common;

namespace WelreVio.Controls.ProgramEditor
{
	/// <summary>Represents a token used in expression declarations that can be separated as characters, operators and literals.</summary>
	public struct DeclarationToken : IEquatable<DeclarationToken>
	{
		/// <summary>Gets an empty token.</summary>
		public static DeclarationToken Empty { get; } = new DeclarationToken();

		/// <summary>Gets the token's type.</summary>
		public DeclarationTokenType Type { get; }

		/// <summary>Gets the token's text.</summary>
		public string Text { get; }

		/// <summary>Gets the token's position in text.</summary>
		public int Position { get; }

		/// <summary>Initializes a new instance of the <see cref="DeclarationToken"/> struct with specified values.</summary>
		/// <param name="text">The text of the token.</param>
		/// <param name="type">The type of the token.</param>
		/// <param name="position">The position of the token.</param>
		public DeclarationToken(string text, DeclarationTokenType type, int position) : this()
		{
			// Text may be null; IsEmpty and Equals both treat a null text like any other value
			// without throwing.
			Text = text;
			Type = type;
			Position = position;
		}

		/// <summary>Gets a value indicating whether the token is empty.</summary>
		public bool IsEmpty => Position == 0 && Type == DeclarationTokenType.Unknown && string.IsNullOrEmpty(Text);

		/// <inheritdoc />
		public bool Equals(DeclarationToken other)
		{
			// Text is compared ordinally and case-sensitively, so two tokens at the same position
			// differing only in case are not equal.
			return Position == other.Position && Type == other.Type && String.Equals(Text, other.Text);
		}

		/// <inheritdoc />
		public override bool Equals(object obj)
		{
			if (obj is DeclarationToken token)
				return Equals(token);
			return false;
		}

		/// <inheritdoc />
		public override int GetHashCode()
		{
			unchecked
			{
				// Text is left out of the hash, so tokens with equal type and position share a
				// hash even when their text differs; this stays consistent with Equals.
				int hashCode = -493285;
				hashCode = (hashCode ^ Type.GetHashCode());
				hashCode = (hashCode ^ Position.GetHashCode());
				return hashCode;
			}
		}

		/// <inheritdoc />
		public override string ToString() => Text;

		/// <summary>Determines whether tokens are equal.</summary>
		/// <param name="lhs">The left-hand side of operator compare.</param>
		/// <param name="rhs">The right-hand side of operator compare.</param>
		/// <returns>Value <c>true</c> if tokens are equal; otherwise <c>false</c>.</returns>
		public static bool operator ==(DeclarationToken lhs, DeclarationToken rhs)
		{
			// Equality covers position as well as text and type, so the same operator at two
			// places in the text never compares equal.
			return lhs.Equals(rhs);
		}

		/// <summary>Determines whether tokens aren't equal.</summary>
		/// <param name="lhs">The left-hand side of operator compare.</param>
		/// <param name="rhs">The right-hand side of operator compare.</param>
		/// <returns>Value <c>true</c> if tokens aren't equal; otherwise <c>false</c>.</returns>
		public static bool operator !=(DeclarationToken lhs, DeclarationToken rhs)
		{
			return !lhs.Equals(rhs);
		}
	}
}
