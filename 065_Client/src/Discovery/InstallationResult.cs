using System.Collections.Generic;
using WindowsClientApi.DeviceHandling.Devices;
using Client.Discovery.Private;
using Client.Configuration.Discovery.Private;
using IFailedDeviceViewModel = Client.Discovery.Private.IFailedDeviceViewModel;

namespace Client.Discovery
{
    /// <summary>
    /// Outcome of an installation run: failed cameras by kind, plus a success count.
    /// </summary>
    public class InstallationResult
    {
        /// <summary>
        /// Used for early exits. All lists start empty and never null, and UnexpectedError stays
        /// null unless it is given.
        /// </summary>
        public InstallationResult(string unexpectedError = null)
        {
            UnexpectedError = unexpectedError;
            CamerasNotConfigured = new List<IFailedDeviceViewModel>();
            CamerasNotAdded = new List<IFailedDeviceViewModel>();
            CamerasNotConnectedToDrive = new List<IFailedDeviceViewModel>();
            CamerasSuccessfullyAdded = 0;
            DeviceResults = new List<AddDeviceResultDto>();
        }

        public InstallationResult(IEnumerable<IFailedDeviceViewModel> camerasNotAdded,
            IEnumerable<IFailedDeviceViewModel> camerasNotConnectedToDrive,
            IEnumerable<IFailedDeviceViewModel> camerasNotConfigured, int camerasSuccessfullyAdded)
        {
            // The sequences are stored without copying, so lazy queries are evaluated again on
            // each enumeration.
            CamerasNotConfigured = camerasNotConfigured;
            CamerasNotAdded = camerasNotAdded;
            CamerasNotConnectedToDrive = camerasNotConnectedToDrive;
            CamerasSuccessfullyAdded = camerasSuccessfullyAdded;
            DeviceResults = new List<AddDeviceResultDto>();
        }

        public int CamerasSuccessfullyAdded { get; private set; }

        public string UnexpectedError { get; }

        /// <summary>
        ///     A collection of cameras not added on the server due to some error.
        /// </summary>
        public IEnumerable<IFailedDeviceViewModel> CamerasNotAdded { get; }

        /// <summary>
        ///     A collection of cameras not connected to the recording drive on the server due to some error.
        /// </summary>
        public IEnumerable<IFailedDeviceViewModel> CamerasNotConnectedToDrive { get; }

        /// <summary>
        ///     A collection of cameras not configured due to some error.
        /// </summary>
        public IEnumerable<IFailedDeviceViewModel> CamerasNotConfigured { get; }

        public IEnumerable<AddDeviceResultDto> DeviceResults { get; set; }

        public bool IsCanceled { get; set; }
    }
}
