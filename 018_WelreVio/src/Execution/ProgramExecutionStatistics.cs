using System;

namespace WelreVio.Execution
{
    /// <summary>
    /// A struct, so a new or default instance has every total at 0.
    /// </summary>
    public struct ProgramExecutionStatistics
    {
        /// <summary>
        /// Liczba milisekund wykonywania filtrów w przeciągu ostatniego wykonania programu
        /// </summary>
        public Double TotalNativeTime;

        /// <summary>
        /// Liczba milisekund wykonywania filtrów w przeciągu ostatniego wykonania programu
        /// </summary>
        public Double TotalItemTime;

        /// <summary>
        /// Czas spędzony na zdarzeniach inRun - w milisekundach.
        /// </summary>
        public Double TotalInRunProcessTime;

        /// <summary>
        /// Liczba milisekund wykonywania dodatkowego kodu służącego wykonaniu funkcji executora filtru
        /// w ramach przeciągu ostatniego wykonania programu
        /// </summary>
        public Double TotalExecutorInvokeTime;

        /// <summary>
        /// The whole program time. The other fields are parts measured alongside it.
        /// </summary>
        public Double TotalProgramTime;
    }
}
