/*
 * Records the outcome of one operation on an auxiliary device: the server it ran on, the device, a
 * success flag and the detailed result. Only ServerId can be changed after construction.
 */
using System;
using WindowsClientApi.DeviceHandling.Devices;

namespace Client.Configuration.Devices.AddEditDevices
{
    public class AuxDeviceOperationResult
    {
        public Guid ServerId { get; set; }

        public AuxDevice AuxDevice { get; private set; }

        public bool IsSuccessful { get; private set; }

        public DeviceOperationResult Result { get; private set; }

        public AuxDeviceOperationResult(Guid serverId, AuxDevice auxDevice, bool isSuccessful, DeviceOperationResult result)
        {
            ServerId = serverId;
            AuxDevice = auxDevice;
            IsSuccessful = isSuccessful;
            Result = result;
        }
    }
}
