/*
 * Abstract search rule: each subclass has a Name, lists the element types it applies to, and tests
 * one element against a text value in Check.
 */
using System.Collections.Generic;
using System.Linq;
using WelreVio.Program;

namespace WelreVio.SearchEngine
{
	internal abstract class BaseRule
	{
		public abstract string Name { get; }

		public bool RefersTo(ModelElementHost instance)
		{
			return RefersToList().Any((ProgramElementType type) => type == instance.Type);
		}

		public abstract IEnumerable<ProgramElementType> RefersToList();

		public abstract bool Check(ModelElementHost reference, string value, ProgramModel programModel);
	}
}
