using System;
using System.Runtime.InteropServices;
using TELLAFEN.PhotoView.Helper;
using Xunit;

namespace TELLAFEN.PhotoView.Tests
{
    /// <summary>
    /// ShellExecuteEx needs shell32, which Mono lacks; this checks the struct that
    /// ShellExecuteClass.ShowFileProperties hands to it.
    /// </summary>
    public class ShellExecuteInfoTests
    {
        [Fact]
        public void ShellExecuteInfo_MarshalsAsTheNativeWideStruct()
        {
            // The native SHELLEXECUTEINFOW is 60 bytes in a 32-bit process and 112 in a 64-bit one.
            Assert.Equal(IntPtr.Size == 8 ? 112 : 60, Marshal.SizeOf(typeof(ShellExecuteInfo)));

            var info = new ShellExecuteInfo { lpFile = @"C:\照片\图片.jpg" };
            IntPtr native = Marshal.AllocHGlobal(Marshal.SizeOf(info));
            try
            {
                Marshal.StructureToPtr(info, native, false);
                IntPtr file = Marshal.ReadIntPtr(native, Marshal.OffsetOf(typeof(ShellExecuteInfo), "lpFile").ToInt32());
                Assert.Equal(info.lpFile, Marshal.PtrToStringUni(file));
                Marshal.DestroyStructure(native, typeof(ShellExecuteInfo));
            }
            finally
            {
                Marshal.FreeHGlobal(native);
            }
        }
    }
}
