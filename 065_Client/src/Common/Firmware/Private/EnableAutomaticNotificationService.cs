/*
 * Offers a notification-area message asking the user to turn on automatic firmware update checks,
 * and carries out that request. Initialize stores the owner view model and subscribes to server
 * selection. Each switch to a non-empty server reads the firmware settings and raises MessageAdded
 * when online mode is on, checks are off or no account is set, and the internet is reachable. The
 * message's command asks for credentials or a confirmation, then sets a daily interval, saves
 * settings and identity, starts a firmware list refresh and raises MessageRemoved.
 * CheckIfNotificationShouldBeRemoved lets settings changes withdraw the message.
 */
namespace Client.Common.Firmware.Private
{
    using System;
    using System.Net;
    using System.ServiceModel;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;

    using Telvonex.ClientCommunication.Servers;
    using Telvonex.Core;
    using Telvonex.Core.DependencyInjection;
    using Telvonex.Core.Logging;
    using Telvonex.Core.Threading;
    using Telvonex.UI.Controls.Progress;
    using Telvonex.UI.Mvvm;
    using Telvonex.Web;

    using Client.Common.Firmware.Private.UI;
    using Client.Common.NotificationArea;
    using CA.Core.Properties;
    using Client.Properties;

    using WindowsClientApi.Common.MyTelvonex.Dtos;
    using WindowsClientApi.DeviceHandling.Firmware.Dtos;

    [SingleInstance]
    internal class EnableAutomaticNotificationService : INotificationMessageService, IEnableAutomaticNotificationService
    {
        /// <summary>
        /// Resolved on the first use of Value; every access below goes through it.
        /// </summary>
        private readonly Lazy<IFirmwareSettingsService> firmwareSettingsService;
        private readonly IUpdateFirmwareListService updateFirmwareListService;
        private readonly IServerSelectionService serverSelectionService;
        private readonly IServerInformationService serverInformationService;
        private readonly IViewService viewService;
        private readonly IProgressService progressService;
        /// <summary>
        /// Builds the dialog view model from the stored account, which may be null, and the
        /// selected server.
        /// </summary>
        private readonly Func<MyTelvonexAccountDto, ServerId, EnableAutomaticViewModel> enableAutomaticViewModelProvider;

        /// <summary>
        /// Parent for dialogs and progress windows; it is set by Initialize and is null before that
        /// call.
        /// </summary>
        private IViewModelBase owner;

        public EnableAutomaticNotificationService(
            Lazy<IFirmwareSettingsService> firmwareSettingsService,
            IUpdateFirmwareListService updateFirmwareListService,
            IServerSelectionService serverSelectionService,
            IServerInformationService serverInformationService,
            IViewService viewService,
            IProgressService progressService,
            Func<MyTelvonexAccountDto, ServerId, EnableAutomaticViewModel> enableAutomaticViewModelProvider)
        {
            this.firmwareSettingsService = firmwareSettingsService;
            this.updateFirmwareListService = updateFirmwareListService;
            this.serverSelectionService = serverSelectionService;
            this.serverInformationService = serverInformationService;
            this.viewService = viewService;
            this.progressService = progressService;
            this.enableAutomaticViewModelProvider = enableAutomaticViewModelProvider;
        }

        public event EventHandler<MessageRemovedEventArgs> MessageRemoved;

        public event EventHandler<MessageAddedEventArgs> MessageAdded;

        public void Initialize(IViewModelBase o)
        {
            this.owner = o;
            this.serverSelectionService.SelectedServerChanged += this.HandleOnSelectedServerChanged;
        }

        public void CheckIfNotificationShouldBeRemoved(FirmwareSettingsDto dto)
        {
            // Because && binds tighter than ||, this reads as (account set and interval not Never)
            // or online mode off, which is the reverse of the settings part of the display test in
            // CheckAutomaticNotificationIsEnabledAsync.
            if (dto.Account != null && dto.CheckForUpdatesInterval != CheckForUpdatesIntervalDto.Never || !dto.IsOnlineMode)
            {
                this.RaiseEvent(this.MessageRemoved, new MessageRemovedEventArgs(MessageTypeAndPriority.EnableAutomaticFirmwareUpgradeCheck));
            }
        }

        private void HandleOnSelectedServerChanged(object sender, SelectedServerChangedEventArgs args)
        {
            // A selection cleared to the empty id triggers no check.
            if (args.NewServerId == ServerId.Empty)
            {
                return;
            }

            // The check is started without awaiting, so the event handler returns at once.
            this.CheckAutomaticNotificationIsEnabledAsync().FailOnFaulted();
        }

        private async Task CheckAutomaticNotificationIsEnabledAsync()
        {
            try
            {
                var firmwareSettings = await this.firmwareSettingsService.Value.GetFirmwareSettingsAsync(CancellationToken.None);
                // Because && short-circuits, the internet probe runs only when the settings
                // already call for the message. Example: online mode on, account null and interval
                // Daily means the message is displayed if the site answers.
                bool shouldBeDisplayed = firmwareSettings.IsOnlineMode
                                         && (firmwareSettings.CheckForUpdatesInterval == CheckForUpdatesIntervalDto.Never
                                             || firmwareSettings.Account == null) && await CheckForInternetConnectionAsync();
                if (shouldBeDisplayed)
                {
                    this.RaiseEvent(
                        this.MessageAdded,
                        new MessageAddedEventArgs(
                            Resources.EnableAutomaticNotificationService_Message,
                            MessageTypeAndPriority.EnableAutomaticFirmwareUpgradeCheck,
                            new RelayCommandAsync(this.EnableAutomaticCheckForNewFirmwareAsync)));
                }
            }
            catch (CommunicationException ex)
            {
                // Only communication failures are logged; any other exception faults the returned
                // task.
                Log.Warn("Failed to get firmware settings: {0}", ex.Message);
            }
        }

        private async Task EnableAutomaticCheckForNewFirmwareAsync()
        {
            try
            {
                FirmwareSettingsDto firmwareSettings = await this.firmwareSettingsService.Value.GetFirmwareSettingsAsync(CancellationToken.None);
                // Created in both branches because its Title is also used for the progress dialog.
                var viewModel = this.enableAutomaticViewModelProvider(firmwareSettings.Account, this.serverSelectionService.SelectedServerId);

                if (firmwareSettings.Account == null)
                {
                    var result = this.viewService.ShowDialog<EnableAutomaticView>(this.owner, viewModel);
                    // ShowDialog returns a nullable bool; both false and null cancel.
                    if (result != true)
                    {
                        return;
                    }

                    // The entered credentials become the new account, bound to
                    // ServerId.CurrentOrBroadcast.
                    firmwareSettings.Account = new MyTelvonexAccountDto(ServerId.CurrentOrBroadcast, viewModel.UserName, viewModel.Password);
                }
                else
                {
                    // For the caption, several servers give the title formatted with the current
                    // server's name, which is null when no information is found; a single server
                    // gives the notification message text.
                    string serverName = this.serverInformationService.HasMoreThanOneServer
                                            ? Resources.EnableAutomaticFirmwareCheck_Title.FormatUI(
                                                this.serverInformationService.TryGetServerInformation(ServerId.CurrentOrBroadcast)?.Name)
                                            : Resources.EnableAutomaticNotificationService_Message;
                    var message = Resources.EnableAutomaticFirmwareCheck_Message;
                    var messageResult = this.viewService.ShowMessageBox(this.owner, message, serverName, MessageBoxButton.YesNo, MessageBoxImage.Question);
                    // Only an explicit No cancels.
                    if (messageResult == MessageBoxResult.No)
                    {
                        return;
                    }
                }

                await this.EnablingAutomaticCheckAsync(firmwareSettings, viewModel);
            }
            catch (CommunicationException ex)
            {
                Log.Warn("Failed to get firmware settings: {0}", ex.Message);
            }
        }

        private async Task EnablingAutomaticCheckAsync(FirmwareSettingsDto settings, EnableAutomaticViewModel viewModel)
        {
            // This changes the fetched settings object itself, so the saved settings carry the
            // daily interval.
            settings.CheckForUpdatesInterval = CheckForUpdatesIntervalDto.Daily;
            await this.progressService.ShowProgressAsync(
                this.owner,
                async (model, ct) =>
                    {
                        model.Title = viewModel.Title;
                        model.Message = Resources.UpgradeFirmwareSettings_Setting;
                        model.AddErrorMessage<Exception>(Resources.UpgradeFirmwareSettings_SettingFailed);

                        // Both saves start together. If either fails, the await throws, the
                        // refresh and MessageRemoved below are skipped, and the message stays.
                        Task[] tasks = { this.firmwareSettingsService.Value.SetFirmwareSettingsAsync(settings, ct), this.firmwareSettingsService.Value.SetTelvonexIdentityAsync(settings.Account) };

                        await Task.WhenAll(tasks);

                        // Not awaited, so the progress dialog closes without waiting for the
                        // firmware list refresh.
                        this.CheckForNewFirmwaresAsync(settings).FailOnFaulted();
                        this.RaiseEvent(this.MessageRemoved, new MessageRemovedEventArgs(MessageTypeAndPriority.EnableAutomaticFirmwareUpgradeCheck));
                    });
        }

        /// <summary>
        /// Refreshes the firmware lists with the new account and online mode. The four listed
        /// failures are only logged; any other exception faults the task.
        /// </summary>
        private async Task CheckForNewFirmwaresAsync(FirmwareSettingsDto dto)
        {
            try
            {
                await this.updateFirmwareListService.UpdateFirmwareListOnServersAsync(dto.Account, dto.IsOnlineMode, CancellationToken.None);
            }
            catch (NoContactWebException ex)
            {
                Log.Warn("Failed to get firmware list from vendor.example: {0}", ex.Message);
            }
            catch (TelvonexWebException ex)
            {
                Log.Warn("Failed to get firmware list from server: {0}", ex.Message);
            }
            catch (TimeoutException ex)
            {
                Log.Warn("Failed to update firmware list from vendor.example: {0}", ex.Message);
            }
            catch (CommunicationException ex)
            {
                Log.Warn("Failed to update firmware list from vendor.example: {0}", ex.Message);
            }
        }

        /// <summary>
        /// Runs on a background task and counts as online once the site's response stream opens;
        /// any non-fatal exception yields false.
        /// </summary>
        private static Task<bool> CheckForInternetConnectionAsync()
        {
            return TaskEx.Run(() =>
                {
                    try
                    {
                        using (var client = new WebClient())
                        using (client.OpenRead("http://www.vendor.example"))
                        {
                            return true;
                        }
                    }
                    catch (Exception e) when (e.IsNotFatal())
                    {
                        return false;
                    }
                });
        }

        /// <summary>
        /// Handlers run synchronously with this object as sender; with no subscribers nothing
        /// happens.
        /// </summary>
        private void RaiseEvent<T>(EventHandler<T> eventHandler, T eventArgs)
            where T : EventArgs
        {
            if (eventHandler != null)
            {
                eventHandler(this, eventArgs);
            }
        }
    }
}
