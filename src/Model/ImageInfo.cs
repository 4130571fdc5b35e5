/*
 * One thumbnail-bar entry: Name is the file name the view model searches by, ImagePath the full
 * path. Only ThumbnailImagePath and IsCurrent raise change notifications; IsCurrent is set to "1"
 * when the entry becomes current and "0" when it stops.
 */
using Microsoft.Practices.Prism.ViewModel;

namespace TELLAFEN.PhotoView.Model
{
    /// <summary>
    /// 图片信息集合
    /// </summary>
    public class ImageInfo : NotificationObject
    {
        public string Name { get; set; }

        string thumbnailImagePath;
        public string ThumbnailImagePath { get { return thumbnailImagePath; } set { thumbnailImagePath = value; this.RaisePropertyChanged("ThumbnailImagePath"); } }

        public string ImagePath { get; set; }

        string isCurrent;
        public string IsCurrent
        {
            get { return isCurrent; }
            set
            {
                isCurrent = value;
                this.RaisePropertyChanged("IsCurrent");
            }
        }
    }
}
