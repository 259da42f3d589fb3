/*
 * Supplies resources and reads or stores editor state for one input, keyed by input name; default
 * background image and coordinate system are recorded per name.
 */
using System.Collections.Generic;

namespace WelreVio.Data
{
    public interface IEditorResourcesProvider
    {
        List<IDataResource> GetResources(string inputName);
        void SetDefaultBackgroundImage(string inputName, BackgroundImageResource backgroundImage);
        void SetDefaultCoordinateSystem(string inputName, IDataResource usedSystemResource, IEnumerable<CoordinateSystemResource> allCoordinateSystems);
        IEditorState GetEditorState(string inputName);
        void SetEditorState(string inputName, IEditorState state);
    }
}
