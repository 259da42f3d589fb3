/*
 * Builds and queries a per-variant map that records, for each port of one macrofilter variant, the
 * MetadataSource describing where its array size or synchronization comes from. FillFlowMap fills
 * the private metadataSources dictionary in a fixed order: register start ports first, then filter
 * instance ports, then remaining connection targets, then end port properties and end ports, and
 * finally register loops. Lookups made while filling only see entries already added. The map acts
 * as its own IMetadataSourceLibrary for those lookups. GetCorrespondingPortsSets,
 * IntersectPortsSetsWithOtherSet and CheckArraySyncOfVariantEndPorts read the filled map, and
 * GetGroupedPorts caches one grouping per macrofilter instance.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Garmetra;
using WelreVio.Program;
using WelreVio.ProgramAnalysis.MetadataSources;
using WelreVio.ProgramAnalysis.Repo;
using WelreVio.Repository;
using Environment = System.Environment;

namespace WelreVio.ProgramAnalysis
{
	using Data = Garmetra.Data;
	/// <summary>
	/// Mapa przepływu informacji o metadanych w makrofiltrze.
	/// </summary>
	[DebuggerDisplay("{macrofilterVariant.FullLocationDescription} ({GetType().Name, nq})")]
	internal class MacrofilterVariantMetadataFlowMap: IMetadataSourceLibrary
	{
		/// <summary>
		/// The variant whose ports are analysed; fixed at construction and checked for null.
		/// </summary>
		readonly MacrofilterVariant macrofilterVariant;
		/// <summary>
		/// Supplies cross-filter knowledge such as filter instance array-sync info, port
		/// synchronization checks and array sources of nested macrofilter outputs.
		/// </summary>
		readonly IMetadataInformationProvider metadataInformationProvider;

		/// <summary>
		/// Mapy źródeł metadanych poszczególnych portów filtrów. Klucz to element <see cref="Port"/> 
		/// wywodzący się z <see cref="FilterInstanceInput"/>, <see cref="FilterInstanceOutput"/>, 
		/// <see cref="MacrofilterVariantInput"/> lub <see cref="MacrofilterVariantOutput"/>, 
		/// zaś element wartości jest innstancją pochodną <see cref="SinglePortMetadataSource"/>.
		/// </summary>
		private Dictionary<Port, MetadataSource> metadataSources;
		/// <summary>
		/// Holds one grouping result per macrofilter instance, filled lazily by GetGroupedPorts
		/// through RecreateGroupedPorts.
		/// </summary>
		private readonly Dictionary<MacrofilterInstance, IList<PortsSet>> groupedPortsCache = new Dictionary<MacrofilterInstance, IList<PortsSet>>();

		/// <summary>
		/// Both arguments are required; either being null throws ArgumentNullException. The source
		/// map itself stays unset until FillFlowMap runs.
		/// </summary>
		public MacrofilterVariantMetadataFlowMap(MacrofilterVariant macrofilterVariant, IMetadataInformationProvider metadataInformationProvider)
		{
			if(macrofilterVariant == null)
			{
				throw new ArgumentNullException("macrofilterVariant");
			}
			if (metadataInformationProvider == null)
			{
				throw new ArgumentNullException("metadataInformationProvider");
			}
			this.macrofilterVariant = macrofilterVariant;
			this.metadataInformationProvider = metadataInformationProvider;
		}

		/// <summary>
		/// Replaces the whole map on each call. Each port can hold only one source, because
		/// AddMetadataSource throws on a duplicate key. The order of the loops below therefore
		/// decides which step claims a port. Upstream entries must exist before downstream lookups;
		/// otherwise FindMetadataSourceForInput falls back to an ElementaryMetadataSource for the
		/// raw source port.
		/// </summary>
		public void FillFlowMap()
		{
			metadataSources = new Dictionary<Port, MetadataSource>();
			// Register start ports are seeded first, so filter inputs fed by them can find their
			// source in the map.
			foreach (var inPort in macrofilterVariant.RegisterStartPorts)
			{
				// Only array-like register start ports get a source; scalar registers carry no
				// size metadata.
				if (inPort.DataType.IsArrayQuasiArrayOrAutoConvertableToArray(inPort.ParentProgram.ConversionsProvider))
				{
					InitRegisterStartPortMetadataSource(inPort);
				}
			}
			// Disabled instances contribute no entries. Their outputs then resolve as unknown for
			// any input that reads them.
			foreach (FilterInstance filterInstance in macrofilterVariant.Instances.Where(i => { return !i.IsEffectivelyDisabled; }))
			{
				// Invalid and uninstantiated ports are skipped on both sides of each instance.
				foreach (FilterInstanceInput inPort in filterInstance.Inputs.Where(i => i.IsValid && !i.IsUninstantiated))
				{
					ProceedInputPort(inPort);
				}
				foreach (FilterInstanceOutput outPort in filterInstance.Outputs.Where(o => o.IsValid && !o.IsUninstantiated))
				{
					ProceedOutputPort(outPort);
				}
			}
			// Filter instance inputs were already handled above. This loop covers the other
			// connected destinations, such as variant outputs and end port properties, and ignores
			// broken connections.
			foreach (Connection connection in macrofilterVariant.AllConnections.Where(c => !c.IsBroken))
			{
				if (!(connection.DestinationPort is FilterInstanceInput))
				{
					ProceedInputPort(connection.DestinationPort);
				}
			}
			//najpierw przetwarzam niepodłączone porty, ponieważ mogą być w nich podłączone informacji o synchronizacji
			foreach (MacrofilterVariantEndPortProperty endPortProperty in macrofilterVariant.EndPortProperties)
			{
				// Only unconnected properties are taken here; connected ones were already reached
				// through their connection in the loop above.
				if (!endPortProperty.IsConnected)
				{
					ProceedInputPort(endPortProperty);
				}
			}
			// Scans array-like variant outputs together with register end ports. Connected ones
			// already got their source through the connection loop, so only unconnected ports need
			// work.
			foreach(VariantEndPort variEndPort in macrofilterVariant.Outputs
				.Concat<VariantEndPort>(macrofilterVariant.RegisterEndPorts)
				.Where(p => p.DataType.IsArrayQuasiArrayOrAutoConvertableToArray(p.ParentProgram.ConversionsProvider)))
			{
				if (!variEndPort.IsConnected)
				{
					if (!variEndPort.IsExpanded)
					{
						// A plain unconnected end port goes through the usual input handling,
						// which falls back to its default data.
						ProceedInputPort(variEndPort);
					}
					else
					{
						//jeśli port jest rozwinięty, a nie jest podłączony, to by uzyskać informację o metadanych
						//trzeba zebrać źródła z jego właściwości i raz dodać (jako źródło tego portu)
						List<MetadataSource> propertiesSources = new List<MetadataSource>();
						// Properties without an entry are simply left out of the collected list.
						foreach (MacrofilterVariantEndPortProperty property in variEndPort.VariantProperties)
						{
							MetadataSource metadataSource;
							if (metadataSources.TryGetValue(property, out metadataSource))
							{
								propertiesSources.Add(metadataSource);
							}
						}
						// Duplicates are removed by the sources' equality. For example, three
						// properties that share one source reduce to a single entry, and the port
						// reuses that source. If no property has an entry, the port gets none.
						propertiesSources = propertiesSources.Distinct().ToList();
						if (propertiesSources.Count == 1)
						{
							//wszystkie właściwości mają wspólne źródło, dodajemy je dla portu
							AddMetadataSource(variEndPort, propertiesSources[0]);
						}
						else if (propertiesSources.Count > 1)
						{
							//właściwości mają różne źródła, dodajemy dziedziczony lub źródło łączące
							AddMetadataSource(variEndPort, new MergingMetadataSource(propertiesSources, variEndPort));
						}
					}
				}
			}

			// Handles register loops. The register end port must have a source, and its variant
			// must be able to assign outputs; otherwise the loop is left as it is.
			foreach (RegisterVariantEndPort registerEndPort in macrofilterVariant.RegisterEndPorts)
			{
				MetadataSource registerEndPortSource;
			    if (!metadataSources.TryGetValue(registerEndPort, out registerEndPortSource) || !registerEndPort.ParentMacroVariant.CanAssignOutputs)
			        continue;

				MetadataSource startPortMetadataSource;
				// The start port paired with this register end port is found through the register
				// it belongs to.
				VariantStartPort startPort = registerEndPort.Parent.Parent.StartPort.Port;
				if (metadataSources.TryGetValue(startPort, out startPortMetadataSource))
				{
					// The start port's entry is expected to be the PrevPortMetadataSource wrapper
					// made in InitRegisterStartPortMetadataSource; an entry of any other type
					// makes this cast throw.
					PrevPortMetadataSource prevPortMetadataSource = (PrevPortMetadataSource) startPortMetadataSource;
					// If the end port feeds back exactly that wrapper, the value circulates
					// unchanged, and the initial source stays valid.
					if (registerEndPortSource == prevPortMetadataSource)
						continue;

					// Otherwise the initial-value source is detached from the wrapper. The same
					// wrapper object was also stored for the register's property ports, so all of
					// them see the change.
					prevPortMetadataSource.InnerMetadataSource = null;
				}

			}
		}

		public MacrofilterVariant MacrofilterVariant
		{
			get
			{
				return macrofilterVariant;
			}
		}

		/// <summary>
		/// Requires FillFlowMap to have run, since the map is null before that. Port descriptions
		/// are padded to the longest one so the "Src" columns line up.
		/// </summary>
		public override string ToString()
		{
			if (!metadataSources.Any())
				return "VARIANT: " + macrofilterVariant.Name + Environment.NewLine;

			int maxLength = metadataSources.Select(metadataPair => metadataPair.Key.FullLocationDescription.Length).Max();
			return "VARIANT: " + macrofilterVariant.Name + Environment.NewLine + string.Join(Environment.NewLine,
				metadataSources.Select(metadataPair => "  " + "PORT: " + metadataPair.Key.FullLocationDescription.PadRight(maxLength) + ". Src: " + metadataPair.Value));
		}

		/// <summary>
		/// Zwraca informację o zestawach synchronizowanych portów w makrofiltrze. Wszystkie porty należą do tego makrofiltra,
		/// a więc nie uwzględnia on synchronizacji (metadanych) przychodzących przez porty makrofiltra.
		/// </summary>
		/// <returns>Zestawy portów odnoszączec się do tego makrofiltra.</returns>
		public IList<SingleFilterSynchroRepoPortsSet> GetCorrespondingPortsSets()
		{
			// Combines three kinds of sets: outputs fed from one shared port, inputs fed from
			// macro inputs, and pairs of array outputs that the provider reports as synchronized.
			IList<SingleFilterSynchroRepoPortsSet> macroOutputsCorrespondingPorts = FindCorrespondingPortsSetsForMacroOutputs();
			IList<SingleFilterSynchroRepoPortsSet> macroInputsCorrespondingPorts = FindCorrespondingPortsSetsForMacroInputs();

			List<SingleFilterSynchroRepoPortsSet> portsSets = new List<SingleFilterSynchroRepoPortsSet>();
			portsSets.AddRange(macroOutputsCorrespondingPorts);
			portsSets.AddRange(macroInputsCorrespondingPorts);

			//sprawdzamy porty wyjściowe portów 

		    var arrayOutputs = macrofilterVariant.Outputs.Where(p => p.DataType.IsArrayQuasiArrayOrAutoConvertableToArray(p.ParentProgram.ConversionsProvider)).ToList();
		    // Forms the cross product of array-like outputs and keeps a pair only when the first
		    // name sorts ordinally before the second. This drops self-pairs and keeps each
		    // unordered pair once. For example, outputs A, B and C give (A,B), (A,C) and (B,C).
		    var outputsPairs = arrayOutputs.SelectMany(x => arrayOutputs, Tuple.Create).Where(tuple => string.CompareOrdinal(tuple.Item1.Name, tuple.Item2.Name) < 0);

		    foreach (var tuple in outputsPairs)
		    {
		        var outp1 = tuple.Item1;
		        var outp2 = tuple.Item2;
                
                bool checkTimestamps = false;
				// The check is made without timestamps, and with null in both context arguments.
				if (metadataInformationProvider.CheckPortsSynchronized(outp1, null, outp2, null, checkTimestamps))
				{
					//porty synchronizowane
					SingleFilterSynchroRepoPortsSet portsSet = new SingleFilterSynchroRepoPortsSet(new IRepoPort[] { outp1.Parent, outp2.Parent }, macrofilterVariant.ParentMacro);
					portsSets.Add(portsSet);
				}
			}

			// All collected sets, possibly overlapping, are handed to
			// ProgramMetadataFlowMap.MergeRepoPortSets before the list is returned.
			ProgramMetadataFlowMap.MergeRepoPortSets(portsSets);
			return portsSets;
		}

		/// <summary>
		/// Serves as the library lookup used during FillFlowMap itself. It returns null for ports
		/// without an entry, rather than throwing.
		/// </summary>
		public MetadataSource GetMetadataSource(Port port)
		{
			MetadataSource source;
			if (metadataSources.TryGetValue(port, out source))
			{
				return source;
			}
			else
			{
				return null;
			}
		}
		
		/// <summary>
		/// Przechodzi wg. wszystkich <see cref="IRepoPort"/>, które należą do tych samym <see cref="PortsSet"/>-ów, co
		/// <paramref name="otherPorts"/>
		/// </summary>
		/// <param name="otherPorts">Porty</param>
		/// <returns></returns>
		internal IEnumerable<IRepoPort[]> IntersectPortsSetsWithOtherSet(IRepoPort[] otherPorts)
		{
			// The sets are recomputed on every enumeration, because this iterator is lazy and
			// calls GetCorrespondingPortsSets each time.
			foreach (var portsSet in GetCorrespondingPortsSets())
			{
				var intersectedPorts = portsSet.Ports.Intersect(otherPorts).ToArray();
				// A single shared port says nothing about synchronization, so only overlaps of two
				// or more ports are yielded. For example, the set {a,b,c} against {b,c,d} yields
				// [b,c].
				if(intersectedPorts.Length > 1)
					yield return intersectedPorts;
			}
		}
		/// <summary>
		/// Zwraca informację o zestawach synchronizowanych portów w kontekście konkretnego wystąpienia tego makrofiltra. 
		/// </summary>
		/// <returns>Zestawy portów w kontekście tego wystąpienia makrofiltra i wystąpień filtrów wewnątrz.</returns>
		/// <param name="macrofilterInstance">Jedno z wystąpień tego makrofiltra, odnoszące syę do rzeczywistockontka dla portów
		/// synchronizacji.</param>
		public IList<PortsSet> GetGroupedPorts(MacrofilterInstance macrofilterInstance)
		{
			// A null instance throws rather than producing a cache entry.
			if (macrofilterInstance == null)
			{
				throw new ArgumentNullException("macrofilterInstance");
			}
			IList<PortsSet> cachedPorts;
			// The grouping is computed once per instance; later calls return the same list object.
			if (!groupedPortsCache.TryGetValue(macrofilterInstance, out cachedPorts))
			{
				cachedPorts = RecreateGroupedPorts(macrofilterInstance);
				groupedPortsCache.Add(macrofilterInstance, cachedPorts);
			}
			return cachedPorts;
		}

		/// <summary>
		/// Returns true only when no problem was found. In that case the out list stays null;
		/// otherwise it holds one entry per failed comparison.
		/// </summary>
		public bool CheckArraySyncOfVariantEndPorts(out List<InputsArraySynchronization> inputsWithoutArraySync)
		{
			inputsWithoutArraySync = null;
			//dla wyjść makrofiltra, które są podłączone, złączonych ze sobą i uznawanych za tablicowe, sprawdzamy, czy sa
			//syncrhonizowane
			foreach (VariantEndPort output in macrofilterVariant.Outputs
				.Concat<VariantEndPort>(macrofilterVariant.RegisterEndPorts)
				.Where(p => p.DataType.IsArrayQuasiArrayOrAutoConvertableToArray(p.ParentProgram.ConversionsProvider)))
			{
				// Only expanded array-like end ports are inspected, because their separate
				// properties may be fed from different arrays.
				if (output.IsExpanded)
				{
					// If any property was manually marked as synchronized, the reported kind is
					// ManuallyMarkedAsSynchronized; otherwise it is
					// ManuallyMarkedAsSynchronizedInParentMacro.
					bool outputManually = output.VariantProperties.Any(p => p.ArraysSynchronizedMarkedManually);
					List<Port> specifiedPorts = new List<Port>();
					foreach (var endPort in output.VariantProperties)
					{
						if(ProgramMetadataAnalysis.CanCheckArraySynchronization(endPort))
							specifiedPorts.Add(endPort);
					}
					// Fewer than two checkable properties leave nothing to compare.
					if (specifiedPorts.Count > 1)
					{
						ArraysSynchronizationResolver arraysSynchronizationResolver = ArraysSynchronizationResolverCache.GetArraysSynchronizationResolver(macrofilterVariant.ParentProgram);
						// Each later property is compared against the first one, not against its
						// predecessor, since this variable is never reassigned.
						Port lastSpecifiedPort = specifiedPorts[0];
						for (int i = 1; i < specifiedPorts.Count; i++)
						{
							Port currentSpecifiedPort = specifiedPorts[i];
							ArraysSynchronization sync = arraysSynchronizationResolver.CheckArraysSynchronization(lastSpecifiedPort, null, currentSpecifiedPort, null, true);
							// Unknown results, including unsupported multidimensional analysis,
							// count as failures just like Desynchronized.
							if (sync == ArraysSynchronization.Desynchronized || sync == ArraysSynchronization.Unknown || sync == ArraysSynchronization.UnknownBecauseOfNotSupportedMultimensionalAnalysis)
							{
								if (inputsWithoutArraySync == null)
								{
									inputsWithoutArraySync = new List<InputsArraySynchronization>();
								}
								// The entry lists all properties of the output followed by the
								// output itself.
								inputsWithoutArraySync.Add(new InputsArraySynchronization(output.VariantProperties.Concat<GarmetraTypedInput>(new VariantEndPort[] { output }), outputManually ? ArraysSynchronization.ManuallyMarkedAsSynchronized : ArraysSynchronization.ManuallyMarkedAsSynchronizedInParentMacro));
							}
						}
					}
				}
			}
			return inputsWithoutArraySync == null;
		}

		#region private methods

		/// <summary>
		/// Null arguments are rejected. A second source for the same port makes Dictionary.Add
		/// throw; that error is rethrown with the variant, port and source type attached.
		/// </summary>
		private void AddMetadataSource(Port port, MetadataSource source)
		{
			if(port == null)
			{
				throw new ArgumentNullException("port");
			}
			if(source == null)
			{
				throw new ArgumentNullException("source");
			}
			try
			{
				metadataSources.Add(port, source);
			}
			catch (Exception ex)
			{
				throw new ApplicationException(ex.Message + " Variant: " + macrofilterVariant.FullLocationDescription + " Port: " + port.FullLocationDescription + " Source: " + source.GetType().FullName, ex);
			}
		}

		/// <summary>
		/// Connected inputs take their source from upstream. Unconnected ones fall back to the
		/// expanded parent input or to their default data.
		/// </summary>
		private void ProceedInputPort(InputPort inputPort)
		{
			if (inputPort.IsConnected)
			{
				MetadataSource metadataSource = FindMetadataSourceForInput(inputPort, this);
				if (metadataSource != null)
				{
					AddMetadataSource(inputPort, metadataSource);
				}
				else if (inputPort.ConnectionMode.IsValid)
				{
					// Reached when no array or numeric source applies. A valid singleton
					// connection then points directly at the producing port.
					if (inputPort.ConnectionMode.IsSingleton)
					{
						AddMetadataSource(inputPort, new ElementaryMetadataSource(inputPort.Connection.SourcePort));
					}
				}
			}
			else
			{
				// Expanded unconnected end ports are handled by merging property sources in
				// FillFlowMap and must never reach this point.
				if (inputPort is VariantEndPort && ((VariantEndPort)inputPort).IsExpanded)
				{
					throw new MetadataAnalysisException("Expanded end port (not connected) not alowed here");
				}
				if (inputPort is FilterInstanceInput && ((FilterInstanceInput)inputPort).IsExpanded)
				{
					FilterInstanceInput filterInput = (FilterInstanceInput)inputPort;
					// An expanded filter input borrows the source of the first port that its
					// container reports for it.
					GarmetraTypedInput notExpandedInput = filterInput.ParentContainer.ExpandedPorts(filterInput).First();
					MetadataSource metadataSource = FindMetadataSourceForInput(notExpandedInput, this);
					if (metadataSource != null)
					{
						AddMetadataSource(inputPort, metadataSource);
					}
				}
				else if (inputPort.IsValid && inputPort is GarmetraTypedInput && inputPort.DataType.IsArrayOrAutoConvertableToArray(inputPort.ParentProgram.ConversionsProvider))
				{
					// A nil default gives no size, which becomes a NilArrayMetadataSource.
					int? arraySize = ((GarmetraTypedInput)inputPort).DefaultData.GetArraySize(inputPort.ParentProgram);
					AddMetadataSource(inputPort, CreateSourceForNilableArray(arraySize));
				}
			}
		}

		/// <summary>
		/// A known size, such as 4, gives FixedSizeArrayMetadataSource(4); a null size means a nil
		/// array.
		/// </summary>
		private static SinglePortMetadataSource CreateSourceForNilableArray(int? arraySize)
		{
			if (!arraySize.HasValue)
			{
				return new NilArrayMetadataSource();
			}
			else
			{
				return new FixedSizeArrayMetadataSource(arraySize.Value);
			}
		}

		/// <summary>
		/// Outputs without a determinable source are left out of the map.
		/// </summary>
		private void ProceedOutputPort(FilterInstanceOutput outputPort)
		{
			MetadataSource metadataSource = FindMetadataSourceForOutput(outputPort, this);
			if (metadataSource != null)
			{
				AddMetadataSource(outputPort, metadataSource);
			}
		}

		/// <summary>
		/// A default source input, when present, is preferred. Otherwise the register's non-nil
		/// default data supplies a fixed size.
		/// </summary>
		private void InitRegisterStartPortMetadataSource(RegisterVariantStartPort registerVariantStartPort)
		{
			MetadataSource registerMetadataSource = null;
			if (registerVariantStartPort.DefaultSourceInputVariant != null)
			{
				registerMetadataSource = new ElementaryMetadataSource(registerVariantStartPort.DefaultSourceInputVariant);
			}
			else
			{
				Data registerData = registerVariantStartPort.Register.DefaultData;
				if (!registerData.IsNil)
				{
					int? arraySize = registerData.GetArraySize(registerVariantStartPort.ParentProgram);
					// With a nullable comparison, a null size compares false here, so no source is
					// made for it.
					if (arraySize >= 0)
					{
						registerMetadataSource = new FixedSizeArrayMetadataSource((int)arraySize);
					}
				}
			}

			if (registerMetadataSource != null)
			{
				// The source is wrapped so that a register loop can later detach it. The same
				// wrapper is stored for the start port and for every port property of its
				// register.
				registerMetadataSource = new PrevPortMetadataSource(registerVariantStartPort, registerMetadataSource);
				AddMetadataSource(registerVariantStartPort, registerMetadataSource);
				foreach (MacrofilterStartPortProperty macrofilterStartPortProperty in registerVariantStartPort.Register.PortProperties)
				{
					VariantStartPort variantStartPort = macrofilterStartPortProperty.Port;
					AddMetadataSource(variantStartPort, registerMetadataSource);
				}
			}
		}

		/// <summary>
		/// Znajduje zestawy portów odwołujących się do tego makrofiltra synchronizowanych razem ze sobą przez wyjścia tego makrofiltra.
		/// </summary>
		/// <returns></returns>
		private IList<SingleFilterSynchroRepoPortsSet> FindCorrespondingPortsSetsForMacroOutputs()
		{
			// Groups macro outputs by the single port their source points to. Outputs sharing that
			// port are treated as synchronized.
			Dictionary<Port, List<MacrofilterVariantOutput>> macroOutputsSynchronizingSinglePorts = new Dictionary<Port, List<MacrofilterVariantOutput>>();
			foreach (KeyValuePair<Port, MetadataSource> metadataSourcePair in metadataSources)
			{
				Port port = metadataSourcePair.Key;
				if (port is MacrofilterVariantOutput)
				{
					MetadataSource metadataSource = metadataSourcePair.Value;
					// Parallel, fixed-size and parallel-merging sources name no single originating
					// port, so they are skipped.
					if (!(metadataSource is ParallelMetadataSource) && !(metadataSource is FixedSizeArrayMetadataSource) && !(metadataSource is ParallelMergingMetadataSource))
					{
						if (!metadataSource.IsAmbiguous)
						{
							Port associatedPort = metadataSource.Port;
							if (port.DataType.IsArrayQuasiArrayOrAutoConvertableToArray(port.ParentProgram.ConversionsProvider))
							{
								List<MacrofilterVariantOutput> macrofilterOutputs;
								if (!macroOutputsSynchronizingSinglePorts.TryGetValue(associatedPort, out macrofilterOutputs))
								{
									macrofilterOutputs = new List<MacrofilterVariantOutput>();
									macroOutputsSynchronizingSinglePorts.Add(associatedPort, macrofilterOutputs);
								}
								macrofilterOutputs.Add((MacrofilterVariantOutput) port);
							}
						}
						else
						{
							// An ambiguous source is taken to be a MergingMetadataSource, and each
							// of its non-fixed-size components registers the output under its own
							// port.
							foreach (MetadataSource innerSource in ((MergingMetadataSource) metadataSource).Components)
							{
								List<MacrofilterVariantOutput> macrofilterOutputs;
								Port associatedPort = innerSource.Port;
								if (port.DataType.IsArrayQuasiArrayOrAutoConvertableToArray(port.ParentProgram.ConversionsProvider) &&
									!(innerSource is FixedSizeArrayMetadataSource))
								{
									if (!macroOutputsSynchronizingSinglePorts.TryGetValue(associatedPort, out macrofilterOutputs))
									{
										macrofilterOutputs = new List<MacrofilterVariantOutput>();
										macroOutputsSynchronizingSinglePorts.Add(associatedPort, macrofilterOutputs);
									}
									macrofilterOutputs.Add((MacrofilterVariantOutput) port);
								}
							}
						}
					}
				}
			}
			List<SingleFilterSynchroRepoPortsSet> portsSets = new List<SingleFilterSynchroRepoPortsSet>();
			foreach (var pair in macroOutputsSynchronizingSinglePorts)
			{
				// Outputs are mapped to their InputType repo ports, with duplicates removed.
				List<IRepoPort> ports = pair.Value.Select(outp => outp.InputType).Distinct().ToList<IRepoPort>();
				if (pair.Key is MacrofilterVariantInput)
				{
					ports.Add(((MacrofilterVariantInput) pair.Key).Parent);
				}
				if (ports.Count > 1)
				{
					portsSets.Add(new SingleFilterSynchroRepoPortsSet(ports.ToArray(), macrofilterVariant.ParentMacro));
				}
			}
			return portsSets;
		}

		/// <summary>
		/// Znajduje zestawy portów odwołujących się do tego makrofiltra synchronizowanych razem ze sobą przez wejścia 
		/// tego makrofiltra.
		/// </summary>
		/// <returns></returns>
		private IList<SingleFilterSynchroRepoPortsSet> FindCorrespondingPortsSetsForMacroInputs()
		{
			// Collects, grouped by the container that owns them, every typed input whose source
			// leads back to an input of the parent macro.
			Dictionary<IGarmetraInputsContainer, List<GarmetraTypedInput>> macroInputsSynchronizingMultpleInputs = new Dictionary<IGarmetraInputsContainer, List<GarmetraTypedInput>>();
			foreach (var metadataSourcePair in metadataSources)
			{
				if (metadataSourcePair.Value.HasSourceInMacrofilterVariantInput(macrofilterVariant.ParentMacro) && metadataSourcePair.Key is GarmetraTypedInput)
				{
					var input = (GarmetraTypedInput) metadataSourcePair.Key;
					List<GarmetraTypedInput> inputs;
					if (!macroInputsSynchronizingMultpleInputs.TryGetValue(input.ParentContainer, out inputs))
					{
						inputs = new List<GarmetraTypedInput>();
						macroInputsSynchronizingMultpleInputs.Add(input.ParentContainer, inputs);
					}
					inputs.Add(input);
				}
			}

			List<SingleFilterSynchroRepoPortsSet> portsSets = new List<SingleFilterSynchroRepoPortsSet>();
			foreach (var inputPair in macroInputsSynchronizingMultpleInputs)
			{
				IGarmetraInputsContainer parent = inputPair.Key;
				List<GarmetraTypedInput> inputs = inputPair.Value;
                
				// Keeps inputs that the provider reports as synchronized inside their filter
				// instance. It maps each one to the start port named by its source, keeping only
				// array-like start ports. The indexer is safe because every input here came from
				// the map's keys.
				List<VariantStartPort> startPorts = inputs.FindAll(inp => metadataInformationProvider.IsInputSynchronizedInFilterInstance(inp))
					.Select(inp => (metadataSources[inp].Port as VariantStartPort))
					.OfType<VariantStartPort>()
					.Where(inp => inp.DataType.IsArrayQuasiArrayOrAutoConvertableToArray(inp.ParentProgram.ConversionsProvider))
					.Distinct()
					.ToList();
				// Two or more distinct start ports feeding synchronized inputs of one container
				// make their parents a set.
				if (startPorts.Count > 1)
				{
					IRepoPort[] ports = startPorts.Select(varInp => varInp.Parent).Distinct().ToArray<IRepoPort>();
					portsSets.Add(new SingleFilterSynchroRepoPortsSet(ports, macrofilterVariant.ParentMacro));
				}
				// For a nested filter instance, the provider's own synchronized sets are narrowed
				// to the inputs collected here.
				if (parent != macrofilterVariant && parent is FilterInstance)
				{
					IList<SingleFilterSynchroRepoPortsSet> filterInstancePortsSets = metadataInformationProvider.GetSynchonizedPortsSets((FilterInstance) parent, false).GetPortsSetsOfGivenInputs(inputs, macrofilterVariant.ParentMacro, this);
					portsSets.AddRange(filterInstancePortsSets);
				}
			}
			return portsSets;
		}

		private IList<PortsSet> RecreateGroupedPorts(MacrofilterInstance macrofilterInstance)
		{
			// The resolver is taken from a per-program cache, keyed by the program of the
			// instance's macrofilter class.
			var resolver = ArraysSynchronizationResolverCache.GetArraysSynchronizationResolver(macrofilterInstance.MacrofilterClass.ParentProgram);
			PortsGrouping portsGrouping = new PortsGrouping(macrofilterVariant, resolver);
			return portsGrouping.GroupPorts(macrofilterInstance);
		}

		#endregion

		#region Inner types

		/// <summary>
		/// Finds array size for given port.
		/// </summary>
		/// <param name="inputPort">The input port.</param>
		/// <param name="metadataSourceLibrary">The library which can be used to find source port for port.</param>
		/// <returns><see cref="MetadataSource"/> for port.</returns>
		public MetadataSource FindMetadataSourceForInput(InputPort inputPort, IMetadataSourceLibrary metadataSourceLibrary)
		{
			// A null port throws. A port that is unconnected, or whose connection mode is invalid,
			// gives null, as does one that is neither array-like nor numeric.
			if(inputPort == null)
			{
				throw new ArgumentNullException("inputPort");
			}
			MetadataSource metadataSource = null;
			if (inputPort.IsConnected)
			{
				if (inputPort.ConnectionMode.IsValid)
				{
					var typeConvProvider = inputPort.ParentProgram.ConversionsProvider;
					// A port counts as an array port when its connection mode is any kind of
					// array, even if its declared type is not.
					bool isArrayPort = inputPort.ConnectionMode.IsAnyArray || inputPort.DataType.IsArrayQuasiArrayOrAutoConvertableToArray(typeConvProvider);
					bool isNumberPort = inputPort.DataType.IsAnyNumericType();
					if (isArrayPort || isNumberPort)
					{
						if (!inputPort.ConnectionMode.IsSingleton)
						{
							var port = inputPort.Connection.SourcePort;
							if (port.IsValid)
							{
								// A virtual filter output is replaced by the real output of the
								// same filter named by its virtual repo base. If that output is
								// missing, this throws.
								if (port is FilterInstanceOutput && ((FilterInstanceOutput)port).IsVirtual)
								{
                                    var virtualOutputType = ((FilterInstanceOutput)port).OutputType as FilterInstanceVirtualRepoOutput;
                                    if (virtualOutputType != null)
									{
                                        port = ((FilterInstanceOutput)port).ParentFilter.FindOutput(virtualOutputType.BaseRepo.Name);
										if (port == null)
										{
											throw new Exception("Parent of virtual output not found");
										}
									}
								}
								// A start port property whose base port is in array mode is
								// replaced by that base port, so the lookup uses the port the
								// array actually enters through.
								if(port is MacrofilterVariantStartPortProperty && (((MacrofilterVariantStartPortProperty)port).BasePort.IsArrayPortOrPortInArrayMode()))
								{
									port = ((MacrofilterVariantStartPortProperty) port).BasePort;
								}
								
								metadataSource = metadataSourceLibrary.GetMetadataSource(port);
								if(metadataSource == null)
								{
									// A global parameter missing from the map gives a size from
									// its default data, but only for array ports of array type
									// with non-null default data. Temporary global parameters go
									// to the final fallback instead.
									if(port is GlobalParameterPort && !(port is TempGlobalParameterPort))
									{
										if (isArrayPort)
										{
											var gp = port as GlobalParameterPort;
											if (gp.DataType.IsArrayOrAutoConvertableToArray(typeConvProvider))
											{
												Data gpDefaultData = gp.DefaultData;
												if(gpDefaultData != null)
												{
													metadataSource = CreateSourceForNilableArray(gpDefaultData.GetArraySize(gp.ParentProgram));
												}
											}
										}
									}
									else if(port is MacrofilterVariantStartPortProperty)
									{
										if(((MacrofilterVariantStartPortProperty)port).BasePort.IsArrayPortOrPortInArrayMode())
										{
											metadataSource = new ElementaryMetadataSource(((MacrofilterVariantStartPortProperty) port).BasePort);
										}
										else
										{
											metadataSource = new ElementaryMetadataSource(port);
										}
									}
									else
									{
										// Any other unresolved port becomes its own elementary
										// origin.
										metadataSource = new ElementaryMetadataSource(port);
									}
								}
							}
						}
						else
						{
							// A singleton connection contributes exactly one element, which is
							// recorded as a fixed size of 1.
							metadataSource = new FixedSizeArrayMetadataSource(1);
						}
					}
				}
			}
			return metadataSource;
		}

		/// <summary>
		/// Finds metadata source for given filter instance output.
		/// </summary>
		/// <param name="outputPort">The filter instance output.</param>
		/// <param name="metadataSourceLibrary">The library which can be used to find source port for port.</param>
		/// <returns>Metadata source for port or null.</returns>
		public MetadataSource FindMetadataSourceForOutput(FilterInstanceOutput outputPort, IMetadataSourceLibrary metadataSourceLibrary)
		{
		    // This local list shadows the metadataSources field, which keeps the per-port map.
		    IList<MetadataSource> metadataSources = new List<MetadataSource>();
			FilterInstance filterInstance = outputPort.ParentFilter;

		    // An instance run in array mode takes its size from its array-mode inputs, whatever
		    // the output type is.
		    if (filterInstance.InstanceMode.IsValid && filterInstance.InstanceMode.IsAnyArray)
		    {
		        metadataSources = GetMetadataSourcesOfArrayModeFilterInstance(metadataSourceLibrary, filterInstance);
            }
			
			else
			{
                bool isArrayPort = outputPort.DataType.IsArrayQuasiArrayOrAutoConvertableToArray(outputPort.ParentProgram.ConversionsProvider);
                bool isNumberPort = outputPort.DataType.IsAnyNumericType();
                if (isArrayPort || isNumberPort)
                {
                    metadataSources = GetMetadataSourceForArrayOrAnyNumericOutput(outputPort, metadataSourceLibrary);

                    if (metadataSources.Count == 0)
                    {
                        // When instance sync info yields nothing, parallel port sets of a native
                        // filter are tried. A non-null result is returned at once, without
                        // deduplication or merging.
                        MetadataSource parallelMetadataSource = TryToFindParallelMetadataSource(filterInstance, outputPort, metadataSourceLibrary);
                        if (parallelMetadataSource != null)
                            return parallelMetadataSource;
                    }
                }
			}

		    // Duplicates are removed first. For example, two inputs sharing one source leave a
		    // single source that is returned directly, while two different sources produce a
		    // MergingMetadataSource for this output.
		    if (metadataSources.Count > 1)
		        metadataSources = metadataSources.Distinct().ToList();

		    if (metadataSources.Count == 1)
		        return metadataSources[0];

		    if (metadataSources.Count > 1)
		        return new MergingMetadataSource(metadataSources.ToList(), outputPort);

            // With no source found, a nested macrofilter output asks the provider. A native array
            // output falls back to its cumulative arrays declaration.
            if (filterInstance.FilterType.FilterKind == FilterKind.MacroFilter)
			{
				MetadataSource metadataSource = metadataInformationProvider.FindPortArraySource(outputPort, null);
                //parralelsourcer może wprowadzać do przepływu nieprawdziwe źródła dla tablic wygenerowanych w tym filtrze (już synchornizowanych)
                //z tych powodów sprawdzam tutaj, czy to nie jest parallel sourcer - nie wieże, by jego obecność oznaczała prawde
                //może być to struktura zwracana w przypadku nieistniejącego źródła
                if (metadataSource != null && !(metadataSource is FixedSizeArrayMetadataSource && !(metadataSource.Port is FakeMetadataSourcePort)) && !(metadataSource is ParallelMetadataSource))
				{
					return metadataSource;
				}
			}
			else if (filterInstance.FilterType.FilterKind == FilterKind.NativeFilter && outputPort.DataType.IsArray)
			{
                return GetCumulativeDataSource(outputPort, metadataSourceLibrary);
			}
			return null;
		}

	    /// <summary>
	    /// The guard repeats the caller's check, so the method cannot be used for a non-array-mode
	    /// instance.
	    /// </summary>
	    private static IList<MetadataSource> GetMetadataSourcesOfArrayModeFilterInstance(IMetadataSourceLibrary metadataSourceLibrary, FilterInstance filterInstance)
	    {
	        if (!filterInstance.InstanceMode.IsValid || !filterInstance.InstanceMode.IsAnyArray)
	        {
	            throw new ArgumentException("Filter instance should be executed in array mode.", "filterInstance");
	        }

	        var metadataSources = new List<MetadataSource>();
	        foreach (var anyArrayModeInput in filterInstance.Inputs.Where(inp => inp.ConnectionMode.IsValid && inp.ConnectionMode.IsAnyArray).ToArray())
	        {
	            // An array-mode input not yet in the library becomes its own elementary origin. An
	            // instance with no array-mode inputs gives an empty list.
	            MetadataSource metadataSource = metadataSourceLibrary.GetMetadataSource(anyArrayModeInput) ?? new
	                ElementaryMetadataSource(
	                    anyArrayModeInput);
	            metadataSources.Add(metadataSource);
	        }

	        return metadataSources;
	    }

	    private MetadataSource GetCumulativeDataSource(FilterInstanceOutput outputPort, IMetadataSourceLibrary metadataSourceLibrary)
	    {
	        // The cast relies on the caller having checked for FilterKind.NativeFilter.
	        var filterType = (NativeFilterRepoItem) outputPort.ParentFilter.FilterType;
	        if (filterType.CumulativeArraysPortSets.Count == 0)
	            return null;

	        // No declared set means no source. More than one set is rejected with
	        // NotSupportedException, and exactly one set decides the source for this output.
	        if (filterType.CumulativeArraysPortSets.Count > 1)
	            throw new NotSupportedException("Only a single Cumulative Arrays Port Set is supported.");

	        return filterType.CumulativeArraysPortSets.Single().GetMetadataSource(outputPort);
	    }
        
	    private IList<MetadataSource> GetMetadataSourceForArrayOrAnyNumericOutput(FilterInstanceOutput outputPort, IMetadataSourceLibrary metadataSourceLibrary)
        {
            var metadataSources = new List<MetadataSource>();

            // The provider builds array-sync info for the parent filter instance, and that info
            // produces the output's candidate sources.
            IList<MetadataSource> filterInstanceArraySyncs = metadataInformationProvider.CreateFilterInstanceArraySyncInfo(outputPort.ParentFilter, false).CreateMetadataSourcesForFilterOutput(outputPort, metadataSourceLibrary).ToList();
            metadataSources.AddRange(filterInstanceArraySyncs);

            // A native filter whose output has a constant size set by a size input is used only
            // when sync info found nothing.
            if (metadataSources.Count == 0)
            {
                var nativeFilterInstance = outputPort.ParentFilter.FilterType as NativeFilterRepoItem;
                if (nativeFilterInstance != null)
                {
                    MetadataSource constTablePortMetadataSource = GetConstSynchroMetadataSource(outputPort, metadataSourceLibrary, nativeFilterInstance);
                    if (constTablePortMetadataSource != null)
                    {
                        metadataSources.Add(constTablePortMetadataSource);
                    }
                }
            }

            return metadataSources;
        }

        private static MetadataSource GetConstSynchroMetadataSource(FilterInstanceOutput outputPort, IMetadataSourceLibrary metadataSourceLibrary, NativeFilterRepoItem nativeFilterInstance)
        {
            // The constant-size declaration for this output is matched through its repo output
            // type.
            ArrayOutputWithConstSizedArray arraySize = nativeFilterInstance.ConstSizedArrayOutputs.FirstOrDefault(outp => outp.Output == outputPort.OutputType);
            if (arraySize != null)
            {
                FilterInstanceInput sizeInput = outputPort.ParentFilter.FindInput(arraySize.ArraySizeProvider.Name);
                if (sizeInput.IsConnected)
                {
                    OutputPort sizePort = sizeInput.Connection.SourcePort;
                    // The size port is normalized the same way as in FindMetadataSourceForInput. A
                    // start port property gives way to its base port, and a virtual output to its
                    // parent output.
                    if (sizePort is MacrofilterVariantStartPortProperty)
                    {
                        sizePort = ((MacrofilterVariantStartPortProperty)sizePort).BasePort;
                    }
                    if(sizePort is FilterInstanceOutput)
                    {
                        var filterInstanceOutput = sizePort as FilterInstanceOutput;
                        if (filterInstanceOutput.IsVirtual)
                        {
                            sizePort = filterInstanceOutput.GetParentOutputOfVirtualOutput();
                        }
                    }
                    MetadataSource metadataSource = metadataSourceLibrary.GetMetadataSource(sizePort);
                    if (metadataSource == null)
                    {
                        // A scalar size port, such as an integer produced upstream, fixes the size
                        // from that port's value. An array-like size port instead shares its
                        // array's origin.
                        if (!sizePort.DataType.IsArrayQuasiArrayOrAutoConvertableToArray(outputPort.ParentProgram.ConversionsProvider))
                        {
                            metadataSource = new FixedSizeArrayMetadataSource(sizePort);
                        }
                        else
                        {
                            metadataSource = new ElementaryMetadataSource(sizePort);
                        }
                    }
                    return metadataSource;
                }
                else
                {
                    // With the size input unconnected, only an Integer default is used. For
                    // example, a default of 5 gives FixedSizeArrayMetadataSource(5); other types
                    // give null.
                    if (sizeInput.DataType.GetTypeName() == "Integer")
                    {
                        return new FixedSizeArrayMetadataSource(sizeInput.DefaultData.asInt().Value);
                    }
                }
            }

            return null;
        }

        private MetadataSource TryToFindParallelMetadataSource(FilterInstance filterInstance, FilterInstanceOutput filterOutput, IMetadataSourceLibrary metadataSourceLibrary)
        {
            if (filterInstance.FilterType is NativeFilterRepoItem)
            {
                var nativeFilterInstance = (NativeFilterRepoItem) filterInstance.FilterType;

                // Collects every parallel set of the native filter that contains this output's
                // repo type.
                var set = nativeFilterInstance.ParallelSynchronizedArraysPortSets.Where(portsSet => portsSet.Ports.Contains(filterOutput.OutputType)).ToList();
                if (set.Count > 0)
                {
                    // With one matching set, its result is returned as is, even when it is null.
                    if (set.Count == 1)
                    {
                        return set[0].CreateParallelSource(filterOutput, metadataSourceLibrary);
                    }
                    if (set.Count > 1)
                    {
                        List<ParallelMetadataSource> parallelSources = new List<ParallelMetadataSource>();
                        foreach (var portsSet in set)
                        {
                            ParallelMetadataSource pms = portsSet.CreateParallelSource(filterOutput, metadataSourceLibrary);
                            if (pms != null)
                                parallelSources.Add(pms);
                        }
                        // With several matching sets, null results are dropped and duplicates
                        // removed. Two or more distinct sources are merged, and exactly one is
                        // unwrapped to its original source.
                        parallelSources = parallelSources.Distinct().ToList();
                        MetadataSource resultSource;
                        if (parallelSources.Count >= 2)
                        {
                            resultSource = new ParallelMergingMetadataSource(parallelSources, filterOutput);
                        }
                        else if (parallelSources.Count == 1)
                        {
                            resultSource = parallelSources[0].OriginalMetadataSource;
                        }
                        else
                        {
                            // Several matching sets that all produced no source raise an analysis
                            // error.
                            throw new MetadataAnalysisException(new ApplicationException("No parallel sources found."));
                        }
                        return resultSource;
                    }
                }
                // Reached when no matching set exists. The filter's synchronized input set, if
                // declared, then decides the source.
                if (nativeFilterInstance.ParallelSynchroInputsSet != null)
                {
                    return nativeFilterInstance.ParallelSynchroInputsSet.CreateParallelSource(filterOutput, metadataSourceLibrary);
                }
            }

            return null;
        }


        #endregion

    }
}
