/*
 * Carries a display adapter's numeric id, index and text description. All three are set once in
 * the constructor, and the private setters keep them unchangeable from outside the class.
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
