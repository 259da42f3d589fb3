namespace GenicamKit.UI.Tools.GenApiEditors
{
	using System;

	/// <summary>
	/// Editing interface for the editor that switches inside EditForm
	/// </summary>
	internal interface IEditor
	{
		/// <summary>
		/// Node which is currently edited
		/// </summary>
		Node Node
		{
			// Returns the node from the last LoadNode call, or null before it. BeforeValueChange
			// comes before the write, and ValueChanged comes only after a write that did not
			// throw.
			get;
		}

		/// <summary>
		/// Load node for edit
		/// </summary>
		/// <param name="node">node to be edited</param>
		void LoadNode(Node node);

		/// <summary>
		/// Save results of an edit before exitting editor class
		/// </summary>
		void BeforeClose();

		/// <summary>
		/// Occurs when value is to be saved (or something other happens)
		/// We need this event because we have to call this even when value unchanged
		/// </summary>
		event EventHandler BeforeValueChange;

		/// <summary>
		/// Occurs after value was saved
		/// </summary>
		event EventHandler ValueChanged;
	}
}
