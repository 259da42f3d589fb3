/*
 * Splits editor text into declarations made of a name or label, an optional type after ':', an '='
 * and a formula, and records tokens that do not fit. ParseDeclarations reads every token from a
 * DeclarationTokenizer and uses each '=' operator to anchor one group. It moves each group's start
 * back to the identifier before that '=', and folds groups that have no such identifier into the
 * group before them. GetDeclaration then runs each group's tokens through a small section state
 * machine and builds the Name, Label, Type and Expression parts with their text positions. The
 * static constructor builds the operator list once, and GetDeclarationAt re-parses the whole text
 * to find the declaration under a caret position.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using WelreVio.Expressions;
using ZENLEVIO.Common;

namespace WelreVio.Controls.ProgramEditor
{
	/// <summary>
	/// The debugger shows the DebugDisplay text, such as "outA as Total: int = 1 + 2", instead of
	/// ToString.
	/// </summary>
	[DebuggerDisplay("{DebugDisplay,nq}")]
	public struct ExpressionDeclaration : IEquatable<ExpressionDeclaration>
	{
		/// <summary>
		/// Null in default instances, including Empty, because only the private constructor assigns
		/// it; Equals guards against that.
		/// </summary>
		private readonly List<DeclarationHint> unexpectedDeclarations;

		public static ExpressionDeclaration Empty { get; } = new ExpressionDeclaration();

		/// <summary>
		/// Inclusive index range over the token list; both Start and End belong to the range.
		/// </summary>
		private struct Range : IEquatable<Range>
		{
			public int Start { get; }
			public int End { get; }
			/// <summary>
			/// Counts both ends, so [3; 5] has size 3.
			/// </summary>
			public int Size => End - Start + 1;

			/// <summary>
			/// True when the other range's start or end falls inside this one.
			/// </summary>
			public bool Intersects(Range other)
				=> (Start <= other.Start && other.Start <= End) || (Start <= other.End && other.End <= End);

			public Range(int start, int end)
			{
				// The shift operators also build through this constructor, so a shift that would
				// put Start past End throws here.
				if (start > end)
					throw new ArgumentOutOfRangeException(nameof(end), "The start cannot be greater than the end.");
				Start = start;
				End = end;
			}

			public Range(int index)
			{
				Start = End = index;
			}

			/// <summary>
			/// Returns a copy with End replaced, so 'range &gt;&gt;= 7' keeps Start and sets End to
			/// 7; '&lt;&lt;' does the same for Start.
			/// </summary>
			public static Range operator >>(Range range, int newEnd)
			{
				return new Range(range.Start, newEnd);
			}

			public static Range operator <<(Range range, int newStart)
			{
				return new Range(newStart, range.End);
			}

			/// <summary>
			/// Adjacent with no gap: [2; 4] is continued by [5; 9].
			/// </summary>
			public bool IsContinuedBy(Range other)
			{
				return other.Start == End + 1;
			}

			/// <summary>
			/// Checks each consecutive pair for adjacency; an empty or single-item sequence counts
			/// as continuous.
			/// </summary>
			public static bool IsContinuous(IEnumerable<Range> ranges)
			{
				if (!ranges.Any())
					return true;

				Range previous = ranges.First();
				foreach (Range current in ranges.Skip(1))
				{
					if (!previous.IsContinuedBy(current))
						return false;

					previous = current;
				}

				return true;
			}

			/// <inheritdoc />
			public bool Equals(Range other)
			{
				return Start == other.Start && End == other.End;
			}

			/// <inheritdoc />
			public override bool Equals(object obj)
			{
				if (obj is Range)
					return Equals((Range) obj);
				return false;
			}

			/// <inheritdoc />
			public override int GetHashCode()
			{
				unchecked
				{
					// XOR of both ends, built from the same two fields that Equals compares.
					return -653230 ^ Start ^ End;
				}
			}

			/// <inheritdoc />
			public override string ToString()
			{
				return $"[{Start}; {End}]";
			}
		}

		/// <summary>
		/// Filled once by the static constructor before the type is first used.
		/// </summary>
		static readonly IdentifierInfo[] knownIdentifiers;
		static readonly string[] knownOperators;

		static ExpressionDeclaration()
		{
			// The context is disposed right after its identifiers are copied into the array.
			using (var context = new VerificationContext())
			{
				knownIdentifiers = context.IdentifiersInfo.ToArray();
			}

			// Every function identifier except 'prev', plus the keyword 'as', becomes an operator
			// that ParseDeclarations hands to the tokenizer.
			knownOperators = knownIdentifiers.Where(identifier =>
					identifier.Type == IdentifierType.Function &&
					identifier.Name != "prev")
					.Select(identifier => identifier.Name)
					.Concat(new[] {"as"}).ToArray();
		}

		/// <summary>The known operators</summary>
		public static IEnumerable<string> KnownOperators
		{
			get { return knownOperators; }
		}

		/// <summary>Gets the declaration of name.</summary>
		/// <value>The declaration of name.</value>
		public Declaration Name { get; }

		/// <summary>Gets the declaration of label.</summary>
		/// <value>The declaration of label.</value>
		public Declaration Label { get; }

		/// <summary>Gets the declaration of type.</summary>
		/// <value>The declaration of type.</value>
		public Declaration Type { get; }

		/// <summary>Gets the declaration of expression.</summary>
		/// <value>The declaration of expression.</value>
		public Declaration Expression { get; }

		/// <summary>
		/// Returns null for Empty and other default instances.
		/// </summary>
		public IEnumerable<DeclarationHint> UnexpectedDeclarations => unexpectedDeclarations;

		/// <summary>Gets a single modifier definition for debugging purposes.</summary>
		public string DebugDisplay
		{
			get
			{
				var builder = new StringBuilder();
				// Name and Label are joined by ' as ' only when both are present.
				if (!Name.IsEmpty)
				{
					builder.Append(Name.Text);
					if (!Label.IsEmpty)
						builder.Append(" as ");
				}
				if (!Label.IsEmpty)
					builder.Append(Label.Text);
				if (!Type.IsEmpty)
					builder.Append($": {Type.Text}");
				builder.Append($" = {Expression.Text}");
				return builder.ToString();
			}
		}

		/// <summary>Gets a value indicating whether this instance is empty.</summary>
		/// <value><c>true</c> if this instance is empty; otherwise, <c>false</c>.</value>
		public bool IsEmpty => Declarations.All(decl => decl.IsEmpty);

		/// <summary>Gets the declarations.</summary>
		/// <value>The declarations.</value>
		public IEnumerable<Declaration> Declarations
		{
			get
			{
				// Yields only the non-empty parts, in the fixed order Name, Label, Type,
				// Expression, so IsEmpty is true only when all four parts are empty.
				if (!Name.IsEmpty)
					yield return Name;
				if (!Label.IsEmpty)
					yield return Label;
				if (!Type.IsEmpty)
					yield return Type;
				if (!Expression.IsEmpty)
					yield return Expression;
			}
		}

		/// <summary>Gets the start index.</summary>
		/// <value>The start index.</value>
		public int StartIndex
		{
			get
			{
				// Takes the smallest position among the present parts; with none, FirstOrDefault
				// gives a default Declaration and the IsEmpty check picks -1.
				var declaration = Declarations.Where(d => !d.IsEmpty).OrderBy(d => d.Position).FirstOrDefault();
				return declaration.IsEmpty ? -1 : declaration.Position;
			}
		}

		/// <summary>Gets the end index.</summary>
		/// <value>The end index.</value>
		public int EndIndex
		{
			get
			{
				var declaration = Declarations.Where(d => !d.IsEmpty).OrderBy(d => d.Position).LastOrDefault();
				// One past the last character of the part with the highest position.
				return declaration.IsEmpty ? -1 : (declaration.Position + declaration.Length);
			}
		}

		/// <summary>Determines whether the specified <paramref name="index"/> is between <see cref="StartIndex"/> and <see cref="EndIndex"/></summary>
		/// <param name="index">The index of text.</param>
		/// <returns><c>true</c> if the specified <paramref name="index"/> is between <see cref="StartIndex"/> and <see cref="EndIndex"/>; otherwise, <c>false</c></returns>
		public bool Contains(int index)
		{
			// Both bounds are inclusive, so a caret just after the last character still counts as
			// inside.
			return !IsEmpty && StartIndex <= index && index <= EndIndex;
		}

		/// <summary>Initializes a new instance of the <see cref="ExpressionDeclaration" /> struct.</summary>
		/// <param name="name">The declaration of name.</param>
		/// <param name="label">The declaration of label.</param>
		/// <param name="type">The declaration of type.</param>
		/// <param name="expression">The declaration of expression.</param>
		/// <param name="unexpectedDeclarations">The unexpected declarations.</param>
		private ExpressionDeclaration(Declaration name, Declaration label, Declaration type, Declaration expression,
			params DeclarationHint[] unexpectedDeclarations)
		{
			Name = name;
			Label = label;
			Type = type;
			Expression = expression;
			// Copies the hints into a new list, so later changes to the passed array are not seen.
			this.unexpectedDeclarations = unexpectedDeclarations.ToList();
		}

		/// <inheritdoc />
		public bool Equals(ExpressionDeclaration other)
		{
			// Hint lists are compared in order; a null list from a default instance is treated as
			// empty.
			return Name.Equals(other.Name) &&
			       Label.Equals(other.Label) &&
			       Type.Equals(other.Type) &&
			       Expression.Equals(other.Expression) &&
			       (UnexpectedDeclarations ?? Enumerable.Empty<DeclarationHint>())
				       .SequenceEqual(other.UnexpectedDeclarations ?? Enumerable.Empty<DeclarationHint>());
		}

		/// <inheritdoc />
		public override bool Equals(object obj)
		{
			if (obj is ExpressionDeclaration)
				return Equals((ExpressionDeclaration) obj);
			return false;
		}

		/// <inheritdoc />
		public override int GetHashCode()
		{
			// Hashes Name only; instances that Equals accepts share Name, so their hashes agree.
			return Name.GetHashCode();
		}

		/// <inheritdoc />
		public override string ToString()
		{
			return nameof(ExpressionDeclaration);
		}

		/// <summary>Gets the declaration at specified position.</summary>
		/// <param name="text">The text.</param>
		/// <param name="position">The position.</param>
		/// <returns>The declaration at specified position.</returns>
		public static ExpressionDeclaration GetDeclarationAt(string text, int position)
		{
			// Parses the whole text on every call; when no declaration covers the position,
			// FirstOrDefault returns the default value, which equals Empty.
			return ParseDeclarations(text)
					.Where(decl => decl.Contains(position))
					.FirstOrDefault();
		}

		/// <summary>Parses declarations in specified <paramref name="text"/>.</summary>
		/// <param name="text">The text.</param>
		/// <returns>Quick shortcut method to <see cref="ParseDeclarations(DeclarationTokenizer)"/></returns>
		public static ExpressionDeclaration[] ParseDeclarations(string text)
		{
			// Null, empty or whitespace-only text yields an empty array without tokenizing.
			if (String.IsNullOrWhiteSpace(text))
				return new ExpressionDeclaration[0];

			// ToArray runs inside the using block because the iterator method reads the tokenizer
			// only when enumerated.
			using (var tokenizer = new DeclarationTokenizer(text, KnownOperators))
				return ParseDeclarations(tokenizer).ToArray();
		}

		/// <summary>Parses declarations based on specified <see cref="DeclarationTokenizer"/>.</summary>
		/// <param name="tokenizer">The tokenizer.</param>
		/// <returns>Parsed declarations.</returns>
		public static IEnumerable<ExpressionDeclaration> ParseDeclarations(DeclarationTokenizer tokenizer)
		{
			var tokens = new List<DeclarationToken>();
			// All tokens are buffered first, since the grouping below looks backward and forward
			// by index.
			while (tokenizer.MoveNext())
				tokens.Add(tokenizer.Current);
			if (!tokens.Any())
				yield break;

			// One single-token range per '=' operator, holding that token's index; these anchor
			// the groups.
			var ranges = tokens.Select((token, index) => new Range(index)).Where(range =>
					tokens[range.Start].Type == DeclarationTokenType.Operator &&
					tokens[range.Start].Text == "=").ToList();
			if (ranges.Any())
			{
				// The first group always starts at token 0, so any leading tokens belong to it.
				ranges[0] <<= 0;
				// For each later '=', searches backward, never past the previous '=', for the
				// token that starts this declaration; end holds the candidate index.
				for (int i = 1; i < ranges.Count; i++)
				{
					var end = ranges[i].End - 1;
					var previousEnd = ranges[i - 1].End;
					int? asIndex = null;
					// An 'as' between the two '=' marks a label; the candidate becomes the token
					// before it, or 'as' itself when it directly follows the previous '='.
					for (int j = end; j > previousEnd; j--)
						if (tokens[j].Type == DeclarationTokenType.Operator && tokens[j].Text == "as")
						{
							end = j;
							asIndex = j;
							if (end <= previousEnd + 1)
								break;

							end--;
							break;
						}
					// Walks back over literals and the '*' and '?' operators. Reaching ':' moves
					// the candidate to the token before it, and any other token stops the walk
					// with the candidate unchanged. For tokens x,=,1,y,:,int,=,2 the walk from int
					// reaches ':' at index 4, so end becomes 3 (y).
					for (int j = end; j > previousEnd; j--)
						if (tokens[j].Type == DeclarationTokenType.Operator)
						{
							if (tokens[j].Text == ":")
							{
								end = j - 1;
								break;
							}
							if (tokens[j].Text != "*" && tokens[j].Text != "?")
								break;
						}
						else if (tokens[j].Type != DeclarationTokenType.Literal)
							break;
					// Scans from 'as', or from the token before '=', down to just after the
					// candidate; the last pair of adjacent literal tokens moves the candidate to
					// the later token of that pair.
					for (int j = asIndex ?? ranges[i].End - 1; j > end; j--)
						if (tokens[j - 1].Type == DeclarationTokenType.Literal && tokens[j].Type == DeclarationTokenType.Literal)
						{
							end = j;
							break;
						}
					// Only an identifier-like literal, starting with a letter or '_', becomes the
					// group start; otherwise the range still starts at '=' and is merged below.
					// Tokens a,=,1,b,=,2 start the second group at 3 (b); in a,=,1,=,2 the token
					// before the second '=' is 1, so that group is merged.
					if (tokens[end].Type == DeclarationTokenType.Literal && !String.IsNullOrEmpty(tokens[end].Text) &&
						(Char.IsLetter(tokens[end].Text[0]) || tokens[end].Text.StartsWith("_")))
					{
						ranges[i] <<= end;
					}
				}
				// Each group ends right before the next one starts, and the last group runs to the
				// final token; starts never move to or before the previous '=', so Start stays at
				// most End.
				for (int i = 0; i < ranges.Count - 1; i++)
					ranges[i] = ranges[i] >> (ranges[i + 1].Start - 1);
				ranges[ranges.Count - 1] >>= tokens.Count - 1;
			}
			else
				ranges.Add(new Range(0, tokens.Count - 1));

			// Expand ranges to include "=" char.
			for (int i = ranges.Count - 1; i > 0; i--)
			{
				// Runs from the back so that chains of unnamed groups fold into the nearest group
				// with a start; group 0 is never removed.
				var first = tokens[ranges[i].Start];
				if (first.Type == DeclarationTokenType.Operator && first.Text == "=")
				{
					ranges[i - 1] = ranges[i - 1] >> (ranges[i].End);
					ranges.RemoveAt(i);
				}
			}

			// Each range becomes one declaration built from its own slice of tokens.
			foreach (var range in ranges)
				yield return GetDeclaration(tokenizer.Text, tokens.GetRange(range.Start, range.Size));
		}

		private enum DeclarationSectionType
		{
			Name,
			Label,
			Type,
			Formula,
			Unknown
		}

		/// <summary>Gets a declaration based on specified tokens.</summary>
		/// <param name="declaration">The declaration.</param>
		/// <param name="tokens">The tokens.</param>
		/// <param name="expectedPredicate">The predicate for checking if token is expected.</param>
		private static void GetDeclaration(ref Declaration declaration, IEnumerable<DeclarationToken> tokens, Func<DeclarationToken, int, bool> expectedPredicate)
		{
			// Joins the leading tokens that the predicate accepts, with no separator, and places
			// the result at the first token's position; an empty list keeps the existing
			// placeholder. Each caller's predicate accepts index 0, so Aggregate always gets at
			// least one item.
			if (tokens.Any())
				declaration = new Declaration(tokens.TakeWhile(expectedPredicate).Select(t => t.Text).Aggregate((c, t) => c + t), tokens.First().Position);
		}

		/// <summary>Gets a declaration based on specified tokens.</summary>
		/// <param name="text">The text.</param>
		/// <param name="tokens">The tokens.</param>
		/// <returns>Modifier parameter declaration.</returns>
		/// <exception cref="ApplicationException">Grouped tokens cannot contain multiple '=' operators.</exception>
		private static ExpressionDeclaration GetDeclaration(string text, IEnumerable<DeclarationToken> tokens)
		{
			// Each part starts empty; 'as', ':' and '=' may swap in a positioned placeholder, and
			// the token lists later fill in the text.
			var name = Declaration.Empty;
			var label = Declaration.Empty;
			var type = Declaration.Empty;
			var expression = Declaration.Empty;

			var unexpectedDeclarations = new List<DeclarationHint>();
			var currentSection = DeclarationSectionType.Name;
			var nameTokens = new List<DeclarationToken>();
			var labelTokens = new List<DeclarationToken>();
			var typeTokens = new List<DeclarationToken>();
			var formulaTokens = new List<DeclarationToken>();

			void AddToken(DeclarationToken token)
			{
				switch (currentSection)
				{
					// Before any 'as', ':' or '=', a token starting with 'out' becomes the name
					// and any other first token becomes the label. A second token gets a hint that
					// '=' was expected, and later ones are recorded without a message. In 'outA as
					// Total = 1', outA becomes the name and Total the label.
					case DeclarationSectionType.Name:
						if (nameTokens.Count == 1)
						{
							var d = new Declaration(token.Text, token.Position);
							unexpectedDeclarations.Add(new DeclarationHint(d, Translator.Tr("'{0}' is found but '=' was expected.", token.Text)));
							nameTokens.Add(token);
						}
						else if (nameTokens.Any())
							unexpectedDeclarations.Add(new Declaration(token.Text, token.Position));
						else if (token.Text.StartsWith("out"))
							nameTokens.Add(token);
						else if (labelTokens.Count == 1)
						{
							var d = new Declaration(token.Text, token.Position);
							unexpectedDeclarations.Add(new DeclarationHint(d, Translator.Tr("'{0}' is found but '=' was expected.", token.Text)));
							labelTokens.Add(token);
						}
						else if (labelTokens.Any())
							unexpectedDeclarations.Add(new Declaration(token.Text, token.Position));
						else
						{
							labelTokens.Add(token);
							currentSection = DeclarationSectionType.Label;
						}
						break;
					// Every type token is stored; ExpectedType later keeps only the leading run.
					case DeclarationSectionType.Type:
						typeTokens.Add(token);
						break;
					// After 'as' the first token becomes the label; a second one gets the '=' hint
					// but is not stored.
					case DeclarationSectionType.Label:
						if (labelTokens.Count == 1)
						{
							var d = new Declaration(token.Text, token.Position);
							unexpectedDeclarations.Add(new DeclarationHint(d, Translator.Tr("'{0}' is found but '=' was expected.", token.Text)));
						}
						else if (labelTokens.Any())
							unexpectedDeclarations.Add(new Declaration(token.Text, token.Position));
						else
						{
							labelTokens.Add(token);
							currentSection = DeclarationSectionType.Label;
						}
						break;
					case DeclarationSectionType.Formula:
						formulaTokens.Add(token);
						break;
					default:
						unexpectedDeclarations.Add(new Declaration(token.Text, token.Position));
						break;
				}
			}

			// Accepts tokens while each starts exactly where the previous one ends, so 'int?'
			// stays whole, but in 'my type' only 'my' is used. It indexes typeTokens directly, so
			// it matches only that list.
			bool ExpectedType(DeclarationToken t, int index)
			{
				if (index == 0)
					return true;

				if (typeTokens[index - 1].Position + typeTokens[index - 1].Text.Length < t.Position)
					return false;
				return true;
			}

			foreach (var token in tokens)
			{
				// After '=' every token, operators included, belongs to the formula.
				if (currentSection == DeclarationSectionType.Formula)
				{
					AddToken(token);
					continue;
				}

				switch (token.Type)
				{
					case DeclarationTokenType.Literal:
						AddToken(token);
						break;
					case DeclarationTokenType.Operator:
						switch (token.Text)
						{
							case "as":
								currentSection = DeclarationSectionType.Label;
								// Placeholder set just past 'as' and one space; it is kept when no
								// label token follows, and ':' sets one for the type in the same
								// way.
								label = new Declaration(token.Position + "as ".Length);
								break;
							case ":":
								currentSection = DeclarationSectionType.Type;
								type = new Declaration(token.Position + ":".Length);
								break;
							case "=":
								if (currentSection == DeclarationSectionType.Formula)
									throw new ApplicationException("Grouped tokens cannot contain multiple '=' operators.");
								// With neither a name nor a label, the name placeholder sits at
								// the '=' itself.
								if (!nameTokens.Any() && !labelTokens.Any())
									name = new Declaration(token.Position);
								currentSection = DeclarationSectionType.Formula;
								expression = new Declaration(token.Position + "=".Length);
								break;
							default:
								AddToken(token);
								break;
						}
						break;
					default:
						AddToken(token);
						break;
				}
			}

			// Name and label keep only their first token.
			GetDeclaration(ref name, nameTokens, (t, index) => index < 1);
			GetDeclaration(ref label, labelTokens, (t, index) => index < 1);
			GetDeclaration(ref type, typeTokens, ExpectedType);

			// The formula text is cut from the source text instead of joined from tokens, so its
			// inner spacing is kept. For 'x = 1 + 2  \r\n' the span widens to ' 1 + 2  \r\n',
			// loses the CRLF and one leading space, and becomes '1 + 2  ' at position 4.
			if (formulaTokens.Any())
			{
				var start = formulaTokens.First().Position;
				var end = formulaTokens.Last().Position + formulaTokens.Last().Text.Length;
				// Widening takes in all surrounding whitespace; afterwards only one trailing CRLF
				// and leading spaces, not tabs, are removed.
				while (start > 0 && Char.IsWhiteSpace(text[start - 1]))
					start--;
				while (end < text.Length && Char.IsWhiteSpace(text[end]))
					end++;
				var str = text.Substring(start, end - start);
				if (str.EndsWith("\r\n"))
					str = str.Substring(0, str.Length - 2);
				var builtLineLength = str.Length;
				str = str.TrimStart(' ');
				// diff counts the removed leading spaces and shifts the start to the first kept
				// character.
				var diff = builtLineLength - str.Length;
				expression = new Declaration(str, start + diff);
			}
			else if (!expression.IsMissing)
				expression = new Declaration(tokens.Last().Position + tokens.Last().Text.Length);

			// A group whose four parts are all empty collapses to Empty and drops any hints it
			// collected.
			return name.IsEmpty && label.IsEmpty && type.IsEmpty && expression.IsEmpty
				? Empty
				: new ExpressionDeclaration(
					name,
					label,
					type,
					expression,
					unexpectedDeclarations.ToArray());
		}
	}
}
