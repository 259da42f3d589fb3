/*
 * Ellipse variant of the regular region tool. It supplies the translated name and description, and
 * turns currentRect, the rectangle the base class tracks, into a GraphicsPath holding the ellipse
 * bounded by it.
 */
#region Usings

using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using BravaRex;
using BravaRexKit;
#endregion

using TallaRo.Controls;

namespace TallaRo.Data.Dialogs.Tools
{
	internal class RegionEllipseTool : RegularRegionToolBase
	{
		#region Properties

		protected override string Name
		{
			get { return Translator.Tr("an Ellipse"); }
		}

		public override string Description
		{
			get { return Translator.Tr("Elliptical Region: Draws elliptical regions."); }
		}

		#endregion


		#region Constructors

		public RegionEllipseTool(ViewPanel viewPanel, RegionShape region) : base(viewPanel, region) {}

		#endregion


		protected override GraphicsPath GetShapePath()
		{
			GraphicsPath path = new GraphicsPath();
			path.AddEllipse(currentRect);
			return path;
		}
	}
}
