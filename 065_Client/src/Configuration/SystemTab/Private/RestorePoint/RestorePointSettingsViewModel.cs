/*
 * Edits the current server's restore point settings: whether automatic restore points are on and
 * how many to keep. LoadSettingsAsync fetches the server configuration, keeps it as the baseline
 * and copies it into the bound properties. Edits are compared with that baseline to report unsaved
 * changes. Cancel copies the baseline back, while Set sends a new DTO and makes it the new
 * baseline. Communication errors are logged as warnings and leave the existing values in place.
 */
using System;
using Telvonex.UI.Controls.Binding;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Controls.Numeric;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.Validation;
using Client.Properties;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.DeviceHandling.RestorePoint;
using WindowsClientApi.DeviceHandling.RestorePoint.Dtos;
using Log = Telvonex.Core.Logging.Log;

namespace Client.Configuration.SystemTab.Private.RestorePoint
{
    public class RestorePointSettingsViewModel : ViewModelBase, IRestorePointSettingsViewModel
    {
        private readonly IRestorePointConfigurationFacade restorePointConfigurationFacade;
        private RestorePointConfigurationDto currentRestorePointConfiguration;

        public RestorePointSettingsViewModel(IRestorePointConfigurationFacade restorePointConfigurationFacade)
        {
            this.restorePointConfigurationFacade = restorePointConfigurationFacade;

            CancelRestorePointSettingsCommand = new RelayCommand(CancelRestorePointSettings);
            SetRestorePointSettingsCommand = new RelayCommandAsync(SetRestorePointSettingsAsync);

            // Accepts 1 to 1000 restore points, showing the resource message outside that range.
            var numberOfRestorePointsValidationRule = new NumericRangeValidationRule
            {
                MinValue = 1,
                MaxValue = 1000,
                Message = Resources.ValidationRuleMessage_NumberOfRestorePoints
            };

            RegisterValidators(
                () => NumberOfRestorePointsToKeep,
                numberOfRestorePointsValidationRule);
        }

        public uint NumberOfRestorePointsToKeep
        {
            get { return Get<uint>(); }
            set
            {
                Set(value);
                // Raises change notification for every property, so derived ones such as
                // IsRestorePointSettingsChanged refresh too.
                NotifyAllPropertiesChanged();
            }
        }

        public bool IsAutomaticRestorePointsEnabled
        {
            get { return Get<bool>(); }
            set
            {
                Set(value);
                NotifyAllPropertiesChanged();
            }
        }

        public ICommand CancelRestorePointSettingsCommand { get; private set; }

        public ICommand SetRestorePointSettingsCommand { get; private set; }

        /// <summary>
        /// Compares the edited values with the baseline: loaded 30 and enabled, edited to 50, gives
        /// true; edited back to 30, gives false. Stays false until settings have loaded.
        /// </summary>
        public bool IsRestorePointSettingsChanged
        {
            get
            {
                if (currentRestorePointConfiguration == null)
                    return false;

                return
                    NumberOfRestorePointsToKeep != currentRestorePointConfiguration.MaxNumberOfAutomaticRestorePoints ||
                    IsAutomaticRestorePointsEnabled != currentRestorePointConfiguration.IsAutomaticRestorePointsEnabled;
            }
        }

        public bool IsSavingRestorePointsSettings
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public async Task LoadSettingsAsync()
        {
            try
            {
                // The configuration is read for ServerId.CurrentOrBroadcast, the same id that
                // SetRestorePointSettingsAsync writes back to.
                currentRestorePointConfiguration =
                    await
                        restorePointConfigurationFacade.GetRestorePointConfigurationAsync(
                            (ServerIdDto) ServerId.CurrentOrBroadcast, CancellationToken.None);
                // Convert.ToUInt32 throws OverflowException for a negative stored count.
                NumberOfRestorePointsToKeep =
                    Convert.ToUInt32(currentRestorePointConfiguration.MaxNumberOfAutomaticRestorePoints);
                IsAutomaticRestorePointsEnabled = currentRestorePointConfiguration.IsAutomaticRestorePointsEnabled;
            }
            catch (CommunicationException ex)
            {
                // Only CommunicationException is caught here, so the baseline and edited values
                // keep what they held before.
                Log.Warn(ex);
            }
        }

        private void CancelRestorePointSettings()
        {
            Log.Info("ControlEvent - Cancel Restore Point Settings");
            // Reads the baseline, so it must have been loaded first.
            NumberOfRestorePointsToKeep = Convert.ToUInt32(currentRestorePointConfiguration.MaxNumberOfAutomaticRestorePoints);
            IsAutomaticRestorePointsEnabled = currentRestorePointConfiguration.IsAutomaticRestorePointsEnabled;
        }

        private async Task SetRestorePointSettingsAsync()
        {
            Log.Info("ControlEvent - Set Restore Point Settings");
            IsSavingRestorePointsSettings = true;
            // The count converts back to int for the DTO; a value above int.MaxValue would throw,
            // but validation limits it to 1000.
            var newRestorePointSettings =
                new RestorePointConfigurationDto(
                    (Guid)ServerId.CurrentOrBroadcast,
                    IsAutomaticRestorePointsEnabled,
                    Convert.ToInt32(NumberOfRestorePointsToKeep));

            try
            {
                await restorePointConfigurationFacade.SetRestorePointConfigurationAsync(
                    newRestorePointSettings,
                    CancellationToken.None);
                // The sent DTO becomes the baseline, so IsRestorePointSettingsChanged turns false
                // after a successful save.
                currentRestorePointConfiguration = newRestorePointSettings;
                NotifyAllPropertiesChanged();
            }
            catch (CommunicationException ex)
            {
                Log.Warn(ex);
            }
            finally
            {
                // Always reached, so the saving indicator is cleared after any failure.
                IsSavingRestorePointsSettings = false;
            }
        }
    }
}
