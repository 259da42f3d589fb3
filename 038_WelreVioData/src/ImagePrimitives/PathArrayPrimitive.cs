/*
 * Loads an array of paths through the base array class, then gives every path in it, including
 * paths inside nested path arrays, the smallest average point spacing found among them.
 * PathPrimitive decides from that spacing whether to draw vertex markers, so all paths of one
 * array switch markers on or off together.
 */
using System;
using ZENLEVIO.Common;

namespace WelreVio.Data.ImagePrimitives
{
    class PathArrayPrimitive : ColoredPrimitivesArray
    {
        public PathArrayPrimitive(string elementTypeName) : base(elementTypeName)
        {
        }

        protected override unsafe bool LoadData(Garmetra.Type type, byte* data)
        {
            if (!base.LoadData(type, data)) return false;
            SetAveragePointDistance(GetMinAveragePointDistance());
            return true;
        }

        private float GetMinAveragePointDistance()
        {
            // The result starts at float.MaxValue, so an array without paths returns it unchanged.
            // For child spacings 5.5 and 3 the result is 3.
            float result = float.MaxValue;
            foreach (var primitive in primitives)
            {
                var pathPrimitive = primitive as PathPrimitive;
                if (pathPrimitive != null) result = Math.Min(result, pathPrimitive.AveragePointDistance);
                var pathArrayPrimitive = primitive as PathArrayPrimitive;
                if (pathArrayPrimitive != null)
                    result = Math.Min(result, pathArrayPrimitive.GetMinAveragePointDistance());
            }
            return result;
        }

        /// <summary>
        /// Walks the same tree as GetMinAveragePointDistance and overwrites each path's own
        /// spacing.
        /// </summary>
        private void SetAveragePointDistance(float value)
        {
            foreach (var primitive in primitives)
            {
                var pathPrimitive = primitive as PathPrimitive;
                if (pathPrimitive != null) pathPrimitive.AveragePointDistance = value;
                var pathArrayPrimitive = primitive as PathArrayPrimitive;
                if (pathArrayPrimitive != null)
                    pathArrayPrimitive.SetAveragePointDistance(value);
            }
        }
    }
}
