/*
 * Starts the remote enable or disable Dot1X job for the valid devices that the base class reports
 * as supporting Dot1X. The command parameter chooses the direction. Execute fires the async work
 * and hands its task to FailOnFaulted without awaiting it.
 */
namespace Client.Management.Certificates.Commands
{
    using System.Linq;
    using System.Threading.Tasks;
    using Application.Settings;
    using DeviceManagement.List.DeviceList;
    using DeviceManagement.List.DeviceList.Commands;
    using Telvonex.UI.Mvvm;
    using Common.InvalidDevices;
    using CA.Core.FeatureToggling;

    internal class Dot1XSettingsCommand : CertificateCommandBase
    {
        public Dot1XSettingsCommand(IDevelopmentFeatures developmentFeatures,
                         IViewService viewService,
                         IDeviceFilterService filterService,
                         IInvalidDeviceService invalidDeviceService,
                         IGeneralUserSettings generalUserSettings,
                         DeviceSelectionCommandParameters deviceSelectionParameters,
                         ICertificateManagementRemoteService certificateManagementRemoteService)
                         : base(viewService,
                                generalUserSettings,
                                deviceSelectionParameters,
                                developmentFeatures,
                                filterService,
                                invalidDeviceService,
                                certificateManagementRemoteService)
        {
        }

        public override void Execute(object parameter)
        {
            // The parameter must be a boxed bool: null throws NullReferenceException and any other
            // type throws InvalidCastException, both before any async work starts.
            ExecuteAsync( (bool)parameter ).FailOnFaulted();
        }

        private async Task ExecuteAsync(bool isEnable)
        {
            var validDevices = GetValidDevicesWithDot1XSupport(true);
            // With no qualifying devices no job is started and nothing is reported to the user.
            if (!validDevices.Any())
            {
                return;
            }

            // true starts the enable job and false the disable job; both receive the same filtered
            // device list.
            if ( isEnable )
            {
                await CertificateManagementRemoteService.StartEnableDot1XJobAsync( Owner, validDevices );
            }
            else
            {
                await CertificateManagementRemoteService.StartDisableDot1XJobAsync( Owner, validDevices);
            }
        }
    }
}
