/*
 * Supplies the variant-level port for a macrofilter output. The port can never be hidden, counts
 * as diagnostic when its output's name begins with "diag", and adds connection rules on top of the
 * base checks. `DefaultSourceInputVariant` resolves the output's default source input to that
 * input's variant port, or to null when there is none.
 */
using System;
using System.Linq;
using ZENLEVIO.Common;

namespace WelreVio.Program
{
	public class MacrofilterVariantOutput : VariantEndPort
	{
		public new MacrofilterOutput Parent
		{
			get { return (MacrofilterOutput) base.Parent; }
		}

		public VariantStartPort DefaultSourceInputVariant
		{
			get
			{
				VariantableStartPort result = Parent.DefaultSourceInput;

				return result != null ? result.Port : null;
			}
		}

		public override bool IsHiddable { get { return false; } }
		public override bool IsHidden
		{
			get { return false; }
			// Assigning false is accepted and ignored, while assigning true throws.
			set { if (value) throw new InvalidPortOperationException("Variant output can't be hidden.", Name, DataType.GetTypeName()); }
		}

		internal MacrofilterVariantOutput(MacrofilterOutput parent, MacrofilterVariant parentVariant)
			: base(parent, parentVariant)
		{
		}

		MacrofilterVariantOutput(MacrofilterVariantOutput stencil, MacrofilterOutput parentOutput)
			: base(stencil, parentOutput)
		{

		}

		public override bool IsDiagnostic
		{
			get { return Parent.Name.StartsWith("diag"); }
		}

		/// <summary>
		/// Connections to an expanded port are refused. Conditional or optional connections are
		/// allowed only in a Task-structured macrofilter. Anything else falls through to the base
		/// checks.
		/// </summary>
		protected override bool CheckConnectionWith(OutputPort output, PinDataType outputDataType, PinDataType inputDataType, out string errorMessage)
		{
			if (this.IsExpanded)
			{
				errorMessage = Translator.Tr("Cannot create connection to expanded port.");
				return false;
			}

			var connectionMode = ParentProgram.ConnectionAnalyser.GetConnectionMode(outputDataType, inputDataType);
			if (connectionMode.IsValid && connectionMode.IsConditionalOrOptional && ParentMacro.Structure != MacroStructure.Task)
			{
				errorMessage = Translator.Tr("Cannot use conditional execution at Step output.");
				return false;
			}

			return base.CheckConnectionWith(output, outputDataType, inputDataType, out errorMessage);
		}

		public MacrofilterVariantOutput CloneDeep(MacrofilterOutput clonedParentOutput)
		{
			if (clonedParentOutput == null)
				throw new NullReferenceException("Parent output can't be null");
			return new MacrofilterVariantOutput(this, clonedParentOutput);
		}

		public override Port FindSibling(ProgramModel clonedModel)
		{
			// `First` throws `InvalidOperationException` if the cloned variant has no output with
			// this port's name.
			return ParentMacroVariant.FindSibling(clonedModel).Outputs.First(i => i.Name == Name);
		}
	}
}
