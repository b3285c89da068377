/*
 * Edits how many days logs are kept, through a facade that reads and writes the setting for the
 * current or broadcast server. LoadSettingsAsync caches the server's settings and copies the day
 * count into the bound property. The cached copy is the baseline that IsDaysToKeepLogsChanged
 * compares against and that Cancel restores. Saving first checks the 1 to 1000 range, then sends
 * the new value, and replaces the cached baseline only on success, so a failed save leaves the
 * change pending.
 */
using JetBrains.Annotations;
using Telvonex.UI.Controls.Binding;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.UI.Controls.Numeric;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.Validation;
using Client.Properties;
using WindowsClientApi.Common.LogHandling;
using WindowsClientApi.Common.LogHandling.Dtos;

namespace Client.Configuration.SystemTab.Private.LogSettings
{
    public class LogSettingsViewModel : ViewModelBase, ILogSettingsViewModel
    {
        private readonly ILogSettingsFacade logSettingsFacade;
        /// <summary>
        /// Last settings known to be on the server. It stays null until a load succeeds, and while
        /// it is null nothing counts as changed.
        /// </summary>
        private LogSettingsDto currentLogSettings;

        public LogSettingsViewModel(ILogSettingsFacade logSettingsFacade)
        {
            this.logSettingsFacade = logSettingsFacade;
            CancelLogSettingsCommand = new RelayCommand(CancelLogSettings);
            SetLogSettingsCommand = new RelayCommand(() => SetLogSettingsAsync().FailOnFaulted());
            var rangeValidationRule = new NumericRangeValidationRule
            {
                MinValue = 1,
                MaxValue = 1000,
                Message = Resources.ValidationRuleMessage_NumberOfDaysToSaveLogs
            };
            RegisterValidators(() => DaysToKeepLogs, rangeValidationRule);
        }
        
        [UsedImplicitly] public uint DaysToKeepLogs
        {
            get { return Get<uint>(); }
            set
            {
                Set(value);
                // Notifying every property keeps IsDaysToKeepLogsChanged, which has no setter of
                // its own, in step with each edit.
                NotifyAllPropertiesChanged();
            }
        }
        public ICommand CancelLogSettingsCommand { get; private set; }
        public ICommand SetLogSettingsCommand { get; private set; }
        [UsedImplicitly]
        public bool IsDaysToKeepLogsChanged
        {
            get
            {
                if (currentLogSettings == null)
                {
                    return false;
                }
                return DaysToKeepLogs != currentLogSettings.DaysToKeepLogs;
            }
        }
        public bool IsSavingDaysToKeepLogs { get { return Get<bool>(); } set { Set(value); } }

        public async Task LoadSettingsAsync()
        {
            try
            {
                currentLogSettings = await logSettingsFacade.GetLogSettingsAsync(ServerId.CurrentOrBroadcast);
                // Convert.ToUInt32 throws OverflowException if the server reports a negative
                // count; only CommunicationException is caught here.
                DaysToKeepLogs = System.Convert.ToUInt32(currentLogSettings.DaysToKeepLogs);
            }
            catch (CommunicationException e)
            {
                Log.Warn(e);
            }
        }

        private void CancelLogSettings()
        {
            Log.Info("ControlEvent - Cancel Log Settings");
            
            DaysToKeepLogs = System.Convert.ToUInt32(currentLogSettings.DaysToKeepLogs);
        }

        private async Task SetLogSettingsAsync()
        {
            Log.Info("ControlEvent - Set Log Settings");
            
            if (!Validate())
            {
                return;
            }
            IsSavingDaysToKeepLogs = true;
            // Validation has capped the value at 1000, so the conversion back to int cannot
            // overflow.
            LogSettingsDto newLogSettings = new LogSettingsDto(ServerId.CurrentOrBroadcast, System.Convert.ToInt32(DaysToKeepLogs));
            try
            {
                await logSettingsFacade.SetLogSettingsAsync(newLogSettings);
                // Example: the baseline is 30 and the user enters 45 and saves. After this line
                // the baseline is 45, and IsDaysToKeepLogsChanged reads false again.
                currentLogSettings = newLogSettings;
                NotifyAllPropertiesChanged();
            }
            catch (CommunicationException e)
            {
                Log.Warn(e);
            }
            finally
            {
                IsSavingDaysToKeepLogs = false;
            }
        }
    }
}
