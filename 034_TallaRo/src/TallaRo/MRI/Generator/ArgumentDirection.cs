/*
 * Flag values where IO is Input and Output combined, and Invalid sets neither bit.
 */
using System;
using Garmetra;
using System.Xml.XPath;
using System.CodeDom.Compiler;

namespace TallaRo.MRI.Generator
{
    [Flags]
    internal enum ArgumentDirection
    {
        Invalid = 0,
        Input = 1,
        Output = 2,
        IO = 3
    }
}
