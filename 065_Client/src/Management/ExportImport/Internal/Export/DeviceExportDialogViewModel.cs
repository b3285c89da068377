/*
 * Backs the device export dialog. It holds the chosen server, file name, folder, passphrase and
 * open-folder choice, and it derives visibility, labels and window height from
 * EncryptionSoftwareSettings and from whether more than one server is offered. Callers fill it by
 * setting DialogData, which builds the server list, selects a server and seeds the file name. They
 * read the user's choices back through the DialogData getter. One field holds the server selection
 * for two combo box properties: the setup group's picker, shown when encryption is enabled, and
 * the save-as group's picker, shown when it is not. OnOk checks the target file through a supplied
 * delegate before running the callback and confirming.
 */
namespace Client.Management.ExportImport.Internal.Export
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;

    using Telvonex.UI.Mvvm;

    using Client.Common.UI.ValidationRules;

    ///<inheritdoc cref="IDeviceExportDialogViewModel"/>
    internal class DeviceExportDialogViewModel : DialogViewModelBase, IDeviceExportDialogViewModel
    {
        /// <summary>
        /// Used to show the warning and error message boxes, with this view model passed as their
        /// owner.
        /// </summary>
        private readonly IViewService viewService;

        /// <summary>
        /// Single backing field behind all three selected-index properties, so the setup and
        /// save-as combo boxes always hold the same server.
        /// </summary>
        private int comboBoxExportServerSelectedIndex;

        public DeviceExportDialogViewModel(IViewService viewService)
        {
            this.viewService = viewService;
            this.RegisterValidators(() => this.FileName, () => { return true; }, new FileNameValidationRule { ErrorMessage = Properties.Resources.ValidationRuleMessage_InvalidFileName });
        }

        #region Properties for selfsize window

        /// <summary>
        /// Bound as the window's minimum height and always equal to DesiredHeight, for example 320
        /// with encryption off and a single server.
        /// </summary>
        public int MinHeight
        {
            get
            {
                return this.DesiredHeight;
            }
        }

        public string Title
        {
            get
            {
                return Properties.Resources.DeviceExport_Dialog_Title;
            }
        }

        public string SetupHeader
        {
            get
            {
                return Properties.Resources.DeviceExport_Dialog_SetupSubHeader;
            }
        }

        public Visibility SetupVisible
        {
            get
            {
                if (!EncryptionSoftwareSettings.EnableEncryption)
                {
                    return Visibility.Collapsed;
                }

                return Visibility.Visible;
            }
        }

        /// <summary>
        /// The setup group's server picker appears only when encryption is enabled and there are at
        /// least two servers. Its save-as counterpart needs encryption disabled, so at most one
        /// picker is visible.
        /// </summary>
        public Visibility ServerSelectAtSetupGroupBoxVisible
        {
            get
            {
                if (!EncryptionSoftwareSettings.EnableEncryption || !this.MultipleServers)
                {
                    return Visibility.Collapsed;
                }

                return Visibility.Visible;
            }
        }

        public string ServerSelectAtSetupGroupBoxLabel
        {
            get
            {
                return Properties.Resources.DeviceExport_Dialog_Server;
            }
        }

        public List<string> ComboBoxExportServerAtSetupGroupBoxItemsSource { get; set; }

        public int ComboBoxExportServerAtSetupGroupBoxSelectedIndex
        {
            get => this.comboBoxExportServerSelectedIndex;
            // If the file name still equals the default for the previously selected server, it
            // follows the new selection. For example, with defaults ["A", "B"], index 0 and
            // FileName "A", setting index 1 makes FileName "B". A name the user typed is kept.
            set
            {
                var oldValue = this.comboBoxExportServerSelectedIndex;
                this.comboBoxExportServerSelectedIndex = value;

                // DefaultFileNamePerServer is null until DialogData is first set, so a selection
                // made before then only stores the index.
                if (this.DefaultFileNamePerServer != null && this.FileName == this.DefaultFileNamePerServer[oldValue])
                {
                    this.FileName = this.DefaultFileNamePerServer[this.comboBoxExportServerSelectedIndex];
                }
            }
        }

        public string EncryptFileLabel
        {
            get
            {
                return Properties.Resources.DeviceExport_Dialog_EncryptFile;
            }
        }

        public bool EncryptFileIsChecked
        {
            get
            {
                return this.Get<bool>();
            }

            // Getters such as PassPhraseEnable and OkButtonIsEnabled read this value and raise no
            // change notice of their own, so NotifyAllPropertiesChanged is called after storing
            // it.
            set
            {
                this.Set(value);
                this.NotifyAllPropertiesChanged();
            }
        }

        public Visibility EncryptFileCheckboxVisible
        {
            get
            {
                if (!EncryptionSoftwareSettings.EnableEncryption)
                {
                    return Visibility.Collapsed;
                }

                return Visibility.Visible;
            }
        }

        /// <summary>
        /// The passphrase boxes are enabled only while the encrypt checkbox is ticked.
        /// </summary>
        public bool PassPhraseEnable
        {
            get
            {
                return this.EncryptFileIsChecked;
            }
        }

        public Visibility PassPhraseGridVisible
        {
            get
            {
                if (!EncryptionSoftwareSettings.EnableEncryption)
                {
                    return Visibility.Collapsed;
                }

                return Visibility.Visible;
            }
        }

        public string PassPhraseLabel
        {
            get
            {
                return Properties.Resources.DeviceExport_Dialog_Passphrase;
            }
        }

        public string PassPhrase
        {
            get
            {
                return this.Get<string>();
            }

            // Stored with NotifyAllPropertiesChanged afterwards, because OkButtonIsEnabled
            // compares this value with ConfirmPassPhrase.
            set
            {
                this.Set(value);
                this.NotifyAllPropertiesChanged();
            }
        }

        public string ConfirmPassPhraseLabel
        {
            get
            {
                return Properties.Resources.DeviceExport_Dialog_ConfirmPassphrase;
            }
        }

        public string ConfirmPassPhrase
        {
            get
            {
                return this.Get<string>();
            }

            set
            {
                this.Set(value);
                this.NotifyAllPropertiesChanged();
            }
        }

        public string SaveAsHeader
        {
            get
            {
                return Properties.Resources.DeviceExport_Dialog_SaveAsSubHeader;
            }
        }

        public Visibility ServerSelectAtSaveAsGroupBoxVisible
        {
            get
            {
                // The inverse of the setup picker's rule for the encryption flag: shown only with
                // encryption disabled and more than one server.
                if (EncryptionSoftwareSettings.EnableEncryption || !this.MultipleServers)
                {
                    return Visibility.Collapsed;
                }

                return Visibility.Visible;
            }
        }

        public string ServerSelectAtSaveAsGroupBoxLabel
        {
            get
            {
                return Properties.Resources.DeviceExport_Dialog_Server;
            }
        }

        public List<string> ComboBoxExportServerAtSaveAsGroupBoxItemsSource { get; set; }

        /// <summary>
        /// Same behavior and same backing field as
        /// ComboBoxExportServerAtSetupGroupBoxSelectedIndex, bound to the save-as group's combo
        /// box.
        /// </summary>
        public int ComboBoxExportServerAtSaveAspGroupBoxSelectedIndex
        {
            get => this.comboBoxExportServerSelectedIndex;
            set
            {
                var oldValue = this.comboBoxExportServerSelectedIndex;
                this.comboBoxExportServerSelectedIndex = value;

                if (this.DefaultFileNamePerServer != null && this.FileName == this.DefaultFileNamePerServer[oldValue])
                {
                    this.FileName = this.DefaultFileNamePerServer[this.comboBoxExportServerSelectedIndex];
                }
            }
        }

        public string FileNameLabel
        {
            get
            {
                return Properties.Resources.DeviceExport_Dialog_FileName;
            }
        }

        public string FileName
        {
            get
            {
                return this.Get<string>();
            }

            set
            {
                this.Set(value);
            }
        }

        public string FolderLabel
        {
            get
            {
                return Properties.Resources.DeviceExport_Dialog_Folder;
            }
        }

        public string FolderPath
        {
            get
            {
                return this.Get<string>();
            }

            set
            {
                this.Set(value);
            }
        }

        public string AutoOpenFolderLabel
        {
            get
            {
                return Properties.Resources.DeviceExport_Dialog_AutoOpenFolder;
            }
        }

        public bool OpenFolderWhenFinishedCheckbox
        {
            get
            {
                return this.Get<bool>();
            }

            set
            {
                this.Set(value);
            }
        }

        public Visibility PasswordPlainTextInfoVisible
        {
            get
            {
                // Shown exactly when encryption is disabled, the opposite of the encryption
                // controls.
                if (!EncryptionSoftwareSettings.EnableEncryption)
                {
                    return Visibility.Visible;
                }

                return Visibility.Collapsed;
            }
        }

        public string PasswordPlainTextInfo
        {
            get
            {
                return Properties.Resources.DeviceExport_Dialog_PlainTextPasswordInfo;
            }
        }
        #endregion

        /// <summary>
        /// Routes writes to the property of whichever group is visible, so the default-file-name
        /// logic runs there. Both groups read the same field, so the getter returns it directly.
        /// </summary>
        public int ComboBoxExportServerSelectedIndex
        {
            get => this.comboBoxExportServerSelectedIndex;
            set
            {
                if (EncryptionSoftwareSettings.EnableEncryption)
                {
                    this.ComboBoxExportServerAtSetupGroupBoxSelectedIndex = value;
                }
                else
                {
                    this.ComboBoxExportServerAtSaveAspGroupBoxSelectedIndex = value;
                }
            }
        }

        public List<string> ComboBoxExportServerItemsSource
        {
            get
            {
                if (!EncryptionSoftwareSettings.EnableEncryption)
                {
                    return this.ComboBoxExportServerAtSaveAsGroupBoxItemsSource;
                }

                return this.ComboBoxExportServerAtSetupGroupBoxItemsSource;
            }

            // Stores the same list for both groups, so whichever picker is visible has the items.
            set
            {
                this.ComboBoxExportServerAtSetupGroupBoxItemsSource = value;
                this.ComboBoxExportServerAtSaveAsGroupBoxItemsSource = value;
            }
        }

        /// <inheritdoc cref="IDeviceExportDialogViewModel.DialogData"/>
        public DeviceExportDialogData DialogData
        {
            get
            {
                // Builds a new object on every read. GuiDataServers is left null, so the result
                // carries the user's choices but not the server list.
                return new DeviceExportDialogData
                {
                    Encrypt = this.EncryptFileIsChecked,
                    FileName = this.FileName,
                    FolderPath = this.FolderPath,
                    PassPhrase = this.PassPhrase,
                    ServerSelectedIndex = this.ComboBoxExportServerSelectedIndex,
                    OpenFolderWhenFinished = this.OpenFolderWhenFinishedCheckbox,
                    GuiDataServers = null
                };
            }

            set
            {
                // Each server appears as its name followed by its address in brackets, for example
                // "Main (host1)".
                this.ComboBoxExportServerItemsSource = value.GuiDataServers.Select(x => x.Name + " (" + x.Address + ")").ToList();
                // The index is set before DefaultFileNamePerServer is replaced, so the combo box
                // setter compares FileName against the previous defaults, or skips the comparison
                // on first use. The file name is set explicitly at the end.
                this.ComboBoxExportServerSelectedIndex = value.ServerSelectedIndex;
                this.MultipleServers = value.GuiDataServers.Count > 1;
                this.DefaultFileNamePerServer = value.DefaultFileNamePerServer;

                this.FolderPath = value.FolderPath;
                this.OpenFolderWhenFinishedCheckbox = value.OpenFolderWhenFinished;
                // The encrypt box starts ticked only when the feature is enabled and set to
                // encrypt by default.
                this.EncryptFileIsChecked =
                    EncryptionSoftwareSettings.EnableEncryption &&
                    EncryptionSoftwareSettings.EncryptAsDefault;
                // Requires DefaultFileNamePerServer to be non-null and to have an entry at the
                // selected index. Every fill resets the file name to that server's default.
                this.FileName = this.DefaultFileNamePerServer[this.ComboBoxExportServerSelectedIndex];
            }
        }

        public bool OkButtonIsEnabled
        {
            get
            {
                // Without encryption the button is always enabled. With encryption, the passphrase
                // must be non-empty and equal to its confirmation: "abc"/"abc" enables it, but
                // "abc"/"abd" or ""/"" does not.
                bool validPassPhrase = this.PassPhrase != null
                                         && (this.ConfirmPassPhrase != null
                                             && (this.PassPhrase.Length > 0
                                                 && this.PassPhrase == this.ConfirmPassPhrase));

                return !this.EncryptFileIsChecked || validPassPhrase;
            }
        }

        public Func<bool> TargetFileConditionsToProceedFulfilled { get; set; }

        public Action OnOkCallbackFunction { get; set; }

        public int DesiredHeight
        {
            get
            {
                // Four heights: with encryption on, 460 for several servers and 410 for one; with
                // it off, 410 and 320.
                if (EncryptionSoftwareSettings.EnableEncryption)
                {
                    return this.MultipleServers ? 460 : 410;
                }

                return this.MultipleServers ? 410 : 320;
            }
        }

        /// <summary>
        /// Set by the DialogData setter when it receives more than one server. It drives picker
        /// visibility and DesiredHeight.
        /// </summary>
        private bool MultipleServers { get; set; }

        private List<string> DefaultFileNamePerServer { get; set; }

        /// <summary>
        /// Called when the encrypt checkbox is cleared. It shows a warning unless
        /// ShowWarningPopupWhenEncryptionCheckboxIsUnChecked is false.
        /// </summary>
        public void EncryptCheckboxUnchecked()
        {
            if (EncryptionSoftwareSettings.ShowWarningPopupWhenEncryptionCheckboxIsUnChecked == false)
            {
                return; 
            }
            this.viewService.ShowMessageBox(
                this,
                Properties.Resources.DeviceExport_NonEncryptWarning_Message,
                Properties.Resources.DeviceExport_NonEncryptWarning_Caption,
                MessageBoxButton.OK,
                MessageBoxImage.Warning);
        }

        /// <summary>
        /// Checks whether the proposed export file can be written.
        /// If not, an explanation is shown in a message box.
        /// If OK, the corresponding event handler is called.
        /// </summary>
        protected override bool OnOk()
        {
            // A missing delegate counts as failure, so the dialog can be confirmed only once
            // TargetFileConditionsToProceedFulfilled is assigned and returns true.
            if (this.TargetFileConditionsToProceedFulfilled == null || !this.TargetFileConditionsToProceedFulfilled())
            {
                this.viewService.ShowMessageBox(
                    this,
                    Properties.Resources.DeviceExport_IoPathNoAccess_Message,
                    Properties.Resources.DeviceExport_IoPathNoAccess_Capiton,
                    MessageBoxButton.OK,
                    MessageBoxImage.Error);

                return false;
            }

            // The callback runs before base.OnOk, whose result is returned.
            this.OnOkCallbackFunction?.Invoke();
            return base.OnOk();
        }
    }
}
