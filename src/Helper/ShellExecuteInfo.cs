using System;

namespace TELLAFEN.PhotoView.Helper
{
    /// <summary>
    /// Mirrors the native shell execute structure; cbSize must hold the marshalled size of this
    /// struct before it is passed.
    /// </summary>
    public struct ShellExecuteInfo
    {
        public int cbSize;
        public uint fMask;
        public IntPtr hwnd;
        public string lpVerb;
        public string lpFile;
        public string lpParameters;
        public string lpDirectory;
        public int nShow;
        public int hInstApp;
        public int lpIDList;
        public string lpClass;
        public int hkeyClass;
        public uint dwHotKey;
        public int hIcon;
        public int hProcess;
    }  

}
