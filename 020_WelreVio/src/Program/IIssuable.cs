using System.Collections.Generic;

namespace  WelreVio.Program
{
	/// <summary>
	/// This interface declares an item, that could contain some problems list.
	/// </summary>
	public interface IIssuable
    {
        /// <summary>
        /// Checks if there are some issues in item.
        /// </summary>
        bool HasIssues();

        /// <summary>
        /// Checks if there are some issues in item of specified levels.
        /// </summary>
        bool HasIssues(ProgramProblemLevelCollection levels);

        /// <summary>
        /// Gets issues of item.
        /// </summary>
        IEnumerable<IProgramProblem> GetIssues();

        /// <summary>
        /// Gets issues with specified levels of item.
        /// </summary>
        IEnumerable<IProgramProblem> GetIssues(ProgramProblemLevelCollection levels);

        /// <summary>
        /// Is given issue ignored.
        /// </summary>
        bool IsIssueIgnored(IProgramProblem issue);
    }
}
