/*
 * Backs an about window with a version label read from the entry assembly and a bound command that
 * opens a web page.
 */
using System;
using Microsoft.Practices.Prism.ViewModel;
using Microsoft.Practices.Prism.Commands;
using System.Diagnostics;
using System.Windows.Controls;
using System.Windows;

namespace TELLAFEN.PhotoView.ViewModel
{
    public class AboutWindowViewModel : NotificationObject
    {
        public AboutWindowViewModel()
        {
            this.OpenOfficialWebsiteCommand = new DelegateCommand(OpenOfficialWebsite);
            var version = System.Reflection.Assembly.GetEntryAssembly().GetName().Version;
            VersionInfo = string.Format("v{0}.{1}", version.Major, version.Minor);
        }

        public string VersionInfo { get; set; }

        public DelegateCommand OpenOfficialWebsiteCommand
        {
            get;
            set;
        }

        public void OpenOfficialWebsite()
        {
            // Passes the address to the shell, which opens it with the default handler.
            Process.Start("http://www.vendor-site.example/?photoview1.1");
        }
    }
}
