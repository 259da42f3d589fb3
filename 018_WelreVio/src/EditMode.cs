/*
 * Two edit modes, GlobalParameter and Queue, numbered zero and one.
 */
namespace WelreVio
{
	public enum EditMode
	{
		GlobalParameter = 0,
		Queue = 1
	}
}
