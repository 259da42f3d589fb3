using WelreVio.Execution;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace WelreVio.Controls.ProgramEditor
{
	/// <summary>
	/// How an execution marker is shown; None means it is not displayed.
	/// </summary>
	public enum ExecutionMarkerAppearance
	{
		/// <summary>
		/// Execution marker cannot be displayed.
		/// </summary>
		None,
		/// <summary>
		/// The exection marker can execute any expression and is drawn in normal intensity.
		/// </summary>
		Full,
		/// <summary>
		/// The execution marker can execute only expressions within macrofilter and thus is drawn in low intensity. This indicates that execution will not reach into designated filter but finish within macrofilter boundries.
		/// </summary>
		MacroOnly
	}

	/// <summary>
	/// Marker showing the current execution position on the canvas for a given view.
	/// </summary>
	public interface IExecutionMarker
	{
		/// <summary>
		/// Resets execution marker to new view using given call stack and status.
		/// </summary>
		/// <param name="viewSource">Specifies the location within execution model of execution.</param>
		/// <param name="callStack">Specifies the call stack in currently brought down execution.</param>
		/// <param name="appearance">Specifies the appearance of execution marker.</param>
		void Reset(ProgramViewSource viewSource, IEnumerable<ExecutionModelLocation> callStack, ExecutionMarkerAppearance appearance);
		/// <summary>
		/// Retrieves the area occupied by the execution marker.
		/// </summary>
		/// <param name="view">Determines which a view on which marker is located.</param>
		/// <returns>Returns bounding rectangle occupied by a marker in canvas coordinates. If marker cannot be positioned, empty rectangle is returned.</returns>
		Rectangle GetBoundingRectangle(IProgramView view);
		/// <summary>
		/// Paints the execution marker.
		/// </summary>
		/// <param name="e">Provides physical graphics and clip rectangle.</param>
		/// <param name="view">Determines which a view on which marker is located.</param>
		void Paint(PaintEventArgs e, IProgramView view);
	}
}
