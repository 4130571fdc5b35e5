/*
 * Registers the running executable as the open handler for six image extensions by writing the
 * Windows registry. AssociatedImage first has CreateProgram build the program key's
 * shell\open\command entry, then links each extension to that program id through the public
 * ExtensionAssociations, which covers ClassesRoot and two per-user locations with the private
 * overload. Keys are opened writable or created when missing, then closed child first. Only the
 * UserChoice step catches an error, so a refused write surfaces as an exception to the caller.
 */
using System;
using Microsoft.Win32;
using System.Diagnostics;

namespace TELLAFEN.PhotoView.Helper
{
    /// <summary>
    /// 注册表操作类
    /// </summary>
    public class Regedit
    {
        /// <summary>
        /// 关联主流图片扩展名
        /// </summary>
        public void AssociatedImage()
        { 
            //文件扩展名
            string[] extensions = new string[]{
                    ".jpg",".png",".gif",".ico",".bmp",".jpeg"
                };
            // The same id names the program key built below and is written into each extension's
            // entries, so both calls must use one string.
            string programId = "TELLAFEN.PhotoView";
            //应用程序路径
            string applicationFile = Process.GetCurrentProcess().MainModule.FileName;
            // The program key is created before any extension points to it; CreateProgram reports
            // failure only by throwing.
            this.CreateProgram(programId, "open", applicationFile);

            //创建文件扩展名
            foreach (var item in extensions)
            {
                this.ExtensionAssociations(item, programId);
                // Waits 100 ms after each extension, so the six add about 0.6 s; the view model
                // runs this on a background thread, so the UI is not held up.
                System.Threading.Thread.Sleep(100);
            }
            ShellNotification.NotifyOfChange();
        }

        /// <summary>
        /// 创建程序方式
        /// </summary>
        /// <param name="programId">程序标识</param>
        /// <param name="verbName">动作</param>
        /// <param name="applicationFile">应用程序路径</param>
        public bool CreateProgram(string programId, string verbName, string applicationFile)
        {
            // Both parts are quoted so paths with spaces survive: for C:\Apps\Viewer.exe the value
            // becomes "C:\Apps\Viewer.exe" "%1", and the shell replaces %1 with the opened file's
            // path.
            string commandValue = string.Format("\"{0}\" \"%1\"", applicationFile); //命令值
            RegistryKey classes = Registry.ClassesRoot;
            // Opened writable when it already exists, since a missing shell subkey is created
            // under it.
            RegistryKey programKey = classes.OpenSubKey(programId, true);
            if (programKey == null)
            {
                programKey = classes.CreateSubKey(programId, RegistryKeyPermissionCheck.ReadWriteSubTree);
            }

            // Each level is opened writable or created, giving
            // ClassesRoot\<programId>\shell\<verbName>\command; an existing key keeps its other
            // values.
            RegistryKey shellKey = programKey.OpenSubKey("shell", true);
            if (shellKey == null)
            {
                shellKey = programKey.CreateSubKey("shell", RegistryKeyPermissionCheck.ReadWriteSubTree);
            }

            RegistryKey openKey = shellKey.OpenSubKey(verbName, true);
            if (openKey == null)
            {
                openKey = shellKey.CreateSubKey(verbName, RegistryKeyPermissionCheck.ReadWriteSubTree);
            }

            RegistryKey commandKey = openKey.OpenSubKey("command", true);

            if (commandKey == null)
            {
                commandKey = openKey.CreateSubKey("command", RegistryKeyPermissionCheck.ReadWriteSubTree);
            }

            // string.Empty names the key's default value, which holds the command line; a second
            // call overwrites it.
            commandKey.SetValue(string.Empty, commandValue, RegistryValueKind.String);

            commandKey.Close();
            openKey.Close();
            shellKey.Close();
            programKey.Close();
            classes.Close();
            return true;
        }

        /// <summary>
        /// 创建扩展名,现在不用
        /// </summary>
        /// <param name="extension">扩展名</param>
        /// <param name="programId">程序标识</param>
        public void CreateExtension(string extension, string programId)
        {
            RegistryKey classes = Registry.ClassesRoot;
            RegistryKey extensionKey = classes.OpenSubKey(extension, true);
            if (extensionKey == null)
            {
                extensionKey = classes.CreateSubKey(extension, RegistryKeyPermissionCheck.ReadWriteSubTree);
            }
            // Creates the extension key when missing and overwrites any existing default value
            // with programId.
            extensionKey.SetValue("", programId);

            extensionKey.Close();
            classes.Close();
        }

        /// <summary>
        /// 扩展名和动作关联
        /// </summary>
        /// <param name="extension">扩展名</param>
        /// <param name="programId">动作ID</param>
        public void ExtensionAssociations(string extension, string programId)
        {
            RegistryKey classes = Registry.ClassesRoot;
            // The private overload leaves ClassesRoot unchanged when the extension has no key
            // there.
            this.ExtensionAssociations(classes, extension, programId);
            classes.Close();

            RegistryKey currUser = Registry.CurrentUser;
            // When Explorer's per-user FileExts key is absent this step is skipped; otherwise the
            // overload opens the extension subkey writable on its own.
            RegistryKey currUserExtensions = currUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Explorer\FileExts\");
            if (currUserExtensions != null)
            {
                this.ExtensionAssociations(currUserExtensions, extension, programId);
                currUserExtensions.Close();
            }
            currUser.Close();

            RegistryKey currUserRoot = Registry.CurrentUser;
            RegistryKey currUserClasses = currUserRoot.OpenSubKey(@"SOFTWARE\Classes\");
            if (currUserClasses != null)
            {
                // Under the current user's Classes only an existing extension key is updated; a
                // missing one is not created.
                RegistryKey extensionKey = currUserClasses.OpenSubKey(extension, true);
                if (extensionKey != null)
                {
                    extensionKey.SetValue("", programId, RegistryValueKind.String);
                    extensionKey.Close();
                }
                currUserClasses.Close();
            }
            currUserRoot.Close();
        }

        /// <summary>
        /// 在指定父键下设置扩展名与动作的关联
        /// </summary>
        /// <param name="extension">扩展名</param>
        /// <param name="programId">动作ID</param>
        void ExtensionAssociations(RegistryKey extensionParentKey, string extension, string programId)
        {
            RegistryKey extensionKey = extensionParentKey.OpenSubKey(extension, true);
            if (extensionKey == null)
            {
                // Only extensions already present under the given parent are changed.
                return;
            }
            RegistryKey openWithProgidsKey = extensionKey.OpenSubKey("OpenWithProgids", true);

            if (openWithProgidsKey != null)
            {
                // Deleting and recreating OpenWithProgids drops every other program listed there,
                // leaving programId as its only entry.
                extensionKey.DeleteSubKey("OpenWithProgids");
            }
            openWithProgidsKey = extensionKey.CreateSubKey("OpenWithProgids", RegistryKeyPermissionCheck.ReadWriteSubTree);

            object o = openWithProgidsKey.GetValue(programId);
            if (o == null)
            {
                // The entry is a zero-length binary value; only its name carries the program id.
                openWithProgidsKey.SetValue(programId, new byte[0], RegistryValueKind.Unknown);
            }

            RegistryKey persistentHandlerKey = extensionKey.OpenSubKey("PersistentHandler", true);
            if (persistentHandlerKey == null)
            {
                persistentHandlerKey = extensionKey.CreateSubKey("PersistentHandler", RegistryKeyPermissionCheck.ReadWriteSubTree);
            }

            object persistentHandlerValue = persistentHandlerKey.GetValue(programId);
            if (persistentHandlerValue != null)
                persistentHandlerKey.DeleteValue(programId);

            // Any old value of that name is removed first, so afterwards PersistentHandler holds
            // programId with an empty string.
            persistentHandlerKey.SetValue(programId, "", RegistryValueKind.String);

            persistentHandlerKey.Close();

            // UserChoice's ProgId is set to this program so it becomes the default opener for the
            // extension; a UserChoice key that Explorer protects cannot be opened for writing and
            // is left as it is.
            try
            {
                RegistryKey userChoiceKey = extensionKey.OpenSubKey("UserChoice", true);
                if (userChoiceKey == null)
                    userChoiceKey = extensionKey.CreateSubKey("UserChoice", RegistryKeyPermissionCheck.ReadWriteSubTree);

                if (userChoiceKey != null)
                {
                    userChoiceKey.SetValue("ProgId", programId, RegistryValueKind.String);
                    userChoiceKey.Close();
                }
            }
            catch (System.Security.SecurityException)
            {
            }

            openWithProgidsKey.Close();
            extensionKey.Close();
        }
    }
}
