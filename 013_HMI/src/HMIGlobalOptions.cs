/*
 * Holds window-level settings for an HMI form as plain public fields.
 */
using System;
using System.Drawing;
using TallaRo.Controls;

namespace HMI
{
	/// <summary>
	/// Describes options specific for entire HMI form.
	/// </summary>
	public struct HMIGlobalOptions
	{
		public HMIWindowMode WindowMode;

		/// <summary>
		/// The 550 by 400 size is passed through HighDPIHelper.Rescale once, when the struct's
		/// static fields are initialised.
		/// </summary>
		public static readonly Size DefaultClientSize = HighDPIHelper.Rescale(new Size(550, 400));
		public Size ClientSize;
		public string WindowTitle;
		public Icon WindowIcon;
		public bool ToolsPanel;
		public bool Console;
        public bool ProgramController;
		public bool PreventWindowClose;
		public bool ScaleControlsOnDifferentDPI;
	}
}
