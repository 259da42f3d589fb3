using WelreVio.Repository;

namespace WelreVio.Program
{
	/// <summary>
	/// Macrofilter that invokes a plugin kept in a file outside the program.
	/// </summary>
	public class MacrofilterInvocation : Macrofilter
	{
		/// <summary>
		/// Path of the plugin file the macrofilter invokes.
		/// </summary>
		public string PluginPath { get; }

		internal MacrofilterInvocation(string name, ProgramModule module, string pluginPath)
			: base(name, module, MacroStructure.Step, MacroAccess.Public, MacroUseType.Normal, false)
		{
			PluginPath = pluginPath;
		}
	}
}
