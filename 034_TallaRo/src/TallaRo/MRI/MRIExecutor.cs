using System;
using Microsoft.Win32;
using System.Xml.XPath;
using Garmetra;


namespace TallaRo.MRI
{
    #region Constants

    /// <summary>
    /// Values are bit flags, so several states can be combined; Uninitialized means no bit is set.
    /// </summary>
    [Flags]
    internal enum ExecutorState
    {
        // the executor is not initilized and doesn't have any configuration
        Uninitialized = 0,
        // the executor is initialized
        Initialized = 1 << 0,
        // at least one program has been successfully loaded to the executor
        ProgramLoaded = 1 << 1,
        // at least one filter has been sucessfully loaded to the executor
        FiltersLoaded = 1 << 2,
        // the log has been initialized
        LogInitialized = 1 << 3
    };

    internal enum ExecutorHost
    {
        None = 0,
        Professional = 1,
        Runtime = 2
    }

	/// <summary>
	/// Flag values, so a result may combine Ok with Updated.
	/// </summary>
	[Flags]
	public enum ProgramLoadResult 
	{
		Ok = 1,
		Updated = 2,
		Failed = 4
    };

    #endregion
}
