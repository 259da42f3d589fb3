/*
 * Lays out an expression block. An outer vertical stack holds the comment and an inner row. The
 * row holds the block index and a vertical content section that OnFill rebuilds on every fill.
 * That section shows, in order, a top row with the icon, label and inputs (only when input
 * connectors exist), each expression presenter, and a properties wrap box (only when it received
 * elements). Hot links are split by name: the one named "PropertyCommands" goes to the properties
 * section and the first other one goes to the top row.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using WelreVio.Properties;
using TallaRo.Controls;
using TallaRo.ProgramEditor.Drawing;

namespace WelreVio.Controls.ProgramEditor.Layout {
	class MinimalExpressionBlockTemplate : MinimalLayoutTemplate {
		WrapBox NameAndInputsSection { get; set; }
		StackBox TopSection { get; set; }
		WrapBox PropertiesSection { get; set; }
		StackBox ContentSection { get; set; }
		StackBox InnerBlockSection { get; set; }
		StackBox OuterBlockSection { get; set; }

		protected override ILayoutElementContainer MainContainer => OuterBlockSection;

		public MinimalExpressionBlockTemplate() {
			NameAndInputsSection = new WrapBox {
				LineAlignment = LineAdjustment.Middle,
				Padding = new Padding(BasePadding, 0, BasePadding / 2, 0),
				Name = "NameAndInputsSection",
				ForceEvenHeight = true,
				SizeMode = new SizeMode(DimensionMode.ClippedShrink, DimensionMode.Shrink),
				BalancingOptions = WrapBox.WrapBalancingOptions.MovableNonAnchored
			};

			TopSection = new StackBox {
				Distribution = ContentDistribution.Horizontal,
				LineAlignment = LineAdjustment.Middle,
				MaxSize = SizeConstraint.GetWidthConstraint(MaxBlockSize),
				SizeMode = new SizeMode(DimensionMode.ClippedShrink, DimensionMode.Shrink),
				Name = "TopSection",
				ForceEvenHeight = true
			};
			// The top row is built once here but is attached to the content section only when
			// OnFill finds inputs.
			TopSection.AddElements(IconElement, NameAndInputsSection);

			PropertiesSection = new WrapBox {
				LineAlignment = LineAdjustment.Middle,
				MaxSize = SizeConstraint.GetWidthConstraint(MaxBlockSize),
				SizeMode = new SizeMode(DimensionMode.ClippedShrink, DimensionMode.Shrink),
				Name = "PropertiesSection",
				Padding = new Padding(BasePadding / 2, BasePadding / 4, 0, 0)
			};

			ContentSection = new StackBox {
				Distribution = ContentDistribution.Vertical,
				Name = "ContentSection"
			};

			InnerBlockSection = new StackBox {
				Distribution = ContentDistribution.Horizontal,
				Name = "InnerBlockSection"
			};
			// The icon is absent from this row; it appears only through the top row.
			InnerBlockSection.AddElements(BlockIndex, ContentSection);

			OuterBlockSection = new StackBox {
				Distribution = ContentDistribution.Vertical,
				Name = "OuterBlockSection"
			};
			OuterBlockSection.AddElements(CommentElement, InnerBlockSection);
		}

		protected override void OnFill(IEnumerable<IBlockComponent> components, IProgramView view) {

			UpdateElement<BlockIndex>(BlockIndex, components);
			UpdateElement<BlockTypeIcon>(IconElement, components);
			UpdateElement<InlineCommentEditor>(CommentElement, components);

			AlignBlockTypeIcon(view.Canvas.IconProvider, components, BasePadding);

			NameAndInputsSection.Clear();
			// Requires at least one IBlockLabel; First throws otherwise.
			NameAndInputsSection.AddElement(components.OfType<IBlockLabel>().Select(GetLayoutElement).First());
			AddElements<BlockInputConnector>(NameAndInputsSection, components);
			TopSection.MaxSize = SizeConstraint.GetWidthConstraint(MaxBlockSize);
			PropertiesSection.MaxSize = SizeConstraint.GetWidthConstraint(MaxBlockSize);
			// The properties section receives the output connectors whose port is a virtual
			// FilterInstanceOutput.
			SetElements<BlockOutputConnector>(PropertiesSection, components, c => c.Port is Program.FilterInstanceOutput {IsVirtual: true});

			ContentSection.Clear();
			// Without input connectors the whole top row, including the label and icon, is left
			// out, and no name hot link is placed.
			if (components.OfType<BlockInputConnector>().Any()) {
				ContentSection.AddElements(TopSection);

				HotLink nameLink = components.OfType<HotLink>().Where(link => link.Name != "PropertyCommands")
					.FirstOrDefault();

				if (nameLink != null) {
					NameAndInputsSection.AddElement(GetLayoutElement(nameLink), WrapBox.LayoutAnchor.TopRight);
				}
			}

			// Presenters are wrapped directly, each in a new element with Fill width and Shrink
			// height, rather than through GetLayoutElement.
			ContentSection.AddElements(components.OfType<ExpressionPresenter>().Select(ex => new BlockComponentElement<ExpressionPresenter> {
				Component = ex,
				SizeMode = new SizeMode(DimensionMode.Fill, DimensionMode.Shrink)
			}));

			// Tested before the command link is added, so the link by itself never makes the
			// properties section appear.
			if (PropertiesSection.Elements.Any()) {
				HotLink propertySetLink = components.OfType<HotLink>().Where(link => link.Name == "PropertyCommands")
					.FirstOrDefault();
				if (propertySetLink != null) {
					PropertiesSection.AddElement(GetLayoutElement(propertySetLink), WrapBox.LayoutAnchor.Right);
				}
				ContentSection.AddElement(PropertiesSection);
			}
		}

		/// <summary>
		/// The block rectangle excludes the comment and covers the index and content.
		/// </summary>
		public override Rectangle GetBlockRectangle() => new Rectangle(InnerBlockSection.Location, InnerBlockSection.Size);
	}
}
