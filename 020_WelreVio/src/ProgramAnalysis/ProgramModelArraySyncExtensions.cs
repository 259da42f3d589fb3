/*
 * Helpers for array synchronization analysis: they pick which macrofilter instances to analyse,
 * flag unconnected inputs whose default is an empty list or nil, map a virtual output to its base
 * output, and decide whether a port carries arrays.
 */
using WelreVio.ProgramAnalysis.Repo;
using WelreVio.Program;

namespace WelreVio.ProgramAnalysis
{
	internal static class ProgramModelArraySyncExtensions
	{
		public static bool ShouldArraySyncBeAnalysed(this MacrofilterInstance macroInstance)
		{
			var macrofilter = macroInstance.MacrofilterClass;
			// A ghost instance is analysed only while its macrofilter has exactly one instance.
			if (macroInstance.IsGhostInstance && macrofilter.Instances.Count > 1)
					return false;

			// A non-ghost instance counts only when it starts from the program's start
			// macrofilter.
			if (!macroInstance.IsGhostInstance && macroInstance.StartingMacrofilter != macrofilter.ParentProgram.StartMacrofilter)
				return false;

			if (macroInstance.IsEffectivelyDisabled)
				return false;

			return true;
		}

		/// <summary>
		/// OD-32897
		/// </summary>
		public static bool HasValueConstEmptyArrayOrNil(this FilterInstanceInput input)
		{
			return input.IsConnected == false && input.DefaultData.IsEmptyListOrNil();
		}

		public static FilterInstanceOutput GetParentOutputOfVirtualOutput(this FilterInstanceOutput output)
		{
			if (!output.IsVirtual)
				throw new System.ArgumentException("Output has to be virtual.", "output");

			return output.ParentFilter.FindOutput(((FilterInstanceVirtualRepoOutput)output.OutputType).BasePortName);			
		}

		public static bool IsArrayPortOrPortInArrayMode(this Port port)
		{
			// Checks run from cheapest to broadest, and the first match returns true.
			if (port.DataType.IsArray)
				return true;

			var output = port as FilterInstanceOutput;
			if (output != null)
			{
				if (output.ParentFilter.InstanceMode.IsAnyArray)
					return true;
			}

			var input = port as FilterInstanceInput;
			if (input != null && input.IsConnected)
			{
				if (input.ConnectionMode.IsValid && input.ConnectionMode.IsAnyArray)
					return true;
			}

			// Ports without a parent program skip the conversion-based test and fall through to
			// false.
			if (port.ParentProgram != null && port.DataType.IsArrayQuasiArrayOrAutoConvertableToArray(port.ParentProgram.ConversionsProvider))
				return true;

			return false;
		}
	}
}
