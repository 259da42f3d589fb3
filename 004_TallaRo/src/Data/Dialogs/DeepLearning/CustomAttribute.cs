/*
 * Immutable name and value pair, set once at construction.
 */
using System;

namespace TallaRo.Data.Dialogs.DeepLearning {
	public class CustomAttribute {
		public CustomAttribute(String name, Object value) {
			Name = name;
			Value = value;
		}

		public String Name { get; }
		public Object Value { get; }
	}
}
