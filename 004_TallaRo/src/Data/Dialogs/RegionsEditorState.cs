/*
 * Saves the canvas zoom and centre used to restore the editor view.
 */
using System.Drawing;
using WelreVio.Data;

namespace TallaRo.Data.Dialogs
{
	internal struct RegionsEditorState : IEditorState
	{
		public float Scale { get; set; }

		public PointF Center { get; set; }
	}
}
