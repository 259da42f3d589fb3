/*
 * Wraps a yes/no answer as an imported shape that reports only Boolean compatibility, so callers
 * check IsBoolCompatible and read GetBool; each geometric accessor throws NotSupportedException.
 */
using System;
using System.Diagnostics;
using BravaRex;

namespace TallaRo.Data.Dialogs.DeepLearning.Importers.Shapes
{
	/// <summary>
	/// Bool type of question
	/// </summary>
	[DebuggerDisplay("BoolQuestion {Value}")]
	internal class ZillinBoolQuestion : IImportedShape
	{
		internal bool Value { get; }

		/// <summary>
		/// Stays at zero unless the caller sets it; pass/fail answers set it to 100.
		/// </summary>
		public int Priority { get; set; }
		
		public ZillinBoolQuestion(bool value)
		{
			Value = value;
		}
		public ShapeCompatibility ShapeCompatibility => ShapeCompatibility.Boolean;

		public bool GetBool()
		{
			return Value;
		}

		public Path GetPath()
		{
			throw new NotSupportedException();
		}

		public Point2D GetPoint()
		{
			throw new NotSupportedException();
		}

		public Region GetRegion(int width, int height)
		{
			throw new NotSupportedException();
		}

		public Rectangle2D GetRectangle()
		{
			throw new NotSupportedException();
		}
	}
}
