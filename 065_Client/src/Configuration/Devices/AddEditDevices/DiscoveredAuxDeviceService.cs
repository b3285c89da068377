using System.Globalization;

namespace Client.Configuration.Devices.AddEditDevices
{
    using System.Collections.Generic;
    using System.Linq;

    using WindowsClientApi.DeviceHandling.DeviceDiscovery;

    /// <summary>
    /// The discovered auxiliary device service.
    /// </summary>
    /// <remarks>Note: the names used for models differ slightly from the names found in the API docs. Keeping strings
    /// for backwards compatibility.</remarks>
    internal class DiscoveredAuxDeviceService : IDiscoveredAuxDeviceService
    {
        private const string NetworkDoorControllerName = "Door Controller";
        private const string NetworkIOAudioModuleName = "I/O Audio Module";
        private const string NetworkIOModuleName = "I/O Module";
        private const string NetworkSpeakerName = "Speaker";

        private const string NetworkDoorControllerModel = "TELVONEX A1001";
        private const string NetworkIOAudioModuleModel = "TELVONEX P8221";
        private const string NetworkIOModuleModel = "TELVONEX A9188";
        private const string NetworkSpeakerModel = "TELVONEX C3003-E";

        /// <summary>
        /// Creates a collection of view models.
        /// </summary>
        /// <param name="discoveredDevices">
        /// The auxiliary device to display.
        /// </param>
        /// <param name="existingNames">
        /// Names already in use by previously added devices.
        /// </param>
        /// <returns>
        /// IEnumerable of view models to be used by the UI.
        /// </returns>
        public IEnumerable<DiscoveredAuxDeviceViewModel> CreateDiscoveredAuxDeviceViewModels(
            IEnumerable<DiscoveredAuxiliaryDeviceDto> discoveredDevices, 
            IEnumerable<string> existingNames)
        {
            // The reserved names include the discovered devices' own reported names as well as the
            // names of existing devices, so a generated default never collides with either.
            var allNames = new List<string>(discoveredDevices.Select(device => device.Name));
            allNames.AddRange(existingNames);
            // ToList runs the projection right away. Each call to
            // CreateDiscoveredAuxDeviceViewModel adds its generated name to allNames, so later
            // devices in the same batch skip names already given out.
            return
                discoveredDevices
                .Select(discoveredDevice => CreateDiscoveredAuxDeviceViewModel(discoveredDevice, allNames))
                .ToList();
        }

        /// <summary>
        /// Create a default name based on the device model.
        /// </summary>
        /// <param name="deviceModel">
        /// The device model.
        /// </param>
        /// <param name="existingDeviceNames">
        /// The existing device names.
        /// </param>
        /// <returns>
        /// The created default name.
        /// </returns>
        public string CreateDefaultName(string deviceModel, IEnumerable<string> existingDeviceNames)
        {
            // Matching is exact and case-sensitive on the full model string. Any model not listed
            // here throws, so callers should check IsAuxDevice first.
            switch (deviceModel)
            {
                case NetworkDoorControllerModel:
                    return CreateDefaultNameForModel(NetworkDoorControllerName, existingDeviceNames);
                case NetworkIOAudioModuleModel:
                    return CreateDefaultNameForModel(NetworkIOAudioModuleName, existingDeviceNames);
                case NetworkIOModuleModel:
                    return CreateDefaultNameForModel(NetworkIOModuleName, existingDeviceNames);
                case NetworkSpeakerModel:
                    return CreateDefaultNameForModel(NetworkSpeakerName, existingDeviceNames);     
            }

            throw new System.InvalidOperationException("Unknown device model: " + deviceModel);
        }

        /// <summary>
        /// Whether this service can handle certain device models or not.
        /// </summary>
        /// <param name="deviceModel">
        /// The device model.
        /// </param>
        /// <returns>
        /// A value indicating whether this service can handle certain device models or not.
        /// </returns>
        public bool IsAuxDevice(string deviceModel)
        {
            // This list must stay in step with the cases in CreateDefaultName, otherwise a model
            // accepted here would throw there.
            switch (deviceModel)
            {
                case NetworkDoorControllerModel:
                    return true;
                case NetworkIOAudioModuleModel:
                    return true;
                case NetworkIOModuleModel:
                    return true;
                case NetworkSpeakerModel:
                    return true;
            }

            return false;
        }

        private DiscoveredAuxDeviceViewModel CreateDiscoveredAuxDeviceViewModel(
            DiscoveredDeviceDto discoveredDevice, 
            IList<string> existingDeviceNames)
        {
            var name = CreateDefaultName(discoveredDevice.Model, existingDeviceNames);
            // The new name is recorded at once, so two identical models in one batch get "Speaker
            // 1" and "Speaker 2" instead of the same name.
            existingDeviceNames.Add(name);
            return new DiscoveredAuxDeviceViewModel(discoveredDevice, name);
        }

        private static string CreateDefaultNameForModel(string model, IEnumerable<string> existingDeviceNames)
        {
            string suggestion;
            string result = null;
            var counter = 1;

            // Numbering starts at 1 and takes the first free number. For example, with "I/O Module
            // 1" and "I/O Module 3" taken, the result is "I/O Module 2".
            while (result == null)
            {
                // The base name and counter are joined before string.Format is called, so the
                // joined text itself is used as the format string.
                suggestion = string.Format(CultureInfo.CurrentCulture, model + " " + counter);
                if (!existingDeviceNames.Contains(suggestion))
                {
                    result = suggestion;
                }

                counter++;
            }

            return result;
        }
    }
}
