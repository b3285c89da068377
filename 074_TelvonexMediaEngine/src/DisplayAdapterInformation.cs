using System.Runtime.CompilerServices;

namespace Telvonex.MediaEngine
{
    // Describes the information about a graphics device present.
    public class DisplayAdapterInformation
    {
        /// <summary>
        /// Holds a copy of the three values reported by the adapter provider; nothing is queried
        /// again after construction.
        /// </summary>
        public DisplayAdapterInformation(uint deviceId, uint deviceIndex, string deviceDescription)
        {
            // Setters are private, so an instance stays fixed once built.
            DeviceId = deviceId;
            DeviceIndex = deviceIndex;
            DeviceDescription = deviceDescription;
        }

        // DeviceId - Device identifier that uniquely identifies a video
        // display adapter.
        public uint DeviceId { get; private set; }

        // DeviceIndex - Graphics devices are identified by a unique device
        // index, which is simply an integer value counting the number of found
        // devices. E.g. on a two-card system 0..1, in a three-card system 0..2 etc.
        public uint DeviceIndex { get; private set; }

        // DeviceDescription - Human readable description of a display adapter.
        // E.g. Intel HD 530
        public string DeviceDescription { get; private set; }
    }
}
