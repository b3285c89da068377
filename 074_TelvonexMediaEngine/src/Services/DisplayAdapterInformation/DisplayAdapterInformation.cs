namespace Telvonex.MediaEngine.Services.DisplayAdapterInformation
{
    /// <summary>
    /// This class containes information about Direct-X display adapters.
    /// </summary>
    public class DisplayAdapterInformation
    {
        /// <summary>
        /// Construct a new device adapter information structue.
        /// </summary>
        /// <param name="deviceId">Internal device id from the adapter.</param>
        /// <param name="deviceIndex">The index that can be sent to the mixer for selecting adapter.</param>
        /// <param name="deviceDescription">A description of the adapter.</param>
        public DisplayAdapterInformation(uint deviceId, uint deviceIndex, string deviceDescription)
        {
            // Values are copied once and exposed through private setters, so an instance never
            // changes after construction.
            this.DeviceId = deviceId;
            // This index, not DeviceId, is the value meant for selecting an adapter in the mixer.
            this.DeviceIndex = deviceIndex;
            this.DeviceDescription = deviceDescription;
        }

        /// <summary>
        /// Device ID.
        /// </summary>
        public uint DeviceId { get; private set; }

        /// <summary>
        /// Device Index.
        /// </summary>
        public uint DeviceIndex { get; private set; }

        /// <summary>
        /// Device Description.
        /// </summary>
        public string DeviceDescription { get; private set; }
    }
}
