using Telvonex.Vehicle.Data.Service.LicensePlate.Model;

namespace Telvonex.Vehicle.Data.Service.LicensePlate
{
    /// <summary>
    /// Interface for managing license plate events with thread-safe operations
    /// </summary>
    public interface ILatestEventsService : IDisposable
    {
        /// <summary>
        /// Updates the latest event timestamp for devices based on license plate data
        /// </summary>
        /// <param name="licensePlateDatalist">List of license plate data to process</param>
        void UpdateLatestEvents(IList<LicensePlateData> licensePlateDatalist);

        /// <summary>
        /// Retrieves the latest event timestamp for a specific device
        /// </summary>
        /// <param name="deviceId">The device ID to look up</param>
        /// <returns>The timestamp of the latest event, or null if not found</returns>
        DateTime? GetLatestEventFromDevice(string deviceId);

        /// <summary>
        /// Manually triggers a save of the current latest events to disk
        /// </summary>
        void SaveLatestEventsToFile();
    }
}
