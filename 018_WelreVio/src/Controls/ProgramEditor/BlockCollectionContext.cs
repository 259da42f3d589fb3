/*
 * Immutable value carrying the block width, port width and scale shared by a collection of blocks.
 * It compares by value, so layout code can tell whether these inputs changed.
 */
using System;

namespace WelreVio.Controls.ProgramEditor
{
    public struct BlockCollectionContext : IEquatable<BlockCollectionContext>
    {
        public int BlockWidth { get; }

        public int PortWidth { get; }

        public float Scale { get; }

        public BlockCollectionContext(int blockWidth, int portWidth, float scale)
        {
            BlockWidth = blockWidth;
            PortWidth = portWidth;
            Scale = scale;
        }

        public override bool Equals(object obj)
        {
            return obj is BlockCollectionContext context && Equals(context);
        }

        public override string ToString()
        {
            return $"BlockCollectionContext";
        }

        public bool Equals(BlockCollectionContext other)
        {
            // Scales closer than 0.001 count as equal. GetHashCode therefore leaves Scale out and
            // hashes only the two widths, keeping equal values on equal hashes.
            return BlockWidth == other.BlockWidth && PortWidth == other.PortWidth && Math.Abs(Scale - other.Scale) < 0.001f;
        }

        public override int GetHashCode()
        {
            return BlockWidth ^ PortWidth;
        }
    }
}
