/*
 * An immutable autocomplete entry pairs a required non-empty name and text with an optional object
 * and an optional filter predicate. Because the constructors reject empty names, IsEmpty holds
 * only for the default value. Equality uses the name, the text and the object reference, but not
 * the predicate.
 */
using System;

namespace TallaRo.Controls
{
    public struct AutoCompleteItem : IEquatable<AutoCompleteItem>
    {
        private readonly string name;
        private readonly string text;
        private readonly object obj;
        private readonly Func<string, bool> isSuggested;

        /// <summary>
        /// Default value: every field is null, so Name is null and IsSuggested returns false.
        /// </summary>
        public static AutoCompleteItem Empty { get; } = new AutoCompleteItem();

        public string Name => this.name;

        public string Text => this.text;

        public object Object => this.obj;

        public bool IsEmpty
        {
            get { return string.IsNullOrEmpty(this.Name); }
        }

        public override string ToString()
        {
            return "AutoCompleteItem";
        }

        /// <summary>
        /// Without a predicate every filter gives false.
        /// </summary>
        public bool IsSuggested(string filter)
        {
            return this.isSuggested?.Invoke(filter) ?? false;
        }

        #region CTORS

        /// <summary>
        /// The name doubles as the text.
        /// </summary>
        public AutoCompleteItem(string name) : this(name, name, null, null)
        {
        }

        public AutoCompleteItem(string name, object obj) : this(name, name, obj, null)
        {
        }

        public AutoCompleteItem(string name, object obj, Func<string, bool> isSuggested) : this(name, name, obj, isSuggested)
        {
        }

        public AutoCompleteItem(string name, string text, object obj, Func<string, bool> isSuggested = null)
        {
            // Null inputs throw ArgumentNullException before the empty-string checks below run.
            this.name = name ?? throw new ArgumentNullException(nameof(name));
            this.text = text ?? throw new ArgumentNullException(nameof(text));
            this.isSuggested = isSuggested;

            if (string.IsNullOrEmpty(name))
                throw new ArgumentException("Forbidden empty name", nameof(name));

            if (string.IsNullOrEmpty(text))
                throw new ArgumentException("Forbidden empty text", nameof(text));

            this.obj = obj;
        }

        #endregion

        #region EQALITY

        public bool Equals(AutoCompleteItem other)
        {
            return string.Equals(this.Name, other.Name)
                && string.Equals(this.Text, other.Text)
                && this.Object == other.Object;
        }

        public override bool Equals(object obj)
        {
            return obj is AutoCompleteItem && this.Equals((AutoCompleteItem)obj);
        }

        public override int GetHashCode()
        {
            // Uses only the name, so items that are Equals always hash alike; the Empty item
            // hashes to 0.
            return unchecked(-981567 & (this.Name?.GetHashCode() ?? 0));
        }

        #endregion EQUALITY
    }
}
