using System;
using System.Collections.Generic;

using WelreVio.Program;

namespace WelreVio.Execution
{
	/// <summary>
	/// User defined breakpoint.
	/// </summary>
	public class UserBreakPoint : ProgramBreakPoint, IEquatable<UserBreakPoint>
	{
		private UserBreakPoint(ExecutionRawLocation location, bool isInFinalizeSection) : base(location, isInFinalizeSection)
		{
		}

		/// <summary>
		/// Both instance factories build a location with macrofilter instance index -1. A filter
		/// outside any variant gets variant index 0.
		/// </summary>
		private static UserBreakPoint CreateForInstance(FilterInstance instance, bool after)
		{
			int variantId = instance.ParentSection.HasParentVariant ? instance.ParentSection.ParentVariant.FindVariantIndex() : 0;
			int executorId = instance.FindExecutorInstanceIndex();
			// A "before" breakpoint is stored as the executor index of the preceding step. For an
			// instance at index 5 the location holds 4, and "after" holds 5.
			if (!after)
				executorId--;
			// Because the macrofilter instance index is always -1, two breakpoints at the same
			// position compare equal whichever macrofilter instance they came from.
			return new UserBreakPoint(new ExecutionRawLocation(instance.ParentMacro.Name, -1, variantId, executorId), instance.ParentSection.IsFinalize);
		}		
				
		/// <summary>
		/// Creates new user breakpoint that stops execution before given filter.
		/// </summary>
		/// <param name="instance">Instance to place the breakpoint before.</param>
		/// <returns>New user breakpoint for given filter instance.</returns>
		public static UserBreakPoint CreateBeforeInstance(FilterInstance instance)
		{
			return CreateForInstance(instance, false);
		}

		/// <summary>
		/// Creates new user breakpoint that stops execution after given filter.
		/// </summary>
		/// <param name="instance">Instance to place the breakpoint after.</param>
		/// <returns>New user breakpoint for given filter instance.</returns>
		public static UserBreakPoint CreateAfterInstance(FilterInstance instance)
		{
			return CreateForInstance(instance, true);
		}

		/// <summary>
		/// Creates new user breakpoint that stops execution before outputs copy for given macrofilter variant.
		/// </summary>
		/// <param name="variant">Variant to place the breakpoint before.</param>
		/// <returns>New user breakpoint for given macrofilter variant.</returns>
		public static UserBreakPoint CreateBeforeVariantOutputs(MacrofilterVariant variant)
		{
			return CreateForVariantOutputs(variant, false);
		}

		/// <summary>
		/// Creates new user breakpoint that stops execution after outputs copy for given macrofilter variant.
		/// </summary>
		/// <param name="variant">Variant to place the breakpoint after.</param>
		/// <returns>New user breakpoint for given macrofilter variant.</returns>
		public static UserBreakPoint CreateAfterVariantOutputs(MacrofilterVariant variant)
		{
			return CreateForVariantOutputs(variant, true);
		}

		private static UserBreakPoint CreateForVariantOutputs(MacrofilterVariant variant, bool after)
		{
			int variantId = variant.FindVariantIndex();
			int executorId = ExecutorMapping.GetMacrofilterOutputsIndex(variant);
			if (!after)
				executorId--;
			// Variant output breakpoints are always created outside the finalize section.
			return new UserBreakPoint(new ExecutionRawLocation(variant.ParentMacro.Name, -1, variantId, executorId), false);
		}

		public static void AddVariantOutputs(MacrofilterVariant variant, HashSet<UserBreakPoint> breakpoints)
		{
			ExecutionBreakPointLocation location = variant.OutputsExecutionBreakpointLocation;
			if ((location & ExecutionBreakPointLocation.BeforeStepExecution) != 0)
				breakpoints.Add(CreateBeforeVariantOutputs(variant));
			if ((location & ExecutionBreakPointLocation.AfterStepExecution) != 0)
				breakpoints.Add(CreateAfterVariantOutputs(variant));
		}

		private static void AddInstanceBreakpoints(FilterInstance instance, HashSet<UserBreakPoint> breakpoints)
		{
			ExecutionBreakPointLocation location = instance.ExecutionBreakPointLocation;
			if ((location & ExecutionBreakPointLocation.BeforeStepExecution) != 0)
				breakpoints.Add(CreateBeforeInstance(instance));
			if ((location & ExecutionBreakPointLocation.AfterStepExecution) != 0)
				breakpoints.Add(CreateAfterInstance(instance));
		}

		/// <summary>
		/// Converts breakpoints placed over instances of a macrofilter to a list of <see cref="UserBreakPoint"/>.
		/// </summary>
		/// <param name="macrofilter">Macrofilter that has breakpoints placed.</param>
		/// <returns>List of breakpoints of a macrofilter.</returns>
		public static IEnumerable<UserBreakPoint> FromMacrofilter(Macrofilter macrofilter)
		{
			// The set merges coinciding positions. "After" the instance at index 4 and "before"
			// the one at index 5 both yield executor index 4 and become one entry.
			HashSet<UserBreakPoint> breakpoints = new HashSet<UserBreakPoint>();
			foreach (FilterInstance instance in macrofilter.SectionInitialization.Instances)
				if (instance.ExecutionBreakPointLocation != ExecutionBreakPointLocation.None)
					AddInstanceBreakpoints(instance, breakpoints);
			foreach (MacrofilterVariant variant in macrofilter.Variants)
			{
				foreach (FilterInstance instance in variant.Instances)
					if (instance.ExecutionBreakPointLocation != ExecutionBreakPointLocation.None)
						AddInstanceBreakpoints(instance, breakpoints);
				if (variant.OutputsExecutionBreakpointLocation != ExecutionBreakPointLocation.None)
					AddVariantOutputs(variant, breakpoints);
			}
			return breakpoints;
		}

		public override bool Equals(ProgramBreakPoint other)
		{
			// A breakpoint of a different ProgramBreakPoint type is never equal, even at the same
			// location.
			return other is UserBreakPoint && base.Equals(other);
		}

		public bool Equals(UserBreakPoint other)
		{
			return base.Equals(other);
		}

		public override bool Equals(object obj)
		{
			return Equals(obj as UserBreakPoint);
		}

		public override int GetHashCode()
		{
			// The offset is added to the base hash, so equal breakpoints still hash alike.
			return 624022166 + base.GetHashCode();
		}
	}
}
