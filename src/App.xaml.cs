/*
 * Copies the command-line arguments into FirmwareBundle's static fields before WPF startup
 * continues, so later validation can read them.
 */
using System.Windows;

namespace DsjFwInstaller
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            FirmwareBundle.ExtractCommandLineArgs(e?.Args);
            base.OnStartup(e);
        }
    }
}
