using WindowsClientApi.Common;
using WindowsClientApi.DeviceHandling.Devices;

namespace Client.Management.CollectData.Private
{
    /// <summary>
    /// Contains device Id and its api mode
    /// </summary>
    public class CollectDataDeviceModel
    {
        /// <summary>
        /// Initialize a new instance of the <see cref="CollectDataDeviceModel"/> class.
        /// </summary>
        /// <param name="id">The device Id</param>
        /// <param name="apiMode">The device api mode</param>
        public CollectDataDeviceModel(IdDto id, ApiModeDto apiMode)
        {
            // Both values are stored as given, without null checks. ApiMode selects the
            // CollectDataSupport flag this device adds in CollectDataService.
            Id = id;
            ApiMode = apiMode;
        }

        /// <summary>
        /// Gets the device id.
        /// </summary>
        public IdDto Id { get; }

        /// <summary>
        /// Gets the device api mode.
        /// </summary>
        public ApiModeDto ApiMode { get; }
    }
}
