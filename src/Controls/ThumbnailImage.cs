/*
 * Loads the file named by ThumbnailPath and shows a scaled-down copy of it as the control's
 * Source. PSD files are decoded by CPSD and turned into a System.Drawing bitmap; other files are
 * read into memory and opened by System.Drawing. In both cases GetThumbnailImage scales the
 * picture to the control's Width and Height, using the picture's own size for any side that is
 * unset. The result is then copied into a WPF BitmapSource.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace TELLAFEN.PhotoView.Controls
{
    /// <summary>
    /// 预览图（缩略图）
    /// </summary>
    public class ThumbnailImage : System.Windows.Controls.Image
    {
        public static readonly DependencyProperty ThumbnailPathDependencyProperty = DependencyProperty.Register("ThumbnailPath", typeof(string), typeof(ThumbnailImage), new PropertyMetadata(ThumbnailPathPropertyChangedCallback));

        public override void BeginInit()
        {
            base.BeginInit();
        }
        public string ThumbnailPath
        {
            get { return (string)GetValue(ThumbnailPathDependencyProperty); }
            set { SetValue(ThumbnailPathDependencyProperty, value); }
        }

        private static void ThumbnailPathPropertyChangedCallback(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            // A null path, a missing file or a failed PSD load leaves the current Source
            // unchanged.
            if (args.NewValue == null) return;
            var img = obj as ThumbnailImage;
            var path = args.NewValue.ToString();
            if (File.Exists(path))
            {
                var extension = System.IO.Path.GetExtension(path);
                if (extension.Equals(".psd", StringComparison.CurrentCultureIgnoreCase))
                {
                    var psd = new SimplePsd.CPSD();
                    var result = psd.Load(path);
                    if (result == 0)
                    {
                        // Width and Height are NaN until set, so an unset side takes the picture's
                        // size and a set side is used as it is; with Width 120 and an 800 by 600
                        // picture, the thumbnail is 120 by 600.
                        if (double.IsNaN(img.Width))
                            img.Width = psd.GetWidth();
                        if (double.IsNaN(img.Height))
                            img.Height = psd.GetHeight();
                        // FromHbitmap copies the picture, so the PSD loader's HBITMAP is deleted at
                        // once.
                        var psdHBitmap = psd.GetHBitmap();
                        var bitmap = System.Drawing.Image.FromHbitmap(psdHBitmap);
                        ExtensionImage.DeleteObject(psdHBitmap);
                        // Convert.ToInt32 rounds to the nearest integer, and halves go to the even
                        // one, so a Width of 99.5 gives 100.
                        var thumBitmap = bitmap.GetThumbnailImage(Convert.ToInt32(img.Width), Convert.ToInt32(img.Height), () => true, IntPtr.Zero);
                        // WPF copies the pixels, so the HBITMAP from GetHbitmap is deleted after
                        // use.
                        var hBitmap = ((Bitmap)thumBitmap).GetHbitmap();
                        var tBitmapSource = Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
                        ExtensionImage.DeleteObject(hBitmap);
                        img.Source = tBitmapSource;
                        thumBitmap.Dispose();
                        bitmap.Dispose();
                    }
                }
                else
                {
                    // Reading the bytes first keeps the file unlocked; the using block disposes
                    // the full-size bitmap.
                    using (var bitmap = System.Drawing.Image.FromStream(new MemoryStream(File.ReadAllBytes(path))))
                    {
                        if (double.IsNaN(img.Width))
                            img.Width = bitmap.Width;
                        if (double.IsNaN(img.Height))
                            img.Height = bitmap.Height;
                        var thumBitmap = bitmap.GetThumbnailImage(Convert.ToInt32(img.Width), Convert.ToInt32(img.Height), () => true, IntPtr.Zero);
                        // WPF copies the pixels, so the HBITMAP is deleted right after the
                        // conversion.
                        var hBitmap = ((Bitmap)thumBitmap).GetHbitmap();
                        var tBitmapSource = Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
                        ExtensionImage.DeleteObject(hBitmap);
                        img.Source = tBitmapSource;
                        thumBitmap.Dispose();
                    }
                }
            }

        }

        public override void EndInit()
        {
            base.EndInit();
        }
    }
}
