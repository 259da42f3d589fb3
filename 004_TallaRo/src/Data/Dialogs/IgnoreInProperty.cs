/*
 * Marker attribute with no data; its presence is its only content.
 */
using System;

namespace TallaRo.Data.Dialogs
{
    class IgnoreInProperty : Attribute
    {
        public IgnoreInProperty()
        {
        }
    }
}
