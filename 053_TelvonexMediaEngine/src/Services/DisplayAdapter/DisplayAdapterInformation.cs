/*
 * Identifies a display adapter by id, index and description. The private setters are only assigned
 * in the constructor, so values stay as given.
 */
namespace Telvonex.MediaEngine.Services.DisplayAdapter
{
    public class DisplayAdapterInformation
    {
        public DisplayAdapterInformation(uint deviceId, uint deviceIndex, string deviceDescription)
        {
            DeviceId = deviceId;
            DeviceIndex = deviceIndex;
            DeviceDescription = deviceDescription;
        }

        public uint DeviceId { get; private set; }
        public uint DeviceIndex { get; private set; }
        public string DeviceDescription { get; private set; }
    }
}
