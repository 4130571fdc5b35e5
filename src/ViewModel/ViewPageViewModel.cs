/*
 * Browse-page view model with no state or commands of its own; it derives from NotificationObject
 * and has only an empty constructor.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;
using TELLAFEN.PhotoView.Helper;
using TELLAFEN.PhotoView.Model;

namespace TELLAFEN.PhotoView.ViewModel
{
    /// <summary>
    /// 浏览页ViewModel
    /// </summary>
    public class ViewPageViewModel : NotificationObject
    {
        public ViewPageViewModel()
        { }
    }
}
