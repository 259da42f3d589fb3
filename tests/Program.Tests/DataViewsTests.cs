using System;
using System.Drawing;
using VideoBoxBase;
using Xunit;

namespace Program.Tests
{
    public class DataViewsTests
    {
        class Box : VideoBoxBase.VideoBoxBase { }

        // Video box layout: Normal puts the image at its own size at the top-left corner, Zoom
        // fits it with its proportions and centres it; points map between the two spaces.
        [Theory]
        [InlineData(VideoBoxSizeMode.Normal, 0, 1)]
        [InlineData(VideoBoxSizeMode.Zoom, 50, 2)]
        public void VideoBoxPlacesImageBySizeMode(VideoBoxSizeMode mode, int left, int scale)
        {
            using (var box = new Box { ClientSize = new Size(200, 100), SizeMode = mode })
            {
                box.SetImage(50, 50, 1, ImagePixelType.IMAGE_PIXEL_U8, 50, IntPtr.Zero);

                Assert.Equal(new Point(0, 0), box.PointToImageSpace(new Point(left, 0)));
                Assert.Equal(new Point(49, 49), box.PointToImageSpace(new Point(left + 50 * scale - 1, 50 * scale - 1)));
                Assert.Equal(new Point(-1, 0), box.PointToImageSpace(new Point(left - 1, 0)));
                Assert.Equal(new Point(left + 10 * scale + scale / 2, scale / 2), box.PointToControlSpace(new Point(10, 0)));
            }
        }

        // Array navigation: the shown item stays within 0..Count-1, and shrinking the array pulls
        // it back, telling the view each time the item changes.
        [Fact]
        public void ArrayNavigationKeepsItemInsideArray()
        {
            using (var menu = new WelreVio.Controls.ArrayHandlingMenu())
            {
                int changes = 0;
                menu.IndexChanged += (sender, e) => changes++;
                menu.Count = 5;
                menu.CurrentPage = 10;
                Assert.Equal(4, menu.CurrentPage);
                menu.CurrentPage = -3;
                Assert.Equal(0, menu.CurrentPage);
                menu.CurrentPage = 3;
                menu.Count = 2;
                Assert.Equal(1, menu.CurrentPage);
                Assert.Equal(4, changes);
            }
        }
    }
}
