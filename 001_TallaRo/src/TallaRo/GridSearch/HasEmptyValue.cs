/*
 * Marker attribute with no members, which only signals its presence.
 */
using System;

namespace TallaRo.GridSearch
{
    public class HasEmptyValue : Attribute
    {
        public HasEmptyValue()
        {
        }
    }
}
