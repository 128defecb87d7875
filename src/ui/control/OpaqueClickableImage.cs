/*
 * Limits hit testing to the image's visibly opaque pixels, so clicks on near-transparent areas, or
 * on an image without a bitmap source, pass through to elements beneath.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace CytoDetectViewer.ui.control
{
    public class OpaqueClickableImage : Image
    {
        protected override HitTestResult HitTestCore(PointHitTestParameters hitTestParameters)
        {
            // ImageSource から 0 から 255 の不透明度情報を取り出します。
            var bmp = this.Source as BitmapSource;
            if (bmp == null) return null;
            // Scales the hit point from layout units to source pixels: X 50 on a 200-wide control
            // showing a 400-pixel bitmap gives x 100; clamping keeps edge hits in range.
            int x = (int)(hitTestParameters.HitPoint.X / this.ActualWidth * bmp.PixelWidth);
            int y = (int)(hitTestParameters.HitPoint.Y / this.ActualHeight * bmp.PixelHeight);
            x = Math.Min(Math.Max(x, 0), bmp.PixelWidth - 1);
            y = Math.Min(Math.Max(y, 0), bmp.PixelHeight - 1);
            var bytes = new byte[4];
            bmp.CopyPixels(new Int32Rect(x, y, 1, 1), bytes, 4, 0);
            // Treats the fourth byte as alpha, as in 32-bit BGRA formats.
            if (bytes[3] < 10) return null;  // 透明を閾値に対当たり判定無し

            return new PointHitTestResult(this, hitTestParameters.HitPoint);  // 通常のヒット結果を返す。
        }
    }
}
