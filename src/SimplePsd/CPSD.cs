using System.Runtime.InteropServices;

namespace SimplePsd
{
    /// <summary>
    /// Pack = 1 gives the field offsets of the native BITMAPINFOHEADER, 40 bytes in all, which
    /// biSize is expected to hold.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct BITMAPINFOHEADER
    {
        public int biSize;
        public int biWidth;
        public int biHeight;
        public short biPlanes;
        public short biBitCount;
        public int biCompression;
        public int biSizeImage;
        public int biXPelsPerMeter;
        public int biYPelsPerMeter;
        public int biClrUsed;
        public int biClrImportant;
    }
    /// <summary>
    /// Fields are declared in the order left, right, top, bottom, and sequential layout maps them
    /// to native memory in that order.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct RECT
    {
        public int left;
        public int right;
        public int top;
        public int bottom;
    }
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct BITMAPINFO
    {
        public BITMAPINFOHEADER bmiHeader;
        /// <summary>
        /// A single inline colour entry, as the native struct declares one element in bmiColors.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
        public int[] bmiColors;
    }
}
