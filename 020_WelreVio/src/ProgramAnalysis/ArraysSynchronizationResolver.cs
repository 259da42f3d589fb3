using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using WelreVio.Program;
using static ZENLEVIO.Common.Translator;
using WelreVio.Repository;
using System.CodeDom.Compiler;
using WelreVio.ProgramAnalysis.Repo;
using System.Runtime.CompilerServices;
using ZENLEVIO.Common;
using WelreVio.ProgramAnalysis.MetadataSources;

namespace WelreVio.ProgramAnalysis
{
	// ****************************************************************
	#region Main ArraysSynchronizationResolver class
	// ****************************************************************

	/// <summary>
	/// Performs analysis of arrays synchronization. 
	/// A metadata flow map of program is constructed during the initialization, 
	/// so the cost of arrays synchronization analysis are upfront instead of 
	/// only being incurred when synchronization mechanism is working. 
	/// The cost of initialization is O(|Filters| * |Ports|).
	/// </summary>
	internal class ArraysSynchronizationResolver : IMetadataInformationProvider, ISynchronizationFinder, IGlobalMetadataSourceLibrary
	{
		private WelreVio.Program.ProgramModel programModel;
		private ProgramMetadataFlowMap metadataFlowMap;
		/// <summary>
		/// Static and weakly keyed, so merged port sets of a native filter are computed once per
		/// repo item for all resolvers and vanish with the item.
		/// </summary>
		private static ConditionalWeakTable<NativeFilterRepoItem, IList<SingleFilterSynchroRepoPortsSet>> nativeFilterRepoPortsCache = new ConditionalWeakTable<NativeFilterRepoItem, IList<SingleFilterSynchroRepoPortsSet>>();

		#region Constructors

		/// <summary>
		/// The cache is keyed by repo items of the loaded library; replacing the whole table on
		/// every library load drops sets built from items that may have changed.
		/// </summary>
		static ArraysSynchronizationResolver()
		{
			FiltersLibraryLoader.LibraryLoaded += (s, e) =>
			{
				nativeFilterRepoPortsCache = new ConditionalWeakTable<NativeFilterRepoItem, IList<SingleFilterSynchroRepoPortsSet>>();
			};
		}

		public ArraysSynchronizationResolver(WelreVio.Program.ProgramModel programModel)
		{
			if (programModel == null)
			{
				throw new ArgumentNullException("programModel");
			}
			this.programModel = programModel;

			// The map gets this resolver as its provider and is filled eagerly, so every later
			// query is a lookup; the whole cost is paid in the constructor.
			this.metadataFlowMap = new ProgramMetadataFlowMap(programModel, this);
			this.metadataFlowMap.FillMap();
		}

		#endregion // Constructors

		/// <summary>
		/// The underlying ProgramMetadataFlowMap.
		/// </summary>
		public ProgramMetadataFlowMap MetadataFlowMap { get { return metadataFlowMap; } }

		/// <summary>
		/// Checks arrays synchronization of two ports.
		/// </summary>
		/// <param name="port1">The first port.</param>
		/// <param name="macroInstance1">The macrofilter containing the first port. If null then it is looked for automatically.</param>
		/// <param name="port2">The second port.</param>
		/// <param name="macroInstance2">The macrofilter containing the second port. If null then it is looked for automatically.</param>
		/// <param name="searchingOutsideVariantAllowed">True if searching outside variant is allowed. True by default. When equal false is passed the synchronization status of ports is analysed within the selected variant only. Different values will probably produce different initialization of macrofilter ports.</param>
		/// <returns>Arrays synchronization status.</returns>
		public ArraysSynchronization CheckArraysSynchronization(Port port1, MacrofilterInstance macroInstance1, Port port2, MacrofilterInstance macroInstance2, bool searchingOutsideVariantAllowed)
		{
			// Two outputs of one filter instance can be in step by the filter's own declaration
			// even when their tracked sources differ, so that is checked first.
			if (port1 is FilterInstanceOutput && port2 is FilterInstanceOutput)
			{
				FilterInstanceOutput out1 = (FilterInstanceOutput)port1, out2 = (FilterInstanceOutput)port2;
				if ((out1.ParentFilter == out2.ParentFilter) && CheckSynchronizationOfTwoPortsOfFilterInstance(out1, out2))
				{
					return ArraysSynchronization.Synchronized;
				}
			}
			MetadataSource mSrc1 = this.FindPortArraySource(port1, ref macroInstance1);
			MetadataSource mSrc2 = this.FindPortArraySource(port2, ref macroInstance2);
			// A port with no source is treated as its own elementary source, so the comparison
			// below never receives null.
			if (mSrc1 == null)
			{
				mSrc1 = new ElementaryMetadataSource(port1);
			}
			if (mSrc2 == null)
			{
				mSrc2 = new ElementaryMetadataSource(port2);
			}
			// The last argument makes sources with no data count as synchronized with anything.
			MetadataSourcesComparingData comp = new MetadataSourcesComparingData(mSrc1, mSrc2, new MetadataSourceContext(macroInstance1, port1.ParentMacro), new MetadataSourceContext(macroInstance2, port2.ParentMacro), searchingOutsideVariantAllowed, true);
			return this.FindArraySourcesSynchronization(comp);
		}

		/// <summary>
		/// Checks whether port of the macrofilter is arrrays-synchronized with an input of FilterInstance corresponding to this macrofilter (i.e. connected to MacrofilterVariantInput with the same label).
		/// </summary>
		/// <param name="port">Port of the macrofilter, input of it or output of MacrofilterVariantOutput.</param>
		/// <param name="macrofilterInstance">Instance of macrofilter containing the port.</param>
		/// <returns>True, if the port is directly connected with a filter input that is marked by user as arrays-synchronized.</returns>
		public bool IsMarkedAsSynchronizedInParentMacro(Port port, MacrofilterInstance macrofilterInstance)
		{
			// Only a source that is a variant input leads outward; the name of that input finds
			// the matching input on the filter instance that calls this macrofilter.
			MetadataSource mSrc = this.GetArraySynchronizationSourceInVariant(port);
			if (mSrc != null && mSrc.Port is MacrofilterVariantInput)
			{
				FilterInstance parentInstance = macrofilterInstance.GetCorrespondingFilterInstance();
				if (parentInstance != null)
				{
					MacrofilterVariantInput variantInput = (MacrofilterVariantInput)mSrc.Port;
					FilterInstanceInput correspondingInput = parentInstance.FindInput(variantInput.Name);
					if (correspondingInput != null)
					{
						if (correspondingInput.ArraysSynchronizedMarkedManually)
						{
							return true;
						}
						// Recurses one macro level up each time, with the parent's instance, until
						// a manual mark is found or no calling instance is left.
						if (IsMarkedAsSynchronizedInParentMacro(correspondingInput, macrofilterInstance.ParentInstance))
						{
							return true;
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Outputs the textual representation of all synchronization connections.
		/// </summary>
		/// <returns>Textual representation of all synchronization connections.</returns>
		public string GetArraysSynchronizationsDescription()
		{
			return this.metadataFlowMap.ToString();
		}

		/// <summary>
		/// Gets metadata source of given port in the context of the macrofilter containing this port. 
		/// The result depends on the master variant (visible in macro window) only and does not directly depend 
		/// on synchronization of ports between filters.
		/// </summary>
		/// <param name="port">The port.</param>
		/// <returns>Textual description.</returns>
		public MetadataSource GetArraySynchronizationSourceInVariant(Port port)
		{
			MacrofilterInstance macroInstance = null;
			return this.FindPortArraySource(port, ref macroInstance);
		}

		/// <summary>
		/// Gets metadata source of given port in the context of given macrofilterInstance. Thus code is specialized for ports of macrofilters and is used for displaying visual hints.
		/// </summary>
		/// <param name="port">The port.</param>
		/// <param name="macroInstance">The macrofilter instance to analyse. Given macrofilter should contain this port.</param>
		/// <returns>Textual description.</returns>
		public string GetArraySynchronizationSourceDescription(Port port, MacrofilterInstance macroInstance)
		{
			MacrofilterInstance macroInstanceHelper = null;
			MetadataSource src = this.FindPortArraySource(port, ref macroInstanceHelper);
			if (src == null)
			{
				return "NO ARRAY SOURCE AVAILABLE";
			}
			StringBuilder res = new StringBuilder();
			res.Append(src.ToString());
			// Now try to resolve macrofilter source (from macrofilter to macro)
			if (!src.IsAmbiguous && src.Port is VariantStartPort && ((VariantStartPort)src.Port).IsVisibleOutsideMacro && ((VariantStartPort)src.Port).ParentMacro == port.ParentMacro)
			{
				if (macroInstance != null)
				{
					if (!macroInstance.IsGhostInstance)
					{
						string outsideDescr = this.metadataFlowMap.BuildDataSourcesStack((VariantStartPort)src.Port, macroInstance).ToString();
						if (!String.IsNullOrEmpty(outsideDescr))
						{
							res.AppendLine("->");
							res.Append(outsideDescr);
						}
					}
					else
					{
						res.AppendLine();
						res.Append("Unable to find source outside the macrofilter for port inside the ghost instance.");
					}
				}
				else
				{
					res.AppendLine();
					res.Append("Unable to find source outside the macrofilter for non-instanced ports.");
				}
			}
			return res.ToString();
		}

		/// <summary>
		/// Gets an arrays-synchronized ports of given variant of macrofilter.
		/// Only direct directions are taken into account - for example two MacrofilterVariantInput are not connected because of direct directions.
		/// </summary>
		/// <param name="variant">The macrofilter variant.</param>
		/// <param name="macrofilterInstance">The parent macrofilter instance.</param>
		/// <returns>PortsSets being sets of ports synchronized between each other.</returns>
		public IList<PortsSet> GetArraySyncGroupedPortsOfVariant(MacrofilterVariant variant, MacrofilterInstance macrofilterInstance)
		{
			return this.metadataFlowMap.GetGroupedPortsOfVariant(variant, macrofilterInstance);
		}

		public bool CheckArraySyncOfVariantEndPorts(MacrofilterVariant macrofilterVariant, out List<InputsArraySynchronization> inputsWithoutArraySync)
		{
			return this.metadataFlowMap.CheckArraySyncOfVariantEndPorts(macrofilterVariant, out inputsWithoutArraySync);
		}

		#region IGlobalMetadataSourceLibrary

		public IGlobalMetadataSourceLibrary MetadataSourceLibrary
		{
			get
			{
				return this;
			}
		}

		public MetadataSource GetGlobalMetadataSource(Port port)
		{
			return this.metadataFlowMap.GetMetadataSource(port);
		}

		#endregion

		#region Internal methods

		/// <summary>
		/// Tryies to unify proper arrays synchronization between two metadata sources.
		/// </summary>
		/// <param name="comp">The metadata sources to compare.</param>
		/// <returns>True if synchronization can be changed to true by syncrhonizing declarations.</returns>
		public ArraysSynchronization FindArraySourcesSynchronization(MetadataSourcesComparingData comp)
		{
			// Identical sources are trivially in step; compared by reference or by the source's
			// own equality.
			if (comp.Port1ArraySource == comp.Port2ArraySource)
			{
				return ArraysSynchronization.Synchronized;
			}
            // Any array coming from an expression filter is accepted as synchronized with
            // everything, on either side.
            if ((comp.Port1ArraySource.Port is FilterInstanceOutput) && ((FilterInstanceOutput)comp.Port1ArraySource.Port).ParentFilter.FilterType.FilterKind == FilterKind.ExpressionsFilter)
            {
                return ArraysSynchronization.Synchronized;
            }
            if ((comp.Port2ArraySource.Port is FilterInstanceOutput) && ((FilterInstanceOutput)comp.Port2ArraySource.Port).ParentFilter.FilterType.FilterKind == FilterKind.ExpressionsFilter)
            {
                return ArraysSynchronization.Synchronized;
            }
			return comp.Port1ArraySource.FindSynchronizationWithOtherSource(
				new MetadataSourceContext(comp.Port1SourceParentInstance, comp.Port1Macrofilter),
				new MetadataSourceWithContext(comp.Port2ArraySource, comp.Port2SourceParentInstance, comp.Port2Macrofilter),
				this, comp.SearchingOutsideVariantAllowed, comp.NilSourcesSynchronizedWithEverything);
		}

		/// <summary>
		/// Analyses a macrofilter output port array synchronization to find a data source that decides it's array synchronization.
		/// </summary>
		/// <param name="port">Port to be analysed.</param>
		/// <param name="sourceInstance">Instance of the parent macrofilter. If null then automatically chosen instance is used. Sometimes this parameter is changed to better context information.</param>
		/// <returns>Array syncronization data source for given port.</returns>
		public MetadataSource FindPortArraySource(Port port, MacrofilterInstance sourceInstance)
		{
			return this.FindPortArraySource(port, ref sourceInstance);
		}

		/// <summary>
		/// Analyses a macrofilter output port array synchronization to find a data source that decides it's array synchronization.
		/// Unlike any other variants of this function the first instance of macro will be chosen automatically.
		/// </summary>
		/// <param name="port">Port to be analysed.</param>
		/// <returns>Array syncronization data source for given port.</returns>
		public MetadataSource FindPortArraySource(Port port)
		{
			return this.FindPortArraySource(port, null);
		}

		/// <summary>
		/// Analyses a macrofilter output port array synchronization to find a data source that decides it's array synchronization.
		/// </summary>
		/// <param name="port">Port to be analysed. Can be both output of FilterInstance and MacrofilterVariantOutput</param>
		/// <param name="sourceInstance">Instance of the parent macrofilter. If null then automatically chosen instance is used. Sometimes this parameter is changed to better context information.</param>
		/// <returns>Array syncronization data source for given port.</returns>
		private MetadataSource FindPortArraySource(Port port, ref MacrofilterInstance resultSourceMacrofilterInstance)
		{
			// A non-null instance must be an instance of the port's own macrofilter; passing an
			// instance of another macrofilter is rejected rather than silently ignored.
			if ((resultSourceMacrofilterInstance != null) &&
				(port.ParentMacro != resultSourceMacrofilterInstance.MacrofilterClass))
			{
				throw new ApplicationException("Inconsistent macrofilter information.");
			}
			// The flow map only holds ports that can carry arrays, so a miss here means the port
			// is not an array and is its own source.
			MetadataSource mSrc = this.metadataFlowMap.GetMetadataSource(port);
			if (mSrc == null)
			{
				// The given port is not available in the map as it is of general types and thus is not an array.
				mSrc = new ElementaryMetadataSource(port);
			}
			Port sourcePort = mSrc.Port;

			// Only array-like sources are traced further, and a parallel source is kept as it is
			// because it already combines several inputs.
			if (sourcePort.DataType.IsArrayQuasiArrayOrAutoConvertableToArray(programModel.ConversionsProvider) && !(mSrc is ParallelMetadataSource))
			{
                if (sourcePort is FilterInstanceOutput)
				{
					FilterInstance parentInstance = ((FilterInstanceOutput)sourcePort).ParentFilter;
					if ((parentInstance.FilterType is Macrofilter) && parentInstance.InstanceMode.IsValid)
					{
						// Filters instanced in an array mode produce their own arrays, so tracing
						// stops at them and the source stays the filter output itself.
						if (!parentInstance.InstanceMode.IsAnyArray)
						{
							// The caller's instance describes the macrofilter of the asked port,
							// not the macrofilter that holds this source; a context from another
							// macrofilter would pick wrong section instances, so it is dropped.
							if ((resultSourceMacrofilterInstance != null) && (resultSourceMacrofilterInstance.MacrofilterClass != sourcePort.ParentMacro))
							{
								resultSourceMacrofilterInstance = null;
							}
							if (resultSourceMacrofilterInstance == null)
							{
								// With no context given, the first instance is chosen; a
								// macrofilter that is never instanced falls back to its ghost
								// instance, and if even that is null the following call throws
								// ArgumentNullException.
								resultSourceMacrofilterInstance = sourcePort.ParentMacro.FirstInstance();

								if (resultSourceMacrofilterInstance == null)
								{
									// The macrofilter is not instantiated
									resultSourceMacrofilterInstance = sourcePort.ParentMacro.GhostInstance;
								}
								// if nothing still we leave it to be null
							}
							MacrofilterInstance sourceInstanceHelper;
							MetadataSource macroSrc = this.FindMacrofilterInstanceOutputArraySource((FilterInstanceOutput)sourcePort, resultSourceMacrofilterInstance, out sourceInstanceHelper);
							// An ambiguous result, where variants disagree, is discarded; the
							// filter output stays the source and the instance context keeps the
							// value chosen above.
							if (!macroSrc.IsAmbiguous)
							{
								mSrc = macroSrc;
								resultSourceMacrofilterInstance = sourceInstanceHelper;
							}
						}
					}
				}
			}
			return mSrc;
		}

		private MetadataSource FindMacrofilterInstanceOutputArraySource(FilterInstanceOutput macrofilterOutput, MacrofilterInstance macrofilterInstance, out MacrofilterInstance resultInstance)
		{
			if (macrofilterOutput == null)
			{
				throw new ArgumentNullException("macrofilterOutput");
			}
			if (macrofilterInstance == null)
			{
				throw new ArgumentNullException("macrofilterInstance");
			}
			if (macrofilterOutput.ParentMacro != macrofilterInstance.MacrofilterClass)
			{
				throw new ApplicationException("Inconsistent macrofilter instances.");
			}
			Macrofilter parentMacro = (Macrofilter)macrofilterOutput.ParentFilter.FilterType;
			// Expanded output ports have names that differ from the macrofilter output, so the
			// property base name is tried next; First throws if neither matches.
			MacrofilterOutput outputPackage = parentMacro.Outputs.FirstOrDefault(output => output.Name == macrofilterOutput.Name) ??
				parentMacro.Outputs.First(output => output.Name == macrofilterOutput.PropertyBaseName);

			resultInstance = macrofilterInstance;
			List<MetadataSource> metadataSources = new List<MetadataSource>();
			// Each variant may feed the output from a different source; all of them are collected
			// and compared below.
			foreach (MacrofilterVariantOutput variantOutput in outputPackage.Variants)
			{
				// Section instances are rebuilt for each variant: the initialize section, plus the
				// current variant's section when the output lies inside a variant.
				List<StaticRepoItem> initializeAndVariants = macrofilterInstance.InitializeSectionInstances.ToList();
				if (macrofilterOutput.ParentMacroVariant != null)
				{
					initializeAndVariants = initializeAndVariants.Concat(macrofilterInstance.Variants[macrofilterOutput.ParentMacroVariant.Label]).ToList();
				}
				// The index of the filter among its siblings selects its own macrofilter instance
				// from that list, which gives the recursion the right context.
				int index = macrofilterOutput.ParentFilter.FindInstanceIndex();
				resultInstance = (MacrofilterInstance)initializeAndVariants[index];
				MetadataSource varSource = this.FindPortArraySource(variantOutput, ref resultInstance);
				if (varSource == null)
				{
					// The given port is not available in the map as it is of general types and thus is not an array.
					varSource = new ElementaryMetadataSource(variantOutput);
				}
				metadataSources.Add(varSource);
			}
			// Variants sharing one source collapse to it; for example three variants with sources
			// A, A, B leave two, which yields a merging source.
			if (metadataSources.Count > 1)
			{
				metadataSources = metadataSources.Distinct().ToList();
			}
			// A macrofilter output with no variants has no inner data and so is its own source.
			if (metadataSources.Count == 0 && outputPackage.Variants.Count == 0)
			{
				return new ElementaryMetadataSource(macrofilterOutput);
			}
			if (metadataSources.Count == 1)
			{
				return metadataSources[0];
			}
			// A merged result belongs to the outer instance, so the context set by the last
			// variant is undone.
			resultInstance = macrofilterInstance;
			return new MergingMetadataSource(metadataSources, macrofilterOutput);
		}

		/// <summary>
		/// Casts to Port so the call reaches the general overload instead of itself.
		/// </summary>
		private MetadataSource FindPortArraySource(MacrofilterVariantOutput variantOutput, ref MacrofilterInstance sourceInstance)
		{
			return this.FindPortArraySource((Port)variantOutput, ref sourceInstance);
		}

		#endregion // Internal methods

		#region Other methods

		/// <summary>
		/// Checks array synchronization of two ports of single filter instance.
		/// </summary>
		/// <param name="port1">The first port.</param>
		/// <param name="port2">The second port.</param>
		/// <returns>True if ports are array synchronized.</returns>
		public bool CheckSynchronizationOfTwoPortsOfFilterInstance(IFilterInstancePort port1, IFilterInstancePort port2)
		{
			FilterInstance filterInstance1 = port1.ParentFilter;
			FilterInstance filterInstance2 = port2.ParentFilter;
			// Ports of different filter instances cannot be compared with one filter's
			// declarations, so that case is an error, not a false.
			if (filterInstance1 == filterInstance2)
			{
				return this.CreateFilterInstanceArraySyncInfo(filterInstance1, false).ArePortsSynchronizedInRepoItem(port1, port2);
			}
			throw new MetadataAnalysisException(new ApplicationException("Both ports have to belong to the same FilterInstance."));
		}

		/// <summary>
		/// Pobiera listę połączeń synchronizacyjnych z podanego repo itema.
		/// </summary>
		/// <param name="repoItem">Repo item.</param>
		/// <param name="typeParam">Parametr typu (dot. elementów generycznych).</param>
		/// <param name="returnAlsoSinglePortSets">Czy ma zwracać dodatkowo pojedyncze tablice (bez synchronizacji z innymi)</param>
		/// <param name="conversionProvider">Dostawca konwersji danych na potrzeby ewaluacji, do sprawdzenia czy dany generyczny parametr jest tablicą lub tablicopodobny</param>
		/// <returns>Lista połączeń synchronizacyjnych na potrzeby filtra z podanym parametrem dot. typu. Gdy typeParamineny od Generic to lista pusta.</returns>
		public IList<SingleFilterSynchroRepoPortsSet> GetSynchonizedPortsSets(WelreVio.Repository.IRepoItem repoItem, PinDataType typeParam,
			bool returnAlsoSinglePortSets, DataTypeConversionsProvider conversionProvider)
		{
			List<SingleFilterSynchroRepoPortsSet> portSets = new List<SingleFilterSynchroRepoPortsSet>();
			if (repoItem is NativeFilterRepoItem)
			{
                var nfri = (NativeFilterRepoItem)repoItem;
                IList<SingleFilterSynchroRepoPortsSet> cachedSynPorts;

                if (!nativeFilterRepoPortsCache.TryGetValue(nfri, out cachedSynPorts))
                {
                    cachedSynPorts = new List<SingleFilterSynchroRepoPortsSet>(nfri.SynchonizedArraysPortSets);
                    // Merging needs at least two sets; the copy keeps the repo item's own list
                    // untouched.
                    if (cachedSynPorts.Count >= 2)
                    {
                        ProgramMetadataFlowMap.MergeRepoPortSets(cachedSynPorts);
                    }
                    nativeFilterRepoPortsCache.Add(nfri, cachedSynPorts);
                }

                portSets.AddRange(cachedSynPorts);
			}
			else if (repoItem is Macrofilter)
			{
                portSets.AddRange(metadataFlowMap.GetCorrespondingPortsSets((Macrofilter)repoItem));
            }
			else if (repoItem is CustomFilterType)
			{
				portSets.AddRange(((CustomFilterType)repoItem).SynchonizedArraysPortSets);
			}
			// A template without a valid type parameter has no concrete ports, so it declares no
			// synchronized sets.
			if (repoItem.IsTemplate)
			{
				if (!typeParam.IsValid)
				{
					portSets.Clear();
				}
				else
				{
					for (int i = 0; i < portSets.Count; i++)
					{
						// After instantiation some ports may no longer be arrays and drop out; a
						// set that cannot be concretized is removed and the index steps back so
						// the next set is not skipped.
						SingleFilterSynchroRepoPortsSet newConf = portSets[i].CreateSetWithRemovedNonArrayPortsArterInstantiation(typeParam, conversionProvider);
						if (newConf == null)
						{
							// Nie da się tego poprawnie skonkretyzować dla podanego parametru typu.
							portSets.RemoveAt(i);
							i--;
						}
						else
						{
							portSets[i] = newConf;
						}
					}
				}
			}
			// Array ports not in any declared set each get a set of their own, so every array port
			// appears exactly once.
			if (returnAlsoSinglePortSets)
			{
				foreach (IRepoInput input in repoItem.Inputs)
				{
					PinDataType type = input.Type;
					// Generic port types are concretized before the array test; a still generic
					// type parameter leaves the type as it is.
					if (type.IsGeneric && !typeParam.IsGeneric)
					{
						type = type.Concretize(typeParam);
					}
					if (!portSets.Where(portSet => portSet.Ports.Contains(input)).Any() && type.IsArrayQuasiArrayOrAutoConvertableToArray(programModel.ConversionsProvider))
					{
						SingleFilterSynchroRepoPortsSet singlePortSet = new SingleFilterSynchroRepoPortsSet(new IRepoPort[] { input }, repoItem);
						portSets.Add(singlePortSet);
					}
				}
				foreach (IRepoOutput output in repoItem.Outputs)
				{
					PinDataType type = output.Type;
					if (type.IsGeneric && !typeParam.IsGeneric)
					{
						type = type.Concretize(typeParam);
					}
					if (!portSets.Where(portSet => portSet.Ports.Contains(output)).Any() && type.IsArrayQuasiArrayOrAutoConvertableToArray(programModel.ConversionsProvider))
					{
						SingleFilterSynchroRepoPortsSet singlePortSet = new SingleFilterSynchroRepoPortsSet(new IRepoPort[] { output }, repoItem);
						portSets.Add(singlePortSet);
					}
				}
			}
			return portSets;
		}

		/// <summary>
		/// Gets an info about arrays synchronization within FilterInstance.
		/// </summary>
		/// <param name="filterInstance">Instance of the filter.</param>
		/// <returns>Arrays synchronization info.</returns>
		public IFilterInstanceMetadataInfo GetSynchonizedPortsSets(FilterInstance filterInstance, bool returnAlsoSinglePortSets)
		{
			return this.CreateFilterInstanceArraySyncInfo(filterInstance, returnAlsoSinglePortSets);
		}

		private IList<SingleFilterSynchroRepoPortsSet> GetPortsSetsOfExpandedPorts(FilterInstance filterInstance)
		{
			// Each expanded virtual port is in step with the port it was expanded from, for array
			// types only.
			SingleFilterSynchroRepoPortsSet[] syncGroups1 = filterInstance.Inputs.Select(inp => inp.InputType).OfType<FilterInstanceVirtualRepoInput>().Where(i => i.Type.IsArray).Select(
			i => new SingleFilterSynchroRepoPortsSet(new IRepoPort[] { i, i.BaseRepo }, filterInstance.FilterType)).ToArray();
			SingleFilterSynchroRepoPortsSet[] syncGroups2 = filterInstance.Outputs.Select(outp => outp.OutputType).OfType<FilterInstanceVirtualRepoOutput>().Where(o => o.Type.IsArray).Select(
			o => new SingleFilterSynchroRepoPortsSet(new IRepoPort[] { o, o.BaseRepo }, filterInstance.FilterType)).ToArray();
			List<SingleFilterSynchroRepoPortsSet> res = new List<SingleFilterSynchroRepoPortsSet>();
			res.AddRange(syncGroups1);
			res.AddRange(syncGroups2);
			return res;
		}

		public FilterInstanceArraySyncInfo CreateFilterInstanceArraySyncInfo(FilterInstance filterInstance, bool returnAlsoSinglePortSets)
		{
			// Sets are cloned because the cached ones are shared and are changed below.
			List<SingleFilterSynchroRepoPortsSet> superGroups = this.GetSynchonizedPortsSets(filterInstance.FilterType, filterInstance.TypeParam, returnAlsoSinglePortSets, filterInstance.ParentProgram.ConversionsProvider).Select(s => s.Clone()).ToList();
			SingleFilterSynchroRepoPortsSet[] sgroups = this.GetPortsSetsOfExpandedPorts(filterInstance).ToArray();
			// Adding expanded-port pairs may join existing sets, so a merge follows only when
			// pairs were added.
			if (sgroups.Any())
			{
				superGroups.AddRange(sgroups);
				ProgramMetadataFlowMap.MergeRepoPortSets(superGroups);
			}
			// In array instance mode all array-connected inputs and all outputs iterate together;
			// they are taken out of the declared sets, since those described single elements, and
			// then put into one new group.
			if (filterInstance.InstanceMode.IsValid && filterInstance.InstanceMode.IsAnyArray)
			{
				List<IRepoPort> ports = new List<IRepoPort>();
				ports.AddRange(filterInstance.Inputs.Where(i => i.ConnectionMode.IsValid && i.ConnectionMode.IsAnyArray).Select(i => i.InputType));
				ports.AddRange(filterInstance.Outputs.Select(o => o.OutputType));
				for (int i = 0; i < superGroups.Count; i++)
				{
					SingleFilterSynchroRepoPortsSet s = superGroups[i];
					if (s.ContainsAnyOfPorts(ports))
					{
						// Removing the ports may leave a set empty; a null result means nothing is
						// left and the set is dropped, with the index stepping back.
						SingleFilterSynchroRepoPortsSet newConf = s.CreateNewSetExcludingPorts(ports);
						if (newConf != null)
						{
							superGroups[i] = newConf;
						}
						else
						{
							superGroups.RemoveAt(i);
							i--;
						}
					}
				}
				// Now, first the primary group should be restored, and secondly the synchronization
				// of custom declared ports should be declared
				SingleFilterSynchroRepoPortsSet newGroup = new SingleFilterSynchroRepoPortsSet(ports.ToArray(), filterInstance.FilterType);
				superGroups.Add(newGroup);
			}
			return new FilterInstanceArraySyncInfo(filterInstance, superGroups);
		}

		/// <summary>
		/// Checks whether input of filter instance is array-synchronized.
		/// </summary>
		/// <param name="input">Input port of filter instance.</param>
		/// <returns>True if input is array-synchronized.</returns>
		public bool IsInputSynchronizedInFilterInstance(GarmetraTypedInput input)
		{
			// An invalid connection mode gives false, so callers should check validity first when
			// the difference matters.
			if (input.ConnectionMode.IsValid)
			{
				return input.ConnectionMode.IsAnyArray;
			}
			else
			{
				// If an invalid mode is possible then the connection defaults to user-connect-arrays mechanism.
				// The semantics is undefined what should be returned in that case.
				// In general callers should check whether the connection mode is valid.
				return false;
			}
		}

		/// <summary>
		/// Checks whether both ports are array-synchronized.
		/// </summary>
		/// <param name="port1">Port 1.</param>
		/// <param name="macroInstance1">The macrofilter containing the first port. If null then look for this macrofilter automatically.</param>
		/// <param name="port2">Port 2.</param>
		/// <param name="macroInstance2">The macrofilter containing the second port. If null then look for this macrofilter automatically.</param>
		/// <param name="searchingOutsideVariantAllowed">True if searching outside variant is allowed. True by default. When equal false is passed the synchronization status of ports is analysed within the selected variant only. Different values will probably produce different initialization of macrofilter ports.</param>
		/// <returns>True if ports are synchronized.</returns>
		public bool CheckPortsSynchronized(Port port1, MacrofilterInstance macroInstance1, Port port2, MacrofilterInstance macroInstance2, bool searchingOutsideVariantAllowed)
		{
			return this.CheckArraysSynchronization(port1, macroInstance1, port2, macroInstance2, searchingOutsideVariantAllowed) == ArraysSynchronization.Synchronized;
		}

		#endregion // Other methods
	} // ArraysSynchronizationResolver 

	#endregion // Main ArraysSynchronizationResolver class
}
