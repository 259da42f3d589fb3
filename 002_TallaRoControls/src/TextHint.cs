/*
 * Defines the immutable value types exchanged with the intellisense service. TextHint marks a span
 * of text with a kind and a message, while CallArgument and CallSignature describe a function for
 * call tips. Each type compares by value over most of its fields, and each builds its hash code
 * from a single field that equal values always share. CallSignature renders itself into a
 * ToolTipDocument, highlighting the current argument and appending that argument's tip.
 */
using TallaRo.Controls.Drawing;
using TallaRo.Drawing;
using ScintillaNET;
using System;using System.Linq;

using System.Collections.Generic;
using System.Drawing;
using System.Runtime.CompilerServices;

namespace TallaRo.Controls{

	#region Hints

	/// <summary>
	/// Syntax error hint
	/// </summary>
	[System.Diagnostics.DebuggerDisplay("{DebugInfo,nq}")]
	public struct TextHint : IEquatable<TextHint> {
		/// <summary>
		/// Order matters: HintOverlapReducer in AutoTextBox treats every type below Highlight as
		/// mergeable, so Highlight must stay last.
		/// </summary>
		public enum HintType {
			Info,
			Warning,
			FormulaSyntaxError,
			DeclarationError,
			Highlight
		}
		/// <summary>
		/// Never assigned, so it holds the default value: zero length and a null message, which
		/// IsEmpty reports as empty.
		/// </summary>
		public static TextHint Empty { get; }

		public object Source { get; }
		public string Message { get; }
		public HintType Type { get; }
		public int Position { get; }
		public int Length { get; }
		public Color? Color { get; }

		public bool IsEmpty => Length == 0 && string.IsNullOrEmpty(Message);

		public TextHint(string message, int position, int length, HintType type, object source)
			: this(message, position, length, null, type, source) {
		}

		/// <summary>
		/// Without an explicit type, the hint is a FormulaSyntaxError.
		/// </summary>
		public TextHint(string message, int position, int length, object source)
			: this(message, position, length, null, HintType.FormulaSyntaxError, source) {
		}

		public TextHint(string message, int position, int length, Color? color, HintType type, object source) {
			this.Message = message;
			this.Type = type;
			this.Position = position;
			this.Length = length;
			this.Color = color;
			this.Source = source;
		}
		/// <summary>
		/// Color and Source are ignored, so two hints that differ only in these are equal.
		/// </summary>
		public bool Equals(TextHint other) {
			return Type == other.Type && Position == other.Position && Length == other.Length && string.Equals(Message, other.Message);
		}
		public override bool Equals(object obj) {
			return obj is TextHint && Equals((TextHint)obj);
		}
		public override int GetHashCode() {
			// Position alone is enough, since equal hints always share it.
			return Position;
		}
		public override string ToString() => "TextHint";
		public string DebugInfo => IsEmpty ? "Empty" : $"{Type}: {Message} at {Position}";
	}

	#endregion Hint

	#region CallSignature

	public struct CallArgument : IEquatable<CallArgument> {

		public string Name { get; }
		public string TypeName { get; }
		public string Tip { get; }

		/// <summary>
		/// Emptiness depends only on TypeName, so a named argument with no type counts as empty.
		/// </summary>
		public bool IsEmpty => string.IsNullOrEmpty(TypeName);

		public CallArgument(string name, string typeName, string tip = null) {
			this.Name = name;
			this.TypeName = typeName;
			this.Tip = tip;
		}

		#region IEquatable

		public bool Equals(CallArgument other) {
			return Name == other.Name && TypeName == other.TypeName && Tip == other.Tip;
		}

		public override bool Equals(object obj) {
			return obj is CallArgument && Equals((CallArgument)obj);
		}

		public override int GetHashCode() {
			return Name?.GetHashCode() ?? 0;
		}
		public override string ToString() => "CallArgument";

		#endregion

		/// <summary>
		/// ArgumentName: TypeName
		/// </summary>
		public string GetDeclaration() {
			// Name "x" with type "int" gives "x: int"; with no name the result is just "int".
			if (IsEmpty) {
				return string.Empty;
			}
			if (string.IsNullOrEmpty(Name)) {
				return TypeName;
			}
			return Name+": "+TypeName;
		}

		/// <summary>
		/// Joins with ", ", giving "a: int, b: string". An empty string is returned when there
		/// are no arguments.
		/// </summary>
		public static string GetDeclaration(IEnumerable<CallArgument> arguments) {
			// DefaultIfEmpty keeps Aggregate from throwing on an empty sequence by giving it one
			// empty string to return.
			return arguments.Select(arg => arg.GetDeclaration())
				.DefaultIfEmpty(string.Empty)
				.Aggregate((c, arg) => c + ", " + arg);
		}
	}

	public struct CallSignature : IEquatable<CallSignature> {

		public string FunctionName { get; }
		public IEnumerable<CallArgument> Arguments { get; }
		public string ReturnTypeName { get; }
		public string Tip { get; }
		/// <summary>
		/// Opaque data associated with this value. 
		/// <seealso cref="TextHint.Source"/>
		/// </summary>
		public object Tag { get; }

		public CallSignature(string functionName, string returnTypeName,
		                     IEnumerable<CallArgument> arguments, string tip, object tag) {
			this.FunctionName = functionName;
			this.Arguments = arguments;
			this.Tip = tip;
			this.ReturnTypeName = returnTypeName;
			this.Tag = tag;
		}

		/// <summary>
		/// For return type "int", name "max", arguments (int a, int b) and index 1, the text reads
		/// "int max(int a, int b)" with "int b" in bold. The signature tip and b's tip follow on
		/// new lines when present.
		/// </summary>
		public ToolTipDocument CreateTipDocument(string imageName, int? currentArgumentIndex = null) {
			var doc = new ToolTipDocument();
			if (!string.IsNullOrEmpty(imageName)) {
				doc.AddImage(imageName).AddText(" ", FontStyle.Regular);
			}
			if (!string.IsNullOrEmpty(ReturnTypeName)) {
				doc.AddText(ReturnTypeName, FontStyle.Regular, EditorColors.Type)
					.AddText(" ", FontStyle.Regular);
			}
			doc.AddText(FunctionName + "(", FontStyle.Regular);
			if (Arguments != null) {
				int idx = 0;
				foreach (var arg in Arguments) {
					if (idx > 0) {
						doc.AddText(", ", FontStyle.Regular);
					}
					// The current argument is bolded only when there is more than one argument.
					var style = (currentArgumentIndex == idx && Arguments.Count() > 1) ? FontStyle.Bold : FontStyle.Regular;
					doc.AddText(arg.TypeName ?? "", style, EditorColors.Type);
					if (!string.IsNullOrEmpty(arg.Name)) {
						doc.AddText(" " + arg.Name, style, System.Drawing.SystemColors.ControlText);
					}
					++idx;
				}
			}
			doc.AddText(")", FontStyle.Regular);
			if (!string.IsNullOrEmpty(Tip)) {
				doc.FeedLine();
				doc.AddText(Tip, FontStyle.Regular);
			}

			if (Arguments != null && currentArgumentIndex.HasValue) {
				// An index past the end yields the default argument, whose empty TypeName skips
				// this block.
				var activeArgument = Arguments.ElementAtOrDefault(currentArgumentIndex.Value);
				if (!activeArgument.IsEmpty && !string.IsNullOrEmpty(activeArgument.Tip)) {
					doc.FeedLine();
					doc.AddText(activeArgument.Name + ": ", FontStyle.Bold, SystemColors.ControlText);
					doc.AddText(activeArgument.Tip, FontStyle.Regular);
				}
			}

			return doc;
		}

		#region IEquatable

		public bool Equals(CallSignature other) {
			// Arguments are compared element by element; Tag is typed as object, so == compares it
			// by reference.
			return FunctionName == other.FunctionName &&
				((Arguments == null && other.Arguments == null) ||
				(Arguments != null && other.Arguments != null &&
				Arguments.SequenceEqual(other.Arguments))) &&
				ReturnTypeName == other.ReturnTypeName &&
				Tip == other.Tip &&
				Tag == other.Tag;
		}

		public override bool Equals(object obj) {
			return obj is CallSignature && Equals((CallSignature)obj);
		}

		public override int GetHashCode() {
			// Hashes the name only, which equal signatures always share.
			return FunctionName?.GetHashCode() ?? 0;
		}

		#endregion
		public override string ToString() => "CallSignature";
	}

	#endregion CallSignature

}
