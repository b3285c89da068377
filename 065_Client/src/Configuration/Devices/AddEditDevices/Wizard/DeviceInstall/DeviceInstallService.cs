/*
 * Installs discovered devices in two steps and reports each step to a progress callback. First, if
 * a new password is given, it sets that root password on the devices that have no password. For
 * each device where setting it succeeded, it stores the password on the device object. Then it
 * adds every device, protected or not, through the device facade. The password step runs before
 * the add step, which builds its request from the same device objects.
 */
namespace Client.Configuration.Devices.AddEditDevices.Wizard.DeviceInstall
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;

    using Telvonex.ClientCommunication.Servers;
    using Telvonex.Core.Logging;
    using Telvonex.Core.Threading;

    using WindowsClientApi.DeviceHandling.Devices;
    using WindowsClientApi.DeviceHandling.UserHandling;

    internal class DeviceInstallService : IDeviceInstallService
    {
        private const string RootUserName = "root";

        private readonly IDeviceFacade deviceFacade;

        private readonly ISetPasswordFacade passwordFacade;

        public DeviceInstallService(IDeviceFacade deviceFacade, ISetPasswordFacade passwordFacade)
        {
            this.deviceFacade = deviceFacade;
            this.passwordFacade = passwordFacade;
        }

        public async Task<IEnumerable<AddDeviceResultDto>> InstallDevicesAsync(
            IEnumerable<DiscoveredDevice> devices,
            string newPassword,
            ServerId serverId,
            IProgress<InstallStep> progress,
            CancellationToken ct)
        {
            var devicesWithoutPasswords = devices.Where(device => device.IsPasswordProtected == false).ToList();

            // A null password skips this step, and so does the case where every device is already
            // protected.
            if (newPassword != null && devicesWithoutPasswords.Any())
            {
                progress.Report(InstallStep.SettingPasswords);
                // This call and the add call below are not given ct.
                var setPasswordResult = await this.SetDevicesPasswordAsync(devicesWithoutPasswords, newPassword, serverId);
                UpdatePasswords(devicesWithoutPasswords, newPassword, setPasswordResult);
            }

            progress.Report(InstallStep.AddingDevices);
            return await this.AddDevicesAsync(devices);
        }

        private Task<IList<PasswordResultDto>> SetDevicesPasswordAsync(
            IEnumerable<DiscoveredDevice> devicesWithoutPasswords,
            string newPassword,
            ServerId serverId)
        {
            var requestDto = devicesWithoutPasswords
                .Select(device => Converter.ToSetPasswordDto(device, newPassword))
                .ToList();

            Log.Info("Setting password on {0} devices", requestDto.Count);

            // Cancellation token mustn't be cancelled until after finishing all set root password requests
            var tokenSource = new CancellationTokenSource();
            // The token source is never cancelled, so these requests run until they finish.
            return this.passwordFacade.SetRootUserPasswordAsync(serverId, requestDto, tokenSource.Token);
        }

        /// <summary>
        /// Matches each successful result back to its device by MAC address. Only devices whose
        /// user is root get the new password stored.
        /// </summary>
        private static void UpdatePasswords(IEnumerable<DiscoveredDevice> devicesWithoutPasswords, string newPassword, IEnumerable<PasswordResultDto> setPasswordResult)
        {
            foreach (var device in setPasswordResult
                .Where(result => result.WasSuccessful)
                .Select(result => devicesWithoutPasswords.First(device => device.MacAddress == result.MacAddress)))
            {
                if (device.UserName == RootUserName)
                {
                    device.Password = TruncatePassword(newPassword, device.MaxPasswordLength);
                }
            }
        }

        private async Task<IEnumerable<AddDeviceResultDto>> AddDevicesAsync(IEnumerable<DiscoveredDevice> devices)
        {
            var requestDto = Converter.ToAddDeviceRequestDtos(devices);

            Log.Info("Adding {0} devices", requestDto.Count);

            // Uses CancellationToken.None, so adding cannot be cancelled once it starts.
            return await this.deviceFacade.AddDevicesAsync(requestDto, CancellationToken.None);
        }

        /// <summary>
        /// Example: "abcdefgh" with a maximum length of 5 gives "abcde", and any password of 5
        /// characters or fewer is returned unchanged.
        /// </summary>
        private static string TruncatePassword(string password, int maxPasswordLength)
        {
            return password.Length <= maxPasswordLength ? password : password.Substring(0, maxPasswordLength);
        }
    }
}
