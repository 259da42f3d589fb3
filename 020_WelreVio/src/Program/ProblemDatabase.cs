/*
 * Stores a set of ProgramProblemLevel values as bits in one int inside a struct. Factories select
 * levels by their position in AvailableLevels, so AtLeast and AtMost depend on the enum's value
 * order. Enumeration gives the contained levels in reverse of that order. ProblemFiltrationOptions
 * bundles that set with flags for skipping problems and starts with all levels.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace WelreVio.Program
{
    public struct ProgramProblemLevelCollection : IEnumerable<ProgramProblemLevel>
    {
        /// <summary>
        /// All-zero value returned by Empty.
        /// </summary>
        private static readonly ProgramProblemLevelCollection rp = default( ProgramProblemLevelCollection );

        //Do not change the order of the enum items below.
        private static ProgramProblemLevel[] AvailableLevels { get; } =
            Enum.GetValues( typeof(ProgramProblemLevel) ).OfType<ProgramProblemLevel>().ToArray();

        public static ProgramProblemLevelCollection All { get; } =
            new ProgramProblemLevelCollection( AvailableLevels );

        private static bool Contains ( int levels, ProgramProblemLevel level ) {
            // Level n uses the bit 2 << n, so bit 0 is never used: levels 0 and 2 give 2 | 8 = 10.
            return (levels & ( 2 << (int)level )) != 0;
        }

        /// <summary>
        /// Returns a copy of the struct, so Add on the result never changes rp.
        /// </summary>
        public static ProgramProblemLevelCollection Empty => rp;

        private int levels;

        public bool IsEmpty => levels == 0;

        public void Add ( ProgramProblemLevel level ) {
            // Mutates this copy only; adding a level twice sets the same bit and changes nothing.
            levels = levels | ( 2 << (int)level );
        }

        public void AddRange ( IEnumerable<ProgramProblemLevel> levels ) {
            // The parameter shadows the field of the same name; this loop reads the parameter.
            foreach ( var level in levels )
                Add( level );
        }

        public bool Contains ( ProgramProblemLevel level ) {
            return Contains( levels, level );
        }

        public ProgramProblemLevelCollection ( IEnumerable<ProgramProblemLevel> levels )
            : this() {
            if ( levels == null )
                throw new ArgumentNullException( "levels" );
            foreach ( var level in levels )
                Add( level );
        }

        public ProgramProblemLevelCollection ( Func<ProgramProblemLevel, bool> predicate )
            : this() {
            // A null predicate selects every defined level.
            if ( predicate != null )
                AddRange( AvailableLevels.Where( predicate ) );
            else
                AddRange( AvailableLevels );
        }

        public static ProgramProblemLevelCollection Just ( ProgramProblemLevel level ) {
            // The collection initializer calls Add, which works because the struct is IEnumerable
            // and has an Add method.
            return new ProgramProblemLevelCollection {level};
        }

        public static ProgramProblemLevelCollection Not ( ProgramProblemLevel level ) {
            return new ProgramProblemLevelCollection( l => l != level );
        }

        public static ProgramProblemLevelCollection AtLeast ( ProgramProblemLevel minLevel ) {
            // With enum order A, B, C, AtLeast(B) skips A and gives {B, C}.
            return new ProgramProblemLevelCollection( AvailableLevels.SkipWhile( l => l != minLevel ) );
        }

        public static ProgramProblemLevelCollection AtMost ( ProgramProblemLevel maxLevel ) {
            // With order A, B, C, AtMost(B) takes A and then appends B, giving {A, B}.
            return
                new ProgramProblemLevelCollection(
                    AvailableLevels.TakeWhile( l => l != maxLevel ).Concat( new[] {maxLevel} ) );
        }

        IEnumerator<ProgramProblemLevel> IEnumerable<ProgramProblemLevel>.GetEnumerator () {
            // The struct is copied into the enumerator, so Add calls made later don't change a
            // running enumeration.
            return new LevelEnumerator( this );
        }

        IEnumerator IEnumerable.GetEnumerator () {
            return new LevelEnumerator( this );
        }

        private class LevelEnumerator : IEnumerator<ProgramProblemLevel>
        {
            private ProgramProblemLevel[] Levels { get; }

            private int levelIndex;

            public LevelEnumerator ( ProgramProblemLevelCollection levels ) {
                // Snapshot of contained levels in reverse enum order; for {A, C} it yields C, then
                // A.
                Levels =
                    AvailableLevels.Reverse().Where( level => levels.Contains( level ) )
                        .ToArray();
                // Starts before the first item, so MoveNext must be called before Current.
                levelIndex = -1;
            }

            public ProgramProblemLevel Current {
                get {
                    if ( !disposed )
                        return Levels.ElementAtOrDefault( levelIndex );
                    throw CreateDisposedException();
                }
            }

            object IEnumerator.Current => Current;

            private bool disposed;

            public void Dispose () {
                disposed = true;
            }

            public bool MoveNext () {
                if ( disposed )
                    throw CreateDisposedException();
                // Returns false once the index passes the last snapshot item.
                return ++levelIndex < Levels.Length;
            }

            public void Reset () {
                if ( disposed )
                    throw CreateDisposedException();
                levelIndex = -1;
            }

            private ObjectDisposedException CreateDisposedException () {
                return new ObjectDisposedException( "LevelEnumerator" );
            }
        }
    }

    public static class ProgramProblemLevelExtensions
    {
        /// <summary>
        /// Higher means later in enum order, as AtLeast uses it.
        /// </summary>
        public static ProgramProblemLevelCollection AndHigher ( this ProgramProblemLevel level ) {
            return ProgramProblemLevelCollection.AtLeast( level );
        }

        public static ProgramProblemLevelCollection AndLower ( this ProgramProblemLevel level ) {
            return ProgramProblemLevelCollection.AtMost( level );
        }

        public static ProgramProblemLevelCollection Single ( this ProgramProblemLevel level ) {
            return ProgramProblemLevelCollection.Just( level );
        }

        public static ProgramProblemLevelCollection Other ( this ProgramProblemLevel level ) {
            return ProgramProblemLevelCollection.Not( level );
        }
    }

    /// <summary>
    /// Settings for filtering problems; both constructors start with every level.
    /// </summary>
    public class ProblemFiltrationOptions
    {
        /// <summary>
        /// Gets or sets a value indicating whether busses from unused macrofilters should be ignored.
        /// </summary>
        public bool IgnoreNotUsedMacrofilters { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether warning from disabled variants should be ignored.
        /// </summary>
        public bool IgnoreWarningsInDisabledMacrofilters { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether ignored problems should be skipped.
        /// </summary>
        public bool SkipIgnored { get; set; }

        /// <summary>
        /// Gets or sets the levels of problems to be taken into account.
        /// </summary>
        public ProgramProblemLevelCollection ProblemLevels { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProblemFiltrationOptions"/> class.
        /// </summary>
        public ProblemFiltrationOptions () {
            // Both flags keep their default false; only the level set is filled.
            ProblemLevels = ProgramProblemLevelCollection.All;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProblemFiltrationOptions"/> class.
        /// </summary>
        /// <param name="ignoreNotUsedMacrofilters">If true busses from unused macrofilters will be ignored.</param>
        /// <param name="ignoreWarningsInDisabledMacrofilters">
        /// If true warnings from disabled macrofilters variants will be ignored.
        /// </param>
        public ProblemFiltrationOptions (bool ignoreNotUsedMacrofilters,
            bool ignoreWarningsInDisabledMacrofilters) {
            IgnoreNotUsedMacrofilters = ignoreNotUsedMacrofilters;
            IgnoreWarningsInDisabledMacrofilters = ignoreWarningsInDisabledMacrofilters;
            // Without this the struct default would be Empty and no level would pass.
            ProblemLevels = ProgramProblemLevelCollection.All;
        }
    }
}
