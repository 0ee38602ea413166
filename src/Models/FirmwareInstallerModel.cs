/*
 * Holds the bindable state of the firmware installer window: which wizard panel is shown, install
 * progress, status and error text, and the firmware revisions. Every property follows the same
 * pattern. It stores the value in a private field, then raises PropertyChanged through
 * ViewModelBase with the property's own name so WPF bindings refresh. Setters never compare old
 * and new values, so assigning the same value again still raises a notification.
 * FirmwareInstallerViewModel creates one instance lazily and moves through the wizard by switching
 * these Visibility values from its click handlers and install flow.
 */
using DsjFwInstaller.Resources.Localization;
using DsjFwInstaller.ViewModels;
using System.Windows;

namespace DsjFwInstaller.Models
{
    public class FirmwareInstallerModel : ViewModelBase
    {
        /// <summary>
        /// Text form of the progress; the view model turns 42 into "42%". It sits next to the
        /// numeric ProgressValue so a label and a bar can bind separately.
        /// </summary>
        private string progressPercentage;
        public string ProgressPercentage
        {
            get
            {
                return progressPercentage;
            }
            set
            {
                progressPercentage = value;
                // The string passed here must match the property name exactly, or the notification
                // goes to a name no binding listens to and the UI stops updating.
                OnPropertyChanged("ProgressPercentage");
            }
        }

        private string processMessage;
        public string ProcessMessage
        {
            get
            {
                return processMessage;
            }
            set
            {
                processMessage = value;
                OnPropertyChanged("ProcessMessage");
            }
        }

        /// <summary>
        /// Revision read back from the printer after a successful update and shown on the success
        /// page.
        /// </summary>
        private string revision;
        public string Revision
        {
            get
            {
                return revision;
            }
            set
            {
                revision = value;
                OnPropertyChanged("Revision");
            }
        }
        /// <summary>
        /// Filled either with the text FirmwareBundle.Validate returns at startup or with a
        /// localized socket or unknown-error message when installation throws.
        /// </summary>
        private string errorMessage;
        public string ErrorMessage
        {
            get
            {
                return errorMessage;
            }
            set
            {
                errorMessage = value;
                OnPropertyChanged("ErrorMessage");
            }
        }


        /// <summary>
        /// No initializer, so this starts at default(Visibility), which is Visible because Visible
        /// is the enum's zero value; the same holds for every Visibility field here without an
        /// initializer.
        /// </summary>
        private Visibility isIndeterminateProgressVisible;
        public Visibility IsIndeterminateProgressVisible
        {
            get
            {
                return isIndeterminateProgressVisible;
            }
            set
            {
                isIndeterminateProgressVisible = value;
                OnPropertyChanged("IsIndeterminateProgressVisible");
            }
        }

        /// <summary>
        /// Starts Collapsed and becomes Visible in ProcessTimeOut, when the post-install revision
        /// check gives up.
        /// </summary>
        private Visibility processFinishCommandVisibility = Visibility.Collapsed;
        public Visibility ProcessFinishCommandVisibility
        {
            get
            {
                return processFinishCommandVisibility;
            }
            set
            {
                processFinishCommandVisibility = value;
                OnPropertyChanged("ProcessFinishCommandVisibility");
            }
        }

        /// <summary>
        /// Revision carried by the firmware bundle; the view model sets it in its constructor and
        /// later compares it, trimmed and upper-cased, with the revision the printer reports.
        /// </summary>
        private string versionToInstall;
        public string VersionToInstall
        {
            get
            {
                return versionToInstall;
            }
            set
            {
                versionToInstall = value;
                OnPropertyChanged("VersionToInstall");
            }
        }

        /// <summary>
        /// Percent written from the Progress&lt;int&gt; callback during flashing; the view model
        /// passes on whatever integer the installer reports, without clamping.
        /// </summary>
        private int progressValue;
        public int ProgressValue
        {
            get
            {
                return progressValue;
            }
            set
            {
                progressValue = value;
                OnPropertyChanged("ProgressValue");
            }
        }

        private string processStatusImgSource;
        public string ProcessStatusImgSource
        {
            get
            {
                return processStatusImgSource;
            }
            set
            {
                processStatusImgSource = value;
                OnPropertyChanged("ProcessStatusImgSource");
            }
        }

        /// <summary>
        /// Hidden rather than Collapsed, so in WPF the image keeps its layout space until
        /// PostProcess makes it Visible, and the surrounding layout does not shift.
        /// </summary>
        private Visibility processInstallStatusImgVisibility = Visibility.Hidden;
        public Visibility ProcessInstallStatusImgVisibility
        {
            get
            {
                return processInstallStatusImgVisibility;
            }
            set
            {
                processInstallStatusImgVisibility = value;
                OnPropertyChanged("ProcessInstallStatusImgVisibility");
            }
        }

        private Visibility bodyPanelVisibility;
        public Visibility BodyPanelVisibility
        {
            get
            {
                return bodyPanelVisibility;
            }
            set
            {
                bodyPanelVisibility = value;
                OnPropertyChanged("BodyPanelVisibility");
            }
        }

        /// <summary>
        /// Visible by default, so the wizard opens on the initialization page; BackClick returns to
        /// this state.
        /// </summary>
        private Visibility initializationPanelVisibility;
        public Visibility InitializationPanelVisibility
        {
            get
            {
                return initializationPanelVisibility;
            }
            set
            {
                initializationPanelVisibility = value;
                OnPropertyChanged("InitializationPanelVisibility");
            }
        }

        private Visibility licenceAgreementPanelVisibility = Visibility.Collapsed;
        public Visibility LicenceAgreementPanelVisibility
        {
            get
            {
                return licenceAgreementPanelVisibility;
            }
            set
            {
                licenceAgreementPanelVisibility = value;
                OnPropertyChanged("LicenceAgreementPanelVisibility");
            }
        }

        /// <summary>
        /// Page shown by NextClick and AcceptClick, before Install switches to the installation
        /// panel.
        /// </summary>
        private Visibility readytoRepairPanelVisibility = Visibility.Collapsed;
        public Visibility ReadytoRepairPanelVisibility
        {
            get
            {
                return readytoRepairPanelVisibility;
            }
            set
            {
                readytoRepairPanelVisibility = value;
                OnPropertyChanged("ReadytoRepairPanelVisibility");
            }
        }

        /// <summary>
        /// Visible only from ShowInstallPanel onward; the verification, success, cancel and
        /// navigation handlers set it back to Collapsed.
        /// </summary>
        private Visibility installationPanelVisibility = Visibility.Collapsed;
        public Visibility InstallationPanelVisibility
        {
            get
            {
                return installationPanelVisibility;
            }
            set
            {
                installationPanelVisibility = value;
                OnPropertyChanged("InstallationPanelVisibility");
            }
        }
        /// <summary>
        /// Despite lacking the Visibility suffix, this is the visibility of the panel shown after
        /// flashing while the view model polls the printer revision.
        /// </summary>
        private Visibility fwUpdateVerificationPanel = Visibility.Collapsed;
        public Visibility FWUpdateVerificationPanel
        {
            get
            {
                return fwUpdateVerificationPanel;
            }
            set
            {
                fwUpdateVerificationPanel = value;
                OnPropertyChanged("FWUpdateVerificationPanel");
            }
        }

        /// <summary>
        /// Shared end page for a declined licence, a failed or cancelled install, a bundle
        /// validation error and a cancelled status check.
        /// </summary>
        private Visibility cancelFinishPanelVisibility = Visibility.Collapsed;
        public Visibility CancelFinishPanelVisibility
        {
            get
            {
                return cancelFinishPanelVisibility;
            }
            set
            {
                cancelFinishPanelVisibility = value;
                OnPropertyChanged("CancelFinishPanelVisibility");
            }
        }

        /// <summary>
        /// Set Visible only by ShowFinishPageSuccessPanel, once the printer reports the expected
        /// revision.
        /// </summary>
        private Visibility successFinishPanelVisibility = Visibility.Collapsed;
        public Visibility SuccessFinishPanelVisibility
        {
            get
            {
                return successFinishPanelVisibility;
            }
            set
            {
                successFinishPanelVisibility = value;
                OnPropertyChanged("SuccessFinishPanelVisibility");
            }
        }

        private string processStatusImage;
        public string ProcessStatusImage
        {
            get
            {
                return processStatusImage;
            }

            set
            {
                processStatusImage = value;
                OnPropertyChanged("ProcessStatusImage");
            }
        }

        /// <summary>
        /// Visible by default; ShowFWUpdateVerificationPanel sets it Visible and ProcessTimeOut
        /// hides it when the polling gives up.
        /// </summary>
        private Visibility cancelProcessCmdVisibility;
        public Visibility CancelProcessCmdVisibility
        {
            get
            {
                return cancelProcessCmdVisibility;
            }
            set
            {
                cancelProcessCmdVisibility = value;
                OnPropertyChanged("CancelProcessCmdVisibility");
            }
        }

    }

}
