namespace Client.Configuration.Devices.AddEditDevices.Commands
{
    using System.Collections.Generic;
    using WindowsClientApi.Common;

    /// <summary>
    /// Called with the devices a remove command removed.
    /// </summary>
    public delegate void RemovedDevicesHandler(IEnumerable<IdDto> removedDevices);
}
