/*
 * Backs the dialog for a rule action that sends email: a recipient list with address and recipient
 * type, optional snapshot cameras, and an optional minimum delay between emails. The constructor
 * sets up the commands, the fixed delay and type choices, and the validators.
 * InitializeInternalAsync copies the edited model into these fields. TryGetAndValidateAsync
 * validates, checks that the server has a mail account, and writes the cameras and delay back into
 * the model. Recipients are added to and removed from EmailActionModel.Recipients directly, while
 * the selected recipient and the edit fields mirror each other's address and type.
 */
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Input;
using WindowsClientApi.Common.Mail;
using WindowsClientApi.Services.RuleHandling;
using WindowsClientApi.Services.RuleHandling.Actions;
using Client.Common;
using Client.Common.Cache.Cameras;
using Client.Common.Cameras.Data;
using Client.Common.Telemetering;
using Client.Common.UI.Dialogs;
using Client.Common.UI.ValidationRules;
using Client.Configuration.Rules.RuleHandling.Data.Actions;
using Client.Configuration.Rules.RuleHandling.UI.Actions;
using Client.Properties;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Components.Controls;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Telemetry;

namespace Client.Configuration.Rules.RuleHandling.UI.Actions.Private.Email
{
    /// <summary>
    /// View model for the email action dialog.
    /// </summary>
    internal class EmailActionViewModel : StandardSelectableActionViewModelBase
    {
        /// <summary>
        /// Used only to ask whether the server has any mail account configured.
        /// </summary>
        private readonly IMailFacade mailFacade;
        private readonly ICameraCacheService cameraCacheService;
        private readonly IViewService viewService;
        private readonly EmailValidationRule emailValidationRule;

        /// <summary> Initializes a new instance of the <see cref="EmailActionViewModel" /> class.</summary>
        /// <param name="mailFacade">The mail actions facade for computing the number of mail registered.</param>
        /// <param name="cameraCacheService">The cache service for the camera list.</param>
        /// <param name="viewService">The viewService.</param>
        public EmailActionViewModel(IMailFacade mailFacade, ICameraCacheService cameraCacheService, IViewService viewService)
            : base(Resources.SelectActionsDialog_SendEmail,
            Resources.SelectActionsDialog_SendEmail,
            Resources.SelectActionsDialog_SendEmailActionDescription,
            ActionType.SendEmail,
            "email_action",
            UserInteractionTelemetryResources.EmailActionDialog,
            "create-send-email-actions")
        {
            SelectedCameras = new ConcurrentObservableCollection<MinimalCameraViewModel>();
            this.mailFacade = mailFacade;
            this.cameraCacheService = cameraCacheService;
            this.viewService = viewService;
            this.emailValidationRule = new EmailValidationRule();

            // The only delay choices offered are 1, 5, 30 and 60 minutes. A stored delay outside
            // this set finds no matching entry during initialization.
            EmailDelayList = new ConcurrentObservableCollection<EmailDelayTime>
            {
                new EmailDelayTime(TimeSpan.FromMinutes(1)),
                new EmailDelayTime(TimeSpan.FromMinutes(5)),
                new EmailDelayTime(TimeSpan.FromMinutes(30)),
                new EmailDelayTime(TimeSpan.FromMinutes(60))
            };

            // Remove is enabled only while a recipient is selected. Add is enabled only while the
            // typed address passes the email rule.
            RemoveEmailAddressCommand = new RelayCommand(RemoveAddress, () => SelectedRecipientModel != null);
            AddEmailAddressCommand = new RelayCommand(AddAddress, () => emailValidationRule.Validate(NewRecipientAddress, CultureInfo.CurrentCulture).IsValid);

            SelectedCamerasCommand = new RelayCommand(OpenSelectedCamerasDialog);

            // The typed address is checked by the email rule, and the recipient list must not be
            // empty, so validation fails until at least one recipient has been added.
            RegisterValidators(() => NewRecipientAddress, emailValidationRule);
            RegisterValidators(() => EmailActionModel.Recipients,
                new ListNotEmptyValidation { ErrorMessage = Resources.ValidationRuleMessage_AddAnEmailAddress });

            TypeList = new ConcurrentObservableCollection<RecipientTypeDto>
                       {
                           RecipientTypeDto.ToAndCc,
                           RecipientTypeDto.CcOnly,
                           RecipientTypeDto.BccOnly
                       };
        }

        /// <summary> Gets the command for removing an email address.</summary>
        /// <value>The command for removing an email address.</value>
        public ICommand RemoveEmailAddressCommand { get; }

        /// <summary> Gets the command for adding an email address.</summary>
        /// <value>The command for adding an email address.</value>
        public ICommand AddEmailAddressCommand { get; }

        /// <summary> Gets the command to select camera.</summary>
        /// <value>The command to select camera.</value>
        public ICommand SelectedCamerasCommand { get; }
        
        public EmailActionModel EmailActionModel
        {
            get { return Get<EmailActionModel>(); }
            set { Set(value); }
        }

        public string NewRecipientAddress
        {
            get { return Get<string>(); }
            set
            {
                // While a recipient is selected, typing edits that recipient's address in place.
                Set(value);
                if (SelectedRecipientModel != null)
                    SelectedRecipientModel.Address = value;
            }
        }

        public IConcurrentObservableCollection<RecipientTypeDto> TypeList { get; }

        public RecipientTypeDto SelectedRecipientType
        {
            get { return Get<RecipientTypeDto>(); }
            set
            {
                // Likewise, choosing a type while a recipient is selected changes that recipient's
                // type.
                Set(value);
                if (SelectedRecipientModel != null)
                    SelectedRecipientModel.RecipientType = value;
            }
        }

        /// <summary> Gets the cameras to be selected.</summary>
        /// <value>Cameras to be selected.</value>
        public IConcurrentObservableCollection<MinimalCameraViewModel> SelectedCameras { get; }

        /// <summary> Gets or sets the selected recipient model.</summary>
        /// <value>The selected recipient model.</value>
        public RecipientModel SelectedRecipientModel
        {
            get { return Get<RecipientModel>(); }
            set
            {    
                Set(value);
                // Selecting a recipient loads its address and type into the edit fields. Those
                // setters write the same values back, which leaves the recipient unchanged.
                // Selecting null keeps the last typed text.
                if (value != null)
                {
                    NewRecipientAddress = SelectedRecipientModel.Address;
                    SelectedRecipientType = SelectedRecipientModel.RecipientType;
                }
            }
        }

        public bool IsAttachingSnapshots
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public bool IsUsingEmailDelay
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public EmailDelayTime SelectedEmailDelayTime
        {
            get { return Get<EmailDelayTime>(); }
            set { Set(value); }
        }

        public IConcurrentObservableCollection<EmailDelayTime> EmailDelayList { get; }

        /// <inheritdoc/>
        public override async Task<(bool IsValid, ActionModel ActionModel)> TryGetAndValidateAsync(AggregatedRuleModel parentRule,
                                                                                                    IEnumerable<DeviceActionCapabilitiesDto> capabilities)
        {
            // Returns before any server call if field validation fails.
            if (!Validate())
                return (false, EmailActionModel);
            
            try
            {
                // Saving needs at least one mail account on the server. Without one, an error box
                // is shown and the save is refused.
                if (!await mailFacade.HasMailAccountsAsync(ServerId))
                {
                    viewService.ShowMessageBoxWithTelemetry(this, Regex.Unescape(Resources.EmailActionDialog_NoSmtpServer), Name,
                                                            MessageBoxButton.OK, MessageBoxImage.Error, UserInteractionTelemetryResources.AddEmailActionMissingSmtpServers);
                    return (false, EmailActionModel);
                }
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                // Non-fatal errors are only logged. The save is refused without a message box.
                Log.Warn("Unable to retrieve mail account status: {0}", ex);
                return (false, EmailActionModel);
            }

            // The camera list is rebuilt from SelectedCameras on every save. Clearing it even when
            // snapshots are off removes previously stored cameras.
            EmailActionModel.SnapshotFromCameras.Clear();
            if (IsAttachingSnapshots)
            {
                // If snapshots are on but no camera is chosen, an information box is shown and the
                // save is refused.
                if (!SelectedCameras.Any())
                {
                    viewService.ShowMessageBoxWithTelemetry(this, Resources.EmailActionDialog_NoCamerasSelected, Name,
                                                            MessageBoxButton.OK, MessageBoxImage.Information, UserInteractionTelemetryResources.SelectCameraToTakeSnapshotFrom);
                    return (false, EmailActionModel);
                }

                foreach (var selectedCamera in SelectedCameras)
                {
                    EmailActionModel.SnapshotFromCameras.Add(selectedCamera.Id.Value);
                }
            }
            
            // With the delay off the model gets zero. With it on but nothing selected, the stored
            // delay is kept. For example, choosing 5 minutes stores 5 minutes.
            EmailActionModel.TimeBetweenEmail = IsUsingEmailDelay ? (SelectedEmailDelayTime?.TimeSpan ?? EmailActionModel.TimeBetweenEmail) : TimeSpan.Zero;

            return (true, EmailActionModel);
        }
        
        protected override Task InitializeInternalAsync(AggregatedRuleModel parentRule,
                                                         ActionModel modelToEdit,
                                                         IEnumerable<DeviceActionCapabilitiesDto> capabilities,
                                                         int? defaultSelectedCameraId)
        {
            EmailActionModel = modelToEdit as EmailActionModel ?? new EmailActionModel(null, null, ServerId);
            
            // The recipient type resets to ToAndCc on every initialization.
            SelectedRecipientType = RecipientTypeDto.ToAndCc;
            SelectedCameras.Clear();
            IsAttachingSnapshots = false;
            // Snapshots count as on when the model already names cameras. Cameras missing from the
            // cache are dropped without notice.
            if (EmailActionModel.SnapshotFromCameras.Any())
            {
                IsAttachingSnapshots = true;
                foreach (var model in EmailActionModel.SnapshotFromCameras)
                {
                    var camera = cameraCacheService.FindCamera(new CameraId(model, ServerId));
                    if (camera != null) SelectedCameras.Add(Client.Common.Cameras.Data.DtoDOConverter.ConvertToMinimalCameraViewModel(camera));
                }
            }
            else if (defaultSelectedCameraId.HasValue)
            {
                // For a model with no cameras, the camera the dialog was opened for is preselected
                // if one was given.
                var camera = cameraCacheService.FindCamera(new CameraId(defaultSelectedCameraId.Value, ServerId));
                if (camera != null) SelectedCameras.Add(Client.Common.Cameras.Data.DtoDOConverter.ConvertToMinimalCameraViewModel(camera));
            }
            // A stored delay counts as on only when it is positive.
            IsUsingEmailDelay = EmailActionModel.TimeBetweenEmail > TimeSpan.Zero;
            SelectedEmailDelayTime = EmailDelayList.FirstOrDefault(s => (IsUsingEmailDelay && s.TimeSpan == EmailActionModel.TimeBetweenEmail) || !IsUsingEmailDelay);

            // Makes WPF re-query the commands' CanExecute so the Add and Remove buttons reflect
            // the loaded data.
            CommandManager.InvalidateRequerySuggested();
            return Task.CompletedTask;
        }

        /// <summary>
        /// Removes the selected recipient.
        /// </summary>
        private void RemoveAddress()
        {
            if (SelectedRecipientModel == null)
                return;
            Log.Info("ControlEvent - Execute remove address");
            // The address is cleared while the removed recipient is still selected, so the empty
            // text is written only to that removed recipient before the selection is dropped.
            EmailActionModel.Recipients.Remove(SelectedRecipientModel);
            NewRecipientAddress = string.Empty;
            SelectedRecipientModel = null;
        }

        /// <summary> Raises the selected cameras dialog event.</summary>
        private void OpenSelectedCamerasDialog()
        {
            // Only cameras of this server are offered. If the server has none, an information box
            // is shown instead of the dialog.
            var cameraList = cameraCacheService.CameraList.Where(c => c.ServerId == ServerId).ToList();
            if (cameraList.Count == 0)
            {
                viewService.ShowMessageBoxWithTelemetry(this, Regex.Unescape(Resources.EmailActionDialog_AddAtLeastOneCamera), Name,
                    MessageBoxButton.OK, MessageBoxImage.Information, UserInteractionTelemetryResources.InstallCameraToTakeSnapshotFrom);
                return;
            }

            // The dialog falls back to the main window as owner when the view has no owner.
            var dialog = new SelectCamerasDialog
            {
                Owner = View.FindOwner() ?? System.Windows.Application.Current.MainWindow,
                Description = Resources.Common_SelectCamerasDescriptionEmailAction
            };

            // Only snapshot-capable cameras are listed, with the current selection passed in.
            // Confirming replaces the whole selection, and cancelling keeps it.
            dialog.PopulateList(cameraList.Where(c => c.Capabilities.SupportsSnapshot).ToList(), SelectedCameras);
            if (dialog.ShowDialog() == true)
            {
                SelectedCameras.Clear();
                SelectedCameras.AddRange(dialog.GetSelectedCameras());
            }
        }

        /// <summary>
        /// Adds a recipient with the entered address.
        /// </summary>
        private void AddAddress()
        {
            // Repeats the check that guards the Add command, in case the method runs without that
            // guard.
            if (string.IsNullOrEmpty(NewRecipientAddress) || !emailValidationRule.Validate(NewRecipientAddress, CultureInfo.CurrentCulture).IsValid)
                return;
            Log.Info("ControlEvent - Button Add clicked");
            // The new recipient takes the currently chosen type and the typed address.
            var newRecipient = new RecipientModel(null, null, ServerId, SelectedRecipientType, NewRecipientAddress);
            EmailActionModel.Recipients.Add(newRecipient);
            // Clearing the selection keeps later typing from editing the recipient just added. The
            // typed text itself stays in the field.
            SelectedRecipientModel = null;
        }
    }
}
