/*
 * Opens the About window and sets a new AboutWindowViewModel as its DataContext once the markup
 * has loaded.
 */
using System.Windows;
using System.Windows.Controls;
using TELLAFEN.PhotoView.Controls;
using TELLAFEN.PhotoView.ViewModel;

namespace TELLAFEN.PhotoView.Views
{
    /// <summary>
    /// AboutWindow.xaml 的交互逻辑
    /// </summary>
    public partial class AboutWindow : CommonWindow
    {
        public AboutWindow()
        {
            InitializeComponent();
            this.DataContext = new AboutWindowViewModel();
        }
    }
}
