/*
 * Drives the viewer's main window: it keeps the image list and current position, reads each shown
 * file's pixel size, resets and fits zoom and rotation, and exposes the commands the window binds
 * to. Navigation goes through Update, UpdateByIndex or SwitchImage, which move the IsCurrent
 * highlight from the HistoryIndex entry to the CurrentIndex entry, set CurrentImage, then call
 * UpdateImageInfo followed by AutomaticScaling. The view must assign ImageListScroll and the
 * window size before navigating. Through UICommandEvent it also handles folder picking, saving and
 * full-screen switching. The clipboard commands act on the file named by CurrentImage.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using SimplePsd;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;
using System.Text;
using System.Windows.Media;
using Brush = System.Windows.Media.Brush;
using Clipboard = System.Windows.Clipboard;
using Color = System.Windows.Media.Color;
using Application = System.Windows.Application;
using System.Windows.Media.Effects;
using System.Windows.Interop;
using TELLAFEN.PhotoView.Helper;
using TELLAFEN.PhotoView.Model;
using TELLAFEN.PhotoView.Views;
using TELLAFEN.PhotoView.Controls;

namespace TELLAFEN.PhotoView.ViewModel
{
    /// <summary>
    /// 主窗口ViewModel
    /// </summary>
    public class MainWindowViewModel : NotificationObject
    {
        /// <summary>
        /// Each command calls the method of the same purpose; the generic ones pass the binding's
        /// CommandParameter string through, such as "left" or "right" to SwitchImage.
        /// </summary>
        public MainWindowViewModel()
        {
            //初始化Command
            SwitchImageCommand = new DelegateCommand<string>(SwitchImage);
            CopyImageCommand = new DelegateCommand(CopyImage);
            CopyImageFileCommand = new DelegateCommand(CopyImageFile);
            CopyImagePathCommand = new DelegateCommand(CopyImagePath);
            OpenImageDirectoryCommand = new DelegateCommand(OpenImageDirectory);
            DeleteImageCommand = new DelegateCommand(DeleteImage);
            SaveImageCommand = new DelegateCommand<string>(SaveImage);
            ImageToBase64Command = new DelegateCommand(ImageToBase64);
            ViewImagePropertiesCommand = new DelegateCommand(ViewImageProperties);
            OpenDirectoryCommand = new DelegateCommand(OpenDirectory);
            ImageStretchControlCommand = new DelegateCommand(ImageStretchControl);
            ImageRotateControlCommand = new DelegateCommand<string>(ImageRotateControl);
            FullScreenCommand = new DelegateCommand(FullScreen);
            RegisterExtentsionNameCommand = new DelegateCommand(RegisterExtentsionName);
            AboutCommand = new DelegateCommand(About);
            PromoteCommand = new DelegateCommand(Promote);
        }

        #region 字段

        /// <summary>
        /// Entries are looked up by Name with FirstOrDefault, so with duplicate file names the
        /// first match is the one shown and highlighted.
        /// </summary>
        ObservableCollection<ImageInfo> imageList;
        /// <summary>
        /// 显示的图片集合
        /// </summary>
        public ObservableCollection<ImageInfo> ImageList
        {
            get { return imageList; }
            set
            {
                imageList = value;
                this.RaisePropertyChanged("ImageList");
            }
        }

        /// <summary>
        /// Full path of the displayed file; it is empty after the last entry is deleted, which the
        /// copy and file commands test before acting.
        /// </summary>
        string currentImage;
        /// <summary>
        /// 当前展示的图片
        /// </summary>
        public string CurrentImage
        {
            get { return currentImage; }
            set
            {
                currentImage = value;
                this.RaisePropertyChanged("CurrentImage");//更新当前图片
            }
        }

        string currentImageName;
        /// <summary>
        /// 当前显示图片名称
        /// </summary>
        public string CurrentImageName
        {
            get
            {
                return currentImageName;
            }
            set
            {
                currentImageName = value;
                this.RaisePropertyChanged("CurrentImageName");
            }
        }

        /// <summary>
        /// 历史索引
        /// </summary>
        public int HistoryIndex { get; set; }

        /// <summary>
        /// 当前图片索引
        /// </summary>
        public int CurrentIndex { get; set; }

        /// <summary>
        /// 当前图片宽度
        /// </summary>
        public double ImageCurrentWidth { get; set; }

        /// <summary>
        /// 当前图片高度
        /// </summary>
        public double ImageCurrentHeight { get; set; }

        /// <summary>
        /// 图片默认宽度
        /// </summary>
        public double ImageDefaultWidth { get; set; }

        /// <summary>
        /// 图片默认高度
        /// </summary>
        public double ImageDefaultHeight { get; set; }

        /// <summary>
        /// Set to "Uniform" by UpdateImageInfo on each successful load; no other value is assigned
        /// in this class.
        /// </summary>
        string imageStretch;
        /// <summary>
        /// 当前图片拉伸模式
        /// </summary>
        public string ImageStretch
        {
            get { return imageStretch; }
            set
            {
                imageStretch = value;
                this.RaisePropertyChanged("ImageStretch");
            }
        }

        /// <summary>
        /// Rotation in degrees, reset to 0 by each image load and by the reset branch of
        /// ImageRotateControl.
        /// </summary>
        int imageAngle;
        /// <summary>
        /// 当前图片旋转角度
        /// </summary>
        public int ImageAngle
        {
            get { return imageAngle; }
            set
            {
                imageAngle = value;
                this.RaisePropertyChanged("ImageAngle");
            }
        }

        double imageAngleCenterX;
        /// <summary>
        /// 图片旋转中心x坐标
        /// </summary>
        public double ImageAngleCenterX
        {
            get
            {
                return imageAngleCenterX;
            }
            set
            {
                imageAngleCenterX = value;
                this.RaisePropertyChanged("ImageAngleCenterX");
            }
        }

        double imageAngleCenterY;
        /// <summary>
        /// 图片旋转中心y坐标
        /// </summary>
        public double ImageAngleCenterY
        {
            get
            {
                return imageAngleCenterY;
            }
            set
            {
                imageAngleCenterY = value;
                this.RaisePropertyChanged("ImageAngleCenterY");
            }
        }

        bool isFullScreen;
        /// <summary>
        /// 是否全屏
        /// </summary>
        public bool IsFullScreen
        {
            get
            {
                return isFullScreen;
            }
            set
            {
                isFullScreen = value;
                this.RaisePropertyChanged("IsFullScreen");
            }
        }

        double imageScaleX;
        /// <summary>
        /// 图片水平方向缩放比
        /// </summary>
        public double ImageScaleX
        {
            get
            {
                return imageScaleX;
            }
            set
            {
                imageScaleX = value;
                // Setting the scale also moves the thumbnail frame left by half of
                // ImageCurrentWidth, whatever the new scale is: an 800-pixel-wide image gives
                // -400. ImageCurrentWidth must already hold the new image's width, which
                // UpdateImageInfo ensures by assigning it before the scale.
                this.ThumbControlLeft = (ImageCurrentWidth / 2) * -1;//设置缩略框坐标
                this.RaisePropertyChanged("ImageScaleX");
            }
        }

        double imageScaleY;
        /// <summary>
        /// 图片垂直方像缩放比
        /// </summary>
        public double ImageScaleY
        {
            get
            {
                return imageScaleY;
            }
            set
            {
                imageScaleY = value;
                // Same rule vertically: a 600-pixel-high image gives ThumbControlTop -300.
                this.ThumbControlTop = (ImageCurrentHeight / 2) * -1;//设置缩略框坐标
                this.RaisePropertyChanged("ImageScaleY");
            }
        }

        double imageScaleCenterX;
        /// <summary>
        /// 图片缩放中心x坐标
        /// </summary>
        public double ImageScaleCenterX
        {
            get
            {
                return imageScaleCenterX;
            }
            set
            {
                imageScaleCenterX = value;
                this.RaisePropertyChanged("ImageScaleCenterX");
            }
        }

        double imageScaleCenterY;
        /// <summary>
        /// 图片缩放中心y坐标
        /// </summary>
        public double ImageScaleCenterY
        {
            get
            {
                return imageScaleCenterY;
            }
            set
            {
                imageScaleCenterY = value;
                this.RaisePropertyChanged("ImageScaleCenterY");
            }
        }

        string imageScalePercent;
        /// <summary>
        /// 图片缩放比例
        /// </summary>
        public string ImageScalePercent
        {
            get
            {
                return imageScalePercent;
            }
            set
            {
                imageScalePercent = value;
                this.RaisePropertyChanged("ImageScalePercent");
            }
        }

        bool isScaleImage;
        /// <summary>
        /// 是否缩放图片
        /// </summary>
        public bool IsScaleImage
        {
            get { return isScaleImage; }
            set
            {
                isScaleImage = value;
                this.RaisePropertyChanged("IsScaleImage");
            }
        }

        /// <summary>
        /// 图片自动缩放
        /// </summary>
        public void AutomaticScaling()
        {
            // Centres the zoom on the image, then fits it into the window less 100 pixels each
            // way; with no window size recorded yet it assumes 800 by 500, so the box is 700 by
            // 400.
            ImageScaleCenterX = ImageCurrentWidth / 2;//设置图片缩放中心点
            ImageScaleCenterY = ImageCurrentHeight / 2;//设置图片缩放中心点
            double windowWidth = CurrentWindowWidth <= 0 ? 800 : CurrentWindowWidth;//获取当前窗体宽,如果为0就使用800像素做为计算变量
            double windowHeight = CurrentWindowHeight <= 0 ? 500 : CurrentWindowHeight;//获取当前窗体高,如果为0就使用500像素做为计算变量
            // The returned width and height are turned into scale factors by dividing by the
            // image's pixel size: a result 700 wide for a 2000-pixel-wide image gives ImageScaleX
            // 0.35. If the default sizes are still 0, the double division yields NaN or infinity
            // rather than an exception.
            Tuple<double, double> result = Utility.WidthHeightZoom(ImageDefaultWidth, ImageDefaultHeight, windowWidth - 100, windowHeight - 100, true);//计算缩放后的图片宽高
            ImageScaleX = result.Item1 / ImageDefaultWidth;//设置图片的初始缩放比例
            ImageScaleY = result.Item2 / ImageDefaultHeight;//设置图片的初始缩放比例
        }

        /// <summary>
        /// 更新当前图片
        /// </summary>
        /// <param name="filePath">图片路径</param>
        public void Update(string filePath = "")
        {
            // Takes the path of a file to show, or no argument to show the first entry; returns
            // silently when the list is null or empty.
            if (ImageList == null || ImageList.Count == 0) return;
            // Path.GetFileName of the default empty path is empty, which selects the else branch.
            string name = Path.GetFileName(filePath);
            //根据路径名查找图片
            if (!string.IsNullOrEmpty(name))
            {
                var temp = ImageList.FirstOrDefault(T => T.Name == name);
                // When no entry has this name, CurrentImage and the indexes stay as they were and
                // only the info and scaling below are refreshed for filePath.
                if (temp != null)
                {
                    // An entry without a thumbnail gets its full image path as thumbnail on first
                    // display.
                    if (String.IsNullOrEmpty(temp.ThumbnailImagePath)) temp.ThumbnailImagePath = temp.ImagePath;
                    //更新状态
                    this.CurrentImage = temp.ImagePath;
                    // Both indexes are set together so the next navigation unhighlights this
                    // entry; the scroll call after it relies on CurrentIndex already being
                    // updated.
                    this.CurrentIndex = this.HistoryIndex = this.ImageList.IndexOf(temp);
                    temp.IsCurrent = "1";
                    ImageListScroll.ScrollToHorizontalOffset(ScrollOffset());//调整缩略栏位置
                    
                }
            }
            else//路径名为空则展示图片集合中第一个图片
            {
                var temp = ImageList[0];
                // filePath is filled here so UpdateImageInfo below reads the first entry's file.
                filePath = this.CurrentImage = temp.ImagePath;
                temp.ThumbnailImagePath = temp.ImagePath;
                this.CurrentIndex = this.HistoryIndex = 0;
                temp.IsCurrent = "1";
                // The scroll to the left end is queued on the dispatcher rather than run now, so
                // it happens after this call and the current UI work finish.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    ImageListScroll.ScrollToLeftEnd();//调整缩略栏位置
                }));
            }

            // Order matters: UpdateImageInfo records the new pixel size and resets the scale to 1,
            // and AutomaticScaling then fits from that size.
            this.UpdateImageInfo(filePath);
            this.AutomaticScaling();
        }

        /// <summary>
        /// 根据索引更新图片
        /// </summary>
        public void UpdateByIndex()
        {
            // Expects the caller to have changed CurrentIndex while HistoryIndex still names the
            // highlighted entry, both within range. With HistoryIndex 2 and CurrentIndex 3, entry
            // 2 loses the highlight, entry 3 gains it and HistoryIndex becomes 3.
            if (ImageList.Count == 0) return;
            var ThumbPictureHistory = ImageList[HistoryIndex];
            var ThumbPicture = ImageList[CurrentIndex];
            HistoryIndex = CurrentIndex;
            ImageListScroll.ScrollToHorizontalOffset(ScrollOffset());//调整缩略栏位置
            ThumbPictureHistory.IsCurrent = "0";//取消缩略栏中指定图片高亮
            ThumbPicture.IsCurrent = "1";//缩略栏高亮图片
            this.CurrentImage = ThumbPicture.ImagePath;
            this.UpdateImageInfo(ThumbPicture.ImagePath);
            this.AutomaticScaling();
        }

        /// <summary>
        /// 更新当前图片的信息
        /// </summary>
        /// <param name="filePath">图片路径</param>
        void UpdateImageInfo(string filePath)
        {
            // A missing file returns before anything is reset, so the previous image's size, zoom
            // and rotation remain.
            if (String.IsNullOrEmpty(filePath) || !File.Exists(filePath)) return;
            string imageExtension = Path.GetExtension(filePath);

            int width, height;
            string fileSize = string.Empty;
            BitmapImage b = new BitmapImage();
            // The branch rests on the extension alone, compared without case; PSD files are sized
            // by the PSD loader and get no file size in the caption.
            if (imageExtension.Equals(".psd", StringComparison.CurrentCultureIgnoreCase))
            {
                CPSD psd = new CPSD();
                int nRet = psd.Load(filePath);
                // Any nonzero result from Load counts as failure: the caption shows a
                // cannot-preview message and sizes and transforms are not reset.
                if (nRet == 0)
                {
                    width = psd.GetWidth();   //获取图片宽
                    height = psd.GetHeight(); //获取图片高
                }
                else
                {
                    CurrentImageName = "无法预览当前PSD文件";
                    return;
                }
            }
            else
            {
                b.BeginInit();
                // With OnLoad and a MemoryStream filled by ReadAllBytes, the file is read whole
                // and closed before decoding, so this method keeps no handle on it; Freeze makes
                // the bitmap read-only.
                b.CacheOption = BitmapCacheOption.OnLoad;
                b.StreamSource = new MemoryStream(File.ReadAllBytes(filePath));
                b.EndInit();
                b.Freeze();

                // Sizes are the decoded pixel dimensions. The file size uses the stream length:
                // under 1048576 bytes it is shown in KB, otherwise in MB, with format #.#, so 1536
                // bytes gives 1.5KB, 3145728 bytes gives 3MB and 512 bytes gives .5KB.
                height = b.PixelHeight;//获取图片高
                width = b.PixelWidth;  //获取图片宽

                //获取文件大小
                if (b.StreamSource.Length < 1048576)
                    fileSize = "大小:" + (System.Convert.ToDecimal(b.StreamSource.Length) / System.Convert.ToDecimal(1024)).ToString("#.#") + "KB,";
                else
                    fileSize = "大小:" + (System.Convert.ToDecimal(b.StreamSource.Length) / System.Convert.ToDecimal(1048576)).ToString("#.#") + "MB,";
            }

            //设置配置信息
            ImageCurrentHeight = ImageDefaultHeight = height;
            // Current and default sizes start equal and must be set before the scale below, whose
            // setters derive the thumbnail frame from the current size.
            ImageCurrentWidth = ImageDefaultWidth = width;
            ImageStretch = "Uniform";//重置展示模式为Uniform
            ImageAngle = 0;//设置默认状态旋转角度0
            ImageScaleCenterX = ImageScaleCenterY = 0;//设置默认状态缩放坐标0
            // Scale returns to 1 here; the callers then run AutomaticScaling to fit the window.
            ImageScaleY = ImageScaleX = 1;//初试图片缩放比例100%
            // The counter is one-based: CurrentIndex 2 in a list of 10 shows 3/10.
            CurrentImageName = String.Format("{0} (宽:{1}像素,高:{2}像素,{3}数量:{4}/{5})", Path.GetFileName(filePath), ImageDefaultWidth, ImageDefaultHeight, fileSize, CurrentIndex + 1, ImageList.Count);
        }

        /// <summary>
        /// Horizontal offset for the thumbnail bar: CurrentIndex times 82, less half the bar's
        /// visible width, or 0 when that would be negative. With a 400-wide bar, index 2 gives 164,
        /// under 200, so 0; index 10 gives 820 - 200 = 620.
        /// </summary>
        double ScrollOffset()
        {
            if (CurrentIndex != 0)
            {
                double result = CurrentIndex * 82;
                if (result < ImageListScroll.ActualWidth / 2)
                {
                    return 0;
                }
                else
                {
                    return result - ImageListScroll.ActualWidth / 2;
                }
            }
            else return 0;
        }
        #endregion

        #region 缩略图栏

        /// <summary>
        /// Assigned by the ImageScaleX setter as minus half the image's current width.
        /// </summary>
        double thumbControlLeft;
        /// <summary>
        /// 缩略控件左侧边距
        /// </summary>
        public double ThumbControlLeft
        {
            get
            {
                return thumbControlLeft;
            }
            set
            {
                thumbControlLeft = value;
                this.RaisePropertyChanged("ThumbControlLeft");
            }
        }

        /// <summary>
        /// Assigned by the ImageScaleY setter as minus half the image's current height.
        /// </summary>
        double thumbControlTop;
        /// <summary>
        /// 缩略控件上部边距
        /// </summary>
        public double ThumbControlTop
        {
            get
            {
                return thumbControlTop;
            }
            set
            {
                thumbControlTop = value;
                this.RaisePropertyChanged("ThumbControlTop");
            }
        }
        /// <summary>
        /// 图片栏目ScrollViewer
        /// </summary>
        public ScrollViewer ImageListScroll { get; set; }

        /// <summary>
        /// 当前窗体宽度
        /// </summary>
        public double CurrentWindowWidth { get; set; }

        /// <summary>
        /// 当前窗体高度
        /// </summary>
        public double CurrentWindowHeight { get; set; }

        #endregion

        #region 命令

        #region 切换图片命令
        public DelegateCommand<string> SwitchImageCommand { get; set; }
        /// <summary>
        /// 切换当前图片
        /// </summary>
        /// <param name="img"></param>
        public void SwitchImage(string img)
        {
            // img is either "left" or "right" from the keyboard or an entry's file name from a
            // thumbnail click; empty input or an empty list does nothing.
            if (string.IsNullOrEmpty(img) || ImageList == null || ImageList.Count == 0) return;

            if (img.Equals("left") || img.Equals("right")) //从键盘左右键跳转
            {
                //调整索引
                if (img.Equals("left"))
                {
                    // The index clamps at both ends, so "left" on the first entry keeps index 0
                    // and still reloads it, which resets zoom and rotation.
                    CurrentIndex--;
                    if (CurrentIndex < 0)
                        CurrentIndex = 0;
                }
                else
                {
                    CurrentIndex++;
                    if (CurrentIndex >= ImageList.Count)
                        CurrentIndex = ImageList.Count - 1;
                }

                // Same sequence as UpdateByIndex: the old entry is read through HistoryIndex
                // before HistoryIndex takes the new value.
                var ThumbPictureHistory = ImageList[HistoryIndex];
                var ThumbPicture = ImageList[CurrentIndex];
                HistoryIndex = CurrentIndex;
                ImageListScroll.ScrollToHorizontalOffset(ScrollOffset());//调整缩略栏位置
                ThumbPictureHistory.IsCurrent = "0";//取消缩略栏中指定图片高亮
                ThumbPicture.IsCurrent = "1";//缩略栏高亮图片
                this.CurrentImage = ThumbPicture.ImagePath;//设置当前显示图片
                this.UpdateImageInfo(ThumbPicture.ImagePath);//更新图片配置信息
                this.AutomaticScaling();
            }
            else  //从点击图片信息跳转
            {
                // Unknown names are ignored; unlike the keyboard branch this one leaves the
                // thumbnail bar's scroll position as it is.
                var item = ImageList.FirstOrDefault(T => T.Name == img);
                if (item != null)
                {
                    this.CurrentImage = item.ImagePath;
                    // The previous entry must be captured before the next statement overwrites
                    // HistoryIndex with the clicked entry's index.
                    var ThumbPictureHistory = ImageList[HistoryIndex];
                    this.CurrentIndex = HistoryIndex = this.ImageList.IndexOf(item);
                    ThumbPictureHistory.IsCurrent = "0";//取消缩略栏中指定图片高亮
                    item.IsCurrent = "1";//缩略栏高亮图片
                    this.UpdateImageInfo(item.ImagePath);
                    this.AutomaticScaling();

                }
            }
        }
        #endregion

        #region 复制图片命令
        public DelegateCommand CopyImageCommand { get; set; }
        /// <summary>
        /// 复制图片
        /// </summary>
        public void CopyImage()
        {
            if (!String.IsNullOrEmpty(CurrentImage))
            {
                if (!File.Exists(CurrentImage)) return;
                // GIF files go on the clipboard as an HTML fragment that references the file;
                // other formats are decoded and copied as a bitmap.
                if (Path.GetExtension(CurrentImage).Equals(".gif", StringComparison.CurrentCultureIgnoreCase))
                {
                    string imgSrc = "file:///" + CurrentImage;
                    StringBuilder sBuilder = new StringBuilder(1000);
                    int imgSrcLength = Encoding.UTF8.GetBytes(imgSrc).Length;
                    // The clipboard HTML header holds byte offsets into the UTF-8 text, so the
                    // path's byte length, not its character count, is added to the constants 211
                    // and 175: a 30-byte src gives EndHTML 00000241 and EndFragment 00000205, each
                    // padded to eight digits.
                    int dataLength = 211 + imgSrcLength;
                    int textLength = 175 + imgSrcLength;
                    sBuilder.AppendLine("Version:0.9");
                    sBuilder.AppendLine("StartHTML:00000112");
                    sBuilder.AppendLine("EndHTML:" + dataLength.ToString("D8"));
                    sBuilder.AppendLine("StartFragment:00000126");
                    sBuilder.AppendLine("EndFragment:" + textLength.ToString("D8"));
                    sBuilder.AppendLine("<!doctype html><html><body>");
                    sBuilder.AppendLine("<!--StartFragment--><DIV>");
                    sBuilder.AppendLine(string.Format("<IMG src=\"{0}\" >", imgSrc));
                    sBuilder.AppendLine("</DIV><!--EndFragment-->");
                    sBuilder.AppendLine("</body>");
                    sBuilder.Append("</html>");
                    MemoryStream ms = new MemoryStream(Encoding.UTF8.GetBytes(sBuilder.ToString()));
                    // The markup is stored as a stream under the "Html Format" name, not as a
                    // string.
                    Clipboard.SetData("Html Format", ms);
                }
                else
                {
                    System.Drawing.Bitmap cBitmap = new System.Drawing.Bitmap(CurrentImage);
                    // GDI+ bitmap is converted to a WPF BitmapSource through an HBITMAP, which
                    // Clipboard.SetImage requires; WPF copies the pixels, so the HBITMAP is deleted
                    // and the bitmap disposed, which frees the file, before the copy goes out.
                    IntPtr hBitmap = cBitmap.GetHbitmap();
                    BitmapSource ret = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(hBitmap,
                        IntPtr.Zero,
                        Int32Rect.Empty,
                        BitmapSizeOptions.FromEmptyOptions());
                    ExtensionImage.DeleteObject(hBitmap);
                    cBitmap.Dispose();
                    Clipboard.SetImage(ret);
                }
            }
        }
        #endregion

        #region 复制图片文件命令
        public DelegateCommand CopyImageFileCommand { get; set; }
        /// <summary>
        /// 复制图片文件
        /// </summary>
        public void CopyImageFile()
        {
            // Puts the file itself on the clipboard as a one-entry file drop list, so pasting into
            // a folder copies the file.
            if (!String.IsNullOrEmpty(CurrentImage) && File.Exists(CurrentImage))
            {
                System.Collections.Specialized.StringCollection files = new System.Collections.Specialized.StringCollection();
                files.Add(CurrentImage);
                Clipboard.SetFileDropList(files);
            }
        }
        #endregion

        #region 复制图片路径命令
        public DelegateCommand CopyImagePathCommand { get; set; }
        /// <summary>
        /// 复制图片路径
        /// </summary>
        public void CopyImagePath()
        {
            // Copies the path as text without checking that the file still exists.
            if (!String.IsNullOrEmpty(CurrentImage))
            {
                Clipboard.SetData(DataFormats.Text, CurrentImage);
            }
        }
        #endregion

        #region 删除图片命令
        public DelegateCommand DeleteImageCommand { get; set; }
        /// <summary>
        /// 删除图片
        /// </summary>
        public void DeleteImage()
        {
            // Nothing happens unless the user answers Yes and CurrentImage names an existing file.
            if (Message.ShowQuestion("确定要删除该文件?", "") == MessageBoxResult.Yes)
            {
                if (!String.IsNullOrEmpty(CurrentImage) && File.Exists(CurrentImage))
                {
                    string imagePath = CurrentImage; //获取删除的图片
                    string fileName = Path.GetFileNameWithoutExtension(imagePath);
                    // The entry is removed first, so the next entry slides into CurrentIndex. With
                    // 5 entries, deleting index 1 shows the new entry 1; deleting index 4 leaves 4
                    // entries, fails the first test and shows index 3; deleting the only entry
                    // fails both tests and clears the view with CurrentIndex -1.
                    ImageList.RemoveAt(CurrentIndex);
                    //设置界面的变化
                    if (CurrentIndex < ImageList.Count) //如果索引小于集合的数量
                    {
                        // Update finds the entry by file name and sets both indexes and the
                        // highlight again.
                        Update(ImageList[CurrentIndex].ImagePath);
                    }
                    else if (CurrentIndex - 1 < ImageList.Count && CurrentIndex - 1 >= 0) //如果索引-1后小于集合的数量
                    {
                        CurrentIndex--;
                        Update(ImageList[CurrentIndex].ImagePath);
                    }
                    else
                    {
                        CurrentImage = "";
                        CurrentIndex = -1;
                        if (ImageList != null) ImageList.Clear();
                    }
                    // The file is deleted only after the view has moved to another entry or been
                    // cleared.
                    if (File.Exists(imagePath))
                    {
                        try
                        {
                            // The entry has already left the list either way; a failed deletion
                            // is told to the user.
                            File.Delete(imagePath);
                        }
                        catch (Exception ex)
                        {
                            Message.ShowError("删除失败", ex.Message);
                        }
                    }
                }
            }
        }
        #endregion

        #region 打开图片所在目录命令
        public DelegateCommand OpenImageDirectoryCommand { get; set; }
        /// <summary>
        /// 打开图片所在目录
        /// </summary>
        public void OpenImageDirectory()
        {
            // Process.Start on a directory path opens it in the shell's file browser; the
            // directory's existence is not checked.
            if (!String.IsNullOrEmpty(CurrentImage)) System.Diagnostics.Process.Start(Path.GetDirectoryName(CurrentImage));
        }
        #endregion

        #region 打开目录
        public DelegateCommand OpenDirectoryCommand { get; set; }
        /// <summary>
        /// 打开目录
        /// </summary>
        public void OpenDirectory()
        {
            // Folder choosing is done by the view's handler; with no handler attached the command
            // does nothing.
            if (UICommandEvent != null)
            {
                UICommandEvent("opendir");
            }
        }
        #endregion

        #region 图片另存为命令
        public DelegateCommand<string> SaveImageCommand { get; set; }
        /// <summary>
        /// 图片另存为
        /// </summary>
        public void SaveImage(string param)
        {
            // param is passed unchanged to the view's handler, which does the saving; nothing is
            // raised when the current file is missing.
            if (!String.IsNullOrEmpty(CurrentImage) && File.Exists(CurrentImage))
            {
                if (UICommandEvent != null)
                {
                    UICommandEvent(param);
                }
            }
        }
        #endregion

        #region 图片转为Base64命令
        public DelegateCommand ImageToBase64Command { get; set; }
        /// <summary>
        /// 图片转为Base64
        /// </summary>
        public void ImageToBase64()
        {
            if (!String.IsNullOrEmpty(CurrentImage) && File.Exists(CurrentImage))
            {
                string file = CurrentImage;
                using (Bitmap img = new Bitmap(file))
                using (MemoryStream stream = new MemoryStream())
                {
                    // The image is decoded and encoded again in its own format, not copied byte
                    // for byte.
                    img.Save(stream, img.RawFormat);
                    // The MIME subtype is the extension without its dot, case kept: photo.png
                    // gives data:image/png;base64, followed by the encoded bytes, and .jpg files
                    // give image/jpg.
                    string data = String.Format(@"data:image/{0};base64,{1}", Path.GetExtension(file).Remove(0, 1), Convert.ToBase64String(stream.ToArray()));
                    Clipboard.SetText(data);
                }
            }
        }
        #endregion

        #region 图片属性命令
        public DelegateCommand ViewImagePropertiesCommand { get; set; }
        /// <summary>
        /// 图片属性
        /// </summary>
        public void ViewImageProperties()
        {
            if (!String.IsNullOrEmpty(CurrentImage) && File.Exists(CurrentImage))
            {
                // The result of the shell call is not used, so a failure shows nothing.
                ShellExecuteClass.ShowFileProperties(CurrentImage);
            }
        }
        #endregion

        #region 重置图片命令
        public DelegateCommand ImageStretchControlCommand { get; set; }
        /// <summary>
        /// 重置图片大小
        /// </summary>
        public void ImageStretchControl()
        {
            // Toggles between actual size and fit: after a fit at 0.35, the first call sets both
            // scales to 1 and the second fits again. Only ImageScaleX is compared.
            if (this.ImageScaleX != 1)
            {
                this.ImageScaleX = 1;
                this.ImageScaleY = 1;
            }
            else
            {
                this.AutomaticScaling();
            }
        }

        #endregion

        #region 旋转图片命令
        public DelegateCommand<string> ImageRotateControlCommand { get; set; }
        /// <summary>
        /// 旋转图片
        /// </summary>
        /// <param name="angle">每次旋转的角度</param>
        public void ImageRotateControl(string angle)
        {
            // angle is a signed step in degrees read by Convert.ToInt32, so text that is not an
            // integer throws. With "90", successive calls give 90, 180, 270 and then 0, because
            // the step applies only while the angle is strictly between -270 and 270; "0" or an
            // empty parameter resets at once.
            if (String.IsNullOrEmpty(angle)) angle = "0";
            if (this.ImageAngle < 270 && this.ImageAngle > -270 && angle != "0")
            {
                this.ImageAngle = this.ImageAngle + Convert.ToInt32(angle);
                // Rotation turns about the centre of the unscaled pixel size; the reset branch
                // moves the centre back to 0,0.
                this.ImageAngleCenterX = this.ImageDefaultWidth / 2;
                this.ImageAngleCenterY = this.ImageDefaultHeight / 2;
            }
            else
            {
                this.ImageAngle = 0;
                this.ImageAngleCenterX = this.ImageAngleCenterY = 0;
            }
        }
        #endregion

        #region 全屏/退出全屏命令
        public DelegateCommand FullScreenCommand { get; set; }
        /// <summary>
        /// 全屏/退出全屏
        /// </summary>
        public void FullScreen()
        {
            // The flag changes only when a handler is attached, and only after the view has been
            // asked to switch.
            if (UICommandEvent != null)
            {
                if (!IsFullScreen)
                {
                    UICommandEvent("fullscreen");
                    IsFullScreen = true;
                }
                else
                {
                    UICommandEvent("closefullscreen");
                    IsFullScreen = false;
                }
            }
        }
        #endregion

        #region 关联图片扩展名
        public DelegateCommand RegisterExtentsionNameCommand { get; set; }
        /// <summary>
        /// 关联图片扩展名
        /// </summary>
        public void RegisterExtentsionName()
        {
            // Runs on a background thread so the registry writes and the pauses between extensions
            // do not block the UI; IsBackground keeps the thread from holding the process open at
            // exit. Any exception, including a refused registry write, ends in an error message
            // suggesting the program be run as administrator.
            System.Threading.Thread thread = new System.Threading.Thread(new System.Threading.ThreadStart(() =>
            {
                try
                {
                    Regedit rege = new Regedit();
                    rege.AssociatedImage();
                    Message.ShowInformation("关联完成!");
                }
                catch (Exception ex)
                {
                    Message.ShowError("关联失败,请尝试使用右键\"以管理员身份运行\"", ex.Message);
                }
            }));
            thread.IsBackground = true;
            thread.Name = "关联文件扩展名";
            thread.Start();
        }
        #endregion

        #region 网站推广
        public DelegateCommand PromoteCommand { get; set; }
        public void Promote()
        {
            // Opens a fixed web address with the system's default handler.
            System.Diagnostics.Process.Start("http://www.photo-site.example/?photoview");
        }
        #endregion

        #region 关于ZQT.PhotoView
        public DelegateCommand AboutCommand { get; set; }
        /// <summary>
        /// 关于ZQT.PhotoView
        /// </summary>
        public void About()
        {
            AboutWindow aw = new AboutWindow();
            // ShowDialog blocks until the About window is closed.
            aw.ShowDialog();
        }
        #endregion

        //UI层，完成UI的动作
        public event Action<string> UICommandEvent;

        #endregion
    }
}
