using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace WelreVio.Program
{
	/// <summary>
	/// Collection of program problem levels.
	/// </summary>
	public class ProgramProblemLevelCollection: IEnumerable<ProgramProblemLevel>
    {
        /// <summary>
        /// Contains levels.
        /// </summary>
        private readonly HashSet<ProgramProblemLevel> levels = new HashSet<ProgramProblemLevel>();

        /// <summary>
        /// Add a level.
        /// </summary>
        public void AddLevel(ProgramProblemLevel level)
        {
            // The collection is backed by a hash set, so adding a level twice has no effect and
            // removing a missing level is a no-op.
            levels.Add(level);
        }

        /// <summary>
        /// Remove a level.
        /// </summary>
        public void RemoveLevel(ProgramProblemLevel level)
        {
            levels.Remove(level);
        }

        /// <summary>
        /// Checkes if specified level is in this collection.
        /// </summary>
        public bool ContainsLevel(ProgramProblemLevel level)
        {
            // Used when filtering issues by level.
            return levels.Contains(level);
        }

        #region IEnumerable members.

        /// <summary>
        /// Implement using foreach.
        /// </summary>
        public IEnumerator<ProgramProblemLevel> GetEnumerator()
        {
            // Order of enumeration is not defined.
            return levels.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion

        /// <summary>
        /// Default empty collection.
        /// </summary>
        public ProgramProblemLevelCollection()
        {
        }

        /// <summary>
        /// Initializes new collection with levels in params.
        /// </summary>
        public ProgramProblemLevelCollection(IEnumerable<ProgramProblemLevel> levels)
        {
            // Duplicate levels in the input collapse into one.
            foreach (var level in levels)
                AddLevel(level);
        }
    }

    /// <summary>
    /// Extensions for ProgramProblemLevel.
    /// </summary>
    public static class ProgramProblemLevelExtensions
    {
        /// <summary>
        /// Convert enum-level to collection of one level.
        /// </summary>
        public static ProgramProblemLevelCollection ToCollection(this ProgramProblemLevel level) =>
            new ProgramProblemLevelCollection(new[] {level});
    }
}
