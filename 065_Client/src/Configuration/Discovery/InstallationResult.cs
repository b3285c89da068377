/*
 * Holds the outcome of a device install: the cameras added, not added and not configured, the
 * per-device results, and an optional unexpected error message.
 */
using System.Collections.Generic;
using System.Linq;
using Client.Configuration.Discovery.Private;
using WindowsClientApi.DeviceHandling.Devices;
using WindowsClientApi.Video.CameraInstallation;

namespace Client.Configuration.Discovery;

public class InstallationResult
{
    /// <summary>
    /// Used for an empty result or one that carries only an error message. Every list starts empty,
    /// never null.
    /// </summary>
    public InstallationResult(string unexpectedError = null)
    {
        this.UnexpectedError = unexpectedError;
        this.CamerasNotConfigured = new List<IFailedDeviceViewModel>();
        this.CamerasNotAdded = new List<IFailedDeviceViewModel>();
        this.CamerasSuccessfullyAdded = new List<AddCameraResultDto>();
        this.DeviceResults = new List<AddDeviceResultDto>();
    }

    /// <summary>
    /// Copies each sequence into a new list, so later changes to the sources aren't seen.
    /// UnexpectedError stays null, and DeviceResults starts empty.
    /// </summary>
    public InstallationResult(IEnumerable<IFailedDeviceViewModel> camerasNotAdded, IEnumerable<IFailedDeviceViewModel> camerasNotConfigured, IEnumerable<AddCameraResultDto> camerasSuccessfullyAdded)
    {
        this.CamerasNotConfigured = camerasNotConfigured.ToList();
        this.CamerasNotAdded = camerasNotAdded.ToList();
        this.CamerasSuccessfullyAdded = camerasSuccessfullyAdded.ToList();
        this.DeviceResults = new List<AddDeviceResultDto>();
    }

    /// <summary>
    /// AddedCameras and AddedDevices are set by neither constructor and stay null until assigned.
    /// </summary>
    public IEnumerable<IDiscoveredDeviceViewModel> AddedCameras { get; set; }

    public IEnumerable<IDiscoveredDeviceViewModel> AddedDevices { get; set; }

    public IList<AddCameraResultDto> CamerasSuccessfullyAdded { get; }

    public string UnexpectedError { get; }

    public IList<IFailedDeviceViewModel> CamerasNotAdded { get; }

    public IList<IFailedDeviceViewModel> CamerasNotConfigured { get; }

    public IList<AddDeviceResultDto> DeviceResults { get; set; }
}
