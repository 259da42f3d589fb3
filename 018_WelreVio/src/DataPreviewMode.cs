/*
 * Preview modes numbered 0 to 5, with Invalid set to -1.
 */
namespace WelreVio
{
	internal enum DataPreviewMode
	{
		Custom1 = 0,
		Auto = 1,
		Macro = 2,
		HMI = 3,
		Custom2 = 4,
		Custom3 = 5,
		Invalid = -1
	}
}
