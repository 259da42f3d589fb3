using WelreVio.Program;

namespace WelreVio.Controls.ProgramEditor
{
	/// <summary>
	/// Supplies and caches execution results of a block's ports.
	/// </summary>
	public interface IExecutionResultsPresenter
	{
		/// <summary>
		/// Retrieves the execution results for all ports of block.
		/// </summary>
		/// <returns>Returns information about all ports of block.</returns>
		InstanceExecutionResult GetExecutionResults();
		/// <summary>
		/// Requests last instance execution results.
		/// </summary>
		/// <returns>Returns last instance execution resutls.</returns>
		InstanceExecutionResult LastExecutionResults { get; }
		/// <summary>
		/// Determines whether the block is ExecutionResults is invalid. This method can update block state if it itself is not invalid and server returns true.
		/// </summary>
		bool InvalidateExecutionResults();
		/// <summary>
		/// Clears the execution results.
		/// </summary>
		void ClearExecutionResults();
	}
}
