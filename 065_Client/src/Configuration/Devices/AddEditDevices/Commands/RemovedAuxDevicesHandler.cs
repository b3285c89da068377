namespace Client.Configuration.Devices.AddEditDevices.Commands
{
    using System.Collections.Generic;
    using WindowsClientApi.Common;

    /// <summary>
    /// Called with the auxiliary devices a remove command removed.
    /// </summary>
    public delegate void RemovedAuxDevicesHandler(IEnumerable<IdDto> removedDevices);
}
