/*
 * An element is an image item with a thumbnail, tip text and a file path; a provider hands out the
 * list of elements.
 */
using System.Collections.Generic;
using System.Drawing;

namespace TallaRo.Data.Dialogs
{
    public interface IElement
    {
        Image ThumbnailImage { get; }
        string GetTip();
        string FriendlyFileName { get; }
        string FilePath { get; }
    }

    public interface IElementsProvider
    {
        List<IElement> GetElements();
    }
}
