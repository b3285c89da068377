/*
 * Describes one firmware image for a model and version, and where it can be obtained: on servers,
 * by import from a local file, or by download from a URL. The constructors validate the inputs for
 * that location and, for server firmware, record the firmware id that each server uses. Update
 * later merges in a record of the same image from another server. The per-server ids are read back
 * through IsAvailableOnServer, FirmwareIdOnServer and ServerWhereAvailable.
 */
namespace Client.Common.Firmware
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;

    using Telvonex.ClientCommunication.Servers;
    using Telvonex.Core.Contracts;

    using WindowsClientApi.DeviceHandling.Firmware.Dtos;

    public class FirmwareInfo
    {
        /// <summary>
        /// Maps each server to the firmware id it uses for this image; entries are added by
        /// VerifyParameters and Update and never removed.
        /// </summary>
        private readonly Dictionary<ServerId, int> serverIdFirmwareId = new Dictionary<ServerId, int>();

        public FirmwareInfo(string model, string version, FirmwareLocation firmwareLocation, Uri url, string localPath, ServerId? serverId, int? firmwareId, bool addedByUser)
        {
            Parameter.RequiresNotNull(version);
            // For server firmware this call already stores the server-to-id pair, so the
            // dictionary is filled before the check further down.
            this.VerifyParameters(firmwareLocation, url, localPath, serverId, firmwareId);

            this.Model = model;
            this.Version = version;
            this.FirmwareLocation = firmwareLocation;
            this.AddedByUser = addedByUser;

            this.Url = url;
            if (string.IsNullOrEmpty(localPath))
            {
                // With no path given, a unique name such as the temp folder plus a new GUID plus
                // ".tmp" is used.
                this.LocalPath = Path.GetTempPath() + Guid.NewGuid() + ".tmp";
            }
            else
            {
                this.LocalPath = localPath;
            }

            // VerifyParameters has already added this pair, so ContainsKey is true here and Add,
            // which would throw on a duplicate key, is skipped.
            if (firmwareLocation == FirmwareLocation.AvailableOnServer && !this.serverIdFirmwareId.ContainsKey(serverId.Value))
            {
                this.serverIdFirmwareId.Add(serverId.Value, firmwareId.Value);
            }
        }

        /// <summary>
        /// The URL is passed only for downloads and its LocalPath only for imports; the server and
        /// firmware ids are always passed but are used only when the status is AvailableOnServer.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.StyleCop.CSharp.ReadabilityRules", "SA1118:ParameterMustNotSpanMultipleLines", Justification = "Using default contructor")]
        public FirmwareInfo(FirmwareDto firmware)
            : this(
                  firmware.CompatibleModel,
                  firmware.FirmwareVersion,
                  ToFirmwareLocation(firmware.StatusDto),
                  ToFirmwareLocation(firmware.StatusDto) == FirmwareLocation.DownloadableFromInternet ? firmware.Url : null,
                  ToFirmwareLocation(firmware.StatusDto) == FirmwareLocation.ImportableFromClient ? firmware.Url.LocalPath : null,
                  (ServerId)firmware.ServerId,
                  firmware.Id,
                  false)
        {
        }

        public string Model { get; private set; }

        public string Version { get; private set; }

        public Uri Url { get; private set; }

        public string LocalPath { get; set; }

        public FirmwareLocation FirmwareLocation { get; private set; }

        public bool AddedByUser { get; private set; }

        /// <summary>
        /// Returns the first key the dictionary enumerates, or null when no server is recorded.
        /// </summary>
        public ServerId? ServerWhereAvailable
        {
            get
            {
                if (!this.serverIdFirmwareId.Any())
                {
                    return null;
                }

                return this.serverIdFirmwareId.First().Key;
            }
        }

        public bool IsAvailableOnServer(ServerId serverId)
        {
            return this.serverIdFirmwareId.ContainsKey(serverId);
        }

        public int? FirmwareIdOnServer(ServerId serverId)
        {
            if (this.IsAvailableOnServer(serverId))
            {
                return this.serverIdFirmwareId[serverId];
            }

            return null;
        }

        /// <summary>
        /// Requires the same model and version, and a non-empty server id for server records. Only
        /// an AvailableOnServer record changes state; a server that is already listed keeps its
        /// first id, and other statuses change nothing.
        /// </summary>
        public void Update(FirmwareDto firmware)
        {
            Parameter.Requires(firmware.FirmwareVersion == this.Version && firmware.CompatibleModel == this.Model);

            Parameter.Requires(firmware.StatusDto != FirmwareStatusDto.AvailableOnServer || firmware.ServerId != Guid.Empty);

            if (firmware.StatusDto == FirmwareStatusDto.AvailableOnServer)
            {
                this.FirmwareLocation = FirmwareLocation.AvailableOnServer;
                this.Url = null;
                if (!this.serverIdFirmwareId.ContainsKey((ServerId)firmware.ServerId))
                {
                    this.serverIdFirmwareId.Add((ServerId)firmware.ServerId, firmware.Id.Value);
                }
            }
        }

        /// <summary>
        /// Every status other than the two matched ones counts as an internet download.
        /// </summary>
        private static FirmwareLocation ToFirmwareLocation(FirmwareStatusDto statusDto)
        {
            switch (statusDto)
            {
                case FirmwareStatusDto.AvailableOnServer:
                    return FirmwareLocation.AvailableOnServer;
                case FirmwareStatusDto.ImportableFromClient:
                    return FirmwareLocation.ImportableFromClient;
                default:
                    return FirmwareLocation.DownloadableFromInternet;
            }
        }

        /// <summary>
        /// Throws when the location lacks its data: both ids for server firmware, a non-empty path
        /// for imports, or a URL for downloads. A location that matches no case passes unchecked.
        /// </summary>
        private void VerifyParameters(FirmwareLocation firmwareLocation, Uri url, string localPath, ServerId? serverId, int? firmwareId)
        {
            switch (firmwareLocation)
            {
                case FirmwareLocation.AvailableOnServer:
                    if (!serverId.HasValue)
                    {
                        throw new ArgumentNullException(nameof(serverId));
                    }

                    if (!firmwareId.HasValue)
                    {
                        throw new ArgumentNullException(nameof(firmwareId));
                    }

                    this.serverIdFirmwareId.Add(serverId.Value, firmwareId.Value);
                    break;
                case FirmwareLocation.ImportableFromClient:
                    if (string.IsNullOrEmpty(localPath))
                    {
                        throw new ArgumentException("LocalPath must be valid when Importable From Client", nameof(localPath));
                    }

                    break;
                case FirmwareLocation.DownloadableFromInternet:
                    if (url == null)
                    {
                        throw new ArgumentNullException(nameof(url));
                    }

                    break;
            }
        }
    }
}
