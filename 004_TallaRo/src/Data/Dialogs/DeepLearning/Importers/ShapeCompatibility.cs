/*
 * Bit flags with one distinct bit each, so several supported forms combine with bitwise OR.
 */
using System;

namespace TallaRo.Data.Dialogs.DeepLearning.Importers
{	[Flags]
	enum ShapeCompatibility
	{
		None		  = 0x0,
		Path		  = 0x1,
		Raster		  = 0x2,
		Boolean 	  = 0x4,
		Point		  = 0x8,
		Box 		  = 0x10,
		Rectangle	  = 0x20,
		MultiPolygon  = 0x40
	}
}
