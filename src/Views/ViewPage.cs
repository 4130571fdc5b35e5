/*
 * Builds the page and a new ViewPageViewModel, which is kept in vm and set as the DataContext for
 * the page's bindings.
 */
using System.Windows;
using System.Windows.Controls;
using TELLAFEN.PhotoView.ViewModel;

namespace TELLAFEN.PhotoView.Views
{
    /// <summary>
    /// ViewPage.xaml 的交互逻辑
    /// </summary>
    public partial class ViewPage : Page
    {
        ViewPageViewModel vm;
        public ViewPage()
        {
            InitializeComponent();
            vm = new ViewPageViewModel();
            this.DataContext = vm;
        }
    }
}
