using System.Globalization;
using System.Threading;
using BravaRex;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// Managed rules of the vision library's value types: they run without the native library.
    /// </summary>
    public class VisionTests
    {
        public VisionTests()
        {
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
        }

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

        [Fact]
        public void Circle2DTextHoldsCenterRadiusAndCoordinates()
        {
            Circle2D c = new Circle2D { Center = new Point2D(1.5f, 2f), Radius = 3f };

            Assert.Equal("1.5, 2, 3, 1.5, 2", c.ToString());
            Assert.Equal(1.5f, c.X);
            Assert.Equal(2f, c.Y);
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
        public void BoxDefaultAndText()
        {
            Assert.True(new Box().IsDefault);
            Assert.True(Box.Default.IsDefault);
            Assert.False(new Box(0, 0, 1, 0).IsDefault);
            Assert.Equal("1, 2, 3, 4", new Box(1, 2, 3, 4).ToString());
        }

        [Fact]
        public void Point2DFromIntegersEqualsFromFloats()
        {
            Point2D a = new Point2D(3, 4);
            Point2D b = new Point2D(3f, 4f);

            Assert.Equal(a, b);
            Assert.True(a == b);
            Assert.Equal(a.GetHashCode(), b.GetHashCode());
            Assert.Equal("3, 4", a.ToString());
            Assert.False(a.Equals((object)new Box(3, 4, 0, 0)));
        }

        [Fact]
        public void CoordinateSystemFromPointHasNoRotationAndUnitScale()
        {
            CoordinateSystem2D system = new Point2D(5, 6);

            Assert.Equal(new Point2D(5, 6), system.Origin);
            Assert.Equal(0f, system.Angle);
            Assert.Equal(1f, system.Scale);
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
