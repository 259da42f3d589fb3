/*
 * A layout element that holds child elements and can lay out, resize, clear, add and lock them.
 */
using System.Collections.Generic;

namespace WelreVio.Controls.ProgramEditor.Layout
{
    internal interface ILayoutElementContainer : ILayoutElement
    {
        IEnumerable<ILayoutElement> Elements { get; }
        void Layout();
        void Resize();
        void Clear();
        void AddElement(ILayoutElement element);
        void AddElements(IEnumerable<ILayoutElement> elements);
        void LockElements();
    }
}
