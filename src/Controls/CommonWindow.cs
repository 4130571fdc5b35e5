using System.Windows;

namespace TELLAFEN.PhotoView.Controls
{
    /// <summary>
    /// 程序窗体的公共基类
    /// </summary>
    public class CommonWindow : Window
    {
    }
}
