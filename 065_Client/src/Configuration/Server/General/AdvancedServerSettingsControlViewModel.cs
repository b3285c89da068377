/*
 * Backs a view that lists the modified advanced settings the facade returns for one server, lets
 * the user add a setting name and value, and resets selected rows to their defaults. Every call
 * goes through IAdvancedServerSettingsFacade for the currently selected server id. Each successful
 * add or reset ends by reloading the list through UpdateServerSettingsListAsync. That reload runs
 * inside the shared throttler and, however it ends, recomputes HaveSettingsBeenModified from
 * ModifiedSettings. The list first loads in OnLoadedAsync, UpdateAdvancedServerSettingsAsync
 * switches to another server, and all dialogs go through IViewService.
 */
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Telvonex.UI.Telemetry;
using Client.Common.Telemetering;
using Client.Properties;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using WindowsClientApi.Common.AdvancedConfiguration;
using WindowsClientApi.Common.AdvancedConfiguration.Dtos;
using WindowsClientApi.Common.ServerManagement;

namespace Client.Configuration.Server.General
{
    public class AdvancedServerSettingsControlViewModel : ViewModelBase
    {
        /// <summary>
        /// One instance is shared by every list reload, whether it comes from loading, a server
        /// switch, an add or a reset, so they all pass through the same throttler created with 1.
        /// </summary>
        private readonly TaskThrottler throttler = new TaskThrottler(1);
        private readonly IAdvancedServerSettingsFacade advancedServerSettingsFacade;
        private readonly IViewService viewService;
        /// <summary>
        /// Not readonly: UpdateAdvancedServerSettingsAsync replaces it, and add, reset and reload
        /// read it when they run, so they act on the latest server chosen.
        /// </summary>
        private ServerId selectedServerId;

        public AdvancedServerSettingsControlViewModel(ServerId selectedServerId, IViewService viewService, IAdvancedServerSettingsFacade advancedServerSettingsFacade)
        {
            this.selectedServerId = selectedServerId;
            this.viewService = viewService;
            this.advancedServerSettingsFacade = advancedServerSettingsFacade;

            ModifiedSettings = new ConcurrentObservableCollection<AdvancedServerSettingDto>();
            SelectedModifiedSettings = new ConcurrentObservableCollection<object>();

            // Add is enabled only while both inputs are non-empty, and reset only while rows are
            // selected; ClearSelectionCommand empties the selection, which disables reset.
            TryAddSettingCommand = new RelayCommandAsync(TryAddSettingAsync, CanAddSetting);
            ResetSettingCommand = new RelayCommandAsync(ResetSettingAsync, AnyModifiedSettingsSelected);
            ClearSelectionCommand = new RelayCommand((p) => { SelectedModifiedSettings.Clear(); });
        }

        public ConcurrentObservableCollection<AdvancedServerSettingDto> ModifiedSettings { get; }

        public ConcurrentObservableCollection<object> SelectedModifiedSettings
        {
            get => Get<ConcurrentObservableCollection<object>>();
            set => Set(value);
        }

        public string SettingToAdd
        {
            get => Get<string>();
            set => Set(value);
        }

        public string ValueToAdd
        {
            get => Get<string>();
            set => Set(value);
        }

        public bool HaveSettingsBeenModified
        {
            get => Get<bool>();
            set => Set(value);
        }

        public ICommand TryAddSettingCommand { get; }
        public ICommand ResetSettingCommand { get; }
        public ICommand ClearSelectionCommand { get; }

        /// <summary>
        /// Fills the list for the server passed to the constructor, with no cancellation, before
        /// the base load logic runs.
        /// </summary>
        public override async Task OnLoadedAsync()
        {
            await UpdateServerSettingsListAsync(CancellationToken.None);
            await base.OnLoadedAsync();
        }

        /// <summary>
        /// Called when another server is chosen; the flag drops to false at once and is set again
        /// by the reload's finally block.
        /// </summary>
        public async Task UpdateAdvancedServerSettingsAsync(ServerId serverId, CancellationToken ct)
        {
            selectedServerId = serverId;
            // Rows from the previous server are dropped, so a failed or cancelled fetch cannot
            // leave them shown under the new server.
            SelectedModifiedSettings.Clear();
            ModifiedSettings.Clear();
            HaveSettingsBeenModified = false;
            await UpdateServerSettingsListAsync(ct);
        }

        private Task UpdateServerSettingsListAsync(CancellationToken ct)
        {
            return throttler.Run(async () =>
            {
                try
                {
                    // Stops before touching any collection if the token was cancelled while the
                    // work waited in the throttler; the catch below swallows the exception.
                    ct.ThrowIfCancellationRequested();
                    // The selection is dropped first so the reset command cannot act on rows that
                    // are about to be replaced.
                    SelectedModifiedSettings.Clear();

                    var settings = await advancedServerSettingsFacade.GetModifiedAdvancedServerSettingsAsync(selectedServerId, ct);

                    // Rows are replaced only after the fetch returns, so a failed or cancelled
                    // fetch leaves the previous list in place, unless a server switch has already
                    // cleared it.
                    ModifiedSettings.Clear();
                    foreach (var setting in settings)
                    {
                        ModifiedSettings.Add(setting);
                    }
                }
                catch (OperationCanceledException)
                {
                    // Ignore cancel exceptions.
                }
                catch (Exception ex) when (ex.IsNotFatal())
                {
                    Log.Warn(ex);
                }
                finally
                {
                    // Runs on success, cancellation and failure alike, so the flag matches what is
                    // shown: three rows give true, an empty result gives false.
                    HaveSettingsBeenModified = ModifiedSettings.Count() > 0;
                }
            }, ct);
        }

        private async Task TryAddSettingAsync()
        {
            // Inputs are copied before the await, so edits made while the call runs do not change
            // what was sent.
            var setting = SettingToAdd;
            var value = ValueToAdd;

            AddAdvancedServerSettingResultDto result;

            try
            {
                // If this throws, the generic add error is shown and the method returns early,
                // keeping the inputs and skipping the requery at the end.
                result = await advancedServerSettingsFacade.TryModifySettingAsync(selectedServerId, setting, value, CancellationToken.None);
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Warn($"Failed to add advanced server settings. {ex}");
                ShowAddSettingMessageDialog(Resources.AdvancedServerSettings_Failed_Add);
                return;
            }

            switch (result)
            {
                case AddAdvancedServerSettingResultDto.SettingEmptyOrInvalid:
                    ShowAddSettingMessageDialog(Resources.AdvancedServerSettings_Failed_Add_Setting);
                    break;

                case AddAdvancedServerSettingResultDto.ValueEmpty:
                    ShowAddSettingMessageDialog(Resources.AdvancedServerSettings_Failed_Add_Value);
                    break;

                case AddAdvancedServerSettingResultDto.SettingAlreadyAddedWithDefaultValue:
                    ShowAddSettingMessageDialog(Resources.AdvancedServerSettings_Success_Default_Value);
                    // After the notice that the value equals the default, control jumps to the
                    // Success branch, so the list still reloads and the inputs are cleared.
                    goto case AddAdvancedServerSettingResultDto.Success;

                case AddAdvancedServerSettingResultDto.Success:
                    await UpdateServerSettingsListAsync(CancellationToken.None);
                    // Clearing both inputs makes CanAddSetting false until new text is typed;
                    // every error branch keeps the inputs so the user can correct them.
                    SettingToAdd = null;
                    ValueToAdd = null;
                    break;

                default:
                    Log.Warn($"Unknown result when adding advanced server setting: {result}");
                    ShowAddSettingMessageDialog(Resources.AdvancedServerSettings_Failed_Add);
                    break;
            }

            // Asks WPF to re-evaluate CanExecute, so the buttons reflect the cleared inputs and
            // the reloaded list.
            System.Windows.Input.CommandManager.InvalidateRequerySuggested();
        }

        private async Task ResetSettingAsync()
        {
            if (AnyModifiedSettingsSelected())
            {
                try
                {
                    // Names are taken before the confirmation, so the answer applies to the rows
                    // selected when the command ran; each selected item is cast to
                    // AdvancedServerSettingDto.
                    var settingsNames = SelectedModifiedSettings
                        .Convert(setting => (AdvancedServerSettingDto)setting)
                        .Select(setting => setting.Setting)
                        .ToArray();

                    // Answering No returns without calling the facade, reloading or requerying.
                    if (!ShowWarning())
                    {
                        return;
                    }

                    await advancedServerSettingsFacade.ResetToDefaultAsync(selectedServerId, settingsNames, CancellationToken.None);
                }
                catch (Exception ex) when (ex.IsNotFatal())
                {
                    Log.Warn($"Failed to reset advanced server setting. {ex}");
                    ShowResetSettingErrorDialog();
                    return;
                }

                // Reached only after a successful reset; the reload also clears the selection,
                // which disables the reset command.
                await UpdateServerSettingsListAsync(CancellationToken.None);
            }

            System.Windows.Input.CommandManager.InvalidateRequerySuggested();
        }

        private bool ShowWarning()
        {
            var result = viewService.ShowMessageBoxWithTelemetry(this, Resources.AdvancedServerSettings_Reset_Warning, Resources.AdvancedServerSettings_Reset_Title, System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Warning, UserInteractionTelemetryResources.ResetServerSettings);
            return result == System.Windows.MessageBoxResult.Yes;
        }

        /// <summary>
        /// Checks for null because SelectedModifiedSettings has a public setter.
        /// </summary>
        private bool AnyModifiedSettingsSelected()
        {
            return SelectedModifiedSettings != null && SelectedModifiedSettings.Any();
        }

        /// <summary>
        /// Every add outcome, including the default-value notice, uses the same title and telemetry
        /// name.
        /// </summary>
        private void ShowAddSettingMessageDialog(string message)
        {
            ShowMessageDialog(Resources.AdvancedServerSettings_Failed_Add_Title, message, "Add advanced setting error");
        }

        private void ShowResetSettingErrorDialog()
        {
            ShowMessageDialog(Resources.AdvancedServerSettings_Failed_Reset_Title, Resources.AdvancedServerSettings_Failed_Reset, "Reset advanced setting error");
        }

        /// <summary>
        /// Shows a warning box with only an OK button and ignores the result.
        /// </summary>
        private void ShowMessageDialog(string title, string message, string telemetryName)
        {
            viewService.ShowMessageBoxWithTelemetry(this, message, title, MessageBoxButton.OK, MessageBoxImage.Warning, telemetryName);
        }

        /// <summary>
        /// Whitespace-only text passes this check and reaches the facade, whose result codes report
        /// empty or invalid input.
        /// </summary>
        private bool CanAddSetting()
        {
            return !string.IsNullOrEmpty(SettingToAdd) && !string.IsNullOrEmpty(ValueToAdd);
        }
    }
}
