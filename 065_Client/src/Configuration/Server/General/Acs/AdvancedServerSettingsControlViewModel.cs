/*
 * Backs a view that lists a server's advanced settings that differ from their defaults, lets the
 * user set one setting by name and value, and resets selected ones to default. Every change to the
 * shown list goes through UpdateServerSettingsListAsync, which asks the facade for the modified
 * settings of selectedServerId and refills ModifiedSettings. Loading, switching server, adding and
 * resetting all end in that refresh. The commands' CanExecute checks read SettingToAdd, ValueToAdd
 * and SelectedModifiedSettings, so the add and reset handlers call
 * CommandManager.InvalidateRequerySuggested when they finish. Facade errors are logged, and for
 * add and reset they are also shown in a message box instead of reaching the caller.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Telvonex.UI.Telemetry;
using Client.Common.Telemetering;
using WindowsClientApi.Common.AdvancedConfiguration;
using WindowsClientApi.Common.AdvancedConfiguration.Dtos;
using WindowsClientApi.Common.ServerManagement;

namespace Client.Configuration.Server.General.Acs
{
    public class AdvancedServerSettingsControlViewModel : ViewModelBase
    {
        private readonly IAdvancedServerSettingsFacade advancedServerSettingsFacade;
        private readonly IViewService viewService;
        /// <summary>
        /// Created with a limit of 1 and shared by every refresh, whether it comes from loading, a
        /// server switch, an add or a reset.
        /// </summary>
        private readonly TaskThrottler throttler = new TaskThrottler(1);
        /// <summary>
        /// Not readonly because UpdateAdvancedServerSettingsAsync retargets the view model; each
        /// facade call reads it at call time and converts it to a ServerIdDto.
        /// </summary>
        private ServerId selectedServerId;

        public AdvancedServerSettingsControlViewModel(
            ServerId selectedServerId,
            IViewService viewService,
            IAdvancedServerSettingsFacade advancedServerSettingsFacade)
        {
            this.selectedServerId = selectedServerId;
            this.viewService = viewService;
            this.advancedServerSettingsFacade = advancedServerSettingsFacade;

            this.ModifiedSettings = new ConcurrentObservableCollection<AdvancedServerSettingDto>();
            this.SelectedModifiedSettings = new ConcurrentObservableCollection<object>();
            // Add is enabled only when both text fields are non-empty, and reset only when at
            // least one row is selected.
            this.TryAddSettingCommand = new RelayCommandAsync(this.TryAddSettingAsync, this.CanAddSetting);
            this.ResetSettingCommand = new RelayCommandAsync(this.ResetSettingAsync, this.AnyModifiedSettingsSelected);
            this.ClearSelectionCommand = new RelayCommand(p => this.SelectedModifiedSettings.Clear());
        }

        public ICommand TryAddSettingCommand { get; }

        public ICommand ResetSettingCommand { get; }

        public ICommand ClearSelectionCommand { get; }

        public ConcurrentObservableCollection<AdvancedServerSettingDto> ModifiedSettings { get; }

        /// <summary>
        /// Holds the selected rows as plain objects, which ResetSettingAsync casts back to
        /// AdvancedServerSettingDto. The setter is public, so the value can be null, and
        /// AnyModifiedSettingsSelected allows for that.
        /// </summary>
        public ConcurrentObservableCollection<object> SelectedModifiedSettings
        {
            get => this.Get<ConcurrentObservableCollection<object>>();
            set => this.Set(value);
        }

        public string SettingToAdd
        {
            get => this.Get<string>();
            set => this.Set(value);
        }

        public string ValueToAdd
        {
            get => this.Get<string>();
            set => this.Set(value);
        }

        /// <summary>
        /// True when the last refresh left at least one modified setting in the list. It is set in
        /// the refresh's finally block, so it also follows the list after a failed fetch.
        /// </summary>
        public bool HaveSettingsBeenModified
        {
            get => this.Get<bool>();
            set => this.Set(value);
        }

        public override async Task OnLoadedAsync()
        {
            // The first fetch cannot be cancelled, and the refresh logs its own failures, so
            // base.OnLoadedAsync still runs.
            await this.UpdateServerSettingsListAsync(CancellationToken.None);
            await base.OnLoadedAsync();
        }

        /// <summary>
        /// Retargets the view to another server; ct cancels only the refresh that follows.
        /// </summary>
        public async Task UpdateAdvancedServerSettingsAsync(ServerId serverId, CancellationToken ct)
        {
            this.selectedServerId = serverId;
            // Rows from the previous server are dropped, so a failed or cancelled fetch cannot
            // leave them shown under the new server.
            this.SelectedModifiedSettings.Clear();
            this.ModifiedSettings.Clear();
            this.HaveSettingsBeenModified = false;
            await this.UpdateServerSettingsListAsync(ct);
        }

        private Task UpdateServerSettingsListAsync(CancellationToken ct)
        {
            return this.throttler.Run(async () =>
            {
                try
                {
                    // Checked before the collections are touched, so an already cancelled token
                    // leaves both the selection and the list as they were.
                    ct.ThrowIfCancellationRequested();
                    this.SelectedModifiedSettings.Clear();

                    var currentModifiedSettings =
                        await this.advancedServerSettingsFacade.GetModifiedAdvancedServerSettingsAsync(
                            (ServerIdDto)this.selectedServerId, ct);

                    // The old list is replaced only after a successful fetch. If the facade
                    // throws, ModifiedSettings keeps its previous rows, but the selection has
                    // already been emptied.
                    this.ModifiedSettings.Clear();
                    foreach (var setting in currentModifiedSettings)
                    {
                        this.ModifiedSettings.Add(setting);
                    }
                }
                catch (OperationCanceledException)
                {
                }
                catch (Exception e) when (e.IsNotFatal())
                {
                    // Cancellation is swallowed above without logging; any other non-fatal failure
                    // is only logged, with no dialog.
                    Log.Warn(e);
                }
                finally
                {
                    // Example: a fetch that returns three settings sets this to true. A fetch that
                    // throws after a server switch has cleared the list leaves Count at 0 and sets
                    // it to false.
                    this.HaveSettingsBeenModified = this.ModifiedSettings.Count > 0;
                }
            });
        }

        /// <summary>
        /// Sends one name/value pair and maps the result to a dialog; only Ok and
        /// SuccessDefaultValue refresh the list and clear the inputs.
        /// </summary>
        private async Task TryAddSettingAsync()
        {
            // Both inputs are read before the await, so text typed during the call does not change
            // what is sent.
            var setting = this.SettingToAdd;
            var value = this.ValueToAdd;
            AddAdvancedServerSettingResultDto result;
            try
            {
                result = await this.advancedServerSettingsFacade.TryModifySettingAsync(
                    (ServerIdDto)this.selectedServerId, setting, value, CancellationToken.None);
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Warn($"Failed to add advanced server settings. {e}");
                this.ShowAddSettingMessageDialog(Properties.Resources.AdvancedServerSettings_Failed_Add);
                // Returning here skips the requery at the end, and the inputs stay filled so the
                // user can retry.
                return;
            }

            switch (result)
            {
                case AddAdvancedServerSettingResultDto.SettingDoesNotExist:
                    this.ShowAddSettingMessageDialog(Properties.Resources.AdvancedServerSettings_Failed_Add_Setting);
                    break;
                case AddAdvancedServerSettingResultDto.InvalidValue:
                    this.ShowAddSettingMessageDialog(Properties.Resources.AdvancedServerSettings_Failed_Add_Value);
                    break;
                case AddAdvancedServerSettingResultDto.SuccessDefaultValue:
                case AddAdvancedServerSettingResultDto.Ok:
                    // SuccessDefaultValue is handled like Ok, except that an extra message is
                    // shown before the refresh.
                    if (result == AddAdvancedServerSettingResultDto.SuccessDefaultValue)
                    {
                        this.ShowAddSettingMessageDialog(Properties.Resources.AdvancedServerSettings_Success_Default_Value);
                    }

                    await this.UpdateServerSettingsListAsync(CancellationToken.None);
                    // Clearing both inputs makes CanAddSetting false, which disables the add
                    // command until new text is entered.
                    this.SettingToAdd = null;
                    this.ValueToAdd = null;
                    break;
                default:
                    // An unrecognised result is reported as a generic add failure, and the inputs
                    // are left untouched.
                    Log.Warn($"Unknown result when adding advanced server setting: {result}");
                    this.ShowAddSettingMessageDialog(Properties.Resources.AdvancedServerSettings_Failed_Add);
                    break;
            }

            // Makes WPF re-evaluate CanAddSetting and AnyModifiedSettingsSelected, since the
            // inputs or the list may have changed.
            CommandManager.InvalidateRequerySuggested();
        }

        /// <summary>
        /// Resets every selected row in one facade call after a Yes/No confirmation, then refreshes
        /// the list. With nothing selected, it only requeries the commands.
        /// </summary>
        private async Task ResetSettingAsync()
        {
            if (this.AnyModifiedSettingsSelected())
            {
                try
                {
                    // Each selected object is cast to AdvancedServerSettingDto; an entry of
                    // another type throws InvalidCastException inside this try.
                    var settingDtos = this.SelectedModifiedSettings.Convert<object, AdvancedServerSettingDto>(setting => (AdvancedServerSettingDto)setting);
                    // Only the setting names are sent, so two selected rows yield a two-element
                    // array.
                    var settings = settingDtos.Select(setting => setting.Setting).ToArray();
                    // The confirmation comes after the names are collected. Answering No returns
                    // at once and skips both the refresh and the command requery.
                    if (!this.ShowWarning()) return;

                    await this.advancedServerSettingsFacade.ResetToDefaultAsync((ServerIdDto)this.selectedServerId, settings, CancellationToken.None);
                }
                catch (Exception e) when (e.IsNotFatal())
                {
                    Log.Warn($"Failed to reset advanced server setting. {e}");
                    this.ShowResetSettingErrorDialog();
                    return;
                }

                // Runs only after the reset call completes. A failure returns earlier, so the list
                // then keeps the rows that were shown.
                await this.UpdateServerSettingsListAsync(CancellationToken.None);
            }

            CommandManager.InvalidateRequerySuggested();
        }

        private bool ShowWarning()
        {
            // Only an explicit Yes counts as confirmation; any other result gives false.
            return this.viewService.ShowMessageBoxWithTelemetry(this, Properties.Resources.AdvancedServerSettings_Reset_Warning, Properties.Resources.AdvancedServerSettings_Reset_Title, MessageBoxButton.YesNo, MessageBoxImage.Exclamation, UserInteractionTelemetryResources.ResetServerSettings) == MessageBoxResult.Yes;
        }

        private bool AnyModifiedSettingsSelected()
        {
            // The null check covers the public setter, and an empty collection gives false, which
            // disables the reset command.
            return this.SelectedModifiedSettings != null && this.SelectedModifiedSettings.Any();
        }

        private void ShowAddSettingMessageDialog(string message)
        {
            // All add messages share this title and telemetry name; only the message text differs.
            this.ShowMessageDialog(Properties.Resources.AdvancedServerSettings_Failed_Add_Title, message, "Add advanced setting error");
        }

        private void ShowResetSettingErrorDialog()
        {
            this.ShowMessageDialog(Properties.Resources.AdvancedServerSettings_Failed_Reset_Title,
                Properties.Resources.AdvancedServerSettings_Failed_Reset, "Reset advanced setting error");
        }

        private void ShowMessageDialog(string title, string message, string telemetryName)
        {
            // The result is ignored because these boxes offer only an OK button.
            this.viewService.ShowMessageBoxWithTelemetry(this, message, title, MessageBoxButton.OK, MessageBoxImage.Exclamation, telemetryName);
        }

        private bool CanAddSetting()
        {
            // Whitespace counts as text, so " " passes this check and is sent to the facade.
            return !string.IsNullOrEmpty(this.SettingToAdd) && !string.IsNullOrEmpty(this.ValueToAdd);
        }
    }
}
