/*
 * Drives the main photo viewer window. It builds the view model and carries out the view model's
 * UI command strings: save, gif, opendir, fullscreen and closefullscreen. It also turns mouse
 * wheel, drag and drop and thumb drags into view model changes. Opening a folder or a set of files
 * replaces ImageList and starts a background thread that queues one dispatcher call every 100 ms,
 * each setting one item's ThumbnailImagePath, so thumbnails appear gradually. Both load paths
 * share loadImageThread and loadImageThreadID: every new load aborts the running loader, empties
 * the list and takes a fresh tick stamp, and calls still queued by an older load see a different
 * stamp and do nothing.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using TELLAFEN.PhotoView.Controls;
using TELLAFEN.PhotoView.ViewModel;

namespace TELLAFEN.PhotoView
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : CommonWindow
    {
        /// <summary>
        /// The one view model of the window. It is the DataContext, and every handler here reads
        /// and writes it.
        /// </summary>
        MainWindowViewModel vm;

        /// <summary>
        /// Loader that feeds thumbnails for the current list. It is replaced on every load and
        /// aborted first if it has not stopped.
        /// </summary>
        System.Threading.Thread loadImageThread = null;

        /// <summary>
        /// Stamp of the current load, taken from DateTime.Now.Ticks. Each queued thumbnail call
        /// carries the stamp it was created with and acts only while that still equals this field,
        /// so a newer load makes work queued by an older one do nothing.
        /// </summary>
        long loadImageThreadID = 0;

        public MainWindow()
        {
            vm = new MainWindowViewModel();
            InitializeComponent();
            this.DataContext = vm;
            // Makes this window reachable through ViewModelInteroperate.MainWindow.
            ViewModelInteroperate.MainWindow = this;
            vm.HistoryIndex = vm.CurrentIndex = 0;
            // Hands the thumbnail strip's ScrollViewer to the view model.
            vm.ImageListScroll = scrollViewer;

            // A path stored under ReceiveFile in the application properties is opened at startup:
            // its whole folder is listed, with that file as the current picture.
            if (Application.Current.Properties.Contains("ReceiveFile"))
            {
                var dir = Application.Current.Properties["ReceiveFile"].ToString();
                this.LoadImageList(dir);
            }


            // Caps the window 10 pixels above the work area in each direction; closefullscreen
            // restores this same cap.
            this.MaxHeight = System.Windows.SystemParameters.WorkArea.Height + 10;
            this.MaxWidth = System.Windows.SystemParameters.WorkArea.Width + 10;
            vm.UICommandEvent += Vm_UICommandEvent;
            // Starting size given to the view model before the first layout; OnRenderSizeChanged
            // later overwrites it with the real size.
            vm.CurrentWindowWidth = 800;
            vm.CurrentWindowHeight = 500;
            vm.AutomaticScaling();
        }


        private void Vm_UICommandEvent(string obj)
        {
            // Both save commands share one SaveFileDialog that returns to its starting folder; a
            // cancelled dialog writes nothing.
            if (obj == "save" || obj == "gif")
            {
                Microsoft.Win32.SaveFileDialog save = new Microsoft.Win32.SaveFileDialog();
                save.RestoreDirectory = true;
                if (obj == "save")
                {

                    // The filter and default extension both come from the current image's
                    // extension, so the copy keeps that extension.
                    var extension = System.IO.Path.GetExtension(vm.CurrentImage);

                    save.Filter = string.Format("图像文件(*.bmp,*.jpg,*.png,*.jpeg,*.gif)|*{0}", extension);
                    save.DefaultExt = extension;
                    if (save.ShowDialog() == true)
                    {
                        // PSD goes through SimplePsd: the loaded image is taken as a GDI bitmap,
                        // rotated by ImageAngle and written as PNG.
                        if (extension.Equals(".psd", StringComparison.CurrentCultureIgnoreCase))
                        {
                            SimplePsd.CPSD cs = new SimplePsd.CPSD();//创建PSD对象
                            int result = cs.Load(vm.CurrentImage);//加载PSD文件，如无法加载请检查文件格式 

                            // Only a result of 0 writes a file; any other result skips saving
                            // without a message.
                            if (result == 0)
                            {

                                // FromHbitmap copies the picture, so the PSD loader's HBITMAP is
                                // deleted at once.
                                var psdHBitmap = cs.GetHBitmap();
                                var bitmap = System.Drawing.Image.FromHbitmap(psdHBitmap);
                                ExtensionImage.DeleteObject(psdHBitmap);
                                var rotate = new Helper.Utility().Rotate(bitmap, vm.ImageAngle);
                                // Output is always PNG, and every ".psd" in the chosen name
                                // becomes ".png".
                                rotate.Save(save.FileName.Replace(".psd", ".png"), System.Drawing.Imaging.ImageFormat.Png);
                                bitmap.Dispose();
                                rotate.Dispose();

                            }
                        }
                        else if (vm.ImageAngle == 0 || extension.Equals(".gif", StringComparison.CurrentCultureIgnoreCase))
                        {
                            System.IO.File.Copy(vm.CurrentImage, save.FileName, true);
                        }
                        else
                        {
                            // Other rotated images are decoded, rotated and saved in the source's
                            // own RawFormat, so a rotated JPEG stays a JPEG.
                            var bitmap = new System.Drawing.Bitmap(vm.CurrentImage);
                            var rotate = new Helper.Utility().Rotate(bitmap, vm.ImageAngle);
                            rotate.Save(save.FileName, bitmap.RawFormat);
                            bitmap.Dispose();
                            rotate.Dispose();
                        }
                    }

                }
                else if (obj == "gif")
                {
                    // Frame export runs only when the current image is a GIF, in any case; any
                    // other image does nothing.
                    if (System.IO.Path.GetExtension(vm.CurrentImage).Equals(".gif", StringComparison.CurrentCultureIgnoreCase))
                    {
                        // Any failure while decoding or writing frames is caught, and the export
                        // stops with an error message.
                        try
                        {

                            save.Filter = "图像文件(*.png)|*.png";
                            save.DefaultExt = ".png";
                            if (save.ShowDialog() == true)
                            {
                                // Frames are written next to the chosen file as name_1, name_2 and
                                // so on, with its extension; the chosen file itself is never
                                // written. For example, choosing anim.png for a three-frame GIF
                                // gives anim_1.png, anim_2.png and anim_3.png.
                                string file = save.FileName;
                                var type = System.IO.Path.GetExtension(file);
                                var name = System.IO.Path.GetFileNameWithoutExtension(save.SafeFileName);
                                var directory = System.IO.Path.GetDirectoryName(file);
                                Uri uri = new Uri(vm.CurrentImage);
                                var decoder = new System.Windows.Media.Imaging.GifBitmapDecoder(uri, System.Windows.Media.Imaging.BitmapCreateOptions.None, System.Windows.Media.Imaging.BitmapCacheOption.Default);

                                var collect = decoder.Frames;
                                int i = 1;
                                foreach (var item in collect)
                                {

                                    // Each frame is PNG-encoded into memory and reloaded as a
                                    // System.Drawing bitmap. Save without a format keeps the
                                    // bitmap's raw format, which is PNG because it was read from a
                                    // PNG stream.
                                    using (System.IO.MemoryStream stream = new System.IO.MemoryStream())
                                    {
                                        System.Windows.Media.Imaging.PngBitmapEncoder encoder = new System.Windows.Media.Imaging.PngBitmapEncoder();
                                        encoder.Frames.Add(item);
                                        encoder.Save(stream);
                                        System.Drawing.Image img = new System.Drawing.Bitmap(stream);
                                        img.Save(string.Format(@"{0}\{1}_{2}{3}", directory, name, i, type));
                                        img.Dispose();
                                        i++;
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            Helper.Message.ShowError("导出失败", ex.Message);
                        }
                    }
                }
            }
            else if (obj == "opendir")
            {
                // The user may pick any number of files, and they become the list in the order the
                // dialog returns them.
                Microsoft.Win32.OpenFileDialog ofd = new Microsoft.Win32.OpenFileDialog();
                ofd.Multiselect = true;

                ofd.Filter = "图片文件|*.jpg;*.jpeg;*.gif;*.bmp;*.gif;*.png|Photoshop文件|*.psd";
                ofd.RestoreDirectory = true;

                if (ofd.ShowDialog() == true)
                {
                    // Stops any running loader and empties the old list before the new one is
                    // built.
                    if (loadImageThread != null && loadImageThread.ThreadState != System.Threading.ThreadState.Stopped)
                        loadImageThread.Abort();

                    if (vm.ImageList != null)
                        vm.ImageList.Clear();

                    // New stamp: calls still queued by the previous loader now compare unequal and
                    // do nothing.
                    loadImageThreadID = System.DateTime.Now.Ticks;

                    loadImageThread = new System.Threading.Thread(() =>
                    {
                        var list = ofd.FileNames.Select(T => new Model.ImageInfo()
                        {
                            Name = System.IO.Path.GetFileName(T),
                            ImagePath = T
                        }).ToList();

                        // The list is built and Update is called on the loader thread; Update gets
                        // an empty string here, where LoadImageList passes the opened path.
                        vm.ImageList = new System.Collections.ObjectModel.ObservableCollection<Model.ImageInfo>(list);
                        vm.Update("");
                        // Thumbnails are requested in list order, one item per 100 ms; for
                        // example, 50 files take about five seconds.
                        for (int i = 0; i < vm.ImageList.Count; i++)
                        {
                            // The assignment runs on the UI thread. The stamp is read when the
                            // call is queued and compared with the field when the call runs.
                            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action<Model.ImageInfo, long>((info, _loadImageThreadID) =>
                            {
                                if (loadImageThreadID == _loadImageThreadID)
                                    info.ThumbnailImagePath = info.ImagePath;
                            }), vm.ImageList[i], loadImageThreadID);

                            System.Threading.Thread.Sleep(100);
                        }
                    });

                    loadImageThread.IsBackground = true;
                    loadImageThread.Name = "打开大量图片线程";
                    loadImageThread.Start();
                }
            }
            else if (obj == "fullscreen")
            {
                // Full screen raises the cap to the whole primary screen plus 10, maximizes the
                // window, locks resizing and keeps it on top; closefullscreen undoes each of
                // these.
                this.MaxHeight = System.Windows.SystemParameters.PrimaryScreenHeight + 10;
                this.MaxWidth = System.Windows.SystemParameters.PrimaryScreenWidth + 10;
                this.WindowState = WindowState.Maximized;
                this.ResizeMode = ResizeMode.NoResize;
                this.Topmost = true;
            }
            else if (obj == "closefullscreen")
            {
                // Returns to the work-area cap set in the constructor, then to the normal window
                // state.
                this.MaxHeight = System.Windows.SystemParameters.WorkArea.Height + 10;
                this.MaxWidth = System.Windows.SystemParameters.WorkArea.Width + 10;
                this.Topmost = false;
                this.ResizeMode = ResizeMode.CanResize;
                this.WindowState = WindowState.Normal;
            }
        }

        /// <summary>
        /// Keeps the view model's window size equal to the actual size after every resize.
        /// </summary>
        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);
            vm.CurrentWindowWidth = this.ActualWidth;
            vm.CurrentWindowHeight = this.ActualHeight;
        }

        /// <summary>
        /// Adds the drag offsets to the Thumb's current Canvas position and stores the result in
        /// ThumbControlLeft and ThumbControlTop; this handler does not move the Thumb itself.
        /// </summary>
        private void ThumbDragDelta(object sender, System.Windows.Controls.Primitives.DragDeltaEventArgs e)
        {
            Thumb currentThumb = (Thumb)sender;
            double top = Canvas.GetTop(currentThumb) + e.VerticalChange;
            double left = Canvas.GetLeft(currentThumb) + e.HorizontalChange;
            vm.ThumbControlLeft = left;
            vm.ThumbControlTop = top;
        }

        private void ThumbDragStarted(object sender, System.Windows.Controls.Primitives.DragStartedEventArgs e)
        {
        }
        private void ThumbDragCompleted(object sender, System.Windows.Controls.Primitives.DragCompletedEventArgs e)
        {
        }

        /// <summary>
        /// Zooms around the image centre, and the centre is recomputed from the current size on
        /// every wheel turn. IsScaleImage is true only while the new scale is written.
        /// </summary>
        private void ImageMouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
        {
            vm.ImageScaleCenterX = vm.ImageCurrentWidth / 2;
            vm.ImageScaleCenterY = vm.ImageCurrentHeight / 2;
            vm.IsScaleImage = true;


            double scaleX = vm.ImageScaleX;
            double scaleY = vm.ImageScaleY;

            double newScaleX = scaleX;
            double newScaleY = scaleY;
            double add = 0.1;
            // A wheel notch of 120 steps both scales up by 0.1, and a notch of -120 steps them
            // down by 0.1; any other delta leaves them as they are.
            if (e.Delta == -120)
            {
                newScaleX = scaleX + (add * -1);
                newScaleY = scaleY + (add * -1);
            }
            else if (e.Delta == 120)
            {
                newScaleX = scaleX + add;
                newScaleY = scaleY + add;
            }

            // The scale never goes below 0.1: for example, 0.15 - 0.1 = 0.05 is raised to 0.1.
            if (newScaleX < 0.1)
            {
                newScaleX = 0.1;
            }

            if (newScaleY < 0.1)
            {
                newScaleY = 0.1;
            }

            vm.ImageScaleX = newScaleX;
            vm.ImageScaleY = newScaleY;

            // The percentage text uses the X scale only, rounded to two places: 0.5 gives "50%".
            var percent = Math.Round(vm.ImageScaleX, 2) * 100;
            vm.ImageScalePercent = percent + "%";
            vm.IsScaleImage = false;
        }

        /// <summary>
        /// Opens the folder of the first dropped file when its extension is listed and the file
        /// exists; any other dropped files are ignored.
        /// </summary>
        private void canvas_Drop(object sender, DragEventArgs e)
        {
            // FileNameW holds the dropped paths as a string array, and a drop without it returns
            // at once.
            var files = (string[])e.Data.GetData("FileNameW");
            if (files == null || files.Length == 0)
                return;
            var file = files[0];
            var extension = System.IO.Path.GetExtension(file);
            string[] exts = { ".bmp", ".gif", ".jpg", ".jpeg", ".png", ".ico", ".psd" };

            // Case is ignored, so an upper-case extension such as ".JPG" is taken too.
            if (exts.Contains(extension, StringComparer.CurrentCultureIgnoreCase))
            {
                if (System.IO.File.Exists(file))
                {
                    this.LoadImageList(file);
                }
            }
        }

        /// <summary>
        /// The wheel over the side panels and the thumbnail strip steps through the list. Up (120)
        /// moves to the previous image and down (-120) to the next, held within 0 to Count-1, and
        /// UpdateByIndex then shows it. For example, scrolling up at index 0 stays at 0. An empty
        /// list does nothing.
        /// </summary>
        private void ListViewMouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
        {
            if (vm.ImageList == null || vm.ImageList.Count == 0)
            {

            }
            else
            {
                if (e.Delta == 120)
                {
                    vm.CurrentIndex--;

                    if (vm.CurrentIndex < 0)
                        vm.CurrentIndex = 0;
                }
                else if (e.Delta == -120)
                {
                    vm.CurrentIndex++;

                    if (vm.CurrentIndex >= vm.ImageList.Count)
                        vm.CurrentIndex = vm.ImageList.Count - 1;
                }

                vm.UpdateByIndex();
            }
        }

        /// <summary>
        /// When playback ends, the position is moved forward by one millisecond.
        /// </summary>
        private void ImgPlay_MediaEnded(object sender, RoutedEventArgs e)
        {
            ((MediaElement)sender).Position = ((MediaElement)sender).Position.Add(TimeSpan.FromMilliseconds(1));
        }

        #region 功能

        /// <summary>
        /// Lists the supported images in the folder of path, shows path as the current image, and
        /// starts a loader that fills in thumbnails outward from it. A null or empty path does
        /// nothing.
        /// </summary>
        public void LoadImageList(string path)
        {
            if (string.IsNullOrEmpty(path))
                return;

            var dir = System.IO.Path.GetDirectoryName(path);

            if (System.IO.Directory.Exists(dir))
            {
                if (loadImageThread != null && loadImageThread.ThreadState != System.Threading.ThreadState.Stopped)
                    loadImageThread.Abort();

                if (vm.ImageList != null)
                    vm.ImageList.Clear();


                // Only the top folder is scanned; endings are compared ignoring case, so a file
                // named A.JPG is listed too.
                var list = System.IO.Directory
                .GetFiles(dir, "*.*", System.IO.SearchOption.TopDirectoryOnly)
                .Where(T => new[] { ".jpg", ".jpeg", ".gif", ".bmp", ".png", ".ico", ".psd" }.Any(E => T.EndsWith(E, StringComparison.CurrentCultureIgnoreCase)))
                .Select(T => new Model.ImageInfo()
                {
                    Name = System.IO.Path.GetFileName(T),
                    ImagePath = T
                }).ToList();

                vm.ImageList = new System.Collections.ObjectModel.ObservableCollection<Model.ImageInfo>(list);

                vm.Update(path);

                loadImageThreadID = System.DateTime.Now.Ticks;

                loadImageThread = new System.Threading.Thread(() =>
                 {
                     // The start item is found by file name. If the opened file is not in the
                     // list, for example because its extension is not a listed one, the loader
                     // ends without setting any thumbnail.
                     var _fileName = System.IO.Path.GetFileName(path);

                     var fileInfo = list.FirstOrDefault(T => T.Name == _fileName);

                     if (fileInfo == null)
                         return;

                     var start = list.IndexOf(fileInfo);

                     var len = list.Count;

                     // Distance from start to the farther end, so the loop reaches both ends. With
                     // 10 items and start 7, 5 < 7 gives 7 steps; with start 2, 10 - 2 gives 8
                     // steps.
                     var loopLen = len / 2 < start ? start : len - start;

                     // Each step queues the item i places after start, then the item i places
                     // before it, and waits 100 ms; indexes outside the list are skipped. Because
                     // i starts at 1, the start item itself is not queued.
                     for (int i = 1; i <= loopLen; i++)
                     {
                         if (start + i < vm.ImageList.Count)
                         {
                             System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action<Model.ImageInfo, long>((info, _loadImageThreadID) =>
                             {
                                 if (loadImageThreadID == _loadImageThreadID)
                                     info.ThumbnailImagePath = info.ImagePath;
                             }), vm.ImageList[start + i], loadImageThreadID);
                         }

                         if (start - i >= 0)
                         {
                             System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action<Model.ImageInfo, long>((info,_loadImageThreadID) =>
                             {
                                 if (loadImageThreadID == _loadImageThreadID)
                                     info.ThumbnailImagePath = info.ImagePath;
                             }), vm.ImageList[start - i], loadImageThreadID);
                         }

                         System.Threading.Thread.Sleep(100);
                     }
                 });

                loadImageThread.IsBackground = true;
                loadImageThread.Name = "大数量图片加载线程";
                loadImageThread.Start();
            }
        }
        #endregion
    }
}
