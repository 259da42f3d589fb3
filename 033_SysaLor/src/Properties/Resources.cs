// Placeholder for the program's resources: the tray icon "avs" is a blank 16x16 icon made in code.
using System.Drawing;

namespace SysaLor.Properties
{
	internal static class Resources
	{
		static Icon avsIcon;

		internal static Icon avs
		{
			get
			{
				if (avsIcon == null)
				{
					using (Bitmap bitmap = new Bitmap(16, 16))
					{
						avsIcon = Icon.FromHandle(bitmap.GetHicon());
					}
				}
				return avsIcon;
			}
		}
	}
}
