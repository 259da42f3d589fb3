/*
 * Rectangle variant of the regular region tool. It supplies the translated name and description
 * and returns currentRect, the rectangle the base class tracks, as a GraphicsPath for filling the
 * region.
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
	internal class RegionRectTool : RegularRegionToolBase
	{

		#region Properties
		protected override string Name
		{
			get { return Translator.Tr("a Rectangle"); }
		}

		public override string Description
		{
			get { return Translator.Tr("Rectangular Region: Draws rectangular regions."); }
		}

    #endregion

		public RegionRectTool(ViewPanel viewPanel, RegionShape region) : base(viewPanel, region) {}

		protected override GraphicsPath GetShapePath()
		{
			GraphicsPath path = new GraphicsPath();
			path.AddRectangle(currentRect);
			return path;
		}
	}
}
