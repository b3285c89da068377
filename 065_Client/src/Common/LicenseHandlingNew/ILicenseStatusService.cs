using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Threading;
using Client.Management.Common.Devices;
using JetBrains.Annotations;

namespace Client.Common.LicenseHandlingNew;

/// <summary>
/// Tracks license status per server and raises LicenseInformationChanged when it changes.
/// </summary>
public interface ILicenseStatusService
{
    event EventHandler<EventArgs<LicenseInformation>> LicenseInformationChanged;

    /// <summary>
    /// Gets the current license status information
    /// </summary>
    [NotNull, ItemNotNull]
    IEnumerable<LicenseInformation> LicenseInformation { get; }

    /// <summary>
    /// The result can be null when no status is available for the server.
    /// </summary>
    [ItemCanBeNull]
    Task<LicenseInformation> GetLicenseStatusAsync(ServerId serverId, CancellationToken ct);

    Task ResyncLicenseStatusAsync(ServerId serverId, CancellationToken ct);

    /// <summary>
    /// The file contents must not be null.
    /// </summary>
    Task ImportLicenseStatusAsync(ServerId serverId, [NotNull] string licenseStatusFileContents, CancellationToken ct);

    /// <summary>
    /// Check if a device is licensed
    /// </summary>
    /// <param name="device">The device to check</param>
    /// <returns>True if device is licensed</returns>
    bool IsDeviceLicensed([NotNull] DeviceModel device);

    /// <summary>
    /// Start and Stop control tracking of license status.
    /// </summary>
    void Start();

    void Stop();
}
