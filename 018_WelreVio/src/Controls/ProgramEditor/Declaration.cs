/*
 * Value types for a span of declaration text at a position, and for a hint message optionally tied
 * to such a span. A Declaration is empty (default, null text), missing (empty text marking one
 * position), or valid. DeclarationHint pairs a declaration with a message. Implicitly converting a
 * Declaration builds an "is unexpected" hint from its text through the translator.
 */
using System;
using BravaRex.Garmetra;
using ZENLEVIO.Common;

namespace WelreVio.Controls.ProgramEditor
{
    public struct Declaration : IEquatable<Declaration>
    {
        /// <summary>
        /// Never assigned, so it is the default struct with null text, which IsEmpty reports as
        /// empty.
        /// </summary>
        public static Declaration Empty { get; }

        public string Text { get; }

        public int Position { get; }

        public bool IsEmpty => Text == null;

        /// <summary>
        /// A missing declaration counts as length 1, so it still covers the one position it marks.
        /// </summary>
        public int Length => IsEmpty ? 0 : IsMissing ? 1 : Text.Length;

        public bool IsMissing { get; }

        public bool IsValid => !IsMissing && !IsEmpty;

        public Declaration(string text, int position)
        {
            IsMissing = false;
            Text = text ?? throw new ArgumentNullException(nameof(text));
            Position = position;
        }

        /// <summary>
        /// Chains to the text constructor with an empty string and then flags the result as
        /// missing.
        /// </summary>
        public Declaration(int position) : this(string.Empty, position)
        {
            IsMissing = true;
        }

        public bool Contains(int index)
        {
            if (IsEmpty)
                return false;
            if (IsMissing)
                return Position <= index && index < Position + 1;
            // The end is inclusive, so a caret right after the text still counts; e.g. "abc" at 10
            // contains indices 10 through 13.
            return Position <= index && index <= Position + Text.Length;
        }

        public override bool Equals(object obj)
        {
            return obj is Declaration declaration && Equals(declaration);
        }

        public bool Equals(Declaration other)
        {
            // IsMissing is not compared; equality rests only on text and position.
            return string.Equals(Text, other.Text) && Position == other.Position;
        }

        public override int GetHashCode()
        {
            // Hashes only the position, which equal declarations always share.
            return Position;
        }

        public override string ToString()
        {
            if (IsEmpty)
                return "Empty";
            if (IsMissing)
                return string.Format("Missing declaration at {0}", Position);
            return string.Format("{0} at {1}", Text, Position);
        }
    }

    public struct DeclarationHint : IEquatable<DeclarationHint>
    {
        private readonly Declaration? declaration;

        public Declaration? Declaration => declaration;

        public string Hint { get; }

        public DeclarationHint(Declaration declaration, string hint)
        {
            this.declaration = declaration;
            this.Hint = hint;
        }

        public DeclarationHint(string hint)
        {
            this.declaration = null;
            this.Hint = hint;
        }

        public DeclarationHint(Declaration declaration)
        {
            this.declaration = declaration;
            this.Hint = Translator.Tr("'{0}' is unexpected", declaration.Text);
        }

        public static implicit operator DeclarationHint(Declaration declaration)
        {
            return new DeclarationHint(declaration);
        }

        #region IEquatable<DeclarationHint> Members

        public bool Equals(DeclarationHint other)
        {
            // Compares nullable declarations, so two hints without a declaration match whenever
            // their messages match.
            return other.Declaration.Equals(this.Declaration) && string.Equals(Hint, other.Hint);
        }

        #endregion

        public override int GetHashCode()
        {
            return this.Declaration.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            return obj is DeclarationHint hint && Equals(hint);
        }

        public override string ToString()
        {
            return "DeclarationHint";
        }
    }
}
