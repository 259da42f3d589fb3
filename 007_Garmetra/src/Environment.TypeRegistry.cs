/*
 * Holds the environment's types, keyed by their string names.
 */
using System;
using System.Collections.Generic;

namespace Garmetra
{
	public partial class Environment
	{
		private Dictionary<string, Type> types = new Dictionary<string, Type>();
	}
	
}
