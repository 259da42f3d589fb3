/*
 * Keeps one shared SolidBrush for each editor colour and hands it out through read-only static
 * properties. Each brush is built once from the matching EditorColors value when the class is
 * first used. Painting code such as PortPainter picks among these brushes for block and port
 * backgrounds. Every caller gets the same instance, so disposing one would break all later
 * painting that uses it.
 */
using System.Drawing;
using TallaRo.Controls.Drawing;
using WelreVio;

namespace TallaRo.Controls.Drawing
{
	public sealed class EditorBrushes
	{
		/// <summary>
		/// The Color is copied into the brush when the type initialises, so a different
		/// EditorColors value seen later never reaches these brushes.
		/// </summary>
		private static readonly SolidBrush commentBackground = new SolidBrush(EditorColors.CommentBackground);
		private static readonly SolidBrush blockBackground = new SolidBrush(EditorColors.BlockBackground);
		private static readonly SolidBrush ghostBlockBackground = new SolidBrush(EditorColors.GhostBlockBackground);
		private static readonly SolidBrush inactiveBlockBackground = new SolidBrush(EditorColors.InactiveBlockBackground);
		private static readonly SolidBrush inactiveReadonlyBlockBackground = new SolidBrush(EditorColors.InactiveReadonlyBlockBackground);
		private static readonly SolidBrush erroneousBlockBackground = new SolidBrush(EditorColors.ErroneousBlockBackground);
		private static readonly SolidBrush iconBackground = new SolidBrush(EditorColors.BlockIconBackground);
		private static readonly SolidBrush blockSelection = new SolidBrush(EditorColors.BlockSelection);
		private static readonly SolidBrush blockSelectionUnfocused = new SolidBrush(EditorColors.BlockUnfocusedSelection);
		private static readonly SolidBrush erroneousBlockSelection = new SolidBrush(EditorColors.ErroneousBlockSelection);
		private static readonly SolidBrush macrofilterInputsBackground = new SolidBrush(EditorColors.MacrofilterInputsBackground);
		private static readonly SolidBrush macrofilterOutputsBackground = new SolidBrush(EditorColors.MacrofilterOutputsBackground);
		private static readonly SolidBrush diagnosticOutputBackground = new SolidBrush(EditorColors.DiagnosticOutputBackground);
		private static readonly SolidBrush inactiveDiagnosticOutputBackground = new SolidBrush(EditorColors.InactiveDiagnosticOutputBackground);
		private static readonly SolidBrush inputBackground = new SolidBrush(EditorColors.InputBackground);
		private static readonly SolidBrush outputBackground = new SolidBrush(EditorColors.OutputBackground);

		/// <summary>
		/// Each getter returns the same cached instance on every call and never allocates.
		/// </summary>
		public static SolidBrush CommentBackground { get { return commentBackground; } }
		public static SolidBrush BlockBackground { get { return blockBackground; } }
		public static SolidBrush GhostBlockBackground { get { return ghostBlockBackground; } }
		public static SolidBrush InactiveBlockBackground { get { return inactiveBlockBackground; } }
		public static SolidBrush InactiveReadonlyBlockBackground { get { return inactiveReadonlyBlockBackground; } }
		public static SolidBrush ErroneousBlockBackground { get { return erroneousBlockBackground; } }
		public static SolidBrush IconBackground { get { return iconBackground; } }
		public static SolidBrush BlockSelection { get { return blockSelection; } }
		public static SolidBrush BlockSelectionUnfocused { get { return blockSelectionUnfocused; } }
		/// <summary>
		/// PortPainter fills invalid ports with this brush, whatever their other state is.
		/// </summary>
		public static SolidBrush ErroneousBlockSelection { get { return erroneousBlockSelection; } }
		public static SolidBrush MacrofilterInputsBackground { get { return macrofilterInputsBackground; } }
		public static SolidBrush MacrofilterOutputsBackground { get { return macrofilterOutputsBackground; } }
		public static SolidBrush DiagnosticOutputBackground { get { return diagnosticOutputBackground; } }
		public static SolidBrush InactiveDiagnosticOutputBackground { get { return inactiveDiagnosticOutputBackground; } }
		public static SolidBrush InputBackground { get { return inputBackground; } }
		/// <summary>
		/// PortPainter also uses this brush for inactive input ports, so they look different from
		/// active inputs.
		/// </summary>
		public static SolidBrush OutputBackground { get { return outputBackground; } }
	}
}
