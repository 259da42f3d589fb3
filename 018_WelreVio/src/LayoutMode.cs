/*
 * Nineteen modes numbered 0 to 18: eight fixed MxN modes, Mode1xN, ModeNx1, Layout1 to Layout8,
 * and Layout1p2.
 */
namespace WelreVio
{
	internal enum LayoutMode
	{
		Mode1x1 = 0,
		Mode2x1 = 1,
		Mode2x3 = 2,
		Mode3x2 = 3,
		Mode2x2 = 4,
		Mode3x3 = 5,
		Mode4x4 = 6,
		Mode5x5 = 7,
		Mode1xN = 8,
		ModeNx1 = 9,
		Layout1 = 10,
		Layout2 = 11,
		Layout3 = 12,
		Layout4 = 13,
		Layout5 = 14,
		Layout6 = 15,
		Layout7 = 16,
		Layout8 = 17,
		Layout1p2 = 18
	}
}
