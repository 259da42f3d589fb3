/*
 * Exposes a readable and writable flag telling whether the program has changed.
 */
namespace WelreVio
{
	public interface IProgramChangeMonitor
	{
		bool IsProgramChanged { get; set; }
	}
}
