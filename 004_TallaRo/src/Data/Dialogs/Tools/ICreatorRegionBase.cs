/*
 * Region creator whose color can be set alone or with changes applied.
 */
using System.Drawing;

namespace TallaRo.Data.Dialogs.Tools
{
	interface ICreatorRegionBase
	{
		Color Color { get; set; }

		void RemoveShapes();

		void SetColorAndApplyChanges(Color color);
	}
}
