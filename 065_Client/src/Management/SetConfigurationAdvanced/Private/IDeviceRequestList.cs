/*
 * Declares a list of sent device requests that can be read whole or extended one item at a time.
 */
using System.Collections.Generic;

namespace Client.Management.SetConfigurationAdvanced.Private
{
    public interface IDeviceRequestList
    {
        IList<DeviceRequest> Get();

        void AddItem(DeviceRequest sentRequest);
    }
}
