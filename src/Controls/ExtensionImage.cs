/*
 * Shows the picture file named by the DataSource path in a WPF Image, and picks a loader by file
 * extension. A GIF is kept as a System.Drawing bitmap that ImageAnimator steps through. Each frame
 * change is sent to the UI dispatcher, which takes a new BitmapSource copy of the current frame
 * and sets it as Source. PSD files are decoded by the CPSD reader and other files by WPF's
 * BitmapImage, and both set Width and Height to the picture's pixel size. Moving the path away
 * from a GIF, or unloading the control, stops the animation.
 */
using System;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Image = System.Windows.Controls.Image;

namespace TELLAFEN.PhotoView.Controls
{
    /// <summary>
    /// 扩展图片类，支持gif动态图片,psd格式文件
    /// </summary>
    public class ExtensionImage : Image
    {
        /// <summary>
        /// Each change of DataSource, including to null, runs DataImagePropertyChangedCallback;
        /// setting the same value again does not.
        /// </summary>
        public static readonly DependencyProperty DataSourceDependencyProperty = DependencyProperty.Register("DataSource", typeof(string), typeof(ExtensionImage), new PropertyMetadata(DataImagePropertyChangedCallback));
        /// <summary>
        /// Holds the GIF being animated; ImageAnimator advances its active frame, and
        /// GetBitmapSource copies from it.
        /// </summary>
        public System.Drawing.Bitmap _bitmap;
        public BitmapSource _bitmapSource;
        public bool IsAnimate { get; set; }

        [DllImport("gdi32.dll", EntryPoint = "DeleteObject", CharSet = CharSet.Auto, SetLastError = true)]
        internal static extern bool DeleteObject(IntPtr hObject);
        public string DataSource
        {
            get { return (string)GetValue(DataSourceDependencyProperty); }
            set { SetValue(DataSourceDependencyProperty, value); }
        }

        private static void DataImagePropertyChangedCallback(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var img = obj as ExtensionImage;
            var path = args.NewValue == null ? null : args.NewValue.ToString();
            // The old path's extension decides whether an animation must be stopped, so that
            // ImageAnimator stops calling OnFrameChanged for the previous GIF.
            if (args.OldValue != null)
            {
                var oldpath = args.OldValue.ToString();
                if (System.IO.Path.GetExtension(oldpath).Equals(".gif", StringComparison.CurrentCultureIgnoreCase))
                {
                    img.StopAnimate();
                }
            }
            // An empty path or a file that does not exist clears the picture and turns off frame
            // updates through IsAnimate.
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                img.IsAnimate = false;
                img.Source = null;
                return;
            }
            var extension = System.IO.Path.GetExtension(path);
            if (extension.Equals(".gif", StringComparison.CurrentCultureIgnoreCase))
            {
                // The previous GIF's bitmap is no longer animated, so it is disposed before it is
                // replaced.
                if (img._bitmap != null)
                    img._bitmap.Dispose();
                // The bytes are read into memory so the file is not held open; GDI+ needs the
                // stream for the bitmap's whole life, so it is not disposed here.
                img._bitmap = new System.Drawing.Bitmap(new MemoryStream(File.ReadAllBytes(path)));
                img.Width = img._bitmap.Width;
                img.Height = img._bitmap.Height;
                img._bitmapSource = img.GetBitmapSource();
                img.Source = img._bitmapSource;
                img.IsAnimate = true;
                img.StartAnimate();
            }
            else if (extension.Equals(".psd", StringComparison.CurrentCultureIgnoreCase))
            {
                var psd = new SimplePsd.CPSD();
                var result = psd.Load(path);
                // On any non-zero result from Load, the previous Source stays as it was.
                if (result == 0)
                {
                    // FromHbitmap copies the picture, so the PSD loader's HBITMAP is deleted at once.
                    var psdHBitmap = psd.GetHBitmap();
                    var bitmap = System.Drawing.Image.FromHbitmap(psdHBitmap);
                    DeleteObject(psdHBitmap);
                    // Re-encoding as BMP gives BitmapImage a stream it can decode; with OnLoad
                    // caching the decode happens in EndInit, so the stream can be closed
                    // afterwards.
                    var ms = new MemoryStream();
                    bitmap.Save(ms, ImageFormat.Bmp);
                    bitmap.Dispose();

                    var bitmapimage = new BitmapImage();
                    bitmapimage.BeginInit();
                    bitmapimage.CacheOption = BitmapCacheOption.OnLoad;
                    bitmapimage.StreamSource = ms;
                    bitmapimage.EndInit();
                    bitmapimage.Freeze();
                    ms.Close();
                    img.Source = bitmapimage;
                    img.Width = bitmapimage.PixelWidth;
                    img.Height = bitmapimage.PixelHeight;
                    img.Stretch = Stretch.Uniform;
                }
            }
            else
            {
                img.IsAnimate = false;
                var bitmapimage = new BitmapImage();
                bitmapimage.BeginInit();
                bitmapimage.CacheOption = BitmapCacheOption.OnLoad;
                // With OnLoad caching the bytes are decoded in EndInit; Freeze makes the image
                // read-only and usable from other threads.
                bitmapimage.StreamSource = new MemoryStream(File.ReadAllBytes(path));
                bitmapimage.EndInit();
                bitmapimage.Freeze();
                img.Source = bitmapimage;
                img.Width = bitmapimage.PixelWidth;
                img.Height = bitmapimage.PixelHeight;
                img.Stretch = Stretch.Uniform;
            }
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            Loaded += Image_Loaded;
            Unloaded += Image_Unloaded;
        }

        private void Image_Loaded(object sender, RoutedEventArgs e)
        {

        }

        private void Image_Unloaded(object sender, RoutedEventArgs e)
        {
            // Unloading stops the animator from calling back into this control.
            StopAnimate();
        }
        public void StartAnimate()
        {
            System.Drawing.ImageAnimator.Animate(_bitmap, OnFrameChanged);
        }

        public void StopAnimate()
        {
            System.Drawing.ImageAnimator.StopAnimate(_bitmap, OnFrameChanged);
        }

        private void OnFrameChanged(object sender, EventArgs e)
        {
            //如果IsAnimate=false，动画会停在最后一帧，GIF动画才真正停止
            if (!IsAnimate) return;
            // ImageAnimator raises this on its own timer thread, so the frame update is queued to
            // the control's dispatcher.
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new FrameUpdatedEventHandler(FrameUpdatedCallback));
        }
        private void FrameUpdatedCallback()
        {
            if (!IsAnimate) return;
            // UpdateFrames moves each animated image to the frame its timing calls for, before the
            // copy is taken.
            System.Drawing.ImageAnimator.UpdateFrames();
            if (_bitmapSource != null)
                _bitmapSource.Freeze();

            // Each frame needs a new copy, because a BitmapSource made from an HBITMAP keeps the
            // pixels as they were when it was made.
            _bitmapSource = GetBitmapSource();
            Source = _bitmapSource;
            InvalidateVisual();
        }

        private BitmapSource GetBitmapSource()
        {
            var handle = IntPtr.Zero;
            try
            {
                // The HBITMAP is a GDI object that the WPF copy does not own, so it is deleted in
                // finally even when the conversion throws.
                handle = _bitmap.GetHbitmap();
                return Imaging.CreateBitmapSourceFromHBitmap(handle, IntPtr.Zero, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
            }
            finally
            {
                if (handle != IntPtr.Zero)
                    DeleteObject(handle);
            }
        }
        public delegate void FrameUpdatedEventHandler();
    }
}
