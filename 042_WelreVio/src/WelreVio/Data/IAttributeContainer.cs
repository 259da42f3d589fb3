/*
 * Stores named attributes, each holding a string value and a byte array.
 */
using System;
using System.Collections.Generic;

namespace WelreVio.Data
{
    public interface IAttributeContainer
    {
        void SetAttribute(string name, string value, byte[] data);
        Tuple<string, byte[]> GetAttribute(string name);
        IEnumerable<Tuple<string, string, byte[]>> Attributes();
    }
}
