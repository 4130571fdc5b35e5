/*
 * Stand-in for Prism 4's Microsoft.Practices.Prism.ViewModel.NotificationObject, which NuGet does
 * not serve: only the members that TELLAFEN.PhotoView calls.
 */
using System.ComponentModel;

namespace Microsoft.Practices.Prism.ViewModel
{
    /// <summary>
    /// 实现INotifyPropertyChanged的ViewModel基类
    /// </summary>
    public abstract class NotificationObject : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// 通知绑定指定属性已改变
        /// </summary>
        /// <param name="propertyName">属性名</param>
        protected virtual void RaisePropertyChanged(string propertyName)
        {
            var handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
