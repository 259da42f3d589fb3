/*
 * Holds one user-editable limit on a program output value and keeps three forms of it in step: the
 * text the user types, a parsed ILimitExpression, and the bracketed string stored as attribute
 * content. The constructor resolves the value type from a base type and an optional property, then
 * reads stored content through LimitParser.FromAttributeContent. That call yields both the
 * expression and its control text. Later edits go through Text, which reparses with
 * LimitParser.FromDeclaration. Every new expression passes the CanChange check before it is stored
 * and Changed is raised. InvalidatePresenter builds the editing UI. The nested value structs each
 * render an attribute form and a control form.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

using TallaRo.Drawing;
using TallaRo.Results;
using WelreVio;
using WelreVio.Controls.ProgramEditor;
using WelreVio.ProgramAnalysis;
using ZENLEVIO.Common;

namespace TallaRo.Controls
{
	/// <summary>
	/// The stored expression changes only through the private Expression setter, so every change is
	/// filtered by CanChange and reported through Changed.
	/// </summary>
	internal class ExpressionLimit : IResultLimit
	{
		/// <summary>
		/// When handlers are attached, their result decides whether a new expression is kept. With
		/// several handlers, a multicast Func returns only the last handler's result.
		/// </summary>
		public event Func<bool> CanChange;
		/// <summary>
		/// Raised only after a different expression has been stored. Typing text that parses to an
		/// equal expression raises nothing.
		/// </summary>
		public event Action<IResultLimit> Changed;

		/// <summary>
		/// Builds a custom format with one fixed decimal digit and precision minus one optional
		/// digits. For example, precision 3 gives "0.0##", so 2.5 prints as "2.5" and 2 prints as
		/// "2.0". A precision below 1 makes the string constructor throw. The setting is read on
		/// each call.
		/// </summary>
		private static string FloatingPointValueFormat
		{
			get { return "0.0" + new string('#', DRAMEVANSettings.Instance.Options.FloatingPointPrecision - 1); }
		}

		/// <summary>
		/// Fixes "." as the decimal separator whatever the current culture, so formatting here and
		/// parsing in CreateValue use the same text.
		/// </summary>
		private static readonly NumberFormatInfo FloatingPointNumberFormatInfo = new NumberFormatInfo { NumberDecimalSeparator = "." };

		private ILimitExpression expression;
		public ILimitExpression Expression
		{
			get { return this.expression; }
			// Equality goes through ILimitExpression.Equals. Because the value structs return
			// false for null, assigning null over a stored expression counts as a change.
			// Assigning null over null does nothing. If CanChange refuses, the old expression
			// stays, but Text (when set through the Text setter) has already been replaced.
			private set
			{
				// First clause covers a stored expression being replaced by a different one or by
				// null. Second clause covers the first assignment from null.
				if (this.expression != null && !this.expression.Equals(value) ||
					this.expression == null && value != null)
				{
					if (this.OnCanChange())
					{
						this.expression = value;

						if (this.Changed != null)
							this.Changed(this);
					}
				}
			}
		}

		private string text;
		public string Text
		{
			get { return this.text; }
			// The new text is stored before parsing. A FormatException from parsing therefore
			// leaves the new text in place and escapes from this setter.
			set
			{
				if (!string.Equals(value, this.text))
				{
					this.text = value;
					this.OnTextChanged();
				}
			}
		}

		/// <summary>
		/// The property field is passed as the out argument, so it is written while parsing runs.
		/// It changes even when parsing later throws or CanChange rejects the new expression.
		/// </summary>
		private void OnTextChanged()
		{
			this.Expression = LimitParser.FromDeclaration(this.Type, this.Text, out this.property);
		}

		/// <summary>
		/// Property path typed as a leading ".name" prefix. For example, ".Size &gt; 0" yields the
		/// path Size.
		/// </summary>
		private PropertyPath property;
		public PropertyPath Property
		{
			get { return this.property; }
		}

		/// <summary>
		/// Type used to parse limit values. It is either baseType itself or the type of
		/// baseProperty inside it.
		/// </summary>
		public PinDataType Type { get; }

		/// <summary>
		/// The base type and base property are kept separately because auto-completion and tips
		/// enumerate properties starting from the base type, not from Type.
		/// </summary>
		private readonly PinDataType baseType;
		private readonly WelreVio.Program.PortPropertyName baseProperty;

		public LimitPresenter Presenter { get; }

		public bool IsEmpty => this.Expression == null;

		/// <summary>
		/// Throws ArgumentNullException for a null base type, and ArgumentException when the
		/// property is not found in it. FromAttributeContent can also throw out of here. FromOutput
		/// turns any such failure into null.
		/// </summary>
		public ExpressionLimit(PinDataType baseType, string attributeText, WelreVio.Program.PortPropertyName baseProperty)
		{
			if (baseType == null)
				throw new ArgumentNullException("baseType");
			this.baseType = baseType;
			this.baseProperty = baseProperty;

			if (baseProperty.IsEmpty)
			{
				this.Type = baseType;
			}
			else
			{
				// GetPortType returns null for an unknown property, which the null-coalescing
				// throw turns into an ArgumentException naming both type and property.
				this.Type = StructOutputAnalyzer.GetPortType(baseType, baseProperty.ToString(), DataTypePattern.Empty) ??
				            throw new ArgumentException(
					            string.Format("'{0}' does not contain property '{1}'.", baseType.GetTypeName(), baseProperty), "baseProperty");
			}

			// Created before Expression is assigned. No CanChange or Changed handler can be
			// attached yet, so the first assignment always succeeds.
			this.Presenter = new LimitPresenter();

			// Writes the text field directly through the out argument, bypassing the Text setter.
			// The stored content is therefore not parsed a second time.
			this.Expression = LimitParser.FromAttributeContent(this.Type, attributeText, out this.text);
			this.InvalidatePresenter();
		}

		/// <summary>
		/// True only for the INT, LONG, FLOAT and DOUBLE kinds of the basic type. A null type gives
		/// false.
		/// </summary>
		private bool IsNumericType(PinDataType type)
	    {
	        if (type == null)
	            return false;

	        switch (type.GetBasicType().ToGarmetraType().Kind)
	        {
	            case Garmetra.TypeKind.INT:
	            case Garmetra.TypeKind.LONG:
	            case Garmetra.TypeKind.FLOAT:
	            case Garmetra.TypeKind.DOUBLE:

	                return true;
	        }

	        return false;
	    }

		/// <summary>
		/// Yields example lines of the form "example\tdescription" for the type at propertyName,
		/// then recurses into at most one sub-property and prefixes each nested line with "." and
		/// its name. For a property named Size, the padded format gives " &gt; 0\tSize must be
		/// greater than 0". The caller then turns this into ".Size &gt; 0\tSize must be greater
		/// than 0".
		/// </summary>
		private IEnumerable<string> GetTips(PinDataType type, WelreVio.Program.PortPropertyName propertyName)
		{
			var padding = propertyName.IsEmpty ? string.Empty : " ";
			// An unresolved property path yields no tips at all, including no nested ones.
			var propertyType = StructOutputAnalyzer.GetPortType(type, propertyName.ToString(), DataTypePattern.Empty);
			if (propertyType == null)
				yield break;

			// && binds tighter than ||. A Nil example is offered for nillable non-array types, and
			// for arrays whose items may be Nil.
			if (propertyType.IsNillable && !propertyType.IsArray || propertyType.IsArrayWithNils)
				yield return string.Format("{0}<> Nil\t{1}{2}{3}", padding, propertyName, padding, Translator.Tr(@"must not be Nil"));

			// The bare "5" and "1:5" examples appear only without a property path. With a path,
			// the equality example is written as " == 5".
			if (IsNumericType(propertyType.GetBasicType()) || IsNumericType(propertyType.GetArrayItemType()))
			{
				if (propertyName.IsEmpty)
					yield return string.Concat("5\t", Translator.Tr(@"must be equal to 5"));
				else
					yield return string.Format(" == 5\t{0} {1}", propertyName, Translator.Tr(@"must be equal to 5"));
				yield return string.Format("{0}<> 42\t{1}{2}{3}", padding, propertyName, padding, Translator.Tr(@"must not be equal to 42"));

				if (propertyName.IsEmpty)
					yield return "1:5\t" + Translator.Tr(@"must fall into range 1 to 5");
				yield return string.Format("{0}<= 9\t{1}{2}{3}", padding, propertyName, padding, Translator.Tr(@"must be less or equal to 9"));
				yield return string.Format("{0}>= -8\t{1}{2}{3}", padding, propertyName, padding, Translator.Tr(@"must be greater or equal to -8"));
				yield return string.Format("{0}> 0\t{1}{2}{3}", padding, propertyName, padding, Translator.Tr(@"must be greater than 0"));
			}
			else if (PinDataType.BoolType.Equals(propertyType.GetBasicType()) || PinDataType.BoolType.Equals(propertyType.GetArrayItemType()))
			{
				if (propertyName.IsEmpty)
					yield return "True\t" + Translator.Tr(@"must be equal to True");
				else
					yield return string.Format(" == True\t{0} {1}", propertyName, Translator.Tr(@"must be equal to True"));
			}
			else if (new PinDataType("String").Equals(propertyType.GetBasicType()) ||
				new PinDataType("String").Equals(propertyType.GetArrayItemType()))
			{
				if (propertyName.IsEmpty)
				{
					yield return string.Concat("\"text\"\t", Translator.Tr(@"must be equal to ""text"""));
					yield return string.Concat("<> \"text\"\t", Translator.Tr(@"must not be equal to ""text"""));
				}
				else
				{
					yield return string.Format(" == \"text\"\t{0} {1}", propertyName, Translator.Tr(@"must be equal to ""text"""));
				}
			}

		    // Sub-properties of the Status, ArrayExtensions and Statistics families are skipped. A
		    // name the current path already ends with is also skipped. Take(1) keeps only the
		    // first remaining property, so each level adds a single nested chain of examples.
		    foreach (var property in (StructOutputAnalyzer.EnumerateProperties(type, propertyName.ToString(), true)
	            .Where(p => (p.Family & (OutputPropertyFamily.Status | OutputPropertyFamily.ArrayExtensions | OutputPropertyFamily.Statistics)) == OutputPropertyFamily.None)
	            .Where(p => propertyName.IsEmpty || !propertyName.EndsWith(p.Name)).Take(1)))
			{
				foreach (var item in GetTips(type, propertyName + property.Name))
				{
					yield return '.' + property.Name + item;
				}
			}
		}

		/// <summary>
		/// Clears and rebuilds the presenter from the current Type, Expression and Text. Call it
		/// again whenever these need to be shown afresh.
		/// </summary>
		public void InvalidatePresenter()
		{
			this.Presenter.Clear();

			if (PinDataType.BoolType.Equals(this.Type))
			{
				// Bool limits use a fixed choice list. The empty item fails bool.TryParse and
				// clears the expression. True or False stores a ValueLimitExpression with a null
				// operator. Text is not updated by this path.
				this.Presenter.AddComboBox<string>(this.Expression?.ToControlString() ?? string.Empty, new[] { string.Empty, "True", "False" }, delegate (string itemValue)
				{
					bool value;
					if (bool.TryParse(itemValue, out value))
						this.Expression = new ValueLimitExpression(null, new BoolLimitValue(value));
					else
						this.Expression = null;
				});
			}
			else
			{
				// The text box writes edits back through Text, which triggers reparsing and the
				// CanChange check.
				this.Presenter.AddAutoTextBox(
					this.Text,
					delegate (string t) { this.Text = t; },
					delegate (ValueValidationArgs<string> args)
					{
						// Empty input is accepted and, once applied, clears the limit because
						// FromDeclaration returns null for it. Unchanged text is accepted without
						// parsing.
						if (string.IsNullOrEmpty(args.Value) || string.Equals(args.Value, this.Text))
						{
							args.IsValid = true;
						}
						else
						{
							// A trial parse whose result is discarded. Any exception, not only
							// FormatException, marks the input invalid and shows the message.
							try
							{
								PropertyPath property;
								LimitParser.FromDeclaration(this.Type, args.Value, out property);
								args.IsValid = true;
							}
							catch (Exception)
							{
								args.Message = Translator.Tr(@"'{0}' is not a valid limit expression.", args.Value);
								args.IsValid = false;
							}
						}
					},
					string.Empty,
					delegate (AutoTextBox textbox)
					{
						var ac = new AutoComplete(textbox);

                        // Auto-completion reacts only while the text starts with "." and the
                        // cursor is still before any whitespace, that is, inside the property
                        // path. On a dot it opens the list, or changes its context if already
                        // open, starting after the dot. Elsewhere it only sets StartIndex past the
                        // last dot. For ".Size.Le" with the cursor on the final "e", StartIndex is
                        // 6.
                        ac.AutoCompleteProbed += (s, e) =>
						{
							if (!string.IsNullOrEmpty(e.Text))
							{
								if (e.Text.StartsWith(".") && e.Position >= 0 && 
									!e.Text.Substring(0, e.Position).Where(char.IsWhiteSpace).Any())
								{
									if (e.Text[e.Position] == '.')
									{
										if ((s as AutoComplete).IsOpened)
											e.Type = AutoCompleteActivatorType.ContextChanger;
										else
											e.Type = AutoCompleteActivatorType.Activator;
										e.StartIndex = e.Position + 1;
									}
									else
									{
										e.Type = AutoCompleteActivatorType.None;
										e.StartIndex = e.Text.Substring(0, e.Position).LastIndexOf('.') + 1;
									}
								}
							}
						};
						// Builds the path from the base property plus the text before the cursor,
						// then lists the properties of baseType there. Status and Statistics are
						// excluded here, but ArrayExtensions are listed, unlike in GetTips.
						ac.ItemsRequested += (s, e) =>
						{
							var propertyName = this.baseProperty;
							if (e.Position > 0)
							{
								propertyName += e.Text.Substring(0, e.Position);
							}
							e.Items = StructOutputAnalyzer.EnumerateProperties(this.baseType, propertyName.ToString(), true)
								.Where(property => (property.Family & (OutputPropertyFamily.Status | OutputPropertyFamily.Statistics)) == OutputPropertyFamily.None)
								.Select(property => new AutoCompleteItem(property.Name, property))
								.ToArray();
						};
						ac.ImageRequested += (item) =>
						{
							if (item.Object is OutputProperty)
								return WelreVio.Resources.ProgramEditor.intellisense_member;
							return null;
						};
						// Hint shows the property's type name followed by its name. Any other item
						// object gets no hint.
						ac.HintRequested += (item) =>
						{
							switch (item.Object)
							{
								case OutputProperty value:

									return new ToolTipDocument().
										AddTypeName(value.Type).
										AddText(" ", FontStyle.Regular).
										AddText(value.Name, FontStyle.Regular);

								default:
									return null;
							}
						};

						return ac;
					});

				// Header text is inserted only when at least one tip exists. The info tip is still
				// added, possibly with an empty string.
				var builder = new StringBuilder();
				foreach (var s in GetTips(this.baseType, this.baseProperty))
				{
					builder.AppendLine(s);
				}
				if (builder.Length > 0)
				{
					builder.Insert(0, Translator.Tr(@"You can use following examples (press [Ctrl]+[Space] for full help):"));
				}
				this.Presenter.AddInfoTip(builder.ToString());
			}
		}

		/// <summary>
		/// With no subscribers every change is allowed.
		/// </summary>
		bool OnCanChange()
		{
			if (this.CanChange != null)
				return this.CanChange();
			else
				return true;
		}

		/// <summary>
		/// A ValueLimitExpression, or any expression with a property path, is written as its
		/// bracketed form alone. Otherwise the control text is appended in quotes. For example,
		/// Text "&gt; 0" on an Int yields the range (0 exclusive, +INF exclusive), written as
		/// (0,+INF) "&gt; 0". FromAttributeContent reads the quoted part back first.
		/// </summary>
		public string ToAttributeContent()
		{
			if (this.IsEmpty)
				return string.Empty;

			if (
					this.Expression is ValueLimitExpression ||
					!this.Property.IsEmpty
				)
			{
				return this.Expression.ToAttributeContentString();
			}
			else
				return this.Expression.ToAttributeContentString() + " \"" + this.Text + '"';
		}

		/// <summary>
		/// Returns null on any exception, whether from type lookup, the constructor or malformed
		/// stored content.
		/// </summary>
		public static ExpressionLimit FromOutput(WelreVio.Program.FilterInstanceOutput output)
		{
			// Generic output types are replaced by the parent filter's type parameter when one is
			// set. Otherwise the type is returned unchanged, including null.
			PinDataType TryConcretize(PinDataType type)
			{
				if (type != null && type.IsGeneric && output.ParentFilter.TypeParam != null)
				{
					type = type.Concretize(output.ParentFilter.TypeParam);
				}
				return type;
			}

			try
			{
				var baseType = TryConcretize(output.OutputType.Type);
				// A virtual output takes its base type from the parent filter's output named by
				// PropertyBaseName. Its own Property is then resolved inside that type by the
				// constructor.
				if (output.IsVirtual)
				{
					baseType = TryConcretize(output.ParentFilter.FindOutput(output.PropertyBaseName).OutputType.Type);
				}

				// Limit is preferred, then ElementLimit. An empty string yields an empty limit.
				return new ExpressionLimit(baseType, output.Limit ?? output.ElementLimit ?? string.Empty, output.Property);
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// Every limit part renders twice: ToAttributeContentString gives the stored bracketed
		/// form, and ToControlString gives the form shown for editing.
		/// </summary>
		public interface ILimitExpression : IEquatable<ILimitExpression>
		{
			string ToAttributeContentString();
			string ToControlString();
		}

		/// <summary>
		/// All instances are equal, so a constant hash code keeps hashing consistent with equality.
		/// </summary>
		internal struct NilLimitValue : ILimitExpression
		{
			public bool Equals(ILimitExpression other)
			{
				return other is NilLimitValue;
			}

			public override bool Equals(object other)
			{
				return other is NilLimitValue;
			}

			public string ToAttributeContentString()
			{
				return "Nil";
			}

			public string ToControlString()
			{
				return "Nil";
			}

			public override string ToString()
			{
				return "Nil";
			}

			public override int GetHashCode()
			{
				return 431971;
			}
		}

		/// <summary>
		/// Used as the open end of one-sided ranges and rendered as "+INF" or "-INF". The parser's
		/// InfinityRegex reads both back.
		/// </summary>
		internal struct InfinityLimitValue : ILimitExpression, IEquatable<InfinityLimitValue>
		{
			public static InfinityLimitValue Negative { get; } = new InfinityLimitValue(negative:true);

			public static InfinityLimitValue Positive { get; } = new InfinityLimitValue(negative:false);

			public bool IsNegative { get; }

			public InfinityLimitValue(bool negative)
			{
				this.IsNegative = negative;
			}

			public bool Equals(ILimitExpression other)
			{
				if (other is InfinityLimitValue value)
					return this.Equals(value);
				return false;
			}

			public bool Equals(InfinityLimitValue other)
			{
				return this.IsNegative == other.IsNegative;
			}

			public override bool Equals(object obj)
			{
				if (obj is InfinityLimitValue value)
					return this.Equals(value);
				return false;
			}

			public string ToAttributeContentString()
			{
				return !this.IsNegative ? "+INF" : "-INF";
			}

			public string ToControlString()
			{
				return this.ToAttributeContentString();
			}

			public override int GetHashCode()
			{
				return -54238 ^ this.IsNegative.GetHashCode();
			}

			public override string ToString()
			{
				return this.ToAttributeContentString();
			}
		}

		/// <summary>
		/// Rendered as plain digits in both forms. The hash code is the value itself.
		/// </summary>
		internal struct IntLimitValue : ILimitExpression, IEquatable<IntLimitValue>
		{
			public int Value { get; }

			public IntLimitValue(int value)
			{
				this.Value = value;
			}

			public bool Equals(ILimitExpression other)
			{
				if (other is IntLimitValue value)
					return this.Equals(value);
				return false;
			}

			public override bool Equals(object other)
			{
				if (other is IntLimitValue value)
					return this.Equals(value);
				return false;
			}

			public bool Equals(IntLimitValue other)
			{
				return other.Value == this.Value;
			}

			public string ToAttributeContentString()
			{
				return this.Value.ToString();
			}

			public string ToControlString()
			{
				return this.ToAttributeContentString();
			}

			public override string ToString()
			{
				return this.Value.ToString();
			}

			public override int GetHashCode()
			{
				return this.Value;
			}
		}

		/// <summary>
		/// The attribute form appends "L", so 42 becomes "42L". CreateValue trims trailing l or L
		/// before parsing it back. ToString omits the suffix.
		/// </summary>
		internal struct LongLimitValue : ILimitExpression, IEquatable<LongLimitValue>
		{
			public long Value { get; }

			public LongLimitValue(long value)
			{
				this.Value = value;
			}

			public bool Equals(ILimitExpression other)
			{
				if (other is LongLimitValue value)
					return this.Equals(value);
				return false;
			}

			public override bool Equals(object other)
			{
				if (other is LongLimitValue value)
					return this.Equals(value);
				return false;
			}

			public bool Equals(LongLimitValue other)
			{
				return other.Value == this.Value;
			}

			public string ToAttributeContentString()
			{
				return $"{this.Value}L";
			}

			public string ToControlString()
			{
				return this.ToAttributeContentString();
			}

			public override string ToString()
			{
				return this.Value.ToString();
			}

			public override int GetHashCode()
			{
				return this.Value.GetHashCode();
			}
		}

		/// <summary>
		/// Rendered with FloatingPointValueFormat and a "." separator. Digits beyond the configured
		/// precision are rounded in the stored text, so a value may not read back bit for bit.
		/// </summary>
		internal struct FloatLimitValue : ILimitExpression, IEquatable<FloatLimitValue>
		{
			public float Value { get; }

			public FloatLimitValue(float value)
			{
				this.Value = value;
			}

			public bool Equals(ILimitExpression other)
			{
				if (other is FloatLimitValue value)
					return this.Equals(value);
				return false;
			}

			public override bool Equals(object other)
			{
				if (other is FloatLimitValue value)
					return this.Equals(value);
				return false;
			}

			public bool Equals(FloatLimitValue other)
			{
				return other.Value == this.Value;
			}

			public string ToAttributeContentString()
			{
				return
					this.Value.ToString(
						FloatingPointValueFormat,
						FloatingPointNumberFormatInfo
				);
			}

			public string ToControlString()
			{
				return this.ToAttributeContentString();
			}

			public override string ToString()
			{
				return this.Value.ToString();
			}

			public override int GetHashCode()
			{
				return this.Value.GetHashCode();
			}
		}

		/// <summary>
		/// Same formatting as FloatLimitValue plus a "D" suffix, so 1.5 becomes "1.5D". CreateValue
		/// strips trailing d or D when parsing.
		/// </summary>
		internal struct DoubleLimitValue : ILimitExpression, IEquatable<DoubleLimitValue>
		{
			public double Value { get; }

			public DoubleLimitValue(double value)
			{
				this.Value = value;
			}

			public bool Equals(ILimitExpression other)
			{
				if (other is DoubleLimitValue value)
					return this.Equals(value);
				return false;
			}

			public override bool Equals(object other)
			{
				if (other is DoubleLimitValue value)
					return this.Equals(value);
				return false;
			}

			public bool Equals(DoubleLimitValue other)
			{
				return other.Value == this.Value;
			}

			public string ToAttributeContentString()
			{
				return
					this.Value.ToString(FloatingPointValueFormat, FloatingPointNumberFormatInfo) +
					"D";
			}

			public string ToControlString()
			{
				return this.ToAttributeContentString();
			}

			public override string ToString()
			{
				return this.Value.ToString();
			}

			public override int GetHashCode()
			{
				return this.Value.GetHashCode();
			}
		}

		/// <summary>
		/// "True" and "False" are accepted back by bool.TryParse in CreateValue.
		/// </summary>
		internal struct BoolLimitValue : ILimitExpression, IEquatable<BoolLimitValue>
		{
			public bool Value { get; }

			public BoolLimitValue(bool value)
			{
				this.Value = value;
			}

			public bool Equals(ILimitExpression other)
			{
				if (other is BoolLimitValue value)
					return this.Equals(value);
				return false;
			}

			public override bool Equals(object other)
			{
				if (other is BoolLimitValue value)
					return this.Equals(value);
				return false;
			}

			public bool Equals(BoolLimitValue other)
			{
				return other.Value == this.Value;
			}

			public string ToAttributeContentString()
			{
				return this.Value ? "True" : "False";
			}

			public string ToControlString()
			{
				return this.ToAttributeContentString();
			}

			public override string ToString()
			{
				return this.Value.ToString();
			}

			public override int GetHashCode()
			{
				return -25351298 ^ this.Value.GetHashCode();
			}
		}

		/// <summary>
		/// The value is wrapped in double quotes as is. CreateValue removes exactly the first and
		/// last character when reading it back.
		/// </summary>
		internal struct StringLimitValue : ILimitExpression, IEquatable<StringLimitValue>
		{
			public string Value { get; }

			public StringLimitValue(string value)
			{
				this.Value = value;
			}

			public bool Equals(ILimitExpression other)
			{
				if (other is StringLimitValue value)
					return this.Equals(value);
				return false;
			}

			public override bool Equals(object other)
			{
				if (other is StringLimitValue value)
					return this.Equals(value);
				return false;
			}

			public bool Equals(StringLimitValue other)
			{
				// Ordinal comparison, so values differing only in case are different limits.
				return string.Equals(other.Value, this.Value, StringComparison.Ordinal);
			}

			public string ToAttributeContentString()
			{
				return '\"' + this.Value + '\"';
			}

			public string ToControlString()
			{
				return this.ToAttributeContentString();
			}

			public override string ToString()
			{
				return this.Value.ToString();
			}

			public override int GetHashCode()
			{
				return -657493 ^ this.Value.GetHashCode();
			}
		}

		/// <summary>
		/// A single value with an optional operator. Null or empty means equality. The
		/// constructions in this file pass only null, "", "==" or "&lt;&gt;".
		/// </summary>
		[System.Diagnostics.DebuggerDisplay("{ToAttributeString(),nq}")]
		internal struct ValueLimitExpression : ILimitExpression, IEquatable<ValueLimitExpression>
		{
			public string Operator { get; }
			public ILimitExpression Value { get; }

			public ValueLimitExpression(string @operator, ILimitExpression value)
			{
				this.Operator = @operator;
				// The value is required. A null from CreateValue ends up here as
				// ArgumentNullException rather than FormatException.
				this.Value = value ?? throw new ArgumentNullException("value");
			}

			public bool Equals(ILimitExpression other)
			{
				if (other is ValueLimitExpression value)
					return this.Equals(value);
				return false;
			}

			public override bool Equals(object obj)
			{
				if (obj is ValueLimitExpression value)
					return this.Equals(value);
				return false;
			}

			/// <summary>
			/// Operators compare case-insensitively, but null and "" are not equal here. The combo
			/// box's null-operator expression and the parser's "" expression for the same value
			/// therefore count as different.
			/// </summary>
			public bool Equals(ValueLimitExpression other)
			{
				if (!string.Equals(other.Operator, this.Operator, StringComparison.OrdinalIgnoreCase))
					return false;
				if (this.Value == null)
					return other.Value == null;
				return this.Value.Equals(other.Value);
			}

			public override int GetHashCode()
			{
				return (this.Operator?.GetHashCode() ?? 0) ^ (this.Value?.GetHashCode() ?? 0);
			}

			/// <summary>
			/// Maps the operator to the bracketed attribute form. "== 5" or a bare "5" gives
			/// "&lt;5&gt;", "&lt;&gt; 42" gives "~42~", and "&gt; 0" gives "(0,+INF&gt;". Any other
			/// operator yields null.
			/// </summary>
			public string ToAttributeContentString()
			{
				switch (this.Operator)
				{
					case ">":
						return '(' + this.Value.ToAttributeContentString() + ",+INF>";

					case ">=":
						return '<' + this.Value.ToAttributeContentString() + ",+INF>";

					case "<":
						return "<-INF," + this.Value.ToAttributeContentString() + ')';

					case "<=":
						return "<-INF," + this.Value.ToAttributeContentString() + '>';

					case "<>":
						return '~' + this.Value.ToAttributeContentString() + '~';

					case "==":
					case "":
					case null:
						return '<' + this.Value.ToAttributeContentString() + '>';
				}
				return null;
			}

			/// <summary>
			/// A missing operator shows the bare value, for example "5". Otherwise operator and
			/// value are separated by a space, as in "&lt;&gt; 42".
			/// </summary>
			public string ToControlString()
			{
				if (this.Value == null)
					return string.Empty;
				if (string.IsNullOrEmpty(this.Operator))
					return this.Value.ToControlString();
				return this.Operator + ' ' + this.Value.ToControlString();
			}
		}

		/// <summary>
		/// Both bounds are required. In the attribute form, '&lt;' and '&gt;' mark an inclusive
		/// bound and '(' and ')' an exclusive one, so an inclusive 1 to 5 is "&lt;1,5&gt;".
		/// </summary>
		[System.Diagnostics.DebuggerDisplay("{ToAttributeString(),nq}")]
		internal struct RangeLimitExpression : ILimitExpression, IEquatable<RangeLimitExpression>
		{
			public ILimitExpression MinValue { get; }
			public ILimitExpression MaxValue { get; }
			public bool MinInclusive { get; }
			public bool MaxInclusive { get; }

			public RangeLimitExpression(ILimitExpression minValue, bool minInclusive, ILimitExpression maxValue, bool maxInclusive)
			{
				this.MinValue = minValue ?? throw new ArgumentNullException("minValue");
				this.MinInclusive = minInclusive;
				this.MaxValue = maxValue ?? throw new ArgumentNullException("maxValue");
				this.MaxInclusive = maxInclusive;
			}

			public bool Equals(ILimitExpression other)
			{
				if (other is RangeLimitExpression value)
					return this.Equals(value);
				return false;
			}

			public override bool Equals(object obj)
			{
				if (obj is RangeLimitExpression value)
					return this.Equals(value);
				return false;
			}

			/// <summary>
			/// The null checks matter for default(RangeLimitExpression), whose bounds are null
			/// because a struct's default skips the constructor.
			/// </summary>
			public bool Equals(RangeLimitExpression other)
			{
				if (this.MinValue != null && !this.MinValue.Equals(other.MinValue) ||
					this.MinValue == null && other.MinValue != null)
				{
					return false;
				}
				if (this.MaxValue != null && !this.MaxValue.Equals(other.MaxValue) ||
					this.MaxValue == null && other.MaxValue != null)
				{
					return false;
				}

				return this.MinInclusive == other.MinInclusive && this.MaxInclusive == other.MaxInclusive;
			}

			/// <summary>
			/// Inclusive flags are left out of the hash. Expressions that differ only in flags
			/// share a hash but still compare unequal.
			/// </summary>
			public override int GetHashCode()
			{
				return (this.MinValue?.GetHashCode() ?? 0) ^ (this.MaxValue?.GetHashCode() ?? 0);
			}

			public string ToAttributeContentString()
			{
				var builder = new StringBuilder();
				if (this.MinInclusive)
					builder.Append('<');
				else
					builder.Append('(');
				builder.Append(this.MinValue.ToAttributeContentString());
				builder.Append(',');
				builder.Append(this.MaxValue.ToAttributeContentString());
				if (this.MaxInclusive)
					builder.Append('>');
				else
					builder.Append(')');
				return builder.ToString();
			}

			/// <summary>
			/// Finite ranges, and ranges open at both ends, render as "min:max" without their
			/// inclusiveness. "1:5" parses back as inclusive on both ends. A single infinite end
			/// becomes an operator form, so (-INF, 9 inclusive) renders as "&lt;= 9" and (0
			/// exclusive, +INF) as "&gt; 0".
			/// </summary>
			public string ToControlString()
			{
				if (this.MinValue is InfinityLimitValue && this.MaxValue is InfinityLimitValue ||
					!(this.MinValue is InfinityLimitValue) && !(this.MaxValue is InfinityLimitValue))
				{
					return this.MinValue.ToControlString() + ':' + this.MaxValue.ToControlString();
				}
				else if (this.MinValue is InfinityLimitValue)
				{
					return (this.MaxInclusive ? "<=" : "<") + ' ' + this.MaxValue.ToControlString();
				}
				else
				{
					return (this.MinInclusive ? ">=" : ">") + ' ' + this.MinValue.ToControlString();
				}
			}
		}

		/// <summary>
		/// FromDeclaration reads typed control text. FromAttributeContent reads the stored
		/// bracketed form and hands any quoted control text to FromDeclaration.
		/// </summary>
		internal class LimitParser
		{
			/// <summary>
			/// The executor group is one of &lt; ( ~ ) followed by characters that are none of ( )
			/// &gt; ~, ending with one of &gt; ) ~ (. An optional quoted textbox group follows,
			/// anchored at the end only. For (0,+INF) "&gt; 0" it captures "(0,+INF)" and "&gt; 0".
			/// </summary>
			private static readonly Regex AttributeLimitRegex = new Regex(@"(?<executor>(<|\(|~|\))[^\)\(>~]+(>|\)|~|\())\s*(""(?<textbox>.*)"")?$", RegexOptions.Compiled | RegexOptions.IgnoreCase);
			/// <summary>
			/// Matches "inf", "+inf" or "-inf" as the whole token, in any case. The sign group is
			/// absent for plain "inf".
			/// </summary>
			private static readonly Regex InfinityRegex = new Regex(@"^(?<sign>\+|-)?inf$", RegexOptions.Compiled | RegexOptions.IgnoreCase);

			/// <summary>
			/// The whole remaining token list must fit one of these shapes: a literal, a string
			/// constant, an operator with a literal, == or &lt;&gt; with a string constant, or
			/// literal ':' literal.
			/// </summary>
			static readonly DeclarationPattern[] KnownPatterns = new[]
			{
				DeclarationPattern.SingleValue,
				DeclarationPattern.SingleStringConstant,
				DeclarationPattern.ValueWithOperator,
				DeclarationPattern.StringConstantWithOperator,
				DeclarationPattern.InclusiveRange
			};

			/// <summary>
			/// Slides a window of patternSize tokens over the list. A matching window is replaced
			/// by one token and the same index is checked again, so chains fold. Otherwise the
			/// window advances by one. For example, [Operator "-", Literal "8"] becomes [Literal
			/// "-8"].
			/// </summary>
			private static void JoinTokens(List<DeclarationToken> tokens, int patternSize, Func<DeclarationToken[], bool> patternLookup, Func<DeclarationToken[], DeclarationToken> replacement)
			{
				if (patternSize < 2)
					throw new ArgumentOutOfRangeException("patternSize", "min patternSize is 2");
				if (tokens == null)
					throw new ArgumentNullException("tokens");
				if (patternLookup == null)
					throw new ArgumentNullException("patternLookup");
				if (replacement == null)
					throw new ArgumentNullException("replacement");
				
				var i = 0;
				while (i <= tokens.Count - patternSize)
				{
					var pattern = tokens.Skip(i).Take(patternSize).ToArray();
					if (patternLookup(pattern))
					{
						var replace = replacement(pattern);
						tokens.RemoveRange(i, patternSize);
						tokens.Insert(i, replace);
					}
					else
					{
						++i;
					}
				}
			}

			/// <summary>
			/// property is reset first, so it is Empty whenever null is returned for empty text.
			/// </summary>
			public static ILimitExpression FromDeclaration(PinDataType type, string text, out PropertyPath property)
			{
				property = PropertyPath.Empty;
				if (string.IsNullOrEmpty(text))
					return null;

				// The InclusiveRange pattern relies on ':' arriving as an Operator token.
				using (var tokenizer = new DeclarationTokenizer(text, new[] { ":" }))
				{
					var tokens = new List<DeclarationToken>();
					while (tokenizer.MoveNext())
					{
						tokens.Add(tokenizer.Current);
					}

					// Folds a minus operator into the following literal, so "> -8" becomes the
					// operator ">" and the literal "-8".
					JoinTokens(tokens, 2,
						patternTokens => patternTokens[0].Type == DeclarationTokenType.Operator && patternTokens[0].Text == "-" && patternTokens[1].Type == DeclarationTokenType.Literal,
						patternTokens => new DeclarationToken(patternTokens[0].Text + patternTokens[1].Text, DeclarationTokenType.Literal, patternTokens[0].Position)
					);

					// Consumes leading ".name" pairs into the property path. ".Size.Length > 3"
					// gives the path Size.Length and leaves "> 3". A dot not followed by a literal
					// is still dropped, because the index has already moved past it.
					var propertyName = 0;
					while (propertyName < tokens.Count && tokens[propertyName].Type == DeclarationTokenType.Operator && string.Equals(tokens[propertyName].Text, "."))
					{
						++propertyName;
						if (propertyName >= tokens.Count ||
							tokens[propertyName].Type != DeclarationTokenType.Literal)
						{
							break;
						}
						property = property.Append(tokens[propertyName].Text);
						++propertyName;
					}

					if (propertyName > 0)
						tokens = tokens.Skip(propertyName).ToList();

					// Values are then parsed against the property's type. Paths the analyzer names
					// as status or statistics are rejected.
					if (!property.IsEmpty)
					{
						type = StructOutputAnalyzer.GetPortType(type, property.ToString(), DataTypePattern.Empty) ??
							throw new FormatException(
								Translator.Tr("The '{0}' type does not contain the '{1}' property.", type.GetTypeName(), property.ToString()));

						if (StructOutputAnalyzer.IsStatusName(property.ToString()) ||
							StructOutputAnalyzer.IsStatisticsName(property.ToString()))
						{
							throw new FormatException(
								Translator.Tr("The '{0}' property is not valid in this context.", property.ToString()));
						}
					}

					// A strict match is tried first. If nothing fits, a shape match that ignores
					// token texts picks a candidate, and rerunning it strictly with throwOnFailure
					// raises a specific message, such as an unsupported operator. Otherwise the
					// generic error is thrown.
					var p2 = KnownPatterns.Where(p => p.IsMatch(tokens, skipTextMatch: false, throwOnFailure: false));
					if (!p2.Any())
					{
						p2 = KnownPatterns.Where(p => p.IsMatch(tokens, skipTextMatch: true, throwOnFailure: false));
						if (p2.Any())
							p2.First().IsMatch(tokens, skipTextMatch: false, throwOnFailure: true);
						throw new FormatException(Translator.Tr(@"Invalid limit definition."));
					}

					// Each literal and string constant becomes a typed value, in token order. The
					// matched patterns guarantee one or two of them.
					var values =
					(
						from t in tokens
						where t.Type == DeclarationTokenType.Literal || t.Type == DeclarationTokenType.StringConstant
						select CreateValue(type, t.Text)
					).ToArray();

					switch (values.Length)
					{
						case 1:
							if (tokens.First().Type == DeclarationTokenType.Operator)
							{
								var @operator = tokens.First().Text;
								// Ordering operators are refused for Bool and String values before
								// any range is built.
								if (@operator == "<" || @operator == ">" || @operator == "<=" || @operator == ">=")
								{
									if (values.OfType<BoolLimitValue>().Any())
									{
										throw new FormatException(Translator.Tr(@"'{0}' is not a valid operator for Bool values.", tokens.First().Text));
									}
									else if (values.OfType<StringLimitValue>().Any())
									{
										throw new FormatException(Translator.Tr(@"'{0}' is not a valid operator for String values.", tokens.First().Text));
									}
								}
								// Ordering operators become ranges with an exclusive infinite end.
								// For example, "<= 9" gives (-INF, 9 inclusive) and ">= -8" gives
								// (-8 inclusive, +INF). "==" and "<>" keep the operator text as
								// typed.
								switch (@operator)
								{
									case "<":
										return new RangeLimitExpression(InfinityLimitValue.Negative, false, values.First(), false);
									case "<=":
										return new RangeLimitExpression(InfinityLimitValue.Negative, false, values.First(), true);
									case ">":
										return new RangeLimitExpression(values.First(), false, InfinityLimitValue.Positive, false);
									case ">=":
										return new RangeLimitExpression(values.First(), true, InfinityLimitValue.Positive, false);
									case "==":
									case "<>":
										return new ValueLimitExpression(tokens.First().Text, values.First());
									default:
										throw new FormatException(Translator.Tr(@"Unknown limit operator '{0}'", tokens.First().Text));
								}
							}
							else
							{
								// A bare value means equality and gets an empty operator.
								return new ValueLimitExpression(string.Empty, values.First());
							}
						case 2:
							// "1:5" is inclusive at both ends.
							return new RangeLimitExpression(values.First(), true, values.Last(), true);
						default:
							throw new FormatException("Invalid operand count in limit definition");
					}

				}
			}


			/// <summary>
			/// Returns null for empty text. For multi-dimensional arrays it also returns null for
			/// anything but Nil. Infinity tokens are accepted before the type is checked. Nil needs
			/// an array with nillable items, or a Conditional or Optional scalar. Otherwise the
			/// array item and basic type decide the parse.
			/// </summary>
			private static ILimitExpression CreateValue(PinDataType type, string value)
			{
				if (string.IsNullOrEmpty(value))
					return null;

				if (type.ArrayRank > 1 && !string.Equals("Nil", value, StringComparison.OrdinalIgnoreCase))
					return null;

				var infinityMatch = InfinityRegex.Match(value);
				if (infinityMatch.Success)
				{
					return new InfinityLimitValue(
						negative: infinityMatch.Groups["sign"].Success &&
						infinityMatch.Groups["sign"].Value == "-"
					);
				}
				else if (string.Equals("Nil", value, StringComparison.OrdinalIgnoreCase))
				{
					if (type.IsArrayWithNils)
						return new NilLimitValue();
					else if (type.IsArray)
						throw new FormatException(Translator.Tr(@"Nil is valid only for arrays with Conditional and Optional items."));
					else if (type.IsConditional || type.IsOptional)
						return new NilLimitValue();
					else
						throw new FormatException(Translator.Tr(@"Nil is valid only for Conditional and Optional types."));
				}

				// Rank-one arrays are limited per item. Conditional and Optional wrappers are then
				// removed, so "5" on an optional Int array parses as an Int.
				if (type.ArrayRank == 1)
					type = type.GetArrayItemType();
				if (type.IsConditional || type.IsOptional)
				{
					type = type.GetBasicType();
				}

				switch (type.ToGarmetraType().Kind)
				{
					case Garmetra.TypeKind.INT:
						if (int.TryParse(value, out var intValue))
							return new IntLimitValue(intValue);
						throw new FormatException(Translator.Tr(@"'{0}' is not a valid Integer value.", value));

					case Garmetra.TypeKind.LONG:
						if (long.TryParse(value.TrimEnd('l', 'L'), out var longValue))
							return new LongLimitValue(longValue);
						throw new FormatException(Translator.Tr(@"'{0}' is not a valid Long value.", value));

					// A comma is accepted as the decimal separator by replacing it with "." first,
					// so "2,5" parses as 2.5.
					case Garmetra.TypeKind.FLOAT:
						if (float.TryParse(value.Replace(",", "."), NumberStyles.Float, FloatingPointNumberFormatInfo, out var floatValue))
							return new FloatLimitValue(floatValue);
						throw new FormatException(Translator.Tr(@"'{0}' is not a valid Real value.", value));

					case Garmetra.TypeKind.DOUBLE:
						if (double.TryParse(value.Replace(",", ".").TrimEnd('d', 'D'), NumberStyles.Float, FloatingPointNumberFormatInfo, out var doubleValue))
							return new DoubleLimitValue(doubleValue);
						throw new FormatException(Translator.Tr(@"'{0}' is not a valid Double value.", value));

					case Garmetra.TypeKind.BOOL:
						if (bool.TryParse(value, out var boolValue))
							return new BoolLimitValue(boolValue);
						throw new FormatException(Translator.Tr(@"'{0}' is not a valid Bool value.", value));

					// Only quoted text is a String value, and the surrounding quotes are removed,
					// so "\"text\"" becomes text.
					case Garmetra.TypeKind.STRING:
						if (value.StartsWith("\"") && value.EndsWith("\""))
							return new StringLimitValue(value.Substring(1, value.Length - 2));
						throw new FormatException(Translator.Tr(@"String values must be decorated with double quotes ("")."));

					default:
						throw new FormatException(Translator.Tr(@"The output of type '{0}' cannot be limited with a value '{1}'.", type.GetTypeName(), value));
				}
			}

			/// <summary>
			/// Empty content yields no expression and null control text. Content the regex rejects
			/// throws ArgumentException rather than FormatException.
			/// </summary>
			public static ILimitExpression FromAttributeContent(PinDataType type, string attrContent, out string controlText)
			{
				if (string.IsNullOrEmpty(attrContent))
				{
					controlText = null;
					return null;
				}

				var match = AttributeLimitRegex.Match(attrContent);
				if (!match.Success)
					throw new ArgumentException("\"" + attrContent + "\" is not a valid limit definition.");

				// Quoted control text takes precedence: it is reparsed with FromDeclaration and
				// the bracket part is ignored. The property path found there is not passed back to
				// the caller.
				if (match.Groups["textbox"].Success)
				{
					controlText = match.Groups["textbox"].Value;
					PropertyPath property;
					return FromDeclaration(type, controlText, out property);
				}

				// Walks the bracket part. Brackets fill the opening and closing slots, and '~'
				// fills opening first, then closing. Signs, dots and literals accumulate into one
				// value, and ',' ends it. For example, "(0,+INF)" gives the values 0 and +INF with
				// brackets '(' and ')'.
				using (var tokenizer = new DeclarationTokenizer(match.Groups["executor"].Value, new[] { "~" }))
				{
					var values = new List<ILimitExpression>();
					char? openingBracket = null;
					char? closingBracket = null;
					var valueText = new StringBuilder();

					while (tokenizer.MoveNext())
					{
						var token = tokenizer.Current;
						switch (token.Type)
						{
							case DeclarationTokenType.LParenthese:
								SetBracket('(', ref openingBracket);
								break;

							case DeclarationTokenType.RParenthese:
								SetBracket(')', ref closingBracket);
								break;

							case DeclarationTokenType.Operator:
								switch (token.Text)
								{
									case "<":
										SetBracket('<', ref openingBracket);
										break;
									case ">":
										SetBracket('>', ref closingBracket);
										break;
									case "~":
										if (!openingBracket.HasValue)
											SetBracket('~', ref openingBracket);
										else
											SetBracket('~', ref closingBracket);
										break;
									case "-":
									case "+":
									case ".":
										valueText.Append(token.Text);
										break;
									case ",":
										values.Add(CreateValue(type, valueText.ToString()));
										valueText.Clear();
										break;
								}
								break;

							case DeclarationTokenType.Literal:
							case DeclarationTokenType.StringConstant:
								valueText.Append(token.Text);
								break;
						}
					}

					// The last value has no trailing comma, so it is added after the loop.
					if (valueText.Length > 0)
						values.Add(CreateValue(type, valueText.ToString()));

					if (!closingBracket.HasValue || !openingBracket.HasValue)
						throw new FormatException("Missing range bracket");

					switch (values.Count)
					{
						// One value means equality, or inequality when both brackets are '~'.
						// "~42~" yields "<> 42" as control text, and "<5>" yields "5".
						case 1:
							var @operator = string.Empty;
							if (openingBracket.Value == '~' && closingBracket.Value == '~')
								@operator = "<>";
							var valueExpression = new ValueLimitExpression(@operator, values.First());
							controlText = valueExpression.ToControlString();
							return valueExpression;

						case 2:
							// '~' marks only single-value inequality. An opening '<' or closing
							// '>' makes that end inclusive, so "(0,+INF)" becomes a range
							// exclusive at both ends, shown as "> 0".
							if (closingBracket.Value == '~' || openingBracket.Value == '~')
								throw new FormatException("'~' is not a valid two-argument range definition bracket");
							var rangeExpression = new RangeLimitExpression(values.First(), openingBracket.Value == '<', values.Last(), closingBracket.Value == '>');
							controlText = rangeExpression.ToControlString();
							return rangeExpression;

						default:
							throw new FormatException("Invalid value count in limit definition");
					}
				}
			}

			/// <summary>
			/// Expected token type plus optional allowed texts. Null or empty texts accept any text
			/// of that type.
			/// </summary>
			private struct DeclarationPatternToken
			{
				public DeclarationTokenType Type { get; }
				public string[] Texts { get; }

				public DeclarationPatternToken(DeclarationTokenType type, params string[] texts)
				{
					this.Type = type;
					this.Texts = texts;
				}

				/// <summary>
				/// A null literal binds to the params array itself, so Texts is null rather than an
				/// array holding null.
				/// </summary>
				public DeclarationPatternToken(DeclarationTokenType type)
					: this(type, null)
				{
				}

				/// <summary>
				/// Lets pattern definitions list bare token types where any text is acceptable.
				/// </summary>
				public static implicit operator DeclarationPatternToken(DeclarationTokenType type)
				{
					return new DeclarationPatternToken(type);
				}

				/// <summary>
				/// A type mismatch fails with an "unexpected" message. Texts compare
				/// case-insensitively. On a text mismatch the message depends on the case: a single
				/// allowed text gets "expected but found", an operator list gets "not a supported
				/// operator", and any other list gets the allowed options.
				/// </summary>
				public bool IsMatch(DeclarationToken token, bool skipTextMatch, bool throwOnFailure)
				{
					if (token.Type != this.Type)
					{
						if (throwOnFailure)
							throw new FormatException(Translator.Tr(@"'{0}' was unexpected.", token.Text));
						return false;
					}

					if (skipTextMatch || this.Texts == null || !this.Texts.Any())
						return true;

					if (this.Texts.Where(t => string.Equals(t, token.Text, StringComparison.OrdinalIgnoreCase)).Any())
						return true;

					if (throwOnFailure)
					{
						if (this.Texts.Length == 1)
						{
							throw new FormatException(
								Translator.Tr(@"'{0}' was expected but '{1}' found.", this.Texts[0], token.Text));
						}
						else if (this.Type == DeclarationTokenType.Operator)
						{
							throw new FormatException(
								Translator.Tr(@"'{0}' is not a supported operator.", token.Text));
						}

						throw new FormatException(
							Translator.Tr(@"'{0}' was unexpected. Try with one of the following: {1}.", token.Text, this.Texts.Aggregate((curr, op) => curr + ", " + op)));

					}
					return false;
				}
			}

			/// <summary>
			/// An ordered sequence of expected tokens. A null entry is skipped, so it accepts any
			/// token at that position.
			/// </summary>
			private class DeclarationPattern
			{
				public DeclarationPatternToken?[] Tokens { get; }

				public static DeclarationPattern SingleValue { get; } = new DeclarationPattern(DeclarationTokenType.Literal);
				public static DeclarationPattern SingleStringConstant { get; } = new DeclarationPattern(DeclarationTokenType.StringConstant);

				public static DeclarationPattern ValueWithOperator { get; } = new DeclarationPattern(
					new DeclarationPatternToken(DeclarationTokenType.Operator, ">", "<", "==", "<>", ">=", "<="),
					DeclarationTokenType.Literal
				);
				public static DeclarationPattern StringConstantWithOperator { get; } = new DeclarationPattern(
					new DeclarationPatternToken(DeclarationTokenType.Operator, "==", "<>"),
					DeclarationTokenType.StringConstant
				);
				public static DeclarationPattern InclusiveRange { get; } = new DeclarationPattern(
					DeclarationTokenType.Literal,
					new DeclarationPatternToken(DeclarationTokenType.Operator, ":"),
					DeclarationTokenType.Literal
				);

				DeclarationPattern(params DeclarationPatternToken?[] tokens)
					: this(tokens.AsEnumerable())
				{
				}

				DeclarationPattern(IEnumerable<DeclarationPatternToken?> tokens)
				{
					this.Tokens = tokens.ToArray();
				}

				DeclarationPattern()
				{
				}

				/// <summary>
				/// The token count must equal the pattern length exactly. The first failing
				/// position ends the check, or throws when throwOnFailure is set.
				/// </summary>
				public bool IsMatch(IEnumerable<DeclarationToken> tokens, bool skipTextMatch, bool throwOnFailure)
				{
					if (this.Tokens.Count() != tokens.Count())
						return false;

					foreach (var matching in (this.Tokens.Zip(tokens, (patternToken, declarationToken) => Tuple.Create(patternToken, declarationToken))))
					{
						if (matching.Item1.HasValue)
						{
							if (!matching.Item1.Value.IsMatch(matching.Item2, skipTextMatch, throwOnFailure))
								return false;
						}
					}
					return true;
				}
			}

			/// <summary>
			/// Each bracket slot may be set once. A second opening or closing bracket, as in
			/// "&lt;&lt;5&gt;", throws the generic invalid-definition error.
			/// </summary>
			internal static void SetBracket(char c, ref char? bracket)
			{
				if (bracket.HasValue)
					throw new FormatException(Translator.Tr(@"Invalid limit definition."));
				bracket = c;
			}
		}
	}
}
