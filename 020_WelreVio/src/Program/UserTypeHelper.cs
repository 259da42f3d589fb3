/*
 * Counts, for every user type of a program, how many places refer to it. References come from
 * expression block ports, template type parameters, macrofilter inputs, outputs and registers,
 * global parameters, queues, and other user types that hold it directly as a field; each is
 * matched by its core data type. Private macrofilters, global parameters and queues in locked
 * modules are left out. The result lists the user types in the order of program.AllUserTypes, each
 * with its count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WelreVio.Expressions;
using WelreVio.ProgramAnalysis;
using ZENLEVIO.Common;


namespace WelreVio.Program
{
	public static class UserTypeHelper
	{
		public static List<Tuple<UserType, int>> ComputeUsages(ProgramModel program)
		{
			List<Tuple<UserType, PinDataType>> programUserTypes = program.AllUserTypes.Select(type => new Tuple<UserType, PinDataType>(type, new PinDataType(type.Name))).ToList();

			// With no user types nothing can match, so all the scans are skipped.
			if (programUserTypes.Count == 0)
			{
				return new List<Tuple<UserType, int>>();
			}

			Dictionary<PinDataType, List<object>> typesDict = programUserTypes.Select(ut => ut.Item2).ToDictionary(k => k, v => new List<object>());
			HashSet<PinDataType> normalTypes = new HashSet<PinDataType>();


			// Types found not to be user types are remembered in normalTypes, so later references
			// of those types skip the search over programUserTypes. Each reference to a user type
			// is appended, so the count is the number of references, not of distinct referrers.
			void AddUsageToListOrToNormalTypes(PinDataType type, object reference)
			{
				if (normalTypes.Contains(type))
				{
					return;
				}

				if (!programUserTypes.Any(ut => ut.Item2 == type))
				{
					normalTypes.Add(type);
				}
				else
				{
					typesDict[type].Add(reference);
				}
			}


			//compute user types usages - we are checking all the generic types - user types aren't generics as generics contain the user type inside of a solid type
			foreach (Macrofilter macro in program.AllMacrofilters)
			{
				if (macro.ParentModule.IsLocked && macro.Access == Repository.MacroAccess.Private)
				{
					continue;
				}

				foreach (FilterInstance instance in MacrofilterHelper.EnumerateInstances(macro, false, null))
				{
					if (instance.FilterType is ExpressionRepoItem expr)
					{
						foreach (ExpressionInput expressionInput in expr.Inputs)
						{
							PinDataType pinDataType = expressionInput.Type.GetCoreType();
							AddUsageToListOrToNormalTypes(pinDataType, expressionInput);
						}

						foreach (ExpressionOutput outputPort in expr.Outputs)
						{
							PinDataType pinDataType = outputPort.Type.GetCoreType();
							AddUsageToListOrToNormalTypes(pinDataType, outputPort);
						}
					}
					else if (instance.FilterType.IsTemplate)
					{
						PinDataType pinDataType = instance.TypeParam.GetCoreType();
						AddUsageToListOrToNormalTypes(pinDataType, instance);
					}
				}
			}


			//check all inputs, outputs and registers in macrofilters
			foreach (Macrofilter macro in program.AllMacrofilters)
			{
				if (macro.ParentModule.IsLocked && macro.Access == Repository.MacroAccess.Private)
				{
					continue;
				}

				foreach (MacrofilterInput mfilterInput in macro.Inputs)
				{
					PinDataType pinDataType = mfilterInput.DataType.GetCoreType();
					AddUsageToListOrToNormalTypes(pinDataType, mfilterInput);
				}

				foreach (MacrofilterOutput mfilterOutput in macro.Outputs)
				{
					PinDataType pinDataType = mfilterOutput.DataType.GetCoreType();
					AddUsageToListOrToNormalTypes(pinDataType, mfilterOutput);
				}

				foreach (MacrofilterRegister mfilterRegister in macro.Registers)
				{
					PinDataType pinDataType = mfilterRegister.DataType.GetCoreType();
					AddUsageToListOrToNormalTypes(pinDataType, mfilterRegister);
				}
			}


			//check whether user types are nested to each other - get all fields and compare cores of theirs data types
			foreach (var nestedType in programUserTypes)
			{
				foreach (var outerType in programUserTypes)
				{
					// Direct nesting only, since recursive is false: if A has a field of type B
					// and B has one of type C, C gets a usage from B but not from A, and no type
					// counts itself.
					if (!ReferenceEquals(outerType, nestedType) && outerType.Item1.Contains(nestedType.Item1, false))
					{
						typesDict[nestedType.Item2].Add(outerType);
					}
				}
			}


			//GPs and queues
			foreach (GlobalParameterPort globalPort in program.AllGlobalParameters)
			{
				if (globalPort.ParentModule != null && globalPort.ParentModule.IsLocked && globalPort.Access == GlobalParameterAccess.Private)
				{
					continue;
				}

				PinDataType pinDataType = globalPort.DataType.GetCoreType();
				AddUsageToListOrToNormalTypes(pinDataType, globalPort);
			}

			foreach (QueuePort queuePort in program.AllQueues)
			{
				if (queuePort.ParentModule != null && queuePort.ParentModule.IsLocked && queuePort.Access == GlobalParameterAccess.Private)
				{
					continue;
				}

				PinDataType pinDataType = queuePort.DataType.GetCoreType();
				AddUsageToListOrToNormalTypes(pinDataType, queuePort);
			}

			return programUserTypes.Select(ut => Tuple.Create(ut.Item1, typesDict[ut.Item2].Count)).ToList();
		}
	}
}
