/*
 * Opens the Windows Properties dialog for a file by invoking the shell's "properties" verb through
 * ShellExecuteEx; ShowFileProperties fills the info structure, with cbSize set to its marshalled
 * size as the API requires, and returns the API's success flag.
 */
using System.Runtime.InteropServices;

namespace TELLAFEN.PhotoView.Helper
{
    /// <summary>
    /// 调用Shell相关工具
    /// </summary>
    public class ShellExecuteClass
    {
        public const int SW_SHOW = 5;
        public const uint SEE_MASK_INVOKEIDLIST = 12;
        [DllImport("shell32.dll", EntryPoint = "ShellExecuteEx", CharSet = CharSet.Unicode)]
        public static extern bool ShellExecuteEx(ref   ShellExecuteInfo lpExecInfo);

        public static bool ShowFileProperties(string lpFile)
        {
            ShellExecuteInfo info = new ShellExecuteInfo();
            info.cbSize = Marshal.SizeOf(info);
            info.lpVerb = "properties";
            info.lpFile = lpFile;
            info.nShow = SW_SHOW;
            info.fMask = SEE_MASK_INVOKEIDLIST;
            return ShellExecuteEx(ref info);
        }
    }
}
