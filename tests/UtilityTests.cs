/*
 * Checks Utility's fitting arithmetic and its bitmap rotation against small hand-worked cases.
 */
using System.Drawing;
using TELLAFEN.PhotoView.Helper;
using Xunit;

namespace TELLAFEN.PhotoView.Tests
{
    public class UtilityTests
    {
        [Fact]
        public void WidthHeightZoom_FitsLargePictureAndKeepsOneThatFits()
        {
            Assert.Equal(System.Tuple.Create(700.0, 350.0), Utility.WidthHeightZoom(2000, 1000, 700, 400, true));
            // 300x200 already fits and stays as it is with keepSmall; without keepSmall, the
            // tighter ratio min(700/300, 400/200) = 2 gives 600x400.
            Assert.Equal(System.Tuple.Create(300.0, 200.0), Utility.WidthHeightZoom(300, 200, 700, 400, true));
            Assert.Equal(System.Tuple.Create(600.0, 400.0), Utility.WidthHeightZoom(300, 200, 700, 400, false));
        }

        [Fact]
        public void Rotate_TurnsClockwiseForPositiveAndLeavesTheSource()
        {
            using (var source = new Bitmap(3, 2))
            {
                source.SetPixel(0, 0, Color.Red);
                using (var right = new Utility().Rotate(source, 90))
                using (var left = new Utility().Rotate(source, -90))
                {
                    Assert.Equal(new Size(2, 3), right.Size);
                    // A clockwise quarter turn of the 3x2 picture sends its top-left pixel to (1,
                    // 0) of the 2x3 result, and the counter-clockwise turn sends it to (0, 2).
                    Assert.Equal(Color.Red.ToArgb(), right.GetPixel(1, 0).ToArgb());
                    Assert.Equal(Color.Red.ToArgb(), left.GetPixel(0, 2).ToArgb());
                }
                Assert.Equal(new Size(3, 2), source.Size);
            }
        }
    }
}
