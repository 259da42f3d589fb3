/*
 * Searches a program model by text and collects the matching elements as ModelElementHost results.
 * Search splits the phrase into one keyword and key:value parameters, gathers candidates of many
 * kinds from the model (filter instances, macrofilters, variants, ports, queues, global
 * parameters, user types, registers, labelled data sources, global-parameter connections), narrows
 * each by the keyword through IsMatched, wraps them, and finally keeps only the results that pass
 * every parameter's rule. IsMatched and CheckRules read the searchParameters and extraParams
 * fields, which Search sets before any filtering runs. MatchedKeys and SearchResults are cleared
 * and refilled on each call.
 */
using WelreVio.Program;
using WelreVio.Repository;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Globalization;

namespace WelreVio.SearchEngine
{
	internal class SearchTool : ISearchTool
	{
		/// <summary>
		/// Built once in the constructor; CheckRules picks a rule by matching its Name to a
		/// parameter key such as "parent" or "in".
		/// </summary>
		private readonly IEnumerable<BaseRule> allRules;
		/// <summary>
		/// Replaced on every Search call; IsMatched reads it while the deferred Where queries are
		/// enumerated.
		/// </summary>
		private SearchParameters searchParameters;
		/// <summary>
		/// Filled by ReadParameters; a key given twice yields two entries, and each entry is
		/// checked on its own.
		/// </summary>
		private IList<KeyValuePair<string, string>> extraParams;

		/// <summary>
		/// Holds the keyword and, in regex mode, each distinct substring the pattern matched in any
		/// candidate name.
		/// </summary>
		public IList<string> MatchedKeys { get; private set; }
		/// <summary>
		/// Search swaps in a new list when parameters are present, so a reference taken before the
		/// call may not show the filtered results.
		/// </summary>
		public List<ModelElementHost> SearchResults { get; private set; }

		public SearchTool()
		{
			allRules = RulesFactory.CreateRules();
			MatchedKeys = new List<string> { };
			SearchResults = new List<ModelElementHost>();
		}

		/// <summary>
		/// Regex mode wins over whole-name mode, which wins over substring mode. Example: input
		/// "cam", name "Camera": regex (built without options) fails, whole-name fails, substring
		/// without MatchCase compares "CAMERA" to "CAM" and succeeds.
		/// </summary>
		private bool IsMatched(string input, string toCompare)
		{
			if (searchParameters.UseRegex)
			{
				// A new Regex is built for each comparison; MatchCase has no effect in this
				// branch.
				var expression = new Regex(input);
				if (expression.IsMatch(toCompare))
				{
					var matches = expression.Matches(toCompare);
					// Records the actual matched texts, e.g. pattern "Cam.*" on "Camera1" adds
					// "Camera1" once.
					foreach (var match in matches)
					{
						if (!MatchedKeys.Contains(match.ToString()))
							MatchedKeys.Add(match.ToString());
					}
				}
				return expression.IsMatch(toCompare);
			}
			else if (searchParameters.MatchWholeNames)
			{
				// Exact comparison of the whole name, culture-invariant, ignoring case unless
				// MatchCase is set.
				return input.Equals(toCompare, searchParameters.MatchCase ? StringComparison.InvariantCulture : StringComparison.InvariantCultureIgnoreCase);
			}
			else
				return searchParameters.MatchCase ? toCompare.Contains(input) : toCompare.ToUpper(CultureInfo.InvariantCulture).Contains(input.ToUpper(CultureInfo.InvariantCulture));		
		}

		/// <summary>
		/// Tries the pattern against an empty string; Regex throws ArgumentException for a
		/// malformed pattern, which maps to false.
		/// </summary>
		private bool IsValidRegex(string expression)
		{
			try { Regex.IsMatch("", expression); }
			catch (ArgumentException) { return false; }
			return true;
		}

		/// <summary>
		/// Returns the first non-empty token without a colon, e.g. "Blur parent:Main" gives "Blur";
		/// returns null when every token has a colon. Later plain tokens are ignored.
		/// </summary>
		private string ExtractKeyWord(string phraseLine)
		{
			return phraseLine.Split(' ').FirstOrDefault(phrase => !phrase.Contains(":") && phrase != string.Empty);
		}

		/// <summary>
		/// Each value is the token's text after the prefix length, e.g. "parent:Main" gives
		/// ("parent", "Main"); tokens with other prefixes add nothing.
		/// </summary>
		private void ReadParameters(string phrase)
		{
			// A fresh list per call keeps parameters from an earlier search from leaking into this
			// one.
			extraParams = new List<KeyValuePair<string, string>>();
			var parameterList = phrase.Split(' ');
			foreach (var param in parameterList)
			{
				if (param.Contains("parent:")) extraParams.Add(new KeyValuePair<string, string>("parent", param.Substring(7)));
				if (param.Contains("filterType:")) extraParams.Add(new KeyValuePair<string, string>("filterType", param.Substring(11)));
				if (param.Contains("in:")) extraParams.Add(new KeyValuePair<string, string>("in", param.Substring(3)));
				if (param.Contains("out:")) extraParams.Add(new KeyValuePair<string, string>("out", param.Substring(4)));
			}
		}

		/// <summary>
		/// An element passes only if every parameter's rule applies to it and its Check succeeds;
		/// with no parameters it always passes.
		/// </summary>
		private bool CheckRules(ModelElementHost instance, ProgramModel programModel)
		{
			foreach (var param in extraParams)
			{
				var rule = allRules.First(r => r.Name == param.Key);

				if (rule == null || !rule.RefersTo(instance) || !rule.Check(instance, param.Value, programModel))
					return false;
			}
			return true;
		}

		/// <summary>
		/// Order matters: store the options, clear old output, validate, parse, collect, filter by
		/// keyword, wrap, then apply rules.
		/// </summary>
		public void Search(string phraseLine, SearchParameters searchParameters, ProgramModel programModel)
		{
			// Stored first because IsMatched reads it.
			this.searchParameters = searchParameters;
			SearchResults.Clear();
			MatchedKeys.Clear();

			// A blank phrase, or an invalid pattern in regex mode, leaves both result lists empty.
			if (string.IsNullOrEmpty(phraseLine) || string.IsNullOrEmpty(phraseLine.Replace(" ", ""))
				|| (searchParameters.UseRegex && !IsValidRegex(phraseLine)))
				return;

			var keyWord = ExtractKeyWord(phraseLine);
			// The keyword is validated on its own, since a pattern valid as a whole phrase can
			// break once split at spaces.
			if (searchParameters.UseRegex && keyWord != null && !IsValidRegex(keyWord))
				return;
			ReadParameters(phraseLine);

			if (keyWord != null)
				MatchedKeys.Add(keyWord);

			// Reached when the phrase holds only colon tokens with unknown prefixes, e.g.
			// "size:5", so there is nothing to search for.
			if (!MatchedKeys.Any() && string.IsNullOrEmpty(keyWord) && !extraParams.Any())
				return;

			// Queue access blocks are kept apart here and matched by queue name at 131; elements
			// in locked modules are skipped.
			var filterInstances = programModel.AllInstances.Where(f => f.FilterType.FilterKind != FilterKind.QueueAccessBlock
																	&& !f.ParentModule.IsLocked);
			var macroInstances = programModel.AllInstances.Where(q => q.FilterType.FilterKind == FilterKind.QueueAccessBlock && !q.ParentModule.IsLocked);
			var macros = programModel.AllMacrofilters;
			var queues = programModel.AllQueues;
			var globalParams = programModel.AllGlobalParameters;
			var userTypes = programModel.AllUserTypes.OfType<ModuleUserType>();
			// Variants are taken from every macrofilter before keyword filtering, so a variant can
			// match even when its macrofilter does not.
			var variants = ExtractVariants(macros);
			var ports = ExtractPorts(programModel);
			var globalParamsConnections = ExtractGlobalParamsFisches(macros);
			var dataSources = ExtractDataConnectionSources(ports);
			var registers = ExtractRegisters(programModel);

			// With no keyword, every candidate becomes a result and only the rules narrow them.
			if (!string.IsNullOrEmpty(keyWord))
			{
				filterInstances = filterInstances.Where(f => IsMatched(keyWord, f.Name));
				macros = macros.Where(m => IsMatched(keyWord, m.Name));
				queues = queues.Where(q => IsMatched(keyWord, q.Name));
				globalParams = globalParams.Where(g => IsMatched(keyWord, g.Name));
				// A variant is dropped when a matched macrofilter shares its name, so that
				// macrofilter's result stands for it.
				variants = variants.Where(v => IsMatched(keyWord, v.Name) && !macros.Any(m => m.Name == v.Name)).ToList();
				ports = ports.Where(p => IsMatched(keyWord, p.Name)).ToList();
				// The cast relies on the FilterKind check at 112.
				macroInstances = macroInstances.Where(q => IsMatched(keyWord, (q.FilterType as QueueAccessRepoItem).QueueName)).ToList();
				userTypes = userTypes.Where(u => IsMatched(keyWord, u.Name));
				// A global-parameter connection is matched by its source port's name.
				globalParamsConnections = globalParamsConnections.Where(g => IsMatched(keyWord, g.Item1.SourcePort.Name)).ToList();
				dataSources = dataSources.Where(d => IsMatched(keyWord, d.DataSourceLabel)).ToList();
				registers = registers.Where(r => IsMatched(keyWord, r.CoreName)).ToList();
			}

			// Each element is hosted in its macrofilter's first instance, or in the ghost instance
			// when there is none.
			SearchResults.AddRange(filterInstances.Select(f => ModelElementHost.CreateFilterInstance(f, f.ParentMacro.FirstInstance() ?? f.ParentMacro.GhostInstance)));
			SearchResults.AddRange(macros.Select(x => ModelElementHost.CreateMacrofilter(x)));
			SearchResults.AddRange(variants.Select(x => ModelElementHost.CreateMacrofilterVariant(x, x.ParentMacro.FirstInstance() ?? x.ParentMacro.GhostInstance)));
			SearchResults.AddRange(ports.Select(x =>
			{
				// The out value from TryCreateFromPort is what is added for each port.
				ModelElementHost.TryCreateFromPort(x, x.ParentMacro.FirstInstance() ?? x.ParentMacro.GhostInstance, out var res);
				return res;
			}));
			SearchResults.AddRange(queues.Select(x => ModelElementHost.CreateQueue(x)));
			SearchResults.AddRange(globalParams.Select(x => ModelElementHost.CreateGlobalParameter(x)));
			SearchResults.AddRange(macroInstances.Select(x => ModelElementHost.CreateFilterInstance(x, x.ParentMacro.FirstInstance() ?? x.ParentMacro.GhostInstance)));
			SearchResults.AddRange(userTypes.Select(x => ModelElementHost.CreateUserType(x)));
			SearchResults.AddRange(globalParamsConnections.Select(x => ModelElementHost.CreateParameterPortal(x.Item1, x.Item2)));
			SearchResults.AddRange(registers.Select(x => ModelElementHost.CreateMacrofilterRegister(x)));
			// Data sources are split by concrete type, because each type reaches the port used for
			// the host differently.
			SearchResults.AddRange(dataSources.OfType<FilterInstanceOutput>().Select(x => ModelElementHost.CreateConnectionDataSource(x, x.ParentMacro.FirstInstance() ?? x.ParentMacro.GhostInstance)));
			SearchResults.AddRange(dataSources.OfType<MacrofilterInput>().Select(x => ModelElementHost.CreateConnectionDataSource(x.Port, x.ParentMacro.FirstInstance() ?? x.ParentMacro.GhostInstance)));
			SearchResults.AddRange(dataSources.OfType<MacrofilterRegister>().Select(x => ModelElementHost.CreateConnectionDataSource(x.StartPort.Port, x.ParentMacro.FirstInstance() ?? x.ParentMacro.GhostInstance)));
			SearchResults.AddRange(dataSources.OfType<MacrofilterStartPortProperty>().Select(x => ModelElementHost.CreateConnectionDataSource(x.Port, x.ParentMacro.FirstInstance() ?? x.ParentMacro.GhostInstance)));
			// Rules run last, on the wrapped hosts, because RefersTo and Check take a
			// ModelElementHost.
			if (extraParams.Any())
				SearchResults = SearchResults.FindAll(obj => CheckRules(obj, programModel));
		}

		/// <summary>
		/// Flattens the registers of every macrofilter in Macrofilters, with no lock check.
		/// </summary>
		private static IEnumerable<MacrofilterRegister> ExtractRegisters(ProgramModel programModel)
		{
			var registers = new List<MacrofilterRegister>();

			foreach (var macro in programModel.Macrofilters)
			{
				registers.AddRange(macro.Registers);
			}
			return registers;
		}

		/// <summary>
		/// Keeps labelled ports, and for variant inputs, register start ports and variant start
		/// properties adds their labelled owner instead.
		/// </summary>
		private static IEnumerable<ILabelablePort> ExtractDataConnectionSources(List<Port> ports)
		{
			var list = ports.OfType<ILabelablePort>().Where(p => p.HasLabel).ToList();
			list.AddRange(ports.OfType<MacrofilterVariantInput>().Where(p => p.Parent.HasLabel).Select(p => p.Parent));
			list.AddRange(ports.OfType<RegisterVariantStartPort>().Where(p => p.Register.HasLabel).Select(p => p.Register));
			list.AddRange(ports.OfType<MacrofilterVariantStartPortProperty>().Where(p => p.Parent.HasLabel).Select(p => p.Parent));

			return list;
		}

		private static List<MacrofilterVariant> ExtractVariants(IEnumerable<Macrofilter> macros)
		{
			var variants = new List<MacrofilterVariant>();

			foreach (var macro in macros)
				variants.AddRange(macro.Variants);
			return variants;
		}

		/// <summary>
		/// Collects ports from three sources: filter instance inputs and non-status outputs in
		/// unlocked modules, macrofilter inputs with their properties plus outputs of the first
		/// variant, and register start and end ports of browsable macrofilters.
		/// </summary>
		private static List<Port> ExtractPorts(ProgramModel programModel)
		{
			var ports = new List<Port>();

			foreach (var filter in programModel.AllInstances.Where(i => !i.ParentModule.IsLocked))
			{
				ports.AddRange(filter.Ports.Where(port => port is FilterInstanceInput || port is FilterInstanceOutput output && !output.IsStatusPort));
			}


			foreach (var macro in programModel.Macrofilters.Where(m => !m.ParentModule.IsLocked))
			{
				foreach (var input in macro.Inputs)
				{
					ports.Add(input.Port);
					ports.AddRange(MacrofilterInputsHelper.PortProperties(input).Select(property => property.Port));
				}

				var variant = macro.Variants.FirstOrDefault();

				// A macrofilter with no variants contributes its inputs only.
				if (variant == null)
					continue;
				foreach (var output in macro.Outputs)
				{
					ports.Add(output.GetVariantPort(variant));

					// Output properties are included only when the variant port is expanded.
					if (output.GetVariantPort(variant).IsExpanded && output.PortProperties.Any())
						ports.AddRange(output.PortProperties.Select(x => x.GetVariantPort(variant)));
				}
			}

			foreach (var register in ExtractRegisters(programModel).Where(r => r.ParentMacro.IsBrowsable))
			{
				if (register.StartPort != null)
				{
					ports.Add(register.StartPort.Port);
					ports.AddRange(MacrofilterInputsHelper.PortProperties(register).Select(p => p.Port));
				}
				if (register.EndPort != null)
				{
					// The end port is resolved for the parent macrofilter's first variant.
					ports.Add(register.EndPort.GetVariantPort(register.ParentMacro.Variants.FirstOrDefault()));
					if (register.EndPort.Variants.FirstOrDefault().IsExpanded && register.EndPort.Variants.FirstOrDefault().VariantProperties.Any())
						ports.AddRange(register.EndPort.Variants.FirstOrDefault().VariantProperties);
				}
			}
			return ports;
		}

		/// <summary>
		/// Pairs each connection fed by a global parameter with the instance of the macrofilter
		/// holding it, taken from initialization-section inputs and from connections whose source
		/// is a GlobalParameterPort.
		/// </summary>
		private static List<Tuple<Connection, MacrofilterInstance>> ExtractGlobalParamsFisches(IEnumerable<Macrofilter> macros)
		{
			var globalParamsConnections = new List<Tuple<Connection, MacrofilterInstance>>();

			foreach (var macro in macros)
			{
				// The initialization section counts only when it exists and IsInitialize is set.
				if (macro.SectionInitialization != null && macro.SectionInitialization.IsInitialize)
				{
					foreach (var instance in macro.SectionInitialization.Instances)
						foreach (var port in instance.Ports.Where(port => port.IsConnected && port is FilterInstanceInput && (port as FilterInstanceInput).Connection.SourcePort is GlobalParameterBase))
						{
							// A pair is skipped when one with the same source port and instance is
							// already listed.
							if (!globalParamsConnections.Any(t => t.Item1.SourcePort.Equals((port as FilterInstanceInput).Connection.SourcePort) && t.Item2.Equals(MacrofilterHelper.GetMacrofilterInstance(port.ParentMacro))))
							{
								globalParamsConnections.Add(new Tuple<Connection, MacrofilterInstance>((port as FilterInstanceInput).Connection, MacrofilterHelper.GetMacrofilterInstance(macro)));
							}
						}
				}
				foreach (var connection in macro.AllConnections.Where(con => con.SourcePort is GlobalParameterPort))
					if (!globalParamsConnections.Any(t => t.Item1.SourcePort.Equals(connection.SourcePort) && t.Item2 == MacrofilterHelper.GetMacrofilterInstance(connection.DestinationPort.ParentMacro)))
					{
						globalParamsConnections.Add(new Tuple<Connection, MacrofilterInstance>(connection, MacrofilterHelper.GetMacrofilterInstance(macro)));
					}
			}

			return globalParamsConnections;
		}
	}
}
