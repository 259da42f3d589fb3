/*
 * Reports, as an error on one filter instance, that two workers which can run in parallel both use
 * filters from the same thread-unsafe category. The workers and the category are kept so that
 * FindSibling can rebuild the problem in a cloned model. The workers and the filter are mapped to
 * their counterparts there, while the category string is reused unchanged.
 */
using WelreVio.Program;
using static ZENLEVIO.Common.Translator;

namespace WelreVio.Problems
{
	/// <summary>
	/// Instance of filter is from unsafe category and it is used in two workers that can by run in parallel.
	/// </summary>
	public class UnsafeFiltersCategoriesInTwoWorkers : FilterProblem
	{
		public Macrofilter Worker1 { get; private set; }
		public Macrofilter Worker2 { get; private set; }
		public string Category { get; private set; }
		public UnsafeFiltersCategoriesInTwoWorkers(Macrofilter worker1, Macrofilter worker2, string category, 
			FilterInstance filter) : base(filter, true, Tr("Workers {0} and {1} use filter {2} from thread-unsafe category '{3}'. Filters from this category cannot be executed in parallel.", worker1.Name, worker2.Name, filter.Name, category), 
			ProgramProblemLevel.Error, Tr("Two parallel workers cannot use filters form this same unsafe category, because it can lead to runtime errors."))
		{
			Worker1 = worker1;
			Worker2 = worker2;
			Category = category;
		}

		public override IProgramProblem FindSibling(ProgramModel clonedModel)
		{
			return new UnsafeFiltersCategoriesInTwoWorkers(Worker1.FindSibling(clonedModel), Worker2.FindSibling(clonedModel), Category, Filter.FindSibling(clonedModel));
		}

	}
}
