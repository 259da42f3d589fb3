using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Garmetra;
using WelreVio.Program.Problems;
using WelreVio.ProgramAnalysis;

namespace WelreVio.Program
{
	[DebuggerDisplay("{Name} ({GetType().Name, nq})")]
	public class MacrofilterVariantStartPortProperty : VariantStartPort
	{
		public MacrofilterVariantStartPortProperty(MacrofilterStartPortProperty parent, Macrofilter macrofilter)
			: base(parent, macrofilter) { }

		private MacrofilterVariantStartPortProperty(MacrofilterVariantStartPortProperty stencil, MacrofilterStartPortProperty parentPort)
			: base(stencil, parentPort) { }

		public override bool IsVisibleOutsideMacro
		{
			get { return false; }
		}

		public override PortPropertyName Property
		{
			get { return Parent.Property; }
		}

		public new MacrofilterStartPortProperty Parent
		{
			get { return (MacrofilterStartPortProperty) base.Parent; }
		}

		public VariantStartPort BasePort
		{
			get
			{
				// Port of the base start port; a missing one is reported as an application error.
				VariantStartPort basePort = Parent.BasePort.Port;
				if (basePort == null)
					throw new ApplicationException("Base port of variant start port property not found.");
				return basePort;
			}
		}

		private PinDataType EvaluateDataType()
		{
			// The type is recomputed on each read for fork bases, so it follows later type changes
			// of the fork.
			PinDataType type = Parent.DataType;

			// Macrofilter properties are prepared to have constant type - type of data that can flow through them. This value is stored within
			// MacrofilterStartPortProperty. And this type is valid unless MacrofilterStartPortProperty came from fork, in such a case 
			// reevaluate type when someone is asking for it. This will help to keep properties from forks undamaged even if fork object change its type!
			if (Parent.BasePort.IsFork)
				type = StructOutputAnalyzer.GetPortType(Parent.BasePort.Port.DataType, Property.ToString());

			return type;
		}

		public override Port FindSibling(ProgramModel clonedModel)
		{
			return clonedModel.AllMacrofilters.First(macrofilter => macrofilter.Name == ParentMacro.Name)
				.FindStartPortProperty(Name).Port;
		}

		public override PinDataType DataType
		{
			get { return EvaluateDataType(); }
		}

		public void Move(int delta)
		{
			Parent.Move(delta);
		}

		public override bool HasIssues(ProgramProblemLevelCollection levels)
		{
			// An unconnected property is reported at Info level as unused, and its label too, if
			// it has one.
			if (levels.Contains(ProgramProblemLevel.Info) && !IsConnected)
				return true;

			return base.HasIssues(levels);
		}

		public override IEnumerable<IProgramProblem> GetIssues(ProgramProblemLevelCollection levels)
		{
			if (levels.Contains(ProgramProblemLevel.Info) && !IsConnected)
			{
				yield return new PropertyOutputNotUsed(this);
				if (Parent.HasLabel)
					yield return new DataSourceLabelNotUsed(Parent);
			}
			
			foreach (var problem in base.GetIssues(levels))
			{
				yield return problem;
			}
		}

		/// <summary>
		/// Creates deep clone of this port.
		/// </summary>
		public MacrofilterVariantStartPortProperty CloneDeep(MacrofilterStartPortProperty clonedParentPort)
		{
			// Thrown as NullReferenceException rather than ArgumentNullException, matching the
			// other CloneDeep methods.
			if (clonedParentPort == null)
				throw new System.NullReferenceException("Parent input can't be null");
			return new MacrofilterVariantStartPortProperty(this, clonedParentPort);
		}
	}
}
