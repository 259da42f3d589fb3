using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace WelreVio.Data
{
	/// <summary>
	/// Holds the tools registered for one view type, and the tool currently active.
	/// </summary>
	public interface IDataViewToolset
	{
		event EventHandler CurrentToolChanged;
		event EventHandler<DataViewToolEventArgs> ToolRegistered;
		
		/// <summary>
		/// Setting this is expected to raise CurrentToolChanged.
		/// </summary>
		IDataViewTool CurrentTool { get; set; }
		IEnumerable<IDataViewTool> Tools { get; }
		Type ViewType { get; }
	}
	
	// standard tool - has a tip and icon
	public interface IDataViewTool
	{
		Image Icon { get; }
		string Tip { get; }
	}

	// tool with command
	public interface IDataViewCommandTool : IDataViewTool
	{
		void Command(IDataView view);
	}

	// tool that becomes the toolset's current tool when chosen
	public interface IDataViewSelectableTool : IDataViewTool
	{
	}

	// tool with command with multiple choice options
	public interface IDataViewMultipleCommandTool : IDataViewTool
	{
		int CommandCount { get; }
		string CommandName(int i);
		Image CommandIcon(int i);
		/// <summary>
		/// id selects one of the CommandCount choices, matching the index used by CommandName and
		/// CommandIcon.
		/// </summary>
		void Command( int id, IDataView view );
		/// <summary>
		/// Returns the choice index that applies to the given view.
		/// </summary>
		int CurrentSelection( IDataView view );
		void Retranslate();
	}

	// tool translating DataView input into its own events
	public interface IDataViewManualTool : IDataViewSelectableTool
	{
		/// <summary>
		/// Raised when Cursor changes, so the view can update the mouse pointer it shows.
		/// </summary>
		event EventHandler CursorChanged;
		Cursor Cursor { get; }

		void MouseDown(IDataView sender, MouseEventArgs e);
		void MouseUp(IDataView sender, MouseEventArgs e);
		void MouseMove(IDataView sender, MouseEventArgs e);
		/// <summary>
		/// Called when the view loses the mouse, so a drag in progress can be ended without a
		/// MouseUp.
		/// </summary>
		void MouseLost(IDataView sender, EventArgs e);
		void MouseWheel(IDataView sender, MouseEventArgs e);
		void MouseDoubleClick(IDataView sender, MouseEventArgs e);
		void KeyDown(IDataView sender, KeyEventArgs keyData);
		void KeyUp(IDataView sender, KeyEventArgs keyData);

		void Paint(IDataView sender, Graphics g);
	}

	// tool used for measurements
	public interface IDataViewMeasurementTool : IDataViewManualTool, IDataViewStateTool
	{
		/// <summary>
		/// Measurements are tied to an ImageView here, not to a general IDataView.
		/// </summary>
		void InvalidateMeasurement( ImageView view );
	}

	// tool that requires user to choose between toggle button state
	public interface IDataViewOptionTool : IDataViewTool
	{
		bool GetValue(IDataView view);
		void SetValue(bool value, IDataView view);
	}

	// tool that stores information about state - and can remove a state if reset is necessary
	public interface IDataViewStateTool : IDataViewTool
	{
		/// <summary>
		/// Drops whatever this tool stored for the view, so the view starts fresh.
		/// </summary>
		void RemoveViewState(IDataView view);
	}
}
