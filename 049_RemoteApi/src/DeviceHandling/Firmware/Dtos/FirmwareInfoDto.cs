/*
 * Describes one firmware release: the firmware id, the hardware ids it applies to, the version,
 * download path, track, hash and status, with the server id, id and version passed to the DBDto
 * base. The public constructors chain into the first one, and the third adds IsLatest and
 * ReleaseNotesPath. Equality is by value and is defined in Equals(FirmwareInfoDto); the operators
 * and Equals(object) route to it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.DeviceHandling.Firmware.Dtos
{
    [DataContract]
    public class FirmwareInfoDto : DBDto, IEquatable<FirmwareInfoDto>
    {
        public FirmwareInfoDto(
            Guid serverId,
            int? id,
            int? version,
            int? firmwareId,
            IReadOnlyList<string> hardwareIds,
            string firmwareVersion,
            string downloadPath,
            string track,
            string hash,
            FirmwareStatusDto firmwareStatus)
            : base(serverId, id, version)
        {
            FirmwareId = firmwareId;
            HardwareIds = hardwareIds;
            FirmwareVersion = firmwareVersion;
            DownloadPath = downloadPath;
            Track = track;
            Hash = hash;
            FirmwareStatus = firmwareStatus;
        }

        /// <summary>
        /// Passes ServerGuid, an inherited member, in place of an explicit server id and forwards
        /// every other argument unchanged.
        /// </summary>
        public FirmwareInfoDto(int? id,
            int? version,
            int? firmwareId,
            IReadOnlyList<string> hardwareIds,
            string firmwareVersion,
            string downloadPath,
            string track,
            string hash,
            FirmwareStatusDto firmwareStatus)
            : this(ServerGuid,
                  id,
                  version,
                  firmwareId,
                  hardwareIds,
                  firmwareVersion,
                  downloadPath,
                  track,
                  hash,
                  firmwareStatus)
        {
        }
        /// <summary>
        /// The same, with whether it is the newest of its track and where its release notes are.
        /// </summary>
        public FirmwareInfoDto(
            Guid serverId,
            int? id,
            int? version,
            int? firmwareId,
            IReadOnlyList<string> hardwareIds,
            string firmwareVersion,
            string downloadPath,
            string track,
            string hash,
            bool isLatest,
            string releaseNotesPath,
            FirmwareStatusDto firmwareStatus)
            : this(serverId, id, version, firmwareId, hardwareIds, firmwareVersion, downloadPath, track, hash, firmwareStatus)
        {
            IsLatest = isLatest;
            ReleaseNotesPath = releaseNotesPath;
        }

        private FirmwareInfoDto() { }

        [DataMember]
        public int? FirmwareId { get; private set; }
        [DataMember]
        public IReadOnlyList<string> HardwareIds { get; private set; }
        [DataMember]
        public string FirmwareVersion { get; private set; }
        /// <summary>
        /// DownloadPath and FirmwareStatus have public setters, unlike the other firmware fields,
        /// so they can change after construction.
        /// </summary>
        [DataMember]
        public string DownloadPath { get; set; }
        [DataMember]
        public string Track { get; private set; }
        [DataMember]
        public string Hash { get; private set; }
        [DataMember]
        public FirmwareStatusDto FirmwareStatus { get; set; }

        // Whether the portal lists it as the newest firmware of its track, and where its release notes are.
        [DataMember]
        public bool IsLatest { get; set; }

        [DataMember]
        public string ReleaseNotesPath { get; set; }

        /// <summary>
        /// Both null gives true. A null left side with a non-null right side gives false through
        /// the ?? fallback. Otherwise the typed Equals decides, and it returns false for a null
        /// right side.
        /// </summary>
        public static bool operator ==(FirmwareInfoDto obj1, FirmwareInfoDto obj2)
        {
            if (ReferenceEquals(obj1, null) && ReferenceEquals(obj2, null))
            {
                return true;
            }
            return obj1?.Equals(obj2) ?? false;
        }

        public static bool operator !=(FirmwareInfoDto obj1, FirmwareInfoDto obj2)
        {
            return !(obj1 == obj2);
        }

        public bool Equals(FirmwareInfoDto other)
        {
            if (ReferenceEquals(other, null))
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // When both firmware ids are known they alone decide, so two records with id 7 are
            // equal even if their version strings differ; otherwise the comparison falls through
            // to version and hardware ids.
            if (FirmwareId != null && other.FirmwareId != null)
            {
                return FirmwareId == other.FirmwareId;
            }

            // Hardware ids are compared without regard to order: ["A","B"] matches ["B","A"]
            // because the counts match (2) and each id of this record is found in the other. Both
            // HardwareIds lists must be non-null here, since Count is read on each. For example, a
            // record with id 5 and version "1.0" and one with a null id and version "1.0" both
            // reach this line, and they are equal when their hardware ids match.
            return FirmwareVersion == other.FirmwareVersion &&
                   HardwareIds.Count == other.HardwareIds.Count &&
                   HardwareIds.All(h => other.HardwareIds.Contains(h));
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // The exact runtime types must match, so an instance of a derived type never equals a
            // base instance through this overload.
            return obj.GetType() == GetType() && Equals((FirmwareInfoDto)obj);
        }

        public override int GetHashCode()
        {
            // Equals may match records by firmware id alone or by version and hardware ids, so no
            // member is shared by every pair of equal records; a constant keeps equal records together.
            return 0;
        }
    }
}
