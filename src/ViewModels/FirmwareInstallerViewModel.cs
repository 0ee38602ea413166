/*
 * Drives the firmware installer wizard: its commands switch panel visibilities on the shared
 * FirmwareInstallerModel, and the install command flashes firmware in the background, then
 * verifies it. The constructor records the bundle's revision, gets the installer for
 * PrinterFamily.Sirius and validates the bundle, going straight to the cancel page if validation
 * reports an error. Install runs the flash on the thread pool with a Progress<int> and a
 * CancellationTokenSource kept in fields, so the progress callback and CancelInstallClick can
 * reach them. On success, CheckPrinterStatus polls the printer's revision on a timer until it
 * matches VersionToInstall or a separate timeout fires.
 */
using DsjFwInstaller.Enums;
using DsjFwInstaller.Helpers;
using DsjFwInstaller.Models;
using DsjFwInstaller.RelayCommands;
using DsjFwInstaller.Resources.Localization;
using System;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Threading;

namespace DsjFwInstaller.ViewModels
{
    public class FirmwareInstallerViewModel : ViewModelBase, IDispatcherTimeSpan
    {
        private IFirmwareInstaller firmwareInstaller;
        /// <summary>
        /// Poll period for the post-install revision check; with the defaults, the 300-second
        /// timeout is twenty times this interval.
        /// </summary>
        public TimeSpan TimeSpanInterval { get; set; } = TimeSpan.FromSeconds(15);

        public TimeSpan TimeSpanTimeOut { get; set; } = TimeSpan.FromSeconds(300);

        /// <summary>
        /// Created in Install on the thread running the command, so Progress&lt;int&gt; posts each
        /// report through that thread's synchronization context and PreProcess can set bound
        /// properties without marshalling.
        /// </summary>
        private IProgress<int> progress;
        /// <summary>
        /// Created anew for each Install; CancelInstallClick signals it, and Install disposes it
        /// when the run was cancelled.
        /// </summary>
        private CancellationTokenSource cancellationSource;
        /// <summary>
        /// Assigned in CheckPrinterStatus and passed together to DispatcherTimers.Dispose by the
        /// revision match, the timeout or CancelProcessClick.
        /// </summary>
        private DispatcherTimers dispatcherInterval, dispatcherTimeOut;

        /// <summary>
        /// FinishClick calls this with no null check, so it must be assigned before the finish
        /// command is used.
        /// </summary>
        public Action CloseMainWindow;

        /// <summary>
        /// Order matters: SetFirmwareRevision fills VersionToInstall first, and ValidationMessage
        /// may then switch at once to the cancel page with an error.
        /// </summary>
        public FirmwareInstallerViewModel()
        {
            SetFirmwareRevision();
            firmwareInstaller = FirmwareInstallerFactory.Get(PrinterFamily.Sirius);
            ValidationMessage();
        }

        private FirmwareInstallerModel installerModel;
        public FirmwareInstallerModel InstallerModel
        {
            get
            {
                // Created on first access, so the constructor's calls through InstallerModel
                // already find an instance before any binding reads it.
                if (installerModel == null)
                {
                    installerModel = new FirmwareInstallerModel();
                }
                return installerModel;
            }
            set
            {
                installerModel = value;
                OnPropertyChanged("InstallerModel");
            }
        }


        private RelayCommand _nextInstallerCommand;
        public RelayCommand NextInstallerCommand
        {
            get
            {
                // Each command is built once on first get and cached; the predicate param => true
                // keeps it always enabled.
                return _nextInstallerCommand ?? (_nextInstallerCommand = new RelayCommand(param =>
                {
                    NextClick();
                },
                param => true));
            }
        }

        private RelayCommand _printlicenceAgreementCommand;
        public RelayCommand PrintlicenceAgreementCommand
        {
            get
            {
                return _printlicenceAgreementCommand ?? (_printlicenceAgreementCommand = new RelayCommand(param =>
                {
                    PrintClick();
                },
                param => true));
            }
        }

        private RelayCommand _acceptInstallerCommand;
        public RelayCommand AcceptInstallerCommand
        {
            get
            {
                return _acceptInstallerCommand ?? (_acceptInstallerCommand = new RelayCommand(param =>
                {
                    AcceptClick();
                },
                param => true));
            }
        }

        private RelayCommand _donotAcceptInstallerCommand;
        public RelayCommand DoNotAcceptInstallerCommand
        {
            get
            {
                return _donotAcceptInstallerCommand ?? (_donotAcceptInstallerCommand = new RelayCommand(param =>
                {
                    DonotAcceptClick();
                },
                param => true));
            }
        }

        private RelayCommand _backInstallerCommand;
        public RelayCommand BackInstallerCommand
        {
            get
            {
                return _backInstallerCommand ?? (_backInstallerCommand = new RelayCommand(param =>
                {
                    BackClick();
                },
                param => true));
            }
        }

        private AsyncRelayCommand _installFirmwareCommand;
        public AsyncRelayCommand InstallFirmwareCommand
        {
            get
            {
                // Install returns true only when flashing finished without cancellation or
                // exception; any other outcome ends on the cancel page.
                return _installFirmwareCommand ?? (_installFirmwareCommand = new AsyncRelayCommand(async _ =>
                {
                    if (await Install())
                    {
                        ShowFWUpdateVerificationPanel();

                        // check the printer status until the update is finished or the timeout elapses
                        CheckPrinterStatus();
                    }
                    else
                    {
                        // show the cancel page
                        ShowFinishPageCancelPanel();
                    }

                },
                 param => true));
            }
        }

        private RelayCommand _cancelInstallerCommand;
        public RelayCommand CancelInstallerCommand
        {
            get
            {
                return _cancelInstallerCommand ?? (_cancelInstallerCommand = new RelayCommand(param =>
                {
                    CancelClick();
                },
                param => true));
            }
        }

        private RelayCommand _cancelInstallationCommand;
        public RelayCommand CancelInstallationCommand
        {
            get
            {
                return _cancelInstallationCommand ?? (_cancelInstallationCommand = new RelayCommand(param =>
                {
                    CancelInstallClick();
                },
                param => true));
            }
        }

        private RelayCommand _cancelProcessCommand;
        public RelayCommand CancelProcessCommand
        {
            get
            {
                return _cancelProcessCommand ?? (_cancelProcessCommand = new RelayCommand(param =>
                {
                    CancelProcessClick();
                },
                param => true));
            }
        }

        private RelayCommand _finishInstallerCommand;
        public RelayCommand FinishInstallerCommand
        {
            get
            {
                return _finishInstallerCommand ?? (_finishInstallerCommand = new RelayCommand(param =>
                {
                    FinishClick();
                },
                param => true));
            }
        }

        private async Task<bool> Install()
        {
            try
            {
                //Show Install panel
                ShowInstallPanel();

                // Each report updates the bar and label, e.g. 42 sets ProgressValue to 42 and
                // ProgressPercentage to "42%".
                progress = new Progress<int>(percentCompleted =>
                {
                    PreProcess(percentCompleted);

                });

                cancellationSource = new CancellationTokenSource();
                // Awaiting the task rethrows anything Flash throws, which is how socket and other
                // failures reach the catch blocks below.
                await Task.Run(() => FlashFirmware());

                // Cancellation is detected by checking the token after Flash returns; if Flash
                // instead throws on cancellation, the general catch reports an unknown error.
                if (cancellationSource.Token.IsCancellationRequested)
                {
                    cancellationSource.Dispose();
                    return false;
                }
                else
                {
                    PostProcess();
                    return true;
                }
            }
            catch (SocketException)
            {
                // The ErrorCode member name is the resource key, so it must exist in the loaded
                // language dictionary.
                ShowErrorMessageOnUI(ResourceLoader.PreLoadedResourceDictionary[ErrorCode.ErrorSocketConnection.ToString()].ToString());
                return false;
            }
            catch (Exception)
            {
                ShowErrorMessageOnUI(ResourceLoader.PreLoadedResourceDictionary[ErrorCode.UnknowError.ToString()].ToString());
                return false;
            }

        }

        /// <summary>
        /// Hides the start, ready and cancel pages and shows only the installation panel before
        /// flashing begins.
        /// </summary>
        private void ShowInstallPanel()
        {
            InstallerModel.BodyPanelVisibility = Visibility.Collapsed;
            InstallerModel.InitializationPanelVisibility = Visibility.Collapsed;
            InstallerModel.ReadytoRepairPanelVisibility = Visibility.Collapsed;
            InstallerModel.InitializationPanelVisibility = Visibility.Collapsed;
            InstallerModel.InstallationPanelVisibility = Visibility.Visible;
            InstallerModel.CancelFinishPanelVisibility = Visibility.Collapsed;
        }

        private void FlashFirmware()
        {
            // Runs on a thread-pool thread via Task.Run; progress and cancellationSource must
            // already have been set by Install.
            firmwareInstaller.Flash(FirmwareBundle.GetData(), FirmwareBundle.PrinterIpAddress, progress, cancellationSource.Token);

        }

        private void PreProcess(int percentCompleted)
        {
            InstallerModel.ProgressValue = percentCompleted;
            InstallerModel.ProgressPercentage = percentCompleted.ToString() + "%";

        }

        /// <summary>
        /// Reveals the status image that stayed Hidden during flashing.
        /// </summary>
        private void PostProcess()
        {
            InstallerModel.ProcessInstallStatusImgVisibility = Visibility.Visible;
        }


        /// <summary>
        /// Failed, cancelled and invalid installs all reuse the page CancelClick shows.
        /// </summary>
        private void ShowFinishPageCancelPanel()
        {
            CancelClick();
        }

        private void ShowFinishPageSuccessPanel()
        {
            InstallerModel.BodyPanelVisibility = Visibility.Visible;
            InstallerModel.FWUpdateVerificationPanel = Visibility.Collapsed;
            InstallerModel.SuccessFinishPanelVisibility = Visibility.Visible;
            InstallerModel.InitializationPanelVisibility = Visibility.Collapsed;
            InstallerModel.ReadytoRepairPanelVisibility = Visibility.Collapsed;
            InstallerModel.CancelFinishPanelVisibility = Visibility.Collapsed;
            InstallerModel.InstallationPanelVisibility = Visibility.Collapsed;
            // Reads the revision from the printer again for display rather than reusing the value
            // the poll just matched.
            InstallerModel.Revision = PrinterVersionUtility.ReadFwRevision(FirmwareBundle.PrinterIpAddress);
        }

        /// <summary>
        /// Moves from the start page to the ready page, the same end state AcceptClick reaches.
        /// </summary>
        private void NextClick()
        {
            InstallerModel.BodyPanelVisibility = Visibility.Collapsed;
            InstallerModel.InitializationPanelVisibility = Visibility.Collapsed;
            InstallerModel.InitializationPanelVisibility = Visibility.Collapsed;
            InstallerModel.InstallationPanelVisibility = Visibility.Collapsed;
            InstallerModel.CancelFinishPanelVisibility = Visibility.Collapsed;
            InstallerModel.ReadytoRepairPanelVisibility = Visibility.Visible;
        }


        private void PrintClick()
        {
            try
            {
                PrintDialog printDialog = new PrintDialog();
                bool? res = printDialog.ShowDialog();
                if (res == true)
                {
                    FlowDocument doc = GetLicenceAgreementFlowDocument();
                    // Prints only when the nullable dialog result is explicitly true; WPF
                    // paginates the FlowDocument.
                    printDialog.PrintDocument(((IDocumentPaginatorSource)doc).DocumentPaginator, "Print");
                }
            }
            catch (Exception)
            {
                // Any failure while opening the dialog or printing shows the localized
                // unknown-error text in a message box instead of propagating.
                MessageBox.Show(ResourceLoader.PreLoadedResourceDictionary[ErrorCode.UnknowError.ToString()].ToString());
            }
        }

        private FlowDocument GetLicenceAgreementFlowDocument()
        {
            // Thickness(120) pads all four sides of each printed page by 120 device-independent
            // units, which is 1.25 inches at 96 units per inch.
            FlowDocument flowdoc = new FlowDocument
            {
                PagePadding = new Thickness(120),
            };

            // Title and body are separate resource entries, printed as two plain paragraphs.
            string title = ResourceLoader.PreLoadedResourceDictionary[nameof(ResourceDictionaryKeys.LicenceAgrementTitle)].ToString();
            string content = ResourceLoader.PreLoadedResourceDictionary[nameof(ResourceDictionaryKeys.LicenceAgrement)].ToString();

            flowdoc.Blocks.Add(new Paragraph(new Run(title)));
            flowdoc.Blocks.Add(new Paragraph(new Run(content)));

            return flowdoc;

        }


        private void AcceptClick()
        {
            InstallerModel.BodyPanelVisibility = Visibility.Collapsed;
            InstallerModel.InitializationPanelVisibility = Visibility.Collapsed;
            InstallerModel.ReadytoRepairPanelVisibility = Visibility.Visible;
            InstallerModel.InstallationPanelVisibility = Visibility.Collapsed;
            InstallerModel.CancelFinishPanelVisibility = Visibility.Collapsed;
        }


        /// <summary>
        /// Declining the licence goes to the cancel end page.
        /// </summary>
        private void DonotAcceptClick()
        {
            InstallerModel.BodyPanelVisibility = Visibility.Visible;
            InstallerModel.InitializationPanelVisibility = Visibility.Collapsed;
            InstallerModel.ReadytoRepairPanelVisibility = Visibility.Collapsed;
            InstallerModel.InstallationPanelVisibility = Visibility.Collapsed;
            InstallerModel.CancelFinishPanelVisibility = Visibility.Visible;
        }

        /// <summary>
        /// Returns to the start page, the state the window opens in.
        /// </summary>
        private void BackClick()
        {
            InstallerModel.InitializationPanelVisibility = Visibility.Visible;
            InstallerModel.BodyPanelVisibility = Visibility.Visible;
            InstallerModel.ReadytoRepairPanelVisibility = Visibility.Collapsed;
            InstallerModel.InstallationPanelVisibility = Visibility.Collapsed;
            InstallerModel.CancelFinishPanelVisibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Also hides the verification panel, so the same page works both before install and from
        /// the status-check stage.
        /// </summary>
        private void CancelClick()
        {
            InstallerModel.FWUpdateVerificationPanel = Visibility.Collapsed;
            InstallerModel.BodyPanelVisibility = Visibility.Visible;
            InstallerModel.InitializationPanelVisibility = Visibility.Collapsed;
            InstallerModel.ReadytoRepairPanelVisibility = Visibility.Collapsed;
            InstallerModel.InstallationPanelVisibility = Visibility.Collapsed;
            InstallerModel.CancelFinishPanelVisibility = Visibility.Visible;

        }


        /// <summary>
        /// Enters the verification stage: shows the localized waiting message, the indeterminate
        /// progress indicator and the cancel command, and hides the other pages.
        /// </summary>
        private void ShowFWUpdateVerificationPanel()
        {
            InstallerModel.BodyPanelVisibility = Visibility.Visible;
            InstallerModel.ProcessMessage = ResourceLoader.PreLoadedResourceDictionary[nameof(ResourceDictionaryKeys.VersionVerificationMessage)].ToString();
            InstallerModel.FWUpdateVerificationPanel = Visibility.Visible;
            InstallerModel.IsIndeterminateProgressVisible = Visibility.Visible;
            InstallerModel.CancelProcessCmdVisibility = Visibility.Visible;
            InstallerModel.SuccessFinishPanelVisibility = Visibility.Collapsed;
            InstallerModel.InitializationPanelVisibility = Visibility.Collapsed;
            InstallerModel.ReadytoRepairPanelVisibility = Visibility.Collapsed;
            InstallerModel.CancelFinishPanelVisibility = Visibility.Collapsed;
            InstallerModel.InstallationPanelVisibility = Visibility.Collapsed; 
        }


        /// <summary>
        /// Leaves the verification panel visible but replaces its message, hides the indeterminate
        /// indicator and swaps the cancel command for the finish command.
        /// </summary>
        private void ProcessTimeOut()
        {
            InstallerModel.ProcessMessage = ResourceLoader.PreLoadedResourceDictionary[nameof(ResourceDictionaryKeys.MesssageAfterTimeOut)].ToString();
            InstallerModel.IsIndeterminateProgressVisible = Visibility.Collapsed; 
            InstallerModel.CancelProcessCmdVisibility = Visibility.Collapsed;
            InstallerModel.ProcessFinishCommandVisibility = Visibility.Visible;
        }

        /// <summary>
        /// Only signals the token, which is assigned only in Install; the page changes once Install
        /// sees the cancellation and the command shows the cancel page.
        /// </summary>
        private void CancelInstallClick()
        {
            cancellationSource.Cancel();

        }

        /// <summary>
        /// Stops both status-check timers before leaving the verification panel, so a later poll
        /// cannot switch the page to success.
        /// </summary>
        private void CancelProcessClick()
        {
            DispatcherTimers.Dispose(dispatcherInterval, dispatcherTimeOut);
            CancelClick();
        }

        private void FinishClick()
        { 
            CloseMainWindow();
        }

        private void SetFirmwareRevision()
        {
            InstallerModel.VersionToInstall = FirmwareBundle.FirmwareRevision;
        }

        private void ValidationMessage()
        {
            // A null or empty result from Validate means the bundle is usable; any other text is
            // shown as the error and the wizard opens on the cancel page.
            string errorMessage = FirmwareBundle.Validate();
            if (!string.IsNullOrEmpty(errorMessage))
            {
                ShowErrorMessageOnUI(errorMessage);
                ShowFinishPageCancelPanel();
            }
        }

        private void ShowErrorMessageOnUI(string errorMessage)
        {
            InstallerModel.ErrorMessage = errorMessage;
        }

        private void CheckPrinterStatus()
        {
            // Both timers are created before either is started because each callback passes both
            // of them to Dispose.
            dispatcherInterval = new DispatcherTimers(DispatcherPriority.Normal);
            dispatcherTimeOut = new DispatcherTimers(DispatcherPriority.Normal);

            DispatcherTimers.DispatcherInterval(dispatcherInterval, DispatcherPriority.Normal, TimeSpanInterval, (interval) =>
            {
                // Both revisions are trimmed and upper-cased before comparison, so " v1.2 " from
                // the printer matches "V1.2" from the bundle; a null revision stays null through
                // the ?. chain.
                string firmwareRevision = PrinterVersionUtility.ReadFwRevision(FirmwareBundle.PrinterIpAddress)?.Trim().ToUpper();
                string installerFwVersion = InstallerModel.VersionToInstall?.Trim().ToUpper();

                if (firmwareRevision == installerFwVersion)
                {
                    DispatcherTimers.Dispose(dispatcherInterval, dispatcherTimeOut);
                    ShowFinishPageSuccessPanel();
                }
            });

            // If no match arrives within TimeSpanTimeOut (300 seconds by default), both timers are
            // disposed and the timeout message with the finish command is shown.
            DispatcherTimers.DispatcherTimeOut(dispatcherTimeOut, DispatcherPriority.Normal, TimeSpanTimeOut, (timeout) =>
            {
                DispatcherTimers.Dispose(dispatcherInterval, dispatcherTimeOut);
                ProcessTimeOut();
            });

        }
    }
}
