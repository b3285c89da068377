/*
 * Wraps a firmware info DTO as a bindable model that records which servers offer the firmware
 * (server to firmware id), a local file path derived from the status, and display strings for the
 * version and track. The constructor fills the server map only for FirmwareOnDevice, then computes
 * the local path and parses the version. Update merges a later DTO: it may adopt it as the new
 * DTO, carries an earlier download forward, registers the sending server, and recomputes the local
 * path. RemoveAvailableServer drops a server and sets the status back to repository-available once
 * no server is left.
 */
namespace Client.Common.Firmware;

using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Windows.Input;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using CA.Core;
using CA.Core.FileSystem;
using CA.Core.IO;
using CA.Core.Processes;
using CA.Core.Properties;
using WindowsClientApi.Common;
using WindowsClientApi.DeviceHandling.Firmware.Dtos;

public sealed class FirmwareInfoModel : Notifier
{
    private readonly IProcessService processService;

    public FirmwareInfoModel(FirmwareInfoDto firmwareInfoDto, IProcessService processService)
    {
        this.processService = processService;
        this.FirmwareInfoDto = firmwareInfoDto;

        // Keys are servers; values are the firmware id on that server and may be null.
        this.AvailableOnServers = new Dictionary<ServerId, int?>();
        // Only firmware already on a device starts with a server; repository firmware starts with
        // an empty map.
        if (this.FirmwareStatus is FirmwareStatusDto.FirmwareOnDevice)
        {
            this.AvailableOnServers.Add(this.FirmwareInfoDto.ServerId, this.FirmwareInfoDto.Id);
        }

        // Must follow the DTO assignment, because UpdateLocalPath reads HardwareIds and
        // DownloadPath from this.FirmwareInfoDto rather than from its parameter.
        this.UpdateLocalPath(firmwareInfoDto);

        // Parsed once here; Update does not recompute it when it replaces the DTO.
        this.FirmwareVersion = new SoftwareVersion(this.FirmwareInfoDto.FirmwareVersion);
        this.ReleaseNotesCommand = new RelayCommand(this.ShowReleaseNotes);
    }

    public ICommand ReleaseNotesCommand { get; }

    public string LocalPath { get; set; }

    public FirmwareInfoDto FirmwareInfoDto { get; private set; }

    public SoftwareVersion FirmwareVersion { get; }

    public string Track => this.GetTrack();

    public bool IsLatest => this.FirmwareInfoDto.IsLatest;

    public string ReleaseNotesPath => this.FirmwareInfoDto.ReleaseNotesPath;

    public string Name => this.GetName(false);

    public string SelectedName => this.GetName(true);

    /// <summary>
    /// A null DTO is reported as RepositoryAvailableFirmware.
    /// </summary>
    public FirmwareStatusDto FirmwareStatus => this.FirmwareInfoDto?.FirmwareStatus ?? FirmwareStatusDto.RepositoryAvailableFirmware;

    public IDictionary<ServerId, int?> AvailableOnServers { get; }

    public bool IsAddedByUser { get; set; }

    /// <summary>
    /// Returns null when the server is not in the map and also when the stored id is null.
    /// </summary>
    public int? TryGetFirmwareId(ServerId serverId)
        => this.AvailableOnServers.TryGetValue(serverId, out var value) ? value : null;

    public void RemoveAvailableServer(ServerId serverId)
    {
        if (!this.AvailableOnServers.ContainsKey(serverId))
        {
            return;
        }

        this.AvailableOnServers.Remove(serverId);
        // The fallback applies only to on-device firmware whose last server is gone; a downloaded
        // status is kept.
        if (this.FirmwareStatus is FirmwareStatusDto.FirmwareOnDevice
            && !this.AvailableOnServers.Any())
        {
            this.FirmwareInfoDto.FirmwareStatus = FirmwareStatusDto.RepositoryAvailableFirmware;
        }
    }

    public void Update(FirmwareInfoDto firmware)
    {
        if (firmware is null)
        {
            return;
        }

        // Captured before the block below may rewrite firmware.FirmwareStatus, so the switch acts
        // on the status the caller sent. Example: the current DTO is downloaded with no id, and
        // the incoming one is FirmwareOnDevice with id 7. The incoming DTO takes the old path and
        // the downloaded status and is adopted. The switch still sees FirmwareOnDevice, keeps the
        // downloaded status and adds the server with its Id.
        var incomingStatus = firmware.FirmwareStatus;

        // The DTO is replaced only when the current one has no FirmwareId and the incoming one has
        // one.
        if (!this.FirmwareInfoDto.FirmwareId.HasValue && firmware.FirmwareId.HasValue)
        {
            // Keeps an earlier download: the adopted DTO inherits the old DownloadPath and
            // downloaded status, so the local file is not lost.
            if (this.FirmwareInfoDto.FirmwareStatus == FirmwareStatusDto.DownloadedRepositoryAvailableFirmware
                && firmware.FirmwareStatus != FirmwareStatusDto.DownloadedRepositoryAvailableFirmware)
            {
                firmware.DownloadPath = this.FirmwareInfoDto.DownloadPath;
                firmware.FirmwareStatus = FirmwareStatusDto.DownloadedRepositoryAvailableFirmware;
            }

            this.FirmwareInfoDto = firmware;
            // Track and Name are derived from the DTO, so bindings must re-read them after the
            // swap.
            this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(this.Track)));
            this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(this.Name)));
        }

        switch (incomingStatus)
        {
            case FirmwareStatusDto.FirmwareOnDevice:
                // A downloaded status outranks on-device, so LocalPath keeps pointing at the
                // downloaded file.
                if (this.FirmwareStatus != FirmwareStatusDto.DownloadedRepositoryAvailableFirmware)
                {
                    this.FirmwareInfoDto.FirmwareStatus = FirmwareStatusDto.FirmwareOnDevice;
                }

                // The first id seen for a server is kept; later ids for the same server are
                // ignored.
                if (!this.AvailableOnServers.ContainsKey(firmware.ServerId))
                {
                    this.AvailableOnServers.Add(firmware.ServerId, firmware.Id);
                }

                break;
            case FirmwareStatusDto.DownloadedRepositoryAvailableFirmware:
                // When the incoming DTO was adopted above, these assignments copy values onto the
                // same object.
                this.FirmwareInfoDto.DownloadPath = firmware.DownloadPath;
                this.FirmwareInfoDto.FirmwareStatus = FirmwareStatusDto.DownloadedRepositoryAvailableFirmware;
                break;
        }

        // For statuses other than on-device and downloaded, each call produces a new random temp
        // path.
        this.UpdateLocalPath(this.FirmwareInfoDto);
    }

    /// <summary>
    /// Example: version "1.2.3" and hardware ids "A" and "B" give "Firmware_A-B_1.2.3.bin" before
    /// PathUtilities.GetSafeFileName adjusts it.
    /// </summary>
    public static string GetImportTempPath(string firmwareVersion, IEnumerable<string> hardwareIds)
        => PathUtilities.GetSafeFileName(string.Format(CultureInfo.InvariantCulture, "Firmware_{0}_{1}.bin", string.Join("-", hardwareIds), firmwareVersion));

    private void UpdateLocalPath(FirmwareInfoDto firmwareInfoDto)
    {
        // Switches on the parameter but reads HardwareIds and DownloadPath from
        // this.FirmwareInfoDto; at every call shown, the two are the same object.
        switch (firmwareInfoDto.FirmwareStatus)
        {
            case FirmwareStatusDto.FirmwareOnDevice:
                // A fixed name in the temp folder, so the same version and hardware set always map
                // to the same file.
                this.LocalPath = System.IO.Path.GetTempPath() + GetImportTempPath(firmwareInfoDto.FirmwareVersion, this.FirmwareInfoDto.HardwareIds);
                break;
            case FirmwareStatusDto.DownloadedRepositoryAvailableFirmware:
                this.LocalPath = this.FirmwareInfoDto.DownloadPath;
                break;
            default:
                // Any other status gets a unique throwaway .tmp name.
                this.LocalPath = System.IO.Path.GetTempPath() + Guid.NewGuid() + ".tmp";
                break;
        }
    }

    private string GetName(bool includeTrack)
    {
        // On-device and downloaded firmware share the plain format; the name without a track has a
        // trailing space.
        if (this.FirmwareStatus != FirmwareStatusDto.RepositoryAvailableFirmware)
        {
            return includeTrack ? Properties.Resources.FirmwareInfoModel_Track.FormatUI(this.FirmwareVersion, this.Track) : this.FirmwareVersion + " ";
        }

        return includeTrack ? Properties.Resources.FirmwareInfoModel_Downloadable_Track.FormatUI(this.FirmwareVersion, this.Track) : Properties.Resources.FirmwareInfoModel_Downloadable.FormatUI(this.FirmwareVersion);
    }

    private string GetTrack()
    {
        // Null, empty or whitespace tracks show the resource placeholder.
        if (string.IsNullOrWhiteSpace(this.FirmwareInfoDto.Track))
        {
            return Properties.Resources.FirmwareInfoModel_EmptyTrack;
        }

        // "active" in any casing is shown as "Active"; any other value is shown as given.
        return string.Equals(this.FirmwareInfoDto.Track, "active", StringComparison.OrdinalIgnoreCase)
            ? "Active"
            : this.FirmwareInfoDto.Track;
    }

    private void ShowReleaseNotes()
    {
        Log.Info("ControlEvent - Showing firmware release notes");
        if (!string.IsNullOrWhiteSpace(this.ReleaseNotesPath))
        {
            // new Uri throws on a relative or malformed string, so ReleaseNotesPath must be an
            // absolute URI.
            this.processService.TryOpen(new Uri(this.ReleaseNotesPath));
        }
        else
        {
            Log.Warn("Failed to show firmware release notes: Path does not exist.");
        }
    }
}
