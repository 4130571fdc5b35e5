using System;
using System.Drawing;

namespace TELLAFEN.PhotoView.Helper
{
    /// <summary>
    /// 图片计算工具
    /// </summary>
    public class Utility
    {
        /// <summary>
        /// 旋转图片，返回新的图片，原图不变
        /// </summary>
        /// <param name="bitmap">原图</param>
        /// <param name="angle">旋转角度,90的倍数,正数顺时针,负数逆时针</param>
        public Bitmap Rotate(Bitmap bitmap, int angle)
        {
            var rotate = (Bitmap)bitmap.Clone();
            // -90 and 270 turn alike, three quarter turns clockwise.
            switch ((angle % 360 + 360) % 360)
            {
                case 90:
                    rotate.RotateFlip(RotateFlipType.Rotate90FlipNone);
                    break;
                case 180:
                    rotate.RotateFlip(RotateFlipType.Rotate180FlipNone);
                    break;
                case 270:
                    rotate.RotateFlip(RotateFlipType.Rotate270FlipNone);
                    break;
            }
            return rotate;
        }

        /// <summary>
        /// 按宽高比计算放入指定区域后的宽高
        /// </summary>
        /// <param name="width">图片宽</param>
        /// <param name="height">图片高</param>
        /// <param name="maxWidth">区域宽</param>
        /// <param name="maxHeight">区域高</param>
        /// <param name="keepSmall">为true时,已能放入区域的图片保持原大小</param>
        /// <returns>缩放后的宽和高</returns>
        public static Tuple<double, double> WidthHeightZoom(double width, double height, double maxWidth, double maxHeight, bool keepSmall)
        {
            if (keepSmall && width <= maxWidth && height <= maxHeight)
            {
                return Tuple.Create(width, height);
            }
            // The tighter side decides, e.g. 2000x1000 into 700x400 takes 700/2000 and gives 700x350.
            double zoom = Math.Min(maxWidth / width, maxHeight / height);
            return Tuple.Create(width * zoom, height * zoom);
        }
    }
}
