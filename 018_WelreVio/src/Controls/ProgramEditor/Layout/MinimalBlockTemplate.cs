/*
 * Lays out a standard block as nested boxes. An outer vertical stack holds the comment, an inner
 * horizontal row and a diagnostics wrap box. The row holds the index, the icon and a wrap box of
 * name, inputs and outputs. The constructor builds this structure once, and OnFill clears and
 * repopulates the variable sections from the block's components on every fill, so repeated fills
 * do not duplicate elements. The reported block rectangle covers only the inner row, leaving out
 * the comment and the diagnostics.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TallaRo.Controls;
using TallaRo.ProgramEditor.Drawing;

namespace WelreVio.Controls.ProgramEditor.Layout {
	class MinimalBlockTemplate : MinimalLayoutTemplate {
		WrapBox NameAndInputsSection { get; set; }

		StackBox InnerBlockSection { get; set; }
		StackBox OuterBlockSection { get; set; }
		WrapBox DiagsBlockSection { get; set; }

		protected override ILayoutElementContainer MainContainer => OuterBlockSection;

		public MinimalBlockTemplate() {
			NameAndInputsSection = new WrapBox {
				LineAlignment = LineAdjustment.Middle,
				Padding = new Padding(BasePadding),
				Name = "NameAndInputsSection",
				SizeMode = new SizeMode(DimensionMode.ClippedShrink, DimensionMode.Shrink),
				BalancingOptions = WrapBox.WrapBalancingOptions.MovableNonAnchored
			};

			InnerBlockSection = new StackBox {
				Distribution = ContentDistribution.Horizontal,
				LineAlignment = LineAdjustment.Middle,
				MaxSize = SizeConstraint.GetWidthConstraint(MaxBlockSize),
				MinSize = SizeConstraint.GetWidthConstraint(MinimalLayoutManager.MinimumBlockWidth),
				ForceEvenHeight = true,
				Name = "InnerBlockSection"
			};
			InnerBlockSection.AddElements(BlockIndex, IconElement, NameAndInputsSection);

			DiagsBlockSection = new WrapBox {
				LineAlignment = LineAdjustment.Middle,
				SizeMode = new SizeMode(DimensionMode.ClippedShrink, DimensionMode.Shrink),
				Padding = new Padding(HighDPIHelper.Rescale(6), 0, 0, 0),
				Name = "DiagsBlockSection"
			};

			OuterBlockSection = new StackBox {
				Distribution = ContentDistribution.Vertical,
				Name = "OuterBlockSection"
			};

			OuterBlockSection.AddElements(CommentElement, InnerBlockSection, DiagsBlockSection);
		}

		protected override void OnFill(IEnumerable<IBlockComponent> components, IProgramView view) {

			// MaxBlockSize is read again on every fill so the row width limit uses its current
			// value.
			InnerBlockSection.MaxSize = SizeConstraint.GetWidthConstraint(MaxBlockSize);
			UpdateElement<BlockTypeIcon>(IconElement, components);
			UpdateElement<InlineCommentEditor>(CommentElement, components);

			UpdateElement<BlockIndex>(BlockIndex, components);

			AlignBlockTypeIcon(view.Canvas.IconProvider, components, BasePadding);

			NameAndInputsSection.Clear();
			// A component implementing IBlockLabel is required; First throws when there is none.
			// Only the first label is used.
			NameAndInputsSection.AddElement(components.OfType<IBlockLabel>().Select(component => {
				var element = GetLayoutElement(component);
				element.SizeMode = new SizeMode(DimensionMode.ClippedShrink, DimensionMode.Shrink);
				return element;
			}).First());

			// Keeps input connectors, but drops instance inputs unless their port belongs to a
			// macro filter. This is a lazy query that is re-evaluated each time it is used below.
			IEnumerable<BlockPortConnector> inputs = components.OfType<BlockPortConnector>()
				.Where(c => c.IsInput && (c.BlockPortType != BlockPortType.InstanceInput ||
											c.Port is Program.IFilterInstancePort inst && inst.ParentFilter.FilterType.FilterKind == Repository.FilterKind.MacroFilter));
			if (inputs.Any()) {
				NameAndInputsSection.AddElements(inputs.Select(GetLayoutElement));
				// Starts a new line after the inputs so that outputs begin on their own line; when
				// there are no inputs no break is added.
				NameAndInputsSection.AddNewLine();
			}

			NameAndInputsSection.AddElements(components.Except(inputs).OfType<BlockOutputConnector>().Where(c => !c.Port.IsDiagnostic).Select(GetLayoutElement));

			// Diagnostic connectors, excluding any already placed as inputs, go to the separate
			// section with half-padding on the right and bottom.
			var diagnostics = components.Except(inputs).OfType<BlockPortConnector>().Where(c => c.Port.IsDiagnostic);
			DiagsBlockSection.Clear();

			if (diagnostics.Any()) {
				DiagsBlockSection.AddElements(diagnostics.Select(output => GetLayoutElement(output, new Padding(0, 0, BasePadding / 2, BasePadding / 2))));
			}

			// Only the first hot link is used, pinned to the top-right of the name section.
			if (components.OfType<HotLink>().Any()) {
				NameAndInputsSection.AddElement(components.OfType<HotLink>().Select(GetLayoutElement).First(), WrapBox.LayoutAnchor.TopRight);
			}
		}

		public override Rectangle GetBlockRectangle() => new Rectangle(InnerBlockSection.Location, InnerBlockSection.Size);
	}
}
