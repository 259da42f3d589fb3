using System;

namespace WelreVio
{
	/// <summary>
	/// Marks an assembly with the date it was compiled; the About window shows it after the version.
	/// </summary>
	[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = false)]
	public sealed class AssemblyCompilationDate : Attribute
	{
		public AssemblyCompilationDate(string compilationDateString)
		{
			CompilationDateString = compilationDateString;
		}

		public string CompilationDateString { get; }
	}
}
