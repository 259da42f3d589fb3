using System;
using System.Collections.Generic;
using System.Linq;

namespace WelreVio.Program
{
    /// <summary>
    /// Ignoring works per concrete issue type, not per issue object: ignoring one problem hides
    /// every problem of the same runtime type for this owner.
    /// </summary>
    public class IgnorableIssuesManager<T> where T : IDescribedItem
    {
        /// <summary>
        /// Owner of the issues manager.
        /// </summary>
        public T Parent { get; }

        /// <summary>
        /// True if there are no ignored issues, false otherwise.
        /// </summary>
        public bool IsEmpty => issueTypes.Count == 0;

        /// <summary>
        /// Initializes a new instance of the <see cref="IgnorableIssuesManager{T}"/> class.
        /// </summary>
        /// <param name="parent">
        /// Owner of the issues manager.
        /// </param>
        public IgnorableIssuesManager(T parent)
        {
            Parent = parent;
        }

        // Registered issue types.
        private readonly HashSet<Type> issueTypes = new HashSet<Type>();

        /// <summary>
        /// Only concrete classes implementing IProgramProblem are accepted, so the set never holds
        /// interface or abstract types that no issue's runtime type could match.
        /// </summary>
        private bool IgnoreIssue(Type issueType)
        {
            if (issueType == null)
                throw new ArgumentNullException("issueType");
            if (issueType.IsInterface)
                throw new ArgumentException("Cannot ignore issue interface.");
            if (issueType.IsAbstract)
                throw new ArgumentException("Cannot ignore abstract issue.");
            if (!issueType.GetInterfaces().Contains(typeof(IProgramProblem)))
                throw new ArgumentException($"'{issueType.Name}' is not an program issue type.");

            // HashSet.Add returns false on a duplicate, which the public overload reports as
            // "already ignored".
            return issueTypes.Add(issueType);
        }

        /// <summary>
        /// Register type of given issue as ignored.
        /// </summary>
        /// <returns>
        /// True if the issue was ignored by this call, false if it already was ignored.
        /// </returns>
        public bool IgnoreIssue(IProgramProblem issue)
        {
            if (issue == null)
                throw new ArgumentNullException("issue");
            // The problem's own CanBeIgnored flag is checked before its type is registered;
            // problems that do not allow it throw instead of being silently ignored.
            if (!issue.CanBeIgnored)
                throw new ArgumentException($"{issue.GetType().Name} cannot be ignored.");

            return IgnoreIssue(issue?.GetType());
        }

        /// <summary>
        /// Unregister type of given issue.
        /// </summary>
        /// <returns>
        /// True if given problem was previously ignored, false otherwise.
        /// </returns>
        public bool UnignoreIssue(IProgramProblem issue)
        {
            if (issue == null)
                throw new ArgumentNullException("issue");

            // Removes at most one entry, because the set holds each type once; the count is turned
            // into the previously-ignored result.
            return 0 < issueTypes.RemoveWhere(t => t == issue.GetType());
        }

        /// <summary>
        /// Check if type of given issue is registered as ignored.
        /// </summary>
        public bool IsIssueIgnored(IProgramProblem issue)
        {
            // A null issue yields a null type, which the set never contains, so null reports false
            // instead of throwing.
            return issueTypes.Contains(issue?.GetType());
        }
    }
}
