/*
 * Exercises Regedit against the registry. One test creates a program id and reads back its open
 * command; the other checks that associating an unregistered extension creates no keys.
 */
using Microsoft.Win32;
using TELLAFEN.PhotoView.Helper;
using Xunit;

namespace TELLAFEN.PhotoView.Tests
{
    /// <summary>
    /// Runs against Mono's file-backed registry.
    /// </summary>
    public class RegeditTests
    {
        [Fact]
        public void CreateProgram_WritesTheOpenCommand()
        {
            const string programId = "TELLAFEN.PhotoView.Test";
            try
            {
                Assert.True(new Regedit().CreateProgram(programId, "open", @"C:\PhotoView\TELLAFEN.PhotoView.exe"));
                using (var command = Registry.ClassesRoot.OpenSubKey(programId + @"\shell\open\command"))
                {
                    // Both the exe path and %1 are quoted, so paths with spaces reach the program
                    // as one argument.
                    Assert.Equal("\"C:\\PhotoView\\TELLAFEN.PhotoView.exe\" \"%1\"", command.GetValue(""));
                }
            }
            finally
            {
                // Runs even when an assert fails; false stops the delete from throwing if the key
                // was never made.
                Registry.ClassesRoot.DeleteSubKeyTree(programId, false);
            }
        }

        [Fact]
        public void ExtensionAssociations_LeavesAnExtensionWithoutKeyAlone()
        {
            const string extension = ".photoviewtest";
            new Regedit().ExtensionAssociations(extension, "TELLAFEN.PhotoView");
            Assert.Null(Registry.ClassesRoot.OpenSubKey(extension));
            Assert.Null(Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Classes\" + extension));
        }
    }
}
