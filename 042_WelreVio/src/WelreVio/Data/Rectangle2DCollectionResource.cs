/*
 * Port resource holding a set of 2D rectangles as raw data. It always reports itself as
 * calculated, and assigning Calculated has no effect.
 */
using Garmetra;
using WelreVio.Data;
using WelreVio.Program;

namespace WelreVio.Data
{
    public class Rectangle2DCollectionResource : IDataResource
    {
        public bool IsDefault { get; set; }

        public string Caption { get; set; }

        public string Details { get; set; }

        public string Identifier { get; set; }

        public Port Port { get; set; }

        public DataResourceSourceType Source { get; set; }

        public bool Calculated { get { return true; } private set { } }

        public bool Enabled { get; set; }

        public Garmetra.Data Rectangles { get; set; }
    }
}
