/*
 * A list of sent device requests with get and add operations.
 */
using System.Collections.Generic;

namespace Client.Management.SetConfiguration.Private
{
    public interface IDeviceRequestList
    {
        IList<DeviceRequest> Get();

        void AddItem(DeviceRequest sentRequest);
    }
}
