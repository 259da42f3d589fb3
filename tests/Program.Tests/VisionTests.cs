using BravaRex;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// Managed rules of the vision library's value types: they run without the native library.
    /// </summary>
    public class VisionTests
    {
        [Fact]
        public void Circle2DEqualsTreatsNaNAsEqualButOperatorDoesNot()
        {
            Circle2D a = new Circle2D { Center = new Point2D(1, 2), Radius = float.NaN };
            Circle2D b = new Circle2D { Center = new Point2D(1, 2), Radius = float.NaN };

            Assert.True(a.Equals(b));
            Assert.True(Circle2D.Equals(a, b));
            Assert.False(a == b);
            Assert.True(a != b);
        }

        [Theory]
        [InlineData(1, 2, 3, 4, true)]
        [InlineData(1, 2, 3, 5, false)]
        [InlineData(0, 2, 3, 4, false)]
        public void BoxComparesAllFourFields(int x, int y, int width, int height, bool equal)
        {
            Box a = new Box(1, 2, 3, 4);
            Box b = new Box(x, y, width, height);

            Assert.Equal(equal, a.Equals(b));
            Assert.Equal(equal, a == b);
            Assert.Equal(!equal, a != b);
            Assert.Equal(equal, a.Equals((object)b));
        }

        [Fact]
        public void DefaultValuesWithNullNamesCompareAndHash()
        {
            Assert.True(new ClassConfidence().IsDefault);
            Assert.Equal(default(ClassConfidence).GetHashCode(), new ClassConfidence().GetHashCode());
            Assert.True(new OcrCandidate().IsDefault);
            Assert.Equal(default(OcrCandidate).GetHashCode(), new OcrCandidate().GetHashCode());
            Assert.True(new StringLabel().Equals(new StringLabel()));
            Assert.Equal(default(StringLabel).GetHashCode(), new StringLabel().GetHashCode());
            Assert.False(new NullableValue<int>(1).Equals((object)1));
        }

        [Fact]
        public void EmptyWrappersCompareCopyAndDisposeWithoutTheNativeLibrary()
        {
            Assert.True(new PathFittingField().Equals(new PathFittingField()));
            using (SpatialMap map = new SpatialMap(null))
                Assert.True(map.IsEmpty);
            new QRCode().Dispose();
            new ShapeRegion().Dispose();
        }

        [Fact]
        public void SerializerLoadRejectsBadPathsBeforeReading()
        {
            Assert.Throws<System.ArgumentNullException>(() => BravaRex.Serialization.Serializer.Load<Box>(null));
            Assert.Throws<System.ArgumentException>(() => BravaRex.Serialization.Serializer.Load<Box>("  "));
            string missing = System.IO.Path.Combine(System.IO.Path.GetTempPath(), System.Guid.NewGuid().ToString("N"));
            var e = Assert.Throws<System.IO.FileNotFoundException>(() => BravaRex.Serialization.Serializer.Load<Box>(missing));
            Assert.Equal(missing, e.FileName);
            Assert.Contains("Box", e.Message);
        }
    }
}
