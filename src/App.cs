using System.Windows;

namespace TELLAFEN.PhotoView
{
    /// <summary>
    /// App.xaml 的交互逻辑
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// 以图片路径启动时(文件关联的 "exe" "%1")，把路径存入ReceiveFile，由MainWindow打开
        /// </summary>
        protected override void OnStartup(StartupEventArgs e)
        {
            if (e.Args.Length > 0)
                this.Properties["ReceiveFile"] = e.Args[0];
            base.OnStartup(e);
        }
    }
}
