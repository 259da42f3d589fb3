/*
 * A compact layout manager that takes block geometry from a layout template of the given type
 * instead of computing it itself. The single template instance is reused: each call fills it with
 * the block's components, lays it out, then reads the block rectangle from it, in that order.
 */
using System.Drawing;
using System.Collections.Generic;
using WelreVio.Controls.ProgramEditor.Layout;
using System.Linq;

namespace WelreVio.Controls.ProgramEditor
{
    internal class MinimalBlockLayoutManager<TemplateType> : CompactBlockLayoutManager where TemplateType : ILayoutTemplate, new()
    {
        private readonly TemplateType template;

        public MinimalBlockLayoutManager(IProgramCanvas canvas) : base(canvas)
        {
            this.template = new TemplateType();
        }

        public override void AlignComponents(Point location, BlockCollectionContext context, IEnumerable<IBlockComponent> blockComponents)
        {
            // The body is looked up before the template is filled, and it is aligned to the
            // template's block rectangle only if the block has one.
            var body = blockComponents.OfType<BlockBody>().FirstOrDefault();

            this.template.Fill(blockComponents, this.Canvas.View);
            this.template.LayoutAt(location);

            if (body != null)
            {
                body.Align(this.template.GetBlockRectangle());
            }
        }

        /// <summary>
        /// Lays out at Point.Empty and reads only the width; the compression argument does not
        /// affect the result.
        /// </summary>
        public override int GetBlockWidth(IBlock block, BlockCompression compression)
        {
            this.template.Fill(block.Components, this.Canvas.View);
            this.template.LayoutAt(Point.Empty);

            return this.template.GetBlockRectangle().Width;
        }
    }
}
