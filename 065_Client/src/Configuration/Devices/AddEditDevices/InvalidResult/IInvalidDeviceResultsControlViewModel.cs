/*
 * Exposes one event that signals all invalid devices have been fixed.
 */
using System;

namespace Client.Configuration.Devices.AddEditDevices.InvalidResult
{
    public interface IInvalidDeviceResultsControlViewModel
    {
        event EventHandler AllInvalidDevicesFixed;
    }
}
