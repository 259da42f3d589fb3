/*
 * Describes one annotation class for the importer: its name, optional color, compatibility flags
 * and resolved shape type.
 */
using System;
using System.Drawing;
using System.Diagnostics;

namespace TallaRo.Data.Dialogs.DeepLearning.Importers
{
	[DebuggerDisplay("Class {Name} {Color} {Type}")]
	internal class ClassDefinition
	{
		public string Name { get; set; }
		public Color? Color { get; set; }
		public ShapeCompatibility Compatibility { get; set; }
		public ShapeType Type { get; internal set; }
	}
}
