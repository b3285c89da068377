// Stand-in for SharpDX.DirectInput.DirectInput: the DirectInput object that lists the attached devices. There is
// no DirectInput on this machine, so it lists none.
using System.Collections.Generic;

namespace SharpDX.DirectInput
{
    public class DirectInput : System.IDisposable
    {
        public IList<DeviceInstance> GetDevices(DeviceClass deviceClass, DeviceEnumerationFlags flags)
        {
            return new List<DeviceInstance>();
        }

        public IList<DeviceInstance> GetDevices(DeviceType deviceType, DeviceEnumerationFlags flags)
        {
            return new List<DeviceInstance>();
        }

        public void Dispose()
        {
        }
    }
}
