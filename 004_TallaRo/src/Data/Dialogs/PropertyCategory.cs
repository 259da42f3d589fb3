/*
 * Attribute holding a category title set once in its constructor.
 */
using System;

namespace TallaRo.Data.Dialogs
{
    class PropertyCategory:Attribute
    {
        public string Title { get; }

        public PropertyCategory(string title)
        {
            Title=title;
        }
    }
}
