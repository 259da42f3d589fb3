namespace BravaRexKit
{
	/// <summary>
	/// Settings of the kit that apply to every function call.
	/// </summary>
	public static class Settings
	{
		/// <summary>
		/// When set, the functions that can produce diagnostic outputs produce them.
		/// </summary>
		public static bool IsDiagnosticModeEnabled
		{
			get { return Module1.IsDiagnosticMode(); }
			set { Module1.isDiagnosticModeEnabled = value; }
		}
	}
}
