using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace WelreVio.Expressions
{
	/// <summary>Kind of a name known to formulas.</summary>
	public enum IdentifierType
	{
		PortIn,
		PortOut,
		NameOutput,
		GlobalParameter,
		DataSource,
		Const,
		Constant,
		BuiltInFunction,
		Function,
		Constructor,
		Type,
		EnumElement,
		RefMember,
		TextualOperator
	}

	/// <summary>A name known to formulas, with the signatures of functions and types.</summary>
	public class IdentifierInfo
	{
		public IdentifierInfo(string name, IdentifierType type, string dataType, string tip = "", IList<string> signatures = null)
		{
			Name = name;
			Type = type;
			DataType = dataType;
			Tip = tip;
			Signatures = signatures ?? new List<string>();
		}

		public string Name { get; }

		public IdentifierType Type { get; }

		/// <summary>Type of the value the name stands for.</summary>
		public string DataType { get; }

		public string Tip { get; }

		public IList<string> Signatures { get; }

		/// <summary>Names written with a call: functions, built-in functions and constructors.</summary>
		public bool IsFunctionLike => Type == IdentifierType.Function || Type == IdentifierType.BuiltInFunction || Type == IdentifierType.Constructor;
	}

	/// <summary>A place in a formula where a name is used.</summary>
	public class VariableUsePoint
	{
		public VariableUsePoint(string name, int start, int end)
		{
			Name = name;
			Start = start;
			End = end;
		}

		public string Name { get; }

		public int Start { get; }

		public int End { get; }

		public int Lenth => End - Start;
	}

	/// <summary>An error found in a formula, located by its position and length in the formula.</summary>
	public class VerificationError
	{
		public VerificationError(string message, int sourceLocation, int sourceLength)
		{
			Message = message;
			SourceLocation = sourceLocation;
			SourceLength = sourceLength;
		}

		public string Message { get; }

		public int SourceLocation { get; }

		public int SourceLength { get; }
	}

	/// <summary>Outcome of verifying one formula: its errors, the names it uses and the type of its result.</summary>
	public class VerificationResults
	{
		public static readonly VerificationResults Empty = new VerificationResults(null, new List<VerificationError>(), new List<VariableUsePoint>(), new List<VariableUsePoint>());

		internal VerificationResults(string resultType, IList<VerificationError> errors, IList<VariableUsePoint> variableUsePoints, IList<VariableUsePoint> globalUsePoints)
		{
			ResultType = resultType;
			Errors = errors;
			VariableUsePoints = variableUsePoints;
			GlobalUsePoints = globalUsePoints;
		}

		public bool IsValid => Errors.Count == 0 && ResultType != null;

		/// <summary>Type name of the formula's value, or null when it cannot be determined.</summary>
		public string ResultType { get; }

		public IList<VerificationError> Errors { get; }

		/// <summary>Uses of inputs, outputs and data sources.</summary>
		public IList<VariableUsePoint> VariableUsePoints { get; }

		/// <summary>Uses of global parameters.</summary>
		public IList<VariableUsePoint> GlobalUsePoints { get; }
	}

	/// <summary>
	/// Checks formulas of expression blocks against the names declared in it: inputs, outputs (and their
	/// previous values), global parameters and data sources. It knows literals, the arithmetic, comparison
	/// and logical operators and member access; the library of functions of the native engine is not
	/// available here, so a formula calling a function is reported as an error.
	/// </summary>
	public class VerificationContext : IDisposable
	{
		private const string PrevPrefix = "prev";

		private static readonly Dictionary<string, string> userTypes = new Dictionary<string, string>();

		private readonly Dictionary<string, IdentifierInfo> identifiers = new Dictionary<string, IdentifierInfo>(StringComparer.Ordinal);
		private readonly HashSet<string> prevIdentifiers = new HashSet<string>(StringComparer.Ordinal);
		private readonly bool isValid = true;
		private bool usedPrev;

		private static readonly string[] textualOperators = { "and", "or", "not", "xor" };

		public VerificationContext()
		{
			foreach (var op in textualOperators)
				identifiers[op] = new IdentifierInfo(op, IdentifierType.TextualOperator, null);
			identifiers["True"] = new IdentifierInfo("True", IdentifierType.Const, "Bool");
			identifiers["False"] = new IdentifierInfo("False", IdentifierType.Const, "Bool");
			identifiers["Nil"] = new IdentifierInfo("Nil", IdentifierType.Const, "Null");
			foreach (var type in userTypes.Keys)
				identifiers[type] = new IdentifierInfo(type, IdentifierType.Type, type);
		}

		private VerificationContext(bool valid) : this()
		{
			isValid = valid;
		}

		/// <summary>A context in which every formula is invalid (used when the block cannot be verified).</summary>
		public static VerificationContext CreateInvalidContext() => new VerificationContext(false);

		/// <summary>Makes a user type known to the formulas of all contexts.</summary>
		public static void AddUserType(string name, byte[] typeDescription)
		{
			userTypes[name] = name;
		}

		public static void RemoveUserTypes()
		{
			userTypes.Clear();
		}

		/// <summary>Releases what the verification subsystem holds at the end of the application.</summary>
		public static void FinalizeSubsystem()
		{
			userTypes.Clear();
		}

		public IList<IdentifierInfo> IdentifiersInfo => identifiers.Values.ToList();

		public void AddInputIdentifier(string name, string type) => identifiers[name] = new IdentifierInfo(name, IdentifierType.PortIn, type);

		public void AddOutputIdentifier(string name, string type) => identifiers[name] = new IdentifierInfo(name, IdentifierType.NameOutput, type);

		public void AddGlobalIdentifier(string name, string type) => identifiers[name] = new IdentifierInfo(name, IdentifierType.GlobalParameter, type);

		public void AddDataSourceIdentifier(string name, string type) => identifiers[name] = new IdentifierInfo(name, IdentifierType.DataSource, type);

		/// <summary>Declares the previous value of an output, read in formulas as "prev" + name.</summary>
		public void AddOutputPrevIdentifier(string name, string type)
		{
			prevIdentifiers.Add(PrevPrefix + name);
			identifiers[PrevPrefix + name] = new IdentifierInfo(PrevPrefix + name, IdentifierType.PortOut, type);
		}

		/// <summary>True when a formula verified in this context read the previous value of an output.</summary>
		public bool HasUsedPrevVariables() => usedPrev;

		/// <summary>Members known of the value of an expression: the fields of a struct type.</summary>
		public IList<IdentifierInfo> ListMembersOf(string expression)
		{
			var results = VerifyFormula(expression);
			if (results.ResultType == null || !Garmetra.Type.Env.HasType(results.ResultType))
				return new List<IdentifierInfo>();
			var root = Garmetra.Type.Env.GetType(results.ResultType).GetRootType();
			if (root.Kind != Garmetra.TypeKind.STRUCT)
				return new List<IdentifierInfo>();
			var structType = root.asStructType();
			return Enumerable.Range(0, structType.FieldCount)
				.Select(i => new IdentifierInfo(structType.GetFieldName(i), IdentifierType.RefMember, structType.GetFieldType(i).Name))
				.ToList();
		}

		/// <summary>Verifies the formula of an output; its result must fit the output's type.</summary>
		public VerificationResults VerifyFormula(string outputName, string formula, string outputType)
		{
			var results = VerifyFormula(formula);
			if (results.Errors.Count > 0 || results.ResultType == null || string.IsNullOrEmpty(outputType))
				return results;
			if (!IsAssignable(results.ResultType, outputType))
			{
				var errors = new List<VerificationError>
				{
					new VerificationError(string.Format("Value of type {0} cannot be assigned to output {1} of type {2}.", results.ResultType, outputName, outputType), 0, (formula ?? string.Empty).Length)
				};
				return new VerificationResults(results.ResultType, errors, results.VariableUsePoints, results.GlobalUsePoints);
			}
			return results;
		}

		public VerificationResults VerifyFormula(string formula)
		{
			var parser = new Parser(this, formula ?? string.Empty);
			string type = parser.Parse();
			if (!isValid)
				parser.Errors.Add(new VerificationError("The formula cannot be verified.", 0, (formula ?? string.Empty).Length));
			return new VerificationResults(parser.Errors.Count == 0 ? type : null, parser.Errors, parser.VariableUses, parser.GlobalUses);
		}

		public void Dispose()
		{
		}

		private static bool IsNumeric(string type) => type == "Integer" || type == "Real" || type == "Long" || type == "Double";

		private static bool IsAssignable(string from, string to)
		{
			string target = to.TrimEnd('?', '*');
			if (from == target || from == "Null" && to != target)
				return true;
			return IsNumeric(from) && IsNumeric(target) && (from == "Integer" || target == "Real" || target == "Double");
		}

		/// <summary>Recursive descent over: or / and / not / comparison / additive / multiplicative / unary / member access / primary.</summary>
		private class Parser
		{
			private readonly VerificationContext context;
			private readonly string text;
			private int pos;

			public readonly List<VerificationError> Errors = new List<VerificationError>();
			public readonly List<VariableUsePoint> VariableUses = new List<VariableUsePoint>();
			public readonly List<VariableUsePoint> GlobalUses = new List<VariableUsePoint>();

			public Parser(VerificationContext context, string text)
			{
				this.context = context;
				this.text = text;
			}

			public string Parse()
			{
				SkipSpaces();
				if (pos >= text.Length)
				{
					Error("Formula is empty.", 0, 0);
					return null;
				}
				string type = ParseOr();
				SkipSpaces();
				if (pos < text.Length && Errors.Count == 0)
					Error(string.Format("Unexpected '{0}'.", text[pos]), pos, 1);
				return type;
			}

			private void Error(string message, int start, int length)
			{
				Errors.Add(new VerificationError(message, start, length));
			}

			private void SkipSpaces()
			{
				while (pos < text.Length && char.IsWhiteSpace(text[pos]))
					pos++;
			}

			private bool TryWord(string word)
			{
				SkipSpaces();
				if (string.CompareOrdinal(text, pos, word, 0, word.Length) != 0)
					return false;
				int end = pos + word.Length;
				if (end < text.Length && (char.IsLetterOrDigit(text[end]) || text[end] == '_'))
					return false;
				pos = end;
				return true;
			}

			private bool TrySymbol(string symbol)
			{
				SkipSpaces();
				if (string.CompareOrdinal(text, pos, symbol, 0, symbol.Length) != 0)
					return false;
				pos += symbol.Length;
				return true;
			}

			private string Logical(string left, string right, int start)
			{
				if (left == null || right == null)
					return null;
				if (left != "Bool" || right != "Bool")
				{
					Error("Logical operator needs Bool operands.", start, pos - start);
					return null;
				}
				return "Bool";
			}

			private string ParseOr()
			{
				int start = pos;
				string left = ParseAnd();
				while (TryWord("or") || TryWord("xor"))
					left = Logical(left, ParseAnd(), start);
				return left;
			}

			private string ParseAnd()
			{
				int start = pos;
				string left = ParseNot();
				while (TryWord("and"))
					left = Logical(left, ParseNot(), start);
				return left;
			}

			private string ParseNot()
			{
				int start = pos;
				if (TryWord("not"))
					return Logical("Bool", ParseNot(), start);
				return ParseComparison();
			}

			private string ParseComparison()
			{
				int start = pos;
				string left = ParseAdditive();
				foreach (var op in new[] { "==", "<>", "!=", "<=", ">=", "<", ">" })
				{
					if (TrySymbol(op))
					{
						string right = ParseAdditive();
						if (left == null || right == null)
							return null;
						bool ordering = op != "==" && op != "<>" && op != "!=";
						if (ordering ? !(IsNumeric(left) && IsNumeric(right)) : !(left == right || IsNumeric(left) && IsNumeric(right)))
						{
							Error(string.Format("Cannot compare {0} with {1}.", left, right), start, pos - start);
							return null;
						}
						return "Bool";
					}
				}
				return left;
			}

			private static string Wider(string a, string b)
			{
				if (a == "Double" || b == "Double") return "Double";
				if (a == "Real" || b == "Real") return "Real";
				if (a == "Long" || b == "Long") return "Long";
				return "Integer";
			}

			private string ParseAdditive()
			{
				int start = pos;
				string left = ParseMultiplicative();
				while (true)
				{
					bool plus = TrySymbol("+");
					if (!plus && !TrySymbol("-"))
						return left;
					string right = ParseMultiplicative();
					if (left == null || right == null)
						left = null;
					else if (plus && left == "String" && right == "String")
						left = "String";
					else if (IsNumeric(left) && IsNumeric(right))
						left = Wider(left, right);
					else
					{
						Error(string.Format("Operator {0} cannot be applied to {1} and {2}.", plus ? "+" : "-", left, right), start, pos - start);
						left = null;
					}
				}
			}

			private string ParseMultiplicative()
			{
				int start = pos;
				string left = ParseUnary();
				while (true)
				{
					string op = TrySymbol("*") ? "*" : TrySymbol("/") ? "/" : TrySymbol("%") ? "%" : null;
					if (op == null)
						return left;
					string right = ParseUnary();
					if (left == null || right == null)
						left = null;
					else if (IsNumeric(left) && IsNumeric(right))
						left = op == "/" && left == "Integer" && right == "Integer" ? "Integer" : Wider(left, right);
					else
					{
						Error(string.Format("Operator {0} cannot be applied to {1} and {2}.", op, left, right), start, pos - start);
						left = null;
					}
				}
			}

			private string ParseUnary()
			{
				int start = pos;
				if (TrySymbol("-") || TrySymbol("+"))
				{
					string operand = ParseUnary();
					if (operand != null && !IsNumeric(operand))
					{
						Error(string.Format("Sign cannot be applied to {0}.", operand), start, pos - start);
						return null;
					}
					return operand;
				}
				return ParseMember();
			}

			private string ParseMember()
			{
				string type = ParsePrimary();
				while (TrySymbol("."))
				{
					SkipSpaces();
					int start = pos;
					string member = ReadIdentifier();
					if (member == null)
					{
						Error("Member name expected.", pos, 0);
						return null;
					}
					if (type == null)
						continue;
					type = MemberType(type, member, start);
				}
				return type;
			}

			private string MemberType(string type, string member, int start)
			{
				string baseType = type.TrimEnd('?', '*');
				if (!Garmetra.Type.Env.HasType(baseType))
				{
					Error(string.Format("Type {0} has no member {1}.", type, member), start, member.Length);
					return null;
				}
				var root = Garmetra.Type.Env.GetType(baseType).GetRootType();
				if (root.Kind == Garmetra.TypeKind.STRUCT)
				{
					var structType = root.asStructType();
					for (int i = 0; i < structType.FieldCount; i++)
						if (structType.GetFieldName(i) == member)
							return structType.GetFieldType(i).Name;
				}
				Error(string.Format("Type {0} has no member {1}.", type, member), start, member.Length);
				return null;
			}

			private string ReadIdentifier()
			{
				if (pos >= text.Length || !(char.IsLetter(text[pos]) || text[pos] == '_'))
					return null;
				int start = pos;
				while (pos < text.Length && (char.IsLetterOrDigit(text[pos]) || text[pos] == '_'))
					pos++;
				return text.Substring(start, pos - start);
			}

			private string ParsePrimary()
			{
				SkipSpaces();
				int start = pos;
				if (pos >= text.Length)
				{
					Error("Value expected.", pos, 0);
					return null;
				}
				char c = text[pos];
				if (c == '(')
				{
					pos++;
					string type = ParseOr();
					if (!TrySymbol(")"))
					{
						Error("')' expected.", pos, 0);
						return null;
					}
					return type;
				}
				if (c == '"')
				{
					int end = text.IndexOf('"', pos + 1);
					if (end < 0)
					{
						Error("Unterminated text.", start, text.Length - start);
						pos = text.Length;
						return null;
					}
					pos = end + 1;
					return "String";
				}
				if (char.IsDigit(c))
				{
					while (pos < text.Length && char.IsDigit(text[pos]))
						pos++;
					bool real = false;
					if (pos < text.Length - 1 && text[pos] == '.' && char.IsDigit(text[pos + 1]))
					{
						real = true;
						pos++;
						while (pos < text.Length && char.IsDigit(text[pos]))
							pos++;
					}
					if (!real && !int.TryParse(text.Substring(start, pos - start), NumberStyles.None, CultureInfo.InvariantCulture, out _))
						return "Long";
					return real ? "Real" : "Integer";
				}
				string name = ReadIdentifier();
				if (name == null)
				{
					Error(string.Format("Unexpected '{0}'.", c), pos, 1);
					pos = text.Length;
					return null;
				}
				SkipSpaces();
				if (pos < text.Length && text[pos] == '(')
				{
					Error(string.Format("Unknown function {0}.", name), start, name.Length);
					SkipArguments();
					return null;
				}
				IdentifierInfo info;
				if (!context.identifiers.TryGetValue(name, out info) || info.Type == IdentifierType.TextualOperator)
				{
					Error(string.Format("Unknown identifier {0}.", name), start, name.Length);
					return null;
				}
				switch (info.Type)
				{
					case IdentifierType.GlobalParameter:
						GlobalUses.Add(new VariableUsePoint(name, start, start + name.Length));
						break;
					case IdentifierType.PortIn:
					case IdentifierType.PortOut:
					case IdentifierType.NameOutput:
					case IdentifierType.DataSource:
						VariableUses.Add(new VariableUsePoint(name, start, start + name.Length));
						break;
				}
				if (context.prevIdentifiers.Contains(name))
					context.usedPrev = true;
				return info.DataType;
			}

			private void SkipArguments()
			{
				int depth = 0;
				do
				{
					if (text[pos] == '(') depth++;
					else if (text[pos] == ')') depth--;
					pos++;
				}
				while (pos < text.Length && depth > 0);
			}
		}
	}
}
