/*
 * Attribute holding a single definition string, set once in its constructor.
 */
using System;

namespace TallaRo.Data.Dialogs
{
    class GarmetraType:Attribute
    {
        public string Definition { get;}

        public GarmetraType(string definition)
        {
            this.Definition = definition;
        }
    }
}
