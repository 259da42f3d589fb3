/*
 * Aligns one view element and reports its size change, or aligns all of them.
 */
using System.Drawing;

namespace WelreVio.Controls.ProgramEditor
{
    public interface IViewLayoutManager
    {
        void AlignViewElement(IProgramViewElement element, out Size sizeOffset);
        Size AlignViewElements();
    }
}
