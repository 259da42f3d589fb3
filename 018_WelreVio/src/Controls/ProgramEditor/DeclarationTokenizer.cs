/*
 * Splits a declaration string once, when the object is built, into a fixed list of typed tokens,
 * each with its start offset: brackets, line comments, string constants, words, numeric literals
 * and operators. Tokenize walks the text with one index i that its local helpers advance, and
 * every branch either adds a token or skips a character, so the loop always makes progress.
 * MoveNext, MovePrev and Reset only move currentTokenIndex over that list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace WelreVio.Controls.ProgramEditor
{
	public class DeclarationTokenizer : IEnumerator<DeclarationToken>
	{
		private int currentTokenIndex;

		private readonly List<DeclarationToken> tokens;

		/// <summary>
		/// Multi-character operators recognised when a run of symbol characters is split; any other
		/// part of a run is broken into single characters.
		/// </summary>
		private static readonly string[] KnownDigraphOperators = new[] {"==", "<>", "<=", ">=", "??", "<<", ">>" };

		public string Text { get; }

		/// <summary>
		/// Not anchored, so it matches when any part of the tested text looks like a number with an
		/// optional fraction and exponent.
		/// </summary>
		private static readonly Regex FloatRegex = new Regex(@"\d+(\.\d+)?(e(\+|-)?\d+)?", RegexOptions.IgnoreCase | RegexOptions.Compiled);

		public DeclarationToken Current { get; private set; }

		object IEnumerator.Current
		{
			get { return Current; }
		}

		/// <summary>
		/// Clamps at the first token instead of going negative. Because MoveNext post-increments
		/// the index, calling MovePrev(1) after MoveNext returned token k makes the next MoveNext
		/// return token k again.
		/// </summary>
		public void MovePrev(int tokenCount = 1)
		{
			if (tokenCount < 0)
			{
				throw new ArgumentOutOfRangeException(nameof(tokenCount), "tokenCount cannot be negative value");
			}

			if (currentTokenIndex < tokenCount)
			{
				currentTokenIndex = 0;
				return;
			}
			currentTokenIndex -= tokenCount;
		}

		public bool MoveNext()
		{
			// Current is set to DeclarationToken.Empty first, so it is Empty whenever MoveNext
			// returns false.
			Current = DeclarationToken.Empty;

			if (!this.tokens.Any())
			{
				return false;
			}

			if (this.currentTokenIndex >= this.tokens.Count)
			{
				return false;
			}

			this.Current = this.tokens[this.currentTokenIndex++];

			return true;
		}

		public void Reset()
		{
			this.currentTokenIndex = 0;
		}

		private static List<DeclarationToken> Tokenize(string text, IEnumerable<string> knownOperators)
		{
			var tokens = new List<DeclarationToken>();
			var i = 0;
			while (i < text.Length)
			{
				switch (text[i])
				{
					case '[':
						createToken(i, text[i].ToString(), DeclarationTokenType.LBracket);
						continue;
					case ']':
						createToken(i, text[i].ToString(), DeclarationTokenType.RBracket);
						continue;
					case '(':
						createToken(i, text[i].ToString(), DeclarationTokenType.LParenthese);
						continue;
					case ')':
						createToken(i, text[i].ToString(), DeclarationTokenType.RParenthese);
						continue;
					case '{':
						createToken(i, text[i].ToString(), DeclarationTokenType.LBrace);
						continue;
					case '}':
						createToken(i, text[i].ToString(), DeclarationTokenType.RBrace);
						continue;
					case '/':
						if (i + 1 < text.Length && text[i + 1] == '/')
						{
							// Line comment: runs up to but not including the next '\n' or '\r', or
							// to the end of the text.
							createInclusiveToken(false, index => text[index] != '\n' && text[index] != '\r', s => DeclarationTokenType.Comment);
							continue;
						}
						break;
					case '"':
						var startIndex = i;
						// inclusive is true, so the closing quote is part of the token; an
						// unterminated string runs to the end of the text.
						createInclusiveToken(true, index => isTextStillInString(index, startIndex), str => DeclarationTokenType.StringConstant);
						continue;
				}

				// Words start with a letter or '_'; "0x" is sent here too, so 0x1F is read as one
				// word and typed by getTokenType.
				if (char.IsLetter(text[i]) || text[i] == '_' || (i + 1 < text.Length && text[i] == '0' && text[i + 1] == 'x' ))
				{
					// literal or function name
					createInclusiveToken(false, isLetterOrDigit, getTokenType);
				}
				else if (char.IsDigit(text[i]))
				{
					var literalEnd = i;
					// Scans a wide run that may contain '.', and '+' or '-' right after an 'e', so
					// "1.5e-3" is checked against FloatRegex as a whole.
					while (literalEnd < text.Length && (char.IsLetterOrDigit(text[literalEnd]) || text[literalEnd] == '.' || ((text[literalEnd] == '+' || text[literalEnd] == '-') && literalEnd > i && (text[literalEnd - 1] == 'e' || text[literalEnd - 1] == 'E'))))
					{
						literalEnd++;
					}

					// Example: for "1.5e-3" at offset 0 the scan stops at 6, literalEnd becomes 5,
					// "1.5e-" matches, and the token takes offsets 0 to 5, giving "1.5e-3".
					// Without a match only letters and digits are taken.
					if (--literalEnd > 0 && FloatRegex.IsMatch(text.Substring(i, literalEnd - i)))
					{
						createInclusiveToken(false, index => index <= literalEnd, l => DeclarationTokenType.Literal);
					}
					else
					{
						createInclusiveToken(false, getDefault, l => DeclarationTokenType.Literal);
					}
				}
				else if (!char.IsWhiteSpace(text[i]) && !char.IsLetterOrDigit(text[i]))
				{
					var startIndex = i;
					while (i < text.Length && !char.IsWhiteSpace(text[i]) && !char.IsLetterOrDigit(text[i]) && text[i] != '\"' && !text[i].IsBracket())
					{
						i++;
					}

					// A character that ends the run at once, such as a quote, is skipped here so
					// the outer loop still advances.
					if (startIndex == i)
					{
						i++;
						continue;
					}

					var operatorText = text.Substring(startIndex, i - startIndex);
					// Greedy longest match: "<=>" has no 3-character entry, so "<=" is added first
					// and then ">", each with its own start offset.
					while (!string.IsNullOrEmpty(operatorText))
					{
						for (var j = operatorText.Length; j > 0; j--)
						{
							var d = operatorText.Substring(0, j);
							if (KnownDigraphOperators.Contains(d) || j == 1)
							{
								tokens.Add(new DeclarationToken(d, DeclarationTokenType.Operator, startIndex));
								startIndex += j;
								operatorText = operatorText.Substring(j, operatorText.Length - j);
								break;
							}
						}
					}
					continue;
				}
				else
				{
					i++;
				}
				continue;

				void createToken(int position, string tokentext, DeclarationTokenType type)
				{
					tokens.Add(new DeclarationToken(tokentext, type, position));
					i += tokentext.Length;
				}

				void createInclusiveToken(bool inclusive, Func<int, bool> predicate, Func<string, DeclarationTokenType> getType)
				{
					var l0 = i;
					while (i < text.Length && predicate(i))
					{
						i++;
					}
					if (inclusive && i < text.Length)
					{
						i++;
					}
					var token = text.Substring(l0, i - l0);
					tokens.Add(new DeclarationToken(token, getType(token), l0));
				}

				// Called with index equal to i. A quote ends the string only when an even number
				// of backslashes, counted back to the opening quote, comes before it, so in "a\"b"
				// the escaped quote keeps the scan going.
				bool isTextStillInString(int index, int stringStart)
				{
					if (i == stringStart || text[i] != '\"')
					{
						return true;
					}

					var backSlashCount = false;
					for (var j = index - 1; j > stringStart; j--)
					{
						if (text[j] != '\\')
						{
							break;
						}
						backSlashCount = !backSlashCount;
					}
					return backSlashCount;
				}

				bool isLetterOrDigit(int index)
				{
					if (char.IsLetterOrDigit(text[index]) || text[index] == '_')
					{
						return true;
					}
					return false;
				}

				DeclarationTokenType getTokenType(string str)
				{
					// A word equal, ignoring case, to an entry of knownOperators becomes an
					// Operator; every other word is a Literal.
					if (knownOperators.Where(o => string.Equals(o, str, StringComparison.OrdinalIgnoreCase)).Any())
					{
						return DeclarationTokenType.Operator;
					}
					return DeclarationTokenType.Literal;
				}

				bool getDefault(int index)
				{
					return char.IsLetterOrDigit(text[index]);
				}
			}

			return tokens;
		}

		public DeclarationTokenizer(string text)
			: this(text, Array.Empty<string>())
		{
		}

		public DeclarationTokenizer(string text, IEnumerable<string> knownOperators)
		{
			this.currentTokenIndex = 0;
			this.tokens = DeclarationTokenizer.Tokenize(text, knownOperators);
			this.Text = text;
		}

		public void Dispose()
		{
		}
	}
}
