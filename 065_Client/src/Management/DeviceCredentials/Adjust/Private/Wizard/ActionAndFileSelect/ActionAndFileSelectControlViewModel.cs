/*
 * Backs the wizard's first page, where the user picks an action (set password, add user, remove
 * user, list users) and whether it applies to manually selected devices or to devices listed in a
 * CSV file. Choosing a file goes through the injected service, which loads the CSV and keeps its
 * data and file name, and this view model reads both back afterwards. Any change to ActionType or
 * MethodType raises change notification for every property, so the view re-reads the derived
 * enable flag, browse visibility and CanNavigateToNext. When the wizard leaves the page,
 * AppendToWizardData copies the choices into the shared WizardState, and in file mode it also
 * copies the CSV data and a rule object for the chosen action.
 */
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Telvonex.Core.Threading;
using Telvonex.UI.Mvvm;
using Client.Common.UI.Wizard;
using Client.Management.DeviceCredentials.Shared.Wizard;
using Client.Management.DeviceCredentials.Shared.Wizard.ActionAndFileSelect;

namespace Client.Management.DeviceCredentials.Adjust.Private.Wizard.ActionAndFileSelect
{
    internal class ActionAndFileSelectControlViewModel : WizardPageViewModelBase<WizardState>, IActionAndFileSelectControlViewModel
    {
        private readonly IActionAndFileSelectService actionAndFileSelectService;

        public ActionAndFileSelectControlViewModel(IActionAndFileSelectService actionAndFileSelectService)
        {
            this.actionAndFileSelectService = actionAndFileSelectService;

            // Defaults are set password on manually selected devices, so navigation is allowed
            // before the user touches anything.
            ActionType = ActionType.SetPassword;
            MethodType = MethodType.Manual;

            BrowseFileCommand = new RelayCommand(BrowseAndLoadFile);
        }

        #region User notifications

        public override string Title => Properties.Resources.DeviceCredentialsAdjust_SelectMethodAndAction;

        public string MethodText => Properties.Resources.DeviceCredentialsAdjustProvide_Method;
        public string OperateOnSelectedDevicesText => Properties.Resources.DeviceCredentialsAdjustProvide_OperateOnSelectedDevices;
        public string OperateBasedOnCsvFileText => Properties.Resources.DeviceCredentialsAdjustProvide_OperateBasedOnCsvFile;

        public string ActionText => Properties.Resources.DeviceCredentialsAdjust_Action;
        public string SetPasswordText => Properties.Resources.DeviceCredentialsAdjust_SetPassword;
        public string AddUserText => Properties.Resources.DeviceCredentialsAdjust_AddUser;
        public string RemoveUserText => Properties.Resources.DeviceCredentialsAdjust_RemoveUser;
        public string ListUsersText => Properties.Resources.DeviceCredentialsAdjust_ListUsers;

        public string FileText => Properties.Resources.DeviceCredentialsAdjustProvide_File;
        public string BrowseButtonText => Properties.Resources.DeviceCredentialsAdjustProvide_Browse;

        #endregion

        #region Set by view

        public ActionType ActionType
        {
            get => Get<ActionType>();
            set
            {
                Set(value);
                // Notifying every property rather than just this one refreshes ListUsersEnabled,
                // FileBrowseVisibility and CanNavigateToNext, which depend on both choices.
                NotifyAllPropertiesChanged();
            }
        }

        public MethodType MethodType
        {
            get => Get<MethodType>();
            set
            {
                Set(value);
                NotifyAllPropertiesChanged();
            }
        }

        /// <summary>
        /// Listing users is offered only in manual mode, which matches CanNavigateToNext rejecting
        /// ListUsers in file mode.
        /// </summary>
        public bool ListUsersEnabled => MethodType == MethodType.Manual;

        public Visibility FileBrowseVisibility => MethodType == MethodType.File ? Visibility.Visible : Visibility.Collapsed;
        public ICommand BrowseFileCommand { get; }
        /// <summary>
        /// A plain auto-property without notification; BrowseAndLoadFile raises the notification
        /// after assigning it.
        /// </summary>
        public string FileNameText { get; set; }

		#endregion

		public override bool CanNavigateToNext
		{
			get
			{
				// Manual mode can always proceed, while file mode needs loaded CSV data and an
				// action other than ListUsers. For example, File with AddUser and no file loaded
				// yields false.
				switch (MethodType)
				{
					case MethodType.Manual:
						return true;

					case MethodType.File:
						var actionTypeSupported = this.ActionType == ActionType.SetPassword || this.ActionType == ActionType.AddUser || this.ActionType == ActionType.RemoveUser;
						return actionAndFileSelectService.CsvData != null && actionTypeSupported;

					default:
						return false;
				}
			}
		}

		/// <summary>
		/// Nothing is read back from the state when the page is shown, so the page keeps its own
		/// selections.
		/// </summary>
		public override Task ApplyWizardDataToPageAsync(WizardState wizardState, WizardDirection direction)
        {
            return TaskBuilder.FromIsCompleted();
        }

        public override void AppendToWizardData(WizardState wizardState, WizardDirection direction)
        {
            wizardState.ActionType = ActionType;
            wizardState.MethodType = MethodType;
            // Only file mode gets a rule object, which later decides for each CSV row whether the
            // action can run and what text to show.
            if (MethodType == MethodType.File)
			{
				switch (ActionType)
				{
					case ActionType.SetPassword: wizardState.ActionTypeSpecific = new ActionTypeSpecificSetPassword(); break;
					case ActionType.AddUser: wizardState.ActionTypeSpecific = new ActionTypeSpecificAddUser(); break;
					case ActionType.RemoveUser: wizardState.ActionTypeSpecific = new ActionTypeSpecificRemoveUser(); break;
					case ActionType.ListUsers: wizardState.ActionTypeSpecific = null; break;
					default: wizardState.ActionTypeSpecific = null; break;
				}

				wizardState.CsvData = actionAndFileSelectService.CsvData;
			}
			else
			{
				//// wizardState.CsvData remains unchanged (it is temporary anyway)
				wizardState.ActionTypeSpecific = null;
            }
        }

		private void BrowseAndLoadFile()
        {
            actionAndFileSelectService.BrowseAndLoadFile(this);
            // When the service leaves FileName null, an empty string is shown instead.
            FileNameText = actionAndFileSelectService.FileName ?? "";

            NotifyAllPropertiesChanged();
        }
    }
}
