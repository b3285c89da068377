/*
 * First page of the device import wizard: it shows the file name, a status line and a passphrase
 * box, and raises browse and passphrase events for others to handle. Reading and decryption happen
 * elsewhere; their outcome comes back by setting FileReadStatus. That setter refreshes the status
 * line and passphrase part, then either clears and focuses the box or advances the wizard by
 * itself. The page puts nothing into the wizard data.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Telvonex.UI.Mvvm;
using Client.Common.UI.Wizard;
using Client.Properties;

namespace Client.Management.ExportImport.Internal.Import.FileSelectPage
{
    internal class FileSelectPageViewModel : WizardPageViewModelBase<WizardDataRoot>,
                                             IFileSelectPage
    {
        /// <summary>
        /// Kept as a plain field rather than in the Get/Set store because its setter does extra
        /// work and then notifies all properties at once.
        /// </summary>
        private FileReadStatus fileReadStatus;

        public FileSelectPageViewModel()
        {
            // The event args carry the page itself, so a handler gets the page with the request.
            BrowseCommand = new RelayCommand(() => OnBrowseFile?.Invoke(this, new BrowseFileEventArgs(this)));
        }

        public event EventHandler<BrowseFileEventArgs> OnBrowseFile;

        public event EventHandler<PassPhraseEventArgs> OnPassPhraseEntered;

        public event EventHandler SetFocusToAndEmptyPassPhrase;

        public override event EventHandler<EventArgs> NavigateToNext;

        public override string Title => Resources.DeviceImport_FileSelectPage_Title;

        public string FileLabel => Resources.DeviceImport_FileSelectPage_File;

        public string PassPhraseLabel => Resources.DeviceImport_FileSelectPage_PassPhraseLabel;

        public string FileNameText
        {
            get => Get<string>();
            set => Set(value);
        }

        public string InfoLineText
        {
            get => Get<string>();
            set => Set(value);
        }

        public string PassPhrase
        {
            get => Get<string>();
            set => Set(value);
        }

        public ICommand BrowseCommand { get; }

        /// <summary>
        /// Next is enabled in two cases: the file is usable (not protected, or the passphrase was
        /// accepted), or a passphrase is still awaited and some text is typed. In the second case
        /// Next submits that text rather than moving on.
        /// </summary>
        public override bool CanNavigateToNext => NextButtonEnabledAndCanNavigateToNext || NextButtonShouldBeTreatedAsPasswordEntered;

        public System.Windows.Visibility PassPhrasePartVisible
        {
            get => Get<System.Windows.Visibility>();
            set => Set(value);
        }

        public bool PassPhraseBoxIsEnabled
        {
            get => Get<bool>();
            set => Set(value);
        }

        /// <summary>
        /// Order matters: the status line and passphrase part are set before one notification for
        /// all properties, and only then is the box cleared or the wizard advanced.
        /// </summary>
        public FileReadStatus FileReadStatus
        {
            get => fileReadStatus;
            set
            {
                fileReadStatus = value;
                UpdateInfoLine();
                UpdatePassPhrasePart();
                NotifyAllPropertiesChanged();

                // NoPassword with text typed would make CanNavigateToNext true, but this branch
                // wins, so the page never advances by itself while waiting for a passphrase.
                if (fileReadStatus == FileReadStatus.PasswordProtectedNoPassword
                    || fileReadStatus == FileReadStatus.PasswordProtectedIncorrectPassword)
                {
                    SetFocusToAndEmptyPassPhrase?.Invoke(this, null);
                }
                else if (CanNavigateToNext)
                {
                    NavigateToNext?.Invoke(this, null);
                }
            }
        }

        private bool NextButtonEnabledAndCanNavigateToNext => FileReadStatus == FileReadStatus.NotPasswordProtected
                                                              || FileReadStatus == FileReadStatus.PasswordProtectedCorrectPassword;

        /// <summary>
        /// Only the PassPhrase property is checked; the PasswordBox cannot bind its text, so the
        /// view sets PassPhrase on each change, and Return submits it through PassPhraseEntered.
        /// </summary>
        private bool NextButtonShouldBeTreatedAsPasswordEntered =>
            (FileReadStatus == FileReadStatus.PasswordProtectedNoPassword
                || FileReadStatus == FileReadStatus.PasswordProtectedIncorrectPassword)
            && (PassPhrase?.Length ?? 0) > 0;

        public void UpdateFileNameText(string fileName) => FileNameText = fileName;

        public void PassPhraseEntered(string passPhrase) => OnPassPhraseEntered?.Invoke(this, new PassPhraseEventArgs(passPhrase));

        /// <summary>
        /// Returning false keeps the wizard on this page. Example: status
        /// PasswordProtectedIncorrectPassword and PassPhrase "abc" raises OnPassPhraseEntered with
        /// "abc" and stays. With status NotPasswordProtected it returns true and the wizard moves
        /// on.
        /// </summary>
        public override Task<bool> OnNavigatingToNextAsync(WizardDataRoot wizardState)
        {
            if (NextButtonShouldBeTreatedAsPasswordEntered)
            {
                var passPhrase = PassPhrase ?? string.Empty;
                PassPhraseEntered(passPhrase);
                return Task.FromResult(false);
            }
            else
            {
                return Task.FromResult(true);
            }
        }

        public override void AppendToWizardData(WizardDataRoot wizardState, WizardDirection direction)
        {
        }

        public override Task ApplyWizardDataToPageAsync(WizardDataRoot wizardState, WizardDirection direction)
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Both NotYetProcessed states show the same message that the server is parsing the file.
        /// An accepted passphrase empties the line, and a status not listed here leaves the
        /// previous text.
        /// </summary>
        private void UpdateInfoLine()
        {
            switch (FileReadStatus)
            {
                case FileReadStatus.NoFileRead:
                    InfoLineText = Resources.DeviceImport_FileReadStatus_NoFileLoadedYet;
                    break;
                case FileReadStatus.FileCouldNotBeRead:
                    InfoLineText = Resources.DeviceImport_FileReadStatus_FileCouldNotBeRead;
                    break;
                case FileReadStatus.IncorrectFileFormat:
                    InfoLineText = Resources.DeviceImport_FileReadStatus_IncorrectFileFormat;
                    break;
                case FileReadStatus.TooHighFileFormatVersion:
                    InfoLineText = Resources.DeviceImport_FileReadStatus_TooHighFileFormatVersion;
                    break;
                case FileReadStatus.NotPasswordProtected:
                    InfoLineText = Resources.DeviceImport_FileReadStatus_FileLoaded;
                    break;
                case FileReadStatus.PasswordProtectedNoPassword:
                    InfoLineText = Resources.DeviceImport_FileReadStatus_FilePassPhraseProtectedPleaseEnter;
                    break;
                case FileReadStatus.PasswordProtectedCorrectPassword:
                    InfoLineText = "";
                    break;
                case FileReadStatus.PasswordProtectedIncorrectPassword:
                    InfoLineText = Resources.DeviceImport_FileReadStatus_WrongPassPhrasePleaseTryAgain;
                    break;
                case FileReadStatus.NotPasswordProtectedNotYetProcessed:
                case FileReadStatus.PasswordProtectedNotYetProcessed:
                    InfoLineText = Resources.DeviceImport_FileReadStatus_FileDataSentToServerForParsingAwaitingResponse;
                    break;
            }
        }

        /// <summary>
        /// While the server works or after the passphrase is accepted, the box stays visible but
        /// read-only. Hidden, not Collapsed, keeps its layout space, and the default branch leaves
        /// PassPhraseBoxIsEnabled unchanged.
        /// </summary>
        private void UpdatePassPhrasePart()
        {
            switch (FileReadStatus)
            {
                case FileReadStatus.PasswordProtectedNoPassword:
                case FileReadStatus.PasswordProtectedIncorrectPassword:
                    PassPhrasePartVisible = System.Windows.Visibility.Visible;
                    PassPhraseBoxIsEnabled = true;
                    break;

                case FileReadStatus.PasswordProtectedNotYetProcessed:
                case FileReadStatus.PasswordProtectedCorrectPassword:
                    PassPhrasePartVisible = System.Windows.Visibility.Visible;
                    PassPhraseBoxIsEnabled = false;
                    break;

                default:
                    PassPhrasePartVisible = System.Windows.Visibility.Hidden;
                    break;
            }
        }
    }
}
