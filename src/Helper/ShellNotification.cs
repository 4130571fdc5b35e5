using System;
using System.Runtime.InteropServices;

namespace TELLAFEN.PhotoView.Helper
{
    /// <summary>
    /// 通知Shell文件关联已改变
    /// </summary>
    public class ShellNotification
    {
        /// <summary>
        /// SHCNE_ASSOCCHANGED and SHCNF_IDLIST are Win32 values; with this event both items must be
        /// null.
        /// </summary>
        public const int SHCNE_ASSOCCHANGED = 0x08000000;
        public const uint SHCNF_IDLIST = 0;
        [DllImport("shell32.dll", EntryPoint = "SHChangeNotify")]
        public static extern void SHChangeNotify(int wEventId, uint uFlags, IntPtr dwItem1, IntPtr dwItem2);

        /// <summary>
        /// 让资源管理器刷新文件关联和图标
        /// </summary>
        public static void NotifyOfChange()
        {
            SHChangeNotify(SHCNE_ASSOCCHANGED, SHCNF_IDLIST, IntPtr.Zero, IntPtr.Zero);
        }
    }
}
