/*
 * Builds the main window, fits its height to its content, applies the localized flow direction,
 * and binds it to a new FirmwareInstallerViewModel.
 */
using DsjFwInstaller.ViewModels;
using System.Windows;
using DsjFwInstaller.Resources.Localization;

namespace DsjFwInstaller
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
            SizeToContent = SizeToContent.Height;
            this.FlowDirection = ResourceLoader.FlowDirectionType;
            FirmwareInstallerViewModel viewModel = new FirmwareInstallerViewModel();
            // Lets the view model close this window by raising CloseMainWindow.
            viewModel.CloseMainWindow += CloseMainWindow;
            DataContext = viewModel;
        }
        void CloseMainWindow()
        {
            Close();
        }
    }
}
