/*
 * Declares an internal class holding nothing but an empty constructor.
 */
namespace BravaRex
{
	internal class ExceptionTranslator
	{
		public ExceptionTranslator()
		{
		}
    }
}
