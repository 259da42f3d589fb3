/*
 * An icon part for filters of the I/O function and loop generator kinds, with a fixed translated
 * title and description for each kind. The image, resource name and tooltip texts are chosen by
 * switching on the filter type. Unlisted types get a null image and empty tooltip text.
 */
using System;
using System.Drawing;
using TallaRo.Drawing;
using WelreVio.Repository;
using ZENLEVIO.Common;

namespace WelreVio.Controls.ProgramEditor
{
    partial class BlockLabel
    {
        private class FilterImageLabelPart : ImageLabelPart
        {
            /// <summary>
            /// The three cases here must match the ones in GetFilterImageName, GetTip and
            /// GetTipDocument, and the filter types the factory passes in.
            /// </summary>
            static Image GetFilterImage(FilterType filterType)
            {
                switch (filterType)
                {
                    case FilterType.IOLoopGenerator:
                        return WelreVio.Resources.ProgramEditor.loop_io_generator_filter;
                    case FilterType.IOFunction:
                        return WelreVio.Resources.ProgramEditor.loop_io_function;
                    case FilterType.LoopGenerator:
                        return WelreVio.Resources.ProgramEditor.loop_generator_filter;
                    default:
                        return null;
                }
            }

            /// <summary>
            /// nameof gives the resource property's name, which the tooltip document uses to refer
            /// to the image.
            /// </summary>
            static string GetFilterImageName(FilterType filterType)
            {
                switch (filterType)
                {
                    case FilterType.IOLoopGenerator:
                        return nameof(WelreVio.Resources.ProgramEditor.loop_io_generator_filter);
                    case FilterType.IOFunction:
                        return nameof(WelreVio.Resources.ProgramEditor.loop_io_function);
                    case FilterType.LoopGenerator:
                        return nameof(WelreVio.Resources.ProgramEditor.loop_generator_filter);
                    default:
                        return null;
                }
            }

            private readonly FilterType filterType;

            /// <summary>
            /// The base class gets empty tooltip strings, so the tooltip texts here come from the
            /// switches in GetTip and GetTipDocument rather than from the base fields.
            /// </summary>
            public FilterImageLabelPart(FilterType filterType) : base(GetFilterImage(filterType), GetFilterImageName(filterType))
            {
                this.filterType = filterType;
            }

            /// <summary>
            /// Outputs are cleared first so an unlisted filter type returns empty strings and an
            /// empty location.
            /// </summary>
            public override void GetTip(
                Point location,
                out string tip,
                out string title,
                out Point tipLocation)
            {
                tip = string.Empty;
                title = string.Empty;
                tipLocation = Point.Empty;

                switch (filterType)
                {
                    case FilterType.IOLoopGenerator:
                        title = Translator.Tr("Input/Output Loop Generator");
                        tip = Translator.Tr("This kind of filters creates a loop. In consecutive iterations creates an element using an external device. New values may change even if application is paused.");
                        break;
                    case FilterType.IOFunction:
                        title = Translator.Tr("Input/Output Function");
                        tip = Translator.Tr("Result of this filter depends on the external resources.");
                        break;
                    case FilterType.LoopGenerator:
                        title = Translator.Tr("Loop Generator");
                        tip = Translator.Tr("This filter creates loop and produces new results in next iterations.");
                        break;
                }

                // The tooltip is anchored at the image's top-right corner, and only when there is
                // text to show.
                if (!string.IsNullOrEmpty(tip))
                {
                    tipLocation = new Point(ImageRect.Right, ImageRect.Top);
                }
            }

            /// <summary>
            /// The rich tooltip shows the icon, then the title, a line break and the description.
            /// </summary>
            protected override ToolTipDocument GetTipDocument()
            {
                var document = new ToolTipDocument().AddImage(ImageName, null, null);
                switch (filterType)
                {
                    case FilterType.IOLoopGenerator:
                        document.AddText(Translator.Tr("Input/Output Loop Generator"), FontStyle.Regular);
                        document.FeedLine();
                        document.AddText(Translator.Tr("This kind of filters creates a loop. In consecutive iterations creates an element using an external device. New values may change even if application is paused."), FontStyle.Regular);
                        break;
                    case FilterType.IOFunction:
                        document.AddText(Translator.Tr("Input/Output Function"), FontStyle.Regular);
                        document.FeedLine();
                        document.AddText(Translator.Tr("Result of this filter depends on the external resources."), FontStyle.Regular);
                        break;
                    case FilterType.LoopGenerator:
                        document.AddText(Translator.Tr("Loop Generator"), FontStyle.Regular);
                        document.FeedLine();
                        document.AddText(Translator.Tr("This filter creates loop and produces new results in next iterations."), FontStyle.Regular);
                        break;
                }
                return document;
            }

            /// <summary>
            /// Overrides the base test, which needs non-empty tooltip text. The base text is empty
            /// here, so a tooltip is offered for any point inside the image.
            /// </summary>
            public override bool HasTip(Point location)
            {
                return ImageRect.Contains(location);
            }
        }
    }
}
