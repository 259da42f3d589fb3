/*
 * Supplies an HMIPanel and an HMIPreviewDocument through two getters.
 */
namespace WelreVio
{
	internal interface IHMIServiceProvider
	{
		HMIPanel GetPanel();
		HMIPreviewDocument GetDocument();
	}
}
