using Microsoft.Win32;

namespace Microsoft.VisualStudio
{
	/// <summary>
	/// Unknown stays zero so a default value means no edition was recognised.
	/// </summary>
	public enum Product
	{
		Unknown = 0, // Don't know which one was found
		WDExpress,	 // Windows Desktop Express
		Community,	 // Visual Studio Community
		Professional,// Visual Studio Professional
		Ultimate,    // Visual Studio Ultimate
		Enterprise,	 // Visual Studio Enterprise
		Premium,
		BuildTools   // Visual Studio Build Tools
	}
}
