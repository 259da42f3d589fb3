using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TallaRo;
using ZENLEVIO.Common;
using WelreVio.Program;
using System.Diagnostics;
using WelreVio.ProgramAnalysis.Repo;
using WelreVio.Repository;

namespace WelreVio.ProgramAnalysis
{
	/// <summary>
	/// Provides metadata analysis for a program.
	/// </summary>
	[DebuggerDisplay("{InnerException}")]
	public class MetadataAnalysisException : Exception
	{
		/// <summary>The inner exception.</summary>
		private readonly Exception innerException;

		/// <summary>Initializes instance.</summary>
		public MetadataAnalysisException(string message) : this(new ApplicationException(message))
		{
		}

		/// <summary>Initializes instance.</summary>
		public MetadataAnalysisException(Exception innerException)
		{
			// A null inner exception is replaced so that Message and ToString never dereference
			// null.
			this.innerException = innerException ?? new NullReferenceException();
		}

		/// <summary>The inner exception.</summary>
		public Exception InnerException
		{
			get { return innerException; }
		}

		/// <summary>Converts instance to string.</summary>
		public override string ToString()
		{
			return innerException.ToString();
		}

		/// <summary>Message.</summary>
		public override string Message
		{
			get { return innerException.Message; }
		}
	}

	/// <summary>
	/// Meta-analysis class
	/// </summary>
	public class ProgramMetadataAnalysis
	{
		/// <summary>
		/// Creates list of possible array synchronization problems.
		/// </summary>
		/// <param name="programModel">Program model.</param>
		/// <param name="checkArraySyncOfPortWithConstEmptyTables">OD-32897. This should be true for checking ghost node arraysync.</param>
		/// <param name="alsoProblemsMarkedAsResolved">Also problems marked as resolved.</param>
		/// <param name="throwExceptions">Throw exception if problem exists.</param>
		/// <returns>List of problems.</returns>
		/// <remarks>
		/// List includes:
		///  - problems where are sets of ports in which only partial array synchronization were found,
		///  - array outputs connected with array inputs with different layers,
		///  - array enumeration of result of WriteArray filter.
		/// </remarks>
		public static IList<InputsArraySynchronization> GetArraySyncProblems(
			ProgramModel programModel, bool checkArraySyncOfPortWithConstEmptyTables, bool alsoProblemsMarkedAsResolved = false, bool throwExceptions = false)
		{
			var problems = new List<InputsArraySynchronization>();

			try
			{
				// Problems are searched only inside each variant, never past the beginning of a
				// variant.
				const bool searchingOutsideVariantAllowed = false;

				foreach (var macrofilter in programModel.AllMacrofilters)
				{
					// Only instances that pass ShouldArraySyncBeAnalysed are checked; a
					// macrofilter whose instances are all filtered out still gets an empty list to
					// analyse.
					List<MacrofilterInstance> macroInstances = macrofilter.Instances.Where(
						m => m.ShouldArraySyncBeAnalysed()).ToList();

					IEnumerable<InputsArraySynchronization> newProblems = ArraySyncAnalysis.GetArraySyncProblemsInMacroInstances(
						macrofilter, macroInstances, checkArraySyncOfPortWithConstEmptyTables, searchingOutsideVariantAllowed);

					problems.AddRange(newProblems);
				}
			}
			catch (Exception ex)
			{
				// Unless the caller asks for exceptions, any failure is logged and the problems
				// collected so far are still filtered and returned.
				if (throwExceptions)
					throw;

				var stackTrace = ex.StackTrace;
				var lineInfo = string.Empty;

				if (!String.IsNullOrEmpty(stackTrace))
				{
					// The stack trace is split on backslashes so only the last path segment is
					// kept, for example "Foo.cs:line 12" becomes " (foo:12)" after the replace and
					// lower-casing.
					var stackTraceSeparatedByBackslash = stackTrace.Split('\\');
					if (stackTraceSeparatedByBackslash.Length > 0)
						lineInfo = " (" + stackTraceSeparatedByBackslash[stackTraceSeparatedByBackslash.Length - 1].Replace(".cs:line ", ":") + ")";
				}

				Log.Instance.WriteMessage(
					LogLevel.Error,
					Translator.Tr("Error during analyzing array synchronization.") + " " + ex.Message + lineInfo.ToLowerInvariant(),
					null
				);
			}

			// Problems marked as synchronized by hand, here or in a parent macro, are hidden
			// unless the caller asks for them.
			if (!alsoProblemsMarkedAsResolved)
				problems.RemoveAll(
					problem =>
						problem.SynchronizationState == ArraysSynchronization.ManuallyMarkedAsSynchronized
						|| problem.SynchronizationState == ArraysSynchronization.ManuallyMarkedAsSynchronizedInParentMacro
				);

			// Distinct removes repeats, since the same problem can be reported from more than one
			// macrofilter.
			return problems.Distinct().ToList();
		}

		/// <summary>
		/// Checks whether two ports are synchronized.
		/// </summary>
		/// <param name="port1">First input or output port.</param>
		/// <param name="port2">Second input or output port.</param>
		/// <param name="searchingOutsideVariantAllowed">Indicates if search outside the begining of variants is allowed.</param>
		/// <returns>Synchronization state of the ports.</returns>
		/// <exception cref="System.ArgumentNullException">If port1 is null or port2 is null.</exception>
		/// <exception cref="System.ArgumentException">If port1 and port2 are not from the same model or any of ports isn't array or in array mode.</exception>
		public static ArraysSynchronization CheckArraysSynchronization(Port port1, Port port2, bool searchingOutsideVariantAllowed = true)
		{
			if (port1 == null)
				throw new ArgumentNullException("port1");
			if (port2 == null)
				throw new ArgumentNullException("port2");
			// The resolver is looked up per program, so both ports must share one program for a
			// single resolver to compare them.
			if (ReferenceEquals(port1.ParentProgram, port2.ParentProgram) == false)
				throw new ArgumentException("Ports must be from the same model.");
			if (port1.IsArrayPortOrPortInArrayMode() == false)
				throw new ArgumentException("port1 is not an array port or port in array mode", "port1");
			if (port2.IsArrayPortOrPortInArrayMode() == false)
				throw new ArgumentException("port2 is not an array port or port in array mode", "port2");

			var arraysSynchronizationResolver = ArraysSynchronizationResolverCache.GetArraysSynchronizationResolver(port1.ParentProgram);

			// Do the work
			return arraysSynchronizationResolver.CheckArraysSynchronization(
				port1, null, port2, null, searchingOutsideVariantAllowed);
		}

		/// <summary>
		/// Checks whether two ports are synchronized.
		/// </summary>
		/// <param name="port1">First input or output port.</param>
		/// <param name="port2">Second input or output port.</param>
		/// <param name="searchingOutsideVariantAllowed">Indicates if search outside the begining of variants is allowed.</param>
		/// <returns>Synchronization state of the ports.</returns>
		/// <exception cref="System.ArgumentNullException">If port1 is null or port2 is null.</exception>
		/// <exception cref="System.ArgumentException">If port1 and port2 are not from the same model or any of ports isn't array or in array mode.</exception>
		public static ArraysSynchronization CheckArraysSynchronization(InstancedPort port1, InstancedPort port2, bool searchingOutsideVariantAllowed = true)
		{
			if (port1 == null)
				throw new ArgumentNullException("port1");
			if (port2 == null)
				throw new ArgumentNullException("port2");
			if (ReferenceEquals(port1.ParentProgram, port2.ParentProgram) == false)
				throw new ArgumentException("Ports must be from the same model.");
			if (port1.OriginalPort.IsArrayPortOrPortInArrayMode() == false)
				throw new ArgumentException("port1 is not an array port or port in array mode", "port1");
			if (port2.OriginalPort.IsArrayPortOrPortInArrayMode() == false)
				throw new ArgumentException("port2 is not an array port or port in array mode", "port2");

			var arraysSynchronizationResolver = ArraysSynchronizationResolverCache.GetArraysSynchronizationResolver(port1.ParentProgram);

			// Do the work
			return arraysSynchronizationResolver.
				CheckArraysSynchronization(port1.OriginalPort, port1.ParentInstance, port2.OriginalPort, port2.ParentInstance,
				                           searchingOutsideVariantAllowed);
		}

		public static IList<PortsSet> GetArraySyncGroupedPortsOfVariant(MacrofilterVariant variant, MacrofilterInstance macrofilterInstance)
		{
			if (variant == null)
				throw new ArgumentNullException("variant");

			if (macrofilterInstance == null)
				throw new ArgumentNullException("macrofilterInstance");

			var arraysSynchronizationResolver = ArraysSynchronizationResolverCache.GetArraysSynchronizationResolver(variant.ParentProgram);
			return arraysSynchronizationResolver.GetArraySyncGroupedPortsOfVariant(variant, macrofilterInstance);
		}

		/// <summary>
		/// Checks whether a macrofilter supports register statement reversing.
		/// The macrofilter must have a free layer to perform the reversing.
		/// </summary>
		public static bool CheckReverseEnumerationAllowed(MacrofilterInstance currentMacrofilter)
		{
			if (currentMacrofilter == null)
				return false;

			bool hasTasks, hasReversibleFilter, hasReversibleInVariantMacrofilter;

			CheckReverseEnumerationAllowed_Recursive(
				currentMacrofilter,
				false,
				out hasTasks,
				out hasReversibleFilter,
				out hasReversibleInVariantMacrofilter);

			// Reversing needs at least one reversible filter, no task macrofilter anywhere below,
			// and no reversible filter inside a variant step.
			return hasReversibleFilter && (!hasTasks) && (!hasReversibleInVariantMacrofilter);
		}

        public static InstancedPort PortForArraysSynchronizationChecking { get; set; }

		/// <summary>
		/// Gets the source in variant.
		/// </summary>
		/// <param name="port">The port.</param>
		public static MetadataSource GetArraySynchronizationSourceInVariant(Port port)
		{
			if (port == null)
				throw new ArgumentNullException("port");

			return ArraysSynchronizationResolverCache.GetArraysSynchronizationResolver(port.ParentProgram).GetArraySynchronizationSourceInVariant(port);
		}

		/// <summary>
		/// Gets the synchronized ports
		/// </summary>
		public static IList<Port> GetSynchronizedPorts(Port port, MacrofilterVariant currentVariant)
		{
			// A variant start property is swapped for its base port only when the base is itself
			// an array, so the lookups below see the array port.
			var mfVariantStartPortProperty = port as MacrofilterVariantStartPortProperty;

			if (mfVariantStartPortProperty != null)
			{
				Port basePort = mfVariantStartPortProperty.BasePort;

				if (basePort.IsArrayPortOrPortInArrayMode())
				{
					port = basePort;
				}
			}

			var mfVariantEndPort = port as MacrofilterVariantEndPortProperty;

			if (mfVariantEndPort != null)
			{
				// A variant end property is grouped by its base variant port.
				var mfVariantEndPortBase = mfVariantEndPort.BaseVariantPort;
				port = mfVariantEndPortBase;
			}

            var inputPort = port as FilterInstanceInput;
            if (inputPort != null)
            {
                var avaliableSets
                    = GetSynchonizedPortsSets(inputPort.ParentFilter, true);
                SingleFilterSynchroRepoPortsSet setToReturn
                    = avaliableSets.FirstOrDefault(set => set.ContainsPort(port.Name));
                if (setToReturn == null)
                    return null;
                return inputPort.ParentFilter.Ports.Where(p => setToReturn.ContainsPort(p.Name)).ToList();
            }

            var outputPort = port as FilterInstanceOutput;
            if (outputPort != null)
            {
                var avaliableSets
                    = GetSynchonizedPortsSets(outputPort.ParentFilter, true);
                SingleFilterSynchroRepoPortsSet setToReturn
                    = avaliableSets.FirstOrDefault(set => set.ContainsPort(port.Name));
                if (setToReturn == null)
                    return null;
                return outputPort.ParentFilter.Ports.Where(p => setToReturn.ContainsPort(p.Name)).ToList();
            }

			var inputValuePort = port as MacrofilterVariantInput;
			if (inputValuePort != null)
			{
				// Without a current variant there are no ports to pick from, so the result is
				// null.
				if (currentVariant == null)
					return null;
				var avaliableSets
					= GetSynchonizedPortsSets(port.ParentProgram, inputValuePort.ParentMacro, null, true);
				SingleFilterSynchroRepoPortsSet setToReturn
					= avaliableSets.FirstOrDefault(set => set.ContainsPort(port.Name));
				if (setToReturn == null)
					return null;
				return currentVariant.Ports.Where(p => setToReturn.ContainsPort(p.Name)).ToList();
			}

			var outputValuePort = port as MacrofilterVariantOutput;
			if (outputValuePort != null)
			{
                var concerningMacro = outputValuePort.ParentMacro;
				var avaliableSets
					= GetSynchonizedPortsSets(port.ParentProgram, concerningMacro, null, true);
				SingleFilterSynchroRepoPortsSet setToReturn
					= avaliableSets.FirstOrDefault(set => set.ContainsPort(port.Name));
				if (setToReturn != null)
				{
					var resultPorts = outputValuePort.ParentMacroVariant.Ports.Where(p => setToReturn.ContainsPort(p.Name)).ToList();

					// Expanded outputs also bring their per-variant end properties, so these are
					// added after the main ports.
					var outputsInSet = resultPorts.OfType<MacrofilterVariantOutput>().Where(o => o.IsExpanded);
					var endPortsInSet = outputsInSet.SelectMany(o => o.VariantProperties).ToArray();
					resultPorts.AddRange(endPortsInSet); // "additional" MF outputs variant ports
					return resultPorts;
				}
				return null;
			}

            // Microoutput - taking the port and its variant ports
            var registerEndPort = port as RegisterVariantEndPort;
			if (registerEndPort != null)
			{
				var resultPorts = new List<Port> { registerEndPort };
				if (registerEndPort.IsExpanded)
					resultPorts.AddRange(registerEndPort.VariantProperties); // "additional" MF variant outputs or inputs varant port
				return resultPorts;
			}

			// Register and variant start ports always give an empty group rather than null.
			if (port is RegisterVariantStartPort)
				return new Port[] { };

			if (port is MacrofilterVariantStartPortProperty)
				return new Port[] { };

			// Any other port type is an error, so a new port type needs its own branch here.
			throw new ApplicationException("Unknown type in grouping ports");
		}

		/// <summary>
		/// Gets the synchronization source description.
		/// </summary>
		/// <param name="port">The port.</param>
		public static string GetArraySynchronizationSourceDescription(Port port)
		{
			if (port == null)
				throw new ArgumentNullException("port");

			return ArraysSynchronizationResolverCache.GetArraysSynchronizationResolver(port.ParentProgram).GetArraySynchronizationSourceDescription(port, null);
		}

        /// <summary>
        /// Gets the synchronization source description.
        /// </summary>
        /// <param name="port">The port.</param>
        public static string GetArraySynchronizationSourceDescription(InstancedPort port)
        {
            if (port == null)
                throw new ArgumentNullException("port");

            return ArraysSynchronizationResolverCache.GetArraysSynchronizationResolver(port.ParentProgram).GetArraySynchronizationSourceDescription(port.OriginalPort, port.ParentInstance);
        }

		/// <summary>
		/// Gets the synchronization source description.
		/// </summary>
		/// <param name="programModel">The program model.</param>
		public static string GetArraysSynchronizationsDescription(ProgramModel programModel)
		{
			if (programModel == null)
				throw new ArgumentNullException("programModel");

			return ArraysSynchronizationResolverCache.GetArraysSynchronizationResolver(programModel).GetArraysSynchronizationsDescription();
		}

		/// <summary>
		/// Checks if port is array port or port in array mode.
		/// </summary>
		/// <param name="port">Port to check.</param>
		/// <returns>True if port is array port or port in array mode, false otherwise.</returns>
		public static bool CanCheckArraySynchronization(Port port)
		{
			//OD-28459
			return port.IsArrayPortOrPortInArrayMode();
		}

		public static IList<SingleFilterSynchroRepoPortsSet> GetSynchonizedPortsSets(FilterInstance filterInstance, bool returnAlsoSinglePortSets = false)
		{
			return ArraysSynchronizationResolverCache.GetArraysSynchronizationResolver(filterInstance.ParentProgram).GetSynchonizedPortsSets(filterInstance, returnAlsoSinglePortSets).Sets;
		}

		private static IList<SingleFilterSynchroRepoPortsSet> GetSynchonizedPortsSets(ProgramModel program, IRepoItem repoItem, PinDataType typeParam, bool returnAlsoSinglePortSets)
		{
			return ArraysSynchronizationResolverCache.GetArraysSynchronizationResolver(program).GetSynchonizedPortsSets(repoItem, typeParam, returnAlsoSinglePortSets, program.ConversionsProvider).ToList();
		}

		private static void CheckReverseEnumerationAllowed_Recursive(
			MacrofilterInstance macrofilterInstance,
			bool isInsideVariantStep,
			out bool hasTasks,
			out bool hasReversibleFilter,
			out bool hasReversibleInVariantMacrofilter)
		{
			hasTasks = false;
			hasReversibleFilter = false;
			hasReversibleInVariantMacrofilter = false;

			var macrofilterClass = macrofilterInstance.MacrofilterClass;

			// Once inside a variant step the flag stays set for everything nested below.
			if (macrofilterClass.Structure == MacroStructure.VariantStep)
				isInsideVariantStep = true;

			int sectionInitializationInstanceIndex = 0;

			// Analyze sequence of filters in initialize section
			foreach (var staticRepoItemInSectionInit in macrofilterInstance.InitializeSectionInstances)
			{
				// Disabled instances are skipped, but the index still moves on so it stays aligned
				// with the section list.
				if (macrofilterClass.SectionInitialization[sectionInitializationInstanceIndex].IsEffectivelyDisabled)
					sectionInitializationInstanceIndex++;
				else
				{
					if (AnalyzeRepoItem(staticRepoItemInSectionInit, isInsideVariantStep,
										ref hasTasks, ref hasReversibleFilter, ref hasReversibleInVariantMacrofilter)) // analyze for tasks, reversible filters and macrofilters
					{
						// An early return means the answer is already settled; the out flags are
						// passed back up as they are.
						return;
					}

					sectionInitializationInstanceIndex++;
				}
			}

			// Analyze filters in variants
			foreach (var instancesPair in macrofilterInstance.Variants)
			{
				var currentVariant = macrofilterClass.FindVariant(instancesPair.Key);

				// OD-23662 - we can ignore error handler variants when calculating possibility of reverse enumeration
				if (currentVariant.Structure == VariantStructure.ErrorHandler)
					continue;

				int instanceIndex = 0;

				foreach (var instanceInCurrentVariant in currentVariant.Instances)
				{
					// The instance list is read by the same index as the variant's declared
					// instances, so the two must have the same order and length.
					var repoItem = instancesPair.Value[instanceIndex];

					if (instanceInCurrentVariant.IsEffectivelyDisabled)
						instanceIndex++;
					else
					{
						if (AnalyzeRepoItem(repoItem, isInsideVariantStep,
											ref hasTasks, ref hasReversibleFilter, ref hasReversibleInVariantMacrofilter)) // analyze for tasks, reversible filters and macrofilters
						{
							return;
						}

						instanceIndex++;
					}
				}
			}
		}

		/// <summary>
		/// Analyzes repoitem for tasks, reversible filters and macrofilters
		/// </summary>
		/// <param name="staticRepoItem">Repository item to be analyzed</param>
		/// <param name="isInsideVariantStep">Indicates whether macrofilter instance is located insided variant step macrofilter</param>
		/// <param name="hasReversibleInVariantMacrofilter">Determines whether structure containing static repo item has at least one variant step variant and reversible filter inside</param>
		/// <param name="hasTasks">Determines whether macrofilter instance contains at least one task macrofilter</param>
		/// <param name="hasReversibleFilter">Determines whether structure containing static repo item has at least one reversible filter</param>
		/// <returns>If given repo item is or inside of task macrofilter or variant macrofilter with reversible filter, then method returns true (in that case analyzing of
		/// structure containing this repo item is not necessary. Otherwise returns false.</returns>
		private static bool AnalyzeRepoItem(StaticRepoItem staticRepoItem, bool isInsideVariantStep,
											ref bool hasTasks, ref bool hasReversibleFilter, ref bool hasReversibleInVariantMacrofilter)
		{
			var macrofilterInstance = staticRepoItem as MacrofilterInstance;

			if (macrofilterInstance != null)
			{
				// If this is task macrofilter, then reversing is not allowed
				if (macrofilterInstance.MacrofilterClass.Structure == MacroStructure.Task)
				{
					// One task macrofilter anywhere forbids reversing, so the search stops.
					hasTasks = true;
					return true;
				}

                bool nestedHasTasks;
				bool nestedHasReversibleFilter;
				bool nestedHasReversibleInVariantMacrofilter;

				CheckReverseEnumerationAllowed_Recursive(
					macrofilterInstance,
					isInsideVariantStep,
					out nestedHasTasks,
					out nestedHasReversibleFilter,
					out nestedHasReversibleInVariantMacrofilter);

                // Nested results are OR-ed in so that a flag, once set, is never cleared by a
                // later sibling.
                hasTasks = hasTasks || nestedHasTasks;
				hasReversibleFilter = hasReversibleFilter || nestedHasReversibleFilter;
				hasReversibleInVariantMacrofilter = hasReversibleInVariantMacrofilter || nestedHasReversibleInVariantMacrofilter;

				if (hasTasks || hasReversibleInVariantMacrofilter)
					return true;
			}

			// Macrofilter instances also reach this check, so a macrofilter whose own type is
			// reversible counts as well.
			if (staticRepoItem.RepoItemType.IsReversible)
			{
				hasReversibleFilter = true;

				// A reversible filter inside a variant step forbids reversing, so the search
				// stops.
				if (isInsideVariantStep)
				{
					hasReversibleInVariantMacrofilter = true;
					return true;
				}
			}

			return false;
		}
    }
}
