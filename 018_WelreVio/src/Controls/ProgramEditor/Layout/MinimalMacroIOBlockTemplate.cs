/*
 * Lays out a macro input/output block as a name row above a vertical list of port definitions. The
 * name row holds the first label and every hot link. LayoutAt pins the block to X = 0 while
 * keeping the requested Y, and the block rectangle covers only the ports list.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Bounds = System.Drawing.Rectangle;
using System.Windows.Forms;
using TallaRo.Controls;
using WelreVio.Repository;
using TallaRo.ProgramEditor.Drawing;

namespace WelreVio.Controls.ProgramEditor.Layout {
	class MinimalMacroIOBlockTemplate : MinimalLayoutTemplate {

		StackBox NameSection { get; }
		StackBox OuterBlockSection { get; }
		StackBox PortsSection { get; }

		protected override ILayoutElementContainer MainContainer => OuterBlockSection;

		public MinimalMacroIOBlockTemplate() {
			NameSection = new StackBox {
				Distribution = ContentDistribution.Horizontal,
				LineAlignment = LineAdjustment.Middle,
				Padding = new Padding(0, 0, 0, BasePadding / 2),
				Name = "NameSection"
			};
			IconElement.Padding = new Padding(0, 0, BasePadding / 2, 0);

			PortsSection = new StackBox {
				Distribution = ContentDistribution.Vertical,
				Padding = new Padding(BasePadding / 2),
				Name = "PortsSection"
			};

			OuterBlockSection = new StackBox {
				Distribution = ContentDistribution.Vertical,
				Padding = Padding.Empty,
				Name = "OuterBlockSection"
			};
			OuterBlockSection.AddElements(NameSection, PortsSection);
		}

		public override Rectangle GetBlockRectangle() => new Rectangle(PortsSection.Location, PortsSection.Size);

		/// <summary>
		/// Ignores the requested X so the block always sits at the left edge.
		/// </summary>
		public override void LayoutAt(Point location) {
			base.LayoutAt(new Point(0, location.Y));
		}

		protected override void OnFill(IEnumerable<IBlockComponent> components, IProgramView view) {
			NameSection.Clear();
			NameSection.AddElements(components.OfType<IBlockLabel>().Select(GetLayoutElement).Take(1));
			NameSection.AddElements(components.OfType<HotLink>().Select(GetLayoutElement));

			PortsSection.Clear();
			IEnumerable<PortDefinition> ports = components.OfType<PortDefinition>();
			// Reset to empty first and replaced inside the loop, so the padding applies only when
			// at least one port exists. Its left inset is the canvas left padding plus a quarter
			// of BasePadding.
			PortsSection.Padding = Padding.Empty;
			foreach (var port in ports) {
				PortsSection.Padding = new Padding(view.Canvas.Padding.Left + BasePadding / 4, 0, 0, BasePadding / 2);
				var element = GetLayoutElement(port, new Padding(3, 1, 1, 1));
				PortsSection.AddElement(element);
			}
		}
	}
}
