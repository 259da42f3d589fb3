/*
 * Carries two settable values, a TimeSpan duration and an iteration count, with no behaviour of
 * its own.
 */
using System;

namespace WelreVio.Expressions
{
    public class InterfaceSynchronizationDiagnostics
    {
        public TimeSpan Duration
        {
            get;
            set;
        }

        public int DeductionIterationCount
        {
            get;
            set;
        }
    }
}
