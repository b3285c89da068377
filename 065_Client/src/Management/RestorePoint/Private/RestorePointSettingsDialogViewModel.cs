/*
 * Backs the restore point settings dialog. It copies the enabled flag and the maximum count from a
 * configuration into bindable properties, holding the count as text, and validates that the count
 * is in range.
 */
namespace Client.Management.RestorePoint.Private
{
    using CA.Core.Properties;
    using System.Globalization;
    using System.Linq.Expressions;

    using Telvonex.ClientCommunication.Servers;
    using Telvonex.UI.Controls.Binding;
    using Telvonex.UI.Controls.Numeric;
    using Telvonex.UI.Mvvm;
    using Telvonex.UI.Mvvm.Validation;

    using WindowsClientApi.DeviceHandling.RestorePoint.Dtos;

    using Client.Properties;

    public class RestorePointSettingsDialogViewModel : DialogViewModelBase, IRestorePointSettingsDialogViewModel
    {
        private readonly RestorePointConfigurationDto configuration;

        public RestorePointSettingsDialogViewModel(IServerInformationService serverInformationService, ServerId selectedServerId, RestorePointConfigurationDto configuration)
        {
            this.configuration = configuration;

            var selectedServerName = serverInformationService.TryGetServerInformation(selectedServerId).Name;
            // With more than one server, the title names the selected server; otherwise a fixed
            // title is used.
            Title = serverInformationService.HasMoreThanOneServer
                        ? Resources.RestorePointSettingsDialog_MultiServer_Title.FormatUI(selectedServerName)
                        : Resources.RestorePointSettingsDialog_Title;

            IsAutomaticRestorePointsEnabled = configuration.IsAutomaticRestorePointsEnabled;
            // Formatted with the current culture, the same culture the command uses to parse the
            // value back.
            MaxNumberOfAutomaticRestorePoints = configuration.MaxNumberOfAutomaticRestorePoints.ToString(CultureInfo.CurrentCulture);

            ConfigureValidators();
        }

        public string Title { get; private set; }

        public bool IsAutomaticRestorePointsEnabled
        {
            get
            {
                return Get<bool>();
            }

            set
            {
                Set(value);

                // Turning automatic points off discards any edit to the count and restores the
                // loaded value. For example, loaded 10, typed 50, then unchecked: the text goes
                // back to "10". Set runs first, so the flag changes before the count does.
                if (!value)
                {
                    MaxNumberOfAutomaticRestorePoints = this.configuration.MaxNumberOfAutomaticRestorePoints.ToString(CultureInfo.CurrentCulture);
                }
            }
        }

        public string MaxNumberOfAutomaticRestorePoints
        {
            get
            {
                return Get<string>();
            }

            set
            {
                Set(value);
            }
        }

        private void ConfigureValidators()
        {
            // Accepts counts from 1 to 1000 inclusive, so "0" or "1001" fails with the resource
            // message; the rule is registered together with the IsAutomaticRestorePointsEnabled
            // expression.
            var numberOfRestorePointsValidationRule = new NumericRangeValidationRule
            {
                MinValue = 1,
                MaxValue = 1000,
                Message = Resources.ValidationRuleMessage_NumberOfRestorePoints,
            };

            RegisterValidators(() => MaxNumberOfAutomaticRestorePoints,() => IsAutomaticRestorePointsEnabled, numberOfRestorePointsValidationRule);
        }
    }
}
